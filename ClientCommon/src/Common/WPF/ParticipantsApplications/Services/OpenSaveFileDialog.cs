using System;
using System.Windows.Forms;

namespace Velvotra.Common.WPF.ParticipantsApplications.Services
{
    /// <summary>
    /// Вопрос пользователю, что сделать с файлом документа заявки: открыть или сохранить
    /// </summary>
    public class OpenSaveFileDialog : Form
    {
        /// <summary>
        /// Выбранное действие
        /// </summary>
        public enum FileAction
        {
            None,
            Open,
            Save
        }

        /// <summary>
        /// Выбор пользователя; None, если окно закрыто без выбора
        /// </summary>
        public FileAction Action { get; private set; }

        public OpenSaveFileDialog(string fileName)
        {
            Text = "Файл документа";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(360, 100);

            var label = new Label { Text = "Файл: " + fileName, AutoEllipsis = true, Left = 12, Top = 15, Width = 336 };
            var open = new Button { Text = "Открыть", Left = 74, Top = 60, Width = 85 };
            var save = new Button { Text = "Сохранить", Left = 165, Top = 60, Width = 85 };
            var cancel = new Button { Text = "Отмена", Left = 256, Top = 60, Width = 85, DialogResult = DialogResult.Cancel };
            open.Click += (s, e) => Choose(FileAction.Open);
            save.Click += (s, e) => Choose(FileAction.Save);
            Controls.AddRange(new Control[] { label, open, save, cancel });
            CancelButton = cancel;
        }

        private void Choose(FileAction action)
        {
            Action = action;
            DialogResult = DialogResult.OK;
        }
    }
}
