namespace Torritix.Command.vProOutOfBand.Core
{
    /// <summary>
    /// Defines a method of powering the device (connected/on battery, power-save mode, etc.) and desired system power state.
    /// </summary>
    class PowerProfile
    {
        public PowerProfile() { }
    }
}
