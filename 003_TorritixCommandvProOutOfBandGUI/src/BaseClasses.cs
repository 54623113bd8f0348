using System;
using Microsoft.Win32;

namespace Torritix.Command.vProOutOfBand.GUI
{
    internal struct RegistryLocation
    {
        public RegistryHive Hive;
        public string Root;
        public string Key;
        public string Value;
    }

    public enum TaskEventType
    {
        Created,
        Updated
    }

    /// <summary>
    /// Option values are bits so they can be combined; None is zero.
    /// </summary>
    [Flags]
    public enum ToDataTableOptions
    {
        None = 0,
        LoadColumnNameFromResource = 1
    }
}
