/*
 * Locates CIM endpoint references on an Intel AMT device over WS-Management and walks CIM
 * associations outward from a given reference. The discovery methods enumerate CIM_ComputerSystem
 * or CIM_RegisteredProfile and build a CimReference from key values with CreateCimReferenceObject.
 * DiscoverManagedHost then follows CIM_ElementConformsToProfile through GetAssociated. The public
 * EnumerateAssociated and EnumerateAssociations overloads funnel into two private Impl methods,
 * which set a filter and request objects together with their EPRs. An optional property list is
 * applied afterwards by GetObjectsByResultPropertyList. Failures are logged and come back as null
 * collections or as pairs built from nulls, never as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using Torritix.CommonFramework.Logging;
using Intel.Manageability.Cim;
using Intel.Manageability.Cim.Untyped;
using Intel.Manageability.WSManagement;

namespace Torritix.Command.vProOutOfBand.Execution.AMTUtils
{
    public class AssociationTraversalUntypedUtils
    {
        // Constants
        private const string RESOURCE_URI_PREFIX_CIM = "http://schemas.dmtf.org/wbem/wscim/1/cim-schema/2/";

        /// <summary>
        /// WS-Addressing namespace passed as the address of every CimReference that
        /// CreateCimReferenceObject builds.
        /// </summary>
        private const string REFERNCE_ADDRESS = "http://schemas.xmlsoap.org/ws/2004/08/addressing";

        private const string NO_INSTANCES_EXCEPTION = "No instance found.";
        private const string REQUIRED_PARAMETER_MISSING_EXCEPTION = "Reference parameter is missing.";
        private const string GET_FAILURE_EXCEPTION = "More than one instance found.";
        /// <summary>
        /// Together with DMTF_ORGANIZATION, this selects the base desktop/mobile profile in
        /// DiscoverManagedHost; both are matched by exact, case-sensitive string equality against
        /// the first value of each field.
        /// </summary>
        private const string DESKTOP_MOBILE_REGISTERED_NAME = "Base Desktop and Mobile";
        private const string DMTF_ORGANIZATION = "2";

        // Fields
        private static Uri referenceUri = new Uri("http://schemas.dmtf.org/wbem/wscim/1/*");

        ////
        //// Static methods
        ////

        public static CimReference DiscoverIntelAMT(IWSManClient wsmanClient)
        {
            CimObjectReferencePair csop;
            // The single key Name serves twice: it is passed to the enumeration and it is the key
            // set of the returned reference.
            CimObject.CimKeys keysMissing = new CimObject.CimKeys();
            keysMissing.SetOrAddKey("Name", "Intel(r) AMT");

            try
            {
                // If the enumeration yields an empty collection, indexing [0] below throws; that
                // exception, like any failure of Enumerate itself, lands in the catch and becomes
                // a null return.
                Collection<CimObject> cimObjectList = CimObject.Enumerate(wsmanClient, new Uri(RESOURCE_URI_PREFIX_CIM + "CIM_ComputerSystem"), keysMissing);

                // Return the 1st instance
                CimReference cimReference = CreateCimReferenceObject(keysMissing, "CIM_ComputerSystem");
                // The reference is built from the Name key alone, not from the enumerated object;
                // the object only goes into the pair, and only the reference is returned.
                csop = new CimObjectReferencePair(cimObjectList[0], cimReference);
            }
            catch
            {
                // The bare catch treats every exception as "system unavailable" and logs it at
                // Debug level rather than Error.
                Log.Write(LogLevelEnum.Debug, "AMTUTI-DIB1: SYSTEM IS UNAVAILABLE (no instances of CIM_ComputerSystem found)");
                return null;
            }

            return csop.cimReference;
        }

        /// <summary>
        /// Finds the computer system that conforms to the highest-versioned "Base Desktop and
        /// Mobile" DMTF profile, and returns its reference or null.
        /// </summary>
        public static CimReference DiscoverManagedHost(IWSManClient wsmanClient)
        {
            Collection<CimObject> cimObjectList = null;
            try
            {
                cimObjectList = CimObject.Enumerate(wsmanClient, new Uri(RESOURCE_URI_PREFIX_CIM + "CIM_RegisteredProfile"));
            }
            catch (Exception e)
            {
                // Resetting to null sends control past the count check to the final "no instances"
                // log and null return.
                cimObjectList = null;
                Log.Write(LogLevelEnum.Error, e, "AMTUTI-DMH1:");
            }

            if ((cimObjectList != null) && (cimObjectList.Count > 0))
            {
                //the first RegisteredProfile with RegisteredName = "Base Desktop and Mobile" and RegisteredOrganization="2" (DMTF Organization)
                Collection<CimObject> BaseDMProfilesCollection = new Collection<CimObject>();
                foreach (CimObject cimObject in cimObjectList)
                {
                    if ((cimObject.GetField("RegisteredName")[0] == DESKTOP_MOBILE_REGISTERED_NAME) && (cimObject.GetField("RegisteredOrganization")[0] == DMTF_ORGANIZATION))
                    {
                        BaseDMProfilesCollection.Add(cimObject);
                    }
                }

                if (BaseDMProfilesCollection.Count > 0)
                {
                    // The first matching profile is the starting candidate, so a single match is
                    // used even if its version fails the pattern below.
                    CimObject requestedCimObject = BaseDMProfilesCollection[0];
                    foreach (CimObject cimObject in BaseDMProfilesCollection)
                    {
                        // The pattern is not anchored and 1* may match zero characters, so "1.0.0"
                        // matches and so does "2.6.1"; any text holding a dot, optional digits,
                        // then another dot passes.
                        bool match = Regex.IsMatch(cimObject.GetField("RegisteredVersion")[0], "1*[.][0-9]*[.][0-9]*");
                        // The comparison is by characters, not by number: "1.2.0" replaces
                        // "1.0.0", but "1.10.0" does not replace "1.9.0", because '1' sorts before
                        // '9'.
                        if ((match == true) && (string.Compare(cimObject.GetField("RegisteredVersion")[0], requestedCimObject.GetField("RegisteredVersion")[0]) > 0))
                        {
                            requestedCimObject = cimObject;
                        }
                    }

                    CimObject.CimKeys keys = new CimObject.CimKeys();
                    // The profile reference is keyed by InstanceID only.
                    keys.cimKeys.Add(new Key("InstanceID", requestedCimObject.GetField("InstanceID")[0]));

                    CimReference cimReference = CreateCimReferenceObject(keys, "CIM_RegisteredProfile");

                    try
                    {
                        // The profile plays the ConformantStandard role and the far end the
                        // ManagedElement role. If nothing is found, GetAssociated returns a pair
                        // built from nulls, so this can return null without reaching the catch.
                        CimObjectReferencePair csop = GetAssociated(wsmanClient, cimReference, "CIM_ComputerSystem", "CIM_ElementConformsToProfile", "ConformantStandard", "ManagedElement");
                        return csop.cimReference;
                    }
                    catch (Exception e)
                    {
                        Log.Write(LogLevelEnum.Error, e, "AMTUTI-DMH3");
                        return null;
                    }
                }
                else
                {
                    // Profiles exist, but none is both "Base Desktop and Mobile" and
                    // DMTF-registered.
                    Log.Write(LogLevelEnum.Error, "AMTUTI-DMH4: No desktop/mobile instances found for host: " + wsmanClient.Connection.Host);
                    return null;
                }
            }

            // Reached when the enumeration threw or returned no profiles.
            Log.Write(LogLevelEnum.Error, "AMTUTI-DMH5: No instances of CIM_RegisteredProfile found for host: " + wsmanClient.Connection.Host);
            return null;
        }

        public static Collection<CimObjectReferencePair> EnumerateAssociated(IWSManClient wsmanClient, CimReference EPR, string resultClass, string associationClass)
        {
            // Passes null for both role and resultRole and no property list, so every associated
            // instance of resultClass is returned.
            return EnumerateAssociated(wsmanClient, EPR, resultClass, associationClass, null, null);
        }

        public static Collection<CimObjectReferencePair> EnumerateAssociated(IWSManClient wsmanClient, CimReference EPR, string resultClass, string associationClass, List<KeyValuePair<string, string>> propertyList)
        {
            return EnumerateAssociated(wsmanClient, EPR, resultClass, associationClass, null, null, propertyList);
        }

        public static Collection<CimObjectReferencePair> EnumerateAssociated(IWSManClient wsmanClient, CimReference EPR, string resultClass, string associationClass, string role, string resultRole)
        {
            Collection<CimObjectReferencePair> ret = EnumerateAssociatedImpl(wsmanClient, EPR, resultClass, associationClass, role, resultRole);

            return ret;
        }

        public static Collection<CimObjectReferencePair> EnumerateAssociated(IWSManClient wsmanClient, CimReference EPR, string resultClass, string associationClass, string role, string resultRole, List<KeyValuePair<string, string>> propertyList)
        {
            // Performs an enumeration on all of the associations of a certain class for a specific instance of a CIM object (EPR)
            // If a property list is passed in, it specifies which objects of all associations to return
            // Otherwise, all associations are returned
            Collection<CimObjectReferencePair> associationList = EnumerateAssociatedImpl(wsmanClient, EPR, resultClass, associationClass, role, resultRole);
            // EnumerateAssociatedImpl returns null only from its catch, so null here means the
            // enumeration failed, not that nothing was found.
            if (associationList != null)
            {
                if (propertyList == null)
                {
                    return associationList;
                }
                else
                {
                    // A non-null but empty propertyList keeps every pair, because no property can
                    // fail to match.
                    return GetObjectsByResultPropertyList(associationList, propertyList);
                }
            }
            return null;
        }

        // Enumerates all sources that the specified ManagedElement is associated to
        public static Collection<CimObjectReferencePair> EnumerateAssociations(IWSManClient wsmanClient, CimReference EPR, string resultClass)
        {
            // The (string)null cast picks the role overload; a bare null would fit both the string
            // and the List parameter.
            return EnumerateAssociations(wsmanClient, EPR, resultClass, (string)null);
        }

        // Enumerates all sources that the specified ManagedElement is associated to
        // The returned source is only returned if it matches the format in the passed in property list
        public static Collection<CimObjectReferencePair> EnumerateAssociations(IWSManClient wsmanClient, CimReference EPR, string resultClass, List<KeyValuePair<string, string>> propertyList)
        {
            return EnumerateAssociations(wsmanClient, EPR, resultClass, null, propertyList);
        }

        // Enumerates all sources that the specified ManagedElement is associated to
        public static Collection<CimObjectReferencePair> EnumerateAssociations(IWSManClient wsmanClient, CimReference EPR, string resultClass, string role)
        {
            return EnumerateAssociationImpl(wsmanClient, EPR, resultClass, role);
        }

        // Performs an enumeration on all of the associations of a certain class for a specific instance of a CIM object (EPR)
        // If a property list is passed in, it specifies which objects of all associations to return
        // Otherwise, all associations are returned
        public static Collection<CimObjectReferencePair> EnumerateAssociations(IWSManClient wsmanClient, CimReference EPR, string resultClass, string role, List<KeyValuePair<string, string>> propertyList)
        {
            Collection<CimObjectReferencePair> associationList = EnumerateAssociationImpl(wsmanClient, EPR, resultClass, role);
            if (associationList != null)
            {
                if (propertyList == null)
                {
                    return associationList;
                }
                else
                {
                    return GetObjectsByResultPropertyList(associationList, propertyList);
                }
            }
            return null;
        }

        public static CimObjectReferencePair GetAssociated(IWSManClient wsmanClient, CimReference EPR, string resultClass, string associationClass)
        {
            return GetAssociated(wsmanClient, EPR, resultClass, associationClass, null, null);
        }

        // Returns the first association between a certain instance of an object and an associated class
        public static CimObjectReferencePair GetAssociated(IWSManClient wsmanClient, CimReference EPR, string resultClass, string associationClass, string role, string resultRole)
        {
            // Uses the overload without a property list, so no result filtering happens.
            Collection<CimObjectReferencePair> associations = EnumerateAssociated(wsmanClient, EPR, resultClass, associationClass, role, resultRole);
            if (associations == null || associations.Count == 0)
            {
                Log.Write(LogLevelEnum.Error, "AMTUTI-GAT1: No instances of found of type: " + resultClass);
                // Returns a pair built from two nulls rather than null, so callers must check the
                // pair's members instead of the pair.
                return new CimObjectReferencePair(null, null);
            }
            // Only the first result in enumeration order is returned; any others are ignored.
            return associations[0];
        }

        // Gets a certain association from an object (EPR)
        public static CimObjectReferencePair GetAssociation(IWSManClient wsmanClient, CimReference EPR, string resultClass)
        {
            return GetAssociation(wsmanClient, EPR, resultClass, null);
        }

        // Gets a certain association from an object (EPR)
        public static CimObjectReferencePair GetAssociation(IWSManClient wsmanClient, CimReference EPR, string resultClass, string role)
        {
            Collection<CimObjectReferencePair> associations = EnumerateAssociations(wsmanClient, EPR, resultClass, role);
            if (associations == null || associations.Count == 0)
            {
                Log.Write(LogLevelEnum.Error, "AMTUTI-GAS1: No instances found of type: " + resultClass);
                return new CimObjectReferencePair(null, null);
            }
            return associations[0];
        }

        /// <summary>
        /// Asks for the objects at the far end of associationClass from EPR, each paired with its
        /// own EPR; a null associationClass, role or resultRole passes straight into the filter.
        /// </summary>
        private static Collection<CimObjectReferencePair> EnumerateAssociatedImpl(IWSManClient wsmanClient, CimReference EPR, string resultClass, string associationClass, string role, string resultRole)
        {
            EnumerationOptions enumOptions = new EnumerationOptions();
            enumOptions.EnumMode = EnumerationOptions.EnumerationMode.EnumerateObjectAndEPR;
            enumOptions.Filter = new AssociatedFilter(EPR, resultClass, role, null, associationClass, resultRole);
            try
            {
                return CimObject.Enumerate(wsmanClient, enumOptions);
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Error, e, "AMTUTI-EAI1");
                return null;
            }
        }

        /// <summary>
        /// Uses AssociationFilter rather than AssociatedFilter and passes no association or
        /// result-role argument, so resultClass and role go to a different filter type than in
        /// EnumerateAssociatedImpl.
        /// </summary>
        private static Collection<CimObjectReferencePair> EnumerateAssociationImpl(IWSManClient wsmanClient, CimReference EPR, string resultClass, string role)
        {
            EnumerationOptions enumOptions = new EnumerationOptions();
            enumOptions.EnumMode = EnumerationOptions.EnumerationMode.EnumerateObjectAndEPR;
            enumOptions.Filter = new AssociationFilter(EPR, resultClass, role, null);

            try
            {
                return CimObject.Enumerate(wsmanClient, enumOptions);
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Error, e, "AMTUTI-EAI2");
                return null;
            }
        }

        /// <summary>
        /// Both the selector set and the reference use prefix plus class name as the resource URI;
        /// "CIM_ComputerSystem", for example, becomes the cim-schema/2/CIM_ComputerSystem URI, and
        /// the keys become the selectors.
        /// </summary>
        private static CimReference CreateCimReferenceObject(CimObject.CimKeys keys, string className)
        {
            ReferenceParameters referenceParameters = new ReferenceParameters(RESOURCE_URI_PREFIX_CIM + className, keys.cimKeys);
            return new CimReference("EndpointReference", RESOURCE_URI_PREFIX_CIM + className, REFERNCE_ADDRESS, referenceParameters);
        }

        /// <summary>
        /// A pair is kept only if every listed property is present and its first value equals the
        /// wanted value exactly. For example, [("ElementName","X")] keeps the pairs whose
        /// ElementName[0] is "X" and drops those where it differs or is missing. The input
        /// collection is left unchanged.
        /// </summary>
        private static Collection<CimObjectReferencePair> GetObjectsByResultPropertyList(Collection<CimObjectReferencePair> objCollection, List<KeyValuePair<string, string>> propertyList)
        {
            // Loops through all of the objects and returns the comparison of all of them
            Collection<CimObjectReferencePair> newObjCollection = new Collection<CimObjectReferencePair>();
            bool måtcher;

            foreach (CimObjectReferencePair obj in objCollection)
            {
                måtcher = true;
                foreach (KeyValuePair<string, string> propertyToMatch in propertyList)
                {
                    // ContainsField is checked first, so GetField runs only for fields that are
                    // present; after a mismatch the loop keeps checking the remaining properties,
                    // but the result is the same.
                    if (!obj.cimObject.ContainsField(propertyToMatch.Key) || !obj.cimObject.GetField(propertyToMatch.Key)[0].Equals(propertyToMatch.Value))
                    {
                        måtcher = false;
                    }
                }
                if (måtcher == true)
                {
                    newObjCollection.Add(obj);
                }
            }
            return newObjCollection;
        }
    }
}
