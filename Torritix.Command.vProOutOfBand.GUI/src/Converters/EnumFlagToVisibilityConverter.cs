/*
 * Provides two WPF converters that turn an enum value into a Visibility. The first tests whether a
 * flag is set, and the second tests for equality, in both cases against the ConverterParameter.
 * Both are also markup extensions whose ProvideValue returns the instance itself, so XAML can
 * create them inline without a resource entry. TrueResult and FalseResult default to Visible and
 * Collapsed and can be set in XAML.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    [ValueConversion(typeof(System.Enum), typeof(System.Windows.Visibility))]
    public class EnumHasFlagToVisibilityConverter : MarkupExtension, IValueConverter
    {
        #region IValueConverter Members

        public Visibility TrueResult { get; set; }
        public Visibility FalseResult { get; set; }

        public EnumHasFlagToVisibilityConverter()
        {
            this.TrueResult = System.Windows.Visibility.Visible;
            this.FalseResult = System.Windows.Visibility.Collapsed;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning this instance lets the markup extension act as the converter it produces.
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool exists = false;

            try
            {
                // HasFlag needs the parameter to be the same enum type as the value. A null
                // parameter or a different type throws, and the catch turns that into FalseResult.
                // Example: a value of Read|Write with parameter Write gives TrueResult.
                if (value != null)
                    exists = ((Enum)value).HasFlag((Enum)parameter);
            }
            catch (Exception) { }

            return (exists ? TrueResult : FalseResult);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so bindings must be one-way.
            throw new NotImplementedException();
        }

        #endregion
    }

    /// <summary>
    /// Returns a visibility value using the IsEqual method for the provided value and parameter.
    /// </summary>
    [ValueConversion(typeof(System.Enum), typeof(System.Windows.Visibility))]
    public class EnumIsValueToVisibilityConverter : MarkupExtension, IValueConverter
    {
        #region IValueConverter Members

        public Visibility TrueResult { get; set; }
        public Visibility FalseResult { get; set; }

        public EnumIsValueToVisibilityConverter()
        {
            this.TrueResult = System.Windows.Visibility.Visible;
            this.FalseResult = System.Windows.Visibility.Collapsed;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool exists = false;

            try
            {
                // Enum equality compares both type and value. A plain string parameter such as
                // "Running" never equals an enum value, so the parameter must be supplied as a
                // typed enum value.
                if (value != null)
                    exists = value.Equals(parameter);
            }
            catch (Exception) { }

            return (exists ? TrueResult : FalseResult);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so bindings must be one-way.
            throw new NotImplementedException();
        }

        #endregion
    }
}
