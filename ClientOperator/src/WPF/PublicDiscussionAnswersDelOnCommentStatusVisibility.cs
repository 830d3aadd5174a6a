/*
 * Maps the first multi-binding value to Visible when it converts to true, otherwise Hidden, which
 * keeps layout space.
 */
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.PublicDiscussion;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Velvotra.Client.Operator.WPF
{
    public class PublicDiscussionAnswersDelOnCommentStatusVisibility : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var visibility = Visibility.Hidden;
            // UnsetValue is checked first since Convert.ToBoolean would throw on that sentinel;
            // null becomes false, hence Hidden.
            if (values[0] != DependencyProperty.UnsetValue && System.Convert.ToBoolean(values[0]))
                visibility = Visibility.Visible;
            return visibility;
        }

        public object[] ConvertBack(object values, Type[] targetType, object parameter, CultureInfo culture) { throw new NotImplementedException(); }
    }
}
