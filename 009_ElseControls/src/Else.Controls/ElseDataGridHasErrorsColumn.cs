/*
 * Builds a 32-pixel, read-only DataGrid template column. Its cell template and cell style come
 * from application-level resources under fixed keys.
 */
using System.Windows;
using System.Windows.Controls;

namespace Else.Controls
{
    public class ElseDataGridHasErrorsColumn : DataGridTemplateColumn
    {
        public ElseDataGridHasErrorsColumn()
            : base()
        {
            // DataTemplate
            if (Application.Current.Resources != null && Application.Current.Resources.Contains("ElseValidationHasErrorsCellTemplate"))
            {
                CellTemplate = (DataTemplate)Application.Current.Resources["ElseValidationHasErrorsCellTemplate"];
            }
            // Style
            if (Application.Current.Resources != null && Application.Current.Resources.Contains("ElseValidationHasErrorsCellStyle"))
            {
                CellStyle = (Style)Application.Current.Resources["ElseValidationHasErrorsCellStyle"];
            }

            // Sizing
            Width = new DataGridLength(32, DataGridLengthUnitType.Pixel);
            // Users can neither resize nor move the column, so it keeps its 32-pixel width and
            // declared position.
            CanUserResize = false;
            CanUserReorder = false;
            IsReadOnly = true;
        }
    }
}
