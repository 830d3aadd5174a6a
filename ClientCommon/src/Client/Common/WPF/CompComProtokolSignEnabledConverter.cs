/*
 * Enables protocol signing only when a commission user is selected in value[0] and the flag in
 * value[1] is true.
 */
using Velvotra.Messages.Entities.CompetitionCommission;
using System;
using System.Windows.Data;

namespace Velvotra.Client.Common.WPF
{
    /// <summary>
    /// Доступность протокола к подписи
    /// </summary>
    public class CompComProtokolSignEnabledConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var selectedComUser = value[0] as CompComUser;
            // value[1] must be a boxed bool; any other value, including null, makes this unboxing
            // cast throw.
            var isEnabled = (bool)value[1];

            return selectedComUser != null && isEnabled;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
