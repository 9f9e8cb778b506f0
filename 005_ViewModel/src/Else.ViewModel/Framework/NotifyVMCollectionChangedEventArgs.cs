using System;
using System.Collections;

namespace Else.ViewModel.Framework
{
    /// <summary>
    /// Daten zur Änderung einer Collection von View-Items.
    /// </summary>
    public class NotifyVMICollectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Arguments are stored as passed, without checks; the lists are kept by reference, so
        /// later changes to them show through.
        /// </summary>
        public NotifyVMICollectionChangedEventArgs(NotifyVMICollectionChangedAction action, IList newItems, IList oldItems, string modifiedItemPropertyName)
        {
            Action = action;
            NewItems = newItems;
            OldItems = oldItems;
            ModifiedItemPropertyName = modifiedItemPropertyName;
        }

        /// <summary>
        /// Action decides which of the other members carry data; the unused ones stay null.
        /// </summary>
        public NotifyVMICollectionChangedAction Action { get; private set; }

        /// <summary>Hinzugefügte View-Items (Add, Replace), sonst null.</summary>
        public IList NewItems { get; private set; }

        /// <summary>Entfernte View-Items (Remove, Replace, Reset), sonst null.</summary>
        public IList OldItems { get; private set; }

        /// <summary>Name der geänderten Eigenschaft eines View-Items (nur bei ItemModified).</summary>
        public string ModifiedItemPropertyName { get; private set; }
    }

    /// <summary>
    /// Daten zur Änderung einer Collection von View-Models.
    /// </summary>
    public class NotifyVMMCollectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Arguments are stored as passed, without checks; the lists are kept by reference, so
        /// later changes to them show through.
        /// </summary>
        public NotifyVMMCollectionChangedEventArgs(NotifyVMMCollectionChangedAction action, IList newModels, IList oldModels, string modifiedModelPropertyName)
        {
            Action = action;
            NewModels = newModels;
            OldModels = oldModels;
            ModifiedModelPropertyName = modifiedModelPropertyName;
        }

        /// <summary>
        /// Action decides which of the other members carry data; the unused ones stay null.
        /// </summary>
        public NotifyVMMCollectionChangedAction Action { get; private set; }

        /// <summary>Hinzugefügte View-Models (Add, Replace), sonst null.</summary>
        public IList NewModels { get; private set; }

        /// <summary>Entfernte View-Models (Remove, Replace, Reset), sonst null.</summary>
        public IList OldModels { get; private set; }

        /// <summary>Name der geänderten Eigenschaft eines View-Models (nur bei ModelModified).</summary>
        public string ModifiedModelPropertyName { get; private set; }
    }
}
