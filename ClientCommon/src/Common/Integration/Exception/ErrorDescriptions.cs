/*
 * Turns an XML error report into plain text, writing the ErrorMessage of each direct Error child
 * of the root as one line.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Velvotra.Common.Integration.Exception
{
    public static class ErrorDescriptions
    {
        /// <summary>
        /// Преобразует строку в Xml, и выводит список ошибок
        /// </summary>
        public static string ParseErrorsDescription(string errorDescription)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                var xe = XElement.Parse(errorDescription);

                var errors = xe.Elements("Error");
                foreach (var err in errors)
                {
                    // Error elements without an ErrorMessage child are skipped. If none match, the
                    // result is an empty string.
                    if (err.Element("ErrorMessage") != null)
                    {
                        sb.AppendLine(err.Element("ErrorMessage").Value);
                    }
                }
            }
            catch (XmlException)
            {
                // Input that is not well-formed XML is returned unchanged, so plain-text messages
                // pass through.
                return errorDescription;
            }
            return sb.ToString();
        }
    }
}
