/*
 * Carries out three client tasks: a provisioning query, a battery health query and a remote disk
 * wipe. Each one gets a WS-Management client from the connection, and treats a null client as an
 * unreachable machine. Outcomes go into a TaskResults keyed by the client's network address. The
 * two queries read system information first, and go on to provisioning or batteries only if that
 * read succeeds. Results fill the caller's objects and collections in place. The wipe uses its own
 * family of result codes and writes the BIOS only after a chain of checks passes.
 */
namespace Torritix.Command.vProOutOfBand.Execution.Executor
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Torritix.Command.vProOutOfBand.Data.Reports.BatteryHealth;
    using Torritix.Command.vProOutOfBand.Data.Reports.Provisioning;
    using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
    using Torritix.Command.vProOutOfBand.Data.Tasks;
    using Torritix.Command.vProOutOfBand.Defs.Battery;
    using Torritix.Command.vProOutOfBand.Execution.AMTUtils;
    using Torritix.Command.vProOutOfBand.Execution.Properties;
    using Torritix.CommonFramework.Logging;
    using Intel.Manageability.Cim.Typed;
    using Intel.Manageability.WSManagement;

    internal partial class TaskExecutor : ITaskExecutor
    {
        /// <summary>
        /// Reads the client's system information and how it was provisioned.
        /// </summary>
        public TaskResults QueryProvisioning(Connection connection, SystemInfo systemInfo, ProvisioningInfo provisioningInfo)
        {
            Log.Write(LogLevelEnum.TRACE, "EXECUT-QPR1: connection: " + connection + Log.STR_DELIM + "systemInfo: " + systemInfo);
            // The result starts as success and only the failure branches below change it.
            // GetProvisioningInfo is handed this same object, so whatever that call leaves in it
            // is what gets returned.
            var taskResults = new TaskResults(connection.NetworkAddress, TaskResultCode.TASK_COMPLETED_SUCCESSFULLY);

            // A null client ends the task as CLIENT_UNAVAILABLE, and systemInfo and
            // provisioningInfo are left untouched.
            IWSManClient wsmanClient = GetWsManClient(connection);
            if (wsmanClient != null)
            {
                // querySystemInfo fills systemInfo in place. Its boolean result decides whether
                // provisioning is read at all.
                if (querySystemInfo(wsmanClient, systemInfo))
                {
                    GetProvisioningInfo(wsmanClient, provisioningInfo, taskResults);
                }
                else
                {
                    taskResults.ResultCode = TaskResultCode.TASK_FAILED;
                    taskResults.ResultDescription = ResultDescription.Default.SYSTEMINFO_ACCESS_ERROR;
                }
            }
            else
            {
                taskResults.ResultCode = TaskResultCode.CLIENT_UNAVAILABLE;
                taskResults.ResultDescription = ResultDescription.Default.CLIENT_UNAVAILABLE;
            }

            Log.Write(LogLevelEnum.TRACE, "EXECUT-QPR2: taskResults : " + taskResults);
            return taskResults;
        }

        /// <summary>
        /// Reads the client's system information and each of its batteries (CIM_Battery of the
        /// managed host).
        /// </summary>
        public TaskResults QueryBatteryHealth(Connection connection, SystemInfo systemInfo, ICollection<BatteryInfo> colBatteryInfo)
        {
            Log.Write(LogLevelEnum.TRACE, "EXECUT-QBH1: connection: " + connection + Log.STR_DELIM + "systemInfo: " + systemInfo);
            // This starts as success, so a host that reports no batteries still completes
            // successfully with nothing added.
            var taskResults = new TaskResults(connection.NetworkAddress, TaskResultCode.TASK_COMPLETED_SUCCESSFULLY);

            IWSManClient wsmanClient = GetWsManClient(connection);
            if (wsmanClient != null)
            {
                // As in QueryProvisioning, batteries are read only once the system information
                // read has succeeded.
                if (querySystemInfo(wsmanClient, systemInfo))
                {
                    // Batteries are the CIM_Battery instances linked to the discovered managed
                    // host through the CIM_SystemDevice association.
                    Collection<CimBase> batteries = AssociationTraversalTypedUtils.EnumerateAssociated(wsmanClient,
                        AssociationTraversalTypedUtils.DiscoverManagedHost(wsmanClient), typeof(CIM_Battery), typeof(CIM_SystemDevice));

                    // A null enumeration result is replaced by an empty collection, so the loop is
                    // skipped instead of throwing. The typed foreach casts each element to
                    // CIM_Battery, so an element of another type would raise InvalidCastException.
                    foreach (CIM_Battery battery in batteries ?? new Collection<CimBase>())
                    {
                        BatteryInfo batteryInfo = new BatteryInfo();
                        // Local time of this query, not a time reported by the client.
                        batteryInfo.LastUpdated = System.DateTime.Now;
                        batteryInfo.DeviceID = battery.DeviceID;
                        // Optional CIM properties are read only when their Exist flag is set.
                        // Missing ones become an empty string, 0 or the Unknown member of the
                        // enum.
                        batteryInfo.ElementName = battery.ElementNameExist ? battery.ElementName : string.Empty;
                        batteryInfo.chemistry = battery.ChemistryExist ? (Chemistry)battery.Chemistry : Chemistry.Unknown;
                        batteryInfo.DesignCapacity = battery.DesignCapacityExist ? (int)battery.DesignCapacity : 0;
                        batteryInfo.FullChargeCapacity = battery.FullChargeCapacityExist ? (int)battery.FullChargeCapacity : 0;
                        // Only the first entry of the OperationalStatus array is kept.
                        batteryInfo.OpStatus = battery.OperationalStatusExist ? (OperationalStatus)battery.OperationalStatus[0] : OperationalStatus.Unknown;
                        batteryInfo.healthState = battery.HealthStateExist ? (HealthState)battery.HealthState : HealthState.Unknown;
                        batteryInfo.enabledState = battery.EnabledStateExist ? (EnabledState)battery.EnabledState : EnabledState.Unknown;
                        batteryInfo.requestedState = battery.RequestedStateExist ? (RequestedState)battery.RequestedState : RequestedState.Unknown;
                        // batteryStatus must be set before chargingStatus, which is derived from
                        // it by enum order. Any status from Charging through ChargingAndCritical
                        // gives Charging, and FullyCharged gives Idle. Every other value, Unknown
                        // included, gives Discharging.
                        batteryInfo.batteryStatus = battery.BatteryStatusExist ? (BatteryStatus)battery.BatteryStatus : BatteryStatus.Unknown;
                        // CIM_Battery tells charging through its battery status.
                        batteryInfo.chargingStatus = (batteryInfo.batteryStatus >= BatteryStatus.Charging && batteryInfo.batteryStatus <= BatteryStatus.ChargingAndCritical) ? ChargingStatus.Charging :
                            (batteryInfo.batteryStatus == BatteryStatus.FullyCharged ? ChargingStatus.Idle : ChargingStatus.Discharging);
                        batteryInfo.ChargeRemaining = battery.EstimatedChargeRemainingExist ? (int)battery.EstimatedChargeRemaining : 0;
                        // Each battery is appended to the caller's collection, which is not
                        // cleared first, so earlier entries stay.
                        colBatteryInfo.Add(batteryInfo);
                    }
                }
                else
                {
                    taskResults.ResultCode = TaskResultCode.TASK_FAILED;
                    taskResults.ResultDescription = ResultDescription.Default.SYSTEMINFO_ACCESS_ERROR;
                }
            }
            else
            {
                taskResults.ResultCode = TaskResultCode.CLIENT_UNAVAILABLE;
                taskResults.ResultDescription = ResultDescription.Default.CLIENT_UNAVAILABLE;
            }

            Log.Write(LogLevelEnum.TRACE, "EXECUT-QBH2: taskResults : " + taskResults);
            return taskResults;
        }

        /// <summary>
        /// Arms the BIOS remote wipe and restarts the client so that the BIOS runs it;
        /// RetrieveStatusHDD reads how it went.
        /// </summary>
        public TaskResults WipeHdd(Connection connection, SystemInfo systemInfo, WipeHdd command)
        {
            Log.Write(LogLevelEnum.Debug, "EXECUT-WHD1: connection: " + connection + Log.STR_DELIM + "systemInfo: " + systemInfo + Log.STR_DELIM + "command: " + command);
            // The wipe starts from STATUS_SUCCESS and reports with the ERROR_ and WARNING_ codes,
            // unlike the query methods.
            TaskResults taskResults = new TaskResults(connection.NetworkAddress, TaskResultCode.STATUS_SUCCESS);

            IWSManClient wsmanClient = GetWsManClient(connection);
            if (wsmanClient == null)
            {
                taskResults.ResultCode = TaskResultCode.ERROR_CLIENT_UNAVAILABLE;
                taskResults.ResultDescription = ResultDescription.Default.CLIENT_UNAVAILABLE;
                return taskResults;
            }

            // A null attribute list means BIOS configuration cannot be read, and it is reported as
            // an unsupported feature.
            ICollection<BIOSAttribute> biosAttributes = EnumerateBIOSAttributes(connection, taskResults);
            if (biosAttributes == null)
            {
                taskResults.ResultCode = TaskResultCode.ERROR_CIM;
                taskResults.ResultDescription = ResultDescription.Default.UNSUPPORTED_FEATURE;
                return taskResults;
            }

            // The wipe attribute has to be among the enumerated attributes, or nothing is written.
            if (GetBIOSAttributeProperties(biosAttributes, BIOS_WIPE_HDD) == null)
            {
                taskResults.ResultCode = TaskResultCode.ERROR_CIM;
                taskResults.ResultDescription = ResultDescription.Default.UNSUPPORTED_BIOS_ATTRIBUTE;
                return taskResults;
            }

            // Without a trust relationship, found from the same attribute list, the task stops
            // with a warning before anything is written to the BIOS.
            if (!DoesTrustRelationshipExist(biosAttributes))
            {
                taskResults.ResultCode = TaskResultCode.WARNING_NO_BIOS_PASSWORD;
                taskResults.ResultDescription = ResultDescription.Default.UNSUCCESSFUL_BIOS_PASSWORD_SET;
                return taskResults;
            }

            // SetBIOSAttribute records its outcome in taskResults. The reboot runs only when that
            // outcome is TASK_COMPLETED. If the code stays at the starting STATUS_SUCCESS, there
            // is no reboot either.
            SetBIOSAttribute(connection, BIOS_WIPE_HDD, BIOS_WIPE_HDD_ARMED, true, true, biosAttributes, taskResults);
            if (taskResults.ResultCode == TaskResultCode.TASK_COMPLETED)
            {
                // The restart is what lets the BIOS carry out the armed wipe. GracefulReboot also
                // writes into taskResults.
                GracefulReboot(wsmanClient, connection, taskResults);
            }

            Log.Write(LogLevelEnum.Debug, "EXECUT-WHD2: taskResults : " + taskResults);
            return taskResults;
        }
    }
}
