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
         Environment.SetEnvironmentVariable("TASK_SCHEDULER_DIR", Path.Combine(Root, "tasks"));
      }

      public static void Init()
      {
      }
   }
}
