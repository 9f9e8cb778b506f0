namespace Else.Base.Settings {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.4.0.0")]
    public sealed partial class AppDefault : global::System.Configuration.ApplicationSettingsBase {
        
        private static AppDefault defaultInstance = ((AppDefault)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new AppDefault())));
        
        public static AppDefault Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Color")]
        [global::System.Configuration.SettingsDescriptionAttribute("Default-Symbolstil")]
        public string UiIconsDefault {
            get {
                return ((string)(this["UiIconsDefault"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Win8CharmsTile_10")]
        [global::System.Configuration.SettingsDescriptionAttribute("Default-Farbschema Else-BP")]
        public string UiColorNormal {
            get {
                return ((string)(this["UiColorNormal"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("MahApps_Crimson")]
        [global::System.Configuration.SettingsDescriptionAttribute("Default-Farbschema Else-SiBe")]
        public string UiColorSiBe {
            get {
                return ((string)(this["UiColorSiBe"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("MahApps_Steel")]
        [global::System.Configuration.SettingsDescriptionAttribute("Default-Farbschema Else-Mittlerservice")]
        public string UiColorMittlerservice {
            get {
                return ((string)(this["UiColorMittlerservice"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsDescriptionAttribute("Default für Maximierung bei Else-BP-Start")]
        public bool UiStartupMaximized {
            get {
                return ((bool)(this["UiStartupMaximized"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsDescriptionAttribute("Default für Maximierung bei Else-SiBe-Start")]
        public bool UiStartupMaximizedSiBe {
            get {
                return ((bool)(this["UiStartupMaximizedSiBe"]));
            }
        }
    }
}
