// STAND-IN for Intel's AMT SDK: the base of the typed CIM classes. A typed object is a view of
// one instance of the simulated AMT client; it is filled by Get, Enumerate or association
// traversal, and its methods run on the simulated client.
namespace Intel.Manageability.Cim.Typed
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Intel.Manageability.Cim;
    using Intel.Manageability.Simulation;
    using Intel.Manageability.WSManagement;

    public abstract class CimBase
    {
        public class Keys
        {
            internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();

            protected string GetKey(string name)
            {
                string value;
                return this.Values.TryGetValue(name, out value) ? value : null;
            }

            protected void SetKey(string name, string value)
            {
                this.Values[name] = value;
            }
        }

        private readonly IWSManClient client;
        private SimInstance instance;
        private SimulatedClient sim;

        protected CimBase(IWSManClient client)
        {
            this.client = client;
        }

        public CimReference Reference { get; private set; }

        protected string ClassName
        {
            get { return this.GetType().Name; }
        }

        internal CimBase Load(SimulatedClient simulated, SimInstance loaded)
        {
            this.sim = simulated;
            this.instance = loaded;
            this.Reference = new CimReference(simulated.ReferenceOf(loaded));
            return this;
        }

        /// <summary>
        /// Reads the (single) instance of this class.
        /// </summary>
        public void Get()
        {
            SimulatedClient simulated = this.client.Client;
            SimInstance found = simulated.Find(this.ClassName, new KeyValuePair<string, string>[0]).FirstOrDefault();
            if (found == null)
            {
                throw new WSManException("No instance of " + this.ClassName + " was found.");
            }

            this.Load(simulated, found);
        }

        /// <summary>
        /// Reads the instance that the reference selects.
        /// </summary>
        public void Get(CimReference reference)
        {
            SimulatedClient simulated = this.client.Client;
            this.Load(simulated, simulated.ResolveOne(reference.ToSim()));
        }

        protected static Collection<T> Enumerate<T>(IWSManClient client, Keys keys) where T : CimBase
        {
            SimulatedClient simulated = client.Client;
            IEnumerable<KeyValuePair<string, string>> pairs = keys == null ? new KeyValuePair<string, string>[0] : (IEnumerable<KeyValuePair<string, string>>)keys.Values;
            return new Collection<T>(simulated.Find(typeof(T).Name, pairs).Select(i => (T)Wrap(client, simulated, i)).ToList());
        }

        /// <summary>
        /// The typed object of an instance: of the instance's own class where the SDK has one.
        /// </summary>
        internal static CimBase Wrap(IWSManClient client, SimulatedClient simulated, SimInstance instance)
        {
            Type type = typeof(CimBase).Assembly.GetType(typeof(CimBase).Namespace + "." + instance.ClassName);
            return ((CimBase)Activator.CreateInstance(type, client)).Load(simulated, instance);
        }

        protected bool Has(string name)
        {
            return this.instance.Fields.ContainsKey(name) || this.instance.Refs.ContainsKey(name);
        }

        protected string Text(string name)
        {
            string[] values = this.Texts(name);
            if (values == null || values.Length == 0)
            {
                throw new WSManException("The property " + name + " has no value.");
            }

            return values[0];
        }

        protected string[] Texts(string name)
        {
            return this.sim.FieldOf(this.instance, name);
        }

        protected CimReference Ref(string name)
        {
            return new CimReference(this.sim.ReferenceOf(this.sim.ById(this.instance.Refs[name])));
        }

        /// <summary>
        /// Runs one of this instance's methods on the simulated client.
        /// </summary>
        protected uint Invoke(string method, Dictionary<string, string[]> input, Dictionary<string, string[]> output)
        {
            SimulatedClient simulated = this.client.Client;
            return simulated.Invoke(simulated.ById(this.instance.Id), method, input, output);
        }
    }
}
