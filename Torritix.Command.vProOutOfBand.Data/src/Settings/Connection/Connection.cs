/*
 * Holds the credentials and transport options for one WS-Man endpoint and can turn a host name and
 * credentials into a configured IWsmanConnection. Both passwords are kept only in protected form:
 * their setters pass the value through Cryptor.ProtectPassword, and their getters pass it through
 * UnprotectPassword on every read. The Encrypted properties read and write that stored form
 * directly, so it can be persisted and restored without decrypting it. CreateConnection takes all
 * of its inputs as arguments, so it does not depend on the instance's own fields.
 */
using System;
using Intel.Management.Wsman;
using Torritix.Command.vProOutOfBand.Utils.Encryption;

using Torritix.CommonFramework.Logging;
using Enc = Torritix.Command.vProOutOfBand.Utils.Encryption.Cryptor;

namespace Torritix.Command.vProOutOfBand.Data.Settings.Connection
{
    /// <summary>
    /// Connection class.
    /// Stored to make the same connection instance to WS-Man stack
    /// </summary>
    public class Connection
    {
        public string Username { get; set; }
        /// <summary>
        /// Protected form of the AMT password; only the Password property converts it to and from
        /// plain text.
        /// </summary>
        private string _password;
        public string Password
        {
            get { return Enc.UnprotectPassword( _password ); }
            set { _password = Enc.ProtectPassword(value); }
        }
        /// <summary>
        /// Gets or replaces the stored protected text without calling the cryptor, so any value
        /// assigned here must already be in protected form.
        /// </summary>
        public string PasswordEncrypted
        {
            get { return _password; }
            set { _password = value; }
        }

        public bool Kerberos { get; set; }

        public bool Tls { get; set; }

        public string WinUsername { get; set; }

        /// <summary>
        /// Protected form of the Windows password, handled the same way as _password.
        /// </summary>
        private string _winPassword;
        public string WinPassword
        {
            get { return Enc.UnprotectPassword( _winPassword ); }
            set { _winPassword = Enc.ProtectPassword( value ); }
        }
        public string WinPasswordEncrypted
        {
            get { return _winPassword; }
            set { _winPassword = value; }
        }
        public string NetworkAddress { get; set; }

        /// <summary>
        /// Default Constructor.  Many tests will use this.
        /// </summary>
        public Connection()
        {
            Username = string.Empty;
            // Goes through the Password setter, so even the empty default is stored in protected
            // form.
            Password = string.Empty;
            Kerberos = false;
            Tls = false;
            WinUsername = string.Empty;
            WinPassword = string.Empty;
            NetworkAddress = string.Empty;
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="connection"></param>
        public Connection(Connection connection)
        {
            Username = connection.Username;
            // Reads through the source's getter and writes through this setter, so the password is
            // decrypted and then protected again rather than copied in stored form.
            Password = connection.Password;
            Kerberos = connection.Kerberos;
            Tls = connection.Tls;
            WinUsername = connection.WinUsername;
            WinPassword = connection.WinPassword;
            NetworkAddress = connection.NetworkAddress;
        }

        public override string ToString()
        {
            // The text leaves out both passwords.
            return Log.CLASS_BEGIN + "Username: " + Username + Log.STR_DELIM + "Kerberos: " + Kerberos + Log.STR_DELIM + "Tls: " + Tls + Log.STR_DELIM +
                "WinUsername: " + WinUsername + Log.STR_DELIM + "NetworkAddress: " + NetworkAddress + Log.CLASS_END;
        }

        public IWsmanConnection CreateConnection(string hostName, string username, string password, bool isTLS, bool isKerberos)
        {
            IWsmanConnection wsmanClient = null;

            try
            {
                wsmanClient = new WsmanConnection();
                Log.Write(LogLevelEnum.Trace, "CONNT-CCN2: Object wsmanClient is created.");

                // setup connection properties
                string address = null;
                // TLS selects https on port 16993; otherwise the address uses plain http on port
                // 16992. Both use the /wsman path.
                if (isTLS)
                {
                    address = "https://" + hostName + ":16993/wsman";
                }
                else
                {
                    address = "http://" + hostName + ":16992/wsman";
                }

                wsmanClient.Address = address;
                wsmanClient.Username = username;
                wsmanClient.Password = password;

                // Kerberos selects the Negotiate scheme; otherwise HTTP Digest authentication is
                // used.
                if (isKerberos)
                {
                    wsmanClient.AuthenticationScheme = "Negotiate";
                }
                else
                {
                    wsmanClient.AuthenticationScheme = "Digest";
                }

            }
            catch (Exception e)
            {
                // Logs the message and then rethrows, so callers still see the failure and no
                // connection is returned.
                Log.Write(LogLevelEnum.Trace, "CONNT-CCN3: Exception occured.{0}" + e.Message);
                throw e;
            }
            Log.Write(LogLevelEnum.Trace, "CONNT-CCN1: Success creating connection ");
            return wsmanClient;
        }

    }
}
