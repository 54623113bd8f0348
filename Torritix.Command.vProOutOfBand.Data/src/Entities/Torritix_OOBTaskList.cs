using System;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A task list row of a category; rows have no key.
    /// </summary>
    [Table(Name = "Torritix_OOBTaskList")]
    public class Torritix_OOBTaskList
    {
        /// <summary>
        /// No member is marked as a primary key, so LINQ to SQL can read these rows but cannot
        /// insert, update or delete them through the context.
        /// </summary>
        private int _CategoryID;
        private string _Task;
        private string _Description;
        private string _Status;
        private string _Client;
        /// <summary>
        /// Selected and ScheduledTime are nullable. A database NULL comes back as null, not as
        /// false or a default time.
        /// </summary>
        private bool? _Selected;
        private DateTime? _ScheduledTime;

        /// <summary>
        /// With no Name given, each column is matched by its member name, here CategoryID.
        /// </summary>
        [Column(Storage = "_CategoryID", DbType = "Int NOT NULL")]
        public int CategoryID
        {
            get { return this._CategoryID; }
            set { this._CategoryID = value; }
        }

        [Column(Storage = "_Task", DbType = "NVarChar(500)")]
        public string Task
        {
            get { return this._Task; }
            set { this._Task = value; }
        }

        [Column(Storage = "_Description", DbType = "NVarChar(500)")]
        public string Description
        {
            get { return this._Description; }
            set { this._Description = value; }
        }

        [Column(Storage = "_Status", DbType = "NVarChar(500)")]
        public string Status
        {
            get { return this._Status; }
            set { this._Status = value; }
        }

        [Column(Storage = "_Client", DbType = "NVarChar(500)")]
        public string Client
        {
            get { return this._Client; }
            set { this._Client = value; }
        }

        [Column(Storage = "_Selected", DbType = "Bit")]
        public bool? Selected
        {
            get { return this._Selected; }
            set { this._Selected = value; }
        }

        [Column(Storage = "_ScheduledTime", DbType = "DateTime")]
        public DateTime? ScheduledTime
        {
            get { return this._ScheduledTime; }
            set { this._ScheduledTime = value; }
        }
    }
}
