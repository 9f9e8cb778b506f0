/*
 * Code-behind for this form part; it does nothing beyond loading its XAML layout.
 */
namespace Else.Main.Views.Parts
{
  using System.Windows;
  using Else.Controls;

  public partial class BeziehungenVerfassungsfeindlicheOrganisationenView : ElseFormControl
  {
    public BeziehungenVerfassungsfeindlicheOrganisationenView()
    {
      this.InitializeComponent();
    }
  }
}
