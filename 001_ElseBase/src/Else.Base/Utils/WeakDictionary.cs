using System;
using System.Collections.Generic;

namespace Else.Base.Utils
{
    /// <summary>
    /// A strongly typed weak reference.
    /// </summary>
    /// <typeparam name="T">The type of the referenced object.</typeparam>
    internal class WeakReference<T> : WeakReference where T : class
    {
        /// <summary>
        /// Create a new WeakReference to the given target.
        /// </summary>
        public static WeakReference<T> Create(T target)
        {
            // Because null maps to one shared instance, a stored null value stays a live entry,
            // and TryGetValue reports it as found with a null value.
            if (target == null)
            {
                // Deterministic behavior for null is impossible, since it's possible that
                // in the past an object was added with the same key hash code, became weakly
                // reachable, was gc'ed, and now the key queried by the caller is no longer
                // reachable but available to be matched with the object in danger of becoming
                // a bucket collision with the new key (null).  This is an unlikely but possible
                // scenario that Dictionary would handle more deterministically.  We can accommodate
                // this by using a singleton null reference that always returns true to IsAlive (unlike
                // all other WeakReferences), but then always returns null as its Target.
                return WeakNullReference<T>.Singleton;
            }

            return new WeakReference<T>(target);
        }

        /// <summary>
        /// Does nothing except enforce the T constraint.
        /// </summary>
        protected WeakReference(T target) : base(target, false) { }

        /// <summary>
        /// Returns the referenced object, if it is still alive,
        /// otherwise returns null.
        /// </summary>
        new public T Target { get { return (T)base.Target; } }
    }

    /// <summary>
    /// Weak reference that always returns IsAlive == true and
    /// Target == null.
    /// </summary>
    internal class WeakNullReference<T> : WeakReference<T> where T : class
    {
        /// <summary>
        /// Passes null to the base, so Target is always null; only the IsAlive override keeps such
        /// an entry counted as alive.
        /// </summary>
        private WeakNullReference() : base(null) { }

        public override bool IsAlive
        {
            get { return true; }
        }

        public static readonly WeakNullReference<T> Singleton = new WeakNullReference<T>();
    }

    /// <summary>
    /// A weak reference that preserves the hash code of its target.
    /// </summary>
    /// <remarks>
    /// Preserving the hash code is essential to be able to remove entries in the
    /// dictionary for objects that have already been garbage collected.
    /// 
    /// This class could be optimized to store the hash code in the upper bits of
    /// the target reference.
    /// </remarks>
    internal sealed class WeakKeyReference<T> : WeakReference<T> where T : class
    {
        /// <summary>
        /// The hash code of the key. If the reference is null, then this is the
        /// hash code of the null reference.
        /// </summary>
        public readonly int HashCode;

        /// <summary>
        /// The hash is taken while the key is still reachable and kept, so the entry stays findable
        /// in its bucket after the key is collected.
        /// </summary>
        public WeakKeyReference(T key, WeakKeyComparer<T> comparer) : base(key)
        {
            HashCode = comparer.GetHashCode(key);
        }
    }

    /// <summary>
    /// Provides a comparer implementation that can remove entries with
    /// keys that were garbage collected.
    /// </summary>
    internal sealed class WeakKeyComparer<T> : IEqualityComparer<object> where T : class
    {
        // The comparer for the keys.
        private IEqualityComparer<T> comparer;

        /// <summary>
        /// Creates a new weak comparer around the given comparer for
        /// the key objects.
        /// </summary>
        /// <param name="comparer"></param>
        internal WeakKeyComparer(IEqualityComparer<T> comparer)
        {
            if (comparer == null) comparer = EqualityComparer<T>.Default;
            this.comparer = comparer;
        }

        /// <summary>
        /// Gets the hash code of the key. No special handling is necessary
        /// for dead references, since their hash code is the same as that of
        /// a null value.
        /// </summary>
        public int GetHashCode(object obj)
        {
            // Stored keys are wrappers while lookups pass the raw key. Both paths yield the inner
            // comparer's hash, so they meet in the same bucket.
            var target = obj as WeakKeyReference<T>;
            if (target != null)
            {
                return target.HashCode;
            }
            return comparer.GetHashCode((T)obj);
        }

        /// <summary>
        /// The comparison method.
        /// </summary>
        public bool Equals(object x, object y)
        {
            bool xIsDead, yIsDead;
            T first = GetTarget(x, out xIsDead);
            T second = GetTarget(y, out yIsDead);
            // A dead reference never equals a live or raw key. Two dead ones compare by reference,
            // so a dead wrapper matches only itself, which is what lets RemoveCollectedEntries
            // remove it.
            if (xIsDead)
            {
                if (!yIsDead) return false;
                // Both are dead, two null references are always assumed equal.  We assume
                // that whatever is calling this Comparer is using reference equality
                // for its values, otherwise behavior would be dependent on garbage
                // collection state.
                return x == y;
            }
            else
                if (yIsDead) return false;
            return comparer.Equals(first, second);
        }

        /// <summary>
        /// If the specified object is a live weak reference, returns
        /// its live target.  Otherwise, returns the object itself.
        /// Also checks to see if it's a dead reference, which in this
        /// case will compare true to null.
        /// </summary>
        /// <param name="obj">The object to check.</param>
        /// <param name="isDead">Output whether the target is dead (if
        /// the object is a weak reference and is dead).</param>
        /// <returns>The target if obj is a live reference, or obj.</returns>
        private static T GetTarget(object obj, out bool isDead)
        {
            WeakKeyReference<T> reference = obj as WeakKeyReference<T>;
            T result;
            if (reference != null)
            {
                // Target is read before IsAlive. The local keeps a live target reachable, so a
                // reference reported alive never hands back a collected target here.
                result = reference.Target;
                isDead = !reference.IsAlive;
            }
            else
            {
                result = (T)obj;
                isDead = false;
            }

            return result;
        }
    }
    /// <summary>
    /// A generic dictionary implementation that uses weak references to its
    /// keys and values, so the dictionary doesn't keep them from being
    /// garbage collected.
    /// </summary>
    /// <typeparam name="TKey">The type
    /// of the dictionary keys.</typeparam>
    /// <typeparam name="TValue">The type
    /// of the dictionary values.</typeparam>
    public sealed class WeakDictionary<TKey, TValue> : BaseDictionary<TKey, TValue> where TKey : class where TValue : class
    {
        /// <summary>
        /// Keys are stored as WeakKeyReference and values as WeakReference. Entries whose key or
        /// value was collected still count in Count until RemoveCollectedEntries runs.
        /// </summary>
        private Dictionary<object, WeakReference<TValue>> dictionary;
        private WeakKeyComparer<TKey> comparer;

        /// <summary>
        /// Initializes a new instance of the WeakDictionary class.
        /// </summary>
        public WeakDictionary() : this(0, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the WeakDictionary class with a given initial
        /// capacity.
        /// </summary>
        public WeakDictionary(int capacity) : this(capacity, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the WeakDictionary class,
        /// using the specified equality comparer for the keys.
        /// </summary>
        public WeakDictionary(IEqualityComparer<TKey> comparer) : this(0, comparer)
        {
        }

        /// <summary>
        /// Initializes a new instance of the WeakDictionary class,
        /// using the specified initial capacity and equality comparer for the keys.
        /// </summary>
        public WeakDictionary(int capacity, IEqualityComparer<TKey> comparer)
        {
            // A null comparer falls back to EqualityComparer<TKey>.Default inside WeakKeyComparer.
            this.comparer = new WeakKeyComparer<TKey>(comparer);
            this.dictionary = new Dictionary<object, WeakReference<TValue>>(capacity, this.comparer);
        }

        /// <summary>
        /// Gets the number of elements contained in the Dictionary.
        /// </summary>
        public override int Count
        {
            get { return dictionary.Count; }
        }

        /// <summary>
        /// Adds a mapping from key to value.
        /// </summary>
        public override void Add(TKey key, TValue value)
        {
            // Null keys are rejected but a null value is allowed. A duplicate live key throws from
            // Dictionary.Add.
            if (key == null) throw new ArgumentNullException("key");
            var weakKey = new WeakKeyReference<TKey>(key, comparer);
            var weakValue = WeakReference<TValue>.Create(value);
            dictionary.Add(weakKey, weakValue);
        }

        /// <summary>
        /// Determines whether the Dictionary contains a specified key.
        /// </summary>
        public override bool ContainsKey(TKey key)
        {
            // The raw key is compared against the stored wrappers, so this is true even when the
            // value has been collected.
            return dictionary.ContainsKey(key);
        }

        /// <summary>
        /// Removes the given key and associated value from the dictionary,
        /// if the key was contained in the dictionary.
        /// </summary>
        public override bool Remove(TKey key)
        {
            return dictionary.Remove(key);
        }

        /// <summary>
        /// Attempts to get the value associated with the specified key.
        /// </summary>
        public override bool TryGetValue(TKey key, out TValue value)
        {
            WeakReference<TValue> weakValue;
            if (dictionary.TryGetValue(key, out weakValue))
            {
                // Same read order as in GetTarget. A collected value returns false with null, but
                // its entry stays until RemoveCollectedEntries.
                value = weakValue.Target;
                return weakValue.IsAlive;
            }
            else
            {
                value = default(TValue);
                return false;
            }
        }

        /// <summary>
        /// Sets the value associated with the specified key.
        /// </summary>
        protected override void SetValue(TKey key, TValue value)
        {
            var weakKey = new WeakKeyReference<TKey>(key, comparer);
            dictionary[weakKey] = WeakReference<TValue>.Create(value);
        }

        /// <summary>
        /// Removes all key-value pairs from the dictionary.
        /// </summary>
        public override void Clear()
        {
            dictionary.Clear();
        }

        /// <summary>
        /// Enumerates the collection, returning key-value pairs.
        /// </summary>
        public override IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            foreach (var pair in dictionary)
            {
                var weakKey = (WeakReference<TKey>)pair.Key;
                var weakValue = (WeakReference<TValue>)pair.Value;
                // Both targets are read into locals before the IsAlive checks, so a yielded pair
                // cannot lose its key or value in between. Dead pairs are skipped, so enumeration
                // can yield fewer items than Count.
                var key = weakKey.Target;
                var value = weakValue.Target;
                if (weakKey.IsAlive && weakValue.IsAlive)
                {
                    yield return new KeyValuePair<TKey, TValue>(key, value);
                }
            }
        }

        /// <summary>
        /// Removes key-value pairs whose keys or values were already
        /// garbage collected from the underlying dictionary.
        /// </summary>
        public void RemoveCollectedEntries()
        {
            List<Object> removeKeys = null;

            // Dead entries are gathered first and removed afterwards, because removing during a
            // foreach over the Dictionary invalidates its enumerator. The list is allocated only
            // when something is dead.
            foreach (var pair in dictionary)
            {
                var weakKey = (WeakReference<TKey>)pair.Key;
                var weakValue = (WeakReference<TValue>)pair.Value;
                if (!weakKey.IsAlive || !weakValue.IsAlive)
                {
                    if (removeKeys == null) removeKeys = new List<Object>();
                    removeKeys.Add(weakKey);
                }
            }

            if (removeKeys != null)
            {
                foreach (var key in removeKeys)
                {
                    // The wrapper itself is passed, because a dead key equals only its own
                    // reference in WeakKeyComparer.
                    this.dictionary.Remove(key);
                }
            }
        }
    }
}
