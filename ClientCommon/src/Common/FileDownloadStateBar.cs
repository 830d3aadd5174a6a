using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Common
{
    /// <summary>
    /// Окно хода приёма/передачи файла по частям (WinForms; то же, что ProgressStateBar в WPF):
    /// надпись этапа, полоса по числу частей, сообщение об ошибке.
    /// Окно показывают в потоке интерфейса, а методы вызывает поток загрузки, поэтому изменения
    /// передаются в поток окна.
    /// </summary>
    public class FileDownloadStateBar : Form
    {
        private readonly Label _nameLabel;
        private readonly ProgressBar _progressBar;

        public FileDownloadStateBar()
        {
            Text = "Приём файла";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 56);

            _progressBar = new ProgressBar { Dock = DockStyle.Top, Height = 24 };
            _nameLabel = new Label { Dock = DockStyle.Top, Height = 28, TextAlign = ContentAlignment.MiddleLeft };
            Controls.Add(_progressBar);
            Controls.Add(_nameLabel);
        }

        public void DownloadName(string name)
        {
            OnWindowThread(() => _nameLabel.Text = name);
        }

        public void MaximumValue(int max)
        {
            OnWindowThread(() => _progressBar.Maximum = max);
        }

        public void Percent(int percent)
        {
            OnWindowThread(() => _progressBar.Value = Math.Min(percent, _progressBar.Maximum));
        }

        public void Message(string messageText, string caption)
        {
            OnWindowThread(() => MessageBox.Show(this, messageText, caption, MessageBoxButtons.OK, MessageBoxIcon.Error));
        }

        public new void Close()
        {
            OnWindowThread(base.Close);
        }

        private void OnWindowThread(Action action)
        {
            if (InvokeRequired)
                Invoke(action);
            else
                action();
        }
    }
}
