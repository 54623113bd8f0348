/*
 * Maps one row of Torritix_OOBHwNetworkReports: a device id, a one-byte link technology, a maximum
 * speed, a MAC and an IP address string, and a last update time, tied to one Torritix_OOBSystems
 * row. Fk_system_id and the Torritix_OOBSystems reference describe the same link. The reference
 * setter keeps the key in step and moves this row between the systems'
 * Torritix_OOBHwNetworkReports collections. Once the reference is loaded or assigned, changing the
 * key directly throws, so relink the row through the reference.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A row of Torritix_OOBHwNetworkReports.
    /// </summary>
    [Table(Name = "Torritix_OOBHwNetworkReports")]
    public class Torritix_OOBHwNetworkReports
    {
        private int _Pk_id;
        private int _Fk_system_id;
        private DateTime _Last_updated;
        private string _Device_id;
        private byte _Link_technology;
        private int _Max_speed;
        private string _Mac_address;
        private string _Ip_address;
        private EntityRef<Torritix_OOBSystems> _Torritix_OOBSystems;

        public Torritix_OOBHwNetworkReports()
        {
            this._Torritix_OOBSystems = default(EntityRef<Torritix_OOBSystems>);
        }

        /// <summary>
        /// Database identity: AutoSync.OnInsert reads the generated value back into _Pk_id after
        /// insert, and a value set beforehand is not sent.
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

        [Column(Name = "fk_system_id", Storage = "_Fk_system_id", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Fk_system_id
        {
            get { return this._Fk_system_id; }
            set
            {
                if (this._Fk_system_id != value)
                {
                    // Equal values skip this check. A different key after the system was loaded or
                    // assigned throws ForeignKeyReferenceAlreadyHasValueException.
                    if (this._Torritix_OOBSystems.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }

                    this._Fk_system_id = value;
                }
            }
        }

        /// <summary>
        /// Never-set values stay DateTime.MinValue, which the SQL Server datetime type rejects, and
        /// the column is NOT NULL, so set it before insert.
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
        /// Device_id, Mac_address and Ip_address all use CanBeNull = false with NOT NULL columns,
        /// so each needs a value before insert.
        /// </summary>
        [Column(Name = "device_id", Storage = "_Device_id", DbType = "NVarChar(64) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string Device_id
        {
            get { return this._Device_id; }
            set
            {
                if (this._Device_id != value)
                {
                    this._Device_id = value;
                }
            }
        }

        /// <summary>
        /// Link_technology maps to TinyInt (0 to 255) and Max_speed to Int; both save as 0 when not
        /// set.
        /// </summary>
        [Column(Name = "link_technology", Storage = "_Link_technology", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Link_technology
        {
            get { return this._Link_technology; }
            set
            {
                if (this._Link_technology != value)
                {
                    this._Link_technology = value;
                }
            }
        }

        [Column(Name = "max_speed", Storage = "_Max_speed", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Max_speed
        {
            get { return this._Max_speed; }
            set
            {
                if (this._Max_speed != value)
                {
                    this._Max_speed = value;
                }
            }
        }

        /// <summary>
        /// Thirty-two characters is room enough for a MAC address written as six hex pairs with
        /// separators, which takes 17.
        /// </summary>
        [Column(Name = "mac_address", Storage = "_Mac_address", DbType = "NVarChar(32) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string Mac_address
        {
            get { return this._Mac_address; }
            set
            {
                if (this._Mac_address != value)
                {
                    this._Mac_address = value;
                }
            }
        }

        /// <summary>
        /// Sixty-four characters covers the longest textual IPv6 address, 45 characters, as well as
        /// IPv4 text.
        /// </summary>
        [Column(Name = "ip_address", Storage = "_Ip_address", DbType = "NVarChar(64) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string Ip_address
        {
            get { return this._Ip_address; }
            set
            {
                if (this._Ip_address != value)
                {
                    this._Ip_address = value;
                }
            }
        }

        [Association(Name = "Torritix_OOBSystems_Torritix_OOBHwNetworkReports_fk_system_id", Storage = "_Torritix_OOBSystems", ThisKey = "Fk_system_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBSystems Torritix_OOBSystems
        {
            get { return this._Torritix_OOBSystems.Entity; }
            set
            {
                Torritix_OOBSystems previous = this._Torritix_OOBSystems.Entity;
                if (previous != value || !this._Torritix_OOBSystems.HasLoadedOrAssignedValue)
                {
                    if (previous != null)
                    {
                        // The reference is nulled before the row leaves the old system's
                        // collection, so a callback from that removal with null stops at the
                        // equality test.
                        this._Torritix_OOBSystems.Entity = null;
                        previous.Torritix_OOBHwNetworkReports.Remove(this);
                    }

                    this._Torritix_OOBSystems.Entity = value;
                    if (value != null)
                    {
                        value.Torritix_OOBHwNetworkReports.Add(this);
                        // The field is written instead of Fk_system_id because that setter would
                        // throw now. For an unsaved system the copied key is 0.
                        this._Fk_system_id = value.Pk_id;
                    }
                    else
                    {
                        this._Fk_system_id = default(int);
                    }
                }
            }
        }
    }
}
