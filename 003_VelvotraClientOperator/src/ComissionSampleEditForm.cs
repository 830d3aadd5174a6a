using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Карточка шаблона комиссии: наименование, полное наименование, описание (столбцы Name, FullName, Notes).
    /// </summary>
    public class ComissionSampleEditForm : Form
    {
        private readonly TextBox tbName = new TextBox();
        private readonly TextBox tbFullName = new TextBox();
        private readonly TextBox tbNotes = new TextBox { Multiline = true, Height = 60 };

        public ComissionSampleEditForm(DataRow row)
        {
            Text = "Шаблон комиссии";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            int y = 10;
            foreach (var field in new[] { Tuple.Create("Наименование", (Control)tbName), Tuple.Create("Полное наименование", (Control)tbFullName), Tuple.Create("Описание", (Control)tbNotes) })
            {
                Controls.Add(new Label { Text = field.Item1, Location = new Point(10, y + 3), AutoSize = true });
                field.Item2.Location = new Point(150, y);
                field.Item2.Width = 300;
                Controls.Add(field.Item2);
                y += field.Item2.Height + 8;
            }
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(294, y + 4) };
            Button cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(375, y + 4) };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new Size(460, y + 36);
            tbName.Text = row["Name"] as string;
            tbFullName.Text = row["FullName"] as string;
            tbNotes.Text = row["Notes"] as string;
        }

        public void WriteDataFromForm(DataRow row)
        {
            row["Name"] = tbName.Text.Trim();
            row["FullName"] = tbFullName.Text.Trim().Length > 0 ? (object)tbFullName.Text.Trim() : DBNull.Value;
            row["Notes"] = tbNotes.Text.Trim().Length > 0 ? (object)tbNotes.Text.Trim() : DBNull.Value;
        }
    }
}
