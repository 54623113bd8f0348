namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
   using System;
   using System.Globalization;
   using System.Windows.Data;
   using Torritix.Command.vProOutOfBand.GUI.ViewModels;

   /// <summary>
   /// Converts a password type to its localized display text.
   /// </summary>
   [ValueConversion(typeof(PasswordType), typeof(string))]
   public class PasswordTypeToStringConverter : IValueConverter
   {
      /// <summary>
      /// Convert the password type to a string. Null or bogus data returns an empty string.
      /// </summary>
      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         string result = string.Empty;
         try
         {
            // Null or a non-PasswordType value leaves the result as an empty string.
            PasswordType? passwordType = value as PasswordType?;
            if (passwordType.HasValue)
            {
               string resourceKey = string.Empty;
               switch (passwordType.Value)
               {
                  case PasswordType.Administrator:
                     resourceKey = "localAdministration";
                     break;
                  case PasswordType.System:
                     resourceKey = "localSystem";
                     break;
                  // Numeric values with no named member show the unknown text instead of an empty
                  // string.
                  default:
                     resourceKey = "localUnknown";
                     break;
               }
               result = App.LoadResource<string>(resourceKey);
            }
         }
         catch (Exception)
         {
         }
         return result;
      }

      /// <summary>
      /// Converting back is not supported.
      /// </summary>
      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         throw new NotSupportedException();
      }
   }
}
