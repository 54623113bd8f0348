/*
 * Maps one row of Torritix_OOBProvisioningReports for LINQ to SQL. Apart from the identity key,
 * the link to a Torritix_OOBSystems row and a required last-updated time, every column may be NULL
 * and maps to a nullable type or a string. The system link is held both as fk_system_id and as an
 * EntityRef. The Torritix_OOBSystems setter keeps both in step with the parent's
 * Torritix_OOBProvisioningReports EntitySet, whose callbacks call back into that setter. Loading
 * fills the underscore fields through Storage and bypasses the setters.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A row of Torritix_OOBProvisioningReports.
    /// </summary>
    [Table(Name = "Torritix_OOBProvisioningReports")]
    public class Torritix_OOBProvisioningReports
    {
        private int _Pk_id;
        private int _Fk_system_id;
        private DateTime _Last_updated;
        /// <summary>
        /// Nullable byte and DateTime fields, and the string fields, hold null for a NULL column. A
        /// new object therefore starts with every optional value null.
        /// </summary>
        private byte? _Mode;
        private string _Ip_address;
        private string _Fqdn;
        private DateTime? _Prov_date;
        private byte? _Dns;
        private byte? _Host_initiated;
        private string _Hash_data;
        private byte? _Hash_algorithm;
        private byte? _Is_default;
        private string _Ca_serial_number;
        private byte? _Time_validity_pass;
        /// <summary>
        /// Stays empty until the system is loaded or assigned. While it has a value, Fk_system_id
        /// refuses direct changes.
        /// </summary>
        private EntityRef<Torritix_OOBSystems> _Torritix_OOBSystems;

        public Torritix_OOBProvisioningReports()
        {
            this._Torritix_OOBSystems = default(EntityRef<Torritix_OOBSystems>);
        }

        /// <summary>
        /// The database generates this identity, and AutoSync.OnInsert writes it back into _Pk_id
        /// after the insert, so it reads 0 before that.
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
        /// No column here except the key has an update check, so LINQ to SQL matches rows by key
        /// alone when it updates or deletes.
        /// </summary>
        [Column(Name = "fk_system_id", Storage = "_Fk_system_id", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Fk_system_id
        {
            get { return this._Fk_system_id; }
            set
            {
                if (this._Fk_system_id != value)
                {
                    // The change is refused because the held reference would still name the old
                    // system and disagree with the new number.
                    if (this._Torritix_OOBSystems.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }

                    this._Fk_system_id = value;
                }
            }
        }

        /// <summary>
        /// Required DateTime: a new object holds DateTime.MinValue, which is earlier than a SQL
        /// DateTime column can store, so it must be set before the insert.
        /// </summary>
        [Column(Name = "last_updated", Storage = "_Last_updated", DbType = "DateTime NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public DateTime Last_updated
        {
            get { return this._Last_updated; }
            set
            {
                if (this._Last_updated != value)
                {
                    this._Last_updated = value;
                }
            }
        }

        /// <summary>
        /// The lifted != operator treats null and null as equal and null and 0 as different, so
        /// switching between null and 0 is written, but null over null is not.
        /// </summary>
        [Column(Name = "mode", Storage = "_Mode", DbType = "TinyInt", UpdateCheck = UpdateCheck.Never)]
        public byte? Mode
        {
            get { return this._Mode; }
            set
            {
                if (this._Mode != value)
                {
                    this._Mode = value;
                }
            }
        }

        /// <summary>
        /// The mapping does not check the 64-character limit of NVarChar(64); a longer string
        /// reaches the database as it is when changes are submitted.
        /// </summary>
        [Column(Name = "ip_address", Storage = "_Ip_address", DbType = "NVarChar(64)", UpdateCheck = UpdateCheck.Never)]
        public string Ip_address
        {
            get { return this._Ip_address; }
            set
            {
                // String != compares text, so an equal string from another instance writes
                // nothing.
                if (this._Ip_address != value)
                {
                    this._Ip_address = value;
                }
            }
        }

        /// <summary>
        /// NVarChar(256) allows up to 256 characters, and null is allowed because the column is
        /// nullable.
        /// </summary>
        [Column(Name = "fqdn", Storage = "_Fqdn", DbType = "NVarChar(256)", UpdateCheck = UpdateCheck.Never)]
        public string Fqdn
        {
            get { return this._Fqdn; }
            set
            {
                if (this._Fqdn != value)
                {
                    this._Fqdn = value;
                }
            }
        }

        /// <summary>
        /// Null means the column is NULL. An assigned time is stored as given, with no conversion
        /// between time zones.
        /// </summary>
        [Column(Name = "prov_date", Storage = "_Prov_date", DbType = "DateTime", UpdateCheck = UpdateCheck.Never)]
        public DateTime? Prov_date
        {
            get { return this._Prov_date; }
            set
            {
                if (this._Prov_date != value)
                {
                    this._Prov_date = value;
                }
            }
        }

        [Column(Name = "dns", Storage = "_Dns", DbType = "TinyInt", UpdateCheck = UpdateCheck.Never)]
        public byte? Dns
        {
            get { return this._Dns; }
            set
            {
                if (this._Dns != value)
                {
                    this._Dns = value;
                }
            }
        }

        [Column(Name = "host_initiated", Storage = "_Host_initiated", DbType = "TinyInt", UpdateCheck = UpdateCheck.Never)]
        public byte? Host_initiated
        {
            get { return this._Host_initiated; }
            set
            {
                if (this._Host_initiated != value)
                {
                    this._Host_initiated = value;
                }
            }
        }

        /// <summary>
        /// NVarChar(256), nullable. The text is stored as given and not checked or converted here.
        /// </summary>
        [Column(Name = "hash_data", Storage = "_Hash_data", DbType = "NVarChar(256)", UpdateCheck = UpdateCheck.Never)]
        public string Hash_data
        {
            get { return this._Hash_data; }
            set
            {
                if (this._Hash_data != value)
                {
                    this._Hash_data = value;
                }
            }
        }

        /// <summary>
        /// TinyInt nullable maps to byte?, from 0 to 255 or null. The same holds for the other
        /// optional TinyInt columns in this class.
        /// </summary>
        [Column(Name = "hash_algorithm", Storage = "_Hash_algorithm", DbType = "TinyInt", UpdateCheck = UpdateCheck.Never)]
        public byte? Hash_algorithm
        {
            get { return this._Hash_algorithm; }
            set
            {
                if (this._Hash_algorithm != value)
                {
                    this._Hash_algorithm = value;
                }
            }
        }

        [Column(Name = "is_default", Storage = "_Is_default", DbType = "TinyInt", UpdateCheck = UpdateCheck.Never)]
        public byte? Is_default
        {
            get { return this._Is_default; }
            set
            {
                if (this._Is_default != value)
                {
                    this._Is_default = value;
                }
            }
        }

        [Column(Name = "ca_serial_number", Storage = "_Ca_serial_number", DbType = "NVarChar(256)", UpdateCheck = UpdateCheck.Never)]
        public string Ca_serial_number
        {
            get { return this._Ca_serial_number; }
            set
            {
                if (this._Ca_serial_number != value)
                {
                    this._Ca_serial_number = value;
                }
            }
        }

        [Column(Name = "time_validity_pass", Storage = "_Time_validity_pass", DbType = "TinyInt", UpdateCheck = UpdateCheck.Never)]
        public byte? Time_validity_pass
        {
            get { return this._Time_validity_pass; }
            set
            {
                if (this._Time_validity_pass != value)
                {
                    this._Time_validity_pass = value;
                }
            }
        }

        [Association(Name = "Torritix_OOBSystems_Torritix_OOBProvisioningReports_fk_system_id", Storage = "_Torritix_OOBSystems", ThisKey = "Fk_system_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBSystems Torritix_OOBSystems
        {
            get { return this._Torritix_OOBSystems.Entity; }
            set
            {
                Torritix_OOBSystems previous = this._Torritix_OOBSystems.Entity;
                // Runs when the system really changes, or when the reference was never loaded or
                // assigned, so even a first assignment of null is recorded and the key becomes 0.
                if (previous != value || !this._Torritix_OOBSystems.HasLoadedOrAssignedValue)
                {
                    if (previous != null)
                    {
                        // Emptying the reference first means the system's remove callback, which
                        // assigns null through this setter, finds the reference already null and
                        // assigned, and does nothing.
                        this._Torritix_OOBSystems.Entity = null;
                        previous.Torritix_OOBProvisioningReports.Remove(this);
                    }

                    // The reference is set before the Add below. Add runs the system's add
                    // callback, which assigns the same system back through this setter; with
                    // previous equal to value and assigned, that nested call stops at once.
                    this._Torritix_OOBSystems.Entity = value;
                    if (value != null)
                    {
                        value.Torritix_OOBProvisioningReports.Add(this);
                        // The key copies the system's Pk_id, which is still 0 for a system not yet
                        // inserted.
                        this._Fk_system_id = value.Pk_id;
                    }
                    else
                    {
                        // With no system, the key is set to 0, the default for int.
                        this._Fk_system_id = default(int);
                    }
                }
            }
        }
    }
}
