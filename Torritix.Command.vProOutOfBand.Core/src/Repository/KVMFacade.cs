using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Defs;

namespace Torritix.Command.vProOutOfBand.Core.Repository
{
    /// <summary>
    /// A thin wrapper that fetches the storage from StorageFacade. The result is whatever the
    /// storage returns, and each call is logged at Error level.
    /// </summary>
    public static class KVMFacade
    {

        //!  [EstablishKVMSession]
        /// <summary> establishes a KVM session with the client</summary>
        /// <param name="client">client to connect to</param>
        /// <param name="userKVMSettings">KVM settings of the user</param>
        /// <returns>true if the session was established</returns> 
         
         public static bool EstablishKVMSession(Client client, UserKVMSettings userKVMSettings)
         {
             Log.Write(LogLevelEnum.Error, "RPOSIT-EKS1","Init Establish KVM");
             IStorage storage = StorageFacade.GetStorage();
             return storage.EstablishKVMSession(client,userKVMSettings);
         }    
    }
}
