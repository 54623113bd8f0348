/*
 * Marks a time as AM or PM; AM is the zero default.
 */
namespace Torritix.Command.vProOutOfBand.GUI.Controls
{
    public enum MeridiemType
    {
        AM,
        PM
    }
}
