using Else.Controls;
using System.Windows.Controls;

namespace Else.Main.Views.Parts
{
  /// <summary>
  /// Interaktionslogik für MADInternetSozialeNetzeView.xaml
  /// </summary>
  public partial class MADInternetSozialeNetzeView : ElseFormControl
  {
    public MADInternetSozialeNetzeView()
    {
      InitializeComponent();
    }
  }
}
