// Stand-in for MahApps.Metro, written for the Else project from the program's callers
// (ElseMetroWindow : MetroWindow in 009_ElseControls; dialogs shown through DialogCoordinator). Not the library's source.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// A plain WPF window whose template (Themes/Generic.xaml) has an overlay above the content, in which
    /// <see cref="DialogCoordinator"/> shows dialogs.
    /// </summary>
    public class MetroWindow : Window
    {
        private Grid dialogHost;

        static MetroWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MetroWindow), new FrameworkPropertyMetadata(typeof(MetroWindow)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.dialogHost = GetTemplateChild("PART_DialogHost") as Grid;
        }

        /// <summary>True when the template has the dialog overlay.</summary>
        internal bool CanHostDialogs
        {
            get { return this.dialogHost != null; }
        }

        internal void AddDialog(BaseMetroDialog dialog)
        {
            this.dialogHost.Children.Add(dialog);
            this.dialogHost.Visibility = Visibility.Visible;
        }

        internal void RemoveDialog(BaseMetroDialog dialog)
        {
            this.dialogHost.Children.Remove(dialog);
            if (!this.dialogHost.Children.OfType<BaseMetroDialog>().Any())
            {
                this.dialogHost.Visibility = Visibility.Collapsed;
            }
        }
    }
}
