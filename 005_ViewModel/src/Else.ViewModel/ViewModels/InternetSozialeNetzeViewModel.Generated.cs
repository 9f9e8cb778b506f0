/*
 * Holds the InternetSozialeNetzeModel and exposes it through IModelContainer, with no sub view
 * models and no collections. Assigning a new model raises change notification, sets IsChanged and
 * reloads data from the model.
 */
namespace Else.ViewModel.ViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using Caliburn.Micro;
    using Else.Model.Models;
    using Else.ViewModel.Framework;
    using Else.ViewModel.Interfaces;
    using Else.Base.Model;
    using Else.Base.Validation;

    public partial class InternetSozialeNetzeViewModel : ValidatableScreen, IInternetSozialeNetze
    {
		#region Model

		private InternetSozialeNetzeModel model;

		public InternetSozialeNetzeModel Model
		{
			get => model;
			set
			{
				// Only a different instance triggers this path. Assigning the same object again
				// raises no notification and leaves IsChanged untouched.
				if (!ReferenceEquals(model, value))
				{
					model = value;
					NotifyOfPropertyChange(nameof(Model));
					IsChanged = true;
					LoadModelData();
					OnModelLoaded();
				}
			}
		}

		IModel IModelContainer.Model
		{
			get => model;
			// A model of another type makes the cast throw InvalidCastException, while null passes
			// through to the typed setter.
			set => Model = (InternetSozialeNetzeModel)value;
		}

		public IModelContainer ParentViewModel { get; set; }
		public IEnumerable<IModelContainer> SubViewModels => Array.Empty<IModelContainer>();

		int collectionModifiedCount;
		public int CollectionModifiedCount { get => collectionModifiedCount; set => collectionModifiedCount = value; }

		public IEnumerable<IList> Collections => Array.Empty<IList>();

		#endregion
	}
}
