namespace Torritix.Command.vProOutOfBand.Execution.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class ResultDescription : global::System.Configuration.ApplicationSettingsBase {
        
        private static ResultDescription defaultInstance = ((ResultDescription)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ResultDescription())));
        
        public static ResultDescription Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The task configuration is not valid.")]
        public string BAD_CONFIGURATION {
            get {
                return ((string)(this["BAD_CONFIGURATION"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The client does not support BIOS configuration.")]
        public string BIOS_CONFIGURATION_UNSUPPORTED {
            get {
                return ((string)(this["BIOS_CONFIGURATION_UNSUPPORTED"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The BIOS attributes could not be read.")]
        public string BIOS_ENUMERATION_ERROR {
            get {
                return ((string)(this["BIOS_ENUMERATION_ERROR"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The BIOS password does not match the one stored.")]
        public string BIOS_PASSWORD_LOCAL_MISMATCH {
            get {
                return ((string)(this["BIOS_PASSWORD_LOCAL_MISMATCH"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The BIOS rejected the password.")]
        public string BIOS_PASSWORD_REJECTED {
            get {
                return ((string)(this["BIOS_PASSWORD_REJECTED"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The BIOS script file could not be read.")]
        public string BIOS_SCRIPTFILE_ERROR {
            get {
                return ((string)(this["BIOS_SCRIPTFILE_ERROR"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The BIOS setting could not be verified.")]
        public string BIOS_VERIFICATION_FAILURE {
            get {
                return ((string)(this["BIOS_VERIFICATION_FAILURE"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The client does not support boot configuration.")]
        public string BOOT_CONFIGURATION_UNSUPPORTED {
            get {
                return ((string)(this["BOOT_CONFIGURATION_UNSUPPORTED"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("An error occurred while clearing the BIOS password.")]
        public string CLEAR_BIOS_PASSWORD_ERROR {
            get {
                return ((string)(this["CLEAR_BIOS_PASSWORD_ERROR"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The BIOS password could not be cleared.")]
        public string CLEAR_BIOS_PASSWORD_FAILURE {
            get {
                return ((string)(this["CLEAR_BIOS_PASSWORD_FAILURE"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The client is unavailable.")]
        public string CLIENT_UNAVAILABLE {
            get {
                return ((string)(this["CLIENT_UNAVAILABLE"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The boot configuration could not be enabled.")]
        public string ENABLE_BOOTCONFIG_ERROR {
            get {
                return ((string)(this["ENABLE_BOOTCONFIG_ERROR"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The power state of the client could not be read.")]
        public string GET_SYSTEM_POWER_STATE_COMMAND_ERROR {
            get {
                return ((string)(this["GET_SYSTEM_POWER_STATE_COMMAND_ERROR"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The password length is not valid.")]
        public string INVALID_PASSWORD_LENGTH {
            get {
                return ((string)(this["INVALID_PASSWORD_LENGTH"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The connection to the client was lost.")]
        public string LOST_CONNECTION {
            get {
                return ((string)(this["LOST_CONNECTION"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The manageability information could not be read.")]
        public string MANAGEABILITY_ACCESS_ERROR {
            get {
                return ((string)(this["MANAGEABILITY_ACCESS_ERROR"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The client has no boot sources.")]
        public string NO_BOOT_SOURCES {
            get {
                return ((string)(this["NO_BOOT_SOURCES"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The configuration was already in place.")]
        public string NO_CONFIGURATION_CHANGE {
            get {
                return ((string)(this["NO_CONFIGURATION_CHANGE"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("No media device information was found.")]
        public string NO_MEDIA_DEVICE_INFO {
            get {
                return ((string)(this["NO_MEDIA_DEVICE_INFO"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("No memory information was found.")]
        public string NO_MEMORY_INFO {
            get {
                return ((string)(this["NO_MEMORY_INFO"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("No network information was found.")]
        public string NO_NETWORK_INFO {
            get {
                return ((string)(this["NO_NETWORK_INFO"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The client has no power packages.")]
        public string NO_POWER_PACKAGES {
            get {
                return ((string)(this["NO_POWER_PACKAGES"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("No processor information was found.")]
        public string NO_PROCESSOR_INFO {
            get {
                return ((string)(this["NO_PROCESSOR_INFO"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The client has no system information record.")]
        public string NO_SYSTEMINFO_RECORD {
            get {
                return ((string)(this["NO_SYSTEMINFO_RECORD"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The operating system could not be restarted.")]
        public string OS_RESTART_ERROR {
            get {
                return ((string)(this["OS_RESTART_ERROR"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The operating system could not be shut down.")]
        public string OS_SHUTDOWN_ERROR {
            get {
                return ((string)(this["OS_SHUTDOWN_ERROR"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The power state could not be changed.")]
        public string POWER_STATE_CHANGE_ERROR {
            get {
                return ((string)(this["POWER_STATE_CHANGE_ERROR"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The client is on (S0).")]
        public string POWER_STATE_S0_POWER_ON {
            get {
                return ((string)(this["POWER_STATE_S0_POWER_ON"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The client is in light sleep (S0).")]
        public string POWER_STATE_S0_SLEEP_LIGHT {
            get {
                return ((string)(this["POWER_STATE_S0_SLEEP_LIGHT"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The client is in deep sleep (S3).")]
        public string POWER_STATE_S3_SLEEP_DEEP {
            get {
                return ((string)(this["POWER_STATE_S3_SLEEP_DEEP"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The client is hibernating (S4).")]
        public string POWER_STATE_S4_HIBERNATE {
            get {
                return ((string)(this["POWER_STATE_S4_HIBERNATE"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The client is off (S5).")]
        public string POWER_STATE_S5_POWER_OFF_SOFT {
            get {
                return ((string)(this["POWER_STATE_S5_POWER_OFF_SOFT"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The power state of the client is unknown.")]
        public string POWER_STATE_UNKNOWN {
            get {
                return ((string)(this["POWER_STATE_UNKNOWN"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The provisioning information could not be read.")]
        public string PROVISIONING_ACCESS_ERROR {
            get {
                return ((string)(this["PROVISIONING_ACCESS_ERROR"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The BIOS setting could not be changed.")]
        public string SET_BIOS_ERROR {
            get {
                return ((string)(this["SET_BIOS_ERROR"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The BIOS password could not be set.")]
        public string SET_BIOS_PASSWORD_ERROR {
            get {
                return ((string)(this["SET_BIOS_PASSWORD_ERROR"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The boot order could not be set.")]
        public string SET_BOOTORDER_ERROR {
            get {
                return ((string)(this["SET_BOOTORDER_ERROR"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The system information could not be read.")]
        public string SYSTEMINFO_ACCESS_ERROR {
            get {
                return ((string)(this["SYSTEMINFO_ACCESS_ERROR"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The client did not power off in time.")]
        public string TRANSITION_TO_POWEROFF_STATE_ERROR {
            get {
                return ((string)(this["TRANSITION_TO_POWEROFF_STATE_ERROR"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The client did not power on in time.")]
        public string TRANSITION_TO_POWERON_STATE_ERROR {
            get {
                return ((string)(this["TRANSITION_TO_POWERON_STATE_ERROR"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("A boot source could not be identified.")]
        public string UNIDENTIFIED_BOOT_SOURCE {
            get {
                return ((string)(this["UNIDENTIFIED_BOOT_SOURCE"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The machine type could not be identified.")]
        public string UNIDENTIFIED_MACHINE_TYPE {
            get {
                return ((string)(this["UNIDENTIFIED_MACHINE_TYPE"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The BIOS password was not set.")]
        public string UNSUCCESSFUL_BIOS_PASSWORD_SET {
            get {
                return ((string)(this["UNSUCCESSFUL_BIOS_PASSWORD_SET"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The BIOS attribute is not supported.")]
        public string UNSUPPORTED_BIOS_ATTRIBUTE {
            get {
                return ((string)(this["UNSUPPORTED_BIOS_ATTRIBUTE"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The client does not support this feature.")]
        public string UNSUPPORTED_FEATURE {
            get {
                return ((string)(this["UNSUPPORTED_FEATURE"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The client does not support the power package.")]
        public string UNSUPPORTED_POWER_PACKAGE {
            get {
                return ((string)(this["UNSUPPORTED_POWER_PACKAGE"]));
            }
        }
    }
}
