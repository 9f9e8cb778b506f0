/*
 * Lets callers read, watch for changes to, and close the ribbon's application menu.
 */
using System.Windows;


namespace Else.Main.Views.Ribbon
{
    public interface IShellRibbon
    {
        bool IsAppMenuOpen { get; }
        event DependencyPropertyChangedEventHandler IsAppMenuOpenChanged;
        void CloseAppMenu();
    }
}
