/*
 * Gathers firmware version, host and domain name, BIOS version and chassis details from an Intel
 * AMT device over WS-Management, and the host's operating system name over remote WMI. The results
 * go into a SystemInfo supplied by the caller. GetSystemInfo first builds a client and tests it
 * with a probe enumeration. A null client is reported as CommunicationFailed. querySystemInfo then
 * reads the firmware version and chains the other lookups with short-circuit &&, so the first
 * failing lookup skips the ones after it. Every lookup writes into SystemInfo as a side effect,
 * and TaskResults carries only the outcome code and description.
 */
using System;
using System.Collections.ObjectModel;
using System.Management;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
using Intel.Manageability.WSManagement;
using Intel.Manageability.Cim;
using Intel.Manageability.Cim.Typed;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.Execution.Properties;

namespace Torritix.Command.vProOutOfBand.Execution.AMTUtils
{
    /// <summary>
    /// Holds no instance state. GetSystemInfo is the only instance method, and every helper is
    /// static.
    /// </summary>
    public class QuerySystemInfo
    {
        private const string INSTANCE_INTEL_AMT = "Intel(r) AMT";

        /// <summary>
        /// Name key that GetChassisInfo uses to pick the CIM_ComputerSystem instance describing the
        /// managed host.
        /// </summary>
        private const string INSTANCE_MANAGED_SYSTEM = "ManagedSystem";
        
        private const string UNAUTHORIZED_ERROR = "401";

        /// <summary>
        /// Chassis Tag value treated as a placeholder: when the Tag equals it, AssetTag is left
        /// empty.
        /// </summary>
        private const string ASSET_TAG_DEFAULT = "CIM_Chassis";

        public TaskResults GetSystemInfo(Connection connection, SystemInfo systemInfo)
        {
            Log.Write(LogLevelEnum.FINE, "Querying SystemInfo with connection: " + connection.ToString());
            // The result starts as Error. Success or one of the two failure branches below replace that code.
            TaskResults taskResults = new TaskResults(connection.NetworkAddress, TaskResultCode.Error);
            // GetWsManClient returns null when the constructor throws and also when the probe
            // enumeration fails with a WSManException. A null here therefore covers both an
            // unreachable address and rejected credentials.
            IWSManClient client = GetWsManClient(connection);
            if (client != null)
            {
                // Values written into systemInfo before a lookup fails stay set even though the
                // task is reported as Failed.
                if (!querySystemInfo(client, systemInfo, connection))
                {
                    taskResults.ResultCode = TaskResultCode.Failed;
                    taskResults.ResultDescription = ResultDescription.Default.SYSTEMINFO_ACCESS_ERROR;
                }
                else
                {
                    taskResults.ResultCode = TaskResultCode.Success;
                }
            }
            else
            {
                taskResults.ResultCode = TaskResultCode.CommunicationFailed;
                taskResults.ResultDescription = ResultDescription.Default.CLIENT_UNAVAILABLE;
            }
            Log.Write(LogLevelEnum.FINE, "Exiting QuerySystemInfo with taskResults : " + taskResults.ToString());
            return taskResults;
        }

        /// <summary>
        /// The firmware version is read before the chain and without any check. GetFwVersion has no
        /// try/catch of its own, so anything it throws leaves GetSystemInfo. Because &amp;&amp;
        /// short-circuits, a failure reading general settings skips both the BIOS and chassis
        /// queries.
        /// </summary>
        private static bool querySystemInfo(IWSManClient wsmanClient, SystemInfo systemInfo, Connection connection)
        {
            bool success = false;
            systemInfo.FirmwareVersion = GetFwVersion(wsmanClient);
            Log.Write(LogLevelEnum.FINE, "FirmwareVersion: ", systemInfo.FirmwareVersion.ToString());
            if ((GetHostAndDomainName(wsmanClient, systemInfo) &&
                 GetBIOSVersion(wsmanClient, systemInfo) &&
                 GetChassisInfo(wsmanClient, systemInfo, connection)))
            {
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Returns false only when creating or reading AMT_GeneralSettings throws. A missing
        /// DomainName or HostName property leaves that field of systemInfo unchanged and still
        /// counts as success.
        /// </summary>
        static bool GetHostAndDomainName(IWSManClient wsmanClient, SystemInfo systemInfo)
        {
            bool isSuccess = true;
            try
            {
                var settings = new AMT_GeneralSettings(wsmanClient);
                settings.Get();
                Log.Write(LogLevelEnum.INFO, "Accessing AMT_GeneralSettings for host: " + wsmanClient.Connection.Host.ToString());
                if (settings.DomainNameExist)
                {
                    systemInfo.DomainName = settings.DomainName;
                }
                if (settings.HostNameExist)
                {
                    systemInfo.HostName = settings.HostName;
                }
            }
            catch
            {
                isSuccess = false;
                Log.Write(LogLevelEnum.FINE, "Error accessing AMT_GeneralSettings for host: ", wsmanClient.Connection.Host);                
            }
            return isSuccess;
        }

        /// <summary>
        /// Any exception from the Get or from reading Version turns into a false result, with
        /// BiosVersion left unchanged.
        /// </summary>
        static bool GetBIOSVersion(IWSManClient wsmanClient, SystemInfo systemInfo)
        {
            bool isSuccess = true;
            try
            {
                var biosElement = new CIM_BIOSElement(wsmanClient);
                biosElement.Get();
                systemInfo.BiosVersion = biosElement.Version;
                Log.Write(LogLevelEnum.INFO, "Accessing CIM_BIOSElement for host: {0}", wsmanClient.Connection.Host.ToString());
            }
            catch
            {
                isSuccess = false;
                Log.Write(LogLevelEnum.FINE, "Error accessing CIM_BIOSElement for host: ", wsmanClient.Connection.Host);                
            }
            return isSuccess;
        }

        /// <summary>
        /// Resets machine type, model, asset tag and OS version first, so each early false return
        /// leaves them at Unknown or empty.
        /// </summary>
        private static bool GetChassisInfo(IWSManClient wsmanClient, SystemInfo systemInfo, Connection connection)
        {
            systemInfo.MachineType = MachineType.Unknown;
            systemInfo.MachineModel = string.Empty;
            systemInfo.AssetTag = string.Empty;
            systemInfo.OsVersion = string.Empty;

            CIM_ComputerSystem amtClassInstance = GetCIMComputerSystem(wsmanClient, INSTANCE_MANAGED_SYSTEM);
            if (amtClassInstance != null)
            {
                // Only the first Dedicated entry is examined. An empty array leaves MachineType as
                // Unknown. For example, {33, 2} gives Mobile and {0} gives Desktop.
                if (amtClassInstance.Dedicated.Length > 0)
                {
                    if (amtClassInstance.Dedicated[0] == 33)
                    {
                        systemInfo.MachineType = MachineType.Mobile;
                        Log.Write(LogLevelEnum.INFO, "MachineType Notebook");
                    }
                    else
                    {
                        systemInfo.MachineType = MachineType.Desktop;
                        Log.Write(LogLevelEnum.INFO, "MachineType Desktop");
                    }
                }
            }
            else
            {
                Log.Write(LogLevelEnum.FINE, "Unable to access CIM_ComputerSystem 'ManagedSystem' instance");
                return false;
            }


            // Locates the managed host reference, then follows the CIM_ComputerSystemPackage
            // association from it to the CIM_Chassis instance.
            CimReference managedHostCimRef = AssociationTraversalTypedUtils.DiscoverManagedHost(wsmanClient);
            if (managedHostCimRef != null)
            {
                CIM_Chassis chassisCimInstance = (CIM_Chassis)AssociationTraversalTypedUtils.GetAssociated(wsmanClient, managedHostCimRef, typeof(CIM_Chassis), typeof(CIM_ComputerSystemPackage));

                if (chassisCimInstance != null)
                {
                    if (chassisCimInstance.ModelExist)
                    {
                        systemInfo.MachineModel = chassisCimInstance.Model.Trim();
                    }

                    if (chassisCimInstance.SerialNumberExist)
                    {
                        systemInfo.ServiceTag = chassisCimInstance.SerialNumber.Trim();
                    }

                    // A Tag equal to ASSET_TAG_DEFAULT keeps the empty asset tag set above. Any
                    // other value is trimmed, so " ABC123 " becomes "ABC123".
                    if (chassisCimInstance.Tag != ASSET_TAG_DEFAULT)
                    {
                        systemInfo.AssetTag = chassisCimInstance.Tag.Trim();
                    }
                    // The OS lookup uses a separate WMI connection with the Windows credentials. A
                    // failure there yields an empty string and does not make this method return
                    // false.
                    systemInfo.OsVersion = getOperatingSystemInfo(connection);
                }
                else
                {
                    Log.Write(LogLevelEnum.INFO, "Unable to access CIM_Chassis for host: " + wsmanClient.Connection.Host);
                    return false;
                }
            }
            else
            {
                Log.Write(LogLevelEnum.INFO, "Unable to access managed host for: " + wsmanClient.Connection.Host);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Hands back a client only after a test enumeration on it succeeds. Otherwise it returns
        /// null, so the caller can tell communication problems apart from later query failures.
        /// </summary>
        static IWSManClient GetWsManClient(Connection connection)
        {
            Log.Write(LogLevelEnum.FINE, "{0} :: Init connection: {1}", DateTime.Now, connection.ToString());
            IWSManClient wsmanClient = null;
            try
            {
                wsmanClient = new DotNetWSManClient(
                    connection.NetworkAddress,
                    connection.Username,
                    connection.Password,                    
                    connection.Tls,
                    connection.Kerberos,
                    "", null);
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.INFO, "Exception thrown while attempting to instantiate DotNetWSManClient");
                Log.Write(LogLevelEnum.INFO, e, "");
            }
            if (wsmanClient != null)
            {
                try
                {
                    // The enumeration result is discarded; the call serves only as a connectivity
                    // and credential check. Only WSManException is caught here, so other
                    // exceptions propagate to GetSystemInfo.
                    CIM_PhysicalMemory.Enumerate(wsmanClient);
                    // Let us try enumerating
                    return wsmanClient;
                }
                catch (WSManException we)
                {
                    Log.Write(LogLevelEnum.INFO, "Unable to communicate with client. Bad user name/password");
                    Log.Write(LogLevelEnum.FINE, we.Message);

                    // Clearing the client makes GetSystemInfo report CommunicationFailed instead
                    // of attempting the queries.
                    wsmanClient = null;
                }
            }
            else
            {
                return wsmanClient;
            }

            return wsmanClient;
        }

        /// <summary>
        /// Builds the version in two passes: the first takes the "AMT FW Core Version" entry, and
        /// the second appends "." plus each "Build Number" entry. This puts the build number last
        /// whatever the enumeration order. For example, core "11.8.50" with build "3425" gives
        /// "11.8.50.3425". If the core entry is missing, the result is ".3425". If the collection
        /// is null, the result is empty.
        /// </summary>
        static string GetFwVersion(IWSManClient wsmanClient)
        {
            string resultFirmwareVersion = "";
            CimReference hostCimRef = AssociationTraversalTypedUtils.DiscoverManagedHost(wsmanClient);

            Collection<CimBase> allCIMSoftwareIdentity = (Collection<CimBase>)AssociationTraversalTypedUtils.EnumerateAssociated(wsmanClient, hostCimRef, typeof(CIM_SoftwareIdentity), typeof(Intel.Manageability.Cim.Typed.CIM_InstalledSoftwareIdentity), null);

            if (allCIMSoftwareIdentity != null)
            {
                Log.Write(LogLevelEnum.FINE, "Using cim sw id to setup identity");
                foreach (CimBase cimSWIdBase in allCIMSoftwareIdentity)
                {
                    CIM_SoftwareIdentity cimSWId = (CIM_SoftwareIdentity)cimSWIdBase;
                    if (cimSWId.InstanceIDExist &&
                        cimSWId.InstanceID == "AMT FW Core Version" &&
                        cimSWId.VersionStringExist)
                    {
                        // When several core entries match, the last one enumerated wins.
                        resultFirmwareVersion = cimSWId.VersionString;
                    }
                }

                foreach (CimBase cimSWIdBase in allCIMSoftwareIdentity)
                {
                    CIM_SoftwareIdentity cimSWId = (CIM_SoftwareIdentity)cimSWIdBase;
                    if (cimSWId.InstanceIDExist &&
                        cimSWId.InstanceID == "Build Number" &&
                        cimSWId.VersionStringExist)
                    {
                        resultFirmwareVersion = resultFirmwareVersion + "." + cimSWId.VersionString;
                    }
                }
            }
            else
            {
                Log.Write(LogLevelEnum.FINE, "cim sw id was null");
            }
            return resultFirmwareVersion;
        }

        /// <summary>
        /// Enumerates CIM_ComputerSystem filtered by the Name key and returns the first match. It
        /// returns null when nothing matches or when a WSManException occurs.
        /// </summary>
        public static CIM_ComputerSystem GetCIMComputerSystem(IWSManClient wsmanClient, string instanceName)
        {
            Log.Write(LogLevelEnum.FINE, wsmanClient.ToString() + " " + instanceName);
            CIM_ComputerSystem cimComputerSystem = null;
            CIM_ComputerSystem.CimKeys cimCompKeys = new CIM_ComputerSystem.CimKeys();
            cimCompKeys.Name = instanceName;
            try
            {
                Collection<CIM_ComputerSystem> cimComputerSysInstances = CIM_ComputerSystem.Enumerate(wsmanClient, cimCompKeys);
                if (cimComputerSysInstances.Count > 0)
                {
                    cimComputerSystem = cimComputerSysInstances[0];
                }
            }
            catch (WSManException we)
            {
                Log.Write(LogLevelEnum.FINE, we, "");
                return null;
            }
            return cimComputerSystem;
        }

        /// <summary>
        /// Connects to \\address\ROOT\CIMV2 using connection.NetworkAddress and the Windows
        /// credentials, then reads the Name of each CIM_OperatingSystem instance.
        /// </summary>
        static string getOperatingSystemInfo(Connection connection)
        {
            string operatingSystemInfo = string.Empty;
            string hostName = connection.NetworkAddress;
            ManagementScope remoteScope = null;
            ConnectionOptions remoteConnectionOptions = new ConnectionOptions();
            ObjectQuery remoteQuery = null;
            ManagementObjectSearcher remoteQuerySearcher = null;

            try
            {
                remoteConnectionOptions.EnablePrivileges = true;
                remoteConnectionOptions.Username = connection.WinUsername;
                remoteConnectionOptions.Password = connection.WinPassword;

                remoteScope = new ManagementScope("\\\\" + hostName +
                                                      "\\ROOT\\CIMV2", remoteConnectionOptions);
                remoteScope.Connect();
                remoteQuery = new ObjectQuery("SELECT * FROM CIM_OperatingSystem");
                remoteQuerySearcher = new ManagementObjectSearcher(remoteScope, remoteQuery);

                foreach (ManagementObject remoteWMIObject in remoteQuerySearcher.Get())
                {
                    // Keeps only the text before the first '|', so a Name of "A|B|C" contributes
                    // "A". Several instances are concatenated with no separator.
                    operatingSystemInfo += remoteWMIObject["Name"].ToString().Split('|')[0].ToString(); 
                }
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.FINE, e, "");
                // Discards any text already appended from earlier instances, so a failure part way
                // through returns an empty string rather than a partial one.
                operatingSystemInfo = string.Empty;
            }


            return operatingSystemInfo;
        }
    }
}
