/*
 * Declares the part of the Windows Task Scheduler 2.0 COM interfaces and constants needed to
 * create a scheduled task from .NET. Control starts at ITaskService: Connect comes first, then
 * NewTask yields an ITaskDefinition and GetFolder an ITaskFolder. The definition exposes
 * RegistrationInfo, Settings, and the Triggers and Actions collections. Their Create methods
 * return base ITrigger and IAction objects, which are cast to ITimeTrigger or IExecAction to fill
 * in. ITaskFolder.RegisterTaskDefinition then stores the finished definition and returns an
 * IRegisteredTask.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Torritix.Command.vProOutOfBand.Utils.TaskScheduler
{
    #region COM Interop Interfaces
    /// <summary>
    /// Task metadata shown by the scheduler; each property's getter and setter share one DispId, as
    /// COM properties do.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("416D8B73-CB41-4EA1-805C-9BE9A5AC4A74")]
    [TypeIdentifier]
    public interface IRegistrationInfo
    {
        string Description { [DispId(0x00000001)][return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x00000001)]
                             [param: In]
                             [param: MarshalAs(UnmanagedType.BStr)]
                             set; }


        string Author { [DispId(0x00000002)][return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x00000002)]
                        [param: In]
                        [param: MarshalAs(UnmanagedType.BStr)]
                        set; }

    }

    [ComImport]
    [TypeIdentifier]
    [DefaultMember("Item")]
    [Guid("85DF5081-1B24-4F32-878A-D9D14DF4CB77")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITriggerCollection : System.Collections.IEnumerable
    {
        /// <summary>
        /// Adds a new trigger of the given type to the definition and returns it as base ITrigger;
        /// for TASK_TRIGGER_TIME, cast the result to ITimeTrigger.
        /// </summary>
        [DispId(0x00000002)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITrigger Create([In] _TASK_TRIGGER_TYPE2 Type);
    }

    /// <summary>
    /// Derives from ITrigger so the object returned by ITriggerCollection.Create can be cast to it.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeIdentifier]
    [Guid("B45747E0-EBA7-4276-9F29-85C5BB300006")]
    public interface ITimeTrigger : ITrigger
    {
        string Id { [DispId(2)][return: MarshalAs(UnmanagedType.BStr)] get; [DispId(2)]
                    [param: In]
                    [param: MarshalAs(UnmanagedType.BStr)]
                    set; }


        /// <summary>
        /// Takes a local ISO 8601 date-time string shaped YYYY-MM-DDTHH:MM:SS; the trigger fires at
        /// that moment.
        /// </summary>
        string StartBoundary { [DispId(5)][return: MarshalAs(UnmanagedType.BStr)] get; [DispId(5)]
                               [param: In]
                               [param: MarshalAs(UnmanagedType.BStr)]
                               set; }


        /// <summary>
        /// Uses the same format; DeleteExpiredTaskAfter only takes effect once the task has an end
        /// boundary that has passed.
        /// </summary>
        string EndBoundary { [DispId(6)][return: MarshalAs(UnmanagedType.BStr)] get; [DispId(6)]
                             [param: In]
                             [param: MarshalAs(UnmanagedType.BStr)]
                             set; }

    }
    
    [ComImport]
    [TypeIdentifier]
    [Guid("02820E19-7B98-4ED2-B2E8-FDCCCEFF619B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [DefaultMember("Item")]
    public interface IActionCollection : System.Collections.IEnumerable
    {
        /// <summary>
        /// Adds an action of the given type; with TASK_ACTION_EXEC, cast the returned IAction to
        /// IExecAction to set the program to run.
        /// </summary>
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAction Create([In] _TASK_ACTION_TYPE Type);
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [DefaultMember("TargetServer")]
    [TypeIdentifier]
    [Guid("2FABA4C7-4DA9-4013-9697-20CC3FD40F85")]
    public interface ITaskService
    {
        /// <summary>
        /// Takes a backslash path, with "\" naming the root folder; the call fails if the folder
        /// does not exist.
        /// </summary>
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITaskFolder GetFolder([In][MarshalAs(UnmanagedType.BStr)] string Path);

        /// <summary>
        /// The API reserves flags, so 0 is passed; the returned definition is empty until triggers
        /// and actions are added.
        /// </summary>
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITaskDefinition NewTask([In] uint flags);

        /// <summary>
        /// Each argument is marshalled as a VARIANT; leaving them all empty connects to the local
        /// machine as the current user.
        /// </summary>
        [DispId(4)]
        void Connect([In][Optional][MarshalAs(UnmanagedType.Struct)] object serverName, [In][Optional][MarshalAs(UnmanagedType.Struct)] object user, [In][Optional][MarshalAs(UnmanagedType.Struct)] object domain, [In][Optional][MarshalAs(UnmanagedType.Struct)] object password);
    }

    [ComImport]
    [TypeIdentifier]
    [Guid("8FD4711D-2D02-4C8C-87E3-EFF699DE127E")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITaskSettings
    {
        bool DisallowStartIfOnBatteries { [DispId(8)] get; [DispId(8)][param: In] set; }


        bool RunOnlyIfNetworkAvailable { [DispId(12)] get; [DispId(12)][param: In] set; }


        /// <summary>
        /// Takes an XML duration string; "PT0S" deletes an expired task at once, while an empty
        /// string keeps it.
        /// </summary>
        string DeleteExpiredTaskAfter { [DispId(15)][return: MarshalAs(UnmanagedType.BStr)] get; [DispId(15)][param: In][param: MarshalAs(UnmanagedType.BStr)] set; }


        /// <summary>
        /// When true, the scheduler wakes the computer from sleep to run the task.
        /// </summary>
        bool WakeToRun { [DispId(21)] get; [DispId(21)][param: In] set; }

    }


    /// <summary>
    /// Values must equal the native constants because they pass straight into
    /// IActionCollection.Create; the jump from 0 to 5 follows the native numbering.
    /// </summary>
    [TypeIdentifier("e34cb9f1-c7f7-424c-be29-027dcc09363a", "TaskScheduler._TASK_ACTION_TYPE")]
    public enum _TASK_ACTION_TYPE
    {
        TASK_ACTION_EXEC,
        TASK_ACTION_COM_HANDLER = 5,
        TASK_ACTION_SEND_EMAIL = 6,
        TASK_ACTION_SHOW_MESSAGE = 7
    }
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeIdentifier]
    [Guid("8CFAC062-A080-4C15-9A88-AA7C2AF80DFC")]
    public interface ITaskFolder
    {
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITaskFolder CreateFolder([In][MarshalAs(UnmanagedType.BStr)] string subFolderName, [In][Optional][MarshalAs(UnmanagedType.Struct)] object sddl);

        /// <summary>
        /// flags is the raw native creation mask, for example 6 for create-or-update; with
        /// TASK_LOGON_INTERACTIVE_TOKEN, UserId and password may be left empty.
        /// </summary>
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IRegisteredTask RegisterTaskDefinition([In][MarshalAs(UnmanagedType.BStr)] string Path, [In][MarshalAs(UnmanagedType.Interface)] ITaskDefinition pDefinition, [In] int flags, [In][MarshalAs(UnmanagedType.Struct)] object UserId, [In][MarshalAs(UnmanagedType.Struct)] object password, [In] _TASK_LOGON_TYPE LogonType, [In][Optional][MarshalAs(UnmanagedType.Struct)] object sddl);
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeIdentifier]
    [Guid("F5BC8FC5-536D-4F77-B852-FBC1356FDEB6")]
    public interface ITaskDefinition
    {
        IRegistrationInfo RegistrationInfo { [DispId(1)][return: MarshalAs(UnmanagedType.Interface)] get; }

        ITriggerCollection Triggers { [DispId(2)][return: MarshalAs(UnmanagedType.Interface)] get; }

        ITaskSettings Settings { [DispId(7)][return: MarshalAs(UnmanagedType.Interface)] get; }

        IActionCollection Actions { [DispId(12)][return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// Declares no members; objects of this type are cast to ITimeTrigger before use.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeIdentifier]
    [Guid("09941815-EA89-4B5B-89E0-2A773801FAC3")]
    public interface ITrigger
    {
    }

    /// <summary>
    /// Declares no members; objects of this type are cast to IExecAction before use.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeIdentifier]
    [Guid("BAE54997-48B1-4CBE-9965-D6BE263EBEA4")]
    public interface IAction
    {
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeIdentifier]
    [Guid("4C3D624D-FD6B-49A3-B9B7-09CB3CD3F047")]
    public interface IExecAction : IAction
    {
        string Id { [DispId(1)][return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1)][param: In][param: MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// Path names the executable, Arguments its command line and WorkingDirectory the folder it
        /// starts in.
        /// </summary>
        string Path { [DispId(10)][return: MarshalAs(UnmanagedType.BStr)] get; [DispId(10)][param: In][param: MarshalAs(UnmanagedType.BStr)] set; }

        string Arguments { [DispId(11)][return: MarshalAs(UnmanagedType.BStr)] get; [DispId(11)][param: In][param: MarshalAs(UnmanagedType.BStr)] set; }

        string WorkingDirectory { [DispId(12)][return: MarshalAs(UnmanagedType.BStr)] get; [DispId(12)][param: In][param: MarshalAs(UnmanagedType.BStr)] set; }
    }

    /// <summary>
    /// Declares no members, so the result of RegisterTaskDefinition can only be held or released.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeIdentifier]
    [Guid("9C86F320-DEE3-4DD1-B972-A303F26B061E")]
    public interface IRegisteredTask
    {
    }

    [TypeIdentifier("e34cb9f1-c7f7-424c-be29-027dcc09363a", "TaskScheduler._TASK_TRIGGER_TYPE2")]
    public enum _TASK_TRIGGER_TYPE2
    {
        /// <summary>
        /// Native value 1 selects a trigger that fires at one set time, which is what ITimeTrigger
        /// configures.
        /// </summary>
        TASK_TRIGGER_TIME = 1
    }

    [TypeIdentifier("e34cb9f1-c7f7-424c-be29-027dcc09363a", "TaskScheduler._TASK_LOGON_TYPE")]
    public enum _TASK_LOGON_TYPE
    {
        /// <summary>
        /// Native value 3 runs the task only while its user is logged on, using that user's
        /// interactive token.
        /// </summary>
        TASK_LOGON_INTERACTIVE_TOKEN = 3
    }
    #endregion COM Interop Interfaces
}
