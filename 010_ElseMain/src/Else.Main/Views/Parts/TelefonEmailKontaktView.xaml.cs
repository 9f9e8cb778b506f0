/*
 * Form control for TelefonEmailKontaktView; the constructor only loads its XAML layout.
 */
using Else.Controls;

namespace Else.Main.Views.Parts
{
    public partial class TelefonEmailKontaktView : ElseFormControl
    {
        public TelefonEmailKontaktView()
        {
            InitializeComponent();
        }
    }
}
