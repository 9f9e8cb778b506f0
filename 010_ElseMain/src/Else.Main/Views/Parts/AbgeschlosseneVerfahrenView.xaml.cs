using System.Windows.Controls;
using Else.Controls;
using System.Windows;
using Else.ViewModel.ViewModels;

namespace Else.Main.Views.Parts
{
  /// <summary>
  /// Interaktionslogik für AbgeschlosseneVerfahrenView.xaml
  /// </summary>
  public partial class AbgeschlosseneVerfahrenView : ElseFormControl
  {
    public AbgeschlosseneVerfahrenView()
    {
      InitializeComponent();
    }

    // The check boxes and radio buttons are not named after the model's methods, so the binder does not call them on click.
    private void chkNoPenalties_Click(object sender, RoutedEventArgs e) => (DataContext as AbgeschlosseneVerfahrenViewModel)?.NoPenalties();

    /// <summary>
    /// Does nothing when DataContext is not an AbgeschlosseneVerfahrenViewModel.
    /// </summary>
    private void chkNoActions_Click(object sender, RoutedEventArgs e) => (DataContext as AbgeschlosseneVerfahrenViewModel)?.NoActions();
  }
}
