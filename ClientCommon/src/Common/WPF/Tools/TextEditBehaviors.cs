/*
 * Two attached properties, one for DevExpress TextEdit and one for WPF TextBox, tidy text when the
 * control loses focus. Setting the property to true subscribes the LostFocus handler, and setting
 * it to false unsubscribes it. The handler collapses repeated spaces, drops punctuation that
 * follows a space or repeats, and adds a space between punctuation and a following letter. It then
 * trims leading and trailing spaces and punctuation. The punctuation set comes from the
 * PunctuationParsingSymbols parameter when present; otherwise it is comma, period, semicolon and
 * colon.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common.WPF.Tools
{
    public class TextEditBehaviors
    {
        public static readonly DependencyProperty OnLostFocusFixTextProperty =
            DependencyProperty.RegisterAttached("OnLostFocusFixText", typeof(bool), typeof(TextEditBehaviors),
                new UIPropertyMetadata(false, OnLostFocusFixTextChanged));


        public static bool GetOnLostFocusFixText(DevExpress.Xpf.Editors.TextEdit textEdit)
        {
            return (bool)textEdit.GetValue(OnLostFocusFixTextProperty);
        }

        public static void SetOnLostFocusFixText(DevExpress.Xpf.Editors.TextEdit textEdit, bool value)
        {
            textEdit.SetValue(OnLostFocusFixTextProperty, value);
        }

        /// <summary>
        /// Read once, when the class is first used, so later changes to the parameter are not
        /// picked up.
        /// </summary>
        private static readonly char[] PunctuationSymbols = Parameters.Instance.Contains("PunctuationParsingSymbols") ? Parameters.Instance.GetValue("PunctuationParsingSymbols").ToCharArray() : new[] { ',', '.', ';', ':' };

        private static void OnLostFocusFixTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as DevExpress.Xpf.Editors.TextEdit;
            if (textBox == null || !(e.NewValue is bool))
                return;

            // Each change to true adds one subscription, and each change to false removes one.
            if ((bool)e.NewValue)
                textBox.LostFocus += OnLostFocusFixText;
            else
                textBox.LostFocus -= OnLostFocusFixText;
        }


        private static void OnLostFocusFixText(object sender, RoutedEventArgs e)
        {
            var textBox = e.Source as DevExpress.Xpf.Editors.TextEdit;
            // The editor is taken from Source, not sender; a null EditValue leaves it unchanged.
            if (textBox?.EditValue == null)
                return;

            // removing all double whitespace symbols and multiple punctuation symbols.

            var sb = new StringBuilder(textBox.EditValue.ToString());
            // The loop starts at index 1 and compares each character with its predecessor. A
            // removal decrements i, so the same position is checked again against its new
            // neighbour; an insertion increments i to skip the added space. Example: "a  ,,b"
            // loses the second space, then the comma after the space, then the repeated comma,
            // giving "a,b", and a space is inserted before b, giving "a, b".
            for (int i = 0; ++i < sb.Length;)
            {
                if ((sb[i] == ' ' && sb[i - 1] == ' ')
                    || (PunctuationSymbols.Contains(sb[i])
                        && (sb[i - 1] == ' ' || sb[i] == sb[i - 1])))
                    sb.Remove(--i, 1);

                else if (PunctuationSymbols.Contains(sb[i - 1]) && char.IsLetter(sb[i]))
                    sb.Insert(i++, ' ');
            }

            //removing first whitespace symbol
            while (sb.Length > 0 && (PunctuationSymbols.Contains(sb[0]) || char.IsWhiteSpace(sb[0])))
                sb.Remove(0, 1);

            //removing last whitespace or punctuation symbol
            while (sb.Length > 0 && (PunctuationSymbols.Contains(sb[sb.Length - 1]) || char.IsWhiteSpace(sb[sb.Length - 1])))
                sb.Remove(sb.Length - 1, 1);

            // The result is stored as a string even if EditValue held another type.
            textBox.EditValue = sb.ToString();
        }
    }


    public class TextBoxBehaviors
    {
        public static readonly DependencyProperty OnLostFocusFixTextProperty =
            DependencyProperty.RegisterAttached("OnLostFocusFixText", typeof(bool), typeof(TextBoxBehaviors),
                new UIPropertyMetadata(false, OnLostFocusFixTextChanged));


        public static bool GetOnLostFocusFixText(TextBox textBox)
        {
            return (bool)textBox.GetValue(OnLostFocusFixTextProperty);
        }

        public static void SetOnLostFocusFixText(TextBox textBox, bool value)
        {
            textBox.SetValue(OnLostFocusFixTextProperty, value);
        }

        private static readonly char[] PunctuationSymbols = Parameters.Instance.Contains("PunctuationParsingSymbols") ? Parameters.Instance.GetValue("PunctuationParsingSymbols").ToCharArray() : new[] { ',', '.', ';', ':' };

        private static void OnLostFocusFixTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as TextBox;
            if (textBox == null || !(e.NewValue is bool))
                return;

            if ((bool)e.NewValue)
                textBox.LostFocus += OnLostFocusFixText;
            else
                textBox.LostFocus -= OnLostFocusFixText;
        }


        private static void OnLostFocusFixText(object sender, RoutedEventArgs e)
        {
            var textBox = e.Source as TextBox;
            // Read-only and disabled boxes are left untouched, unlike the TextEdit version, which
            // checks only for a null value.
            if (textBox?.Text == null || textBox.IsReadOnly || !textBox.IsEnabled)
                return;

            // removing all double whitespace symbols and multiple punctuation symbols.

            var sb = new StringBuilder(textBox.Text);
            for (int i = 0; ++i < sb.Length;)
            {
                if ((sb[i] == ' ' && sb[i - 1] == ' ')
                    || (PunctuationSymbols.Contains(sb[i])
                        && (sb[i - 1] == ' ' || sb[i] == sb[i - 1])))
                    sb.Remove(--i, 1);

                else if (PunctuationSymbols.Contains(sb[i - 1]) && char.IsLetter(sb[i]))
                    sb.Insert(i++, ' ');
            }

            //removing first whitespace symbol
            while (sb.Length > 0 && (PunctuationSymbols.Contains(sb[0]) || char.IsWhiteSpace(sb[0])))
                sb.Remove(0, 1);

            //removing last whitespace or punctuation symbol
            while (sb.Length > 0 && (PunctuationSymbols.Contains(sb[sb.Length - 1]) || char.IsWhiteSpace(sb[sb.Length - 1])))
                sb.Remove(sb.Length - 1, 1);

            textBox.Text = sb.ToString();
        }
    }
}
