namespace Else.Main.Views.Parts
{
  using System.Windows;
  using Else.ViewModel.ViewModels;
  using Else.Controls;

  public partial class WohnsitzAuslandView : ElseFormControl
  {
    /// <summary>
    /// The code-behind only forwards the no-residence click. With a different DataContext the click
    /// is ignored.
    /// </summary>
    public WohnsitzAuslandView()
    {
      this.InitializeComponent();
    }

    // The check boxes and radio buttons are not named after the model's methods, so the binder does not call them on click.
    private void chkNoAlienResidence_Click(object sender, RoutedEventArgs e) => (DataContext as WohnsitzAuslandViewModel)?.NoResidence();
  }
}
