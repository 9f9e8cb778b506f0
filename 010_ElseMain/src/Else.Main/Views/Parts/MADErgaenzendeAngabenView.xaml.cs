/*
 * Form control for MADErgaenzendeAngabenView; the constructor only loads its XAML layout.
 */
using Else.Controls;

namespace Else.Main.Views.Parts
{
    public partial class MADErgaenzendeAngabenView : ElseFormControl
    {
        public MADErgaenzendeAngabenView()
        {
            InitializeComponent();
        }
    }
}
