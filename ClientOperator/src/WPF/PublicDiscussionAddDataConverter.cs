/*
 * Turns a list of public discussion documents into only those whose state is neither New nor
 * Delete, for one-way WPF bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Globalization;
using Velvotra.Messages.Entities.PublicDiscussion;
using Velvotra.Messages;
using Velvotra.Common;
namespace Velvotra.Client.Operator.WPF
{
    public class PublicDiscussionAddDataConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var listOfFile = value as List<PublicDiscussionDocument>;
            
            // Any other input, including null, gives the binding target null instead of throwing.
            if (!(value is List<PublicDiscussionDocument>))
            {
                return null;
            }
            // Where runs lazily, so states are read when the result is enumerated, not when the
            // converter runs.
            return listOfFile.Where(x => x.State != UnitState.New && x.State != UnitState.Delete);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A binding that writes values back to its source would throw here.
            throw new NotImplementedException();
        }
    }
}
