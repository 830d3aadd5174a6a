/*
 * A modal window collects a reason text and lets it close only once the text holds at least five
 * digits or Cyrillic letters. Key-ups refresh the looser AllowApply flag. The apply button and
 * every other close path both run CheckText, and each shows the same error on failure.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using Velvotra.Common;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// Interaction logic for Wnd_SmbReason.xaml
    /// </summary>
    public partial class Wnd_SmbReason : INotifyPropertyChanged
    {
        /// <summary>
        /// Write-only: passes this window and the given value to GlobalOperatorInfo.Owner.
        /// </summary>
        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        /// <summary>
        /// Defaults to true, so AllowApply stays true until the first key-up recomputes it.
        /// </summary>
        public static readonly DependencyProperty AllowApplyProperty = DependencyProperty.Register("AllowApply", typeof(bool), typeof(Wnd_SmbReason), new PropertyMetadata(true));
        public bool AllowApply
        {
            get { return (bool)GetValue(AllowApplyProperty); }
            set { SetValue(AllowApplyProperty, value); }
        }

        public string Text { get; set; }

        public Wnd_SmbReason(string text)
        {
            Text = text;
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private void btnApply_OnClick(object sender, RoutedEventArgs e)
        {
            if (CheckText())
            {
                // Setting DialogResult closes the window and raises Closing, where CheckText
                // passes again, so the close goes ahead.
                DialogResult = true;
                return;
            }
            DevExpress.Xpf.Core.DXMessageBox.Show(this,
                 "Внимание! Указание причины отказа от ограничений по СМП является обязательным. Причина отказа от ограничения по СМП Указана не корректно. Текст должен содержать не менее 5 значимых символов", "Ошибка",
                 MessageBoxButton.OK, MessageBoxImage.Error);
            e.Handled = true;
        }

        public bool CheckAllowApply()
        {
            // Counts every character, so "a b c" passes here while CheckText rejects it.
            return !String.IsNullOrEmpty(Text) && Text.Length >= 5 && !String.IsNullOrWhiteSpace(Text);
        }

        public bool CheckText()
        {
            if (String.IsNullOrEmpty(Text) || String.IsNullOrWhiteSpace(Text) || Text.Length < 5)
                return false;
            // Keeps only ASCII digits and Cyrillic а-я/А-Я. For example, "abc 12345" becomes
            // "12345", which is five characters and passes.
            string res = Regex.Replace(Text, "[^0-9а-яА-Я]", "");
            if (String.IsNullOrEmpty(res) || res.Length < 5)
                return false;
            return true;
        }

        private void TextEdit_OnKeyUp(object sender, KeyEventArgs e)
        {
            // Recomputed on each key release, not on every change to Text.
            AllowApply = CheckAllowApply();
        }

        private void Wnd_SmbReason_OnClosing(object sender, CancelEventArgs e)
        {
            if (CheckText())
                return;
            DevExpress.Xpf.Core.DXMessageBox.Show(this,
                    "Внимание! Указание причину отказа от ограничений по СМП является обязательным. Причина отказа от ограничения по СМП Указана не корректно. Текст должен содержать не менее 5 значимых символов", "Ошибка",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            // Cancelling keeps the window open on any close path, so it cannot be dismissed
            // without valid text.
            e.Cancel = true;
        }
    }
}
