// Stand-in for MahApps.Metro, written for the Else project from the program's callers
// (prSearchBarcode.IsActive in the SiBe AppMenuContentOpen). Not the library's source.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    /// <summary>A busy indicator: an indeterminate progress bar that is visible while <see cref="IsActive"/> is true.</summary>
    public class ProgressRing : Control
    {
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register(nameof(IsActive), typeof(bool), typeof(ProgressRing),
                new FrameworkPropertyMetadata(false));

        static ProgressRing()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProgressRing), new FrameworkPropertyMetadata(typeof(ProgressRing)));
        }

        /// <summary>Whether the indicator is shown.</summary>
        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }
    }
}
