namespace Torritix.Command.vProOutOfBand.Utils.Encryption
{
   using System;
   using System.Security.Cryptography;
   using System.Text;
   using Torritix.CommonFramework.Logging;

   /// <summary>
   /// Provide data protection using the Windows data protection API with machine scope
   /// </summary>
   public static class Cryptor
   {
      /// <summary>
      /// Encrypt a password using the data protection API
      /// </summary>
      /// <param name="password">password to be stored</param>
      /// <returns>encrypted password</returns>
      public static string ProtectPassword(string password)
      {
         Log.Write(LogLevelEnum.Diagnostic, "ENCRPT-PPD1: protecting password ");

         // An empty string maps to an empty string in both directions, so an unset password
         // round-trips without calling the data protection API.
         if (password == "")
         {
            return "";
         }

         byte[] passwordArray = Encoding.Unicode.GetBytes(password);
         // Machine scope lets any account on this machine unprotect the value, but it cannot be
         // unprotected on another machine. No extra entropy is used.
         byte[] protectedArray = ProtectedData.Protect(passwordArray, null, DataProtectionScope.LocalMachine);

         return Convert.ToBase64String(protectedArray);
      }

      /// <summary>
      /// Unprotect a password protected by this object
      /// </summary>
      /// <param name="protectedPassword">A password encrypted with the same object</param>
      /// <returns>clear text password</returns>
      public static string UnprotectPassword(string protectedPassword)
      {
         Log.Write(LogLevelEnum.Diagnostic, "ENCRPT-UPD1: unprotecting password ");

         if (protectedPassword == "")
         {
            return "";
         }

         // Input that is not Base64 throws a FormatException. Data protected on another machine
         // throws a CryptographicException at the next step.
         byte[] encodedArray = Convert.FromBase64String(protectedPassword);
         byte[] decodedArray = ProtectedData.Unprotect(encodedArray, null, DataProtectionScope.LocalMachine);

         // Must use the same UTF-16 encoding that ProtectPassword used, or the text will not
         // round-trip.
         return Encoding.Unicode.GetString(decodedArray);
      }
   }
}
