namespace Torritix.Command.vProOutOfBand.Utils
{
   using System;
   using Torritix.CommonFramework.Logging;
   using Torritix.Command.vProOutOfBand.Utils.Settings;

   /// <summary>
   /// Setup CDCIV OOB product logging
   /// </summary>
   public static class Logging
   {
      /// <summary>
      /// Set up for logging functions.
      /// </summary>
      /// <param name="withHeader">flag whether to include a header to the log file</param>
      /// <returns>true if log file was successfully handled; false, if it was not</returns>
      public static bool Setup(bool withHeader)
      {
         try
         {
            // Values are applied in order. If one throws, the earlier ones stay applied and the
            // method returns false.
            Log.ProductName = "Torritix Torritix Command | Intel® vPro Out of Band";
            Log.ProductVersion = ProgramConfigData.ProductVersion;
            Log.LogHeaderEnabled = withHeader;
            Log.LogFileName = ProgramConfigData.LogFileName;
            Log.LogFileSize = ProgramConfigData.LogFileSize;
            Log.LogLevel = ProgramConfigData.LogLevel;
            Log.LogLocation = ProgramConfigData.LogLocation;

            return true;
         }
         catch (Exception)
         {
            return false;
         }
      }
   }
}
