// STAND-IN for the KVM (VNC) viewer KVMView.exe that Data starts to open a KVM session with a
// client. No viewer or remote screen here: it records the session it was asked to open, one line
// of its arguments (passwords masked) appended to the file that KVMVIEW_LOG names (default
// <temp>/KVMView.log).
namespace Torritix.Stubs.KVMView
{
    using System;
    using System.IO;
    using System.Linq;

    public static class Program
    {
        public static int Main(string[] args)
        {
            string log = Environment.GetEnvironmentVariable("KVMVIEW_LOG");
            string[] recorded = args.Select((a, i) => i > 0 && (args[i - 1] == "-pass" || args[i - 1] == "-winpassword") ? "******" : a).ToArray();
            File.AppendAllText(string.IsNullOrEmpty(log) ? Path.Combine(Path.GetTempPath(), "KVMView.log") : log, string.Join(" ", recorded) + Environment.NewLine);
            return 0;
        }
    }
}
