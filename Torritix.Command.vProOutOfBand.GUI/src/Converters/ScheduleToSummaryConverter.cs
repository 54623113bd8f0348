namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
   using System;
   using System.Globalization;
   using System.Windows.Data;
   using Torritix.Command.vProOutOfBand.GUI.ViewModels;

   /// <summary>
   /// Converts a schedule to its localized summary text.
   /// </summary>
   [ValueConversion(typeof(ScheduleViewModel), typeof(string))]
   public class ScheduleToSummaryConverter : IValueConverter
   {
      /// <summary>
      /// Convert the schedule to a summary string. Invalid data returns an empty string.
      /// </summary>
      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         string result = string.Empty;
         // Any failure, including a missing RunAtDateTime, is swallowed and yields an empty
         // string.
         try
         {
            ScheduleViewModel schedule = value as ScheduleViewModel;
            if (schedule != null)
            {
               // RunNow takes precedence over any date that is set.
               if (schedule.RunNow)
               {
                  result = App.LoadResource<string>("localRunNow");
               }
               else
               {
                  // RunAtDateTime.Value throws when it is null. The date and time use the current
                  // thread culture, not the culture parameter.
                  result = string.Format(App.LoadResource<string>("localSummaryRunAtFormat"),
                                         schedule.RunAtDateTime.Value.ToShortDateString(),
                                         schedule.RunAtDateTime.Value.ToShortTimeString());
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
      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         throw new NotSupportedException();
      }
   }
}
