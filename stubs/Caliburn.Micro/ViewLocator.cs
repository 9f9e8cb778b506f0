// Stand-in for Caliburn.Micro, written for Else from the program's callers; not the library's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Caliburn.Micro
{
    /// <summary>
    /// Finds the view of a view model: the model's type name (followed by "." and the context,
    /// if there is one) is turned into view type names by <see cref="NameTransformer"/>'s rules,
    /// and the first such UIElement type among the loaded assemblies is created. Without a
    /// view for the context, the view without context is used.
    /// </summary>
    public static class ViewLocator
    {
        private static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

        public static NameTransformer NameTransformer { get; } = new NameTransformer();

        /// <summary>
        /// The screen's earlier view for the context if it is free (or already shown at the
        /// display location), else a new view; a TextBlock says so when no view type is found.
        /// </summary>
        internal static UIElement LocateForModel(object model, DependencyObject displayLocation, object context)
        {
            if (model is Screen screen
                && screen.GetCachedView(context) is FrameworkElement cached
                && !(cached is Window)
                && ((displayLocation != null && cached.Parent == displayLocation)
                    || (cached.Parent == null && VisualTreeHelper.GetParent(cached) == null)))
            {
                return cached;
            }

            Type viewType = LocateTypeForModelType(model.GetType(), context);
            if (viewType == null)
            {
                return new TextBlock { Text = "Cannot find a view for " + model.GetType().FullName + "." };
            }

            return (UIElement)Activator.CreateInstance(viewType);
        }

        private static Type LocateTypeForModelType(Type modelType, object context)
        {
            string modelName = modelType.FullName;
            IEnumerable<string> viewNames = NameTransformer.Transform(modelName);
            if (context != null)
            {
                viewNames = NameTransformer.Transform(modelName + "." + context).Concat(viewNames);
            }

            return viewNames.Select(FindType).FirstOrDefault(t => t != null);
        }

        private static Type FindType(string fullName)
        {
            lock (typesByName)
            {
                if (!typesByName.TryGetValue(fullName, out Type type))
                {
                    type = AppDomain.CurrentDomain.GetAssemblies()
                        .Where(a => !a.IsDynamic)
                        .Select(a => a.GetType(fullName, false))
                        .FirstOrDefault(t => t != null && !t.IsAbstract && typeof(UIElement).IsAssignableFrom(t));
                    typesByName[fullName] = type;
                }

                return type;
            }
        }
    }
}
