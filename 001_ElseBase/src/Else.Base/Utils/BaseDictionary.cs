/*
 * Builds the whole IDictionary contract on seven abstract members that a subclass supplies. The
 * derived members only call these or run LINQ over the enumerator and keep no state of their own,
 * so they stay in step with whatever storage the subclass uses.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Else.Base.Utils
{
    /// <summary>
    /// Base of dictionaries that store their entries in their own way: a subclass writes the
    /// core members, the rest of IDictionary is built on them.
    /// </summary>
    public abstract class BaseDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        public abstract int Count { get; }

        public abstract void Add(TKey key, TValue value);

        public abstract bool ContainsKey(TKey key);

        public abstract bool Remove(TKey key);

        public abstract bool TryGetValue(TKey key, out TValue value);

        /// <summary>
        /// Backs the indexer setter; whether it adds or replaces is up to the subclass.
        /// </summary>
        protected abstract void SetValue(TKey key, TValue value);

        public abstract void Clear();

        public abstract IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator();

        public TValue this[TKey key]
        {
            get
            {
                TValue value;
                // A missing key throws KeyNotFoundException, as with Dictionary, instead of
                // returning a default value.
                if (!TryGetValue(key, out value))
                {
                    throw new KeyNotFoundException();
                }

                return value;
            }
            set { SetValue(key, value); }
        }

        /// <summary>
        /// A new list is built by enumerating on each access, so later changes to the dictionary do
        /// not show in it.
        /// </summary>
        public ICollection<TKey> Keys => this.Select(p => p.Key).ToList();

        public ICollection<TValue> Values => this.Select(p => p.Value).ToList();

        public bool IsReadOnly => false;

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            TValue value;
            // The value is compared with the default comparer, so a pair counts only when both key
            // and value match.
            return TryGetValue(item.Key, out value) && EqualityComparer<TValue>.Default.Equals(value, item.Value);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            // Enumerates into a list first; a too-small array makes List.CopyTo throw.
            this.ToList().CopyTo(array, arrayIndex);
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            // Removes the key only when its stored value also equals the pair's value.
            return Contains(item) && Remove(item.Key);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
