/*
 * Wraps each model of a model's list property in a new view model linked to a parent view model.
 * Every later insert, remove and clear is mirrored into that model list before
 * VMMCollectionChanged is raised. Property changes of the contained view models are reported as
 * ModelModified, carrying only the property name.
 */
using Else.Base.Model;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;

namespace Else.ViewModel.Framework
{
    /// <summary>
    /// View-Models zu einer Listen-Eigenschaft eines Models, je Model ein View-Model mit dem
    /// Parent-ViewModel <c>parentViewModel</c>. Hinzufügen, Entfernen und Leeren ändern die Liste
    /// des Models mit. Meldet diese Änderungen und die Eigenschafts-Änderungen der View-Models
    /// (ModelModified) über <see cref="VMMCollectionChanged"/>.
    /// </summary>
    public class ViewModelModelCollection<TViewModel, TModel, TList> : ObservableCollection<TViewModel>
        where TViewModel : IModelContainer, INotifyPropertyChanged, new()
        where TModel : IModel
        where TList : IList<TModel>, new()
    {
        /// <summary>
        /// The same list instance as the model's property; it is created and assigned to the model
        /// when that property was null.
        /// </summary>
        private readonly TList modelList;

        public ViewModelModelCollection(IModelContainer parentViewModel, IModel model, string propertyName)
        {
            // Die Liste des Models kann fehlen (null); dann erhält das Model eine neue, leere Liste.
            PropertyInfo property = model.GetType().GetProperty(propertyName);
            modelList = (TList)property.GetValue(model);
            if (modelList == null)
            {
                modelList = new TList();
                property.SetValue(model, modelList);
            }

            // Built through Items.Add, bypassing InsertItem, so models are not inserted twice and
            // no event fires while loading.
            foreach (TModel subModel in modelList)
            {
                TViewModel viewModel = new TViewModel();
                viewModel.ParentViewModel = parentViewModel;
                viewModel.Model = subModel;
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
                Items.Add(viewModel);
            }
        }

        public event VMMCollectionChangedEventHandler VMMCollectionChanged;

        protected override void InsertItem(int index, TViewModel item)
        {
            // Items added later must already carry their Model, and it must be a TModel or the
            // cast throws before anything changes; their ParentViewModel is not set here.
            modelList.Insert(index, (TModel)item.Model);
            item.PropertyChanged += ViewModel_PropertyChanged;
            base.InsertItem(index, item);
            OnVMMCollectionChanged(NotifyVMMCollectionChangedAction.Add, new[] { item }, null, null);
        }

        protected override void RemoveItem(int index)
        {
            TViewModel item = this[index];
            // Removes by model through IList.Remove, not by index.
            modelList.Remove((TModel)item.Model);
            item.PropertyChanged -= ViewModel_PropertyChanged;
            base.RemoveItem(index);
            OnVMMCollectionChanged(NotifyVMMCollectionChangedAction.Remove, null, new[] { item }, null);
        }

        protected override void ClearItems()
        {
            // Snapshot taken before base.ClearItems empties the collection; it becomes OldModels
            // of the Reset event.
            List<TViewModel> oldItems = new List<TViewModel>(this);
            modelList.Clear();
            foreach (TViewModel item in oldItems)
            {
                item.PropertyChanged -= ViewModel_PropertyChanged;
            }

            base.ClearItems();
            OnVMMCollectionChanged(NotifyVMMCollectionChangedAction.Reset, null, oldItems, null);
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnVMMCollectionChanged(NotifyVMMCollectionChangedAction.ModelModified, null, null, e.PropertyName);
        }

        private void OnVMMCollectionChanged(NotifyVMMCollectionChangedAction action, IList newModels, IList oldModels, string modifiedModelPropertyName)
        {
            // There is no IgnoreChanges switch here: every change raises the event whenever a
            // handler is attached.
            VMMCollectionChanged?.Invoke(this, new NotifyVMMCollectionChangedEventArgs(action, newModels, oldModels, modifiedModelPropertyName));
        }
    }
}
