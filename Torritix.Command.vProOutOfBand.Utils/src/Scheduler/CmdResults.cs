/*
 * Carries a success flag plus captured standard output and error text.
 */
namespace Torritix.Command.vProOutOfBand.Utils.Scheduler
{
    public class CmdResults
    {
        public bool Result { get; set; }
        public string StandardOutput { get; set; }
        public string StandardError { get; set; }
    }
}
