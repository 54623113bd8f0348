/*
 * Desktop power policy choices, with NoChange first so that it is the zero default value.
 */
namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public enum DesktopPowerPolicyType
    {
        NoChange,
        OnInS0,
        OnInS0_S3,
        OnInS0_S3_S4_S5,
        OnInS0_MeWakeInS3,
        OnInS0_MeWakeInS3_S4_S5,
        OnInS0_S3_S4_S5_OffAfterPowerLoss,
        OnInS0_MeWakeInS3_S4_S5_OffAfterPowerLoss
    }
}
