/*
 * Reads and writes task-list rows, task records and the client, system and configuration rows
 * attached to tasks, all through a LINQ to SQL data context. The public methods each open their
 * own context with CreateDataContext, and some of them treat a null context as "not found". The
 * private helpers take the caller's context and mostly only queue inserts or deletes with
 * InsertOnSubmit and DeleteOnSubmit, so nothing reaches the database until the caller submits that
 * same context. setSystemInfo and CancelTask call submitChanges themselves. New client rows are
 * tied to their task and system rows by adding them to the parents' association collections, not
 * by setting key values directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Torritix.Command.vProOutOfBand.Data;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    public partial class Storage : IStorage
    {
        #region Public Methods

        /// <summary>
        /// Returns the first row whose CategoryID matches. It returns null both when no context
        /// could be created and when no row matches. If several rows share a CategoryID, the query
        /// gives them no order, so which one comes back is not defined.
        /// </summary>
        public Torritix_OOBTaskList GetTaskList(int CategoryID)
        {
            TorritixAMTPlugin dc = CreateDataContext();
            if(dc == null)
            {
                return null;
            }

            IQueryable<Data.Torritix_OOBTaskList> query =
            from tl in dc.Torritix_OOBTaskLists
            where tl.CategoryID == CategoryID
            select tl;

            // ToList sends the query to the database. Any later filtering happens in memory.
            List<Data.Torritix_OOBTaskList> classList = query.ToList();

            if(classList.Count == 0)
            {
                return null;
            }

            return classList[0];
        }

        private bool TaskListTableExists()
        {
            return true;
        }

        /// <summary>
        /// Runs COUNT(*) as raw SQL. The loop keeps the last value yielded, which for a single-row
        /// count is the table's row count. If no row is yielded at all, the result stays 0.
        /// </summary>
        public int getTaskListTableCount()
        {
            TorritixAMTPlugin dc = CreateDataContext();
            IEnumerable<int> ret = dc.ExecuteQuery<int>("SELECT COUNT(*) FROM Torritix_OOBTaskList", new object[0]);
            int count = 0;
            foreach (int i in ret)
            {
                count = i;
            }
            return count;
        }

        /// <summary>
        /// The table is created only when TaskListTableExists reports it missing. The statement is
        /// raw SQL that defines three nullable columns.
        /// </summary>
        public void addTaskListTable()
        {
            if (!TaskListTableExists())
            {
                TorritixAMTPlugin dc = CreateDataContext();
                dc.ExecuteCommand("CREATE TABLE [dbo].[Torritix_OOBTaskList](" +
                    "[ID] [int] NULL,\t" +
                    "[IntermediateCA] [varchar](500) NULL,\t" +
                    "[SSLCertificatePath] [varchar](500) NULL" +
                    " ) ON [PRIMARY]", new object[0]);

            }

        }

        /// <summary>
        /// True when at least one row has this CategoryID. False is returned both for no match and
        /// for a failed context creation, so callers cannot tell the two apart.
        /// </summary>
        public bool TaskListIDExists(int CategoryID)
        {
            bool exists = false;

            TorritixAMTPlugin dc = CreateDataContext();
            if(dc == null)
            {
                return false;
            }

            IQueryable<Data.Torritix_OOBTaskList> query =
            from tl in dc.Torritix_OOBTaskLists
            where tl.CategoryID == CategoryID
            select tl;

            List<Data.Torritix_OOBTaskList> classList = query.ToList();

            if(classList.Count == 0)
            {
                return false;
            }

            exists = true;
            return exists;
        }


        /// <summary>
        /// Inserts or updates a row keyed on CategoryID. The existence check runs on its own
        /// context inside TaskListIDExists, separate from dc. ExecuteCommand binds {0}..{6} to the
        /// array entries in order, and both statements use the same array. So the update uses {0}
        /// only in its WHERE clause, and the array order must match both SQL texts. Example: if
        /// CategoryID 5 already exists, the update overwrites its other six columns.
        /// </summary>
        public void SetTaskList(Torritix_OOBTaskList cl)
        {
            TorritixAMTPlugin dc = CreateDataContext();

            if(TaskListIDExists(cl.CategoryID) == false)
            {
                dc.ExecuteCommand("insert into Torritix_OOBTaskList(CategoryID,Task,Description,Status,Client,Selected,ScheduledTime) values({0},{1},{2},{3},{4},{5},{6}) ", new object[] { cl.CategoryID, cl.Task, cl.Description, cl.Status, cl.Client, cl.Selected, cl.ScheduledTime });
            }
            else
            {
                dc.ExecuteCommand("update Torritix_OOBTaskList set Task={1},Description={2},Status={3},Client={4},Selected={5},ScheduledTime={6} where CategoryID={0} ", new object[] { cl.CategoryID, cl.Task, cl.Description, cl.Status, cl.Client, cl.Selected, cl.ScheduledTime });
            }
        }

        /// <summary>
        /// Returns true only when the task exists, is in a cancellable state and submitChanges
        /// succeeds. It returns false for a missing context, an unknown ID, a non-cancellable state
        /// or a failed submit.
        /// </summary>
        public bool CancelTask(int taskID)
        {
            bool result = false;

            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                return false;
            }

            // Find the corresponding task record.
            Torritix_OOBTasks taskRec = getTaskRecord(dc, taskID);
            if (taskRec != null)
            {
                // Only these four states can be canceled. Tasks in any other state are left
                // untouched.
                if (taskRec.Status == (byte)TaskStatus.OnHold || taskRec.Status == (byte)TaskStatus.Pending || taskRec.Status == (byte)TaskStatus.WaitingForReply || taskRec.Status == (byte)TaskStatus.Running)
                {
                    // Only the tracked entity changes here. The new status is persisted by the
                    // submitChanges call that follows, on the same context that loaded taskRec.
                    taskRec.Status = (byte)TaskStatus.Canceled;
                    Log.Write(LogLevelEnum.INFO, "STORG-CCT1: Changing task status to canceled");
                    result = submitChanges(dc);
                }
            }

            Log.Write(LogLevelEnum.INFO, "STORG-CCT2: database change result: {0}", result);
            Log.Write(LogLevelEnum.DEBUG, "STORG-CCT2: Exiting with result: {0}", result);

            return result;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Creates a client result row that starts as IN_PROGRESS and queues it for insert. It then
        /// adds the row to both the system's and the task's collections, which links it to those
        /// parents. Nothing is written until the caller submits dc.
        /// </summary>
        private void addClientRecord(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec, Torritix_OOBSystems systemRec)
        {
            Torritix_OOBClients clientRec = new Torritix_OOBClients();

            clientRec.Result_code = (byte)TaskResultCode.IN_PROGRESS;
            clientRec.Result_description = null;
            clientRec.Result_unavailable_attributes = null;
            dc.Torritix_OOBClients.InsertOnSubmit(clientRec);
            systemRec.Torritix_OOBClients.Add(clientRec);
            taskRec.Torritix_OOBClients.Add(clientRec);
        }

        private bool addClientRecords(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec, IEnumerable<Client> clients)
        {
            bool success = true;

            // Remove any duplicate clients.
            IEnumerable<string> uniqueClients = from c in clients select c.NetworkAddress;
            HashSet<string> set = new HashSet<string>(uniqueClients);
            // Queued inserts are not visible to database queries before submit. A repeated address
            // would therefore miss its pending system row in getSystemRecord and create a second
            // one, which is why duplicates are removed first.
            uniqueClients = set.ToList();

            foreach (string networkAddress in uniqueClients)
            {
                // Attempt to get existing client.
                Torritix_OOBSystems systemRec = getSystemRecord(dc, networkAddress);
                // If there is no existing client, add it.
                if (systemRec == null)
                {
                    // The new system row is only queued for insert here and is written when dc is
                    // submitted.
                    systemRec = addSystemRecord(dc, networkAddress);
                }
                else
                {
                    systemRec.Network_address = networkAddress;
                }
                // Add the method result for this client.
                if(systemRec == null)
                {
                    success = false;
                }
                else
                {
                    addClientRecord(dc, taskRec, systemRec);
                }
            }

            return success;
        }

        /// <summary>
        /// Finds the one client row for a task and system pair. It returns null if there is none
        /// and throws if there are several.
        /// </summary>
        private Torritix_OOBClients getClientRecord(TorritixAMTPlugin dc, int taskID, int systemID)
        {
            var result = from client in dc.Torritix_OOBClients
                         where client.Fk_task_id == taskID && client.Fk_system_id == systemID
                         select client;
            return result.SingleOrDefault();
        }

        /// <summary>
        /// Returns the query without running it, so the database is queried again each time the
        /// result is enumerated.
        /// </summary>
        private IEnumerable<Torritix_OOBClients> getClientRecords(TorritixAMTPlugin dc, int taskID)
        {
            var result = from client in dc.Torritix_OOBClients
                         where client.Fk_task_id == taskID
                         select client;
            return result;
        }

        /// <summary>
        /// Queues deletion of the system row with this ID. The catch covers only exceptions raised
        /// while queuing. Errors from the actual delete appear when the caller submits.
        /// DeleteAllOnSubmit enumerates the query, so the select itself runs here.
        /// </summary>
        private bool removeSystemRecord(TorritixAMTPlugin dc, int systemID)
        {
            bool bPassed = true;
            try
            {
                var deleteSystems = from s in dc.Torritix_OOBSystems
                                where s.Pk_id == systemID
                                select s;

                dc.Torritix_OOBSystems.DeleteAllOnSubmit(deleteSystems);
            }
            catch
            {
                Log.Write(LogLevelEnum.INFO, "STORG-RSR1: Unable to remove system record for ID: {0}", systemID);
                bPassed = false;
            }

            return bPassed;
        }

        private bool removeClientRecord(TorritixAMTPlugin dc, int taskID, string networkAddress)
        {
            bool bPassed = true;
            try
            {
                // Joins client rows to system rows so that a client of this task can be picked out
                // by its system's network address instead of by system ID.
                var deleteClients = from c in dc.Torritix_OOBClients
                                    from s in dc.Torritix_OOBSystems
                                    where c.Fk_task_id == taskID && c.Fk_system_id == s.Pk_id && s.Network_address == networkAddress
                                    select c;

                dc.Torritix_OOBClients.DeleteAllOnSubmit(deleteClients);
            }
            catch
            {
                Log.Write(LogLevelEnum.INFO, "STORG-RCR1: Unable to remove client record for task ID: {0}, network address: {1}", taskID, networkAddress);
                bPassed = false;
            }

            return bPassed;
        }

        /// <summary>
        /// Count() runs the query once, and DeleteAllOnSubmit enumerates it a second time. The
        /// method returns true in every case.
        /// </summary>
        private bool removeClientRecords(TorritixAMTPlugin dc, Torritix_OOBTasks task)
        {
            IEnumerable<Torritix_OOBClients> clientRecords = getClientRecords(dc, task.Pk_id);
            if (clientRecords.Count() > 0)
            {
                dc.Torritix_OOBClients.DeleteAllOnSubmit(clientRecords);
            }

            return true;
        }

        /// <summary>
        /// Builds a new, unattached task entity with status Pending, execution time 0 and RunNow
        /// stored as 1 or 0. The caller must add it to a context for it to be saved.
        /// </summary>
        private Torritix_OOBTasks createTaskRecord(Task task)
        {
            return
                new Torritix_OOBTasks
                {
                    Type = (byte)task.TaskType,
                    Status = (byte)TaskStatus.Pending,
                    Execution_time = 0,
                    Description = task.Description,
                    Client_name = task.ClientName,
                    Scheduled_time = (DateTime)task.ScheduledTime,
                    Run_now = (byte)(task.RunNow ? 1 : 0),
                };
        }

        /// <summary>
        /// Takes the caller's context so the returned entity is tracked by it. CancelTask relies on
        /// this to submit its status change on the same context.
        /// </summary>
        public Torritix_OOBTasks getTaskRecord(TorritixAMTPlugin dc, int taskID)
        {
            var result = from t in dc.Torritix_OOBTasks
                         where t.Pk_id == taskID
                         select t;
            return result.SingleOrDefault();
        }

        /// <summary>
        /// Builds a Client from the linked system's address alone, without the result code that
        /// GetClients includes. It returns null when the system row is missing.
        /// </summary>
        private Client getClient(TorritixAMTPlugin dc, Torritix_OOBClients clientRec)
        {
            Client client = null;
            Torritix_OOBSystems systemRec = getSystemRecord(dc, clientRec.Fk_system_id);
            if(systemRec != null)
            {
                client = new Client(systemRec.Network_address);
            }
            return client;
        }

        /// <summary>
        /// Joins this task's client rows to their systems and builds each Client with its address
        /// and its stored result code cast to TaskResultCode. ToList runs the query once, at this
        /// point.
        /// </summary>
        private ICollection<Client> GetClients(TorritixAMTPlugin dc, int taskID)
        {
            ICollection<Client> clients = (
                from client in dc.Torritix_OOBClients
                from systemRec in dc.Torritix_OOBSystems
                where client.Fk_task_id == taskID && systemRec.Pk_id == client.Fk_system_id
                select new Client(systemRec.Network_address, (TaskResultCode)client.Result_code)
            ).ToList();
            return clients;
        }

        /// <summary>
        /// Default values for a new system: Initialized is 0, the machine type is Unknown,
        /// Last_updated is local time and the descriptive fields are null. The row is only queued
        /// for insert.
        /// </summary>
        private Torritix_OOBSystems addSystemRecord(TorritixAMTPlugin dc, string networkAddress)
        {
            Torritix_OOBSystems systemRec = new Torritix_OOBSystems();
            systemRec.Network_address = networkAddress;
            systemRec.Last_updated = DateTime.Now;
            systemRec.Initialized = 0;
            systemRec.Service_tag = null;
            systemRec.Asset_tag = null;
            systemRec.Host = null;
            systemRec.Domain = null;
            systemRec.Fw_version = null;
            systemRec.Bios_version = null;
            systemRec.Machine_model = null;
            systemRec.Machine_type = (byte)MachineType.Unknown;
            dc.Torritix_OOBSystems.InsertOnSubmit(systemRec);
            return systemRec;
        }

        private Torritix_OOBSystems getSystemRecord(TorritixAMTPlugin dc, int systemID)
        {
            var result = from s in dc.Torritix_OOBSystems
                         where s.Pk_id == systemID
                         select s;
            return result.SingleOrDefault();
        }

        private Torritix_OOBSystems getSystemRecord(TorritixAMTPlugin dc, string networkAddress)
        {
            var result = from s in dc.Torritix_OOBSystems
                         where s.Network_address == networkAddress
                         select s;
            return result.SingleOrDefault();
        }

        /// <summary>
        /// Copies the stored fields into a new SystemInfo and casts the Machine_type byte back to
        /// MachineType. Os_name feeds OsVersion.
        /// </summary>
        private SystemInfo getSystemInfo(Torritix_OOBSystems systemRec)
        {
            Client client = new Client(systemRec.Network_address);
            SystemInfo systemInfo = new SystemInfo(client);

            systemInfo.LastUpdated = systemRec.Last_updated;
            systemInfo.ServiceTag = systemRec.Service_tag;
            systemInfo.AssetTag = systemRec.Asset_tag;
            systemInfo.HostName = systemRec.Host;
            systemInfo.DomainName = systemRec.Domain;
            systemInfo.FirmwareVersion = systemRec.Fw_version;
            systemInfo.BiosVersion = systemRec.Bios_version;
            systemInfo.MachineModel = systemRec.Machine_model;
            systemInfo.MachineType = (MachineType)(systemRec.Machine_type);
            systemInfo.OsVersion = systemRec.Os_name;

            return systemInfo;
        }
        /// <summary>
        /// Finds the system by address or creates it, overwrites it from systemInfo, then submits
        /// dc itself. Any other pending changes on dc are submitted with it. The method returns
        /// null if the submit fails, so a caller cannot use an entity that was not saved.
        /// </summary>
        private Torritix_OOBSystems setSystemInfo(TorritixAMTPlugin dc, SystemInfo systemInfo)
        {
            // Attempt to get the existing OOB system record for this host.
            Torritix_OOBSystems systemRec = (
                from s in dc.Torritix_OOBSystems
                where s.Network_address == systemInfo.NetworkAddress
                select s
            ).SingleOrDefault();

            // If there is no system record...
            if (systemRec == null)
            {
                // ...create a system record.
                systemRec = addSystemRecord(dc, systemInfo.NetworkAddress);
            }

            // Update the system record in the database with the values in the system info object.
            if (systemRec != null)
            {
                systemRec.Last_updated = DateTime.Now;
                // Records updated here get 1, while rows made by addSystemRecord start at 0.
                systemRec.Initialized = 1;
                systemRec.Service_tag = systemInfo.ServiceTag;
                systemRec.Asset_tag = systemInfo.AssetTag;
                // An empty or null host or domain keeps the stored value. The remaining fields are
                // overwritten even when the new value is null.
                if (!String.IsNullOrEmpty(systemInfo.HostName))
                {
                    systemRec.Host = systemInfo.HostName;
                }
                if (!String.IsNullOrEmpty(systemInfo.DomainName))
                {
                    systemRec.Domain = systemInfo.DomainName;
                }
                systemRec.Fw_version = systemInfo.FirmwareVersion;
                systemRec.Bios_version = systemInfo.BiosVersion;
                systemRec.Machine_model = systemInfo.MachineModel;
                systemRec.Machine_type = (byte)systemInfo.MachineType;
                systemRec.Os_name = systemInfo.OsVersion;

                if (!submitChanges(dc))
                {
                    systemRec = null;
                }
            }

            return systemRec;
        }

        /// <summary>
        /// Builds an unattached entity holding only the two power package values. The link to a
        /// task is not set here.
        /// </summary>
        private Torritix_OOBIntelManageabilityConfigs createIntelManageabilityConfigRecord(ConfigureIntelManageability task)
        {
            return new Torritix_OOBIntelManageabilityConfigs()
            {
                Desktop_power_pkg = (byte)task.DesktopPowerPackage,
                Mobile_power_pkg = (byte)task.MobilePowerPackage
            };
        }

        private Torritix_OOBIntelManageabilityConfigs getIntelManageabilityConfigRecord(TorritixAMTPlugin dc, int taskID)
        {
            var query = from r in dc.Torritix_OOBIntelManageabilityConfigs
                        where r.Fk_task_id == taskID
                        select r;

            return query.SingleOrDefault();
        }

        /// <summary>
        /// Queues deletion of the single Intel manageability config row for this task. The delete
        /// is applied on submit.
        /// </summary>
        private void removeIntelManageabilityConfigRecord(TorritixAMTPlugin dc, int taskID)
        {
            Torritix_OOBIntelManageabilityConfigs record = getIntelManageabilityConfigRecord(dc, taskID);
            dc.Torritix_OOBIntelManageabilityConfigs.DeleteOnSubmit(record);
        }


        /// <summary>
        /// Queues deletion of the BIOS config password record for this task. The delete is applied
        /// on submit.
        /// </summary>
        private void removeBiosPasswordConfigRecord(TorritixAMTPlugin dc, int taskID)
        {
            Torritix_OOBBIOSConfigPasswords recordbios = getBIOSConfigPasswordRecord(dc, taskID);
            dc.Torritix_OOBBIOSConfigPasswords.DeleteOnSubmit(recordbios);
        }

        /// <summary>
        /// Stores the two booleans as 1 or 0 and Persistence as its byte value. The entity is not
        /// attached to any context here.
        /// </summary>
        private Torritix_OOBBootConfigs createBootConfigRecord(ConfigureBoot task)
        {
            return new Torritix_OOBBootConfigs()
            {
                Persistence = (byte)task.Persistence,
                Continue_on_error = (byte)(task.ContinueOnError ? 1 : 0),
                Reboot = (byte)(task.Reboot ? 1 : 0)
            };
        }

        private Torritix_OOBBootConfigs getBootConfigRecord(TorritixAMTPlugin dc, int taskID)
        {
            var query = from r in dc.Torritix_OOBBootConfigs
                        where r.Fk_task_id == taskID
                        select r;

            return query.SingleOrDefault();
        }

        /// <summary>
        /// Reads the boot device rows by the config's Pk_id before queuing the config's own delete.
        /// Both deletions are applied together when dc is submitted.
        /// </summary>
        private void removeBootConfigRecord(TorritixAMTPlugin dc, int taskID)
        {
            Torritix_OOBBootConfigs record = getBootConfigRecord(dc, taskID);
            IEnumerable<Torritix_OOBBootDevices> bootDevices = getBootDeviceRecords(dc, record.Pk_id);
            dc.Torritix_OOBBootConfigs.DeleteOnSubmit(record);
            if (bootDevices != null && bootDevices.Count() > 0)
            {
                dc.Torritix_OOBBootDevices.DeleteAllOnSubmit(bootDevices);
            }
        }

        /// <summary>
        /// Creates a boot device row and attaches it to the config through its collection.
        /// bootOrder is cast to byte, so only values from 0 to 255 are stored as given.
        /// </summary>
        private void addBootDeviceRecord(TorritixAMTPlugin dc, Torritix_OOBBootConfigs configRec, BootDevice bootDevice, int bootOrder)
        {
            Torritix_OOBBootDevices record = new Torritix_OOBBootDevices();
            record.Boot_device = (byte)bootDevice;
            record.Boot_order = (byte)bootOrder;
            dc.Torritix_OOBBootDevices.InsertOnSubmit(record);
            configRec.Torritix_OOBBootDevices.Add(record);
        }

        /// <summary>
        /// Queues deletion of the one device of this type under the config. It returns false when
        /// none exists, and SingleOrDefault throws if more than one matches.
        /// </summary>
        private bool removeBootDeviceRecord(TorritixAMTPlugin dc, int configID, BootDevice bootDevice)
        {
            bool bPassed = true;

            var query = from r in dc.Torritix_OOBBootDevices
                        where r.Fk_boot_config_id == configID && r.Boot_device == (byte)bootDevice
                        select r;

            Torritix_OOBBootDevices record = query.SingleOrDefault();
            if (record != null)
            {
                dc.Torritix_OOBBootDevices.DeleteOnSubmit(record);
            }
            else
            {
                bPassed = false;
            }

            return bPassed;
        }

        #endregion
    }
}
