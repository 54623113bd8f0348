/*
 * Maps rows of a country code table to objects for LINQ to SQL, with a nullable real-number ID
 * plus a code and a name column. Each setter stores the new value only when it differs from the
 * current one and raises no change notification.
 */
using System;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A Table attribute without a Name maps the class to a table named after the class itself.
    /// </summary>
    [Table()]
    public class Torritix_OOBCountryCode
    {
        private float? _ID;
        private string _CountryCode;
        private string _CountryName;
        public Torritix_OOBCountryCode()
        {
        }
        /// <summary>
        /// Storage makes LINQ to SQL read and write the private field directly, skipping this
        /// setter when loading rows.
        /// </summary>
        [Column(Storage = "_ID", DbType = "Real")]
        public float? ID
        {
            get { return _ID; }
            set
            {
                // Nullable.Compare treats two nulls as equal, so setting null over null leaves the
                // field untouched.
                if ((Nullable.Compare(_ID, value) != 0))
                {
                    this._ID = value;
                }
            }
        }

        [Column(Storage = "_CountryCode", DbType = "NVarChar(500)")]
        public string CountryCode
        {
            get { return _CountryCode; }
            set
            {
                // String inequality compares contents, so an equal string held in a different
                // instance is not reassigned.
                if ((_CountryCode != value))
                {
                    this._CountryCode = value;
                }
            }
        }

        [Column(Storage = "_CountryName", DbType = "NVarChar(500)")]
        public string CountryName
        {
            get { return _CountryName; }
            set
            {
                if ((_CountryName != value))
                {
                    this._CountryName = value;
                }
            }
        }

    }
}
