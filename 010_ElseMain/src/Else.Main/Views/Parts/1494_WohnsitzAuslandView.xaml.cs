namespace Else.Main.Views.Parts
{
  using System.Windows;
  using Else.Controls;
  using Else.Controls.Validation;

  public partial class WohnsitzAuslandView : ElseFormControl
  {
    public WohnsitzAuslandView()
    {
      this.InitializeComponent();
    }
  }
}
