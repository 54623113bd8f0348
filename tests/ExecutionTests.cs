namespace Torritix.Command.vProOutOfBand.Tests
{
   using System;
   using System.Linq;
   using Intel.Manageability.Simulation;
   using Torritix.Command.vProOutOfBand.Data.Storage;
   using Torritix.Command.vProOutOfBand.Data.Tasks;
   using Xunit;

   [Collection("Environment")]
   public class ExecutionTests
   {
      private readonly Storage storage;

      public ExecutionTests()
      {
         TestEnvironment.CreateDatabase("exec-" + Guid.NewGuid().ToString("N"));
         this.storage = new Storage(true);
         Assert.True(this.storage.SetCredentials("admin", "admin", string.Empty, string.Empty));
      }

      private void AddSystem(string address)
      {
         Assert.True(this.storage.SetSystemInfo(new SystemInfo(new Client(address))));
      }

      private static string PowerState(string address)
      {
         return SimulatedClient.Open(address).Instances.First(i => i.ClassName == "CIM_AssociatedPowerManagementService").Get("PowerState");
      }

      [Fact]
      public void PowerOffTaskIsRunAgainstTheClient()
      {
         AddSystem("127.0.0.11");
         int taskID = this.storage.CreateTask(new ManagePower { PowerCommand = PowerCommand.AMTPowerOff, Description = "off", ScheduledTime = DateTime.Now, Clients = new[] { new Client("127.0.0.11") } });

         Assert.Equal(0, TestEnvironment.RunExecution());

         Assert.Equal(TaskStatus.Completed, this.storage.GetTaskStatus(taskID));
         Assert.Equal(TaskResultCode.Success, this.storage.GetTaskResults(taskID, "127.0.0.11").ResultCode);
         Assert.Equal("8", PowerState("127.0.0.11"));
      }
   }
}
