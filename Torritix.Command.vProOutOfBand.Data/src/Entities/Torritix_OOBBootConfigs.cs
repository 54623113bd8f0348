/*
 * Maps one row of Torritix_OOBBootConfigs for LINQ to SQL. The row belongs to one
 * Torritix_OOBTasks row through fk_task_id and owns any number of Torritix_OOBBootDevices rows
 * linked back through fk_boot_config_id. The task link is a reference whose setter keeps the key
 * and the task's Torritix_OOBBootConfigs collection in step. The device link is an EntitySet whose
 * callbacks set each device's back-reference, so a device can be attached from either side.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A row of Torritix_OOBBootConfigs.
    /// </summary>
    [Table(Name = "Torritix_OOBBootConfigs")]
    public class Torritix_OOBBootConfigs
    {
        private int _Pk_id;
        private int _Fk_task_id;
        private byte _Persistence;
        private byte _Continue_on_error;
        private byte _Reboot;
        private EntityRef<Torritix_OOBTasks> _Torritix_OOBTasks;
        /// <summary>
        /// Device rows whose Fk_boot_config_id equals this Pk_id.
        /// </summary>
        private EntitySet<Torritix_OOBBootDevices> _Torritix_OOBBootDevices;

        public Torritix_OOBBootConfigs()
        {
            // The callbacks point an added device at this row and a removed device at null,
            // through the device's own setter, which also rewrites that device's
            // Fk_boot_config_id.
            this._Torritix_OOBBootDevices = new EntitySet<Torritix_OOBBootDevices>(item => item.Torritix_OOBBootConfigs = this, item => item.Torritix_OOBBootConfigs = null);
            this._Torritix_OOBTasks = default(EntityRef<Torritix_OOBTasks>);
        }

        /// <summary>
        /// Identity key copied back after insert; devices attached before that received 0 as their
        /// Fk_boot_config_id.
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

        [Column(Name = "fk_task_id", Storage = "_Fk_task_id", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Fk_task_id
        {
            get { return this._Fk_task_id; }
            set
            {
                if (this._Fk_task_id != value)
                {
                    // A raw key change is rejected once the task reference has been loaded or
                    // assigned, so the key and the reference cannot diverge.
                    if (this._Torritix_OOBTasks.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }

                    this._Fk_task_id = value;
                }
            }
        }

        /// <summary>
        /// NOT NULL TinyInt, the same as Continue_on_error and Reboot; a new object holds 0 until
        /// it is set.
        /// </summary>
        [Column(Name = "persistence", Storage = "_Persistence", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Persistence
        {
            get { return this._Persistence; }
            set
            {
                if (this._Persistence != value)
                {
                    this._Persistence = value;
                }
            }
        }

        [Column(Name = "continue_on_error", Storage = "_Continue_on_error", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Continue_on_error
        {
            get { return this._Continue_on_error; }
            set
            {
                if (this._Continue_on_error != value)
                {
                    this._Continue_on_error = value;
                }
            }
        }

        [Column(Name = "reboot", Storage = "_Reboot", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Reboot
        {
            get { return this._Reboot; }
            set
            {
                if (this._Reboot != value)
                {
                    this._Reboot = value;
                }
            }
        }

        [Association(Name = "Torritix_OOBTasks_Torritix_OOBBootConfigs_fk_task_id", Storage = "_Torritix_OOBTasks", ThisKey = "Fk_task_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBTasks Torritix_OOBTasks
        {
            get { return this._Torritix_OOBTasks.Entity; }
            set
            {
                Torritix_OOBTasks previous = this._Torritix_OOBTasks.Entity;
                // Passes on a first assignment even when the value is null, so the reference is
                // recorded as assigned and Fk_task_id becomes 0.
                if (previous != value || !this._Torritix_OOBTasks.HasLoadedOrAssignedValue)
                {
                    if (previous != null)
                    {
                        // Nulled before Remove so the task set's remove callback, which sets this
                        // property to null, finds no change and does not recurse.
                        this._Torritix_OOBTasks.Entity = null;
                        previous.Torritix_OOBBootConfigs.Remove(this);
                    }

                    this._Torritix_OOBTasks.Entity = value;
                    if (value != null)
                    {
                        value.Torritix_OOBBootConfigs.Add(this);
                        // Copies the task's Pk_id as it is at this point, which is 0 for an
                        // uninserted task.
                        this._Fk_task_id = value.Pk_id;
                    }
                    else
                    {
                        this._Fk_task_id = default(int);
                    }
                }
            }
        }

        /// <summary>
        /// No IsForeignKey, because the key column is on the device rows and is matched against
        /// this Pk_id.
        /// </summary>
        [Association(Name = "Torritix_OOBBootConfigs_Torritix_OOBBootDevices_fk_boot_config_id", Storage = "_Torritix_OOBBootDevices", ThisKey = "Pk_id", OtherKey = "Fk_boot_config_id")]
        public EntitySet<Torritix_OOBBootDevices> Torritix_OOBBootDevices
        {
            get { return this._Torritix_OOBBootDevices; }
            // Assign reuses the existing set, so the constructor's callbacks still run for each
            // device it adds or removes.
            set { this._Torritix_OOBBootDevices.Assign(value); }
        }
    }
}
