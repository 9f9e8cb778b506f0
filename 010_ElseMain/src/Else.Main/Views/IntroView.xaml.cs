/*
 * Code-behind of the intro page; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Else.Main.Views
{
    public partial class IntroView : UserControl
    {
        public IntroView()
        {
            InitializeComponent();
        }
    }
}
