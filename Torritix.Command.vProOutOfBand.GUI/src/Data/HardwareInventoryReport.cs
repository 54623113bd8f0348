/*
 * Describes how hardware inventory rows are exported to CSV. Report carries the row objects in
 * Data. HardwareInventoryReport adds two static, lazily built tables that share the same column
 * keys: one maps each of 22 columns to the resource key of its header text, and the other maps 14
 * of those columns to the IValueConverter that turns their values into text.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Torritix.Command.vProOutOfBand.GUI.Converters;
using System.Windows.Data;

namespace Torritix.Command.vProOutOfBand.GUI.Data
{
    /// <summary>
    /// Abstract base whose only state is the Data sequence; the protected constructor lets only
    /// subclasses create it.
    /// </summary>
    public abstract class Report
    {
        public IEnumerable<object> Data { get; set; }
        protected Report() { }
    }

    public class HardwareInventoryReport : Report
    {
        #region Csv Export Helpers
        /// <summary>
        /// Cached column table, which stays null until ExportColumnSpec is first read.
        /// </summary>
        static Dictionary<String, String> _exportColumns;

        /// <summary>
        /// Definition of the columns exported in a CSV.
        /// Column Key -> Column Display Header
        /// </summary>
        public static Dictionary<String, String> ExportColumnSpec
        {
            get
            {
                // Built on the first read and returned as the same instance afterwards, so any
                // change a caller makes to the dictionary is seen by every later reader.
                if (_exportColumns == null)
                {
                    _exportColumns = new Dictionary<string, string>();
                    // Each value is a resource key in the same "local" form the converters pass to
                    // App.LoadResource, not the header text itself. Add throws on a repeated key,
                    // so each column key may appear only once.
                    _exportColumns.Add("HostName", "localHostHeader");
                    _exportColumns.Add("DomainName", "localDomainHeader");
                    _exportColumns.Add("ServiceTag", "localServiceTagHeader");
                    _exportColumns.Add("AssetTag", "localAssetTagHeader");
                    _exportColumns.Add("BiosVersion", "localBiosVersionHeader");
                    // The header key need not echo the column key: FirmwareVersion is headed by
                    // localAmtVersionHeader.
                    _exportColumns.Add("FirmwareVersion", "localAmtVersionHeader");
                    _exportColumns.Add("MachineModel", "localModelHeader");
                    _exportColumns.Add("MachineType", "localMachineTypeHeader");
                    _exportColumns.Add("ProcessorTypeList", "localProcessorTypeHeader");
                    _exportColumns.Add("ProcessorSpeedList", "localProcessorSpeedHeader");
                    _exportColumns.Add("MemoryTypeList", "localMemoryTypeHeader");
                    _exportColumns.Add("MemorySpeedList", "localMemorySpeedHeader");
                    _exportColumns.Add("MemorySizeList", "localMemorySizeHeader");
                    _exportColumns.Add("HddModelList", "localHardDriveHeader");
                    _exportColumns.Add("HddSizeList", "localHardDriveSizeHeader");
                    _exportColumns.Add("CdDvdModelList", "localOpticalDriveHeader");
                    _exportColumns.Add("DeviceIDList", "localNetworkDeviceHeader");
                    _exportColumns.Add("LinkTechnologyList", "localNetworkDeviceTechHeader");
                    _exportColumns.Add("MaxSpeedList", "localNetworkDeviceSpeedHeader");
                    _exportColumns.Add("MacAddressList", "localNetworkMacAddressHeader");
                    _exportColumns.Add("IpAddressList", "localNetworkIpAddressHeader");
                    _exportColumns.Add("LastUpdated", "localLastUpdatedHeader");
                }

                return _exportColumns;
            }
        }

        /// <summary>
        /// Cached converter table, which stays null until ExportConverters is first read.
        /// </summary>
        static Dictionary<String, IValueConverter> _exportConverters;
        /// <summary>
        /// Columns that must be transformed before pass to a CSV.
        /// Column Key -> Value Converter
        /// </summary>
        public static Dictionary<string, System.Windows.Data.IValueConverter> ExportConverters
        {
            get
            {
                // Built once and then shared, like the column table. Every key here also appears
                // in ExportColumnSpec.
                if (_exportConverters == null)
                {
                    _exportConverters = new Dictionary<string, System.Windows.Data.IValueConverter>();
                    // MachineType and ProcessorTypeList get dedicated converters. HostName,
                    // DomainName, the two tag columns, the two version columns, MachineModel and
                    // LastUpdated have no entry at all.
                    _exportConverters.Add("MachineType", new MachineTypeToStringConverter());
                    _exportConverters.Add("ProcessorTypeList", new CpuTypeToStringConverter());

                    // One ListToStringConverter instance serves ten list columns, so any state it
                    // keeps is shared by all of them.
                    var cvListToString = new ListToStringConverter();
                    _exportConverters.Add("ProcessorSpeedList", cvListToString);

                    _exportConverters.Add("MemoryTypeList", new MemoryTypeToStringConverter());
                    _exportConverters.Add("MemorySpeedList", cvListToString);
                    _exportConverters.Add("MemorySizeList", cvListToString);
                    _exportConverters.Add("HddModelList", cvListToString);
                    _exportConverters.Add("HddSizeList", cvListToString);
                    _exportConverters.Add("CdDvdModelList", cvListToString);
                    _exportConverters.Add("DeviceIDList", cvListToString);
                    // LinkTechnologyList uses its own converter rather than the shared list one.
                    _exportConverters.Add("LinkTechnologyList", new NetworkLinkTechToStringConverter());
                    _exportConverters.Add("MaxSpeedList", cvListToString);
                    _exportConverters.Add("MacAddressList", cvListToString);
                    _exportConverters.Add("IpAddressList", cvListToString);
                }

                return _exportConverters;
            }
        }
        #endregion
    }
}
