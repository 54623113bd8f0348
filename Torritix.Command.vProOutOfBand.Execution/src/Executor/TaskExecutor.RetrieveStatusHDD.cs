/*
 * Reports the state of the BIOS RemoteWipe attribute on a vPro client and adds the constants,
 * lookup tables and reboot enum this part of TaskExecutor declares. RetrieveStatusHDD runs its
 * checks in order: a WS-Management client can be obtained, BIOS attributes can be enumerated,
 * RemoteWipe has a current value, and a BIOS trust relationship exists. The first failing check
 * sets an error or warning code and returns at once. Otherwise the attribute value is mapped to a
 * result code, and the Complete and Error states are written back to Unarmed through
 * SetBIOSAttribute.
 */
using System;
using System.Collections.Generic;
using Torritix.Command.vProOutOfBand.Execution.AMTUtils;
using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.CommonFramework.Logging;
using Intel.Manageability;
using Intel.Manageability.Cim.Untyped;
using Intel.Manageability.WSManagement;
using ResultDescription = Torritix.Command.vProOutOfBand.Execution.Properties.ResultDescription;
using Intel.Manageability.Cim;
using System.Security.Cryptography;
using System.Timers;

namespace Torritix.Command.vProOutOfBand.Execution.Executor
{
    internal partial class TaskExecutor : ITaskExecutor
    {
        ////
        //// Fields
        ////
        public static Dictionary<int, string> DesktopPowerPackageGUIDs = new Dictionary<int, string>()
        {
            { 1, "lE+DEvsQT9yWjh4jKwyQZQ==" },
            { 2, "oYYAq5p/TEKm5rskOildng==" },
            { 3, "coarrJa0SOKbnpt9+Rx/1A==" },
            { 4, "ezLNTWu+Q4mmKk172NvQJg==" },
            { 5, "cyJzRiPcQy+pihPTeYLYVQ==" },
            { 6, "xRmkum5vjU2yJ1F/fkWV2w==" },
            { 7, "1gvj7QTFLEa3ctGAGO4vxA==" }
        };

        public static Dictionary<int, string> MobilePowerPackageGUIDs = new Dictionary<int, string>()
        {
            { 1, "djmXEQtWUEOIcJgS85G1YA==" },
            { 2, "JtMcdocIx0u7Xzh0QxWl/w==" },
            { 3, "Uw4I22wP2Uiy0olY0/EVbg==" },
            { 4, "BV3Vtkykh02lqLR8FN7aXw==" },
            { 5, "MIAN7gnAeEOvKHhootu+Og==" }
        };

        /// <summary>
        /// RegularReboot has the same value 1 as RebootToOS, so the two compare equal.
        /// </summary>
        public enum RebootOption
        {
            NoReboot = 0,
            RebootToOS = 1,
            RebootToBIOS = 2,
            RebootToDiagnostics = 3,
            RegularReboot = RebootToOS
        }

        private static string INTEL_AMT = "Intel(r) AMT";
        private static string MANAGEABILITY_STANDARD = "Intel(r) Std. Mgt. Subsystem";
        private static string MANAGEABILITY_AMT = "Intel(r) AMT Subsystem";

        private const string INSTANCE_MANAGED_SYSTEM = "ManagedSystem";
        private const string UNAUTHORIZED_ERROR = "401";
        private const string ASSET_TAG_DEFAULT = "CIM_Chassis";

        // CIM_BIOSAttribute properties
        private const string BIOS_ATTRIBUTE_NAME = "AttributeName";
        private const string BIOS_CURRENT_VALUE = "CurrentValue";
        private const string BIOS_PENDING_VALUE = "PendingValue";
        private const string BIOS_IS_SET = "IsSet";

        // BIOS attributes
        private const string BIOS_ADMIN_PASSWORD = "AdminPassword";
        private const string BIOS_ADMIN_PASSWORD_MIN = "AdminPasswordMinLength";
        private const string BIOS_ADMIN_PASSWORD_MAX = "AdminPasswordMaxLength";
        private const string BIOS_SYSTEM_PASSWORD = "SystemPassword";
        private const string BIOS_SYSTEM_PASSWORD_MIN = "SystemPasswordMinLength";
        private const string BIOS_SYSTEM_PASSWORD_MAX = "SystemPasswordMaxLength";
        private const int BIOS_PASSWORD_DEFAULT_MAX_LENGTH = 32;
        private const string BIOS_CONFIGURATIONS = "BIOSConfigurationMechanism";
        /// <summary>
        /// RemoteWipe is the attribute read by RetrieveStatusHDD, and the Unarmed constant is the
        /// value written back; the status switch compares against lower-case literals, not these
        /// constants.
        /// </summary>
        private const string BIOS_WIPE_HDD = "RemoteWipe";
        private const string BIOS_WIPE_HDD_ARMED = "Armed";
        private const string BIOS_WIPE_HDD_UNARMED = "Unarmed";

        // Local Manageability Service, through which AMT reaches the operating system
        private const string LMS_SERVICE_NAME = "LMS";
        private const string SERVICE_STATE_RUNNING = "Running";
        private const string SERVICE_STATUS_OK = "OK";

        // CIM_PhysicalPackage.PackageType of a disk or tape drive
        private const ushort STORAGE_MEDIA_PACKAGE_TYPE = 15;
        private const string MEDIA_DEVICE_DVD = "DVD";

        // Prefix of an IPv4 address written as IPv6
        private const string Ip4Mapped = "::ffff:";

        // Milliseconds to wait for the client to come back after a reboot
        private const int POST_REBOOT_SLEEP_TIME = 5000;

        private string firmwareVersion = string.Empty;

        /// <summary>
        /// Only connection is used for the remote calls; systemInfo and command are only written to
        /// the log.
        /// </summary>
        public TaskResults RetrieveStatusHDD(Connection connection, SystemInfo systemInfo, RetrieveHdd command)
        {
            Log.Write(LogLevelEnum.Debug, "EXECUT-RSH1: connection: " + connection + Log.STR_DELIM
                                                                                  + "systemInfo: " + systemInfo + Log.STR_DELIM
                                                                                  + "command: " + command);

            // Starts as success, and each later step overwrites it; an attribute value outside the
            // four handled states leaves this initial success code in place.
            TaskResults taskResults = new TaskResults(connection.NetworkAddress, TaskResultCode.STATUS_SUCCESS);

            //Get the ws-management client
            IWSManClient iWSManClient = GetWsManClient(connection);

            // The client is only checked here to confirm the device is reachable; the BIOS helpers
            // below take the connection, not this client.
            if (iWSManClient == null)
            {
                Log.Write(LogLevelEnum.Debug, "EXECUT-RSH2: Client Unavailable");
                taskResults.ResultCode = TaskResultCode.ERROR_CLIENT_UNAVAILABLE;
                taskResults.ResultDescription = ResultDescription.Default.CLIENT_UNAVAILABLE;
                return taskResults;
            }

            Log.Write(LogLevelEnum.Debug, "EXECUT-RSH3:  IsWipeHDDSupported Supported");

            // taskResults is handed to the helper as well; a null result is reported as an
            // unsupported feature.
            ICollection<BIOSAttribute> biosAttributes = EnumerateBIOSAttributes(connection, taskResults);
            if (biosAttributes == null)
            {
                Log.Write(LogLevelEnum.Debug, "EXECUT-RSH4: Unable to retrieve BIOS attributes");
                taskResults.ResultCode = TaskResultCode.ERROR_CIM;
                taskResults.ResultDescription = ResultDescription.Default.UNSUPPORTED_FEATURE;
                return taskResults;
            }

            BIOSElements biosAttribute = GetBIOSAttributePropertyValue(biosAttributes, BIOS_WIPE_HDD, BIOS_CURRENT_VALUE);
            // A missing RemoteWipe element and an element without a current value both become
            // null, and both are reported as an unsupported BIOS attribute.
            object attributeValue = biosAttribute != null ? biosAttribute.CurrentValue : null;

            if (attributeValue == null)
            {
                Log.Write(LogLevelEnum.Debug, "EXECUT-RSH5: HDD Wipe not supported on the target system");
                taskResults.ResultCode = TaskResultCode.ERROR_CIM;
                taskResults.ResultDescription = ResultDescription.Default.UNSUPPORTED_BIOS_ATTRIBUTE;
                return taskResults;
            }

            Log.Write(LogLevelEnum.Debug, "EXECUT-RSH6:  biosAttributes present");

            // The trust check runs only after support is confirmed, so a system without RemoteWipe
            // reports "unsupported" rather than the BIOS password warning.
            bool isTrustRelationshipExist = DoesTrustRelationshipExist(biosAttributes);
            if (isTrustRelationshipExist == false)
            {
                Log.Write(LogLevelEnum.Debug, "EXECUT-RSH7: No Trust Relationship exists");
                taskResults.ResultCode = TaskResultCode.WARNING_NO_BIOS_PASSWORD;
                taskResults.ResultDescription = ResultDescription.Default.UNSUCCESSFUL_BIOS_PASSWORD_SET;
                return taskResults;
            }

            Log.Write(LogLevelEnum.Debug, "EXECUT-RSH8: TrustRelationshipExist and is supported system");

            // Lower-casing makes the match case-insensitive, so "Armed", "ARMED" and "armed" all
            // reach the "armed" case.
            switch (attributeValue.ToString().ToLower())
            {
                case "unarmed":
                    taskResults.ResultCode = TaskResultCode.REMOTE_WIPE_UNARMED_STATE;
                    taskResults.ResultDescription = "The system is in 'Unarmed' state. No remote wipe operation is in progress";
                    break;
                case "armed":
                    taskResults.ResultCode = TaskResultCode.REMOTE_WIPE_ARMED_STATE;
                    taskResults.ResultDescription = "The system is in Armed State. The remote wipe is in progress";
                    break;
                case "complete":
                    taskResults.ResultCode = TaskResultCode.STATUS_SUCCESS;
                    taskResults.ResultDescription = "Remote wipe operation was completed successfully. Please initiate a system reboot to return system to unarmed state.";
                    // Reset the attribute to unarmed state.
                    SetBIOSAttribute(connection, BIOS_WIPE_HDD, BIOS_WIPE_HDD_UNARMED, true, true, biosAttributes, taskResults);
                    break;
                case "error":
                    taskResults.ResultCode = TaskResultCode.REMOTE_WIPE_ERROR_STATE;
                    taskResults.ResultDescription = "Remote wipe operation resulted in an error. Please initiate a remote connection to the system to review the logs";
                    // Reset the attribute to unarmed state.
                    SetBIOSAttribute(connection, BIOS_WIPE_HDD, BIOS_WIPE_HDD_UNARMED, true, true, biosAttributes, taskResults);
                    break;
            }

            // Logs the final result, including any change made while resetting the attribute.
            Log.Write(LogLevelEnum.Debug, "EXECUT-RSH9: taskResults : " + taskResults);
            return taskResults;
        }
    }
}
