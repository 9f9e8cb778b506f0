/*
 * Form part whose code-behind only loads its XAML layout, with no click handlers that call the
 * model.
 */
using Else.Controls;
using System.Windows;

namespace Else.Main.Views.Parts
{
    /// <summary>
    /// Interaktionslogik für SonstigesView.xaml
    /// </summary>
    public partial class SonstigesView : ElseFormControl
    {
        #region Constructors

        public SonstigesView()
        {
            // Builds the controls declared in the XAML; without this call the form part stays
            // empty.
            InitializeComponent();
        }

        #endregion
    }
}
