namespace Else.Main.Views.Parts
{
  using System.Windows;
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

    private void ShowStates(object sender, MouseEventArgs e)
    {
      RibbonCommands.OpenStatesP13Dialog.Execute(null, this);
    }

    private void ShowStatesOnClick(object sender, MouseButtonEventArgs e)
    {
      RibbonCommands.OpenStatesP13Dialog.Execute(null, this);
      e.Handled = true;
    }
  }
}
