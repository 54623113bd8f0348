namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
   using System;
   using System.Globalization;
   using System.Windows.Data;
   using Torritix.Command.vProOutOfBand.GUI.ViewModels;

   /// <summary>
   /// Converts a task type to its localized display text.
   /// </summary>
   [ValueConversion(typeof(TaskType), typeof(string))]
   public class TaskTypeToStringConverter : IValueConverter
   {
      /// <summary>
      /// Convert the task type to a string. Invalid data returns an empty string.
      /// </summary>
      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         string result = string.Empty;
         // Any failure is swallowed so the binding gets an empty string instead of an exception.
         try
         {
            // The as-cast yields null for null or for anything that is not a boxed TaskType.
            TaskType? taskType = value as TaskType?;
            if (taskType.HasValue)
            {
               // A TaskType without a case here keeps the empty key. If loading that key throws,
               // the result is still an empty string.
               string resourceKey = string.Empty;
               switch (taskType.Value)
               {
                  case TaskType.Schedule:
                     resourceKey = "localSchedule";
                     break;
                  case TaskType.Retrieve:
                     resourceKey = "localRetrieve";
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
