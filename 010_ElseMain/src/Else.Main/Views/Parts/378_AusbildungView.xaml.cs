namespace Else.Main.Views.Parts
{
  using System.Windows;
  using System.Windows.Controls;
  using Else.Controls;
  using Else.Controls.Validation;

  public partial class AusbildungView : ElseFormControl
  {
    public AusbildungView()
    {
      this.InitializeComponent();
    }
  }
}
