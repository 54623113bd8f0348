using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Reports;
using Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory;
using Torritix.Command.vProOutOfBand.Data.Reports.Provisioning;
using Torritix.Command.vProOutOfBand.Data.Reports.BatteryHealth;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Defs.Battery;
using Torritix.Command.vProOutOfBand.Utils.Settings;

namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    /// <summary>
    /// Storage implements the IStorage interface using Linq2Sql and essentially
    /// serves as translation layer between the application-generated data and
    /// persistent storage objects.
    /// </summary>
    public partial class Storage : IStorage
    {
        /// <summary>
        /// The string used to invoke the KVMView.exe process associated with the 
        /// VNC client "port" of Torritix Client Manager.
        /// </summary>
        public static string KVM_VIEWER = "KVMView.exe";

        /// <summary>
        /// String that indicates the delimiter used to distinguish between the 
        /// constituent elements of an unsupported attribute.
        /// </summary>
        public static string UNSUPPORTED_ATTRIBUTE_DELIMITER = "|";

        /// <summary>
        /// Construct an instance of Storage.
        /// </summary>
        /// <param name="enableLogging">Set to true to enable logging (default = true).</param>
        public Storage(bool enableLogging = true)
        {
            // The connection string is copied once, at construction, so later changes to
            // ProgramConfigData.DBConnString reach this instance only if DBConnection is set
            // again.
            EnableLogging = enableLogging;
            DBConnection = ProgramConfigData.DBConnString;

            // Only the masked form of the connection string is written to the log.
            if (EnableLogging)
                Log.Write(LogLevelEnum.INFO, "STORG-STO1", "Using database connection string: {0}", ProgramConfigData.MaskDatabaseConnectionString(DBConnection));

        }

        /// <summary>
        /// Connection string used to reference the underlying SQL CE or SQL SERVER database.
        /// </summary>
        public string DBConnection { get; set; }

        /// <summary>
        /// Flag indicating whether the database was successfully initialized.
        /// </summary>
        public bool InitSuccessful { get; set; }
        
        /// <summary>
        /// Enable or disable log messages related to the storage module.
        /// </summary>
        public bool EnableLogging { get; set; }

        /// <summary>
        /// Instantiate and return a newly created data context for interacting
        /// with tasks or reports.
        /// </summary>
        /// <returns>data context object</returns>
        public TorritixAMTPlugin CreateDataContext()
        {
            // This stays null when the connection string is null or the constructor throws, so
            // every caller must check the result for null.
            TorritixAMTPlugin dc = null;

            try
            {
                if (DBConnection != null)
                {
                    // A server database takes the raw connection string. Otherwise the string is
                    // wrapped in a SqlCeConnection for SQL Server Compact.
                    if (ProgramConfigData.IsIntegrationSuite)
                        dc = new TorritixAMTPlugin(DBConnection);
                    else
                    {
                        dc = new TorritixAMTPlugin(new SqlCeConnection(DBConnection));
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.ERROR, "STORG-CDC1", "Error creating database context (connection string is null)");
                }

                // Initialization runs on every call until it succeeds. A failed or null context
                // leaves InitSuccessful false, so the next call tries again.
                if (!InitSuccessful)
                    InitSuccessful = InitDatabase(dc);
            }
            catch (Exception e)
            {
                // A null connection string is logged as the text "null". Any other value is masked
                // first.
                Log.Write(LogLevelEnum.ERROR, "STORG-CDC2", "Error creating data context using connection string: {0}", (DBConnection != null) ? ProgramConfigData.MaskDatabaseConnectionString(DBConnection) : "null");
                Log.Write(LogLevelEnum.ERROR, e, "STORG-CDC3");
            }

            return dc;
        }

        /// <summary>
        /// Initialize a database performing either an initial creation or
        /// upgrading an existing database as needed.  This includes
        /// a) Verifying the current version of the DB
        /// b) Executing scripts required to create or upgrade an existing DB
        /// </summary>
        /// <param name="dc">data context</param>
        private bool InitDatabase(TorritixAMTPlugin dc)
        {
            // This becomes false only when the context is null or a script throws.
            bool success = true;

            if (dc != null)
            {
                try
                {
                    // Show database version (sql server only)
                    if (ProgramConfigData.IsIntegrationSuite)
                    {
                        // First() throws on an empty result. The catch below turns that into a
                        // false return.
                        var versionQuery = dc.ExecuteQuery<string>(GetDatabaseVersion);
                        Log.Write(LogLevelEnum.INFO, "STORG-IDB1", "Connected SQL version: {0}", versionQuery.First());
                    }

                    // Check version of the database
                    var queryResult = dc.ExecuteQuery<int>(CheckDatabaseVersionSql);
                    // The check is expected to return one integer, and 1 means the schema already
                    // exists. Any other value takes the create branch.
                    bool db_exists = queryResult.First() == 1;
                    // Schema scripts run only for the server database. For SQL Server Compact both
                    // branches execute nothing.
                    if (!db_exists)
                    {
                        // first-time initialize the database
                        if (ProgramConfigData.IsIntegrationSuite)
                        {
                            // The version table has to exist before SetVersionRow writes into it.
                            dc.ExecuteCommand(CreateVersionTableSql);
                            dc.ExecuteCommand(SetVersionRow);
                            dc.ExecuteCommand(CreateSCCMSystemsViewSql);
                            dc.ExecuteCommand(CreateSCCMSystemTableIndexes);
                            dc.ExecuteCommand(InitDatabaseScript);
                        }
                    }
                    else
                    {
                        // our database exists; upgrade if necessary
                        if (ProgramConfigData.IsIntegrationSuite)
                        {
                            // The view is dropped before it is created because creating a view
                            // that already exists fails. Together the two steps rebuild the view
                            // from the current definition on every initialization.
                            dc.ExecuteCommand(DropSCCMSystemsViewSql);
                            dc.ExecuteCommand(CreateSCCMSystemsViewSql);

                            // These upgrade scripts run on every start against an existing
                            // database, so each must succeed when its change is already in place.
                            // A throw here stops the steps after it.
                            dc.ExecuteCommand(ModifyPowerCommandConstraintOfPowerCommandsTableScript);

                            dc.ExecuteCommand(AddOSNameToTorritixOOBSystemsTable);

                            dc.ExecuteCommand(DropMemoryTypeConstraintFromHwMemoryReportsTableScript);
                        }

                    }
                }
                catch (Exception e)
                {
                    // The connection string is taken from the context and masked before logging.
                    Log.Write(LogLevelEnum.ERROR, "STORG-IDB1", "Error initializing database using connection string: {0}", ProgramConfigData.MaskDatabaseConnectionString(dc.Connection.ConnectionString));
                    Log.Write(LogLevelEnum.ERROR, e, "STORG-IDB2");

                    // Scripts that ran before the failure stay applied, and the whole sequence
                    // reruns on the next CreateDataContext call.
                    success = false;
                }
            }
            else
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-IDB3", "Could not create data context");

                success = false;
            }

            return success;
        }

        /// <summary>
        /// Update a provisioning record.
        /// </summary>
        /// <param name="dc">data context</param>
        /// <param name="task">updated provisioning task data</param>
        /// <returns>True if the task update succeeds; false otherwise.</returns>
        private bool updateQueryProvisioning(TorritixAMTPlugin dc, QueryProvisioning task)
        {
            // Changes are submitted only when the task record is found. Otherwise nothing is
            // written.
            bool success = true;

            // lookup the corresponding provisioning task record
            Torritix_OOBTasks taskRec = getTaskRecord(dc, task.TaskID);
            if (taskRec != null)
            {
                // update task record
                updateTaskRecord(dc, taskRec, task);
            }
            else
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-UQP1: Unable to locate task record: {0}", task.TaskID);
                success = false;
            }

            // The submit result becomes the method's result, so a failed submit returns false even
            // though the record was updated in memory.
            if (success)
                success = submitChanges(dc);

            return success;
        }

        /// <summary>
        /// Update a battery health task record.
        /// </summary>
        /// <param name="dc">data context</param>
        /// <param name="task">updated battery health task data</param>
        /// <returns>True if the task update succeeds; false otherwise.</returns>
        private bool updateQueryBatteryHealth(TorritixAMTPlugin dc, QueryBatteryHealth task)
        {
            // Changes are submitted only when the task record is found.
            bool success = true;

            // lookup the corresponding task record
            Torritix_OOBTasks taskRec = getTaskRecord(dc, task.TaskID);
            if (taskRec != null)
            {
                // update task record
                updateTaskRecord(dc, taskRec, task);
            }
            else
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-UQB1: Unable to locate task record: {0}", task.TaskID);
                success = false;
            }

            if (success)
                success = submitChanges(dc);

            return success;
        }

        /// <summary>
        /// Update a query hardware inventory record.
        /// </summary>
        /// <param name="dc">data context</param>
        /// <param name="task">updated query hardware inventory task data</param>
        /// <returns>True if the task update succeeds; false otherwise.</returns>
        private bool updateQueryHardwareInventory(TorritixAMTPlugin dc, QueryHardwareInventory task)
        {
            // Changes are submitted only when the task record is found.
            bool success = true;

            // lookup the corresponding task record
            Torritix_OOBTasks taskRec = getTaskRecord(dc, task.TaskID);
            if (taskRec != null)
            {
                // update task record
                updateTaskRecord(dc, taskRec, task);
            }
            else
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-UHI1: Unable to locate task record: {0}", task.TaskID);
                success = false;
            }

            if (success)
                success = submitChanges(dc);

            return success;
        }

        /// <summary>
        /// Update a general (i.e., not likely to be directly created or instantiated) task record.
        /// </summary>
        /// <param name="dc">data context</param>
        /// <param name="taskRec">task data record</param>
        /// <param name="task">updated task data</param>
        private void updateTaskRecord(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec, Task task)
        {
            // Every update sets Status to Pending, whatever its earlier value.
            taskRec.Status = (byte)TaskStatus.Pending;
            taskRec.Description = task.Description;
            // This cast throws when ScheduledTime has no value, before any client record is
            // touched.
            taskRec.Scheduled_time = (DateTime)task.ScheduledTime;
            // RunNow is stored as a byte, 1 for true and 0 for false.
            taskRec.Run_now = (byte)((task.RunNow) ? 1 : 0);
            taskRec.Client_name = task.ClientName;

            // Client rows change in the same context, so the caller's single submitChanges writes
            // them together with the task fields.
            updateClientRecords(dc, task.TaskID, task.Clients);
        }

        /// <summary>
        /// Update client records corresponding to the specified provisioning task ID.
        /// </summary>
        /// <param name="dc">data context</param>
        /// <param name="taskID">provisioning task ID</param>
        /// <param name="newClients">list of new clients to be associated (or not) with the specified task ID</param>
        private void updateClientRecords(TorritixAMTPlugin dc, int taskID, ICollection<Client> newClients)
        {
            // obtain a list of all of the current clients associated with the specified task
            var currentClients = (from c in dc.Torritix_OOBClients
                                  from s in dc.Torritix_OOBSystems
                                  where (c.Fk_task_id == taskID) && (c.Fk_system_id == s.Pk_id)
                                  select s.Network_address);

            // convert the new client list into an array of network addresses
            var newClientsAddrs = (from c in newClients select c.NetworkAddress);

            // build up a set of network address across the current versus the new client
            var currentAddrsSet = new HashSet<string>(currentClients);
            // The sets drop duplicate addresses and compare them case-sensitively. For example,
            // current {A,B} and new {B,C} give the difference {A,C}: A is removed, C is added, and
            // B is left untouched.
            var newAddrsSet = new HashSet<string>(newClientsAddrs);

            // union-intersection yields the elements that exist in only one list and 
            //   not both
            newAddrsSet.SymmetricExceptWith(currentAddrsSet);

            // those network addresses that have changed should be either added or removed
            //  from the database
            foreach (var addr in newAddrsSet)
            {
                // if the element already exists, then the address has been removed
                if (currentClients.Contains(addr))
                {
                    // remove the system
                    removeClientRecord(dc, taskID, addr);
                }
                // otherwise, the address is new
                else
                {
                    // get a task record for the specified provisioning task
                    Torritix_OOBTasks taskRec = getTaskRecord(dc, taskID);

                    // look-up the system record; if the row doesn't exist, then 
                    //   the host was probably discovered using a port scan
                    Torritix_OOBSystems sysRec = getSystemRecord(dc, addr);

                    // if we didn't retrieve a record, then add a new system record
                    //  for the network address
                    if (sysRec == null)
                        sysRec = addSystemRecord(dc, addr);

                    // When no system record can be created, the address is only logged. The method
                    // still returns normally and the task gets no client row for it.
                    if (sysRec != null)
                        addClientRecord(dc, taskRec, sysRec);
                    else
                        Log.Write(LogLevelEnum.ERROR, "STORG-UCR1: Unable to create system record for network address: " + addr);

                }
            }
        }

        /// <summary>
        /// Update boot device records corresponding to the specified boot device config ID.
        /// </summary>
        /// <param name="dc">data context</param>
        /// <param name="configRec">boot device config record</param>
        /// <param name="newBootOrder">new boot device order</param>
        private void updateBootDeviceRecords(TorritixAMTPlugin dc, Torritix_OOBBootConfigs configRec, IDictionary<BootDevice, int> newBootOrder)
        {
            // This query is deferred. Each later Contains call queries the database again and does
            // not see unsubmitted inserts or deletes.
            var currentBootDevices = (from d in dc.Torritix_OOBBootDevices
                               where d.Fk_boot_config_id == configRec.Pk_id
                               select d.Boot_device);

            // Boot devices are stored as bytes, so every BootDevice value has to fit in 0..255.
            ICollection<byte> newBootDevices = new List<byte>();
            foreach (var bd in newBootOrder.Keys)
            {
                newBootDevices.Add((byte)bd);
            }

            var currentBootDevicesSet = new HashSet<byte>(currentBootDevices);
            var newBootDevicesSet = new HashSet<byte>(newBootDevices);

            // Both sets start as separate copies of the new set because IntersectWith and
            // SymmetricExceptWith modify their set in place.
            var keysInBothSets = new HashSet<byte>(newBootDevicesSet);
            var keysOnlyInOneSet = new HashSet<byte>(newBootDevicesSet);

            // Devices present in both the old and new lists keep their rows and get only a new
            // order.
            keysInBothSets.IntersectWith(currentBootDevicesSet);
            foreach(var c in keysInBothSets)
            {
                var currentBootDevice = (BootDevice)Enum.ToObject(typeof(BootDevice), c);
                // A record is expected for every device returned by the query above.
                var currentDevBootDevice = getBootDeviceRecord(dc, configRec.Pk_id, currentBootDevice);
                // The order is stored as a byte, so only values in 0..255 are stored unchanged.
                currentDevBootDevice.Boot_order = (byte)newBootOrder[currentBootDevice];
            }

            // union-intersection yields the elements that exist in only one list and
            //   not both
            keysOnlyInOneSet.SymmetricExceptWith(currentBootDevicesSet);
            // For example, current {1,2} and new {2→0, 3→1}: device 2 is reordered to 0, device 1
            // is removed, and device 3 is added with order 1.
            foreach (var c in keysOnlyInOneSet)
            {
                BootDevice bd = (BootDevice)Enum.ToObject(typeof(BootDevice), c);
                // A device found in the current rows is one the new order dropped.
                if (currentBootDevices.Contains(c))
                {
                    removeBootDeviceRecord(dc, configRec.Pk_id, bd);
                }
                else
                {
                    // The index is always present here because the device came from the new set.
                    addBootDeviceRecord(dc, configRec, (BootDevice)bd, newBootOrder[bd]);
                }
            }

        }

        /// <summary>
        /// Update BIOS attribute records corresponding to the specified BIOS config ID.
        /// </summary>
        /// <param name="dc">data context</param>
        /// <param name="configRec">BIOS config record</param>
        /// <param name="newBIOSAttributes">new BIOS attribute mapping</param>
        private void updateBIOSAttributeRecords(TorritixAMTPlugin dc, Torritix_OOBBIOSConfigs configRec, Dictionary<string, string> newBIOSAttributes)
        {
            // This query is deferred and runs against the database each time it is enumerated or
            // searched.
            var currentBIOSAttributesNames = (from r in dc.Torritix_OOBBIOSAttributes
                                              where r.Fk_bios_config_id == configRec.Pk_id
                                              select r.Attribute_name);

            // Names come from dictionary keys, so they contain no duplicates.
            ICollection<string> newBIOSAttributeNames = new List<string>();
            foreach (var r in newBIOSAttributes)
            {
                newBIOSAttributeNames.Add(r.Key);
            }

            var currentBIOSAttributeNamesSet = new HashSet<string>(currentBIOSAttributesNames);
            var newBIOSAttributeNamesSet = new HashSet<string>(newBIOSAttributeNames);

            var namesInBothSets = new HashSet<string>(newBIOSAttributeNamesSet);
            var namesOnlyInOneSet = new HashSet<string>(newBIOSAttributeNamesSet);

            namesInBothSets.IntersectWith(currentBIOSAttributesNames);
            foreach (var n in namesInBothSets)
            {
                var currentBIOSAttributesRec = getBIOSAttributeRecord(dc, configRec.Pk_id, n);
                // Attributes present in both lists keep their rows and get only the new value.
                currentBIOSAttributesRec.Attribute_value = newBIOSAttributes[n];
            }

            // union-intersection yields the elements that exist in only one list and
            //   not both
            namesOnlyInOneSet.SymmetricExceptWith(currentBIOSAttributeNamesSet);
            foreach (var n in namesOnlyInOneSet)
            {
                // A name found in the current rows is one the new mapping dropped, so its row is
                // deleted.
                if (currentBIOSAttributesNames.Contains(n))
                {
                    removeBIOSAttributeRecord(dc, configRec.Pk_id, n);
                }
                else
                {
                    // The lookup always succeeds because the name came from the new mapping.
                    addBIOSAttributeRecord(dc, configRec, n, newBIOSAttributes[n]);
                }
            }

        }
    }
}
