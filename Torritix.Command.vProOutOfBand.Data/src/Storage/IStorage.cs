/*
 * Declares the storage contract for tasks and related data. A task is created, rerun, started,
 * ended, cancelled and read back through an int task ID, and that ID also keys the task's results,
 * status and execution time. Alongside tasks, it covers system info and report content keyed by
 * network address, KVM and connection settings, SCCM systems and USB provisioning. Two settable
 * flags report whether database init succeeded and whether logging is enabled.
 */
using System.Collections.Generic;
using Torritix.Command.vProOutOfBand.Data.Reports;
using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
using Torritix.Command.vProOutOfBand.Data.Settings.KVM;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Defs;
using System;

namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    /// <summary>
    /// Storage Interface
    /// </summary>
    public interface IStorage
    {
        /// <summary>
        /// Property to determine if Database init was successful.
        /// </summary>
        bool InitSuccessful { get; set; }

        /// <summary>
        /// Property to determine if Loggin is enabled.
        /// </summary>
        bool EnableLogging { get; set; }

        #region Task

        /// <summary>
        /// The returned int is the same kind of value the other task, result, status and
        /// execution-time members take as taskID.
        /// </summary>
        int CreateTask(Task task);

        bool RerunTask(int taskID, DateTime? scheduledTime);

        /// <summary>
        /// Same as the two-argument overload plus a rerunAll flag; scheduledTime is nullable, so
        /// callers may pass no time.
        /// </summary>
        bool RerunTask(int taskID, DateTime? scheduledTime, bool rerunAll);

        void ManageTaskHistory();

        /// <summary>
        /// UpdateTaskBegin and UpdateTaskEnd take only the task ID and report success as a bool,
        /// like most setters in this interface.
        /// </summary>
        bool UpdateTaskBegin(int taskID);

        bool UpdateTaskEnd(int taskID);

        bool UpdateTask(Task task);

        bool CancelTask(int taskID);

        bool DeleteTask(int taskID);

        Task GetTask(int taskID);

        ICollection<Task> GetTasks(TaskFilter taskFilter);

        ICollection<Task> GetTasks(TaskFilter taskFilter, int maximum);

        /// <summary>
        /// Each wider overload adds one argument to the filter: first a maximum count, then a
        /// readOnly flag.
        /// </summary>
        ICollection<Task> GetTasks(TaskFilter taskFilter, int maximum, bool readOnly);

        #endregion

        #region TaskResults

        ICollection<TaskResults> GetTaskResults(int taskID);

        /// <summary>
        /// Narrows the per-task result collection to the single entry for one network address.
        /// </summary>
        TaskResults GetTaskResults(int taskID, string networkAddress);

        bool SetTaskResults(int taskID, TaskResults taskResults);

        #endregion

        #region TaskStatus

        TaskStatus GetTaskStatus(int taskID);

        bool SetTaskStatus(int taskID, TaskStatus status);

        #endregion

        #region ExecutionTime Property

        int GetTaskExecutionTime(int taskID);

        bool SetTaskExecutionTime(int taskID, int executionTime);

        #endregion

        #region SystemInfo

        SystemInfo GetSystemInfo(string networkAddress);

        bool SetSystemInfo(SystemInfo systemInfo);

        #endregion

        #region Report

        ICollection<Report> GetReportContent(Report.ReportType reportType, ICollection<string> networkAddresss);

        bool SetReportContent(Report report);

        #endregion

        #region KVM

        bool EstablishKVMSession(Client client, UserKVMSettings userKVMSettings);

        KVMSettings GetKVMSettings();

        bool SetKVMSettings(KVMSettings kvmSettings);

        #endregion

        #region Connection Settings

        Connection GetConnection();

        /// <summary>
        /// Takes two credential pairs, one plain and one for Windows.
        /// </summary>
        bool SetCredentials(string username, string password, string winUsername, string winPassword);

        #endregion

        #region SCCM

        IEnumerable<SccmSystem> GetSccmSystems();

        IEnumerable<SccmSystem> SetSbsSystems(List<DiscoveredSystem> DiscoveredClients);

        #endregion

        #region USB Provisioning

        bool ExportCertificateHash(string currentPassword, string newPassword, string usbDrive, string setupVersion, FileSystemType? fileSystem, bool startOOBProv, int maxSystems, bool enableUCPolicyConfig, Certificate certificates);

        FormatDriveErrorType FormatDrive(string usbDrive, FileSystemType? fileSystem);

        #endregion
    }
}
