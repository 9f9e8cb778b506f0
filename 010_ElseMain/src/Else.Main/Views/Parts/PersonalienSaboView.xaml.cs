using Else.Controls;

namespace Else.Main.Views.Parts
{
    /// <summary>
    /// Interaction logic for PersonalienSaboView.xaml
    /// </summary>
    public partial class PersonalienSaboView : ElseFormControl
    {
        /// <summary>
        /// Builds the XAML content; named elements stay null until it runs.
        /// </summary>
        public PersonalienSaboView()
        {
            InitializeComponent();
        }
    }
}
