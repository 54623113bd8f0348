// STAND-IN for Intel's AMT SDK (Intel.Manageability.*): the types and members that 002 and 004
// call, written from those calls. Every request is answered by the simulated AMT client of the
// connection's host (SimulatedClient); nothing goes over the network.
namespace Intel.Manageability.WSManagement
{
    using System;
    using Intel.Manageability.Simulation;

    public class WSManException : Exception
    {
        public WSManException(string message)
            : base(message)
        {
        }
    }

    public class WSManConnection
    {
        public string Host { get; set; }
    }

    public interface IWSManClient
    {
        WSManConnection Connection { get; }

        SimulatedClient Client { get; }
    }

    /// <summary>
    /// A WS-Management client of one host; each request reads the host's simulated client and
    /// checks the credentials.
    /// </summary>
    public class DotNetWSManClient : IWSManClient
    {
        private readonly string username;
        private readonly string password;

        /// <summary>
        /// This stub ignores secure, kerberos, certificate and proxy, unlike the SDK, where they
        /// choose TLS, Kerberos authentication, a client certificate and a proxy for the
        /// connection.
        /// </summary>
        public DotNetWSManClient(string host, string username, string password, bool secure, bool kerberos, string certificate, object proxy)
        {
            this.Connection = new WSManConnection { Host = host };
            this.username = username;
            this.password = password;
        }

        public WSManConnection Connection { get; private set; }

        public SimulatedClient Client
        {
            get { return SimulatedClient.Connect(this.Connection.Host, this.username, this.password); }
        }
    }

    public class EnumerationOptions
    {
        public enum EnumerationMode
        {
            EnumerateObject,
            EnumerateEPR,
            EnumerateObjectAndEPR
        }

        public EnumerationMode EnumMode { get; set; }

        public object Filter { get; set; }
    }

    /// <summary>
    /// The instances associated with a reference.
    /// </summary>
    public class AssociatedFilter
    {
        /// <summary>
        /// This stub drops includeResultProperty, unlike WS-Management, where the filter sends it
        /// so that only the listed properties are returned.
        /// </summary>
        public AssociatedFilter(Intel.Manageability.Cim.CimReference reference, string resultClass, string role, string[] includeResultProperty, string associationClass, string resultRole)
        {
            this.Reference = reference;
            this.ResultClass = resultClass;
            this.Role = role;
            this.AssociationClass = associationClass;
            this.ResultRole = resultRole;
        }

        public Intel.Manageability.Cim.CimReference Reference { get; private set; }
        public string ResultClass { get; private set; }
        public string Role { get; private set; }
        public string AssociationClass { get; private set; }
        public string ResultRole { get; private set; }
    }

    /// <summary>
    /// The association instances that point at a reference.
    /// </summary>
    public class AssociationFilter
    {
        /// <summary>
        /// This stub also drops includeResultProperty here, where WS-Management uses it to limit
        /// the returned properties.
        /// </summary>
        public AssociationFilter(Intel.Manageability.Cim.CimReference reference, string resultClass, string role, string[] includeResultProperty)
        {
            this.Reference = reference;
            this.ResultClass = resultClass;
            this.Role = role;
        }

        public Intel.Manageability.Cim.CimReference Reference { get; private set; }
        public string ResultClass { get; private set; }
        public string Role { get; private set; }
    }
}

namespace Intel.Manageability.Cim
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Intel.Manageability.Simulation;

    public class Key
    {
        public Key(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }
    }

    public class ReferenceParameters
    {
        public ReferenceParameters(string resourceUri, List<Key> keys)
        {
            this.ResourceURI = resourceUri;
            this.Keys = keys ?? new List<Key>();
        }

        public string ResourceURI { get; private set; }

        public List<Key> Keys { get; private set; }
    }

    /// <summary>
    /// An endpoint reference to a CIM instance.
    /// </summary>
    public class CimReference
    {
        public ReferenceParameters referenceParameters;

        public CimReference(string elementName, string ns, string address, ReferenceParameters referenceParameters)
        {
            this.referenceParameters = referenceParameters;
        }

        internal CimReference(SimReference reference)
            : this("EndpointReference", null, SimReference.ADDRESS, new ReferenceParameters(reference.ResourceUri, reference.Selectors.Select(s => new Key(s.Key, s.Value)).ToList()))
        {
        }

        internal SimReference ToSim()
        {
            return new SimReference(this.referenceParameters.ResourceURI, this.referenceParameters.Keys.Select(k => new KeyValuePair<string, string>(k.Name, k.Value)).ToList());
        }

        public string Serialize(bool withHeader)
        {
            return this.ToSim().Serialize();
        }
    }

    /// <summary>
    /// A CIM datetime.
    /// </summary>
    public class CimDateTime
    {
        public CimDateTime(DateTime value)
        {
            this.Years = value.Year;
            this.Months = value.Month;
            this.Days = value.Day;
            this.Hours = value.Hour;
            this.Minutes = value.Minute;
            this.Seconds = value.Second;
        }

        public int Years { get; private set; }
        public int Months { get; private set; }
        public int Days { get; private set; }
        public int Hours { get; private set; }
        public int Minutes { get; private set; }
        public int Seconds { get; private set; }

        public static CimDateTime Parse(string text)
        {
            return new CimDateTime(DateTime.Parse(text, System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}

namespace Intel.Manageability.Cim.Untyped
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Intel.Manageability.Cim;
    using Intel.Manageability.Simulation;
    using Intel.Manageability.WSManagement;

    public class CimObjectReferencePair
    {
        public CimObject cimObject;
        public CimReference cimReference;

        public CimObjectReferencePair(CimObject cimObject, CimReference cimReference)
        {
            this.cimObject = cimObject;
            this.cimReference = cimReference;
        }
    }

    /// <summary>
    /// Named values, as method parameters.
    /// </summary>
    public class CimParams
    {
        internal readonly Dictionary<string, string[]> Fields = new Dictionary<string, string[]>();

        public CimParams(string xmlNamespace)
        {
            this.XmlNamespace = xmlNamespace;
        }

        public string XmlNamespace { get; private set; }

        public void SetOrAddField(string name, string[] value)
        {
            this.Fields[name] = (string[])value.Clone();
        }

        public void SetOrAddField(string name, string value)
        {
            this.Fields[name] = new[] { value };
        }

        public bool ContainsField(string name)
        {
            return this.Fields.ContainsKey(name);
        }

        public string[] GetField(string name)
        {
            string[] value;
            return this.Fields.TryGetValue(name, out value) ? value : null;
        }
    }

    /// <summary>
    /// A CIM instance read by class name, with its fields as text.
    /// </summary>
    public class CimObject : CimParams
    {
        public class CimKeys
        {
            public List<Key> cimKeys = new List<Key>();

            public void SetOrAddKey(string name, string value)
            {
                this.cimKeys.RemoveAll(k => k.Name == name);
                this.cimKeys.Add(new Key(name, value));
            }

            internal IEnumerable<KeyValuePair<string, string>> Pairs
            {
                get { return this.cimKeys.Select(k => new KeyValuePair<string, string>(k.Name, k.Value)); }
            }
        }

        private readonly IWSManClient client;
        private readonly string className;

        internal CimObject(IWSManClient client, SimulatedClient sim, SimInstance instance)
            : base(SimulatedClient.ResourceUri(instance.ClassName))
        {
            this.client = client;
            this.className = instance.ClassName;
            foreach (string name in instance.Fields.Keys.Concat(instance.Refs.Keys))
            {
                this.Fields[name] = sim.FieldOf(instance, name);
            }
        }

        public static Collection<CimObject> Enumerate(IWSManClient client, Uri resourceUri)
        {
            return Enumerate(client, resourceUri, new CimKeys());
        }

        public static Collection<CimObject> Enumerate(IWSManClient client, Uri resourceUri, CimKeys keys)
        {
            SimulatedClient sim = client.Client;
            return new Collection<CimObject>(sim.Find(SimulatedClient.ClassOf(resourceUri.ToString()), keys.Pairs).Select(i => new CimObject(client, sim, i)).ToList());
        }

        /// <summary>
        /// This stub never reads options.EnumMode, so every pair carries both the object and its
        /// reference, unlike WS-Management, where EnumerateEPR returns only references.
        /// </summary>
        public static Collection<CimObjectReferencePair> Enumerate(IWSManClient client, EnumerationOptions options)
        {
            SimulatedClient sim = client.Client;
            IEnumerable<SimInstance> found;
            AssociatedFilter associated = options.Filter as AssociatedFilter;
            if (associated != null)
            {
                found = sim.Associated(sim.ResolveOne(associated.Reference.ToSim()), associated.AssociationClass, associated.ResultClass, associated.Role, associated.ResultRole).Select(t => t.Item2);
            }
            else
            {
                AssociationFilter association = (AssociationFilter)options.Filter;
                found = sim.Associated(sim.ResolveOne(association.Reference.ToSim()), association.ResultClass, null, association.Role, null).Select(t => t.Item1);
            }

            return new Collection<CimObjectReferencePair>(found.Distinct().Select(i => new CimObjectReferencePair(new CimObject(client, sim, i), new CimReference(sim.ReferenceOf(i)))).ToList());
        }

        /// <summary>
        /// Writes the fields back to the instance the keys select.
        /// </summary>
        public void Put(CimKeys keys)
        {
            SimulatedClient sim = this.client.Client;
            SimInstance instance = sim.Find(this.className, keys.Pairs).First();
            foreach (KeyValuePair<string, string[]> field in this.Fields.Where(f => !instance.Refs.ContainsKey(f.Key)))
            {
                instance.Fields[field.Key] = field.Value;
            }

            sim.Save();
        }

        public uint Invoke(string method, CimKeys selectors, CimParams input, out CimParams output)
        {
            SimulatedClient sim = this.client.Client;
            output = new CimParams(this.XmlNamespace);
            return sim.Invoke(sim.Find(this.className, selectors.Pairs).First(), method, input.Fields, output.Fields);
        }
    }
}
