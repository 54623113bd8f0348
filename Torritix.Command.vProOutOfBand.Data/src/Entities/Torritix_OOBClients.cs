/*
 * Maps one row of Torritix_OOBClients, which links a task row and a system row and stores a result
 * code and two result text columns. Each parent is held twice: as an integer key column and as an
 * EntityRef navigation property. The setters keep the key and the EntityRef in step. Assigning a
 * parent also moves this row from the old parent's Torritix_OOBClients collection to the new
 * parent's. Once a parent is loaded or assigned, its key can change only through the navigation
 * property.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// A row of Torritix_OOBClients.
    /// </summary>
    [Table(Name = "Torritix_OOBClients")]
    public class Torritix_OOBClients
    {
        private int _Pk_id;
        private int _Fk_task_id;
        private int _Fk_system_id;
        private int _Result_code;
        private string _Result_description;
        private string _Result_unavailable_attributes;
        private EntityRef<Torritix_OOBTasks> _Torritix_OOBTasks;
        private EntityRef<Torritix_OOBSystems> _Torritix_OOBSystems;

        /// <summary>
        /// default(EntityRef) holds no value, so HasLoadedOrAssignedValue stays false until a
        /// parent is read or assigned; until then the key setters below can be written freely.
        /// </summary>
        public Torritix_OOBClients()
        {
            this._Torritix_OOBTasks = default(EntityRef<Torritix_OOBTasks>);
            this._Torritix_OOBSystems = default(EntityRef<Torritix_OOBSystems>);
        }

        /// <summary>
        /// The database assigns this identity, so a value set before insert is not sent.
        /// AutoSync.OnInsert reads the new key back after SubmitChanges, and because Storage names
        /// the field, LINQ to SQL writes it without going through this setter.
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
                // An equal value returns early, so rewriting the current key never throws.
                // Example: Fk_task_id is 3 and Torritix_OOBTasks was already read; setting 3 does
                // nothing, while setting 5 throws ForeignKeyReferenceAlreadyHasValueException.
                if (this._Fk_task_id != value)
                {
                    if (this._Torritix_OOBTasks.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }

                    this._Fk_task_id = value;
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
                    if (this._Torritix_OOBSystems.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }

                    this._Fk_system_id = value;
                }
            }
        }

        /// <summary>
        /// UpdateCheck.Never keeps this and the other non-key columns out of the WHERE clause that
        /// LINQ to SQL uses for updates and deletes, so a row changed elsewhere since it was read
        /// is overwritten without a change conflict.
        /// </summary>
        [Column(Name = "result_code", Storage = "_Result_code", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Result_code
        {
            get { return this._Result_code; }
            set
            {
                if (this._Result_code != value)
                {
                    this._Result_code = value;
                }
            }
        }

        [Column(Name = "result_description", Storage = "_Result_description", DbType = "NVarChar(256)", UpdateCheck = UpdateCheck.Never)]
        public string Result_description
        {
            get { return this._Result_description; }
            set
            {
                if (this._Result_description != value)
                {
                    this._Result_description = value;
                }
            }
        }

        [Column(Name = "result_unavailable_attributes", Storage = "_Result_unavailable_attributes", DbType = "NVarChar(256)", UpdateCheck = UpdateCheck.Never)]
        public string Result_unavailable_attributes
        {
            get { return this._Result_unavailable_attributes; }
            set
            {
                if (this._Result_unavailable_attributes != value)
                {
                    this._Result_unavailable_attributes = value;
                }
            }
        }

        [Association(Name = "Torritix_OOBTasks_Torritix_OOBClients_fk_task_id", Storage = "_Torritix_OOBTasks", ThisKey = "Fk_task_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBTasks Torritix_OOBTasks
        {
            get { return this._Torritix_OOBTasks.Entity; }
            set
            {
                Torritix_OOBTasks previous = this._Torritix_OOBTasks.Entity;
                // The second test lets a first assignment run even when both previous and value
                // are null, so the reference becomes marked as assigned and the key is reset.
                if (previous != value || !this._Torritix_OOBTasks.HasLoadedOrAssignedValue)
                {
                    if (previous != null)
                    {
                        // The reference is cleared before Remove. If the removal calls back into
                        // this setter with null, previous then equals value and the reference
                        // counts as assigned, so the call returns instead of recursing.
                        this._Torritix_OOBTasks.Entity = null;
                        previous.Torritix_OOBClients.Remove(this);
                    }

                    this._Torritix_OOBTasks.Entity = value;
                    if (value != null)
                    {
                        value.Torritix_OOBClients.Add(this);
                        // The key goes into the field, not into Fk_task_id, because that setter
                        // would now throw. An unsaved task still has Pk_id 0 at this point.
                        this._Fk_task_id = value.Pk_id;
                    }
                    else
                    {
                        this._Fk_task_id = default(int);
                    }
                }
            }
        }

        [Association(Name = "Torritix_OOBSystems_Torritix_OOBClients_fk_system_id", Storage = "_Torritix_OOBSystems", ThisKey = "Fk_system_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBSystems Torritix_OOBSystems
        {
            get { return this._Torritix_OOBSystems.Entity; }
            set
            {
                Torritix_OOBSystems previous = this._Torritix_OOBSystems.Entity;
                if (previous != value || !this._Torritix_OOBSystems.HasLoadedOrAssignedValue)
                {
                    if (previous != null)
                    {
                        this._Torritix_OOBSystems.Entity = null;
                        previous.Torritix_OOBClients.Remove(this);
                    }

                    this._Torritix_OOBSystems.Entity = value;
                    if (value != null)
                    {
                        value.Torritix_OOBClients.Add(this);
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
