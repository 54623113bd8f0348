using System;
using System.Xml;
using Intel.Management.Wsman;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management;
using Intel.Manageability.WSManagement;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.Execution.Properties;

namespace Torritix.Command.vProOutOfBand.Execution.Executor
{
    /// <summary>
    /// Task Executors for the vProOutOfBandConsole CLI
    /// </summary>
    internal partial class TaskExecutor : ITaskExecutor
    {
        #region Power management

        /// <summary>
        /// This method powers on the target machine first and then polls for its state when it reaches "PowerOn" state or the max time (check app settings) is reached.
        /// </summary>
        /// <param name="iwsmanClient">AMT client of the target machine</param>
        /// <param name="powerState">Power state of the system</param>
        /// <param name="taskResults">Results of the task as provided by the executor</param>
        /// <returns>Returns true if it the target machine reaches "PowerOn" state within the max time otherwise false.</returns>
        private static bool AMTPowerOnPlusPollAndWait(IWsmanConnection iwsmanClient, PowerState powerState, TaskResults taskResults)
        {
            Log.Write(LogLevelEnum.Debug, "EXECUT-APW1: Issuing AMTPowerOn command...");

            //power on AMT
            ChangeSystemPowerState(iwsmanClient, PowerState.PowerOn, taskResults);
            //wait for power on
            if (!WaitForPowerOn(iwsmanClient))
            {
                taskResults.ResultCode = TaskResultCode.Error;
                taskResults.ResultDescription = ResultDescription.Default.TRANSITION_TO_POWERON_STATE_ERROR;
                Log.Write(LogLevelEnum.Error, "EXECUT-APW2: System failed to transition to the PowerOn state in a timely fashion");
                return (false);
            }

            if (powerState == PowerState.Hibernate)
            {
                int resumeWaitTime = Properties.Settings.Default.WaitForResumeSleepPeriod;
                Log.Write(LogLevelEnum.Debug, "EXECUT-APW4: Waiting for {0} seconds to allow OS to resume...", resumeWaitTime);
                // The setting is in seconds. For example, 30 gives a 30000 ms blocking sleep,
                // applied only when waking from Hibernate, so the OS has time to resume before WMI
                // is tried.
                System.Threading.Thread.Sleep(resumeWaitTime * 1000);
            }

            return (true);
        }

        /// <summary>
        /// This method performs a graceful shutdown of the target machine's AMT controller.
        /// If the powering off of the target machine is success or fail is determined by the LMS window service running on the target machine.
        /// Powering off parameters are configurable and resides in the app settings.
        /// </summary>
        /// <param name="wsmanClient">AMT client of the target machine</param>
        /// <param name="connection">Connections settings of the target machine</param>
        /// <param name="taskResults">Results of the task as provided by the executor</param>
        /// <returns></returns>
        private static bool AMTGracefulShutdown(IWSManClient wsmanClient, Connection connection, TaskResults taskResults)
        {
            Log.Write(LogLevelEnum.Debug, "EXECUT-AGS1: Issuing AMT PowerOffSoftGraceful command...");

            IWsmanConnection cimClient = connection.CreateConnection(connection.NetworkAddress, connection.Username, connection.Password, connection.Tls, connection.Kerberos);
            return (ChangeSystemPowerState(cimClient, PowerState.PowerOffSoftGraceful, taskResults));
        }

        /// <summary>
        /// This method performs a graceful reboot of the target machine's AMT controller.
        /// If the reboot of the target machine is success or fail is determined by the LMS window service running on the target machine.
        /// Rebooting parameters are configurable and resides in the app settings.
        /// </summary>
        /// <param name="wsmanClient">AMT client of the target machine</param>
        /// <param name="connection">Connections settings of the target machine</param>
        /// <param name="taskResults">Results of the task as provided by the executor</param>
        /// <returns></returns>
        private static bool AMTGracefulReboot(IWSManClient wsmanClient, Connection connection, TaskResults taskResults)
        {
            Log.Write(LogLevelEnum.Debug, "EXECUT-AGR1: Issuing AMT MasterBusResetGraceful command...");

            IWsmanConnection cimClient = connection.CreateConnection(connection.NetworkAddress, connection.Username, connection.Password, connection.Tls, connection.Kerberos);
            return (ChangeSystemPowerState(cimClient, PowerState.MasterBusResetGraceful, taskResults));
        }

        /// <summary>
        /// This method performs a graceful shutdown of power off the target machine. 
        /// Based on the availability of LMS service the local OS will be asked for a shutdown or force powering off to achieve a graceful shut down.
        /// </summary>
        /// <param name="wsmanClient">AMT client of the target machine</param>
        /// <param name="connection">Connection settings of the target machine</param>
        /// <param name="taskResults">Results of the task as provided by the executor</param>
        /// <returns></returns>
        private static bool GracefulShutdown(IWSManClient wsmanClient, Connection connection, TaskResults taskResults)
        {
            // With allowOSPopupAndWait false, the AMT graceful shutdown branch is skipped and the
            // WMI OS shutdown is always tried first.
            return GracefulShutdown(wsmanClient, connection, taskResults, false);
        }

        private static bool GracefulShutdown(IWSManClient wsmanClient, Connection connection, TaskResults taskResults, bool allowOSPopupAndWait)
        {
            bool shutdownOK = true;
            bool forceShutdown = false;

            IWsmanConnection cimClient = connection.CreateConnection(connection.NetworkAddress, connection.Username, connection.Password, connection.Tls, connection.Kerberos);

            PowerState powerState = GetSystemPowerState(cimClient);

            Log.Write(LogLevelEnum.Error, "EXECUT-GSD1: power state = " + powerState);

            // we want to wake the target if it's in S3, S4, or S5
            if ((powerState == PowerState.SleepDeep) || (powerState == PowerState.Hibernate))
            {
                // The value read before waking is kept, so a machine woken here from SleepDeep or
                // Hibernate never takes the AMT graceful branch below, which accepts only PowerOn
                // and SleepLight, and goes straight to the WMI shutdown.
                if (!AMTPowerOnPlusPollAndWait(cimClient, powerState, taskResults))
                {
                    Log.Write(LogLevelEnum.Debug, "EXECUT-GSD2: AMTPowerOnPlusPollAndWait method failed");
                    return (false);
                }
            }

            // we want to be responsive in the S0, S1, S3, S4, or S5 states
            if ((powerState == PowerState.PowerOn) ||
                (powerState == PowerState.SleepLight) ||
                (powerState == PowerState.SleepDeep) ||
                (powerState == PowerState.Hibernate))
            {
                // First try to gracefully shutdown AMT
                // but this will not work if the OS is actually not running (in S3-S5) since the LMS service on Windows in not running
                // however, with Active Management Technology 11 and later, AMT graceful shutdown support is a silent 
                // context - so we can skip everthing below and try again after calling AMTGracefulShutdown below
                bool skipOSRestrartOperation = false;
                // The AMT graceful path is tried only when the caller allows it and the machine
                // was already awake (S0/S1) when it was first read.
                if (allowOSPopupAndWait)
                {
                    if ((powerState == PowerState.PowerOn) || (powerState == PowerState.SleepLight))
                    {
                        if (IsAMTGracefulShutdownSupported(wsmanClient))
                        {
                            shutdownOK = AMTGracefulShutdown(wsmanClient, connection, taskResults);
                            if (shutdownOK)
                            {
                                skipOSRestrartOperation = true;
                            }
                            else
                            {
                                Log.Write(LogLevelEnum.Debug, "EXECUT-GSD8", string.Format(
                                    "AMT graceful shutdown failed; typically it fails because the {0} service is not running; next try a graceful OS shutdown via WMI", LMS_SERVICE_NAME));
                                // ChangeSystemPowerState wrote an error into taskResults on
                                // failure. It is cleared here so that a later WMI success leaves
                                // the task reported as Success.
                                taskResults.ResultCode = TaskResultCode.Success;
                                taskResults.ResultDescription = string.Empty;
                                shutdownOK = true;  // trick it into trying again for Windows shutdown instead of returning failure
                            }
                        }
                    }
                }

                // if the S0/S1 shutdown above did not work, do a normal OS shutdown
                // this might use the heloper / Windows service to do, or Windows WMI, but this only works when the OS is running and Windows credentials are supplied
                if (!skipOSRestrartOperation)
                {
                    Log.Write(LogLevelEnum.Debug, "EXECUT-GSD3: Executing a graceful OS shutdown via WMI...");
                    uint result = PowerStateChange(connection.NetworkAddress, connection.WinUsername, connection.WinPassword, "Shutdown");

                    // An OS failure (e.g., the OS was in S3-S5 since LMS / WMI did not work) is evidenced by a return value of 1
                    // while method succeeded was 0; we need to continue and try a forced shutdown operation in this case
                    if (result == 2)
                    {
                        shutdownOK = false;
                        // Prepare the error message and flag fatal error
                        taskResults.ResultCode = TaskResultCode.Error;
                        taskResults.ResultDescription = ResultDescription.Default.OS_SHUTDOWN_ERROR;
                        Log.Write(LogLevelEnum.Error, "EXECUT-GSD4: Unknown error encountered during gracefulShutdown at network address: " + connection.NetworkAddress);
                    }
                    else if (result == 1)
                    {
                        Log.Write(LogLevelEnum.Debug, "EXECUT-GSD5", "WMI graceful OS shutdown failed; typically it fails because the OS is unresponsive or the client OS credentials are invalid; a hard shutdown is required");
                        // a complete shutdown operation failed with probably a missing / invalid OS credentials or WMI failure (e.g., OS was in S4 or s5, so need to try a client sem AMT version below);
                        // force a hard AMT shutdown using the client sem
                        forceShutdown = true;
                    }
                }
            }
            else
            {
                // statement "Targetmachine already powered off"
                Log.Write(LogLevelEnum.Debug, "EXECUT-GSD6: Power state is {0}, so no shutdown will be attempted", powerState);
            }

            // forceShutdown is set only by a WMI result of 1, and the forced power off's result
            // replaces shutdownOK.
            if (forceShutdown)
            {
                shutdownOK = AMTPowerOff(wsmanClient, connection, taskResults);
            }

            Log.Write(LogLevelEnum.Debug, "EXECUT-GSD7: Exiting GracefulShutdown with result = " + shutdownOK);
            return (shutdownOK);
        }

        /// <summary>
        /// This method force powers off the target machine followed by a power on operation. This is done to achieve graceful reboot
        /// </summary>
        /// <param name="wsmanClient">AMT client of the target machine</param>
        /// <param name="connection">Connection settings of the target machine</param>
        /// <param name="taskResults">Results of the task as provided by the executor</param>
        /// <returns></returns>
        private static bool HardReset(IWSManClient wsmanClient, Connection connection, TaskResults taskResults)
        {
            bool hardResetOK = true;
            Log.Write(LogLevelEnum.Debug, "EXECUT-HRS1: Attempting a hard reset...");

            // The order is power off, confirm the off state, then power on. The power-on is sent
            // only after WaitForPowerOff reports the machine is off.
            hardResetOK = AMTPowerOff(wsmanClient, connection, taskResults);

            if (hardResetOK)
            {
                IWsmanConnection cimClient = connection.CreateConnection(connection.NetworkAddress, connection.Username, connection.Password, connection.Tls, connection.Kerberos);
                hardResetOK = WaitForPowerOff(cimClient);

                if (!hardResetOK)
                {
                    // Prepare the error message and flag fatal error
                    taskResults.ResultCode = TaskResultCode.Error;
                    taskResults.ResultDescription = ResultDescription.Default.TRANSITION_TO_POWEROFF_STATE_ERROR;
                }
                else
                {
                    hardResetOK = AMTPowerOn(wsmanClient, connection, taskResults);
                }
            }

            Log.Write(LogLevelEnum.Debug, "EXECUT-HRS3: Exiting hard reset with result = " + hardResetOK);
            return (hardResetOK);
        }

        /// <summary>
        /// This method does a graceful reboot of the target machine. Graceful reboot refers to the restarting of target machine gracefully.
        /// If the possibility of a graceful reboot is not possible then it will resort to a force reboot operation.
        /// </summary>
        /// <param name="wsmanClient">AMT client of the target machine</param>
        /// <param name="connection">Connection settings of the target machine</param>
        /// <param name="taskResults">Results of the task as provided by the executor</param>
        /// <returns></returns>
        private static bool GracefulReboot(IWSManClient wsmanClient, Connection connection, TaskResults taskResults)
        {
            // With allowOSPopupAndWait false, the AMT graceful reboot branch is skipped and the
            // WMI OS reboot is tried first.
            return GracefulReboot(wsmanClient, connection, taskResults, false);
        }

        private static bool GracefulReboot(IWSManClient wsmanClient, Connection connection, TaskResults taskResults, bool allowOSPopupAndWait)
        {
            bool rebootOK = true;
            bool forceRestart = false;

            IWsmanConnection cimClient = connection.CreateConnection(connection.NetworkAddress, connection.Username, connection.Password, connection.Tls, connection.Kerberos);

            PowerState powerState = GetSystemPowerState(cimClient);

            Log.Write(LogLevelEnum.Error, "EXECUT-GRB1: safe reboot with power state = " + powerState);

            // we want to wake the target if it's in S3
            if (powerState == PowerState.SleepDeep)
            {
                if (!AMTPowerOnPlusPollAndWait(cimClient, powerState, taskResults))
                {
                    Log.Write(LogLevelEnum.Debug, "EXECUT-GRB2: AMTPowerOnPlusPollAndWait method failed");
                    return (false);
                }
            }

            // we want to be responsive in the S0, S1, or S3 states
            if ((powerState == PowerState.PowerOn) ||
                (powerState == PowerState.SleepLight) ||
                (powerState == PowerState.SleepDeep))
            {
                // First try to gracefully reboot AMT
                // but this will not work if the OS is actually not running (in S3-S5) since the LMS service on Windows in not running
                // however, with Active Management Technology 11 and later, AMT graceful reboot support is a silent 
                // context - so we can skip everthing below and try again after calling AMTforceShutdown below
                bool skipOSRestrartOperation = false;
                if (allowOSPopupAndWait)
                {
                    if ((powerState == PowerState.PowerOn) || (powerState == PowerState.SleepLight))
                    {
                        // The support check uses wsmanClient, while the reboot itself opens a new
                        // connection from the connection settings.
                        if (IsAMTGracefulRebootSupported(wsmanClient))
                        {
                            rebootOK = AMTGracefulReboot(wsmanClient, connection, taskResults);
                            if (rebootOK)
                            {
                                skipOSRestrartOperation = true;
                            }
                            else
                            {
                                Log.Write(LogLevelEnum.Debug, "EXECUT-GRB9", string.Format(
                                    "AMT graceful reboot failed; typically it fails because the {0} service is not running; next try a graceful OS reboot via WMI", LMS_SERVICE_NAME));
                                // The error left by a failed AMT graceful reboot is cleared so a
                                // successful WMI reboot reports Success.
                                taskResults.ResultCode = TaskResultCode.Success;
                                taskResults.ResultDescription = string.Empty;
                                rebootOK = true;  // trick it into trying again for Windows shutdown instead of returning failure
                            }
                        }
                    }
                }

                // if the S0/S1 restart above did not work, do a normal OS restart operation
                // this might use the helper / Windows service to do, or Windows WMI, but this only works when the OS is running and Windows credentials are supplied
                if (!skipOSRestrartOperation)
                {
                    Log.Write(LogLevelEnum.Debug, "EXECUT-GRB3: Executing a graceful OS reboot via WMI...");
                    uint result = PowerStateChange(connection.NetworkAddress, connection.WinUsername, connection.WinPassword, "Reboot");

                    // An OS failure (e.g., the OS was in S3-S5 since LMS / WMI did not work) is evidenced by a return value of 1
                    // while method succeeded was 0; we need to continue and try a forced shutdown and start operation in this case
                    if (result == 2)
                    {
                        rebootOK = false;
                        // Prepare the error message and flag fatal error
                        taskResults.ResultCode = TaskResultCode.Error;
                        taskResults.ResultDescription = ResultDescription.Default.OS_RESTART_ERROR;
                        Log.Write(LogLevelEnum.Error, "EXECUT-GRB4: Unknown error encountered during gracefulReboot at network address: " + connection.NetworkAddress);
                    }
                    else if (result == 1)
                    {
                        Log.Write(LogLevelEnum.Debug, "EXECUT-GRB5", "WMI graceful OS reboot failed; typically it fails because the OS is unresponsive or the client OS credentials are invalid; a hard restart is required");
                        // a complete shutdown / AMT power on operation failed with probably a missing / invalid OS credentials or WMI failure (e.g., OS was in S4 or s5, so need to try a client semantic AMT restart below);
                        forceRestart = true;
                    }
                }
            }
            else
            {
                // if target s4 or s5, just try a start power op
                Log.Write(LogLevelEnum.Debug, "EXECUT-GRB6: Power state is S4 or S5; only an AMT power on is required");
                // Any state other than S0, S1 or S3, including Hibernate and off, is treated as
                // needing power on only. The result of that power on becomes the task result.
                rebootOK = AMTPowerOn(wsmanClient, connection, taskResults);
            }

            if (forceRestart)
            {
                // A WMI result of 1 leads to a full hard reset, power off, wait and power on,
                // whose result replaces rebootOK.
                rebootOK = HardReset(wsmanClient, connection, taskResults);
            }

            Log.Write(LogLevelEnum.Debug, "EXECUT-GRB8: Exiting graceful reboot with result = " + rebootOK);
            return (rebootOK);
        }

        /// <summary>
        /// Gets the power state of the target machine
        /// </summary>
        /// <param name="wsmanClient">WS Man connection</param>
        /// <returns></returns>
        public static PowerState GetSystemPowerState(IWsmanConnection wsmanClient)
        {
            try
            {
                IManagedReference computerSystem = wsmanClient.NewReference("SELECT * FROM CIM_ComputerSystem WHERE  Name='ManagedSystem'");

                IManagedReference powerManagementOptions = wsmanClient.NewReference("CIM_AssociatedPowerManagementService");
                string state = string.Empty;
                powerManagementOptions.AddSelector("UserOfService", computerSystem);

                foreach (IWsmanItem item in powerManagementOptions.Enumerate("http://schemas.dmtf.org/wbem/wsman/1/wsman/SelectorFilter", null))
                {
                    if (item.Object.GetProperty("ServiceProvided").IsA("CIM_PowerManagementService"))
                    {
                        IManagedInstance powerMgmtService = item.Object;
                        state = powerMgmtService.GetProperty("PowerState").ToString();
                    }
                }

                // If no association names a CIM_PowerManagementService, state stays empty and
                // Enum.Parse throws, which the catch below logs and rethrows. When several match,
                // the last one wins.
                PowerState powerState = (PowerState)Enum.Parse(typeof(PowerState), state);

                Log.Write(LogLevelEnum.Error, "EXECUT-GSP2: power state = " + powerState);

                return (powerState);
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Debug, "EXECUT-GSP3:  error result = " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Changes the power state of the target machine
        /// </summary>
        /// <param name="wsmanClient">WS Man connection</param>
        /// <param name="powerState">The target power state</param>
        /// <param name="taskResults">Results of the task as provided by the executor</param>
        /// <returns></returns>
        public static bool ChangeSystemPowerState(IWsmanConnection wsmanClient, PowerState powerState, TaskResults taskResults)
        {
            bool returnValue = false;

            // This reads the current state with a second WS-Management call before any change is
            // requested. If that read throws, no power change is attempted.
            Log.Write(LogLevelEnum.Debug, "EXECUT-CSP1: current state of [{0}] and requested state of [{1}]", GetSystemPowerState(wsmanClient), powerState);

            IManagedReference powerManagement = wsmanClient.NewReference("SELECT * FROM CIM_PowerManagementService WHERE Name='Intel(r) AMT Power Management Service'");
            IManagedInstance inParms = powerManagement.CreateMethodInput("RequestPowerStateChange");

            // The enum's integer value is sent as the CIM PowerState code, so PowerState members
            // must carry the numeric codes AMT expects.
            inParms.SetProperty("PowerState", ((Int32)powerState).ToString());

            IManagedReference computerSystem = wsmanClient.NewReference("SELECT * FROM CIM_ComputerSystem WHERE Name='ManagedSystem'");

            inParms.SetProperty("ManagedElement", computerSystem);

            IManagedInstance outParms = powerManagement.InvokeMethod(inParms);

            IWsmanItem result = outParms.GetProperty("ReturnValue");

            // Only a ReturnValue of 0 counts as success. Any other code marks taskResults as an
            // error, and callers that retry must reset it.
            if (Convert.ToInt32(result.ToString()) == 0)
            {
                returnValue = true;
                Log.Write(LogLevelEnum.Debug, "EXECUT-CSP2: Power state change (to {0}) SUCCESSFUL", powerState);
            }
            else
            {
                taskResults.ResultCode = TaskResultCode.Error;
                taskResults.ResultDescription = ResultDescription.Default.POWER_STATE_CHANGE_ERROR;
                Log.Write(LogLevelEnum.Error, "EXECUT-CSP3: RequestPowerStateChange returned error code: {0}", Convert.ToInt32(result.ToString()));
            }

            return returnValue;
        }

        /// <summary>
        /// Changes the power state of the target machine to graceful shut down or graceful reboot
        /// </summary>
        /// <param name="networkAddress">Network address of the target machine</param>
        /// <param name="username">OS username of the target machine</param>
        /// <param name="password">OS password of the target machine</param>
        /// <param name="powerState">Power state of the target machine: Either shut down or graceful reboot</param>
        /// <returns>
        /// A uint type value stating the result of power state change:
        /// 0 - Successful
        /// 1 - OS FAILURE
        /// 2 - Unknown error
        /// </returns>
        public static uint PowerStateChange(string networkAddress, string username, string password, string powerState)
        {
            // 10 is returned only when the query yields no operating system instance. Callers test
            // for 1 and 2 only, so 10, like 0, counts as no failure and triggers no hard fallback.
            uint result = 10;

            ManagementScope scope = null;
            ConnectionOptions options = new ConnectionOptions();

            ObjectQuery query = null;
            ManagementObjectSearcher searcher = null;

            Log.Write(LogLevelEnum.Debug, "EXECUT-PSC1: Invoking power state method = " + powerState);
            try
            {
                // The privileges are enabled because Win32_OperatingSystem Shutdown and Reboot
                // require the shutdown privilege.
                options.EnablePrivileges = true;
                options.Username = username;
                options.Password = password;
                // The path has the form \\host\ROOT\CIMV2 on the target, authenticated with the OS
                // credentials rather than the AMT ones.
                scope = new ManagementScope("\\\\" + networkAddress + "\\ROOT\\CIMV2", options);
                scope.Connect();

                query = new ObjectQuery("SELECT * FROM Win32_OperatingSystem");
                searcher = new ManagementObjectSearcher(scope, query);

                foreach (ManagementObject os in searcher.Get())
                {
                    object o = os.InvokeMethod(powerState, new Object[] { });
                    // The boxed WMI return value is unboxed to uint. With several
                    // Win32_OperatingSystem instances only the last result is kept. If none are
                    // returned, the initial 10 is what the method returns.
                    result = (uint)o;
                }
            }
            catch (Exception e)
            {
                // Any exception, including a failed Connect from bad Windows credentials or an
                // unreachable OS, becomes 1. Callers treat 1 as the cue to fall back to a hard AMT
                // power operation.
                result = 1;
                Log.Write(LogLevelEnum.Error, "EXECUT-PSC2: Power state method threw an exception = " + e.Message);
            }

            return (result);
        }

        /// <summary>
        /// Whether or not an OS windows service is running
        /// </summary>
        /// <param name="networkAddress">Network address of the target machine</param>
        /// <param name="username">OS username of the target machine</param>
        /// <param name="password">OS password of the target machine</param>
        /// <param name="serviceName">The service name to verify is running</param>
        /// <returns></returns>
        private static bool IsWindowsServiceRunning(string networkAddress, string username, string password, string serviceName)
        {
            bool isRunning = false;
            bool isServiceFound = false;

            ManagementScope scope = null;
            ConnectionOptions options = new ConnectionOptions();

            ObjectQuery query = null;
            ManagementObjectSearcher searcher = null;

            Log.Write(LogLevelEnum.Debug, "EXECUT-IWS1: Getting state and status of service = " + serviceName);

            try
            {
                options.EnablePrivileges = true;
                options.Username = username;
                options.Password = password;
                scope = new ManagementScope("\\\\" + networkAddress + "\\ROOT\\CIMV2", options);
                scope.Connect();

                query = new ObjectQuery("SELECT * FROM Win32_Service");
                searcher = new ManagementObjectSearcher(scope, query);

                foreach (ManagementObject mo in searcher.Get())
                {
                    // The name comparison is exact and case-sensitive, and the loop stops at the
                    // first match.
                    if (mo["Name"].ToString() == serviceName)
                    {
                        Log.Write(LogLevelEnum.Debug, "EXECUT-IWS2: Service [{0}] found; State is [{1}]; Status is [{2}]", mo["Name"], mo["State"], mo["Status"]);

                        // true is returned only when the state is running and the status is OK. A
                        // missing service or any exception gives false.
                        if (mo["State"].ToString() == SERVICE_STATE_RUNNING)
                        {
                            if (mo["Status"].ToString() == SERVICE_STATUS_OK)
                            {
                                Log.Write(LogLevelEnum.Debug, "EXECUT-IWS3: Service is running, and service status is OK; return true");
                                isRunning = true;
                            }
                            else
                            {
                                Log.Write(LogLevelEnum.Debug, "EXECUT-IWS4: Service is running, but service status is not OK; return false");
                            }
                        }
                        else
                        {
                            Log.Write(LogLevelEnum.Debug, "EXECUT-IWS5: Service is not running; return false");
                        }
                        isServiceFound = true;
                        break;
                    }
                }

                if (!isServiceFound)
                {
                    Log.Write(LogLevelEnum.Debug, "EXECUT-IWS6: Service [{0}] was not found; return false", serviceName);
                }
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Error, "EXECUT-IWS7: Get services query threw an exception = " + e.Message);
            }

            Log.Write(LogLevelEnum.Debug, "EXECUT-IWS8: Returning = " + isRunning);
            return (isRunning);
        }

        #endregion

        #region ITaskExecutor Implementation

        /// <summary>
        /// Interface method to configure the BIOS of the target machine.
        /// </summary>
        /// <param name="connection">Connection settings of the target machine.</param>
        /// <param name="systemInfo">System information of the target machine</param>
        /// <param name="configuration">Content of the config xml file</param>
        /// <returns></returns>
        public TaskResults ConfigureBIOS(Connection connection, SystemInfo systemInfo, ConfigureBIOS configuration)
        {
            Log.Write(LogLevelEnum.Debug, "EXECUT-CFD1: connection: " + connection.ToString() + Log.STR_DELIM + "systemInfo: " + systemInfo.ToString() + Log.STR_DELIM + "configuration: " + configuration.ToString());

            var taskResults = new TaskResults(connection.NetworkAddress, TaskResultCode.Success);

            var wsmanClient = GetWsManClient(connection);
            
            if (wsmanClient != null)
            {
                // BIOS support version validation next to 802.1x and Trust relationship established validation
                if(IsBIOSConfigurationSupported(wsmanClient, systemInfo))
                {
                    // BIOS enumeration to facilitate Trust relationship validation
                    var biosAttributes = EnumerateBIOSAttributes(connection, taskResults);

                    // null means the connection or enumeration failed. An empty collection can
                    // still be returned, with ResultCode already set to Error.
                    if (biosAttributes != null)
                    {
                        // SetBIOSAttributes only when a trusted relationship is established
                        if (DoesTrustRelationshipExist(biosAttributes))
                        {
                            SetBIOSAttributes(connection, configuration, biosAttributes, taskResults);

                            if (taskResults.ResultCode == TaskResultCode.Success)
                            {
                                VerifyBIOSAttributes(connection, configuration, taskResults);

                                if (taskResults.ResultCode == TaskResultCode.Success)
                                {
                                    if (configuration.Reboot)
                                    {
                                        GracefulReboot(wsmanClient, connection, taskResults);
                                    }
                                }
                            }
                        }
                        // If trust has not been established we will error out on Configure 
                        else
                        {
                            taskResults.ResultCode = TaskResultCode.UnsuccessfulBiosPasswordConfig;
                            taskResults.ResultDescription = ResultDescription.Default.UNSUCCESSFUL_BIOS_PASSWORD_SET;
                        }
                    }
                }
                else
                {
                    taskResults.ResultCode = TaskResultCode.Unsupported;
                    taskResults.ResultDescription = ResultDescription.Default.BIOS_CONFIGURATION_UNSUPPORTED;
                }
            }
            else
            {
                taskResults.ResultCode = TaskResultCode.Unavailable;
                taskResults.ResultDescription = ResultDescription.Default.CLIENT_UNAVAILABLE;
            }

            Log.Write(LogLevelEnum.Debug, "EXECUT-CFD2: taskResults : " + taskResults.ToString());
            return taskResults;
        }

        private static bool IsBIOSConfigurationSupported(IWSManClient wsmanClient, SystemInfo systemInfo)
        {
            // Pass only if AMT is at 7.0+ and we're talking to a server system
            return (!String.IsNullOrEmpty(systemInfo.FirmwareVersion) &&
                new Version(systemInfo.FirmwareVersion).CompareTo(new Version("7.0")) >= 0 &&
                GetManagementType(wsmanClient) == ManagementType.DASH);
        }

        private static bool CheckTrustRelationshipExist(ICollection<BIOSAttribute> biosAttributes)
        {
            // Checks to confirm existing trust relationship
            // check if BIOS passwords were not set
            bool bTrustRelationshipExist = (GetBIOSAttributePropertyValue(biosAttributes, BIOS_ADMIN_PASSWORD, BIOS_IS_SET).ToString() == "false") &&
                                            (GetBIOSAttributePropertyValue(biosAttributes, BIOS_SYSTEM_PASSWORD, BIOS_IS_SET).ToString() == "false");
            // if BIOS passwords are set, check if user passed in stored DPAT password
            if (!bTrustRelationshipExist)
            {
                object bCurrentState = GetBIOSAttributePropertyValue(biosAttributes, BIOS_CONFIGURATIONS, BIOS_CURRENT_VALUE).CurrentValue;
                if (bCurrentState != null)
                {
                    // With passwords set, trust is taken to exist when the configurations
                    // attribute has a non-empty current value. A null value leaves it false.
                    bTrustRelationshipExist = bCurrentState.ToString() != string.Empty;
                }
            }
            return bTrustRelationshipExist;
        }

        private static ICollection<BIOSAttribute> EnumerateBIOSAttributes(Connection connection, TaskResults taskResults)
        {
            ICollection<object> fileinfo = new List<object>();

            fileinfo.Add(connection.NetworkAddress);
            fileinfo.Add(connection.Username);
            fileinfo.Add(connection.Password);

            // Only the address and user name are logged, never the password.
            Log.Write(LogLevelEnum.Debug, "EXECUT-EBA2: Running with arguments: {0}{1}{2}", connection.NetworkAddress, Log.STR_DELIM, connection.Username);

            IWsmanConnection wsManClientConnection = connection.CreateConnection(connection.NetworkAddress, connection.Username, connection.Password, connection.Tls, connection.Kerberos);

            Log.Write(LogLevelEnum.Debug, "EXECUT-EBA3: In enumerateBIOSScript wsManClientConnection created ");

            ICollection<BIOSAttribute> biosAttributes = null;

            if (wsManClientConnection != null)
            {
                try
                {
                    IWsmanEnumeration wsmanEnumerate = wsManClientConnection.NewReference("CIM_BIOSAttribute").Enumerate(null, null);

                    if (wsmanEnumerate == null)
                    {
                        Log.Write(LogLevelEnum.Debug, "EXECUT-EBA4: In enumerateBIOSScript CIM_BIOSAttributes is null");
                    }

                    biosAttributes = new Collection<BIOSAttribute>();
                    
                    Log.Write(LogLevelEnum.Debug, "EXECUT-EBA5: In enumerateBIOSScript wsManEnumerate created created ");

                    foreach (IWsmanItem wsmanItem in wsmanEnumerate)
                    {
                        // Each enumerated item's XML is deserialized into BIOSElements and keyed
                        // by its AttributeName.
                        BIOSElements selectedItem = DeserializeObject(wsmanItem.Object.Xml.ToString());
                        BIOSAttribute item = new BIOSAttribute(selectedItem.AttributeName, selectedItem);
                        biosAttributes.Add(item);
                    }

                    // An empty enumeration is reported as a BIOS enumeration error, but the empty
                    // collection is still returned, not null.
                    if (biosAttributes == null || biosAttributes.Count == 0)
                    {
                        taskResults.ResultCode = TaskResultCode.Error;
                        taskResults.ResultDescription = ResultDescription.Default.BIOS_ENUMERATION_ERROR;
                    }

                    Log.Write(LogLevelEnum.Debug, "EXECUT-EBA6: Exiting  with result code: {0} | attributes enumerated: {1}",
                        taskResults.ResultCode, biosAttributes == null ? 0 : biosAttributes.Count);

                    return biosAttributes;
                }
                catch (Exception e)
                {
                    // An enumeration failure is logged and reported as a BIOS enumeration error,
                    // and null is returned.
                    taskResults.ResultCode = TaskResultCode.Error;
                    taskResults.ResultDescription = ResultDescription.Default.BIOS_ENUMERATION_ERROR;
                    Log.Write(LogLevelEnum.Debug, "EXECUT-EBA7: Error enumerating BIOS" + e.Message);
                }
            }

            return null;
        }

        #endregion
    }
}
