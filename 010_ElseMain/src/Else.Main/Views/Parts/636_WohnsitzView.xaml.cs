namespace Else.Main.Views.Parts
{
  using System.Windows;
  using Else.Controls;
  using Else.Controls.Validation;

  /// <summary>
  ///   Interaktionslogik für WohnsitzView.xaml
  /// </summary>
  public partial class WohnsitzView
  {
    public WohnsitzView()
    {
      this.InitializeComponent();
    }
  }
}
