using Else.Controls;
using System.Windows;
using Else.ViewModel.ViewModels;

namespace Else.Main.Views.Parts
{
    /// <summary>
    /// Interaktionslogik für PersonalienUe23View.xaml
    /// </summary>
    public partial class PersonalienUe23View : ElseFormControl
    {
        #region Constructors

        /// <summary>
        /// Besides initialisation, the code-behind only forwards check-box clicks. A DataContext of
        /// another type turns every click into a no-op.
        /// </summary>
        public PersonalienUe23View()
        {
            InitializeComponent();
        }

        #endregion

        // The check boxes and radio buttons are not named after the model's methods, so the binder does not call them on click.
        private void chkNoPreviousNames_Click(object sender, RoutedEventArgs e) => (DataContext as PersonalienUe23ViewModel)?.NoPreviousNames();

        private void chkNoFirstNames_Click(object sender, RoutedEventArgs e) => (DataContext as PersonalienUe23ViewModel)?.NoFirstNames();

        private void chkNoPreviousFirstNames_Click(object sender, RoutedEventArgs e) => (DataContext as PersonalienUe23ViewModel)?.NoPreviousFirstNames();

        private void chkNoFormerNationalities_Click(object sender, RoutedEventArgs e) => (DataContext as PersonalienUe23ViewModel)?.NoFormerNationalities();

        /// <summary>
        /// A null result from the image handler keeps the current photo rather than clearing it.
        /// The handler is async void because WPF click handlers must return void.
        /// </summary>
        private async void btnSelectPhoto_Click(object sender, RoutedEventArgs e) { if (DataContext is PersonalienUe23ViewModel vm) vm.LichtbildDaten = await global::Else.Base.Utils.IoC.Get<global::Else.Base.ImageSelectHandler.IImageSelectHandler>().SelectImage(vm.LichtbildDaten) ?? vm.LichtbildDaten; }
    }
}
