namespace Torritix.Command.vProOutOfBand.Utils.Scheduler
{
   using System;
   using System.Diagnostics;
   using System.Security.Permissions;
   using System.Text;
   using Torritix.CommonFramework.Logging;

   /// <summary>
   /// Asynchronous and synchronous command runner.
   /// </summary>
   [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.ControlThread)]
   public class CmdRunner
   {
      /// <summary>
      /// Executes the asynchronous process: Returns true if the process started, not its completion.
      /// </summary>
      /// <param name="cmd">the executable</param>
      /// <param name="args">any arguments to be included as inputs</param>
      /// <returns>true if the process was started, does not indicate the outcome of the process</returns>
      public bool RunAsync(string cmd, string args)
      {
         // Stays true unless Start throws.
         bool success = true;

         try
         {
            Log.Write(LogLevelEnum.Diagnostic, "USCHED-RAS1: Starting asynchronous process: {0}", cmd);
            // Disposing the Process only releases its handle. The started process keeps running
            // and is not waited on.
            using (Process process = new Process())
            {
               ProcessStartInfo startInfo = new ProcessStartInfo();
               startInfo.FileName = cmd;
               startInfo.Arguments = args;
               startInfo.CreateNoWindow = true;
               startInfo.UseShellExecute = false;
               startInfo.Verb = "runas";
               process.StartInfo = startInfo;
               process.Start();
            }
         }
         catch (Exception ex)
         {
            success = false;
            Log.Write(LogLevelEnum.Error, ex, "USCHED-RAS2: ");
         }

         return success;
      }

      /// <summary>
      /// Executes the process and captures its standard output and standard error
      /// </summary>
      /// <param name="cmd">the executable</param>
      /// <param name="args">any arguments to be included as inputs</param>
      /// <returns>a class with stdout, stderr, and a success flag for the syncronous execution</returns>
      public CmdResults RunSync(string cmd, string args)
      {
         CmdResults results = new CmdResults();

         try
         {
            Log.Write(LogLevelEnum.Diagnostic, "USCHED-RSS1: Starting synchronous process: {0}", cmd);
            using (Process process = new Process())
            {
               ProcessStartInfo startInfo = new ProcessStartInfo();
               startInfo.FileName = cmd;
               startInfo.Arguments = args;
               startInfo.CreateNoWindow = true;
               startInfo.UseShellExecute = false;
               startInfo.RedirectStandardOutput = true;
               startInfo.RedirectStandardError = true;
               startInfo.Verb = "runas";
               process.StartInfo = startInfo;
               StringBuilder errorBuilder = new StringBuilder();
               process.ErrorDataReceived += (sender, e) => { if (e.Data != null) errorBuilder.AppendLine(e.Data); };
               process.Start();
               process.BeginErrorReadLine();

               // The error stream is collected in the background while output is read to the end.
               // Both complete once the process closes them.
               results.StandardOutput = process.StandardOutput.ReadToEnd();
               process.WaitForExit();
               results.StandardError = errorBuilder.ToString();
               // Success depends only on whether anything was written to the error stream. The
               // exit code is never consulted.
               results.Result = string.IsNullOrEmpty(results.StandardError);

               Log.Write(LogLevelEnum.Diagnostic, "USCHED-RSS2: StandardOutput: " + results.StandardOutput.Trim());
               Log.Write(LogLevelEnum.Diagnostic, "StandardError: " + results.StandardError.Trim());

               process.WaitForExit();
            }
         }
         catch (Exception ex)
         {
            // Any exception, such as a missing executable, yields false along with whatever output
            // had already been captured.
            results.Result = false;
            Log.Write(LogLevelEnum.Error, ex, "USCHED-RSS3");
         }

         return results;
      }
   }
}
