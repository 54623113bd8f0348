/*
 * Maps a table with no Name given, so LINQ to SQL uses the class name; each row holds a nullable
 * ID and two text columns of up to 500 characters.
 */
using System;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A stored certificate location; rows have no key.
    /// </summary>
    [Table()]
    public class Torritix_OOBCertificateLocation
    {
        private int? _ID;
        private string _IntermediateCA;
        private string _SSLCertificatePath;

        /// <summary>
        /// No column here is marked IsPrimaryKey, so LINQ to SQL can query these rows but refuses
        /// to insert, update or delete them through a DataContext.
        /// </summary>
        [Column(Storage = "_ID", DbType = "Int")]
        public int? ID
        {
            get { return this._ID; }
            set { this._ID = value; }
        }

        [Column(Storage = "_IntermediateCA", DbType = "NVarChar(500)")]
        public string IntermediateCA
        {
            get { return this._IntermediateCA; }
            set { this._IntermediateCA = value; }
        }

        [Column(Storage = "_SSLCertificatePath", DbType = "NVarChar(500)")]
        public string SSLCertificatePath
        {
            get { return this._SSLCertificatePath; }
            set { this._SSLCertificatePath = value; }
        }
    }
}
