/*
 * Maps one row of Torritix_OOBHwProcessorReports: a short processor type, an integer speed and a
 * last update time, tied to one Torritix_OOBSystems row. The Fk_system_id key and the
 * Torritix_OOBSystems reference are kept in step. Assigning a system sets the key and moves this
 * row into that system's Torritix_OOBHwProcessorReports collection. Once the reference is loaded
 * or assigned, only the reference may change the link.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A row of Torritix_OOBHwProcessorReports.
    /// </summary>
    [Table(Name = "Torritix_OOBHwProcessorReports")]
    public class Torritix_OOBHwProcessorReports
    {
        private int _Pk_id;
        private int _Fk_system_id;
        private DateTime _Last_updated;
        private short _Processor_type;
        private int _Processor_speed;
        private EntityRef<Torritix_OOBSystems> _Torritix_OOBSystems;

        public Torritix_OOBHwProcessorReports()
        {
            this._Torritix_OOBSystems = default(EntityRef<Torritix_OOBSystems>);
        }

        /// <summary>
        /// The database generates this key, and AutoSync.OnInsert copies it back after
        /// SubmitChanges; values set earlier are not inserted.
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
                    // A changed key is refused once the system has been loaded or assigned,
                    // because the key would then disagree with the reference.
                    if (this._Torritix_OOBSystems.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }

                    this._Fk_system_id = value;
                }
            }
        }

        /// <summary>
        /// An unset value stays DateTime.MinValue, which the NOT NULL SQL Server datetime column
        /// cannot hold, so the insert would fail.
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
        /// SmallInt matches C# short, so the range is -32768 to 32767.
        /// </summary>
        [Column(Name = "processor_type", Storage = "_Processor_type", DbType = "SmallInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public short Processor_type
        {
            get { return this._Processor_type; }
            set
            {
                if (this._Processor_type != value)
                {
                    this._Processor_type = value;
                }
            }
        }

        [Column(Name = "processor_speed", Storage = "_Processor_speed", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Processor_speed
        {
            get { return this._Processor_speed; }
            set
            {
                if (this._Processor_speed != value)
                {
                    this._Processor_speed = value;
                }
            }
        }

        [Association(Name = "Torritix_OOBSystems_Torritix_OOBHwProcessorReports_fk_system_id", Storage = "_Torritix_OOBSystems", ThisKey = "Fk_system_id", OtherKey = "Pk_id", IsForeignKey = true)]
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
                        // Clearing the reference before Remove lets any callback into this setter
                        // with null end at the equality test instead of recursing.
                        this._Torritix_OOBSystems.Entity = null;
                        previous.Torritix_OOBHwProcessorReports.Remove(this);
                    }

                    this._Torritix_OOBSystems.Entity = value;
                    if (value != null)
                    {
                        value.Torritix_OOBHwProcessorReports.Add(this);
                        // The field is written to avoid the Fk_system_id guard, which would throw
                        // now. An unsaved system gives key 0, and clearing the system also leaves
                        // 0.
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
