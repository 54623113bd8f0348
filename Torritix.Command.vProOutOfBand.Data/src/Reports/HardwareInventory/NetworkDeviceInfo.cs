using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory
{
    /// <summary>
    /// LinkTechnologyDict is built when the type is initialized. ToDictionary throws if two
    /// NetworkLinkTech members share a value, and the type then fails to initialize.
    /// </summary>
    public class NetworkDeviceInfo : HwInfo
    {
        /// <summary>
        /// Display names of the link technologies, keyed by the NetworkLinkTech number.
        /// </summary>
        public static readonly IDictionary<int, string> LinkTechnologyDict =
            Enum.GetValues(typeof(NetworkLinkTech)).Cast<NetworkLinkTech>().ToDictionary(t => (int)t, t => t.ToString());

        public string DeviceID { get; set; }
        /// <summary>
        /// A code that is not in NetworkLinkTech has no entry in LinkTechnologyDict.
        /// </summary>
        public int LinkTechnology { get; set; }
        public int MaxSpeed { get; set; }
        public string MacAddress { get; set; }
        public string IpAddress { get; set; }

        /// <summary>
        /// The label is DeviceID alone and is null when DeviceID is.
        /// </summary>
        public string GetDeviceLabel()
        {
            return DeviceID;
        }

        public override string ToString()
        {
            return base.ToString() + Log.STR_DELIM + "deviceID: " + DeviceID + Log.STR_DELIM + "linkTechnology: " + LinkTechnology +
                Log.STR_DELIM + "maxSpeed: " + MaxSpeed + Log.STR_DELIM + "macAddress: " + MacAddress + Log.STR_DELIM + "ipAddress: " + IpAddress + Log.CLASS_END;
        }
    }
}
