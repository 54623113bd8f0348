/*
 * Gathers a target's manageability state over WS-Management, fills the caller's SystemInfo and
 * IntelManageabilityInfo objects, and reports the outcome as a TaskResults code.
 * QueryIntelManageability drives the work. It gets a client and runs querySystemInfo, which sets
 * FirmwareVersion and MachineType. It then reads the management type, the redirection flags and
 * the power package, and adds KVM and user-consent data only for AMT-mode targets on firmware 6.0
 * or later. Each Get*Service/Get*SettingData helper wraps one CIM Get in a try and returns null on
 * failure. The Get* readers turn that null into a false result, which the caller maps to a failure
 * code.
 */
namespace Torritix.Command.vProOutOfBand.Execution.Executor
{
    using Torritix.Command.vProOutOfBand.Data.Reports.IntelManageability;
    using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
    using Torritix.Command.vProOutOfBand.Data.Tasks;
    using Torritix.Command.vProOutOfBand.Execution.AMTUtils;
    using Torritix.Command.vProOutOfBand.Execution.Properties;
    using Torritix.CommonFramework.Logging;
    using Torritix.Command.vProOutOfBand.Defs;
    using Intel.Manageability.Cim;
    using Intel.Manageability.Cim.Typed;
    using Intel.Manageability.WSManagement;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    internal partial class TaskExecutor : ITaskExecutor
    {
 #region Query Intel Manageability implementation section

        /// <summary>
        /// Result codes are checked in order: no client gives CLIENT_UNAVAILABLE, a failed
        /// system-info read gives SYSTEMINFO_ACCESS_ERROR, and a failed manageability read gives
        /// MANAGEABILITY_ACCESS_ERROR. Otherwise the success code set at construction stands. Both
        /// info objects are filled in place, so after a failure they may be partly written.
        /// </summary>
        public TaskResults QueryIntelManageability(Connection connection, SystemInfo systemInfo, IntelManageabilityInfo intelManageabilityInfo)
        {
            Log.Write(LogLevelEnum.TRACE, "EXECUT-QIM1: connection: " + connection + Log.STR_DELIM + "systemInfo: " + systemInfo);
            // Get the wsman instance
            IWSManClient localWsManClient;
            // Starts as success and is overwritten only on a failure branch below, so any path
            // that reaches the return without taking one reports success.
            var taskResults = new TaskResults(connection.NetworkAddress, TaskResultCode.TASK_COMPLETED_SUCCESSFULLY);

            localWsManClient = GetWsManClient(connection);
            // A null client means no connection could be made, so nothing else is queried.
            if (localWsManClient != null)
            {
                // Query target system info
                if (querySystemInfo(localWsManClient, systemInfo))
                {
                    // Get the manageability info
                    if (!GetManagementType(localWsManClient, intelManageabilityInfo) ||
                        !GetRedirectionSettings(localWsManClient, intelManageabilityInfo) ||
                        !GetPowerPackage(localWsManClient, systemInfo, intelManageabilityInfo))
                    {
                        // The three reads are joined with ||, so the first one to return false
                        // stops the rest. For example, an Unknown management type skips the
                        // redirection and power reads, and this call leaves those fields unset.
                        taskResults.ResultCode = TaskResultCode.TASK_FAILED;
                        taskResults.ResultDescription = ResultDescription.Default.MANAGEABILITY_ACCESS_ERROR;
                    }

                    else if (intelManageabilityInfo.ManagementType == ManagementType.AMT)
                    {
                        // Assume KVM/user consent 'disabled'
                        intelManageabilityInfo.KVMEnabled = false;
                        // These presets are what a target below firmware 6.0, or with no firmware
                        // version, ends up reporting. Standard-mode targets skip this branch and
                        // keep whatever the object already held.
                        intelManageabilityInfo.UserConsent = UserConsent.None;
                        intelManageabilityInfo.UserConsentTimeout = 0;

                        // currecnt firmware version
                        if (!string.IsNullOrEmpty(systemInfo.FirmwareVersion))
                        {
                            // Get the KVM status if on v6.0 or later
                            if (new System.Version(systemInfo.FirmwareVersion).CompareTo(new System.Version("6.0")) >= 0)
                            {
                                // System.Version compares component by component: "5.1" is below
                                // 6.0 and skips this, while "11.8" is above it because 11 > 6.
                                // Both calls' return values are ignored, so a failed read just
                                // leaves the presets set above.
                                GetKVMEnabled(localWsManClient, intelManageabilityInfo);
                                GetUserConsent(localWsManClient, intelManageabilityInfo);
                            }
                        }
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

            Log.Write(LogLevelEnum.TRACE, "EXECUT-QIM2: taskResults : " + taskResults);
            return taskResults;
        }

 #endregion

#region Variables and helper methods for Intel Manageability
        /// <summary>
        /// Returns the CIM ComputerSystem instance that represents the 
        /// target's manageability mode
        /// </summary>
        /// <param name="wsmanClient">WSMan client object</param>
        /// <returns>Management type</returns>
        public static ManagementType GetManagementType(IWSManClient wsmanClient)
        {
            CIM_ComputerSystem.CimKeys keys;
            Collection<CIM_ComputerSystem> colComputerSystem;

            // Enumeration is filtered by the INTEL_AMT name key. Any exception is logged and
            // treated the same as getting no instances.
            try
            {
                // Try to enumerate the CIM_ComputerSystem instance with Name = 'Intel(r) AMT'
                keys = new CIM_ComputerSystem.CimKeys();
                keys.Name = INTEL_AMT;
                colComputerSystem = CIM_ComputerSystem.Enumerate(wsmanClient, keys);
            }
            catch (System.Exception error)
            {
                colComputerSystem = null;
                Log.Write(LogLevelEnum.TRACE, "EXECUT-GMT1: Unable to enumerate CIM_ComputerSystem");
                Log.Write(LogLevelEnum.TRACE, error, "");
            }

            if (colComputerSystem != null)
            {
                // The first instance whose ElementName equals one of the two constants decides the
                // mode. Instances matching neither are skipped.
                foreach (CIM_ComputerSystem computerSystem in colComputerSystem)
                {
                    if (computerSystem.ElementName == MANAGEABILITY_STANDARD)
                    {
                        return ManagementType.Standard;
                    }
                    if (computerSystem.ElementName == MANAGEABILITY_AMT)
                    {
                        return ManagementType.AMT;
                    }
                }
            }

            // Reached when enumeration threw, returned null or empty, or no ElementName matched.
            // The private overload below treats this value as failure.
            return ManagementType.Unknown;
        }

        /// <summary>
        /// Overload taking the info object: it stores the mode and succeeds only for Standard or
        /// AMT, so an Unknown target fails the whole query.
        /// </summary>
        private static bool GetManagementType(IWSManClient wsmanClient, IntelManageabilityInfo intelManageabilityInfo)
        {
            intelManageabilityInfo.ManagementType = TaskExecutor.GetManagementType(wsmanClient);
            return (intelManageabilityInfo.ManagementType != ManagementType.Unknown);
        }

        /// <summary>
        /// Returns the KVM enabled status on the target
        /// </summary>
        /// <param name="wsmanClient">WSMan client object</param>
        /// <param name="intelManageabilityInfo">Intel Manageability data container</param>
        private static bool GetKVMEnabled(IWSManClient wsmanClient, IntelManageabilityInfo intelManageabilityInfo)
        {
            // Succeeds only when the KVM setting data was read and its EnabledByMEBx property is
            // present. Otherwise KVMEnabled keeps its prior value, which QueryIntelManageability
            // presets to false.
            bool retVal = false;
            var kvmSettingData = GetKVMRedirectionSettingData(wsmanClient);
            if ((kvmSettingData != null) && kvmSettingData.EnabledByMEBxExist)
            {
                intelManageabilityInfo.KVMEnabled = kvmSettingData.EnabledByMEBx;
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Returns an IPS_KVMRedirectionSettingData typed class using CIM
        /// </summary>
        /// <param name="wsmanClient">WSMan client object</param>
        private static IPS_KVMRedirectionSettingData GetKVMRedirectionSettingData(IWSManClient wsmanClient)
        {
            IPS_KVMRedirectionSettingData retVal = null;

            // Get the KVM settings container
            try
            {
                // Get fills the new instance from the target. If construction or Get throws, the
                // catch discards the partial object, so callers see either a populated instance or
                // null.
                retVal = new IPS_KVMRedirectionSettingData(wsmanClient);
                retVal.Get();
            }
            catch (System.Exception e)
            {
                retVal = null;
                Log.Write(LogLevelEnum.TRACE, "EXECUT-GKR1: Unable to access IPS_KVMRedirectionSettingData instance");
                Log.Write(LogLevelEnum.TRACE, e, "");
            }

            return retVal;
        }

        /// <summary>
        /// Returns the User Consent settings on the target
        /// </summary>
        /// <param name="wsmanClient">WSMan client object</param>
        /// <param name="intelManageabilityInfo">Intel Manageability data container</param>
        private bool GetUserConsent(IWSManClient wsmanClient, IntelManageabilityInfo intelManageabilityInfo)
        {
            // Starts true, so the method succeeds whenever the opt-in service is read. This holds
            // even when OptInRequired is absent or holds a value other than the two mapped below,
            // in which case UserConsent keeps its preset None.
            bool retVal = true;

            // Get the OptInService instance
            var optInService = GetOptInService(wsmanClient);
            if (optInService != null)
            {
                // Get the ConsentMode value
                if (optInService.OptInRequiredExist)
                {
                    // OptInRequired 1 maps to KVM and 0xFFFFFFFF maps to All. No other value
                    // changes UserConsent.
                    if (optInService.OptInRequired == 1)
                    {
                        intelManageabilityInfo.UserConsent = UserConsent.KVM;
                    }
                    else if (optInService.OptInRequired == 0xFFFFFFFF)
                    {
                        intelManageabilityInfo.UserConsent = UserConsent.All;
                    }
                }

                // Get the timeout value
                if (optInService.OptInCodeTimeoutExist)
                {
                    // The timeout is copied only when the target reports it; otherwise the preset
                    // 0 remains.
                    intelManageabilityInfo.UserConsentTimeout = (int)optInService.OptInCodeTimeout;
                }
            }
            else
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Returns an IPS_OptInService typed class using CIM
        /// </summary>
        /// <param name="wsmanClient">WSMan client object</param>
        private static IPS_OptInService GetOptInService(IWSManClient wsmanClient)
        {
            IPS_OptInService retVal = null;

            // Get the IPS_OptInService instance
            try
            {
                // Same pattern as the KVM helper: a null return stands for any failure to build or
                // read the instance, and the exception is logged at TRACE.
                retVal = new IPS_OptInService(wsmanClient);
                retVal.Get();
            }
            catch (System.Exception e)
            {
                retVal = null;
                Log.Write(LogLevelEnum.TRACE, "EXECUT-GOS1: Unable to retrieve an IPS_OptInService instance");
                Log.Write(LogLevelEnum.TRACE, e, "");
            }

            return retVal;
        }

        /// <summary>
        /// Returns the SOL/IDER enabled status on the target
        /// </summary>
        /// <param name="wsmanClient">WSMan client object</param>
        /// <param name="intelManageabilityInfo">Intel Manageability data container</param>
        private static bool GetRedirectionSettings(IWSManClient wsmanClient, IntelManageabilityInfo intelManageabilityInfo)
        {
            // Fails when the redirection service can't be read or its EnabledState is absent.
            // Because the caller chains this with ||, that failure fails the whole manageability
            // query.
            bool retVal = false;

            // Get the AMT_RedirectionService instance
            AMT_RedirectionService redirService = GetRedirectionService(wsmanClient);
            // Both flags are cleared before the read, so a failed or partial read reports SOL and
            // IDER as disabled.
            intelManageabilityInfo.SolEnabled = false;
            intelManageabilityInfo.IderEnabled = false;

            if (redirService != null)
            {
                if (redirService.EnabledStateExist)
                {
                    // Get the SOL status (32770 = SOL enabled, 32771 = IDER and SOL enabled)
                    if ((redirService.EnabledState == 32770) ||
                        (redirService.EnabledState == 32771))
                    {
                        // Example: EnabledState 32771 passes both tests and sets SolEnabled and
                        // IderEnabled. 32770 sets only SOL, and 32769 sets only IDER.
                        intelManageabilityInfo.SolEnabled = true;
                    }

                    // Get the IDER status (32769 = IDER enabled, 32771 = IDER and SOL enabled)
                    if ((redirService.EnabledState == 32769) ||
                        (redirService.EnabledState == 32771))
                    {
                        intelManageabilityInfo.IderEnabled = true;
                    }

                    // Any present EnabledState counts as success, including values that match none
                    // of the three above and leave both flags false.
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns an AMT_RedirectionService typed class using CIM
        /// </summary>
        /// <param name="wsmanClient">WSMan client object</param>
        private static AMT_RedirectionService GetRedirectionService(IWSManClient wsmanClient)
        {
            AMT_RedirectionService retVal = null;

            // Get the AMT_RedirectionService instance
            try
            {
                retVal = new AMT_RedirectionService(wsmanClient);
                retVal.Get();
            }
            catch (System.Exception error)
            {
                retVal = null;
                Log.Write(LogLevelEnum.TRACE, "EXECUT-GRS1: Unable to access AMTRedirectionService");
                Log.Write(LogLevelEnum.TRACE, error, "");
            }

            return retVal;
        }

        /// <summary>
        /// Returns the power scheme settings on the target
        /// </summary>
        /// <param name="wsmanClient">WSMan client object</param>
        /// <param name="systemInfo">System information of the target</param>
        /// <param name="intelManageabilityInfo">Intel Manageability data container</param>
        private static bool GetPowerPackage(IWSManClient wsmanClient, SystemInfo systemInfo, IntelManageabilityInfo intelManageabilityInfo)
        {
            // Returns false only when no current power scheme is found. A scheme GUID that matches
            // no package still returns true, with PowerPackage null.
            bool retVal = true;

            // Get the AMT_SystemPowerScheme instance
            AMT_SystemPowerScheme powerScheme = GetPowerScheme(wsmanClient);
            // Cleared first so that a scheme whose GUID matches no known package reports null
            // rather than a stale value.
            intelManageabilityInfo.PowerPackage = null;

            if (powerScheme != null)
            {
                // Match the current power scheme setting 
                // to the correct power package value
                IDictionary<int, string> powerPackageGUIDs = (systemInfo.MachineType == MachineType.Mobile) ? MobilePowerPackageGUIDs : DesktopPowerPackageGUIDs;
                // Only Mobile selects the mobile tables; Desktop and Unknown machine types both
                // use the desktop ones. MachineType comes from querySystemInfo, so that must run
                // before this.
                IList<string> powerPackages = (systemInfo.MachineType == MachineType.Mobile) ?
                        Data.Tasks.ConfigureIntelManageability.MobilePowerPackages :
                        Data.Tasks.ConfigureIntelManageability.DesktopPowerPackages;

                // Keys of the GUID dictionary double as indexes into the matching package list;
                // for example, a scheme GUID stored under key 2 yields powerPackages[2]. The loop
                // doesn't stop on a match, so if two keys held the same GUID, the one enumerated
                // later would be kept.
                foreach (var key in powerPackageGUIDs.Keys)
                {
                    if (powerPackageGUIDs[key] == powerScheme.SchemeGUID)
                    {
                        intelManageabilityInfo.PowerPackage = powerPackages[key];
                    }
                }

            }
            else
            {
                retVal = false;
                Log.Write(LogLevelEnum.WARNING, "EXECUT-GPP1: Unable to access AMT_SystemPowerScheme");
            }

            return retVal;
        }

        /// <summary>
        /// Returns an AMT_SystemPowerScheme typed class using CIM
        /// </summary>
        /// <param name="wsmanClient">WSMan client object</param>
        private static AMT_SystemPowerScheme GetPowerScheme(IWSManClient wsmanClient)
        {
            // Returns null if Intel AMT can't be discovered, no power schemes are associated with
            // it, or none of them has a current setting-data link.
            AMT_SystemPowerScheme retVal = null;

            // Enumerate the  AMT_SystemPowerScheme instances 
            string intelAMTName = string.Empty;
            CimReference scopeRef = AssociationTraversalTypedUtils.DiscoverIntelAMT(wsmanClient, out intelAMTName);
            if (scopeRef != null)
            {
                // Lists the AMT_SystemPowerScheme instances tied to the AMT system through
                // CIM_ElementSettingData.
                Collection<CimBase> colAMTSystemPowerScheme = AssociationTraversalTypedUtils.EnumerateAssociated(wsmanClient,
                                                                       scopeRef,
                                                                       typeof(AMT_SystemPowerScheme),
                                                                       typeof(CIM_ElementSettingData));
                if ((colAMTSystemPowerScheme != null) && (colAMTSystemPowerScheme.Count > 0))
                {
                    // Find the one that IsCurrent
                    foreach (CimBase powerSchemeItem in colAMTSystemPowerScheme)
                    {
                        AMT_SystemPowerScheme item = (AMT_SystemPowerScheme)powerSchemeItem;

                        // Associate the enumerated AMT_SystemPowerScheme instance to its associated CIM_ElementSettingData instances
                        Collection<CimBase> colCimElementSettingData =
                                AssociationTraversalTypedUtils.EnumerateAssociations(wsmanClient,
                                                                                    item.Reference,
                                                                                    typeof(CIM_ElementSettingData));
                        // For each scheme, the association instances themselves are listed,
                        // because the IsCurrent flag lives on the CIM_ElementSettingData link and
                        // not on the scheme.
                        if ((colCimElementSettingData != null) && (colCimElementSettingData.Count > 0))
                        {
                            // The firmware version is read again for every scheme that has
                            // associations. It selects which of the two ways below is used to read
                            // the current setting.
                            string fwVersion = GetFwVersion(wsmanClient);
                            foreach (CimBase esdItem in colCimElementSettingData)
                            {
                                CIM_ElementSettingData esd = (CIM_ElementSettingData)esdItem;
                                // Each association is tried on its own. A failed Get, or a version
                                // string System.Version can't parse, is caught and logged, and the
                                // next association is tried.
                                try
                                {
                                    // On firmware 5.1 or later the current setting must also point to an AMT_SystemPowerScheme
                                    // and is read into a new instance.
                                    if (!string.IsNullOrEmpty(fwVersion) && new System.Version(fwVersion).CompareTo(new System.Version("5.1")) >= 0)
                                    {
                                        // On 5.1 or later (e.g. "5.1" or "6.2"), a current link
                                        // counts only if its SettingData reference carries the
                                        // AMT_SystemPowerScheme resource URI. The target's data is
                                        // then read into a fresh instance.
                                        if (esd.IsCurrentExist && esd.IsCurrent == 1)
                                        {
                                            if (esd.SettingData.referenceParameters.ResourceURI.Equals("http://intel.com/wbem/wscim/1/amt-schema/1/AMT_SystemPowerScheme"))
                                            {
                                                retVal = new AMT_SystemPowerScheme(wsmanClient);
                                                retVal.Get(esd.SettingData);
                                                // break leaves only the association loop. The outer
                                                // loop goes on, so a later scheme with a current
                                                // link replaces retVal.
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Before 5.1, or with no version, the first current link
                                        // is read into the enumerated scheme object itself,
                                        // overwriting its properties.
                                        if (esd.IsCurrentExist && esd.IsCurrent == 1)
                                        {
                                            item.Get(esd.SettingData);
                                            retVal = item;
                                            break;
                                        }
                                    }
                                }
                                catch (System.Exception error)
                                {
                                    Log.Write(LogLevelEnum.TRACE, "EXECUT-GPM1: Unable to access AMT_SystemPowerScheme");
                                    Log.Write(LogLevelEnum.TRACE, error, "");
                                }
                            }
                        }
                        else
                        {
                            Log.Write(LogLevelEnum.TRACE, "EXECUT-GPM2: Unable to access CIM_ElementSettingData");
                        }
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.TRACE, "EXECUT-GPM3: Unable to access AMT_SystemPowerScheme");
                }
            }

            return retVal;
        }
#endregion
    }
}
