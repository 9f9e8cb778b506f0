/*
 * Form control for KontakteNachrichtendiensteView; the constructor only loads its XAML layout.
 */
using Else.Controls;

namespace Else.Main.Views.Parts
{
    public partial class KontakteNachrichtendiensteView : ElseFormControl
    {
        public KontakteNachrichtendiensteView()
        {
            InitializeComponent();
        }
    }
}
