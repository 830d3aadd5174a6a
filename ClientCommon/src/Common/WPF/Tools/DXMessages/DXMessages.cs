using System;
using System.Windows;

namespace Velvotra.Common.WPF.Tools.DXMessages
{
    /// <summary>
    /// Сообщение об ошибке; подробности (если даны) выводятся под текстом.
    /// </summary>
    public static class ErrorMessages
    {
        public static MessageBoxResult ShowDialog(string message, string caption, string details = null,
            MessageBoxButton button = MessageBoxButton.OK, MessageBoxResult defaultResult = MessageBoxResult.OK)
        {
            // Error icon; OK is both the default button set and the default result.
            return MessageDialog.Show(message, caption, details, button, MessageBoxImage.Error, defaultResult);
        }
    }

    public static class InformationMessages
    {
        public static MessageBoxResult ShowDialog(string message, string caption, string details = null,
            MessageBoxButton button = MessageBoxButton.OK, MessageBoxResult defaultResult = MessageBoxResult.OK)
        {
            return MessageDialog.Show(message, caption, details, button, MessageBoxImage.Information, defaultResult);
        }
    }

    public static class QuestionMessages
    {
        /// <summary>
        /// No is the default result, so Yes/No questions come back No unless Yes is chosen.
        /// </summary>
        public static MessageBoxResult ShowDialog(string message, string caption, string details = null,
            MessageBoxButton button = MessageBoxButton.YesNo, MessageBoxResult defaultResult = MessageBoxResult.No)
        {
            return MessageDialog.Show(message, caption, details, button, MessageBoxImage.Question, defaultResult);
        }
    }

    internal static class MessageDialog
    {
        internal static MessageBoxResult Show(string message, string caption, string details, MessageBoxButton button,
            MessageBoxImage image, MessageBoxResult defaultResult)
        {
            // Details follow the message after one blank line (two line breaks). Null or empty
            // details show the message alone.
            var text = string.IsNullOrEmpty(details) ? message : message + Environment.NewLine + Environment.NewLine + details;
            return MessageBox.Show(text, caption, button, image, defaultResult);
        }
    }
}
