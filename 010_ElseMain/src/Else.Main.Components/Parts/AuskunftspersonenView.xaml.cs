using System.Windows.Controls;
using Else.Controls;

namespace Else.Main.Views.Parts
{
  /// <summary>
  /// Interaktionslogik für AuskunftspersonenView.xaml
  /// </summary>
  public partial class AuskunftspersonenView : ElseFormControl
  {
    public AuskunftspersonenView()
    {
      InitializeComponent();
    }
  }
}
