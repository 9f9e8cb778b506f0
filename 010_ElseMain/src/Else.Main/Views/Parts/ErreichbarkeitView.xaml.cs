/*
 * Form control for ErreichbarkeitView; the constructor only loads its XAML.
 */
using Else.Controls;

namespace Else.Main.Views.Parts
{
    public partial class ErreichbarkeitView : ElseFormControl
    {
        public ErreichbarkeitView()
        {
            InitializeComponent();
        }
    }
}
