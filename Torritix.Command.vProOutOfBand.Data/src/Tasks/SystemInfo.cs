/*
 * Describes one machine by network address and inventory details. The constructor copies only the
 * client's network address and leaves the other properties at their defaults for the caller to
 * fill in. ToString renders all eleven properties as one log line between Log.CLASS_BEGIN and
 * Log.CLASS_END.
 */
using System;
using System.Data.Linq.Mapping;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Defs;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    public class SystemInfo
    {
        public string NetworkAddress { get; set; }
        /// <summary>
        /// Holds DateTime.MinValue until it is set, because the constructor never assigns it.
        /// </summary>
        public DateTime LastUpdated { get; set; }
        public string ServiceTag { get; set; }
        public string AssetTag { get; set; }
        public string HostName { get; set; }
        public string DomainName { get; set; }
        public string FirmwareVersion { get; set; }
        public string BiosVersion { get; set; }
        public string MachineModel { get; set; }
        public MachineType MachineType { get; set; }
        public string OsVersion { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="client">client</param>
        public SystemInfo(Client client)
        {
            // This is the only value taken from the client, so client must not be null or this
            // line throws a NullReferenceException.
            NetworkAddress = client.NetworkAddress;
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Each property is written as "name: value", with Log.STR_DELIM between pairs. An
            // unset string adds empty text, so "hostName: " can appear with nothing after it.
            // MachineType appears as its enum text.
            return Log.CLASS_BEGIN    + "networkAddress: " + this.NetworkAddress
                                      + Log.STR_DELIM + "lastUpdated: " + this.LastUpdated
                                      + Log.STR_DELIM + "serviceTag: " + this.ServiceTag
                                      + Log.STR_DELIM + "assetTag: " + this.AssetTag
                                      + Log.STR_DELIM + "hostName: " + this.HostName
                                      + Log.STR_DELIM + "domainName: " + this.DomainName
                                      + Log.STR_DELIM + "firmwareVersion: " + this.FirmwareVersion
                                      + Log.STR_DELIM + "biosVersion: " + this.BiosVersion
                                      + Log.STR_DELIM + "machineModel: " + this.MachineModel
                                      + Log.STR_DELIM + "machineType: " + this.MachineType
                                      + Log.STR_DELIM + "OsVersion: " + this.OsVersion
                                      + Log.CLASS_END;
        }
    }
}
