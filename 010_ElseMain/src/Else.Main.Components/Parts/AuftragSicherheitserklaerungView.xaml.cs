using System.Windows.Controls;
using Else.Controls;
using Else.Model;
using System.Windows;

namespace Else.Main.Views.Parts
{
  /// <summary>
  /// Interaktionslogik für AuftragSicherheitserklaerungView.xaml
  /// </summary>
  public partial class AuftragSicherheitserklaerungView : ElseFormControl
  {
    public AuftragSicherheitserklaerungView()
    {
      InitializeComponent();
    }
  }
}
