// Stand-in for Fluent.Ribbon, written for the Else project from the program's callers
// (the open Backstage covering the window while the program shows its app-menu pages). Not the library's source.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Fluent
{
    /// <summary>Covers the window content with the content of an open <see cref="Backstage"/>.</summary>
    internal sealed class BackstageAdorner : Adorner
    {
        private readonly Border root;
        private readonly ContentPresenter presenter;

        internal BackstageAdorner(UIElement adornedElement, Backstage backstage)
            : base(adornedElement)
        {
            var back = new System.Windows.Controls.Button
            {
                Content = "\u2190",
                FontSize = 16,
                Padding = new Thickness(10, 0, 10, 0),
                Margin = new Thickness(4),
                HorizontalAlignment = HorizontalAlignment.Left
            };
            back.Click += (sender, e) => backstage.IsOpen = false;
            DockPanel.SetDock(back, Dock.Top);

            // Shows the backstage's content; that element stays the backstage's logical child.
            this.presenter = new ContentPresenter();
            this.presenter.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(ContentControl.Content)) { Source = backstage });

            var dock = new DockPanel();
            dock.Children.Add(back);
            dock.Children.Add(this.presenter);

            this.root = new Border { Child = dock };
            this.root.SetResourceReference(Border.BackgroundProperty, SystemColors.WindowBrushKey);
            this.root.KeyDown += (sender, e) =>
            {
                if (e.Key == Key.Escape && !e.Handled)
                {
                    e.Handled = true;
                    backstage.IsOpen = false;
                }
            };
            AddVisualChild(this.root);
        }

        /// <summary>Gives the backstage's content free for the next time it opens.</summary>
        internal void Release()
        {
            BindingOperations.ClearBinding(this.presenter, ContentPresenter.ContentProperty);
            this.presenter.Content = null;
            RemoveVisualChild(this.root);
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return this.root;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            Size size = AdornedElement.RenderSize;
            this.root.Measure(size);
            return size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            this.root.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
