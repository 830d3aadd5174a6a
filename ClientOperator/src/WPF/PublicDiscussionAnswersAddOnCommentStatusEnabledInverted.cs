/*
 * Multi-binding converter yielding whether the first bound value, an answer, has left the "NEW"
 * status; non-answers give null.
 */
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.PublicDiscussion;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Velvotra.Client.Operator.WPF
{
    public class PublicDiscussionAnswersAddOnCommentStatusEnabledInverted : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            var answer = value[0] as PublicDiscussionAnswer;
            if (answer != null)
            {
                // String comparison is exact and case-sensitive: "NEW" gives false, any other
                // status, including null, gives true.
                return answer.Status != "NEW";
            }
            else
              return null;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture) { throw new NotImplementedException(); }
    }
}
