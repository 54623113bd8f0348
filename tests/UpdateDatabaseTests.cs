/*
 * Runs UpdateDatabase.exe as a separate mono process against a small SQLite file and checks the
 * results with the sqlite3 command line. xUnit builds a new instance for each test, so each test
 * gets its own folder and its own "old" database: one table without an os_name column, holding one
 * row. One test checks a good copy and a forced rerun. The other checks that bad arguments exit
 * with 1 and create or change no file.
 */
namespace Torritix.Command.vProOutOfBand.Tests
{
   using System;
   using System.IO;
   using Xunit;

   /// <summary>
   /// Tests in one xUnit collection do not run in parallel, which matters because the first test
   /// changes a process-wide environment variable.
   /// </summary>
   [Collection("Environment")]
   public class UpdateDatabaseTests
   {
      private readonly string folder = Path.Combine(TestEnvironment.Root, "update-" + Guid.NewGuid().ToString("N"));
      private readonly string oldFile;

      public UpdateDatabaseTests()
      {
         TestEnvironment.Init();
         Directory.CreateDirectory(this.folder);
         this.oldFile = Path.Combine(this.folder, "old.sdf");
         // The old schema has no os_name column and has one known address, so the copy test can
         // check both the added column and the carried-over data.
         TestEnvironment.Run("sqlite3", "\"" + this.oldFile + "\" \"CREATE TABLE Torritix_OOBSystems (pk_id INTEGER PRIMARY KEY AUTOINCREMENT, network_address nvarchar(256) NOT NULL); INSERT INTO Torritix_OOBSystems (network_address) VALUES ('127.0.0.2');\"");
      }

      private static int UpdateDatabase(params string[] args)
      {
         string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateDatabase.exe");
         // Arguments are joined with single spaces, giving for example: silent
         // source=/tmp/.../old.sdf target=/tmp/.../new.sdf. The child inherits this process's
         // environment, so the event-log swap below reaches it.
         var startInfo = new System.Diagnostics.ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args)) { UseShellExecute = false };
         using (var process = System.Diagnostics.Process.Start(startInfo))
         {
            process.WaitForExit();
            return process.ExitCode;
         }
      }

      [Fact]
      public void OlderDatabaseIsCopiedAndGetsOsName()
      {
         string target = Path.Combine(this.folder, "new.sdf");
         Assert.Equal(0, UpdateDatabase("silent", "source=" + this.oldFile, "target=" + target));

         Assert.Contains("os_name", TestEnvironment.Run("sqlite3", "\"" + target + "\" \"PRAGMA table_info(Torritix_OOBSystems)\""));
         Assert.Contains("127.0.0.2", TestEnvironment.Run("sqlite3", "\"" + target + "\" \"SELECT network_address FROM Torritix_OOBSystems\""));
         // The source keeps its old schema, so the tool writes a new file and does not upgrade in
         // place.
         Assert.DoesNotContain("os_name", TestEnvironment.Run("sqlite3", "\"" + this.oldFile + "\" \"PRAGMA table_info(Torritix_OOBSystems)\""));

         // An event log that takes no new source, as for a user without the rights to register it
         string eventLog = Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE");
         // Nothing can be created under /proc, so registering an event source fails there.
         Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:/proc/no-event-log");
         try
         {
            // The target already exists from the first run, so "force" is needed; the run must
            // still succeed while the event log is unusable.
            Assert.Equal(0, UpdateDatabase("silent", "force", "source=" + this.oldFile, "target=" + target));
         }
         finally
         {
            // Restored in finally so later tests in the collection log to the per-run folder
            // again.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", eventLog);
         }
      }

      [Fact]
      public void BadArgumentsExitOneAndLeaveTheTargetAlone()
      {
         string target = Path.Combine(this.folder, "existing.sdf");
         File.WriteAllText(target, "keep");

         // In order: a missing source, a target without the .sdf extension, an existing target
         // without "force", and an unknown argument.
         Assert.Equal(1, UpdateDatabase("silent", "source=" + Path.Combine(this.folder, "missing.sdf"), "target=" + Path.Combine(this.folder, "x.sdf")));
         Assert.Equal(1, UpdateDatabase("silent", "source=" + this.oldFile, "target=" + Path.Combine(this.folder, "x.db")));
         Assert.Equal(1, UpdateDatabase("silent", "source=" + this.oldFile, "target=" + target));
         Assert.Equal(1, UpdateDatabase("silent", "bogus", "source=" + this.oldFile, "target=" + Path.Combine(this.folder, "y.sdf")));
         Assert.Equal("keep", File.ReadAllText(target));
         Assert.False(File.Exists(Path.Combine(this.folder, "x.sdf")) || File.Exists(Path.Combine(this.folder, "x.db")) || File.Exists(Path.Combine(this.folder, "y.sdf")));
      }
   }
}
