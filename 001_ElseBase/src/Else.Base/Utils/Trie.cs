using System;
using System.Collections.Generic;
using System.Linq;

namespace Else.Base.Utils
{
    /// <summary>
    /// Result of a lookup: the values leading to a terminal node and the user data stored there.
    /// </summary>
    public class TrieNodeData<T>
    {
        internal TrieNodeData(T[] Value, object userData)
        {
            this.Value = Value;
            this.UserData = userData;
        }
        public T[] Value
        {
            get;
            private set;
        }
        public object UserData
        {
            get;
            private set;
        }
    }
    /// <summary>
    /// One trie node. Count is the number of Add calls whose pattern passed through or ended at
    /// this node, duplicates included.
    /// </summary>
    internal class TrieNode<T>
    {
        public TrieNode(T value)
        {
            this.Value = value;
        }
        public T Value
        {
            get;
            private set;
        }
        public int Count
        {
            get;
            private set;
        }
        public bool Terminal
        {
            get;
            private set;
        }
        public object UserData
        {
            get;
            private set;
        }
        public IDictionary<T, TrieNode<T>> Children
        {
            get;
            private set;
        }
        public TrieNode<T> GetNode(T value)
        {
            TrieNode<T> child = null;

            if (this.Children != null)
            {
                this.Children.TryGetValue(value, out child);
            }

            return child;
        }
        public void AddPattern(int index, T[] pattern, IEqualityComparer<T> comparer, object userData)
        {
            int count = 0;
            this.AddPattern(index, pattern, comparer, userData, ref count);
        }
        /// <summary>
        /// Each completed Add raises Count by one on every node along its path. Adding "ab", "ac",
        /// "ab" gives the root and node a Count 3 and node b Count 2, yet "ab" is listed once.
        /// Re-adding also replaces UserData, and an empty pattern marks this node itself terminal.
        /// </summary>
        private void AddPattern(int index, T[] pattern, IEqualityComparer<T> comparer, object userData, ref int count)
        {
            if (index < pattern.Length)
            {
                TrieNode<T> child = this.GetOrCreateNode(pattern[index], comparer);
                int childCount = 0;
                child.AddPattern(index + 1, pattern, comparer, userData, ref childCount);

                count = count + childCount;
                this.Count += childCount;
            }
            else
            {
                this.UserData = userData;
                this.Terminal = true;
                count = count + 1;
                this.Count += count;
            }
        }
        /// <summary>
        /// Returns the Count of the node reached by pattern as a prefix, which does not depend on
        /// maxResults. When the prefix is absent it returns 0 and adds no results.
        /// </summary>
        public int GetMatches(T[] pattern, List<TrieNodeData<T>> result, int maxResults)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException("pattern");
            }

            if (result == null)
            {
                throw new ArgumentNullException("result");
            }

            return GetMatches(0, pattern, new List<T>(), result, maxResults);
        }
        private int GetMatches(int index, T[] pattern, List<T> builder, List<TrieNodeData<T>> result, int maxResults)
        {
            int count = 0;

            if (index < pattern.Length)
            {
                TrieNode<T> child = GetNode(pattern[index]);

                if (child != null)
                {
                    // The stored node value is recorded, not the query element. With a
                    // case-insensitive comparer, results therefore carry the case used when they
                    // were added.
                    builder.Add(child.Value);
                    count = child.GetMatches(index + 1, pattern, builder, result, maxResults);
                }
            }
            else
            {
                this.Permutate(builder, result, maxResults);
                count = this.Count;
            }

            return count;
        }
        /// <summary>
        /// Emits a node before its descendants, so a pattern precedes longer ones extending it.
        /// Siblings follow the dictionary's enumeration order. A maxResults of 0 emits nothing.
        /// </summary>
        private void Permutate(List<T> builder, List<TrieNodeData<T>> result, int maxResults)
        {
            if (this.Children == null || this.Terminal)
            {
                if (maxResults < 0 || result.Count < maxResults)
                {
                    result.Add(new TrieNodeData<T>(builder.ToArray(), this.UserData));
                }
            }
            if (this.Children != null)
            {
                foreach (TrieNode<T> child in this.Children.Values)
                {
                    builder.Add(child.Value);
                    child.Permutate(builder, result, maxResults);

                    // Once the limit is reached every level returns at this check. The skipped
                    // RemoveAt only leaves builder stale after no further results are built.
                    if (maxResults >= 0 && result.Count >= maxResults)
                    {
                        return;
                    }

                    builder.RemoveAt(builder.Count - 1);
                }
            }
        }

        private TrieNode<T> GetOrCreateNode(T value, IEqualityComparer<T> comparer)
        {
            if (this.Children == null)
            {
                // The comparer passed by the first Add to reach this node fixes its lookup rules;
                // comparers from later Adds are ignored here.
                this.Children = (comparer != null ?
                    new Dictionary<T, TrieNode<T>>(comparer) : new Dictionary<T, TrieNode<T>>());
            }

            TrieNode<T> child = null;

            if (!this.Children.TryGetValue(value, out child))
            {
                child = new TrieNode<T>(value);
                this.Children.Add(value, child);
            }

            return child;
        }
        /// <summary>
        /// Every element must match and the final node must be terminal, so a mere prefix returns
        /// null. The returned Value is the query pattern itself, not the stored values.
        /// </summary>
        public TrieNodeData<T> GetExactMatch(T[] pattern)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException("pattern");
            }

            TrieNode<T> root = this;

            for (int i = 0; i < pattern.Length && root != null; i++)
            {
                root = root.GetNode(pattern[i]);
            }

            if (root == null || !root.Terminal)
            {
                return null;
            }

            return new TrieNodeData<T>(pattern, root.UserData);
        }
    }
    /// <summary>
    /// Represents a trie where nodes and transitions can represent any arbitrary values.
    /// </summary>
    /// <typeparam name="T">The value of the nodes and transitions.</typeparam>
    public class Trie<T>
    {
        /// <summary>
        /// The root's value never appears in a result, because builder starts empty and only child
        /// values are added.
        /// </summary>
        TrieNode<T> root = new TrieNode<T>(default(T));

        /// <summary>
        /// Adds a pattern to the trie.
        /// </summary>
        /// <param name="pattern">The pattern or list of nodes representing the pattern. The last node in the pattern is the terminal node. Each node represents an arbitray value.</param>
        /// <param name="comparer">The comparer used to compare transitions, otherwise default is used.</param>
        /// <param name="userData">User data or otherwise optional user objec to pass when GetMatches() succeeds.</param>
        public void Add(T[] pattern, IEqualityComparer<T> comparer, object userData)
        {
            this.root.AddPattern(0, pattern, comparer, userData);
        }
        /// <summary>
        /// Gets all names that match the specified pattern.
        /// </summary>
        /// <remarks>
        /// <para>
        /// An empty trie will not return any matches.
        /// </para>
        /// <para>
        /// If the input pattern is empty then all the names would be returned.
        /// </para>
        /// <para>
        /// If <paramref name="maxResults"/> is negative, then there is no limit set (all matching nodes are returned).
        /// </para>
        /// </remarks>
        /// <param name="pattern">The pattern to search for.</param>
        /// <param name="count">The total number of exact matches in the Trie (a non-exact match may still number more than 1 full match).</param>
        /// <param name="maxResults">The maximum number of results to return (useful if pattern is empty). Any negative value will return unlimited results.</param>
        public List<TrieNodeData<T>> GetMatches(T[] pattern, ref int count, int maxResults = -1)
        {
            List<TrieNodeData<T>> result = new List<TrieNodeData<T>>();

            count = this.root.GetMatches(pattern, result, maxResults);

            return result;
        }
        /// <summary>
        /// Gets the name that exactly matches the specified pattern. An empty pattern is invalid and therefore no match would be found.
        /// </summary>
        /// <remarks>
        /// An empty trie will not return any matches.
        /// </remarks>
        /// <param name="pattern">The pattern to search for.</param>
        public TrieNodeData<T> GetExactMatch(T[] pattern)
        {
            return this.root.GetExactMatch(pattern);
        }
    }
    public class StringTrieNodeData
    {
        internal StringTrieNodeData(TrieNodeData<char> data)
        {
            this.Value = new string(data.Value);
            this.UserData = data.UserData;
        }
        public string Value
        {
            get;
            private set;
        }
        public object UserData
        {
            get;
            private set;
        }
    }
    /// <summary>
    /// A trie of strings.
    /// </summary>
    public class StringTrie : Trie<char>, IEqualityComparer<char>
    {
        /// <summary>
        /// Adds a pattern to the trie.
        /// </summary>
        /// <param name="text">The pattern to add to the trie.</param>
        /// <param name="userData">Optional additional user data or object to be retrieved on a successful call to GetMatches.</param>
        public void Add(string text, object userData = null)
        {
            // Null or empty text throws, so the root never becomes terminal through this class.
            if (String.IsNullOrEmpty(text))
            {
                throw new ArgumentNullException("text");
            }

            if (!String.IsNullOrEmpty(text))
            {
                base.Add(text.ToArray(), this, userData);
            }
        }

        /// <summary>
        /// Gets all names that match the specified text.
        /// </summary>
        /// <param name="text">The text to search for.</param>
        /// <param name="count">The total number of exact matches in the Trie (a non-exact match may still number more than 1 full match).</param>
        /// <param name="maxResults">The maximum number of results to return. Any negative value will return unlimited results.</param>
        public List<StringTrieNodeData> GetMatches(string text, ref int count, int maxResults = -1)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            List<StringTrieNodeData> result = new List<StringTrieNodeData>();

            // Empty text returns an empty list and leaves count unchanged, unlike the base
            // GetMatches, which lists every pattern for an empty pattern.
            if (!String.IsNullOrEmpty(text))
            {
                List<TrieNodeData<char>> matches = GetMatches(text.ToArray(), ref count, maxResults);

                foreach (TrieNodeData<char> match in matches)
                {
                    result.Add(new StringTrieNodeData(match));
                }
            }

            return result;
        }
        public StringTrieNodeData GetExactMatch(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            TrieNodeData<char> match = this.GetExactMatch(text.ToArray());
            if (match == null)
            {
                return null;
            }
            return new StringTrieNodeData(match);
        }
        /// <summary>
        /// Matching is case-insensitive through Char.ToUpper under the current culture. Equals and
        /// GetHashCode must fold the same way for Children lookups to work.
        /// </summary>
        public bool Equals(char x, char y)
        {
            return Object.Equals(Char.ToUpper(x), Char.ToUpper(y));
        }
        public int GetHashCode(char obj)
        {
            return Char.ToUpper(obj).GetHashCode();
        }
    }
}
