// Stand-in for Caliburn.Micro, written for Else from the program's callers; not the library's code.
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro
{
    /// <summary>
    /// Attached properties of a ContentControl that shows a view model: View.Model is the model
    /// (its view is located, bound and made the Content), View.Context picks another view of it.
    /// The x:Name convention for ContentControls binds View.Model.
    /// </summary>
    public static class View
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.RegisterAttached("Model", typeof(object), typeof(View), new PropertyMetadata(null, OnModelChanged));

        public static readonly DependencyProperty ContextProperty =
            DependencyProperty.RegisterAttached("Context", typeof(object), typeof(View), new PropertyMetadata(null, OnContextChanged));

        public static object GetModel(DependencyObject d)
        {
            return d.GetValue(ModelProperty);
        }

        public static void SetModel(DependencyObject d, object value)
        {
            d.SetValue(ModelProperty, value);
        }

        public static object GetContext(DependencyObject d)
        {
            return d.GetValue(ContextProperty);
        }

        public static void SetContext(DependencyObject d, object value)
        {
            d.SetValue(ContextProperty, value);
        }

        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Show(d, e.NewValue, GetContext(d));
        }

        private static void OnContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            object model = GetModel(d);
            if (model != null)
            {
                Show(d, model, e.NewValue);
            }
        }

        private static void Show(DependencyObject d, object model, object context)
        {
            if (!(d is ContentControl host))
            {
                return;
            }

            if (model == null)
            {
                host.Content = null;
                return;
            }

            UIElement view = ViewLocator.LocateForModel(model, host, context);
            ViewModelBinder.Bind(model, view, context);
            host.Content = view;
        }
    }
}
