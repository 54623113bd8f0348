namespace Torritix.Command.vProOutOfBand.Utils.Matching
{
   using System;
   using System.Linq;
   using Torritix.CommonFramework.Logging;

   /// <summary>
   /// Program to check for strong AMT passwords
   /// </summary>
   public static class AMTStrongPassword
   {
      /// <summary>
      /// The AMT specification states that the minimum password length is 8 and the maximum is 32
      /// </summary>
      private const int MIN_PASSWORD_LENGTH = 8;
      private const int MAX_PASSWORD_LENGTH = 32;

      /// <summary>
      /// Character bounds and special characters used by the validity checks
      /// </summary>
      private const char MIN_VALID_ASCII_CHARACTER = ' ';
      private const char ASCII_CHAR_DOUBLE_QUOTE = '"';
      private const char ASCII_CHAR_COMMA = ',';
      private const char ASCII_CHAR_ZERO = '0';
      private const char ASCII_CHAR_NINE = '9';
      private const char ASCII_CHAR_COLON = ':';
      private const char ASCII_CHAR_UPPERCASE_A = 'A';
      private const char ASCII_CHAR_UPPERCASE_Z = 'Z';
      private const char ASCII_CHAR_UNDERSCORE = '_';
      private const char ASCII_CHAR_LOWERCASE_A = 'a';
      private const char ASCII_CHAR_LOWERCASE_Z = 'z';
      private const char MAX_VALID_ASCII_CHARACTER = '~';

      /// <summary>
      /// Returns true if the string is a strong password. 
      /// Strong passwords are 8 to 32 printable ASCII characters, contain no double quote,
      /// comma or colon, and have at least one lowercase letter, one uppercase letter,
      /// one digit and one special character other than the underscore.
      /// </summary>
      /// <param name="passwordString">the password to check</param>
      /// <returns>true if the password is strong</returns>
      public static bool IsAMTStrongPassword(string passwordString)
      {
         Log.Write(LogLevelEnum.Diagnostic, "UMATCH-ISP1: checking password strength ");

         bool containsInvalidASCIChar = false;     // flag for invalid ASCII character
         int upperCaseLetters = 0;                 // count of upper case letters
         int lowerCaseLetters = 0;                 // count of lower case letters
         int numbers = 0;                          // count of numbers

         int unicodeCharacters = 0;                // count of special characters

         // A null or empty password, or a length outside 8 to 32 inclusive, skips the scan and
         // leaves every count at zero, so the result is false.
         if (!string.IsNullOrEmpty(passwordString))
         {
            if (passwordString.Length >= MIN_PASSWORD_LENGTH && passwordString.Length <= MAX_PASSWORD_LENGTH)
            {
               char[] specialNonAlphaNumericCharacters = new char[]
               {
                  ASCII_CHAR_DOUBLE_QUOTE,
                  ASCII_CHAR_COMMA,
                  ASCII_CHAR_COLON,
               };

               char checkCharacter;
               foreach (char character in passwordString)
               {
                  checkCharacter = Convert.ToChar(character);

                  // Anything outside space to tilde, or a double quote, comma or colon, stops the
                  // scan and fails the password whatever the counts are.
                  if (checkCharacter < MIN_VALID_ASCII_CHARACTER ||
                      checkCharacter > MAX_VALID_ASCII_CHARACTER ||
                      specialNonAlphaNumericCharacters.Contains(checkCharacter))
                  {
                     containsInvalidASCIChar = true;
                     break;
                  }

                  if (checkCharacter >= ASCII_CHAR_LOWERCASE_A && checkCharacter <= ASCII_CHAR_LOWERCASE_Z)
                  {
                     lowerCaseLetters++;
                  }
                  else if (checkCharacter >= ASCII_CHAR_UPPERCASE_A && checkCharacter <= ASCII_CHAR_UPPERCASE_Z)
                  {
                     upperCaseLetters++;
                  }
                  else if (checkCharacter >= ASCII_CHAR_ZERO && checkCharacter <= ASCII_CHAR_NINE)
                  {
                     numbers++;
                  }
                  else if (checkCharacter != ASCII_CHAR_UNDERSCORE)
                  {
                     unicodeCharacters++;
                  }
               }
            }
         }

         // All four character classes must appear at least once, and no invalid character may
         // appear.
         return (!containsInvalidASCIChar &&
                  (lowerCaseLetters > 0 &&
                  upperCaseLetters > 0 &&
                  numbers > 0 &&
                  unicodeCharacters > 0));
      }
   }
}
