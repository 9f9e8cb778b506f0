/*
 * Code-behind for a form part that only loads its XAML layout.
 */
namespace Else.Main.Views.Parts
{
  using System.Windows;
  using System.Windows.Controls;
  using Else.Controls;

  public partial class AusbildungView : ElseFormControl
  {
    public AusbildungView()
    {
      this.InitializeComponent();
    }
  }
}
