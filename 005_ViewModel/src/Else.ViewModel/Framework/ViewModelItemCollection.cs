/*
 * Keeps a list of view items in step with the model's list of model items. The constructor wraps
 * each existing model item. Every later insert, remove or clear goes through the overridden
 * ObservableCollection hooks, which change the model list and then raise VMICollectionChanged.
 * Each view item's PropertyChanged is subscribed while the item is in the collection and is
 * reported as ItemModified. A temporary item can be added for entering a new row and dropped again
 * if its model item stayed empty.
 */
using Else.Base.Model;
using Else.Model.Items;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;

namespace Else.ViewModel.Framework
{
    /// <summary>
    /// View-Items zu einer Listen-Eigenschaft eines Models. Hinzufügen, Entfernen und Leeren
    /// ändern die Liste des Models mit. Meldet diese Änderungen und die Eigenschafts-Änderungen
    /// der View-Items (ItemModified) über <see cref="VMICollectionChanged"/>, außer bei <see cref="IgnoreChanges"/>.
    /// </summary>
    public class ViewModelItemCollection<TViewItem, TModelItem, TList> : ObservableCollection<TViewItem>, ITempNewItemList
        where TViewItem : ViewItem<TModelItem>
        where TModelItem : ModelItemBase, new()
        where TList : IList<TModelItem>, new()
    {
        /// <summary>
        /// The same list instance the model holds, so changes made here are visible through the
        /// model's property.
        /// </summary>
        private readonly TList modelList;
        /// <summary>
        /// Only the most recent item from AddNewTempItem; null when there is none.
        /// </summary>
        private TViewItem tempItem;

        public ViewModelItemCollection(IModel model, string propertyName)
        {
            // Die Liste des Models kann fehlen (null); dann erhält das Model eine neue, leere Liste.
            PropertyInfo property = model.GetType().GetProperty(propertyName);
            // The property must exist on the model's runtime type and hold a TList; otherwise
            // GetProperty returns null or the cast fails, and the constructor throws.
            modelList = (TList)property.GetValue(model);
            if (modelList == null)
            {
                modelList = new TList();
                property.SetValue(model, modelList);
            }

            // Filled through Items.Add, not Add, so InsertItem is bypassed: the model items are
            // not inserted a second time and no event is raised while building.
            foreach (TModelItem modelItem in modelList)
            {
                TViewItem item = (TViewItem)Activator.CreateInstance(typeof(TViewItem), modelItem);
                item.PropertyChanged += Item_PropertyChanged;
                Items.Add(item);
            }
        }

        public event VMICollectionChangedEventHandler VMICollectionChanged;

        /// <summary>
        /// Solange gesetzt, wird <see cref="VMICollectionChanged"/> nicht ausgelöst.
        /// </summary>
        public bool IgnoreChanges { get; set; }

        public IEnumerable ModelCollection
        {
            get { return modelList; }
        }

        /// <summary>
        /// Setzt <see cref="IgnoreChanges"/> bis zum Dispose des Ergebnisses.
        /// </summary>
        public IDisposable IgnoreChangesScope()
        {
            return new IgnoreChangesHolder(this);
        }

        public void AddNewTempItem()
        {
            // Add goes through InsertItem, so the new empty model item enters the model list at
            // once and an Add event is raised.
            tempItem = (TViewItem)Activator.CreateInstance(typeof(TViewItem), new TModelItem());
            Add(tempItem);
        }

        public void RemoveUnusedTempItem()
        {
            // A temp item whose model item got content stays as a normal entry; tempItem is
            // cleared in both cases.
            if (tempItem != null && tempItem.ModelItem.IsEmpty)
            {
                Remove(tempItem);
            }

            tempItem = null;
        }

        protected override void InsertItem(int index, TViewItem item)
        {
            modelList.Insert(index, item.ModelItem);
            item.PropertyChanged += Item_PropertyChanged;
            base.InsertItem(index, item);
            OnVMICollectionChanged(NotifyVMICollectionChangedAction.Add, new[] { item }, null, null);
        }

        protected override void RemoveItem(int index)
        {
            TViewItem item = this[index];
            modelList.Remove(item.ModelItem);
            item.PropertyChanged -= Item_PropertyChanged;
            base.RemoveItem(index);
            OnVMICollectionChanged(NotifyVMICollectionChangedAction.Remove, null, new[] { item }, null);
        }

        protected override void ClearItems()
        {
            // Copied first because base.ClearItems empties this collection; the copy is reported
            // as OldItems of the Reset event.
            List<TViewItem> oldItems = new List<TViewItem>(this);
            modelList.Clear();
            foreach (TViewItem item in oldItems)
            {
                item.PropertyChanged -= Item_PropertyChanged;
            }

            base.ClearItems();
            OnVMICollectionChanged(NotifyVMICollectionChangedAction.Reset, null, oldItems, null);
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the property name is passed; the event carries no reference to the item that
            // changed.
            OnVMICollectionChanged(NotifyVMICollectionChangedAction.ItemModified, null, null, e.PropertyName);
        }

        private void OnVMICollectionChanged(NotifyVMICollectionChangedAction action, IList newItems, IList oldItems, string modifiedItemPropertyName)
        {
            // IgnoreChanges silences only this event; the model list is still changed and
            // ObservableCollection's own CollectionChanged still fires.
            if (!IgnoreChanges && VMICollectionChanged != null)
            {
                VMICollectionChanged(this, new NotifyVMICollectionChangedEventArgs(action, newItems, oldItems, modifiedItemPropertyName));
            }
        }

        private class IgnoreChangesHolder : IDisposable
        {
            private readonly ViewModelItemCollection<TViewItem, TModelItem, TList> collection;
            private readonly bool ignoreChanges;

            public IgnoreChangesHolder(ViewModelItemCollection<TViewItem, TModelItem, TList> collection)
            {
                this.collection = collection;
                // The previous value is kept and restored on Dispose, so scopes nest. Example: the
                // outer scope saves false and sets true, the inner saves true, the inner Dispose
                // leaves true and the outer Dispose restores false.
                ignoreChanges = collection.IgnoreChanges;
                collection.IgnoreChanges = true;
            }

            public void Dispose()
            {
                collection.IgnoreChanges = ignoreChanges;
            }
        }
    }
}
