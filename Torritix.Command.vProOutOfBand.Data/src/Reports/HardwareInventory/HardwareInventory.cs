using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Tasks;

namespace Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory
{
    /// <summary>
    /// HardwareInventory implements a collection of information pertaining to the hardware inventory
    /// of a system.
    /// </summary>
    public class HardwareInventory : Report
    {
        /// <summary>
        /// Construct a hardware inventory report.
        /// </summary>
        /// <param name="networkAddress">key network address</param>
        public HardwareInventory(string networkAddress)
        {
            // The report type is fixed by the constructor.
            reportType = Report.ReportType.HardwareInventory;
            NetworkAddress = networkAddress;
        }

        /// <summary>
        /// The system information such as model and service tag.
        /// </summary>
        public SystemInfo SystemInfo { get; set; }

        /// <summary>
        /// The hardware inventory record associated with the CD/DVD devices installed
        /// in the system.
        /// </summary>
        public ICollection<CdDvdInfo> ColCdDvdInfo { get; set; }

        /// <summary>
        /// The hardware inventory record associated with the hard drives installed
        /// in the system.
        /// </summary>
        public ICollection<HddInfo> ColHddInfo { get; set; }

        /// <summary>
        /// The hardware inventory record associated with the memory components installed
        /// in the system.
        /// </summary>
        public ICollection<MemoryInfo> ColMemoryInfo { get; set; }

        /// <summary>
        /// The hardware inventory record associated with the network cards installed
        /// in the system.
        /// </summary>
        public ICollection<NetworkDeviceInfo> ColNetworkDeviceInfo { get; set; }

        /// <summary>
        /// The hardware inventory record associated with the processor components installed
        /// in the system.
        /// </summary>
        public ICollection<ProcessorInfo> ColProcessorInfo { get; set; }

        /// <summary>
        /// Return a human-readable string representing the logically collected hardware
        /// report data object in the form of:
        /// <br/>
        /// {reportType : networkAddress} [systemInfo, [cd/dvd_1, cd/dvd_2, ..., cd/dvdN]], [hdd_1, hdd_2, ..., hddN]], [mem_1, mem_2, ..., memN]], [net_1, net_2, ..., netN]], [proc_1, proc_2, ..., procN]]
        /// <ul>
        /// <li>reportType : The specific report type</li> 
        /// <li>networkAddress : the IPv4 address of the system.</li> 
        /// <li>systemInfo : a synopsis of the system</li>
        /// <li>cd/dvd : A synopsis of a cd/dvd device specific to the system</li>
        /// <li>hdd : A synopsis of a hard drive specific to the system</li>
        /// <li>mem : A synopsis of a memory module specific to the system</li>
        /// <li>net : A synopsis of a network card specific to the system</li>
        /// <li>proc : A synopsis of a processor specific to the system</li>
        /// </ul> 
        /// </summary>
        /// <returns>the human readable string</returns>
        public override string ToString()
        {
            // SystemInfo and all five collections must be non-null, or this throws
            // NullReferenceException. CLASS_END closes the bracket opened by the base class.
            return base.ToString() +
                       Log.STR_DELIM + "systemInfo: " + SystemInfo.ToString() +
                       Log.STR_DELIM + "cdDvdInfo: " + ToStringCdDvdInfo() +
                       Log.STR_DELIM + "hddInfo: " + ToStringHddInfo() +
                       Log.STR_DELIM + "memoryInfo: " + ToStringMemoryInfo() +
                       Log.STR_DELIM + "networkDeviceInfo: " + ToStringNetworkDeviceInfo() +
                       Log.STR_DELIM + "processorInfo: " + ToStringProcessorInfo() + Log.CLASS_END;
        }

        /// <summary>
        /// Generate a human-readable string representing a summary of the cd/dvd
        /// inventory information as represented in the associated report data object.
        /// </summary>
        /// <returns>A human-readable string containing a summary of the cd/dvd inventory.</returns>
        private string ToStringCdDvdInfo()
        {
            // Brackets are added only for more than one element. For example, two drives give
            // CLASS_BEGIN + "a, b" + CLASS_END, one element prints bare, and an empty collection
            // gives "".
            string cdDvdInfo = "";
            if (ColCdDvdInfo.Count() > 1)
                cdDvdInfo += Log.CLASS_BEGIN;
            // ElementAt walks the collection on each call for types that do not support indexing.
            for(int i=0; i < ColCdDvdInfo.Count; i++)
            {
                // A comma is written before every element except the first.
                if (i > 0)
                    cdDvdInfo += ", ";
                cdDvdInfo += ColCdDvdInfo.ElementAt(i).ToString();
            }
            if (ColCdDvdInfo.Count > 1)
                cdDvdInfo += Log.CLASS_END;

            return cdDvdInfo;
        }

        /// <summary>
        /// Generate a human-readable string representing a summary of the hard drive
        /// inventory information as represented in the associated report data object.
        /// </summary>
        /// <returns>A human-readable string containing a summary of the hard drive inventory.</returns>
        private string ToStringHddInfo()
        {
            // Brackets are added only for more than one drive. An empty collection yields an empty
            // string.
            string hddInfo = "";
            if (ColHddInfo.Count() > 1)
                hddInfo += Log.CLASS_BEGIN;
            for(int i=0; i < ColHddInfo.Count; i++)
            {
                if (i > 0)
                    hddInfo += ", ";
                hddInfo += ColHddInfo.ElementAt(i).ToString();
            }
            if (ColHddInfo.Count > 1)
                hddInfo += Log.CLASS_END;

            return hddInfo;
        }

        /// <summary>
        /// Generate a human-readable string representing a summary of the memory
        /// inventory information as represented in the associated report data object.
        /// </summary>
        /// <returns>A human-readable string containing a summary of the memory inventory.</returns>
        private string ToStringMemoryInfo()
        {
            // Brackets are added only for more than one module. An empty collection yields an
            // empty string.
            string memInfo = "";
            if (ColMemoryInfo.Count() > 1)
                memInfo += Log.CLASS_BEGIN;
            for(int i=0; i < ColMemoryInfo.Count; i++)
            {
                if (i > 0)
                    memInfo += ", ";
                memInfo += ColMemoryInfo.ElementAt(i).ToString();
            }
            if (ColMemoryInfo.Count > 1)
                memInfo += Log.CLASS_END;

            return memInfo;
        }

        /// <summary>
        /// Generate a human-readable string representing a summary of the network device
        /// inventory information as represented in the associated report data object.
        /// </summary>
        /// <returns>A human-readable string containing a summary of the network device inventory.</returns>
        private string ToStringNetworkDeviceInfo()
        {
            // Brackets are added only for more than one device. An empty collection yields an
            // empty string.
            string netInfo = "";
            if (ColNetworkDeviceInfo.Count() > 1)
                netInfo += Log.CLASS_BEGIN;
            for(int i=0; i < ColNetworkDeviceInfo.Count; i++)
            {
                if (i > 0)
                    netInfo += ", ";
                netInfo += ColNetworkDeviceInfo.ElementAt(i).ToString();
            }
            if (ColNetworkDeviceInfo.Count > 1)
                netInfo += Log.CLASS_END;

            return netInfo;
        }

        /// <summary>
        /// Generate a human-readable string representing a summary of the processor
        /// inventory information as represented in the associated report data object.
        /// </summary>
        /// <returns>A human-readable string containing a summary of the processor inventory.</returns>
        private string ToStringProcessorInfo()
        {
            // Brackets are added only for more than one processor. An empty collection yields an
            // empty string.
            string procInfo = "";
            if (ColProcessorInfo.Count() > 1)
                procInfo += Log.CLASS_BEGIN;
            for(int i=0; i < ColProcessorInfo.Count; i++)
            {
                if (i > 0)
                    procInfo += ", ";
                procInfo += ColProcessorInfo.ElementAt(i).ToString();
            }
            if (ColProcessorInfo.Count > 1)
                procInfo += Log.CLASS_END;

            return procInfo;
        }
    }
}
