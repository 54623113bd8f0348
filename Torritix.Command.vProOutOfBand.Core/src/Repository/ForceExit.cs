using Torritix.CommonFramework.Logging;
using System.Windows;

namespace Torritix.Command.vProOutOfBand.Core.Repository
{
    /// <summary>
    /// Contains modules for any case that could lead to a forceful exit at the time of execution
    /// </summary>
    public static class ForceExit
    {
        /// <summary>
        /// Forcefully exits the application if DB could not be initialized at the time of launch
        /// </summary>
        /// <param name="initialized">Whether DB has to be initialized</param>
        public static void ForceDBErrorExit(bool initialized)
        {
            Log.Write(LogLevelEnum.Trace, "RPOSIT-FEE1: initialized:"+ initialized.ToString());

            // Exits only when the database was not initialized; otherwise the method just returns
            // after tracing.
            if (!initialized)
            {
                MessageBox.Show(
                        Properties.Settings.Default.Err_DBNotFound,
                        Properties.Settings.Default.Caption_DBNotFound,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                // Exit code -1 ends the process right after the message box is closed, without
                // running normal shutdown.
                System.Environment.Exit(-1);
            }
        }
    }
}
