using System;
using System.Windows.Data;

using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    /// <summary>
    /// Converts a CommonFramework.Logging.LogLevelEnum
    /// to the appropriate string representation to be displayed to the user
    /// </summary>
    [ValueConversion(typeof(LogLevelEnum), typeof(string))]
    public class LoggingLevelTypeToStringConverter : IValueConverter
    {
        /// <summary>
        /// Converts the specified LogLevelEnum to a string
        /// </summary>
        /// <param name="value">LogLevelEnum to convert to string</param>
        /// <param name="targetType">unused</param>
        /// <param name="parameter">unused</param>
        /// <param name="culture">unused</param>
        /// <returns>The string representation of LogLevelEnum</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string resultString = string.Empty;
            try
            {
                // A value that is not a LogLevelEnum becomes null and matches no case, so the
                // empty key is passed to LoadResource.
                LogLevelEnum? logLevel = value as LogLevelEnum?;
                string appResoureceKey = string.Empty;
                switch (logLevel)
                {
                    case LogLevelEnum.None:
                        appResoureceKey = "localNone";
                        break;
                    case LogLevelEnum.Normal:
                        appResoureceKey = "localNormal";
                        break;            
                    case LogLevelEnum.Debug:
                        appResoureceKey = "localDebug";
                        break;
                }
                // Any failure in resource lookup is swallowed, and the converter then returns an
                // empty string.
                resultString = App.LoadResource<string>(appResoureceKey);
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
