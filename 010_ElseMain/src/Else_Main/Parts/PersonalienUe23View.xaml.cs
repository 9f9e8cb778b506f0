using Else.Controls;
using System.Windows;

namespace Else.Main.Views.Parts
{
    /// <summary>
    /// Interaktionslogik für PersonalienUe23View.xaml
    /// </summary>
    public partial class PersonalienUe23View : ElseFormControl
    {
        #region Constructors

        public PersonalienUe23View()
        {
            InitializeComponent();
        }

        #endregion
    }
}
