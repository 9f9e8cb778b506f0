using Else.Controls;
using System.Windows;

namespace Else.Main.Views.Parts
{
    /// <summary>
    /// Interaktionslogik für KindView.xaml
    /// </summary>
    public partial class KindView : ElseFormControl
    {
        #region Constructors

        public KindView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
