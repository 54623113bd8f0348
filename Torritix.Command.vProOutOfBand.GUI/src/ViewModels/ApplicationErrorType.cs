namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    /// <summary>
    /// Indicates the associated data context type of the error event.
    /// </summary>
    public enum ApplicationErrorType
    {
        /// <summary>
        /// FatalError marks errors beyond the ordinary Error case.
        /// </summary>
        Error,
        FatalError
    }
}
