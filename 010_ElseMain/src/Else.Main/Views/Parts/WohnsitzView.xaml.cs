/*
 * Code-behind for this partial view; it does nothing beyond loading its XAML layout.
 */
namespace Else.Main.Views.Parts
{
  using System.Windows;
  using Else.Controls;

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
