using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A row of Torritix_OOBTasks.
    /// </summary>
    [Table(Name = "Torritix_OOBTasks")]
    public class Torritix_OOBTasks
    {
        private int _Pk_id;
        private byte _Type;
        private string _Description;
        private string _Client_name;
        private DateTime _Scheduled_time;
        private byte? _Run_now;
        private int? _Execution_time;
        private byte _Status;
        private EntitySet<Torritix_OOBClients> _Torritix_OOBClients;
        private EntitySet<Torritix_OOBIntelManageabilityConfigs> _Torritix_OOBIntelManageabilityConfigs;
        private EntitySet<Torritix_OOBBootConfigs> _Torritix_OOBBootConfigs;
        private EntitySet<Torritix_OOBBIOSConfigs> _Torritix_OOBBIOSConfigs;
        private EntitySet<Torritix_OOBBIOSConfigPasswords> _Torritix_OOBBIOSConfigPasswords;
        private EntitySet<Torritix_OOBPowerCommands> _Torritix_OOBPowerCommands;

        /// <summary>
        /// Each set is given attach and detach callbacks. Adding a child points its
        /// Torritix_OOBTasks back at this task, and removing it clears that link, so both sides of
        /// the association stay in step.
        /// </summary>
        public Torritix_OOBTasks()
        {
            this._Torritix_OOBClients = new EntitySet<Torritix_OOBClients>(item => item.Torritix_OOBTasks = this, item => item.Torritix_OOBTasks = null);
            this._Torritix_OOBIntelManageabilityConfigs = new EntitySet<Torritix_OOBIntelManageabilityConfigs>(item => item.Torritix_OOBTasks = this, item => item.Torritix_OOBTasks = null);
            this._Torritix_OOBBootConfigs = new EntitySet<Torritix_OOBBootConfigs>(item => item.Torritix_OOBTasks = this, item => item.Torritix_OOBTasks = null);
            this._Torritix_OOBBIOSConfigs = new EntitySet<Torritix_OOBBIOSConfigs>(item => item.Torritix_OOBTasks = this, item => item.Torritix_OOBTasks = null);
            this._Torritix_OOBBIOSConfigPasswords = new EntitySet<Torritix_OOBBIOSConfigPasswords>(item => item.Torritix_OOBTasks = this, item => item.Torritix_OOBTasks = null);
            this._Torritix_OOBPowerCommands = new EntitySet<Torritix_OOBPowerCommands>(item => item.Torritix_OOBTasks = this, item => item.Torritix_OOBTasks = null);
        }

        /// <summary>
        /// The database generates pk_id on insert and AutoSync copies it back. Before SubmitChanges
        /// the value is still the default, and children get their Fk_task_id through the
        /// associations below.
        /// </summary>
        [Column(Name = "pk_id", Storage = "_Pk_id", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Pk_id
        {
            get { return this._Pk_id; }
            set
            {
                // The setters raise no change notifications. LINQ to SQL finds changes by
                // comparing against the original values it loaded.
                if (this._Pk_id != value)
                {
                    this._Pk_id = value;
                }
            }
        }

        /// <summary>
        /// Every non-key column uses UpdateCheck.Never, so updates and deletes filter on pk_id
        /// alone. Two contexts editing the same task overwrite each other and raise no
        /// ChangeConflictException.
        /// </summary>
        [Column(Name = "type", Storage = "_Type", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Type
        {
            get { return this._Type; }
            set
            {
                if (this._Type != value)
                {
                    this._Type = value;
                }
            }
        }

        /// <summary>
        /// The column is NOT NULL and limited to 64 characters. A null or longer Description fails
        /// at submit.
        /// </summary>
        [Column(Name = "description", Storage = "_Description", DbType = "NVarChar(64) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string Description
        {
            get { return this._Description; }
            set
            {
                if (this._Description != value)
                {
                    this._Description = value;
                }
            }
        }

        [Column(Name = "client_name", Storage = "_Client_name", DbType = "NVarChar(64)", UpdateCheck = UpdateCheck.Never)]
        public string Client_name
        {
            get { return this._Client_name; }
            set
            {
                if (this._Client_name != value)
                {
                    this._Client_name = value;
                }
            }
        }

        /// <summary>
        /// Scheduled_time is a non-nullable DateTime. If it is never set, it stays at
        /// DateTime.MinValue, which lies below the SQL DateTime range, so the insert fails.
        /// </summary>
        [Column(Name = "scheduled_time", Storage = "_Scheduled_time", DbType = "DateTime NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public DateTime Scheduled_time
        {
            get { return this._Scheduled_time; }
            set
            {
                if (this._Scheduled_time != value)
                {
                    this._Scheduled_time = value;
                }
            }
        }

        /// <summary>
        /// Run_now is a nullable TinyInt, not a bit. Null and 0 are distinct stored values.
        /// </summary>
        [Column(Name = "run_now", Storage = "_Run_now", DbType = "TinyInt", UpdateCheck = UpdateCheck.Never)]
        public byte? Run_now
        {
            get { return this._Run_now; }
            set
            {
                if (this._Run_now != value)
                {
                    this._Run_now = value;
                }
            }
        }

        /// <summary>
        /// Execution_time is nullable, but Storage.GetTaskExecutionTime reads it with .Value, and
        /// SetTaskExecutionTime adds to it.
        /// </summary>
        [Column(Name = "execution_time", Storage = "_Execution_time", DbType = "Int", UpdateCheck = UpdateCheck.Never)]
        public int? Execution_time
        {
            get { return this._Execution_time; }
            set
            {
                if (this._Execution_time != value)
                {
                    this._Execution_time = value;
                }
            }
        }

        [Column(Name = "status", Storage = "_Status", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Status
        {
            get { return this._Status; }
            set
            {
                if (this._Status != value)
                {
                    this._Status = value;
                }
            }
        }

        /// <summary>
        /// Each association joins Pk_id to the child's Fk_task_id. The setters call Assign, which
        /// replaces the contents and keeps the set instance, so the callbacks from the constructor
        /// stay attached.
        /// </summary>
        [Association(Name = "Torritix_OOBTasks_Torritix_OOBClients_fk_task_id", Storage = "_Torritix_OOBClients", ThisKey = "Pk_id", OtherKey = "Fk_task_id")]
        public EntitySet<Torritix_OOBClients> Torritix_OOBClients
        {
            get { return this._Torritix_OOBClients; }
            set { this._Torritix_OOBClients.Assign(value); }
        }

        [Association(Name = "Torritix_OOBTasks_Torritix_OOBIntelManageabilityConfigs_fk_task_id", Storage = "_Torritix_OOBIntelManageabilityConfigs", ThisKey = "Pk_id", OtherKey = "Fk_task_id")]
        public EntitySet<Torritix_OOBIntelManageabilityConfigs> Torritix_OOBIntelManageabilityConfigs
        {
            get { return this._Torritix_OOBIntelManageabilityConfigs; }
            set { this._Torritix_OOBIntelManageabilityConfigs.Assign(value); }
        }

        [Association(Name = "Torritix_OOBTasks_Torritix_OOBBootConfigs_fk_task_id", Storage = "_Torritix_OOBBootConfigs", ThisKey = "Pk_id", OtherKey = "Fk_task_id")]
        public EntitySet<Torritix_OOBBootConfigs> Torritix_OOBBootConfigs
        {
            get { return this._Torritix_OOBBootConfigs; }
            set { this._Torritix_OOBBootConfigs.Assign(value); }
        }

        [Association(Name = "Torritix_OOBTasks_Torritix_OOBBIOSConfigs_fk_task_id", Storage = "_Torritix_OOBBIOSConfigs", ThisKey = "Pk_id", OtherKey = "Fk_task_id")]
        public EntitySet<Torritix_OOBBIOSConfigs> Torritix_OOBBIOSConfigs
        {
            get { return this._Torritix_OOBBIOSConfigs; }
            set { this._Torritix_OOBBIOSConfigs.Assign(value); }
        }

        [Association(Name = "Torritix_OOBTasks_Torritix_OOBBIOSConfigPasswords_fk_task_id", Storage = "_Torritix_OOBBIOSConfigPasswords", ThisKey = "Pk_id", OtherKey = "Fk_task_id")]
        public EntitySet<Torritix_OOBBIOSConfigPasswords> Torritix_OOBBIOSConfigPasswords
        {
            get { return this._Torritix_OOBBIOSConfigPasswords; }
            set { this._Torritix_OOBBIOSConfigPasswords.Assign(value); }
        }

        [Association(Name = "Torritix_OOBTasks_Torritix_OOBPowerCommands_fk_task_id", Storage = "_Torritix_OOBPowerCommands", ThisKey = "Pk_id", OtherKey = "Fk_task_id")]
        public EntitySet<Torritix_OOBPowerCommands> Torritix_OOBPowerCommands
        {
            get { return this._Torritix_OOBPowerCommands; }
            set { this._Torritix_OOBPowerCommands.Assign(value); }
        }
    }
}
