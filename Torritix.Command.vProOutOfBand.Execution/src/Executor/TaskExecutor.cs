/*
 * Reads how an AMT client was provisioned and applies BIOS password changes over a WS-Management
 * connection. Provisioning info is first reset to defaults. It is then overwritten from the first
 * audit record found through the setup service's record log, or, when no log is associated, from
 * the service's own GetProvisioningAuditRecord call. Each record type has a handler that copies
 * only the fields it carries. ConfigureBIOSPassword checks connectivity and BIOS configuration
 * support, enumerates the BIOS attributes once, and runs at most one of five operations chosen by
 * the request flags. The length path sets min and max attributes, enumerates again to verify the
 * pending values, and may reboot.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Torritix.Command.vProOutOfBand.Execution.Properties;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.Execution.AMTUtils;
using Torritix.Command.vProOutOfBand.Data.Reports.Provisioning;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Intel.Manageability.Cim.Typed;

namespace Torritix.Command.vProOutOfBand.Execution.Executor
{
    /// <summary>
    /// It executes all AMT-based operations.
    /// </summary>
    internal partial class TaskExecutor : ITaskExecutor
    {
        /// <summary>
        /// This function gets a list of provisioning information from the client.
        /// </summary>
        /// <param name="wsmanClient">The wsmanClient connection.</param>
        /// <param name="provisioningInfo">The provisioning information object that is filled out.</param>
        /// <param name="taskResults">The results of the operation.</param>
        private void GetProvisioningInfo(Intel.Manageability.WSManagement.IWSManClient wsmanClient, ProvisioningInfo provisioningInfo, TaskResults taskResults)
        {
            // GetCIMService's result is cast to the typed setup service; a null result sends
            // control to the CMD_NOT_FOUND branch at the end.
            Intel.Manageability.Cim.Typed.AMT_SetupAndConfigurationService setupAndConfigurationServive = (Intel.Manageability.Cim.Typed.AMT_SetupAndConfigurationService)GetCIMService(wsmanClient, typeof(Intel.Manageability.Cim.Typed.AMT_SetupAndConfigurationService));

            // Defaults are written before any lookup, so every field the record handlers leave
            // untouched, and every failure branch, still yields a filled-out object holding "n/a",
            // false, None or the current time.
            InitProvisioningInfo(provisioningInfo);

            if (setupAndConfigurationServive != null)
            {
                // Follows the CIM_UseOfLog association from the service to its
                // IPS_ProvisioningRecordLog. When no log is returned, the method falls back to the
                // service's GetProvisioningAuditRecord method.
                IPS_ProvisioningRecordLog provisioningRecordLog = (IPS_ProvisioningRecordLog)AssociationTraversalTypedUtils.GetAssociated(wsmanClient, setupAndConfigurationServive.Reference, typeof(IPS_ProvisioningRecordLog), typeof(CIM_UseOfLog));
                if (provisioningRecordLog != null)
                {
                    // Traverse the CIM_LogManagesRecord associations to get all of the IPS_ProvisioningAuditRecords
                    Collection<CimBase> provisioningAudits = AssociationTraversalTypedUtils.EnumerateAssociated(wsmanClient, provisioningRecordLog.Reference, typeof(IPS_ProvisioningAuditRecord), typeof(CIM_LogManagesRecord));

                    // Only the first record in the enumeration is used, and any further records
                    // are ignored. A null or empty collection is reported as an error, and the
                    // defaults from InitProvisioningInfo stay in place.
                    if (provisioningAudits != null && provisioningAudits.Count > 0)
                    {
                        if (provisioningAudits.Count > 0)
                        {
                            CimBase item = provisioningAudits[0];
                            // The first matching branch decides the handler. Because `is` also
                            // matches derived types, reordering these checks could change which
                            // handler runs. A record of none of the four types leaves both the
                            // defaults and taskResults untouched.
                            if (item is IPS_TLSProvisioningRecord)
                            {
                                IPS_TLSProvisioningRecord tlsProvision = item as IPS_TLSProvisioningRecord;
                                GetTLSProvisioning(tlsProvision, provisioningInfo);
                            }
                            else if (item is IPS_ManualProvisioningRecord)
                            {
                                IPS_ManualProvisioningRecord manualProvision = item as IPS_ManualProvisioningRecord;
                                GetManualProvisioning(manualProvision, provisioningInfo);
                            }
                            else if (item is IPS_ClientProvisioningRecord)
                            {
                                IPS_ClientProvisioningRecord clientProvision = item as IPS_ClientProvisioningRecord;
                                GetClientProvisioning(clientProvision, provisioningInfo);
                            }
                            else if (item is IPS_AdminProvisioningRecord)
                            {
                                IPS_AdminProvisioningRecord adminProvision = item as IPS_AdminProvisioningRecord;
                                GetAdminProvisioning(adminProvision, provisioningInfo);
                            }
                        }
                    }
                    else
                    {
                        // taskResults is only written on failure; on success it keeps whatever
                        // code the caller placed there.
                        taskResults.ResultCode = TaskResultCode.BIOS_ENUMERATION_ERROR;
                        taskResults.ResultDescription = ResultDescription.Default.PROVISIONING_ACCESS_ERROR;
                        Log.Write(LogLevelEnum.Info, "EXECUT-GPF1", "Unable to access IPS_ProvisioningAuditRecord for host: " + wsmanClient.Connection.Host);
                    }
                }
                else if (!GetProvisioningAuditRecord(setupAndConfigurationServive, provisioningInfo, taskResults))
                {
                    // Reached only when no record log exists and the fallback returned false,
                    // which happens when its WS-Management call threw.
                    taskResults.ResultCode = TaskResultCode.CMD_FAILURE;
                    taskResults.ResultDescription = ResultDescription.Default.PROVISIONING_ACCESS_ERROR;
                    Log.Write(LogLevelEnum.Info, "EXECUT-GPF2", "Unable to access provisioning information for host: " + wsmanClient.Connection.Host);
                }
            }
            else
            {
                // Without the setup service nothing can be read, so provisioningInfo keeps every
                // default.
                taskResults.ResultCode = TaskResultCode.CMD_NOT_FOUND;
                taskResults.ResultDescription = ResultDescription.Default.LOST_CONNECTION;
                Log.Write(LogLevelEnum.Info, "EXECUT-GPF3", "Unable to access AMT_SetupAndConfigurationService for host: " + wsmanClient.Connection.Host);
            }
        }

        /// <summary>
        /// This function gets the provisioning audit record.
        /// </summary>
        /// <param name="setupAndConfigurationService">The setup and configuration service object.</param>
        /// <param name="provisioningInfo">The provisioning information object.</param>
        /// <param name="taskResults">The results of the operation.</param>
        /// <returns>True if it is successful, otherwise false.</returns>
        private static bool GetProvisioningAuditRecord(AMT_SetupAndConfigurationService setupAndConfigurationService, ProvisioningInfo provisioningInfo, TaskResults taskResults)
        {
            // These locals receive the out values of the single GetProvisioningAuditRecord call.
            // They are only read after that call returns without throwing.
            byte localProvisioning = 0;
            bool dns = false;
            bool hostInitiated = false;
            string fqdn = String.Empty;
            byte unprovStructVersion = 0;
            byte[] hashData = null;
            string[] caCertificateSerials = null;
            bool isTimeValid = false;
            bool isDefaultHash = false;
            bool isIPv6 = false;
            uint provIPAddress = 0;
            uint provTime = 0;

            try 
            {
                // One remote call yields all twelve values at once. Any exception is logged and
                // reported as false, leaving provisioningInfo untouched so the caller's defaults
                // remain.
                setupAndConfigurationService.GetProvisioningAuditRecord(out localProvisioning, out dns, out hostInitiated, out 
                    fqdn, out unprovStructVersion, out hashData, out caCertificateSerials, out isTimeValid, out isDefaultHash, out isIPv6, out 
                    provIPAddress, out provTime);
            }
            catch(Exception ex)
            {
                Log.Write(LogLevelEnum.Error, "EXECUT-GPA1", "Error encountered");
                Log.Write(LogLevelEnum.Error, ex, "");
                return false;
            }
            
            try
            {
                // The mode comes from the service's ProvisioningMode property rather than from the
                // audit values: 1 maps to TlsPsk, 2 to PKI and anything else to Unprovisioned. The
                // read is wrapped in its own try, so a throw here still lets the audit values
                // below be copied, with the mode set to Unprovisioned.
                switch (setupAndConfigurationService.ProvisioningMode)
                {
                    case 1:
                        provisioningInfo.Mode = ProvisioningMode.TlsPsk;
                        break;
                    case 2:
                        provisioningInfo.Mode = ProvisioningMode.PKI;
                        break;
                    default:
                        provisioningInfo.Mode = ProvisioningMode.Unprovisioned;
                        break;
                }
            }
            catch
            {
                provisioningInfo.Mode = ProvisioningMode.Unprovisioned;
            }
            
            // The numeric address and the provisioning time are turned into display forms by
            // ConvertToIP4Address and ConvertUnixToDateTime. Unlike in the record handlers, these
            // fields are overwritten unconditionally.
            provisioningInfo.IpAddress = ConvertToIP4Address(provIPAddress);
            provisioningInfo.Fqdn = fqdn;
            provisioningInfo.ProvDT = ConvertUnixToDateTime(provTime);
            provisioningInfo.Dns = dns;
            provisioningInfo.HostInitiated = hostInitiated;
            provisioningInfo.HashData = ConvertToHexString(hashData);
            // Enum.ToObject does not check that the byte names a defined member, so a value such
            // as 7 yields a HashAlgorithmType holding 7.
            provisioningInfo.hashAlgorithm = (HashAlgorithmType)Enum.ToObject(typeof(HashAlgorithmType), unprovStructVersion);
            provisioningInfo.IsDefault = isDefaultHash;
            provisioningInfo.TimeValidityPass = isTimeValid;

            // A null array keeps the earlier CaSerialNumber, and an empty one also skips the reset
            // and leaves the prior value. A non-empty array replaces it with each serial passed
            // through FormatHexString and joined by single spaces, so two serials give "A B",
            // where A and B are the formatted forms.
            if (caCertificateSerials != null)
            {
                if (caCertificateSerials.Length > 0)
                {
                    provisioningInfo.CaSerialNumber = String.Empty;
                }

                foreach (string s in caCertificateSerials)
                {
                    // The separator is added only once the string already holds text, which keeps
                    // a leading space off the first serial.
                    if (provisioningInfo.CaSerialNumber != String.Empty)
                    {
                        provisioningInfo.CaSerialNumber += " ";
                    }

                    provisioningInfo.CaSerialNumber += FormatHexString(s);
                }
            }

            return true;
        }

        /// <summary>
        /// This function initializes the provisioning information object with default values.
        /// </summary>
        /// <param name="provisioningInfo">The provisioning information.</param>
        private static void InitProvisioningInfo(ProvisioningInfo provisioningInfo)
        {
            // Strings default to "n/a" and flags to false, so a report can show placeholders for
            // anything the device never supplied. ProvDT defaults to the local time at the moment
            // of the call.
            provisioningInfo.Mode = ProvisioningMode.Unprovisioned;
            provisioningInfo.IpAddress = "n/a";
            provisioningInfo.Fqdn = "n/a";
            provisioningInfo.ProvDT = System.DateTime.Now;
            provisioningInfo.Dns = false;
            provisioningInfo.HostInitiated = false;
            provisioningInfo.HashData = "n/a";
            provisioningInfo.hashAlgorithm = HashAlgorithmType.None;
            provisioningInfo.IsDefault = false;
            provisioningInfo.CaSerialNumber = "n/a";
            provisioningInfo.TimeValidityPass = false;
        }

        /// <summary>
        /// This function gets the provisioning TLS record.
        /// </summary>
        /// <param name="provisioningRecord">The provisioning record object.</param>
        /// <param name="provisioningInfo">The provisioning information.</param>
        private static void GetTLSProvisioning(IPS_TLSProvisioningRecord provisioningRecord, ProvisioningInfo provisioningInfo)
        {
            // Every field is guarded by its Exist flag, so absent properties keep the values set
            // by InitProvisioningInfo. A TLS mode other than 1 (TlsPsk) or 2 (PKI) leaves the mode
            // unchanged.
            if (provisioningRecord.ProvisioningTLSModeExist)
            {
                switch (provisioningRecord.ProvisioningTLSMode)
                {
                    case 1:
                        provisioningInfo.Mode = ProvisioningMode.TlsPsk;
                        break;
                    case 2:
                        provisioningInfo.Mode = ProvisioningMode.PKI;
                        break;
                }
            }

            if (provisioningRecord.ProvServerIPExist)
            {
                // Every occurrence of the Ip4Mapped text is removed from the reported server
                // address before it is stored.
                provisioningInfo.IpAddress = provisioningRecord.ProvServerIP.Replace(Ip4Mapped, "");
            }

            if (provisioningRecord.ProvServerFQDNExist)
            {
                provisioningInfo.Fqdn = provisioningRecord.ProvServerFQDN;
            }

            if (provisioningRecord.CreationTimeStampExist)
            {
                // ConvertCimDateTime turns the record's CIM timestamp into the DateTime stored in
                // ProvDT; all four record handlers use the same conversion.
                provisioningInfo.ProvDT = ConvertCimDateTime(provisioningRecord.CreationTimeStamp);
            }

            if (provisioningRecord.SecureDNSExist)
            {
                provisioningInfo.Dns = provisioningRecord.SecureDNS;
            }

            if (provisioningRecord.HostInitiatedExist)
            {
                provisioningInfo.HostInitiated = provisioningRecord.HostInitiated;
            }

            if (provisioningRecord.SelectedHashDataExist)
            {
                provisioningInfo.HashData = ConvertToHexString(provisioningRecord.SelectedHashData);
            }

            if (provisioningRecord.SelectedHashTypeExist)
            {
                // As in the fallback path, the numeric hash type is cast straight into
                // HashAlgorithmType without a range check.
                provisioningInfo.hashAlgorithm = (HashAlgorithmType)Enum.ToObject(typeof(HashAlgorithmType), provisioningRecord.SelectedHashType);
            }

            if (provisioningRecord.HashIsOemDefaultExist)
            {
                provisioningInfo.IsDefault = provisioningRecord.HashIsOemDefault;
            }

            if (provisioningRecord.CaCertificateSerialsExist)
            {
                // Here the serials property goes to FormatHexString in a single call, whereas the
                // fallback path formats each serial separately and joins them with spaces.
                provisioningInfo.CaSerialNumber = FormatHexString(provisioningRecord.CaCertificateSerials);
            }

            if (provisioningRecord.IsTimeValidExist)
            {
                provisioningInfo.TimeValidityPass = provisioningRecord.IsTimeValid;
            }
        }

        /// <summary>
        /// This function gets the manual provisioning record.
        /// </summary>
        /// <param name="provisioningRecord">The manual provisioning record object.</param>
        /// <param name="provisioningInfo">The provisioning information object.</param>
        private static void GetManualProvisioning(IPS_ManualProvisioningRecord provisioningRecord, ProvisioningInfo provisioningInfo)
        {
            // A manual record sets the mode unconditionally and carries only a creation time;
            // every other field stays at its default.
            provisioningInfo.Mode = ProvisioningMode.ManualSetupAndConfig;
            if (provisioningRecord.CreationTimeStampExist)
            {
                provisioningInfo.ProvDT = ConvertCimDateTime(provisioningRecord.CreationTimeStamp);
            }
        }

        /// <summary>
        /// This function gets the client provisioning record.
        /// </summary>
        /// <param name="provisioningRecord">The client provisioning record object.</param>
        /// <param name="provisioningInfo">The provisioning information object.</param>
        private static void GetClientProvisioning(IPS_ClientProvisioningRecord provisioningRecord, ProvisioningInfo provisioningInfo)
        {
            // Host-based setup is recorded for any client record, regardless of which of its
            // fields exist.
            provisioningInfo.Mode = ProvisioningMode.HostBasedSetup;
            if (provisioningRecord.CreationTimeStampExist)
            {
                provisioningInfo.ProvDT = ConvertCimDateTime(provisioningRecord.CreationTimeStamp);
            }

            if (provisioningRecord.HashAlgorithmExist)
            {
                // The client record's own hash codes are mapped explicitly: 2 becomes SHA1 and 3
                // becomes SHA256. Any other code leaves the default None.
                if (provisioningRecord.HashAlgorithm == 2)
                {
                    provisioningInfo.hashAlgorithm = HashAlgorithmType.SHA1;
                }
                else if (provisioningRecord.HashAlgorithm == 3)
                {
                    provisioningInfo.hashAlgorithm = HashAlgorithmType.SHA256;
                }
            }

            if (provisioningRecord.ProvCertificateHashExist)
            {
                provisioningInfo.HashData = ConvertToHexString(provisioningRecord.ProvCertificateHash);
            }
        } 

        /// <summary>
        /// This function gets the admin provisioning record.
        /// </summary>
        /// <param name="provisioningRecord">The admin provisioning record object.</param>
        /// <param name="provisioningInfo">The provisioning information object.</param>
        private static void GetAdminProvisioning(IPS_AdminProvisioningRecord provisioningRecord, ProvisioningInfo provisioningInfo)
        {
            // An admin record supplies no server address, FQDN, host-initiated flag or time
            // validity, so those fields keep their defaults.
            provisioningInfo.Mode = ProvisioningMode.AdminControl;
            if (provisioningRecord.CreationTimeStampExist)
            {
                provisioningInfo.ProvDT = ConvertCimDateTime(provisioningRecord.CreationTimeStamp);
            }

            if (provisioningRecord.SecureDNSExist)
            {
                provisioningInfo.Dns = provisioningRecord.SecureDNS;
            }

            if (provisioningRecord.SelectedHashDataExist)
            {
                provisioningInfo.HashData = ConvertToHexString(provisioningRecord.SelectedHashData);
            }

            if (provisioningRecord.SelectedHashTypeExist)
            {
                provisioningInfo.hashAlgorithm = (HashAlgorithmType)Enum.ToObject(typeof(HashAlgorithmType), provisioningRecord.SelectedHashType);
            }

            if (provisioningRecord.HashIsOemDefaultExist)
            {
                provisioningInfo.IsDefault = provisioningRecord.HashIsOemDefault;
            }

            if (provisioningRecord.CaCertificateSerialsExist)
            {
                provisioningInfo.CaSerialNumber = FormatHexString(provisioningRecord.CaCertificateSerials);
            }
        }

        /// <inheritdoc/>
        public TaskResults ConfigureBIOSPassword(Data.Settings.Connection.Connection connection, SystemInfo systemInfo, ConfigureBIOSPassword configuration)
        {
            Log.Write(LogLevelEnum.Error, "EXECUT-CBD connection: " + connection.ToString() + Log.STR_DELIM + "systemInfo: " + systemInfo.ToString() + Log.STR_DELIM + "configuration: " + configuration.ToString());
            // The result starts as CMD_SUCCESS for the connection's network address; each guard
            // below overwrites it and returns early.
            TaskResults taskResults = new TaskResults(connection.NetworkAddress, TaskResultCode.CMD_SUCCESS);

            // A null client means the host could not be reached, so no BIOS work is attempted.
            Intel.Manageability.WSManagement.IWSManClient wsmanClient = GetWsManClient(connection);
            if (wsmanClient == null)
            {
                taskResults.ResultCode = TaskResultCode.CMD_NOT_FOUND;
                taskResults.ResultDescription = ResultDescription.Default.CLIENT_UNAVAILABLE;
                return taskResults;
            }

            // Support is checked before enumeration, so unsupported systems never reach the
            // attribute calls.
            if (!IsBIOSConfigurationSupported(wsmanClient, systemInfo))
            {
                taskResults.ResultCode = TaskResultCode.CMD_FAILURE;
                taskResults.ResultDescription = ResultDescription.Default.BIOS_CONFIGURATION_UNSUPPORTED;
                return taskResults;
            }

            // Attributes are enumerated once here, and the same collection is passed to every
            // helper. A null result ends the request with BIOS_ENUMERATION_ERROR.
            ICollection<BIOSAttribute> biosAttributes = EnumerateBIOSAttributes(connection, taskResults);
            if (biosAttributes == null)
            {
                taskResults.ResultCode = TaskResultCode.BIOS_ENUMERATION_ERROR;
                taskResults.ResultDescription = ResultDescription.Default.BIOS_ENUMERATION_ERROR;
                return taskResults;
            }

            // scriptPath stays empty and is handed unchanged to every helper.
            string scriptPath = String.Empty;

            // Only the first true flag is acted on, in the order length, admin set, system set,
            // admin clear, system clear. For example, a request with both AdminPasswordSet and
            // SystemPasswordClear only sets the admin password. With no flag set, the result stays
            // CMD_SUCCESS and is returned after the final log.
            if (configuration.AdminPasswordLengthSet || configuration.SystemPasswordLengthSet)
            {
                ConfigureBIOSPasswordLengths(wsmanClient, connection, configuration, scriptPath, biosAttributes, taskResults);
                return taskResults;
            }
            else if (configuration.AdminPasswordSet)
            {
                // An admin password is refused while a system password exists without one. The
                // comparisons are exact, case-sensitive string matches, so only IsSet values of
                // exactly "true" and "false" trigger the rejection; any other text lets the set go
                // ahead.
                if ((GetBIOSAttributePropertyValue(biosAttributes, BIOS_SYSTEM_PASSWORD, BIOS_IS_SET).IsSet == "true")
                    && (GetBIOSAttributePropertyValue(biosAttributes, BIOS_ADMIN_PASSWORD, BIOS_IS_SET).IsSet == "false"))
                {
                    Log.Write(LogLevelEnum.Error, "EXECUT-CBD2: System password is set. Rejecting admin password set request");
                    taskResults.ResultCode = TaskResultCode.BIOS_PASSWORD_REJECTED;
                    taskResults.ResultDescription = ResultDescription.Default.BIOS_PASSWORD_REJECTED;
                    return taskResults;
                }

                // The admin min and max attribute names travel with the new password, together
                // with the attributes already enumerated.
                SetBIOSPassword(wsmanClient, connection, BIOS_ADMIN_PASSWORD, BIOS_ADMIN_PASSWORD_MIN, BIOS_ADMIN_PASSWORD_MAX, configuration.AdminPassword, scriptPath, biosAttributes, taskResults);
                return taskResults;
            }
            else if (configuration.SystemPasswordSet)
            {
                SetBIOSPassword(wsmanClient, connection, BIOS_SYSTEM_PASSWORD, BIOS_SYSTEM_PASSWORD_MIN, BIOS_SYSTEM_PASSWORD_MAX, configuration.SystemPassword, scriptPath, biosAttributes, taskResults);
                return taskResults;
            }
            else if (configuration.AdminPasswordClear)
            {
                // Clearing is skipped with BIOS_CONFIG_NO_CHANGE unless IsSet reads exactly
                // "true".
                if (GetBIOSAttributePropertyValue(biosAttributes, BIOS_ADMIN_PASSWORD, BIOS_IS_SET).IsSet != "true")
                {
                    Log.Write(LogLevelEnum.Error, "EXECUT-CBD2:CLEAR ADMIN PASSWORD ignored (admin password is not set)");
                    taskResults.ResultCode = TaskResultCode.BIOS_CONFIG_NO_CHANGE;
                    taskResults.ResultDescription = ResultDescription.Default.NO_CONFIGURATION_CHANGE;
                    return taskResults;
                }

                ClearBIOSPassword(wsmanClient, connection, BIOS_ADMIN_PASSWORD, scriptPath, false, biosAttributes, taskResults);

                Log.Write(LogLevelEnum.Info, "EXECUT-CBD3: CLEAR ADMIN PASSWORD operation complete. Checking if system password is set and needs to be cleared");
                // This check reads the collection enumerated before the admin clear. The system
                // clear shares the same taskResults object as the admin clear.
                if (GetBIOSAttributePropertyValue(biosAttributes, BIOS_SYSTEM_PASSWORD, BIOS_IS_SET).IsSet == "true")
                {
                    Log.Write(LogLevelEnum.Info, "EXECUT-CBD4: CLEAR ADMIN PASSWORD - System password set. Attempting to clear system password");
                    ClearBIOSPassword(wsmanClient, connection, BIOS_SYSTEM_PASSWORD, scriptPath, false, biosAttributes, taskResults);
                }

                Log.Write(LogLevelEnum.Info, "EXECUT-CBD5: CLEAR ADMIN PASSWORD operation complete.");
                return taskResults;
            }
            else if (configuration.SystemPasswordClear)
            {
                if (GetBIOSAttributePropertyValue(biosAttributes, BIOS_SYSTEM_PASSWORD, BIOS_IS_SET).IsSet != "true")
                {
                    Log.Write(LogLevelEnum.Error, "EXECUT-CBD6: CLEAR SYSTEM PASSWORD ignored (system password is not set)");
                    taskResults.ResultCode = TaskResultCode.BIOS_CONFIG_NO_CHANGE;
                    taskResults.ResultDescription = ResultDescription.Default.NO_CONFIGURATION_CHANGE;
                    return taskResults;
                }

                Log.Write(LogLevelEnum.Info, "EXECUT-CBD7: Clearing system password");
                // EnumerateBIOSAttributes also received taskResults, so the result is reset to
                // success with an empty description before the clear. This branch then falls
                // through to the final log instead of returning.
                taskResults.ResultCode = TaskResultCode.CMD_SUCCESS;
                taskResults.ResultDescription = string.Empty;
                ClearBIOSPassword(wsmanClient, connection, BIOS_SYSTEM_PASSWORD, scriptPath, false, biosAttributes, taskResults);
            }

            Log.Write(LogLevelEnum.Error, "EXECUT-CBD8: taskResults : " + taskResults.ToString());
            return taskResults;
        }

        /// <summary>
        /// This function configures bios password lengths.
        /// </summary>
        /// <param name="wsmanClient">The wsmanclient.</param>
        /// <param name="connection">The connection object.</param>
        /// <param name="configuration">The configuration object.</param>
        /// <param name="scriptPath">The scriptpath.</param>
        /// <param name="biosAttributes">The bios attributes dictionary.</param>
        /// <param name="taskResults">The task results object.</param>
        private void ConfigureBIOSPasswordLengths(Intel.Manageability.WSManagement.IWSManClient wsmanClient, Data.Settings.Connection.Connection connection, ConfigureBIOSPassword configuration, string scriptPath, ICollection<BIOSAttribute> biosAttributes, TaskResults taskResults)
        {
            // Length changes require the trust relationship reported among the attributes. Without
            // it the request is rejected and nothing is written.
            if (!DoesTrustRelationshipExist(biosAttributes))
            {
                taskResults.ResultCode = TaskResultCode.BIOS_PASSWORD_REJECTED;
                taskResults.ResultDescription = ResultDescription.Default.UNSUCCESSFUL_BIOS_PASSWORD_SET;
                Log.Write(LogLevelEnum.Error, "EXECUT-CBL3: error with turns trelation ship");
            }
            else
            {
                // configure password lengths
                taskResults.ResultCode = TaskResultCode.BIOS_CONFIG_NO_CHANGE;
                // Starting from BIOS_CONFIG_NO_CHANGE lets SetBIOSPasswordLengths run its first
                // step, because each step proceeds only while the code is CMD_SUCCESS or
                // BIOS_CONFIG_NO_CHANGE.
                taskResults.ResultDescription = ResultDescription.Default.NO_CONFIGURATION_CHANGE;
                Log.Write(LogLevelEnum.Error, "EXECUT-CBL1: configuring min/max pwd length");
                SetBIOSPasswordLengths(connection, configuration, scriptPath, biosAttributes, taskResults);

                // The && chain short-circuits. Verification, which enumerates the attributes
                // again, runs only when the set step left CMD_SUCCESS. A reboot follows only when
                // verification passes and configuration.Reboot is true. If every write left
                // BIOS_CONFIG_NO_CHANGE, neither runs.
                if (taskResults.ResultCode == TaskResultCode.CMD_SUCCESS && VerifyBIOSPasswordLengths(connection, configuration, taskResults) && configuration.Reboot)
                {
                    // reboot is triggered only if the lengths were set and verified and a reboot was requested.
                    GracefulReboot(wsmanClient, connection, taskResults);
                }
            }

            Log.Write(LogLevelEnum.Error, "EXECUT-CBL2: result code: " + taskResults.ResultCode);
            
            return;
        }

        /// <summary>
        /// This function sets bios password lengths.
        /// </summary>
        /// <param name="connection">The wsmanclient.</param>
        /// <param name="configuration">The configuration object.</param>
        /// <param name="scriptPath">The scriptpath.</param>
        /// <param name="biosAttributes">The bios attributes dictionary.</param>
        /// <param name="taskResults">The task results object.</param>
        private void SetBIOSPasswordLengths(Data.Settings.Connection.Connection connection, ConfigureBIOSPassword configuration, string scriptPath, ICollection<BIOSAttribute> biosAttributes, TaskResults taskResults)
        {
            // Up to four attributes are written, in the order admin min, admin max, system min,
            // system max. Each write is gated on the code still being CMD_SUCCESS or
            // BIOS_CONFIG_NO_CHANGE, so the first write that leaves any other code stops all later
            // ones.
            if (configuration.AdminPasswordLengthSet)
            {
                if (taskResults.ResultCode == TaskResultCode.CMD_SUCCESS || taskResults.ResultCode == TaskResultCode.BIOS_CONFIG_NO_CHANGE)
                {
                    Log.Write(LogLevelEnum.Error, "EXECUT-SBL1: set min/max length");
                    // The integer setting is sent as its decimal text; for example, an
                    // AdminPasswordMin of 8 becomes "8".
                    SetBIOSAttribute(connection, scriptPath, BIOS_ADMIN_PASSWORD_MIN, configuration.AdminPasswordMin.ToString(), false, true, biosAttributes, taskResults);
                }

                if (taskResults.ResultCode == TaskResultCode.CMD_SUCCESS || taskResults.ResultCode == TaskResultCode.BIOS_CONFIG_NO_CHANGE)
                {
                    Log.Write(LogLevelEnum.Error, "EXECUT-SBL2: set min/max length");
                    SetBIOSAttribute(connection, scriptPath, BIOS_ADMIN_PASSWORD_MAX, configuration.AdminPasswordMax.ToString(), false, true, biosAttributes, taskResults);
                }
            }

            if (configuration.SystemPasswordLengthSet)
            {
                if (taskResults.ResultCode == TaskResultCode.CMD_SUCCESS || taskResults.ResultCode == TaskResultCode.BIOS_CONFIG_NO_CHANGE)
                {
                    Log.Write(LogLevelEnum.Error, "EXECUT-SBL3: set min/max length");
                    SetBIOSAttribute(connection, scriptPath, BIOS_SYSTEM_PASSWORD_MIN, configuration.SystemPasswordMin.ToString(), false, true, biosAttributes, taskResults);
                }

                if (taskResults.ResultCode == TaskResultCode.CMD_SUCCESS || taskResults.ResultCode == TaskResultCode.BIOS_CONFIG_NO_CHANGE)
                {
                    Log.Write(LogLevelEnum.Error, "EXECUT-SBL4: set min/max length");
                    SetBIOSAttribute(connection, scriptPath, BIOS_SYSTEM_PASSWORD_MAX, configuration.SystemPasswordMax.ToString(), false, true, biosAttributes, taskResults);
                }
            }

            Log.Write(LogLevelEnum.Error, "EXECUT-SBL5: result code: " + taskResults.ResultCode);            

            return;
        }

        /// <summary>
        ///  This function verifies bios password lengths.
        /// </summary>
        /// <param name="connection">The wsman client.</param>
        /// <param name="configuration">The configuration object.</param>
        /// <param name="taskResults">The task results object.</param>
        /// <returns>True if it is successful, otherwise false.</returns>
        private bool VerifyBIOSPasswordLengths(Data.Settings.Connection.Connection connection, ConfigureBIOSPassword configuration, TaskResults taskResults)
        {
            Log.Write(LogLevelEnum.Info, "EXECUT-VBL1: Verifying pwd length");
            bool ok = true;
            // A fresh enumeration is taken because the collection used for the writes was read
            // before them. If it returns null, the method reports false without setting its own
            // error code.
            ICollection<BIOSAttribute> biosAttributes = EnumerateBIOSAttributes(connection, taskResults);
            if (biosAttributes != null)
            {
                if (configuration.AdminPasswordLengthSet)
                {
                    // Pending values, not current ones, are compared, since verification runs
                    // before any reboot.
                    object adminMinPendingValue = GetBIOSAttributePropertyValue(biosAttributes, BIOS_ADMIN_PASSWORD_MIN, BIOS_PENDING_VALUE).PendingValues;
                    object adminMaxPendingValue = GetBIOSAttributePropertyValue(biosAttributes, BIOS_ADMIN_PASSWORD_MAX, BIOS_PENDING_VALUE).PendingValues;

                    // A missing pending value, or one whose ConvertToInt result differs from the
                    // request, fails the check. For example, a requested minimum of 8 with a
                    // pending value of "6" sets ok to false. All four checks run, so one mismatch
                    // does not skip the others.
                    if (adminMinPendingValue == null || ConvertToInt(adminMinPendingValue.ToString()) != configuration.AdminPasswordMin)
                    {
                        ok = false;
                    }

                    if (adminMaxPendingValue == null || ConvertToInt(adminMaxPendingValue.ToString()) != configuration.AdminPasswordMax)
                    {
                        ok = false;
                    }
                }

                if (configuration.SystemPasswordLengthSet)
                {
                    object systemMinPendingValue = GetBIOSAttributePropertyValue(biosAttributes, BIOS_SYSTEM_PASSWORD_MIN, BIOS_PENDING_VALUE).PendingValues;
                    object systemMaxPendingValue = GetBIOSAttributePropertyValue(biosAttributes, BIOS_SYSTEM_PASSWORD_MAX, BIOS_PENDING_VALUE).PendingValues;

                    if (systemMinPendingValue == null || ConvertToInt(systemMinPendingValue.ToString()) != configuration.SystemPasswordMin)
                    {
                        ok = false;
                    }

                    if (systemMaxPendingValue == null || ConvertToInt(systemMaxPendingValue.ToString()) != configuration.SystemPasswordMax)
                    {
                        ok = false;
                    }
                }

                // Any mismatch is reported as BIOS_ENUMERATION_ERROR with
                // BIOS_VERIFICATION_FAILURE, which replaces CMD_SUCCESS in the returned results.
                if (!ok)
                {
                    taskResults.ResultCode = TaskResultCode.BIOS_ENUMERATION_ERROR;
                    taskResults.ResultDescription = ResultDescription.Default.BIOS_VERIFICATION_FAILURE;
                }
            }
            else
            {
                ok = false;
            }

            Log.Write(LogLevelEnum.Error, "EXECUT-VBL2: result: " + ok);
            return ok;
        }
    }
}
