/*
 * Defines the export layout for provisioning report rows through two static tables that are
 * created on first access and then reused. ExportColumnSpec pairs each of its thirteen column keys
 * with a header text id. ExportConverters maps six of those keys to converters for the mode, the
 * hash algorithm and four boolean flags. Each converter key is also a column key, and the
 * remaining columns have no converter here.
 */
using System.Collections.Generic;
using System.Windows.Data;
using Torritix.Command.vProOutOfBand.GUI.Converters;
using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Data
{
    public class ProvisioningReport : Report
    {
        #region Constructor

        #endregion

        #region Properties

        /// <summary>
        /// Stays null until ExportColumnSpec is first read. That read fills it, and every later
        /// read returns the same dictionary.
        /// </summary>
        private static Dictionary<string, string> _exportColumns = null;
        public static Dictionary<string, string> ExportColumnSpec
        {
            get
            {
                // A key listed twice would make Add throw on first access, so each key must stay
                // unique.
                if (_exportColumns == null)
                {
                    _exportColumns = new Dictionary<string, string>();
                    _exportColumns.Add("HostName",                      "localHostHeader");
                    _exportColumns.Add("DomainName",                    "localDomainHeader");
                    _exportColumns.Add("ServiceTag",                    "localServiceTagHeader");
                    _exportColumns.Add("AssetTag",                      "localAssetTagHeader");
                    _exportColumns.Add("Mode",                          "localModeHeader");
                    _exportColumns.Add("ProvisionedDateTime",           "localProvisionedHeader");
                    _exportColumns.Add("Dns",                           "localDNSHeader");
                    _exportColumns.Add("HostInitiated",                 "localHostInitiatedHeader");
                    _exportColumns.Add("HashAlgorithm",                 "localHashAlgorithmHeader");
                    _exportColumns.Add("IsDefault",                     "localIsDefaultCertificateHeader");
                    _exportColumns.Add("HashData",                      "localHashDataHeader");
                    _exportColumns.Add("TimeValidityPass",              "localTimeValidityPassHeader");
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
                // Filled once on the first read. Columns such as ProvisionedDateTime, HashData and
                // LastUpdated get no entry here.
                if (_exportConverters == null)
                {
                    _exportConverters = new Dictionary<string, IValueConverter>();
                    _exportConverters.Add("Mode",                       new ProvisioningModeToStringConverter());
                    _exportConverters.Add("HashAlgorithm",              new HashAlgorithmTypeToStringConverter());

                    // Shared by the four flag columns: true becomes the resource id localYes and
                    // false becomes localNo.
                    var LclBoolToStringConv = new BooleanToResourceStringConverter() 
                                                    { ResourceIdTrueResult = "localYes", ResourceIdFalseResult = "localNo" };
                    _exportConverters.Add("Dns",                        LclBoolToStringConv);
                    _exportConverters.Add("HostInitiated",              LclBoolToStringConv);
                    _exportConverters.Add("IsDefault",                  LclBoolToStringConv);
                    _exportConverters.Add("TimeValidityPass",           LclBoolToStringConv);
                }
                return _exportConverters;
            }
        }

        #endregion
    }
}
