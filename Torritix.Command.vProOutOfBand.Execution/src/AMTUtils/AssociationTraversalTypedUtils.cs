using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Torritix.CommonFramework.Logging;
using Intel.Manageability.Cim;
using Intel.Manageability.Cim.Typed;
using Intel.Manageability.Cim.Untyped;
using Intel.Manageability.WSManagement;

namespace Torritix.Command.vProOutOfBand.Execution.AMTUtils
{
    /// <summary>
    /// The typed twin of AssociationTraversalUntypedUtils: the same traversals, answered with
    /// typed CIM objects (of the instance's own class where it is a subclass of the one asked for).
    /// </summary>
    public class AssociationTraversalTypedUtils
    {
        private const string INTEL_AMT = "Intel(r) AMT";

        /// <summary>
        /// The reference of the Intel AMT computer system, or null; filter then holds why (an
        /// authentication failure contains "401").
        /// </summary>
        public static CimReference DiscoverIntelAMT(IWSManClient wsmanClient, out string filter)
        {
            filter = String.Empty;
            try
            {
                CIM_ComputerSystem.CimKeys keys = new CIM_ComputerSystem.CimKeys();
                keys.Name = INTEL_AMT;
                Collection<CIM_ComputerSystem> computerSystems = CIM_ComputerSystem.Enumerate(wsmanClient, keys);
                if (computerSystems.Count > 0)
                {
                    return computerSystems[0].Reference;
                }

                filter = "No instances of CIM_ComputerSystem found";
            }
            catch (Exception e)
            {
                filter = e.Message;
                Log.Write(LogLevelEnum.Debug, "AMTUTT-DIB1: SYSTEM IS UNAVAILABLE: " + e.Message);
            }

            return null;
        }

        public static CimReference DiscoverManagedHost(IWSManClient wsmanClient)
        {
            return AssociationTraversalUntypedUtils.DiscoverManagedHost(wsmanClient);
        }

        public static Collection<CimBase> EnumerateAssociated(IWSManClient wsmanClient, CimReference EPR, Type resultClass, Type associationClass)
        {
            return EnumerateAssociated(wsmanClient, EPR, resultClass, associationClass, null, null);
        }

        public static Collection<CimBase> EnumerateAssociated(IWSManClient wsmanClient, CimReference EPR, Type resultClass, Type associationClass, string role)
        {
            return EnumerateAssociated(wsmanClient, EPR, resultClass, associationClass, role, null);
        }

        public static Collection<CimBase> EnumerateAssociated(IWSManClient wsmanClient, CimReference EPR, Type resultClass, Type associationClass, string role, string resultRole)
        {
            if (EPR == null)
            {
                return null;
            }

            return ToTyped(wsmanClient, resultClass, AssociationTraversalUntypedUtils.EnumerateAssociated(wsmanClient, EPR, resultClass.Name, associationClass.Name, role, resultRole));
        }

        public static Collection<CimBase> EnumerateAssociations(IWSManClient wsmanClient, CimReference EPR, Type resultClass)
        {
            if (EPR == null)
            {
                return null;
            }

            return ToTyped(wsmanClient, resultClass, AssociationTraversalUntypedUtils.EnumerateAssociations(wsmanClient, EPR, resultClass.Name));
        }

        public static CimBase GetAssociated(IWSManClient wsmanClient, CimReference EPR, Type resultClass, Type associationClass)
        {
            Collection<CimBase> associated = EnumerateAssociated(wsmanClient, EPR, resultClass, associationClass);
            return associated == null ? null : associated.FirstOrDefault();
        }

        public static CimBase GetAssociation(IWSManClient wsmanClient, CimReference EPR, Type resultClass)
        {
            Collection<CimBase> associations = EnumerateAssociations(wsmanClient, EPR, resultClass);
            return associations == null ? null : associations.FirstOrDefault();
        }

        private static Collection<CimBase> ToTyped(IWSManClient wsmanClient, Type resultClass, Collection<CimObjectReferencePair> pairs)
        {
            if (pairs == null)
            {
                return null;
            }

            Collection<CimBase> typed = new Collection<CimBase>();
            foreach (CimObjectReferencePair pair in pairs)
            {
                string resourceUri = pair.cimReference.referenceParameters.ResourceURI;
                Type type = resultClass.Assembly.GetType(resultClass.Namespace + "." + resourceUri.Substring(resourceUri.LastIndexOf('/') + 1)) ?? resultClass;
                CimBase instance = (CimBase)Activator.CreateInstance(type, wsmanClient);
                instance.Get(pair.cimReference);
                typed.Add(instance);
            }

            return typed;
        }
    }
}
