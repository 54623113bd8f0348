/*
 * Defines the Intel manageability report for one endpoint. It pairs a system-information part with
 * a manageability part, and the constructor sets the report type and network address.
 */
using System;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Tasks;

namespace Torritix.Command.vProOutOfBand.Data.Reports.IntelManageability
{
    /// <summary>
    /// Report class represents one Intel manageability report for one endpoint
    /// </summary>
    public class IntelManageability : Report
    {
        public SystemInfo SystemInfo { get; set; }
        public IntelManageabilityInfo IntelManageabilityInfo { get; set; }
        public IntelManageability(String networkAddress) : base()
        {
            reportType = ReportType.IntelManageability;
            NetworkAddress = networkAddress;
        }

        /// <summary>
        /// Builds the text by calling ToString on SystemInfo and IntelManageabilityInfo, so both
        /// must be assigned before this is called.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + Log.STR_DELIM + "systemInfo: " + SystemInfo.ToString() + Log.STR_DELIM + "intelManageabilityInfo: " + IntelManageabilityInfo.ToString() + Log.CLASS_END;
        }
    }
}
