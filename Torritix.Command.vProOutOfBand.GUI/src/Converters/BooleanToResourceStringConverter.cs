/*
 * Maps a bool to one of two texts taken from application resources, and maps those texts back to a
 * bool. Setting either resource id looks its text up at once and caches it, so Convert and
 * ConvertBack only return or compare the cached strings. ProvideValue returns the instance itself,
 * so XAML can create it inline with both ids set there.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
    #region BooleanToResourceStringConverter

    [ValueConversion(typeof(Boolean), typeof(string))]
    public class BooleanToResourceStringConverter : MarkupExtension, IValueConverter
    {
        #region Constructors

        public BooleanToResourceStringConverter()
        {
            // Assigning through the properties rather than the fields runs the setters, so
            // construction already calls Application.Current.TryFindResource and needs a running
            // WPF application.
            this.ResourceIdTrueResult = string.Empty;
            this.ResourceIdFalseResult = string.Empty;
        }

        #endregion

        #region ConverterParameter

        private string _resourceIdTrueResult = string.Empty;
        private string _textTrueResult = string.Empty;
        public string ResourceIdTrueResult 
        {
            get
            {
                return _resourceIdTrueResult;
            }
            set
            {
                _resourceIdTrueResult = value;
                // The text is resolved only here and cached, so a resource replaced later is not
                // seen. A missing key or a non-string resource leaves the cached text null, and
                // Convert then returns null for that case.
                _textTrueResult = Application.Current.TryFindResource(value) as string;
            }
        }

        private string _resourceIdFalseResult = string.Empty;
        private string _textFalseResult = string.Empty;
        public string ResourceIdFalseResult
        {
            get
            {
                return _resourceIdFalseResult;
            }
            set
            {
                _resourceIdFalseResult = value;
                _textFalseResult = Application.Current.TryFindResource(value) as string;
            }
        }

        #endregion

        #region IValueConverter Members

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string result = string.Empty;

            try
            {
                // Unboxing throws for null or any non-bool value; the catch swallows it, so the
                // result stays the empty string.
                bool convertBool = (bool)value;
                result = convertBool ? _textTrueResult : _textFalseResult;
            }
            catch (Exception)
            {
            }

            return result;
        }


        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object result = System.Windows.Data.Binding.DoNothing;

            try
            {
                string convertString = (string)value;

                if (!string.IsNullOrEmpty(convertString))
                {
                    if (convertString == _textTrueResult)
                    {
                        result = true;
                    }

                    // Both checks run, so if the two texts are equal the false branch runs last
                    // and ConvertBack yields false. Null, empty or unmatched text returns
                    // Binding.DoNothing and leaves the source untouched.
                    if(convertString == _textFalseResult)
                    {
                        result = false;
                    }
                }
            }
            catch (Exception)
            {
            }

            return result;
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
