/*
 * Form control for AnschreibenC1; its constructor only loads the XAML layout.
 */
using Else.Controls;

namespace Else.Main.Views.Parts
{
    public partial class AnschreibenC1View : ElseFormControl
    {
        public AnschreibenC1View()
        {
            InitializeComponent();
        }
    }
}
