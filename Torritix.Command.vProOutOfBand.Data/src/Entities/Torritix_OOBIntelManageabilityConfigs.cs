/*
 * Maps one row of the Torritix_OOBIntelManageabilityConfigs table to an object for LINQ to SQL.
 * The row holds two optional TinyInt values and a required link to a Torritix_OOBTasks row. When
 * LINQ to SQL loads a row it writes the underscore fields directly, through each Column's Storage
 * name, so the setters run only when code edits an object. The task link is kept twice, as the
 * fk_task_id number and as the Torritix_OOBTasks reference, and the setters of both keep the two
 * from naming different tasks.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A row of Torritix_OOBIntelManageabilityConfigs.
    /// </summary>
    [Table(Name = "Torritix_OOBIntelManageabilityConfigs")]
    public class Torritix_OOBIntelManageabilityConfigs
    {
        private int _Pk_id;
        private int _Fk_task_id;
        private byte? _Desktop_power_pkg;
        private byte? _Mobile_power_pkg;
        /// <summary>
        /// Holds the related task once it is loaded or assigned. From then on the Fk_task_id setter
        /// refuses changes, so the link can only be moved through the Torritix_OOBTasks property.
        /// </summary>
        private EntityRef<Torritix_OOBTasks> _Torritix_OOBTasks;

        public Torritix_OOBIntelManageabilityConfigs()
        {
            this._Torritix_OOBTasks = default(EntityRef<Torritix_OOBTasks>);
        }

        /// <summary>
        /// The database generates this identity value, and AutoSync.OnInsert makes LINQ to SQL copy
        /// it back into _Pk_id after the insert. A new object therefore reads 0 until its changes
        /// are submitted.
        /// </summary>
        [Column(Name = "pk_id", Storage = "_Pk_id", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Pk_id
        {
            get { return this._Pk_id; }
            set
            {
                // The comparison skips writing a value equal to the one already held; this class
                // raises no change events, so nothing else happens in either case.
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
                    // If the key changed while the reference was set, the number and the reference
                    // would point at different rows, so the change is refused instead.
                    if (this._Torritix_OOBTasks.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }

                    this._Fk_task_id = value;
                }
            }
        }

        /// <summary>
        /// Null maps to a NULL column. The lifted != operator treats two nulls as equal, so
        /// assigning null over null writes nothing.
        /// </summary>
        [Column(Name = "desktop_power_pkg", Storage = "_Desktop_power_pkg", DbType = "TinyInt", UpdateCheck = UpdateCheck.Never)]
        public byte? Desktop_power_pkg
        {
            get { return this._Desktop_power_pkg; }
            set
            {
                if (this._Desktop_power_pkg != value)
                {
                    this._Desktop_power_pkg = value;
                }
            }
        }

        [Column(Name = "mobile_power_pkg", Storage = "_Mobile_power_pkg", DbType = "TinyInt", UpdateCheck = UpdateCheck.Never)]
        public byte? Mobile_power_pkg
        {
            get { return this._Mobile_power_pkg; }
            set
            {
                if (this._Mobile_power_pkg != value)
                {
                    this._Mobile_power_pkg = value;
                }
            }
        }

        [Association(Name = "Torritix_OOBTasks_Torritix_OOBIntelManageabilityConfigs_fk_task_id", Storage = "_Torritix_OOBTasks", ThisKey = "Fk_task_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBTasks Torritix_OOBTasks
        {
            get { return this._Torritix_OOBTasks.Entity; }
            set
            {
                Torritix_OOBTasks previous = this._Torritix_OOBTasks.Entity;
                // Runs when the task really changes, or when nothing was ever loaded or assigned.
                // In the second case even a first assignment of null goes through, which marks the
                // reference as assigned and sets the key to 0.
                if (previous != value || !this._Torritix_OOBTasks.HasLoadedOrAssignedValue)
                {
                    if (previous != null)
                    {
                        // The reference is cleared before the object leaves the old task's
                        // collection, so anything Remove runs finds no old task left to detach
                        // from.
                        this._Torritix_OOBTasks.Entity = null;
                        previous.Torritix_OOBIntelManageabilityConfigs.Remove(this);
                    }

                    this._Torritix_OOBTasks.Entity = value;
                    if (value != null)
                    {
                        value.Torritix_OOBIntelManageabilityConfigs.Add(this);
                        // The key copies the task's current Pk_id. For a task not yet inserted
                        // this is still 0, because the identity is filled in only after the
                        // insert.
                        this._Fk_task_id = value.Pk_id;
                    }
                    else
                    {
                        // With no task, the key falls back to 0, the default for int.
                        this._Fk_task_id = default(int);
                    }
                }
            }
        }
    }
}
