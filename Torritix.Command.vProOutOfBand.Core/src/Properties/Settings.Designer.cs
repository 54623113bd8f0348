namespace Torritix.Command.vProOutOfBand.Core.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("When attempting to create a task, the data store returned a zero as the task\'s id" +
            ".")]
        public string Err_TaskRetZero {
            get {
                return ((string)(this["Err_TaskRetZero"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Database Access Error")]
        public string Caption_DBNotFound {
            get {
                return ((string)(this["Caption_DBNotFound"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The database is not configured properly or inaccessible.  If the database connecti" +
            "on has changed, launch again and change it in Application Preferences, DB and Pa" +
            "sswords.  See AMTPlugin.log for futher details or check DBConnString in ProgramS" +
            "ettings.xml.")]
        public string Err_DBNotFound {
            get {
                return ((string)(this["Err_DBNotFound"]));
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("IntelvProOutOfBand.sdf")]
        public string SqlCESourceFileName {
            get {
                return ((string)(this["SqlCESourceFileName"]));
            }
            set {
                this["SqlCESourceFileName"] = value;
            }
        }
    }
}
