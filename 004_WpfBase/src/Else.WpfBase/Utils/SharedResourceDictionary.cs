using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Else.WpfBase.Utils
{
    /// <summary>
    /// Resource dictionary will cache the dictionaries.
    /// </summary>
    public class SharedResourceDictionary : ResourceDictionary
    {
        #region --------------------------------------Public----------------------------------------------
        /// <summary>
        /// Gets the shared dictionaries by their source uri.
        /// </summary>
        public static Dictionary<Uri, ResourceDictionary> SharedDictionaries
        {
            // Exposes the static map itself, so changes made through it affect what later
            // instances merge.
            get
            {
                return sharedDictionaries;
            }
        }

        /// <summary>
        /// Outside design mode, returns the last assigned uri even when the contents come from a
        /// shared dictionary.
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
                sourceUri = value;
                // Check if the selected dictionary is cached already or we are in the designer mode.
                if (sharedDictionaries.ContainsKey(value) == false || isInDesignerMode)
                {
                    // The first instance for a uri is kept by a strong reference, so it lives for
                    // the rest of the process. A null uri throws from the lookup above.
                    base.Source = value;
                    // Check if we are in designer mode, we shouldn't cache the dictionary.
                    if (isInDesignerMode == false)
                    {
                        // Start sharing the dictionary
                        sharedDictionaries.Add(value, this);
                    }
                }
                else
                {
                    // A later instance holds no contents of its own and only merges in the first
                    // instance loaded for the uri.
                    MergedDictionaries.Add(sharedDictionaries[value]);
                }
            }
        }
        #endregion --------------------------------------Public----------------------------------------------

        #region --------------------------------------Private---------------------------------------------
        /// <summary>
        /// Stores the shared dictionaries by their source uri.
        /// </summary>
        private static Dictionary<Uri, ResourceDictionary> sharedDictionaries = new Dictionary<Uri, ResourceDictionary>();

        /// <summary>
        /// Set once in the static constructor from the default metadata and never changed
        /// afterwards.
        /// </summary>
        private static bool isInDesignerMode;

        private Uri sourceUri;
        #endregion --------------------------------------Private---------------------------------------------

        #region --------------------------------------Constructors-----------------------------------------

        static SharedResourceDictionary()
        {
            isInDesignerMode = (bool)DesignerProperties.IsInDesignModeProperty
                .GetMetadata(typeof(DependencyObject)).DefaultValue;
        }
        #endregion --------------------------------------Constructors-----------------------------------------
    }
}
