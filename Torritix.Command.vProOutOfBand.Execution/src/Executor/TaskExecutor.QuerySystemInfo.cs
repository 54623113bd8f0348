/*
 * Reads identifying hardware data from a target over WS-Management into caller-supplied objects.
 * QuerySystemInfo obtains a client and calls querySystemInfo. That method records the firmware
 * version, then reads the host and domain names, BIOS version and chassis data in that order,
 * stopping at the first read that fails. GetNetworkDeviceInfo and GetProcessorInfo walk CIM
 * associations from the AMT or managed-host reference and append one entry per port or processor
 * to the given collections. Failures are logged rather than thrown, and surface as false results
 * or as codes written into TaskResults.
 */
namespace Torritix.Command.vProOutOfBand.Execution.Executor
{
    using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
    using Torritix.Command.vProOutOfBand.Data.Tasks;
    using Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory;
    using Torritix.Command.vProOutOfBand.Execution.AMTUtils;
    using Torritix.Command.vProOutOfBand.Execution.Properties;
    using Torritix.Command.vProOutOfBand.Defs;
    using Intel.Manageability.Cim;
    using Intel.Manageability.Cim.Typed;
    using Torritix.CommonFramework.Logging;
    using Intel.Manageability.WSManagement;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    internal partial class TaskExecutor : ITaskExecutor
    {
        /// <summary>
        /// Uses the same result-code scheme as QueryIntelManageability, without the manageability
        /// reads. No client gives CLIENT_UNAVAILABLE, and any failed system-info read gives
        /// SYSTEMINFO_ACCESS_ERROR.
        /// </summary>
        public TaskResults QuerySystemInfo(Connection connection, SystemInfo systemInfo)
        {
            Log.Write(LogLevelEnum.TRACE, "EXECUT-QSI1: connection: " + connection);
            // Get the wsman instance
            IWSManClient localWsManClient;
            var taskResults = new TaskResults(connection.NetworkAddress, TaskResultCode.TASK_COMPLETED_SUCCESSFULLY);

            localWsManClient = GetWsManClient(connection);
            if (localWsManClient != null)
            {
                // Query target system info
                if (!querySystemInfo(localWsManClient, systemInfo))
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

            Log.Write(LogLevelEnum.TRACE, "EXECUT-QSI2: taskResults : " + taskResults);
            return taskResults;
        }

        private static bool querySystemInfo(IWSManClient wsmanClient, SystemInfo systemInfo)
        {
            bool retVal = false;

            // Set before, and independently of, the other reads, so it is recorded even when they
            // fail. QueryIntelManageability later uses it for its firmware 6.0 check.
            systemInfo.FirmwareVersion = GetFwVersion(wsmanClient);

            // && stops at the first false, so a host-name failure means this call leaves the BIOS
            // and chassis fields untouched.
            if (GetHostAndDomainName(wsmanClient, systemInfo) &&
                GetBIOSVersion(wsmanClient, systemInfo) &&
                GetChassisInfo(wsmanClient, systemInfo))
            {
                retVal = true;
            }

            return retVal;
        }

        private static bool GetHostAndDomainName(IWSManClient wsmanClient, SystemInfo systemInfo)
        {
            // Each field is copied only when the target reports it, so an absent host or domain
            // name keeps whatever systemInfo already held. Only an exception from creating or
            // reading AMT_GeneralSettings makes this return false.
            bool retVal = true;

            try
            {
                var generalSettings = new AMT_GeneralSettings(wsmanClient);
                generalSettings.Get();

                if (generalSettings.DomainNameExist) systemInfo.DomainName = generalSettings.DomainName;

                if (generalSettings.HostNameExist) systemInfo.HostName = generalSettings.HostName;
            }
            catch
            {
                retVal = false;
                Log.Write(LogLevelEnum.WARNING, "EXECUT-GHD1: Error accesssing AMT_GeneralSettings for host: ", wsmanClient.Connection.Host);
            }

            return retVal;
        }

        private static bool GetBIOSVersion(IWSManClient wsmanClient, SystemInfo systemInfo)
        {
            bool retVal = true;

            try
            {
                CIM_BIOSElement biosElement = new CIM_BIOSElement(wsmanClient);
                biosElement.Get();

                // Copied without an existence check, unlike the host and domain names.
                systemInfo.BiosVersion = biosElement.Version;
            }
            catch
            {
                retVal = false;
                Log.Write(LogLevelEnum.WARNING, "EXECUT-GBV1: Error accesssing CIM_BIOSElement for host: ", wsmanClient.Connection.Host);
            }

            return retVal;
        }

        private static bool GetChassisInfo(IWSManClient wsmanClient, SystemInfo systemInfo)
        {
            // MachineType, MachineModel and AssetTag are reset first. ServiceTag is not reset, so
            // it keeps its earlier value when the chassis reports no serial number.
            systemInfo.MachineType = MachineType.Unknown;
            systemInfo.MachineModel = string.Empty;
            systemInfo.AssetTag = string.Empty;

            // Get the machine type from the CIM_ComputerSystem 'ManagedSystem' instance
            //  Anything other than mobile is treated as desktop
            CIM_ComputerSystem computerSystem = GetCIMComputerSystem(wsmanClient, INSTANCE_MANAGED_SYSTEM);
            if (computerSystem != null)
            {
                // Only the first Dedicated entry is checked: 33 gives Mobile and any other value
                // gives Desktop. An empty array leaves MachineType Unknown without failing, and
                // GetPowerPackage then uses the desktop tables.
                if (computerSystem.Dedicated.Length > 0)
                {
                    if (computerSystem.Dedicated[0] == 33)
                    {
                        systemInfo.MachineType = MachineType.Mobile;
                    }
                    else
                    {
                        systemInfo.MachineType = MachineType.Desktop;
                    }
                }
            }
            else
            {
                Log.Write(LogLevelEnum.TRACE, "EXECUT-GCI1: Unable to access CIM_ComputerSystem 'ManagedSystem' instance");
                return false;
            }


            // Get the managed host reference
            CimReference scopeRef = AssociationTraversalTypedUtils.DiscoverManagedHost(wsmanClient);
            if (scopeRef != null)
            {
                // Get the chassis
                CIM_Chassis chassis = (CIM_Chassis)AssociationTraversalTypedUtils.GetAssociated(wsmanClient, scopeRef, typeof(CIM_Chassis), typeof(CIM_ComputerSystemPackage));
                // The chassis is reached from the managed host through CIM_ComputerSystemPackage.
                // A missing host reference or chassis fails the method, even though MachineType
                // may already be set.
                if (chassis != null)
                {
                    // Get the related properties
                    if (chassis.ModelExist)
                    {
                        systemInfo.MachineModel = chassis.Model.Trim();
                    }

                    if (chassis.SerialNumberExist)
                    {
                        systemInfo.ServiceTag = chassis.SerialNumber.Trim();
                    }

                    // A Tag equal to ASSET_TAG_DEFAULT is treated as unset and leaves AssetTag
                    // empty. The comparison is made before trimming.
                    if (chassis.Tag != ASSET_TAG_DEFAULT)
                    {
                        systemInfo.AssetTag = chassis.Tag.Trim();
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.WARNING, "EXECUT-GCI2: Unable to access CIM_Chassis for host: " + wsmanClient.Connection.Host);
                    return false;
                }
            }
            else
            {
                Log.Write(LogLevelEnum.WARNING, "EXECUT-GCI3: Unable to access managed host for: " + wsmanClient.Connection.Host);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reports through taskResults instead of a return value. No AMT reference gives
        /// CLIENT_UNAVAILABLE with LOST_CONNECTION, and an empty collection at the end gives
        /// NO_NETWORK_INFO.
        /// </summary>
        private static void GetNetworkDeviceInfo(IWSManClient wsmanClient, ICollection<NetworkDeviceInfo> colNetworkDeviceInfo, TaskResults taskResults)
        {
            string intelAMTName = string.Empty;
            CimReference scopeRef = AssociationTraversalTypedUtils.DiscoverIntelAMT(wsmanClient, out intelAMTName);
            if (scopeRef != null)
            {
                // Get the ethernet ports
                Collection<CimBase> ethernetPorts = AssociationTraversalTypedUtils.EnumerateAssociated(
                        wsmanClient,
                        scopeRef,
                        typeof(CIM_EthernetPort),
                        typeof(CIM_SystemDevice));

                if ((ethernetPorts != null) && (ethernetPorts.Count > 0))
                {
                    Collection<CimBase> colPortSettings;
                    AMT_EthernetPortSettings portSettings;
                    NetworkDeviceInfo networkDeviceInfo;
                    foreach (CIM_EthernetPort ethernetPort in ethernetPorts)
                    {
                        // Get the settings of the port
                        colPortSettings = AssociationTraversalTypedUtils.EnumerateAssociated(
                                wsmanClient,
                                ethernetPort.Reference,
                                typeof(AMT_EthernetPortSettings),
                                typeof(CIM_ElementSettingData));

                        if ((colPortSettings != null) && (colPortSettings.Count > 0))
                        {
                            // Only the first settings instance of a port is used. A port without
                            // settings is logged and left out of the collection.
                            portSettings = (AMT_EthernetPortSettings)colPortSettings[0];
                            networkDeviceInfo = new NetworkDeviceInfo();
                            networkDeviceInfo.DeviceID = ethernetPort.DeviceID;

                            if (ethernetPort.LinkTechnologyExist)
                            {
                                networkDeviceInfo.LinkTechnology = (int)ethernetPort.LinkTechnology;
                            }

                            // Speed is reported in bits per second
                            if (ethernetPort.MaxSpeedExist)
                            {
                                // Converts bits per second to whole megabits by integer division;
                                // for example, 1000000000 becomes 1000 and 1500000 becomes 1.
                                networkDeviceInfo.MaxSpeed = (int)(ethernetPort.MaxSpeed / 1000000ul);
                            }

                            // Missing MAC or IP addresses are stored as empty strings rather than
                            // left unset.
                            if (portSettings.MACAddressExist)
                            {
                                networkDeviceInfo.MacAddress = portSettings.MACAddress.Trim();
                            }
                            else
                            {
                                networkDeviceInfo.MacAddress = string.Empty;
                            }

                            if (portSettings.IPAddressExist)
                            {
                                networkDeviceInfo.IpAddress = portSettings.IPAddress.Trim();
                            }
                            else
                            {
                                networkDeviceInfo.IpAddress = string.Empty;
                            }

                            colNetworkDeviceInfo.Add(networkDeviceInfo);
                        }
                        else
                        {
                            Log.Write(LogLevelEnum.TRACE, "EXECUT-GND1: Unable to access AMT_EthernetPortSettings for port ID: " + ethernetPort.DeviceID);
                        }
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.TRACE, "EXECUT-GND2: Unable to access CIM_EthernetPort for host: " + wsmanClient.Connection.Host);
                }

                // Counts the whole collection, so any entries it held before this call also keep
                // the task from failing.
                if (colNetworkDeviceInfo.Count == 0)
                {
                    taskResults.ResultCode = TaskResultCode.TASK_FAILED;
                    taskResults.ResultDescription = ResultDescription.Default.NO_NETWORK_INFO;
                }
            }
            else
            {
                taskResults.ResultCode = TaskResultCode.CLIENT_UNAVAILABLE;
                taskResults.ResultDescription = ResultDescription.Default.LOST_CONNECTION;
            }
        }

        /// <summary>
        /// Processors are listed from the managed host through CIM_SystemDevice. Returns true once
        /// at least one processor has been added.
        /// </summary>
        private static bool GetProcessorInfo(IWSManClient wsmanClient, ICollection<ProcessorInfo> colProcessorInfo)
        {
            bool foundProcessorInfo = false;

            Collection<CimBase> processors = AssociationTraversalTypedUtils.EnumerateAssociated(
                    wsmanClient,
                    AssociationTraversalTypedUtils.DiscoverManagedHost(wsmanClient),
                    typeof(CIM_Processor),
                    typeof(CIM_SystemDevice));

            if ((processors != null) && (processors.Count > 0))
            {

                CIM_Processor processor;
                ProcessorInfo processorInfo;
                foreach (CimBase item in processors)
                {
                    processor = (CIM_Processor)item;
                    processorInfo = new ProcessorInfo();
                    // CurrentClockSpeed is preferred and MaxClockSpeed is the fallback. With
                    // neither, ProcessorSpeed keeps its default.
                    if (processor.CurrentClockSpeedExist)
                    {
                        processorInfo.ProcessorSpeed = (int)processor.CurrentClockSpeed;
                    }
                    else if (processor.MaxClockSpeedExist)
                    {
                        processorInfo.ProcessorSpeed = (int)processor.MaxClockSpeed;
                    }

                    // A family is kept only if ProcessorTypeDictionary knows it; otherwise the
                    // fallback below applies.
                    if (processor.FamilyExist && ProcessorInfo.ProcessorTypeDictionary.ContainsKey((int)processor.Family))
                    {
                        processorInfo.ProcessorType = (int)processor.Family;
                    }
                    else
                    {
                        processorInfo.ProcessorType = 2; //Intel
                    }
                    // The log message indexes the dictionary with the raw family, so the lookup
                    // can throw when the family is unknown. The catch logs that at TRACE, and the
                    // processor is still added.
                    try
                    {
                        Log.Write(LogLevelEnum.WARNING, "EXECUT-GPI2", "Processor information found: processor integer value : " + processorInfo.ProcessorType +
                                "processor family name : " + ProcessorInfo.ProcessorTypeDictionary[(int)processor.Family]);
                    }
                    catch (System.Exception ex)
                    {
                        Log.Write(LogLevelEnum.TRACE, ex, "EXECUT-GPI3");
                    }

                    colProcessorInfo.Add(processorInfo);
                    foundProcessorInfo = true;
                }
            }
            else
            {
                Log.Write(LogLevelEnum.WARNING, "EXECUT-GPI1", "Unable to access CIM_Processor for host: " + wsmanClient.Connection.Host);
            }

            return foundProcessorInfo;
        }
    }
}
