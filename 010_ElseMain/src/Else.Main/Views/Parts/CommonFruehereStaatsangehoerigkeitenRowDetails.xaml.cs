/*
 * Code-behind for a data-grid row detail edit panel; its only logic is the constructor that loads
 * the markup layout.
 */
using Else.Controls;
using System.Windows.Controls;

namespace Else.Main.Views.Parts
{
  /// <summary>
  /// Interaction logic for CommonFruehereStaatsangehoerigkeitenRowDetails.xaml
  /// </summary>
  public partial class CommonFruehereStaatsangehoerigkeitenRowDetails : ElseDataGridDetailEditPanel
  {
    public CommonFruehereStaatsangehoerigkeitenRowDetails()
    {
      InitializeComponent();
    }
  }
}
