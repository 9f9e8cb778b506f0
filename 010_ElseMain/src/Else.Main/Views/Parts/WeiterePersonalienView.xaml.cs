using System.Windows;
using Else.ViewModel.ViewModels;
using Else.Controls;

namespace Else.Main.Views.Parts
{
    /// <summary>
    /// Interaktionslogik für WeiterePersonalienView.xaml
    /// </summary>
    public partial class WeiterePersonalienView : ElseFormControl
    {
        #region Constructors

        /// <summary>
        /// Only the obsolete check box needs code-behind. Its click goes to the view model and is
        /// ignored without one.
        /// </summary>
        public WeiterePersonalienView()
        {
            InitializeComponent();
        }

        #endregion

        // The check boxes and radio buttons are not named after the model's methods, so the binder does not call them on click.
        private void chkObsolete_Click(object sender, RoutedEventArgs e) => (DataContext as WeiterePersonalienViewModel)?.Obsolete();
    }
}
