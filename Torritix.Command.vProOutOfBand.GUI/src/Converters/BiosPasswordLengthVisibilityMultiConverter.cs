namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
   using System;
   using System.Globalization;
   using System.Windows;
   using System.Windows.Data;
   using Torritix.Command.vProOutOfBand.GUI.ViewModels;

   /// <summary>
   /// Shows the BIOS password length controls only when the set length task is chosen and the flag is true.
   /// </summary>
   public class BiosPasswordLengthVisibilityMultiConverter : IMultiValueConverter
   {
      /// <summary>
      /// Convert the task type and flag to a visibility. Invalid data returns Collapsed.
      /// </summary>
      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         Visibility result = Visibility.Collapsed;
         try
         {
            // Exactly two values are expected, in the order task type, then flag. Any other shape
            // stays Collapsed.
            if (values != null && values.Length == 2)
            {
               BiosPasswordTaskType? taskType = values[0] as BiosPasswordTaskType?;
               bool? isEnabled = values[1] as bool?;
               // Both values must be present. A null or unset value of either keeps the controls
               // Collapsed.
               if (taskType.HasValue && isEnabled.HasValue && taskType.Value == BiosPasswordTaskType.SetLength && isEnabled.Value)
               {
                  result = Visibility.Visible;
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
