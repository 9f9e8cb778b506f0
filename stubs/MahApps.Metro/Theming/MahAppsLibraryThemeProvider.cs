// Stand-in for MahApps.Metro, written for the Else project from the program's callers
// (MahAppsLibraryThemeProvider.DefaultInstance in ElseThemeManager). Not the library's source.
using ControlzEx.Theming;

namespace MahApps.Metro.Theming
{
    /// <summary>The provider passed to <see cref="LibraryTheme"/> for the program's colour dictionaries.</summary>
    public class MahAppsLibraryThemeProvider : LibraryThemeProvider
    {
        private static readonly MahAppsLibraryThemeProvider defaultInstance = new MahAppsLibraryThemeProvider();

        private MahAppsLibraryThemeProvider()
        {
        }

        public static MahAppsLibraryThemeProvider DefaultInstance
        {
            get { return defaultInstance; }
        }
    }
}
