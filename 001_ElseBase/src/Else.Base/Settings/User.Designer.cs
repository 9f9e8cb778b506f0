#pragma warning disable 1591

namespace Else.Base.Settings {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.4.0.0")]
    public sealed partial class User : global::System.Configuration.ApplicationSettingsBase {
        
        private static User defaultInstance = ((User)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new User())));
        
        public static User Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UpgradeRequired User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UpgradeRequired {
            get {
                return ((bool)(this["UpgradeRequired"]));
            }
            set {
                this["UpgradeRequired"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiIconsCustom User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UiIconsCustom {
            get {
                return ((string)(this["UiIconsCustom"]));
            }
            set {
                this["UiIconsCustom"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiColorCustom User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UiColorCustom {
            get {
                return ((string)(this["UiColorCustom"]));
            }
            set {
                this["UiColorCustom"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiColorCustomSiBe User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UiColorCustomSiBe {
            get {
                return ((string)(this["UiColorCustomSiBe"]));
            }
            set {
                this["UiColorCustomSiBe"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiAutoCollapse User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UiAutoCollapse {
            get {
                return ((bool)(this["UiAutoCollapse"]));
            }
            set {
                this["UiAutoCollapse"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiIndentPanels User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UiIndentPanels {
            get {
                return ((bool)(this["UiIndentPanels"]));
            }
            set {
                this["UiIndentPanels"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiMaximizedState User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UiMaximizedState {
            get {
                return ((string)(this["UiMaximizedState"]));
            }
            set {
                this["UiMaximizedState"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiMaximizedStateSiBe User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UiMaximizedStateSiBe {
            get {
                return ((string)(this["UiMaximizedStateSiBe"]));
            }
            set {
                this["UiMaximizedStateSiBe"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiTransitionsWindowEnabled User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool? UiTransitionsWindowEnabled {
            get {
                return ((bool?)(this["UiTransitionsWindowEnabled"]));
            }
            set {
                this["UiTransitionsWindowEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiTransitionsAccordionEnabled User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool? UiTransitionsAccordionEnabled {
            get {
                return ((bool?)(this["UiTransitionsAccordionEnabled"]));
            }
            set {
                this["UiTransitionsAccordionEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiTransitionsAccordionReversed User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool? UiTransitionsAccordionReversed {
            get {
                return ((bool?)(this["UiTransitionsAccordionReversed"]));
            }
            set {
                this["UiTransitionsAccordionReversed"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiTransitionsGridDetailsEnabled User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool? UiTransitionsGridDetailsEnabled {
            get {
                return ((bool?)(this["UiTransitionsGridDetailsEnabled"]));
            }
            set {
                this["UiTransitionsGridDetailsEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiTransitionsGridDetailsReversed User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool? UiTransitionsGridDetailsReversed {
            get {
                return ((bool?)(this["UiTransitionsGridDetailsReversed"]));
            }
            set {
                this["UiTransitionsGridDetailsReversed"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("MRUFileListBP User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection MRUFileListBP {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["MRUFileListBP"]));
            }
            set {
                this["MRUFileListBP"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("MRUFileListSiBe User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection MRUFileListSiBe {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["MRUFileListSiBe"]));
            }
            set {
                this["MRUFileListSiBe"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("MRUDocFolderMigratedBP User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MRUDocFolderMigratedBP {
            get {
                return ((bool)(this["MRUDocFolderMigratedBP"]));
            }
            set {
                this["MRUDocFolderMigratedBP"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("MRUDocFolderMigratedSiBe User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MRUDocFolderMigratedSiBe {
            get {
                return ((bool)(this["MRUDocFolderMigratedSiBe"]));
            }
            set {
                this["MRUDocFolderMigratedSiBe"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("BarcodeSearchFolder User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BarcodeSearchFolder {
            get {
                return ((string)(this["BarcodeSearchFolder"]));
            }
            set {
                this["BarcodeSearchFolder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("BarcodeSearchSubfolders User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool BarcodeSearchSubfolders {
            get {
                return ((bool)(this["BarcodeSearchSubfolders"]));
            }
            set {
                this["BarcodeSearchSubfolders"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiWindowTop User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double? UiWindowTop {
            get {
                return ((double?)(this["UiWindowTop"]));
            }
            set {
                this["UiWindowTop"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiWindowLeft User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double? UiWindowLeft {
            get {
                return ((double?)(this["UiWindowLeft"]));
            }
            set {
                this["UiWindowLeft"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiWindowWidth User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double? UiWindowWidth {
            get {
                return ((double?)(this["UiWindowWidth"]));
            }
            set {
                this["UiWindowWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiWindowHeight User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double? UiWindowHeight {
            get {
                return ((double?)(this["UiWindowHeight"]));
            }
            set {
                this["UiWindowHeight"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiWindowTopSiBe User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double? UiWindowTopSiBe {
            get {
                return ((double?)(this["UiWindowTopSiBe"]));
            }
            set {
                this["UiWindowTopSiBe"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiWindowLeftSiBe User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double? UiWindowLeftSiBe {
            get {
                return ((double?)(this["UiWindowLeftSiBe"]));
            }
            set {
                this["UiWindowLeftSiBe"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiWindowWidthSiBe User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double? UiWindowWidthSiBe {
            get {
                return ((double?)(this["UiWindowWidthSiBe"]));
            }
            set {
                this["UiWindowWidthSiBe"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.SettingsDescriptionAttribute("UiWindowHeightSiBe User Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double? UiWindowHeightSiBe {
            get {
                return ((double?)(this["UiWindowHeightSiBe"]));
            }
            set {
                this["UiWindowHeightSiBe"] = value;
            }
        }
    }
}

#pragma warning restore 1591
