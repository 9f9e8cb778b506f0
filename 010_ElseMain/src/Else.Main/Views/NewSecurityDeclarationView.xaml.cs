/*
 * Code-behind of the new security declaration page; it only loads XAML.
 */
using System.Windows.Controls;

namespace Else.Main.Views
{
    public partial class NewSecurityDeclarationView : UserControl
    {
        public NewSecurityDeclarationView()
        {
            InitializeComponent();
        }
    }
}
