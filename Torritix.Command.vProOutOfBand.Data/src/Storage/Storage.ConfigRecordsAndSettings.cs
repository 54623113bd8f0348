/*
 * Maps out-of-band management tasks and settings to LINQ to SQL rows and back. Private helpers
 * build rows, look them up and queue their deletion on a data context the caller passes in: boot
 * devices, BIOS configs and attributes, BIOS passwords and power commands. None of that reaches
 * the database until submitChanges runs on the same context. Each public reader and writer opens
 * its own context through CreateDataContext and treats the connection and KVM tables as holding
 * one row. When no context can be made, they return null, false, zero or Unknown. Certificate
 * locations are handled with raw SQL, and EstablishKVMSession builds a viewer command line from
 * the stored connection and KVM settings.
 */
namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
    using Torritix.Command.vProOutOfBand.Data.Settings.KVM;
    using Torritix.Command.vProOutOfBand.Data.Tasks;
    using Torritix.Command.vProOutOfBand.Defs;
    using Torritix.Command.vProOutOfBand.Utils.Scheduler;
    using Torritix.Command.vProOutOfBand.Utils.Settings;
    using Torritix.CommonFramework.Logging;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.IO;

    /// <summary>
    /// Management Tool Data Layer.
    /// </summary>
    public partial class Storage : IStorage
    {
        /// <summary>
        /// Returns the single boot device row for a configuration and device, matching the enum
        /// through its byte value. It returns null when none matches, and SingleOrDefault throws if
        /// two rows match.
        /// </summary>
        private Torritix_OOBBootDevices getBootDeviceRecord(TorritixAMTPlugin dc, int configID, BootDevice bootDevice)
        {
            return dc.Torritix_OOBBootDevices.SingleOrDefault(r => r.Fk_boot_config_id == configID && r.Boot_device == (byte)bootDevice);
        }

        /// <summary>
        /// Deferred query: rows are fetched only when the caller enumerates the result, so dc must
        /// still be usable at that point.
        /// </summary>
        private IEnumerable<Torritix_OOBBootDevices> getBootDeviceRecords(TorritixAMTPlugin dc, int configID)
        {
            return dc.Torritix_OOBBootDevices.Where(r => r.Fk_boot_config_id == configID);
        }

        // bios
        private Torritix_OOBBIOSConfigs createBIOSConfigRecord(ConfigureBIOS task)
        {
            // Builds a detached row with each boolean stored as 1 or 0. The caller must set the
            // task key and insert the row, because nothing here calls InsertOnSubmit.
            return new Torritix_OOBBIOSConfigs()
            {
                Continue_on_error = (byte)(task.ContinueOnError ? 1 : 0),
                Continue_on_unavailable_bios_attribute = (byte)(task.ContinueOnUnavailableBiosAttribute ? 1 : 0),
                Reboot = (byte)(task.Reboot ? 1 : 0)
            };
        }

        /// <summary>
        /// Looks up the BIOS config row for a task. It returns null when the task has none and
        /// throws if more than one row matches.
        /// </summary>
        private Torritix_OOBBIOSConfigs getBIOSConfigRecord(TorritixAMTPlugin dc, int taskID)
        {
            return dc.Torritix_OOBBIOSConfigs.SingleOrDefault(r => r.Fk_task_id == taskID);
        }

        private void removeBIOSConfigRecord(TorritixAMTPlugin dc, int taskID)
        {
            // The lookup result is used directly, so the task must already have a BIOS config row
            // before this is called.
            Torritix_OOBBIOSConfigs biosConfigRecord = getBIOSConfigRecord(dc, taskID);
            // Attribute rows are queued for deletion before the config row they reference. Both
            // deletions take effect only on the next submitChanges for dc.
            removeAllBIOSAttributeRecords(dc, biosConfigRecord.Pk_id);
            dc.Torritix_OOBBIOSConfigs.DeleteOnSubmit(biosConfigRecord);
        }

        private void addBIOSAttributeRecord(TorritixAMTPlugin dc, Torritix_OOBBIOSConfigs configRec, string biosAttributeName, string biosAttributeValue)
        {
            // The new attribute gets no foreign key value here. Adding it to configRec's
            // association lets LINQ to SQL fill Fk_bios_config_id from the parent at submit time,
            // even when the parent is itself still a pending insert.
            Torritix_OOBBIOSAttributes attr = new Torritix_OOBBIOSAttributes();
            attr.Attribute_name = biosAttributeName;
            attr.Attribute_value = biosAttributeValue;
            dc.Torritix_OOBBIOSAttributes.InsertOnSubmit(attr);
            configRec.Torritix_OOBBIOSAttributes.Add(attr);
        }

        /// <summary>
        /// Returns true when a matching row was queued for deletion and false when that name is not
        /// stored for the config. Two rows with the same name make SingleOrDefault throw.
        /// </summary>
        private bool removeBIOSAttributeRecord(TorritixAMTPlugin dc, int configID, string attributeName)
        {
            bool result = true;
            Torritix_OOBBIOSAttributes attr = dc.Torritix_OOBBIOSAttributes.SingleOrDefault(r => r.Fk_bios_config_id == configID && r.Attribute_name == attributeName);
            if (attr != null)
            {
                dc.Torritix_OOBBIOSAttributes.DeleteOnSubmit(attr);
            }
            else
            {
                result = false;
            }
            return result;
        }

        private void removeAllBIOSAttributeRecords(TorritixAMTPlugin dc, int configID)
        {
            // DeleteAllOnSubmit marks every row the query yields for deletion. If no rows match,
            // nothing is queued and no error is raised.
            IQueryable<Torritix_OOBBIOSAttributes> records = dc.Torritix_OOBBIOSAttributes.Where(ar => ar.Fk_bios_config_id == configID);
            dc.Torritix_OOBBIOSAttributes.DeleteAllOnSubmit(records);
        }

        /// <summary>
        /// Uses the same match as removeBIOSAttributeRecord, but returns the row instead of
        /// deleting it; the result is null when the name is absent.
        /// </summary>
        private Torritix_OOBBIOSAttributes getBIOSAttributeRecord(TorritixAMTPlugin dc, int configID, string attributeName)
        {
            return dc.Torritix_OOBBIOSAttributes.SingleOrDefault(r => r.Fk_bios_config_id == configID && r.Attribute_name == attributeName);
        }

        private IEnumerable<Torritix_OOBBIOSAttributes> getBIOSAttributeRecords(TorritixAMTPlugin dc, int configID)
        {
            // Deferred like getBootDeviceRecords: the attributes are read when enumerated, not
            // when this returns.
            return dc.Torritix_OOBBIOSAttributes.Where(r => r.Fk_bios_config_id == configID);
        }

        // bios pwd
        private Torritix_OOBBIOSConfigPasswords createBIOSConfigPasswordRecord(ConfigureBIOSPassword task)
        {
            // The password fields take the task's encrypted values unchanged. Min and max lengths
            // are cast to byte, so a value above 255 keeps only its low eight bits; for example,
            // 300 becomes 44. As with the other create helpers, the caller must set the task key
            // and insert the row.
            return new Torritix_OOBBIOSConfigPasswords()
            {                
                Admin_password_set = (byte)(task.AdminPasswordSet ? 1 : 0),
                Admin_password = task.AdminPasswordEncrypted,
                Admin_password_length_set = (byte)(task.AdminPasswordLengthSet ? 1 : 0),
                Admin_password_min = (byte)task.AdminPasswordMin,
                Admin_password_max = (byte)task.AdminPasswordMax,
                Admin_password_clear = BooleanToByte(task.AdminPasswordClear),
                System_password_set = (byte)(task.SystemPasswordSet ? 1 : 0),
                System_password = task.SystemPasswordEncrypted,
                System_password_length_set = (byte)(task.SystemPasswordLengthSet ? 1 : 0),
                System_password_min = (byte)task.SystemPasswordMin,
                System_password_max = (byte)task.SystemPasswordMax,
                System_password_clear = BooleanToByte(task.SystemPasswordClear),                
                Continue_on_error = (byte)(task.ContinueOnError ? 1 : 0),                
                Reboot = (byte)(task.Reboot ? 1 : 0)
            };
        }
        
        private Torritix_OOBBIOSConfigPasswords getBIOSConfigPasswordRecord(TorritixAMTPlugin dc, int taskID)
        {
            return dc.Torritix_OOBBIOSConfigPasswords.SingleOrDefault(r => r.Fk_task_id == taskID);
        }

        private void removeBIOSConfigPasswordRecord(TorritixAMTPlugin dc, int taskID)
        {
            // The password row must exist for the task. It has no child rows here, so only this
            // row is queued for deletion, pending submitChanges.
            Torritix_OOBBIOSConfigPasswords biosConfigPasswordRecord = getBIOSConfigPasswordRecord(dc, taskID);
            dc.Torritix_OOBBIOSConfigPasswords.DeleteOnSubmit(biosConfigPasswordRecord);
        }

        // power
        private Torritix_OOBPowerCommands createPowerCommandRecord(ManagePower task)
        {
            // Stores the PowerCommand enum as its byte value. As with the other create helpers,
            // the caller must set the task key and insert the row.
            return new Torritix_OOBPowerCommands()
            {
                Power_command = (byte)task.PowerCommand
            };
        }

        private Torritix_OOBPowerCommands getPowerCommandRecord(TorritixAMTPlugin dc, int taskID)
        {
            return dc.Torritix_OOBPowerCommands.SingleOrDefault(r => r.Fk_task_id == taskID);
        }

        private void removePowerCommandRecord(TorritixAMTPlugin dc, int taskID)
        {
            Torritix_OOBPowerCommands powerCommandRecord = getPowerCommandRecord(dc, taskID);
            dc.Torritix_OOBPowerCommands.DeleteOnSubmit(powerCommandRecord);
        }

        /// <summary>
        /// Persists every change queued on dc and returns true, or returns false when anything in
        /// the attempt throws.
        /// </summary>
        private Boolean submitChanges(TorritixAMTPlugin dc)
        {
            try
            {
                // Conflicts already recorded on the context are resolved first. Current values are
                // overwritten with database values, and rows deleted in the database are resolved
                // automatically before the pending changes are sent.
                dc.ChangeConflicts.ResolveAll(System.Data.Linq.RefreshMode.OverwriteCurrentValues, true);

                dc.SubmitChanges();
            }
            catch (Exception e)
            {   
                // Any exception, including a conflict raised by SubmitChanges itself, is logged
                // and turned into false rather than propagating. The queued changes are then left
                // unsaved.
                Log.Write(LogLevelEnum.INFO, e, "STORG-SCS1: ");
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Gives the same 1-or-0 encoding as the inline conversions in the create helpers, so the
        /// two forms can be mixed freely.
        /// </summary>
        private static byte BooleanToByte(bool convertToByte)
        {
            return (byte)(convertToByte ? 1 : 0);
        }

        // connection

        #region readers and writers

        /// <summary>
        /// Reads all connection data from data layer.
        /// </summary>
        /// <returns>Connection settings.</returns>
        public Connection GetConnection()
        {
            // Stays null only when no data context can be created. Otherwise a Connection is
            // returned even when no row is stored.
            Connection connection = null;

            TorritixAMTPlugin dc = CreateDataContext();

            if (dc != null)
            {
                Log.Write(LogLevelEnum.INFO, "STORG-GCN1: dc is not null");

                connection = new Connection();

                // SingleOrDefault throws if the connection table holds more than one row.
                Torritix_OOBConnections torritixConnections = dc.Torritix_OOBConnections.SingleOrDefault();
                if (torritixConnections != null)
                {
                    connection.Username = torritixConnections.Username;
                    // Passwords are copied in their stored encrypted form, while the Kerberos and
                    // TLS flags come from ProgramConfigData rather than from the row.
                    connection.PasswordEncrypted = torritixConnections.Password;

                    connection.WinUsername = torritixConnections.Win_username;
                    connection.WinPasswordEncrypted = torritixConnections.Win_password;

                    connection.Kerberos = ProgramConfigData.Kerberos;
                    connection.Tls = ProgramConfigData.TLS;
                }
                else
                {

                    // With no stored row, the Connection is filled from program settings instead,
                    // which at least sets the Kerberos and TLS flags.
                    GetConnectionInfoFromProgramSettings(connection);

                }
            }
            else
            {
                Log.Write(LogLevelEnum.DEBUG, "STORG-GCN2: DC is null!");

                // Don't attempt to get connection info from the program settings here because they may actually be stale 
                // data retrieved from disk earlier so leave this alone.
            }
            return connection;
        }

        /// <summary>
        /// Inserts or updates the single connection row and returns the submit result. It also
        /// returns false when no data context can be created, in which case nothing is written.
        /// </summary>
        public bool SetCredentials(string username, string password, string winUsername, string winPassword)
        {
            Boolean result = false;

            TorritixAMTPlugin dc = CreateDataContext();

            if (dc != null)
            {
                Torritix_OOBConnections torritixConnection = dc.Torritix_OOBConnections.SingleOrDefault();
                if (torritixConnection == null)
                {
                // Create the connection because one doesn't exist
                torritixConnection = new Torritix_OOBConnections();

                Log.Write(LogLevelEnum.DEBUG, "STORG-STS1: Inserting on submit being added");

                dc.Torritix_OOBConnections.InsertOnSubmit(torritixConnection);
                }

                // The plain passwords are set on a scratch Connection and read back through its
                // encrypted properties. The row therefore stores the form that GetConnection later
                // copies into PasswordEncrypted.
                Connection connection = new Connection();

                connection.Password = password;
                connection.WinPassword = winPassword;

                torritixConnection.Username = username;
                torritixConnection.Password = connection.PasswordEncrypted; 

                torritixConnection.Win_username = winUsername;
                torritixConnection.Win_password = connection.WinPasswordEncrypted;

                result = submitChanges(dc);
            }

            Log.Write(LogLevelEnum.INFO, "STORG-STS2: Returning result: {0}", result.ToString() );

            return result;
        }

        #endregion

        #region Helper Functions

        /// <summary>
        /// Retrieves connection data from the program settings.
        /// </summary>
        private void GetConnectionInfoFromProgramSettings(Connection connection)
        {
            string username = string.Empty;
            string password = string.Empty;

            string winUsername = string.Empty;
            string winPassword = string.Empty;

            if (!string.IsNullOrEmpty(username))
            {
                connection.Username = username;
            }

            if (!string.IsNullOrEmpty(password))
            {
                connection.Password = password;
            }

            if (!string.IsNullOrEmpty(winUsername))
            {
                connection.WinUsername = winUsername;
            }

            if (!string.IsNullOrEmpty(winPassword))
            {
                connection.WinPassword = winPassword;
            }

            // These two flags are set in every case, the same as on the database path of
            // GetConnection.
            connection.Kerberos = ProgramConfigData.Kerberos;
            connection.Tls = ProgramConfigData.TLS;            
        }


        #endregion

        #region Certificate Location

        /// <summary>
        /// Returns the first row with the given ID, or null when no context can be made or no row
        /// matches. The table as created below has no key, so duplicate IDs are possible and only
        /// the first is returned.
        /// </summary>
        public Torritix_OOBCertificateLocation GetCertificateLocation(int ID)
        {
            TorritixAMTPlugin dc = CreateDataContext();

            if (dc == null)
            {
                Log.Write(LogLevelEnum.DEBUG, "STORG-GCL1: Unable to create data context, returning null}");
                return null;
            }

            IQueryable<Torritix_OOBCertificateLocation> myQuery = (from a in dc.Torritix_OOBCertificateLocation
                                                                       where
                                                                           a.ID == ID
                                                                       select a);

            // All matching rows are loaded so the count can be checked before indexing the first
            // one.
            List<Torritix_OOBCertificateLocation> retVal = myQuery.ToList();

            if (retVal.Count == 0)
            {
                Log.Write(LogLevelEnum.DEBUG, "STORG-GCL3: cert list count is 0, returning null}");
                return null;
            }

            // This extra debug line depends on EnableLogging; the INFO line after it is written
            // regardless.
            if (EnableLogging == true)
                Log.Write(LogLevelEnum.DEBUG, "STORG-GCL2: ID: {0}", ID);

            Log.Write(LogLevelEnum.INFO, "STORG-GCL4: returning" + retVal.Count().ToString() + "Certificates");            

            return retVal[0];
        }

        private Boolean CertificateLocationTableExists()
        {
            return true;
        }

        /// <summary>
        /// Runs COUNT(*) directly as SQL. The loop keeps the last value returned, which for a
        /// one-row count result is the count itself; it stays 0 if no row comes back.
        /// </summary>
        public int getCertificateLocationTableCount()
        {
            TorritixAMTPlugin dc = CreateDataContext();

            IEnumerable<int> retVal = dc.ExecuteQuery<int>("SELECT COUNT(*) FROM Torritix_OOBCertificateLocation");

            int count = 0;
            foreach (var ret in retVal)
                count = ret;

            return count;
        }

        public void addCertificateLocationTable()
        {

            // The CREATE statement runs only when CertificateLocationTableExists reports the table
            // missing. It defines ID, IntermediateCA and SSLCertificatePath as nullable columns
            // with no key.
            if (!CertificateLocationTableExists())
            {
                TorritixAMTPlugin dc = CreateDataContext();
             
                dc.ExecuteCommand("CREATE TABLE [dbo].[Torritix_OOBCertificateLocation]("
+"[ID] [int] NULL,"
	+"\t[IntermediateCA] [varchar](500) NULL,"
	+"\t[SSLCertificatePath] [varchar](500) NULL "
+") ON [PRIMARY]");

            }

        }

        /// <summary>
        /// Returns true only when a context can be made and at least one row carries the ID.
        /// </summary>
        public Boolean CertificateLocationIDExists(int ID)
        {
            
            if (EnableLogging == true)
                Log.Write(LogLevelEnum.INFO, "STORG-CLE1: Testing Certificate ID: {0}", ID);

            Boolean retVal = false;

            TorritixAMTPlugin dc = CreateDataContext();

            if (dc == null)
            {
                Log.Write(LogLevelEnum.DEBUG, "STORG-CLE3: Unable to create data context, returning false}");
                return false;
            }
            
            IQueryable<Torritix_OOBCertificateLocation> myQuery = (from a in dc.Torritix_OOBCertificateLocation
                                                               where
                                                                   a.ID == ID
                                                               select a);

            List<Torritix_OOBCertificateLocation> Certificates = myQuery.ToList();

            if (Certificates.Count == 0)
            {
                Log.Write(LogLevelEnum.DEBUG, "STORG-CLE4: Cert count is 0, returning false}");
                return false;
            }

            retVal = true;

            if (EnableLogging == true)
                Log.Write(LogLevelEnum.DEBUG, "STORG-CLE2: ID: {0}", ID);

            return retVal;
        }

        /// <summary>
        /// Upserts through raw SQL. It inserts a row when CertificateLocationIDExists finds no row
        /// with the ID; otherwise it updates every row carrying that ID.
        /// </summary>
        public void SetCertificateLocation(Torritix_OOBCertificateLocation cl)
        {
            if (EnableLogging == true)
                Log.Write(LogLevelEnum.DEBUG, "STORG-SCL1: ID: {0}", cl.ID );

            Log.Write(LogLevelEnum.INFO, "STORG-SCL1: Trying to set cert ID: {0}", cl.ID);

            TorritixAMTPlugin dc = CreateDataContext();

            int retVal = 0;

            // The existence check opens its own data context, separate from dc, so it reads
            // committed data only.
            if (!CertificateLocationIDExists(Convert.ToInt32(cl.ID.ToString())))
            {
                // ExecuteCommand turns the {n} placeholders into SQL parameters. The arguments
                // always go in as ID, IntermediateCA, SSLCertificatePath, so the update statement
                // can use them by index in a different order.
                retVal = dc.ExecuteCommand("insert into Torritix_OOBCertificateLocation(ID,IntermediateCA,SSLCertificatePath) values({0},{1},{2}) ",
                                                                                                     cl.ID, 
                                                                                                    cl.IntermediateCA, 
                                                                                                    cl.SSLCertificatePath);
            }
            else
            {
                retVal = dc.ExecuteCommand("update Torritix_OOBCertificateLocation set IntermediateCA={1},SSLCertificatePath={2} where ID={0} ",
                                                                                                        cl.ID,
                                                                                                        cl.IntermediateCA,
                                                                                                         cl.SSLCertificatePath);

            }

            // retVal is the affected row count ExecuteCommand reports. For the update, that is the
            // number of rows sharing the ID.
            Log.Write(LogLevelEnum.INFO, "STORG-SCL2: Database updated with {0} rows", retVal);

            if (EnableLogging == true)
                Log.Write(LogLevelEnum.DEBUG, "STORG-SCL2: Exiting with ID: {0}");
        }

        #endregion

        // task
        #region Tasks

        

        public TaskStatus GetTaskStatus(int taskID)
        {
            // Returns Unknown when no context can be made or no task row exists. Otherwise the
            // stored byte is converted to TaskStatus, and Enum.ToObject accepts a byte with no
            // named member without throwing.
            Log.Write(LogLevelEnum.DEBUG, "STORG-GTT1: taskID: " + taskID);
        
            TaskStatus taskStatus = TaskStatus.Unknown;
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null) {
                Log.Write(LogLevelEnum.DEBUG, "STORG-GTT3: Unable to get dc");
                return TaskStatus.Unknown;
            }
            Torritix_OOBTasks task = getTaskRecord(dc, taskID);
            if (task != null)
            {
                taskStatus = (TaskStatus)Enum.ToObject(typeof(TaskStatus), task.Status);
            }
            Log.Write(LogLevelEnum.DEBUG, "STORG-GTT2: status: " + taskStatus);
            return taskStatus;
        }

        /// <summary>
        /// Stores the status as its byte value. It returns false when no context can be made, the
        /// task is missing or the submit fails.
        /// </summary>
        public bool SetTaskStatus(int taskID, TaskStatus status)
        {
            Log.Write(LogLevelEnum.DEBUG, "STORG-STT1: taskID: " + taskID + Log.STR_DELIM + "status: " + status);

            bool result = false;
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                return false;
            }
            Torritix_OOBTasks task = getTaskRecord(dc, taskID);
            if (task != null)
            {
                task.Status = (byte)status;
                result = submitChanges(dc);
            }
            Log.Write(LogLevelEnum.DEBUG, "STORG-STT2: result: " + result);
            return result;
        }

        /// <summary>
        /// Returns 0 when no context can be made or the task is missing. For an existing task,
        /// Execution_time.Value is read, so the column must hold a value.
        /// </summary>
        public int GetTaskExecutionTime(int taskID)
        {
            Log.Write(LogLevelEnum.DEBUG, "STORG-GET1: taskID: " + taskID);

            int executionTime = 0;
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                return 0;
            }
            Torritix_OOBTasks task = getTaskRecord(dc, taskID);
            if (task != null)
            {
                executionTime = task.Execution_time.Value;
            }
            Log.Write(LogLevelEnum.DEBUG, "STORG-GET2: executionTime: " + executionTime);
            return executionTime;
        }

        /// <summary>
        /// Despite the name, this accumulates time. With no data context it returns false.
        /// </summary>
        public bool SetTaskExecutionTime(int taskID, int executionTime)
        {
            Log.Write(LogLevelEnum.DEBUG, "STORG-STE1: taskID: " + taskID + Log.STR_DELIM + "executionTime: " + executionTime);

            // result starts true, so a missing task returns true. Only a failed submit gives false
            // at this point.
            bool result = true;
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                return false;
            }
            Torritix_OOBTasks task = getTaskRecord(dc, taskID);
            if (task != null)
            {
                // Adds the argument to the stored time instead of replacing it: a stored 30 plus
                // 12 gives 42. If the stored value is null, the lifted addition also yields null.
                task.Execution_time = task.Execution_time + executionTime;
                result = submitChanges(dc);
            }
            Log.Write(LogLevelEnum.DEBUG, "STORG-STE2: result: " + result);
            return result;
        }

        #endregion

        /// <summary>
        /// Launches the KVM viewer for a client, combining stored credentials and KVM timeouts with
        /// the video output and consent choice from userKVMSettings. It returns RunAsync's result,
        /// or false when the connection, KVM settings or data context are unavailable.
        /// </summary>
        public bool EstablishKVMSession(Torritix.Command.vProOutOfBand.Data.Tasks.Client client, UserKVMSettings userKVMSettings)
        {
            bool result = false;

            Connection connection = GetConnection();

            if (connection != null)
            {
                KVMSettings kvmSettings = GetKVMSettings();
                if (kvmSettings != null)
                {
                    Log.Write(LogLevelEnum.DEBUG, "STORG-EKS1", string.Format("KVM settings retrieved: VideoOutput = {0}, UserConsent = {1}, UserConsentTimeout = {2}, SessionTimeout = {3}", userKVMSettings.VideoOutput, userKVMSettings.UserConsent, kvmSettings.UserConsentTimeout, kvmSettings.SessionTimeout));

                    // The context is only checked for creation here; nothing is read through it.
                    TorritixAMTPlugin dc = CreateDataContext();

                    if (dc != null)
                    {
                        CmdRunner cmdRunner = new CmdRunner();
                        // The viewer executable is expected under the program's execution path,
                        // with the file name taken from KVM_VIEWER.
                        String vncViewerPath = Path.Combine(ProgramConfigData.ExecutionPath, KVM_VIEWER);

                        StringBuilder arguments = new StringBuilder();
                        // Each string value is wrapped by EnclosedArgument. The Password and
                        // WinPassword properties are used rather than the encrypted ones. The
                        // session timeout and the integer value of the mapped VideoScreen are
                        // inserted as they are.
                        arguments.Append(string.Format("-host {0} -user {1} -pass {2} -winusername {3} -winpassword {4} -sessiontimeout {5} -defaultscreen {6}", EnclosedArgument(Convert.ToString(client.NetworkAddress)), EnclosedArgument(connection.Username), EnclosedArgument(connection.Password), EnclosedArgument(connection.WinUsername), EnclosedArgument(connection.WinPassword), kvmSettings.SessionTimeout, (int)MapVideoOutputToVideoScreen(userKVMSettings.VideoOutput)));

                        // Flags are appended only when set. For example, TLS on and Kerberos off
                        // add just " -tls".
                        if (connection.Tls)
                        {
                            arguments.Append(" -tls");
                        }
                        if (connection.Kerberos)
                        {
                            arguments.Append(" -kerberos");
                        }

                        // With consent off, " -noptn" is added. With consent on and a stored
                        // timeout of 120, " -optintimeout 120" is added instead.
                        if (userKVMSettings.UserConsent == false)
                        {
                            arguments.Append(" -noptn");
                        }
                        else
                        {
                            arguments.Append(string.Format(" -optintimeout {0}", kvmSettings.UserConsentTimeout));
                        }
                        Log.Write(LogLevelEnum.DEBUG, "STORG-EKS3", "Launching KVM viewer");
                        result = cmdRunner.RunAsync(vncViewerPath, arguments.ToString());
                    }
                }
            }
            else
            {
                Log.Write(LogLevelEnum.INFO, "STORG-EKS2", "Error encountered while attempting to access connection information");
            }
            Log.Write(LogLevelEnum.DEBUG, "STORG-EKS3", "result : " + result);
            return result;

        }

        /// <summary>
        /// Returns null only when no context can be made. With no stored row, defaults are used,
        /// and SingleOrDefault throws if more than one row exists.
        /// </summary>
        public KVMSettings GetKVMSettings()
        {
            KVMSettings kvmSettings = null;

            TorritixAMTPlugin dc = CreateDataContext();

            if (dc == null)
            {
                Log.Write(LogLevelEnum.DEBUG, "STORG-GKS1", "dc is null");
                return null;
            }

            Torritix_OOBKvmSettings torritixSettings = dc.Torritix_OOBKvmSettings.SingleOrDefault();
            if (torritixSettings != null)
            {
                Log.Write(LogLevelEnum.DEBUG, "STORG-GKS4", "Retrieved KVM settings");
                
                kvmSettings = new KVMSettings();
                kvmSettings.UserConsentTimeout = torritixSettings.User_consent_timeout;
                kvmSettings.SessionTimeout = torritixSettings.Session_timeout;
            }
            else
            {
                Log.Write(LogLevelEnum.DEBUG, "STORG-GKS3", "KVM record is null, setting defaults");

                kvmSettings = new KVMSettings();
                // These defaults are only returned, not saved, so the table stays empty until
                // SetKVMSettings runs.
                kvmSettings.UserConsentTimeout = 120;
                kvmSettings.SessionTimeout = 15;
            }       
            
            Log.Write(LogLevelEnum.INFO, "STORG-GKS2", "kvmSettings: " + kvmSettings.ToString());

            return kvmSettings;
        }

        /// <summary>
        /// Inserts or updates the single KVM settings row. It returns false when no context can be
        /// made or the submit fails.
        /// </summary>
        public bool SetKVMSettings(Torritix.Command.vProOutOfBand.Data.Settings.KVM.KVMSettings kvmSettings)
        {
            Log.Write(LogLevelEnum.DEBUG, "STORG-SKS1", "kvmSettings: " + kvmSettings.ToString());

            bool result = false;
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                return false;
            }
            Torritix_OOBKvmSettings torritixSettings = dc.Torritix_OOBKvmSettings.SingleOrDefault();
            if (torritixSettings == null)
            {
                // Create because it doesn't exist
                torritixSettings = new Torritix_OOBKvmSettings();
                dc.Torritix_OOBKvmSettings.InsertOnSubmit(torritixSettings);
            }

            // The casts to Int16 wrap in an unchecked context, so a value of 40000 would be stored
            // as -25536.
            torritixSettings.User_consent_timeout = (Int16)kvmSettings.UserConsentTimeout;
            torritixSettings.Session_timeout = (Int16)kvmSettings.SessionTimeout;
            
            result = submitChanges(dc);

            Log.Write(LogLevelEnum.DEBUG, "STORG-SKS2", "result: " + result);

            return result;
        }

        /// <summary>
        /// Primary maps to VideoScreen.Primary; every other VideoOutputType value maps to
        /// Secondary.
        /// </summary>
        private VideoScreen MapVideoOutputToVideoScreen(VideoOutputType videoOutput)
        {
            VideoScreen videoScreen;
            if (videoOutput == VideoOutputType.Primary)
            {
                videoScreen = VideoScreen.Primary;
            }
            else
            {
                videoScreen = VideoScreen.Secondary;
            }

            return videoScreen;
        }

    }
}
