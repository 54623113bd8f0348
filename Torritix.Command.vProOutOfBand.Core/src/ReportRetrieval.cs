/*
 * Builds four per-client reports (Intel Manageability, Provisioning, Battery Health, Hardware
 * Inventory) from report records held in storage, turning each stored record into flat report
 * items. Each public method follows the same path: it turns the clients into a list of network
 * addresses with NetworkAddressFromClients, asks the storage from StorageFacade.GetStorage for
 * records of one report type matching those addresses, casts each record to its concrete type and
 * copies its system info and type-specific fields into new items. The out status starts as Success
 * and is lowered to NoClientDataFound, SucceededWithErrors or Error depending on how many records
 * converted. The methods share no fields, so calls do not depend on one another or on call order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Core.Repository;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.Defs.Reports;
using Torritix.Command.vProOutOfBand.Data.Reports;
using Torritix.Command.vProOutOfBand.Data.Reports.BatteryHealth;
using Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory;
using Torritix.Command.vProOutOfBand.Data.Reports.IntelManageability;
using Torritix.Command.vProOutOfBand.Data.Reports.Provisioning;
using Battery = Torritix.Command.vProOutOfBand.Defs.Battery;


namespace Torritix.Command.vProOutOfBand.Core
{
    /// <summary>
    /// Holds only static methods and no fields, so it keeps no state between report calls.
    /// </summary>
    public class ReportRetrieval
    {
        /// <summary>
        /// Retrieves the full Intel Manageability report
        /// </summary>
        public static ICollection<IntelManageabilityReportItem> GetIntelManageabilityReport(ICollection<Client> clients,out ReportRetrievalStatusType status)
        {
            // The list is created before the try so the caller always gets a non-null collection,
            // even when status ends up as Error; items added before an outer exception stay in the
            // returned list.
            ICollection<IntelManageabilityReportItem> report = new List<IntelManageabilityReportItem>();

            Log.Write(LogLevelEnum.Debug, "CRPTS-GIM1", "Getting Intel Manageability report");
            
            // Status starts optimistic and is only ever lowered below; a run where every record
            // converts leaves it at Success.
            status = ReportRetrievalStatusType.Success;

            // The outer try covers getting storage, building the address list and the fetch; a
            // failure in any of these ends with Error and an empty list. A null clients collection
            // lands here too, because LINQ's Select throws ArgumentNullException on a null source.
            try
            {
                // Get storage facade
                IStorage storage = StorageFacade.GetStorage();

                // Get NetworkAddress list of Clients
                List<string> networkAddresses = NetworkAddressFromClients(clients);

                // Get all the report elements of type IntelManageability from storage
                ICollection<Report> intelManageabilityList = storage.GetReportContent(Report.ReportType.IntelManageability, networkAddresses);

                // An empty result returns early with NoClientDataFound, which callers can tell
                // apart from Error: NoClientDataFound means storage had nothing for these
                // addresses, while Error means records existed but none could be converted.
                if (intelManageabilityList.Count() == 0)
                {
                    Log.Write(LogLevelEnum.Warning, "CRPTS-GIM2", "No data records found");
                    status = ReportRetrievalStatusType.NoClientDataFound;
                    return report;
                }

                // Count on the collection is evaluated again here just for the log message; it is
                // the number of stored records, not the number of items that will be built.
                Log.Write(LogLevelEnum.Debug, "CRPTS-GIM3", String.Format("Processing {0} records", intelManageabilityList.Count().ToString()));

                //convert to Defs format
                bool clientsMissing = false;
                // Each record is converted inside its own try, so one bad record is logged and
                // skipped without stopping the rest of the report.
                foreach (Report imReport in intelManageabilityList)
                {                
                    try
                    {
                        // The casts throw InvalidCastException if storage returns a record that is
                        // not an IntelManageability. A null SystemInfo or IntelManageabilityInfo
                        // throws NullReferenceException at the first field access below. Both are
                        // caught by the inner handler and count as a missing client.
                        SystemInfo clientSystemInfo = ((IntelManageability)imReport).SystemInfo;
                        IntelManageabilityInfo imInfo = ((IntelManageability)imReport).IntelManageabilityInfo;
                        IntelManageabilityReportItem reportItem = new IntelManageabilityReportItem();

                        // The address is rebuilt from HostName and DomainName rather than taken
                        // from the requesting Client, for example "pc01" and "corp" give
                        // "pc01.corp". Because string concatenation treats null as empty, a null
                        // DomainName gives "pc01.".
                        reportItem.NetworkAddress = clientSystemInfo.HostName + "." + clientSystemInfo.DomainName;
                        reportItem.ServiceTag = clientSystemInfo.ServiceTag;
                        reportItem.AssetTag = clientSystemInfo.AssetTag;
                        reportItem.HostName = clientSystemInfo.HostName;
                        reportItem.DomainName = clientSystemInfo.DomainName;
                        reportItem.FirmwareVersion = clientSystemInfo.FirmwareVersion;
                        reportItem.BiosVersion = clientSystemInfo.BiosVersion;
                        reportItem.MachineModel = clientSystemInfo.MachineModel;
                        // Enum.ToObject does not check that the stored integer names a defined
                        // MachineType member, so an unknown code passes through as an unnamed enum
                        // value instead of throwing.
                        reportItem.MachineType = (MachineType)Enum.ToObject(typeof(MachineType), clientSystemInfo.MachineType);
                        reportItem.OsVersion = clientSystemInfo.OsVersion;

                        reportItem.LastUpdated = imInfo.LastUpdated;
                        reportItem.ManagementType = imInfo.ManagementType;
                        reportItem.UserConsent = imInfo.UserConsent;
                        reportItem.UserConsentTimeout = imInfo.UserConsentTimeout;
                        reportItem.KVMEnabled = imInfo.KVMEnabled;
                        reportItem.SolEnabled = imInfo.SolEnabled;
                        reportItem.IderEnabled = imInfo.IderEnabled;
                        reportItem.PowerPackage = imInfo.PowerPackage;

                        // The item is added only after every field has been copied, so an
                        // exception partway through leaves no half-filled item in the report.
                        report.Add(reportItem);
                    }
                    catch (Exception ex)
                    {
                        // The failing record is dropped and the flag is raised; the flag feeds
                        // only the final status decision.
                        Log.Write(LogLevelEnum.Warning, ex, "CRPTS-GIM4");
                        clientsMissing = true;
                    }
                }
                
                // This count can be lower than the record count logged earlier, by the number of
                // records that threw.
                Log.Write(LogLevelEnum.Debug, "CRPTS-GIM5", String.Format("Added {0} report items", report.Count().ToString()));

                // set the status of the function (fully or partial completion)
                if (report.Count() > 0)
                {
                    // Status decision, for example: 5 records with 3 converted and 2 throwing
                    // gives SucceededWithErrors; 5 converted with none throwing keeps Success; 5
                    // records all throwing gives Error from the else branch.
                    if (clientsMissing)
                    {
                        Log.Write(LogLevelEnum.Warning, "CRPTS-GIM6", "Warning: Report item added for at least one client; but also an error ocurred getting data for one of more clients");
                        status = ReportRetrievalStatusType.SucceededWithErrors;
                    }
                }
                else
                {
                    // Reached only when storage returned records but every one of them threw
                    // during conversion.
                    Log.Write(LogLevelEnum.Warning, "CRPTS-GIM7", "Error: Failed to add any report items");
                    status = ReportRetrievalStatusType.Error;
                }
                
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-record handler, mainly from storage access or
                // from building the address list, and reports them as Error.
                Log.Write(LogLevelEnum.Warning, ex, "CRPTS-GIM8");
                status = ReportRetrievalStatusType.Error;
            }

            return report;
        }


        /// <summary>
        /// Retrieves the full Provisioning report
        /// </summary>
        public static ICollection<ProvisioningReportItem> GetProvisioningReport(ICollection<Client> clients, out ReportRetrievalStatusType status)
        {
            // Same structure and status rules as the manageability report; only the concrete
            // record type and the copied fields differ.
            ICollection<ProvisioningReportItem> report = new List<ProvisioningReportItem>();

            Log.Write(LogLevelEnum.Debug, "CRPTS-GPR1", "Getting Provisioning report");

            status = ReportRetrievalStatusType.Success;

            try
            {
                // Get storage facade
                IStorage storage = StorageFacade.GetStorage();

                // Get NetworkAddress list of Clients
                List<string> networkAddresses = NetworkAddressFromClients(clients);

                // Get all the report elements of type Provisioning from storage
                ICollection<Report> provisioningList = storage.GetReportContent(Report.ReportType.Provisioning, networkAddresses);

                // NoClientDataFound here means storage held no Provisioning records for the
                // requested addresses.
                if (provisioningList.Count() == 0)
                {
                    Log.Write(LogLevelEnum.Warning, "CRPTS-GPR2", "No data records found");
                    status = ReportRetrievalStatusType.NoClientDataFound;
                    return report;
                }

                Log.Write(LogLevelEnum.Debug, "CRPTS-GPR3", String.Format("Processing {0} records", provisioningList.Count().ToString()));

                //convert to Defs format
                bool clientsMissing = false;
                // Per-record isolation again: a record that fails the cast or has a null info
                // object is logged, skipped and recorded in clientsMissing.
                foreach (Report provReport in provisioningList)
                {
                    try
                    {
                        // The casts throw InvalidCastException if storage hands back a record of
                        // another report subtype, and the handler below catches it.
                        SystemInfo clientSystemInfo = ((Provisioning)provReport).SystemInfo;
                        ProvisioningInfo provInfo = ((Provisioning)provReport).ProvisioningInfo;
                        ProvisioningReportItem reportItem = new ProvisioningReportItem();

                        // Built from the record's own host and domain names, as in the other
                        // reports, so it can differ in form from the Client address used in the
                        // query.
                        reportItem.NetworkAddress = clientSystemInfo.HostName + "." + clientSystemInfo.DomainName;
                        reportItem.ServiceTag = clientSystemInfo.ServiceTag;
                        reportItem.AssetTag = clientSystemInfo.AssetTag;
                        reportItem.HostName = clientSystemInfo.HostName;
                        reportItem.DomainName = clientSystemInfo.DomainName;
                        reportItem.FirmwareVersion = clientSystemInfo.FirmwareVersion;
                        reportItem.BiosVersion = clientSystemInfo.BiosVersion;
                        reportItem.MachineModel = clientSystemInfo.MachineModel;
                        reportItem.MachineType = (MachineType)Enum.ToObject(typeof(MachineType), clientSystemInfo.MachineType);
                        reportItem.OsVersion = clientSystemInfo.OsVersion;
                        
                        reportItem.LastUpdated = provInfo.LastUpdated;
                        reportItem.Mode = provInfo.Mode; 
                        reportItem.IpAddress = provInfo.IpAddress; 
                        reportItem.Fqdn = provInfo.Fqdn;
                        // The stored ProvDT value is copied unchanged into ProvisionedDateTime.
                        reportItem.ProvisionedDateTime = provInfo.ProvDT;
                        reportItem.Dns = provInfo.Dns;
                        reportItem.HostInitiated = provInfo.HostInitiated;
                        reportItem.HashData = provInfo.HashData;
                        // The stored hashAlgorithm integer is converted without range checking, so
                        // an unknown code becomes an undefined HashAlgorithmType value rather than
                        // an error.
                        reportItem.HashAlgorithm = (HashAlgorithmType)Enum.ToObject(typeof(HashAlgorithmType), provInfo.hashAlgorithm);
                        reportItem.IsDefault = provInfo.IsDefault;
                        reportItem.CaSerialNumber = provInfo.CaSerialNumber;
                        reportItem.TimeValidityPass = provInfo.TimeValidityPass;
                        
                        report.Add(reportItem);
                    }
                    catch (Exception ex)
                    {
                        Log.Write(LogLevelEnum.Warning, ex, "CRPTS-GPR4");
                        clientsMissing = true;
                    }
                }

                // Only items that converted completely are counted, since an item is added after
                // all of its fields have been set.
                Log.Write(LogLevelEnum.Debug, "CRPTS-GPR5", String.Format("Added {0} report items", report.Count().ToString()));

                // set the status of the function (fully or partial completion)
                if (report.Count() > 0)
                {
                    // clientsMissing turns full success into SucceededWithErrors only when at
                    // least one item was produced; when none was, the else branch reports Error
                    // instead.
                    if (clientsMissing)
                    {
                        Log.Write(LogLevelEnum.Warning, "CRPTS-GPR6", "Warning: Report item added for at least one client; but also an error ocurred getting data for one of more clients");
                        status = ReportRetrievalStatusType.SucceededWithErrors;
                    }
                }
                else
                {
                    // Reached only when provisioning records existed but every one failed to
                    // convert.
                    Log.Write(LogLevelEnum.Warning, "CRPTS-GPR7", "Error: Failed to add any report items");
                    status = ReportRetrievalStatusType.Error;
                }
            }
            catch (Exception ex)
            {
                // Storage or address-list failures end here with Error and an empty list.
                Log.Write(LogLevelEnum.Warning, ex, "CRPTS-GPR8");
                status = ReportRetrievalStatusType.Error;
            }

            return report;
        }


        /// <summary>
        /// Retrieves the Battery Health report
        /// </summary>
        public static ICollection<BatteryHealthReportItem> GetBatteryHealthReport(ICollection<Client> clients, out ReportRetrievalStatusType status)
        {
            // Unlike the other reports, this one builds one item per battery rather than one per
            // stored record, so the item count can be larger or smaller than the record count.
            ICollection<BatteryHealthReportItem> report = new List<BatteryHealthReportItem>();

            Log.Write(LogLevelEnum.Debug, "CRPTS-GBH1", "Getting Battery Health report");

            status = ReportRetrievalStatusType.Success;

            try
            {
                // Get storage facade
                IStorage storage = StorageFacade.GetStorage();

                // Get NetworkAddress list of Clients
                List<string> networkAddresses = NetworkAddressFromClients(clients);

                // Get all the report elements of type Battery Health from storage
                ICollection<Report> batteryHealthList = storage.GetReportContent(Report.ReportType.BatteryHealth, networkAddresses);

                // NoClientDataFound here refers to stored BatteryHealth records, not to batteries;
                // a record with zero batteries passes this check.
                if (batteryHealthList.Count() == 0)
                {
                    Log.Write(LogLevelEnum.Warning, "CRPTS-GBH2", "No data records found");
                    status = ReportRetrievalStatusType.NoClientDataFound;
                    return report;
                }

                Log.Write(LogLevelEnum.Debug, "CRPTS-GBH3", String.Format("Processing {0} records", batteryHealthList.Count().ToString()));

                //convert to Defs format
                SystemInfo clientSystemInfo;
                // These are declared outside the loop but reassigned from the current record on
                // each pass, so no values carry over between records.
                ICollection<BatteryInfo> colBatteryInfo;
                bool clientsMissing = false;

                // Each stored record can add zero, one or several items, depending on how many
                // BatteryInfo entries it holds.
                foreach (Report bhReport in batteryHealthList)
                {
                    try
                    {
                        // the platform can have multiple batteries
                        clientSystemInfo = ((BatteryHealth)bhReport).SystemInfo;
                        // A null battery collection makes the inner foreach throw
                        // NullReferenceException, which drops the record and raises
                        // clientsMissing.
                        colBatteryInfo = ((BatteryHealth)bhReport).ColBatteryInfo;
                        // The index restarts for every record and is incremented before use, so
                        // numbering is 1-based per machine: a record with two batteries gives
                        // BatteryIndex 1 and 2.
                        int batteryIndex = 0;

                        // If the second battery of a record throws, the item for the first battery
                        // has already been added and stays in the report, while clientsMissing is
                        // also set, so one machine can be only partly reported.
                        foreach (BatteryInfo batteryInfo in colBatteryInfo)
                        {
                            BatteryHealthReportItem reportItem = new BatteryHealthReportItem();
                            batteryIndex++;
                            // System info fields are copied again into every battery item, so two
                            // batteries on one machine give two items with identical host fields
                            // and different battery fields.
                            reportItem.NetworkAddress = clientSystemInfo.HostName + "." + clientSystemInfo.DomainName;
                            reportItem.ServiceTag = clientSystemInfo.ServiceTag;
                            reportItem.AssetTag = clientSystemInfo.AssetTag;
                            reportItem.HostName = clientSystemInfo.HostName;
                            reportItem.DomainName = clientSystemInfo.DomainName;
                            reportItem.FirmwareVersion = clientSystemInfo.FirmwareVersion;
                            reportItem.BiosVersion = clientSystemInfo.BiosVersion;
                            reportItem.MachineModel = clientSystemInfo.MachineModel;
                            reportItem.MachineType = (MachineType)Enum.ToObject(typeof(MachineType), clientSystemInfo.MachineType);
                            reportItem.OsVersion = clientSystemInfo.OsVersion;

                            reportItem.LastUpdated = batteryInfo.LastUpdated;
                            reportItem.BatteryIndex = batteryIndex;
                            reportItem.DeviceID = batteryInfo.DeviceID;
                            reportItem.ElementName = batteryInfo.ElementName; 
                            // All battery enum conversions use Enum.ToObject without checking that
                            // the value is defined, so unknown codes from storage pass through as
                            // unnamed values instead of failing the record.
                            reportItem.Chemistry = (Battery.Chemistry)Enum.ToObject(typeof(Battery.Chemistry), batteryInfo.chemistry);
                            reportItem.DesignCapacity = batteryInfo.DesignCapacity;
                            reportItem.FullChargeCapacity = batteryInfo.FullChargeCapacity;
                            reportItem.OpStatus = (Battery.OperationalStatus)Enum.ToObject(typeof(Battery.OperationalStatus), batteryInfo.OpStatus);
                            reportItem.HealthState = (Battery.HealthState)Enum.ToObject(typeof(Battery.HealthState), batteryInfo.healthState); 
                            reportItem.EnabledState = (Battery.EnabledState)Enum.ToObject(typeof(Battery.EnabledState), batteryInfo.enabledState);
                            reportItem.RequestedState = (Battery.RequestedState)Enum.ToObject(typeof(Battery.RequestedState), batteryInfo.requestedState); 
                            reportItem.BatteryStatus = (Battery.BatteryStatus)Enum.ToObject(typeof(Battery.BatteryStatus), batteryInfo.batteryStatus);
                            reportItem.ChargingStatus = (Battery.ChargingStatus)Enum.ToObject(typeof(Battery.ChargingStatus), batteryInfo.chargingStatus);
                            reportItem.ChargeRemaining = batteryInfo.ChargeRemaining;
                                                          
                            // Each battery item is added as soon as it is complete, independently
                            // of the other batteries in the same record.
                            report.Add(reportItem);
                        }                                               
                    }
                    catch (Exception ex)
                    {
                        Log.Write(LogLevelEnum.Warning, ex, "CRPTS-GBH4");
                        clientsMissing = true;
                    }
                }

                // Counts battery items, so with two records of two batteries each the log shows 4.
                Log.Write(LogLevelEnum.Debug, "CRPTS-GBH5", String.Format("Added {0} report items", report.Count().ToString()));

                // set the status of the function (fully or partial completion)
                if (report.Count() > 0)
                {
                    // SucceededWithErrors is set when at least one battery item exists and at
                    // least one record threw.
                    if (clientsMissing)
                    {
                        Log.Write(LogLevelEnum.Warning, "CRPTS-GBH6", "Warning: Report item added for at least one client; but also an error ocurred getting data for one of more clients");
                        status = ReportRetrievalStatusType.SucceededWithErrors;
                    }
                }
                else
                {
                    // Also reached without any exception: if every stored record had an empty
                    // battery collection, no items were built and the status is Error even though
                    // clientsMissing is still false.
                    Log.Write(LogLevelEnum.Warning, "CRPTS-GBH7", "Error: Failed to add any report items");
                    status = ReportRetrievalStatusType.Error;
                }
            }
            catch (Exception ex)
            {
                // Failures outside the per-record handler, such as storage access, end with Error.
                Log.Write(LogLevelEnum.Warning, ex, "CRPTS-GBH8");
                status = ReportRetrievalStatusType.Error;
            }

            return report;
        }


        /// <summary>
        /// Retrieves the full Hardware Inventory report
        /// </summary>
        public static ICollection<HardwareInventoryReportItem> GetHardwareInventoryReport(ICollection<Client> clients, out ReportRetrievalStatusType status)
        {
            // One item is built per stored record, with each component type (drives, disks,
            // memory, network devices, processors) flattened into parallel lists on that item.
            ICollection<HardwareInventoryReportItem> report = new List<HardwareInventoryReportItem>();

            Log.Write(LogLevelEnum.Debug, "CRPTS-GHI1", "Getting Hardware Inventory report");

            status = ReportRetrievalStatusType.Success;

            try
            {
                // Get storage facade
                IStorage storage = StorageFacade.GetStorage();

                // Get NetworkAddress list of Clients
                List<string> networkAddresses = NetworkAddressFromClients(clients);

                // Get all the report elements of type Hardware Inventory from storage
                ICollection<Report> hardwareInventoryList = storage.GetReportContent(Report.ReportType.HardwareInventory, networkAddresses);

                // NoClientDataFound here means storage held no HardwareInventory records for the
                // addresses.
                if (hardwareInventoryList.Count() == 0)
                {
                    Log.Write(LogLevelEnum.Warning, "CRPTS-GHI2", "No data records found");
                    status = ReportRetrievalStatusType.NoClientDataFound;
                    return report;
                }

                // The loop below isolates each record as the other reports do; a failure in any
                // component collection drops that whole record, not just the component.
                Log.Write(LogLevelEnum.Debug, "CRPTS-GHI3", String.Format("Processing {0} records", hardwareInventoryList.Count().ToString()));

                //convert to Defs format
                SystemInfo clientSystemInfo;
                // Set by the inner handler and used only to pick SucceededWithErrors over Success
                // at the end.
                bool clientsMissing = false;
                foreach (Report hiReport in hardwareInventoryList)
                {
                    try
                    {
                        // A single cast is reused for all the component collections below; it
                        // throws InvalidCastException for records of another subtype.
                        HardwareInventory item = (HardwareInventory)hiReport;
                        clientSystemInfo = item.SystemInfo;
                        
                        HardwareInventoryReportItem reportItem = new HardwareInventoryReportItem();

                        reportItem.NetworkAddress = clientSystemInfo.HostName + "." + clientSystemInfo.DomainName;
                        reportItem.ServiceTag = clientSystemInfo.ServiceTag;
                        reportItem.AssetTag = clientSystemInfo.AssetTag;
                        reportItem.HostName = clientSystemInfo.HostName;
                        reportItem.DomainName = clientSystemInfo.DomainName;
                        reportItem.FirmwareVersion = clientSystemInfo.FirmwareVersion;
                        reportItem.BiosVersion = clientSystemInfo.BiosVersion;
                        reportItem.MachineModel = clientSystemInfo.MachineModel;
                        reportItem.MachineType = (MachineType)Enum.ToObject(typeof(MachineType), clientSystemInfo.MachineType);
                        reportItem.OsVersion = clientSystemInfo.OsVersion;

                        // Unlike the other reports, the timestamp comes from SystemInfo, since
                        // this record type has no separate info object for it.
                        reportItem.LastUpdated = clientSystemInfo.LastUpdated;

                        // An empty CD/DVD collection yields an empty list rather than null, while
                        // a null collection throws in the foreach and drops the record.
                        ICollection<string> cdDvdModelList = new List<string>();
                        foreach (CdDvdInfo cdDvdInfo in item.ColCdDvdInfo)
                        {
                            string cdDvdModel = cdDvdInfo.CdDvdModel;
                            cdDvdModelList.Add(cdDvdModel);
                        }
                        reportItem.CdDvdModelList = cdDvdModelList;
                        
                        // Size and model lists are filled in the same loop, so index i in both
                        // refers to the same disk; for example, two disks give two-element lists
                        // whose first entries describe the first disk.
                        ICollection<string> hddModelList = new List<string>();
                        ICollection<int> hddSizeList = new List<int>();
                        foreach (HddInfo hddInfo in item.ColHddInfo)
                        {
                            string hddModel = hddInfo.HddModel;
                            int hddSize = hddInfo.HddSize; 
                            hddModelList.Add(hddModel);
                            hddSizeList.Add(hddSize);
                        }
                        reportItem.HddModelList = hddModelList;
                        reportItem.HddSizeList = hddSizeList;

                        ICollection<int> memorySizeList = new List<int>();
                        ICollection<int> memorySpeedList = new List<int>();
                        ICollection<MemoryType> memoryTypeList = new List<MemoryType>();
                        // Size, speed and type lists stay aligned by index in the same way, one
                        // entry per memory module in storage order.
                        foreach (MemoryInfo memoryInfo in item.ColMemoryInfo)
                        {
                            int memorySize = memoryInfo.MemorySize;
                            int memorySpeed = memoryInfo.MemorySpeed;
                            // The stored memoryType code is converted without range checking, like
                            // the other enum conversions in this class.
                            MemoryType memoryType = (MemoryType)Enum.ToObject(typeof(MemoryType), memoryInfo.memoryType);
                            memorySizeList.Add(memorySize);
                            memorySpeedList.Add(memorySpeed);
                            memoryTypeList.Add(memoryType);
                        }
                        reportItem.MemorySizeList = memorySizeList;
                        reportItem.MemorySpeedList = memorySpeedList;
                        reportItem.MemoryTypeList = memoryTypeList;

                        ICollection<string> deviceIDList = new List<string>();
                        ICollection<NetworkLinkTech> linkTechnologyList = new List<NetworkLinkTech>();
                        ICollection<int> maxSpeedList = new List<int>();
                        ICollection<string> macAddressList = new List<string>();
                        ICollection<string> ipAddressList = new List<string>();
                        // Five parallel lists are filled per network device, so device i's ID,
                        // link technology, speed, MAC and IP all sit at index i.
                        foreach (NetworkDeviceInfo networkDeviceInfo in item.ColNetworkDeviceInfo)
                        {
                            string deviceID = networkDeviceInfo.DeviceID;
                            NetworkLinkTech linkTechnology = (NetworkLinkTech)Enum.ToObject(typeof(NetworkLinkTech), networkDeviceInfo.LinkTechnology);
                            int maxSpeed = networkDeviceInfo.MaxSpeed;
                            string macAddress = networkDeviceInfo.MacAddress;
                            string ipAddress = networkDeviceInfo.IpAddress;
                            deviceIDList.Add(deviceID);
                            linkTechnologyList.Add(linkTechnology);
                            maxSpeedList.Add(maxSpeed);
                            macAddressList.Add(macAddress);
                            ipAddressList.Add(ipAddress);
                        }
                        reportItem.DeviceIDList = deviceIDList;
                        reportItem.LinkTechnologyList = linkTechnologyList;
                        reportItem.MaxSpeedList = maxSpeedList;
                        reportItem.MacAddressList = macAddressList;
                        reportItem.IpAddressList = ipAddressList;

                        ICollection<CpuType> processorTypeList = new List<CpuType>();
                        ICollection<int> processorSpeedList = new List<int>();
                        // Processor type and speed lists are aligned by index, one entry per
                        // stored processor.
                        foreach (ProcessorInfo processorInfo in item.ColProcessorInfo)
                        {
                            CpuType processorType = (CpuType)Enum.ToObject(typeof(CpuType), processorInfo.ProcessorType);
                            int processorSpeed = processorInfo.ProcessorSpeed;
                            processorTypeList.Add(processorType);
                            processorSpeedList.Add(processorSpeed);
                        }
                        reportItem.ProcessorTypeList = processorTypeList;
                        reportItem.ProcessorSpeedList = processorSpeedList;
                        
                        // The item is added only after all five component groups converted, so an
                        // exception in any group leaves no partial item for that machine.
                        report.Add(reportItem);
                    }
                    catch (Exception ex)
                    {
                        Log.Write(LogLevelEnum.Warning, ex, "CRPTS-GHI4");
                        clientsMissing = true;
                    }
                }

                // The count equals the number of records that converted, since each record yields
                // exactly one item here.
                Log.Write(LogLevelEnum.Debug, "CRPTS-GHI5", String.Format("Added {0} report items", report.Count().ToString()));

                // set the status of the function (fully or partial completion)
                if (report.Count() > 0)
                {
                    // The same rule as the other reports: some items plus some failed records give
                    // SucceededWithErrors.
                    if (clientsMissing)
                    {
                        Log.Write(LogLevelEnum.Warning, "CRPTS-GHI6", "Warning: Report item added for at least one client; but also an error ocurred getting data for one of more clients");
                        status = ReportRetrievalStatusType.SucceededWithErrors;
                    }
                }
                else
                {
                    // Reached only when hardware records existed but every one threw while
                    // converting.
                    Log.Write(LogLevelEnum.Warning, "CRPTS-GHI7", "Error: Failed to add any report items");
                    status = ReportRetrievalStatusType.Error;
                }
            }
            catch (Exception ex)
            {
                // Storage or address-list failures end here with Error and an empty list.
                Log.Write(LogLevelEnum.Warning, ex, "CRPTS-GHI8");
                status = ReportRetrievalStatusType.Error;
            }

            return report;
        }
        

        /// <summary>
        /// Projects clients to their NetworkAddress values in enumeration order, keeping duplicates
        /// and null addresses unchanged. A null clients collection makes Select throw
        /// ArgumentNullException, and a null element throws NullReferenceException when ToList
        /// runs; both reach the callers' outer catch and become Error.
        /// </summary>
        private static List<string> NetworkAddressFromClients(ICollection<Client> clients)
        {
            Log.Write(LogLevelEnum.Debug, "CRPTS-NFC1", "returning clients list ");

            // ToList forces the projection here, so any failure surfaces inside this call rather
            // than later inside the storage query.
            return clients.Select(c => c.NetworkAddress).ToList();
        }
    }
}
