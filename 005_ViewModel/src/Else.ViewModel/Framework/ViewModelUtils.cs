using System;

namespace Else.ViewModel.Framework
{
    public static class ViewModelUtils
    {
        /// <summary>
        /// Wendet <paramref name="action"/> auf die übergeordneten ViewModels vom Typ <typeparamref name="T"/> an,
        /// vom nächsten aufwärts, bis eine Anwendung true liefert.
        /// </summary>
        public static void ApplyToParent<T>(this IModelContainer viewModel, Func<T, object, bool> action, object userData = null) where T : class
        {
            // The walk starts at the parent, so viewModel itself is never passed to action.
            // Parents of another type are skipped, not stopping the walk. If none returns true, it
            // ends at the root with no effect.
            for (IModelContainer parent = viewModel.ParentViewModel; parent != null; parent = parent.ParentViewModel)
            {
                if (parent is T target && action(target, userData))
                {
                    return;
                }
            }
        }
    }
}
