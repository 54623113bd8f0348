/*
 * Defines a name/value row with a static column table in which both properties map to headers of
 * the same name. The table is built once and then shared.
 */
using System.Collections.Generic;
using Torritix.Command.vProOutOfBand.GUI.Converters;

namespace Torritix.Command.vProOutOfBand.GUI
{
    public class TaskDetailItem
    {
        static Dictionary<string, string> _exportColumns;
        public static Dictionary<string, string> ExportColumnSpec
        {
            get
            {
                if (_exportColumns == null)
                {
                    _exportColumns = new Dictionary<string, string>();
                    _exportColumns.Add("Name", "Name");
                    _exportColumns.Add("Value", "Value");
                }

                return _exportColumns;
            }
        }

        public string Name { get; set; }
        public string Value { get; set; }
    }
}
