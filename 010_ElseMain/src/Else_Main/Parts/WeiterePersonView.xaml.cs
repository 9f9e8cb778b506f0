using Else.Controls;
using System.Windows;

namespace Else.Main.Views.Parts
{
    /// <summary>
    /// Interaktionslogik für WeiterePersonView.xaml
    /// </summary>
    public partial class WeiterePersonView : ElseFormControl
    {
        #region Constructors

        public WeiterePersonView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
