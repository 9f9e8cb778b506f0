/*
 * Code-behind for a form control that only loads its markup-defined layout in the constructor.
 */
using Else.Controls;
using System.Windows.Controls;

namespace Else.Main.Views.Parts
{
  /// <summary>
  /// Interaktionslogik für InternetSozialeNetzeView.xaml
  /// </summary>
  public partial class InternetSozialeNetzeView : ElseFormControl
  {
    public InternetSozialeNetzeView()
    {
      InitializeComponent();
    }
  }
}
