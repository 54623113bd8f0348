using Torritix.CommonFramework.Logging;


namespace Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory
{
    /// <summary>
    /// Report on the hard disk resource of one endpoint
    /// </summary>
    public class HddInfo : HwInfo
    {
        public string HddModel { get; set; }
        public int HddSize { get; set; }
        public override string ToString()
        {
            // HddSize is printed as a bare integer. The record is closed after the base fields.
            return base.ToString() + Log.STR_DELIM + "hddModel: "  + HddModel + Log.STR_DELIM + "hddSize: " + HddSize + Log.CLASS_END;
        }

    }
}
