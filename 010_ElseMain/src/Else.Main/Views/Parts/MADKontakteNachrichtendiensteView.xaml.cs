/*
 * Form control for MADKontakteNachrichtendiensteView; the constructor only loads its XAML layout.
 */
using Else.Controls;

namespace Else.Main.Views.Parts
{
    public partial class MADKontakteNachrichtendiensteView : ElseFormControl
    {
        public MADKontakteNachrichtendiensteView()
        {
            InitializeComponent();
        }
    }
}
