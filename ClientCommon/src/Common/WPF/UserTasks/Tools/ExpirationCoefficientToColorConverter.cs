/*
 * Picks a task's colour from its expiration coefficient and the registry colour list. Of the
 * entries whose StartPercent, read as a fraction, lies strictly below the coefficient, the one
 * with the highest StartPercent wins. Transparent is used when no entry matches or when the inputs
 * are missing.
 */
using System;
using System.Windows.Media;
using System.Windows.Data;
using System.Linq;
using System.Collections.Generic;
using Velvotra.Messages.Entities.UserTasks;

namespace Velvotra.Common.WPF.UserTasks.Tools
{
    public class ExpirationCoefficientToColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var color = "Transparent";

            if (values.Length >= 2 && values[0] is double)
            {
                // Example: with entries at 50 and 80, a coefficient of 0.9 gives the 80 entry and
                // 0.6 gives the 50 entry, while exactly 0.5 matches neither.
                color = (values[1] as List<UserTaskColor>)?.Where(x => (double)values[0] > ((double)x.StartPercent) * 0.01)
                                                          .OrderByDescending(x => x.StartPercent)
                                                          .FirstOrDefault()?.Color ?? "Transparent";
            }

            return ((Color)ColorConverter.ConvertFromString(color));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
