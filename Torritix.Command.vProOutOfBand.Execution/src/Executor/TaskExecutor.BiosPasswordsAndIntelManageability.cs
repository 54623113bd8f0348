using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlTypes;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Execution.AMTUtils;
using Torritix.Command.vProOutOfBand.Execution.Properties;
using Torritix.Command.vProOutOfBand.Defs;
using Intel.Manageability.WSManagement;
using Intel.Manageability.Cim;
using Intel.Manageability.Cim.Typed;

namespace Torritix.Command.vProOutOfBand.Execution.Executor
{
   /// <summary>
   /// Class to execute tasks pertaining to the test tool. 
   /// </summary>
   internal partial class TaskExecutor : ITaskExecutor
   {
    /// <summary>
    /// Clearing goes through only when trust is ignored or a trust relationship exists, and
    /// otherwise the task fails without touching the BIOS. An empty string is written as the new
    /// value to clear the password. When ignoreTrust is true there is no reboot and no
    /// verification, so callers that pass true get only the result of the write.
    /// </summary>
    private void ClearBIOSPassword(IWSManClient wsmanClient, Connection connection, string passwordName, string scriptPath, bool ignoreTrust, ICollection<BIOSAttribute> biosAttributes, TaskResults taskResults)
    {
      if ((ignoreTrust == true) || (DoesTrustRelationshipExist(biosAttributes) == true))
      {
        Log.Write(LogLevelEnum.ALL, "EXECUT-CLB1: (IgnoreTrust or trustrelationship) is true");
        SetBIOSAttribute(connection, scriptPath, passwordName, String.Empty, true, true, biosAttributes, taskResults);
        if (taskResults.ResultCode == TaskResultCode.SUCCESS)
        {
          if (!ignoreTrust)
          {
            //Verify the results
            VerifyBIOSPasswordCleared(wsmanClient, connection, passwordName, taskResults);
          }
        } else if (taskResults.ResultCode == TaskResultCode.ERROR)
        {
          taskResults.ResultDescription = ResultDescription.Default.CLEAR_BIOS_PASSWORD_ERROR;
        }
      }
      else
      {
        Log.Write(LogLevelEnum.ALL, "EXECUT-CLB1: (IgnoreTrust or trustrelationship) is false");
        taskResults.ResultCode = TaskResultCode.FAILURE;
        taskResults.ResultDescription = ResultDescription.Default.UNSUCCESSFUL_BIOS_PASSWORD_SET;
      }
      Log.Write(LogLevelEnum.ALL, "EXECUT-CLB2: result code: " + taskResults.ResultCode);

    }

    /// <summary>
    /// Re-reads the BIOS attributes after a reboot, because the cleared state is only visible once
    /// firmware has applied the change. Returns true only when the password's IsSet reads exactly
    /// "false", and any other value, including null, counts as not cleared. If the reboot fails or
    /// enumeration returns null, it returns false without changing the result code here.
    /// </summary>
    private bool VerifyBIOSPasswordCleared(IWSManClient wsmanClient, Connection connection, string passwordName, TaskResults taskResults)
    {
      bool isCleared = false;
      if (RebootAfterBIOSPasswordChange(wsmanClient, connection, taskResults))
      {
        Log.Write(LogLevelEnum.ALL, "EXECUT-VBP1: reboot after passwordchange true ...");


        ICollection<BIOSAttribute> biosAttributes = EnumerateBIOSAttributes(connection, taskResults);

        if (biosAttributes != null)
        {          
          string isSet = GetBIOSAttributePropertyValue(biosAttributes, passwordName, BIOS_IS_SET).IsSet;
          if (isSet == "false")
          {
            Log.Write(LogLevelEnum.ERROR, "EXECUT-VBP4: passwordName was cleared");
            isCleared = true;
          }
          else
          {
            Log.Write(LogLevelEnum.ERROR, "EXECUT-VBP2: passwordName was NOT cleared");
            taskResults.ResultCode = TaskResultCode.ERROR;
            taskResults.ResultDescription = ResultDescription.Default.CLEAR_BIOS_PASSWORD_FAILURE;
          }




        }
      }

      Log.Write(LogLevelEnum.ALL, "EXECUT-VBP3: result code: " + taskResults.ResultCode);
      return isCleared;
    }

    #region BIOS Password Setting Methods

    /// <summary>
    /// Attempt to set the BIOS password.
    /// </summary>
    /// <param name="connection">Connection to use for operation.</param>
    /// <param name="scriptPath">Path and filename of the BIOS configuration script.</param>
    /// <param name="password">BIOS passeord.</param>
    /// <param name="taskResults">Object in which to set result code and desctiption.</param>
    private void SetBIOSPassword(IWSManClient wsmanClient, Connection connection, string passwordName, string minName, string maxName, 
      string password, string scriptPath, ICollection<BIOSAttribute> biosAttributes, TaskResults taskResults)
    {
      if (taskResults.ResultCode == TaskResultCode.SUCCESS)
      {
        Log.Write(LogLevelEnum.ALL, "EXECUT-SBP1: no prior errors ");
        int passwordLength = password.Length;

        // Attempt to set the password - return possible error if BIOS rejects due to complexity
        int minPasswordLength = GetBIOSPasswordMinMaxLength(minName, 4, biosAttributes);
        int maxPasswordLength = GetBIOSPasswordMinMaxLength(maxName, BIOS_PASSWORD_DEFAULT_MAX_LENGTH, biosAttributes);
        if (passwordLength < minPasswordLength || passwordLength > maxPasswordLength)
        {
          taskResults.ResultCode = TaskResultCode.INVALID_INPUT;
          taskResults.ResultDescription = ResultDescription.Default.INVALID_PASSWORD_LENGTH;
        }
        else
        {
          SetBIOSAttribute(connection, scriptPath, passwordName, password, true, true, biosAttributes, taskResults);
          if (taskResults.ResultCode == TaskResultCode.SUCCESS)
          {
            // Determine if desired password was set locally or only within a trust relationship
            bool locallySet = WasPasswordSetLocally(connection, passwordName, biosAttributes);
            // Verify the results
            VerifySetBIOSPassword(wsmanClient, connection, passwordName, locallySet, scriptPath, taskResults);
          } else if (taskResults.ResultCode == TaskResultCode.ERROR)
          {
            taskResults.ResultDescription = ResultDescription.Default.SET_BIOS_PASSWORD_ERROR;
          }
        }
      }

      Log.Write(LogLevelEnum.ALL, "EXECUT-SBP2: result code: " + taskResults.ResultCode);
    }

    /// <summary>
    /// Verification depends on how the password was set. A local set is checked against the BIOS
    /// configuration value. Any other set is checked against the password's IsSet flag. Returns
    /// false and leaves the result untouched when the reboot or the re-enumeration fails.
    /// </summary>
    private bool VerifySetBIOSPassword(IWSManClient wsmanClient, Connection connection, string passwordName, bool locallySet, string scriptPath, TaskResults taskResults)
    {
      bool isVerified = false;
      if (RebootAfterBIOSPasswordChange(wsmanClient, connection, taskResults))
      {
        Log.Write(LogLevelEnum.ALL, "EXECUT-VSP1: Reboot pending ");
        

          ICollection<BIOSAttribute> biosAttributes = EnumerateBIOSAttributes(connection, taskResults);
          if (biosAttributes != null)
          {

            // A locally set password counts as verified only when the configuration value is
            // non-empty after the reboot. That is the inverse of the pre-reboot test in
            // WasPasswordSetLocally, where an empty value meant a local set.
            if (locallySet)
            {
              //We want to verify that the password was not rejected by BIOS. If the password is incorrectly rejected,
              //then the desired password will not be set.  The check performed here is to verify that no password was
              //set (either due to ME being disabled while host OS is active, or if the setting was just incorrectly rejected).
              object biosValue = GetBIOSAttributePropertyValue(biosAttributes, BIOS_CONFIGURATIONS, BIOS_CURRENT_VALUE).CurrentValue;
              bool passwordSet = ((biosValue != null) && (biosValue.ToString() != String.Empty));
              if (passwordSet) //BIOS current value was returned (setting is also implicitly set)
              {
                isVerified = true;
              }
              else
              {
                Log.Write(LogLevelEnum.ERROR, "EXECUT-VSP2: PASSWORD REJECTED (did not match locally set password)");
                // Clean up (clear setting) - uses management engine (ME) trust relationship to attempt clear
                ClearBIOSPassword(wsmanClient, connection, passwordName, scriptPath, true, biosAttributes, taskResults);
                taskResults.ResultCode = TaskResultCode.ERROR;
                taskResults.ResultDescription = ResultDescription.Default.BIOS_PASSWORD_LOCAL_MISMATCH;
              }
            }
            else
            {
              Log.Write(LogLevelEnum.ERROR, "EXECUT-VSP3: PASSWORD accepted");
              // Despite the name, true here means the password is now set, and that counts as
              // success.
              bool biosReject = (GetBIOSAttributePropertyValue(biosAttributes, passwordName, BIOS_IS_SET).IsSet == "true");
              if (biosReject)
              {
                isVerified = true;
              }
              else
              {
                taskResults.ResultCode = TaskResultCode.ERROR;
                taskResults.ResultDescription = ResultDescription.Default.BIOS_PASSWORD_REJECTED;
              }
            }
          }

        
      }

      Log.Write(LogLevelEnum.ALL, "EXECUT-VSP3: result code: " + taskResults.ResultCode);
      return isVerified;
    }

    /// <summary>
    /// Given attribute name, retrieve minimum/maximum length values from the BIOS configuration (if present)
    /// </summary>
    /// <param name="attributeName">Attribute name to retrieve for minimum/maximum</param>
    /// <param name="defaultValue">Default minimum/maximum password length</param>
    /// <param name="biosAttributes">Collection of BIOS attributes (retrieved previously)</param>
    /// <returns>Minimum or maximum length for this configuration</returns>
    private int GetBIOSPasswordMinMaxLength(string attributeName, int defaultValue, ICollection<BIOSAttribute> biosAttributes)
    {
      Log.Write(LogLevelEnum.ALL, "EXECUT-GML1: attribute: "+attributeName);
      int minMaxLength = ConvertToInt(GetBIOSAttributePropertyValue(biosAttributes, attributeName, BIOS_CURRENT_VALUE).CurrentValue);
      if (minMaxLength == 0)
      {
        // value should be specified on newer systems, but may not be returned on old systems (or MS-only systems)
        minMaxLength = defaultValue;
      }
      Log.Write(LogLevelEnum.ALL, "EXECUT-GML2: with value: "+minMaxLength);
      return minMaxLength;
    }

    /// <summary>
    /// Determine whether the BIOS password was set locally
    /// </summary>
    /// <param name="connection">Connection to host (with BIOS password)</param>
    /// <param name="passwordName">BIOS password name to inspect</param>
    /// <param name="biosAttributes">Collection of BIOS attributes (retrieved previously)</param>
    /// <returns>true if the password was locally set, else false for MS/trusted set</returns>
    private bool WasPasswordSetLocally(Connection connection, string passwordName, ICollection<BIOSAttribute> biosAttributes)
    {
      bool locallySet = false;
      
        
      if (GetBIOSAttributePropertyValue(biosAttributes, passwordName, BIOS_IS_SET).IsSet == "true"){
        Log.Write(LogLevelEnum.ERROR, "EXECUT-WPS1: BIOS Attribute is true");
        object biosValue = GetBIOSAttributePropertyValue(biosAttributes, BIOS_CONFIGURATIONS, BIOS_CURRENT_VALUE).CurrentValue;
        locallySet = ((biosValue == null) || (biosValue.ToString() == String.Empty));
      }
      Log.Write(LogLevelEnum.ALL, "EXECUT-WPS2: result: "+locallySet);
      return locallySet;
    }
    #endregion

    /// <summary>
    /// Attempt to perform a graceful reboot - it will wait for reboot to complete (if requested) to speed
    /// up the BIOS configuration process.
    /// </summary>
    /// <param name="connection">Connection to host (with BIOS password)</param>
    /// <param name="taskResults">TaskResults to record the error.</param>
    /// <returns>true if reboot wait phase, else false</returns>
    private bool RebootAfterBIOSPasswordChange(IWSManClient wsmanClient, Connection connection, TaskResults taskResults)
    {
      bool rebootAfterSet = false;

      if (GracefulReboot(wsmanClient, connection, taskResults))
      {
        rebootAfterSet = true;
        Log.Write(LogLevelEnum.ERROR, "EXECUT-RAB1:  post-reboot sleep phase ({0} seconds)...", POST_REBOOT_SLEEP_TIME / 1000);
        Thread.Sleep(POST_REBOOT_SLEEP_TIME);
        Log.Write(LogLevelEnum.ALL, "EXECUT-RAB2:  post-reboot sleep phase");
      }
      return rebootAfterSet;
    }

    #region Intel Manageability Methods

    /// <summary>
    /// Picks the power package GUID table by machine type. Mobile systems use the mobile table. Any
    /// other identified type uses the desktop table. An unidentified type is an error. A key that
    /// is not in the table is reported as no configuration change rather than an error.
    /// SetPowerPackage is called only while the result is still SUCCESS, so powerPackageGUID is
    /// always set from a table when it is used.
    /// </summary>
    public TaskResults ConfigureIntelManageability(Connection connection, SystemInfo systemInfo, ConfigureIntelManageability configuration)
    {
      Log.Write(LogLevelEnum.ALL, "EXECUT-CMT1: connection: " + connection.ToString() + Log.STR_DELIM + "systemInfo: " + systemInfo.ToString()
                + Log.STR_DELIM + "configuration: " + configuration.ToString());

      TaskResults   taskResults = new TaskResults(connection.NetworkAddress, TaskResultCode.SUCCESS);
      IWSManClient  wsmanClient = GetWsManClient(connection);
      if (wsmanClient != null) 
      {
        string powerPackageGUID = string.Empty;

        //Min version 6.0
        if (systemInfo.MachineType == MachineType.Mobile)
        {
          int mobilePowerPackage = configuration.MobilePowerPackage;
          if (MobilePowerPackageGUIDs.ContainsKey(mobilePowerPackage))
          {
            if (IsValidPowerPackage(systemInfo, mobilePowerPackage))
            {
              powerPackageGUID = MobilePowerPackageGUIDs[mobilePowerPackage];
            }
            else
            {
              taskResults.ResultCode = TaskResultCode.INVALID_PARAMETER;
              taskResults.ResultDescription = ResultDescription.Default.UNSUPPORTED_POWER_PACKAGE;
              Log.Write(LogLevelEnum.ALL, "EXECUT-CMT2: System does not support this power package");
            }
          }
          else
          {
            taskResults.ResultCode = TaskResultCode.NO_CONFIGURATION_CHANGE;
            taskResults.ResultDescription = ResultDescription.Default.NO_CONFIGURATION_CHANGE;
            Log.Write(LogLevelEnum.ALL, "EXECUT-CMT3: No change to configuration requested");
          }
        }
        else if (systemInfo.MachineType != MachineType.Unknown)
        {
          int desktopPowerPackage = configuration.DesktopPowerPackage;
          if (DesktopPowerPackageGUIDs.ContainsKey(desktopPowerPackage))
          {
            if (IsValidPowerPackage(systemInfo, desktopPowerPackage))
            {
              powerPackageGUID = DesktopPowerPackageGUIDs[desktopPowerPackage];
            }
            else
            {
              taskResults.ResultCode = TaskResultCode.INVALID_PARAMETER;
              taskResults.ResultDescription = ResultDescription.Default.UNSUPPORTED_POWER_PACKAGE;
              Log.Write(LogLevelEnum.ALL, "EXECUT-CMT4: System does not support this power package");
            }
          }
          else
          {
            taskResults.ResultCode = TaskResultCode.NO_CONFIGURATION_CHANGE;
            taskResults.ResultDescription = ResultDescription.Default.NO_CONFIGURATION_CHANGE;
            Log.Write(LogLevelEnum.ALL, "EXECUT-CMT5: No change to configuration requested");
          } 
        }
        else
        {
          taskResults.ResultCode = TaskResultCode.ERROR;
          taskResults.ResultDescription = ResultDescription.Default.UNIDENTIFIED_MACHINE_TYPE;
          Log.Write(LogLevelEnum.ERROR, "EXECUT-CMT6: Unable to determine machine type");
        }
        
        if (taskResults.ResultCode == TaskResultCode.SUCCESS)
        {
          SetPowerPackage(wsmanClient, powerPackageGUID, taskResults);
        }
      } 
      else
      {
        taskResults.ResultCode = TaskResultCode.WSMAN_CONNECTION;
        taskResults.ResultDescription = ResultDescription.Default.CLIENT_UNAVAILABLE;
      }
      Log.Write(LogLevelEnum.ALL, "EXECUT-CMT7: taskResults : " + taskResults.ToString());
      return taskResults;
    }

    #region Utility Methods

    /// <summary>
    /// On firmware 6.0 or later, only package keys 1 and 5 are accepted. Earlier firmware, or an
    /// empty version, allows any key. An unparsable FirmwareVersion makes the Version constructor
    /// throw.
    /// </summary>
    private bool IsValidPowerPackage(SystemInfo systemInfo, int powerPackageKey)
    {
      bool validPowerPackage = true;
      if (!String.IsNullOrEmpty(systemInfo.FirmwareVersion)
        && (new Version(systemInfo.FirmwareVersion)).CompareTo(new Version("6.0")) >= 0)
      {
        validPowerPackage = ((powerPackageKey == 1) || (powerPackageKey == 5));        
      }
      return validPowerPackage;
    }

    /// <summary>
    /// Set system power package.
    /// </summary>
    private static void SetPowerPackage(IWSManClient wsmanClient, string powerPackageGUID, TaskResults taskResults)
    {
      String filter;
      CimReference amtRef = AssociationTraversalTypedUtils.DiscoverIntelAMT(wsmanClient, out filter);

      if (amtRef != null)
      {
        Collection<CimBase> associatedInstances = AssociationTraversalTypedUtils.EnumerateAssociated(wsmanClient,
                                              amtRef, typeof(AMT_SystemPowerScheme), typeof(CIM_ElementSettingData));
        if ((associatedInstances != null) && (associatedInstances.Count > 0))
        {
          bool powerSchemeExists = false;
          // The foreach casts every associated instance to AMT_SystemPowerScheme, so any other
          // type in the collection throws.
          foreach (AMT_SystemPowerScheme powerScheme in associatedInstances)
          {
            if (powerScheme.SchemeGUID == powerPackageGUID)
            {
              powerScheme.SetPowerScheme();
              powerSchemeExists = true;
              break;
            }
          }

          if (!powerSchemeExists)
          {
            taskResults.ResultCode = TaskResultCode.INVALID_PARAMETER;
            taskResults.ResultDescription = ResultDescription.Default.UNSUPPORTED_POWER_PACKAGE;
          }
        }
        else
        {
          taskResults.ResultCode = TaskResultCode.INVALID_PARAMETER;
          taskResults.ResultDescription = ResultDescription.Default.NO_POWER_PACKAGES;
          Log.Write(LogLevelEnum.ALL, "EXECUT-SPP1: No AMT_SystemPowerScheme object found for host: " + wsmanClient.Connection.Host);
        }
      }
      else
      {
        taskResults.ResultCode = TaskResultCode.ERROR;
        taskResults.ResultDescription = ResultDescription.Default.LOST_CONNECTION;
      }
    }

    /// <summary>
    /// Helper method to create a new IWSManClient.
    /// </summary>
    /// <param name="connection">Connection holding host, credentials and transport settings.</param>
    /// <returns>IWSManClient if successful, null otherwise.</returns>
    private static IWSManClient GetWsManClient(Connection connection)
    {
      Log.Write(LogLevelEnum.ALL, "EXECUT-GWC1: {0} :: connection: {1}", DateTime.Now, connection.ToString());
      IWSManClient wsmanClient = null;
      try
      {
        wsmanClient = new DotNetWSManClient(connection.NetworkAddress, connection.Username, connection.Password, connection.Tls, connection.Kerberos, "", null);
      }
      catch (Exception e)
      {
        Log.Write(LogLevelEnum.ERROR, "EXECUT-GWC2: Exception thrown while attempting to instantiate DotNetWSManClient");
        Log.Write(LogLevelEnum.ERROR, e, "");
      }
      if (wsmanClient != null)
      {
        int retryCount = 3;
        int retryWaitTime = 10000; //10 seconds
        bool transportReady = false;

        // There are at most 3 attempts. A 10 second wait happens only after a failure whose filter
        // contains UNAUTHORIZED_ERROR, so the worst case waits 20 seconds. Any other failure stops
        // at once. The last attempt never sleeps because retryCount has already reached 0.
        while (retryCount > 0)
        {
          string filter = String.Empty;
          --retryCount;

          if (AssociationTraversalTypedUtils.DiscoverIntelAMT(wsmanClient, out filter) != null)
          {
            Log.Write(LogLevelEnum.ALL, "EXECUT-GWC3: Communication with client SUCCESSFUL");
            transportReady = true;
            break;
          }
          else if (retryCount > 0)
          {
            if (filter.Contains(UNAUTHORIZED_ERROR))
            {
              Log.Write(LogLevelEnum.ALL, "EXECUT-GWC4: Unable to communicate with client... [RETRY]");
              Thread.Sleep(retryWaitTime);
            }
            else //Not a transport TCP error,  Client not reachable
            {
              break;
            }
          }
        }

        if (!transportReady)
        {
          Log.Write(LogLevelEnum.ALL, "EXECUT-GWC5: Communication with client FAILED");
          wsmanClient = null;
        }
      }
      return wsmanClient;
    }

    /// <summary>
    /// Gets a CIM_ComputerSystem object with the given instance name.
    /// </summary>
    /// <param name="wsmanClient">IWSManClient.</param>
    /// <param name="instanceName">InstanceName of the ComputerSystem.</param>
    /// <returns>null on failure or not found.</returns>
    public static CIM_ComputerSystem GetCIMComputerSystem(IWSManClient wsmanClient, string instanceName)
    {
      CIM_ComputerSystem computerSystem = null;
      CIM_ComputerSystem.CimKeys key = new CIM_ComputerSystem.CimKeys();
      key.Name = instanceName;
      try
      {
        Collection<CIM_ComputerSystem> computerSystems = CIM_ComputerSystem.Enumerate(wsmanClient, key);
        if (computerSystems.Count > 0)
        {
          computerSystem = computerSystems[0];
        }
      }
      catch (WSManException ex)
      {
        Log.Write(LogLevelEnum.ALL, ex, "EXECUT-GCS1: ");
        return null;
      }

      return computerSystem;
    }

    /// <summary>
    /// Find the service.
    /// </summary>
    /// <param name="wsmanClient">WSMan client to query</param>
    /// <param name="classType">Type of the service to retrieve</param>
    /// <returns>service associated with the AMT instance, or null if unavailable</returns>
    private static CimBase GetCIMService(IWSManClient wsmanClient, Type classType)
    {
      // Any exception from the association lookup is swallowed and returns null, the same as when
      // no AMT instance is found.
      CimBase serviceCapabilities = null;
      string filter = String.Empty;


      CimReference amtRef = AssociationTraversalTypedUtils.DiscoverIntelAMT(wsmanClient, out filter);

      if (amtRef != null)
      {
        try
        {
          serviceCapabilities = AssociationTraversalTypedUtils.GetAssociated(wsmanClient,
                 amtRef, classType, typeof(CIM_HostedService));            
        }
        catch
        {
          serviceCapabilities = null;
          Log.Write(LogLevelEnum.ALL, "EXECUT-GCV1: CIM_HostedService is unavailable for host: " + wsmanClient.Connection.Host);
        }
      }

      return serviceCapabilities;
    }

    /// <summary>
    /// Retrieve BIOS version information from given client - first of component version, then build number (if available)
    /// </summary>
    /// <param name="wsmanClient">WSMan client to retrieve information</param>
    /// <returns>BIOS version string (empty if information is not available)</returns>
    private static String GetFwVersion(IWSManClient wsmanClient)
    {
      //Software Identity
      String FWVersion = "";
      Collection<CimBase> softwareIdentities = AssociationTraversalTypedUtils.EnumerateAssociated(wsmanClient,
        AssociationTraversalTypedUtils.DiscoverManagedHost(wsmanClient), typeof(CIM_SoftwareIdentity),
        typeof(CIM_InstalledSoftwareIdentity));

      if (softwareIdentities != null)
      {
        // Get the core fw version first
        foreach (CimBase CimInstance in softwareIdentities)
        {
          CIM_SoftwareIdentity CimSoftID = (CIM_SoftwareIdentity)CimInstance;
          if ((CimSoftID.InstanceIDExist == true) &&
            (CimSoftID.InstanceID == "AMT FW Core Version") &&
            (CimSoftID.VersionStringExist == true))
          {
            FWVersion = CimSoftID.VersionString;
          }
        }

        // Then append the build number after a decimal
        foreach (CimBase CimInstance in softwareIdentities)
        {
          CIM_SoftwareIdentity CimSoftID = (CIM_SoftwareIdentity)CimInstance;
          if ((CimSoftID.InstanceIDExist == true) &&
            (CimSoftID.InstanceID == "Build Number") &&
            (CimSoftID.VersionStringExist == true))
          {
            FWVersion = FWVersion + "." + CimSoftID.VersionString;
          }
        }
      }

      return FWVersion;
    }
   
    /// <summary>
    /// Returns 0 for null, empty, non-numeric or out-of-range input, so 0 cannot be told apart from
    /// a real zero.
    /// </summary>
    public static int ConvertToInt(string intStr)
    {
      int intVal;
      if (!int.TryParse(intStr, out intVal))
        intVal = 0;

      return intVal;
    }

    /// <summary>
    /// Convert byte array to hex string representation.
    /// Add "-" every two bytes to match SMBIOS format.
    /// </summary>
    public static string ConvertToHexString(byte[] byteArray)
    {
      System.Text.StringBuilder hexStr = new System.Text.StringBuilder();
      // A dash goes before every even index except the first. Example: bytes 01 02 03 04 05 give
      // "0102-0304-05". A null array throws.
      for (int idx = 0; idx < byteArray.Length; ++idx)
      {
        if (((idx % 2) == 0) && ((idx / 2) > 0))
        {
          hexStr.Append("-");
        }
        hexStr.AppendFormat("{0:X2}", byteArray[idx]);
      }
      return hexStr.ToString();
    }

    /// <summary>
    /// Reformat hex string to match SMBIOS format of mixed "-" with "-" every four characters.
    /// </summary>
    public static string FormatHexString(string hexStr)
    {
      System.Text.StringBuilder hexStrNew = new System.Text.StringBuilder();
      int cnt = 0;
      // A dash goes before every fourth character except the first. Example: "ABCDEFGHIJ" gives
      // "ABCD-EFGH-IJ".
      foreach (char chr in hexStr)
      {
        if (((cnt % 4) == 0) && ((cnt / 4) > 0))
        {
          hexStrNew.Append("-");
        }
        hexStrNew.Append(chr);
        cnt++;
      }
      return hexStrNew.ToString();
    }

    /// <summary>
    /// Conversion utility for IP address to string "##.##.##.##"
    /// </summary>
    /// <param name="uiIP"></param>
    public static string ConvertToIP4Address(uint uiIP)
    {
      uint uiMask = 0xFF;
      byte f = (byte)(uiIP >> 24);
      byte s = (byte)((uiIP >> 16) & uiMask);
      byte t = (byte)((uiIP >> 8) & uiMask);
      byte fo = (byte)(uiIP & uiMask);
      return String.Format("{0}.{1}.{2}.{3}", f.ToString(), s.ToString(), t.ToString(), fo.ToString());
    }

    private static DateTime ConvertUnixToDateTime(uint unixDT)
    {
      // The epoch has DateTimeKind.Unspecified, so the result carries no time zone.
      DateTime unixDateTime = new DateTime(1970, 1, 1, 0, 0, 0);
      return unixDateTime.AddSeconds(unixDT);
    }

    /// <summary>
    /// Convert CIM DateTime to .Net DateTime.
    /// </summary>
    public static DateTime ConvertCimDateTime(CimDateTime cimDT)
    {
      // Fractional seconds and the CIM UTC offset are dropped, so the result is the literal field
      // values.
      return new DateTime(cimDT.Years, cimDT.Months, cimDT.Days, cimDT.Hours, cimDT.Minutes, cimDT.Seconds);
    }

    #endregion
    #endregion
  }
}
