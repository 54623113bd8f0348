/*
 * Maps one row of Torritix_OOBConnections: a database-generated key, a Username and Password pair,
 * and a Win_username and Win_password pair, all nullable text. No other entity here links to it,
 * and it has no navigation properties of its own.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A row of Torritix_OOBConnections.
    /// </summary>
    [Table(Name = "Torritix_OOBConnections")]
    public class Torritix_OOBConnections
    {
        private int _Pk_id;
        private string _Username;
        private string _Password;
        private string _Win_username;
        private string _Win_password;

        public Torritix_OOBConnections()
        {
        }

        /// <summary>
        /// Identity column: the value comes from the database on insert and is copied back into
        /// _Pk_id by AutoSync.OnInsert.
        /// </summary>
        [Column(Name = "pk_id", Storage = "_Pk_id", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Pk_id
        {
            get { return this._Pk_id; }
            set
            {
                if (this._Pk_id != value)
                {
                    this._Pk_id = value;
                }
            }
        }

        /// <summary>
        /// None of the text columns is NOT NULL, so each can load or save as null. The two username
        /// columns are mapped to 64 characters and the two password columns to 512.
        /// </summary>
        [Column(Name = "username", Storage = "_Username", DbType = "NVarChar(64)", UpdateCheck = UpdateCheck.Never)]
        public string Username
        {
            get { return this._Username; }
            set
            {
                if (this._Username != value)
                {
                    this._Username = value;
                }
            }
        }

        [Column(Name = "password", Storage = "_Password", DbType = "NVarChar(512)", UpdateCheck = UpdateCheck.Never)]
        public string Password
        {
            get { return this._Password; }
            set
            {
                if (this._Password != value)
                {
                    this._Password = value;
                }
            }
        }

        [Column(Name = "win_username", Storage = "_Win_username", DbType = "NVarChar(64)", UpdateCheck = UpdateCheck.Never)]
        public string Win_username
        {
            get { return this._Win_username; }
            set
            {
                if (this._Win_username != value)
                {
                    this._Win_username = value;
                }
            }
        }

        /// <summary>
        /// Every non-key column uses UpdateCheck.Never, so an update matches the row by pk_id
        /// alone. If two contexts edit the same connection, the later SubmitChanges wins.
        /// </summary>
        [Column(Name = "win_password", Storage = "_Win_password", DbType = "NVarChar(512)", UpdateCheck = UpdateCheck.Never)]
        public string Win_password
        {
            get { return this._Win_password; }
            set
            {
                if (this._Win_password != value)
                {
                    this._Win_password = value;
                }
            }
        }
    }
}
