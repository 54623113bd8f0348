/*
 * Maps one row of Torritix_OOBBootDevices for LINQ to SQL: a boot_device byte and a boot_order
 * byte, both TinyInt NOT NULL, belonging to one Torritix_OOBBootConfigs row through
 * fk_boot_config_id. The Torritix_OOBBootConfigs setter keeps that key, the reference and the
 * parent's Torritix_OOBBootDevices collection in step. When the parent's own collection adds or
 * removes this row, its callbacks come back through that same setter.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A row of Torritix_OOBBootDevices.
    /// </summary>
    [Table(Name = "Torritix_OOBBootDevices")]
    public class Torritix_OOBBootDevices
    {
        private int _Pk_id;
        private int _Fk_boot_config_id;
        private byte _Boot_device;
        /// <summary>
        /// Byte range 0 through 255. Nothing here prevents two devices of the same parent from
        /// sharing a Boot_order value.
        /// </summary>
        private byte _Boot_order;
        /// <summary>
        /// Holds the parent boot configuration. While nothing is loaded or assigned,
        /// Fk_boot_config_id can be set directly.
        /// </summary>
        private EntityRef<Torritix_OOBBootConfigs> _Torritix_OOBBootConfigs;

        public Torritix_OOBBootDevices()
        {
            this._Torritix_OOBBootConfigs = default(EntityRef<Torritix_OOBBootConfigs>);
        }

        /// <summary>
        /// Identity key, generated by the database and copied back on insert; it is 0 before the
        /// row is submitted.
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

        [Column(Name = "fk_boot_config_id", Storage = "_Fk_boot_config_id", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Fk_boot_config_id
        {
            get { return this._Fk_boot_config_id; }
            set
            {
                if (this._Fk_boot_config_id != value)
                {
                    // Refuses a raw key change once the parent is known, keeping the key and the
                    // reference consistent; assign Torritix_OOBBootConfigs instead.
                    if (this._Torritix_OOBBootConfigs.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }

                    this._Fk_boot_config_id = value;
                }
            }
        }

        [Column(Name = "boot_device", Storage = "_Boot_device", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Boot_device
        {
            get { return this._Boot_device; }
            set
            {
                if (this._Boot_device != value)
                {
                    this._Boot_device = value;
                }
            }
        }

        [Column(Name = "boot_order", Storage = "_Boot_order", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Boot_order
        {
            get { return this._Boot_order; }
            set
            {
                if (this._Boot_order != value)
                {
                    this._Boot_order = value;
                }
            }
        }

        [Association(Name = "Torritix_OOBBootConfigs_Torritix_OOBBootDevices_fk_boot_config_id", Storage = "_Torritix_OOBBootConfigs", ThisKey = "Fk_boot_config_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBBootConfigs Torritix_OOBBootConfigs
        {
            get { return this._Torritix_OOBBootConfigs.Entity; }
            set
            {
                Torritix_OOBBootConfigs previous = this._Torritix_OOBBootConfigs.Entity;
                // Also passes when nothing has been assigned yet, so an initial null is recorded
                // and the key is set to 0.
                if (previous != value || !this._Torritix_OOBBootConfigs.HasLoadedOrAssignedValue)
                {
                    if (previous != null)
                    {
                        // Cleared before Remove because the parent set's remove callback sets this
                        // property to null. With Entity already null, that re-entry returns at
                        // once.
                        this._Torritix_OOBBootConfigs.Entity = null;
                        previous.Torritix_OOBBootDevices.Remove(this);
                    }

                    // Set before Add so that the add callback, which assigns the same parent back,
                    // finds no change.
                    this._Torritix_OOBBootConfigs.Entity = value;
                    if (value != null)
                    {
                        value.Torritix_OOBBootDevices.Add(this);
                        // Copies the parent's current Pk_id; for a parent not yet inserted, that
                        // is 0.
                        this._Fk_boot_config_id = value.Pk_id;
                    }
                    else
                    {
                        this._Fk_boot_config_id = default(int);
                    }
                }
            }
        }
    }
}
