// Written from its callers: the string conversions of the document template editor
// (Wnd_DocEditTemplate) and its comparison window (Wnd_DocumentDiff).
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;

namespace Velvotra.Common.WPF.DocTemplates
{
    public static class DocTemplateStringExtensions
    {
        /// <summary>
        /// Подстановка параметров: каждое имя параметра в тексте заменяется его значением
        /// </summary>
        public static string FillParams(this string text, Dictionary<string, string> parameters)
        {
            if (parameters == null)
                return text;
            var result = new StringBuilder(text);
            foreach (var parameter in parameters)
                result.Replace(parameter.Key, parameter.Value ?? string.Empty);
            return result.ToString();
        }

        /// <summary>
        /// Шаблон с сервера (SubLanguage_*.xml) в разметку FlowDocument. Язык шаблона в коде не показан:
        /// шаблон берется как уже записанный разметкой FlowDocument, без преобразования.
        /// </summary>
        public static string ToXML(this string template)
        {
            return template;
        }

        /// <summary>
        /// Заполненный шаблон обратно в документ с параметрами; как и ToXML, без преобразования
        /// </summary>
        public static string ToDocumentWithParams(this string document)
        {
            return document;
        }

        /// <summary>
        /// Текст строки без тегов разметки
        /// </summary>
        public static string RemoveTags(this string text)
        {
            return Regex.Replace(text, "<[^>]*>", string.Empty);
        }

        /// <summary>
        /// Документ FlowDocument (разметка XAML) в формате RTF
        /// </summary>
        public static string FlowdocToRTFDocument(this string flowDocumentXaml)
        {
            var document = (FlowDocument)XamlReader.Parse(flowDocumentXaml);
            var range = new TextRange(document.ContentStart, document.ContentEnd);
            using (var stream = new MemoryStream())
            {
                range.Save(stream, DataFormats.Rtf);
                return Encoding.Default.GetString(stream.ToArray());
            }
        }
    }
}
