/*
 * Maps bound values to a DevExpress DefaultBoolean that decides whether editing is allowed, with
 * the rule chosen by the converter parameter. "ElectronAuction2Stage" needs two true flags, and
 * "Allowed" needs a candidate and a local permission. Any other parameter tests the first value by
 * its type, gated by a second bool. ProvideValue hands XAML this same instance.
 */
namespace Velvotra.Common.WPF.ParticipantsApplications.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Markup;
    using DevExpress.Utils;
    using Velvotra.Messages.Covers;
    using Velvotra.Security;

    /// <summary>
    /// Multi-value converter that also serves as its own markup extension, so XAML can use it
    /// inline without a resource. Every path returns a DevExpress DefaultBoolean, never a plain
    /// bool.
    /// </summary>
    public class AllowEditingConverter : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter comparisons are exact and case-sensitive, so any other spelling falls
            // through to the general branch.
            if (parameter != null && parameter.ToString().Equals("ElectronAuction2Stage"))
            {
                if (values != null && values.Length > 1 && values[0] is bool && values[1] is bool)
                {
                    return ((bool)values[0] && (bool)values[1]) ? DefaultBoolean.True : DefaultBoolean.False;
                }

                return DefaultBoolean.False;
            }

            if (parameter != null && parameter.ToString().Equals("Allowed"))
            {
                // A null or non-CandidateCover first value gives null here, so the
                // null-conditional check fails and the result is False.
                CandidateCover c = values[0] as CandidateCover;
                if (c?.CandidateId != null && PermissionSet.LocalPermissions["Competition", "Hold"])
                {
                    return DefaultBoolean.True;
                }
            }
            else if (values != null && values.Length > 1 && values[1] is bool)
            {
                if (values[0] is bool)
                {
                    // A bool first value is inverted: false and true give True, while true and
                    // true give False.
                    return (!(bool)values[0] && (bool)values[1]) ? DefaultBoolean.True : DefaultBoolean.False;
                }

                // Any non-empty status other than ACCEPTED passes the second flag straight
                // through.
                if (values[0] is string && !values[0].ToString().Equals("ACCEPTED") &&
                    !string.IsNullOrEmpty(values[0].ToString()))
                {
                    return (bool)values[1] ? DefaultBoolean.True : DefaultBoolean.False;
                }

                // An int counts only when it is non-zero; zero or any other type falls through to
                // False.
                if (values[0] is int && System.Convert.ToInt32(values[0]) != 0)
                {
                    return (bool)values[1] ? DefaultBoolean.True : DefaultBoolean.False;
                }
            }

            return DefaultBoolean.False;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
