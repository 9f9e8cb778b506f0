// Stand-in for ControlzEx (namespace ControlzEx.Theming, built into the MahApps.Metro stand-in), written for the
// Else project from the program's callers (new LibraryTheme(rd, provider) in ElseThemeManager). Not the library's source.
using System;
using System.IO;
using System.Windows;

namespace ControlzEx.Theming
{
    /// <summary>
    /// One colour dictionary. Its name is the file name of the dictionary's Source without extension
    /// (e.g. ".../MahApps_Crimson.xaml" gives "MahApps_Crimson"), the form in which the program stores colour names.
    /// </summary>
    public class LibraryTheme
    {
        public LibraryTheme(ResourceDictionary resourceDictionary, LibraryThemeProvider libraryThemeProvider)
        {
            if (resourceDictionary == null)
            {
                throw new ArgumentNullException(nameof(resourceDictionary));
            }
            if (libraryThemeProvider == null)
            {
                throw new ArgumentNullException(nameof(libraryThemeProvider));
            }
            Resources = resourceDictionary;
            Provider = libraryThemeProvider;
            Name = resourceDictionary.Source == null
                ? string.Empty
                : Path.GetFileNameWithoutExtension(resourceDictionary.Source.OriginalString);
        }

        internal string Name { get; }

        internal ResourceDictionary Resources { get; }

        internal LibraryThemeProvider Provider { get; }
    }
}
