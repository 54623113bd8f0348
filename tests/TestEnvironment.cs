namespace Torritix.Command.vProOutOfBand.Tests
{
   using System;
   using System.Collections.Generic;
   using System.IO;
   using System.Linq;
   using System.Net;
   using System.Threading;
   using Intel.Manageability.Simulation;
   using Torritix.Command.vProOutOfBand.Core;
   using Torritix.Command.vProOutOfBand.Core.Repository;
   using Torritix.Command.vProOutOfBand.Defs;
   using Xunit;

   /// <summary>
   /// One folder per test run for Mono's file registry, ProgramData and the Task Scheduler
   /// stand-in; set before anything reads them.
   /// </summary>
   public static class TestEnvironment
   {
      public static readonly string Root = Path.Combine(Path.GetTempPath(), "torritix-tests-" + Guid.NewGuid().ToString("N"));

      static TestEnvironment()
      {
         Directory.CreateDirectory(Root);
         Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
         Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Root, "ProgramData"));
         Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
         Environment.SetEnvironmentVariable("TASK_SCHEDULER_DIR", Path.Combine(Root, "tasks"));
         Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Root, "eventlog"));
         Environment.SetEnvironmentVariable("AMT_SIMULATOR_DIR", Path.Combine(Root, "amt"));
         Environment.SetEnvironmentVariable("KVMVIEW_LOG", Path.Combine(Root, "KVMView.log"));
      }

      public static void Init()
      {
      }

      /// <summary>
      /// A new database file made from the schema that Data ships, as the README's install step
      /// makes it, and the connection string pointed at it.
      /// </summary>
      public static string CreateDatabase(string name)
      {
         string file = Path.Combine(Root, name + ".sdf");
         string schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql");
         Run("sqlite3", "\"" + file + "\" \".read '" + schema + "'\"");
         Utils.Settings.ProgramConfigData.DBConnString = "Data Source=" + file + ";Persist Security Info=False";
         Utils.Settings.ProgramConfigData.LogLevel = CommonFramework.Logging.LogLevelEnum.DEBUG;
         return file;
      }

      /// <summary>
      /// Discovery over the addresses from the first to the last, with the simulated clients' web
      /// servers on the given ones; what it finds is added to the available systems.
      /// </summary>
      public static List<DiscoveredSystem> DiscoverAndAdd(params string[] addresses)
      {
         var found = new List<DiscoveredSystem>();
         var done = new ManualResetEvent(false);
         List<SimulatedListener> listeners = addresses.Select(a => new SimulatedListener(IPAddress.Parse(a))).ToList();
         new SystemDiscovery().StartSearch(s => { lock (found) found.Add(s); }, e => { }, c => done.Set(), false, addresses.First(), addresses.Last());
         Assert.True(done.WaitOne(30000));
         listeners.ForEach(l => l.Dispose());
         Assert.Equal(SystemDiscoveryAddResultType.Success, new SystemDiscovery().AddToAvailableSystems(false, found));
         return found;
      }

      /// <summary>
      /// The available systems named as the console's client selection names them
      /// (ClientSystem.Name: host "." domain).
      /// </summary>
      public static string[] ClientNames()
      {
         return SccmSystemFacade.GetSccmSystems().Select(s => s.HostName + "." + s.DomainName).OrderBy(n => n).ToArray();
      }

      /// <summary>
      /// Runs Execution.exe, as the scheduler starts it, from the folder of the Utils assembly.
      /// </summary>
      public static int RunExecution()
      {
         var startInfo = new System.Diagnostics.ProcessStartInfo("mono", "\"" + Path.Combine(Utils.Settings.ProgramConfigData.ExecutionPath, "Execution.exe") + "\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
         using (var process = System.Diagnostics.Process.Start(startInfo))
         {
            process.StandardOutput.ReadToEnd();
            File.WriteAllText(Path.Combine(Root, "execution.err"), process.StandardError.ReadToEnd());
            process.WaitForExit();
            return process.ExitCode;
         }
      }

      public static string Run(string program, string arguments)
      {
         var startInfo = new System.Diagnostics.ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
         using (var process = System.Diagnostics.Process.Start(startInfo))
         {
            string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            process.WaitForExit();
            return output;
         }
      }
   }
}
