using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Else.WpfBase.Utils
{
    /// <summary>
    /// Resource dictionary with caching of the resources.
    /// </summary>
    public class CachedResourceDictionary : ResourceDictionary
    {
        #region --------------------------------------Public----------------------------------------------
        /// <summary>
        /// The getter returns base.Source in design mode. Otherwise it returns the last assigned
        /// uri, even when the contents come from a cached dictionary merged in.
        /// </summary>
        public new Uri Source
        {
            get
            {
                if (isInDesignerMode)
                {
                    return base.Source;
                }
                return sourceUri;
            }
            set
            {
                // Save the requested uri.
                sourceUri = value;
                // Check if the selected dictionary is already cached.
                // Never use a cached resource at design time.
                if (cachedDictionaries.ContainsKey(value) == false || isInDesignerMode)
                {
                    // A null uri throws from the dictionary lookup above.
                    base.Source = value;
                    // If we are in designer mode, simply load the requested dictionary as is.
                    if (isInDesignerMode == false)
                    {
                        // If the dictionary is not cached, cache it right now.
                        AddToCache();
                    }
                }
                else
                {
                    // Load the dictionary from item in cache.
                    // If the cached dictionary is alive, load it into resources.
                    WeakReference dictRef = cachedDictionaries[sourceUri];
                    // The cache holds weak references, so a cached dictionary can be collected.
                    // When that happens, this instance loads the uri itself and replaces the
                    // entry.
                    if (dictRef != null && dictRef.IsAlive)
                    {
                        MergedDictionaries.Add((ResourceDictionary)dictRef.Target);
                    }
                    else
                    {
                        // Load the requested dictionary, and add it to the cache.
                        base.Source = value;
                        AddToCache();
                    }
                }
            }
        }
        #endregion --------------------------------------Public----------------------------------------------

        #region --------------------------------------Private---------------------------------------------

        /// <summary>
        /// Adds this dictionary to the cache.
        /// </summary>
        private void AddToCache()
        {
            // Replaces any stale entry so that this instance becomes the one shared for the uri.
            base.Source = sourceUri;
            if (cachedDictionaries.ContainsKey(sourceUri))
            {
                cachedDictionaries.Remove(sourceUri);
            }
            // A short weak reference, so the cache alone does not keep the dictionary alive.
            cachedDictionaries.Add(sourceUri, new WeakReference(this, false));
        }

        /// <summary>
        /// Cached dictionaries by their source uri.
        /// </summary>
        private static Dictionary<Uri, WeakReference> cachedDictionaries = new Dictionary<Uri, WeakReference>();

        private static bool isInDesignerMode;

        private Uri sourceUri;
        #endregion --------------------------------------Private---------------------------------------------

        #region --------------------------------------Constructors----------------------------------------
        static CachedResourceDictionary()
        {
            // Read once per process from the property's default metadata, so the value never
            // changes afterwards.
            isInDesignerMode = (bool)DesignerProperties.IsInDesignModeProperty
                .GetMetadata(typeof(DependencyObject)).DefaultValue;
        }
        #endregion --------------------------------------Constructors----------------------------------------
    }
}
