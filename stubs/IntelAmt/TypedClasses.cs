// STAND-IN for Intel's AMT SDK: the typed CIM classes (Intel.Manageability.Cim.Typed) with the
// properties and methods that 004 uses, read from and written to the simulated AMT client.
// Made from TypedClasses.txt beside this file.
namespace Intel.Manageability.Cim.Typed
{
    using System;
    using System.Collections.ObjectModel;
    using Intel.Manageability.Cim;
    using Intel.Manageability.WSManagement;

    /// <summary>
    /// Typed wrappers turn CIM and AMT class properties into .NET values by reading named
    /// properties through the base class's Text, Texts, Has and Ref helpers, and they call class
    /// methods through its Invoke helper, passing string-array dictionaries for input and output.
    /// Each value getter parses again on every read, using the Parse methods of the numeric, bool
    /// and CimDateTime types or Convert.FromBase64String, so text that the .NET Parse methods
    /// cannot read throws. Most value getters are paired with an Exist property that calls Has with
    /// the same name. CIM_ComputerSystem and CIM_PhysicalMemory are the only classes with a static
    /// Enumerate, and CIM_PhysicalMemory's passes no keys. RequestPowerStateChange sends only
    /// PowerState and ManagedElement, ignores time and timeoutPeriod, and always returns a null
    /// job. GetProvisioningAuditRecord always sets isIPv6 to false, whatever the output holds.
    /// </summary>
    public class CIM_ComputerSystem : CimBase
    {
        public CIM_ComputerSystem(IWSManClient client)
            : base(client)
        {
        }

        public class CimKeys : CimBase.Keys
        {
            public string Name
            {
                get { return this.GetKey("Name"); }
                set { this.SetKey("Name", value); }
            }
        }

        public static Collection<CIM_ComputerSystem> Enumerate(IWSManClient client, CimKeys keys)
        {
            return Enumerate<CIM_ComputerSystem>(client, keys);
        }

        public string ElementName
        {
            get { return this.Text("ElementName"); }
        }

        public bool ElementNameExist
        {
            get { return this.Has("ElementName"); }
        }

        public ushort[] Dedicated
        {
            get { return Array.ConvertAll(this.Texts("Dedicated"), ushort.Parse); }
        }
    }

    public class CIM_SoftwareIdentity : CimBase
    {
        public CIM_SoftwareIdentity(IWSManClient client)
            : base(client)
        {
        }

        public string InstanceID
        {
            get { return this.Text("InstanceID"); }
        }

        public bool InstanceIDExist
        {
            get { return this.Has("InstanceID"); }
        }

        public string VersionString
        {
            get { return this.Text("VersionString"); }
        }

        public bool VersionStringExist
        {
            get { return this.Has("VersionString"); }
        }
    }

    public class CIM_Chassis : CimBase
    {
        public CIM_Chassis(IWSManClient client)
            : base(client)
        {
        }

        public string Model
        {
            get { return this.Text("Model"); }
        }

        public bool ModelExist
        {
            get { return this.Has("Model"); }
        }

        public string SerialNumber
        {
            get { return this.Text("SerialNumber"); }
        }

        public bool SerialNumberExist
        {
            get { return this.Has("SerialNumber"); }
        }

        public string Tag
        {
            get { return this.Text("Tag"); }
        }
    }

    public class CIM_PhysicalPackage : CimBase
    {
        public CIM_PhysicalPackage(IWSManClient client)
            : base(client)
        {
        }

        public string Model
        {
            get { return this.Text("Model"); }
        }

        public bool ModelExist
        {
            get { return this.Has("Model"); }
        }

        public ushort PackageType
        {
            get { return ushort.Parse(this.Text("PackageType")); }
        }
    }

    public class CIM_MediaAccessDevice : CimBase
    {
        public CIM_MediaAccessDevice(IWSManClient client)
            : base(client)
        {
        }

        public ulong MaxMediaSize
        {
            get { return ulong.Parse(this.Text("MaxMediaSize")); }
        }

        public bool MaxMediaSizeExist
        {
            get { return this.Has("MaxMediaSize"); }
        }
    }

    public class CIM_BIOSElement : CimBase
    {
        public CIM_BIOSElement(IWSManClient client)
            : base(client)
        {
        }

        public string Version
        {
            get { return this.Text("Version"); }
        }
    }

    public class AMT_RedirectionService : CimBase
    {
        public AMT_RedirectionService(IWSManClient client)
            : base(client)
        {
        }

        public ushort EnabledState
        {
            get { return ushort.Parse(this.Text("EnabledState")); }
        }

        public bool EnabledStateExist
        {
            get { return this.Has("EnabledState"); }
        }
    }

    public class IPS_OptInService : CimBase
    {
        public IPS_OptInService(IWSManClient client)
            : base(client)
        {
        }

        public uint OptInRequired
        {
            get { return uint.Parse(this.Text("OptInRequired")); }
        }

        public bool OptInRequiredExist
        {
            get { return this.Has("OptInRequired"); }
        }

        public uint OptInCodeTimeout
        {
            get { return uint.Parse(this.Text("OptInCodeTimeout")); }
        }

        public bool OptInCodeTimeoutExist
        {
            get { return this.Has("OptInCodeTimeout"); }
        }
    }

    public class CIM_PowerManagementService : CimBase
    {
        public CIM_PowerManagementService(IWSManClient client)
            : base(client)
        {
        }

        public uint RequestPowerStateChange(ushort? powerState, CimReference managedElement, CimDateTime time, object timeoutPeriod, out CimReference job) { var input = new System.Collections.Generic.Dictionary<string, string[]> { { "PowerState", new[] { powerState.ToString() } }, { "ManagedElement", new[] { managedElement.Serialize(false) } } }; job = null; return this.Invoke("RequestPowerStateChange", input, new System.Collections.Generic.Dictionary<string, string[]>()); }
    }

    public class CIM_AssociatedPowerManagementService : CimBase
    {
        public CIM_AssociatedPowerManagementService(IWSManClient client)
            : base(client)
        {
        }

        public ushort PowerState
        {
            get { return ushort.Parse(this.Text("PowerState")); }
        }

        public bool PowerStateExist
        {
            get { return this.Has("PowerState"); }
        }
    }

    public class AMT_GeneralSettings : CimBase
    {
        public AMT_GeneralSettings(IWSManClient client)
            : base(client)
        {
        }

        public string HostName
        {
            get { return this.Text("HostName"); }
        }

        public bool HostNameExist
        {
            get { return this.Has("HostName"); }
        }

        public string DomainName
        {
            get { return this.Text("DomainName"); }
        }

        public bool DomainNameExist
        {
            get { return this.Has("DomainName"); }
        }
    }

    public class IPS_KVMRedirectionSettingData : CimBase
    {
        public IPS_KVMRedirectionSettingData(IWSManClient client)
            : base(client)
        {
        }

        public bool EnabledByMEBx
        {
            get { return bool.Parse(this.Text("EnabledByMEBx")); }
        }

        public bool EnabledByMEBxExist
        {
            get { return this.Has("EnabledByMEBx"); }
        }
    }

    public class CIM_SystemDevice : CimBase
    {
        public CIM_SystemDevice(IWSManClient client)
            : base(client)
        {
        }
    }

    public class CIM_Processor : CimBase
    {
        public CIM_Processor(IWSManClient client)
            : base(client)
        {
        }

        public ushort Family
        {
            get { return ushort.Parse(this.Text("Family")); }
        }

        public bool FamilyExist
        {
            get { return this.Has("Family"); }
        }

        public uint CurrentClockSpeed
        {
            get { return uint.Parse(this.Text("CurrentClockSpeed")); }
        }

        public bool CurrentClockSpeedExist
        {
            get { return this.Has("CurrentClockSpeed"); }
        }

        public uint MaxClockSpeed
        {
            get { return uint.Parse(this.Text("MaxClockSpeed")); }
        }

        public bool MaxClockSpeedExist
        {
            get { return this.Has("MaxClockSpeed"); }
        }
    }

    public class CIM_PhysicalMemory : CimBase
    {
        public CIM_PhysicalMemory(IWSManClient client)
            : base(client)
        {
        }

        public static Collection<CIM_PhysicalMemory> Enumerate(IWSManClient client)
        {
            return Enumerate<CIM_PhysicalMemory>(client, null);
        }

        public ulong Capacity
        {
            get { return ulong.Parse(this.Text("Capacity")); }
        }

        public bool CapacityExist
        {
            get { return this.Has("Capacity"); }
        }

        public ushort MemoryType
        {
            get { return ushort.Parse(this.Text("MemoryType")); }
        }

        public bool MemoryTypeExist
        {
            get { return this.Has("MemoryType"); }
        }

        public uint Speed
        {
            get { return uint.Parse(this.Text("Speed")); }
        }

        public bool SpeedExist
        {
            get { return this.Has("Speed"); }
        }
    }

    public class CIM_Memory : CimBase
    {
        public CIM_Memory(IWSManClient client)
            : base(client)
        {
        }
    }

    public class AMT_SetupAndConfigurationService : CimBase
    {
        public AMT_SetupAndConfigurationService(IWSManClient client)
            : base(client)
        {
        }

        public ushort ProvisioningMode
        {
            get { return ushort.Parse(this.Text("ProvisioningMode")); }
        }

        public uint GetProvisioningAuditRecord(out byte provisioningTLSMode, out bool secureDNS, out bool hostInitiated, out string provServerFQDN, out byte selectedHashType, out byte[] selectedHashData, out string[] caCertificateSerials, out bool isTimeValid, out bool isOemDefault, out bool isIPv6, out uint provServerIP, out uint tlsStartTime) { var output = new System.Collections.Generic.Dictionary<string, string[]>(); uint result = this.Invoke("GetProvisioningAuditRecord", new System.Collections.Generic.Dictionary<string, string[]>(), output); provisioningTLSMode = byte.Parse(output["ProvisioningTLSMode"][0]); secureDNS = bool.Parse(output["SecureDNS"][0]); hostInitiated = bool.Parse(output["HostInitiated"][0]); provServerFQDN = output["ProvServerFQDN"][0]; selectedHashType = byte.Parse(output["SelectedHashType"][0]); selectedHashData = Convert.FromBase64String(output["SelectedHashData"][0]); caCertificateSerials = output["CaCertificateSerials"]; isIPv6 = false; isOemDefault = bool.Parse(output["IsOemDefault"][0]); isTimeValid = bool.Parse(output["IsTimeValid"][0]); provServerIP = uint.Parse(output["ProvServerIP"][0]); tlsStartTime = uint.Parse(output["TlsStartTime"][0]); return result; }
    }

    public class IPS_ProvisioningRecordLog : CimBase
    {
        public IPS_ProvisioningRecordLog(IWSManClient client)
            : base(client)
        {
        }
    }

    public class IPS_ProvisioningAuditRecord : CimBase
    {
        public IPS_ProvisioningAuditRecord(IWSManClient client)
            : base(client)
        {
        }

        public CimDateTime CreationTimeStamp
        {
            get { return CimDateTime.Parse(this.Text("CreationTimeStamp")); }
        }

        public bool CreationTimeStampExist
        {
            get { return this.Has("CreationTimeStamp"); }
        }

        public bool HostInitiated
        {
            get { return bool.Parse(this.Text("HostInitiated")); }
        }

        public bool HostInitiatedExist
        {
            get { return this.Has("HostInitiated"); }
        }
    }

    public class IPS_TLSProvisioningRecord : IPS_ProvisioningAuditRecord
    {
        public IPS_TLSProvisioningRecord(IWSManClient client)
            : base(client)
        {
        }

        public ushort ProvisioningTLSMode
        {
            get { return ushort.Parse(this.Text("ProvisioningTLSMode")); }
        }

        public bool ProvisioningTLSModeExist
        {
            get { return this.Has("ProvisioningTLSMode"); }
        }

        public bool SecureDNS
        {
            get { return bool.Parse(this.Text("SecureDNS")); }
        }

        public bool SecureDNSExist
        {
            get { return this.Has("SecureDNS"); }
        }

        public string ProvServerFQDN
        {
            get { return this.Text("ProvServerFQDN"); }
        }

        public bool ProvServerFQDNExist
        {
            get { return this.Has("ProvServerFQDN"); }
        }

        public string ProvServerIP
        {
            get { return this.Text("ProvServerIP"); }
        }

        public bool ProvServerIPExist
        {
            get { return this.Has("ProvServerIP"); }
        }

        public ushort SelectedHashType
        {
            get { return ushort.Parse(this.Text("SelectedHashType")); }
        }

        public bool SelectedHashTypeExist
        {
            get { return this.Has("SelectedHashType"); }
        }

        public byte[] SelectedHashData
        {
            get { return Convert.FromBase64String(this.Text("SelectedHashData")); }
        }

        public bool SelectedHashDataExist
        {
            get { return this.Has("SelectedHashData"); }
        }

        public string CaCertificateSerials
        {
            get { return this.Text("CaCertificateSerials"); }
        }

        public bool CaCertificateSerialsExist
        {
            get { return this.Has("CaCertificateSerials"); }
        }

        public bool HashIsOemDefault
        {
            get { return bool.Parse(this.Text("HashIsOemDefault")); }
        }

        public bool HashIsOemDefaultExist
        {
            get { return this.Has("HashIsOemDefault"); }
        }

        public bool IsTimeValid
        {
            get { return bool.Parse(this.Text("IsTimeValid")); }
        }

        public bool IsTimeValidExist
        {
            get { return this.Has("IsTimeValid"); }
        }
    }

    public class IPS_ManualProvisioningRecord : IPS_ProvisioningAuditRecord
    {
        public IPS_ManualProvisioningRecord(IWSManClient client)
            : base(client)
        {
        }
    }

    public class IPS_ClientProvisioningRecord : IPS_ProvisioningAuditRecord
    {
        public IPS_ClientProvisioningRecord(IWSManClient client)
            : base(client)
        {
        }

        public ushort HashAlgorithm
        {
            get { return ushort.Parse(this.Text("HashAlgorithm")); }
        }

        public bool HashAlgorithmExist
        {
            get { return this.Has("HashAlgorithm"); }
        }

        public byte[] ProvCertificateHash
        {
            get { return Convert.FromBase64String(this.Text("ProvCertificateHash")); }
        }

        public bool ProvCertificateHashExist
        {
            get { return this.Has("ProvCertificateHash"); }
        }
    }

    public class IPS_AdminProvisioningRecord : IPS_ProvisioningAuditRecord
    {
        public IPS_AdminProvisioningRecord(IWSManClient client)
            : base(client)
        {
        }

        public bool SecureDNS
        {
            get { return bool.Parse(this.Text("SecureDNS")); }
        }

        public bool SecureDNSExist
        {
            get { return this.Has("SecureDNS"); }
        }

        public ushort SelectedHashType
        {
            get { return ushort.Parse(this.Text("SelectedHashType")); }
        }

        public bool SelectedHashTypeExist
        {
            get { return this.Has("SelectedHashType"); }
        }

        public byte[] SelectedHashData
        {
            get { return Convert.FromBase64String(this.Text("SelectedHashData")); }
        }

        public bool SelectedHashDataExist
        {
            get { return this.Has("SelectedHashData"); }
        }

        public string CaCertificateSerials
        {
            get { return this.Text("CaCertificateSerials"); }
        }

        public bool CaCertificateSerialsExist
        {
            get { return this.Has("CaCertificateSerials"); }
        }

        public bool HashIsOemDefault
        {
            get { return bool.Parse(this.Text("HashIsOemDefault")); }
        }

        public bool HashIsOemDefaultExist
        {
            get { return this.Has("HashIsOemDefault"); }
        }
    }

    public class CIM_HostedService : CimBase
    {
        public CIM_HostedService(IWSManClient client)
            : base(client)
        {
        }
    }

    public class AMT_EthernetPortSettings : CimBase
    {
        public AMT_EthernetPortSettings(IWSManClient client)
            : base(client)
        {
        }

        public string MACAddress
        {
            get { return this.Text("MACAddress"); }
        }

        public bool MACAddressExist
        {
            get { return this.Has("MACAddress"); }
        }

        public string IPAddress
        {
            get { return this.Text("IPAddress"); }
        }

        public bool IPAddressExist
        {
            get { return this.Has("IPAddress"); }
        }
    }

    public class CIM_EthernetPort : CimBase
    {
        public CIM_EthernetPort(IWSManClient client)
            : base(client)
        {
        }

        public string DeviceID
        {
            get { return this.Text("DeviceID"); }
        }

        public ushort LinkTechnology
        {
            get { return ushort.Parse(this.Text("LinkTechnology")); }
        }

        public bool LinkTechnologyExist
        {
            get { return this.Has("LinkTechnology"); }
        }

        public ulong MaxSpeed
        {
            get { return ulong.Parse(this.Text("MaxSpeed")); }
        }

        public bool MaxSpeedExist
        {
            get { return this.Has("MaxSpeed"); }
        }
    }

    public class CIM_Realizes : CimBase
    {
        public CIM_Realizes(IWSManClient client)
            : base(client)
        {
        }
    }

    public class CIM_ElementSettingData : CimBase
    {
        public CIM_ElementSettingData(IWSManClient client)
            : base(client)
        {
        }

        public CimReference SettingData
        {
            get { return this.Ref("SettingData"); }
        }

        public ushort IsCurrent
        {
            get { return ushort.Parse(this.Text("IsCurrent")); }
        }

        public bool IsCurrentExist
        {
            get { return this.Has("IsCurrent"); }
        }
    }

    public class CIM_ComputerSystemPackage : CimBase
    {
        public CIM_ComputerSystemPackage(IWSManClient client)
            : base(client)
        {
        }
    }

    public class CIM_LogManagesRecord : CimBase
    {
        public CIM_LogManagesRecord(IWSManClient client)
            : base(client)
        {
        }
    }

    public class CIM_InstalledSoftwareIdentity : CimBase
    {
        public CIM_InstalledSoftwareIdentity(IWSManClient client)
            : base(client)
        {
        }
    }

    public class CIM_ElementConformsToProfile : CimBase
    {
        public CIM_ElementConformsToProfile(IWSManClient client)
            : base(client)
        {
        }
    }

    public class CIM_RegisteredProfile : CimBase
    {
        public CIM_RegisteredProfile(IWSManClient client)
            : base(client)
        {
        }
    }

    public class CIM_UseOfLog : CimBase
    {
        public CIM_UseOfLog(IWSManClient client)
            : base(client)
        {
        }
    }

    public class AMT_SystemPowerScheme : CimBase
    {
        public AMT_SystemPowerScheme(IWSManClient client)
            : base(client)
        {
        }

        public string SchemeGUID
        {
            get { return this.Text("SchemeGUID"); }
        }

        public uint SetPowerScheme() { return this.Invoke("SetPowerScheme", new System.Collections.Generic.Dictionary<string, string[]>(), new System.Collections.Generic.Dictionary<string, string[]>()); }
    }

    public class CIM_Battery : CimBase
    {
        public CIM_Battery(IWSManClient client)
            : base(client)
        {
        }

        public string DeviceID
        {
            get { return this.Text("DeviceID"); }
        }

        public string ElementName
        {
            get { return this.Text("ElementName"); }
        }

        public bool ElementNameExist
        {
            get { return this.Has("ElementName"); }
        }

        public ushort Chemistry
        {
            get { return ushort.Parse(this.Text("Chemistry")); }
        }

        public bool ChemistryExist
        {
            get { return this.Has("Chemistry"); }
        }

        public uint DesignCapacity
        {
            get { return uint.Parse(this.Text("DesignCapacity")); }
        }

        public bool DesignCapacityExist
        {
            get { return this.Has("DesignCapacity"); }
        }

        public uint FullChargeCapacity
        {
            get { return uint.Parse(this.Text("FullChargeCapacity")); }
        }

        public bool FullChargeCapacityExist
        {
            get { return this.Has("FullChargeCapacity"); }
        }

        public ushort[] OperationalStatus
        {
            get { return Array.ConvertAll(this.Texts("OperationalStatus"), ushort.Parse); }
        }

        public bool OperationalStatusExist
        {
            get { return this.Has("OperationalStatus"); }
        }

        public ushort HealthState
        {
            get { return ushort.Parse(this.Text("HealthState")); }
        }

        public bool HealthStateExist
        {
            get { return this.Has("HealthState"); }
        }

        public ushort EnabledState
        {
            get { return ushort.Parse(this.Text("EnabledState")); }
        }

        public bool EnabledStateExist
        {
            get { return this.Has("EnabledState"); }
        }

        public ushort RequestedState
        {
            get { return ushort.Parse(this.Text("RequestedState")); }
        }

        public bool RequestedStateExist
        {
            get { return this.Has("RequestedState"); }
        }

        public ushort BatteryStatus
        {
            get { return ushort.Parse(this.Text("BatteryStatus")); }
        }

        public bool BatteryStatusExist
        {
            get { return this.Has("BatteryStatus"); }
        }

        public ushort EstimatedChargeRemaining
        {
            get { return ushort.Parse(this.Text("EstimatedChargeRemaining")); }
        }

        public bool EstimatedChargeRemainingExist
        {
            get { return this.Has("EstimatedChargeRemaining"); }
        }
    }

}
