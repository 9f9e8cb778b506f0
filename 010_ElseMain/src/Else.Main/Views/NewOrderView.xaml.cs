/*
 * Code-behind of the new-order page; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Else.Main.Views
{
    public partial class NewOrderView : UserControl
    {
        public NewOrderView()
        {
            InitializeComponent();
        }
    }
}
