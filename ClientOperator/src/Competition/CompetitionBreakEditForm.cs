// Written from its callers (declared nowhere): the editor of one break of an online auction (start, finish, comment).
using System;
using System.Windows.Forms;

namespace Velvotra.Client.Operator
{
    /// <summary>Перерыв в торгах: начало, окончание, комментарий. OK - только если начало раньше окончания.</summary>
    public class CompetitionBreakEditForm : Form
    {
        /// <summary>
        /// The custom format shows hours and minutes only, so any seconds already in Value stay
        /// there but cannot be seen or edited.
        /// </summary>
        private readonly DateTimePicker _start = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "dd.MM.yyyy HH:mm", Left = 120, Top = 10, Width = 160 };
        private readonly DateTimePicker _finish = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "dd.MM.yyyy HH:mm", Left = 120, Top = 40, Width = 160 };
        private readonly TextBox _comment = new TextBox { Left = 120, Top = 70, Width = 260 };

        public CompetitionBreakEditForm()
        {
            Text = "Перерыв в торгах";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(400, 140);
            Controls.Add(new Label { Text = "Начало", Left = 10, Top = 14, Width = 100 });
            Controls.Add(new Label { Text = "Окончание", Left = 10, Top = 44, Width = 100 });
            Controls.Add(new Label { Text = "Комментарий", Left = 10, Top = 74, Width = 100 });
            Controls.AddRange(new Control[] { _start, _finish, _comment });
            // OK has no preset DialogResult, so the form closes only when the handler below sets
            // it after the check passes; a preset value would close the dialog even on invalid
            // input.
            Button ok = new Button { Text = "OK", Left = 220, Top = 105, Width = 75 };
            Button cancel = new Button { Text = "Отмена", Left = 305, Top = 105, Width = 75, DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) =>
            {
                // Equal times are rejected as well: a break from 10:00 to 10:00 shows the error,
                // and the early return keeps the dialog open for correction.
                if (StartTime >= FinishTime)
                {
                    MessageBox.Show(this, "Начало перерыва должно быть раньше его окончания.", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                DialogResult = DialogResult.OK;
            };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public CompetitionBreakEditForm(DateTime startTime, DateTime finishTime, string comment)
            : this()
        {
            // Values loaded here are not validated; a reversed pair is caught only when OK is
            // pressed.
            _start.Value = startTime;
            _finish.Value = finishTime;
            _comment.Text = comment;
        }

        /// <summary>
        /// Values are read straight from the pickers, and Comment is returned untrimmed.
        /// </summary>
        public DateTime StartTime { get { return _start.Value; } }

        public DateTime FinishTime { get { return _finish.Value; } }

        public string Comment { get { return _comment.Text; } }

        /// <summary>Новый перерыв: с ближайшего целого часа, длительностью час.</summary>
        public void CalculateNewBreak()
        {
            DateTime now = DateTime.Now;
            // Drops the minutes and seconds, then adds an hour: at 14:37 the break is 15:00 to
            // 16:00, and at 23:20 AddHours rolls the start over to 00:00 on the next day.
            DateTime start = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0).AddHours(1);
            _start.Value = start;
            _finish.Value = start.AddHours(1);
        }
    }
}
