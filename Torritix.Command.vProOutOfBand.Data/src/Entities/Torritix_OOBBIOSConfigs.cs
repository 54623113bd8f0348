/*
 * Maps one row of Torritix_OOBBIOSConfigs for LINQ to SQL. The row sits between a parent
 * Torritix_OOBTasks row, linked through fk_task_id, and any number of child
 * Torritix_OOBBIOSAttributes rows that point back through their fk_bios_config_id. The task link
 * is a reference whose setter keeps the key and the task's collection in step. The child link is
 * an EntitySet whose add and remove callbacks set each attribute's back-reference. Adding or
 * removing an attribute on either side therefore updates the other side and that attribute's
 * foreign key.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A row of Torritix_OOBBIOSConfigs.
    /// </summary>
    [Table(Name = "Torritix_OOBBIOSConfigs")]
    public class Torritix_OOBBIOSConfigs
    {
        private int _Pk_id;
        private int _Fk_task_id;
        private byte _Continue_on_error;
        private byte _Continue_on_unavailable_bios_attribute;
        private byte _Reboot;
        private EntityRef<Torritix_OOBTasks> _Torritix_OOBTasks;
        /// <summary>
        /// The child collection; it holds the attribute rows whose Fk_bios_config_id matches this
        /// Pk_id.
        /// </summary>
        private EntitySet<Torritix_OOBBIOSAttributes> _Torritix_OOBBIOSAttributes;

        public Torritix_OOBBIOSConfigs()
        {
            // The callbacks run when an item enters or leaves the set. They point that item's
            // Torritix_OOBBIOSConfigs at this row or at null, so adding an attribute here also
            // sets its key through the attribute's own setter.
            this._Torritix_OOBBIOSAttributes = new EntitySet<Torritix_OOBBIOSAttributes>(item => item.Torritix_OOBBIOSConfigs = this, item => item.Torritix_OOBBIOSConfigs = null);
            this._Torritix_OOBTasks = default(EntityRef<Torritix_OOBTasks>);
        }

        /// <summary>
        /// Identity key, read back into _Pk_id after insert, so it is 0 until then. Children
        /// attached earlier received this 0 as their Fk_bios_config_id.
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
                    // Once the task reference has been loaded or assigned, a different raw key is
                    // rejected so the two cannot disagree.
                    if (this._Torritix_OOBTasks.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }

                    this._Fk_task_id = value;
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

        /// <summary>
        /// NOT NULL TinyInt like Continue_on_error and Reboot, so each holds 0 on a new object
        /// until it is set.
        /// </summary>
        [Column(Name = "continue_on_unavailable_bios_attribute", Storage = "_Continue_on_unavailable_bios_attribute", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Continue_on_unavailable_bios_attribute
        {
            get { return this._Continue_on_unavailable_bios_attribute; }
            set
            {
                if (this._Continue_on_unavailable_bios_attribute != value)
                {
                    this._Continue_on_unavailable_bios_attribute = value;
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

        [Association(Name = "Torritix_OOBTasks_Torritix_OOBBIOSConfigs_fk_task_id", Storage = "_Torritix_OOBTasks", ThisKey = "Fk_task_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBTasks Torritix_OOBTasks
        {
            get { return this._Torritix_OOBTasks.Entity; }
            set
            {
                Torritix_OOBTasks previous = this._Torritix_OOBTasks.Entity;
                // Also passes when nothing has been loaded or assigned, so a first null assignment
                // still records the reference and sets Fk_task_id to 0.
                if (previous != value || !this._Torritix_OOBTasks.HasLoadedOrAssignedValue)
                {
                    if (previous != null)
                    {
                        // Nulled before Remove so that the task set's remove callback, which sets
                        // this property to null, finds no change and returns instead of recursing.
                        this._Torritix_OOBTasks.Entity = null;
                        previous.Torritix_OOBBIOSConfigs.Remove(this);
                    }

                    this._Torritix_OOBTasks.Entity = value;
                    if (value != null)
                    {
                        value.Torritix_OOBBIOSConfigs.Add(this);
                        // Copies the task's current Pk_id, which is 0 for a task not yet inserted.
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
        /// No IsForeignKey here, because the key lives on the attribute rows, which are matched by
        /// this Pk_id against their Fk_bios_config_id.
        /// </summary>
        [Association(Name = "Torritix_OOBBIOSConfigs_Torritix_OOBBIOSAttributes_fk_bios_config_id", Storage = "_Torritix_OOBBIOSAttributes", ThisKey = "Pk_id", OtherKey = "Fk_bios_config_id")]
        public EntitySet<Torritix_OOBBIOSAttributes> Torritix_OOBBIOSAttributes
        {
            get { return this._Torritix_OOBBIOSAttributes; }
            // Assign replaces the contents of the existing set instead of swapping the instance,
            // so the callbacks wired in the constructor keep firing for the items it adds and
            // removes.
            set { this._Torritix_OOBBIOSAttributes.Assign(value); }
        }
    }
}
