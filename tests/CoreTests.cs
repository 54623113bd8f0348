/*
 * Integration tests of the core layer against simulated AMT clients. Each test first gets a fresh
 * database with a unique name, saved account settings, and task scheduling switched on. RunNow
 * drives the scheduled path: it creates a task through TaskFacade and then polls storage until the
 * task's one client result and the task status both show the run has finished. The tests then
 * check power control, report retrieval and spreadsheet export, discovery, settings round trips,
 * and how cancel, rerun and edit change the task queue. CancelAndRerunChangeTheQueue instead
 * switches scheduling off and sets statuses by hand, so nothing runs.
 */
namespace Torritix.Command.vProOutOfBand.Tests
{
   using System;
   using System.Collections.Generic;
   using System.Data;
   using System.IO;
   using System.Linq;
   using System.Threading;
   using DocumentFormat.OpenXml.Packaging;
   using Intel.Manageability.Simulation;
   using Torritix.Command.vProOutOfBand.Core;
   using Torritix.Command.vProOutOfBand.Core.Repository;
   using Torritix.Command.vProOutOfBand.Core.Settings;
   using Torritix.Command.vProOutOfBand.Data.Storage;
   using Torritix.Command.vProOutOfBand.Data.Tasks;
   using Torritix.Command.vProOutOfBand.Defs;
   using Torritix.Command.vProOutOfBand.Defs.Reports;
   using Torritix.Command.vProOutOfBand.Utils.Settings;
   using Torritix.CommonFramework.Logging;
   using Xunit;

   /// <summary>
   /// Every test class here uses this collection name, so xUnit runs them one at a time. This
   /// matters because they share static state such as ProgramConfigData and the TestEnvironment
   /// database.
   /// </summary>
   [Collection("Environment")]
   public class CoreTests
   {
      /// <summary>
      /// xUnit builds a new instance for each test, so each test gets its own database, named with
      /// a new GUID in its 32-digit "N" form.
      /// </summary>
      public CoreTests()
      {
         TestEnvironment.CreateDatabase("core-" + Guid.NewGuid().ToString("N"));
         // This is static and CancelAndRerunChangeTheQueue sets it to false, so it is set again
         // before every test.
         ProgramConfigData.TaskSchedulingEnabled = true;
         // Asserting the result makes a failed account setup fail the test here rather than in a
         // later step.
         Assert.True(new AccountSetup().Save(string.Empty, "operator", "Op3rator!", string.Empty, "admin", "admin", string.Empty, "false", string.Empty, string.Empty, string.Empty));
      }

      /// <summary>
      /// A task created through TaskFacade to run now starts Execution.exe; waits for its result.
      /// </summary>
      private static TaskResults RunNow(Task task, string client)
      {
         // The description is taken from the task type, so each created task can be recognised in
         // the queue.
         task.Description = task.TaskType.ToString();
         task.ScheduledTime = DateTime.Now;
         task.RunNow = true;
         task.Clients = new List<Client> { new Client(client) };
         int taskID = TaskFacade.CreateTask(task);
         // A positive ID means the task was stored. Anything else fails the test before polling
         // begins.
         Assert.True(taskID > 0);
         // Polls up to 600 times with a 100 ms sleep, about 60 seconds in all, and then gives up
         // with TimeoutException.
         for (int i = 0; i < 600; i++)
         {
            // Single works because exactly one client is set on the task, so there is one result
            // row.
            TaskResults result = TaskFacade.GetTaskResults(taskID).Single();
            // Both conditions must hold, so the result is returned only when the client result has
            // left InProgress and the stored task status is no longer Running.
            if (result.ResultCode != TaskResultCode.InProgress && new Storage(false).GetTaskStatus(taskID) != TaskStatus.Running)
            {
               return result;
            }

            Thread.Sleep(100);
         }

         throw new TimeoutException("Execution.exe did not run task " + taskID);
      }

      [Fact]
      public void PowerTaskCreatedToRunNowIsRunByExecution()
      {
         TestEnvironment.DiscoverAndAdd("127.0.0.41");
         // Single also asserts that discovery added exactly one client. The name is whatever the
         // available systems stored for the address.
         string client = TestEnvironment.ClientNames().Single();
         TaskResults result = RunNow(new ManagePower { PowerCommand = PowerCommand.AMTPowerOff }, client);

         Assert.Equal(TaskResultCode.Success, result.ResultCode);
         // Powering the client off does not remove it from the available systems.
         Assert.Equal(new[] { client }, TestEnvironment.ClientNames());
         // After the power-off, the simulated client's power state reads "8"; an untouched client
         // reads "2" in ExecutionTests.
         Assert.Equal("8", SimulatedClient.Open(client).Instances.First(i => i.ClassName == "CIM_AssociatedPowerManagementService").Get("PowerState"));
      }

      [Fact]
      public void ReportIsRetrievedAndExportedToSpreadsheet()
      {
         TestEnvironment.DiscoverAndAdd("127.0.0.42");
         string client = TestEnvironment.ClientNames().Single();
         // The inventory query must succeed first, because the report below is read from what it
         // stored.
         Assert.Equal(TaskResultCode.Success, RunNow(new QueryHardwareInventory(), client).ResultCode);

         ReportRetrievalStatusType status;
         // Single asserts that exactly one report item comes back for the one client. The status
         // is returned through the out parameter.
         HardwareInventoryReportItem item = ReportRetrieval.GetHardwareInventoryReport(new List<Client> { new Client(client) }, out status).Single();
         Assert.Equal(ReportRetrievalStatusType.Success, status);
         Assert.Contains("ST3500418AS", item.HddModelList);
         Assert.Contains(CpuType.Intel_Core_i7_processor, item.ProcessorTypeList);

         // A two-column table built from the report item is the data of the only exported section.
         DataTable table = new DataTable();
         table.Columns.Add("Host");
         table.Columns.Add("Disk");
         table.Rows.Add(item.HostName, item.HddModelList.First());
         string file = Path.Combine(TestEnvironment.Root, "inventory.xlsx");
         // IncludeHeaders makes the first sheet row hold the column names, which is why "Host" and
         // "Disk" lead the expected cells.
         new Export().SaveSpreadsheetFile(file, new[] { new ExportSection { Name = "Inventory", Data = table, Options = ExportOptions.IncludeHeaders } });

         using (SpreadsheetDocument document = SpreadsheetDocument.Open(file, false))
         {
            // Collects every cell value of the one worksheet in document order. Single also
            // asserts that the workbook has exactly one worksheet.
            string[] cells = document.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<DocumentFormat.OpenXml.Spreadsheet.Cell>().Select(c => c.CellValue.Text).ToArray();
            // The host as the available systems keep it: the nameless address split at its first dot.
            Assert.Equal(new[] { "Host", "Disk", "127", "ST3500418AS" }, cells);
         }
      }

      [Fact]
      public void DiscoveryFindsTheSimulatedClientsAndAddsThem()
      {
         // 127.0.0.52 has no AMT; the addresses have no DNS name here, so each stands as its name.
         List<DiscoveredSystem> found = TestEnvironment.DiscoverAndAdd("127.0.0.51", "127.0.0.53");
         // Addresses are sorted so the comparison does not depend on the order in which discovery
         // reports systems.
         Assert.Equal(new[] { "127.0.0.51", "127.0.0.53" }, found.Select(s => s.IPAddress).OrderBy(a => a));
         // Every found system must report AMT version 7.1, the version the simulated clients give.
         Assert.All(found, s => Assert.Equal("7.1", s.AmtVersion));
         Assert.Equal(new[] { "127.0.0.51", "127.0.0.53" }, TestEnvironment.ClientNames());

         // Removing the first found system must leave exactly one of the two in the SCCM systems
         // list.
         new SystemDiscovery().RemoveFromAvailableSystems(found.Take(1));
         Assert.Single(SccmSystemFacade.GetSccmSystems());
      }

      [Fact]
      public void SettingsAreSavedAndReadBack()
      {
         // The credentials saved in the constructor mean first-launch setup is no longer required.
         Assert.False(new FirstLaunch().IsClientCredentialSetupRequired());

         KvmSetup kvm = new KvmSetup();
         Assert.True(kvm.Save(new KvmSettingsCore { UserConsentTimeOut = 90, SessionTimeOut = 30 }));
         // The values are read back through a new KvmSetup, so they must come from storage and not
         // from the object that saved them.
         KvmSettingsCore read = new KvmSetup().Initialize();
         Assert.Equal(90, read.UserConsentTimeOut);
         Assert.Equal(30, read.SessionTimeOut);

         LogSettings log = new LogSettings();
         // Log level None and a second folder are saved and read back.
         log.Save(LogLevelEnum.None, Path.Combine(TestEnvironment.Root, "logs2"));
         Assert.Equal(LogLevelEnum.None, log.GetCurrentLogLevel());
         Assert.Equal(Path.Combine(TestEnvironment.Root, "logs2"), log.GetCurrentLogLocation());
         // The DEBUG level and the "logs" folder are restored, so later tests in the shared
         // environment log as before.
         log.Save(LogLevelEnum.DEBUG, Path.Combine(TestEnvironment.Root, "logs"));

         TaskQueue queue = new TaskQueue();
         queue.Save(50, true, 60);
         // Each read uses a new TaskQueue, so the limit, auto-refresh flag and period must come
         // from what Save stored.
         Assert.Equal(50, new TaskQueue().TaskQueueLimit);
         Assert.True(new TaskQueue().IsAutoRefreshEnabled);
         Assert.Equal(60, new TaskQueue().AutoRefreshPeriod);
      }

      [Fact]
      public void CancelAndRerunChangeTheQueue()
      {
         // With scheduling off, the created tasks are only stored, and every status below is set
         // by hand. The constructor turns scheduling back on for the next test.
         ProgramConfigData.TaskSchedulingEnabled = false;
         Storage storage = new Storage(true);
         int later = TaskFacade.CreateTask(new ManagePower { PowerCommand = PowerCommand.AMTPowerOn, Description = "later", ScheduledTime = DateTime.Now.AddHours(1), Clients = new List<Client> { new Client("127.0.0.43") } });
         int failed = TaskFacade.CreateTask(new ManagePower { PowerCommand = PowerCommand.AMTPowerOn, Description = "failed", ScheduledTime = DateTime.Now.AddHours(-1), Clients = new List<Client> { new Client("127.0.0.43"), new Client("127.0.0.44") } });
         Assert.True(storage.SetTaskStatus(failed, TaskStatus.Completed_WithErrors));
         Assert.True(storage.SetTaskResults(failed, new TaskResults("127.0.0.43", TaskResultCode.Success)));
         int completed = TaskFacade.CreateTask(new ManagePower { PowerCommand = PowerCommand.AMTPowerOn, Description = "completed", ScheduledTime = DateTime.Now.AddHours(-1), Clients = new List<Client> { new Client("127.0.0.43") } });
         Assert.True(storage.SetTaskStatus(completed, TaskStatus.Completed));
         Assert.True(storage.SetTaskResults(completed, new TaskResults("127.0.0.43", TaskResultCode.Success)));
         int held = TaskFacade.CreateTask(new ManagePower { PowerCommand = PowerCommand.AMTPowerOn, Description = "held", ScheduledTime = DateTime.Now.AddHours(1), Clients = new List<Client> { new Client("127.0.0.43") } });
         Assert.True(storage.SetTaskStatus(held, TaskStatus.OnHold));
         // The wipe-status task is scheduled five hours ahead and is used only for the edit path.
         int wipe = TaskFacade.CreateTask(new RetrieveHdd { Description = "wipe status", ScheduledTime = DateTime.Now.AddHours(5), Clients = new List<Client> { new Client("127.0.0.43") } });

         // Edit puts the task on hold; saving it under its ID stores the change and makes it Pending.
         Assert.True(TaskQueueData.UpdateTaskStatus(wipe, true));
         // A TaskID of wipe makes CreateTask store the change under the existing ID and return
         // that ID.
         Assert.Equal(wipe, TaskFacade.CreateTask(new RetrieveHdd { TaskID = wipe, Description = "edited", ScheduledTime = DateTime.Now.AddHours(5), Clients = new List<Client> { new Client("127.0.0.44") } }));
         Assert.Equal("127.0.0.44", TaskFacade.GetTaskResults(wipe).Single().NetworkAddress);

         // Every status the console offers Cancel for (Pending, On Hold) and Rerun for (errored,
         // completed, cancelled) is accepted.
         Assert.Equal(TaskStatus.Canceled, TaskQueueData.CancelTask(later).Status);
         Assert.Equal(TaskStatus.Canceled, TaskQueueData.CancelTask(held).Status);
         Assert.Equal(TaskStatus.Pending, TaskQueueData.ReRunTask(failed).Status);
         Assert.Equal(TaskStatus.Pending, TaskQueueData.ReRunTask(completed).Status);
         // The later task was cancelled just above, so this checks that a cancelled task can be
         // rerun.
         Assert.Equal(TaskStatus.Pending, TaskQueueData.ReRunTask(later).Status);

         // An errored task reruns its failed clients only; a completed one reruns them all.
         Assert.Equal(TaskResultCode.Success, TaskFacade.GetTaskResults(failed).Single(r => r.NetworkAddress == "127.0.0.43").ResultCode);
         // The completed task's single Success result is reset by the rerun.
         Assert.NotEqual(TaskResultCode.Success, TaskFacade.GetTaskResults(completed).Single().ResultCode);

         // The queue list must show the same statuses and the edited description as the individual
         // calls returned.
         ICollection<Task> queue = TaskQueueData.GetTasksList();
         Assert.Equal(TaskStatus.Canceled, queue.Single(t => t.TaskID == held).Status);
         Assert.Equal(TaskStatus.Pending, queue.Single(t => t.TaskID == failed).Status);
         Assert.Equal(TaskStatus.Pending, queue.Single(t => t.TaskID == wipe).Status);
         Assert.Equal("edited", queue.Single(t => t.TaskID == wipe).Description);
      }
   }
}
