// STAND-IN for the PowerShell host (System.Management.Automation), which Mono does not have.
// Only the members that Data's PSScriptManager calls. A pipeline hands its script on to a
// PowerShell found on this machine's PATH (pwsh) with the positional arguments, and turns each
// line of output of the form Name=Value (or a plain line, as the property "Value") into a
// PSObject. With no PowerShell on the machine, Invoke throws, as a failed run does.
namespace System.Management.Automation
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class PSPropertyInfo
    {
        public PSPropertyInfo(string name, object value)
        {
            this.Name = name;
            this.Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; set; }
    }

    public class PSMemberInfoCollection<T> : List<T>
    {
    }

    public class PSObject
    {
        private readonly PSMemberInfoCollection<PSPropertyInfo> properties = new PSMemberInfoCollection<PSPropertyInfo>();

        public PSMemberInfoCollection<PSPropertyInfo> Properties { get { return this.properties; } }
    }
}

namespace System.Management.Automation.Runspaces
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;

    public class CommandParameter
    {
        public CommandParameter(string name, object value)
        {
            this.Name = name;
            this.Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }

    public class Command
    {
        private readonly List<CommandParameter> parameters = new List<CommandParameter>();

        public Command(string command, bool isScript)
        {
            this.CommandText = command;
            this.IsScript = isScript;
        }

        public string CommandText { get; private set; }

        public bool IsScript { get; private set; }

        public List<CommandParameter> Parameters { get { return this.parameters; } }
    }

    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace()
        {
            return new Runspace();
        }
    }

    public class Runspace
    {
        /// <summary>
        /// Open and Close do nothing here, while a real Runspace must be opened before a pipeline
        /// can run on it. No state carries from one pipeline to the next, because each command
        /// starts its own pwsh process.
        /// </summary>
        public void Open()
        {
        }

        public void Close()
        {
        }

        public Pipeline CreatePipeline()
        {
            return new Pipeline();
        }
    }

    public class Pipeline
    {
        private readonly List<Command> commands = new List<Command>();

        public List<Command> Commands { get { return this.commands; } }

        public Collection<PSObject> Invoke()
        {
            Collection<PSObject> results = new Collection<PSObject>();
            foreach (Command command in this.commands)
            {
                string script = Path.GetTempFileName() + ".ps1";
                File.WriteAllText(script, command.CommandText);
                try
                {
                    // Parameter names are dropped and each value is passed positionally, quoted,
                    // in list order; IsScript is not read either. The real host binds each
                    // CommandParameter by its name.
                    string arguments = "-NoProfile -NonInteractive -File \"" + script + "\" " +
                        string.Join(" ", command.Parameters.Select(p => "\"" + Convert.ToString(p.Value) + "\""));
                    ProcessStartInfo startInfo = new ProcessStartInfo("pwsh", arguments) { UseShellExecute = false, RedirectStandardOutput = true };
                    using (Process process = Process.Start(startInfo))
                    {
                        string line;
                        while ((line = process.StandardOutput.ReadLine()) != null)
                        {
                            PSObject result = new PSObject();
                            int equals = line.IndexOf('=');
                            result.Properties.Add(equals > 0 ? new PSPropertyInfo(line.Substring(0, equals).Trim(), line.Substring(equals + 1).Trim()) : new PSPropertyInfo("Value", line));
                            results.Add(result);
                        }

                        process.WaitForExit();
                    }
                }
                finally
                {
                    File.Delete(script);
                }
            }

            return results;
        }
    }
}
