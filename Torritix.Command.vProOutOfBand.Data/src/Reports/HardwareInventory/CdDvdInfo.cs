using Torritix.CommonFramework.Logging;


namespace Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory
{
    /// <summary>
    /// Report on the CD DVD reesource of one endpoint
    /// </summary>
    public class CdDvdInfo : HwInfo
    {
        public string CdDvdModel { get; set; }
        public override string ToString()
        {
            // Appends the model to the base fields and closes the record.
            return base.ToString() + Log.STR_DELIM + "cdDvdModel: "  + CdDvdModel + Log.CLASS_END;
        }

    }
}
