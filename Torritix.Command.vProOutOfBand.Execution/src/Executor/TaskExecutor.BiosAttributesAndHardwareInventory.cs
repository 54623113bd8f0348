/*
 * Changes and checks BIOS attributes on an Intel AMT client over WS-Management, and collects
 * hardware inventory into caller-supplied collections. For BIOS work, GetBIOSAttributeProperties
 * searches a list of BIOSAttribute entries by name. SetBIOSAttributes walks the requested
 * name/value pairs and calls SetBIOSAttribute for each one, which invokes SetBIOSAttribute on
 * CIM_BIOSService only when forced or when the value differs. VerifyBIOSAttributes re-enumerates
 * the list and compares pending values with the request. Every step writes its outcome into one
 * shared TaskResults object, so later steps overwrite or build on earlier ones.
 * QueryHardwareInventory reads system info first, then media devices, memory, processors and
 * network cards, stopping at the first of the first three that yields nothing.
 */
using System;
using Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory;
using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Execution.AMTUtils;

namespace Torritix.Command.vProOutOfBand.Execution.Executor
{
    /// <summary>
    /// Implementation of the methods defined in the ITaskExecutor interface.
    /// </summary>
    internal partial class TaskExecutor : ITaskExecutor
    {
        /// <summary>
        /// Applies configuration.SelectedBIOSAttributes in enumeration order, using the
        /// CurrentValue entries in biosAttributes to decide which need writing. The outcome rests
        /// in taskResults: completed if something was written and nothing stopped the loop,
        /// no-updates if nothing was written, otherwise the stopping code. Example: A needs a
        /// change, B already matches and the firmware rejects C. A gives completed, B's no-updates
        /// is raised back to completed, then C sets APPLICATION_ERROR and the loop stops, so the
        /// error stands even though A was written.
        /// </summary>
        private static void SetBIOSAttributes(Data.Settings.Connection.Connection connection, ConfigureBIOS configuration, System.Collections.Generic.ICollection<BIOSAttribute> biosAttributes, TaskResults taskResults)
        {
            Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.DEBUG, "EXECUT-SBA1: configuring bios attibutes ");

            string fileName = string.Empty;

            if (fileName != null)
            {
                // The preset makes an empty SelectedBIOSAttributes, or a run where every attribute
                // already matches, end as no-updates. An unsupported first attribute under
                // ContinueOnUnavailableBiosAttribute also leaves this code untouched.
                taskResults.ResultCode = TaskResultCode.TASK_COMPLETED_NO_UPDATES;
                taskResults.ResultDescription = Properties.ResultDescription.Default.NO_CONFIGURATION_CHANGE;
                // Once any call reports TASK_COMPLETED, this stays true for the rest of the loop.
                bool anyUpdated = false;
                foreach (System.Collections.Generic.KeyValuePair<string, string> attributes in configuration.SelectedBIOSAttributes)
                {
                    //this will change depending the user choice
                    //if the user wants to continue applying the  standard changes
                    //even if there are some biosattribute(s) that are not available
                    //then this will be false
                    //else this will be true
                    //if it is true the privision will terminiated immediatly 
                    //and the software will inform users of the unavailable attributes
                    bool errorIfUnsupported = !configuration.ContinueOnUnavailableBiosAttribute;

                    // The same taskResults object is overwritten on every call. A later no-updates
                    // result is turned back into completed if an earlier attribute was changed.
                    SetBIOSAttribute(connection, 
                        fileName,
                        attributes.Key,
                        attributes.Value,
                        false,
                        errorIfUnsupported,
                        biosAttributes,                    
                        taskResults);
                    // An attribute skipped as unsupported under ContinueOnUnavailableBiosAttribute
                    // writes no code, so this check sees whatever the previous attribute left.
                    if (taskResults.ResultCode == TaskResultCode.TASK_COMPLETED)
                    {
                        anyUpdated = true;
                    }
                    else if (anyUpdated && taskResults.ResultCode == TaskResultCode.TASK_COMPLETED_NO_UPDATES)
                    {
                        taskResults.ResultCode = TaskResultCode.TASK_COMPLETED;
                        taskResults.ResultDescription = string.Empty;
                    }
                    // Any other code ends the loop, such as UNSUPPORTED_BIOS_ATTRIBUTE when
                    // errorIfUnsupported is true, or APPLICATION_ERROR from a rejected write.
                    // Later attributes are never attempted, and anyUpdated cannot turn that code
                    // back into completed.
                    if (taskResults.ResultCode != TaskResultCode.TASK_COMPLETED &&
                        taskResults.ResultCode != TaskResultCode.TASK_COMPLETED_NO_UPDATES)
                    {
                        // No need to continue if it is not successful
                        break;
                    }
                }
            }
            else
            {
                taskResults.ResultCode = TaskResultCode.APPLICATION_ERROR;
                taskResults.ResultDescription = Properties.ResultDescription.Default.BIOS_SCRIPTFILE_ERROR;
            }
            Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.DEBUG, "EXECUT-SBA2: result code: " + taskResults.ResultCode);
        }
        

        /// <summary>
        /// This overload passes a null scriptPath; the full overload uses scriptPath only in its
        /// first debug log line.
        /// </summary>
        private static void SetBIOSAttribute(Data.Settings.Connection.Connection connection, string attributeName, string attributeValue, bool force, bool errorIfUnsupported, System.Collections.Generic.ICollection<BIOSAttribute> biosAttributes, TaskResults taskResults)
        {
            SetBIOSAttribute(connection, null, attributeName, attributeValue, force, errorIfUnsupported, biosAttributes, taskResults);
        }

        /// <summary>
        /// Sets a BIOS attribute on the client through the BIOS service when forced
        /// or when the requested value differs from the current one.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="scriptPath"></param>
        /// <param name="attributeName"></param>
        /// <param name="attributeValue"></param>
        /// <param name="force"></param>
        /// <param name="errorIfUnsupported"></param>
        /// <param name="biosAttributes"></param>
        /// <param name="taskResults"></param>
        private static void SetBIOSAttribute(Data.Settings.Connection.Connection connection, string scriptPath, string attributeName, string attributeValue, bool force, bool errorIfUnsupported, System.Collections.Generic.ICollection<BIOSAttribute> biosAttributes, TaskResults taskResults)
        {
            // For attribute names containing "password" the value is masked before logging, here
            // and in each later log line of this method that prints a value.
            Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.DEBUG,
                    "EXECUT-SBB1: scriptPath: {0} | attribute: {1} | value: {2}",
                    scriptPath, attributeName, MaskIfPassword(attributeName, attributeValue));

            // Need to check to see if this is supported, since values depend on umbrella rather
            // than platform
            Data.Tasks.BIOSElements elements = GetBIOSAttributeProperties(biosAttributes, attributeName);

            // Null means the name is absent from biosAttributes after a case-insensitive match,
            // which sends the attribute to the unsupported branch.
            if (elements != null)
            {
                // Set the attribute only when forced or when the value differs
                if (force || elements.CurrentValue == null || elements.CurrentValue != attributeValue)
                {
                    // The value test is exact and case-sensitive, unlike the name lookup. A
                    // current "Enabled" and a requested "enabled" still trigger a write, and a
                    // null CurrentValue always does.
                    string response = string.Empty;
                    // A separate Connection instance builds a new WS-Management session from the
                    // caller's address, credentials, TLS and Kerberos settings. The session is
                    // closed once the return value has been read.
                    Data.Settings.Connection.Connection conn = new Data.Settings.Connection.Connection();
                    Intel.Management.Wsman.IWsmanConnection wsmanConnection = conn.CreateConnection(connection.NetworkAddress,
                                                                                        connection.Username,
                                                                                        connection.Password,
                                                                                        connection.Tls, 
                                                                                        connection.Kerberos);

                    // The request targets the SetBIOSAttribute method of CIM_BIOSService with two
                    // input properties, the attribute name and the new value; InvokeMethod sends
                    // it and returns the method output.
                    Intel.Management.Wsman.IManagedReference wsmanReference = wsmanConnection.NewReference("CIM_BIOSService");
                    Intel.Management.Wsman.IManagedInstance methodInput = wsmanReference.CreateMethodInput("SetBIOSAttribute");
                    methodInput.AddProperty(BIOS_ATTRIBUTE_NAME, attributeName);
                    methodInput.AddProperty("AttributeValue", attributeValue);
                    Intel.Management.Wsman.IManagedInstance serviceResponse = wsmanReference.InvokeMethod(methodInput);
                    response = serviceResponse.GetProperty("ReturnValue").ToString();

                    wsmanConnection.Close();

                    // A ReturnValue whose string form is "0" is the only success. Any other value
                    // becomes APPLICATION_ERROR with SET_BIOS_ERROR.
                    if (response.Equals("0"))
                    {
                        // The description is cleared because taskResults may still carry
                        // NO_CONFIGURATION_CHANGE from the caller's preset or from an earlier
                        // attribute.
                        taskResults.ResultCode = Data.Tasks.TaskResultCode.TASK_COMPLETED;
                        taskResults.ResultDescription = string.Empty;
                    }
                    else
                    {
                        taskResults.ResultCode = Data.Tasks.TaskResultCode.APPLICATION_ERROR;
                        taskResults.ResultDescription = Properties.ResultDescription.Default.SET_BIOS_ERROR;

                        Torritix.CommonFramework.Logging.Log.Write(
                            Torritix.CommonFramework.Logging.LogLevelEnum.DEBUG,
                            "EXECUT-SBB2: Error attempting to set BIOS attribute: {0} to {1}",
                            attributeName, MaskIfPassword(attributeName, attributeValue));
                    }
                }
                else
                {
                    // Nothing is sent to the client on this path: force was false and the
                    // attribute already holds exactly the requested value.
                    taskResults.ResultCode = TaskResultCode.TASK_COMPLETED_NO_UPDATES;
                    taskResults.ResultDescription = Properties.ResultDescription.Default.NO_CONFIGURATION_CHANGE;
                    Torritix.CommonFramework.Logging.Log.Write(
                        Torritix.CommonFramework.Logging.LogLevelEnum.DEBUG,
                        "EXECUT-SBB3: BIOS value already set ({0} = {1})", 
                        attributeName, MaskIfPassword(attributeName, attributeValue));
                }
            }
            else
            {
                // When errorIfUnsupported is false the result code is left as it was, so the
                // caller's loop carries on. The name is still recorded below in either case.
                if (errorIfUnsupported)
                {
                    taskResults.ResultCode = Data.Tasks.TaskResultCode.UNSUPPORTED_BIOS_ATTRIBUTE;
                    taskResults.ResultDescription = Properties.ResultDescription.Default.UNSUPPORTED_BIOS_ATTRIBUTE;
                }
                // Don't wipe out existing message
                if (taskResults.ResultUnavailableAttributes != string.Empty)
                {
                    // The delimiter goes only between names: unsupported A then B gives A, the
                    // delimiter, then B. The list accumulates across all calls that share this
                    // taskResults.
                    taskResults.ResultUnavailableAttributes += Data.Storage.Storage.UNSUPPORTED_ATTRIBUTE_DELIMITER;
                }
                taskResults.ResultUnavailableAttributes += attributeName;
                Torritix.CommonFramework.Logging.Log.Write(
                    Torritix.CommonFramework.Logging.LogLevelEnum.DEBUG,
                    "EXECUT-SBB4: Client does not support BIOS attribute: {0}", attributeName);
            }
            Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.DEBUG, "EXECUT-SBB5: result code: " + taskResults.ResultCode);
        }


        private static string MaskIfPassword(string attributeName, string attributeValue)
        {
            // The substring test ignores case under the current culture, so a name such as
            // AdminPassword is masked. For any other name the value is returned unchanged.
            return (attributeName.IndexOf("password", StringComparison.CurrentCultureIgnoreCase) >= 0) ? "******" : attributeValue;
        }

        /// <summary>
        /// Re-reads the client's attributes through EnumerateBIOSAttributes and checks each
        /// requested pair against that attribute's PendingValue. A null list returns at once,
        /// leaving taskResults with whatever it already holds. Requested names missing from the
        /// list are skipped and do not change the result. A match only logs and writes no code, so
        /// the final code comes from the mismatch and empty-pending branches below.
        /// </summary>
        private static void VerifyBIOSAttributes(Data.Settings.Connection.Connection connection, ConfigureBIOS configuration, TaskResults taskResults)
        {
            System.Collections.Generic.ICollection<BIOSAttribute> biosAttributes = EnumerateBIOSAttributes(connection,taskResults);
            if (biosAttributes == null)
            {
                Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.DEBUG, "EXECUT-VBA2: BIOS Attributes list is empty");
                return;            
            }

            bool verificationFailed = false;
            foreach (System.Collections.Generic.KeyValuePair<string, string> attributes in configuration.SelectedBIOSAttributes)
            {
                Data.Tasks.BIOSElements Elements = GetBIOSAttributeProperties(biosAttributes, attributes.Key);

                if (Elements != null)
                {
                    // Only the pending value is compared; CurrentValue plays no part in
                    // verification.
                    if (!string.IsNullOrEmpty(Elements.PendingValues))
                    {
                        // Both sides are lowered before comparing, so a pending "Enabled" matches
                        // a requested "enabled".
                        if (Elements.PendingValues.ToLower().Equals(attributes.Value.ToLower()))
                        {
                            Torritix.CommonFramework.Logging.Log.Write(
                                Torritix.CommonFramework.Logging.LogLevelEnum.DEBUG,
                                "EXECUT-VBA3: Verification SUCCEEDED for BIOS attribute: {0} = {1}",
                                attributes.Key, MaskIfPassword(attributes.Key, attributes.Value));
                        }
                        else
                        {
                            // A mismatch sets APPLICATION_ERROR, but the loop keeps going. A later
                            // attribute with no pending value does not overwrite this.
                            verificationFailed = true;
                            taskResults.ResultCode = TaskResultCode.APPLICATION_ERROR;
                            taskResults.ResultDescription = Properties.ResultDescription.Default.BIOS_VERIFICATION_FAILURE;
                            Torritix.CommonFramework.Logging.Log.Write(
                                Torritix.CommonFramework.Logging.LogLevelEnum.DEBUG,
                                "EXECUT-VBA4: Verification FAILED for BIOS attribute: {0} | Requested: {1} | Pending: {2}",
                                attributes.Key, MaskIfPassword(attributes.Key, attributes.Value), (Elements.PendingValues != string.Empty) ? MaskIfPassword(attributes.Key, Elements.PendingValues) : "<null>");
                        }
                    }
                    else
                    {
                        // An empty pending value is treated as completed, unless an earlier attribute
                        // failed verification, even though the log reports that the attribute could
                        // not be set.
                        if (!verificationFailed)
                        {
                            // Example: A mismatches and then B has no pending value, so the code
                            // stays APPLICATION_ERROR. In the reverse order, B first sets
                            // completed and A's mismatch then replaces it.
                            taskResults.ResultCode = TaskResultCode.TASK_COMPLETED;
                        }
                      
                        Torritix.CommonFramework.Logging.Log.Write(
                                    Torritix.CommonFramework.Logging.LogLevelEnum.DEBUG,
                                    "EXECUT-VBA5: Unable to set BIOS Attribute: {0} | Requested: {1}",
                                    attributes.Key, MaskIfPassword(attributes.Key, attributes.Value));
                    }
                }
            }
            Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.DEBUG, "EXECUT-VBA6: result code: " + taskResults.ResultCode);
        }

        /// <summary>
        /// Return an object that represents the properties for the attribute name
        /// </summary>
        /// <param name="biosAttributes"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        private static Data.Tasks.BIOSElements GetBIOSAttributeProperties(System.Collections.Generic.ICollection<BIOSAttribute> biosAttributes, string attributeName)
        {
            try
            {
                // The search is linear in collection order, and names are compared after ToLower.
                // The first entry matching regardless of case wins, so later duplicates are never
                // seen. No match returns null, which SetBIOSAttribute treats as unsupported and
                // VerifyBIOSAttributes skips.
                foreach (var Attribute in biosAttributes)
                {
                    if (Attribute.AttributeName.ToLower().Equals(attributeName.ToLower()))
                    {
                        return Attribute.BiosElementsValues;
                    }
                }

                return null;
              
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the properties of an attribute (ie, CurrentValue, IsReadOnly, etc.)
        /// </summary>
        /// <param name="biosAttributes"></param>
        /// <param name="attributeName"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        private static Data.Tasks.BIOSElements GetBIOSAttributePropertyValue(System.Collections.Generic.ICollection<BIOSAttribute> biosAttributes, string attributeName, string propertyName)
        {
            // Returns the whole element set for the name, or null when it is absent. Callers read
            // the field they need from it, as DoesTrustRelationshipExist does with IsSet and
            // CurrentValue.
            Data.Tasks.BIOSElements propertyValue = GetBIOSAttributeProperties(biosAttributes,attributeName);

            if (propertyValue != null)
            {
                return propertyValue;
            }
            return null;
        }


        /// <summary>
        /// Builds a BIOSElements from the XML of one attribute instance. The document's first child
        /// node is taken as the instance element, and each of its children is mapped onto the field
        /// matching its local name. Unknown child names are ignored, every PossibleValues entry is
        /// kept, and for other names a repeated element overwrites the earlier one. A failure
        /// inside the try is logged, and the partly filled object is still returned.
        /// </summary>
        private static Data.Tasks.BIOSElements DeserializeObject(string xmlValue)
        {

            Data.Tasks.BIOSElements biosAttribute = new Data.Tasks.BIOSElements();


            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // A null XmlResolver stops LoadXml from fetching external resources such as DTDs or
            // external entities.
            doc.XmlResolver = null;
            // Malformed XML throws here, outside the try, so the exception reaches the caller.
            doc.LoadXml(xmlValue);
            System.Xml.XmlNamespaceManager nsMgr = new System.Xml.XmlNamespaceManager(doc.NameTable);

            try
            {
                // Registers the first node's prefix with the namespace URI bound to it, so
                // SelectSingleNode can resolve the prefixed name on the next line.
                nsMgr.AddNamespace(doc.ChildNodes[0].Prefix, doc.DocumentElement.GetNamespaceOfPrefix(doc.ChildNodes[0].Prefix));

                System.Xml.XmlNode mynode = doc.SelectSingleNode(doc.ChildNodes[0].Name, nsMgr);
                if (mynode != null)
                {
                    for (int i = 0; i < mynode.ChildNodes.Count; i++)
                    {

                        // Child names are expected as prefix:local; for example "h:CurrentValue"
                        // splits into "h" and "CurrentValue" and fills CurrentValue. A name with
                        // no colon has no second element, which throws and is caught below, so the
                        // fields read before it are kept.
                        string[] strings = mynode.ChildNodes[i].Name.Split(':');

                        switch (strings[1])
                        {
                            case BIOS_ATTRIBUTE_NAME:
                                biosAttribute.AttributeName = mynode.ChildNodes[i].InnerText;
                                break;

                            case "CurrentValue":
                                biosAttribute.CurrentValue = mynode.ChildNodes[i].InnerText;
                                break;

                            case "DefaultValue":
                                biosAttribute.DefaultValue = mynode.ChildNodes[i].InnerText;
                                break;

                            case KEY_INSTANCE_ID:
                                biosAttribute.InstanceID = mynode.ChildNodes[i].InnerText;
                                break;

                            case "IsReadOnly":
                                biosAttribute.IsreadOnly = mynode.ChildNodes[i].InnerText;
                                break;

                            case "LowerBound":
                                biosAttribute.LowerBound = mynode.ChildNodes[i].InnerText;
                                break;

                            case "UpperBound":
                                biosAttribute.UpperBound = mynode.ChildNodes[i].InnerText;
                                break;

                            case "ScalarIncrement":
                                biosAttribute.ScalarIncrement = mynode.ChildNodes[i].InnerText;
                                break;

                            case "IsSet":
                                biosAttribute.IsSet = mynode.ChildNodes[i].InnerText;
                                break;

                            case "MaxLength":
                                biosAttribute.MaxLength = mynode.ChildNodes[i].InnerText;
                                break;

                            case "MinLength":
                                biosAttribute.MinLength = mynode.ChildNodes[i].InnerText;
                                break;

                            case "PasswordEncodign":
                                biosAttribute.PasswordEncodign = mynode.ChildNodes[i].InnerText;
                                break;

                            case "PossibleValues":
                                biosAttribute.PossibleValues.Add(mynode.ChildNodes[i].InnerText);
                                break;

                            case "PendingValue":
                                // The PendingValue element lands in PendingValues, which
                                // VerifyBIOSAttributes compares with the requested value.
                                biosAttribute.PendingValues = mynode.ChildNodes[i].InnerText;
                                break;

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.DEBUG, "EXECUT-DSO1: Error occured {0}" + ex.Message);
            }



            return biosAttribute;



        }

        /// <summary>
        /// Returns true when both BIOS_ADMIN_PASSWORD and BIOS_SYSTEM_PASSWORD report IsSet exactly
        /// "false", compared case-sensitively. Otherwise it returns true only if
        /// BIOS_CONFIGURATIONS has a non-empty CurrentValue. The lookups expect these names in
        /// biosAttributes, because a missing name yields null before the field is read. Example:
        /// admin IsSet "true" with a configurations CurrentValue of "X" gives true, while an empty
        /// CurrentValue gives false.
        /// </summary>
        private static bool DoesTrustRelationshipExist(System.Collections.Generic.ICollection<BIOSAttribute> biosAttributes)
        {
            // The && short-circuits, so the system password entry is looked up only when the admin
            // entry reports "false".
            bool trustExists = (GetBIOSAttributePropertyValue(biosAttributes, BIOS_ADMIN_PASSWORD, BIOS_IS_SET).IsSet == "false")
                            && (GetBIOSAttributePropertyValue(biosAttributes, BIOS_SYSTEM_PASSWORD, BIOS_IS_SET).IsSet == "false");

            if (!trustExists)
            {
                // A null CurrentValue leaves mechanism null, and trustExists then stays false.
                object mechanism =GetBIOSAttributePropertyValue(biosAttributes, BIOS_CONFIGURATIONS, BIOS_CURRENT_VALUE).CurrentValue;

                if (mechanism != null)
                {
                    trustExists = (mechanism.ToString() != string.Empty);
                }
            }

            return trustExists;
        }


        /// <summary>
        /// Method to enumerate the following properties for performing inventory: 
        /// - Number of CD/DVD drives
        /// - Number of Hard disk drives
        /// - Number of Memory drives
        /// - Number of Network Cards
        /// - Number of Processors
        /// </summary>
        /// <param name="connection">Object containing the connection details for connecting to the Intel and AMT client</param>
        /// <param name="systemInfo">Object containing the platform current system information (Model, manufacturer, etc.)</param>
        /// <param name="colCdDvdInfo">A collection of Cd/DVD device object</param>
        /// <param name="colHddInfo">A collection of Hard disk device object</param>
        /// <param name="colMemoryInfo">A collection of Memory device object</param>
        /// <param name="colNetworkDeviceInfo">A collection of Network Card device object</param>
        /// <param name="colProcessorInfo">A collection of Processor device object</param>
        /// <returns>A Task Result object</returns>
        public Data.Tasks.TaskResults QueryHardwareInventory(Data.Settings.Connection.Connection connection,
                                                            SystemInfo systemInfo,
                                                            System.Collections.Generic.ICollection<CdDvdInfo> colCdDvdInfo,
                                                            System.Collections.Generic.ICollection<HddInfo> colHddInfo,
                                                            System.Collections.Generic.ICollection<MemoryInfo> colMemoryInfo,
                                                            System.Collections.Generic.ICollection<NetworkDeviceInfo> colNetworkDeviceInfo,
                                                            System.Collections.Generic.ICollection<ProcessorInfo> colProcessorInfo)
        {

            Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.DEBUG, "EXECUT-QHI1:" + "connection: " + connection + Torritix.CommonFramework.Logging.Log.STR_DELIM +"systemInfo: " + systemInfo);
            // The result starts as TASK_COMPLETED, so a run where every step succeeds needs no
            // further write. Each failure branch below replaces both code and description.
            Data.Tasks.TaskResults taskResults = new Data.Tasks.TaskResults(connection.NetworkAddress, Data.Tasks.TaskResultCode.TASK_COMPLETED);
            // A null client is reported as APPLICATION_UNAVAILABLE, and no query is made or
            // collection touched.
            Intel.Manageability.WSManagement.IWSManClient wsManClient = GetWsManClient(connection);

            if (wsManClient != null)
            {
                // querySystemInfo fills the caller's systemInfo and must succeed before any device
                // query runs.
                if (querySystemInfo(wsManClient, systemInfo))
                {
                    // The else-if chain runs the media, memory and processor queries in that order
                    // and stops at the first that finds nothing. Collections filled by earlier
                    // steps keep their entries. Example: if memory finds nothing, processors and
                    // network cards are never queried and the result is NO_MEMORY_INFO.
                    if (!GetMediaDeviceInfo(wsManClient, colCdDvdInfo, colHddInfo))
                    {
                        taskResults.ResultCode = Data.Tasks.TaskResultCode.APPLICATION_ERROR;
                        taskResults.ResultDescription = Properties.ResultDescription.Default.NO_MEDIA_DEVICE_INFO;
                    }
                    else if (!GetMemoryInfo(wsManClient, colMemoryInfo))
                    {
                        taskResults.ResultCode = Data.Tasks.TaskResultCode.APPLICATION_ERROR;
                        taskResults.ResultDescription = Properties.ResultDescription.Default.NO_MEMORY_INFO;
                    }
                    else if (!GetProcessorInfo(wsManClient, colProcessorInfo))
                    {
                        taskResults.ResultCode = Data.Tasks.TaskResultCode.APPLICATION_ERROR;
                        taskResults.ResultDescription = Properties.ResultDescription.Default.NO_PROCESSOR_INFO;
                    }
                    else
                    {
                        // Network devices are handled differently: GetNetworkDeviceInfo receives
                        // taskResults itself rather than returning a success flag that this method
                        // checks.
                        GetNetworkDeviceInfo(wsManClient, colNetworkDeviceInfo, taskResults);
                    }
                }
                else
                {
                    taskResults.ResultCode = Data.Tasks.TaskResultCode.APPLICATION_ERROR;
                    taskResults.ResultDescription = Properties.ResultDescription.Default.SYSTEMINFO_ACCESS_ERROR;
                }
            }
            else
            {
                taskResults.ResultCode = Data.Tasks.TaskResultCode.APPLICATION_UNAVAILABLE;
                taskResults.ResultDescription = Properties.ResultDescription.Default.CLIENT_UNAVAILABLE;
            }

            Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.DEBUG, "EXECUT-QHI2", "taskResults : " + taskResults);
            return taskResults;
        }


        // This will help us to get the extra Device info (Model, Size)
        private static bool GetMediaDeviceInfo(Intel.Manageability.WSManagement.IWSManClient wsmanClient, System.Collections.Generic.ICollection<CdDvdInfo> colCdDvdInfo, System.Collections.Generic.ICollection<HddInfo> colHddInfo)
        {
            // Walks from the managed host to each CIM_MediaAccessDevice through CIM_SystemDevice,
            // then to its realizing CIM_PhysicalPackage through CIM_Realizes. Storage-media
            // packages are sorted into optical or disk entries appended to the caller's
            // collections. Returns true once at least one storage-media device is added. Devices
            // with no package, or with another package type, add nothing.
            bool isFound = false;

            Intel.Manageability.Cim.CimReference managedHost = AssociationTraversalTypedUtils.DiscoverManagedHost(wsmanClient);
            if (managedHost != null)
            {
                System.Collections.ObjectModel.Collection<Intel.Manageability.Cim.Typed.CimBase> cimResults = 
                    AssociationTraversalTypedUtils.EnumerateAssociated(
                        wsmanClient,
                        AssociationTraversalTypedUtils.DiscoverManagedHost(wsmanClient),
                    typeof(Intel.Manageability.Cim.Typed.CIM_MediaAccessDevice),
                    typeof(Intel.Manageability.Cim.Typed.CIM_SystemDevice));

                if (cimResults != null)
                {
                    foreach (Intel.Manageability.Cim.Typed.CIM_MediaAccessDevice mediaAccessDevice in cimResults)
                    {
                        System.Collections.ObjectModel.Collection<Intel.Manageability.Cim.Typed.CimBase> realizedResults =
                            AssociationTraversalTypedUtils.EnumerateAssociated(wsmanClient, mediaAccessDevice.Reference,
                                typeof(Intel.Manageability.Cim.Typed.CIM_PhysicalPackage),
                                typeof(Intel.Manageability.Cim.Typed.CIM_Realizes),
                                "Dependent", null);

                        if (realizedResults != null && realizedResults.Count > 0)
                        {
                            // Only the first package associated with a device is examined.
                            Intel.Manageability.Cim.Typed.CIM_PhysicalPackage physicalPackage = (Intel.Manageability.Cim.Typed.CIM_PhysicalPackage)realizedResults[0];
                            // A device whose package type differs from STORAGE_MEDIA_PACKAGE_TYPE
                            // is skipped silently and does not set isFound.
                            if (physicalPackage.PackageType == STORAGE_MEDIA_PACKAGE_TYPE)
                            {
                                if (IsDeviceDVD(mediaAccessDevice, physicalPackage))
                                {
                                    // Device is a CD/DVD.
                                    CdDvdInfo cdRomInfo = new CdDvdInfo();

                                    if (physicalPackage.ModelExist)
                                    {
                                        cdRomInfo.CdDvdModel = physicalPackage.Model.Trim();
                                    }

                                    colCdDvdInfo.Add(cdRomInfo);
                                }
                                else
                                {
                                    // Device is a Disk
                                    HddInfo hddInfo = new HddInfo();

                                    // MaxMediaSize is multiplied by 1000 and then divided by 1024
                                    // three times, using integer division. For example, 500000000
                                    // becomes 500000000000, then 488281250, then 476837, and
                                    // finally 465.
                                    long maxMediaSizeKb = (long)(mediaAccessDevice.MaxMediaSize * 1000) / 1024 / 1024 / 1024;

                                    // HddSize is set only when a model is reported. An entry
                                    // without a model is still added, with its size left at its
                                    // default.
                                    if (physicalPackage.ModelExist)
                                    {
                                        hddInfo.HddModel = physicalPackage.Model.Trim();
                                        hddInfo.HddSize = (int) maxMediaSizeKb;

                                    }
                                    colHddInfo.Add(hddInfo);
                                }

                                isFound = true;
                            }
                        }
                        else
                        {
                            Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.ERROR, "EXECUT-GMD1: Unable to access CIM_PhysicalPackage for host: " + wsmanClient.Connection.Host);
                        }
                    }
                }
                else
                {
                    Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.ERROR, "EXECUT-GMD2: Unable to access CIM_MediaAccessDevice for host: " + wsmanClient.Connection.Host);
                }
            }
            else
            {
                Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.ERROR, "EXECUT-GMD3: Unable to access managed host object on Intel AMT client: " + wsmanClient.Connection.Host);
            }
            return isFound;
        }

        /// <summary>
        /// Returnes the model names of the HDD devices on the client.
        /// </summary>
        /// <param name="wsmanClient"></param>
        /// <returns></returns>
        private static System.Collections.Generic.ICollection<string> GetHDDModelNames(Intel.Manageability.WSManagement.IWSManClient wsmanClient)
        {
            // Uses the same association walk as GetMediaDeviceInfo but keeps only the trimmed
            // model names of non-optical storage-media devices. A missing host or device list is
            // logged, and the method returns an empty list, never null.
            System.Collections.Generic.ICollection<string> hddModelNames = new System.Collections.Generic.List<string>();
            Intel.Manageability.Cim.CimReference managedHost = AssociationTraversalTypedUtils.DiscoverManagedHost(wsmanClient);
            if (managedHost != null)
            {
                System.Collections.ObjectModel.Collection<Intel.Manageability.Cim.Typed.CimBase> cimResults =
                    AssociationTraversalTypedUtils.EnumerateAssociated(
                        wsmanClient,
                        managedHost,
                    typeof(Intel.Manageability.Cim.Typed.CIM_MediaAccessDevice),
                    typeof(Intel.Manageability.Cim.Typed.CIM_SystemDevice));

                if (cimResults != null)
                {
                    foreach (Intel.Manageability.Cim.Typed.CIM_MediaAccessDevice mediaAccessDevice in cimResults)
                    {
                        System.Collections.ObjectModel.Collection<Intel.Manageability.Cim.Typed.CimBase> realizedResults =
                            AssociationTraversalTypedUtils.EnumerateAssociated(wsmanClient, mediaAccessDevice.Reference,
                                typeof(Intel.Manageability.Cim.Typed.CIM_PhysicalPackage),
                                typeof(Intel.Manageability.Cim.Typed.CIM_Realizes),
                                "Dependent", null);

                        if (realizedResults != null && realizedResults.Count > 0)
                        {
                            Intel.Manageability.Cim.Typed.CIM_PhysicalPackage physicalPackage = (Intel.Manageability.Cim.Typed.CIM_PhysicalPackage)realizedResults[0];
                            if (physicalPackage.PackageType == STORAGE_MEDIA_PACKAGE_TYPE)
                            {
                                if (!IsDeviceDVD(mediaAccessDevice, physicalPackage))
                                {
                                    if (physicalPackage.ModelExist)
                                    {
                                        hddModelNames.Add(physicalPackage.Model.Trim());
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.ERROR, "EXECUT-GHN1: Unable to access CIM_MediaAccessDevice for host: " + wsmanClient.Connection.Host);
                }

            }
            else
            {
                Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.ERROR, "EXECUT-GHN2: Unable to access managed host object on Intel AMT client: " + wsmanClient.Connection.Host);
            }

            return hddModelNames;

        }

        /// <summary>
        /// Contains here is a case-sensitive ordinal match on MEDIA_DEVICE_DVD. The size test
        /// applies only when MaxMediaSize is reported, so a device with neither a matching model
        /// nor a reported size is classed as a disk.
        /// </summary>
        private static bool IsDeviceDVD(Intel.Manageability.Cim.Typed.CIM_MediaAccessDevice device, Intel.Manageability.Cim.Typed.CIM_PhysicalPackage physicalPackage)
        {
            // The model names a DVD, or the reported media size is below the minimum HDD size
            return (physicalPackage.ModelExist && physicalPackage.Model.Contains(MEDIA_DEVICE_DVD)) ||
                    ( device.MaxMediaSizeExist && device.MaxMediaSize < Properties.Settings.Default.MIN_HDD_SIZE);
                    
        }
       
        /// <summary>
        /// Walks from the managed host to each CIM_Memory through CIM_SystemDevice, then to every
        /// CIM_PhysicalMemory realizing it through CIM_Realizes. One MemoryInfo is added for each
        /// CIM_PhysicalMemory instance, and the method returns true if at least one was added.
        /// </summary>
        private static bool GetMemoryInfo(Intel.Manageability.WSManagement.IWSManClient wsmanClient, System.Collections.Generic.ICollection<MemoryInfo> colMemoryInfo)
        {
            bool isFound = false;

            System.Collections.ObjectModel.Collection<Intel.Manageability.Cim.Typed.CimBase> memoryResults =
                AssociationTraversalTypedUtils.EnumerateAssociated(wsmanClient,
                    AssociationTraversalTypedUtils.DiscoverManagedHost(wsmanClient),
                    typeof(Intel.Manageability.Cim.Typed.CIM_Memory),
                    typeof(Intel.Manageability.Cim.Typed.CIM_SystemDevice));

            if (memoryResults != null)
            {
                foreach (Intel.Manageability.Cim.Typed.CIM_Memory device in memoryResults)
                {
                    System.Collections.ObjectModel.Collection<Intel.Manageability.Cim.Typed.CimBase> physicalResults =
                        AssociationTraversalTypedUtils.EnumerateAssociated(wsmanClient, device.Reference,
                            typeof(Intel.Manageability.Cim.Typed.CIM_PhysicalMemory),
                            typeof(Intel.Manageability.Cim.Typed.CIM_Realizes));

                    if (physicalResults != null)
                    {
                        foreach (Intel.Manageability.Cim.Typed.CimBase phyisicalDevice in physicalResults)
                        {
                            Intel.Manageability.Cim.Typed.CIM_PhysicalMemory physicalMemory = (Intel.Manageability.Cim.Typed.CIM_PhysicalMemory)phyisicalDevice;
                            MemoryInfo memInfo = new MemoryInfo();

                            if (physicalMemory.CapacityExist)
                            {
                                // Capacity is divided by 1024 twice, so 8589934592 becomes 8192.
                                // Fields that an instance does not report stay at their defaults.
                                memInfo.MemorySize = (int) ((long)physicalMemory.Capacity/1024/1024);
                            }


                            if (physicalMemory.SpeedExist)
                            {
                                memInfo.MemorySpeed = (int) physicalMemory.Speed;
                            }

                            if (physicalMemory.MemoryTypeExist)
                            {
                                // Enum.ToObject does not check that the number is a defined
                                // MemoryType member, so an unlisted code still produces a
                                // MemoryType value.
                                memInfo.memoryType = (Defs.MemoryType) Enum.ToObject(typeof (Defs.MemoryType), physicalMemory.MemoryType); //memroy type are enums updated to int types
                            }

                            colMemoryInfo.Add(memInfo);
                            isFound = true;
                        }
                    }
                    else
                    {
                        Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.ERROR, "EXECUT-GMI1: Unable to access CIM_PhysicalMemory for host: " + wsmanClient.Connection.Host);
                    }
                }
            }
            else
            {
                Torritix.CommonFramework.Logging.Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.ERROR, "EXECUT-GMI2: Unable to access CIM_Memory for host: " + wsmanClient.Connection.Host);
            }
            return isFound;
        }
     }
}
