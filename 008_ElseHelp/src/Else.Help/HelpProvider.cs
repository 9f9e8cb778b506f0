/*
 * Resolves which help file belongs to a WPF element. It reads attached properties that are looked
 * up on the element and its ancestors, then searches a HelpFiles folder that sits beside the entry
 * assembly. GetHelpFilePath gathers the category, suffix, flags and candidate file names through
 * the Find* helpers, GetCachedHelpFilePath chooses the category folder or the Common folder, and
 * FileExists expands [#] and [$] patterns or wildcards, preferring MAD or IE subfolders. Results
 * are kept in a static cache keyed by category, suffix and flags. UpdateHelp records the current
 * path and keyword and raises HelpTargetChanged, and the focus behavior calls it when
 * UpdateOnFocus is set.
 */
#region Using Directives

using Else.Base.Logging;

using Microsoft.Xaml.Behaviors;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

#endregion Using Directives

namespace Else.Help
{
    public static class HelpProvider
    {

        #region Fields

        private static readonly Logger logger = new Logger(typeof(HelpProvider));

        #region FileName Constants

        /// <summary>
        /// Appended to file names that have no extension. It also forms the "[$].rtf" pattern
        /// marker and the FileNotFound file name.
        /// </summary>
        private static readonly string DefaultFileExtension = ".rtf";

        #endregion FileName Constants

        /// <summary>
        /// Filled on first read of HelpFilesBasePathRoot and reused afterwards; null until then.
        /// </summary>
        private static string helpFilesBasePath = null;
        /// <summary>
        /// Filled on first read of HelpFilesBasePathSiBe, which also forces the root path to be
        /// computed.
        /// </summary>
        private static string helpFilesBasePathSiBe = null;

        /// <summary>
        /// Its name is used as the fallback folder when a category folder is missing, and as the
        /// second place each name is searched.
        /// </summary>
        private static HelpCategory DefaultHelpCategory = HelpCategory.Common;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Base name of the placeholder file that GetCachedHelpFilePath returns when
        /// useFileNotFound is set and no candidate matched. Of these names, only this one is used
        /// inside the class.
        /// </summary>
        public static string FileNameFileNotFound { get { return "FileNotFound"; } }
        public static string FileNameInstructions { get { return "Ausfuellanleitung"; } }
        public static string FileNameUsage { get { return "Usage"; } }
        public static string FileNameIntro { get { return "Intro"; } }
        public static string FileNameLicenseInfo { get { return "LicenseInfo"; } }

        #endregion Properties

        #region Efgänzende Properties, Attacjed Properties und Events

        /// <summary>
        /// Payload of HelpTargetChanged. Every property is set once in the constructor and is
        /// read-only to listeners.
        /// </summary>
        public class HelpTargetChangedEventArgs : EventArgs
        {
            public HelpTargetChangedEventArgs(string filePath, string keyWord, bool helpChanged = false, bool showHelp = false, HelpFileInfo info = null)
            {
                FilePath = filePath;
                Keyword = keyWord;
                HelpChanged = helpChanged;
                ShowHelp = showHelp;
                Info = info;
            }

            public string FilePath { get; private set; }
            public string Keyword { get; private set; }

            /// <summary>
            /// <para>true : when the FilePath and/or Keyword was changed</para>
            /// </summary>
            public bool HelpChanged { get; private set; }

            /// <summary>
            /// UpdateHelp always passes false here.
            /// </summary>
            public bool ShowHelp { get; private set; }

            /// <summary>
            /// When raised by UpdateHelp, this holds the resolved inputs (category, names, suffix,
            /// flags), so a listener can see why a path was or was not found.
            /// </summary>
            public HelpFileInfo Info { get; private set; }
        }

        #region Attached Properties

        #region HelpCategory : Category

        /// <summary>
        /// Deafult category
        /// </summary>
        public enum HelpCategory
        {
            /// <summary>
            /// Unassigned value
            /// </summary>
            None,

            /// <summary>
            /// Category for passing on to upper contexts
            /// </summary>
            Undefined,

            /// <summary>
            /// Each member's name becomes a subfolder name under the help base path and part of
            /// cache keys through ToString, so renaming a member changes the folder that is
            /// searched.
            /// </summary>
            Generic,
            Common,

            C2Ue1,
            C2aUe2Sab,
            C3Ue2Ue3,
            C1,
            C4,
            C5,
            C11,

            PDFs,

            AppHelp,
            Document
        }

        /// <summary>
        /// The default Undefined is what FindCategory treats as "not set here" and climbs past. An
        /// element therefore takes the category of its nearest ancestor that sets any other value.
        /// No metadata inheritance is used; the walk is done by hand.
        /// </summary>
        public static readonly DependencyProperty CategoryProperty = DependencyProperty.RegisterAttached(
              "Category"
            , typeof(HelpCategory)
            , typeof(HelpProvider)
            , new PropertyMetadata(HelpCategory.Undefined)
            );

        #endregion HelpCategory : Category

        #region Filename

        /// <summary>
        /// Has no default metadata, so unset reads return null. FindFilenames collects every
        /// non-empty value from the element up to the root. Values may contain [MAD], [#], [$] or
        /// the wildcards ? and *.
        /// </summary>
        public static readonly DependencyProperty FilenameProperty = DependencyProperty.RegisterAttached(
              "Filename"
            , typeof(string)
            , typeof(HelpProvider)
            );

        #endregion Filename

        #region Suffix

        /// <summary>
        /// The nearest non-empty value wins. It replaces [$] in patterns and is part of the cache
        /// key, where null shows as "*".
        /// </summary>
        public static readonly DependencyProperty SuffixProperty = DependencyProperty.RegisterAttached(
              "Suffix"
            , typeof(string)
            , typeof(HelpProvider)
            );

        #endregion Suffix

        #region Keyword

        /// <summary>
        /// UpdateHelp reads this only from the element it is given, with no ancestor walk.
        /// </summary>
        public static readonly DependencyProperty KeywordProperty = DependencyProperty.RegisterAttached(
                    "Keyword"
                    , typeof(string)
                    , typeof(HelpProvider)
                    );

        #endregion Keyword

        #region MAD

        /// <summary>
        /// Nullable, so null means "ask the parent" and an explicit false stops the climb with
        /// false.
        /// </summary>
        public static readonly DependencyProperty IsMADProperty = DependencyProperty.RegisterAttached(
              "IsMAD"
            , typeof(bool?)
            , typeof(HelpProvider)
            );

        /// <summary>
        /// Matters only when IsMAD resolves to true, where it adds the MAD\Erg subfolder in front
        /// of MAD during file lookup.
        /// </summary>
        public static readonly DependencyProperty IsMADUe23ErgProperty = DependencyProperty.RegisterAttached(
              "IsMADUe23Erg"
            , typeof(bool?)
            , typeof(HelpProvider)
            );

        #endregion MAD

        #region IE

        /// <summary>
        /// Consulted in FileExists only when IsMAD resolves to false; it then adds the IE subfolder
        /// ahead of the plain folder.
        /// </summary>
        public static readonly DependencyProperty IsUe3IEProperty = DependencyProperty.RegisterAttached(
              "IsUe3IE"
            , typeof(bool?)
            , typeof(HelpProvider)
            );

        #endregion IE

        #region SiBe

        /// <summary>
        /// When it resolves to true, the search root becomes the SiBe subfolder, and the cache key
        /// changes from "bP" to "SiBe".
        /// </summary>
        public static readonly DependencyProperty IsSiBeProperty = DependencyProperty.RegisterAttached(
              "IsSiBe"
            , typeof(bool?)
            , typeof(HelpProvider)
            );

        #endregion SiBe

        #region UpdateOnFocus

        /// <summary>
        /// Defaults to false. The change callback attaches or detaches the focus behavior, so
        /// setting it in XAML is enough to enable help tracking on focus.
        /// </summary>
        public static readonly DependencyProperty UpdateOnFocusProperty = DependencyProperty.RegisterAttached(
                    "UpdateOnFocus"
                    , typeof(bool)
                    , typeof(HelpProvider)
                    , new UIPropertyMetadata(false, OnPropertyUpdateOnFocusChanged)
                    );

        /// <summary>
        /// Keeps the element's Interaction behaviors holding at most one
        /// HelpProviderUpdateOnFocusBehavior, matching the new value. SingleOrDefault would throw
        /// if two were present, and this method adds one only when none is found.
        /// </summary>
        private static void OnPropertyUpdateOnFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The behavior is typed for FrameworkElement, so other dependency objects are left
            // alone.
            if (!(d is FrameworkElement))
                return;

            if (d is FrameworkElement element)
            {
                // Reads the value back through the getter, which returns the same value the change
                // just set.
                var newValue = GetUpdateOnFocus(d);

                var behaviors = Interaction.GetBehaviors(d);

                var UpdateOnFocusBehavior = behaviors.SingleOrDefault(x => x is HelpProviderUpdateOnFocusBehavior);

                // Setting false when no behavior exists, or true when one already exists, falls
                // through both branches and changes nothing.
                if (UpdateOnFocusBehavior != null && !newValue)
                {
                    behaviors.Remove(UpdateOnFocusBehavior);
                }
                else if (UpdateOnFocusBehavior == null && newValue)
                {
                    UpdateOnFocusBehavior = new HelpProviderUpdateOnFocusBehavior();
                    behaviors.Add(UpdateOnFocusBehavior);
                }
            }
        }

        #endregion UpdateOnFocus

        /// <summary>
        /// Standard attached-property accessors for XAML. The casts hold because each property is
        /// registered with exactly the type returned here.
        /// </summary>
        public static HelpCategory GetCategory(DependencyObject d)
        {
            return (HelpCategory)d.GetValue(CategoryProperty);
        }

        public static void SetCategory(DependencyObject d, HelpCategory value)
        {
            d.SetValue(CategoryProperty, value);
        }

        public static string GetFilename(DependencyObject d)
        {
            return (string)d.GetValue(FilenameProperty);
        }

        public static void SetFilename(DependencyObject d, string value)
        {
            d.SetValue(FilenameProperty, value);
        }

        public static string GetSuffix(DependencyObject d)
        {
            return (string)d.GetValue(SuffixProperty);
        }

        public static void SetSuffix(DependencyObject d, string value)
        {
            d.SetValue(SuffixProperty, value);
        }

        public static string GetKeyword(DependencyObject d)
        {
            return (string)d.GetValue(KeywordProperty);
        }

        public static void SetKeyword(DependencyObject d, string value)
        {
            d.SetValue(KeywordProperty, value);
        }

        public static bool? GetIsMAD(DependencyObject d)
        {
            return (bool?)d.GetValue(IsMADProperty);
        }

        public static void SetIsMAD(DependencyObject d, bool? value)
        {
            d.SetValue(IsMADProperty, value);
        }

        public static bool? GetIsMADUe23Erg(DependencyObject d)
        {
            return (bool?)d.GetValue(IsMADUe23ErgProperty);
        }

        public static void SetIsMADUe23Erg(DependencyObject d, bool? value)
        {
            d.SetValue(IsMADUe23ErgProperty, value);
        }

        public static bool? GetIsUe3IE(DependencyObject d)
        {
            return (bool?)d.GetValue(IsUe3IEProperty);
        }

        public static void SetIsUe3IE(DependencyObject d, bool? value)
        {
            d.SetValue(IsUe3IEProperty, value);
        }

        public static bool? GetIsSiBe(DependencyObject d)
        {
            return (bool?)d.GetValue(IsSiBeProperty);
        }

        public static void SetIsSiBe(DependencyObject d, bool? value)
        {
            d.SetValue(IsSiBeProperty, value);
        }

        public static bool GetUpdateOnFocus(DependencyObject d)
        {
            return (bool)d.GetValue(UpdateOnFocusProperty);
        }

        public static void SetUpdateOnFocus(DependencyObject d, bool value)
        {
            d.SetValue(UpdateOnFocusProperty, value);
        }

        #endregion Attached Properties

        /// <summary>
        /// While true, UpdateHelp returns at once, so the current path, the keyword and the event
        /// all stay as they were.
        /// </summary>
        public static bool KeepCurrentHelp { get; set; } = false;

        public delegate void HelpTargetChangedEventHandler(object sender, HelpTargetChangedEventArgs e);
        /// <summary>
        /// Raised on every UpdateHelp call that passes its early returns, even when nothing
        /// changed. Listeners use HelpChanged to tell the two cases apart.
        /// </summary>
        public static event HelpTargetChangedEventHandler HelpTargetChanged;

        #endregion Efgänzende Properties, Attacjed Properties und Events

        /// <summary>
        /// Mutable snapshot that GetHelpFilePath(DependencyObject, HelpFileInfo) fills with the
        /// resolved lookup inputs.
        /// </summary>
        public class HelpFileInfo
        {
            public HelpCategory Category { get; set; }
            public List<string> FileNames { get; set; }
            public string Suffix { get; set; }
            public bool IsMAD { get; set; }
            public bool IsMADUe23Erg { get; set; }
            public bool IsUe3IE { get; set; }
            public bool IsSiBe { get; set; }

            /// <summary>
            /// Non-empty file names get a counter that rises only for written lines, and a '&gt;'
            /// prefix one longer each time. For ["A", "", "B"] the lines are "&gt; 0 : A" then
            /// "&gt;&gt; 1 : B", followed by the category, suffix and flags.
            /// </summary>
            public override string ToString()
            {
                var sb = new StringBuilder();

                if (FileNames != null)
                {
                    int i = 0;
                    foreach (var f in FileNames)
                        if (!string.IsNullOrEmpty(f))
                            sb.AppendLine($"{new string('>', i) + ">"} {i++} : {f}");
                }

                sb.AppendLine($"Category = '{Category.ToString()}'");
                sb.AppendLine($"Suffix = '{Suffix ?? ""}'");
                sb.AppendLine($"IsMAD = '{IsMAD.ToString()}'");
                sb.AppendLine($"IsMADUe23Erg = '{IsMADUe23Erg.ToString()}'");
                sb.AppendLine($"IsUe3IE = '{IsUe3IE.ToString()}'");
                sb.AppendLine($"IsSiBe = '{IsSiBe.ToString()}'");

                return sb.ToString();
            }

        }

        #region Implementation

        /// <summary>
        /// Builds "HelpFiles" beside the entry assembly's location, creates it if it is missing,
        /// and caches it. Tests can avoid this property by passing hlpFilesBasePathForUnitTest to
        /// GetCachedHelpFilePath.
        /// </summary>
        private static string HelpFilesBasePathRoot
        {
            get
            {
                if (string.IsNullOrEmpty(helpFilesBasePath))
                {
                    var currentAssembly = Assembly.GetAssembly(typeof(HelpProvider));

                    var currentAssemblyDir = Path.GetDirectoryName(currentAssembly.Location);

                    helpFilesBasePath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "HelpFiles");

                    if (!Directory.Exists(helpFilesBasePath))
                    {
                        Directory.CreateDirectory(helpFilesBasePath);
                    }
                }

                return helpFilesBasePath;
            }
        }

        /// <summary>
        /// The "SiBe" subfolder of the root, created if it is missing and cached like the root.
        /// </summary>
        private static string HelpFilesBasePathSiBe
        {
            get
            {
                if (string.IsNullOrEmpty(helpFilesBasePathSiBe))
                {
                    helpFilesBasePathSiBe = Path.Combine(HelpFilesBasePathRoot, "SiBe");

                    if (!Directory.Exists(helpFilesBasePathSiBe))
                    {
                        Directory.CreateDirectory(helpFilesBasePathSiBe);
                    }
                }

                return helpFilesBasePathSiBe;
            }
        }

        private static string GetHelpFilesBasePath(bool isSiBe = false)
        {
            if (isSiBe)
            {
                return HelpFilesBasePathSiBe;
            }

            return HelpFilesBasePathRoot;
        }

        /// <summary>
        /// Path and keyword from the last UpdateHelp call. The next call compares against them to
        /// compute HelpChanged, and a null element resets both.
        /// </summary>
        private static string currentHelpFilePath = null;
        private static string currentHelpKeyWord = null;

        /// <summary>
        /// The outer key encodes category, suffix and flags. The inner key is a file name, and the
        /// value is the resolved path or null. Entries are only ever added, so a miss or fallback
        /// that has been cached stays in effect for the life of the process.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> helpFileCache = new Dictionary<string, Dictionary<string, string>>();
        private static List<string> reportedWarnings = new List<string>();

        /// <summary>
        /// Each inherited setting is resolved from the element upward, then the list overload is
        /// called. A category that stays Undefined up to the root is not None, so the lookup still
        /// runs with folder "Undefined" and falls back to Common if that folder is absent.
        /// </summary>
        public static string GetHelpFilePath(DependencyObject depObj, HelpFileInfo info = null)
        {
            var sender = depObj;

            var category = FindCategory(sender);
            // Setting None on a container turns off help for its subtree, unless a descendant sets
            // its own category.
            if (category == HelpCategory.None)
                return null;

            var suffix = FindSuffix(sender);
            var isMAD = FindIsMAD(sender);
            var isMADUe23Erg = FindIsMADUe23Erg(sender);
            var isUe3IE = FindIsUe3IE(sender);
            var isSiBe = FindIsSiBe(sender);
            // Receives isMAD so that [MAD] markers can be expanded to the right variants.
            var helpfiles = FindFilenames(sender, isMAD);

            // Filled before the lookup, so the caller sees the inputs even when the path comes
            // back null.
            if (info != null)
            {
                info.Category = category;
                info.FileNames = helpfiles;
                info.Suffix = suffix;
                info.IsMAD = isMAD;
                info.IsMADUe23Erg = isMADUe23Erg;
                info.IsUe3IE = isUe3IE;
                info.IsSiBe = isSiBe;
            }

            var filePath = GetHelpFilePath(category, helpfiles, suffix, isMAD, isMADUe23Erg, isUe3IE, isSiBe);

            return filePath;
        }

        /// <summary>
        /// Single-name convenience overload. useSiBeFilesIfAppropriate is passed on as the isSiBe
        /// flag. useFileNotFound defaults to true here, unlike OpenDocumentExternally.
        /// </summary>
        public static string GetHelpFilePath(
              HelpCategory category
            , string fileName
            , string suffix = null
            , bool isMAD = false
            , bool isMADUe23Erg = false
            , bool isUe3IE = false
            , bool useSiBeFilesIfAppropriate = false
            , bool useFileNotFound = true
            , string hlpFilesBasePathForUnitTest = null
            )
        {
            return GetCachedHelpFilePath(category, fileName, suffix, isMAD, isMADUe23Erg, isUe3IE, useSiBeFilesIfAppropriate, useFileNotFound, hlpFilesBasePathForUnitTest);
        }

        /// <summary>
        /// Order matters: names are tried in sequence, and the first one is the cache key for
        /// whatever is found.
        /// </summary>
        public static string GetHelpFilePath(
              HelpCategory category
            , List<string> fileNames
            , string suffix = null
            , bool isMAD = false
            , bool isMADUe23Erg = false
            , bool isUe3IE = false
            , bool isSiBe = false
            , bool useFileNotFound = true
            , string hlpFilesBasePathForUnitTest = null
            )
        {
            return GetCachedHelpFilePath(category, fileNames, suffix, isMAD, isMADUe23Erg, isUe3IE, isSiBe, useFileNotFound, hlpFilesBasePathForUnitTest);
        }

        /// <summary>
        /// Resolves the help path and keyword for an element, updates the current state and
        /// notifies listeners. forceHelpChanged marks the event as changed even when path and
        /// keyword match the previous call.
        /// </summary>
        public static void UpdateHelp(DependencyObject depObj, bool forceHelpChanged = false)
        {
            if (KeepCurrentHelp) return;

            // A null element clears the current state without raising the event.
            if (depObj == null)
            {
                currentHelpFilePath = null;
                currentHelpKeyWord = null;

                return;
            }

            HelpFileInfo info = new HelpFileInfo();

            var helpFilePath = GetHelpFilePath(depObj, info);
            var keyWord = GetKeyword(depObj);

            var topicChanged = false;
            // String operators compare by value, so an equal path arriving from a new call does
            // not count as a change.
            if ((currentHelpFilePath != helpFilePath) || (currentHelpKeyWord != keyWord))
            {
                currentHelpFilePath = helpFilePath;
                currentHelpKeyWord = keyWord;

                topicChanged = true;
            }


            // ShowHelp is passed as false. Info carries the inputs that GetHelpFilePath resolved.
            HelpTargetChanged?.Invoke(
                depObj,
                new HelpTargetChangedEventArgs(
                    helpFilePath,
                    keyWord,
                    topicChanged || forceHelpChanged,
                    false,
                    info
                    )
                );
        }

        /// <param name="file">The complete path or filename with or without extension or name with wildcards, equal to the logic above.</param>
        public static bool OpenDocumentExternally(
              string file
            , HelpCategory category = HelpCategory.Undefined
            , string suffix = null
            , bool isMAD = false
            , bool isMADUe23Erg = false
            , bool isUe3IE = false
            , bool isSiBe = false
            , bool useFileNotFound = false
            )
        {
            // Wraps the single entry in a list. With the default Undefined category it is opened
            // as a literal path.
            return OpenDocumentExternally(new List<string> { file }, category, suffix, isMAD, isMADUe23Erg, isUe3IE, isSiBe, useFileNotFound);
        }

        /// <param name="files">Like above but multiple</param>
        public static bool OpenDocumentExternally(
              List<string> files
            , HelpCategory category = HelpCategory.Undefined
            , string suffix = null
            , bool isMAD = false
            , bool isMADUe23Erg = false
            , bool isUe3IE = false
            , bool isSiBe = false
            , bool useFileNotFound = false
            )
        {
            // Null or empty input is rejected before any lookup.
            if (files == null || files.Count == 0) return false;

            try
            {
                var helpFilePath = (string)null;

                // With Undefined, only the first entry is used, as a plain path. Otherwise all
                // entries go through the cached search with the given flags.
                if (category != HelpCategory.Undefined)
                    helpFilePath = GetCachedHelpFilePath(category, files, suffix, isMAD, isMADUe23Erg, isUe3IE, isSiBe, useFileNotFound);
                else
                    helpFilePath = files[0];
                    
                // Even a resolved path is checked on disk, so a cached path whose file has since
                // gone returns false.
                if (string.IsNullOrEmpty(helpFilePath) || !File.Exists(helpFilePath))
                    return false;

                // Any exception from the lookup or from Process.Start is caught and reported as
                // false.
                Process.Start(helpFilePath);
            }
            catch { return false; }

            return true;
        }

        /// <summary>
        /// Climbs visual or logical parents until a value other than Undefined is found, returning
        /// Undefined past the root.
        /// </summary>
        private static HelpCategory FindCategory(DependencyObject sender)
        {
            if (sender == null)
                return HelpCategory.Undefined;

            var c = GetCategory(sender);
            if (c == HelpCategory.Undefined)
                return FindCategory(GetVisualOrLogicalParent(sender));

            return c; // else
        }

        /// <summary>
        /// Returns the nearest explicitly set value on the element or its ancestors, and false if
        /// none is set. FindIsMADUe23Erg, FindIsUe3IE and FindIsSiBe follow the same rule for their
        /// properties.
        /// </summary>
        private static bool FindIsMAD(DependencyObject sender)
        {
            if (sender == null)
                return false;

            var value = GetIsMAD(sender);
            if (!value.HasValue)
                return FindIsMAD(GetVisualOrLogicalParent(sender));

            return value.Value; // else
        }

        private static bool FindIsMADUe23Erg(DependencyObject sender)
        {
            if (sender == null)
                return false;

            var value = GetIsMADUe23Erg(sender);
            if (!value.HasValue)
                return FindIsMADUe23Erg(GetVisualOrLogicalParent(sender));

            return value.Value; // else
        }

        private static bool FindIsUe3IE(DependencyObject sender)
        {
            if (sender == null)
                return false;

            var value = GetIsUe3IE(sender);
            if (!value.HasValue)
                return FindIsUe3IE(GetVisualOrLogicalParent(sender));

            return value.Value; // else
        }

        private static bool FindIsSiBe(DependencyObject sender)
        {
            if (sender == null)
                return false;

            var value = GetIsSiBe(sender);
            if (!value.HasValue)
                return FindIsSiBe(GetVisualOrLogicalParent(sender));

            return value.Value; // else
        }

        /// <summary>
        /// Walks from the element to the root, nearest first, adding each non-empty Filename once.
        /// For "Foo[MAD]Bar" with isMAD true, it adds "FooMADBar" then "FooBar". With isMAD false,
        /// both forms are "FooBar" and the duplicate is skipped.
        /// </summary>
        private static List<string> FindFilenames(DependencyObject sender, bool isMAD)
        {
            var fileNames = new List<string>();

            // MAD hat oftmals andere helpfiles
            // also gib ich das unverdrängt an die Hilfe weiter
            // Beispiel: Das [MAD] wird bei cssC3Ue2 und cssC3Ue3 rausgeredet.

            if (sender != null)
            {
                while (sender != null)
                {
                    var filename = GetFilename(sender);

                    if (!string.IsNullOrEmpty(filename))
                    {
                        string s = null;

                        if (filename.Contains("[MAD]"))
                        {
                            s = filename;

                            filename = filename.Replace("[MAD]", isMAD ? "MAD" : "");
                        }

                        // List.Contains compares exactly, so names that differ only in case are
                        // both kept.
                        if (!fileNames.Contains(filename))
                            fileNames.Add(filename);

                        if (!string.IsNullOrEmpty(s))
                        {
                            filename = s.Replace("[MAD]", ""); // nicht-MAD und MAD haben oft die gleichen helpfiles

                            if (!fileNames.Contains(filename))
                                fileNames.Add(filename);
                        }
                    }

                    sender = GetVisualOrLogicalParent(sender);
                }
            }

            return fileNames;
        }
        
        /// <summary>
        /// Returns the nearest non-empty Keyword. An empty string counts as unset and the search
        /// goes on upward.
        /// </summary>
        private static string FindKeyword(DependencyObject sender)
        {
            if (sender == null)
                return null;

            var f = GetKeyword(sender);
            
            if (string.IsNullOrEmpty(f))
                return FindKeyword(GetVisualOrLogicalParent(sender));

            return f;
        }

        /// <summary>
        /// Returns the nearest non-empty Suffix, or null past the root.
        /// </summary>
        private static string FindSuffix(DependencyObject sender)
        {
            if (sender == null)
                return null;

            var suffix = GetSuffix(sender);

            if (string.IsNullOrEmpty(suffix))
                return FindSuffix(GetVisualOrLogicalParent(sender));

            return suffix;
        }

        #region CorridConHilfeDatein - GetHelpFilePath

        /// <summary>
        /// Single-name form; it wraps the name in a one-element list.
        /// </summary>
        private static string GetCachedHelpFilePath(
              HelpCategory category
            , string fileName
            , string suffix // bzw. Extension
            , bool isMAD
            , bool isMADUe23Erg
            , bool isUe3IE
            , bool isSiBe
            , bool useFileNotFound
            , string hlpFilesBasePathForUnitTest = null
            )
        {
            return GetCachedHelpFilePath(
                  category
                , new List<string> { fileName }
                , suffix
                , isMAD
                , isMADUe23Erg
                , isUe3IE
                , isSiBe
                , useFileNotFound
                , hlpFilesBasePathForUnitTest
                );
        }

        /// <summary>
        /// Resolves the first candidate name that exists, searching the category folder and then
        /// Common, with results cached under the first name. If nothing matches and useFileNotFound
        /// is set, it falls back to a FileNotFound file.
        /// </summary>
        private static string GetCachedHelpFilePath(
              HelpCategory category
            , List<string> fileNames
            , string suffix // bzw. Extension
            , bool isMAD
            , bool isMADUe23Erg
            , bool isUe3IE
            , bool isSiBe
            , bool useFileNotFound
            , string hlpFilesBasePathForUnitTest = null
            )
        {
            // For category C5, no suffix and all flags false, the key is
            // "C5_*_bP_NonMAD_NonMADErg_NonIE".
            var helpFileCacheKey = $"{category.ToString()}_{suffix ?? "*"}_{(isSiBe ? "SiBe" : "bP")}_{(isMAD ? "MAD" : "NonMAD")}_{(isMADUe23Erg ? "MADErg" : "NonMADErg")}_{(isUe3IE ? "IE" : "NonIE")}";

            // Created before the empty-list check, so even a call with no names leaves an empty
            // inner dictionary.
            if (!helpFileCache.ContainsKey(helpFileCacheKey))
                helpFileCache[helpFileCacheKey] = new Dictionary<string, string>();

            // A non-empty test path replaces the computed base folder. It is not part of the cache
            // key.
            var helpFilesBasePathCorrid = !string.IsNullOrEmpty(hlpFilesBasePathForUnitTest) ? hlpFilesBasePathForUnitTest : GetHelpFilesBasePath(isSiBe);

            // For base path B and category C5, these become B\Common and B\C5.
            var helpFilesBasePathCorridCommon = Path.Combine(helpFilesBasePathCorrid, DefaultHelpCategory.ToString());
            var helpFilesBasePathCorridSpecific = Path.Combine(helpFilesBasePathCorrid, category.ToString());

            // A null or empty list returns null and caches nothing.
            if (fileNames == null || fileNames.Count == 0)
                return null;

            var fileName1 = fileNames[0];

            // A hit returns the stored value, which can be null when a missing-folder result was
            // cached under this name.
            if (helpFileCache[helpFileCacheKey].ContainsKey(fileName1))
            {
                Trace.WriteLine("HelpProvider >> " + $"GetCachedHelpFilePath: using cached file '{fileName1}' for category '{helpFileCacheKey}': {helpFileCache[helpFileCacheKey][fileName1]}");

                return helpFileCache[helpFileCacheKey][fileName1];
            }

            // Empty names are skipped. The first name whose file is found ends the loop.
            foreach (var fileName in fileNames)
            {
                if (string.IsNullOrEmpty(fileName))
                    continue;

                // A later name that has its own cache entry returns that entry, even a null one,
                // and stops the search.
                if (helpFileCache[helpFileCacheKey].ContainsKey(fileName))
                    return helpFileCache[helpFileCacheKey][fileName]; // kennt auch Rückgabewerte: null

                // "Foo" becomes "Foo.rtf" while "Foo.png" is kept as is. "Klingel_[#]_[$]" has no
                // dot, so it becomes "Klingel_[#]_[$].rtf", which FileExists treats as a pattern.
                var fileExtension = DefaultFileExtension;
                if (!string.IsNullOrEmpty(Path.GetExtension(fileName)))
                    fileExtension = string.Empty;

                // The substitution persists for the rest of the loop and for the FileNotFound
                // step.
                if (!Directory.Exists(helpFilesBasePathCorridSpecific))
                    helpFilesBasePathCorridSpecific = helpFilesBasePathCorridCommon; // Ersatz für Common

                // With neither folder present, a null is cached under the current name and
                // returned at once, skipping the FileNotFound fallback.
                if (!Directory.Exists(helpFilesBasePathCorridSpecific))
                {
                    helpFileCache[helpFileCacheKey][fileName] = null;
                    return null;
                }

                var helpFileFullName = $"{fileName}{fileExtension}";

                var helpFilePath = Path.Combine(helpFilesBasePathCorridSpecific, helpFileFullName);

                // FileExists may rewrite helpFilePath to the matched full path, or to null on a
                // pattern miss, so the path is rebuilt before the Common attempt.
                var helpFileFound = FileExists(ref helpFilePath, helpFileFullName, suffix, isMAD, isMADUe23Erg, isUe3IE, isSiBe);
                if (!helpFileFound)
                {
                    helpFilePath = Path.Combine(helpFilesBasePathCorridCommon, helpFileFullName);

                    helpFileFound = FileExists(ref helpFilePath, helpFileFullName, suffix, isMAD, isMADUe23Erg, isUe3IE, isSiBe);
                }

                if (helpFileFound)
                {
                    // Stored under the first name, so later calls with the same first name take
                    // the fast path whichever name actually matched.
                    helpFileCache[helpFileCacheKey][fileName1] = helpFilePath; // der erste KEYWORD soll der Referenz-KEYWOORD sein (cached, hilft aber auch BESTIMMT nicht im realtime Application Betrieb)

                    return helpFilePath;
                }
            }

            // Looks for FileNotFound.rtf in the specific (or substituted) folder, then in Common.
            // If neither exists, null is returned without caching, so the next call searches
            // again.
            if (useFileNotFound) // keine krampfhaften Versuche, eine "FileNotFound.rtf" in der gesamten Assemblies-Struktur nach oben zu fischen. Falls das gewünscht wird, soll per Logik ermittelt werden. Diesbezüglich sind einige Konstanten zerdeppert worden.
            {
                var helpFilePath1 = Path.Combine(helpFilesBasePathCorridSpecific, $"{FileNameFileNotFound}{DefaultFileExtension}");

                if (FileExists(ref helpFilePath1))
                {
                    helpFileCache[helpFileCacheKey][fileName1] = helpFilePath1; // der erste KEYWORD soll der Referenz-KEYWOORD sein (cached, hilft aber auch BESTIMMT nicht im realtime Application Betrieb)

                    return helpFilePath1;
                }

                var helpFilePath2 = Path.Combine(helpFilesBasePathCorridCommon, $"{FileNameFileNotFound}{DefaultFileExtension}");

                if (FileExists(ref helpFilePath2))
                {
                    helpFileCache[helpFileCacheKey][fileName1] = helpFilePath2; // der erste KEYWORD soll der Referenz-KEYWOORD sein (cached, hilft aber auch BESTIMMT nicht im realtime Application Betrieb)

                    return helpFilePath2;
                }
            }

            return null;
        }

        #region FileExists

        /// <param name="helpFilePath">The complete path or filename with or without extension or name with wildcards, equal to the logic above.</param>
        private static bool FileExists(
              ref string helpFilePath
            , string helpFileName = null
            , string suffix = null
            , bool isMAD = false
            , bool isMADUe23Erg = false
            , bool isUe3IE = false
            , bool isSiBe = false
            )
        {
            // FileExists decides whether a help file exists and, for patterns and wildcards,
            // rewrites helpFilePath to the full path of the match. Without a name, as in the
            // FileNotFound calls, the name is taken from the path.
            if (string.IsNullOrEmpty(helpFileName))
                helpFileName = Path.GetFileName(helpFilePath);

            if (!string.IsNullOrEmpty(helpFilePath))
            {
                // Names ending in "[$].rtf" are suffix patterns, even without [#].
                var typeData = "[$]" + DefaultFileExtension;

                if (helpFileName.Contains("[#]") || helpFileName.EndsWith(typeData))
                {
                    var fileNameRegEx = helpFileName; // Beispiel: C2Ue1\[#]Klingelstreich_[#]_[$].[rtf|png]

                    var fileDependedOnType = helpFileName;

                    // Dots are escaped first, so the "[_\.]" inserted for [#] afterwards is left
                    // intact.
                    fileNameRegEx = fileNameRegEx.Replace(".", @"\.");
                    typeData = typeData.Replace(".", @"\.");

                    if (fileNameRegEx.Contains("[#]"))
                    {
                        // die ersten 3 Positionen sind Zahlen bis 99, danach [A-Z_] (die Zeichen in: [] setzt RegEx zusammen und der Groß-/Kleinschreibung bin ich "egal-gesinnt")
                        //[sc] = klemmt: das Zeichen "-" kommt nämlich als BindeStrich da hinein (zb. C5)
                        //[\w-[\d]] = nonDigit word characters
                        // siehe auch: http://msdn.microsoft.com/en-gb/library/20bw873z.aspx

                        fileNameRegEx = fileNameRegEx.Replace("[#]", @"[\w-[\d]]?((\d{1,2}|[\w-[\d]])[_\.]){0,3}");

                        // The glob "*" lets Directory.GetFiles prefilter candidates, and the regex
                        // then checks the exact shape.
                        fileDependedOnType = fileDependedOnType.Replace("[#]", "*");
                    }

                    if (fileNameRegEx.EndsWith(typeData))
                    {
                        // A null suffix removes the marker. For "Klingel_[$].rtf" with suffix "A",
                        // the glob becomes "Klingel_A.rtf".
                        fileNameRegEx = fileNameRegEx.Replace("[$]", suffix ?? "");

                        fileDependedOnType = fileDependedOnType.Replace("[$]", suffix ?? "");
                    }

                    // Anchored at both ends and case-insensitive, so the whole file name must fit.
                    var regExFileName = new Regex("^" + fileNameRegEx + "$", RegexOptions.IgnoreCase);

                    // Candidates are listed in the order MAD\Erg, MAD, or IE, then the folder
                    // itself. Because the first regex match wins, subfolder files shadow
                    // same-named files in the plain folder.
                    var directoryPath = Path.GetDirectoryName(helpFilePath);
                    var filePaths = new List<string>();

                    if (isMAD)
                    {
                        var isMADDirectoryPath = Path.Combine(directoryPath, @"MAD\");

                        if (Directory.Exists(isMADDirectoryPath))
                        {
                            if (isMADUe23Erg)
                            {
                                var isMADDirectoryPath2 = Path.Combine(isMADDirectoryPath, @"Erg\");

                                if (Directory.Exists(isMADDirectoryPath2))
                                    filePaths.AddRange(Directory.GetFiles(isMADDirectoryPath2, fileDependedOnType, SearchOption.TopDirectoryOnly));
                            }

                            filePaths.AddRange(Directory.GetFiles(isMADDirectoryPath, fileDependedOnType, SearchOption.TopDirectoryOnly));
                        }
                    }
                    else if (isUe3IE)
                    {
                        var isIEDirectoryPath = Path.Combine(directoryPath, @"IE\");

                        if (Directory.Exists(isIEDirectoryPath))
                        {
                            filePaths.AddRange(Directory.GetFiles(isIEDirectoryPath, fileDependedOnType, SearchOption.TopDirectoryOnly));
                        }
                    }

                    filePaths
                        .AddRange(Directory.GetFiles(directoryPath, fileDependedOnType, SearchOption.TopDirectoryOnly));

                    // The ref argument becomes the match's full path, or null when nothing
                    // matched.
                    helpFilePath = filePaths
                        .Where(fn => regExFileName.IsMatch(Path.GetFileName(fn)))
                        .FirstOrDefault();

                    if (!string.IsNullOrEmpty(helpFilePath))
                        return true;

                    return false;
                }
                
                else if (
                       helpFileName.Contains("?")
                    || helpFileName.Contains("*")
                    )
                {
                    // Plain ? and * names go straight to Directory.GetFiles with the same
                    // subfolder order, and the first entry found is taken. On a miss the path is
                    // left unchanged.
                    var directoryPath = Path.GetDirectoryName(helpFilePath);
                    var filePaths = new List<string>();

                    if (isMAD)
                    {
                        var madDirectoryPath = Path.Combine(directoryPath, @"MAD\");

                        if (Directory.Exists(madDirectoryPath))
                        {
                            if (isMADUe23Erg)
                            {
                                var madDirectoryPath2 = Path.Combine(madDirectoryPath, @"Erg\");

                                if (Directory.Exists(madDirectoryPath2))
                                    filePaths.AddRange(Directory.GetFiles(madDirectoryPath2, helpFileName, SearchOption.TopDirectoryOnly));
                            }

                            filePaths.AddRange(Directory.GetFiles(madDirectoryPath, helpFileName, SearchOption.TopDirectoryOnly));
                        }
                    }
                    else if (isUe3IE)
                    {
                        var ieDirectoryPath = Path.Combine(directoryPath, @"IE\");

                        if (Directory.Exists(ieDirectoryPath))
                            filePaths.AddRange(Directory.GetFiles(ieDirectoryPath, helpFileName, SearchOption.TopDirectoryOnly));
                    }

                    filePaths.AddRange(Directory.GetFiles(directoryPath, helpFileName, SearchOption.TopDirectoryOnly));

                    if (filePaths.Count > 0)
                    {
                        helpFilePath = filePaths[0];

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (File.Exists(helpFilePath))
                {
                    return true;
                }
            }
            // Reached for a null or empty path, or when a plain file is absent.
            return false;
        }

        #endregion FileExists

        /// <summary>
        /// Returns the nearest ancestor of type T, not counting the element itself, using the same
        /// visual-then-logical parent step. Returns null when the root is passed without a match.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject childDepObj) where T : DependencyObject
        {
            if (childDepObj == null)
                return null;

            //get parent item
            DependencyObject parentObject = GetVisualOrLogicalParent(childDepObj);

            if (parentObject == null)
                return null;

            //check if the parent matches the type we're looking for
            if (parentObject is T parent)
                return parent;
            else
            {
                while ((parentObject = GetVisualOrLogicalParent(parentObject)) != null)
                {
                    //check if the parent matches the type we're looking for
                    if (parentObject is T p)
                        return p;
                }

                return null;
            }
        }

        /// <summary>
        /// Visuals use their visual parent and fall back to the logical parent when there is none.
        /// Non-Visual objects such as content elements have only a logical parent.
        /// </summary>
        private static DependencyObject GetVisualOrLogicalParent(DependencyObject childDepObj)
        {
            if (childDepObj is Visual)
                return (VisualTreeHelper.GetParent(childDepObj) ?? LogicalTreeHelper.GetParent(childDepObj));
            else
                return LogicalTreeHelper.GetParent(childDepObj);
        }
        #endregion CorridConHilfeDatein - GetHelpFilePath

        #endregion Implementation
    }

    /// <summary>
    /// Attached by the UpdateOnFocus property. It refreshes help whenever keyboard focus lands on
    /// the element or inside it.
    /// </summary>
    public class HelpProviderUpdateOnFocusBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            AssociatedObject.GotKeyboardFocus += AssociatedObject_GotKeyboardFocus;
        }

        private void AssociatedObject_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // OriginalSource is the element that actually took focus, so help resolves from the
            // innermost focused control rather than from the element carrying the behavior.
            if (e.OriginalSource is DependencyObject d)
            {
                // Forcing HelpChanged makes every focus count as a change for listeners, even when
                // the topic is the same.
                HelpProvider.UpdateHelp(d, true);

                // Marking the bubbling event handled stops behaviors on enclosing elements from
                // calling UpdateHelp again for the same focus change.
                e.Handled = true;
            }
        }
    }
}
