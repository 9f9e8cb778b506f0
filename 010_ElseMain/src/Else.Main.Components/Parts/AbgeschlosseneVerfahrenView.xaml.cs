using System.Windows.Controls;
using Else.Controls;

namespace Else.Main.Views.Parts
{
  /// <summary>
  /// Interaktionslogik für AbgeschlosseneVerfahrenView.xaml
  /// </summary>
  public partial class AbgeschlosseneVerfahrenView : ElseFormControl
  {
    public AbgeschlosseneVerfahrenView()
    {
      InitializeComponent();
    }
  }
}
