/*
 * Maps one row of the Torritix_OOBBIOSAttributes table for LINQ to SQL: a name and a value of up
 * to 64 characters each, tied by fk_bios_config_id to one parent Torritix_OOBBIOSConfigs row. The
 * parent reference and the key column are kept in step. Assigning the parent object writes its
 * Pk_id into the key. Once a parent has been loaded or assigned, the key can no longer be set
 * directly. The parent's attribute collection is updated from here as well, so the link can be
 * changed from either side.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A row of Torritix_OOBBIOSAttributes.
    /// </summary>
    [Table(Name = "Torritix_OOBBIOSAttributes")]
    public class Torritix_OOBBIOSAttributes
    {
        private int _Pk_id;
        private int _Fk_bios_config_id;
        private string _Attribute_name;
        private string _Attribute_value;
        /// <summary>
        /// Holds the parent row. HasLoadedOrAssignedValue stays false until the parent is fetched
        /// or assigned, and that is what lets Fk_bios_config_id be set freely on a fresh row.
        /// </summary>
        private EntityRef<Torritix_OOBBIOSConfigs> _Torritix_OOBBIOSConfigs;

        public Torritix_OOBBIOSAttributes()
        {
            this._Torritix_OOBBIOSConfigs = default(EntityRef<Torritix_OOBBIOSConfigs>);
        }

        /// <summary>
        /// Identity key filled by the database. AutoSync.OnInsert reads the generated value back
        /// into _Pk_id after the insert, so a row that has not been submitted yet reports 0.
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

        [Column(Name = "fk_bios_config_id", Storage = "_Fk_bios_config_id", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Fk_bios_config_id
        {
            get { return this._Fk_bios_config_id; }
            set
            {
                if (this._Fk_bios_config_id != value)
                {
                    // Changing the raw key after the parent object is known would leave the key
                    // and the reference disagreeing, so the change is refused with an exception;
                    // set Torritix_OOBBIOSConfigs instead.
                    if (this._Torritix_OOBBIOSConfigs.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }

                    this._Fk_bios_config_id = value;
                }
            }
        }

        [Column(Name = "attribute_name", Storage = "_Attribute_name", DbType = "NVarChar(64) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string Attribute_name
        {
            get { return this._Attribute_name; }
            set
            {
                if (this._Attribute_name != value)
                {
                    this._Attribute_name = value;
                }
            }
        }

        [Column(Name = "attribute_value", Storage = "_Attribute_value", DbType = "NVarChar(64) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string Attribute_value
        {
            get { return this._Attribute_value; }
            set
            {
                if (this._Attribute_value != value)
                {
                    this._Attribute_value = value;
                }
            }
        }

        [Association(Name = "Torritix_OOBBIOSConfigs_Torritix_OOBBIOSAttributes_fk_bios_config_id", Storage = "_Torritix_OOBBIOSConfigs", ThisKey = "Fk_bios_config_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBBIOSConfigs Torritix_OOBBIOSConfigs
        {
            get { return this._Torritix_OOBBIOSConfigs.Entity; }
            set
            {
                Torritix_OOBBIOSConfigs previous = this._Torritix_OOBBIOSConfigs.Entity;
                // The second test lets a first assignment of null go through on a fresh row,
                // because previous is null there too. It marks the reference as assigned and sets
                // the key to 0.
                if (previous != value || !this._Torritix_OOBBIOSConfigs.HasLoadedOrAssignedValue)
                {
                    if (previous != null)
                    {
                        // Entity is cleared before Remove because Remove runs the parent set's
                        // callback, which sets this property to null again. That re-entry finds
                        // previous equal to value with a value already assigned, so it does
                        // nothing and does not loop.
                        this._Torritix_OOBBIOSConfigs.Entity = null;
                        previous.Torritix_OOBBIOSAttributes.Remove(this);
                    }

                    // Assigned before Add for the same reason: Add's callback sets this property
                    // to value, and by then that is a no-op.
                    this._Torritix_OOBBIOSConfigs.Entity = value;
                    if (value != null)
                    {
                        value.Torritix_OOBBIOSAttributes.Add(this);
                        // Copies the parent's key as it stands at this moment; for a parent not
                        // yet inserted, that is still 0.
                        this._Fk_bios_config_id = value.Pk_id;
                    }
                    else
                    {
                        this._Fk_bios_config_id = default(int);
                    }
                }
            }
        }
    }
}
