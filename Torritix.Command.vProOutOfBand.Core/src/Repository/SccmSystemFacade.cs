using System.Collections.Generic;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Core.Repository
{
    /// <summary>
    /// Data level functions for SCCM systems operations
    /// </summary>
    public static class SccmSystemFacade
    {
        /// <summary>
        /// Retrieve the list of SCCM systems in the database
        /// </summary>
        /// <returns>The list of SCCM systems in the database</returns>
        public static IEnumerable<SccmSystem> GetSccmSystems()
        {
            // Unlike the task wrappers, exceptions from storage propagate to the caller here.
            IStorage store = Repository.StorageFacade.GetStorage();
            // This informational message is written at Error level, so it appears in logs even
            // when tracing is off.
            Log.Write(CommonFramework.Logging.LogLevelEnum.Error, "RPOSIT-GSS1", "returning sccm systems ");
            return store.GetSccmSystems();
        }
    }
}
