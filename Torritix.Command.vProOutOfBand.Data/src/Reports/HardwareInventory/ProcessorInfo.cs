using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory
{
    /// <summary>
    /// ToDictionary throws if two CpuType members share a code, and the type then fails to
    /// initialize.
    /// </summary>
    public class ProcessorInfo : HwInfo
    {
        /// <summary>
        /// Names of the processor families, keyed by the CIM family code (CpuType).
        /// </summary>
        public static readonly IDictionary<int, string> ProcessorTypeDictionary =
            Enum.GetValues(typeof(CpuType)).Cast<CpuType>().ToDictionary(t => (int)t, t => t.ToString());

        /// <summary>
        /// ProcessorType holds the raw code. A code missing from CpuType makes the dictionary
        /// indexer throw KeyNotFoundException.
        /// </summary>
        public int ProcessorType { get; set; }
        public int ProcessorSpeed { get; set; }

        public override string ToString()
        {
            return base.ToString() + Log.STR_DELIM + "processorType: " + ProcessorType + Log.STR_DELIM + "processorSpeed: " + ProcessorSpeed + Log.CLASS_END;
        }
    }
}
