/*
 * Maps one row of Torritix_OOBBIOSConfigPasswords for LINQ to SQL. The row holds two parallel
 * groups of columns, admin_ and system_. Each group has a TinyInt set flag, an optional password
 * string of up to 512 characters, a TinyInt length-set value and optional min, max and clear
 * TinyInt values. The row also carries continue_on_error and reboot bytes. Each row belongs to one
 * Torritix_OOBTasks row through fk_task_id. The Torritix_OOBTasks setter keeps that key, the
 * reference and the task's Torritix_OOBBIOSConfigPasswords collection in step, so once a task is
 * loaded or assigned, the key can only change through the reference.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A row of Torritix_OOBBIOSConfigPasswords.
    /// </summary>
    [Table(Name = "Torritix_OOBBIOSConfigPasswords")]
    public class Torritix_OOBBIOSConfigPasswords
    {
        private int _Pk_id;
        private int _Fk_task_id;
        /// <summary>
        /// NOT NULL TinyInt mapped to byte, so only 0 through 255 can be stored, and a fresh object
        /// holds 0 until it is set.
        /// </summary>
        private byte _Admin_password_set;
        /// <summary>
        /// Nullable column, so null here is written as NULL; the setter does no length check
        /// against the 512-character column width.
        /// </summary>
        private string _Admin_password;
        private byte _Admin_password_length_set;
        /// <summary>
        /// byte? keeps a database NULL apart from 0. The setter's != compares the lifted values, so
        /// a change from null to 0 counts as a change and is stored.
        /// </summary>
        private byte? _Admin_password_min;
        private byte? _Admin_password_max;
        private byte? _Admin_password_clear;
        private byte _System_password_set;
        private string _System_password;
        private byte _System_password_length_set;
        private byte? _System_password_min;
        private byte? _System_password_max;
        private byte? _System_password_clear;
        private byte _Continue_on_error;
        private byte _Reboot;
        /// <summary>
        /// Holds the owning task. HasLoadedOrAssignedValue stays false until the task is fetched or
        /// assigned, and Fk_task_id can only be set directly while it is false.
        /// </summary>
        private EntityRef<Torritix_OOBTasks> _Torritix_OOBTasks;

        public Torritix_OOBBIOSConfigPasswords()
        {
            this._Torritix_OOBTasks = default(EntityRef<Torritix_OOBTasks>);
        }

        /// <summary>
        /// Identity key generated by the database and copied back into _Pk_id on insert by
        /// AutoSync.OnInsert; it is 0 before the first submit.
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
                    // Refuses a raw key change once the task reference is known, so the key and
                    // the reference cannot point at different tasks; assign Torritix_OOBTasks
                    // instead.
                    if (this._Torritix_OOBTasks.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }

                    this._Fk_task_id = value;
                }
            }
        }

        /// <summary>
        /// UpdateCheck.Never keeps this column, like every other non-key column of this class, out
        /// of the optimistic-concurrency comparison that LINQ to SQL adds to UPDATE and DELETE
        /// statements, so a concurrent change to it is not detected.
        /// </summary>
        [Column(Name = "admin_password_set", Storage = "_Admin_password_set", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Admin_password_set
        {
            get { return this._Admin_password_set; }
            set
            {
                if (this._Admin_password_set != value)
                {
                    this._Admin_password_set = value;
                }
            }
        }

        /// <summary>
        /// Unlike the NOT NULL string columns in the other entities, this mapping has no CanBeNull
        /// = false, so null is a valid value and is stored as NULL.
        /// </summary>
        [Column(Name = "admin_password", Storage = "_Admin_password", DbType = "NVarChar(512)", UpdateCheck = UpdateCheck.Never)]
        public string Admin_password
        {
            get { return this._Admin_password; }
            set
            {
                if (this._Admin_password != value)
                {
                    this._Admin_password = value;
                }
            }
        }

        [Column(Name = "admin_password_length_set", Storage = "_Admin_password_length_set", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Admin_password_length_set
        {
            get { return this._Admin_password_length_set; }
            set
            {
                if (this._Admin_password_length_set != value)
                {
                    this._Admin_password_length_set = value;
                }
            }
        }

        /// <summary>
        /// Together with Admin_password_max and Admin_password_clear, this is an optional TinyInt,
        /// so each can be left null independently of Admin_password_length_set.
        /// </summary>
        [Column(Name = "admin_password_min", Storage = "_Admin_password_min", DbType = "TinyInt", UpdateCheck = UpdateCheck.Never)]
        public byte? Admin_password_min
        {
            get { return this._Admin_password_min; }
            set
            {
                if (this._Admin_password_min != value)
                {
                    this._Admin_password_min = value;
                }
            }
        }

        [Column(Name = "admin_password_max", Storage = "_Admin_password_max", DbType = "TinyInt", UpdateCheck = UpdateCheck.Never)]
        public byte? Admin_password_max
        {
            get { return this._Admin_password_max; }
            set
            {
                if (this._Admin_password_max != value)
                {
                    this._Admin_password_max = value;
                }
            }
        }

        [Column(Name = "admin_password_clear", Storage = "_Admin_password_clear", DbType = "TinyInt", UpdateCheck = UpdateCheck.Never)]
        public byte? Admin_password_clear
        {
            get { return this._Admin_password_clear; }
            set
            {
                if (this._Admin_password_clear != value)
                {
                    this._Admin_password_clear = value;
                }
            }
        }

        /// <summary>
        /// Same layout as the admin_ group: a NOT NULL byte flag followed by a nullable password
        /// string and nullable length values.
        /// </summary>
        [Column(Name = "system_password_set", Storage = "_System_password_set", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte System_password_set
        {
            get { return this._System_password_set; }
            set
            {
                if (this._System_password_set != value)
                {
                    this._System_password_set = value;
                }
            }
        }

        /// <summary>
        /// Nullable NVarChar(512), the same as Admin_password; null is stored as NULL, and the
        /// setter does no length check.
        /// </summary>
        [Column(Name = "system_password", Storage = "_System_password", DbType = "NVarChar(512)", UpdateCheck = UpdateCheck.Never)]
        public string System_password
        {
            get { return this._System_password; }
            set
            {
                if (this._System_password != value)
                {
                    this._System_password = value;
                }
            }
        }

        [Column(Name = "system_password_length_set", Storage = "_System_password_length_set", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte System_password_length_set
        {
            get { return this._System_password_length_set; }
            set
            {
                if (this._System_password_length_set != value)
                {
                    this._System_password_length_set = value;
                }
            }
        }

        /// <summary>
        /// Nullable like the admin_ length values, so null and 0 remain distinct values after a
        /// round trip.
        /// </summary>
        [Column(Name = "system_password_min", Storage = "_System_password_min", DbType = "TinyInt", UpdateCheck = UpdateCheck.Never)]
        public byte? System_password_min
        {
            get { return this._System_password_min; }
            set
            {
                if (this._System_password_min != value)
                {
                    this._System_password_min = value;
                }
            }
        }

        [Column(Name = "system_password_max", Storage = "_System_password_max", DbType = "TinyInt", UpdateCheck = UpdateCheck.Never)]
        public byte? System_password_max
        {
            get { return this._System_password_max; }
            set
            {
                if (this._System_password_max != value)
                {
                    this._System_password_max = value;
                }
            }
        }

        [Column(Name = "system_password_clear", Storage = "_System_password_clear", DbType = "TinyInt", UpdateCheck = UpdateCheck.Never)]
        public byte? System_password_clear
        {
            get { return this._System_password_clear; }
            set
            {
                if (this._System_password_clear != value)
                {
                    this._System_password_clear = value;
                }
            }
        }

        /// <summary>
        /// NOT NULL TinyInt, so a new object writes 0 here unless it is set before submit.
        /// </summary>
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

        [Association(Name = "Torritix_OOBTasks_Torritix_OOBBIOSConfigPasswords_fk_task_id", Storage = "_Torritix_OOBTasks", ThisKey = "Fk_task_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBTasks Torritix_OOBTasks
        {
            get { return this._Torritix_OOBTasks.Entity; }
            set
            {
                Torritix_OOBTasks previous = this._Torritix_OOBTasks.Entity;
                // Passing on !HasLoadedOrAssignedValue lets an initial null assignment mark the
                // reference as assigned and set Fk_task_id to 0.
                if (previous != value || !this._Torritix_OOBTasks.HasLoadedOrAssignedValue)
                {
                    if (previous != null)
                    {
                        // Entity is nulled before Remove because Remove runs the task set's
                        // callback, which sets this property to null again. That re-entry then
                        // sees no change and returns.
                        this._Torritix_OOBTasks.Entity = null;
                        previous.Torritix_OOBBIOSConfigPasswords.Remove(this);
                    }

                    // Assigned before Add so that the callback Add runs, which sets this property
                    // back to value, finds nothing to change.
                    this._Torritix_OOBTasks.Entity = value;
                    if (value != null)
                    {
                        value.Torritix_OOBBIOSConfigPasswords.Add(this);
                        // Takes the task's Pk_id as it is now, which is 0 if the task has not been
                        // inserted yet.
                        this._Fk_task_id = value.Pk_id;
                    }
                    else
                    {
                        this._Fk_task_id = default(int);
                    }
                }
            }
        }
    }
}
