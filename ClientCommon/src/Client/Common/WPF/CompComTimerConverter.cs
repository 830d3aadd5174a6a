/*
 * Formats a commission meeting timer as hh:mm:ss from the sum of two bound long tick counts.
 */
using System;
using System.Windows.Data;

namespace Velvotra.Client.Common.WPF
{
    /// <summary>
    /// Времени таймер заседания комиссии
    /// </summary>
    public class CompComTimerConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var start = (long)value[0];
                var shift = (long)value[1];

                // TimeSpan counts 100-nanosecond ticks, so 36,000,000,000 plus 300,000,000 gives
                // 01:00:30. Hours leaves out whole days, so 25 hours shows as 01:00:00.
                var span = new TimeSpan(start + shift);
                return span.Hours.ToString("00") + ":" + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
            }
            catch
            {
                // Reached when either value is not a boxed long, for example null or an unset
                // binding value.
                return "00:00:00";
            }
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
