/*
 * Form control for FinanzielleSituationView; the constructor only loads its XAML layout.
 */
using Else.Controls;

namespace Else.Main.Views.Parts
{
    public partial class FinanzielleSituationView : ElseFormControl
    {
        public FinanzielleSituationView()
        {
            InitializeComponent();
        }
    }
}
