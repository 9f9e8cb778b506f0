using Else.Controls;
using System.Windows;
using Else.ViewModel.ViewModels;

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

        // The check boxes and radio buttons are not named after the model's methods, so the binder does not call them on click.
        private void chkNoPreviousNames_Click(object sender, RoutedEventArgs e) => (DataContext as PersonalienUe1ViewModel)?.NoPreviousNames();

        /// <summary>
        /// These check box handlers do nothing when DataContext is not a PersonalienUe1ViewModel.
        /// </summary>
        private void chkNoFirstNames_Click(object sender, RoutedEventArgs e) => (DataContext as PersonalienUe1ViewModel)?.NoFirstNames();

        private void chkNoPreviousFirstNames_Click(object sender, RoutedEventArgs e) => (DataContext as PersonalienUe1ViewModel)?.NoPreviousFirstNames();

        private void chkNoFormerNationalities_Click(object sender, RoutedEventArgs e) => (DataContext as PersonalienUe1ViewModel)?.NoFormerNationalities();

        /// <summary>
        /// A null result from SelectImage keeps the existing photo. The handler is async void, so
        /// an exception from SelectImage surfaces on the dispatcher.
        /// </summary>
        private async void btnSelectPhoto_Click(object sender, RoutedEventArgs e) { if (DataContext is PersonalienUe1ViewModel vm) vm.LichtbildDaten = await global::Else.Base.Utils.IoC.Get<global::Else.Base.ImageSelectHandler.IImageSelectHandler>().SelectImage(vm.LichtbildDaten) ?? vm.LichtbildDaten; }
    }
}
