// Written from their caller ReqestToUserListDisplayTemplateConverter: the lines of a request to the user.
using System;
using System.Data;
using System.Windows;
using System.Windows.Data;

namespace Velvotra.Common.WPF.RequestsToUser
{
    /// <summary>
    /// Статус запроса (строка списка): ответ дан или ожидается
    /// </summary>
    public class RequestToUserStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // the status columns are shown nowhere: the plainest reading is whether the row holds an answer ("Answer")
            return string.IsNullOrEmpty(RequestToUserAboutAnswerConverter.GetAnswer(value)) ? "Ожидает ответа" : "Ответ получен";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Комментарий запроса показывается, только если он есть
    /// </summary>
    public class RequestToUserCommentVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return string.IsNullOrWhiteSpace(value as string) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Текст комментария запроса
    /// </summary>
    public class RequestToUserCommentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return "Комментарий: " + value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Текст ответа на запрос (строка списка); пусто, пока ответа нет
    /// </summary>
    public class RequestToUserAboutAnswerConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var answer = GetAnswer(value);
            return string.IsNullOrEmpty(answer) ? string.Empty : "Ответ: " + answer;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        // the answer column is shown nowhere: "Answer" is a guess; a list without it reads as unanswered
        internal static string GetAnswer(object value)
        {
            var row = value as DataRowView;
            return row != null && row.Row.Table.Columns.Contains("Answer") ? row["Answer"] as string : null;
        }
    }
}
