namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// Represents a system listed in SCCM. This class is only present to support
    /// binding data retrieved from SCCM to the GUI.
    /// </summary>
    public class SccmSystem
    {
        /// <summary>
        /// Host name of machine
        /// </summary>
        public string HostName { get; set; }

        /// <summary>
        /// Domain of machine
        /// </summary>
        public string DomainName { get; set; }

        /// <summary>
        /// Model of the machine
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Service tag of the machine
        /// </summary>
        public string ServiceTag { get; set; }

        /// <summary>
        /// OS Version of the machine
        /// </summary>
        public string OSName { get; set; }

        /// <summary>
        /// Flag that identifies if the client is pingable
        /// </summary>
        public bool Resolved { get; set; }

        /// <summary>
        /// HostName and DomainName
        /// </summary>
        public string NetworkAddress
        {
            get
            {
                // With DomainName "corp.local" and HostName "pc01" this gives "pc01.corp.local"; a
                // null or empty domain gives the bare host name, and a null host gives null.
                return (string.IsNullOrEmpty(DomainName)) ? HostName : (HostName + "." + DomainName);
            }
        }

        /// <summary>
        /// Constructor that assigns member fields on construction.
        /// </summary>
        /// <param name="hostName">Host name for machine.</param>
        /// <param name="domainName">Domain name for machine.</param>
        public SccmSystem(string hostName, string domainName)
        {
            HostName = hostName;
            DomainName = domainName;
            // A new system counts as reachable by default; only the three-argument constructor can
            // start it as unresolved.
            Resolved = true;
        }

        /// <summary>
        /// Constructor that assigns member fields on construction.
        /// </summary>
        /// <param name="hostName">Host name for machine.</param>
        /// <param name="domainName">Domain name for machine.</param>
        /// <param name="resolved">Value for the Resolved property.</param>
        public SccmSystem(string hostName, string domainName, bool resolved)
            : this(hostName, domainName)
        {
            // This runs after the chained constructor has set Resolved to true, so the passed
            // value wins.
            Resolved = resolved;
        }

        /// <summary>
        /// Specialized constructor that will accept the full vertical of parameters likely to be queried.
        /// </summary>
        /// <param name="hostName">Host name for machine.</param>
        /// <param name="domainName">Domain name for machine.</param>
        /// <param name="model">Model of machine.</param>
        /// <param name="serviceTag">Service Tag for machine.</param>
        /// <param name="osName">OS Version of machine</param>
        public SccmSystem(string hostName, string domainName, string model, string serviceTag, string osName)
        {
            HostName = hostName;
            DomainName = domainName;
            Model = model;
            ServiceTag = serviceTag;
            OSName = osName;
            // This constructor does not chain, so it repeats the true default itself; change both
            // if the default changes.
            Resolved = true;
        }
    }
}
