// STAND-IN for Intel's AMT SDK (Intel.Management.Wsman) and the AMT firmware of each client.
// Written from the project's calls only. A connection talks to the simulated AMT client of its
// address (SimulatedClient), not to a device.
namespace Intel.Management.Wsman
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security;
    using System.Text;
    using System.Text.RegularExpressions;
    using Intel.Manageability.Simulation;

    /// <summary>
    /// A WS-Management connection to one AMT client.
    /// </summary>
    public interface IWsmanConnection
    {
        string Address { get; set; }

        string Username { get; set; }

        string Password { get; set; }

        string AuthenticationScheme { get; set; }

        IManagedReference NewReference(string resource);

        void Close();
    }

    public interface IManagedReference
    {
        void AddSelector(string name, object value);

        IWsmanEnumeration Enumerate(string filterDialect, object filter);

        IManagedInstance CreateMethodInput(string method);

        IManagedInstance InvokeMethod(IManagedInstance input);
    }

    public interface IManagedInstance
    {
        string Xml { get; }

        IWsmanItem GetProperty(string name);

        void SetProperty(string name, object value);

        void AddProperty(string name, object value);
    }

    public interface IWsmanItem
    {
        IManagedInstance Object { get; }

        bool IsA(string className);
    }

    public interface IWsmanEnumeration : IEnumerable
    {
    }

    public class WsmanConnection : IWsmanConnection
    {
        public string Address { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string AuthenticationScheme { get; set; }

        internal SimulatedClient Client
        {
            get { return SimulatedClient.Connect(new Uri(this.Address).Host, this.Username, this.Password); }
        }

        /// <summary>
        /// A class name, or "SELECT * FROM class WHERE key='value' [AND ...]".
        /// </summary>
        public IManagedReference NewReference(string resource)
        {
            Match query = Regex.Match(resource, @"^\s*SELECT\s+\*\s+FROM\s+(\w+)(?:\s+WHERE\s+(.*))?$", RegexOptions.IgnoreCase);
            ManagedReference reference = new ManagedReference(this, query.Success ? query.Groups[1].Value : resource.Trim());
            if (query.Success && query.Groups[2].Success)
            {
                foreach (Match condition in Regex.Matches(query.Groups[2].Value, @"(\w+)\s*=\s*'([^']*)'"))
                {
                    reference.AddSelector(condition.Groups[1].Value, condition.Groups[2].Value);
                }
            }

            return reference;
        }

        public void Close()
        {
        }
    }

    internal class ManagedReference : IManagedReference
    {
        internal readonly WsmanConnection Connection;
        internal readonly string ClassName;
        internal readonly List<KeyValuePair<string, string>> Selectors = new List<KeyValuePair<string, string>>();

        public ManagedReference(WsmanConnection connection, string className)
        {
            this.Connection = connection;
            this.ClassName = className;
        }

        internal static string Text(SimulatedClient client, object value)
        {
            ManagedReference reference = value as ManagedReference;
            return reference == null ? Convert.ToString(value) : client.ReferenceOf(reference.Resolve(client).First()).Serialize();
        }

        internal IEnumerable<SimInstance> Resolve(SimulatedClient client)
        {
            return client.Find(this.ClassName, this.Selectors);
        }

        public void AddSelector(string name, object value)
        {
            this.Selectors.Add(new KeyValuePair<string, string>(name, Text(this.Connection.Client, value)));
        }

        public IWsmanEnumeration Enumerate(string filterDialect, object filter)
        {
            SimulatedClient client = this.Connection.Client;
            // filterDialect and filter are not read, so every instance that the class name and
            // selectors match is returned, whatever filter is passed. A WS-Management enumeration,
            // by contrast, returns only the instances the filter selects.
            return new Enumeration(this.Resolve(client).Select(i => (IWsmanItem)new Item(new ManagedInstance(client, i))).ToList());
        }

        public IManagedInstance CreateMethodInput(string method)
        {
            return new ManagedInstance(this, method);
        }

        public IManagedInstance InvokeMethod(IManagedInstance input)
        {
            SimulatedClient client = this.Connection.Client;
            ManagedInstance call = (ManagedInstance)input;
            SimInstance target = this.Resolve(client).FirstOrDefault();
            if (target == null)
            {
                throw new Intel.Manageability.WSManagement.WSManException("The requested instance does not exist: " + this.ClassName);
            }

            Dictionary<string, string[]> output = new Dictionary<string, string[]>();
            uint result = client.Invoke(target, call.Method, call.Fields.ToDictionary(f => f.Key, f => new[] { Text(client, f.Value) }), output);
            output["ReturnValue"] = new[] { result.ToString() };
            return new ManagedInstance(call.Method + "_OUTPUT", output);
        }
    }

    internal class ManagedInstance : IManagedInstance
    {
        internal readonly string Method;
        internal readonly Dictionary<string, object> Fields = new Dictionary<string, object>();
        private readonly string className;
        private readonly SimulatedClient client;
        private readonly SimInstance instance;

        public ManagedInstance(SimulatedClient client, SimInstance instance)
        {
            this.client = client;
            this.instance = instance;
            this.className = instance.ClassName;
            foreach (string name in instance.Fields.Keys.Concat(instance.Refs.Keys))
            {
                this.Fields[name] = client.FieldOf(instance, name);
            }
        }

        public ManagedInstance(ManagedReference target, string method)
        {
            this.Method = method;
            this.className = method + "_INPUT";
        }

        public ManagedInstance(string className, Dictionary<string, string[]> fields)
        {
            this.className = className;
            foreach (KeyValuePair<string, string[]> field in fields)
            {
                this.Fields[field.Key] = field.Value;
            }
        }

        /// <summary>
        /// The instance as WS-Management sends it: one prefixed element per value.
        /// </summary>
        public string Xml
        {
            get
            {
                StringBuilder xml = new StringBuilder();
                xml.AppendFormat("<h:{0} xmlns:h=\"{1}\">", this.className, SimulatedClient.ResourceUri(this.className));
                foreach (KeyValuePair<string, object> field in this.Fields)
                {
                    foreach (object value in field.Value as string[] ?? new[] { field.Value })
                    {
                        xml.AppendFormat("<h:{0}>{1}</h:{0}>", field.Key, SecurityElement.Escape(Convert.ToString(value)));
                    }
                }

                return xml.AppendFormat("</h:{0}>", this.className).ToString();
            }
        }

        public IWsmanItem GetProperty(string name)
        {
            object value;
            return new Item(this.client, this.Fields.TryGetValue(name, out value) ? value : null);
        }

        public void SetProperty(string name, object value)
        {
            this.Fields[name] = value;
        }

        public void AddProperty(string name, object value)
        {
            this.Fields[name] = value;
        }
    }

    internal class Item : IWsmanItem
    {
        private readonly SimulatedClient client;
        private readonly object value;

        public Item(IManagedInstance instance)
        {
            this.value = instance;
        }

        public Item(SimulatedClient client, object value)
        {
            this.client = client;
            this.value = value;
        }

        public IManagedInstance Object
        {
            get { return (IManagedInstance)this.value; }
        }

        /// <summary>
        /// Whether the reference this item holds points at an instance of the class.
        /// </summary>
        public bool IsA(string className)
        {
            SimReference reference = SimReference.Parse(this.ToString());
            return reference != null && this.client.Resolve(reference).Any(i => SimulatedClient.IsA(i.ClassName, className));
        }

        public override string ToString()
        {
            string[] values = this.value as string[];
            return values != null ? (values.Length > 0 ? values[0] : string.Empty) : Convert.ToString(this.value);
        }
    }

    internal class Enumeration : IWsmanEnumeration
    {
        private readonly List<IWsmanItem> items;

        public Enumeration(List<IWsmanItem> items)
        {
            this.items = items;
        }

        public IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }
    }
}
