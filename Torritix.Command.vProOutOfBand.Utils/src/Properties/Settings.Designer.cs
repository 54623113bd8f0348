namespace Torritix.Command.vProOutOfBand.Utils.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public int ExecutionInterval {
            get {
                return ((int)(this["ExecutionInterval"]));
            }
            set {
                this["ExecutionInterval"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ExecutionPath {
            get {
                return ((string)(this["ExecutionPath"]));
            }
            set {
                this["ExecutionPath"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Error")]
        public string Err_Error {
            get {
                return ((string)(this["Err_Error"]));
            }
            set {
                this["Err_Error"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Warning")]
        public string Err_Warning {
            get {
                return ((string)(this["Err_Warning"]));
            }
            set {
                this["Err_Warning"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Database connection is not available in the registry. Please re-install the appl" +
            "ication")]
        public string Err_DBConnString {
            get {
                return ((string)(this["Err_DBConnString"]));
            }
            set {
                this["Err_DBConnString"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Data source is not available in the registry. Please re-install the application a" +
            "gain")]
        public string Err_DataSourceType {
            get {
                return ((string)(this["Err_DataSourceType"]));
            }
            set {
                this["Err_DataSourceType"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Kerberos is not availble in the registry. Please re-install/update the application" +
            "")]
        public string Err_Kerberos {
            get {
                return ((string)(this["Err_Kerberos"]));
            }
            set {
                this["Err_Kerberos"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TLS is not availble in the registry. Please re-install/update the application")]
        public string Err_TLS {
            get {
                return ((string)(this["Err_TLS"]));
            }
            set {
                this["Err_TLS"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Log level is not available in the registry, Created with default value ")]
        public string Err_LogLevel {
            get {
                return ((string)(this["Err_LogLevel"]));
            }
            set {
                this["Err_LogLevel"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Log location is not available in the registry, Created with default value")]
        public string Err_LogLocation {
            get {
                return ((string)(this["Err_LogLocation"]));
            }
            set {
                this["Err_LogLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Task history limit is not available in the registry, Created with default value")]
        public string Err_TaskHistoryLimit {
            get {
                return ((string)(this["Err_TaskHistoryLimit"]));
            }
            set {
                this["Err_TaskHistoryLimit"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Task queue auto referesh is not available in the registry, Created with default" +
            " value")]
        public string Err_TaskQueueRefresh {
            get {
                return ((string)(this["Err_TaskQueueRefresh"]));
            }
            set {
                this["Err_TaskQueueRefresh"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TaskScheduling is not available in the registry, Created with default value")]
        public string Err_TaskSchedulingEnabled {
            get {
                return ((string)(this["Err_TaskSchedulingEnabled"]));
            }
            set {
                this["Err_TaskSchedulingEnabled"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Window height is not available in the registry, Created with default value")]
        public string Err_WindowHeight {
            get {
                return ((string)(this["Err_WindowHeight"]));
            }
            set {
                this["Err_WindowHeight"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Window width is not available in the registry, Created with default value")]
        public string Err_WindowWidth {
            get {
                return ((string)(this["Err_WindowWidth"]));
            }
            set {
                this["Err_WindowWidth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Window state is not available in the registry, Created with default value")]
        public string Err_WindowState {
            get {
                return ((string)(this["Err_WindowState"]));
            }
            set {
                this["Err_WindowState"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Small business server information is not available in the registry. Please re-in" +
            "stall the application")]
        public string Err_isSBS {
            get {
                return ((string)(this["Err_isSBS"]));
            }
            set {
                this["Err_isSBS"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Plugin selection mode is not available in the registry. Basic functionality wil" +
            "l be available")]
        public string Err_PluginSelectionMode {
            get {
                return ((string)(this["Err_PluginSelectionMode"]));
            }
            set {
                this["Err_PluginSelectionMode"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Product version is not available in the registry, Created with default value")]
        public string Err_ProductVersion {
            get {
                return ((string)(this["Err_ProductVersion"]));
            }
            set {
                this["Err_ProductVersion"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Log File Name is not available.")]
        public string Err_LogFileName {
            get {
                return ((string)(this["Err_LogFileName"]));
            }
            set {
                this["Err_LogFileName"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Log File size is not available")]
        public string Err_LogFileSize {
            get {
                return ((string)(this["Err_LogFileSize"]));
            }
            set {
                this["Err_LogFileSize"] = value;
            }
        }
    }
}
