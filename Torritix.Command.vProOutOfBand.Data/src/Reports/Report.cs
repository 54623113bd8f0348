using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Utils.Settings;

namespace Torritix.Command.vProOutOfBand.Data.Reports
{
    /// <summary>
    /// Report acts as the base class for generating report data objects instantiated by the
    /// collection module(s).
    /// </summary>
    public class Report
    {
        /// <summary>
        /// The enumerated values of a report type.
        /// <ul><li>Intel Manageability</li><li>Provisioning</li></ul>
        /// </summary>
        public enum ReportType
        {
            /// <summary>
            /// The numbers are explicit. Each subclass constructor assigns its own value to
            /// reportType.
            /// </summary>
            IntelManageability = 1,
            Provisioning = 2,
            BatteryHealth = 3,
            HardwareInventory = 4,
        }

        /// <summary>
        /// Construct a report.
        /// </summary>
        protected Report()
        {
        }

        /// <summary>
        /// The specific type of report.
        /// </summary>
        public ReportType reportType { get; set; }

        /// <summary>
        /// The network address of the system to which the report corresponds.
        /// </summary>
        public string NetworkAddress { get; set; }


        /// <summary>
        /// Return a human-readable string representing the report data object in
        /// the form of:
        /// <br/>
        /// [reportType : networkAddress]
        /// <ul>
        /// <li>reportType : The specific report type</li> 
        /// <li>networkAddress : the IPv4 address of the system.</li> 
        /// </ul> 
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // This opens with CLASS_BEGIN but never closes it. Subclasses append their own fields
            // and then CLASS_END.
            return Log.CLASS_BEGIN +
                        "reportType: " + reportType +
                        Log.STR_DELIM +
                    "networkAddress: " + NetworkAddress;
        }

    }
}
