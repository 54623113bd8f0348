/*
 * Shows or hides an element by whether its bound value is null. Null gives IsNullResult, Collapsed
 * by default, and anything else gives NotNullResult, Visible by default; both can be set in inline
 * XAML through ProvideValue.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    #region NullToVisibilityConverter

    [ValueConversion(typeof(object), typeof(Visibility))]
    public class NullToVisibilityConverter : MarkupExtension, IValueConverter
    {
        #region Constructors

        public NullToVisibilityConverter()
        {
            // Collapsed removes the element from layout, unlike Hidden, which keeps its space
            // reserved.
            IsNullResult = Visibility.Collapsed;
            NotNullResult = Visibility.Visible;
        }

        #endregion

        #region ConverterParameter

        public Visibility IsNullResult
        {
            get;
            set;
        }

        public Visibility NotNullResult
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
            // Conversion is one-way only; a binding that writes back from the target throws
            // NotImplementedException.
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
