/*
 * Holds one battery's readings as a hardware inventory record. It adds capacity, chemistry and
 * several state enums to the LastUpdated timestamp that it inherits from HwInfo. Its ToString
 * flattens every property into one delimited line for logging.
 */
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory;
using Torritix.Command.vProOutOfBand.Defs.Battery;


namespace Torritix.Command.vProOutOfBand.Data.Reports.BatteryHealth
{
    public class BatteryInfo : HwInfo
    {
        public string DeviceID { get; set; }
        public string ElementName { get; set; }
        public Chemistry chemistry { get; set; }
        public int DesignCapacity { get; set; }
        public int FullChargeCapacity { get; set; }
        public OperationalStatus OpStatus { get; set; }

        public HealthState healthState { get; set; }
        public EnabledState enabledState { get; set; }
        public RequestedState requestedState { get; set; }
        public BatteryStatus batteryStatus { get; set; }
        public ChargingStatus chargingStatus { get; set; }

        public int ChargeRemaining { get; set; }

        public override string ToString()
        {
            // Builds the whole text itself rather than calling base.ToString, so lastUpdated comes
            // first inside a single CLASS_BEGIN/CLASS_END pair. Every field is followed by
            // STR_DELIM except the last one, chargeRemaining, which sits directly before
            // CLASS_END. The enum values are turned into text through their own ToString.
            return 
                Log.CLASS_BEGIN +
		        "lastUpdated: " + LastUpdated + Log.STR_DELIM +

                "deviceID: " + DeviceID + Log.STR_DELIM +
                "elementName: " + ElementName + Log.STR_DELIM +
                "chemistry: " + chemistry + Log.STR_DELIM +
                "designCapacity: " + DesignCapacity + Log.STR_DELIM +
                "fullChargeCapacity: " + FullChargeCapacity + Log.STR_DELIM +
                "opStatus: " + OpStatus + Log.STR_DELIM +
                "healthState: " + healthState + Log.STR_DELIM +
                "enabledState: " + enabledState + Log.STR_DELIM +
                "requestedState: " + requestedState + Log.STR_DELIM +
                "batteryStatus: " + batteryStatus + Log.STR_DELIM +
                "chargingStatus: " + chargingStatus + Log.STR_DELIM +
                "chargeRemaining: " + ChargeRemaining +
                Log.CLASS_END;
        }
 
    }
}
