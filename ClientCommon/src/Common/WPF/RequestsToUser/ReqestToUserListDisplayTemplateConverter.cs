/*
 * Renders one row of a requests-to-user list, where value[0] is a DataRowView and value[1] the
 * search text. It collects the row's lines as text runs, taken from row columns and from the other
 * request converters. In "contains" mode it only reports whether any run holds the search text.
 * Otherwise it parses the runs as XAML into a wrapping TextBlock, with each match highlighted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml;

namespace Velvotra.Common.WPF.RequestsToUser
{
    /// <summary>
    /// Преобразовывалка заявки пользователю в текст отображения с поиском
    /// </summary>
    public class ReqestToUserListDisplayTemplateConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string filter = string.Empty;
            // A null search text leaves the filter empty, so nothing is highlighted. In contains
            // mode every row matches, because IndexOf finds an empty string at 0.
            if (value[1] != null)
                filter = value[1].ToString();
            // Any value that is not a DataRowView returns an empty string.
            DataRow row = (value[0] as DataRowView)?.Row;
            if (row == null)
                return string.Empty;
            // Each tuple pairs a run's plain text with raw XAML attribute text that goes inside
            // that run's Run tags; list order is display order.
            List<Tuple<string, string>> ls = new List<Tuple<string, string>>();

            string text = string.Empty;


            //строка 1
            RequestToUserStatusConverter statusConverter = new RequestToUserStatusConverter();
            // The status converter and the answer converter below receive the whole DataRowView,
            // not the DataRow.
            text = statusConverter.Convert(value[0], null, null, CultureInfo.CurrentCulture)?.ToString();
            text += Environment.NewLine;
            ls.Add(new Tuple<string, string>(text, "FontWeight = \"Bold\""));
            //строка 2
            text = string.Empty;//от кого/назначение
            text += row["Description"].ToString();
            text += Environment.NewLine;
            text += "от ";
            text += row["FromUserName"].ToString();
            text += Environment.NewLine;
            RequestsToUserTypeName typeNameConverter = new RequestsToUserTypeName();
            text += typeNameConverter.Convert(row["RequestsToUserTypeName"], null, null, CultureInfo.CurrentCulture)?.ToString();
            ls.Add(new Tuple<string, string>(text, string.Empty));
            //строка 3
            text = string.Empty;//номер торгов и наименование
            text += row["Number"].ToString();
            text += " ";
            text += row["ObjectName"].ToString();
            text += Environment.NewLine;
            // These attributes are copied into every Run of this line, including the highlighted
            // pieces, so matches keep the link look.
            ls.Add(new Tuple<string, string>(text, @"Style =""{DynamicResource hyperlink}"" Foreground=""Blue"" TextDecorations=""Underline"" "));

            text = string.Empty;//дата создания
            DateTime? dateAdd = row["DateAdd"] as DateTime?;
            if (dateAdd != null)
            {
                // In a custom format each '/' becomes the current culture's date separator.
                text += dateAdd.Value.ToString("MM/dd/yyyy HH:mm");
                text += Environment.NewLine;
            }
            // The date run is added even when the date is missing; it is then just empty text.
            ls.Add(new Tuple<string, string>(text, string.Empty));

            text = string.Empty;//комментарий + ответ
            RequestToUserCommentVisibilityConverter cmntVisibilityConverter = new RequestToUserCommentVisibilityConverter();
            // The comment line appears only when the visibility converter returns Visible.
            if ((Visibility)cmntVisibilityConverter.Convert(row["Comment"], null, null, CultureInfo.CurrentCulture) == Visibility.Visible)
            {
                RequestToUserCommentConverter commentConverter = new RequestToUserCommentConverter();
                text += commentConverter.Convert(row["Comment"], null, null, CultureInfo.CurrentCulture)?.ToString();
                text += Environment.NewLine;
            }

            RequestToUserAboutAnswerConverter answerConv = new RequestToUserAboutAnswerConverter();
            text += answerConv.Convert(value[0], null, null, CultureInfo.CurrentCulture)?.ToString();
            ls.Add(new Tuple<string, string>(text, string.Empty));

            // The search is case-insensitive and uses the binding culture. It covers the plain
            // text of all runs, without any markup.
            if (parameter != null && parameter.ToString() == "contains")
                return ls.Any(x => culture.CompareInfo.IndexOf(x.Item1, filter, CompareOptions.IgnoreCase) >= 0);


            string str = string.Empty;
            foreach (var run in ls)
            {
                // Escaping is needed because the text is spliced into XAML markup; an unescaped
                // '<' or '&' would break XamlReader.Load.
                string temp = SecurityElement.Escape(run.Item1);
                if (!string.IsNullOrEmpty(filter))
                {
                    // The capturing group makes Split keep the matches, so odd indexes are the
                    // matched pieces. For example, "Abc abc" with filter "b" gives ["A","b","c
                    // a","b","c"], and indexes 1 and 3 are highlighted.
                    string[] parts = Regex.Split(run.Item1, "(" + Regex.Escape(filter) + ")", RegexOptions.IgnoreCase);
                    // At each match the current Run is closed, a highlighted Run is written, and a
                    // new plain Run is opened. The outer tags added below balance these, which can
                    // leave empty Runs.
                    temp = string.Concat(parts.Select((p, i) => i % 2 == 0
                        ? SecurityElement.Escape(p)
                        : "</Run><Run xml:space=\"preserve\" " + run.Item2 + " Background=\"DarkOrange\" >" + SecurityElement.Escape(p) + "</Run><Run " + run.Item2 + " xml:space=\"preserve\">"));
                }
                str += "<Run " + run.Item2 + " xml:space=\"preserve\">" + temp + "</Run>";
            }

            // The presentation namespace lets XamlReader resolve TextBlock and Run. Each call
            // builds a new element.
            using (StringReader stringReader = new StringReader("<TextBlock xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" TextWrapping=\"Wrap\">" +
                                                                                        str + "</TextBlock>"))
            using (XmlReader xmlReader = XmlReader.Create(stringReader))
                return XamlReader.Load(xmlReader);
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //no conversion back for this converter
            throw new NotSupportedException();
        }
    }
}
