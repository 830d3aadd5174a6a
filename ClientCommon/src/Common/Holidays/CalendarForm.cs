/*
 * Shows the first table of the given DataSet in an editable DataGridView, with OK and Cancel
 * buttons. Edits go straight into the DataTable's rows; this form does not save them, and the
 * caller decides after the dialog closes. The ReadOnly property turns off editing, adding and
 * deleting rows together.
 */
using System.Data;
using System.Windows.Forms;

namespace Velvotra.Common.Holidays
{
    /// <summary>
    /// Календарь выходных и праздничных дней: строки первой таблицы data правятся в таблице на
    /// месте; ReadOnly - только просмотр. Сохраняет изменения вызывающий после OK.
    /// </summary>
    public class CalendarForm : Form
    {
        private readonly DataGridView _grid = new DataGridView();

        public CalendarForm(DataSet data)
        {
            Text = "Календарь выходных дней";
            Width = 500;
            Height = 500;
            StartPosition = FormStartPosition.CenterParent;

            // Both buttons dock right. Docking places the later-added Cancel at the far edge and
            // OK to its left.
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancelButton = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttonsPanel = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttonsPanel.Controls.Add(okButton);
            buttonsPanel.Controls.Add(cancelButton);

            _grid.Dock = DockStyle.Fill;
            // A DataSet with no tables leaves the grid without a data source.
            _grid.DataSource = data.Tables.Count > 0 ? data.Tables[0] : null;

            Controls.Add(_grid);
            Controls.Add(buttonsPanel);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// The add and delete flags follow the read-only flag, so read-only also hides the new-row
        /// line and blocks deleting rows.
        /// </summary>
        public bool ReadOnly
        {
            get { return _grid.ReadOnly; }
            set
            {
                _grid.ReadOnly = value;
                _grid.AllowUserToAddRows = !value;
                _grid.AllowUserToDeleteRows = !value;
            }
        }
    }
}
