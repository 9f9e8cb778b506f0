using Else.Controls;
using System.Windows;

namespace Else.Main.Views.Parts
{
    /// <summary>
    /// Interaktionslogik für PersonalienUe1View.xaml
    /// </summary>
    public partial class PersonalienUe1View : ElseFormControl
    {
        #region Constructors

        public PersonalienUe1View()
        {
            InitializeComponent();
        }

        #endregion
    }
}
