using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Tasks;

namespace Torritix.Command.vProOutOfBand.Data.Reports.Provisioning
{
    /// <summary>
    /// Provisioning implements a report data object for collecting information
    /// pertaining to an Intel AMT provisioning report.
    /// </summary>
    public class Provisioning : Report
    {
        /// <summary>
        /// Construct a provisioning report.
        /// </summary>
        /// <param name="networkAddress">key network address</param>
        public Provisioning(string networkAddress)
        {
            // The report type is fixed by the constructor.
            reportType = Report.ReportType.Provisioning;
            NetworkAddress = networkAddress;
        }

        /// <summary>
        /// The system information such as model and service tag.
        /// </summary>
        public SystemInfo SystemInfo { get; set; }

        /// <summary>
        /// The provisioning Information record associated with the provisioned
        /// state of the system.
        /// </summary>
        public ProvisioningInfo ProvisioningInfo { get; set; }

        /// <summary>
        /// Return a human-readable string representing the logically collected hardware
        /// report data object in the form of:
        /// <br/>
        /// {reportType : networkAddress} [systemInfo, provisioningInfo]
        /// <ul>
        /// <li>reportType : The specific report type</li> 
        /// <li>networkAddress : the IPv4 address of the system.</li> 
        /// <li>systemInfo : a synopsis of the system</li>
        /// <li>provisioningInfo : A report of provisioning information specific to the system</li>
        /// </ul> 
        /// </summary>
        /// <returns>the human readable string</returns>
        public override string ToString()
        {
            // SystemInfo and ProvisioningInfo must both be set before this runs, or it throws
            // NullReferenceException. The trailing CLASS_END closes the bracket opened by the base
            // Report output.
            return base.ToString() +
                       Log.STR_DELIM + "systemInfo: " + SystemInfo.ToString() +
                       Log.STR_DELIM + "provisioningInfo: " + ProvisioningInfo.ToString() + Log.CLASS_END;
        }
    }
}
