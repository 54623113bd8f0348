/*
 * Hands out storage objects to the repository layer: each call writes a trace message and builds a
 * new Storage, and the parameterless overload passes true as its log flag.
 */
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Core.Repository
{
	public class StorageFacade
	{
		/// <summary>
        /// Gets an instance of the Storage Type.
        /// </summary>
        /// <returns>Storage object instance.</returns>
        public static IStorage GetStorage()
        {
            Log.Write(LogLevelEnum.Trace, "RPOSIT-GS1", "returning storage true");
            return GetStorage(true);
        }

        public static IStorage GetStorage(bool log)
        {
            Log.Write(LogLevelEnum.Trace, "RPOSIT-GS2", "returning storage info ");
            // Each call creates a fresh instance; nothing is cached or shared between callers.
            return new Data.Storage.Storage(log);
        }
	}
}
