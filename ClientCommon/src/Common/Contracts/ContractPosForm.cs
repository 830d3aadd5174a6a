// Written from its caller ContractForm: the dialog of one contract
// position; the fields are those of the positions grid of ContractForm.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velvotra.Messages.Entities;
using Velvotra.Messages.MeasureUnits;

namespace Velvotra.Common.Contracts
{
    /// <summary>
    /// Позиция контракта: наименование, единица измерения, цена, количество, страна происхождения, примечание.
    /// Сумма = Цена за единицу * Количество. Position меняется только по OK.
    /// </summary>
    public class ContractPosForm : Form
    {
        private readonly TextBox tbNamePos = new TextBox();
        private readonly TextBox tbNode = new TextBox { ReadOnly = true };
        private readonly ComboBox cbMeasureUnit = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox tbPrice = new TextBox();
        private readonly TextBox tbQuantity = new TextBox();
        private readonly TextBox tbSumm = new TextBox { ReadOnly = true };
        private readonly ComboBox cbCountry = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox tbComment = new TextBox();

        /// <summary>
        /// The position to show and edit. It must be set before the form loads, because Load reads
        /// it without a null check.
        /// </summary>
        public ContractPos Position { get; set; }

        /// <summary>
        /// Units offered in the list, which may be null. On Load, the unit whose Id equals
        /// Position.EnumId is selected.
        /// </summary>
        public List<MeasureUnit> MeasureUnits { get; set; }

        /// <summary>
        /// Countries offered, bound with CountryId as the value. OK writes the selected CountryId
        /// to Position.OriginCountry as a string.
        /// </summary>
        public List<Countries> OriginalCountries { get; set; }

        public ContractPosForm()
        {
            Text = "Позиция контракта";
            Width = 600;
            Height = 330;
            StartPosition = FormStartPosition.CenterParent;

            var panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            EditFormLayout.AddRow(panel, "Наименование товара, работ, услуг", tbNamePos);
            EditFormLayout.AddRow(panel, "Код и наименование по ОКДП", tbNode);
            EditFormLayout.AddRow(panel, "Единица измерения", cbMeasureUnit);
            EditFormLayout.AddRow(panel, "Цена за единицу", tbPrice);
            EditFormLayout.AddRow(panel, "Количество", tbQuantity);
            EditFormLayout.AddRow(panel, "Сумма", tbSumm);
            EditFormLayout.AddRow(panel, "Страна происхождения", cbCountry);
            EditFormLayout.AddRow(panel, "Примечание", tbComment);

            var bOk = new Button { Text = "OK" };
            var bCancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
            bOk.Click += bOk_Click;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.Add(bCancel);
            buttons.Controls.Add(bOk);
            CancelButton = bCancel;

            Controls.Add(panel);
            Controls.Add(buttons);
            tbPrice.TextChanged += (s, e) => RefreshSumValue();
            tbQuantity.TextChanged += (s, e) => RefreshSumValue();
            // Fields are filled on Load, not in the constructor, so the caller can set Position,
            // MeasureUnits and OriginalCountries after construction.
            Load += ContractPosForm_Load;
        }

        private void ContractPosForm_Load(object sender, EventArgs e)
        {
            cbMeasureUnit.DisplayMember = "FullName";
            cbMeasureUnit.DataSource = MeasureUnits;
            cbMeasureUnit.SelectedItem = MeasureUnits?.FirstOrDefault(m => m.Id == Position.EnumId);
            cbCountry.DisplayMember = "CountryName";
            cbCountry.ValueMember = "CountryId";
            cbCountry.DataSource = OriginalCountries;
            // When the position has no country, the list keeps the item the data binding picked,
            // and OK then stores that item's CountryId.
            if (Position.OriginCountry != null)
                cbCountry.SelectedValue = Position.OriginCountry;

            tbNamePos.Text = Position.NamePos;
            // Joins code and name and trims the spare space: code "01.11" with a null name gives
            // "01.11". This box is for display only, and OK does not write it back.
            tbNode.Text = (Position.NodeCode + " " + Position.NodeName).Trim();
            // Setting price and quantity fires TextChanged, so RefreshSumValue fills the sum box
            // here as well.
            tbPrice.Text = Position.MaxPrice.ToString();
            tbQuantity.Text = Position.Quantity.ToString();
            tbComment.Text = Position.Comment;
        }

        /// <summary>
        /// Recomputes the read-only sum on each edit of price or quantity. For example, 12.5 and 3
        /// give 37.50 in the current culture's N2 format. If either value does not parse, the box
        /// is cleared.
        /// </summary>
        private void RefreshSumValue()
        {
            decimal price, quantity;
            tbSumm.Text = decimal.TryParse(tbPrice.Text, out price) && decimal.TryParse(tbQuantity.Text, out quantity)
                              ? Math.Round(price * quantity, 2).ToString("N2")
                              : string.Empty;
        }

        private void bOk_Click(object sender, EventArgs e)
        {
            decimal price, quantity;
            var unit = cbMeasureUnit.SelectedItem as MeasureUnit;
            // Rejects a blank name, a missing unit, or a price or quantity that is negative or
            // does not parse in the current culture. Zero passes.
            if (string.IsNullOrWhiteSpace(tbNamePos.Text) || unit == null ||
                !decimal.TryParse(tbPrice.Text, out price) || price < 0 ||
                !decimal.TryParse(tbQuantity.Text, out quantity) || quantity < 0)
            {
                MessageBox.Show(this, "Неверно заполнены данные позиции.", "Позиция контракта", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Position.NamePos = tbNamePos.Text;
            Position.EnumId = unit.Id;
            Position.EnumCode = unit.Code;
            Position.EnumName = unit.FullName;
            Position.MaxPrice = price;
            Position.Quantity = quantity;
            // Rounds to two places with the default to-even rule of Math.Round, so 1.005 × 1 is
            // stored as 1.00. The shown sum uses the same rounding.
            Position.Summ = Math.Round(price * quantity, 2);
            // The as-cast yields null when no country is selected.
            Position.OriginCountry = cbCountry.SelectedValue as string;
            Position.Comment = tbComment.Text;
            DialogResult = DialogResult.OK;
        }
    }
}
