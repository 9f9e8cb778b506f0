/*
 * List that adds a temporary new item and removes it again when it goes unused, with a switch for
 * ignoring changes.
 */
using System.Collections;
using System.Collections.Generic;

namespace Else.Base.Model
{
    public interface ITempNewItemList
    {
        void AddNewTempItem();

        void RemoveUnusedTempItem();

        IEnumerable ModelCollection { get; }

        bool IgnoreChanges { get; set; }
    }
}
