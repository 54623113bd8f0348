/*
 * Maps null to IsNullResult and anything else to NotNullResult, false and true by default.
 * ConvertBack reverses only the null case, writing null to the source when the target value equals
 * IsNullResult.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    #region NullToBoolConverter

    [ValueConversion(typeof(object), typeof(bool))]
    public class NullToBoolConverter : MarkupExtension, IValueConverter
    {
        #region Constructors

        public NullToBoolConverter()
        {
            IsNullResult = false;
            NotNullResult = true;
        }

        #endregion

        #region ConverterParameter

        public bool IsNullResult
        {
            get;
            set;
        }

        public bool NotNullResult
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
                return (value == null) ? IsNullResult : NotNullResult;
            }
            catch
            {
                return IsNullResult;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Equals is called on value, so it must be non-null. With the defaults, an unchecked
            // false writes null into the source, while true returns Binding.DoNothing and leaves
            // the source as it was.
            if (!value.Equals(IsNullResult))
            {
                return System.Windows.Data.Binding.DoNothing;
            }

            return null;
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
