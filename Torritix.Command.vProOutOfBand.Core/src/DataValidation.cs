using System;
using System.Data.SqlClient;

using Torritix.Command.vProOutOfBand.Data;
using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
using Torritix.Command.vProOutOfBand.Data.Utilities;

using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Utils.Settings;
using Torritix.Command.vProOutOfBand.Core.Properties;

namespace Torritix.Command.vProOutOfBand.Core
{
    /// <summary>
    /// Checks the Data availability in first time launch
    /// </summary>
    public class DataValidation
    {
        public bool IsAvailableSystemConnectioninfo()
        {
            Data.Storage.Storage strg = new Data.Storage.Storage(true);

            Connection conn = strg.GetConnection();

            // Returns false only when all four values are empty, unlike the first launch check,
            // which needs all four to be set.
            if (string.IsNullOrEmpty(conn.WinUsername) && string.IsNullOrEmpty(conn.WinPassword) && string.IsNullOrEmpty(conn.Username) && string.IsNullOrEmpty(conn.Password))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets SQL CE DB as data storage backend
        /// </summary>
        internal void SetSqlCEConnection()
        {
            // Create SQL CE connection strings and persist to application config
            try
            {
                SqlConnectionStringBuilder connBuilder = new SqlConnectionStringBuilder();
                // The connection string points only at the configured SQL CE file path, with
                // security info not persisted.
                connBuilder["Data Source"] = ProgramConfigData.SqlCeFilePath;
                connBuilder["PersistSecurityInfo"] = false;
                ProgramConfigData.DBConnString = connBuilder.ConnectionString;
            }
            catch (Exception e)
            {
                // A failure here is only traced, so the stored connection string can stay empty.
                Log.Write(LogLevelEnum.Trace, e, "CFL-SSC01");
            }
        }

        /// <summary>
        /// Validates availability of connection string anad Sets SQL CE DB as data storage backend if not available.
        /// </summary>
        public Boolean IsDBConnStringSet()
        {

            // An empty string is filled with the SQL CE default; the method returns true whether
            // or not that succeeds.
            if (string.IsNullOrEmpty(ProgramConfigData.DBConnString))
            {
                this.SetSqlCEConnection();
            }


            return true;
        }
    }
}
