using System;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory
{
    public class HwInfo
    {
        /// <summary>
        /// Gets or sets the last updated.
        /// </summary>
        /// <value>The last updated.</value>
        public DateTime LastUpdated { get; set; }

        /// <summary>
        /// Convert the object to a human-readable string.
        /// </summary>
        /// <returns>The string.</returns>
        public override string ToString()
        {
            // This opens with CLASS_BEGIN and leaves it unclosed. The derived class shown writes
            // its own complete string instead.
            return Log.CLASS_BEGIN +
                                    "lastUpdated: " + LastUpdated;
        }
    }
}
