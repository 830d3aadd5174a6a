/*
 * Negates a boolean for one-way bindings; ConvertBack throws, so two-way use fails.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CompetiotionOrdersLibrary.Converters
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class InvertBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Unboxing requires a bool, so a null value or one of another type throws instead of
            // converting.
            return !(bool) value;
        }

        public object ConvertBack(object value, Type targetType, 
            object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
