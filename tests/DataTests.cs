/*
 * Storage-level tests on tasks, results and report content, with task scheduling switched off so
 * created tasks are only stored. CreatePowerTask stores a power-off task for the given addresses
 * and scheduled time. DueTasks asks storage for tasks whose status is current and whose scheduled
 * date matches now. Across the tests, a task scheduled one minute ago is due, while one an hour
 * ahead, a cancelled one and a running one are not. The last test stores system information and a
 * provisioning report and checks that their fields read back unchanged.
 */
namespace Torritix.Command.vProOutOfBand.Tests
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using Torritix.Command.vProOutOfBand.Data.Reports;
   using Torritix.Command.vProOutOfBand.Data.Reports.Provisioning;
   using Torritix.Command.vProOutOfBand.Data.Storage;
   using Torritix.Command.vProOutOfBand.Data.Tasks;
   using Torritix.Command.vProOutOfBand.Defs;
   using Xunit;

   [Collection("Environment")]
   public class DataTests
   {
      public DataTests()
      {
         // The database name is the same every time, and the tests assert exact due counts. So
         // each test relies on this call leaving no tasks from an earlier test.
         TestEnvironment.CreateDatabase("data");
         Utils.Settings.ProgramConfigData.TaskSchedulingEnabled = false;
      }

      private static int CreatePowerTask(Storage storage, DateTime when, params string[] clients)
      {
         ManagePower task = new ManagePower();
         task.PowerCommand = PowerCommand.AMTPowerOff;
         task.Description = "power off";
         task.ScheduledTime = when;
         task.Clients = clients.Select(c => new Client(c)).ToList();
         return storage.CreateTask(task);
      }

      private static ICollection<Task> DueTasks(Storage storage)
      {
         TaskFilter filter = new TaskFilter();
         filter.AddFilter(FilterType.TaskStatus, TaskStatus.Current);
         filter.AddFilter(FilterType.ScheduledDate, DateTime.Now);
         // The filter combines a current status with a scheduled date of now. The tests below show
         // which tasks this returns.
         return storage.GetTasks(filter, 1);
      }

      [Fact]
      public void TaskIsCreatedFoundAsDueAndItsResultsStored()
      {
         Storage storage = new Storage(true);
         // Scheduled one minute in the past, so the task is already due when DueTasks runs.
         int taskID = CreatePowerTask(storage, DateTime.Now.AddMinutes(-1), "127.0.0.2", "127.0.0.3");
         Assert.True(taskID > 0);

         Task due = DueTasks(storage).Single();
         Assert.Equal(taskID, due.TaskID);
         Assert.Equal(PowerCommand.AMTPowerOff, ((ManagePower)due).PowerCommand);
         Assert.Equal(2, due.Clients.Count);

         Assert.True(storage.SetTaskStatus(taskID, TaskStatus.Running));
         // Writing a result for one client does not change the task status, as the next assertion
         // checks.
         Assert.True(storage.SetTaskResults(taskID, new TaskResults("127.0.0.2", TaskResultCode.Success, "done")));
         Assert.Equal(TaskStatus.Running, storage.GetTaskStatus(taskID));
         TaskResults results = storage.GetTaskResults(taskID, "127.0.0.2");
         Assert.Equal(TaskResultCode.Success, results.ResultCode);
         Assert.Equal("done", results.ResultDescription);
         // Once the task is Running, it no longer counts as due.
         Assert.Empty(DueTasks(storage));
      }

      [Fact]
      public void LaterAndCancelledTasksAreNotDue()
      {
         Storage storage = new Storage(true);
         CreatePowerTask(storage, DateTime.Now.AddHours(1), "127.0.0.2");
         // Five minutes in the past, so this task would be due if it were not cancelled.
         int cancelled = CreatePowerTask(storage, DateTime.Now.AddMinutes(-5), "127.0.0.2");
         Assert.True(storage.CancelTask(cancelled));
         Assert.Empty(DueTasks(storage));
      }

      [Fact]
      public void ReportContentIsStoredAndReadBack()
      {
         Storage storage = new Storage(true);
         SystemInfo systemInfo = new SystemInfo(new Client("127.0.0.4")) { HostName = "client4", DomainName = "example.test", MachineType = MachineType.Mobile };
         // The system information is stored first, and the report reuses the same object.
         Assert.True(storage.SetSystemInfo(systemInfo));

         Provisioning report = new Provisioning("127.0.0.4");
         report.SystemInfo = systemInfo;
         report.ProvisioningInfo = new ProvisioningInfo { LastUpdated = DateTime.Now, Mode = ProvisioningMode.AdminControl, hashAlgorithm = HashAlgorithmType.SHA256, HashData = "ab12", Fqdn = "client4.example.test" };
         Assert.True(storage.SetReportContent(report));

         // GetReportContent returns base reports, so a cast is needed to reach the provisioning
         // fields.
         Provisioning read = (Provisioning)storage.GetReportContent(Report.ReportType.Provisioning, new List<string> { "127.0.0.4" }).Single();
         Assert.Equal(ProvisioningMode.AdminControl, read.ProvisioningInfo.Mode);
         Assert.Equal(HashAlgorithmType.SHA256, read.ProvisioningInfo.hashAlgorithm);
         Assert.Equal("client4.example.test", read.ProvisioningInfo.Fqdn);
         Assert.Equal("client4", read.SystemInfo.HostName);
      }
   }
}
