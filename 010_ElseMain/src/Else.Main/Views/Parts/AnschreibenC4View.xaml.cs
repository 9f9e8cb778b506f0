using Else.Controls;

namespace Else.Main.Views.Parts
{
    /// <summary>
    /// xml "user"-Interaktionslogik für "AnschreibenC4View.xaml"
    /// </summary>
    public partial class AnschreibenC4View : ElseFormControl
    {
        public AnschreibenC4View()
        {
            // Loads the XAML-declared content; named elements are null until this call runs.
            InitializeComponent();
        }
    }
}
