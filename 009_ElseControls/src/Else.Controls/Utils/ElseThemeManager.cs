/*
 * Registers a large catalogue of accent colour dictionaries with the ControlzEx theme manager and
 * switches the running WPF application between them and between ribbon icon sets. LoadColors must
 * run first: it loads each packed XAML dictionary and adds it as a library theme, and only after
 * that can ChangeTheme resolve those themes by name. ChangeTheme resolves the requested theme,
 * first by exact name and then by a name with spaces and underscores stripped, and applies it to
 * Application.Current. It then reloads the ribbon style dictionary if one is merged into the
 * application resources. ChangeIcons swaps the ribbon icon dictionary by walking the whole
 * merged-dictionary tree, using a static depth counter during the walk.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ControlzEx.Theming;
using MahApps.Metro.Theming;
using Else.WpfBase.Utils;

namespace Else.Controls.Utils
{
    /// <summary>
    /// Every member is static, so the class works as a process-wide helper around
    /// ThemeManager.Current and Application.Current rather than as an object with its own state.
    /// </summary>
    public class ElseThemeManager
    {
        /// <summary>
        /// Current nesting depth of the recursive ReplaceDictionary walk. It rises by one before
        /// each descent into a child collection and falls by one after it, and ChangeIcons resets
        /// it to zero before each walk, so it stays balanced even if an earlier walk was
        /// interrupted by an exception.
        /// </summary>
        private static int logIndent = 0;

        /// <summary>
        /// Registers every accent colour dictionary shipped in the Else.Controls assembly as a
        /// ControlzEx library theme. The calls run one after another, so if a resource cannot be
        /// loaded the exception leaves this method and the entries after it are not registered.
        /// Call it once before ChangeTheme, because GetTheme can only find themes that are already
        /// in ThemeManager.Current.Themes.
        /// </summary>
        public static void LoadColors()
        {
            // MahApps accents, 23 entries. Each display name given here is stored only as a
            // resource under the key Else.Name; GetTheme matches on Theme.Name, which this code
            // does not set.
            AddTheme("MahApps Amber", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Amber.xaml"));
            AddTheme("MahApps Blue", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Blue.xaml"));
            AddTheme("MahApps Brown", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Brown.xaml"));
            AddTheme("MahApps Cobalt", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Cobalt.xaml"));
            AddTheme("MahApps Crimson", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Crimson.xaml"));
            AddTheme("MahApps Cyan", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Cyan.xaml"));
            AddTheme("MahApps Emerald", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Emerald.xaml"));
            AddTheme("MahApps Green", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Green.xaml"));
            AddTheme("MahApps Indigo", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Indigo.xaml"));
            AddTheme("MahApps Lime", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Lime.xaml"));
            AddTheme("MahApps Magenta", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Magenta.xaml"));
            AddTheme("MahApps Mauve", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Mauve.xaml"));
            AddTheme("MahApps Olive", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Olive.xaml"));
            AddTheme("MahApps Orange", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Orange.xaml"));
            AddTheme("MahApps Pink", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Pink.xaml"));
            AddTheme("MahApps Purple", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Purple.xaml"));
            AddTheme("MahApps Red", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Red.xaml"));
            AddTheme("MahApps Sienna", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Sienna.xaml"));
            AddTheme("MahApps Steel", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Steel.xaml"));
            AddTheme("MahApps Taupe", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Taupe.xaml"));
            AddTheme("MahApps Teal", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Teal.xaml"));
            AddTheme("MahApps Violet", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Violet.xaml"));
            AddTheme("MahApps Yellow", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MahApps/MahApps_Yellow.xaml"));

            // Metro accents, 16 entries, including dark and light variants whose files use a Dark
            // or Light prefix while the display names put the variant in parentheses.
            AddTheme("Metro Red", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MetroAccents/Metro_Red.xaml"));
            AddTheme("Metro Orange", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MetroAccents/Metro_Orange.xaml"));
            AddTheme("Metro Yellow", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MetroAccents/Metro_Yellow.xaml"));
            AddTheme("Metro Green", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MetroAccents/Metro_Green.xaml"));
            AddTheme("Metro Teal", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MetroAccents/Metro_Teal.xaml"));
            AddTheme("Metro Blue", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MetroAccents/Metro_Blue.xaml"));
            AddTheme("Metro Magenta", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MetroAccents/Metro_Magenta.xaml"));
            AddTheme("Metro Purple", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MetroAccents/Metro_Purple.xaml"));
            AddTheme("Metro Darken", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MetroAccents/Metro_Darken.xaml"));
            AddTheme("Metro Red (Dark)", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MetroAccents/Metro_DarkRed.xaml"));
            AddTheme("Metro Orange (Dark)", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MetroAccents/Metro_DarkOrange.xaml"));
            AddTheme("Metro Green (Dark)", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MetroAccents/Metro_DarkGreen.xaml"));
            AddTheme("Metro Blue (Dark)", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MetroAccents/Metro_DarkBlue.xaml"));
            AddTheme("Metro Purple (Dark)", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MetroAccents/Metro_DarkPurple.xaml"));
            AddTheme("Metro Green (Light)", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MetroAccents/Metro_LightGreen.xaml"));
            AddTheme("Metro Purple (Light)", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MetroAccents/Metro_LightPurple.xaml"));

            // Windows 8 charm background colours 1 to 19, followed by charm tile colours 1 to 25.
            // The file names use two-digit numbers (for example _05) while the display names do
            // not.
            AddTheme("Win8 Charms Bg 1", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsBg_01.xaml"));
            AddTheme("Win8 Charms Bg 2", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsBg_02.xaml"));
            AddTheme("Win8 Charms Bg 3", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsBg_03.xaml"));
            AddTheme("Win8 Charms Bg 4", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsBg_04.xaml"));
            AddTheme("Win8 Charms Bg 5", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsBg_05.xaml"));
            AddTheme("Win8 Charms Bg 6", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsBg_06.xaml"));
            AddTheme("Win8 Charms Bg 7", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsBg_07.xaml"));
            AddTheme("Win8 Charms Bg 8", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsBg_08.xaml"));
            AddTheme("Win8 Charms Bg 9", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsBg_09.xaml"));
            AddTheme("Win8 Charms Bg 10", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsBg_10.xaml"));
            AddTheme("Win8 Charms Bg 11", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsBg_11.xaml"));
            AddTheme("Win8 Charms Bg 12", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsBg_12.xaml"));
            AddTheme("Win8 Charms Bg 13", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsBg_13.xaml"));
            AddTheme("Win8 Charms Bg 14", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsBg_14.xaml"));
            AddTheme("Win8 Charms Bg 15", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsBg_15.xaml"));
            AddTheme("Win8 Charms Bg 16", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsBg_16.xaml"));
            AddTheme("Win8 Charms Bg 17", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsBg_17.xaml"));
            AddTheme("Win8 Charms Bg 18", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsBg_18.xaml"));
            AddTheme("Win8 Charms Bg 19", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsBg_19.xaml"));
            AddTheme("Win8 Charms Tile 1", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_01.xaml"));
            AddTheme("Win8 Charms Tile 2", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_02.xaml"));
            AddTheme("Win8 Charms Tile 3", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_03.xaml"));
            AddTheme("Win8 Charms Tile 4", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_04.xaml"));
            AddTheme("Win8 Charms Tile 5", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_05.xaml"));
            AddTheme("Win8 Charms Tile 6", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_06.xaml"));
            AddTheme("Win8 Charms Tile 7", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_07.xaml"));
            AddTheme("Win8 Charms Tile 8", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_08.xaml"));
            AddTheme("Win8 Charms Tile 9", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_09.xaml"));
            AddTheme("Win8 Charms Tile 10", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_10.xaml"));
            AddTheme("Win8 Charms Tile 11", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_11.xaml"));
            AddTheme("Win8 Charms Tile 12", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_12.xaml"));
            AddTheme("Win8 Charms Tile 13", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_13.xaml"));
            AddTheme("Win8 Charms Tile 14", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_14.xaml"));
            AddTheme("Win8 Charms Tile 15", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_15.xaml"));
            AddTheme("Win8 Charms Tile 16", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_16.xaml"));
            AddTheme("Win8 Charms Tile 17", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_17.xaml"));
            AddTheme("Win8 Charms Tile 18", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_18.xaml"));
            AddTheme("Win8 Charms Tile 19", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_19.xaml"));
            AddTheme("Win8 Charms Tile 20", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_20.xaml"));
            AddTheme("Win8 Charms Tile 21", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_21.xaml"));
            AddTheme("Win8 Charms Tile 22", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_22.xaml"));
            AddTheme("Win8 Charms Tile 23", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_23.xaml"));
            AddTheme("Win8 Charms Tile 24", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_24.xaml"));
            AddTheme("Win8 Charms Tile 25", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8CharmsTile_25.xaml"));

            // Windows 8 start screen background colours 1 to 19, followed by start tile colours 1
            // to 19, all taken from the same Windows8 folder as the charm colours.
            AddTheme("Win8 Start Bg 1", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartBg_01.xaml"));
            AddTheme("Win8 Start Bg 2", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartBg_02.xaml"));
            AddTheme("Win8 Start Bg 3", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartBg_03.xaml"));
            AddTheme("Win8 Start Bg 4", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartBg_04.xaml"));
            AddTheme("Win8 Start Bg 5", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartBg_05.xaml"));
            AddTheme("Win8 Start Bg 6", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartBg_06.xaml"));
            AddTheme("Win8 Start Bg 7", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartBg_07.xaml"));
            AddTheme("Win8 Start Bg 8", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartBg_08.xaml"));
            AddTheme("Win8 Start Bg 9", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartBg_09.xaml"));
            AddTheme("Win8 Start Bg 10", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartBg_10.xaml"));
            AddTheme("Win8 Start Bg 11", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartBg_11.xaml"));
            AddTheme("Win8 Start Bg 12", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartBg_12.xaml"));
            AddTheme("Win8 Start Bg 13", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartBg_13.xaml"));
            AddTheme("Win8 Start Bg 14", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartBg_14.xaml"));
            AddTheme("Win8 Start Bg 15", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartBg_15.xaml"));
            AddTheme("Win8 Start Bg 16", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartBg_16.xaml"));
            AddTheme("Win8 Start Bg 17", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartBg_17.xaml"));
            AddTheme("Win8 Start Bg 18", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartBg_18.xaml"));
            AddTheme("Win8 Start Bg 19", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartBg_19.xaml"));
            AddTheme("Win8 Start Tile 1", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartTile_01.xaml"));
            AddTheme("Win8 Start Tile 2", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartTile_02.xaml"));
            AddTheme("Win8 Start Tile 3", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartTile_03.xaml"));
            AddTheme("Win8 Start Tile 4", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartTile_04.xaml"));
            AddTheme("Win8 Start Tile 5", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartTile_05.xaml"));
            AddTheme("Win8 Start Tile 6", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartTile_06.xaml"));
            AddTheme("Win8 Start Tile 7", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartTile_07.xaml"));
            AddTheme("Win8 Start Tile 8", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartTile_08.xaml"));
            AddTheme("Win8 Start Tile 9", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartTile_09.xaml"));
            AddTheme("Win8 Start Tile 10", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartTile_10.xaml"));
            AddTheme("Win8 Start Tile 11", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartTile_11.xaml"));
            AddTheme("Win8 Start Tile 12", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartTile_12.xaml"));
            AddTheme("Win8 Start Tile 13", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartTile_13.xaml"));
            AddTheme("Win8 Start Tile 14", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartTile_14.xaml"));
            AddTheme("Win8 Start Tile 15", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartTile_15.xaml"));
            AddTheme("Win8 Start Tile 16", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartTile_16.xaml"));
            AddTheme("Win8 Start Tile 17", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartTile_17.xaml"));
            AddTheme("Win8 Start Tile 18", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartTile_18.xaml"));
            AddTheme("Win8 Start Tile 19", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/Windows8/Win8StartTile_19.xaml"));

            // Material design accents, 19 entries; multi-word names such as DeepPurple stay joined
            // in both the display name and the file name.
            AddTheme("Material Red", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MaterialAccents/MaterialRed.xaml"));
            AddTheme("Material Pink", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MaterialAccents/MaterialPink.xaml"));
            AddTheme("Material Purple", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MaterialAccents/MaterialPurple.xaml"));
            AddTheme("Material DeepPurple", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MaterialAccents/MaterialDeepPurple.xaml"));
            AddTheme("Material Indigo", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MaterialAccents/MaterialIndigo.xaml"));
            AddTheme("Material Blue", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MaterialAccents/MaterialBlue.xaml"));
            AddTheme("Material LightBlue", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MaterialAccents/MaterialLightBlue.xaml"));
            AddTheme("Material Cyan", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MaterialAccents/MaterialCyan.xaml"));
            AddTheme("Material Teal", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MaterialAccents/MaterialTeal.xaml"));
            AddTheme("Material Green", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MaterialAccents/MaterialGreen.xaml"));
            AddTheme("Material LightGreen", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MaterialAccents/MaterialLightGreen.xaml"));
            AddTheme("Material Lime", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MaterialAccents/MaterialLime.xaml"));
            AddTheme("Material Yellow", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MaterialAccents/MaterialYellow.xaml"));
            AddTheme("Material Amber", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MaterialAccents/MaterialAmber.xaml"));
            AddTheme("Material DeepOrange", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MaterialAccents/MaterialDeepOrange.xaml"));
            AddTheme("Material Orange", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MaterialAccents/MaterialOrange.xaml"));
            AddTheme("Material Brown", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MaterialAccents/MaterialBrown.xaml"));
            AddTheme("Material BlueGrey", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MaterialAccents/MaterialBlueGrey.xaml"));
            AddTheme("Material Grey", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/MaterialAccents/MaterialGrey.xaml"));

            // FlatUI accents, 19 entries; here multi-word display names contain spaces (Green
            // Sea), while the file names join the words (FlatUI_GreenSea).
            AddTheme("FlatUI Turquoise", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/FlatUIAccents/FlatUI_Turquoise.xaml"));
            AddTheme("FlatUI Green Sea", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/FlatUIAccents/FlatUI_GreenSea.xaml"));
            AddTheme("FlatUI Emerald", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/FlatUIAccents/FlatUI_Emerald.xaml"));
            AddTheme("FlatUI Nephritis", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/FlatUIAccents/FlatUI_Nephritis.xaml"));
            AddTheme("FlatUI Peter River", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/FlatUIAccents/FlatUI_PeterRiver.xaml"));
            AddTheme("FlatUI Belize Hole", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/FlatUIAccents/FlatUI_BelizeHole.xaml"));
            AddTheme("FlatUI Amethyst", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/FlatUIAccents/FlatUI_Amethyst.xaml"));
            AddTheme("FlatUI Wisteria", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/FlatUIAccents/FlatUI_Wisteria.xaml"));
            AddTheme("FlatUI Sun Flower", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/FlatUIAccents/FlatUI_SunFlower.xaml"));
            AddTheme("FlatUI Orange", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/FlatUIAccents/FlatUI_Orange.xaml"));
            AddTheme("FlatUI Carrot", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/FlatUIAccents/FlatUI_Carrot.xaml"));
            AddTheme("FlatUI Pumpkin", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/FlatUIAccents/FlatUI_Pumpkin.xaml"));
            AddTheme("FlatUI Alizarin", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/FlatUIAccents/FlatUI_Alizarin.xaml"));
            AddTheme("FlatUI Pomegranate", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/FlatUIAccents/FlatUI_Pomegranate.xaml"));
            AddTheme("FlatUI Silver", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/FlatUIAccents/FlatUI_Silver.xaml"));
            AddTheme("FlatUI Concrete", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/FlatUIAccents/FlatUI_Concrete.xaml"));
            AddTheme("FlatUI Asbestos", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/FlatUIAccents/FlatUI_Asbestos.xaml"));
            AddTheme("FlatUI Wet Asphalt", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/FlatUIAccents/FlatUI_WetAsphalt.xaml"));
            AddTheme("FlatUI Midnight Blue", new Uri("pack://application:,,,/Else.Controls;component/Styles/Colors/FlatUIAccents/FlatUI_MidnightBlue.xaml"));
        }

        /// <summary>
        /// Wraps one XAML colour dictionary as a MahApps library theme, adds it to the shared
        /// ThemeManager, and tags the resulting theme with a human-readable display name.
        /// </summary>
        private static void AddTheme(string name, Uri uri)
        {
            // Setting Source makes WPF load and parse the packed XAML right here, so a wrong path
            // fails during registration rather than later when the theme is applied.
            var rd = new ResourceDictionary { Source = uri };
            // MahAppsLibraryThemeProvider.DefaultInstance ties the theme to the MahApps library,
            // so it sits alongside the themes that ControlzEx already knows for MahApps controls.
            var t = new LibraryTheme(rd, MahAppsLibraryThemeProvider.DefaultInstance);
            // AddLibraryTheme returns the Theme that holds this library theme, and the display
            // name is written into that theme's Resources under Else.Name. ResourceDictionary.Add
            // throws if the key already exists in that dictionary.
            ThemeManager.Current.AddLibraryTheme(t).Resources.Add("Else.Name", name);
        }

        /// <summary>
        /// Looks up a registered theme in two passes: first an exact name match, then a match that
        /// ignores spaces and underscores. It returns null when neither pass finds anything.
        /// </summary>
        private static Theme GetTheme(string name)
        {
            // Normalising helper for the second pass: it removes every underscore and every space,
            // so "Win8 Charms_Bg 1" becomes "Win8CharmsBg1". A null input gives null rather than
            // throwing.
            Func<string, string> mkRaw = s => s?.Replace("_", "").Replace(" ", "");

            // The false argument asks ThemeManager for a case-sensitive match, so "dark.blue" does
            // not match "Dark.Blue" in this first pass.
            var retval = ThemeManager.Current.GetTheme(name, false);
            // Only when the exact lookup fails does the more expensive scan over all registered
            // themes run.
            if (retval == null)
            {
                // The second pass compares normalised forms with ordinary string equality, so it
                // is still case-sensitive. It only forgives differences in spaces and underscores.
                var rawName = mkRaw(name);
                // FirstOrDefault returns the earliest theme in ThemeManager.Current.Themes whose
                // normalised name matches. If several names collapse to the same form, order
                // decides, and the result is null when none match.
                retval = ThemeManager.Current.Themes.Where(t => mkRaw(t.Name) == rawName).FirstOrDefault();
            }
            return retval;
        }

        /// <summary>
        /// Switches the application theme. Name wins over Theme, and the currently detected theme
        /// is used when neither resolves. Nothing happens unless the result differs from the
        /// current theme by reference, or force is true. After applying the theme, it rebuilds the
        /// merged ribbon style dictionary so that it is loaded again.
        /// </summary>
        public static void ChangeTheme(string Theme = null, string Name = null, bool force = false)
        {
            // The theme currently on the application is captured before anything changes. It is
            // both the last fallback and the value compared against to decide whether any work is
            // needed.
            var oldTheme = ThemeManager.Current.DetectTheme(Application.Current);
            // A null or empty Name skips the lookup entirely, and an unknown Name also gives null,
            // so both cases fall through to the Theme argument.
            Theme tAccent = string.IsNullOrEmpty(Name) ? null : GetTheme(Name);
            // Theme is resolved the same way. It is used only when Name gives nothing, so passing
            // both means Theme acts as a fallback.
            Theme tFallback = string.IsNullOrEmpty(Theme) ? null : GetTheme(Theme);

            // Example: if Name is "Missing" and Theme resolves, that theme is used; if neither
            // resolves, theme equals oldTheme and the early return below fires unless force is
            // set.
            var theme = tAccent ?? tFallback ?? oldTheme;

            // The comparison is by reference, so it relies on ThemeManager handing back the same
            // Theme instance for the same registered theme. With force the theme is re-applied,
            // and the ribbon dictionary is reloaded, even when it is unchanged.
            if (!force && ReferenceEquals(oldTheme, theme)) return;

            // An InvalidOperationException from ThemeManager is written to the trace and then
            // swallowed, so the ribbon reload below still runs. Any other exception type
            // propagates to the caller unchanged.
            try
            {
                ThemeManager.Current.ChangeTheme(Application.Current, theme);
            }
            catch (System.InvalidOperationException ex)
            {
                // The message, a 75-dash separator line, the stack trace and a second separator
                // are written to System.Diagnostics.Trace, so they appear only where a trace
                // listener is attached.
                System.Diagnostics.Trace.WriteLine(string.Format("!!! Exception in ThemeManager.ChangeAppStyle: '{0}'", ex.Message));
                System.Diagnostics.Trace.WriteLine("".PadRight(75, '-'));
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
                System.Diagnostics.Trace.WriteLine("".PadRight(75, '-'));
            }
            catch (Exception)
            {
                // Rethrowing with a bare throw keeps the original stack trace for exceptions that
                // are not InvalidOperationException.
                throw;
            }

            // BeginInit and EndInit bracket the merged-dictionary edit, so WPF treats the insert
            // and remove as one batch instead of reacting to each change separately.
            Application.Current.Resources.BeginInit();

            // Suffix that identifies the ribbon style dictionary; it is matched against the end of
            // each merged dictionary's source string.
            var oldRibbons = "component/Styles/MetroFluentRibbon.xaml";

            // Only the top level of Application.Current.Resources.MergedDictionaries is searched
            // here, unlike ReplaceDictionary, which descends into nested dictionaries.
            for (var i = 0; i < Application.Current.Resources.MergedDictionaries.Count; i++)
            {
                var res = Application.Current.Resources.MergedDictionaries[i];
                // Dictionaries defined inline in XAML or code have no Source and cannot be
                // matched, so they are skipped.
                if (res.Source == null) continue;
                // The check is case-insensitive and anchored at the end, so a relative
                // "/Else.Controls;component/Styles/MetroFluentRibbon.xaml" and a full pack URI
                // with that path both match.
                if ((res.Source.OriginalString ?? "").EndsWith(oldRibbons, StringComparison.InvariantCultureIgnoreCase))
                {
                    var newSource = res.Source.OriginalString;
                    ResourceDictionary newDict;
                    // Only an exact ElseResourceDictionary type is recreated as
                    // ElseResourceDictionary. Any other type, including a subclass, is rebuilt as
                    // a plain ResourceDictionary with the same source.
                    if (!res.GetType().Equals(typeof(ElseResourceDictionary)))
                    {
                        newDict = new ResourceDictionary();
                        newDict.Source = new Uri(newSource, UriKind.RelativeOrAbsolute);
                    }
                    else
                    {
                        newDict = new ElseResourceDictionary();
                        ((ElseResourceDictionary)newDict).Source = new Uri(newSource, UriKind.RelativeOrAbsolute);
                    }
                    // Inserting at i and then removing at i+1 keeps the fresh dictionary at the
                    // same position in merge order, which matters because later merged
                    // dictionaries win on duplicate keys.
                    Application.Current.Resources.MergedDictionaries.Insert(i, newDict);
                    Application.Current.Resources.MergedDictionaries.RemoveAt(i + 1);
                    // Only the first matching dictionary is reloaded; any further matches in the
                    // collection are left as they are.
                    break;
                }
            }
            // Closing the batch opened by BeginInit; it must be reached for every open, so the
            // early return above happens before BeginInit rather than after it.
            Application.Current.Resources.EndInit();
        }

        /// <summary>
        /// Swaps the ribbon icon dictionary for the one named by iconTheme. It replaces every
        /// merged dictionary at any depth whose source contains the icon path.
        /// </summary>
        public static void ChangeIcons(string iconTheme)
        {
            // Opens a batch around the recursive replacement so that resource lookups settle only
            // after every matching dictionary has been swapped.
            Application.Current.Resources.BeginInit();

            // "Win8Grey" shares the Win8 icon file, so it is mapped before the URI is built; every
            // other value is used as given.
            if (iconTheme == "Win8Grey") iconTheme = "Win8";

            // Substring used to find the current icon dictionary. Because it stops before the
            // variant suffix, it also matches an icon dictionary that an earlier call swapped in,
            // so repeated calls keep replacing it.
            var oldRibbons = "component/Icons/RibbonIcons";
            var newRibbons = $"pack://application:,,,/Else.Controls;component/Icons/RibbonIcons{iconTheme}.xaml";
            // Resets the depth counter so each walk starts at the top level, however the previous
            // walk ended.
            logIndent = 0;
            // Substring matching is used (the default), so the stored source only has to contain
            // the old icon path, whether it was written as a relative or a pack URI.
            ReplaceDictionary(Application.Current.Resources.MergedDictionaries, oldRibbons, newRibbons);

            // Closes the batch opened above, so WPF resolves icon resources against the new
            // dictionaries only once the whole tree has been updated.
            Application.Current.Resources.EndInit();
        }

        /// <summary>
        /// Recursively walks a merged-dictionary collection and replaces, in place, every
        /// dictionary whose source matches oldDictName. The match is a case-sensitive substring
        /// test when searchAsSubString is true, and a case-insensitive whole-string test otherwise.
        /// Unlike the loop in ChangeTheme it does not stop at the first match.
        /// </summary>
        private static void ReplaceDictionary(Collection<ResourceDictionary> dictionaries, string oldDictName, string newDictName, bool searchAsSubString = true)
        {
            // The collection's Count stays the same across each replacement, because one insert is
            // paired with one remove. So the index keeps moving forward and the newly inserted
            // dictionary is not examined again at this level.
            for (var i = 0; i < dictionaries.Count; i++)
            {
                var dict = dictionaries[i];
                // Sourceless or empty-source dictionaries cannot match, but their nested
                // dictionaries are still searched below.
                if ((dict.Source != null) && (!string.IsNullOrEmpty(dict.Source.OriginalString)))
                {
                    // Contains uses an ordinal, case-sensitive comparison, while the Equals branch
                    // ignores case, so the two modes differ in case handling as well as in how
                    // much of the string must match.
                    if (searchAsSubString
                            ? dict.Source.OriginalString.Contains(oldDictName)
                            : dict.Source.OriginalString.Equals(oldDictName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        ResourceDictionary newDict;
                        // The replacement keeps the class only when the old dictionary is exactly
                        // ElseResourceDictionary; every other type becomes a plain
                        // ResourceDictionary pointing at the new source.
                        if (!dict.GetType().Equals(typeof(ElseResourceDictionary)))
                        {
                            newDict = new ResourceDictionary();
                            newDict.Source = new Uri(newDictName, UriKind.RelativeOrAbsolute);
                        }
                        else
                        {
                            newDict = new ElseResourceDictionary();
                            ((ElseResourceDictionary)newDict).Source = new Uri(newDictName, UriKind.RelativeOrAbsolute);
                        }
                        // Insert-then-remove keeps the new dictionary at the old one's position,
                        // so its override priority among sibling dictionaries is unchanged.
                        dictionaries.Insert(i, newDict);
                        dictionaries.RemoveAt(i + 1);
                    }
                }
                // The descent uses dict, the entry read at the top of this iteration, and it
                // continues through every level of nesting.
                if (dict.MergedDictionaries != null && dict.MergedDictionaries.Count > 0)
                {
                    // The counter goes up before the recursive call and down after it, so it
                    // equals the current depth while the child collection is being walked.
                    logIndent++;
                    ReplaceDictionary(dict.MergedDictionaries, oldDictName, newDictName, searchAsSubString);
                    logIndent--;
                }
            }
        }

    }
}
