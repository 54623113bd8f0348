/*
 * Maps one row of Torritix_OOBIntelManageabilityReports for LINQ to SQL. The row holds a
 * last-updated time, several required TinyInt values, one SmallInt and a required link to a
 * Torritix_OOBSystems row. The link is stored both as fk_system_id and as an EntityRef. The
 * Torritix_OOBSystems setter keeps both in step with the parent's
 * Torritix_OOBIntelManageabilityReports EntitySet, whose add and remove callbacks call back into
 * that same setter. Loading fills the underscore fields through Storage and skips the setters.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A row of Torritix_OOBIntelManageabilityReports.
    /// </summary>
    [Table(Name = "Torritix_OOBIntelManageabilityReports")]
    public class Torritix_OOBIntelManageabilityReports
    {
        private int _Pk_id;
        private int _Fk_system_id;
        private DateTime _Last_updated;
        private byte _Management_type;
        private byte _User_consent;
        private short _User_consent_timeout;
        private byte _Kvm_enabled;
        private byte _Sol_enabled;
        private byte _Ider_enabled;
        private byte _Power_package;
        /// <summary>
        /// Stays empty until the related system is loaded or assigned. While it holds a value, the
        /// Fk_system_id setter throws rather than let the number and the reference name different
        /// rows.
        /// </summary>
        private EntityRef<Torritix_OOBSystems> _Torritix_OOBSystems;

        public Torritix_OOBIntelManageabilityReports()
        {
            this._Torritix_OOBSystems = default(EntityRef<Torritix_OOBSystems>);
        }

        /// <summary>
        /// The database generates this identity, and AutoSync.OnInsert writes the new number back
        /// into _Pk_id after the insert. Until then a new report reads 0.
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

        /// <summary>
        /// UpdateCheck.Never is set on this column and on every other non-key column in this class.
        /// LINQ to SQL therefore leaves them out of the concurrency check it adds to updates and
        /// deletes, and only the key identifies the row.
        /// </summary>
        [Column(Name = "fk_system_id", Storage = "_Fk_system_id", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Fk_system_id
        {
            get { return this._Fk_system_id; }
            set
            {
                if (this._Fk_system_id != value)
                {
                    // A key change is refused once the reference has a value, because the
                    // reference would still point at the old system. To move the report, assign
                    // the Torritix_OOBSystems property instead.
                    if (this._Torritix_OOBSystems.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }

                    this._Fk_system_id = value;
                }
            }
        }

        /// <summary>
        /// A new object holds DateTime.MinValue, which is earlier than any value a SQL DateTime
        /// column stores, so this must be set before the row is inserted.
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
        /// Each TinyInt NOT NULL column maps to a non-nullable byte, with a range of 0 to 255 and a
        /// value of 0 on a new object. No meaning is given to the values in this class.
        /// </summary>
        [Column(Name = "management_type", Storage = "_Management_type", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Management_type
        {
            get { return this._Management_type; }
            set
            {
                if (this._Management_type != value)
                {
                    this._Management_type = value;
                }
            }
        }

        [Column(Name = "user_consent", Storage = "_User_consent", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte User_consent
        {
            get { return this._User_consent; }
            set
            {
                if (this._User_consent != value)
                {
                    this._User_consent = value;
                }
            }
        }

        /// <summary>
        /// SmallInt maps to short, so values range from -32768 to 32767.
        /// </summary>
        [Column(Name = "user_consent_timeout", Storage = "_User_consent_timeout", DbType = "SmallInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public short User_consent_timeout
        {
            get { return this._User_consent_timeout; }
            set
            {
                if (this._User_consent_timeout != value)
                {
                    this._User_consent_timeout = value;
                }
            }
        }

        [Column(Name = "kvm_enabled", Storage = "_Kvm_enabled", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Kvm_enabled
        {
            get { return this._Kvm_enabled; }
            set
            {
                if (this._Kvm_enabled != value)
                {
                    this._Kvm_enabled = value;
                }
            }
        }

        [Column(Name = "sol_enabled", Storage = "_Sol_enabled", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Sol_enabled
        {
            get { return this._Sol_enabled; }
            set
            {
                if (this._Sol_enabled != value)
                {
                    this._Sol_enabled = value;
                }
            }
        }

        [Column(Name = "ider_enabled", Storage = "_Ider_enabled", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Ider_enabled
        {
            get { return this._Ider_enabled; }
            set
            {
                if (this._Ider_enabled != value)
                {
                    this._Ider_enabled = value;
                }
            }
        }

        [Column(Name = "power_package", Storage = "_Power_package", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Power_package
        {
            get { return this._Power_package; }
            set
            {
                if (this._Power_package != value)
                {
                    this._Power_package = value;
                }
            }
        }

        [Association(Name = "Torritix_OOBSystems_Torritix_OOBIntelManageabilityReports_fk_system_id", Storage = "_Torritix_OOBSystems", ThisKey = "Fk_system_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBSystems Torritix_OOBSystems
        {
            get { return this._Torritix_OOBSystems.Entity; }
            set
            {
                Torritix_OOBSystems previous = this._Torritix_OOBSystems.Entity;
                // Runs when the system really changes, or when the reference was never loaded or
                // assigned. In that case even assigning null goes through, clears the key to 0 and
                // marks the reference as assigned.
                if (previous != value || !this._Torritix_OOBSystems.HasLoadedOrAssignedValue)
                {
                    if (previous != null)
                    {
                        // The reference is emptied first, so the system's remove callback, which
                        // sets this property to null, finds nothing to detach and stops at once.
                        this._Torritix_OOBSystems.Entity = null;
                        previous.Torritix_OOBIntelManageabilityReports.Remove(this);
                    }

                    // The reference is set before the Add below. Add runs the system's add
                    // callback, which assigns the same system back through this setter; since
                    // previous already equals value and has an assigned value, that nested call
                    // does nothing, which ends the recursion.
                    this._Torritix_OOBSystems.Entity = value;
                    if (value != null)
                    {
                        value.Torritix_OOBIntelManageabilityReports.Add(this);
                        // The key copies the system's current Pk_id. A system not yet inserted
                        // still has 0 here.
                        this._Fk_system_id = value.Pk_id;
                    }
                    else
                    {
                        // Removing the system leaves the key at 0, the default for int.
                        this._Fk_system_id = default(int);
                    }
                }
            }
        }
    }
}
