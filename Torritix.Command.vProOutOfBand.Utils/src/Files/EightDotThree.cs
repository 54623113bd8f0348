namespace Torritix.Command.vProOutOfBand.Utils.Files
{
   using System;
   using System.Runtime.InteropServices;
   using System.Text;
   using Torritix.CommonFramework.Logging;

   /// <summary>
   /// Utility to get Windows 8.3 file names
   /// </summary>
   public class EightDotThree
   {
      /// <summary>
      /// Convert a potential long file path name into a short format
      /// </summary>
      /// <param name="pathName">long file name</param>
      /// <param name="shortName">short file name</param>
      /// <param name="cbShortName">file name length</param>
      /// <returns>length of the short path, or zero if the function fails</returns>
      [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
      private static extern int GetShortPathName(string pathName, StringBuilder shortName, int cbShortName);

      /// <summary>
      /// Initializes a new instance of the <see cref="EightDotThree"/> class.
      /// </summary>
      public EightDotThree()
      {
      }
      
      /// <summary>
      /// Convert a potential long file path name into a short format
      /// </summary>
      /// <param name="filePath">long file name</param>
      /// <returns>short file format</returns>
      public string ConvertToShortPathName(string filePath)
      {
         Log.Write(LogLevelEnum.Diagnostic, "UFILES-CSP1: converting file path name ");

         // The buffer holds 512 characters, and the same count is passed as its capacity.
         const int pathSize = 512;
         StringBuilder shortPath = new StringBuilder(pathSize);

         // The API returns zero on failure, for example when the path does not exist; it only
         // shortens existing paths.
         int longPathLength = GetShortPathName(filePath, shortPath, pathSize);
         if (longPathLength == 0)
         {
            // if the function fails, the return value is zero
            return null;
         }

         return shortPath.ToString();
      }
   }
}
