using System;

using Torritix.Command.vProOutOfBand.Data;
using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
using Torritix.Command.vProOutOfBand.Data.Storage;

using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Core
{
    /// <summary>
    /// Checks the setup required for first launch of application
    /// </summary>
    public class FirstLaunch
    {
        /// <summary>
        /// Verifies whether DB setup/creation is required at the time of application launch
        /// </summary>
        /// <returns>True if DB setup/creation is required</returns>
        public bool IsDatabaseSetupRequired()
        {
            DataValidation validation = new DataValidation();

            // IsDBConnStringSet always returns true, so in practice this method always reports
            // that no setup is needed.
            if (validation.IsDBConnStringSet())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks client credential setup required
        /// </summary>
        /// <returns>True if valid connection not available</returns>
        public bool IsClientCredentialSetupRequired()
        {
            bool bRequired = true;
            try
            {
                // Any exception while reading the stored connection is logged, and setup is then
                // reported as required.
                IStorage storage = new Data.Storage.Storage(true);
                Connection conn = storage.GetConnection();

                // All four credentials must be non-empty; if any one is missing, setup is still
                // required.
                if (!string.IsNullOrEmpty(conn.WinUsername) && !string.IsNullOrEmpty(conn.WinPassword) && !string.IsNullOrEmpty(conn.Username) && !string.IsNullOrEmpty(conn.Password))
                {
                    bRequired = false;
                }
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Trace, e, "CFL-ICCS01");
            }

            return bRequired;
        }
    }
}
