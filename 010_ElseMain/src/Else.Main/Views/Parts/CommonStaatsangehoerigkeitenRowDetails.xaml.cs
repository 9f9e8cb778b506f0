/*
 * Code-behind for a data-grid row detail edit panel that adds nothing beyond loading its markup in
 * the constructor.
 */
using Else.Controls;
using System.Windows.Controls;

namespace Else.Main.Views.Parts
{
  /// <summary>
  /// Interaction logic for CommonStaatsangehoerigkeitenRowDetails.xaml
  /// </summary>
  public partial class CommonStaatsangehoerigkeitenRowDetails : ElseDataGridDetailEditPanel
  {
    public CommonStaatsangehoerigkeitenRowDetails()
    {
      InitializeComponent();
    }
  }
}
