/*
 * Code-behind for a data-grid row detail edit panel whose constructor only builds the layout
 * declared in its markup.
 */
using Else.Controls;
using System.Windows.Controls;

namespace Else.Main.Views.Parts
{
  /// <summary>
  /// Interaction logic for AnyCharStaatsangehoerigkeitenRowDetails.xaml
  /// </summary>
  public partial class AnyCharStaatsangehoerigkeitenRowDetails : ElseDataGridDetailEditPanel
  {
    public AnyCharStaatsangehoerigkeitenRowDetails()
    {
      InitializeComponent();
    }
  }
}
