namespace Else.Main.Views.Parts
{
  using System.Windows;
  using Else.ViewModel.ViewModels;
  using System.Windows.Input;
  using Caliburn.Micro;
  using Commands;
  using Else.Controls;

  public partial class BeziehungenInStaatenView
  {
    public BeziehungenInStaatenView()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Opens the same dialog as ShowStatesOnClick but leaves the event unhandled, so it keeps
    /// routing.
    /// </summary>
    private void ShowStates(object sender, MouseEventArgs e)
    {
      RibbonCommands.OpenStatesP13Dialog.Execute(null, this);
    }

    private void ShowStatesOnClick(object sender, MouseButtonEventArgs e)
    {
      RibbonCommands.OpenStatesP13Dialog.Execute(null, this);
      // Stops the mouse button event here so ancestors do not react to the same click.
      e.Handled = true;
    }

    // The check boxes and radio buttons are not named after the model's methods, so the binder does not call them on click.
    private void chkKeineBPWohnsitze_Click(object sender, RoutedEventArgs e) => (DataContext as BeziehungenInStaatenViewModel)?.KeineBPWohnsitze();

    /// <summary>
    /// Does nothing without a BeziehungenInStaatenViewModel.
    /// </summary>
    private void chkKeineMbPWohnsitze_Click(object sender, RoutedEventArgs e) => (DataContext as BeziehungenInStaatenViewModel)?.KeineMbPWohnsitze();
  }
}
