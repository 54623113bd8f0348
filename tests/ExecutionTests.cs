/*
 * End-to-end tests that put tasks straight into storage and run Execution.exe once through
 * TestEnvironment.RunExecution. Each test then checks task status, per-client results and the
 * state of the simulated clients. The constructor gives each test a fresh database, switches
 * scheduling off and stores the credentials the clients are reached with. Create schedules each
 * task ten minutes in the past plus a number of seconds, so every task is due and they keep their
 * given order. The tests cover every task type, a client with the wrong password, stopping or
 * continuing after a failed client, and skipping clients that already succeeded while task history
 * is trimmed.
 */
namespace Torritix.Command.vProOutOfBand.Tests
{
   using System;
   using System.Linq;
   using Intel.Manageability.Simulation;
   using System.Collections.Generic;
   using Torritix.Command.vProOutOfBand.Data.Reports;
   using Torritix.Command.vProOutOfBand.Data.Storage;
   using Torritix.Command.vProOutOfBand.Data.Tasks;
   using Xunit;

   [Collection("Environment")]
   public class ExecutionTests
   {
      /// <summary>
      /// Created in the constructor, so each test instance has its own storage on its own database.
      /// </summary>
      private readonly Storage storage;

      public ExecutionTests()
      {
         TestEnvironment.CreateDatabase("exec-" + Guid.NewGuid().ToString("N"));
         // Tasks are run by the test's own start of Execution.exe, not one a created task.
         Utils.Settings.ProgramConfigData.TaskSchedulingEnabled = false;
         this.storage = new Storage(true);
         // The simulated clients accept these credentials by default, as the passing tasks show.
         // WrongPasswordFailsThatClientAndTheTaskGoesOn changes one client's password so they no
         // longer match.
         Assert.True(this.storage.SetCredentials("admin", "admin", string.Empty, string.Empty));
      }

      private void AddSystem(string address)
      {
         Assert.True(this.storage.SetSystemInfo(new SystemInfo(new Client(address))));
      }

      private static string PowerState(string address)
      {
         // Reads the power state from the client's CIM_AssociatedPowerManagementService instance.
         // The tests expect "2" for an untouched client and "8" after a power-off.
         return SimulatedClient.Open(address).Instances.First(i => i.ClassName == "CIM_AssociatedPowerManagementService").Get("PowerState");
      }

      [Fact]
      public void PowerOffTaskIsRunAgainstTheClient()
      {
         AddSystem("127.0.0.11");
         // Scheduled for now, so the task is due when Execution.exe starts on the next line.
         int taskID = this.storage.CreateTask(new ManagePower { PowerCommand = PowerCommand.AMTPowerOff, Description = "off", ScheduledTime = DateTime.Now, Clients = new[] { new Client("127.0.0.11") } });

         // The exit code is expected to be 0 even in the tests where some clients fail.
         Assert.Equal(0, TestEnvironment.RunExecution());

         Assert.Equal(TaskStatus.Completed, this.storage.GetTaskStatus(taskID));
         Assert.Equal(TaskResultCode.Success, this.storage.GetTaskResults(taskID, "127.0.0.11").ResultCode);
         Assert.Equal("8", PowerState("127.0.0.11"));
      }
   
      private static SimInstance Find(string address, string className, string field, string value)
      {
         // First throws if no instance of that class has the given field value, which fails the
         // test.
         return SimulatedClient.Open(address).Instances.First(i => i.ClassName == className && i.Get(field) == value);
      }

      private int Create(Task task, int order, params string[] clients)
      {
         task.Description = task.TaskType.ToString();
         // For example, order 3 gives now minus 10 minutes plus 3 seconds. Every task is in the
         // past, and lower orders are scheduled earlier.
         task.ScheduledTime = DateTime.Now.AddMinutes(-10).AddSeconds(order);
         task.Clients = clients.Select(c => new Client(c)).ToList();
         return this.storage.CreateTask(task);
      }

      [Fact]
      public void TasksOfEveryTypeRunAndChangeTheClient()
      {
         const string client = "127.0.0.12";
         AddSystem(client);
         // Maps each task type to its ID, so every check below can name the type it is about.
         var tasks = new Dictionary<TaskType, int>();
         tasks[TaskType.ConfigureIntelManageability] = Create(new ConfigureIntelManageability { DesktopPowerPackage = 5 }, 1, client);
         tasks[TaskType.ConfigureBoot] = Create(new ConfigureBoot { BootOrder = new Dictionary<BootDevice, int> { { BootDevice.OnboardNIC, 1 }, { BootDevice.InternalHDD, 2 } }, Persistence = Persistence.Permanent }, 2, client);
         tasks[TaskType.ConfigureBIOS] = Create(new ConfigureBIOS { SelectedBIOSAttributes = new Dictionary<string, string> { { "WakeOnLan", "Enabled" }, { "NumLock", "On" } }, Reboot = true }, 3, client);
         tasks[TaskType.ConfigureBIOSPassword] = Create(new ConfigureBIOSPassword { AdminPassword = "Adm1n!pass", AdminPasswordSet = true }, 4, client);
         // This shares order 4 with the BIOS password task, so the two tasks have the same
         // scheduled time.
         tasks[TaskType.WipeHDD] = Create(new WipeHdd(), 4, client);
         tasks[TaskType.RetrieveHDD] = Create(new RetrieveHdd(), 5, client);
         tasks[TaskType.QueryIntelManageability] = Create(new QueryIntelManageability(), 6, client);
         tasks[TaskType.QueryProvisioning] = Create(new QueryProvisioning(), 7, client);
         tasks[TaskType.QueryBatteryHealth] = Create(new QueryBatteryHealth(), 8, client);
         tasks[TaskType.QueryHardwareInventory] = Create(new QueryHardwareInventory(), 9, client);

         Assert.Equal(0, TestEnvironment.RunExecution());

         foreach (KeyValuePair<TaskType, int> task in tasks)
         {
            // The type name is put in both expected and actual text, so a failure message shows
            // which task type failed.
            Assert.Equal(task.Key + ": " + TaskStatus.Completed, task.Key + ": " + this.storage.GetTaskStatus(task.Value));
            Assert.Equal(task.Key + ": " + TaskResultCode.Success, task.Key + ": " + this.storage.GetTaskResults(task.Value, client).ResultCode);
         }

         SimulatedClient sim = SimulatedClient.Open(client);
         // Takes association instances whose field is "1" and follows each one's last reference to
         // the referenced instance. It then returns the first one that is not a boot source or
         // boot configuration setting.
         Func<string, string, SimInstance> current = (association, field) => sim.Instances.Where(i => i.ClassName == association && i.Get(field) == "1")
            .Select(i => sim.ById(i.Refs.Values.Last())).First(i => i.ClassName != "CIM_BootSourceSetting" && i.ClassName != "CIM_BootConfigSetting" && i.ClassName != "IPS_BootConfigSetting");
         // After the package-5 configure task, the current power scheme is compared by its stored
         // GUID text.
         Assert.Equal("cyJzRiPcQy+pihPTeYLYVQ==", current("CIM_ElementSettingData", "IsCurrent").Get("SchemeGUID"));
         // OnboardNIC was given place 1 in the boot order, so the first boot entry must be the
         // network boot.
         Assert.Equal("Intel(r) AMT: Force Network Boot", current("CIM_OrderedComponent", "AssignedSequence").Get("InstanceID"));
         Assert.Equal("Enabled", Find(client, "CIM_BIOSAttribute", "AttributeName", "WakeOnLan").Get("CurrentValue"));
         // The wipe task is checked through the pending value of the RemoteWipe BIOS attribute.
         Assert.Equal("Unarmed", Find(client, "CIM_BIOSAttribute", "AttributeName", "RemoteWipe").Get("PendingValue"));
         Assert.Equal("true", Find(client, "CIM_BIOSAttribute", "AttributeName", "AdminPassword").Get("IsSet"));
         // Every report type must have exactly one stored report for the client, so together the
         // query tasks covered every type.
         foreach (Report.ReportType type in Enum.GetValues(typeof(Report.ReportType)))
         {
            Assert.Single(this.storage.GetReportContent(type, new List<string> { client }));
         }
      }

      [Fact]
      public void WrongPasswordFailsThatClientAndTheTaskGoesOn()
      {
         AddSystem("127.0.0.13");
         AddSystem("127.0.0.14");
         SimulatedClient locked = SimulatedClient.Open("127.0.0.13");
         locked.Password = "another";
         // Save writes the change where Execution.exe, a separate process, reads the simulated
         // client.
         locked.Save();
         int taskID = Create(new ManagePower { PowerCommand = PowerCommand.AMTPowerOff }, 1, "127.0.0.13", "127.0.0.14");

         Assert.Equal(0, TestEnvironment.RunExecution());

         Assert.Equal(TaskResultCode.CommunicationFailed, this.storage.GetTaskResults(taskID, "127.0.0.13").ResultCode);
         Assert.Equal(TaskResultCode.Success, this.storage.GetTaskResults(taskID, "127.0.0.14").ResultCode);
         // The failed client keeps its power state "2", while the other client is still powered
         // off, so one failure does not stop the task.
         Assert.Equal("2", PowerState("127.0.0.13"));
         Assert.Equal("8", PowerState("127.0.0.14"));
      }
   
      [Fact]
      public void AFailedClientStopsTheTaskUnlessItContinuesOnError()
      {
         // The BIOS of 127.0.0.71 and 127.0.0.73 has a password and does not trust AMT.
         foreach (string address in new[] { "127.0.0.71", "127.0.0.73" })
         {
            AddSystem(address);
            SimulatedClient untrusted = SimulatedClient.Open(address);
            untrusted.Instances.First(i => i.Get("AttributeName") == "AdminPassword").Set("IsSet", "true");
            untrusted.Instances.First(i => i.Get("AttributeName") == "BIOSConfigurationMechanism").Set("CurrentValue", string.Empty);
            // Saved so that Execution.exe sees the changed BIOS attributes.
            untrusted.Save();
         }

         AddSystem("127.0.0.72");
         AddSystem("127.0.0.74");
         var attributes = new Dictionary<string, string> { { "WakeOnLan", "Enabled" } };
         // The failing client comes first in each task, so the second client's result shows
         // whether the run went on.
         int stop = Create(new ConfigureBIOS { SelectedBIOSAttributes = attributes, ContinueOnError = false }, 1, "127.0.0.71", "127.0.0.72");
         int goOn = Create(new ConfigureBIOS { SelectedBIOSAttributes = attributes, ContinueOnError = true }, 2, "127.0.0.73", "127.0.0.74");

         Assert.Equal(0, TestEnvironment.RunExecution());

         Assert.Equal(TaskStatus.AbortedWithError, this.storage.GetTaskStatus(stop));
         Assert.Equal(TaskResultCode.UnsuccessfulBiosPasswordConfig, this.storage.GetTaskResults(stop, "127.0.0.71").ResultCode);
         Assert.Equal(TaskResultCode.InProgress, this.storage.GetTaskResults(stop, "127.0.0.72").ResultCode);
         // With ContinueOnError, the task finishes with an error status, and the second client
         // still succeeds.
         Assert.Equal(TaskStatus.CompleteWithError, this.storage.GetTaskStatus(goOn));
         Assert.Equal(TaskResultCode.Success, this.storage.GetTaskResults(goOn, "127.0.0.74").ResultCode);
      }

      [Fact]
      public void SucceededClientsAreSkippedAndHistoryIsTrimmed()
      {
         AddSystem("127.0.0.75");
         AddSystem("127.0.0.76");
         // Three older QueryProvisioning tasks with orders 0, 1 and 2 are marked Completed, to be
         // trimmed later.
         for (int i = 0; i < 3; i++)
         {
            int old = Create(new QueryProvisioning(), i, "127.0.0.75");
            Assert.True(this.storage.SetTaskStatus(old, TaskStatus.Completed));
         }

         int taskID = Create(new ManagePower { PowerCommand = PowerCommand.AMTPowerOff }, 10, "127.0.0.75", "127.0.0.76");
         Assert.True(this.storage.SetTaskResults(taskID, new TaskResults("127.0.0.75", TaskResultCode.Success, "done before")));
         // The limit is lowered before the run and set back to 100 afterwards, because the setting
         // is static and shared with later tests.
         Utils.Settings.ProgramConfigData.TaskHistoryLimit = 2;

         Assert.Equal(0, TestEnvironment.RunExecution());
         Utils.Settings.ProgramConfigData.TaskHistoryLimit = 100;

         Assert.Equal("done before", this.storage.GetTaskResults(taskID, "127.0.0.75").ResultDescription);
         Assert.Equal("2", PowerState("127.0.0.75"));
         Assert.Equal("8", PowerState("127.0.0.76"));
         Assert.Equal(new[] { taskID }, this.storage.GetTasks(new TaskFilter(FilterType.Status, TaskStatus.Completed), 10).Select(t => t.TaskID).Where(id => id == taskID));
         // Four tasks are completed (three old ones and the new one), and the limit is 2, so two
         // remain. The line above shows the new task is one of them.
         Assert.Equal(2, this.storage.GetTasks(new TaskFilter(FilterType.Status, TaskStatus.Completed), 10).Count);
      }
   }
}
