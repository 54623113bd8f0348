// STAND-IN for the AMT firmware of a client: the plain default client that a simulated client is
// seeded with on first contact, and the firmware's methods. Nothing here answers with canned
// results: the methods change the stored instances from their input, and reads see the change.
namespace Intel.Manageability.Simulation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class SimulatedSeed
    {
        private static readonly string[] DesktopSchemes =
        {
            "lE+DEvsQT9yWjh4jKwyQZQ==", "oYYAq5p/TEKm5rskOildng==", "coarrJa0SOKbnpt9+Rx/1A==", "ezLNTWu+Q4mmKk172NvQJg==",
            "cyJzRiPcQy+pihPTeYLYVQ==", "xRmkum5vjU2yJ1F/fkWV2w==", "1gvj7QTFLEa3ctGAGO4vxA=="
        };

        /// <summary>
        /// A desktop with AMT 7.1 in admin control mode, its hardware, BIOS and boot sources.
        /// Credentials come from AMT_SIMULATOR_USERNAME and AMT_SIMULATOR_PASSWORD (default
        /// admin / admin).
        /// </summary>
        public static SimulatedClient Create(string host)
        {
            // Every client gets the same fixed hardware, firmware version, provisioning mode and
            // settings. Only the fields made from its address, its DNS name and the current time
            // differ. AMT firmware instead reports the machine it runs on and its own
            // provisioning.
            SimulatedClient c = new SimulatedClient
            {
                Host = host,
                Username = Environment.GetEnvironmentVariable("AMT_SIMULATOR_USERNAME") ?? "admin",
                Password = Environment.GetEnvironmentVariable("AMT_SIMULATOR_PASSWORD") ?? "admin"
            };
            string[] system = { "CreationClassName", "Name" };
            string[] service = { "CreationClassName", "Name", "SystemCreationClassName", "SystemName" };
            string[] device = { "CreationClassName", "DeviceID", "SystemCreationClassName", "SystemName" };
            string[] instance = { "InstanceID" };
            string[] tag = { "CreationClassName", "Tag" };
            // AMT's host and domain name: the name this machine resolves for the address, split at
            // the first dot; none where the address has no name.
            string name = System.Net.Dns.GetHostEntry(System.Net.IPAddress.Parse(host)).HostName;
            string[] dns = name == host ? new[] { string.Empty, string.Empty } : name.Split(new[] { '.' }, 2);

            SimInstance amt = c.Add("CIM_ComputerSystem", system, "CreationClassName", "CIM_ComputerSystem", "Name", "Intel(r) AMT", "ElementName", "Intel(r) AMT Subsystem", "Dedicated", "14");
            SimInstance host1 = c.Add("CIM_ComputerSystem", system, "CreationClassName", "CIM_ComputerSystem", "Name", "ManagedSystem", "ElementName", "Managed System", "Dedicated", "32");
            SimInstance profile = c.Add("CIM_RegisteredProfile", instance, "InstanceID", "Intel(r) AMT:Base Desktop and Mobile", "RegisteredName", "Base Desktop and Mobile", "RegisteredOrganization", "2", "RegisteredVersion", "1.0.0");
            c.Link("CIM_ElementConformsToProfile", "ConformantStandard", profile, "ManagedElement", host1);

            c.Link("CIM_InstalledSoftwareIdentity", "System", host1, "InstalledSoftware", c.Add("CIM_SoftwareIdentity", instance, "InstanceID", "AMT FW Core Version", "VersionString", "7.1.20"));
            c.Link("CIM_InstalledSoftwareIdentity", "System", host1, "InstalledSoftware", c.Add("CIM_SoftwareIdentity", instance, "InstanceID", "Build Number", "VersionString", "1040"));
            c.Add("AMT_GeneralSettings", instance, "InstanceID", "Intel(r) AMT: General Settings", "HostName", dns[0], "DomainName", dns.Length > 1 ? dns[1] : string.Empty);
            c.Add("CIM_BIOSElement", new[] { "Name", "SoftwareElementID", "SoftwareElementState", "TargetOperatingSystem", "Version" }, "Name", "Primary BIOS", "SoftwareElementID", "Primary BIOS", "SoftwareElementState", "2", "TargetOperatingSystem", "66", "Version", "A07");
            c.Link("CIM_ComputerSystemPackage", "Antecedent", c.Add("CIM_Chassis", tag, "CreationClassName", "CIM_Chassis", "Tag", "CIM_Chassis", "Model", "OptiPlex 980", "SerialNumber", "SVC" + host.Replace(".", string.Empty), "ChassisPackageType", "3"), "Dependent", host1);

            SimInstance port = c.Add("CIM_EthernetPort", device, "CreationClassName", "CIM_EthernetPort", "DeviceID", "Intel(r) AMT Ethernet Port 0", "SystemCreationClassName", "CIM_ComputerSystem", "SystemName", "Intel(r) AMT", "LinkTechnology", "2", "MaxSpeed", "1000000000");
            c.Link("CIM_SystemDevice", "GroupComponent", amt, "PartComponent", port);
            c.Link("CIM_ElementSettingData", "ManagedElement", port, "SettingData", c.Add("AMT_EthernetPortSettings", instance, "InstanceID", "Intel(r) AMT Ethernet Port Settings 0", "MACAddress", "00-1c-c0-" + string.Join("-", host.Split('.').Skip(1).Select(p => int.Parse(p).ToString("x2"))), "IPAddress", host));

            SimInstance cpu = c.Add("CIM_Processor", device, "CreationClassName", "CIM_Processor", "DeviceID", "CPU 0", "SystemCreationClassName", "CIM_ComputerSystem", "SystemName", "ManagedSystem", "Family", "198", "CurrentClockSpeed", "2800", "MaxClockSpeed", "3460");
            c.Link("CIM_SystemDevice", "GroupComponent", amt, "PartComponent", cpu);
            c.Link("CIM_SystemDevice", "GroupComponent", host1, "PartComponent", cpu);

            SimInstance memory = c.Add("CIM_Memory", device, "CreationClassName", "CIM_Memory", "DeviceID", "Memory 0", "SystemCreationClassName", "CIM_ComputerSystem", "SystemName", "ManagedSystem");
            c.Link("CIM_SystemDevice", "GroupComponent", host1, "PartComponent", memory);
            c.Link("CIM_Realizes", "Antecedent", c.Add("CIM_PhysicalMemory", tag, "CreationClassName", "CIM_PhysicalMemory", "Tag", "DIMM 0", "Capacity", "4294967296", "MemoryType", "24", "Speed", "1333"), "Dependent", memory);

            SimInstance disk = c.Add("CIM_MediaAccessDevice", device, "CreationClassName", "CIM_MediaAccessDevice", "DeviceID", "MEDIA DEV 0", "SystemCreationClassName", "CIM_ComputerSystem", "SystemName", "ManagedSystem", "MaxMediaSize", "488386584");
            c.Link("CIM_SystemDevice", "GroupComponent", host1, "PartComponent", disk);
            c.Link("CIM_Realizes", "Antecedent", c.Add("CIM_PhysicalPackage", tag, "CreationClassName", "CIM_PhysicalPackage", "Tag", "MEDIA DEV 0", "Model", "ST3500418AS", "PackageType", "15"), "Dependent", disk);
            SimInstance dvd = c.Add("CIM_MediaAccessDevice", device, "CreationClassName", "CIM_MediaAccessDevice", "DeviceID", "MEDIA DEV 1", "SystemCreationClassName", "CIM_ComputerSystem", "SystemName", "ManagedSystem");
            c.Link("CIM_SystemDevice", "GroupComponent", host1, "PartComponent", dvd);
            c.Link("CIM_Realizes", "Antecedent", c.Add("CIM_PhysicalPackage", tag, "CreationClassName", "CIM_PhysicalPackage", "Tag", "MEDIA DEV 1", "Model", "DVD+-RW GH50N", "PackageType", "15"), "Dependent", dvd);

            c.Link("CIM_SystemDevice", "GroupComponent", host1, "PartComponent", c.Add("CIM_Battery", device, "CreationClassName", "CIM_Battery", "DeviceID", "Battery 1", "SystemCreationClassName", "CIM_ComputerSystem", "SystemName", "ManagedSystem",
                "ElementName", "Primary Battery", "Chemistry", "6", "DesignCapacity", "56000", "FullChargeCapacity", "51000", "OperationalStatus", "2", "HealthState", "5", "EnabledState", "2", "RequestedState", "12", "BatteryStatus", "3", "EstimatedChargeRemaining", "100"));

            // Services of the AMT subsystem
            SimInstance setup = c.Add("AMT_SetupAndConfigurationService", service, "CreationClassName", "AMT_SetupAndConfigurationService", "Name", "Intel(r) AMT Setup and Configuration Service", "SystemCreationClassName", "CIM_ComputerSystem", "SystemName", "Intel(r) AMT", "ProvisioningMode", "1");
            c.Link("CIM_HostedService", "Antecedent", amt, "Dependent", setup);
            SimInstance log = c.Add("IPS_ProvisioningRecordLog", instance, "InstanceID", "Intel(r) AMT Provisioning Record Log");
            c.Link("CIM_UseOfLog", "Antecedent", log, "Dependent", setup);
            c.Link("CIM_LogManagesRecord", "Log", log, "Record", c.Add("IPS_AdminProvisioningRecord", instance, "InstanceID", "Intel(r) AMT Provisioning Record 1",
                "CreationTimeStamp", DateTime.Now.AddDays(-30).ToString("s"), "HostInitiated", "false", "SecureDNS", "true", "SelectedHashType", "2",
                "SelectedHashData", Convert.ToBase64String(System.Security.Cryptography.SHA256.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(host))), "CaCertificateSerials", "0A1B2C3D", "HashIsOemDefault", "false"));

            SimInstance power = c.Add("CIM_PowerManagementService", service, "CreationClassName", "CIM_PowerManagementService", "Name", "Intel(r) AMT Power Management Service", "SystemCreationClassName", "CIM_ComputerSystem", "SystemName", "Intel(r) AMT");
            c.Link("CIM_HostedService", "Antecedent", amt, "Dependent", power);
            c.Link("CIM_AssociatedPowerManagementService", "UserOfService", host1, "ServiceProvided", power, "PowerState", "2");

            c.Add("IPS_KVMRedirectionSettingData", instance, "InstanceID", "Intel(r) KVM Redirection Settings", "EnabledByMEBx", "true");
            c.Add("IPS_OptInService", service, "CreationClassName", "IPS_OptInService", "Name", "Intel(r) AMT OptIn Service", "SystemCreationClassName", "CIM_ComputerSystem", "SystemName", "Intel(r) AMT", "OptInRequired", "1", "OptInCodeTimeout", "120");
            c.Add("AMT_RedirectionService", service, "CreationClassName", "AMT_RedirectionService", "Name", "Intel(r) AMT Redirection Service", "SystemCreationClassName", "CIM_ComputerSystem", "SystemName", "Intel(r) AMT", "EnabledState", "32771");

            for (int i = 0; i < DesktopSchemes.Length; i++)
            {
                SimInstance scheme = c.Add("AMT_SystemPowerScheme", instance, "InstanceID", "Intel(r) AMT Power Scheme " + (i + 1), "SchemeGUID", DesktopSchemes[i]);
                c.Link("CIM_ElementSettingData", "ManagedElement", amt, "SettingData", scheme, "IsCurrent", i == 0 ? "1" : "2");
            }

            // BIOS attributes; IsSet is "false" for the passwords, so AMT is trusted with the BIOS
            foreach (string[] attribute in new[]
            {
                new[] { "AdminPassword", "", "false" }, new[] { "SystemPassword", "", "false" },
                new[] { "AdminPasswordMinLength", "4", null }, new[] { "AdminPasswordMaxLength", "32", null },
                new[] { "SystemPasswordMinLength", "4", null }, new[] { "SystemPasswordMaxLength", "32", null },
                new[] { "BIOSConfigurationMechanism", "Intel AMT", null }, new[] { "RemoteWipe", "Unarmed", null },
                new[] { "WakeOnLan", "Disabled", null }, new[] { "NumLock", "On", null }, new[] { "Virtualization", "Enabled", null }
            })
            {
                c.Add("CIM_BIOSAttribute", instance, "InstanceID", "Intel(r) AMT BIOS Attribute " + attribute[0], "AttributeName", attribute[0], "CurrentValue", attribute[1],
                    "IsReadOnly", "false", "IsSet", attribute[2], "PendingValue", null);
            }

            c.Add("CIM_BIOSService", service, "CreationClassName", "CIM_BIOSService", "Name", "Intel(r) AMT BIOS Service", "SystemCreationClassName", "CIM_ComputerSystem", "SystemName", "ManagedSystem");

            // Boot configuration: one-time (1) and permanent (0) settings with their sources
            SimInstance bootService = c.Add("CIM_BootService", service, "CreationClassName", "CIM_BootService", "Name", "Intel(r) AMT Boot Service", "SystemCreationClassName", "CIM_ComputerSystem", "SystemName", "Intel(r) AMT");
            c.Link("CIM_ServiceAffectsElement", "AffectedElement", host1, "AffectingElement", bootService);
            string[] sources = { "Hard-Disk", "CD/DVD", "Network", "USB", "Floppy" };
            foreach (string id in new[] { "Intel(r) AMT: Boot Configuration 0", "Intel(r) AMT: Boot Configuration 1" })
            {
                string prefix = id.EndsWith("0") ? "CIM_" : "IPS_";
                SimInstance config = c.Add(prefix + "BootConfigSetting", instance, "InstanceID", id, "ElementName", id, "Role", "2");
                c.Link("CIM_ElementSettingData", "ManagedElement", host1, "SettingData", config, "IsCurrent", "2");
                c.Link("CIM_ConcreteComponent", "GroupComponent", config, "PartComponent", c.Add(id.EndsWith("0") ? "AMT_BootSettingData" : "IPS_BootSettingData", instance,
                    "InstanceID", id.Replace("Boot Configuration", "Boot Settings"), "BIOSSetup", "false", "BIOSPause", "false", "ReflashBIOS", "false"));
                for (int i = 0; i < sources.Length; i++)
                {
                    SimInstance source = c.Add(prefix + "BootSourceSetting", instance, "InstanceID", "Intel(r) AMT: Force " + sources[i] + " Boot", "StructuredBootString", "CIM:" + sources[i] + ":1", "ElementName", sources[i]);
                    c.Link("CIM_OrderedComponent", "GroupComponent", config, "PartComponent", source, "AssignedSequence", (i + 1).ToString());
                }
            }

            return c;
        }
    }

    /// <summary>
    /// The firmware's methods. Each returns 0 on success and changes the client's instances.
    /// </summary>
    public static class SimulatedMethods
    {
        private const uint INVALID_PARAMETER = 36;
        private const uint NOT_SUPPORTED = 1;

        /// <summary>
        /// Only the method name chooses what happens here, and the target's class is never checked.
        /// Any other name returns 1 (not supported), whereas AMT firmware implements many more
        /// methods and refuses a method that the target's class does not define.
        /// </summary>
        public static uint Invoke(SimulatedClient c, SimInstance target, string method, Dictionary<string, string[]> input, Dictionary<string, string[]> output)
        {
            switch (method)
            {
                case "RequestPowerStateChange":
                    return RequestPowerStateChange(c, Value(input, "PowerState"));
                case "SetPowerScheme":
                    foreach (SimInstance setting in c.Instances.Where(i => i.ClassName == "CIM_ElementSettingData" && i.Refs.ContainsKey("SettingData") && c.ById(i.Refs["SettingData"]).ClassName == "AMT_SystemPowerScheme"))
                    {
                        setting.Set("IsCurrent", setting.Refs["SettingData"] == target.Id ? "1" : "2");
                    }

                    return 0;
                case "ChangeBootOrder":
                    string[] order = input.ContainsKey("Source") ? input["Source"] : new string[0];
                    foreach (SimInstance component in c.Instances.Where(i => i.ClassName == "CIM_OrderedComponent" && i.Refs["GroupComponent"] == target.Id))
                    {
                        int position = Array.FindIndex(order, s => c.Resolve(SimReference.Parse(s)).Any(i => i.Id == component.Refs["PartComponent"]));
                        component.Set("AssignedSequence", (position + 1).ToString());
                    }

                    return 0;
                case "SetBootConfigRole":
                    SimReference configReference = SimReference.Parse(Value(input, "BootConfigSetting"));
                    SimInstance config = configReference == null ? null : c.Resolve(configReference).FirstOrDefault();
                    if (config == null)
                    {
                        return INVALID_PARAMETER;
                    }

                    foreach (SimInstance setting in c.Instances.Where(i => i.ClassName == "CIM_ElementSettingData" && i.Refs.ContainsKey("SettingData") && c.ById(i.Refs["SettingData"]).ClassName.EndsWith("BootConfigSetting")))
                    {
                        setting.Set("IsCurrent", setting.Refs["SettingData"] == config.Id ? "1" : "2");
                    }

                    config.Set("Role", Value(input, "Role"));
                    return 0;
                case "SetBIOSAttribute":
                    SimInstance attribute = c.Instances.FirstOrDefault(i => i.ClassName == "CIM_BIOSAttribute" && string.Equals(i.Get("AttributeName"), Value(input, "AttributeName"), StringComparison.OrdinalIgnoreCase));
                    if (attribute == null || attribute.Get("IsReadOnly") == "true")
                    {
                        return INVALID_PARAMETER;
                    }

                    attribute.Set("PendingValue", Value(input, "AttributeValue"));
                    return 0;
                case "GetProvisioningAuditRecord":
                    SimInstance record = c.Instances.First(i => SimulatedClient.IsA(i.ClassName, "IPS_ProvisioningAuditRecord"));
                    output["ProvisioningTLSMode"] = new[] { record.Get("ProvisioningTLSMode") ?? "0" };
                    output["SecureDNS"] = new[] { record.Get("SecureDNS") ?? "false" };
                    output["HostInitiated"] = new[] { record.Get("HostInitiated") ?? "false" };
                    output["ProvServerFQDN"] = new[] { record.Get("ProvServerFQDN") ?? string.Empty };
                    output["SelectedHashType"] = new[] { record.Get("SelectedHashType") ?? "0" };
                    output["SelectedHashData"] = new[] { record.Get("SelectedHashData") ?? string.Empty };
                    output["CaCertificateSerials"] = record.Fields.ContainsKey("CaCertificateSerials") ? record.Fields["CaCertificateSerials"] : new string[0];
                    output["IsOemDefault"] = new[] { record.Get("HashIsOemDefault") ?? "false" };
                    output["IsTimeValid"] = new[] { record.Get("IsTimeValid") ?? "false" };
                    // ProvServerIP is always the fixed text 0 in this stub, whatever the record
                    // holds. AMT firmware reports there the address of the server that provisioned
                    // the client.
                    output["ProvServerIP"] = new[] { "0" };
                    output["TlsStartTime"] = new[] { ((uint)(DateTime.Parse(record.Get("CreationTimeStamp")) - new DateTime(1970, 1, 1)).TotalSeconds).ToString() };
                    return 0;
                default:
                    return NOT_SUPPORTED;
            }
        }

        private static string Value(Dictionary<string, string[]> input, string name)
        {
            string[] value;
            return input.TryGetValue(name, out value) && value.Length > 0 ? value[0] : null;
        }

        /// <summary>
        /// Power states as CIM numbers them. A reset or a power-on restarts the system, and the
        /// BIOS then applies pending attribute values and runs an armed remote wipe.
        /// </summary>
        private static uint RequestPowerStateChange(SimulatedClient c, string requested)
        {
            SimInstance state = c.Instances.First(i => i.ClassName == "CIM_AssociatedPowerManagementService");
            string current = state.Get("PowerState");
            // A request here changes nothing but the stored PowerState and, through Restart, the
            // BIOS attributes. AMT firmware actually switches or resets the host's power.
            switch (requested)
            {
                case "2":
                    if (current != "2")
                    {
                        Restart(c);
                    }

                    state.Set("PowerState", "2");
                    return 0;
                case "5":
                case "10":
                case "14":
                    if (current != "2" && requested == "14")
                    {
                        return NOT_SUPPORTED;
                    }

                    Restart(c);
                    state.Set("PowerState", "2");
                    return 0;
                case "8":
                case "12":
                    state.Set("PowerState", "8");
                    return 0;
                case "6":
                    state.Set("PowerState", "6");
                    return 0;
                default:
                    return INVALID_PARAMETER;
            }
        }

        private static void Restart(SimulatedClient c)
        {
            foreach (SimInstance attribute in c.Instances.Where(i => i.ClassName == "CIM_BIOSAttribute"))
            {
                string pending = attribute.Get("PendingValue");
                if (!string.IsNullOrEmpty(pending))
                {
                    if (attribute.Get("IsSet") != null)
                    {
                        attribute.Set("IsSet", pending.Length > 0 ? "true" : "false");
                    }
                    else
                    {
                        attribute.Set("CurrentValue", pending);
                    }

                    attribute.Fields["PendingValue"] = new string[0];
                }

                if (attribute.Get("AttributeName") == "RemoteWipe" && attribute.Get("CurrentValue") == "Armed")
                {
                    attribute.Set("CurrentValue", "Complete");
                }
            }
        }
    }
}
