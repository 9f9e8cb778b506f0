using Else.Controls;
using System.Windows;
using Else.ViewModel.ViewModels;

namespace Else.Main.Views.Parts
{
    /// <summary>
    /// Interaktionslogik für WeiterePersonView.xaml
    /// </summary>
    public partial class WeiterePersonView : ElseFormControl
    {
        #region Constructors

        public WeiterePersonView()
        {
            InitializeComponent();
        }

        #endregion

        // The check boxes and radio buttons are not named after the model's methods, so the binder does not call them on click.
        private void chkNoPreviousNames_Click(object sender, RoutedEventArgs e) => (DataContext as WeiterePersonViewModel)?.NoPreviousNames();

        /// <summary>
        /// This only forwards the click. It does nothing when the DataContext is not a
        /// WeiterePersonViewModel, like the previous-names handler above.
        /// </summary>
        private void chkNoFirstNames_Click(object sender, RoutedEventArgs e) => (DataContext as WeiterePersonViewModel)?.NoFirstNames();
    }
}
