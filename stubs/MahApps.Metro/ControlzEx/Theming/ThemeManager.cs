// Stand-in for ControlzEx (namespace ControlzEx.Theming, built into the MahApps.Metro stand-in), written for the
// Else project from the program's callers (ThemeManager.Current: AddLibraryTheme, GetTheme, Themes, DetectTheme,
// ChangeTheme in ElseThemeManager, App.xaml.cs and ShellViewModel). Not the library's source.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace ControlzEx.Theming
{
    /// <summary>Keeps the known themes and swaps the current one in Application.Resources.</summary>
    public class ThemeManager
    {
        private static readonly ThemeManager current = new ThemeManager();
        private readonly List<Theme> themes = new List<Theme>();

        private ThemeManager()
        {
        }

        public static ThemeManager Current
        {
            get { return current; }
        }

        /// <summary>All themes added so far.</summary>
        public IEnumerable<Theme> Themes
        {
            get { return new ReadOnlyCollection<Theme>(this.themes); }
        }

        /// <summary>Adds a theme for <paramref name="libraryTheme"/> (or returns the theme of that name if there is one).</summary>
        public Theme AddLibraryTheme(LibraryTheme libraryTheme)
        {
            if (libraryTheme == null)
            {
                throw new ArgumentNullException(nameof(libraryTheme));
            }
            Theme theme = GetTheme(libraryTheme.Name, false);
            if (theme == null)
            {
                theme = new Theme(libraryTheme);
                this.themes.Add(theme);
            }
            return theme;
        }

        /// <summary>The theme called <paramref name="name"/>, or null.</summary>
        public Theme GetTheme(string name, bool ignoreCase)
        {
            if (name == null)
            {
                return null;
            }
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return this.themes.FirstOrDefault(t => string.Equals(t.Name, name, comparison));
        }

        /// <summary>
        /// The theme whose dictionary is merged into the application's resources (the last one, if several), found
        /// by the dictionary itself or by a merged dictionary with the same Source; null if there is none.
        /// </summary>
        public Theme DetectTheme(Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }
            foreach (ResourceDictionary dictionary in application.Resources.MergedDictionaries.Reverse())
            {
                Theme theme = FindThemeOf(dictionary);
                if (theme != null)
                {
                    return theme;
                }
            }
            return null;
        }

        /// <summary>Removes the dictionaries of known themes from the application's resources and merges the one of <paramref name="theme"/>.</summary>
        public void ChangeTheme(Application application, Theme theme)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }
            if (theme == null)
            {
                throw new ArgumentNullException(nameof(theme));
            }
            Collection<ResourceDictionary> merged = application.Resources.MergedDictionaries;
            for (int i = merged.Count - 1; i >= 0; i--)
            {
                if (FindThemeOf(merged[i]) != null)
                {
                    merged.RemoveAt(i);
                }
            }
            merged.Add(theme.Resources);
        }

        private Theme FindThemeOf(ResourceDictionary dictionary)
        {
            foreach (Theme theme in this.themes)
            {
                if (ReferenceEquals(dictionary, theme.Resources) || ReferenceEquals(dictionary, theme.LibraryTheme.Resources))
                {
                    return theme;
                }
                Uri source = theme.LibraryTheme.Resources.Source;
                if (dictionary.Source != null && source != null && dictionary.Source.Equals(source))
                {
                    return theme;
                }
            }
            return null;
        }
    }
}
