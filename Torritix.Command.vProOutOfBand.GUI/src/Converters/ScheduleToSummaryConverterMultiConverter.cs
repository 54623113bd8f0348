namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
   using System;
   using System.Globalization;
   using System.Windows.Data;

   /// <summary>
   /// Converts the run now flag, the run at flag and the run at date and time to a localized summary text.
   /// </summary>
   public class ScheduleToSummaryConverterMultiConverter : IMultiValueConverter
   {
      /// <summary>
      /// Convert the schedule values to a summary string. An invalid value array returns an empty string.
      /// </summary>
      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         string result = string.Empty;
         try
         {
            // Exactly three values are expected, in the order run now, run at, run at date and
            // time. Any other count returns an empty string.
            if (values != null && values.Length == 3)
            {
               // Unset or null binding values become null through the as-cast and fall through to
               // the later branches.
               bool? runNow = values[0] as bool?;
               bool? runAt = values[1] as bool?;
               DateTime? runAtDateTime = values[2] as DateTime?;

               // Here run at takes precedence over run now, and it is used only when a date is
               // present.
               if (runAt == true && runAtDateTime.HasValue)
               {
                  result = string.Format(App.LoadResource<string>("localSummaryRunAtFormat"),
                                         runAtDateTime.Value.ToShortDateString(),
                                         runAtDateTime.Value.ToShortTimeString());
               }
               else if (runNow == true)
               {
                  result = App.LoadResource<string>("localRunNow");
               }
               else
               {
                  // Neither flag set, or run at set without a date, shows the unknown text.
                  result = App.LoadResource<string>("localUnknown");
               }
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
      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         throw new NotSupportedException();
      }
   }
}
