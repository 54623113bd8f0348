/*
 * Selects a twelve-hour or twenty-four-hour clock format; TwelveHour is zero.
 */
namespace Torritix.Command.vProOutOfBand.GUI.Controls
{
    public enum ClockHourType
    {
        TwelveHour,
        TwentyFourHour
    }
}
