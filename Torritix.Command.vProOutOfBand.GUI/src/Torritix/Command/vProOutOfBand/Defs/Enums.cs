namespace Torritix.Command.vProOutOfBand.Defs
{
    /// <summary>
    /// Kind of a client system (stored as a byte).
    /// </summary>
    public enum MachineType
    {
        Unknown = 0,
        Desktop = 1,
        Mobile = 2,
        Tower = 3,
        Workstation = 4
    }

    /// <summary>
    /// Manageability of a client system (stored as a byte). A full AMT subsystem is the corporate
    /// (CorporateStorage) and DASH kind that boot and BIOS configuration need.
    /// </summary>
    public enum ManagementType
    {
        Unknown = 0,
        Standard = 1,
        AMT = 2,
        CorporateStorage = AMT,
        DASH = AMT
    }

    /// <summary>
    /// Redirection operations that need the user's consent (IPS_OptInService.OptInRequired 0, 1, all).
    /// </summary>
    public enum UserConsent
    {
        None = 0,
        KVM = 1,
        All = 2
    }

    /// <summary>
    /// Certificate hash algorithm; the number indexes Certificate.HashAlgorithmStrings.
    /// </summary>
    public enum HashAlgorithmType
    {
        None = 0,
        SHA1 = 1,
        SHA256 = 2,
        SHA384 = 3
    }

    /// <summary>
    /// How AMT was provisioned (AMT_SetupAndConfigurationService.ProvisioningMode where it has a code).
    /// </summary>
    public enum ProvisioningMode
    {
        Unprovisioned = 0,
        AdminControl = 1,
        PKI = 2,
        SmallBusiness = 3,
        HostBasedSetup = 4,
        TlsPsk = 5,
        ManualSetupAndConfig = 6
    }

    /// <summary>
    /// CIM_PhysicalMemory.MemoryType.
    /// </summary>
    public enum MemoryType
    {
        Unknown = 0, Other = 1, DRAM = 2, Synchronous = 3, CACHE_DRAM = 4, EDO = 5, EDRAM = 6, VRAM = 7, SRAM = 8,
        RAM = 9, ROM = 10, FLASH = 11, EEPROM = 12, FEPROM = 13, EPROM = 14, CDRAM = 15, THREE_DRAM = 16,
        SDRAM = 17, SGRAM = 18, RDRAM = 19, DDR = 20, DDR2 = 21, BRAM = 22, FB_DIMM = 23, DDR3 = 24, FBD2 = 25
    }

    /// <summary>
    /// CIM_NetworkPort.LinkTechnology.
    /// </summary>
    public enum NetworkLinkTech
    {
        Unknown = 0, Other = 1, Ethernet = 2, IB = 3, FC = 4, FDDI = 5, ATM = 6, TokenRing = 7, FramRelay = 8,
        Infrared = 9, Bluetooth = 10, Wifi = 11
    }

    /// <summary>
    /// File system a USB key is formatted with.
    /// </summary>
    public enum FileSystemType
    {
        FS_UNKNOWN = 0,
        FAT = 1,
        FAT32 = 2
    }

    /// <summary>
    /// Result of formatting a drive (Win32_Volume.Format return codes).
    /// </summary>
    public enum FormatDriveErrorType
    {
        FORMATDRIVE_ERR_NONE = 0,
        FORMATDRIVE_ERR_ACCESS_DENIED = 1,
        FORMATDRIVE_ERR_INCOMPATIBLE_MEDIA_IN_DRIVE = 2,
        FORMATDRIVE_ERR_CALL_IS_CANCELED = 3,
        FORMATDRIVE_ERR_CALL_CANCELLATION_REQUEST_TOO_LATE = 4,
        FORMATDRIVE_ERR_VOLUME_WRITE_PROTECTED = 5,
        FORMATDRIVE_ERR_VOLUME_LOCK_FAILED = 6,
        FORMATDRIVE_ERR_UNABLE_TO_QUICK_FORMAT = 7,
        FORMATDRIVE_ERR_INPUT_OUTPUT = 8,
        FORMATDRIVE_ERR_INVALID_VOLUME_LABEL = 9,
        FORMATDRIVE_ERR_MEDIA_NOT_PRESENT = 10,
        FORMATDRIVE_ERR_VOLUME_TOO_SMALL = 11,
        FORMATDRIVE_ERR_VOLUME_TOO_LARGE = 12,
        FORMATDRIVE_ERR_VOLUME_NOT_MOUNTED = 13,
        FORMATDRIVE_ERR_CLUSTER_SIZE_TOO_SMALL = 14,
        FORMATDRIVE_ERR_CLUSTER_SIZE_TOO_LARGE = 15,
        FORMATDRIVE_ERR_CLUSTER_SIZE_BEYOND_32_BITS = 16,
        FORMATDRIVE_ERR_GENERAL_ERROR = 17
    }

    /// <summary>
    /// Version of the setup.bin written to a USB provisioning key.
    /// </summary>
    public enum SetupFileVersionType
    {
        SETUP_VERSION_OOB = 0,
        DCIV = 1,
        DCIS = 2,
        WSMAN = 3
    }

    /// <summary>
    /// Outcome of adding a discovered system to the available systems.
    /// </summary>
    public enum SystemDiscoveryAddResultType
    {
        Success = 0,
        Error,
        ConnectionFailure,
        SecurityError,
        PartialConnectionError,
        PartialClientError
    }

    /// <summary>
    /// Screen a KVM session shows.
    /// </summary>
    public enum VideoOutputType
    {
        Primary = 0,
        Secondary = 1
    }
}
