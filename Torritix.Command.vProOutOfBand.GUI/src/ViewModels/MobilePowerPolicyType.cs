/*
 * Mobile power policy choices; NoChange is first and so is the zero default.
 */
namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public enum MobilePowerPolicyType
    {
        NoChange,
        OnInS0,
        OnInS0_S3_AC,
        OnInS0_S3_AC_S4_S5_AC,
        OnInS0_MeWakeInS3_AC,
        OnInS0_MeWakeInS3_AC_S4_S5_AC
    }
}
