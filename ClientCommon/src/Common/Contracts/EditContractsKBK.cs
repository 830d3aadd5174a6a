// Written from its caller ContractForm: the dialog of one budget
// classification code (КБК) row of a contract; the fields are those of the qualifier grids of ContractForm.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.Contracts
{
    /// <summary>
    /// КБК контракта: код из справочника классификаторов, месяц, год, сумма, примечание. Qualifier меняется только по OK.
    /// </summary>
    public class EditContractsKBK : Form
    {
        private readonly ComboBox cbCode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly NumericUpDown nudMonth = new NumericUpDown { Minimum = 1, Maximum = 12 };
        private readonly NumericUpDown nudYear = new NumericUpDown { Minimum = 2000, Maximum = 2100 };
        private readonly TextBox tbSumm = new TextBox();
        private readonly TextBox tbRezume = new TextBox();

        /// <summary>
        /// Holds the very object passed to the constructor, so OK's changes appear on the caller's
        /// own instance.
        /// </summary>
        public ContractQualifier Qualifier { get; private set; }

        /// <summary>
        /// qualifier must not be null, because its fields are read at once. A null qualifiers list
        /// becomes an empty list, which leaves no code to pick, so OK refuses.
        /// </summary>
        public EditContractsKBK(List<Qualifier> qualifiers, ContractQualifier qualifier)
        {
            Qualifier = qualifier;
            Text = "Код бюджетной классификации";
            Width = 560;
            Height = 240;
            StartPosition = FormStartPosition.CenterParent;

            var panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            EditFormLayout.AddRow(panel, "Код бюджетной классификации", cbCode);
            EditFormLayout.AddRow(panel, "Месяц", nudMonth);
            EditFormLayout.AddRow(panel, "Год", nudYear);
            EditFormLayout.AddRow(panel, "Сумма", tbSumm);
            EditFormLayout.AddRow(panel, "Примечание", tbRezume);

            var bOk = new Button { Text = "OK" };
            var bCancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
            bOk.Click += bOk_Click;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.Add(bCancel);
            buttons.Controls.Add(bOk);
            CancelButton = bCancel;
            Controls.Add(panel);
            Controls.Add(buttons);

            cbCode.DisplayMember = "Code";
            // Code is both shown and used as the value, so SelectedValue is the code string
            // itself.
            cbCode.ValueMember = "Code";
            cbCode.DataSource = qualifiers ?? new List<Qualifier>();
            cbCode.SelectedValue = qualifier.Code ?? string.Empty;
            // NumericUpDown throws when Value is set outside Minimum..Maximum. An out-of-range
            // month or year, such as 0 on a new row, therefore falls back to today's month or
            // year.
            nudMonth.Value = qualifier.Month >= 1 && qualifier.Month <= 12 ? qualifier.Month : DateTime.Today.Month;
            nudYear.Value = qualifier.Year >= 2000 && qualifier.Year <= 2100 ? qualifier.Year : DateTime.Today.Year;
            // The sum is shown with the current culture's ToString, matching the TryParse used on
            // OK.
            tbSumm.Text = qualifier.Summ.ToString();
            tbRezume.Text = qualifier.Rezume;
        }

        private void bOk_Click(object sender, EventArgs e)
        {
            decimal summ;
            var code = cbCode.SelectedValue as string;
            // Requires a code and a sum that parses as decimal in the current culture. The sign of
            // the sum is not checked.
            if (string.IsNullOrEmpty(code) || !decimal.TryParse(tbSumm.Text, out summ))
            {
                MessageBox.Show(this, "Неверно заполнены данные КБК.", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Qualifier.Code = code;
            // The controls already keep the values within 1–12 and 2000–2100, so the int casts
            // keep them as shown.
            Qualifier.Month = (int)nudMonth.Value;
            Qualifier.Year = (int)nudYear.Value;
            Qualifier.Summ = summ;
            Qualifier.Rezume = tbRezume.Text;
            DialogResult = DialogResult.OK;
        }
    }
}
