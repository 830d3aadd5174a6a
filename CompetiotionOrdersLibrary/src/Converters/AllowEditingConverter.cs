using System;
using System.Globalization;
using System.Windows.Data;

namespace CompetiotionOrdersLibrary.Converters
{
    using System.Windows.Markup;
    using DevExpress.Utils;
    using DevExpress.Xpf.Editors.Settings;


    /// <summary>
    /// Multi-value converter returning a DefaultBoolean for grid editing flags; the meaning of the
    /// bound values depends on the parameter string, and every unmatched case ends in
    /// DefaultBoolean.False.
    /// </summary>
    public class AllowEditingConverter : MarkupExtension, IMultiValueConverter
    {
        #region Implementation of IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Both values must be bool; the result is True only when both are true.
            if (parameter != null && parameter.ToString().Equals("ElectronAuction2Stage"))
            {
                if (values != null && values.Length > 1 && values[0] is bool && values[1] is bool)
                    return ((bool)values[0] && (bool)values[1]) ? DefaultBoolean.True : DefaultBoolean.False;
                else return DefaultBoolean.False;
            }
            // When this check fails, control falls through to the generic branch below, which
            // reads values[1] as a bool flag.
            if (parameter != null && parameter.ToString().Equals("Allowed"))
            {
                if (values[0] is Velvotra.Messages.Covers.CandidateCover cover && 
                    cover.CandidateId != null && Velvotra.Security.PermissionSet.LocalPermissions["Competition", "Hold"]) return DefaultBoolean.True;
            }
            if (parameter !=null && parameter.ToString().Equals("AllowEditCoversFromEtp"))
            {
                if (values != null && values.Length > 2 && values[0] is bool && values[1] is bool && values[2] is bool)
                {
                    // values[0] must be true, and then either values[1] is false or values[2] is
                    // true. For example, true, true, false gives False.
                    return ((bool)values[0] && (!(bool)values[1] || (bool)values[2])) == true ? DefaultBoolean.True : DefaultBoolean.False;
                }
                else return DefaultBoolean.False;
            }
            // With three values, a bool first value requires all three flags to be true. A status
            // string other than "ACCEPTED" or empty hands the decision to the other two flags.
            if (parameter != null && parameter.ToString().Equals("AllowEditCompetitiveComissionResult"))
            {
                if (values != null && values.Length > 2)
                {
                    if (values[0] is bool && values[1] is bool && values[2] is bool)
                        return ((bool)values[0] && (bool)values[1] && (bool)values[2]) ? DefaultBoolean.True : DefaultBoolean.False;
                    // When values[0] is a string, values[1] and values[2] count only if they are
                    // bool; otherwise the result is False.
                    if (values[0] is string && !values[0].ToString().Equals("ACCEPTED") && !string.IsNullOrEmpty(values[0].ToString()))
                        return (values[1] is bool && values[2] is bool && (bool)values[1] && (bool)values[2]) ? DefaultBoolean.True : DefaultBoolean.False;
                }
                else if (values != null && values.Length > 1 && values[0] is bool && values[1] is bool)
                    return ((bool)values[0]  && (bool)values[1]) ? DefaultBoolean.True : DefaultBoolean.False;
                return DefaultBoolean.False;
            }
            else
            {
                // The generic branch covers any other parameter. values[1] is the permission flag,
                // and values[0] selects the rule by its runtime type. A string or non-zero int
                // returns the flag converted to a DefaultBoolean.
                if (values != null && values.Length > 1 && values[1] is bool)
                {
                    // Если кнопка должна быть видимой для попозиционного коммерческого конкурса
                    if (values[0] is bool) return ((bool)values[0] && (bool)values[1]) ? DefaultBoolean.True : DefaultBoolean.False;
                    // Если кнопка должна быть видимой для конкурса цены
                    if (values[0] is string && !values[0].ToString().Equals("ACCEPTED") && !string.IsNullOrEmpty(values[0].ToString()))
                        return (bool)values[1] ? DefaultBoolean.True : DefaultBoolean.False;
                    // Если кнопка должна быть видимой для всех участников с порядоковым номером большим чем 0
                    if(values[0] is int && System.Convert.ToInt32(values[0]) != 0)
                        return (bool)values[1] ? DefaultBoolean.True : DefaultBoolean.False;
                }
                return DefaultBoolean.False;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returning this lets XAML use the converter inline as a markup extension, with no
        /// resource declaration.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        #endregion
    }
}
