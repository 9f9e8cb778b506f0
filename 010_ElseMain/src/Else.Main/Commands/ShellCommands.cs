using System.Windows.Input;

namespace Else.Main.Commands
{
    /// <summary>
    /// The ribbon commands under the names the SiBe ribbon binds; they are the commands of
    /// <see cref="RibbonCommands"/>, which the shell executes (e.g. OpenSaveAsDialog on Save without a file name).
    /// </summary>
    public static class ShellCommands
    {
        public static RoutedUICommand RibbonCloseAppMenu => RibbonCommands.CloseAppMenu;

        public static RoutedUICommand RibbonOpenNewDialog => RibbonCommands.OpenNewDialog;

        public static RoutedUICommand RibbonOpenLoadDialog => RibbonCommands.OpenLoadDialog;

        public static RoutedUICommand RibbonOpenSaveDialog => RibbonCommands.OpenSaveDialog;

        public static RoutedUICommand RibbonOpenSaveAsDialog => RibbonCommands.OpenSaveAsDialog;

        public static RoutedUICommand RibbonOpenPrintDialog => RibbonCommands.OpenPrintDialog;

        public static RoutedUICommand RibbonOpenCreateDialog => RibbonCommands.OpenCreateDialog;

        public static RoutedUICommand RibbonSaveDienststelle => RibbonCommands.SaveDienststelle;
    }
}
