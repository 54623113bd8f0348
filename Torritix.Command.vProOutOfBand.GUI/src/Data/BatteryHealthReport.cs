/*
 * Gives the battery health report two static tables for export. The first maps each report
 * property name to the resource key of its column header. The second maps the five enum-like
 * columns to converters that turn their values into text. Every converter key is also a key of the
 * column table. Both tables are built on first access and shared from then on.
 */
using System.Collections.Generic;
using Torritix.Command.vProOutOfBand.GUI.Converters;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;
using System.Windows.Data;

namespace Torritix.Command.vProOutOfBand.GUI.Data
{
    public class BatteryHealthReport : Report
    {
        static Dictionary<string, string> _exportColumns;
        public static Dictionary<string, string> ExportColumnSpec
        {
            get
            {
                // Built on first access, after which every caller gets the same instance. A change
                // made by one caller is seen by all of them.
                if (_exportColumns == null)
                {
                    _exportColumns = new Dictionary<string, string>();
                    // Dictionary.Add throws on a duplicate key, so each property name can appear
                    // only once.
                    _exportColumns.Add("HostName", "localHostHeader");
                    _exportColumns.Add("DomainName", "localDomainHeader");
                    _exportColumns.Add("ServiceTag", "localServiceTagHeader");
                    _exportColumns.Add("AssetTag", "localAssetTagHeader");
                    _exportColumns.Add("BatteryIndex", "localBatteryIndexHeader");
                    _exportColumns.Add("DeviceID", "localDeviceIdHeader");
                    _exportColumns.Add("ElementName", "localElementNameHeader");
                    _exportColumns.Add("Chemistry", "localChemistryHeader");
                    _exportColumns.Add("DesignCapacity", "localDesignCapacityHeader");
                    _exportColumns.Add("FullChargeCapacity", "localFullChargeCapacityHeader");
                    _exportColumns.Add("OpStatus", "localOperationStatusHeader");
                    _exportColumns.Add("HealthState", "localHealthStateHeader");
                    _exportColumns.Add("BatteryStatus", "localBatteryStatusHeader");
                    _exportColumns.Add("ChargingStatus", "localChargingStatusHeader");
                    _exportColumns.Add("ChargeRemaining", "localChargePercentHeader");
                    _exportColumns.Add("LastUpdated", "localLastUpdatedHeader");
                }

                return _exportColumns;
            }
        }
        static Dictionary<string, IValueConverter> _exportConverters;
        public static Dictionary<string, IValueConverter> ExportConverters
        {
            get
            {
                // Built on first access. Each converter instance is created once and shared by
                // every later caller.
                if (_exportConverters == null)
                {
                    _exportConverters = new Dictionary<string, IValueConverter>();
                    _exportConverters.Add("Chemistry", new ChemistryToStringConverter());
                    _exportConverters.Add("OpStatus", new OperationalStatusToStringConverter());
                    _exportConverters.Add("HealthState", new HealthStateToStringConverter());
                    _exportConverters.Add("BatteryStatus", new BatteryStatusToStringConverter());
                    _exportConverters.Add("ChargingStatus", new ChargingStatusToStringConverter());
                }

                return _exportConverters;
            }
        }
    }
}
