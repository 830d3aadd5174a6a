/*
 * A small fixed dialog with one progress bar, which a caller moves through SetProgress.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Common
{
    /// <summary>
    /// Окно хода скачивания отчета: полоса в процентах. Закрытие окна пользователем
    /// отменяет скачивание (обрабатывает ReportDownloader).
    /// </summary>
    public class ReportDownloadProgress : Form
    {
        private readonly ProgressBar _progressBar;

        public ReportDownloadProgress()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 32);

            _progressBar = new ProgressBar { Dock = DockStyle.Fill, Maximum = 100 };
            Controls.Add(_progressBar);
        }

        public void SetProgress(int percent)
        {
            // percent must lie in 0..100, because ProgressBar.Value outside Minimum..Maximum
            // throws ArgumentOutOfRangeException.
            _progressBar.Value = percent;
        }
    }
}
