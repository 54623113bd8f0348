namespace Torritix.Command.vProOutOfBand.Tests
{
   using System;
   using System.IO;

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
