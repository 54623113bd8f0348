/*
 * Declares a task event kind and a combinable flags enum of data table options.
 */
using System;
using Microsoft.Win32;

namespace Torritix.Command.vProOutOfBand.GUI
{
    public enum TaskEventType
    {
        Created,
        Updated
    }

    [Flags]
    public enum ToDataTableOptions
    {
        None = 0,
        LoadColumnNameFromResource = 1
    }
}
