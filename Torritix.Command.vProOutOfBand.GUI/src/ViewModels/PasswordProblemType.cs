using System;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    /// <summary>
    /// Used to indicate the password validation problem with a view model.
    /// </summary>
    [Flags]
    public enum PasswordProblemType
    {
        /// <summary>
        /// Both bits can be set together when both fields fail validation.
        /// </summary>
        NewPasswordIssue = 0x0001,            // Indicates a problem with the New Password value.
        NewPasswordConfirmationIssue = 0x0002 // Indicates a problem with the New Password Confirmation value.
    }
}
