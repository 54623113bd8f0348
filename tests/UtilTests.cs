/*
 * Tests for logging, stored program settings and task scheduling, each run after the constructor
 * prepares the shared test environment. Each test sets static settings, calls the code, then
 * checks what it wrote to disk: the log file, the stored values.xml, or a .task file.
 */
namespace Torritix.Command.vProOutOfBand.Tests
{
   using System;
   using System.IO;
   using System.Linq;
   using Torritix.Command.vProOutOfBand.Utils.Scheduler;
   using Torritix.Command.vProOutOfBand.Utils.Settings;
   using Torritix.CommonFramework.Logging;
   using Xunit;

   /// <summary>
   /// Tests in the same xUnit collection run one at a time, which these need because they change
   /// static settings.
   /// </summary>
   [Collection("Environment")]
   public class UtilTests
   {
      public UtilTests()
      {
         TestEnvironment.Init();
      }

      [Fact]
      public void LogWritesToItsFileAndFiltersByLevel()
      {
         Log.LogLocation = Path.Combine(TestEnvironment.Root, "logs");
         Log.LogFileName = "filter.log";
         Log.LogFileSize = 1 << 20;
         // With NORMAL, the asserts below expect Error to be written and Trace to be filtered out.
         Log.LogLevel = LogLevelEnum.NORMAL;

         Log.Write(LogLevelEnum.Error, "T-1", "error is written");
         Log.Write(LogLevelEnum.Trace, "T-2", "trace is filtered");
         // Level None is expected never to reach the file, whatever the level setting.
         Log.Write(LogLevelEnum.None, "T-3", "none is never written");

         string text = File.ReadAllText(Path.Combine(Log.LogLocation, Log.LogFileName));
         Assert.Contains("error is written", text);
         Assert.DoesNotContain("trace is filtered", text);
         Assert.DoesNotContain("none is never written", text);
      }

      [Fact]
      public void DBConnStringIsStoredWithItsPasswordEncrypted()
      {
         // The keyword in any case, or its short form pwd, is a password all the same.
         foreach (string keyword in new[] { "Password", "password", "pwd" })
         {
            ProgramConfigData.DBConnString = "Data Source=srv;Initial Catalog=db;User ID=sa;" + keyword + "=Secret!1";

            // Single throws unless exactly one values.xml under that path has this name in its
            // path.
            string stored = File.ReadAllText(Directory.GetFiles(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"), "values.xml", SearchOption.AllDirectories)
               .Single(f => f.ToLowerInvariant().Contains("commandintelvprooutofband")));
            Assert.Contains("DBConnString", stored);
            Assert.DoesNotContain("Secret!1", stored);
            // Reading the value back gives the plain password under the keyword Password,
            // whichever spelling was set.
            Assert.Contains("Password=Secret!1", ProgramConfigData.DBConnString);
         }
      }

      [Fact]
      public void ScheduleTaskForLaterRegistersTheExecutionAction()
      {
         ProgramConfigData.TaskSchedulingEnabled = true;
         DateTime start = DateTime.Now.AddHours(2);
         Assert.True(Scheduler.ScheduleTask(7, false, start, 2, "later"));

         // The file name is built from the start time's ticks, so each run looks only for its own
         // file.
         string file = Directory.GetFiles(Environment.GetEnvironmentVariable("TASK_SCHEDULER_DIR"), "Task " + start.Ticks + ".task", SearchOption.AllDirectories).Single();
         string[] lines = File.ReadAllLines(file);
         Assert.Contains("StartBoundary=" + start.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss"), lines);
         // EndBoundary is expected 180 seconds after StartBoundary.
         Assert.Contains("EndBoundary=" + start.AddSeconds(180).ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss"), lines);
         Assert.Contains("Path=" + Path.Combine(ProgramConfigData.ExecutionPath, "Execution.exe"), lines);
         Assert.Contains("WorkingDirectory=" + ProgramConfigData.ExecutionPath, lines);
         File.Delete(file);
      }
   }
}
