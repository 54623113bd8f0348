/*
 * Turns a task result code bound in WPF into localized display text: the switch picks a resource
 * key, and App.LoadResource returns the text for that key. The conversion only goes one way, and
 * any failure ends in an empty string instead of an exception reaching the binding.
 */
namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
   using System;
   using System.Globalization;
   using System.Windows.Data;
   using Torritix.Command.vProOutOfBand.Data.Tasks;

   /// <summary>
   /// Converts a task result code to its localized display text.
   /// </summary>
   [ValueConversion(typeof(TaskResultCode), typeof(string))]
   public class TaskResultCodeToStringConverter : IValueConverter
   {
      /// <summary>
      /// Convert the result code to a string. Null or bogus data returns an empty string.
      /// </summary>
      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         // Stays empty when the value is null or not a result code, or when the lookup throws, so
         // the bound text is blank in each of those cases.
         string result = string.Empty;
         try
         {
            // The nullable as-cast returns null instead of throwing for a null or differently
            // typed value, and HasValue then skips the lookup.
            TaskResultCode? resultCode = value as TaskResultCode?;
            if (resultCode.HasValue)
            {
               string resourceKey = string.Empty;
               switch (resultCode.Value)
               {
                  case TaskResultCode.Armed:
                     resourceKey = "localTaskResultArmed";
                     break;
                  case TaskResultCode.Error:
                     resourceKey = "localTaskResultError";
                     break;
                  case TaskResultCode.InvalidBIOSPasswordLength:
                     resourceKey = "localTaskResultInvalidBIOSPasswordLength";
                     break;
                  case TaskResultCode.NoChange:
                     resourceKey = "localTaskResultNoChange";
                     break;
                  case TaskResultCode.NotRun:
                     resourceKey = "localTaskResultNotRun";
                     break;
                  case TaskResultCode.Success:
                     resourceKey = "localTaskResultSuccessful";
                     break;
                  case TaskResultCode.UnArmed:
                     resourceKey = "localTaskResultUnArmed";
                     break;
                  case TaskResultCode.Unavailable:
                     resourceKey = "localTaskResultUnavailable";
                     break;
                  case TaskResultCode.AccessDeniedBiosPwdIsSet:
                     resourceKey = "localTaskResultAccessDeniedBiosPwdIsSet";
                     break;
                  case TaskResultCode.Unsupported:
                     resourceKey = "localTaskResultUnsupported";
                     break;
                  case TaskResultCode.Warning:
                     resourceKey = "localTaskResultWarning";
                     break;
                  // Codes without a case, such as a number outside the named members, get the
                  // generic unknown text rather than an empty string.
                  default:
                     resourceKey = "localUnknown";
                     break;
               }
               // An exception here is caught below, which leaves result as the empty string.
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
         // Bindings that write back to the source would reach this throw, so this converter fits
         // only one-way bindings.
         throw new NotSupportedException();
      }
   }
}
