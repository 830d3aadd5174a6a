/*
 * Modal error dialog with an icon, the message and OK. When details are given, a "Подробнее"
 * button shows or hides a read-only text box below and resizes the form. Show builds the form,
 * runs it modally and disposes it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Controls
{
    /// <summary>
    /// Сообщение об ошибке: текст, заголовок и, если даны, подробности, раскрываемые кнопкой.
    /// </summary>
    public class ErrorMessageBox : Form
    {
        private ErrorMessageBox(string message, string caption, string details)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            // Fixed layout: the message label is 385×70 with no scrolling.
            ClientSize = new Size(460, 130);

            var text = new Label { Text = message, Left = 60, Top = 15, Width = 385, Height = 70 };
            var icon = new PictureBox { Image = SystemIcons.Error.ToBitmap(), Left = 15, Top = 15, Width = 32, Height = 32 };
            var ok = new Button { Text = "OK", Left = 370, Top = 95, DialogResult = DialogResult.OK };
            AcceptButton = ok;
            Controls.AddRange(new Control[] { icon, text, ok });

            // Without details, neither the button nor the text box is created.
            if (!string.IsNullOrEmpty(details))
            {
                var detailsBox = new TextBox { Text = details, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Left = 15, Top = 130, Width = 430, Height = 200, Visible = false };
                var more = new Button { Text = "Подробнее", Left = 15, Top = 95, Width = 100 };
                more.Click += (s, e) =>
                {
                    detailsBox.Visible = !detailsBox.Visible;
                    // Height 345 fits the box at top 130, 200 high, plus a 15-pixel margin; 130
                    // hides it again.
                    ClientSize = new Size(460, detailsBox.Visible ? 345 : 130);
                };
                Controls.AddRange(new Control[] { more, detailsBox });
            }
        }

        public static DialogResult Show(IWin32Window owner, string message, string caption)
        {
            return Show(owner, message, caption, null);
        }

        public static DialogResult Show(IWin32Window owner, string message, string caption, string details)
        {
            // The form is disposed once the modal dialog returns.
            using (var box = new ErrorMessageBox(message, caption, details))
            {
                return box.ShowDialog(owner);
            }
        }
    }
}
