/*
 * Declares an empty internal class whose only member is a parameterless constructor that does
 * nothing.
 */
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data;
using Torritix.Command.vProOutOfBand.Execution.AMTUtils;


namespace Torritix.Command.vProOutOfBand.Core
{
    class BootOrder
    {
        public BootOrder()
        {
        }
    }
}
