/*
 * Builds tabular reports for a set of managed clients, one report kind per public method. Each
 * report method creates a fresh DataTable with its columns, turns the clients into a list of
 * network addresses, and asks the storage layer for stored records of one report kind for those
 * addresses. It then adds rows to the table by position from each record. Hardware inventory comes
 * in two shapes: a display form that packs multi-valued parts into newline-separated cells over
 * two rows per system, and an export form with comma-separated cells on one row per system.
 * Battery codes are translated through caller-supplied XML mapping documents by GetLocalizedValue,
 * and errors raised inside each try block are logged and rethrown, so no partly filled table is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Data;

using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.Data.Reports;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Data.Utilities;
using Torritix.Command.vProOutOfBand.Core.Types;

using Torritix.Command.vProOutOfBand.Data.Tasks;

using Torritix.Command.vProOutOfBand.Data.Reports.IntelManageability;
using Torritix.Command.vProOutOfBand.Data.Reports.Provisioning;
using Torritix.Command.vProOutOfBand.Data.Reports.BatteryHealth;
using Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory;

using Torritix.CommonFramework.Logging;

using Report = Torritix.Command.vProOutOfBand.Core.Types.Report;
using DataReport = Torritix.Command.vProOutOfBand.Data.Reports.Report;
using ReportType = Torritix.Command.vProOutOfBand.Data.Reports.Report.ReportType;

namespace Torritix.Command.vProOutOfBand.Core.Repository
{
    /// <summary>
    /// All members are static; the only shared state is the set of selector delegate fields,
    /// assigned at type initialisation and not reassigned anywhere in this class.
    /// </summary>
    public class ReportFacade
    {
        /// <summary>
        /// Convert a Data.DataTable object to a Core.Report object
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static Report ReportFromDataTable(DataTable dt)
        {
            // Wraps a table the caller already built: no columns are added and ReportType is not
            // set here, so the table's shape is kept exactly as passed.
            Log.Write(LogLevelEnum.Trace, "RPOSIT-RDT1", "Init Report ");

            return new Report()
            {
                Data = dt
            };
        }


        #region Create Delegates

        /// <summary>
        /// Selectors used by the display inventory report (GetHardwareInventoryReport); each turns
        /// one hardware part into the text that goes on its own line inside a multi-line cell.
        /// </summary>
        static Func<ProcessorInfo, string> ProcessorTypeSelect = p => p.ProcessorType.ToString();
        static Func<ProcessorInfo, string> ProcessorSpeedSelect = p => p.ProcessorSpeed.ToString();

        /// <summary>
        /// Looks up the display text in MemoryTypeString using the integer value of memoryType, so
        /// that value has to be a valid index into the array.
        /// </summary>
        static Func<MemoryInfo, string> MemoryTechnologySelect = m => MemoryInfo.MemoryTypeString[(int)m.memoryType];
        static Func<MemoryInfo, string> MemorySizeSelect = m => m.MemorySize.ToString();
        static Func<MemoryInfo, string> MemorySpeedSelect = m => m.MemorySpeed.ToString();

        static Func<HddInfo, string> HddModelSelect = h => h.HddModel.ToString();
        static Func<HddInfo, string> HddSizeSelect = h => h.HddSize.ToString();

        static Func<CdDvdInfo, string> CdDvdModelSelect = c => c.CdDvdModel.ToString();

        /// <summary>
        /// Uses the device's own label method rather than DeviceID, unlike DeviceIDSelector used by
        /// the export.
        /// </summary>
        static Func<NetworkDeviceInfo, string> NetworkDeviceIdSelect = n => n.GetDeviceLabel();
        /// <summary>
        /// The text comes from LinkTechnologyDict keyed by LinkTechnology, so every LinkTechnology
        /// value reaching this report needs an entry there.
        /// </summary>
        static Func<NetworkDeviceInfo, string> LinkTechSelect = n => NetworkDeviceInfo.LinkTechnologyDict[n.LinkTechnology];
        static Func<NetworkDeviceInfo, string> NetworkDeviceMaxSpeed = n => n.MaxSpeed.ToString();
        static Func<NetworkDeviceInfo, string> NetworkDeviceMac = n => n.MacAddress.ToString();
        static Func<NetworkDeviceInfo, string> NetworkDeviceIP = n => n.IpAddress.ToString();

        /// <summary>
        /// Selectors used by GetHardwareInventoryReportExport; they call ToString directly, so the
        /// export holds enum names for memory type and link technology where the display report
        /// uses the lookup tables.
        /// </summary>
        static Func<ProcessorInfo, string> ProcessorTypeSelector = p => p.ProcessorType.ToString();
        static Func<ProcessorInfo, string> ProcessorSpeedSelector = p => p.ProcessorSpeed.ToString();

        /// <summary>
        /// Gives the enum member name, whereas MemoryTechnologySelect maps the same field through
        /// MemoryTypeString.
        /// </summary>
        static Func<MemoryInfo, string> MemoryTypeSlector = m => m.memoryType.ToString();
        static Func<MemoryInfo, string> MemorySizeSelector = m => m.MemorySize.ToString();
        static Func<MemoryInfo, string> MemorySpeedSelector = m => m.MemorySpeed.ToString();

    

        static Func<HddInfo, string> HddModelSelector = h => h.HddModel.ToString();
        static Func<HddInfo, string> HddSizeSelector = h => h.HddSize.ToString();

        static Func<CdDvdInfo, string> CdDvdModelSelector = c => c.CdDvdModel.ToString();

        /// <summary>
        /// Exports the raw DeviceID, while the display report shows GetDeviceLabel instead.
        /// </summary>
        static Func<NetworkDeviceInfo, string> DeviceIDSelector = n => n.DeviceID.ToString();
        static Func<NetworkDeviceInfo, string> LinkTechnologySelector = n => n.LinkTechnology.ToString();
        static Func<NetworkDeviceInfo, string> MaxSpeedSelector = n => n.MaxSpeed.ToString();
        static Func<NetworkDeviceInfo, string> MacAddressSelector = n => n.MacAddress.ToString();
        static Func<NetworkDeviceInfo, string> IpAddressSelector = n => n.IpAddress.ToString();

        /// <summary>
        /// Projection used by NetworkAddressFromClients to turn each Client into the key the
        /// storage layer filters on.
        /// </summary>
        static Func<Client, string> NetworkAddressFromClientLambda = c => c.NetworkAddress;

        #endregion

        /// <summary>
        /// Returns the Intel Manageability feature report on the appropriate columns
        /// </summary>
        /// <param name="clients"></param>
        /// <returns></returns>
        public static Report GetIntelManageabilityReport(ICollection<Client> clients)
        {
            Report finalReport = new Report();

            finalReport.Data = new DataTable("HorizontalReport"); // XML will be better handled if a table name is given
            // Columns added by name alone hold strings, so each value later placed in them is
            // stored as text; the column order here must match the position of each value in the
            // array passed to Rows.Add, 13 in all.
            finalReport.Data.Columns.Add("ServiceTag");
            finalReport.Data.Columns.Add("AssetTag");
            finalReport.Data.Columns.Add("HostName");
            finalReport.Data.Columns.Add("DomainName");
            finalReport.Data.Columns.Add("FirmwareVersion");
            finalReport.Data.Columns.Add("ManagementType");
            finalReport.Data.Columns.Add("UserConsent");
            finalReport.Data.Columns.Add("UserConsentTimeout");
            finalReport.Data.Columns.Add("KVMEnabled");
            finalReport.Data.Columns.Add("SOLEnabled");
            finalReport.Data.Columns.Add("IDEREnabled");
            finalReport.Data.Columns.Add("PowerPackage");
            // Typed as DateTime so the record's LastUpdated value is kept as a date rather than
            // converted to text.
            finalReport.Data.Columns.Add("LastUpdated", typeof(DateTime));

            // Build a list of Network Address from the IClient list
            IStorage storage = StorageFacade.GetStorage();

            // Storage is obtained before the try block, so a failure in GetStorage propagates
            // without being logged here.
            try
            {
                var networkAddressList = NetworkAddressFromClients(clients);

                // Every returned record is cast to IntelManageability below; a record of any other
                // runtime type raises InvalidCastException, which the catch block logs and
                // rethrows.
                ICollection<DataReport> reportCollection = storage.GetReportContent(DataReport.ReportType.IntelManageability, networkAddressList);

                // Trace output only; Count() on the collection does not alter what is processed.
                Log.Write(LogLevelEnum.Trace, "RPOSIT-GMR1: reporting on {0} records ", reportCollection.Count().ToString());

                foreach (var report in reportCollection)
                {
                    var systemInfo = ((IntelManageability)report).SystemInfo;
                    var intelManageabilityInfo = ((IntelManageability)report).IntelManageabilityInfo;

                    // One row per stored record. System fields fill the first five columns, and
                    // the manageability flags are converted to strings in column order.
                    finalReport.Data.Rows.Add(new object[] { systemInfo.ServiceTag,
                            systemInfo.AssetTag,
                            systemInfo.HostName,
                            systemInfo.DomainName,
                            systemInfo.FirmwareVersion,
                            intelManageabilityInfo.ManagementType.ToString(),
                            intelManageabilityInfo.UserConsent.ToString(),
                            intelManageabilityInfo.UserConsentTimeout.ToString(),
                            intelManageabilityInfo.KVMEnabled.ToString(),
                            intelManageabilityInfo.SolEnabled.ToString(),
                            intelManageabilityInfo.IderEnabled.ToString(),
                            intelManageabilityInfo.PowerPackage,
                            intelManageabilityInfo.LastUpdated});
                }
            }
            catch (Exception e)
            {
                // Logs the exception and rethrows it, so the caller gets the failure instead of a
                // table with only some rows.
                Logger.LogError(e);
                throw e;
            }

            return finalReport;
        }

        /// <summary>
        /// Returns the Host Provisioning Report on the appropriate columns
        /// </summary>
        /// <returns></returns>
        public static Report GetProvisioningReport(ICollection<Client> clients)
        {
            Report finalReport = new Report();

            // Tags the report so consumers of Report can tell which column layout Data has.
            finalReport.ReportType = ReportType.Provisioning;

            // 17 columns; their order must match the 17 values added per record below, with
            // ProvisioningDate and LastUpdated typed DateTime.
            finalReport.Data = new DataTable("HorizontalReport"); // XML will be better handled if a table name is given
            finalReport.Data.Columns.Add("ServiceTag");
            finalReport.Data.Columns.Add("AssetTag");
            finalReport.Data.Columns.Add("HostName");
            finalReport.Data.Columns.Add("DomainName");
            finalReport.Data.Columns.Add("FirmwareVersion");
            finalReport.Data.Columns.Add("Mode");
            finalReport.Data.Columns.Add("IpProvisioningAddress");
            finalReport.Data.Columns.Add("ProvisioningFQDN");
            finalReport.Data.Columns.Add("ProvisioningDate", typeof(DateTime));
            finalReport.Data.Columns.Add("DNS");
            finalReport.Data.Columns.Add("HostInitiated");
            finalReport.Data.Columns.Add("HashData");
            finalReport.Data.Columns.Add("HashAlgorithm");
            finalReport.Data.Columns.Add("IsDefault");
            finalReport.Data.Columns.Add("CASerialNumber");
            finalReport.Data.Columns.Add("TimeValidityPass");
            finalReport.Data.Columns.Add("LastUpdated", typeof(DateTime));

            IStorage storage = StorageFacade.GetStorage();

            try
            {
                var networkAddressList = NetworkAddressFromClients(clients);

                ICollection<DataReport> reportCollection = storage.GetReportContent(DataReport.ReportType.Provisioning, networkAddressList);

                Log.Write(LogLevelEnum.Trace, "RPOSIT-GPR1: reporting on {0} records ", reportCollection.Count().ToString());

                foreach (var report in reportCollection)
                {
                    // Each record from storage must be a Provisioning instance for these casts to
                    // succeed.
                    var systemInfo = ((Provisioning)report).SystemInfo;
                    var provisioningInfo = ((Provisioning)report).ProvisioningInfo;

                    // ProvDT lands in the DateTime-typed ProvisioningDate column, ninth position;
                    // enum and flag fields are converted with ToString before storage.
                    finalReport.Data.Rows.Add(new object[] { systemInfo.ServiceTag,
                            systemInfo.AssetTag,
                            systemInfo.HostName,
                            systemInfo.DomainName,
                            systemInfo.FirmwareVersion,
                            provisioningInfo.Mode.ToString(),
                            provisioningInfo.IpAddress,
                            provisioningInfo.Fqdn,
                            provisioningInfo.ProvDT,
                            provisioningInfo.Dns.ToString(),
                            provisioningInfo.HostInitiated.ToString(),
                            provisioningInfo.HashData,
                            provisioningInfo.hashAlgorithm.ToString(),
                            provisioningInfo.IsDefault.ToString(),
                            provisioningInfo.CaSerialNumber,
                            provisioningInfo.TimeValidityPass.ToString(),
                            provisioningInfo.LastUpdated});
                }
            }
            catch (Exception e)
            {
                // Same log-and-rethrow handling as the other reports.
                Logger.LogError(e);
                throw e;
            }

            return finalReport;
        }

        /// <summary>
        /// Returns the Battery Health Report on the appropriate columns
        /// </summary>
        /// <returns></returns>
        
        public static Report GetBatteryHealthReport(ICollection<Client> clients, XDocument healthStates, XDocument batteryStatusCodes, XDocument batteryChemistries)
        {
            Report finalReport = new Report();

            finalReport.ReportType = ReportType.BatteryHealth;

            // 16 columns; unlike the other reports this one has no AssetTag or FirmwareVersion,
            // and it produces one row per battery rather than one per system.
            finalReport.Data = new DataTable("HorizontalReport"); // XML will be better handled if a table name is given
            finalReport.Data.Columns.Add("ServiceTag");
            finalReport.Data.Columns.Add("HostName");
            finalReport.Data.Columns.Add("DomainName");
            finalReport.Data.Columns.Add("DeviceID");
            finalReport.Data.Columns.Add("ElementName");
            finalReport.Data.Columns.Add("Chemistry");
            finalReport.Data.Columns.Add("DesignCapacity");
            finalReport.Data.Columns.Add("FullChargeCapacity");
            finalReport.Data.Columns.Add("OperationalStatus");
            finalReport.Data.Columns.Add("HealthState");
            finalReport.Data.Columns.Add("EnabledState");
            finalReport.Data.Columns.Add("RequestedState");
            finalReport.Data.Columns.Add("BatteryStatus");
            finalReport.Data.Columns.Add("ChargingStatus");
            finalReport.Data.Columns.Add("ChargeRemaining");
            finalReport.Data.Columns.Add("LastUpdated", typeof(DateTime));

            IStorage storage = StorageFacade.GetStorage();

            try
            {
                var networkAddressList = NetworkAddressFromClients(clients);

                // Records for the requested addresses; each is treated below as a BatteryHealth
                // holding a list of batteries.
                ICollection<DataReport> reportCollection = storage.GetReportContent(DataReport.ReportType.BatteryHealth, networkAddressList);

                Log.Write(LogLevelEnum.Trace, "RPOSIT-GHR1: data records to process: {0} ", reportCollection.Count().ToString());

                foreach (var report in reportCollection)
                {
                    var systemInfo = ((BatteryHealth)report).SystemInfo;

                    // The cast requires ColBatteryInfo to be a List<BatteryInfo> at run time; a
                    // system whose list is empty adds no rows and so does not appear in the report
                    // at all.
                    var batteryInfo = (List<BatteryInfo>)((BatteryHealth)report).ColBatteryInfo;
                    
                    // Counting starts at zero and is incremented before each row, so the first
                    // battery of each system has indexer 1.
                    int indexer = 0;	// Counts the batteries of the current system
					foreach (var batteryRow in batteryInfo)
					{
						indexer ++;
						// System columns and LastUpdated are filled only when indexer is 1.
						// Example: a system with three batteries yields three rows, the first
						// carrying ServiceTag, HostName, DomainName and a date, the next two empty
						// strings and null, so the batteries read as grouped under their system.
						// The date comes from the first battery's HwInfo.LastUpdated, not from
						// systemInfo. Chemistry, HealthState and BatteryStatus are each translated
						// through their own mapping document, and each call rescans that document.
						finalReport.Data.Rows.Add(new object[] {indexer == 1 ? systemInfo.ServiceTag : string.Empty,		// ServiceTag only on the 1st row
                            indexer == 1 ? systemInfo.HostName : string.Empty,		// HostName only on the 1st row
                            indexer == 1 ? systemInfo.DomainName : string.Empty,	// DomainName only on the 1st row
							batteryRow.DeviceID,
							batteryRow.ElementName,
							GetLocalizedValue(batteryRow.chemistry.ToString(), (int)batteryRow.chemistry, batteryChemistries),     // Chemistry
							batteryRow.DesignCapacity,
							batteryRow.FullChargeCapacity,
							batteryRow.OpStatus,
							GetLocalizedValue(batteryRow.healthState.ToString(), (int)batteryRow.healthState, healthStates),        // HealthState
							batteryRow.enabledState,
							batteryRow.requestedState,
							GetLocalizedValue(batteryRow.batteryStatus.ToString(), (int)batteryRow.batteryStatus, batteryStatusCodes),     // BatteryStatus
							batteryRow.chargingStatus,
							batteryRow.ChargeRemaining,
							indexer == 1 ? (DateTime?)((HwInfo)batteryRow).LastUpdated : null
						});
						
					}
                }
            }
            catch (Exception e)
            {
                // Same log-and-rethrow handling as the other reports.
                Logger.LogError(e);
                throw e;
            }

            return finalReport;
        }
    
        
        /// <summary>
        /// Returns the localized value from the XML data file passed
        /// The data value in the database is mapped to the correctly localized value from the mapping
        /// file that is passed to the function.
        /// </summary>
        /// <param name="defaultName">Value to use if no mapping is provided</param>
        /// <param name="enumValue">enum value from which will be checked agains XML 'selValue'</param>
        /// <param name="localizedValues">localized values data</param>
        /// <returns></returns>
        public static string GetLocalizedValue(string defaultName, int enumValue, XDocument localizedValues)
        {
            // Maps a stored numeric code to display text using a caller-supplied XML document of
            // Option elements that carry selValue and display attributes.
            Log.Write(LogLevelEnum.Trace, "RPOSIT-GLV1", "localization");

            // Descendants searches Option elements at any depth. The explicit int conversion of
            // XAttribute throws when an Option lacks selValue or its text is not an integer, so
            // every Option in the document needs a numeric selValue.
            var query = from e in localizedValues.Descendants("Option")
                        where (int)e.Attribute("selValue") == enumValue
                        select e;

            // When several Options share the same selValue, the first in document order wins.
            XElement firstResult = query.FirstOrDefault();

            if (firstResult != null)
            {
                // A matched Option must have a display attribute; its text is returned as is.
                return firstResult.Attribute("display").Value;
            }
            else
            {
                // Example: with Options for selValue 1 and 2 and enumValue 3, nothing matches and
                // the caller's default, the enum member name from ToString, is returned unchanged.
                return defaultName;
            }
            
        }
        
        
        /// <summary>
        /// Returns the Hardware Inventory Report on the appropriate columns
        /// </summary>
        /// <returns></returns>
        public static Report GetHardwareInventoryReport(ICollection<Client> clients)
        {
            Report finalReport = new Report();

            // Both inventory methods use the HardwareInventory type, so ReportType alone does not
            // tell the display layout from the export layout.
            finalReport.ReportType = ReportType.HardwareInventory;

            // 14 columns, but each system fills two rows: a main row and a row of secondary
            // details beneath it.
            finalReport.Data = new DataTable("HorizontalReport"); // XML will be better handled if a table name is given
            finalReport.Data.Columns.Add("ServiceTag");
            finalReport.Data.Columns.Add("HostName");
            finalReport.Data.Columns.Add("DomainName");
            finalReport.Data.Columns.Add("FirmwareVersion");
            finalReport.Data.Columns.Add("ModelNumber");
            finalReport.Data.Columns.Add("ProcessorType");
            finalReport.Data.Columns.Add("MemoryTechnology");
            finalReport.Data.Columns.Add("MemorySize");
            finalReport.Data.Columns.Add("HDModel");
            finalReport.Data.Columns.Add("CDDVDModel");
            finalReport.Data.Columns.Add("NetworkDevice");
            finalReport.Data.Columns.Add("MaximumNetworkSpeed");
            finalReport.Data.Columns.Add("MACAddress");
            finalReport.Data.Columns.Add("LastUpdated", typeof(DateTime));

            IStorage storage = StorageFacade.GetStorage();

            try
            {
                var networkAddressList = NetworkAddressFromClients(clients);

                ICollection<DataReport> reportCollection = storage.GetReportContent(DataReport.ReportType.HardwareInventory, networkAddressList);

                foreach (var report in reportCollection)
                {
                    var hardwareInventory = (HardwareInventory)report;

                    // Create the "collapsed" information for viewing
                    var processors = string.Join(Environment.NewLine, hardwareInventory.ColProcessorInfo.Select(ProcessorTypeSelect).ToArray());
                    // Joined with Environment.NewLine so several parts share one cell, one per
                    // line; for example, two processors give a two-line cell, and an empty
                    // collection gives an empty string. The speed, memory-speed, HDD-size, link
                    // and IP strings appear only on the second row.
                    var processorSpeeds = string.Join(Environment.NewLine, hardwareInventory.ColProcessorInfo.Select(ProcessorSpeedSelect).ToArray());

                    // Uses MemoryTypeString lookup through MemoryTechnologySelect, so these are
                    // display names rather than enum names.
                    var memoryTech = string.Join(Environment.NewLine, hardwareInventory.ColMemoryInfo.Select(MemoryTechnologySelect).ToArray());
                    var memorySizes = string.Join(Environment.NewLine, hardwareInventory.ColMemoryInfo.Select(MemorySizeSelect).ToArray());
                    var memorySpeeds = string.Join(Environment.NewLine, hardwareInventory.ColMemoryInfo.Select(MemorySpeedSelect).ToArray());

                    var hddModels = string.Join(Environment.NewLine, hardwareInventory.ColHddInfo.Select(HddModelSelect).ToArray());
                    var hddSizes = string.Join(Environment.NewLine, hardwareInventory.ColHddInfo.Select(HddSizeSelect).ToArray());

                    var cddvdModels = string.Join(Environment.NewLine, hardwareInventory.ColCdDvdInfo.Select(CdDvdModelSelect).ToArray());

                    // All five network strings come from the same collection in the same order, so
                    // line n of each cell describes the same device.
                    var devIds = string.Join(Environment.NewLine, hardwareInventory.ColNetworkDeviceInfo.Select(NetworkDeviceIdSelect).ToArray());
                    var devTech = string.Join(Environment.NewLine, hardwareInventory.ColNetworkDeviceInfo.Select(LinkTechSelect).ToArray());
                    var devMaxSpeeds = string.Join(Environment.NewLine, hardwareInventory.ColNetworkDeviceInfo.Select(NetworkDeviceMaxSpeed).ToArray());
                    var devMacs = string.Join(Environment.NewLine, hardwareInventory.ColNetworkDeviceInfo.Select(NetworkDeviceMac).ToArray());
                    var devIPs = string.Join(Environment.NewLine, hardwareInventory.ColNetworkDeviceInfo.Select(NetworkDeviceIP).ToArray());

                    var systemInfo = hardwareInventory.SystemInfo;

                    // Main row: 14 values in column order. The second row reuses the same columns
                    // by position, putting AssetTag under ServiceTag, BiosVersion under
                    // FirmwareVersion, MachineType under ModelNumber, processor speeds under
                    // ProcessorType, memory speeds under MemorySize, HDD sizes under HDModel, link
                    // technology under NetworkDevice and IP addresses under MACAddress. It leaves
                    // the other cells empty and passes null for LastUpdated.
                    finalReport.Data.Rows.Add(new object[] { systemInfo.ServiceTag,
                            systemInfo.HostName,
                            systemInfo.DomainName,
                            systemInfo.FirmwareVersion,
                            systemInfo.MachineModel,
                            processors,
                            memoryTech,
                            memorySizes,
                            hddModels,
                            cddvdModels,
                            devIds,
                            devMaxSpeeds,
                            devMacs,
                            systemInfo.LastUpdated});

                    // Secondary details shown on a row below the main one
                    finalReport.Data.Rows.Add(new object[] { systemInfo.AssetTag,
                            string.Empty,
                            string.Empty,
                            systemInfo.BiosVersion,
                            systemInfo.MachineType.ToString(),
                            processorSpeeds,
                            string.Empty,
                            memorySpeeds,
                            hddSizes,
                            string.Empty,
                            devTech,
                            string.Empty,
                            devIPs,
                            null});
                }
            }
            catch (Exception e)
            {
                // Same log-and-rethrow handling as the other reports.
                Logger.LogError(e);
                throw e;
            }

            return finalReport;
        }

        /// <summary>
        /// Flat version of the inventory for export: every detail gets its own column, and each
        /// system is exactly one row.
        /// </summary>
        public static Report GetHardwareInventoryReportExport(ICollection<Client> clients)
        {
            Report finalReport = new Report();

            finalReport.ReportType = ReportType.HardwareInventory;

            // 22 columns; the value array added per record below must keep this exact order.
            finalReport.Data = new DataTable("HorizontalReport"); // XML will be better handled if a table name is given
            finalReport.Data.Columns.Add("ServiceTag");
            finalReport.Data.Columns.Add("AssetTag");
            finalReport.Data.Columns.Add("HostName");
            finalReport.Data.Columns.Add("DomainName");
            finalReport.Data.Columns.Add("FirmwareVersion");
            finalReport.Data.Columns.Add("BIOSVersion");
            finalReport.Data.Columns.Add("ModelNumber");
            finalReport.Data.Columns.Add("MachineType");
            finalReport.Data.Columns.Add("ProcessorType");
            finalReport.Data.Columns.Add("ProcessorSpeed");
            finalReport.Data.Columns.Add("MemoryTechnology");
            finalReport.Data.Columns.Add("MemorySize");
            finalReport.Data.Columns.Add("MemorySpeed");
            finalReport.Data.Columns.Add("HDModel");
            finalReport.Data.Columns.Add("HDSize");
            finalReport.Data.Columns.Add("CDDVDModel");
            finalReport.Data.Columns.Add("NetworkDevice");
            finalReport.Data.Columns.Add("LinkTechnology");
            finalReport.Data.Columns.Add("MaximumNetworkSpeed");
            finalReport.Data.Columns.Add("MACAddress");
            finalReport.Data.Columns.Add("IPAddress");
            finalReport.Data.Columns.Add("LastUpdated", typeof(DateTime));

            IStorage storage = StorageFacade.GetStorage();

            try
            {
                var networkAddressList = NetworkAddressFromClients(clients);

                ICollection<DataReport> reportCollection = storage.GetReportContent(DataReport.ReportType.HardwareInventory, networkAddressList);

                Log.Write(LogLevelEnum.Trace, "RPOSIT-GIE1: Reporting on {0} records", reportCollection.Count().ToString());

                foreach (var report in reportCollection)
                {
                    var hardwareInventory = (HardwareInventory)report;

                    // Create the "collapsed" information for viewing
                    var processorTypes = string.Join(",", hardwareInventory.ColProcessorInfo.Select(ProcessorTypeSelector).ToArray());
                    // Parts are joined with commas instead of newlines. For example, two
                    // processors give "type1,type2" in one cell, and lists built from the same
                    // collection stay aligned by position, so the nth MAC belongs to the nth
                    // device ID.
                    var processorSpeeds = string.Join(",", hardwareInventory.ColProcessorInfo.Select(ProcessorSpeedSelector).ToArray());

                    // Enum names via ToString, unlike the display report's lookup table.
                    var memoryTechs = string.Join(",", hardwareInventory.ColMemoryInfo.Select(MemoryTypeSlector).ToArray());
                    var memorySizes = string.Join(",", hardwareInventory.ColMemoryInfo.Select(MemorySizeSelector).ToArray());
                    var memorySpeeds = string.Join(",", hardwareInventory.ColMemoryInfo.Select(MemorySpeedSelector).ToArray());

                    var hddModels = string.Join(",", hardwareInventory.ColHddInfo.Select(HddModelSelector).ToArray());
                    var hddSizes = string.Join(",", hardwareInventory.ColHddInfo.Select(HddSizeSelector).ToArray());

                    var cddvdModels = string.Join(",", hardwareInventory.ColCdDvdInfo.Select(CdDvdModelSelector).ToArray());

                    var devIds = string.Join(",", hardwareInventory.ColNetworkDeviceInfo.Select(DeviceIDSelector).ToArray());
                    var linkTechs = string.Join(",", hardwareInventory.ColNetworkDeviceInfo.Select(LinkTechnologySelector).ToArray());
                    var devMaxSpeeds = string.Join(",", hardwareInventory.ColNetworkDeviceInfo.Select(MaxSpeedSelector).ToArray());
                    var devMacs = string.Join(",", hardwareInventory.ColNetworkDeviceInfo.Select(MacAddressSelector).ToArray());
                    var devIPs = string.Join(",", hardwareInventory.ColNetworkDeviceInfo.Select(IpAddressSelector).ToArray());

                    var systemInfo = hardwareInventory.SystemInfo;

                    // 22 values matching the columns above. MachineType is converted to a string
                    // and LastUpdated comes from systemInfo into the DateTime column.
                    finalReport.Data.Rows.Add(new object[] { systemInfo.ServiceTag,
                            systemInfo.AssetTag,
                            systemInfo.HostName,
                            systemInfo.DomainName,
                            systemInfo.FirmwareVersion,
                            systemInfo.BiosVersion,
                            systemInfo.MachineModel,
                            systemInfo.MachineType.ToString(),
                            processorTypes,
                            processorSpeeds, 
                            memoryTechs,
                            memorySizes,
                            memorySpeeds,
                            hddModels,
                            hddSizes,
                            cddvdModels,
                            devIds,
                            linkTechs,
                            devMaxSpeeds,
                            devMacs,
                            devIPs,
                            systemInfo.LastUpdated});
                }
            }
            catch (Exception e)
            {
                // Same log-and-rethrow handling as the other reports.
                Logger.LogError(e);
                throw e;
            }

            return finalReport;
        }

        /// <summary>
        /// Returns the network addresses of the given clients
        /// </summary>
        /// <param name="clients"></param>
        /// <returns></returns>
        private static List<string> NetworkAddressFromClients(ICollection<Client> clients)
        {
            Log.Write(LogLevelEnum.Trace, "RPOSIT-NFC1", "returning clients list ");

            // Keeps the clients' enumeration order, and duplicate or null addresses pass through
            // unchanged. A null clients collection makes Select throw ArgumentNullException, which
            // the calling report logs and rethrows.
            return clients.Select<Client, string>(NetworkAddressFromClientLambda).ToList();
        }
    }
}
