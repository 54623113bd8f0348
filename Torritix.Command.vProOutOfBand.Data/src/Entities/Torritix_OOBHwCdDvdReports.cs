/*
 * Maps one row of Torritix_OOBHwCdDvdReports: a model string and its last update time, attached to
 * one Torritix_OOBSystems row through fk_system_id. The Fk_system_id key and the
 * Torritix_OOBSystems navigation property describe the same link and are kept in step. Assigning a
 * system adds this row to that system's Torritix_OOBHwCdDvdReports collection and removes it from
 * the previous system's collection.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A row of Torritix_OOBHwCdDvdReports.
    /// </summary>
    [Table(Name = "Torritix_OOBHwCdDvdReports")]
    public class Torritix_OOBHwCdDvdReports
    {
        private int _Pk_id;
        private int _Fk_system_id;
        private DateTime _Last_updated;
        private string _Cddvd_model;
        private EntityRef<Torritix_OOBSystems> _Torritix_OOBSystems;

        /// <summary>
        /// Starts with no loaded or assigned system, which lets Fk_system_id be set directly until
        /// the navigation property is read or assigned.
        /// </summary>
        public Torritix_OOBHwCdDvdReports()
        {
            this._Torritix_OOBSystems = default(EntityRef<Torritix_OOBSystems>);
        }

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

        [Column(Name = "fk_system_id", Storage = "_Fk_system_id", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Fk_system_id
        {
            get { return this._Fk_system_id; }
            set
            {
                if (this._Fk_system_id != value)
                {
                    // Throws only when the key actually changes after the system was loaded or
                    // assigned; in that state, change the system through Torritix_OOBSystems
                    // instead.
                    if (this._Torritix_OOBSystems.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }

                    this._Fk_system_id = value;
                }
            }
        }

        /// <summary>
        /// The column is NOT NULL, and a value that is never set stays DateTime.MinValue. That lies
        /// before the earliest value the SQL Server datetime type accepts, so set it before insert.
        /// </summary>
        [Column(Name = "last_updated", Storage = "_Last_updated", DbType = "DateTime NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public DateTime Last_updated
        {
            get { return this._Last_updated; }
            set
            {
                if (this._Last_updated != value)
                {
                    this._Last_updated = value;
                }
            }
        }

        /// <summary>
        /// CanBeNull = false maps the model as non-nullable, so give it a value before the row is
        /// inserted.
        /// </summary>
        [Column(Name = "cddvd_model", Storage = "_Cddvd_model", DbType = "NVarChar(64) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string Cddvd_model
        {
            get { return this._Cddvd_model; }
            set
            {
                if (this._Cddvd_model != value)
                {
                    this._Cddvd_model = value;
                }
            }
        }

        [Association(Name = "Torritix_OOBSystems_Torritix_OOBHwCdDvdReports_fk_system_id", Storage = "_Torritix_OOBSystems", ThisKey = "Fk_system_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBSystems Torritix_OOBSystems
        {
            get { return this._Torritix_OOBSystems.Entity; }
            set
            {
                Torritix_OOBSystems previous = this._Torritix_OOBSystems.Entity;
                // The second test still runs a first null assignment, marking the reference as
                // assigned and setting the key to 0.
                if (previous != value || !this._Torritix_OOBSystems.HasLoadedOrAssignedValue)
                {
                    if (previous != null)
                    {
                        this._Torritix_OOBSystems.Entity = null;
                        previous.Torritix_OOBHwCdDvdReports.Remove(this);
                    }

                    this._Torritix_OOBSystems.Entity = value;
                    if (value != null)
                    {
                        value.Torritix_OOBHwCdDvdReports.Add(this);
                        // The field is written directly because the Fk_system_id setter would
                        // throw now. For a system not yet saved, the copied key is 0.
                        this._Fk_system_id = value.Pk_id;
                    }
                    else
                    {
                        this._Fk_system_id = default(int);
                    }
                }
            }
        }
    }
}
