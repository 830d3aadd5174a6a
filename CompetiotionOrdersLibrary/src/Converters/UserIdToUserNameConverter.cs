/*
 * Shows a commission member's name in place of a user id by matching values[0] against the Id of
 * members in the list bound as values[1].
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Velvotra.Messages.Votings;

namespace CompetiotionOrdersLibrary.Converters
{
    using System.Linq;
    using System.Windows.Markup;

    public class UserIdToUserNameConverter : MarkupExtension, IMultiValueConverter
    {
        #region Implementation of IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length > 1 && values[1] is List<ComissionMember> &&
                values[0] != null)
            {
                // Ids are compared as text, so any id type matches a member whose Id prints the
                // same; with duplicates the first member wins.
                var foundMember = (values[1] as List<ComissionMember>)?.FirstOrDefault(member =>
                    member.Id.ToString() == values[0].ToString());
                // An unmatched id is shown as is, while a missing id or list gives "Не задан".
                return foundMember == null ? values[0] : foundMember.Name;
            }
            else return "Не задан";
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
