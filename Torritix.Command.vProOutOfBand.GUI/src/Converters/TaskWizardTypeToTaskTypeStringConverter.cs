using System;
using System.Windows.Data;

using Torritix.Command.vProOutOfBand.GUI.ViewModels;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    /// <summary>
    /// Converts a GUI.ViewModels.TaskWizardType
    /// to the appropriate string representation of the task type to be displayed to the user
    /// </summary>
    [ValueConversion(typeof(TaskWizardType), typeof(string))]
    public class TaskWizardTypeToTaskTypeStringConverter : IValueConverter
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
                // Each wizard type maps to its own localized name. An unlisted type leaves the key
                // empty, and a resource lookup failure yields an empty string.
                TaskWizardType? taskWizardType = value as TaskWizardType?;
                string appResoureceKey = string.Empty;
                switch (taskWizardType)
                {
                    case TaskWizardType.ClientConfigBiosSettings:
                        // Client Configuration Bios Settings
                        appResoureceKey = "localBiosSettings";                      
                        break;

                    case TaskWizardType.ClientConfigBiosPasswords:
                        // Client Configuration Bios Passwords
                        appResoureceKey = "localBiosPasswords";
                        break;
                                              
                    case TaskWizardType.ClientConfigBootOrder:
                        //  Client Configuration Boot Order 
                        appResoureceKey = "localBootOrder";
                        break;

                    case TaskWizardType.ClientConfigPowerProfile:
                        // Client Configuration Power Profile
                        appResoureceKey = "localPowerProfile";
                        break;
                    case TaskWizardType.OperationsPowerManagement:
                        // Operations Power Management
                        appResoureceKey = "localPowerManagement";
                        break;

                    // The disk wipe operation is labelled with the WipeClientData resource,
                    // matching the name of its view model.
                    case TaskWizardType.OperationsRemoteDiskWipe:
                        // Operations Remote Disk Wipe (Wipe Client Data)
                        appResoureceKey = "localWipeClientData";
                        break;
                    case TaskWizardType.ReportsBatteryHealth:
                        // Report for Battery Health
                        appResoureceKey = "localBatteryHealth";
                        break;

                    case TaskWizardType.ReportsHardwareInventory:
                        // Report for Hardware inventory
                        appResoureceKey = "localHardwareInventory";
                        break;

                    case TaskWizardType.ReportsOobManageability:
                        // Report for OOB Manageability
                        appResoureceKey = "localOobManageability";
                        break;

                    case TaskWizardType.ReportsProvisioning:
                        // Report for Provisioning
                        appResoureceKey = "localProvisioning";
                        break;
                }
                resultString = App.LoadResource<string>(appResoureceKey);
            }
            catch (Exception) { /* Show Nothing*/ }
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
