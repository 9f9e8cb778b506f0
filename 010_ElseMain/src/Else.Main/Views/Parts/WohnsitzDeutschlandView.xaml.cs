namespace Else.Main.Views.Parts
{
  using System.Windows;
  using Else.ViewModel.ViewModels;
  using Else.Controls;

  public partial class WohnsitzDeutschlandView : ElseFormControl
  {
    public WohnsitzDeutschlandView()
    {
      this.InitializeComponent();
    }

    // The check boxes and radio buttons are not named after the model's methods, so the binder does not call them on click.
    private void chkNoResidence_Click(object sender, RoutedEventArgs e) => (DataContext as WohnsitzDeutschlandViewModel)?.NoResidence();

    /// <summary>
    /// The GDR box calls its own method, separate from NoResidence. Clicks do nothing without a
    /// WohnsitzDeutschlandViewModel.
    /// </summary>
    private void chkNoGDRResidence_Click(object sender, RoutedEventArgs e) => (DataContext as WohnsitzDeutschlandViewModel)?.NoGDRResidence();
  }
}
