/*
 * Defines two reporting enums: one tells how a report retrieval ended, and the other is a bit-flag
 * set of export layout options that callers combine with bitwise OR.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Torritix.Command.vProOutOfBand.Utils;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.Data;

namespace Torritix.Command.vProOutOfBand.Core
{
    #region Enums  Used by Reporting

    public enum ReportRetrievalStatusType
    {
        Success,
        NoClientDataFound,
        SucceededWithErrors,
        Error,
        NoDataOrErrors
    }
    /// <summary>
    /// Each member is a distinct power of two, so IncludeHeaders | NumberRows gives 129 and each
    /// option can be tested bit by bit.
    /// </summary>
    [Flags]
    public enum ExportOptions
    {
        None = 0, // taken as it is
        IncludeHeaders = 1, // headers
        HighlightFirstRow = 2,
        EnsureWidthFit = 4,
        StandAloneTabularData = 8,
        MultiTable = 16,
        Horizontal = 32,
        Verticle = 64,
        NumberRows = 128,
        SkipSectionName = 256
    }


    #endregion
}
