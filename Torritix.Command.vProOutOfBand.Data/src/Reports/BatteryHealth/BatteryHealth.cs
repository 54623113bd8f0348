/*
 * A battery health report for one network address that holds system information and a collection
 * of battery entries and renders them as a log string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Tasks;

namespace Torritix.Command.vProOutOfBand.Data.Reports.BatteryHealth
{
    public class BatteryHealth : Report
    {
        public SystemInfo SystemInfo { get; set; }
        public ICollection<BatteryInfo> ColBatteryInfo { get; set; }

        public BatteryHealth(string networkAddress)
        {
            reportType = ReportType.BatteryHealth;
            NetworkAddress = networkAddress;
        }

        public override string ToString() 
        {
            // Throws if SystemInfo or ColBatteryInfo is null, since both are dereferenced.
            return base.ToString() + Log.STR_DELIM
                + "systemInfo: " + SystemInfo.ToString() + Log.STR_DELIM
                + "batteryInfo: " + ToStringBatteryInfo() + Log.CLASS_END;
        }

        /// <summary>
        /// Braces wrap the list only when there are two or more entries: two batteries give
        /// CLASS_BEGIN + "a, b" + CLASS_END, one gives just its own string, and none gives an empty
        /// string.
        /// </summary>
        private string ToStringBatteryInfo() 
        {
            string result = string.Empty;
            if (ColBatteryInfo.Count() > 1)
            {
                result += Log.CLASS_BEGIN;
            }

            for (int i = 0; i < ColBatteryInfo.Count; i++)
            {
                if (i > 0)
                {
                    result += ", ";
                }

                result += ColBatteryInfo.ElementAt(i).ToString();
            }

            if (ColBatteryInfo.Count > 1)
            {
                result += Log.CLASS_END;
            }

            return result;
        }

    }
}
