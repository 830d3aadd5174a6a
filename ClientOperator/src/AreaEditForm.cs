/*
 * Dialog, laid out in code, that edits one territory record: the parameterless constructor builds
 * a blank card, the DataRow constructor runs it first and then loads the row into the controls,
 * and after OK the caller copies the values back into a row with WriteDataFromForm.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Карточка территории: регион, код, наименование, активность (столбцы Region_Id, Code_Area, Name_Area, Visible).
    /// </summary>
    public class AreaEditForm : Form
    {
        /// <summary>
        /// NumericUpDown's default maximum is 100, so the limit is raised here; the minimum stays
        /// 0, so negative region ids cannot be entered.
        /// </summary>
        private readonly NumericUpDown nudRegion = new NumericUpDown { Maximum = 999999 };
        private readonly TextBox tbCode = new TextBox();
        private readonly TextBox tbName = new TextBox();
        private readonly CheckBox chbVisible = new CheckBox { Text = "Активность", Checked = true, AutoSize = true };

        // Новая территория
        public AreaEditForm()
        {
            Text = "Территория";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            int y = 10;
            foreach (var field in new[] { Tuple.Create("Регион", (Control)nudRegion), Tuple.Create("Код территории", (Control)tbCode), Tuple.Create("Наименование территории", (Control)tbName), Tuple.Create("", (Control)chbVisible) })
            {
                Controls.Add(new Label { Text = field.Item1, Location = new Point(10, y + 3), AutoSize = true });
                field.Item2.Location = new Point(170, y);
                // The checkbox keeps its AutoSize width; the other inputs are 280 wide, so 170 +
                // 280 ends inside the 460-pixel client width.
                if (!(field.Item2 is CheckBox)) field.Item2.Width = 280;
                Controls.Add(field.Item2);
                y += field.Item2.Height + 8;
            }
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(294, y + 4) };
            Button cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(375, y + 4) };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            // After the loop, y is below the last row, so the buttons and the client height (y +
            // 36) follow however tall the controls turned out.
            ClientSize = new Size(460, y + 36);
        }

        // Правка территории
        public AreaEditForm(DataRow row) : this()
        {
            // A null region leaves the spinner at 0, and WriteDataFromForm then writes 0 back
            // rather than DBNull.
            if (!row.IsNull("Region_Id")) nudRegion.Value = Convert.ToDecimal(row["Region_Id"]);
            tbCode.Text = row["Code_Area"] as string;
            tbName.Text = row["Name_Area"] as string;
            chbVisible.Checked = !row.IsNull("Visible") && (bool)row["Visible"];
        }

        public void WriteDataFromForm(DataRow row)
        {
            row["Region_Id"] = (int)nudRegion.Value;
            row["Code_Area"] = tbCode.Text.Trim();
            row["Name_Area"] = tbName.Text.Trim();
            row["Visible"] = chbVisible.Checked;
        }
    }
}
