/*
 * Names three logging verbosity levels: none, normal and debug, valued 0–2.
 */
namespace Torritix.Command.vProOutOfBand.Utils
{
    public enum AMTLogLevel
    {
        NONE,
        NORMAL,
        DEBUG

    }
}
