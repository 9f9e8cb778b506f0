namespace Else.Main.Views.Parts
{
  using System.Windows;
  using Else.Controls;

  public partial class WohnsitzDeutschlandView : ElseFormControl
  {
    public WohnsitzDeutschlandView()
    {
      this.InitializeComponent();
    }
  }
}
