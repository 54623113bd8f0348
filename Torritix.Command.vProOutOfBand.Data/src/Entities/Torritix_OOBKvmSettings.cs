/*
 * Maps one row of Torritix_OOBKvmSettings for LINQ to SQL: an identity key, a byte screen value, a
 * byte consent value and two short timeouts, all required. The class has no associations, so a
 * property change affects nothing else. The setters only skip writing a value equal to the one
 * held.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A row of Torritix_OOBKvmSettings.
    /// </summary>
    [Table(Name = "Torritix_OOBKvmSettings")]
    public class Torritix_OOBKvmSettings
    {
        /// <summary>
        /// LINQ to SQL reads and writes these fields directly when it loads or saves a row, through
        /// the name given as each Column's Storage.
        /// </summary>
        private int _Pk_id;
        private byte _Default_video_screen;
        private byte _User_consent;
        private short _User_consent_timeout;
        private short _Session_timeout;

        /// <summary>
        /// LINQ to SQL creates entities through a public parameterless constructor and then fills
        /// their fields. Nothing needs setting up here, because the class holds no entity
        /// references or sets.
        /// </summary>
        public Torritix_OOBKvmSettings()
        {
        }

        /// <summary>
        /// Identity column: the database assigns the number, and AutoSync.OnInsert copies it into
        /// _Pk_id after the insert, so a new object reads 0 until then.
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
        /// TinyInt NOT NULL maps to byte, ranging from 0 to 255, and a new object holds 0.
        /// </summary>
        [Column(Name = "default_video_screen", Storage = "_Default_video_screen", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Default_video_screen
        {
            get { return this._Default_video_screen; }
            set
            {
                if (this._Default_video_screen != value)
                {
                    this._Default_video_screen = value;
                }
            }
        }

        [Column(Name = "user_consent", Storage = "_User_consent", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte User_consent
        {
            get { return this._User_consent; }
            set
            {
                if (this._User_consent != value)
                {
                    this._User_consent = value;
                }
            }
        }

        /// <summary>
        /// SmallInt maps to short, ranging from -32768 to 32767. Like every non-key column here, it
        /// has UpdateCheck.Never, so it is left out of concurrency checks on update.
        /// </summary>
        [Column(Name = "user_consent_timeout", Storage = "_User_consent_timeout", DbType = "SmallInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public short User_consent_timeout
        {
            get { return this._User_consent_timeout; }
            set
            {
                if (this._User_consent_timeout != value)
                {
                    this._User_consent_timeout = value;
                }
            }
        }

        [Column(Name = "session_timeout", Storage = "_Session_timeout", DbType = "SmallInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public short Session_timeout
        {
            get { return this._Session_timeout; }
            set
            {
                if (this._Session_timeout != value)
                {
                    this._Session_timeout = value;
                }
            }
        }
    }
}
