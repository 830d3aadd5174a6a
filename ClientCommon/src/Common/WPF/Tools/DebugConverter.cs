/*
 * Identity value converter for WPF bindings. ProvideValue returns the instance itself, so it can
 * also be written inline in XAML as a markup extension.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace Velvotra.Common.WPF.Tools
{
	public class DebugConverter : MarkupExtension, IValueConverter
	{
		public DebugConverter()                               // Конструктор
		{

		}

		public override object ProvideValue(IServiceProvider serviceProvider) // ProvideValue
		{
			return this;
		}

		public object Convert(object value, Type targetType,  // Convert
			object parameter, System.Globalization.CultureInfo culture)
		{
            // Both directions return the value untouched, so a binding that uses it behaves as if
            // no converter were set.
            return value;
		}

		public object ConvertBack(object value, Type targetType, // ConvertBack 
			object parameter, System.Globalization.CultureInfo culture)
		{
            return value;
		}
	}
}
