using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Core.Repository;
using Torritix.Command.vProOutOfBand.Utils.Settings;

namespace Torritix.Command.vProOutOfBand.Core.Settings
{
    /// <summary>
    /// Setup steps for stored credentials and the SQL Server connection. The database methods log
    /// their failures and report them only through the return value.
    /// </summary>
    public class AccountSetup
    {
        /// <summary>
        /// Constructor function
        /// </summary>
        public AccountSetup()
        {

        }

        /// <summary>
        /// Save credentials and other details
        /// </summary>
        /// <param name="values">Storage data</param>
        /// <returns>Success or Failure</returns>
        public bool Save(params string[] values)
        {
            // Save expects at least 11 entries in this order: Windows domain, user and password,
            // then management-engine domain, user and password. These reads happen before the try
            // block, so a shorter array throws IndexOutOfRangeException instead of returning
            // false.
            string winDomain = values[0];
            string winUsername = values[1];
            string winPassword = values[2];
            // A null management-engine domain becomes string.Empty here, so the Trim calls in
            // SettingsFacade.SetCredentials do not meet null.
            string meDomain = values[3] != null && values[3].Length > 0 ? values[3] : string.Empty;
            string meUsername = values[4];
            string mePassword = values[5];

            // not used for now
            values[6]/* encryptionPassword*/ = values[6];

            // Convert.ToBoolean accepts "true" or "false" in any case and turns null into false.
            // Any other text throws FormatException, which leaves Save outside its try block.
            Convert.ToBoolean(values[7]/*storePasswords*/);

            values[8]/*timeout*/ = values[8];
            values[9]/*retransmit*/ = values[9];
            values[10]/*delay*/ = values[10];

            bool saveResult = true;

            // Any exception from the storage layer is logged and turned into false, so callers
            // only see success or failure.
            try
            {
                saveResult = SettingsFacade.SetCredentials(winDomain, winUsername, winPassword, meDomain, meUsername, mePassword);
            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.Error, ex, "SAS-S01");
                saveResult = false;
            }

            return saveResult;
        }

        /// <summary>
        /// Determination of connection to the SQL Server during installation
        /// </summary>
        /// <param name="server">Name of the server</param>
        /// <param name="usePassword">Whether to use password or not</param>
        /// <param name="username">Username</param>
        /// <param name="password">Password</param>
        /// <param name="database">Name of the database</param>
        /// <returns>True if the connection could be opened else false</returns>
        public bool CheckSQLServerAndDatabase(string server, bool usePassword, string username, string password, string database)
        {
            bool resultSql = true;
            // The connection is opened only to prove that the server, login and database are
            // reachable. Nothing is queried.
            string conn_str = GetConnectionString(server, usePassword, username, password, database);
            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(conn_str);
                conn.Open();
            }
            catch (Exception)
            {
                Log.Write(LogLevelEnum.Error, "SAS-CSSD01", "Error in creating sql connection.");
                resultSql = false;
            }
            finally
            {
                // conn stays null when the constructor rejects the connection string. It is closed
                // here whether or not Open succeeded.
                if (conn != null)
                {
                    conn.Close();
                }
            }

            return resultSql;
        }

        /// <summary>
        /// Reads the list of user databases from the server
        /// </summary>
        /// <param name="server">Name of the server</param>
        /// <param name="usePassword">Whether to use password or not</param>
        /// <param name="username">Username</param>
        /// <param name="password">Password</param>
        /// <returns>True if the list could be read else false</returns>
        public bool UpdateSQLDatabasesList(string server, bool usePassword, string username, string password)
        {
            bool resultUpdateConnString = true;
            // sys.databases is read through master because it lists every database on the
            // instance. The four system databases are filtered out by name.
            string masterConnString = GetConnectionString(server, usePassword, username, password, "master");
            List<string> dblist = new List<string>();
            try
            {
                SqlConnection conn = new SqlConnection(masterConnString);
                conn.Open();
                SqlCommand command = new SqlCommand("SELECT NAME FROM SYS.DATABASES WHERE NAME NOT IN ('master','tempdb','model','msdb') ORDER BY NAME", conn);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        dblist.Add(reader[0].ToString());
                    }
                }

                conn.Dispose();
            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.Error, ex, "SAS-USDL01");
                resultUpdateConnString = false;
            }

            // True means only that the query ran. An instance with no user databases still returns
            // true.
            return resultUpdateConnString;
        }

        /// <summary>
        /// Method Description: Get the connection string to reach the database
        /// </summary>
        /// <param name="server">Server name</param> 
        /// <param name="usePassword">flag to indicate integrated security is used</param>
        /// <param name="username">username for authentication</param>
        /// <param name="password">password for authentication</param>
        /// <param name="database">database to connect to</param>
        /// <returns>connection string</returns>
        private string GetConnectionString(string server, bool usePassword, string username, string password, string database)
        {
            // When usePassword is true, the connection uses a SQL login with username and
            // password. When it is false, Integrated Security is set and both are ignored.
            // Example: ("srv", true, "sa", "pw", "db") gives "Data Source=srv;Integrated
            // Security=False;Initial Catalog=db;User ID=sa;Password=pw".
            SqlConnectionStringBuilder sqlCon = new SqlConnectionStringBuilder();
            // The builder quotes values that contain ';' or '=', so such a value stays inside its
            // own keyword.
            sqlCon["Data Source"] = server;
            sqlCon["Integrated Security"] = !usePassword;

            sqlCon["Initial Catalog"] = database;

            if (usePassword)
            {
                sqlCon["user id"] = username;
                sqlCon["password"] = password;
            }

            return sqlCon.ConnectionString;
        }

        /// <summary>
        /// Points ProgramConfigData.DBConnString at the local database file. On an exception the
        /// error is logged and the previous connection string is kept.
        /// </summary>
        internal void SetSqlCEConnection()
        {
            try
            {
                string sqlCESourceFileName = Properties.Settings.Default.SqlCESourceFileName;

                SqlConnectionStringBuilder sqlCon = new SqlConnectionStringBuilder();
                sqlCon["Data Source"] = ProgramConfigData.SqlCeFilePath;
                sqlCon["PersistSecurityInfo"] = false;

                ProgramConfigData.DBConnString = sqlCon.ConnectionString;
            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.Error, ex, "SAS-SSC01:");
            }
        }

        /// <summary>
        /// SqlDataSourceEnumerator lists only the instances that answer the network query in time,
        /// so two calls can return different lists. On error the list is empty.
        /// </summary>
        public List<string> GetAvailableSqlServers()
        {
            List<string> sqlCollection = new List<string>();
            try
            {
                System.Data.Sql.SqlDataSourceEnumerator instance = System.Data.Sql.SqlDataSourceEnumerator.Instance;
                System.Data.DataTable table = instance.GetDataSources();
                // The distinct ServerName and InstanceName view keeps one row per instance. A
                // named instance on SRV1 is given as "SRV1\INST".
                System.Data.DataTable result = table.DefaultView.ToTable(true, "ServerName", "InstanceName");

                foreach (System.Data.DataRow row in result.Rows)
                {
                    string instanceName = row["InstanceName"].ToString();
                    sqlCollection.Add(string.IsNullOrEmpty(instanceName) ? row["ServerName"].ToString() : row["ServerName"].ToString() + "\\" + instanceName);
                }
            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.Error, ex, "SAS-GASS01");
            }

            return sqlCollection;
        }

        /// <summary>
        /// isIntegratedSecurity is passed on as GetConnectionString's usePassword, so true selects
        /// a SQL login with userName and password. A failure returns the empty list, which callers
        /// cannot tell apart from an instance with no user databases.
        /// </summary>
        public List<string> GetCurrentDatabases(string server, bool isIntegratedSecurity, string userName, string password)
        {
            string conn_str = GetConnectionString(server, isIntegratedSecurity, userName, password, "master");
            List<string> dblist = new List<string>();

            try
            {
                SqlConnection conn = new SqlConnection(conn_str);
                conn.Open();
                SqlCommand command = new SqlCommand("SELECT NAME FROM SYS.DATABASES WHERE NAME NOT IN ('master','tempdb','model','msdb') ORDER BY NAME", conn);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        dblist.Add(reader[0].ToString());
                    }
                }

                conn.Dispose();
            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.Error, ex, "SAS-GCDS01");
            }

            return dblist;
        }
    }
}
