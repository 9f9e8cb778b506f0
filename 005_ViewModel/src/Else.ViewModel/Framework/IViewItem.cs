/*
 * Non-generic view of ViewItem<T>, which returns its ModelItem as ModelItemInstance and runs
 * ValidateAsync through its property validator.
 */
using Else.Base.Types;
using Else.Base.Validation;
using System.Collections;


namespace Else.ViewModel.Framework 
{
    public interface IViewItem
    {
        object ModelItemInstance { get; }


        int CollectionModifiedCount { get; set; }

        void ValidateAsync();
        bool HasErrors { get; }

        IEnumerable AllErrors { get; }
    }
}
