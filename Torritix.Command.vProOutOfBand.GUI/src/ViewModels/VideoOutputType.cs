/*
 * Picks primary or secondary video output; Primary is the zero default.
 */
namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public enum VideoOutputType
    {
        Primary,
        Secondary
    }
}
