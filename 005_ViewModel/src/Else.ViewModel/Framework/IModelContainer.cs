/*
 * Contract for a view model that holds an IModel, links to a parent container and child
 * containers, and exposes its lists with a modification counter.
 */
using Else.Base.Model;

using System.Collections;
using System.Collections.Generic;


namespace Else.ViewModel.Framework 
{
    public interface IModelContainer
    {
        IModel Model { get; set; }

        IModelContainer ParentViewModel { get; set; }

        IEnumerable<IModelContainer> SubViewModels { get; }

        int CollectionModifiedCount { get; set; }

        IEnumerable<IList> Collections { get; }
    }
}
