/*
 * Maps a bound value to a Visibility for WPF bindings: a null, empty or non-string value yields
 * IsEmptyStringResult, and any other string yields NotEmptyStringResult. Because ProvideValue
 * returns the instance itself, XAML can create it inline and set both results as properties.
 */
using System;

using System.Windows.Data;
using System.Windows.Markup;
using System.Windows;
using System.Globalization;

namespace Torritix.Command.vProOutOfBand.GUI.Converters
{
	[ValueConversion(typeof(Object), typeof(Visibility))]
	public class EmptyStringToVisibilityConverter : MarkupExtension, IValueConverter
	{
		/// <summary>
		/// By default the target is hidden (Collapsed, so it takes no layout space) when the string
		/// is empty and shown otherwise.
		/// </summary>
		public EmptyStringToVisibilityConverter() 
		{
			IsEmptyStringResult = Visibility.Collapsed;
			NotEmptyStringResult = Visibility.Visible;
		}

		public Visibility IsEmptyStringResult { get; set; }
		public Visibility NotEmptyStringResult { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				return String.IsNullOrEmpty(value as string) ? IsEmptyStringResult : NotEmptyStringResult;
			}
			catch
			{
				return IsEmptyStringResult;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return this;
		}
	}
}
