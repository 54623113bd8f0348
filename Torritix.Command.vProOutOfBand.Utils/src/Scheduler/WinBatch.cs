namespace Torritix.Command.vProOutOfBand.Utils.Scheduler
{
   using System;
   using System.IO;
   using Torritix.CommonFramework.Logging;

   /// <summary>
   /// Run a batch command and report the exit code / status
   /// </summary>
   public class WinBatch
   {
      /// <summary>
      /// Run the script
      /// </summary>
      /// <param name="script">cmdlet to be executed</param>
      /// <param name="args">optional arguments for processing</param>
      /// <returns>exit code and results from script execution</returns>
      public static CmdResults RunWinBatchScript(string script, string args)
      {
         Log.Write(LogLevelEnum.Diagnostic, "USCHED-RBS1: running script ");

         CmdResults results = new CmdResults();

         // A null path means the script could not be written. In that case nothing runs and the
         // result is false.
         string cmd = CreateTempScriptFile(script);

         if (cmd != null)
         {
            CmdRunner runner = new CmdRunner();
            results = runner.RunSync(cmd, args);
            // RunSync waits for the script to exit, so the file is no longer in use when it is
            // deleted here.
            DeleteFile(cmd);
         }
         else
         {
            results.Result = false;
         }

         Log.Write(LogLevelEnum.Diagnostic, "USCHED-RBS2: result: " + results.Result);

         return results;
      }

      /// <summary>
      /// Create a temporary file
      /// </summary>
      /// <param name="script">a full Windows batch script</param>
      /// <returns>a temporary file name</returns>
      public static string CreateTempScriptFile(string script)
      {
         string bat = null;
         try
         {
            // GetTempFileName creates an empty .tmp file to reserve a unique name. The script goes
            // into a sibling with the same name and a .bat extension, for example X.tmp becomes
            // X.bat, and the .tmp file is then removed.
            string tempFile = Path.GetTempFileName();
            bat = Path.ChangeExtension(tempFile, ".bat");
            // Overwrites, so any existing file with the .bat name is replaced rather than extended.
            File.WriteAllText(bat, script);
            DeleteFile(tempFile);
         }
         catch (Exception ex)
         {
            Log.Write(LogLevelEnum.Error, "USCHED-CTS1: Unable to create temporary file.");
            Log.Write(LogLevelEnum.Error, ex, "");
         }

         return bat;
      }

      /// <summary>
      /// Delete a file
      /// </summary>
      /// <param name="path">absolute path to file</param>
      /// <returns>true if the file is successfully deleted</returns>
      public static bool DeleteFile(string path)
      {
         bool success = true;

         try
         {
            // Deleting a path that does not exist does not throw, so it reports true.
            File.Delete(path);
         }
         catch (Exception ex)
         {
            success = false;
            Log.Write(LogLevelEnum.Error, ex, "USCHED-DFE1: ");
         }

         return success;
      }
   }
}
