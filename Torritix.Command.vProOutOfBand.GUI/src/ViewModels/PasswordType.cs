/*
 * Distinguishes administrator and system passwords; Administrator is the zero default.
 */
namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public enum PasswordType
    {
        Administrator,
        System
    }
}
