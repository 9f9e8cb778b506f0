/*
 * A WPF user control that sets the grouping depth of its children to zero once it is loaded, and
 * sends mouse input to the OpenStatesP13Dialog ribbon command with itself as the target.
 */
using Else.Controls.Utils;
using Else.Main.Commands;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Else.Main.Views
{
    /// <summary>
    /// Interaction logic for SabotageSicherheitserklaerungView.xaml
    /// </summary>
    public partial class SabotageSicherheitserklaerungView : UserControl
    {
        public SabotageSicherheitserklaerungView()
        {
            InitializeComponent();
            // This runs on Loaded rather than in the constructor, and WPF can raise Loaded again
            // each time the control re-enters the tree.
            Loaded += SecretServiceSecurityDeclaration_Loaded;
        }

        private void SecretServiceSecurityDeclaration_Loaded(object sender, RoutedEventArgs e)
        {
            GroupingHelper.SetGroupingDepthForChildren(this, 0);
        }

        private void ShowStates(object sender, MouseEventArgs e)
        {
            RibbonCommands.OpenStatesP13Dialog.Execute(null, this);
            // Marking the event handled keeps other handlers along its route from acting on the
            // same mouse input.
            e.Handled = true;
        }

        private void ShowStatesOnClick(object sender, MouseButtonEventArgs e)
        {
            RibbonCommands.OpenStatesP13Dialog.Execute(null, this);
            e.Handled = true;
        }
    }
}
