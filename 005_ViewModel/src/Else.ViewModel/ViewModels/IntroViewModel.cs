using Caliburn.Micro;
using Else.Base.Model;
using Else.Base.Validation;
using Else.Model;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using System.Collections.Generic;
using System.Windows.Controls;
using Else.ViewModel.Items;
using Else.Base.Utils;
using Else.Model.Models;
using Else.WpfBase.Authorization;

namespace Else.ViewModel.ViewModels
{
    /// <summary>
    /// View model without data of its own. Model is a plain auto-property with no change
    /// notification. It has no sub view models and no collections.
    /// </summary>
    public class IntroViewModel : Screen, IIntro, IModelContainer
    {

        /// <summary>
        /// Contains the Model (can be NULL)
        /// </summary>
        public Else.Base.Model.IModel Model { get; set; }

        /// <summary>
        /// Parent View Model may be null
        /// </summary>
        public Else.ViewModel.Framework.IModelContainer ParentViewModel { get; set; }

        /// <summary>
        /// Virtual collection of all child viewmodels their model notifies present
        /// also sub-child view models can be added
        /// </summary>
        public IEnumerable<Else.ViewModel.Framework.IModelContainer> SubViewModels
        {
            get {
                // A fresh empty array on each read. Callers can enumerate it but never get items.
                return new IModelContainer[] {};
            }
        }

        /// <summary>
        /// Number of collection that have been changed by PropertyChanged or CollectionChanged Events
        /// of the notifying objects (models)
        /// </summary>
        public int CollectionModifiedCount { get; set; }


        public IEnumerable<System.Collections.IList> Collections
        {
            get
            {
                // Same: always empty, so nothing here is tracked for collection changes.
                return new System.Collections.IList[] { };
            }
        }
    }
}
