using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Utils.Scheduler;

namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    /// <summary>
    /// Storage class
    /// </summary>
    public partial class Storage : IStorage
    {
        /// <summary>
        /// DeletedAllTasks
        /// </summary>
        public List<int> DeleteAllTasks()
        {
            // Collects the IDs of tasks that could not be removed; an empty list means every task
            // row was deleted, or that there were none.
            List<int> taskDeletionFailures = new List<int>();

             // This context is used only to enumerate the task rows; each deletion runs through
             // ForceDeleteTask on its own context and submits on its own, so a failure on one task
             // does not stop the loop or undo earlier deletions.
             using(TorritixAMTPlugin dc = CreateDataContext())
            {
                foreach( Torritix_OOBTasks taskRecord in dc.Torritix_OOBTasks )
                {
                    // Forced deletion ignores task status, so tasks that are still scheduled or
                    // running are removed as well.
                    if( !ForceDeleteTask(taskRecord.Pk_id) )
                    {
                        taskDeletionFailures.Add(taskRecord.Pk_id);
                    }
                }
            }

            return taskDeletionFailures;
        }

        /// <summary>
        /// Force deletes a task, regardless of its status.
        /// </summary>
        /// <param name="taskID"></param>
        ///
        /// <returns></returns>
        public bool ForceDeleteTask( int taskID)
        {
            bool result = false;
            // Each public call creates its own data context, so changes tracked here reach the
            // database only through submitChanges on this same context.
            TorritixAMTPlugin dc = CreateDataContext();

            if (null == dc)
            {
                Log.Write(LogLevelEnum.TRACE, "STORG-DTK1: DC is null returning false");
                return false;
            }

            // Get the Task record...
            Torritix_OOBTasks taskRecord = getTaskRecord(dc, taskID);

            // A missing task record is not an error here; the method simply returns false without
            // submitting anything.
            if ( null != taskRecord )
            {
                // If a client record is present, remove it
                removeClientRecords(dc, taskRecord);

                // Now remove the task so the
                // foreign key constraints are obeyed
                dc.Torritix_OOBTasks.DeleteOnSubmit(taskRecord);

                // The detail row is removed only for types that own one; the wipe, retrieve and
                // query types keep all their data in the task and client rows, so their cases just
                // exit the switch.
                switch( (TaskType)taskRecord.Type )
                {
                    case TaskType.ConfigureIntelManageability:
                        {
                            // Configure Intel Manageability
                            removeIntelManageabilityConfigRecord( dc, taskID );
                            break;
                        }

                    case TaskType.ConfigureBoot:
                        {
                            // Boot Configuration
                            removeBootConfigRecord(dc, taskID);
                            break;
                        }

                    case TaskType.ConfigureBIOSPassword:
                        {
                            // BIOS Password configuration
                            removeBiosPasswordConfigRecord(dc, taskID);
                            break;
                        }

                    case TaskType.ConfigureBIOS:
                        {
                            // BIOS Configuration
                            removeBIOSConfigRecord(dc, taskID);
                            break;
                        }

                    case TaskType.ManagePower:
                        {
                            // Managed Power
                            removePowerCommandRecord(dc, taskID);
                            break;
                        }

                    case TaskType.WipeHDD:
                        {
                            // Wipe Hard Disk Drive 
                            break;
                        }                       
                     case TaskType.QueryIntelManageability:
                        {
                            // Query Intel Manageability
                            break;
                        }                        
                    case TaskType.QueryProvisioning:
                        {
                            // Query Provisioning                            
                            break;
                        }                       
                    case TaskType.QueryBatteryHealth:
                        {
                            // Query Battery Health 
                            break;
                        }                        
                    case TaskType.QueryHardwareInventory:
                        {
                            // Query Hardware Inventory                            
                            break;
                        }
                    case TaskType.RetrieveHDD:
                        {
                            // Retreive hard disk Drive 
                            break;
                        }

                    default:
                        {
                            // This shouldn't happen
                            Log.Write(LogLevelEnum.ERROR, "STORG-DTK2: Unsupported force delete task type: " + (TaskType)taskRecord.Type);
                            break;
                        }
                }

                // Submit the changes to the database
                result = submitChanges(dc);
            }

            Log.Write(LogLevelEnum.TRACE, "STORG-DTK3: result: {0}", result);
            return result;
        }

        /// <summary>
        /// Delete task
        /// </summary>
        /// <param name="taskID"></param>
        /// <returns></returns>
        public bool DeleteTask( int taskID )
        {
            bool result = false;
            TorritixAMTPlugin dc = CreateDataContext();

            if( null == dc )
            {
                Log.Write(LogLevelEnum.TRACE, "STORG-DTK1: DC is null returning false");
                return false;
            }

            // Get the Task record...
            Torritix_OOBTasks taskRecord = getTaskRecord(dc, taskID);

            // Only tasks whose status has reached Task.PostrunMin or above may be deleted here; a
            // task that is still pending or running returns false and nothing is touched.
            // ForceDeleteTask skips this check.
            if (( null != taskRecord )
                && ( taskRecord.Status >= (byte) Task.PostrunMin ))
            {
                // Start with the client records for the task
                removeClientRecords(dc, taskRecord);

                // Now remove the task so the
                // foreign key constraints are obeyed
                dc.Torritix_OOBTasks.DeleteOnSubmit( taskRecord );

                // Each type's detail row is keyed by the task ID, and each type removes it with
                // its own helper; an unknown type is logged and its task and client rows are still
                // deleted.
                switch( (TaskType)taskRecord.Type )
                {
                    case TaskType.ConfigureIntelManageability:
                        {
                            removeIntelManageabilityConfigRecord( dc, taskID );
                            break;
                        }

                    case TaskType.ConfigureBoot:
                        {
                            removeBootConfigRecord(dc, taskID);
                            break;
                        }

                    case TaskType.ConfigureBIOSPassword:
                        {
                            removeBiosPasswordConfigRecord(dc, taskID);
                            break;
                        }

                    case TaskType.ConfigureBIOS:
                        {
                            // Configure BIOS
                            removeBIOSConfigRecord(dc, taskID);
                            break;
                        }

                    case TaskType.ManagePower:
                        {
                            removePowerCommandRecord(dc, taskID);
                            break;
                        }
                    case TaskType.WipeHDD:
                        {
                            break;
                        }

                    case TaskType.QueryIntelManageability:
                        {
                            break;
                        }
                    case TaskType.QueryProvisioning:
                        {
                            break;
                        }
                    case TaskType.QueryBatteryHealth:
                        {
                            break;
                        }
                    case TaskType.QueryHardwareInventory:
                        {
                            break;
                        }
                    case TaskType.RetrieveHDD:
                        {
                            break;
                        }
                    default:
                        {
                            Log.Write(LogLevelEnum.ERROR, "STORG-DTK2: Unsupported delete task type: " + (TaskType)taskRecord.Type);
                            break;
                        }

                }

                // Submit the changes to the database
                result = submitChanges(dc);
            }

            Log.Write(LogLevelEnum.TRACE, "STORG-DTK3: result: {0}", result);
            return result;
        }

        /// <summary>
        /// Task factory...
        /// </summary>
        /// <param name="taskType"></param>
        /// <returns></returns>
        public static Task TaskFactory(TaskType taskType)
        {
            // Maps a stored task type to an empty task object of the matching class; every value
            // handled by the delete and update switches also needs a case here, or the default
            // throws NotImplementedException.
            switch( taskType )
            {
                case TaskType.ConfigureIntelManageability:
                    {
                        return new ConfigureIntelManageability();
                    }

                case TaskType.ConfigureBoot:
                    {
                        return new ConfigureBoot();
                    }

                case TaskType.ConfigureBIOS:
                    {
                        return new ConfigureBIOS();                       
                    }

                case TaskType.ConfigureBIOSPassword:
                    {
                        return new ConfigureBIOSPassword();
                    }

                case TaskType.ManagePower:
                    {
                        return new ManagePower();
                    }

                case TaskType.WipeHDD:
                    {
                        return new WipeHdd();
                    }
                 case TaskType.RetrieveHDD:
                    {
                        return new RetrieveHdd();
                    }

                case TaskType.QueryIntelManageability:
                    {
                        return new QueryIntelManageability();
                    }

                case TaskType.QueryProvisioning:
                    {
                        return new QueryProvisioning();
                    }

                case TaskType.QueryBatteryHealth:
                    {
                        return new QueryBatteryHealth();
                    }

                case TaskType.QueryHardwareInventory:
                    {
                        return new QueryHardwareInventory();
                    }

                default:
                    {
                        // This should never happen
                        throw new NotImplementedException("Unknown TaskType in Storage.TaskFactory" + taskType);

                    }
            }
        }

        /// <summary>
        /// Returns a collection of TaskResults objects
        /// representing the results of a specific task
        /// as retrieved from storage.
        /// </summary>
        /// <param name="taskID"></param>
        /// <returns></returns>
        public ICollection<TaskResults> GetTaskResults(int taskID)
        {
            Log.Write(LogLevelEnum.TRACE, "STORG-GTS1: taskID: " + taskID);
            TorritixAMTPlugin dc = CreateDataContext();
            if (null == dc)
            {
                return null;
            }

            // The join drops client rows whose system row is missing, so the collection can hold
            // fewer entries than there are clients for the task; an unknown task ID gives an empty
            // collection, not null.
            var taskResults = from client in dc.Torritix_OOBClients
                              join systemrec in dc.Torritix_OOBSystems on client.Fk_system_id equals systemrec.Pk_id
                              where client.Fk_task_id == taskID
                              select new TaskResults(systemrec.Network_address, (TaskResultCode)System.Enum.ToObject(typeof(TaskResultCode), client.Result_code), client.Result_description, client.Result_unavailable_attributes);

            // Execute this query now and return the collection
            ICollection<TaskResults> ret = taskResults.ToList< TaskResults >( );
            Log.Write(LogLevelEnum.TRACE, "STORG-GTS2: taskResults count: " + ret.Count);
            return ret;
        }

        /// <summary>
        /// Returns a single TaskResults object
        /// as identified by task identifier and network address.
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="networkAddress"></param>
        /// <returns></returns>
        public TaskResults GetTaskResults(int taskID, string networkAddress)
        {
            TaskResults ret = null;
            TorritixAMTPlugin dc = CreateDataContext();

            if( null == dc )
            {
                return null;
            }

            // Find the system record associated with this network address
            Torritix_OOBSystems systemRecord = getSystemRecord( dc, networkAddress );

            // Null is returned both when the network address matches no system and when that
            // system has no client row for the task; only the logged message tells the two apart.
            if( null != systemRecord )
            {
                Torritix_OOBClients clientRecord = getClientRecord( dc, taskID, systemRecord.Pk_id );

                if( null != clientRecord )
                {
                    // Enum.ToObject accepts any stored byte value, including one with no named
                    // TaskResultCode member, without throwing.
                    ret = new TaskResults(networkAddress, (TaskResultCode)System.Enum.ToObject(typeof(TaskResultCode), clientRecord.Result_code), clientRecord.Result_description, clientRecord.Result_unavailable_attributes);
                }
                else
                {
                    Log.Write(LogLevelEnum.ERROR, "STORG-GTS1: Unable to locate client record for task ID: {0}, system ID: {1}", taskID, systemRecord.Pk_id);
                }
            }
            else
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-GTS2: Unable to located system record with network address: " + networkAddress);
            }

            return ret;
        }

        /// <summary>
        /// Sets the TaskResults for given taskID.
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="taskResults"></param>
        /// <returns></returns>
        public bool SetTaskResults(int taskID, TaskResults taskResults)
        {
            // taskResults is dereferenced here with no null check, so a null argument throws
            // before any database work.
            Log.Write(LogLevelEnum.TRACE, "STORG-STR1: taskID: " + taskID 
                    + Log.STR_DELIM + "taskResults: " + taskResults.ToString());
            bool ret = false;
            TorritixAMTPlugin dc = CreateDataContext();

            if( null == dc)
            {
                return false;
            }
           
            Torritix_OOBSystems systemRecord = getSystemRecord( dc, taskResults.NetworkAddress );

            if( null != systemRecord )
            {
                Torritix_OOBClients clientRecord = getClientRecord( dc, taskID, systemRecord.Pk_id );

                if( null != clientRecord )
                {
                    // Set the client record's result code and description according to the taskResults
                    clientRecord.Result_code = (byte)taskResults.ResultCode;
                    clientRecord.Result_description = taskResults.ResultDescription;
                    // The stored attribute list is cut to at most 256 characters; for example a
                    // 300-character string keeps only its first 256. A null
                    // ResultUnavailableAttributes throws here.
                    clientRecord.Result_unavailable_attributes = taskResults.ResultUnavailableAttributes.Substring(
                        0, Math.Min(taskResults.ResultUnavailableAttributes.Length,256));           
                    ret = submitChanges(dc);
                }
            }

            Log.Write(LogLevelEnum.TRACE, "STORG-STR2: result: " + ret);
            return ret;
        }

        /// <summary>
        /// Updates the indicated task, marking it as running...
        /// </summary>
        /// <param name="taskID"></param>
        /// <returns></returns>
        public bool UpdateTaskBegin(int taskID)
        {
            Log.Write(LogLevelEnum.TRACE, "STORG-UTB1: taskID: " + taskID);
            bool result = false;
            TorritixAMTPlugin dc = CreateDataContext();

            if( null == dc )
            {
                return false;
            }

            // Get the indicated task...
            Torritix_OOBTasks taskInfo = getTaskRecord(dc, taskID);

            // Pending is moved to OnHold only from Pending, and UpdateTaskEnd moves OnHold back to
            // Pending only from OnHold; a call on a task in any other state returns false and
            // changes nothing.
            if( null != taskInfo && taskInfo.Status == (byte)TaskStatus.Pending)
            {
                taskInfo.Status = (byte)TaskStatus.OnHold;
                result = submitChanges(dc);
            }

            Log.Write(LogLevelEnum.TRACE, "STORG-UTB2: result: " + result);
            return result;
        }

        /// <summary>
        /// Updates the indicated task, marking it as completed...
        /// </summary>
        /// <param name="taskID"></param>
        /// <returns></returns>
        public bool UpdateTaskEnd(int taskID)
        {
            Log.Write(LogLevelEnum.TRACE, "STORG-UTE1: taskID: " + taskID);
            bool result = false;
            TorritixAMTPlugin dc = CreateDataContext();

            if( null == dc )
            {
                return false;
            }

            // Get the indicated task...
            Torritix_OOBTasks taskInfo = getTaskRecord(dc, taskID);

            if (null != taskInfo && taskInfo.Status == (byte)TaskStatus.OnHold)
            {
                taskInfo.Status = (byte)TaskStatus.Pending;
                result = submitChanges(dc);
            }

            Log.Write(LogLevelEnum.TRACE, "STORG-UTE2: result: " + result);
            return result;
        }

        /// <summary>
        /// Updates the indicated task.
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public bool UpdateTask(Task task)
        {
            Log.Write(LogLevelEnum.TRACE, "STORG-UTK1: task: " + task.ToString());
            bool result = false;
            TorritixAMTPlugin dc = CreateDataContext();

            if( null == dc )
            {
                return false;
            }

            // Pull up the status information
            Torritix_OOBTasks taskInfo = getTaskRecord(dc, task.TaskID);

            // Only a task whose stored status is OnHold is updated; tasks in any other status return
            // false and are neither changed nor rescheduled.
            if( null != taskInfo && taskInfo.Status == (byte)TaskStatus.OnHold )
            {
                // Determine if the schedule requires updating...
                bool updateSchedule = (taskInfo.Scheduled_time != task.ScheduledTime || task.RunNow);

                switch( task.TaskType )
                {
                    case TaskType.ConfigureIntelManageability:
                        {
                            result = updateConfigureIntelManageability(dc, (ConfigureIntelManageability) task);
                            break;
                        }

                    case TaskType.ConfigureBoot:
                        {
                            result = updateConfigureBoot(dc, (ConfigureBoot) task);
                            break;
                        }

                    case TaskType.ConfigureBIOS:
                        {
                            result = updateConfigureBIOS(dc, (ConfigureBIOS) task);
                            break;
                        }

                    case TaskType.ConfigureBIOSPassword:
                        {
                            result = updateConfigureBIOSPassword(dc, (ConfigureBIOSPassword) task);
                            break;
                        }

                    case TaskType.ManagePower:
                        {
                            result = updateManagePower(dc, (ManagePower) task);
                            break;
                        }

                    case TaskType.WipeHDD:
                    case TaskType.RetrieveHDD:
                        {
                            result = updateWipeHdd(dc, task);
                            break;
                        }
                    case TaskType.QueryIntelManageability:
                        {
                            result = updateQueryIntelManageability( dc, (QueryIntelManageability) task);
                            break;
                        }
                    case TaskType.QueryProvisioning:
                        {
                            result = updateQueryProvisioning( dc, (QueryProvisioning) task);
                            break;
                        }
                    case TaskType.QueryBatteryHealth:
                        {
                            result = updateQueryBatteryHealth( dc, (QueryBatteryHealth) task);
                            break;
                        }
                    case TaskType.QueryHardwareInventory:
                        {
                            result = updateQueryHardwareInventory( dc, (QueryHardwareInventory) task);
                            break;
                        }

                    default:
                        {
                            // This shouldn't happen
                            Log.Write(LogLevelEnum.ERROR, "STORG-UTK2", "Unsupported task type: " + task.TaskType);
                            break;
                        }
                }

                // Rescheduling happens whether or not the row update succeeded, and it uses the
                // task's client count and description as passed in rather than as stored.
                if( updateSchedule )
                {
                    // Clear up the old association and schedule the new one
                    Scheduler.ScheduleTask(task.TaskID, task.RunNow, task.ScheduledTime, task.Clients.Count, task.Description);
                }
            }

            Log.Write(LogLevelEnum.TRACE, "STORG-UTK3: result: " + result);
            return result;
        }

        #region Private Methods
        /// <summary>
        /// Update ConfigureIntelManageability
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="task"></param>
        /// <returns></returns>
        private bool updateConfigureIntelManageability( TorritixAMTPlugin dc, ConfigureIntelManageability task )
        {
            // result starts as true and is cleared when either required row is missing, so changes
            // are submitted only when both the task row and its detail row exist.
            bool result = true;

            // Get the task row
            Torritix_OOBTasks taskRecord = getTaskRecord(dc, task.TaskID);

            if( null != taskRecord )
            {
                // Now get the task operation info row...
                Torritix_OOBIntelManageabilityConfigs taskInfo = getIntelManageabilityConfigRecord(dc, task.TaskID);

                // The task row and the detail row are changed together and written in one
                // submitChanges call, so a missing detail row leaves the task row unchanged as
                // well.
                if (null != taskInfo)
                {
                    // ...and update the values from our task
                    updateTaskRecord(dc, taskRecord, task);
                    // The enum values are narrowed to byte for storage; a value above 255 would be
                    // truncated rather than rejected.
                    taskInfo.Desktop_power_pkg = (byte)task.DesktopPowerPackage;
                    taskInfo.Mobile_power_pkg = (byte)task.MobilePowerPackage;
                }
                else
                {
                    Log.Write(LogLevelEnum.ERROR, "STORG-UCM1: Unable to locate configuration record for task: {0}", task.TaskID);
                    result = false;
                }
            }
            else
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-UCM2: Unable to locate task record: {0}", task.TaskID);
                result = false;
            }

            // If everything checks out, update the database...
            if (result)
            {
                result = submitChanges(dc);
            }
            return result;
        }

        /// <summary>
        /// Updates ConfigureBoot
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="task"></param>
        /// <returns></returns>
        private bool updateConfigureBoot(TorritixAMTPlugin dc, ConfigureBoot task)
        {
            bool result = true;

            // Get the task row
            Torritix_OOBTasks taskRecord = getTaskRecord(dc, task.TaskID);

            if( null != taskRecord )
            {
                // Now get the task operation info row...
                Torritix_OOBBootConfigs taskInfo = getBootConfigRecord(dc, task.TaskID);

                if (null != taskInfo)
                {
                    // ...and update the values from our task
                    updateTaskRecord(dc, taskRecord, task);

                    // Now, the specific task operation info
                    taskInfo.Persistence = (byte)task.Persistence;
                    // The boolean options are stored as byte flags, 1 for true and 0 for false.
                    taskInfo.Continue_on_error = (byte)(task.ContinueOnError ? 1 : 0);
                    taskInfo.Reboot = (byte)(task.Reboot ? 1 : 0);

                    // We also need to update the boot device records since
                    // their values could've changed...
                    updateBootDeviceRecords(dc, taskInfo, task.BootOrder);
                }
                else
                {
                    Log.Write(LogLevelEnum.ERROR, "STORG-UCO1: Unable to locate configuration record for task: {0}", task.TaskID);
                    result = false;
                }
            }
            else
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-UCO2: Unable to locate task record: {0}", task.TaskID);
                result = false;
            }

            // If everything checks out, update the database...
            if (result)
            {
                result = submitChanges(dc);
            }
            return result;
        }

        /// <summary>
        /// Updates ConfigureBIOS
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="task"></param>
        /// <returns></returns>
        private bool updateConfigureBIOS(TorritixAMTPlugin dc, ConfigureBIOS task)
        {
            bool result = true;

            // Get the task row
            Torritix_OOBTasks taskRecord = getTaskRecord(dc, task.TaskID);

            if( null != taskRecord )
            {
                // Now get the BIOS configuration row...
                Torritix_OOBBIOSConfigs taskInfo = getBIOSConfigRecord(dc, task.TaskID);

                if (null != taskInfo)
                {
                    // Update the values from our task
                    updateTaskRecord(dc, taskRecord, task);

                    // Now, the specific task operation info
                    taskInfo.Continue_on_error = (byte)(task.ContinueOnError ? 1 : 0);
                    taskInfo.Continue_on_unavailable_bios_attribute = (byte)(task.ContinueOnUnavailableBiosAttribute ? 1 : 0);
                    taskInfo.Reboot = (byte)(task.Reboot ? 1 : 0);

                    // We also need to update the BIOS attribute records since
                    // their values could've changed...
                    updateBIOSAttributeRecords(dc, taskInfo, task.SelectedBIOSAttributes);
                }
                else
                {
                    Log.Write(LogLevelEnum.ERROR, "STORG-UCB1 Unable to locate configuration record for task: {0}", task.TaskID);
                    result = false;
                }
            }
            else
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-UCB2 Unable to locate task record: {0}", task.TaskID);
                result = false;
            }

            // If everything checks out, update the database...
            if (result)
            {
                result = submitChanges(dc);
            }
            return result;
        }

        /// <summary>
        /// Update ConfigureBIOSPassword
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="task"></param>
        /// <returns></returns>
        private bool updateConfigureBIOSPassword(TorritixAMTPlugin dc, ConfigureBIOSPassword task)
        {
            bool result = true;

            // Get the task row
            Torritix_OOBTasks taskRecord = getTaskRecord(dc, task.TaskID);

            if( null != taskRecord )
            {
                // Now, get the BIOS Configuration Password row...
                Torritix_OOBBIOSConfigPasswords taskInfo = getBIOSConfigPasswordRecord(dc, task.TaskID);

                if (null != taskInfo)
                {   
                    // ...and update the values from our task
                    updateTaskRecord(dc, taskRecord, task);

                    // Now, the specific task operation info
                    taskInfo.Admin_password_set = (byte)(task.AdminPasswordSet ? 1 : 0);
                    // The password columns receive the already encrypted values held by the task;
                    // no encryption happens in this method.
                    taskInfo.Admin_password = task.AdminPasswordEncrypted;
                    taskInfo.Admin_password_length_set = (byte)(task.AdminPasswordLengthSet ? 1 : 0);
                    // Minimum and maximum lengths are cast to byte, so each is meant to fit in the
                    // range 0 to 255.
                    taskInfo.Admin_password_min = (byte)task.AdminPasswordMin;
                    taskInfo.Admin_password_max = (byte)task.AdminPasswordMax;
                    taskInfo.System_password_set = (byte)(task.SystemPasswordSet ? 1 : 0);
                    taskInfo.System_password = task.SystemPasswordEncrypted;
                    taskInfo.System_password_length_set = (byte)(task.SystemPasswordLengthSet ? 1 : 0);
                    taskInfo.System_password_min = (byte)task.SystemPasswordMin;
                    taskInfo.System_password_max = (byte)task.SystemPasswordMax;
                    taskInfo.Continue_on_error = (byte)(task.ContinueOnError ? 1 : 0);
                    taskInfo.Reboot = (byte)(task.Reboot ? 1 : 0);
                }
                else
                {
                    Log.Write(LogLevelEnum.ERROR, "STORG-UCP1: Unable to locate configuration record for task: {0}", task.TaskID);
                    result = false;
                }
            }
            else
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-UCP2: Unable to locate task record: {0}", task.TaskID);
                result = false;
            }

            // If everything checks out, update the database...
            if (result)
            {
                result = submitChanges(dc);
            }
            return result;
        }

        /// <summary>
        /// Update ManagePower
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="task"></param>
        /// <returns></returns>
        private bool updateManagePower(TorritixAMTPlugin dc, ManagePower task)
        {
            bool result = true;

            // Get the task row
            Torritix_OOBTasks taskRecord = getTaskRecord(dc, task.TaskID);

            if( null != taskRecord )
            {
                // Now get the power command row...
                Torritix_OOBPowerCommands taskInfo = getPowerCommandRecord(dc, task.TaskID);

                if (null != taskInfo)
                {
                    // ...and update the values from our task
                    updateTaskRecord(dc, taskRecord, task);
                    taskInfo.Power_command = (byte)task.PowerCommand;
                }
                else
                {
                    Log.Write(LogLevelEnum.ERROR, "STORG-UMP1: Unable to locate power command record for task: {0}" , task.TaskID);
                    result = false;
                }
            }
            else
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-UMP2: Unable to locate task record: {0}" , task.TaskID);
                result = false;
            }

            // If everything checks out, update the database...
            if (result)
            {
                result = submitChanges(dc);
            }
            return result;
        }

        /// <summary>
        /// Update WipeHDD or RetrieveHDD
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="task"></param>
        /// <returns></returns>
        private bool updateWipeHdd(TorritixAMTPlugin dc, Task task)
        {
            bool result = true;

            // Get the task row
            Torritix_OOBTasks taskRecord = getTaskRecord(dc, task.TaskID);

            // Wipe and query tasks have no detail row, so only the shared task row is updated.
            if( null != taskRecord )
            {
                // ...and update the values from our task
                updateTaskRecord(dc, taskRecord, task);
            }
            else
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-UWH1: Unable to locate task record: {0}" , task.TaskID);
                result = false;
            }

            // If everything checks out, update the database...
            if (result)
            {
                result = submitChanges(dc);
            }
            return result;
        }

        /// <summary>
        /// Update QueryIntelManageability
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="task"></param>
        /// <returns></returns>
        private bool updateQueryIntelManageability( TorritixAMTPlugin dc, QueryIntelManageability task )
        {
            bool result = true;

            // Get the task row
            Torritix_OOBTasks taskRecord = getTaskRecord(dc, task.TaskID);

            if( null != taskRecord )
            {
                // ...and update the values from our task
                updateTaskRecord(dc, taskRecord, task);
            }
            else
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-UQI1: Unable to locate task record: {0}" , task.TaskID);
                result = false;
            }

            // If everything checks out, update the database...
            if (result)
            {
                result = submitChanges(dc);
            }
            return result;
        }

        #endregion
    }
}
