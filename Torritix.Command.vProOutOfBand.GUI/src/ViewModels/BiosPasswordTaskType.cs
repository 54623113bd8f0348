namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    /// <summary>
    /// Used to identify the task to perform.
    /// </summary>
    public enum BiosPasswordTaskType
    {
        /// <summary>
        /// SetLength changes the password length rule, not the password itself.
        /// </summary>
        ClearPassword,
        SetPassword,
        SetLength
    }
}
