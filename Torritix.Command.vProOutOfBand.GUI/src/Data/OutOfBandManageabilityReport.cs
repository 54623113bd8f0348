/*
 * Holds the export layout for out-of-band manageability report rows in two static tables that are
 * built on the first read and then shared. ExportColumnSpec pairs each column key with the id of
 * its header text. ExportConverters adds a value converter only for the columns whose raw values
 * need turning into text. Every key in ExportConverters also appears in ExportColumnSpec. Because
 * both tables are static, all report instances and callers share the same dictionaries.
 */
using System.Collections.Generic;
using System.Windows.Data;
using Torritix.Command.vProOutOfBand.GUI.Converters;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Data
{
    public class OutOfBandManageabilityReport : Report
    {
        #region Constructor

        #endregion

        #region Properties

        /// <summary>
        /// Null until ExportColumnSpec is first read, which fills it once. Later reads return the
        /// same instance, so any change a caller makes to it persists for every later reader.
        /// </summary>
        private static Dictionary<string, string> _exportColumns = null;
        public static Dictionary<string, string> ExportColumnSpec
        {
            get
            {
                if (_exportColumns == null)
                {
                    _exportColumns = new Dictionary<string, string>();
                    // Dictionary.Add throws on a repeated key, so each column key may appear only
                    // once in this list.
                    _exportColumns.Add("HostName",                      "localHostHeader");
                    _exportColumns.Add("DomainName",                    "localDomainHeader");
                    _exportColumns.Add("ServiceTag",                    "localServiceTagHeader");
                    _exportColumns.Add("AssetTag",                      "localAssetTagHeader");
                    _exportColumns.Add("BiosVersion",                   "localBiosVersionHeader");
                    _exportColumns.Add("FirmwareVersion",               "localAmtVersionHeader");
                    _exportColumns.Add("ManagementType",                "localManagementTypeHeader");
                    _exportColumns.Add("UserConsent",                   "localUserConsentHeader");
                    _exportColumns.Add("UserConsentTimeout",            "localUserConsentTimeoutHeader");
                    _exportColumns.Add("KVMEnabled",                    "localKvmEnabledHeader");
                    _exportColumns.Add("SolEnabled",                    "localSerialOverLanEnabledHeader");
                    _exportColumns.Add("IderEnabled",                   "localIdeREnabledHeader");
                    _exportColumns.Add("PowerPackage",                  "localPowerPackageHeader");
                    _exportColumns.Add("LastUpdated",                   "localLastUpdatedHeader");
                }
                return _exportColumns;
            }
        }

        private static Dictionary<string, IValueConverter> _exportConverters = null;
        public static Dictionary<string, IValueConverter> ExportConverters
        {
            get
            {
                // Built on the first read, like the column spec. Only five of the fourteen columns
                // get a converter.
                if (_exportConverters == null)
                {
                    _exportConverters = new Dictionary<string, IValueConverter>();
                    _exportConverters.Add("ManagementType",             new ManagementTypeToStringConverter());
                    _exportConverters.Add("UserConsent",                new UserConsentToStringConverter());

                    // One converter instance serves all three flag columns. It maps true to the
                    // resource id localYes and false to localNo, so the flags export as the text
                    // behind those ids.
                    var LclBoolToStringConv = new BooleanToResourceStringConverter()
                                                    { ResourceIdTrueResult = "localYes", ResourceIdFalseResult = "localNo" };
                    _exportConverters.Add("KVMEnabled",                 LclBoolToStringConv);
                    _exportConverters.Add("SolEnabled",                 LclBoolToStringConv);
                    _exportConverters.Add("IderEnabled",                LclBoolToStringConv);
                }
                return _exportConverters;
            }
        }
        
        #endregion
    }
}
