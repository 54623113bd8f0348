/*
 * Configures how a managed device boots, over WS-Management. ConfigureBoot reorders its boot
 * sources and enables that configuration; ConfigureRebootOption sets up a boot into BIOS setup or
 * diagnostics and then restarts the machine. Each public path calls InitConfigureBoot first, which
 * picks boot configuration 0 or 1 and clears the cached configuration setting and boot setting
 * data. The private Get helpers then fill those caches lazily by walking CIM associations from the
 * managed host, using class names chosen by that instance ID. Lookup exceptions are mostly caught
 * and logged, and each step's outcome ends up as a TaskResults code and description.
 */
using Torritix.Command.vProOutOfBand.Data;
using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.Execution.AMTUtils;
using Torritix.Command.vProOutOfBand.Execution.Properties;
using Torritix.CommonFramework.Logging;
using Intel.Manageability;
using Intel.Manageability.Cim;
using Intel.Manageability.Cim.Untyped;
using Intel.Manageability.WSManagement;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace Torritix.Command.vProOutOfBand.Execution.Executor
{
    internal partial class TaskExecutor : ITaskExecutor
    {
        /// <summary>
        /// Boolean properties of the boot setting data. DeactivateBIOSOptions writes "false" to all
        /// three, and BootToBIOS writes "true" to BIOSSetup.
        /// </summary>
        private const string BOOTSETTING_BIOSSETUP = "BIOSSetup";
        private const string BOOTSETTING_BIOSPAUSE = "BIOSPause";
        private const string BOOTSETTING_REFLASHBIOS = "ReflashBIOS";
        /// <summary>
        /// Key property with two uses: it filters association enumerations, and it addresses the
        /// exact instance that Put writes back.
        /// </summary>
        private const string KEY_INSTANCE_ID = "InstanceID";
        /// <summary>
        /// Configuration 0 serves the BIOS and diagnostics paths and makes the lookups use the CIM_
        /// and AMT_ classes. Configuration 1 serves ConfigureBoot and switches those lookups to the
        /// IPS_ classes.
        /// </summary>
        private const string ID_BOOT_CONFIG_SETTING_0 = "Intel(r) AMT: Boot Configuration 0";
        private const string ID_BOOT_CONFIG_SETTING_1 = "Intel(r) AMT: Boot Configuration 1";
        /// <summary>
        /// Instance ID of the boot source that BootToDiagnostics installs as the only boot source.
        /// </summary>
        private const string BOOT_DIAGNOSTIC = "Intel(r) AMT: Force Diagnostic Boot";
        /// <summary>
        /// Only the first value of this field is read. The text between its first and last colon is
        /// treated as the boot string identifier.
        /// </summary>
        private const string STRUCTURED_BOOT_STRING = "StructuredBootString";

        /// <summary>
        /// Set by InitConfigureBoot. Every lookup below reads it to choose class names and the
        /// InstanceID filter.
        /// </summary>
        private string bootConfigInstanceID;
        /// <summary>
        /// Lazily filled caches. A pair whose cimObject is null means "not found yet", and the Get
        /// methods query the device only in that state, so a failed lookup is retried on the next
        /// call.
        /// </summary>
        private CimObjectReferencePair bootConfigSetting;
        private CimObjectReferencePair bootSettingData;

        /// <summary>
        /// The association instances that link the configuration setting to its boot sources.
        /// GetBootSourceSettings captures them whenever it finds at least one source.
        /// </summary>
        private Collection<CimObjectReferencePair> orderedComponents;
        /// <summary>
        /// Configure the device's boot parameters.
        /// </summary>
        /// <param name="connection">How to access the device</param>
        /// <param name="systemInfo">Information about the device</param>
        /// <param name="configuration">Desired boot configuration</param>
        /// <returns>TaskResults class</returns>
        public TaskResults ConfigureBoot(Connection connection,
            SystemInfo systemInfo,
            ConfigureBoot configuration)
        {
            Log.Write(LogLevelEnum.INFO,
                "EXECUT-CFT1: connection: " + connection.ToString() + Log.STR_DELIM
                + "systemInfo: " + systemInfo.ToString() + Log.STR_DELIM
                + "configuration: " + configuration.ToString());

            // Starts as SUCCESS. Each failing step below overwrites the code and description, so a
            // run with no failure reports success.
            TaskResults taskResults = new TaskResults(
                connection.NetworkAddress, TaskResultCode.SUCCESS);
               
            IWSManClient wsmanClient = GetWsManClient(connection);
            if (wsmanClient != null)
            {
                if (IsBootConfigurationSupported(wsmanClient, systemInfo))
                {
                    // A null result sets no code here. Any failure detail must come from
                    // EnumerateBIOSAttributes, which receives taskResults; otherwise SUCCESS is
                    // returned.
                    ICollection<BIOSAttribute> attributes = EnumerateBIOSAttributes(connection, taskResults);
                    if (attributes != null)
                    {
                        // Without the trust relationship no boot change is attempted, and the task
                        // reports TRUST_RELATIONSHIP.
                        if (DoesTrustRelationshipExist(attributes))
                        {
                            // Selects configuration 1, so the lookups below use
                            // IPS_BootConfigSetting and IPS_BootSourceSetting. It also clears any
                            // objects cached by an earlier call.
                            InitConfigureBoot(systemInfo, ID_BOOT_CONFIG_SETTING_1);
                            Collection<CimObjectReferencePair> bootSourceSettings = GetBootSourceSettings(wsmanClient);
                            if (bootSourceSettings != null && bootSourceSettings.Count > 0)
                            {
                                // Becomes true only if every requested device matches at least one
                                // boot source. A BootOrder that requests no device never sets it,
                                // so that case also ends in the unidentified boot source failure
                                // below.
                                bool checkInvalidBootString = false;
                                List<CimObjectReferencePair> orderedBootSourceSettings = OrderBootSourceSettings(
                                    wsmanClient,
                                    bootSourceSettings,
                                    configuration,
                                    ref checkInvalidBootString);

                                // This early return also skips the closing EXECUT-CFT3 log entry.
                                if (!checkInvalidBootString)
                                {
                                    Log.Write(LogLevelEnum.INFO, "EXECUT-CFT2:Unidentifiable Boot Source.Boot Order will not be changed.Exiting..:");
                                    taskResults.ResultCode = TaskResultCode.FAILED;
                                    taskResults.ResultDescription = ResultDescription.Default.SET_BOOTORDER_ERROR + " - " + ResultDescription.Default.UNIDENTIFIED_BOOT_SOURCE;
                                    return taskResults;
                                }

                                // The references keep the order of the ordered list, and
                                // SetBootSources receives them in that order.
                                CimReference[] orderedBootSourceSettingRefs = GetBootSourceSettingRefs(orderedBootSourceSettings);
                                if (SetBootSources(wsmanClient, orderedBootSourceSettingRefs))
                                {
                                    // FirstBootOnly maps to 1 and every other persistence value
                                    // maps to 0. BootToBIOS and BootToDiagnostics always pass 1.
                                    int instanceid = (configuration.Persistence == Persistence.FirstBootOnly) ? 1 : 0;
                                    if (EnableBootConfiguration(wsmanClient, instanceid))
                                    {
                                        // A reboot is attempted only after the configuration was
                                        // enabled. GracefulReboot receives taskResults and can
                                        // record its own outcome there.
                                        if (configuration.Reboot)
                                        {
                                            GracefulReboot(wsmanClient, connection, taskResults);
                                        }
                                    }
                                    else
                                    {
                                        taskResults.ResultCode = TaskResultCode.FAILED;
                                        taskResults.ResultDescription = ResultDescription.Default.ENABLE_BOOTCONFIG_ERROR;
                                    }
                                }
                                else
                                {
                                    taskResults.ResultCode = TaskResultCode.FAILED;
                                    taskResults.ResultDescription = ResultDescription.Default.SET_BOOTORDER_ERROR;
                                }
                            }
                            else
                            {
                                taskResults.ResultCode = TaskResultCode.FAILED;
                                taskResults.ResultDescription = ResultDescription.Default.NO_BOOT_SOURCES;
                            }
                        }
                        else
                        {
                            taskResults.ResultCode = TaskResultCode.TRUST_RELATIONSHIP;
                            taskResults.ResultDescription = ResultDescription.Default.UNSUCCESSFUL_BIOS_PASSWORD_SET;
                        }
                    }
                }
                else
                {
                    taskResults.ResultCode = TaskResultCode.UNSUPPORTED;
                    taskResults.ResultDescription = ResultDescription.Default.BOOT_CONFIGURATION_UNSUPPORTED;
                }
            }
            else
            {
                taskResults.ResultCode = TaskResultCode.UNAVAILABLE;
                taskResults.ResultDescription = ResultDescription.Default.CLIENT_UNAVAILABLE;
            }

            Log.Write(LogLevelEnum.INFO,
               "EXECUT-CFT3: taskResults : " + taskResults.ToString()); 

            return taskResults;
        }

        /// <summary>
        /// Configure the device's reboot option.
        /// </summary>
        /// <param name="wsmanClient">WSManClient instance</param>
        /// <param name="connection">How to access the device</param>
        /// <param name="systemInfo">Information about the device</param>
        /// <param name="rebootOption">Reboot option</param>
        /// <returns>TaskResults class</returns>
        public TaskResults ConfigureRebootOption(
            IWSManClient wsmanClient,
            Connection connection,
            SystemInfo systemInfo,
            RebootOption rebootOption)
        {
            Log.Write(LogLevelEnum.INFO,
               "EXECUT-CFN1: connection: " + connection.ToString() + Log.STR_DELIM
               + "systemInfo: " + systemInfo.ToString() + Log.STR_DELIM
               + "rebootOption: " + rebootOption.ToString()); 

            TaskResults taskResults = new TaskResults(
                connection.NetworkAddress, TaskResultCode.SUCCESS);

            // BootToBIOS and BootToDiagnostics return their own TaskResults, which replace the
            // SUCCESS default entirely.
            if (rebootOption == RebootOption.RebootToBIOS)
            {
                taskResults = BootToBIOS(wsmanClient, connection, systemInfo);
            }
            else if (rebootOption == RebootOption.RebootToDiagnostics)
            {
                taskResults = BootToDiagnostics(wsmanClient, connection, systemInfo);
            }

            // RegularReboot skips both setup steps and only reboots here. The BIOS and diagnostics
            // options restart the machine only after a successful setup.
            if (taskResults.ResultCode == TaskResultCode.SUCCESS)
            {
                GracefulReboot(wsmanClient, connection, taskResults);
            }

            Log.Write(LogLevelEnum.INFO,
              "EXECUT-CFN2: taskResults : " + taskResults.ToString()); 
            return taskResults;
        }

        private bool IsBootConfigurationSupported(
            IWSManClient wsmanClient,
            SystemInfo systemInfo)
        {
            // The checks short-circuit in order. The version is parsed only when present, and the
            // management type is queried only for firmware 7.0 or newer. For example, "8.1.0"
            // compares greater than "7.0" and passes, while "6.2.10" fails before
            // GetManagementType is called.
            return
                !string.IsNullOrEmpty(systemInfo.FirmwareVersion) &&
                new System.Version(systemInfo.FirmwareVersion).CompareTo(new System.Version("7.0")) >= 0 &&
                GetManagementType(wsmanClient) == ManagementType.CorporateStorage;
        }

        /// <summary>
        /// Boot to BIOS setup.
        /// </summary>
        /// <param name="wsmanClient">WsManClient.</param>
        /// <param name="connection">Connection.</param>
        /// <param name="systemInfo">SystemInfo.</param>
        /// <returns>TaskResults class</returns>
        public TaskResults BootToBIOS(
            IWSManClient wsmanClient,
            Connection connection,
            SystemInfo systemInfo)
        {
            TaskResults taskResults = new TaskResults(
                connection.NetworkAddress, TaskResultCode.SUCCESS);

            // Configuration 0 makes GetBootSettingData look up AMT_BootSettingData and
            // GetBootConfigSetting look up CIM_BootConfigSetting.
            InitConfigureBoot(systemInfo, ID_BOOT_CONFIG_SETTING_0);
            Log.Write(LogLevelEnum.INFO,
              "EXECUT-BTB1: Boot configure with connectoin" + connection.ToString());

            // This call also fills the bootSettingData field, which SetBootSettingDataProperty
            // writes through. The local of the same name only serves the null check.
            CimObjectReferencePair bootSettingData = GetBootSettingData(wsmanClient);
            if (bootSettingData.cimObject != null)
            {
                // Lowercase "true" is the XML boolean form. The bool result is discarded, so the
                // task result depends only on EnableBootConfiguration, which runs even when no
                // boot setting data was found.
                SetBootSettingDataProperty(wsmanClient, BOOTSETTING_BIOSSETUP, Boolean.TrueString.ToLower());
            }

            if (!EnableBootConfiguration(wsmanClient, 1))
            {
                taskResults.ResultCode = TaskResultCode.FAILED;
                taskResults.ResultDescription = ResultDescription.Default.ENABLE_BOOTCONFIG_ERROR;
            }

            Log.Write(LogLevelEnum.INFO,
                 "EXECUT-BTB2: returning " + taskResults.ToString());
            return taskResults;
        }
        /// <summary>
        /// Boot to Diagnostics.
        /// </summary>
        /// <param name="wsmanClient">WsManClient.</param>
        /// <param name="connection">Connection.</param>
        /// <param name="systemInfo">SystemInfo.</param>
        /// <returns>TaskResults class</returns>
        public TaskResults BootToDiagnostics(
            IWSManClient wsmanClient,
            Connection connection,
            SystemInfo systemInfo)
        {
            TaskResults taskResults = new TaskResults(
                connection.NetworkAddress, TaskResultCode.SUCCESS);

            InitConfigureBoot(systemInfo, ID_BOOT_CONFIG_SETTING_0);
            // Clears BIOSSetup, BIOSPause and ReflashBIOS before the diagnostic source is
            // installed. Its bool result does not affect taskResults.
            DeactivateBIOSOptions(wsmanClient);
            Log.Write(LogLevelEnum.INFO,
               "EXECUT-BTD1: Deactivating bios options ...");

            CimObjectReferencePair bootSourceSetting = GetBootSourceSetting(wsmanClient, BOOT_DIAGNOSTIC);
            // If the diagnostic boot source is not found, nothing more is changed and the result
            // stays SUCCESS, so ConfigureRebootOption still reboots.
            if (bootSourceSetting.cimObject != null)
            {
                // A one-element array makes the diagnostic source the only entry in the boot
                // order.
                CimReference[] bootSourceSettingRefs = new CimReference[] { bootSourceSetting.cimReference };
                if (SetBootSources(wsmanClient, bootSourceSettingRefs))
                {
                    if (!EnableBootConfiguration(wsmanClient, 1))
                    {
                        taskResults.ResultCode = TaskResultCode.FAILED;
                        taskResults.ResultDescription = ResultDescription.Default.ENABLE_BOOTCONFIG_ERROR;
                    }
                }
                else
                {
                    taskResults.ResultCode = TaskResultCode.FAILED;
                    taskResults.ResultDescription = ResultDescription.Default.SET_BOOTORDER_ERROR;
                }
            }
            Log.Write(LogLevelEnum.INFO,
                "EXECUT-BTD2: Exiting ");
            return taskResults;
        }

        /// <summary>
        /// Must run before any Get helper in a task. It records the firmware version, selects the
        /// configuration instance and resets both caches, so objects cached for the other
        /// configuration or a previous call are not reused.
        /// </summary>
        private void InitConfigureBoot(SystemInfo systemInfo, string bootConfigInstanceID)
        {
            firmwareVersion = systemInfo.FirmwareVersion;
            InitBootConfigInstanceID(bootConfigInstanceID);
            InitBootConfigSetting();
            InitBootSettingData();
        }

        private void InitBootConfigInstanceID(string instanceID)
        {
            bootConfigInstanceID = instanceID;
        }

        private void InitBootConfigSetting()
        {
            bootConfigSetting = new CimObjectReferencePair(null, null);
        }

        private void InitBootSettingData()
        {
            bootSettingData = new CimObjectReferencePair(null, null);
        }

        private bool DeactivateBIOSOptions(IWSManClient wsmanClient)
        {
            bool result = true;

            // Shares the cache with BootToBIOS, so a lookup done earlier in the same task is not
            // repeated.
            CimObjectReferencePair bootSettingData = GetBootSettingData(wsmanClient);
            try
            {
                CimObject.CimKeys keys = new CimObject.CimKeys();
                // If no boot setting data was found, cimObject is null, this dereference throws,
                // and the catch returns false.
                String instanceID = bootSettingData.cimObject.GetField(KEY_INSTANCE_ID)[0].ToString();
                keys.cimKeys.Add(new Key(KEY_INSTANCE_ID, instanceID));
                bootSettingData.cimObject.SetOrAddField(BOOTSETTING_BIOSSETUP, Boolean.FalseString.ToLower());
                bootSettingData.cimObject.SetOrAddField(BOOTSETTING_BIOSPAUSE, Boolean.FalseString.ToLower());
                bootSettingData.cimObject.SetOrAddField(BOOTSETTING_REFLASHBIOS, Boolean.FalseString.ToLower());
                // Put sends the modified object, addressed by InstanceID, so all three fields are
                // written in one request.
                bootSettingData.cimObject.Put(keys);
            }
            catch (Exception e)
            {
                result = false;
                Log.Write(LogLevelEnum.WARNING, e, "EXECUT-DBO1: ");
            }
            return result;
        }

        private CimObjectReferencePair GetBootSettingData(IWSManClient wsmanClient)
        {
            if (bootSettingData.cimObject == null)
            {
                CimObjectReferencePair bootConfigSetting = GetBootConfigSetting(wsmanClient);
                Collection<CimObjectReferencePair> bootSettingDataSet = null;
                try
                {
                    // The boot setting data hangs off the configuration setting through
                    // CIM_ConcreteComponent. Only configuration 0 uses the AMT_ class name.
                    bootSettingDataSet = AssociationTraversalUntypedUtils.EnumerateAssociated(
                        wsmanClient,
                        bootConfigSetting.cimReference,
                        bootConfigInstanceID == ID_BOOT_CONFIG_SETTING_0 ? "AMT_BootSettingData" : "IPS_BootSettingData",
                        "CIM_ConcreteComponent");
                }
                catch (Exception e)
                {
                    Log.Write(LogLevelEnum.INFO, e, "EXECUT-GBS1: ");
                }
                if (bootSettingDataSet != null && bootSettingDataSet.Count > 0)
                {
                    // Only the first associated instance is kept, and it stays cached until
                    // InitConfigureBoot resets it.
                    bootSettingData = bootSettingDataSet[0];
                }
                else
                {
                    Log.Write(LogLevelEnum.WARNING, "EXECUT-GBS2: Unable to access boot setting data for host: " + wsmanClient.Connection.Host);
                }
            }
            return bootSettingData;
        }

        private bool SetBootSettingDataProperty(IWSManClient wsmanClient, string propertyName, string propertyValue)
        {
            try
            {
                CimObject.CimKeys keys = new CimObject.CimKeys();
                // Relies on the bootSettingData field having been filled by GetBootSettingData. If
                // it is still empty, the dereference throws and the method returns false after
                // logging.
                String instanceID = bootSettingData.cimObject.GetField(KEY_INSTANCE_ID)[0].ToString();
                keys.cimKeys.Add(new Key(KEY_INSTANCE_ID, instanceID));
                bootSettingData.cimObject.SetOrAddField(propertyName, propertyValue);
                bootSettingData.cimObject.Put(keys);
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.INFO, "EXECUT-SBD1: Unable to set boot setting data property: {0} to {1}", propertyName, propertyValue);
                Log.Write(LogLevelEnum.WARNING, e, "");
                return false;
            }

            return true;
        }

        private CimObjectReferencePair GetBootConfigSetting(IWSManClient wsmanClient)
        {
            if (bootConfigSetting.cimObject == null)
            {
                CimReference managedHost = AssociationTraversalUntypedUtils.DiscoverManagedHost(wsmanClient);
                if (managedHost != null)
                {
                    Collection<CimObjectReferencePair> bootConfigSettings = null;
                    List<KeyValuePair<string, string>> keyValuePairs = new List<KeyValuePair<string, string>>();
                    // Filters the association by InstanceID, so only configuration 0 or 1,
                    // whichever InitConfigureBoot chose, is returned.
                    keyValuePairs.Add(new KeyValuePair<string, string>(KEY_INSTANCE_ID, bootConfigInstanceID));
                    try
                    {
                        // Walks from the managed host over CIM_ElementSettingData. Any exception
                        // is logged and treated the same as an empty result.
                        bootConfigSettings = AssociationTraversalUntypedUtils.EnumerateAssociated(
                            wsmanClient,
                            managedHost,
                            (bootConfigInstanceID == ID_BOOT_CONFIG_SETTING_0 ? "CIM_BootConfigSetting" : "IPS_BootConfigSetting"),
                            "CIM_ElementSettingData",
                            keyValuePairs);
                    }
                    catch (Exception e)
                    {
                        Log.Write(LogLevelEnum.INFO, e, "EXECUT-GBT1: ");
                    }
                    if (bootConfigSettings != null && bootConfigSettings.Count > 0)
                    {
                        bootConfigSetting = bootConfigSettings[0];
                    }
                    else
                    {
                        Log.Write(LogLevelEnum.INFO, "EXECUT-GBT2: Unable to access boot configuration setting instance for host: " + wsmanClient.Connection.Host);
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.WARNING, "EXECUT-GBT3: Unable to access managed host instance for: " + wsmanClient.Connection.Host);
                }
            }
            return bootConfigSetting;
        }

        private CimObjectReferencePair GetBootSourceSetting(IWSManClient wsmanClient, string instanceID)
        {
            // Not cached: each call queries again and returns an empty pair when nothing matches.
            // Callers detect that case through cimObject.
            CimObjectReferencePair bootSourceSetting = new CimObjectReferencePair(null, null);
            CimObjectReferencePair bootConfigSetting = GetBootConfigSetting(wsmanClient);
            // Without a configuration setting reference no query is made, and the empty pair is
            // returned.
            if (bootConfigSetting.cimReference != null)
            {
                Collection<CimObjectReferencePair> bootSourceSettings = null;
                List<KeyValuePair<string, string>> keyValuePairs = new List<KeyValuePair<string, string>>();
                keyValuePairs.Add(new KeyValuePair<string, string>(KEY_INSTANCE_ID, instanceID));
                try
                {
                    bootSourceSettings = AssociationTraversalUntypedUtils.EnumerateAssociated(
                        wsmanClient,
                        bootConfigSetting.cimReference,
                        (bootConfigInstanceID == ID_BOOT_CONFIG_SETTING_0 ? "CIM_BootSourceSetting" : "IPS_BootSourceSetting"),
                        "CIM_OrderedComponent",
                        keyValuePairs);
                }
                catch (Exception e)
                {
                    Log.Write(LogLevelEnum.INFO, e, "EXECUT-GSU1: ");
                }
                if (bootSourceSettings != null && bootSourceSettings.Count > 0)
                {
                    bootSourceSetting = bootSourceSettings[0];
                }
                else
                {
                    Log.Write(LogLevelEnum.WARNING, "EXECUT-GSU2: Unable to access boot source setting instance {0} for host: {1}",
                        instanceID, wsmanClient.Connection.Host);
                }
            }
            return bootSourceSetting;
        }

        private Collection<CimObjectReferencePair> GetBootSourceSettings(IWSManClient wsmanClient)
        {
            // Never returns null. An empty collection means the configuration setting or its boot
            // sources could not be read.
            Collection<CimObjectReferencePair> bootSourceSettings = new Collection<CimObjectReferencePair>();
            CimObjectReferencePair bootConfigSetting = GetBootConfigSetting(wsmanClient);
            if (bootConfigSetting.cimReference != null)
            {
                Collection<CimObjectReferencePair> returnValue = null;
                try
                {
                    returnValue = AssociationTraversalUntypedUtils.EnumerateAssociated(
                        wsmanClient,
                        bootConfigSetting.cimReference,
                        (bootConfigInstanceID == ID_BOOT_CONFIG_SETTING_0 ? "CIM_BootSourceSetting" : "IPS_BootSourceSetting"),
                        "CIM_OrderedComponent");
                }
                catch (Exception e)
                {
                    Log.Write(LogLevelEnum.INFO, e, "EXECUT-GSV1: ");
                }
                if (returnValue != null && returnValue.Count > 0)
                {
                    foreach (CimObjectReferencePair cimObject in returnValue)
                    {
                        bootSourceSettings.Add(cimObject);
                    }
                    // Runs only when sources were found, so orderedComponents keeps its previous
                    // value after a failed enumeration.
                    orderedComponents = AssociationTraversalUntypedUtils.EnumerateAssociations(
                       wsmanClient,
                       bootConfigSetting.cimReference,
                       "CIM_OrderedComponent");
                }
                else
                {
                    Log.Write(LogLevelEnum.WARNING, "EXECUT-GSV2: Unable to access boot source setting instances for host: " + wsmanClient.Connection.Host);
                }
            }
            return bootSourceSettings;
        }

        private CimReference[] GetBootSourceSettingRefs(List<CimObjectReferencePair> bootSourceSettings)
        {
            // Maps each pair to its reference by index, so the array order equals the list order.
            CimReference[] bootSourceSettingRefs = new CimReference[bootSourceSettings.Count];
            for (int i = 0; i < bootSourceSettings.Count; i++)
            {
                bootSourceSettingRefs[i] = bootSourceSettings[i].cimReference;
            }
            return bootSourceSettingRefs;
        }

        private List<CimObjectReferencePair> OrderBootSourceSettings(
            IWSManClient wsmanClient,
            Collection<CimObjectReferencePair> bootSourceSettings,
            ConfigureBoot configuration,
            ref bool checkInvalidBootString)
        {
            List<CimObjectReferencePair> orderedBootSourceSettings = new List<CimObjectReferencePair>();
            // One slot per BootOrder entry. Entries with order 0 or less leave their slot as None,
            // which is skipped later.
            BootDevice[] bootDeviceOrder = new BootDevice[configuration.BootOrder.Count];
            // Sorting this copy affects only the "original boot order" log. Matching below reads
            // the unsorted bootSourceSettings.
            List<CimObjectReferencePair> bootSourceSettingsCopy = new List<CimObjectReferencePair>(bootSourceSettings);

            // sort the copy instead of the original to simplify tests that involve mocking the original
            bootSourceSettingsCopy.Sort(CompareBootSourceSettings);

            // Log the original boot order
            Log.Write(LogLevelEnum.INFO, "EXECUT-OBS1: ORIGINAL BOOT ORDER:");
            int orderingNumber = 0;
            foreach (CimObjectReferencePair bootSourceSetting in bootSourceSettingsCopy)
            {
                string[] structuredBootStrings = bootSourceSetting.cimObject.GetField(STRUCTURED_BOOT_STRING);
                string bootStringIdentifier = GetBootStringIdentifier(structuredBootStrings[0]);
                Log.Write(LogLevelEnum.INFO, "EXECUT-OBS2: {0} = {1}", ++orderingNumber, bootStringIdentifier);
            }
            

            for (int i = 0; i < bootDeviceOrder.Count(); i++)
            {
                bootDeviceOrder[i] = BootDevice.None;
            }
            // Ordering numbers are 1-based slot positions. Example: {HardDisk: 2, Network: 1, USB:
            // 0} gives slots [Network, HardDisk, None], so network sources come first and USB is
            // left out. If two devices share a number, the one enumerated later overwrites the
            // earlier.
            foreach (BootDevice bootDevice in configuration.BootOrder.Keys)
            {
                int order = configuration.BootOrder[bootDevice];
                if (order > 0)
                {
                    bootDeviceOrder[order - 1] = bootDevice; // ordering numbers are 1-based
                }
            }
            foreach (BootDevice bootDevice in bootDeviceOrder)
            {
                string bootStringMatch = string.Empty;
                switch (bootDevice)
                {
                    case BootDevice.HardDisk:
                        bootStringMatch = BootSource.Default.BOOT_SOURCE_HDD;
                        break;
                    case BootDevice.OpticalDisk:
                        bootStringMatch = BootSource.Default.BOOT_SOURCE_CD_DVD;
                        break;
                    case BootDevice.Network:
                        bootStringMatch = BootSource.Default.BOOT_SOURCE_NIC;
                        break;
                    case BootDevice.USB:
                        bootStringMatch = BootSource.Default.BOOT_SOURCE_USB;
                        break;
                    case BootDevice.Floppy:
                        bootStringMatch = BootSource.Default.BOOT_SOURCE_DISKETTE;
                        break;
                    case BootDevice.None:
                        break;
                }
                // None and any device not listed in the switch leave the match string empty and
                // add nothing.
                if (bootStringMatch != string.Empty)
                {
                    // Matches are appended in slot order, which builds the final boot order. The
                    // first device with no matching source stops the loop and returns the partial
                    // list with the flag false.
                    checkInvalidBootString = AddBootSource(wsmanClient, bootStringMatch, bootSourceSettings, orderedBootSourceSettings);
                    if (!checkInvalidBootString)
                    {
                        // Indicates unidentifiable BootSource string
                        return orderedBootSourceSettings;
                    }
                }

            }

            // Log the new boot order
            Log.Write(LogLevelEnum.INFO, "EXECUT-OBS3: NEW BOOT ORDER:");
            orderingNumber = 0;
            foreach (CimObjectReferencePair orderedBootSourceSetting in orderedBootSourceSettings)
            {
                string[] structuredBootStrings = orderedBootSourceSetting.cimObject.GetField(STRUCTURED_BOOT_STRING);
                string bootStringIdentifier = GetBootStringIdentifier(structuredBootStrings[0]);
                Log.Write(LogLevelEnum.INFO, "EXECUT-OBS4: {0} = {1}", ++orderingNumber, bootStringIdentifier);
            }

            return orderedBootSourceSettings;
        }

        private string GetBootStringIdentifier(string structuredBootString)
        {
            // Returns the text between the first and last colon. Example: "x:y:z" gives start 2,
            // end 3 and Substring(2, 1) = "y"; with more colons, inner colons are kept, as in
            // "a:b:c:d" giving "b:c".
            int start = structuredBootString.IndexOf(":") + 1;
            int end = structuredBootString.LastIndexOf(":");
            return structuredBootString.Substring(start, end - start);
        }

        /// <summary>
        /// Sort the CimObjectReferencePair of BootSources in the orderedBootSourceSettings.
        /// </summary>
        /// <param name="wsmanClient">WSManClient.</param>
        /// <param name="bootStringMatch">Boot source.</param>
        /// <param name="bootSourceSettings">Unordered Boot Source settings instances.</param>
        /// <param name="orderedBootSourceSettings">Boot Source settings instance to be returned.</param>
        /// <returns>true if the boot source string is valid else false.</returns>
        private bool AddBootSource(
            IWSManClient wsmanClient,
            string bootStringMatch,
            Collection<CimObjectReferencePair> bootSourceSettings,
            List<CimObjectReferencePair> orderedBootSourceSettings)
        {
            bool foundMatch = false;
            List<CimObjectReferencePair> matchingBootSourceSettings = new List<CimObjectReferencePair>();

            // First pass: every source that DoesBootSourceMatch accepts for the requested boot
            // string is collected.
            foreach (CimObjectReferencePair bootSourceSetting in bootSourceSettings)
            {
                if (DoesBootSourceMatch(bootSourceSetting, bootStringMatch))
                {
                    matchingBootSourceSettings.Add(bootSourceSetting);
                    foundMatch = true;
                }
            }

            // add hard disks specifically
            if (foundMatch == false && bootStringMatch.Trim().ToLower().Contains(Torritix.Command.vProOutOfBand.Execution.Properties.BootSource.Default.BOOT_SOURCE_HDD.Trim().ToLower()))
            {
                // Hard disk fallback, used only when nothing matched directly and the requested
                // string contains the hard disk boot string, compared trimmed and
                // case-insensitively. Sources are matched against the device's disk model names
                // instead.
                ICollection<string> hddModelNames = GetHDDModelNames(wsmanClient);
                foreach (CimObjectReferencePair bootSourceSetting in bootSourceSettings)
                {
                    string[] structuredBootStrings = bootSourceSetting.cimObject.GetField(STRUCTURED_BOOT_STRING);
                    if (structuredBootStrings != null && structuredBootStrings.Length > 0)
                    {
                        string structuredBootString = structuredBootStrings[0];
                        // Same extraction as GetBootStringIdentifier, then split on ':'. Example:
                        // identifier "p:Model X" gives segments "p" and "Model X", and the source
                        // matches if the model names contain "Model X".
                        int start = structuredBootString.IndexOf(":") + 1;
                        int end = structuredBootString.LastIndexOf(":");
                        string bootStringIdentifier = structuredBootString.Substring(start, end - start);
                        string[] splitBootStringIdentifier = bootStringIdentifier.Split(':');
                        for (int i = 0; i < splitBootStringIdentifier.Length; i++)
                        {
                            // Segments are trimmed before lookup, but the comparison itself is
                            // exact and case-sensitive as far as the collection's Contains is.
                            if (hddModelNames.Contains(splitBootStringIdentifier[i].Trim()))
                            {
                                matchingBootSourceSettings.Add(bootSourceSetting);
                                foundMatch = true;
                            }
                        }
                    }
                }
            }

            // copy found matching boot strings into ordered collection
            if (matchingBootSourceSettings.Count > 1)
            {
                // Several sources for one device are placed in CompareBootSourceSettings order, so
                // they stay together in the final boot order.
                matchingBootSourceSettings.Sort(CompareBootSourceSettings);
            }
            foreach (CimObjectReferencePair matchingBootSourceSetting in matchingBootSourceSettings)
            {
                orderedBootSourceSettings.Add(matchingBootSourceSetting);
            }


            // True if either pass found a match. On false, OrderBootSourceSettings stops and
            // ConfigureBoot reports an unidentified boot source.
            return foundMatch;
        }



    }
}
