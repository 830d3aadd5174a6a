// Written from its callers: asks the date (and the year) of data being loaded.
using System;
using System.Windows.Forms;

namespace Velvotra.Common
{
    /// <summary>
    /// Диалог ввода даты загружаемых данных и года, к которому они относятся (по умолчанию - год даты).
    /// </summary>
    public class RequestDate : Form
    {
        /// <summary>
        /// The time part is dropped by the Date property, so callers receive midnight of the chosen
        /// day.
        /// </summary>
        private readonly DateTimePicker _datePicker = new DateTimePicker { Format = DateTimePickerFormat.Short, Left = 90, Top = 12, Width = 120 };
        /// <summary>
        /// The year is limited to 1900–2100; a constructor date whose year lies outside that range
        /// makes the Value assignment throw.
        /// </summary>
        private readonly NumericUpDown _yearUpDown = new NumericUpDown { Minimum = 1900, Maximum = 2100, Left = 90, Top = 42, Width = 120 };

        public RequestDate(DateTime date)
        {
            Text = "Дата данных";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(230, 110);
            // The year starts as the year of the given date but is not linked to it afterwards.
            // Changing the date leaves the year as it was, so the two may differ.
            _datePicker.Value = date;
            _yearUpDown.Value = date.Year;

            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 40, Top = 76, Width = 80 };
            var cancelButton = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Left = 130, Top = 76, Width = 80 };
            // Enter and Esc act as OK and Cancel, and each button's DialogResult closes the
            // dialog, so ShowDialog returns that result.
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.AddRange(new Control[]
            {
                new Label { Text = "Дата:", Left = 10, Top = 15, Width = 75 }, _datePicker,
                new Label { Text = "Год:", Left = 10, Top = 45, Width = 75 }, _yearUpDown,
                okButton, cancelButton
            });
        }

        public DateTime Date
        {
            get { return _datePicker.Value.Date; }
        }

        public int Year
        {
            // The decimal value is cast to int; the range keeps it between 1900 and 2100.
            get { return (int)_yearUpDown.Value; }
        }
    }
}
