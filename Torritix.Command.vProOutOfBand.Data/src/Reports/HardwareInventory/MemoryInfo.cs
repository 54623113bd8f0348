using System;
using System.Linq;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory
{
    /// <summary>
    /// MemoryTypeString comes from Enum.GetNames, which orders names by value. Index n matches
    /// MemoryType n only while the members run 0, 1, 2 without gaps.
    /// </summary>
    public class MemoryInfo : HwInfo
    {
        /// <summary>
        /// Display names of the memory types, indexed by the MemoryType number.
        /// </summary>
        public static readonly string[] MemoryTypeString = Enum.GetNames(typeof(MemoryType));

        public int MemorySize { get; set; }
        public int MemorySpeed { get; set; }
        public MemoryType memoryType { get; set; }

        public override string ToString()
        {
            return base.ToString() + Log.STR_DELIM + "memorySize: " + MemorySize + Log.STR_DELIM + "memorySpeed: " + MemorySpeed +
                Log.STR_DELIM + "memoryType: " + memoryType + Log.CLASS_END;
        }
    }
}
