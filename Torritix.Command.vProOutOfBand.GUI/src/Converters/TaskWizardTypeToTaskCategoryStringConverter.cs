using System;
using System.Windows.Data;

using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    /// <summary>
    /// Converts a GUI.ViewModels.TaskWizardType
    /// to the appropriate string representation of the task category to be displayed to the user
    /// </summary>
    [ValueConversion(typeof(TaskWizardType), typeof(string))]
    public class TaskWizardTypeToTaskCategoryStringConverter : IValueConverter
    {
        /// <summary>
        /// Converts the specified TaskWizardType to a string
        /// </summary>
        /// <param name="value">TaskWizardType to convert to string</param>
        /// <param name="targetType">unused</param>
        /// <param name="parameter">unused</param>
        /// <param name="culture">unused</param>
        /// <returns>The string representation of TaskWizardType</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string resultString = string.Empty;
            try
            {
                // The three task categories must match the sub-navigation groups in MainViewModel.
                // A wizard type that is not listed, or a non-TaskWizardType value, leaves the key
                // empty.
                TaskWizardType? taskWizardType = value as TaskWizardType?;
                string appResourceKey = string.Empty;
                switch (taskWizardType)
                {
                    case TaskWizardType.ClientConfigBiosSettings:
                    case TaskWizardType.ClientConfigBiosPasswords:
                    case TaskWizardType.ClientConfigBootOrder:
                    case TaskWizardType.ClientConfigPowerProfile:
                        appResourceKey = "localClientConfiguration";
                        break;

                    case TaskWizardType.OperationsPowerManagement:
                    case TaskWizardType.OperationsRemoteDiskWipe:
                        appResourceKey = "localOperations";
                        break;

                    case TaskWizardType.ReportsBatteryHealth:
                    case TaskWizardType.ReportsHardwareInventory:
                    case TaskWizardType.ReportsOobManageability:
                    case TaskWizardType.ReportsProvisioning:
                        appResourceKey = "localReports";
                        break;
                }
                // Any exception from the lookup is caught, and an empty string is shown instead.
                resultString = App.LoadResource<string>(appResourceKey);
            }
            catch (Exception) { /* show nothing */ }
            return resultString;
        }

        /// <summary>
        /// This method is not supported
        /// </summary>
        /// <param name="value">unused</param>
        /// <param name="targetType">unused</param>
        /// <param name="parameter">unused</param>
        /// <param name="culture">unused</param>
        /// <returns>This method is not supported</returns>
        /// <exception cref="NotImplementedException">Always thrown.</exception>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
