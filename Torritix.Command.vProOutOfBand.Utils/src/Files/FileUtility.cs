namespace Torritix.Command.vProOutOfBand.Utils.Files
{
   using System;
   using System.IO;
   using System.Linq;
   using System.Text;
   using Torritix.CommonFramework.Logging;

   /// <summary>
   /// Helper methods for files
   /// </summary>
   public static class FileUtility
   {
      /// <summary>
      /// Filter for valid file naming syntax
      /// </summary>
      /// <param name="filename">filename including the 3-letter extension</param>
      /// <returns>a viable filename</returns>
      public static string ValidFile(string filename)
      {
         Log.Write(LogLevelEnum.Diagnostic, "UFILES-VFE1: validating file name ");

         // Invalid characters are removed, not replaced, so "a:b?.txt" becomes "ab.txt". A null
         // name throws.
         char[] invalidCharacters = Path.GetInvalidFileNameChars();
         var result = filename.ToCharArray()
                              .Where(c => !invalidCharacters
                              .Contains(c))
                              .Select(s => s)
                              .Aggregate(new StringBuilder(), (sb, n) => sb.Append(n));

         return result.ToString();
      }
   }
}
