using System.Data.Linq.Mapping;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// TaskResults
    /// </summary>
    public class TaskResults
    {
        /// <summary>
        /// No Description
        /// </summary>
        private const string NoDescription = "";

        /// <summary>
        /// NoUnavailableAttributes
        /// </summary>
        private const string NoUnavailableAttributes = "";

        /// <summary>
        /// Network Address
        /// </summary>
        public string NetworkAddress { get; set; }

        /// <summary>
        /// Result Code
        /// </summary>
        public TaskResultCode ResultCode { get; set; }

        /// <summary>
        /// Result Description
        /// </summary>
        public string ResultDescription { get; set; }

        /// <summary>
        /// ResultUnavailableAttributes
        /// </summary>
        public string ResultUnavailableAttributes { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="networkAddress">192.168.1.1</param>
        public TaskResults(string networkAddress)
            : this(networkAddress, TaskResultCode.NotRun, NoDescription)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TaskResults()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="networkAddress">network address</param>
        /// <param name="resultCode">result code</param>
        public TaskResults(string networkAddress, TaskResultCode resultCode)
            : this(networkAddress, resultCode, NoDescription)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="networkAddress">network address</param>
        /// <param name="resultCode">result code</param>
        /// <param name="resultDescription">result description</param>
        public TaskResults(string networkAddress, TaskResultCode resultCode, string resultDescription)
            : this(networkAddress, resultCode, resultDescription, NoUnavailableAttributes)
        {
        }

        /// <summary>
        /// COnstructor
        /// </summary>
        /// <param name="networkAddress"></param>
        /// <param name="resultCode"></param>
        /// <param name="resultDescription"></param>
        /// <param name="resultUnavailableAttributes"></param>
        public TaskResults(string networkAddress, TaskResultCode resultCode, string resultDescription, string resultUnavailableAttributes)
                    {
            // Every constructor except the parameterless one ends here, so the shorter forms store
            // empty strings rather than null. For example, new TaskResults(address) gives NotRun
            // with an empty description and empty unavailable attributes. The parameterless
            // constructor skips this and leaves every string null.
            NetworkAddress = networkAddress;
            ResultCode = resultCode;
            ResultDescription = resultDescription;
            ResultUnavailableAttributes = resultUnavailableAttributes;
        }


        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // ResultUnavailableAttributes is left out of this text. Null strings print as nothing,
            // and ResultCode prints as its enum member name, or as a number when the value has no
            // defined member.
            return Log.CLASS_BEGIN    + "networkAddress: " + this.NetworkAddress
                                      + Log.STR_DELIM + "resultCode: " + this.ResultCode
                                      + Log.STR_DELIM + "resultDescription: " + this.ResultDescription
                                      + Log.CLASS_END;
        }
    }
}
