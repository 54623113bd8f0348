using System;

namespace Torritix.Command.vProOutOfBand.Defs
{
    /// <summary>
    /// Information about a client system found by a system discovery search.
    /// </summary>
    public class DiscoveredSystem
    {
        /** <summary>
         * The fully qualified host name of the client system.
         * </summary>
         */
        private string hostName;
        /** <summary>
         * The domain name of the client system.This may be empty if the domain name 
         * is already part of the HostName property.
         * </summary>
         */
        private string domainName;
        /** <summary>
         * The static IP assigned to system.
         * </summary>
         */
        private string ipAddress;
        /** <summary>
         * The subnet mask assigned to system.
         * </summary>
         */
        private string subnetMask;
        /** <summary>
         * The default gateway assigned to system.
         * </summary>
         */
        private string defaultGateway;
        /** <summary>
         * The DNS server assigned to system.
         * </summary>
         */
        private string dNSServer;
        /** <summary>
         * Whether the IP address was obtained from a DHCP server.
         * </summary>
         */
        private string dHCPEnabled;

        /** <summary>
         * Constructs a default DiscoveredSystem with all string properties set to String.Empty.
         * </summary>
         */
        public DiscoveredSystem()
        {
            // Every field starts as String.Empty rather than null, so a default instance can be
            // read through the properties without null checks until a setter stores something
            // else.
            this.hostName = String.Empty;
            this.domainName = String.Empty;
            this.ipAddress = String.Empty;
            this.subnetMask = String.Empty;
            this.defaultGateway = String.Empty;
            this.dNSServer = String.Empty;
            this.dHCPEnabled = String.Empty;
        }

        /** <summary>
         * Constructs a new DiscoveredSystem that contains all of the provided information
         * </summary>
         * <param name="hostName">The fully qualified host name of the client system</param>
         * <param name="domainName">The domain name of the client system</param>
         * <param name="ipAddress">The static IP assigned to system</param>
         * <param name="subnetMask">The subnet mask assigned to system</param>
         * <param name="defaultGateway">The default gateway assigned to system</param>
         * <param name="dNSServer">The DNS server assigned to system</param>
         * <param name="dHCPEnabled">Whether the IP address was obtained from a DHCP server</param>
         */
        public DiscoveredSystem(String hostName, string domainName, string ipAddress, string subnetMask, string defaultGateway, string dNSServer, string dHCPEnabled)
        {
            // Values are stored exactly as given with no validation or trimming, so null or empty
            // arguments pass straight through to the properties.
            this.hostName = hostName;
            this.domainName = domainName;
            this.ipAddress = ipAddress;
            this.subnetMask = subnetMask;
            this.defaultGateway = defaultGateway;
            this.dNSServer = dNSServer;
            this.dHCPEnabled = dHCPEnabled;
        }

        /** <summary>
         * Gets or sets the fully qualified host name of the client system.
         * </summary>
         */
        public String HostName
        {
            // HostName is the value split on its first '.' by the discovery view model, so it is
            // expected to carry at least one dot when produced by a search.
            get
            {
                return hostName;
            }
            set
            {
                hostName = value;
            }
        }

        /** <summary>
         * Gets or sets the domain name of the client system.This may be empty if the domain name 
         * is already part of the HostName property.
         * </summary>
         */
        public String DomainName
        {
            // DomainName may be empty when the host name already carries the domain, so callers
            // combining the two must not simply append it.
            get
            {
                return domainName;
            }
            set
            {
                domainName = value;
            }
        }

        /** <summary>
          * Gets or sets the static IP assigned to the client system.
          * </summary>
          */
        public String IPAddress
        {
            // Holds whatever text the caller passed; the finish step in the discovery view model
            // stores the client name here, not a parsed address.
            get
            {
                return ipAddress;
            }
            set
            {
                ipAddress = value;
            }
        }

        /** <summary>
          * Gets or sets the subnet mask assigned to the client system.
          * </summary>
          */
        public String SubnetMask
        {
            get
            {
                return subnetMask;
            }
            set
            {
                subnetMask = value;
            }
        }

        /** <summary>
         * Gets or sets the default gateway assigned to the client system.
         * </summary>
         */
        public String DefaultGateway
        {
            get
            {
                return defaultGateway;
            }
            set
            {
                defaultGateway = value;
            }
        }

        /** <summary>
          * Gets or sets the DNS server assigned to the client system.
          * </summary>
          */
        public String DNSServer
        {
            get
            {
                return dNSServer;
            }
            set
            {
                dNSServer = value;
            }
        }

        /** <summary>
         * Gets or sets whether the IP address was obtained from a DHCP server.
         * </summary>
         */
        public String DHCPEnabled
        {
            // Kept as text, not a Boolean; the discovery view model passes the literal "true" when
            // it builds systems to add or remove.
            get
            {
                return dHCPEnabled;
            }
            set
            {
                dHCPEnabled = value;
            }
        }

        /** <summary>
         * The system discovery and the available systems build a DiscoveredSystem with the same
         * seven values in the order (host name, AMT version, address, model, service tag, OS name,
         * provisioned); these properties name those slots.
         * </summary>
         */
        public String AmtVersion
        {
            get { return domainName; }
            set { domainName = value; }
        }

        public String Model
        {
            get { return subnetMask; }
            set { subnetMask = value; }
        }

        public String ServiceTag
        {
            get { return defaultGateway; }
            set { defaultGateway = value; }
        }

        public String OsName
        {
            get { return dNSServer; }
            set { dNSServer = value; }
        }

        public String Provisioned
        {
            get { return dHCPEnabled; }
            set { dHCPEnabled = value; }
        }
    }
}
