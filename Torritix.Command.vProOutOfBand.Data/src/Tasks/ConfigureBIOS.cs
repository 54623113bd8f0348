/*
 * A task that describes BIOS attribute values to apply, plus flags for error handling and reboot,
 * with a rendering as a log string.
 */
using System.Collections.Generic;
using System.Text;

using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    public class ConfigureBIOS : Task
    {
        private bool _continueOnError;
        private bool _continueOnUnavailableBiosAttribute;
        private bool _reboot;

        /// <summary>
        /// All three flags default to true and the attribute map starts empty.
        /// </summary>
        public ConfigureBIOS()
        {
            TaskType = TaskType.ConfigureBIOS;

            SelectedBIOSAttributes = new Dictionary<string, string>();
            ContinueOnError = true;
            ContinueOnUnavailableBiosAttribute = true;
            Reboot = true;
        }

        public Dictionary<string, string> SelectedBIOSAttributes { get; set; }

        public bool ContinueOnError
        {
            get { return _continueOnError; }
            set { _continueOnError = value; }
        }

        public bool ContinueOnUnavailableBiosAttribute
        {
            get { return _continueOnUnavailableBiosAttribute; }
            set { _continueOnUnavailableBiosAttribute = value; }
        }


        public bool Reboot
        {
            get { return _reboot; }
            set { _reboot = value; }
        }
        /// <summary>
        /// Writes the base task text, then each attribute as "key = value" in the dictionary's
        /// enumeration order, then ContinueOnError and Reboot; ContinueOnUnavailableBiosAttribute
        /// is not written. Throws if SelectedBIOSAttributes has been set to null.
        /// </summary>
        public override string ToString()
        {
            StringBuilder strBld = new StringBuilder(base.ToString() + Log.STR_DELIM);

            foreach (KeyValuePair<string, string> kvp in SelectedBIOSAttributes)
            {
                strBld.Append(kvp.Key);
                strBld.Append(" = ");
                strBld.Append(kvp.Value);
                strBld.Append(Log.STR_DELIM);
            }

            strBld.Append("ContinueOnError: " + ContinueOnError + Log.STR_DELIM);
            strBld.Append("Reboot: " + Reboot + Log.CLASS_END);
            return strBld.ToString();
        }

    }
}
