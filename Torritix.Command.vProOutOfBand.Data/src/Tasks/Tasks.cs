using System;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// Concrete derivative of Task that abstracts a query of Intel Manageability
    /// </summary>
    public class QueryIntelManageability : Task
    {
        /// <summary>
        /// Parameterless Constructor that sets TaskType to QueryIntelManageability
        /// </summary>
        public QueryIntelManageability()
            :
            base()
        {
            // TaskType is assigned after the base constructor has run, so anything set there is
            // overwritten here and the subclass alone decides which kind of task it is.
            TaskType = TaskType.QueryIntelManageability;
        }

        /// <summary>
        /// String representation of the class object.
        /// </summary>
        /// <returns>A string representation of this object.</returns>
        public override string ToString()
        {
            // Only the closing marker is appended because this class adds no fields, so the base
            // text plus the end marker gives a complete record.
            return base.ToString() + Log.CLASS_END;
        }
    }

    /// <summary>
    /// Concrete derivative of Task that represents a retrieval HDD, ODD, and Memory information
    /// </summary>
    public class RetrieveHdd : Task
    {
        /// <summary>
        /// Parameterless Constructor that sets TaskType to RetrieveHDD
        /// </summary>
        public RetrieveHdd()
            :
            base()
        {
            // The single RetrieveHDD kind covers the HDD, ODD and memory retrieval together; no
            // separate kinds exist for the optical drive or memory.
            TaskType = TaskType.RetrieveHDD;
        }

        /// <summary>
        /// String representation of the class object.
        /// </summary>
        /// <returns>A string representation of this object.</returns>
        public override string ToString()
        {
            // Appending only the closing marker keeps the output in the same shape as the other
            // task kinds, which add no fields of their own.
            return base.ToString() + Log.CLASS_END;
        }
    }

    /// <summary>
    /// Concrete derivative of Task that abstracts a query of the hardware inventory
    /// </summary>
    public class QueryHardwareInventory : Task
    {
        /// <summary>
        /// Parameterless Constructor that sets TaskType to QueryHardwareInventory
        /// </summary>
        public QueryHardwareInventory()
            : base()
        {
            TaskType = TaskType.QueryHardwareInventory;
        }

        /// <summary>
        /// String representation of the class object.
        /// </summary>
        /// <returns>A string representation of this object.</returns>
        public override string ToString()
        {
            return base.ToString() + Log.CLASS_END;
        }
    }

    /// <summary>
    /// Concrete derivative of Task that abstracts a query provisioning state
    /// </summary>
    public class QueryProvisioning : Task
    {
        /// <summary>
        /// Parameterless Constructor that sets TaskType to QueryProvisioning
        /// </summary>
        public QueryProvisioning()
            :
            base()
        {
            // Each task subclass differs only in this value, so code that dispatches on a task
            // should go by TaskType rather than by the runtime class.
            TaskType = TaskType.QueryProvisioning;
        }

        /// <summary>
        /// String representation of the class object.
        /// </summary>
        /// <returns>A string representation of this object.</returns>
        public override string ToString()
        {
            return base.ToString() + Log.CLASS_END;
        }
    }

    /// <summary>
    /// Concrete derivative of Task that abstracts a query of Battery Health
    /// </summary>
    public class QueryBatteryHealth : Task
    {
        /// <summary>
        /// Parameterless Constructor that sets TaskType to QueryBatteryHealth
        /// </summary>
        public QueryBatteryHealth()
            : base()
        {
            // The kind is fixed per class; a new task kind needs both a TaskType member and a
            // subclass that assigns it here.
            TaskType = TaskType.QueryBatteryHealth;
        }

        /// <summary>
        /// String representation of the class object.
        /// </summary>
        /// <returns>A string representation of this object.</returns>
        public override string ToString()
        {
            return base.ToString() + Log.CLASS_END;
        }
    }

    /// <summary>
    /// Concrete derivative of Task that represents a wiping task
    /// </summary>
    public class WipeHdd : Task
    {
        /// <summary>
        /// Parameterless Constructor that sets TaskType to WipeHDD
        /// </summary>
        public WipeHdd()
            :
            base()
        {
            // This kind marks a disk wipe, and the subclass adds no state of its own, so nothing
            // else marks it apart from the query kinds.
            TaskType = TaskType.WipeHDD;
        }

        /// <summary>
        /// String representation of the class object.
        /// </summary>
        /// <returns>A string representation of this object.</returns>
        public override string ToString()
        {
            return base.ToString() + Log.CLASS_END;
        }
    }

    /// <summary>
    /// A Client is the element of association between SCCM Systems and Tasks.
    /// </summary>
    public class Client
    {
        /// <summary>
        /// The IP Address of the Client
        /// </summary>
        public String NetworkAddress { get; set; }

        /// <summary>
        /// Captures the success or failure of a client
        /// </summary>
        public TaskResultCode TaskResultCode { get; private set; }

        /// <summary>
        /// Constructor that takes only a network address. Defaults TaskResultCode to NotRun.
        /// </summary>
        /// <param name="networkAddress">IP address used to identify a client.</param>
        public Client(string networkAddress)
            : this(networkAddress, TaskResultCode.NotRun)
        {
        }

        /// <summary>
        /// Constructor that takes both a network address as well as the TaskResultCode.
        /// </summary>
        /// <param name="networkAddress">IP address used to identify a client.</param>
        /// <param name="taskResultCode">Represents the last result of a task.</param>
        public Client(string networkAddress, TaskResultCode taskResultCode)
        {
            // The address is stored as given, with no check for null, empty or format, and it
            // stays settable later.
            NetworkAddress = networkAddress;
            // The result code can only be set here because its setter is private, so a client's
            // result never changes after construction.
            TaskResultCode = taskResultCode;
        }

        /// <summary>
        /// String representation of the class object.
        /// </summary>
        /// <returns>A string representation of this object.</returns>
        public override string ToString()
        {
            // The result code is left out, so two clients with the same address but different
            // results print the same.
            return Log.CLASS_BEGIN + "networkAddress: " + NetworkAddress + Log.CLASS_END;
        }
    }


}
