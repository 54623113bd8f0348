/*
 * Holds one managed client's identity and its last task result, for display and for spreadsheet
 * export. Hashing and equality use the service tag when it holds a real value and fall back to
 * Name otherwise. The two static dictionaries tell the ToDataTable export which properties become
 * columns, which resource keys name those columns, and which column needs a converter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;

using Torritix.Command.vProOutOfBand.GUI.Converters;

namespace Torritix.Command.vProOutOfBand.GUI.Data
{
    public class ClientSystem
    {
        #region Constants

        /// <summary>
        /// Placeholder for any identity part the caller does not supply; HasServiceTag treats a
        /// service tag equal to it as absent.
        /// </summary>
        private const String UNKNOWN = "Unknown";

        #endregion

        #region Constructors

        public ClientSystem(string host = UNKNOWN
            , string domain = UNKNOWN
            , string model = UNKNOWN
            , string svctag = UNKNOWN
            , string os = UNKNOWN
            , ClientSystemStatus status = ClientSystemStatus.Current)
        {
            // Name joins host and domain with a dot, so host "pc1" in domain "corp" gives
            // "pc1.corp", and a call with no arguments gives "Unknown.Unknown".
            Name = host + "." + domain;
            Host = host;
            Domain = domain;
            Model = model;
            ServiceTag = svctag;
            OperatingSystem = os;
            Status = status;
        }

        public ClientSystem(string networkAddress, ClientSystemStatus status)
        {
            // Only Name and Status are set here and the other identity properties stay null, so
            // such an instance is hashed and compared by its network address.
            Name = networkAddress;
            Status = status;
        }

        #endregion

        #region Private Data

        /// <summary>
        /// Both dictionaries are created on first access to their property and then shared by all
        /// instances.
        /// </summary>
        private static Dictionary<String, String> _exportColumns;
        private static Dictionary<String, IValueConverter> _exportConverters;

        #endregion

        #region Public Properties

        public String Name { get; private set; }

        public String Host { get; private set; }
        public String Domain { get; private set; }

        public String Model { get; private set; }

        public String ServiceTag { get; private set; }
        public String OperatingSystem { get; private set; }

        public ClientSystemStatus Status { get; private set; }

        public Torritix.Command.vProOutOfBand.Data.Tasks.TaskResultCode Result { get; set; }

        public String ResultDescription { get; set; }

        public String UnavailableBiosSettings { get; set; }

        #endregion

        public override int GetHashCode()
        {
            // Uses the same key as Equals, so two systems with the same real service tag hash
            // alike even when their Names differ.
            if (HasServiceTag())
                return ServiceTag.GetHashCode();

            return Name.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (Object.ReferenceEquals(null, obj))
                return false;

            if (Object.ReferenceEquals(this, obj))
                return true;

            // Equality compares the same identity used by GetHashCode: service tag when known,
            // otherwise Name. Objects of other types are never equal.
            ClientSystem other = obj as ClientSystem;
            // A system with a real service tag never equals one without, even if their Names
            // match.
            if (other == null || HasServiceTag() != other.HasServiceTag())
                return false;

            return HasServiceTag()
                ? String.Equals(ServiceTag, other.ServiceTag)
                : String.Equals(Name, other.Name);
        }

        private bool HasServiceTag()
        {
            // A null or empty tag and the "Unknown" placeholder both count as having no service
            // tag.
            return !String.IsNullOrEmpty(ServiceTag) && ServiceTag != UNKNOWN;
        }

        public static Dictionary<String, String> ExportColumnSpec
        {
            get
            {
                // Keys are property names of this class and values are resource keys;
                // ReportsViewModel exports with LoadColumnNameFromResource, so the values are
                // looked up as localized column headers.
                if (_exportColumns == null)
                {
                    _exportColumns = new Dictionary<string, string>();
                    _exportColumns.Add("Host", "localHostHeader");
                    _exportColumns.Add("Domain", "localDomainHeader");
                    _exportColumns.Add("Model", "localModelHeader");
                    _exportColumns.Add("ServiceTag", "localServiceTagHeader");
                    _exportColumns.Add("OperatingSystem", "localOperatingSystemHeader");
                    _exportColumns.Add("Result", "localResultHeader");
                    _exportColumns.Add("ResultDescription", "localResultDescriptionHeader");
                    _exportColumns.Add("UnavailableBiosSettings", "localResultUnavailableBiosSettingsHeader");
                }

                return _exportColumns;
            }
        }

        public static Dictionary<String, IValueConverter> ExportConverters
        {
            get
            {
                if (_exportConverters == null)
                {
                    _exportConverters = new Dictionary<string, IValueConverter>();
                    // Only Result is converted, turning the task result code into text; all other
                    // columns are exported as they are.
                    _exportConverters.Add("Result", new TaskResultCodeToStringConverter());
                }

                return _exportConverters;
            }
        }
    }
}
