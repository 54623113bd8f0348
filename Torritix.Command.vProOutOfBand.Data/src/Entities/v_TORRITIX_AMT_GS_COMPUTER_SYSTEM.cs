using System;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A computer system of the Configuration Manager view (SQL Server only).
    /// </summary>
    [Table(Name = "v_TORRITIX_AMT_GS_COMPUTER_SYSTEM")]
    public class v_TORRITIX_AMT_GS_COMPUTER_SYSTEM
    {
        /// <summary>
        /// No member is a primary key, so the context can only read this view. Every column allows
        /// NULL, so any of these strings can be null.
        /// </summary>
        private string _DomainName;
        private string _Model;
        private string _HostName;
        private string _ServiceTag;
        private string _OSName;

        /// <summary>
        /// All five columns are NVarChar(256) and are matched by member name, since no Name is
        /// given.
        /// </summary>
        [Column(Storage = "_DomainName", DbType = "NVarChar(256)")]
        public string DomainName
        {
            get { return this._DomainName; }
            set { this._DomainName = value; }
        }

        [Column(Storage = "_Model", DbType = "NVarChar(256)")]
        public string Model
        {
            get { return this._Model; }
            set { this._Model = value; }
        }

        [Column(Storage = "_HostName", DbType = "NVarChar(256)")]
        public string HostName
        {
            get { return this._HostName; }
            set { this._HostName = value; }
        }

        [Column(Storage = "_ServiceTag", DbType = "NVarChar(256)")]
        public string ServiceTag
        {
            get { return this._ServiceTag; }
            set { this._ServiceTag = value; }
        }

        [Column(Storage = "_OSName", DbType = "NVarChar(256)")]
        public string OSName
        {
            get { return this._OSName; }
            set { this._OSName = value; }
        }
    }
}
