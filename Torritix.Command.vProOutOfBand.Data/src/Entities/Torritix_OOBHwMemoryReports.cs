/*
 * Maps one row of Torritix_OOBHwMemoryReports: memory size, speed and a one-byte type with a last
 * update time, tied to one Torritix_OOBSystems row by fk_system_id. The key column and the
 * EntityRef navigation property stay in step. Assigning the system sets the key and adds this row
 * to that system's Torritix_OOBHwMemoryReports collection. After the system has been loaded or
 * assigned, the key cannot be changed directly.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A row of Torritix_OOBHwMemoryReports.
    /// </summary>
    [Table(Name = "Torritix_OOBHwMemoryReports")]
    public class Torritix_OOBHwMemoryReports
    {
        private int _Pk_id;
        private int _Fk_system_id;
        private DateTime _Last_updated;
        private int _Memory_size;
        private int _Memory_speed;
        private byte _Memory_type;
        private EntityRef<Torritix_OOBSystems> _Torritix_OOBSystems;

        /// <summary>
        /// An empty EntityRef means HasLoadedOrAssignedValue is false, so Fk_system_id can be
        /// written directly until a system is read or assigned.
        /// </summary>
        public Torritix_OOBHwMemoryReports()
        {
            this._Torritix_OOBSystems = default(EntityRef<Torritix_OOBSystems>);
        }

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
                    // Only a real change gets here. With a system already loaded or assigned, the
                    // change is refused; assign the new system through Torritix_OOBSystems
                    // instead.
                    if (this._Torritix_OOBSystems.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }

                    this._Fk_system_id = value;
                }
            }
        }

        /// <summary>
        /// The column is NOT NULL, and a never-set value is DateTime.MinValue, which is earlier
        /// than the SQL Server datetime type allows, so the insert would fail.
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
        /// Memory_size and Memory_speed are Int NOT NULL, so a report saved without them stores 0.
        /// </summary>
        [Column(Name = "memory_size", Storage = "_Memory_size", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Memory_size
        {
            get { return this._Memory_size; }
            set
            {
                if (this._Memory_size != value)
                {
                    this._Memory_size = value;
                }
            }
        }

        [Column(Name = "memory_speed", Storage = "_Memory_speed", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Memory_speed
        {
            get { return this._Memory_speed; }
            set
            {
                if (this._Memory_speed != value)
                {
                    this._Memory_speed = value;
                }
            }
        }

        /// <summary>
        /// Maps to TinyInt, so only 0 to 255 fit; the byte type already holds that range in code.
        /// </summary>
        [Column(Name = "memory_type", Storage = "_Memory_type", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Memory_type
        {
            get { return this._Memory_type; }
            set
            {
                if (this._Memory_type != value)
                {
                    this._Memory_type = value;
                }
            }
        }

        [Association(Name = "Torritix_OOBSystems_Torritix_OOBHwMemoryReports_fk_system_id", Storage = "_Torritix_OOBSystems", ThisKey = "Fk_system_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBSystems Torritix_OOBSystems
        {
            get { return this._Torritix_OOBSystems.Entity; }
            set
            {
                Torritix_OOBSystems previous = this._Torritix_OOBSystems.Entity;
                // Runs when the system changes, or on the first assignment even if that assignment
                // is null, so the reference is marked as assigned either way.
                if (previous != value || !this._Torritix_OOBSystems.HasLoadedOrAssignedValue)
                {
                    if (previous != null)
                    {
                        // Clearing first means a callback from Remove that sets this property to
                        // null finds previous equal to value with the reference assigned, and
                        // returns at once.
                        this._Torritix_OOBSystems.Entity = null;
                        previous.Torritix_OOBHwMemoryReports.Remove(this);
                    }

                    this._Torritix_OOBSystems.Entity = value;
                    if (value != null)
                    {
                        value.Torritix_OOBHwMemoryReports.Add(this);
                        // Written to the field because the Fk_system_id setter would throw now. An
                        // unsaved system's Pk_id, and so this key, is 0 until insert.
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
