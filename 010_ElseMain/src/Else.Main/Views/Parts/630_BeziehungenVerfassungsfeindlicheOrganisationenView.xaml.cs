namespace Else.Main.Views.Parts
{
  using System.Windows;
  using Else.Controls;
  using Else.Controls.Validation;

  public partial class BeziehungenVerfassungsfeindlicheOrganisationenView : ElseFormControl
  {
    public BeziehungenVerfassungsfeindlicheOrganisationenView()
    {
      this.InitializeComponent();
    }
  }
}
