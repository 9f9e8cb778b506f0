// Stand-in for ControlzEx (namespace ControlzEx.Theming, built into the MahApps.Metro stand-in), written for the
// Else project from the program's callers (Theme.Name, Theme.Resources in ElseThemeManager, App, ShellViewModel).
// Not the library's source.
using System.Windows;

namespace ControlzEx.Theming
{
    /// <summary>
    /// A theme made from one <see cref="LibraryTheme"/>. <see cref="Resources"/> merges the library theme's
    /// dictionary and takes the program's own extra keys (e.g. "Else.Name"); it is the dictionary that
    /// <see cref="ThemeManager.ChangeTheme"/> puts into the application's resources.
    /// </summary>
    public class Theme
    {
        internal Theme(LibraryTheme libraryTheme)
        {
            LibraryTheme = libraryTheme;
            Name = libraryTheme.Name;
            Resources = new ResourceDictionary();
            Resources.MergedDictionaries.Add(libraryTheme.Resources);
        }

        public string Name { get; }

        public ResourceDictionary Resources { get; }

        internal LibraryTheme LibraryTheme { get; }
    }
}
