// Stand-in for MahApps.Metro, written for the Else project from the program's callers
// (xmlns "http://metro.mahapps.com/winfx/xaml/controls" in 214_HelpFlyOut.xaml). Not the library's source.
using System.Windows;
using System.Windows.Markup;

// Default styles (Themes/Generic.xaml) live in this assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
