/*
 * Maps one row of Torritix_OOBSystems for LINQ to SQL. The row is the parent record that nine
 * kinds of child rows refer to through their fk_system_id column. Besides an identity key, a
 * required network address and a required last-updated time, it holds optional descriptive strings
 * and bytes. Each child kind is reached through an EntitySet, which the constructor sets up with
 * add and remove callbacks. Adding a child to a set assigns this system to the child's
 * Torritix_OOBSystems property, and removing it assigns null. The child setters shown (for the
 * Intel manageability and provisioning reports) add or remove the child in this system's set in
 * turn, so both sides stay consistent.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A row of Torritix_OOBSystems.
    /// </summary>
    [Table(Name = "Torritix_OOBSystems")]
    public class Torritix_OOBSystems
    {
        /// <summary>
        /// Children copy this value into their fk_system_id when they are linked. It is 0 until the
        /// row is inserted and the identity is read back.
        /// </summary>
        private int _Pk_id;
        /// <summary>
        /// Required, because the column is NOT NULL and has CanBeNull set to false. A null here is
        /// only rejected when changes are submitted.
        /// </summary>
        private string _Network_address;
        private DateTime _Last_updated;
        private byte? _Initialized;
        private string _Service_tag;
        private string _Asset_tag;
        private string _Host;
        private string _Domain;
        private string _Fw_version;
        private string _Bios_version;
        private string _Machine_model;
        private byte? _Machine_type;
        private string _Os_name;
        /// <summary>
        /// Each EntitySet holds the children whose Fk_system_id equals this Pk_id. When the object
        /// is attached to a DataContext, LINQ to SQL loads a set the first time it is read, unless
        /// loading options say otherwise.
        /// </summary>
        private EntitySet<Torritix_OOBClients> _Torritix_OOBClients;
        private EntitySet<Torritix_OOBIntelManageabilityReports> _Torritix_OOBIntelManageabilityReports;
        private EntitySet<Torritix_OOBProvisioningReports> _Torritix_OOBProvisioningReports;
        private EntitySet<Torritix_OOBBatteryReports> _Torritix_OOBBatteryReports;
        private EntitySet<Torritix_OOBHwProcessorReports> _Torritix_OOBHwProcessorReports;
        private EntitySet<Torritix_OOBHwMemoryReports> _Torritix_OOBHwMemoryReports;
        private EntitySet<Torritix_OOBHwHddReports> _Torritix_OOBHwHddReports;
        private EntitySet<Torritix_OOBHwCdDvdReports> _Torritix_OOBHwCdDvdReports;
        private EntitySet<Torritix_OOBHwNetworkReports> _Torritix_OOBHwNetworkReports;

        public Torritix_OOBSystems()
        {
            // Example: adding a client to this set runs the first callback, which sets that
            // client's Torritix_OOBSystems to this system. Removing it runs the second, which sets
            // the reference to null. The same pair is repeated below for each of the other eight
            // child sets.
            this._Torritix_OOBClients = new EntitySet<Torritix_OOBClients>(item => item.Torritix_OOBSystems = this, item => item.Torritix_OOBSystems = null);
            this._Torritix_OOBIntelManageabilityReports = new EntitySet<Torritix_OOBIntelManageabilityReports>(item => item.Torritix_OOBSystems = this, item => item.Torritix_OOBSystems = null);
            this._Torritix_OOBProvisioningReports = new EntitySet<Torritix_OOBProvisioningReports>(item => item.Torritix_OOBSystems = this, item => item.Torritix_OOBSystems = null);
            this._Torritix_OOBBatteryReports = new EntitySet<Torritix_OOBBatteryReports>(item => item.Torritix_OOBSystems = this, item => item.Torritix_OOBSystems = null);
            this._Torritix_OOBHwProcessorReports = new EntitySet<Torritix_OOBHwProcessorReports>(item => item.Torritix_OOBSystems = this, item => item.Torritix_OOBSystems = null);
            this._Torritix_OOBHwMemoryReports = new EntitySet<Torritix_OOBHwMemoryReports>(item => item.Torritix_OOBSystems = this, item => item.Torritix_OOBSystems = null);
            this._Torritix_OOBHwHddReports = new EntitySet<Torritix_OOBHwHddReports>(item => item.Torritix_OOBSystems = this, item => item.Torritix_OOBSystems = null);
            this._Torritix_OOBHwCdDvdReports = new EntitySet<Torritix_OOBHwCdDvdReports>(item => item.Torritix_OOBSystems = this, item => item.Torritix_OOBSystems = null);
            this._Torritix_OOBHwNetworkReports = new EntitySet<Torritix_OOBHwNetworkReports>(item => item.Torritix_OOBSystems = this, item => item.Torritix_OOBSystems = null);
        }

        /// <summary>
        /// The database generates this identity, and AutoSync.OnInsert copies it back after the
        /// insert. Children linked before that copied 0 as their key.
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
        /// NVarChar(256) NOT NULL with CanBeNull false: LINQ to SQL treats null as invalid for this
        /// column, and the 256-character limit is left to the database.
        /// </summary>
        [Column(Name = "network_address", Storage = "_Network_address", DbType = "NVarChar(256) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string Network_address
        {
            get { return this._Network_address; }
            set
            {
                if (this._Network_address != value)
                {
                    this._Network_address = value;
                }
            }
        }

        /// <summary>
        /// A new object holds DateTime.MinValue, earlier than a SQL DateTime column can hold, so
        /// this must be set before an insert.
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
        /// Optional TinyInt mapped to byte?, with null meaning NULL. The lifted != operator makes
        /// null over null a no-op.
        /// </summary>
        [Column(Name = "initialized", Storage = "_Initialized", DbType = "TinyInt", UpdateCheck = UpdateCheck.Never)]
        public byte? Initialized
        {
            get { return this._Initialized; }
            set
            {
                if (this._Initialized != value)
                {
                    this._Initialized = value;
                }
            }
        }

        /// <summary>
        /// The string columns from here on are nullable, and their NVarChar lengths (32, 64 or 256)
        /// are not checked by this class.
        /// </summary>
        [Column(Name = "service_tag", Storage = "_Service_tag", DbType = "NVarChar(32)", UpdateCheck = UpdateCheck.Never)]
        public string Service_tag
        {
            get { return this._Service_tag; }
            set
            {
                if (this._Service_tag != value)
                {
                    this._Service_tag = value;
                }
            }
        }

        [Column(Name = "asset_tag", Storage = "_Asset_tag", DbType = "NVarChar(64)", UpdateCheck = UpdateCheck.Never)]
        public string Asset_tag
        {
            get { return this._Asset_tag; }
            set
            {
                if (this._Asset_tag != value)
                {
                    this._Asset_tag = value;
                }
            }
        }

        [Column(Name = "host", Storage = "_Host", DbType = "NVarChar(32)", UpdateCheck = UpdateCheck.Never)]
        public string Host
        {
            get { return this._Host; }
            set
            {
                if (this._Host != value)
                {
                    this._Host = value;
                }
            }
        }

        [Column(Name = "domain", Storage = "_Domain", DbType = "NVarChar(64)", UpdateCheck = UpdateCheck.Never)]
        public string Domain
        {
            get { return this._Domain; }
            set
            {
                if (this._Domain != value)
                {
                    this._Domain = value;
                }
            }
        }

        [Column(Name = "fw_version", Storage = "_Fw_version", DbType = "NVarChar(32)", UpdateCheck = UpdateCheck.Never)]
        public string Fw_version
        {
            get { return this._Fw_version; }
            set
            {
                if (this._Fw_version != value)
                {
                    this._Fw_version = value;
                }
            }
        }

        [Column(Name = "bios_version", Storage = "_Bios_version", DbType = "NVarChar(32)", UpdateCheck = UpdateCheck.Never)]
        public string Bios_version
        {
            get { return this._Bios_version; }
            set
            {
                if (this._Bios_version != value)
                {
                    this._Bios_version = value;
                }
            }
        }

        [Column(Name = "machine_model", Storage = "_Machine_model", DbType = "NVarChar(64)", UpdateCheck = UpdateCheck.Never)]
        public string Machine_model
        {
            get { return this._Machine_model; }
            set
            {
                if (this._Machine_model != value)
                {
                    this._Machine_model = value;
                }
            }
        }

        /// <summary>
        /// Optional TinyInt mapped to byte?. No meaning is given to its values in this class.
        /// </summary>
        [Column(Name = "machine_type", Storage = "_Machine_type", DbType = "TinyInt", UpdateCheck = UpdateCheck.Never)]
        public byte? Machine_type
        {
            get { return this._Machine_type; }
            set
            {
                if (this._Machine_type != value)
                {
                    this._Machine_type = value;
                }
            }
        }

        [Column(Name = "os_name", Storage = "_Os_name", DbType = "NVarChar(256)", UpdateCheck = UpdateCheck.Never)]
        public string Os_name
        {
            get { return this._Os_name; }
            set
            {
                if (this._Os_name != value)
                {
                    this._Os_name = value;
                }
            }
        }

        /// <summary>
        /// ThisKey Pk_id and OtherKey Fk_system_id, without IsForeignKey, mark this as the parent
        /// side of the link that Torritix_OOBClients declares.
        /// </summary>
        [Association(Name = "Torritix_OOBSystems_Torritix_OOBClients_fk_system_id", Storage = "_Torritix_OOBClients", ThisKey = "Pk_id", OtherKey = "Fk_system_id")]
        public EntitySet<Torritix_OOBClients> Torritix_OOBClients
        {
            get { return this._Torritix_OOBClients; }
            // Assign replaces the set's contents with the given items. Each item removed or added
            // goes through the callbacks from the constructor, so the children's back references
            // follow.
            set { this._Torritix_OOBClients.Assign(value); }
        }

        /// <summary>
        /// Parent side of the link that Torritix_OOBIntelManageabilityReports declares. Its
        /// Torritix_OOBSystems setter adds and removes reports in this set, so changing either side
        /// updates the other.
        /// </summary>
        [Association(Name = "Torritix_OOBSystems_Torritix_OOBIntelManageabilityReports_fk_system_id", Storage = "_Torritix_OOBIntelManageabilityReports", ThisKey = "Pk_id", OtherKey = "Fk_system_id")]
        public EntitySet<Torritix_OOBIntelManageabilityReports> Torritix_OOBIntelManageabilityReports
        {
            get { return this._Torritix_OOBIntelManageabilityReports; }
            set { this._Torritix_OOBIntelManageabilityReports.Assign(value); }
        }

        /// <summary>
        /// Parent side of the link that Torritix_OOBProvisioningReports declares. That class's
        /// setter and this set's callbacks call each other, and the recursion stops because the
        /// setter does nothing when the reference is already that system.
        /// </summary>
        [Association(Name = "Torritix_OOBSystems_Torritix_OOBProvisioningReports_fk_system_id", Storage = "_Torritix_OOBProvisioningReports", ThisKey = "Pk_id", OtherKey = "Fk_system_id")]
        public EntitySet<Torritix_OOBProvisioningReports> Torritix_OOBProvisioningReports
        {
            get { return this._Torritix_OOBProvisioningReports; }
            set { this._Torritix_OOBProvisioningReports.Assign(value); }
        }

        /// <summary>
        /// Parent side of the battery report link. The constructor's callbacks assign this system,
        /// or null, to each child added or removed.
        /// </summary>
        [Association(Name = "Torritix_OOBSystems_Torritix_OOBBatteryReports_fk_system_id", Storage = "_Torritix_OOBBatteryReports", ThisKey = "Pk_id", OtherKey = "Fk_system_id")]
        public EntitySet<Torritix_OOBBatteryReports> Torritix_OOBBatteryReports
        {
            get { return this._Torritix_OOBBatteryReports; }
            set { this._Torritix_OOBBatteryReports.Assign(value); }
        }

        /// <summary>
        /// The hardware report sets from here on follow the same pattern: parent side only, matched
        /// by Fk_system_id, with the constructor's callbacks keeping each child's reference in
        /// step.
        /// </summary>
        [Association(Name = "Torritix_OOBSystems_Torritix_OOBHwProcessorReports_fk_system_id", Storage = "_Torritix_OOBHwProcessorReports", ThisKey = "Pk_id", OtherKey = "Fk_system_id")]
        public EntitySet<Torritix_OOBHwProcessorReports> Torritix_OOBHwProcessorReports
        {
            get { return this._Torritix_OOBHwProcessorReports; }
            set { this._Torritix_OOBHwProcessorReports.Assign(value); }
        }

        [Association(Name = "Torritix_OOBSystems_Torritix_OOBHwMemoryReports_fk_system_id", Storage = "_Torritix_OOBHwMemoryReports", ThisKey = "Pk_id", OtherKey = "Fk_system_id")]
        public EntitySet<Torritix_OOBHwMemoryReports> Torritix_OOBHwMemoryReports
        {
            get { return this._Torritix_OOBHwMemoryReports; }
            set { this._Torritix_OOBHwMemoryReports.Assign(value); }
        }

        [Association(Name = "Torritix_OOBSystems_Torritix_OOBHwHddReports_fk_system_id", Storage = "_Torritix_OOBHwHddReports", ThisKey = "Pk_id", OtherKey = "Fk_system_id")]
        public EntitySet<Torritix_OOBHwHddReports> Torritix_OOBHwHddReports
        {
            get { return this._Torritix_OOBHwHddReports; }
            set { this._Torritix_OOBHwHddReports.Assign(value); }
        }

        [Association(Name = "Torritix_OOBSystems_Torritix_OOBHwCdDvdReports_fk_system_id", Storage = "_Torritix_OOBHwCdDvdReports", ThisKey = "Pk_id", OtherKey = "Fk_system_id")]
        public EntitySet<Torritix_OOBHwCdDvdReports> Torritix_OOBHwCdDvdReports
        {
            get { return this._Torritix_OOBHwCdDvdReports; }
            set { this._Torritix_OOBHwCdDvdReports.Assign(value); }
        }

        /// <summary>
        /// Last of the nine child sets; like the others, it is never replaced, only refilled
        /// through Assign.
        /// </summary>
        [Association(Name = "Torritix_OOBSystems_Torritix_OOBHwNetworkReports_fk_system_id", Storage = "_Torritix_OOBHwNetworkReports", ThisKey = "Pk_id", OtherKey = "Fk_system_id")]
        public EntitySet<Torritix_OOBHwNetworkReports> Torritix_OOBHwNetworkReports
        {
            get { return this._Torritix_OOBHwNetworkReports; }
            // The setter keeps the EntitySet object created in the constructor and copies the
            // given items into it, so the callbacks registered there stay in effect.
            set { this._Torritix_OOBHwNetworkReports.Assign(value); }
        }
    }
}
