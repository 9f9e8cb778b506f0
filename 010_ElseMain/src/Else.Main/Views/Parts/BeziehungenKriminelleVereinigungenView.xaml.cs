/*
 * Code-behind for a form part that only loads its XAML layout.
 */
namespace Else.Main.Views.Parts
{
  using System.Windows;
  using Else.Controls;

  public partial class BeziehungenKriminelleVereinigungenView : ElseFormControl
  {
    public BeziehungenKriminelleVereinigungenView()
    {
      this.InitializeComponent();
    }
  }
}
