/*
 * Chooses integrated authentication or a SQL user name and password.
 */
namespace Torritix.Command.vProOutOfBand.GUI.ViewModels.Settings
{
    public enum SqlAuthenticationModeType
    {
        IntegratedAuthentication,
        SqlUsernameAndPassword
    }
}
