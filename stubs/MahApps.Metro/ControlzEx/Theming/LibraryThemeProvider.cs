// Stand-in for ControlzEx (namespace ControlzEx.Theming, built into the MahApps.Metro stand-in), written for the
// Else project from the program's callers (LibraryTheme's provider argument in ElseThemeManager). Not the library's source.
namespace ControlzEx.Theming
{
    /// <summary>Base of the objects that provide library themes (the program passes MahAppsLibraryThemeProvider.DefaultInstance).</summary>
    public abstract class LibraryThemeProvider
    {
    }
}
