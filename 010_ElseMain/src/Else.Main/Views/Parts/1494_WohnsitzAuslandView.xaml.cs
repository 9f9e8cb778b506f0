namespace Else.Main.Views.Parts
{
  using System.Windows;
  using Else.Controls;

  public partial class WohnsitzAuslandView : ElseFormControl
  {
    public WohnsitzAuslandView()
    {
      this.InitializeComponent();
    }
  }
}
