/*
 * Filters a bound answer list, dropping Delete and IsObsolite answers; the filter is deferred, so
 * states are read when the target enumerates the result.
 */
using Velvotra.Messages.Entities.PublicDiscussion;
using Velvotra.Messages;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Linq;

namespace Velvotra.Client.Operator.WPF
{
    public class PublicDiscussionDataToDetailDataConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a List<PublicDiscussionAnswer> matches; null or any other collection type gives
            // null.
            var contentItem = value as List<PublicDiscussionAnswer>;

            if (contentItem == null)
                return null;

            //return only the answers that are neither deleted nor obsolete
            return contentItem.Where(x=>x.State != UnitState.Delete && x.State != UnitState.IsObsolite);

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { throw new NotImplementedException(); }
    }
}
