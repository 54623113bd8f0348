/*
 * Turns any bound value into one of two configurable bools depending on whether it is a non-empty
 * string. The defaults give false for empty and true otherwise, and ProvideValue lets XAML create
 * it inline with either result overridden.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    #region EmptyStringToBoolConverter

    [ValueConversion(typeof(object), typeof(bool))]
    public class EmptyStringToBoolConverter : MarkupExtension, IValueConverter
    {
        #region Constructors

        public EmptyStringToBoolConverter()
        {
            IsEmptyStringResult = false;
            NotEmptyStringResult = true;
        }

        #endregion

        #region ConverterParameter

        public bool IsEmptyStringResult
        {
            get;
            set;
        }

        public bool NotEmptyStringResult
        {
            get;
            set;
        }

        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // The as-cast turns every non-string value into null, so it counts as empty: a
                // bound int 5 returns IsEmptyStringResult. Whitespace-only text such as " " is not
                // empty and returns NotEmptyStringResult.
                return string.IsNullOrEmpty(value as string) ? IsEmptyStringResult : NotEmptyStringResult;
            }
            catch
            {
                return IsEmptyStringResult;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region MarkupExtension
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
        #endregion
    }

    #endregion
}
