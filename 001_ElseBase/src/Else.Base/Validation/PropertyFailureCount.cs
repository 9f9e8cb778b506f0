/*
 * Tracks, for each object instance and property name, the validation keys of the errors and
 * warnings recorded for it, and reports their count and a hash string. SetValidationResult
 * replaces one property's keys from a ValidationResult and hands back the hash before and after,
 * so a caller can tell whether anything changed. SetFromValidationResult instead appends keys for
 * every failure that names its own instance and property. Every lookup and creation of entries
 * goes through GetPropertyResult under one lock. Instances are held as dictionary keys, so their
 * entries stay until one of the Clear methods removes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Else.Base.Validation
{
    public class PropertyFailureCount
    {
        private object Lock = new object();

        /// <summary>
        /// The outer key is the object instance, compared by its Equals and GetHashCode. The inner
        /// key is the property name.
        /// </summary>
        private Dictionary<object, Dictionary<string, PropertyResult>> dictInstancePropNameCount =
            new Dictionary<object, Dictionary<string, PropertyResult>>();

        /// <summary>
        /// Replaces rather than appends: both key lists are cleared first, so a null vr leaves the
        /// property with no keys. Keys come from AllErrors and AllWarnings, so sub-results are
        /// included. Example: old keys "b" and "a" give oldHash "a|b"; a vr holding one error with
        /// key "c" gives newHash "c".
        /// </summary>
        public void SetValidationResult(object instance, string propertyName, ValidationResult vr, out string oldHash, out string newHash)
        {
            oldHash = null;
            newHash = null;

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }
            bool found = false;
            // createIfNotFound is true, so pr is never null here.
            PropertyResult pr = GetPropertyResult(instance, propertyName, true, ref found);

            oldHash = pr.Hash;

            pr.ErrorKeys.Clear();
            pr.WarningKeys.Clear();
            if (vr != null)
            {
                foreach (var curr in vr.AllErrors)
                {
                    pr.ErrorKeys.Add(curr.ValidationKey);
                }
                foreach (var curr in vr.AllWarnings)
                {
                    pr.WarningKeys.Add(curr.ValidationKey);
                }
            }

            newHash = pr.Hash;

        }

        /// <summary>
        ///  One time count request
        /// </summary>
        public int GetCount(object instance, string propertyName, out string hash)
        {
            hash = null;

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }
            bool found = false;
            // No property entry is created here. An instance that has not been seen before still
            // gets an empty inner dictionary from GetPropertyResult.
            PropertyResult pr = GetPropertyResult(instance, propertyName, false, ref found);
            int count = -1;
            if (pr != null)
            {
                // -1 means no entry exists for this instance and property. Otherwise the count is
                // errors plus warnings, so 2 errors and 1 warning give 3.
                count = found ? pr.ErrorKeys.Count + pr.WarningKeys.Count : -1;
                hash = pr.Hash;
            }
            return count;
        }

        public void Clear()
        {
            lock (Lock)
            {
                dictInstancePropNameCount.Clear();
            }
        }

        public void Clear(object instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            lock (Lock)
            {
                // Drops every property entry of this instance, so a later GetCount for it returns
                // -1.
                dictInstancePropNameCount.Remove(instance);
            }
        }


        /// <summary>
        /// Newly discovered instances not covered by the above methods may also be copied in on a permanent basis
        /// </summary>
        public void SetFromValidationResult(ValidationResult vr)
        {
            // Appends without clearing first, so applying the same result twice adds each key
            // twice, and the hash repeats them.
            if (vr != null)
            {
                bool found = false;
                foreach (var curr in vr.AllErrors)
                {
                    // Failures without an instance or property name are skipped, because
                    // GetPropertyResult throws on either null.
                    if (curr.Instance != null && curr.PropertyName != null)
                    {
                        var pr = GetPropertyResult(curr.Instance, curr.PropertyName, true, ref found);
                        pr.ErrorKeys.Add(curr.ValidationKey);
                    }
                }
                foreach (var curr in vr.AllWarnings)
                {
                    if (curr.Instance != null && curr.PropertyName != null)
                    {
                        var pr = GetPropertyResult(curr.Instance, curr.PropertyName, true, ref found);
                        pr.WarningKeys.Add(curr.ValidationKey);
                    }
                }
            }
        }

        /// <summary>
        /// found ends up true only when both the instance entry and the property entry already
        /// existed. A new instance always gets an inner dictionary, even when createIfNotFound is
        /// false.
        /// </summary>
        private PropertyResult GetPropertyResult(object instance, string propertyName, bool createIfNotFound, ref bool found)
        {

            found = true;
            PropertyResult pr = null;

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }

            lock (Lock)
            {

                Dictionary<string, PropertyResult> dict = null;
                if (!dictInstancePropNameCount.TryGetValue(instance, out dict))
                {
                    dict = new Dictionary<string, PropertyResult>();
                    dictInstancePropNameCount.Add(instance, dict);
                    found = false;
                }

                // When createIfNotFound is false and the property is missing, pr stays null from
                // TryGetValue.
                if (!dict.TryGetValue(propertyName, out pr) && createIfNotFound)
                {
                    pr = new PropertyResult();
                    dict.Add(propertyName, pr);
                    found = false;
                }
            }
            return pr;
        }

        /// <summary>
        /// Maintains state about the Errors and Warnings valdation keys for a given property
        /// </summary>
        private class PropertyResult
        {
            public PropertyResult()
            {
                ErrorKeys = new List<string>();
                WarningKeys = new List<string>();
            }

            public List<string> ErrorKeys { get; private set; }
            public List<string> WarningKeys { get; private set; }

            /// <summary>
            /// Error and warning keys are merged and sorted, so the hash ignores insertion order
            /// and ignores whether a key is an error or a warning. Example: errors ["x"] and
            /// warnings ["a", "x"] give "a|x|x".
            /// </summary>
            public string Hash
            {
                get
                {
                    var keys = new List<string>(ErrorKeys);
                    keys.AddRange(WarningKeys);
                    keys.Sort();
                    return string.Join("|", keys);
                }
            }

        }

    }
}
