namespace Torritix.Command.vProOutOfBand.Defs
{
    using System.IO;

    /// <summary>
    /// Settings of the user running the program.
    /// </summary>
    public static class UserSettings
    {
        /// <summary>
        /// The folder under which files are unpacked for a while: the user's temporary folder.
        /// </summary>
        public static string TempDownloadDirectory
        {
            get { return Path.GetTempPath(); }
        }
    }
}
