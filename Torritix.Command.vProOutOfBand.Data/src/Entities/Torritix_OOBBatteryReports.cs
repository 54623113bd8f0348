/*
 * Maps one row of Torritix_OOBBatteryReports for LINQ to SQL: a battery reading taken at
 * Last_updated for one Torritix_OOBSystems row, identified by device_ID. Most of the readings are
 * NOT NULL TinyInt columns mapped to byte, with the two capacity values as int. Element_name is
 * the only nullable column. The Torritix_OOBSystems setter keeps fk_system_id, the system
 * reference and the system's Torritix_OOBBatteryReports collection in step.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A row of Torritix_OOBBatteryReports.
    /// </summary>
    [Table(Name = "Torritix_OOBBatteryReports")]
    public class Torritix_OOBBatteryReports
    {
        private int _Pk_id;
        private int _Fk_system_id;
        /// <summary>
        /// A value type, so an unset report holds default(DateTime), year 0001. That value lies
        /// below the lower bound of SQL Server's DateTime type, which is 1753, so this field needs
        /// a real value before insert.
        /// </summary>
        private DateTime _Last_updated;
        /// <summary>
        /// Mapped with CanBeNull = false, so LINQ to SQL treats null as invalid for this column;
        /// the setter itself does not check it.
        /// </summary>
        private string _Device_ID;
        /// <summary>
        /// The one nullable string column in this class, so null is stored as NULL.
        /// </summary>
        private string _Element_name;
        /// <summary>
        /// Stored as TinyInt NOT NULL, as are the other byte fields here. Each holds only 0 through
        /// 255, and a new object holds 0 until it is set.
        /// </summary>
        private byte _Chemistry;
        /// <summary>
        /// Int NOT NULL, the same as Full_charge_capacity. Both are plain ints, and the setters
        /// apply no range or ordering check between them.
        /// </summary>
        private int _Design_capacity;
        private int _Full_charge_capacity;
        private byte _Op_status;
        private byte _Health_state;
        private byte _Enabled_state;
        private byte _Requested_state;
        private byte _Battery_status;
        private byte _Charging_status;
        private byte _Charge_remaining;
        /// <summary>
        /// Holds the owning system row. Until it is loaded or assigned, Fk_system_id can be set
        /// directly.
        /// </summary>
        private EntityRef<Torritix_OOBSystems> _Torritix_OOBSystems;

        public Torritix_OOBBatteryReports()
        {
            this._Torritix_OOBSystems = default(EntityRef<Torritix_OOBSystems>);
        }

        /// <summary>
        /// Identity key generated on insert and copied back by AutoSync.OnInsert; it is 0 before
        /// the row is submitted.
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
                    // A raw key change is refused once the system reference is known; change the
                    // Torritix_OOBSystems property instead.
                    if (this._Torritix_OOBSystems.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }

                    this._Fk_system_id = value;
                }
            }
        }

        /// <summary>
        /// UpdateCheck.Never, as on the other non-key columns, leaves this column out of the
        /// concurrency check on UPDATE and DELETE, so a row changed in the database since it was
        /// read is overwritten without error.
        /// </summary>
        [Column(Name = "last_updated", Storage = "_Last_updated", DbType = "DateTime NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public DateTime Last_updated
        {
            get { return this._Last_updated; }
            set
            {
                // DateTime's != compares ticks only, not Kind, so the same ticks with a different
                // Kind count as no change and are not stored.
                if (this._Last_updated != value)
                {
                    this._Last_updated = value;
                }
            }
        }

        /// <summary>
        /// NVarChar(32) NOT NULL; the setter accepts any length, and the database enforces the
        /// width on submit.
        /// </summary>
        [Column(Name = "device_ID", Storage = "_Device_ID", DbType = "NVarChar(32) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string Device_ID
        {
            get { return this._Device_ID; }
            set
            {
                if (this._Device_ID != value)
                {
                    this._Device_ID = value;
                }
            }
        }

        /// <summary>
        /// Nullable NVarChar(32), so null round-trips as NULL.
        /// </summary>
        [Column(Name = "element_name", Storage = "_Element_name", DbType = "NVarChar(32)", UpdateCheck = UpdateCheck.Never)]
        public string Element_name
        {
            get { return this._Element_name; }
            set
            {
                if (this._Element_name != value)
                {
                    this._Element_name = value;
                }
            }
        }

        [Column(Name = "chemistry", Storage = "_Chemistry", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Chemistry
        {
            get { return this._Chemistry; }
            set
            {
                if (this._Chemistry != value)
                {
                    this._Chemistry = value;
                }
            }
        }

        [Column(Name = "design_capacity", Storage = "_Design_capacity", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Design_capacity
        {
            get { return this._Design_capacity; }
            set
            {
                if (this._Design_capacity != value)
                {
                    this._Design_capacity = value;
                }
            }
        }

        [Column(Name = "full_charge_capacity", Storage = "_Full_charge_capacity", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Full_charge_capacity
        {
            get { return this._Full_charge_capacity; }
            set
            {
                if (this._Full_charge_capacity != value)
                {
                    this._Full_charge_capacity = value;
                }
            }
        }

        [Column(Name = "op_status", Storage = "_Op_status", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Op_status
        {
            get { return this._Op_status; }
            set
            {
                if (this._Op_status != value)
                {
                    this._Op_status = value;
                }
            }
        }

        [Column(Name = "health_state", Storage = "_Health_state", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Health_state
        {
            get { return this._Health_state; }
            set
            {
                if (this._Health_state != value)
                {
                    this._Health_state = value;
                }
            }
        }

        [Column(Name = "enabled_state", Storage = "_Enabled_state", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Enabled_state
        {
            get { return this._Enabled_state; }
            set
            {
                if (this._Enabled_state != value)
                {
                    this._Enabled_state = value;
                }
            }
        }

        [Column(Name = "requested_state", Storage = "_Requested_state", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Requested_state
        {
            get { return this._Requested_state; }
            set
            {
                if (this._Requested_state != value)
                {
                    this._Requested_state = value;
                }
            }
        }

        [Column(Name = "battery_status", Storage = "_Battery_status", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Battery_status
        {
            get { return this._Battery_status; }
            set
            {
                if (this._Battery_status != value)
                {
                    this._Battery_status = value;
                }
            }
        }

        [Column(Name = "charging_status", Storage = "_Charging_status", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Charging_status
        {
            get { return this._Charging_status; }
            set
            {
                if (this._Charging_status != value)
                {
                    this._Charging_status = value;
                }
            }
        }

        /// <summary>
        /// Byte range 0 through 255; the setter applies no tighter bound.
        /// </summary>
        [Column(Name = "charge_remaining", Storage = "_Charge_remaining", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Charge_remaining
        {
            get { return this._Charge_remaining; }
            set
            {
                if (this._Charge_remaining != value)
                {
                    this._Charge_remaining = value;
                }
            }
        }

        [Association(Name = "Torritix_OOBSystems_Torritix_OOBBatteryReports_fk_system_id", Storage = "_Torritix_OOBSystems", ThisKey = "Fk_system_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBSystems Torritix_OOBSystems
        {
            get { return this._Torritix_OOBSystems.Entity; }
            set
            {
                Torritix_OOBSystems previous = this._Torritix_OOBSystems.Entity;
                // The second test lets an initial null assignment through, marking the reference
                // as assigned and writing 0 to Fk_system_id.
                if (previous != value || !this._Torritix_OOBSystems.HasLoadedOrAssignedValue)
                {
                    if (previous != null)
                    {
                        // Cleared before Remove so the system set's remove callback, which sets
                        // this property to null again, sees no change and returns.
                        this._Torritix_OOBSystems.Entity = null;
                        previous.Torritix_OOBBatteryReports.Remove(this);
                    }

                    // Set before Add so that the add callback, which assigns this same value back,
                    // finds nothing to do.
                    this._Torritix_OOBSystems.Entity = value;
                    if (value != null)
                    {
                        value.Torritix_OOBBatteryReports.Add(this);
                        // Copies the system's current Pk_id, which is 0 if that system has not
                        // been inserted yet.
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
