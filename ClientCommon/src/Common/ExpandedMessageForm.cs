/*
 * Shows one message's full text in a read-only, scrollable multi-line box with a single OK button.
 * SetMessage fills the text and sets the window title from the message type.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Common
{
    /// <summary>
    /// Полный текст одного сообщения из списка сообщений (MessagesListForm), с заголовком по типу сообщения.
    /// </summary>
    public class ExpandedMessageForm : Form
    {
        private readonly TextBox _messageTextBox;

        public ExpandedMessageForm()
        {
            Text = "Сообщение";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(480, 240);
            MinimizeBox = false;
            ShowInTaskbar = false;

            _messageTextBox = new TextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Dock = DockStyle.Fill
            };

            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            AcceptButton = okButton;
            // OK is both the accept and the cancel button, so Enter and Esc both close the window
            // with DialogResult.OK.
            CancelButton = okButton;

            Controls.Add(_messageTextBox);
            Controls.Add(okButton);
        }

        /// <summary>
        /// A type outside the three cases below leaves the title as it was, "Сообщение" by default.
        /// </summary>
        public void SetMessage(string message, MessageType type)
        {
            _messageTextBox.Text = message;
            switch (type)
            {
                case MessageType.Information:
                    Text = "Информация";
                    break;
                case MessageType.Warning:
                    Text = "Предупреждение";
                    break;
                case MessageType.Error:
                    Text = "Ошибка";
                    break;
            }
        }
    }
}
