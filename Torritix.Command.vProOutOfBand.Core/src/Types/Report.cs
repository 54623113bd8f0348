using System.Data.SqlClient;
using System.Data;
using Torritix.Command.vProOutOfBand.Defs;
using ReportType = Torritix.Command.vProOutOfBand.Data.Reports.Report.ReportType;

namespace Torritix.Command.vProOutOfBand.Core.Types
{
    /// <summary>
    /// Wraps the data, type and template file path
    /// </summary>
    public class Report
    {
        /// <summary>
        /// Gets or sets report type
        /// </summary>
        public ReportType ReportType { get; set; }

        /// <summary>
        /// Gets or sets data to be used in the report
        /// </summary>
        public DataTable Data { get; set; }

        /// <summary>
        /// Gets or sets a prefix (for the Excel file type) used
        /// with time stamp portion of the file created
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets Report template path
        /// </summary>
        public string TemplateFilePath { get; set; }
    }
}
