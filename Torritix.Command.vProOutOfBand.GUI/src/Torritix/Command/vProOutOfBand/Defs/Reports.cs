/*
 * Defines the row shapes that reports fill: an abstract base holds the system columns shared by
 * every row, and four derived classes each add the columns of one report kind. The types carry
 * data only, with no behaviour. A consumer can read the common columns through the base type and
 * cast to the derived type for the report-specific ones. Because the battery health row is per
 * battery rather than per client, its system columns repeat on each battery row of the same
 * client.
 */
namespace Torritix.Command.vProOutOfBand.Defs.Reports
{
    using System;
    using System.Collections.Generic;
    using Torritix.Command.vProOutOfBand.Defs.Battery;

    /// <summary>
    /// The system columns that every report row shows.
    /// </summary>
    public abstract class ReportItem
    {
        public string NetworkAddress { get; set; }
        public string ServiceTag { get; set; }
        public string AssetTag { get; set; }
        public string HostName { get; set; }
        public string DomainName { get; set; }
        public string FirmwareVersion { get; set; }
        public string BiosVersion { get; set; }
        public string MachineModel { get; set; }
        public MachineType MachineType { get; set; }
        public string OsVersion { get; set; }
        /// <summary>
        /// LastUpdated is a non-nullable DateTime, so a row whose value was never set holds
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime LastUpdated { get; set; }
    }

    /// <summary>
    /// One client's row of the Intel manageability report.
    /// </summary>
    public class IntelManageabilityReportItem : ReportItem
    {
        public ManagementType ManagementType { get; set; }
        public UserConsent UserConsent { get; set; }
        /// <summary>
        /// An int with no bounds enforced here, so an unset timeout reads as zero rather than as
        /// missing.
        /// </summary>
        public int UserConsentTimeout { get; set; }
        public bool KVMEnabled { get; set; }
        public bool SolEnabled { get; set; }
        public bool IderEnabled { get; set; }
        public string PowerPackage { get; set; }
    }

    /// <summary>
    /// One client's row of the provisioning report.
    /// </summary>
    public class ProvisioningReportItem : ReportItem
    {
        public ProvisioningMode Mode { get; set; }
        public string IpAddress { get; set; }
        public string Fqdn { get; set; }
        /// <summary>
        /// As with LastUpdated, an unset provisioning time reads as DateTime.MinValue.
        /// </summary>
        public DateTime ProvisionedDateTime { get; set; }
        public bool Dns { get; set; }
        public bool HostInitiated { get; set; }
        public string HashData { get; set; }
        public HashAlgorithmType HashAlgorithm { get; set; }
        public bool IsDefault { get; set; }
        public string CaSerialNumber { get; set; }
        public bool TimeValidityPass { get; set; }
    }

    /// <summary>
    /// One battery's row of the battery health report.
    /// </summary>
    public class BatteryHealthReportItem : ReportItem
    {
        /// <summary>
        /// Separates the rows of different batteries that share the same system columns.
        /// </summary>
        public int BatteryIndex { get; set; }
        public string DeviceID { get; set; }
        public string ElementName { get; set; }
        public Chemistry Chemistry { get; set; }
        public int DesignCapacity { get; set; }
        public int FullChargeCapacity { get; set; }
        public OperationalStatus OpStatus { get; set; }
        public HealthState HealthState { get; set; }
        public EnabledState EnabledState { get; set; }
        public RequestedState RequestedState { get; set; }
        public BatteryStatus BatteryStatus { get; set; }
        public ChargingStatus ChargingStatus { get; set; }
        public int ChargeRemaining { get; set; }
    }

    /// <summary>
    /// One client's row of the hardware inventory report.
    /// </summary>
    public class HardwareInventoryReportItem : ReportItem
    {
        /// <summary>
        /// Every column here is a collection, one entry per drive, memory module, adapter or
        /// processor. The properties start as null until assigned, so a reader cannot assume an
        /// empty collection.
        /// </summary>
        public ICollection<string> CdDvdModelList { get; set; }
        public ICollection<string> HddModelList { get; set; }
        public ICollection<int> HddSizeList { get; set; }
        public ICollection<int> MemorySizeList { get; set; }
        public ICollection<int> MemorySpeedList { get; set; }
        public ICollection<MemoryType> MemoryTypeList { get; set; }
        public ICollection<string> DeviceIDList { get; set; }
        public ICollection<NetworkLinkTech> LinkTechnologyList { get; set; }
        public ICollection<int> MaxSpeedList { get; set; }
        public ICollection<string> MacAddressList { get; set; }
        public ICollection<string> IpAddressList { get; set; }
        public ICollection<CpuType> ProcessorTypeList { get; set; }
        public ICollection<int> ProcessorSpeedList { get; set; }
    }
}
