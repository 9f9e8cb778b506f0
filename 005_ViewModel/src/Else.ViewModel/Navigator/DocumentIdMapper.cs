using Else.Base.Model;
using Else.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Else.ViewModel.Navigator
{
    /// <summary>
    /// Implementation to map document ids of a source document to document ids in a destination document.
    /// </summary>
    /// <remarks>
    /// Only maps from navigator items with item ids, i.e. not map additional suffixes to any other additional suffix. 
    /// </remarks>
    public class DocumentIdMapper : IDocumentIdMapper
    {
        /// <summary>
        /// Rebuilds both lookup tables from scratch, so mappings from an earlier pair of documents
        /// never survive a call. If either document has no VorgangsInformationen, both tables stay
        /// empty and Map returns null for every id.
        /// </summary>
        public void SetDocuments(IDocumentModel srcDocument, IDocumentModel destDocument)
        {
            if (srcDocument == null) throw new ArgumentNullException(nameof(srcDocument));
            if (destDocument == null) throw new ArgumentNullException(nameof(destDocument));

            sameTypes = false;

            // Cleared before the check below so that a document pair without VorgangsInformationen
            // leaves no stale entries.
            dictSrcDocIdToItem.Clear();
            dictDestItemIdToDocId.Clear();
            if (srcDocument.VorgangsInformationen != null && destDocument.VorgangsInformationen != null &&
                !sameTypes)
            {
                var navItemsSrc = NavigatorFactory.CreateNavigatorItems(srcDocument);
                Walk(navItemsSrc, (item) =>
                {
                    // Keyed by document number. When two source items share a number, the one
                    // walked last wins.
                    dictSrcDocIdToItem[item.Number] = item;
                });
                var navItemsDest = NavigatorFactory.CreateNavigatorItems(destDocument);
                Walk(navItemsDest, (item) =>
                {
                    // Keyed by item id, with the last destination item walked winning on
                    // duplicates. Items with ItemId 0 are stored too, but Map never looks them up.
                    dictDestItemIdToDocId[item.ItemId] = item.Number;
                });
            }
        }

        /// <summary>
        /// Returns the document id of the destination document that corresponds to the given document id of the
        /// source document.
        /// </summary>
        /// <param name="srcId">The document id of the source document.</param>
        /// <returns>The destination document id if the source and destination document have corresponding items;
        /// otherwise, null.</returns>
        public string Map(string srcId)
        {
            string res = null;
            if (sameTypes)
            {
                res = srcId;
            }
            else if (srcId != null)
            {
                INavigatorItem item = null;
                if (dictSrcDocIdToItem.TryGetValue(srcId, out item))
                {
                    // An ItemId of 0 is never looked up, so such an item maps to null.
                    if (item.ItemId != 0)
                        dictDestItemIdToDocId.TryGetValue(item.ItemId, out res);
                }
                else
                {
                    // may eg be an AdditionalSuffix
                    int lastDot = srcId.LastIndexOf('.');
                    // A leading dot is rejected so the prefix is never empty. Only the last dot
                    // splits, so a suffix cannot contain a dot. Example: "3.2.a" gives "3.2" and
                    // "a"; if item "3.2" lists suffix "a" and its item id maps to "4.1", the
                    // result is "4.1.a".
                    if (lastDot > 0)
                    {
                        var resP = srcId.Substring(0, lastDot);
                        var resS = srcId.Substring(lastDot + 1);

                        if (dictSrcDocIdToItem.TryGetValue(resP, out item))
                        {
                            // The suffix must be declared on the source item. An unknown suffix
                            // maps to null rather than being carried over.
                            if (item.ItemId != 0 && item.AdditionalSuffixes != null && item.AdditionalSuffixes.Contains(resS))
                            {
                                string destPId = null;
                                if (dictDestItemIdToDocId.TryGetValue(item.ItemId, out destPId))
                                    res = $"{destPId}.{resS}";
                            }
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// True only when the id, or its prefix before a declared suffix, resolves to an item with
        /// a non-zero ItemId in the ignored set. Null, unknown ids and ItemId 0 are never ignored.
        /// </summary>
        public bool IsIgnored(string srcId)
        {
            bool res = false;
            if (!sameTypes && srcId != null)
            {
                INavigatorItem item = null;
                if (dictSrcDocIdToItem.TryGetValue(srcId, out item))
                {
                    if (item.ItemId != 0)
                        res = hsIgnored.Contains(item.ItemId);
                }
                else
                {
                    // may eg be an AdditionalSuffix
                    int lastDot = srcId.LastIndexOf('.');
                    if (lastDot > 0)
                    {
                        var resP = srcId.Substring(0, lastDot);
                        var resS = srcId.Substring(lastDot + 1);

                        if (dictSrcDocIdToItem.TryGetValue(resP, out item))
                        {
                            if (item.ItemId != 0 && item.AdditionalSuffixes != null && item.AdditionalSuffixes.Contains(resS))
                            {
                                res = hsIgnored.Contains(item.ItemId);
                            }
                        }
                    }
                }
            }
            return res;
        }

        public void SetIgnoredItemIds(IEnumerable<NavigatorItemId> ignored)
        {
            // Replaces the set rather than merging into it. Passing null clears it.
            hsIgnored.Clear();
            if (ignored != null)
            {
                foreach (var ii in ignored)
                {
                    hsIgnored.Add(ii);
                }
            }
        }

        private void Walk(IEnumerable<INavigatorItem> items, Action<INavigatorItem> action)
        {
            if (items != null)
            {
                foreach (var child in items)
                {
                    Walk(child, action);
                }
            }
        }

        private void Walk(INavigatorItem item, Action<INavigatorItem> action)
        {
            if (item != null)
            {
                // An item without a Number is not registered, but its children are still walked,
                // so numbered items below it are still mapped.
                if (!string.IsNullOrEmpty(item.Number))
                {
                    action(item);
                }

                foreach (var child in item.Children)
                {
                    Walk(child, action);
                }
            }
        }

        private Dictionary<string, INavigatorItem> dictSrcDocIdToItem = new Dictionary<string, INavigatorItem>();
        private Dictionary<NavigatorItemId, string> dictDestItemIdToDocId = new Dictionary<NavigatorItemId, string>();

        private HashSet<NavigatorItemId> hsIgnored = new HashSet<NavigatorItemId>();

        /// <summary>
        /// Indicates that the documents are of the same type which allows a simple mapping as the ids are all the same.
        /// Currently not enabled.
        /// </summary>
        private bool sameTypes = false;
    }
}
