using System.Windows;
using System.Windows.Data;
using Fluent;

namespace Else.Main.Utils
{
    public static class FluentRibbonHelper
    {
        /// <summary>
        /// The app-menu pages of the backstage are shown outside the ribbon; they take the ribbon's
        /// DataContext (the ShellViewModel) from here.
        /// </summary>
        public static void ApplyFluentRibbonBackstageFix(Ribbon ribbon, Backstage backstage)
        {
            backstage.SetBinding(FrameworkElement.DataContextProperty, new Binding(nameof(FrameworkElement.DataContext)) { Source = ribbon });
        }
    }
}
