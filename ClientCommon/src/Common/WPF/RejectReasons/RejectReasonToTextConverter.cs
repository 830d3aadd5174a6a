/*
 * Turns a RejectReason into display text for a WPF binding: its competition type name, with a
 * suffix added when the reason applies to second parts. Any other value gives null, and converting
 * back throws.
 */
using Velvotra.Messages.Votings;
using System;
using System.Windows.Data;

namespace Velvotra.Common.WPF.RejectReasons
{
    /// <summary>
    /// Конвертер данных из причину отказа в текст
    /// </summary>
    public class RejectReasonToTextConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            RejectReason reason = value as RejectReason;
            if ( reason != null )
            {
                string str = reason.CompetitionTypeName;
                // Only the SecondPart type gets the suffix; every other type shows the name alone.
                if ( reason.RejectReasonType == RejectReasonType.SecondPart )
                {
                    str += " (для вторых частей)";
                }
                return str;
            }
            return null;
        }

        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            throw new NotSupportedException();
        }
    }
}
