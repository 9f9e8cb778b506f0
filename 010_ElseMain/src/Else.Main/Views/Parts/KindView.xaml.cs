using Else.Controls;
using System.Windows;
using Else.ViewModel.ViewModels;

namespace Else.Main.Views.Parts
{
    /// <summary>
    /// Interaktionslogik für KindView.xaml
    /// </summary>
    public partial class KindView : ElseFormControl
    {
        #region Constructors

        public KindView()
        {
            InitializeComponent();
        }

        #endregion

        // The check boxes and radio buttons are not named after the model's methods, so the binder does not call them on click.
        private void chkNoPreviousNames_Click(object sender, RoutedEventArgs e) => (DataContext as KindViewModel)?.NoPreviousNames();

        /// <summary>
        /// Both handlers do nothing when DataContext is not a KindViewModel.
        /// </summary>
        private void chkNoFirstNames_Click(object sender, RoutedEventArgs e) => (DataContext as KindViewModel)?.NoFirstNames();
    }
}
