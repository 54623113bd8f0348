// STAND-IN for the AMT firmware of each client, behind the stand-in for Intel's AMT SDK.
// One simulated client per address (a host name reaches the client of the address it resolves
// to; one that does not resolve is unreachable): a store of CIM instances (class, keys,
// properties) and associations (instances whose reference properties point at others), seeded on
// first contact with one plain default client (SimulatedSeed) and kept in a file per client under
// the folder that AMT_SIMULATOR_DIR names (default <temp>/amt-simulator), so that one run and a
// later one see the same client. Methods invoked through the SDK change this state.
namespace Intel.Manageability.Simulation
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using Intel.Manageability.WSManagement;

    /// <summary>
    /// One CIM instance of a simulated client. Reference properties (of associations and method
    /// parameters) hold the Id of the instance they point at.
    /// </summary>
    public class SimInstance
    {
        public int Id;
        public string ClassName;
        public List<string> KeyNames = new List<string>();
        public Dictionary<string, string[]> Fields = new Dictionary<string, string[]>();
        public Dictionary<string, int> Refs = new Dictionary<string, int>();

        public string Get(string name)
        {
            string[] value;
            return this.Fields.TryGetValue(name, out value) && value.Length > 0 ? value[0] : null;
        }

        public void Set(string name, params string[] value)
        {
            this.Fields[name] = value;
        }
    }

    public class SimulatedClient
    {
        public const string CIM_URI = "http://schemas.dmtf.org/wbem/wscim/1/cim-schema/2/";
        public const string AMT_URI = "http://intel.com/wbem/wscim/1/amt-schema/1/";
        public const string IPS_URI = "http://intel.com/wbem/wscim/1/ips-schema/1/";

        private static readonly object FileLock = new object();

        public string Host;
        public string Username;
        public string Password;
        public List<SimInstance> Instances = new List<SimInstance>();

        /// <summary>
        /// Subclasses that the simulated clients hold, for association filters that name a base class.
        /// </summary>
        public static readonly Dictionary<string, string> Parents = new Dictionary<string, string>
        {
            { "IPS_AdminProvisioningRecord", "IPS_ProvisioningAuditRecord" },
            { "IPS_ClientProvisioningRecord", "IPS_ProvisioningAuditRecord" },
            { "IPS_ManualProvisioningRecord", "IPS_ProvisioningAuditRecord" },
            { "IPS_TLSProvisioningRecord", "IPS_ProvisioningAuditRecord" },
            { "IPS_HostBasedAuditRecord", "IPS_ProvisioningAuditRecord" }
        };

        public static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("AMT_SIMULATOR_DIR");
                return string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "amt-simulator") : folder;
            }
        }

        public static string ResourceUri(string className)
        {
            return (className.StartsWith("AMT_") ? AMT_URI : className.StartsWith("IPS_") ? IPS_URI : CIM_URI) + className;
        }

        public static string ClassOf(string resourceUri)
        {
            return resourceUri.Substring(resourceUri.LastIndexOf('/') + 1);
        }

        public static bool IsA(string className, string baseClass)
        {
            for (string c = className; c != null; c = Parents.ContainsKey(c) ? Parents[c] : null)
            {
                if (string.Equals(c, baseClass, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        private static string FileOf(string host)
        {
            return Path.Combine(Folder, Regex.Replace(host, @"[^A-Za-z0-9_.-]", "_") + ".xml");
        }

        /// <summary>
        /// The client of a host, as its file keeps it; seeded on first contact. A DNS name reaches
        /// the client of the address that it resolves to.
        /// </summary>
        public static SimulatedClient Open(string host)
        {
            host = AddressOf(host);
            lock (FileLock)
            using (Lock(host))
            {
                string file = FileOf(host);
                if (!File.Exists(file))
                {
                    SimulatedClient seeded = SimulatedSeed.Create(host);
                    seeded.Write();
                    return seeded;
                }

                XElement root = XElement.Load(file);
                SimulatedClient client = new SimulatedClient { Host = host, Username = (string)root.Attribute("username"), Password = (string)root.Attribute("password") };
                foreach (XElement e in root.Elements("instance"))
                {
                    SimInstance instance = new SimInstance { Id = (int)e.Attribute("id"), ClassName = (string)e.Attribute("class") };
                    instance.KeyNames = ((string)e.Attribute("keys") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    foreach (XElement f in e.Elements("field"))
                    {
                        instance.Fields[(string)f.Attribute("name")] = f.Elements("v").Select(v => v.Value).ToArray();
                    }

                    foreach (XElement r in e.Elements("ref"))
                    {
                        instance.Refs[(string)r.Attribute("name")] = (int)r.Attribute("id");
                    }

                    client.Instances.Add(instance);
                }

                return client;
            }
        }

        public void Save()
        {
            lock (FileLock)
            using (Lock(this.Host))
            {
                this.Write();
            }
        }

        private void Write()
        {
            {
                new XElement("client",
                    new XAttribute("host", this.Host), new XAttribute("username", this.Username), new XAttribute("password", this.Password),
                    this.Instances.Select(i => new XElement("instance",
                        new XAttribute("id", i.Id), new XAttribute("class", i.ClassName), new XAttribute("keys", string.Join(",", i.KeyNames)),
                        i.Fields.Select(f => new XElement("field", new XAttribute("name", f.Key), f.Value.Select(v => new XElement("v", v)))),
                        i.Refs.Select(r => new XElement("ref", new XAttribute("name", r.Key), new XAttribute("id", r.Value))))))
                    .Save(FileOf(this.Host));
            }
        }

        /// <summary>
        /// The IPv4 address of a host name or address; a name that does not resolve is unreachable.
        /// </summary>
        private static string AddressOf(string host)
        {
            try
            {
                return System.Net.Dns.GetHostAddresses(host).First(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).ToString();
            }
            catch (Exception e)
            {
                throw new WSManException("Unable to connect to the remote server: " + e.Message);
            }
        }

        /// <summary>
        /// Keeps other processes from the client's file while it is read or written.
        /// </summary>
        private static IDisposable Lock(string host)
        {
            Directory.CreateDirectory(Folder);
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return new FileStream(FileOf(host) + ".lock", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException)
                {
                    if (attempt > 200)
                    {
                        throw;
                    }

                    System.Threading.Thread.Sleep(50);
                }
            }
        }

        /// <summary>
        /// Refuses a wrong user name or password as AMT does: HTTP 401.
        /// </summary>
        public static SimulatedClient Connect(string host, string username, string password)
        {
            SimulatedClient client = Open(host);
            if (client.Username != username || client.Password != password)
            {
                throw new WSManException("The remote server returned an error: (401) Unauthorized.");
            }

            return client;
        }

        public SimInstance ById(int id)
        {
            return this.Instances.First(i => i.Id == id);
        }

        public SimInstance Add(string className, string[] keyNames, params string[] fields)
        {
            SimInstance instance = new SimInstance { Id = this.Instances.Count == 0 ? 1 : this.Instances.Max(i => i.Id) + 1, ClassName = className };
            instance.KeyNames.AddRange(keyNames);
            for (int i = 0; i + 1 < fields.Length; i += 2)
            {
                instance.Fields[fields[i]] = fields[i + 1] == null ? new string[0] : fields[i + 1].Split('|');
            }

            this.Instances.Add(instance);
            return instance;
        }

        public SimInstance Link(string associationClass, string roleA, SimInstance a, string roleB, SimInstance b, params string[] fields)
        {
            SimInstance association = this.Add(associationClass, new[] { roleA, roleB }, fields);
            association.Refs[roleA] = a.Id;
            association.Refs[roleB] = b.Id;
            return association;
        }

        /// <summary>
        /// The instances of a class (and its subclasses) whose fields hold every given key.
        /// </summary>
        public IEnumerable<SimInstance> Find(string className, IEnumerable<KeyValuePair<string, string>> keys)
        {
            return this.Instances.Where(i => IsA(i.ClassName, className) && keys.All(k => this.FieldMatches(i, k.Key, k.Value)));
        }

        private bool FieldMatches(SimInstance instance, string name, string value)
        {
            int id;
            if (instance.Refs.TryGetValue(name, out id))
            {
                SimReference target = SimReference.Parse(value);
                return target != null && this.Resolve(target).Any(t => t.Id == id);
            }

            return instance.Get(name) == value;
        }

        public IEnumerable<SimInstance> Resolve(SimReference reference)
        {
            return this.Find(ClassOf(reference.ResourceUri), reference.Selectors);
        }

        public SimInstance ResolveOne(SimReference reference)
        {
            SimInstance instance = this.Resolve(reference).FirstOrDefault();
            if (instance == null)
            {
                throw new WSManException("The requested instance does not exist: " + reference.ResourceUri);
            }

            return instance;
        }

        public SimReference ReferenceOf(SimInstance instance)
        {
            return new SimReference(ResourceUri(instance.ClassName), instance.KeyNames.Select(k => new KeyValuePair<string, string>(k, instance.Refs.ContainsKey(k) ? this.ReferenceOf(this.ById(instance.Refs[k])).Serialize() : instance.Get(k))).ToList());
        }

        /// <summary>
        /// The associations of a class that point at the source, and the instances at their other
        /// end: (association, other end).
        /// </summary>
        public IEnumerable<Tuple<SimInstance, SimInstance>> Associated(SimInstance source, string associationClass, string resultClass, string role, string resultRole)
        {
            foreach (SimInstance association in this.Instances.Where(i => i.Refs.Count == 2 && (associationClass == null || IsA(i.ClassName, associationClass))))
            {
                foreach (KeyValuePair<string, int> end in association.Refs)
                {
                    if (end.Value != source.Id || (role != null && end.Key != role))
                    {
                        continue;
                    }

                    KeyValuePair<string, int> other = association.Refs.First(r => r.Key != end.Key);
                    SimInstance result = this.ById(other.Value);
                    if ((resultRole == null || other.Key == resultRole) && (resultClass == null || IsA(result.ClassName, resultClass)))
                    {
                        yield return Tuple.Create(association, result);
                    }
                }
            }
        }

        /// <summary>
        /// Text of a field as the SDK hands it out: a reference field gives the serialized reference.
        /// </summary>
        public string[] FieldOf(SimInstance instance, string name)
        {
            int id;
            if (instance.Refs.TryGetValue(name, out id))
            {
                return new[] { this.ReferenceOf(this.ById(id)).Serialize() };
            }

            string[] value;
            return instance.Fields.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// Runs a method on an instance of this client: its input parameters in, its output
        /// parameters and return value out. Changes are saved.
        /// </summary>
        public uint Invoke(SimInstance target, string method, Dictionary<string, string[]> input, Dictionary<string, string[]> output)
        {
            uint result = SimulatedMethods.Invoke(this, target, method, input, output);
            output["ReturnValue"] = new[] { result.ToString() };
            this.Save();
            return result;
        }
    }

    /// <summary>
    /// An endpoint reference: resource URI and selectors.
    /// </summary>
    public class SimReference
    {
        public const string ADDRESS = "http://schemas.xmlsoap.org/ws/2004/08/addressing/role/anonymous";

        public SimReference(string resourceUri, List<KeyValuePair<string, string>> selectors)
        {
            this.ResourceUri = resourceUri;
            this.Selectors = selectors;
        }

        public string ResourceUri { get; private set; }

        public List<KeyValuePair<string, string>> Selectors { get; private set; }

        public string Serialize()
        {
            return "<a:Address>" + ADDRESS + "</a:Address><a:ReferenceParameters><w:ResourceURI>" + this.ResourceUri + "</w:ResourceURI><w:SelectorSet>" +
                string.Concat(this.Selectors.Select(s => "<w:Selector Name=\"" + s.Key + "\">" + System.Security.SecurityElement.Escape(s.Value) + "</w:Selector>")) +
                "</w:SelectorSet></a:ReferenceParameters>";
        }

        public static SimReference Parse(string text)
        {
            Match uri = Regex.Match(text ?? string.Empty, "<w:ResourceURI>(.*?)</w:ResourceURI>");
            if (!uri.Success)
            {
                return null;
            }

            List<KeyValuePair<string, string>> selectors = new List<KeyValuePair<string, string>>();
            foreach (Match s in Regex.Matches(text, "<w:Selector Name=\"([^\"]*)\">(.*?)</w:Selector>(?=<w:Selector|</w:SelectorSet>)"))
            {
                selectors.Add(new KeyValuePair<string, string>(s.Groups[1].Value, System.Net.WebUtility.HtmlDecode(s.Groups[2].Value)));
            }

            return new SimReference(uri.Groups[1].Value, selectors);
        }
    }
}
