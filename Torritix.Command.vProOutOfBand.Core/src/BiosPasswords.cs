/*
 * Declares a class that has no fields or behavior beyond an empty public constructor, so creating
 * an instance sets up no state and does nothing else.
 */
using Torritix.Command.vProOutOfBand.Utils;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.Data;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Utils.Settings;
using Torritix.Command.vProOutOfBand.Data.Settings;
using Torritix.Command.vProOutOfBand.Core.Repository;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Core
{
    class BiosPasswords
    {
        public BiosPasswords()
        {

        }
    }
}
