/*
 * True only for a "SEND" comment holding a non-deleted "PUBLIC" answer; any other value gives
 * false.
 */
using Velvotra.Messages.Entities.PublicDiscussion;
using Velvotra.Messages;
using System.Windows.Data;
using System.Globalization;
using System;
using System.Linq;

namespace Velvotra.Client.Operator.WPF
{
    public class PublicDiscussionCommentPublicEnabled : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var comment = value as PublicDiscussionComment;
            // A deleted answer doesn't count even when PUBLIC; a non-comment value short-circuits
            // to false before Answers is touched.
            return comment!=null && comment.Status == "SEND" &&
                comment.Answers.Any(x => x.State !=UnitState.Delete && x.Status == "PUBLIC");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { throw new NotImplementedException(); }
    }
}
