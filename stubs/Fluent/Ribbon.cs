// Stand-in for Fluent.Ribbon, written for the Else project from the program's callers
// (ShellRibbonBP/ShellRibbonSiBe : Fluent.Ribbon with Ribbon.Menu and RibbonTabItem children). Not the library's source.
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Fluent
{
    /// <summary>
    /// A TabControl whose items are <see cref="RibbonTabItem"/>s; <see cref="Menu"/> (the <see cref="Backstage"/>)
    /// sits left of the tab headers (style in Themes/Generic.xaml).
    /// </summary>
    public class Ribbon : TabControl
    {
        public static readonly DependencyProperty MenuProperty =
            DependencyProperty.Register(nameof(Menu), typeof(UIElement), typeof(Ribbon),
                new FrameworkPropertyMetadata(null, OnMenuChanged));

        static Ribbon()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Ribbon), new FrameworkPropertyMetadata(typeof(Ribbon)));
        }

        /// <summary>The application menu, in the program a <see cref="Backstage"/>.</summary>
        public UIElement Menu
        {
            get { return (UIElement)GetValue(MenuProperty); }
            set { SetValue(MenuProperty, value); }
        }

        // The menu is a logical child, so that it inherits DataContext and resources from the ribbon.
        protected override IEnumerator LogicalChildren
        {
            get
            {
                var children = new List<object>();
                IEnumerator baseChildren = base.LogicalChildren;
                if (baseChildren != null)
                {
                    while (baseChildren.MoveNext())
                    {
                        children.Add(baseChildren.Current);
                    }
                }
                if (Menu != null)
                {
                    children.Add(Menu);
                }
                return children.GetEnumerator();
            }
        }

        private static void OnMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ribbon = (Ribbon)d;
            if (e.OldValue != null)
            {
                ribbon.RemoveLogicalChild(e.OldValue);
            }
            if (e.NewValue != null)
            {
                ribbon.AddLogicalChild(e.NewValue);
            }
        }
    }
}
