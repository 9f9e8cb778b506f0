// Stand-in for Fluent.Ribbon, written for the Else project from the program's callers
// (xmlns "urn:fluent-ribbon" in ShellRibbonSiBe.xaml). Not the library's source.
using System.Windows;
using System.Windows.Markup;

// Default styles (Themes/Generic.xaml) live in this assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

[assembly: XmlnsDefinition("urn:fluent-ribbon", "Fluent")]
