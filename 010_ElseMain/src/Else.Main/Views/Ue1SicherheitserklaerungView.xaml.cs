/*
 * Code-behind for a user control that sets a grouping depth of 0 on its children once loaded and
 * opens the states dialog through a ribbon command from two mouse handlers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Else.Controls.Utils;
using Else.Main.Commands;

namespace Else.Main.Views {
  /// <summary>
  /// Interaction logic for Ue1SicherheitserklaerungView.xaml
  /// </summary>
  public partial class Ue1SicherheitserklaerungView : UserControl {
    public Ue1SicherheitserklaerungView() {
      InitializeComponent();

      Loaded += Ue1SicherheitserklaerungView_Loaded;
    }

    private void Ue1SicherheitserklaerungView_Loaded(object sender, RoutedEventArgs e) {
      GroupingHelper.SetGroupingDepthForChildren(this, 0);
    }

    /// <summary>
    /// Both mouse handlers run the same command with this control as target and mark the event
    /// handled so it stops routing further.
    /// </summary>
    private void ShowStates(object sender, MouseEventArgs e) {
      RibbonCommands.OpenStatesP13Dialog.Execute(null, this);
      e.Handled = true;
    }

    private void ShowStatesOnClick(object sender, MouseButtonEventArgs e) {
      RibbonCommands.OpenStatesP13Dialog.Execute(null, this);
      e.Handled = true;
    }
  }
}
