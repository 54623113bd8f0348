using Torritix.CommonFramework.Logging;
using Torritix.CommonFramework.Registry;
using Torritix.Command.vProOutOfBand.Utils.Encryption;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Torritix.Command.vProOutOfBand.Utils.Settings
{
    /// <summary>
    /// Holds the persistent, full path, configuration data for the Torritix Command | vPro Out Of Band 
    /// application. This data is stored primarily in the registry. A static instance of this
    /// object can be created to initialize the program with this configuration data.
    /// </summary>
    public static class ProgramConfigData
    {
        #region Private Constants

        // Company and product related constants
        private const string REGISTRY_VALUE_PRODUCT_VERSION = "ProductVersion";

        // General data storage values.
        private const string REGISTRY_VALUE_DATABASE_CONNECTION = "DBConnString";
        private const string REGISTRY_VALUE_EXECUTION_PATH = "ExecutionPath";
        private const string REGISTRY_VALUE_DATA_STORAGE_TYPE = "DataStorageType";
        private const string REGISTRY_VALUE_DATA_STORAGE_FILE_LOCATION = "DataStorageFileLocation";

        // Registry value names
        private const string REGISTRY_VALUE_LOG_LEVEL = "LogLevel"; 
        private const string REGISTRY_VALUE_LOG_LOCATION = "LogLocation";
        private const string REGISTRY_VALUE_LOG_FILE_NAME = "LogFileName";
        private const string REGISTRY_VALUE_LOG_FILE_SIZE = "LogFileSize";
        private const string REGISTRY_VALUE_TASK_HISTORY_LIMIT = "TaskHistoryLimit";
        private const string REGISTRY_VALUE_DEFAULT_SCHEDULE_TIME = "DefaultScheduleTime";
        private const string REGISTRY_VALUE_TASK_SCHEDULING_ENABLED = "TaskSchedulingEnabled";
        private const string REGISTRY_VALUE_KERBEROS = "Kerberos";
        private const string REGISTRY_VALUE_TLS= "TLS";
        private const string REGISTRY_VALUE_TASK_QUEUE_AUTO_REFRESH = "TaskQueueRefresh";
        private const string REGISTRY_VALUE_TASK_QUEUE_AUTO_REFRESH_PERIOD = "TaskQueueRefreshPeriod";
        private const string REGISTRY_VALUE_EXECUTION_INTERVAL = "ExecutionInterval";
        private const string REGISTRY_VALUE_DATASOURCE_TYPE = "DataSourceType";
        private const string REGISTRY_VALUE_PLUGIN_SELECTION_MODE = "PluginSelectionMode";

        // Registry location constants
        private const string COMPANY_NAME = "Torritix";
        private const string PRODUCT_MARKETING_NAME = "Torritix Command | Intel® vPro Out of Band";
        private const string REGISTRY_KEY_PATH = @"HKLM\Software\Torritix\CommandIntelvProOutOfBand";
        private const string PROGRAM_DATA_PATH = @"%ProgramData%\Torritix\CommandIntelvProOutOfBand";
        private const string SQL_CE_DATABASE_FILE_NAME = "IntelvProOutOfBand.sdf";

        // Logging constants.
        private const string DEFAULT_LOG_LOCATION = @"%ProgramData%\Torritix\CommandIntelvProOutOfBand\Logs";
        private const string DEFAULT_LOG_FILE_NAME = "IntelvProOutOfBand.log";

        // Default values
        private const string DEFAULT_PRODUCT_VERSION = "";
        private const int DEFAULT_TASK_HISTORY_LIMIT = 100;
        private const bool DEFAULT_TASK_SCHEDULING_ENABLED = true;
        private const string DEFAULT_DATABASE_CONNECTION = "";
        private const LogLevelEnum DEFAULT_LOG_LEVEL = LogLevelEnum.Normal;

        /// <summary>
        /// Must be a key of Log.LogLevelDict, or the LogLevel getter falls back to Normal anyway.
        /// </summary>
        private const string DEFAULT_LOG_LEVEL_STRING = "Normal"; 
        /// <summary>
        /// 8388608 bytes is 8 * 1024 * 1024, so the default log file size is 8 MB.
        /// </summary>
        private const long DEFAULT_LOG_FILE_SIZE = 8388608L;
        private const bool DEFAULT_KERBEROS = false;
        private const bool DEFAULT_TLS = true;
        private const bool DEFAULT_TASK_QUEUE_AUTO_REFRESH = false;
        private const int DEFAULT_TASK_QUEUE_AUTO_REFRESH_PERIOD = 15;
        /// <summary>
        /// Default data source type for one deployment kind; DEFAULT_SCCM_DATASOURCE_TYPE holds the
        /// other.
        /// </summary>
        private const DataSourceTypeEnum DEFAULT_SBS_DATASOURCE_TYPE = DataSourceTypeEnum.SqlCE;
        private const DataSourceTypeEnum DEFAULT_SCCM_DATASOURCE_TYPE = DataSourceTypeEnum.SqlServer;
        private const string DEFAULT_PLUGIN_SELECTION_MODE = "Basic";

        //Strings
        private const string CURRENT_DIRECTORY = ".";

        // Connection string password key and its short form
        private const string ConStrPassword = "Password=";
        private const string ConStrPwd = "Pwd=";

        #endregion Private Constants

        #region Enums

        public enum DataStorageEnum
        {
            Database = 1,
            File
        }
        
        public enum DataSourceTypeEnum
        {
            None = 0,
            SqlServer = 1,
            SqlCE
        }

        public enum PluginModeSelectionTypeEnum
        {
            None = 0,
            Basic = 1,
            Advanced = 2
        }

        #endregion Enums

        #region Bitness Constants

        /// <summary>
        /// Every registry read and write goes through this view until RegistryView is set to
        /// another one.
        /// </summary>
        private const RegistryView DEFAULT_REGISTRY_VIEW = RegistryView.Registry64;
        private static RegistryView __registryView = DEFAULT_REGISTRY_VIEW;

        #endregion

        #region Public Fields

        /// <summary>
        /// Initialize display name.
        /// </summary>
        public const string ProductName = "Torritix Torritix Command | Intel® vPro Out of Band";

        #endregion Public Fields        

        #region Private Helper Methods

        /// <summary>
        /// Gets a value from the registry for the given value name as a string. If the value does not 
        /// exist, return a default value.
        /// </summary>
        /// <param name="valueName">The value name/key.</param>
        /// <param name="defaultValue">The default value if the value name is not found.</param>
        /// <returns>The value from the registry or the passed in default value if an exception occurs
        /// or the value name is invalid.</returns>
        private static string GetStringFromRegistryOrDefault(string valueName, string defaultValue)
        {
            // Starts at the default so a blank name, a missing value or any exception returns it.
            string getValue = defaultValue;

            try
                {
                    if (!string.IsNullOrWhiteSpace(valueName))
                    {
                        SystemRegistry systemRegistry = new SystemRegistry(__registryView); //Gets 64-bit or 32-bit Key/Value based on O/S
                        string value = systemRegistry.GetRegValue(REGISTRY_KEY_PATH, valueName, null) as string;

                        // An empty or whitespace-only stored string counts as missing and yields
                        // the default.
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            getValue = value;
                        }
                    }               
                
            }
            catch
            {
                getValue = defaultValue;
            }

            return getValue;        
        }
        /// <summary>
        /// Gets a value from the registry for the given value name as a bool. If the value does not 
        /// exist, return a default value.
        /// </summary>
        /// <param name="valueName">The value name/key.</param>
        /// <param name="defaultValue">The default value if the value name is not found.</param>
        /// <returns>The value from the registry or the passed in default value if an exception occurs
        /// or the value name is invalid.</returns>
        private static bool GetBoolFromRegistryOrDefault(string valueName, bool defaultValue)
        {
            bool getValue = defaultValue;
            try
            {
                if (!string.IsNullOrWhiteSpace(valueName))
                {
                    SystemRegistry systemRegistry = new SystemRegistry(__registryView); //Gets 64-bit or 32-bit Key/Value based on O/S
                    object value = systemRegistry.GetRegValue(REGISTRY_KEY_PATH, valueName, null);

                    if (null != value)
                    {
                        // Convert.ToBoolean turns a DWORD into true for any nonzero number; a
                        // string must read "True" or "False", and anything else throws and yields
                        // the default.
                        getValue = Convert.ToBoolean(value);
                    }                   
                }
               
            }
            catch
            {
                getValue = defaultValue;
            }

            return getValue;
        }
        /// <summary>
        /// Gets a value from the registry for the given value name as an object (type should be validated as part of the get). If the value does not 
        /// exist, return a default value.
        /// </summary>
        /// <param name="valueName">The value name/key.</param>
        /// <param name="defaultValue">The default value if the value name is not found.</param>
        /// <returns>The value from the registry or the passed in default value if an exception occurs
        /// or the value name is invalid.</returns>
        private static object GetObjectFromRegistryOrDefault(string valueName, object defaultValue)
        {
            // The stored object comes back as is; callers that cast it, such as the (int) casts
            // below, throw InvalidCastException when the value has a different registry type.
            object getValue = defaultValue;

            try
                {
                    if (!string.IsNullOrWhiteSpace(valueName))
                    {
                        SystemRegistry systemRegistry = new SystemRegistry(__registryView); //Gets 64-bit or 32-bit Key/Value based on O/S
                        object value = systemRegistry.GetRegValue(REGISTRY_KEY_PATH, valueName, null);

                        if (null != value)
                        {
                            getValue = value;
                        }
                    }
                
            }
            catch
            {
                getValue = defaultValue;
            }
            return getValue;        
        }
        /// <summary>
        /// Sets a string value for a specified value name in the registry.
        /// </summary>
        /// <param name="valueName">The value name/key.</param>
        /// <param name="stringValue">The string value to set.</param>
        private static void SetStringValueInRegistry(string valueName, string stringValue)
        {
            SystemRegistry systemRegistry = new SystemRegistry(__registryView); //Gets 64-bit or 32-bit Key/Value based on O/S
            systemRegistry.SetRegValue(REGISTRY_KEY_PATH, valueName, stringValue, RegistryValueKind.String);
        }
        /// <summary>
        /// Sets a dword value for a specified value name in the registry.
        /// </summary>
        /// <param name="valueName">The value name/key.</param>
        /// <param name="intValue">The dword value to set.</param> //We will gladly store negatives in these as well, we won't be storing just unsigned values
        private static void SetDwordValueInRegistry(string valueName, int intValue)
        {
            // Negative ints are stored as their 32-bit pattern, so -1 is written as 0xFFFFFFFF.
            SystemRegistry systemRegistry = new SystemRegistry(__registryView); //Gets 64-bit or 32-bit Key/Value based on O/S
            systemRegistry.SetRegValue(REGISTRY_KEY_PATH, valueName, intValue, RegistryValueKind.DWord);
        }


        #endregion Private Helper Methods

        #region Public Properties

        /// <summary>
        /// Gets the SQL CE database path
        /// </summary>
        public static string SqlCeFilePath
        {
            get
            {
                string dbFilePath = System.Environment.ExpandEnvironmentVariables(Path.Combine(PROGRAM_DATA_PATH, SQL_CE_DATABASE_FILE_NAME));
                // If the file is missing outside a debugger, the ProgramData path is still
                // returned even though nothing exists there.
                if (!File.Exists(dbFilePath))
                {
                    if (Debugger.IsAttached)
                    {
                        // When running under a debugger, this falls back to the database file
                        // beside the running executable.
                        dbFilePath = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), SQL_CE_DATABASE_FILE_NAME);
                    }
                }

                return dbFilePath;
            }
        }

        /// <summary>
        /// Gets or sets the database connection string.
        /// </summary>
        public static string DBConnString
        {
            get
            {
                string storedString = GetStringFromRegistryOrDefault(REGISTRY_VALUE_DATABASE_CONNECTION, DEFAULT_DATABASE_CONNECTION);
                // Returns empty when the stored string has no "Password=" part, and then the raw
                // stored string is used instead.
                string decrStoredString = DecryptDatabasePassword(storedString);
                if (!string.IsNullOrEmpty(decrStoredString))
                {
                    return decrStoredString;
                }
                return storedString;
            }

            set
            {
                // The password is protected before it is written, so the registry never receives
                // the plain password when "Password=" or "Pwd=" is present.
                string encrValue = MaskDatabaseConnectionString(value);
                //Check for empty encrypted string
                SetStringValueInRegistry(REGISTRY_VALUE_DATABASE_CONNECTION, (string.IsNullOrEmpty(encrValue)) ? value : encrValue);
            }
        }
        
        /// <summary>
        /// Gets or sets the log level for the log file contents.
        /// </summary>
        public static LogLevelEnum LogLevel
        {
            get
            {
                //Defaulting value
                LogLevelEnum val = LogLevelEnum.Normal;  
                
                //Get the string value
                string storedValue = GetStringFromRegistryOrDefault(REGISTRY_VALUE_LOG_LEVEL, DEFAULT_LOG_LEVEL_STRING);

                //Map it to the correct value.
                if (Log.LogLevelDict.Keys.Contains(storedValue))
                {
                    val = Log.LogLevelDict[storedValue];
                }

                return val;

            }

            set
            {
                //Mapping it to the right string value in the string registry value
                foreach (string k in Log.LogLevelDict.Keys)
                {
                    if (Log.LogLevelDict[k] == value)
                    {
                        SetStringValueInRegistry(REGISTRY_VALUE_LOG_LEVEL, k);
                        break;
                    }
                }
                
            }
        }

        /// <summary>
        /// Gets and sets the full path of the log directory.
        /// </summary>
        public static string LogLocation
        {
            get
            {
                string val = GetStringFromRegistryOrDefault(REGISTRY_VALUE_LOG_LOCATION, DEFAULT_LOG_LOCATION);
                // Stored paths may hold variables such as %ProgramData%, which are expanded on
                // every read.
                return System.Environment.ExpandEnvironmentVariables(val);
            }

            set
            {
                SetStringValueInRegistry(REGISTRY_VALUE_LOG_LOCATION, value);
            }
        }
        /// <summary>
        /// Gets and sets the name of the log file.
        /// </summary>
        public static string LogFileName
        {
            get
            {
                return GetStringFromRegistryOrDefault(REGISTRY_VALUE_LOG_FILE_NAME, DEFAULT_LOG_FILE_NAME);
            }

            set
            {
                SetStringValueInRegistry(REGISTRY_VALUE_LOG_FILE_NAME, value);
            }
        }

        public static long LogFileSize
        {
            get
            {
                string sValue = GetStringFromRegistryOrDefault(REGISTRY_VALUE_LOG_FILE_SIZE, DEFAULT_LOG_FILE_SIZE.ToString());
                // A stored value that is not numeric makes this throw FormatException; the
                // helper's defaulting does not cover the parse.
                return Convert.ToInt64(sValue);
            }
            set
            {
                SetStringValueInRegistry(REGISTRY_VALUE_LOG_FILE_SIZE, value.ToString());
            }
        }

        /// <summary>
        /// Gets and sets the product version for the program.
        /// </summary>
        public static string ProductVersion
        {
            get
            {
                return GetStringFromRegistryOrDefault(REGISTRY_VALUE_PRODUCT_VERSION, DEFAULT_PRODUCT_VERSION);
            }

            set
            {
                SetStringValueInRegistry(REGISTRY_VALUE_PRODUCT_VERSION, value);
            }
        }

        /// <summary>
        /// Gets or sets the task history limit for the program. This is the number of most 
        /// recent tasks that will be stored in the database for a given client.
        /// </summary>
        public static int TaskHistoryLimit
        {
            get
            {
                // Written as a DWORD by the setter; a value stored under another registry type
                // makes this cast throw.
                return (int)
                    GetObjectFromRegistryOrDefault(REGISTRY_VALUE_TASK_HISTORY_LIMIT, DEFAULT_TASK_HISTORY_LIMIT);
            }

            set
            {
                SetDwordValueInRegistry(REGISTRY_VALUE_TASK_HISTORY_LIMIT, value);
            }
        }


        /// <summary>
        /// Gets and sets whether the task queue refreshes automatically.
        /// </summary>
        public static Boolean TaskQueueRefresh
        {
            get
            {
                return GetBoolFromRegistryOrDefault(REGISTRY_VALUE_TASK_QUEUE_AUTO_REFRESH, DEFAULT_TASK_QUEUE_AUTO_REFRESH);
            }
            set
            {

                // Stored as 1 or 0 so the bool reader's nonzero test reads it back.
                int convertedValue = Convert.ToInt32(value);
                SetDwordValueInRegistry(REGISTRY_VALUE_TASK_QUEUE_AUTO_REFRESH, convertedValue);
            }
        }

        /// <summary>
        /// Gets or sets the task queue refresh period.
        /// </summary>
        public static int TaskQueueRefreshPeriod
        {
            get
            {
                return (int)GetObjectFromRegistryOrDefault(REGISTRY_VALUE_TASK_QUEUE_AUTO_REFRESH_PERIOD, DEFAULT_TASK_QUEUE_AUTO_REFRESH_PERIOD);
            }

            set
            {
                SetDwordValueInRegistry(REGISTRY_VALUE_TASK_QUEUE_AUTO_REFRESH_PERIOD, Convert.ToInt32(value));
            }
        }


        /// <summary>
        /// Gets or sets the task scheduling enabled status. A value true means that the 
        /// task scheduling will be enabled.
        /// </summary>
        public static bool TaskSchedulingEnabled
        {
            get
            {
                return GetBoolFromRegistryOrDefault(REGISTRY_VALUE_TASK_SCHEDULING_ENABLED, DEFAULT_TASK_SCHEDULING_ENABLED);
            }

            set
            {
                SetDwordValueInRegistry(REGISTRY_VALUE_TASK_SCHEDULING_ENABLED, Convert.ToInt32(value));
            }
        }

        /// <summary>
        /// Gets or sets the registry view configuration
        /// </summary>
        public static RegistryView RegistryView
        {
            get
            {
                return __registryView;
            }
            set
            {
                // Changes the view for all later reads and writes, including those made by other
                // callers.
                __registryView = value;
            }
        }

        /// <summary>
        /// Gets a value indicating if the application is running in integration 
        /// suite mode. This means that the UI has been invoked from the integration
        /// suite and not the usual start menu.
        /// </summary>
        public static bool IsIntegrationSuite
        {
            get
            {
                
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the Kerberos setting in the Instance Discovery Wizard 
        /// </summary>
        public static bool Kerberos
        {
            get
            {
                return GetBoolFromRegistryOrDefault(REGISTRY_VALUE_KERBEROS, DEFAULT_KERBEROS);
            }

            set
            {
                SetDwordValueInRegistry(REGISTRY_VALUE_KERBEROS, Convert.ToInt32(value));
            }
        }

        /// <summary>
        /// Gets or sets the TLS setting in the Instance Discovery Wizard
        /// </summary>
        public static bool TLS
        {
            get
            {
                return GetBoolFromRegistryOrDefault(REGISTRY_VALUE_TLS, DEFAULT_TLS);
            }

            set
            {
                SetDwordValueInRegistry(REGISTRY_VALUE_TLS, Convert.ToInt32(value));
            }
        }

        /// <summary>
        /// Gets Execution path of Torritix Command | Intel vPro Out-of-Band.
        /// </summary>
        public static string ExecutionPath
        {
            get
            {
                string getExecutionPath = string.Empty;
                Assembly assembly = Assembly.GetExecutingAssembly();
                if (assembly != null)
                {
                    getExecutionPath = Path.GetDirectoryName(assembly.Location);
                }

                return getExecutionPath;
            }
        }

        /// <summary>
        /// Gets the Execution Interval
        /// </summary>
        public static int ExecutionInterval
        {
            get
            {
                // Fallback used when the stored setting is missing or cannot be converted.
                int getExecutionInterval = 60;
                try
                {
                    return Convert.ToInt32(Properties.Settings.Default.ExecutionInterval);
                }
                catch
                {
                    return getExecutionInterval;
                }
            }
        }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// To encrypt the connection string
        /// </summary>
        /// <param name="connectionString"></param>
        private static void EncryptDatabasePassword(ref string connectionString)
        {

            // Leaves strings without a "Password=" part unchanged.
            if (!(connectionString.IndexOf(ConStrPassword) > -1))
            {
                return; //Not a valid format so just returning
            }
            SqlConnectionStringBuilder conBuilder = new SqlConnectionStringBuilder(connectionString);
            // An empty password is left as is rather than protected.
            if (conBuilder.Password.Length > 0)
            {
                conBuilder.Password = Cryptor.ProtectPassword(conBuilder.Password);
            }

            connectionString = conBuilder.ConnectionString;
        }

        /// <summary>
        /// To decrypt the connection string
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        private static string DecryptDatabasePassword(object connectionString)
        {
            // Throws when the argument is null or not a string, because of the cast.
            if (!(((string)connectionString).IndexOf(ConStrPassword) > -1))
            {
                return String.Empty;    //Not a valid format so just returning
            }
            SqlConnectionStringBuilder conBuilder = new SqlConnectionStringBuilder(connectionString.ToString());
            // Assumes the stored password is in protected form; it is unprotected without
            // checking.
            conBuilder.Password = Cryptor.UnprotectPassword(conBuilder.Password);
            connectionString = conBuilder.ConnectionString;

            return connectionString.ToString();
        }

        /// <summary>
        /// Mask connection string
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        public static string MaskDatabaseConnectionString(string connectionString)
        {

            // Returns the input unchanged when it has no "Password=" or "Pwd=" part, in any case;
            // a null input throws.
            if (!(connectionString.IndexOf(ConStrPassword, StringComparison.OrdinalIgnoreCase) > -1 || connectionString.IndexOf(ConStrPwd, StringComparison.OrdinalIgnoreCase) > -1))
            {
                return connectionString;    //Not a valid format so just returning
            }
            SqlConnectionStringBuilder conBuilder = new SqlConnectionStringBuilder(connectionString);
            // Unlike EncryptDatabasePassword, this also protects an empty password.
            conBuilder.Password = Cryptor.ProtectPassword(conBuilder.Password);

            return conBuilder.ConnectionString;
        }
        #endregion Public Methods

        #region Public Fields

        /// <summary>
        /// Text-to-enum lookup; its keys match the DataSourceTypeEnum member names.
        /// </summary>
        public static Dictionary<string, DataSourceTypeEnum> DataSourceMapping = new Dictionary<string, DataSourceTypeEnum>
        {
            {"None", DataSourceTypeEnum.None},
            {"SqlServer", DataSourceTypeEnum.SqlServer},
            {"SqlCE", DataSourceTypeEnum.SqlCE},
        };

        #endregion Public Fields
    }
}
