/*
 * A dialog for viewing or editing long multiline text. The caller sets TextValue, FormCaption,
 * MaxTextLenght and ReadOnly, shows the form, and after OK reads TextValue back. In ReadOnly mode
 * the OK button is hidden, so only Cancel or Esc can close it. While the text is editable, a
 * warning appears whenever it reaches the length limit.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Common
{
    /// <summary>
    /// Просмотр и правка длинного текста. По OK в TextValue остается введенный текст.
    /// </summary>
    public class TextForm : Form
    {
        private readonly TextBox _textBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both, AcceptsReturn = true };
        private readonly Button _ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };

        /// <summary>
        /// Controls are added text box first and panel last. WinForms docks the last-added control
        /// first, so the panel takes the bottom strip and the Fill text box gets the rest.
        /// </summary>
        public TextForm()
        {
            ClientSize = new Size(600, 400);
            StartPosition = FormStartPosition.CenterScreen;
            var cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(_ok);
            buttons.Controls.Add(cancel);
            // No AcceptButton is set because the multiline box takes Return as a new line. OK
            // closes the dialog only by being clicked, through its DialogResult.
            CancelButton = cancel;
            Controls.Add(_textBox);
            Controls.Add(buttons);
            // The warning is on by default; callers turn it off by setting ShowMessage to false.
            ShowMessage = true;
            _textBox.TextChanged += textBox_TextChanged;
        }

        // предупреждать, когда текст достиг наибольшей длины
        public bool ShowMessage { get; set; }

        public int MaxTextLenght
        {
            get { return _textBox.MaxLength; }
            set { _textBox.MaxLength = value; }
        }

        private void textBox_TextChanged(object sender, System.EventArgs e)
        {
            // The check runs on every change, including assignment through TextValue. With
            // MaxTextLenght at 100, each edit that leaves exactly 100 characters shows the warning
            // again.
            if (ShowMessage && !_textBox.ReadOnly && _textBox.Text.Length >= _textBox.MaxLength)
            {
                MessageBox.Show(this, string.Format("Длина текста не может превышать {0} символов.", _textBox.MaxLength), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        public string TextValue
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        public string FormCaption
        {
            get { return Text; }
            set { Text = value; }
        }

        // только просмотр: текст не правится, OK скрыт
        public bool ReadOnly
        {
            get { return _textBox.ReadOnly; }
            set
            {
                _textBox.ReadOnly = value;
                // Hiding OK in read-only mode leaves Cancel as the only button.
                _ok.Visible = !value;
            }
        }
    }
}
