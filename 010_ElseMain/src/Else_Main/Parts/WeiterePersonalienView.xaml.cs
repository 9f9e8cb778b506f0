using System.Windows;
using Else.Controls;

namespace Else.Main.Views.Parts
{
    /// <summary>
    /// Interaktionslogik für WeiterePersonalienView.xaml
    /// </summary>
    public partial class WeiterePersonalienView : ElseFormControl
    {
        #region Constructors

        public WeiterePersonalienView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
