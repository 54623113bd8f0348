using Torritix.Command.vProOutOfBand.Data.Storage;

namespace Torritix.Command.vProOutOfBand.Core
{
    /// <summary>
    /// Repository class for encapsulating the core functionality related to BIOS Settings
    /// </summary>
    class BiosSettings
    {
    }
}
