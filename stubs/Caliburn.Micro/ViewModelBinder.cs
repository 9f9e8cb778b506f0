// Stand-in for Caliburn.Micro, written for Else from the program's callers; not the library's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Caliburn.Micro
{
    /// <summary>
    /// Binds a view to its view model: sets the DataContext, attaches the view to a screen and,
    /// once per view, applies the x:Name conventions the views rely on:
    /// a button (also a check box) named like a parameterless method of the model calls it on Click
    /// (and is enabled by a bool property Can&lt;Name&gt;, if there is one); a ContentControl named like
    /// a property shows that property's view model (View.Model); an ItemsControl named like a property
    /// gets it as ItemsSource. Elements that set these properties themselves are left alone.
    /// </summary>
    internal static class ViewModelBinder
    {
        private static readonly DependencyProperty ConventionsAppliedProperty =
            DependencyProperty.RegisterAttached("ConventionsApplied", typeof(bool), typeof(ViewModelBinder), new PropertyMetadata(false));

        internal static void Bind(object model, UIElement view, object context)
        {
            if (view is FrameworkElement root)
            {
                root.DataContext = model;
                if (!(bool)root.GetValue(ConventionsAppliedProperty))
                {
                    root.SetValue(ConventionsAppliedProperty, true);
                    ApplyConventions(model.GetType(), root);
                }
            }

            if (model is Screen screen)
            {
                screen.AttachView(view, context);
            }
        }

        private static void ApplyConventions(Type modelType, FrameworkElement root)
        {
            foreach (FrameworkElement element in NamedElements(root))
            {
                string name = element.Name;
                if (element is ButtonBase button)
                {
                    if (modelType.GetMethod(name, Type.EmptyTypes) != null && IsUnset(button, ButtonBase.CommandProperty))
                    {
                        button.Click += (sender, e) => CallMethod(root.DataContext, name);
                        PropertyInfo guard = FindProperty(modelType, "Can" + name);
                        if (guard != null && guard.PropertyType == typeof(bool) && IsUnset(button, UIElement.IsEnabledProperty))
                        {
                            button.SetBinding(UIElement.IsEnabledProperty, new Binding(guard.Name) { Mode = BindingMode.OneWay });
                        }
                    }

                    continue;
                }

                if (FindProperty(modelType, name) == null)
                {
                    continue;
                }

                if (element is ContentControl contentControl)
                {
                    if (IsUnset(contentControl, ContentControl.ContentProperty) && IsUnset(contentControl, View.ModelProperty))
                    {
                        contentControl.SetBinding(View.ModelProperty, new Binding(name) { Mode = BindingMode.OneWay });
                    }
                }
                else if (element is ItemsControl itemsControl)
                {
                    if (IsUnset(itemsControl, ItemsControl.ItemsSourceProperty) && itemsControl.Items.Count == 0)
                    {
                        itemsControl.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(name) { Mode = BindingMode.OneWay });
                    }
                }
            }
        }

        private static async void CallMethod(object target, string name)
        {
            MethodInfo method = target?.GetType().GetMethod(name, Type.EmptyTypes);
            if (method == null)
            {
                return;
            }

            object result;
            try
            {
                result = method.Invoke(target, null);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }

            if (result is Task task)
            {
                await task;
            }
        }

        /// <summary>
        /// The named elements of the view's logical tree, also inside nested controls with their own
        /// XAML name scope (e.g. the app-menu pages of the shell's ribbon), but not below an element
        /// that shows another model's view (View.Model).
        /// </summary>
        private static IEnumerable<FrameworkElement> NamedElements(FrameworkElement root)
        {
            var pending = new Stack<DependencyObject>(LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>());
            while (pending.Count > 0)
            {
                DependencyObject current = pending.Pop();
                if (current is FrameworkElement element && !string.IsNullOrEmpty(element.Name))
                {
                    yield return element;
                }

                if (current.ReadLocalValue(View.ModelProperty) == DependencyProperty.UnsetValue)
                {
                    foreach (DependencyObject child in LogicalTreeHelper.GetChildren(current).OfType<DependencyObject>())
                    {
                        pending.Push(child);
                    }
                }
            }
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(p => p.Name == name);
        }

        private static bool IsUnset(DependencyObject element, DependencyProperty property)
        {
            return element.ReadLocalValue(property) == DependencyProperty.UnsetValue;
        }
    }
}
