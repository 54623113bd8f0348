using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Execution.AMTUtils;
using Torritix.Command.vProOutOfBand.Execution.Properties;
using Intel.Manageability.Cim;
using Intel.Manageability.Cim.Typed;
using Intel.Manageability.Cim.Untyped;
using Intel.Manageability.WSManagement;
using Intel.Management.Wsman;

namespace Torritix.Command.vProOutOfBand.Execution.Executor
{
    /// <summary>
    /// The TaskExecutor class for managing out of band requests to managed host systems.
    /// </summary>
    internal partial class TaskExecutor : ITaskExecutor
    {
        /// <summary>
        /// Matches the value of bootString to the value of the bootKeyword.
        /// </summary>
        /// <param name="bootSourceSetting">Indicates the bootSource setting to match the bootString with.</param>
        /// <param name="bootStringMatch">Indicates the bootString to match the bootSource settings with.</param>
        /// <returns>True if the boot string matches the boot keyword. False is returned otherwise.</returns>
        private bool DoesBootSourceMatch(CimObjectReferencePair bootSourceSetting, string bootStringMatch)
        {
            // A null or empty boot string field means no match, so this returns false without
            // looking at the keyword list.
            string[] bootString = bootSourceSetting.cimObject.GetField(STRUCTURED_BOOT_STRING);
            if (bootString != null && bootString.Length > 0)
            {
                // The keyword may list several alternatives joined by MATCH_OR. Any one of them
                // matching is enough.
                string[] matchArray = bootStringMatch.Split(BootSource.Default.MATCH_OR);
                foreach (string orStr in matchArray)
                {
                    // The match is a case-insensitive substring test against the first boot string
                    // element only. Alternatives that are blank after trimming are skipped, so a
                    // keyword made only of separators never matches.
                    string orStrUpper = orStr.Trim().ToUpper();
                    if (orStrUpper.Length > 0 && bootString[0].ToUpper().Contains(orStrUpper))
                    {
                       // Returns at the first matching alternative. The order of alternatives does
                       // not change the result.
                       return true;
                    }
                }
            }
            
            return false;
        }
        
        /// <summary>
        /// Compares two bootSource settings, determines if bsOne is less than, equal to, or greater than bsTwo.
        /// </summary>
        /// <param name="bootSourceSetting1">Provides the first bootSource setting..</param>
        /// <param name="bootSourceSetting2">Provides the second bootSource setting..</param>
        /// <returns> returns less than zero if this instance is less than instance, zero if this instance is 
        /// equal to instance, and greater than zero if this instance is greater than instance</returns>
        private int CompareBootSourceSettings(CimObjectReferencePair bootSourceSetting1, CimObjectReferencePair bootSourceSetting2)
        {
            // A sequence of 0 means the setting was not found in orderedComponents, or its
            // sequence could not be read or parsed.
            int instanceAssignedSeqOne = GetAssignedSequence(bootSourceSetting1);
            int instanceAssignedSeqTwo = GetAssignedSequence(bootSourceSetting2);

            // Settings with sequence 0 sort after every setting with a positive sequence. For
            // example, comparing 0 with 2 returns 1, so the second setting comes first.
            if ((instanceAssignedSeqOne == 0) && (instanceAssignedSeqTwo > 0))
            {
                //instance2 occurs first if instance1 assigned sequence is 0, and instance2 assigned sequence is greater than 0
                return 1; 
            }
            
            // This is the mirror case: a positive sequence against 0 returns -1, so the first
            // setting stays ahead.
            if((instanceAssignedSeqTwo == 0) && (instanceAssignedSeqOne > 0))
            {
                //instance1 occurs first if instance2 assigned sequence is 0, and instance1 assigned sequence is greater than 0
                return -1;
            }

            //Compare assigned sequence numbers between instance1 and instance2
            return instanceAssignedSeqOne - instanceAssignedSeqTwo;
        }

        /// <summary>
        /// Re-orders the assigned sequence based on the BootOrder obtained from the firmware image.
        /// </summary>
        /// <param name="bootSourceSetting">Provides the bootSource setting.</param>
        /// <returns>Returns the assigned sequence as an int.</returns>
        private int GetAssignedSequence(CimObjectReferencePair bootSourceSetting)
        {
            // 0 is returned whenever no match is found, the value does not parse, or any step
            // throws. The comparer treats 0 as "unassigned".
            int instanceAssignedSeqOne = 0;
            string instanceIdOne = null;
                       
            try
            {
                // The first InstanceID value is used as the key. A missing field throws here and
                // is absorbed by the catch below, which leaves the result at 0.
                instanceIdOne = bootSourceSetting.cimObject.GetField(KEY_INSTANCE_ID)[0];

                //Assign the assigned sequence for each instance id as matched in the ordered components list
                foreach (CimObjectReferencePair entry in orderedComponents)
                {
                    string instanceIdTemp = entry.cimObject.GetField("PartComponent")[0];
                    // This is a substring test on the serialized PartComponent reference, not an
                    // exact comparison of ids.
                    if (instanceIdTemp.Contains(instanceIdOne))
                    {
                        string assignedSequence = entry.cimObject.GetField("AssignedSequence")[0];
                        // A value that does not parse sets the result to 0, not to an earlier
                        // match.
                        int.TryParse(assignedSequence, out instanceAssignedSeqOne);
                    }
                }
            }
                // Do not fall down with the exception, still let the code do 
                // whatever it can without the portion where it fails
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Debug, e, "EXECUT-GAU1");
            }
       
            return instanceAssignedSeqOne;
        }
        
        #region ITaskExecutor Members        
        /// <summary>
        /// Attempts to change the boot order and devices on the managed system.
        /// </summary>
        /// <param name="wsmanClient">Provides the IWSManClient to execute the command for.</param>
        /// <param name="bootSourceSettingRefs">Indicates the references to boot source settings.</param>
        /// <returns>True if the operation was successful; False otherwise.</returns>
        public bool SetBootSources(IWSManClient wsmanClient, CimReference[] bootSourceSettingRefs)
        {
            // This starts as false. It is set to true only when ChangeBootOrder returns 0, so
            // false is returned when no boot configuration object is found.
            bool functionSucceeded = false;
            uint retVal = 0;

            //Get boot configuration setting object
            CimObjectReferencePair bootConfigPair = GetBootConfigSetting(wsmanClient);
            if (bootConfigPair.cimObject != null)
            {
                //Change boot order
                try
                {
                    //Input parameters to client system's ChangeBootOrder method
                    CimParams inParams = new CimParams(bootConfigPair.cimObject.XmlNamespace);
                    // With a null or empty reference array the Source field is never added, and
                    // ChangeBootOrder is called without a source list.
                    int arraySize = bootSourceSettingRefs == null ? 0 : bootSourceSettingRefs.Count();
                    if (arraySize > 0)
                    {
                        string[] targetReference = new string[arraySize];
                        for (int index = 0; index < arraySize; ++index)
                        {
                            // Each reference is serialized in array order. This order is the boot
                            // order handed to ChangeBootOrder.
                            targetReference.SetValue(bootSourceSettingRefs[index].Serialize(false), index);
                        }
                        inParams.SetOrAddField("Source", targetReference);
                    }

                    //Selectors
                    CimObject.CimKeys selectors = new CimObject.CimKeys();
                    // The selector uses the stored bootConfigInstanceID field, not a value read
                    // from bootConfigPair.
                    selectors.cimKeys.Add(new Key(KEY_INSTANCE_ID, bootConfigInstanceID));

                    //Invoke CIM_BootConfigSetting.ChangeBootOrder
                    CimParams outParams;
                    retVal = bootConfigPair.cimObject.Invoke("ChangeBootOrder", selectors, inParams, out outParams);
                }
                catch (Exception e)
                {
                    Log.Write(LogLevelEnum.Error, e, "EXECUT-SBS1: ");
                    // A non-zero code is forced here so that the error branch below also logs the
                    // exception case.
                    retVal = 2;
                    functionSucceeded = false;
                }

                if (retVal == 0)
                {
                    functionSucceeded = true;
                    Log.Write(LogLevelEnum.Debug, "EXECUT-SBS2: Change Boot Order SUCCESSFUL");

                    //Reinitialize Boot source settings, to reflect changes in device boot order
                    InitBootConfigSetting();
                }
                else
                {
                    Log.Write(LogLevelEnum.Error, "EXECUT-SBS3: ChangeBootOrder returned error code: " + retVal);
                    functionSucceeded = false;
                }
            }

            return functionSucceeded;
        }

        /// <summary>
        /// Attempts to enable or disable boot configuration, restricting host managability.
        /// </summary>
        /// <param name="wsmanClient">Provides the IWSManClient for transport account info.</param>
        /// <param name="role">Indicates whether to enable or disable boot configuration.</param>
        /// <returns>True if the command was sent successfully; otherwise False.</returns>
        public bool EnableBootConfiguration(IWSManClient wsmanClient, int role)
        {
            // This starts as false. Every path that fails to find the host, the boot setting or
            // the boot service returns false.
            bool functionSucceeded = false;
            uint retVal = 0;

            //Get reference to managed host
            CimReference hostRef = AssociationTraversalUntypedUtils.DiscoverManagedHost(wsmanClient);
            if (hostRef != null)
            {
                //Get boot configuration setting object
                CimObjectReferencePair bootConfigPair = GetBootConfigSetting(wsmanClient);
                // This checks the reference rather than the object, because only the serialized
                // reference is sent as BootConfigSetting.
                if (bootConfigPair.cimReference != null)
                {
                    //Get the associated BootService
                    CimObjectReferencePair bootServicePair = new CimObjectReferencePair(null, null);
                    try
                    {
                        // A failed association lookup is logged only at debug level. The pair
                        // stays (null, null), which routes to the EBC6 error below.
                        bootServicePair = AssociationTraversalUntypedUtils.GetAssociated(wsmanClient, hostRef, "CIM_BootService", "CIM_ServiceAffectsElement");
                    }
                    catch (Exception e)
                    {
                        Log.Write(LogLevelEnum.Debug, e, "EXECUT-EBC1: ");
                    }
                    if (bootServicePair.cimObject != null)
                    {
                        //Input data
                        CimParams inParams = new CimParams(bootServicePair.cimObject.XmlNamespace);
                        // One array is reused for both fields. BootConfigSetting is set first,
                        // then the same slot is overwritten with the role before Role is added.
                        string[] targetReference = new string[1];
                        targetReference.SetValue(bootConfigPair.cimReference.Serialize(false), 0);
                        inParams.SetOrAddField("BootConfigSetting", targetReference);
                        targetReference.SetValue(role.ToString(), 0);
                        inParams.SetOrAddField("Role", targetReference);

                        //Selectors
                        string[] creationClassName = bootServicePair.cimObject.GetField("CreationClassName");
                        string[] name = bootServicePair.cimObject.GetField("Name");
                        string[] systemCreationClassName = bootServicePair.cimObject.GetField("SystemCreationClassName");
                        string[] systemName = bootServicePair.cimObject.GetField("SystemName");
                        CimObject.CimKeys selectors = new CimObject.CimKeys();
                        CimParams outParams = null;
                        try
                        {
                            // Indexing [0] throws if a key field is missing. The catch below then
                            // leaves outParams null, so EBC3 is logged and false is returned.
                            selectors.cimKeys.Add(new Key("CreationClassName", creationClassName[0]));
                            selectors.cimKeys.Add(new Key("Name", name[0]));
                            selectors.cimKeys.Add(new Key("SystemCreationClassName", systemCreationClassName[0]));
                            selectors.cimKeys.Add(new Key("SystemName", systemName[0]));

                            //Invoke CIM_BootService.SetBootConfigRole                            
                            retVal = bootServicePair.cimObject.Invoke("SetBootConfigRole", selectors, inParams, out outParams);
                        }
                        catch (Exception e)
                        {
                            Log.Write(LogLevelEnum.Error, e, "EXECUT-EBC2: ");
                        }

                        //Get method output values
                        if (outParams == null || !outParams.ContainsField("ReturnValue"))
                        {
                            Log.Write(LogLevelEnum.Error, "EXECUT-EBC3: Invalid value for outputData");
                        }
                        else if (retVal == 0)
                        {
                            functionSucceeded = true;
                            Log.Write(LogLevelEnum.Debug, "EXECUT-EBC4: SetBootConfigRole SUCCESSFUL");
                        }
                        else
                        {
                            Log.Write(LogLevelEnum.Error, "EXECUT-EBC5: SetBootConfigRole returned error code: " + retVal);
                        }
                    }                    
                    else
                    {
                        Log.Write(LogLevelEnum.Error, "EXECUT-EBC6: Unable to access CIM_BootService for host: " + wsmanClient.Connection.Host);
                    }
                }
            }
            return functionSucceeded;
        }

        /// <summary>
        /// Manages client system power.
        /// </summary>
        /// <param name="connection">Provides the Connection for transport account info.</param>
        /// <param name="systemInfo">Provides the SystemInfo for connection context.</param>
        /// <param name="command">Provides the ManagePower containing the power command to execute.</param>
        /// <returns>TaskResults containing the result of the operation.</returns> 
        public TaskResults ManagePower(Connection connection, SystemInfo systemInfo, ManagePower command)
        {
            Log.Write(LogLevelEnum.Debug, "EXECUT-MPR1: ManagePower  connection: " + connection.ToString() + Log.STR_DELIM + "systemInfo: " + systemInfo.ToString() + Log.STR_DELIM + "command: " + command.ToString());

            // The result starts as SUCCESS. The power handlers overwrite ResultCode and
            // ResultDescription only on failure, and their bool return values are not used here.
            TaskResults taskResults = new TaskResults(connection.NetworkAddress, TaskResultCode.SUCCESS);

            IWSManClient wsmanClient = GetWsManClient(connection);
            if (wsmanClient != null)
            {
                switch (command.PowerCommand)
                {
                    case PowerCommand.GetPowerState: GetSystemPowerStateCommand(wsmanClient, connection, taskResults); break;
                    // A plain PowerOff request is routed through the variant that first wakes a
                    // sleeping or hibernating system. AMTPowerOff is not used from here.
                    case PowerCommand.PowerOff: AMTPowerOffWithIntermediateAMTPowerOn(wsmanClient, connection, taskResults); break;
                    case PowerCommand.PowerOn: AMTPowerOn(wsmanClient, connection, taskResults); break;
                    // The true flag is passed to the graceful handlers, which are defined in
                    // another part of this partial class.
                    case PowerCommand.SoftOff: GracefulShutdown(wsmanClient, connection, taskResults, true); break;
                    case PowerCommand.SoftReboot: GracefulReboot(wsmanClient, connection, taskResults, true); break;
                    default:
                        taskResults.ResultCode = TaskResultCode.ERROR_BADCONFIGURATION;
                        taskResults.ResultDescription = ResultDescription.Default.BAD_CONFIGURATION;
                        Log.Write(LogLevelEnum.Error, "EXECUT-MPR2: Undefined power command: " + command.PowerCommand);
                        break;
                }
            }
            else
            {
                // This is returned when no WS-Management client could be built for the connection.
                // No power command is attempted in that case.
                taskResults.ResultCode = TaskResultCode.TORRITIX_WSMAN_CLIENT_UNAVAILABLE;
                taskResults.ResultDescription = ResultDescription.Default.CLIENT_UNAVAILABLE;
            }

            Log.Write(LogLevelEnum.Debug, "EXECUT-MPR3: Exiting ManagePower with taskResults : " + taskResults.ToString());
            return taskResults;
        }

        #endregion

        /// <summary>
        /// Determines whether the client system supports the AMT Graceful Shutdown command.
        /// </summary>
        /// <param name="wsmanClient">Provides the IWSManClient to execute the command for</param>
        /// <returns>Returns if the client system supports AMT Graceful shutdown command.</returns>
        private static bool IsAMTGracefulShutdownSupported(IWSManClient wsmanClient)
        {
            bool functionSucceeded = false;
            // Support is decided by firmware version alone. An empty or null version is taken to
            // mean the operation is not supported.
            string firmwareVersion = GetFwVersion(wsmanClient);
            if (!string.IsNullOrEmpty(firmwareVersion))
            {
                Log.Write(LogLevelEnum.Debug, "EXECUT-IGS1: firmwareVersion = " + firmwareVersion);
                // This compares by System.Version. For example, "11.0.0" is at least 9.0 and
                // passes, while "8.1" does not. The string must hold at least major.minor, or the
                // Version constructor throws.
                if (new Version(firmwareVersion).CompareTo(new System.Version("9.0")) >= 0)
                {
                    Log.Write(LogLevelEnum.Debug, "EXECUT-IGS2: : System supports the AMT graceful shutdown operation");
                    functionSucceeded = true;
                }
                else
                {
                    Log.Write(LogLevelEnum.Debug, "EXECUT-IGS3: System does not appear to support the AMT graceful shutdown operation");
                }
            }
            else
            {
                Log.Write(LogLevelEnum.Debug, "EXECUT-IGS4: Firmware version is null or empty. Assuming that system does not support the AMT graceful shutdown operation");
            }

            return functionSucceeded;
        }

        /// <summary>
        /// Determines whether the client system supports the AMT Graceful Reboot command.
        /// </summary>
        /// <param name="wsmanClient">Provides the IWSManClient to execute the command for</param>
        /// <returns>Returns true if the client system supports AMT Graceful reboot command; otherwise false.</returns>
        private static bool IsAMTGracefulRebootSupported(IWSManClient wsmanClient)
        {
            bool functionSucceeded = false;
            string firmwareVersion = GetFwVersion(wsmanClient);
            if (!string.IsNullOrEmpty(firmwareVersion))
            {
                Log.Write(LogLevelEnum.Debug, "EXECUT-IRS1: firmwareVersion = " + firmwareVersion);
                // This uses the same 9.0 threshold as the graceful shutdown check.
                if (new Version(firmwareVersion).CompareTo(new System.Version("9.0")) >= 0)
                {
                    Log.Write(LogLevelEnum.Debug, "EXECUT-IRS2: System supports the AMT graceful reboot operation");
                    functionSucceeded = true;
                }
                else
                {
                    Log.Write(LogLevelEnum.Debug, "EXECUT-IRS3: System does not appear to support the AMT graceful reboot operation");
                }
            }
            else
            {
                Log.Write(LogLevelEnum.Debug, "EXECUT-IRS4: Firmware version is null or empty. Assuming that system does not support the AMT graceful reboot operation");
            }

            return functionSucceeded;
        }

        /// <summary>
        /// Returns the system power state from the client system using wsmanClient.
        /// </summary>
        /// <param name="wsmanClient">Provides the IWSManClient to execute the command for.</param>
        /// <returns>PowerState containing the system power state.  PowerState.Unknown if the state was not available.</returns>
        private static PowerState GetPowerState(IWSManClient wsmanClient)
        {
            // Unknown is returned when the host or the service is not found, when PowerState is
            // absent, or when reading or converting it throws.
            PowerState powerState = PowerState.Unknown;

            //Discover Managed Host
            CimReference hostRef = AssociationTraversalTypedUtils.DiscoverManagedHost(wsmanClient);
            if (hostRef != null)
            {
                CIM_AssociatedPowerManagementService pmService = (CIM_AssociatedPowerManagementService)AssociationTraversalTypedUtils.GetAssociation(wsmanClient, hostRef, typeof (CIM_AssociatedPowerManagementService));
                if (pmService != null)
                {
                    try
                    {
                        if (pmService.PowerStateExist)
                        {
                            // Enum.ToObject accepts any numeric value, so a state number with no
                            // named PowerState member still converts without error.
                            powerState = (PowerState) Enum.ToObject(typeof (PowerState),
                                                                    pmService.PowerState);
                        }
                    }
                    catch
                    {
                        powerState = PowerState.Unknown;
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.Error, "EXECUT-GPS1: Error accessing power management service for host: " + wsmanClient.Connection.Host);
                }
            }
            else
            {
                Log.Write(LogLevelEnum.Error, "EXECUT-GPS2: Error accessing power state service for host: " + wsmanClient.Connection.Host);
            }

            return powerState;
        }
        
        /// <summary>
        /// Default change power state function for the active system. Performs wsmanClient enumeration
        /// to invoke the power service change.
        /// </summary>
        /// <param name="wsmanClient">Provides the IWSManClient to execute the command for.</param>
        /// <param name="powerState">Target power state.</param>
        /// <param name="taskResults">Provides the TaskResults to populate any errors and return results.</param>
        /// <returns>True if the command was executed successfully. False otherwise.</returns>
        private static bool ChangePowerState(IWSManClient wsmanClient, PowerState powerState, TaskResults taskResults)
        {
            bool functionSucceeded = false;

            // The current state is read here for the log only. It costs an extra round trip and
            // does not affect the request.
            Log.Write(LogLevelEnum.Debug, "EXECUT-CPS1: Current state of [{0}] and requested state of [{1}]", GetPowerState(wsmanClient), powerState);

            //Discover Managed Host
            CimReference hostRef = AssociationTraversalTypedUtils.DiscoverManagedHost(wsmanClient);
            if (hostRef != null)
            {
                // The service is found through CIM_HostedService. GetPowerState above uses
                // CIM_AssociatedPowerManagementService instead.
                CIM_PowerManagementService pmService = (CIM_PowerManagementService)AssociationTraversalTypedUtils.GetAssociated(wsmanClient, hostRef, typeof(CIM_PowerManagementService), typeof(CIM_HostedService));
                if (pmService != null)
                {
                    CimReference jobRef = null;
                    // The PowerState enum value is passed as the CIM requested-state number. The
                    // job reference returned is not used.
                    uint resultCode = pmService.RequestPowerStateChange((ushort?)powerState, hostRef, null, null, out jobRef);
                    // Zero means the request was accepted. It does not mean the system has already
                    // reached the new state; the WaitFor methods poll for that.
                    if (resultCode == 0)
                    {
                        functionSucceeded = true;
                        Log.Write(LogLevelEnum.Debug, "EXECUT-CPS2: Power state change (to {0}) SUCCESSFUL", powerState);
                    }
                    else
                    {
                        taskResults.ResultCode = TaskResultCode.ERROR_UNKNOWN;
                        taskResults.ResultDescription = ResultDescription.Default.POWER_STATE_CHANGE_ERROR;
                        Log.Write(LogLevelEnum.Error, "EXECUT-CPS3: RequestPowerStateChange returned error code: {0}", resultCode);
                    }
                }
                else
                {
                    taskResults.ResultCode = TaskResultCode.ERROR_UNKNOWN;
                    taskResults.ResultDescription = ResultDescription.Default.POWER_STATE_CHANGE_ERROR;
                    Log.Write(LogLevelEnum.Error, "EXECUT-CPS4: Error accessing power state change service for host: {0}", wsmanClient.Connection.Host);
                }
            }
            else
            {
                taskResults.ResultCode = TaskResultCode.ERROR_UNKNOWN;
                // A missing host reference is reported as a lost connection rather than a service
                // error.
                taskResults.ResultDescription = ResultDescription.Default.LOST_CONNECTION;
                Log.Write(LogLevelEnum.Error, "EXECUT-CPS5: Connection to client system lost for host: {0}", wsmanClient.Connection.Host);
            }
            return functionSucceeded;
        }

        /// <summary>
        /// Default poll and wait function for the active system entering a PowerOff Soft or PowerOff Hard state.
        /// </summary>
        /// <param name="iwsmanClient">Provides the IWsmanConnection to enumerate off of.</param>
        /// <returns>True if the system entered the PowerOff state in time. False otherwise.</returns>
        private static bool WaitForPowerOff(IWsmanConnection iwsmanClient)
        {
            bool functionSucceeded = false;

            // Wait time per attempt ("sleep period per attempt"), in seconds.
            int waitTimePerCheck = Settings.Default.WaitForPowerOffSleepPeriodPerAttempt;
            // The setting is in seconds and Thread.Sleep takes milliseconds. For example, 5
            // becomes 5000.
            int timeoutSleep = waitTimePerCheck * 1000;
            int waitTimeout = Settings.Default.WaitForPowerOffTimeoutPeriod;
            TimeSpan waitTimeoutSpan = TimeSpan.FromSeconds(waitTimeout);

            Log.Write(LogLevelEnum.Error, "EXECUT-WFO1: Verifying that the system enters the PowerOff state...");
            Log.Write(LogLevelEnum.Debug, "EXECUT-WFO2: Max polling time period is {0} seconds", waitTimeout);
            // DateTime.Now is wall-clock time, so a clock change during polling shortens or
            // lengthens the wait.
            DateTime startTime = System.DateTime.Now;
            do
            {
                Log.Write(LogLevelEnum.Error, "EXECUT-WFO3: Pausing for {0} seconds...", waitTimePerCheck);
                // The loop sleeps before each check, so the first state read comes only after one
                // full period.
                System.Threading.Thread.Sleep(timeoutSleep);

                try
                {
                    // An exception while reading the state is logged and polling continues. Only
                    // the timeout ends the loop without success.
                    PowerState currentPowerState = GetSystemPowerState(iwsmanClient);
                    // Both soft and hard off count as powered off.
                    if ((currentPowerState == PowerState.PowerOffSoft) || (currentPowerState == PowerState.PowerOffHard))
                    {
                        Log.Write(LogLevelEnum.Error, "EXECUT-WFO4: System is now in the PowerOff state");                        
                        functionSucceeded = true;
                        break;
                    }
                }
                catch (Exception e)
                {
                    Log.Write(LogLevelEnum.Debug, "EXECUT-WFO5: GetSystemPowerState threw an exception = {0}; continue checking the power state...", e.Message);
                }
            }
            while ((DateTime.Now - startTime) <= waitTimeoutSpan);
            if (!functionSucceeded)
            {
                Log.Write(LogLevelEnum.Error, "EXECUT-WFO6: Exceeded max polling time period of {0} seconds; system failed to transition to the PowerOff state in a timely fashion: returning false", waitTimeout);
            }

            return functionSucceeded;
        }

        /// <summary>
        /// Default poll and wait function for the active system entering the PowerOn state.
        /// </summary>
        /// <param name="iwsmanClient">Provides the IWsmanConnection to enumerate off of.</param>
        /// <returns>True if the system entered the PowerOn state in time. False otherwise.</returns>
        private static bool WaitForPowerOn(IWsmanConnection iwsmanClient)
        {
            bool functionSucceeded = false;

            // Wait time per attempt ("sleep period per attempt"), in seconds.
            int waitTimePerCheck = Settings.Default.WaitForPowerOnSleepPeriodPerAttempt;
            // The setting is converted from seconds to milliseconds, as in WaitForPowerOff.
            int timeoutSleep = waitTimePerCheck * 1000;
            int waitTimeout = Settings.Default.WaitForPowerOnTimeoutPeriod;
            TimeSpan waitTimeoutSpan = TimeSpan.FromSeconds(waitTimeout);

            Log.Write(LogLevelEnum.Error, "EXECUT-WFP1: Verifying that the system enters the PowerOn state...");
            Log.Write(LogLevelEnum.Debug, "EXECUT-WFP2: Max polling time period is {0} seconds", waitTimeout);
            DateTime startTime = System.DateTime.Now;
            do
            {
                Log.Write(LogLevelEnum.Error, "EXECUT-WFP3: Pausing for {0} seconds...", waitTimePerCheck);
                System.Threading.Thread.Sleep(timeoutSleep);

                try
                {
                    PowerState currentPowerState = GetSystemPowerState(iwsmanClient);
                    // Only PowerOn counts as on. Sleep states keep the loop polling.
                    if (currentPowerState == PowerState.PowerOn)
                    {
                        Log.Write(LogLevelEnum.Error, "EXECUT-WFP4: System is now in the PowerOn state");
                        functionSucceeded = true;
                        break;
                    }
                }
                catch (Exception e)
                {
                    Log.Write(LogLevelEnum.Debug, "EXECUT-WFP5: GetSystemPowerState threw an exception = {0}; continue checking the power state...", e.Message);                 
                }
            }
            while ((DateTime.Now - startTime) <= waitTimeoutSpan);
            if (!functionSucceeded)
            {
                Log.Write(LogLevelEnum.Error, "EXECUT-WFP6: Exceeded max polling time period of {0} seconds; system failed to transition to the PowerOn state in a timely fashion: returning false", waitTimeout);
            }

            return functionSucceeded;
        }

        /// <summary>
        /// Returns the system power state for the client system or NULL if the state was not available.
        /// </summary>
        /// <param name="wsmanClient">Provides the IWSManClient to execute the command for.</param>
        /// <param name="connection">Provides the Connection for settings.</param>
        /// <param name="taskResults">Result of the operation.</param>
        /// <returns>True if the command was executed successfully. False otherwise.</returns>
        private static bool GetSystemPowerStateCommand(IWSManClient wsmanClient, Connection connection, TaskResults taskResults)
        {
            bool functionSucceeded = false;
            Log.Write(LogLevelEnum.Debug, "EXECUT-GSC1: Executing GetSystemPowerState command...");

            try
            {
                // Create a new connection rather than re-using the wsman client passed in
                IWsmanConnection iWsmanClient = connection.CreateConnection(connection.NetworkAddress, connection.Username, connection.Password, connection.Tls, connection.Kerberos);

                PowerState powerState = GetSystemPowerState(iWsmanClient);
                
                switch (powerState)
                {
                    case PowerState.PowerOn: taskResults.ResultDescription = ResultDescription.Default.POWER_STATE_S0_POWER_ON; break;
                    case PowerState.SleepLight: taskResults.ResultDescription = ResultDescription.Default.POWER_STATE_S0_SLEEP_LIGHT; break;
                    case PowerState.SleepDeep: taskResults.ResultDescription = ResultDescription.Default.POWER_STATE_S3_SLEEP_DEEP; break;
                    case PowerState.Hibernate: taskResults.ResultDescription = ResultDescription.Default.POWER_STATE_S4_HIBERNATE; break;
                    case PowerState.PowerOffSoft: taskResults.ResultDescription = ResultDescription.Default.POWER_STATE_S5_POWER_OFF_SOFT; break;
                    // Any state not listed, PowerOffHard included, is reported as unknown.
                    default: taskResults.ResultDescription = ResultDescription.Default.POWER_STATE_UNKNOWN; break;
                }
                functionSucceeded = true;
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Error, "EXECUT-GSC2: Exception = {0}", e.Message);
                // A failure to connect or read the state is reported as a bad configuration.
                taskResults.ResultCode = TaskResultCode.ERROR_BADCONFIGURATION;
                taskResults.ResultDescription = ResultDescription.Default.GET_SYSTEM_POWER_STATE_COMMAND_ERROR;                
            }
            Log.Write(LogLevelEnum.Debug, "EXECUT-GSC3: Result Description = " + taskResults.ResultDescription);
            return functionSucceeded;
        }

        /// <summary>
        /// Issues a command to power off the client system using standard AMT PowerAction commands.
        /// </summary>
        /// <param name="wsmanClient">Provides the IWSManClient to execute the command for.</param>
        /// <param name="connection">Connection to use when executing the request.</param>
        /// <param name="taskResults">Result of the operation.</param>
        /// <returns>True if the command was executed successfully. False otherwise.</returns>
        private static bool AMTPowerOff(IWSManClient wsmanClient, Connection connection, TaskResults taskResults)
        {
            Log.Write(LogLevelEnum.Debug, "EXECUT-APO1: Issuing AMTPowerOff command...");

            IWsmanConnection iWsmanClient = connection.CreateConnection(connection.NetworkAddress, connection.Username, connection.Password, connection.Tls, connection.Kerberos);
            
            // The state is read first so that a system that is already off is left alone and
            // reported as success.
            PowerState powerState = GetSystemPowerState(iWsmanClient);
            Log.Write(LogLevelEnum.Debug, "EXECUT-APO2: Current Power State = " + powerState);
            if ((powerState == PowerState.PowerOffSoft) || (powerState == PowerState.PowerOffHard))
            {
                Log.Write(LogLevelEnum.Debug, "EXECUT-APO3: Current power state is {0}, so no powering off needs to be attempted; doing nothing", powerState);
                return true;
            }

            // Soft off is requested even here, where the method is a hard power-off path.
            return ChangeSystemPowerState(iWsmanClient, PowerState.PowerOffSoft, taskResults);
        }

        /// <summary>
        /// Issues a command to power off the client system using standard AMT PowerAction commands, pausing between commands to
        /// perform an intermediate PowerOn command.
        /// </summary>
        /// <param name="wsmanClient">Provides the IWSManClient to execute the command for.</param>
        /// <param name="connection">Connection to use when executing the request.</param>
        /// <param name="taskResults">Result of the operation.</param>
        /// <returns>True if the command was executed successfully. False otherwise.</returns>
        private static bool AMTPowerOffWithIntermediateAMTPowerOn(IWSManClient wsmanClient, Connection connection, TaskResults taskResults)
        {
            Log.Write(LogLevelEnum.Debug, "EXECUT-APP1: Issuing AMTPowerOff command, after first powering up system (if needed)...");

            IWsmanConnection iWsmanClient = connection.CreateConnection(connection.NetworkAddress, connection.Username, connection.Password, connection.Tls, connection.Kerberos);

            PowerState powerState = GetSystemPowerState(iWsmanClient);
            Log.Write(LogLevelEnum.Debug, "EXECUT-APP2: Current Power State = " + powerState);
            // A system in S3 or S4 is powered on and confirmed on first, before the off request is
            // sent.
            if ((powerState == PowerState.SleepDeep) || (powerState == PowerState.Hibernate))
            {
                if (!AMTPowerOnPlusPollAndWait(iWsmanClient, powerState, taskResults))
                {
                    Log.Write(LogLevelEnum.Debug, "EXECUT-APP3: AMTPowerOnPlusPollAndWait method failed");
                    return false;
                }
            }

            // powerState still holds the value read before any wake-up. After a successful wake
            // this test is false, and the off request follows.
            if ((powerState == PowerState.PowerOffSoft) || (powerState == PowerState.PowerOffHard))
            {
                Log.Write(LogLevelEnum.Debug, "EXECUT-APP4: Current power state is {0}, so no powering off needs to be attempted; doing nothing", powerState);
                return true;
            }

            // This is reached for PowerOn, light sleep, Unknown, and woken S3/S4 systems.
            return ChangeSystemPowerState(iWsmanClient, PowerState.PowerOffSoft, taskResults);
        }

        /// <summary>
        /// Issues a command to power on the client system using standard AMT PowerAction commands.
        /// </summary>
        /// <param name="wsmanClient">Provides the IWSManClient to execute the command for.</param>
        /// <param name="connection">Connection to use when executing the request.</param>
        /// <param name="taskResults">Result of the operation.</param>
        /// <returns>True if the command was executed successfully. False otherwise.</returns>
        private static bool AMTPowerOn(IWSManClient wsmanClient, Connection connection, TaskResults taskResults)
        {
            Log.Write(LogLevelEnum.Debug, "EXECUT-APN1: Issuing AMTPowerOn command...");

            IWsmanConnection iWsmanClient = connection.CreateConnection(connection.NetworkAddress, connection.Username, connection.Password, connection.Tls, connection.Kerberos);

            // The current state is not checked first, so a system that is already on still
            // receives the PowerOn request.
            return ChangeSystemPowerState(iWsmanClient, PowerState.PowerOn, taskResults);
        }
    }
}
