/*
 * Edits one contract position (DogovorPos) in a dialog, and the caller must set Position and a
 * non-empty MeasureUnits before the form loads. Load copies the position into the controls. The
 * quantity, price and sum handlers write back into _position on each keystroke and recompute the
 * dependent value. The OKDP browser (modeless CatalogForm) and the OKPD browser (modal
 * Wnd_Catalog) both store their choice in _catalogItem, which RefreshCatalog displays. On save,
 * PrepareForSaving validates, copies the remaining fields and the catalog choice into _position,
 * and the form returns DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.DataSets;
using Velvotra.Messages;
using Velvotra.Messages.Catalog;
using Velvotra.Messages.Entities;
using Velvotra.Messages.MeasureUnits;

namespace Velvotra.Common.Dogovors
{
    public partial class DogovorPosForm : Form
    {
        #region Fields

        /// <summary>
        /// Created on the first OKDP browse and kept for reuse; after a selection it is hidden
        /// rather than closed, and it is disposed when this form closes.
        /// </summary>
        private CatalogForm _catalogForm;
        /// <summary>
        /// Current catalog selection; it reaches _position only in PrepareForSaving.
        /// </summary>
        private CatalogItem _catalogItem;
        /// <summary>
        /// Quantity, MaxPrice, Summ and HasNumericAmount are written here while the user edits.
        /// Name, unit, date, catalog and characteristic are written only on save.
        /// </summary>
        private DogovorPos _position;
        private IList<MeasureUnit> _measureUnits;
        private bool _readOnly;

        #endregion

        #region Properties
        public DogovorPos Position
        {
            get { return _position; }
            set { _position = value; }
        }

        /// <summary>
        /// Source for the units combo; Load calls First() on it, so an empty list throws.
        /// </summary>
        public IList<MeasureUnit> MeasureUnits
        {
            get { return _measureUnits; }
            set { _measureUnits = value; }
        }

        /// <summary>
        /// Year of this date chooses the OKPD catalog edition; null falls back to the current year.
        /// </summary>
        public DateTime? DogovorDate { get; set; }
        #endregion

        public DogovorPosForm(bool readOnly)
        {
            InitializeComponent();
            _readOnly = readOnly;
        }

        private void DogovorPosForm_Load(object sender, EventArgs e)
        {
            SetReadOnly();
            FillMeasureUnitsList();
            // Selects the unit whose Code equals the stored EnumCode, otherwise the first unit.
            // The default argument is evaluated eagerly, so First() runs even when a match exists.
            measureUnitsComboBox.SelectedItem = _measureUnits.Where(m => m.Code.Equals(_position.EnumCode)).DefaultIfEmpty(_measureUnits.First()).First();
            ResetNumericFields();

            // Rebuilds the stored classifier node as a CatalogItem; any stored type other than
            // Okpd2 is treated as OKDP.
            _catalogItem = new CatalogItem
            {
                Id = _position.NodeId,
                Code = _position.NodeCode,
                Name = _position.NodeName,
                IdenticalPlaceCode = _position.IdenticalPlaceNamesCode,
                CatalogType = _position.CatalogType == (int)CatalogType.Okpd2
                    ? CatalogMetaType.OKPD
                    : CatalogMetaType.OKDP
            };
            // Okpd2 positions show only the OKPD row.
            if (_position.CatalogType == (int)CatalogType.Okpd2)
            {
                pOkdpCode.Visible = false;
            }

            if (SystemUUID.IsValvatra)
            {
                browseCatalogButton.Enabled = false;
            }

            RefreshCatalog();

            nameTextBox.Text = _position.NamePos;

            // The delivery date is offered only when the parameter is on and the position is for
            // execution.
            datePanel.Visible = Parameters.Instance["UseDateForDogovorExecutionPos"] && _position.ForExecution;
            datePicker.Value = _position.Date;
            cbHasNumericAmount.Checked = _position.HasNumericAmount;
            pQuantity.Visible = _position.HasNumericAmount;

            pCharacteristic.Visible = !_position.ForExecution;
            if (!_position.ForExecution)
            {
                tbCharacteristic.Text = _position.Characteristic;
            }

            // With GrowAndShrink set in the designer, execution positions get a form sized to the
            // visible panels.
            AutoSize = _position.ForExecution;
        }

        private void browseCatalogButton_Click(object sender, EventArgs e)
        {
            // A form the user closed is disposed, so it is recreated rather than shown again.
            if (_catalogForm == null || _catalogForm.IsDisposed)
            {
                _catalogForm = new CatalogForm();
                _catalogForm.SelectMode = true;
                _catalogForm.SelectCatalogNode += catalog_SelectCatalogNode;
            }
            _catalogForm.Show(this);
            _catalogForm.Activate();
        }

        private void catalog_SelectCatalogNode(object sender, EventArgs e)
        {
            // A selection that is not a catalog row is ignored, and the browser stays open.
            var nodeContentRow = _catalogForm.SelectedPos as CatalogDS.CatalogRow;
            if (nodeContentRow == null)
            {
                return;
            }

            SetCatalogItem(ConvertCatalogDataSetToCatalogItem(nodeContentRow));
            _catalogForm.Hide();
        }

        /// <summary>
        /// Copies the row together with its properties. Each property's enum values are taken from
        /// the cached catalog by Prop_Id and ordered by Enum_Value.
        /// </summary>
        private CatalogItem ConvertCatalogDataSetToCatalogItem(CatalogDS.CatalogRow catalogRow)
        {
            var item = new CatalogItem(catalogRow);
            var tenderPropertyRow = catalogRow.GetCatalog_PropRows();
            
            foreach (var row in tenderPropertyRow)
            {
                var tp = new PositionProperty(row.PropertiesRow, true);
                foreach (var propEnumRow in CatalogCashDS.CatalogDS.Properties_Enum.Select(string.Format("Prop_Id = {0}", tp.ID), "Enum_Value"))
                {
                    tp.Enums.Add(new PropertyEnum(propEnumRow));
                }

                item.Properties.Add(tp);
            }

            return item;
        }

        /// <summary>
        /// Only the OKDP browser calls this, so the type is forced to OKDP whatever the row
        /// carried.
        /// </summary>
        private void SetCatalogItem(CatalogItem item)
        {
            _catalogItem = item;
            if (_catalogItem != null)
            {
                _catalogItem.CatalogType = CatalogMetaType.OKDP;
            }
            RefreshCatalog();
        }

        private void DogovorPosForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_catalogForm != null)
            {
                _catalogForm.Dispose();
            }
        }

        /// <summary>
        /// The combo is Sorted, so item order follows the chosen display text, short or full.
        /// </summary>
        private void FillMeasureUnitsList()
        {
            measureUnitsComboBox.Items.Clear();
            measureUnitsComboBox.Items.AddRange(_measureUnits.ToArray());
            if (Parameters.Instance["UseShortOKEU"])
            {
                measureUnitsComboBox.DisplayMember = "RusName";
            }
            else
            {
                measureUnitsComboBox.DisplayMember = "FullName";
            }
        }

        /// <summary>
        /// Quantity is shown plain, while price and sum are shown as currency with two decimals.
        /// </summary>
        private void ResetNumericFields()
        {
            quantityTextBox.Text = _position.Quantity.ToString();
            priceTextBox.Text = _position.MaxPrice.ToString("C2");
            sumTextBox.Text = _position.Summ.ToString("C2");
        }

        /// <summary>
        /// Общая сумма позиции = Цена за единицу * Количество
        /// </summary>
        private void RefreshSumValue()
        {
            if (!_position.HasNumericAmount)
            {
                return;
            }

            // Skipped when there is no numeric amount, so the sum stays user-entered. Example:
            // price 12.50 × quantity 3 gives 37.50.
            _position.Summ = MathUtils.Round(_position.MaxPrice * _position.Quantity, 2);
            sumTextBox.Text = _position.Summ.ToString("C2");
        }

        /// <summary>
        /// Цена за единицу = Общая сумма позиции / Количество
        /// </summary>
        private void RefreshPriceValue()
        {
            // Guards division by zero; the price then stays unchanged.
            if (_position.Quantity == 0)
            {
                return;
            }

            // Reverse of RefreshSumValue, used when the sum is typed. Example: sum 100.00 /
            // quantity 3 gives 33.33, so 33.33 × 3 no longer gives back 100.00 exactly.
            _position.MaxPrice = MathUtils.Round(_position.Summ / _position.Quantity, 2);
            priceTextBox.Text = _position.MaxPrice.ToString("C2");
        }

        #region quantityTextBox events
        private void quantityTextBox_Enter(object sender, EventArgs e)
        {
            // On focus the formatted text is replaced by the raw value so it can be edited and
            // parsed; Leave restores the display form.
            quantityTextBox.Text = _position.Quantity.ToString();
            quantityTextBox.SelectAll();
        }

        private void quantityTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            char key = e.KeyChar;

            // Lets through digits, '.', ',' and control keys such as Backspace. Whether a
            // separator then parses depends on the current culture in TryParse.
            if (!char.IsDigit(key) && key != '\x2E' && key != '\x2C' && !char.IsControl(key))
            {
                e.Handled = true;
            }
        }

        private void quantityTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            decimal newValue;
            // Parsed on each key release. Unparsable or negative text leaves _position unchanged,
            // and Leave overwrites the box with the last accepted value.
            if (decimal.TryParse(quantityTextBox.Text.Trim(), out newValue) && newValue >= 0)
            {
                _position.Quantity = newValue;
                RefreshSumValue();
            }
        }
        
        private void quantityTextBox_Leave(object sender, EventArgs e)
        {
            quantityTextBox.Text = _position.Quantity.ToString();
        }
        #endregion

        #region priceTextBox events
        private void priceTextBox_Enter(object sender, EventArgs e)
        {
            // N2 has no currency symbol, so the text parses in KeyUp; C2 text would fail TryParse
            // with default styles.
            priceTextBox.Text = _position.MaxPrice.ToString("N2");
            priceTextBox.SelectAll();
        }

        private void priceTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            char key = e.KeyChar;

            if (!char.IsDigit(key) && key != '\x2E' && key != '\x2C' && !char.IsControl(key))
            {
                e.Handled = true;
            }
        }

        private void priceTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            decimal newValue;
            if (decimal.TryParse(priceTextBox.Text.Trim(), out newValue) && newValue >= 0)
            {
                // The price is rounded before the sum is recomputed, so 10.005 is stored as a
                // two-decimal value first.
                _position.MaxPrice = MathUtils.Round(newValue, 2);
                RefreshSumValue();
            }
        }

        private void priceTextBox_Leave(object sender, EventArgs e)
        {
            priceTextBox.Text = _position.MaxPrice.ToString("C2");
        }
        #endregion

        #region sumTextBox events
        private void sumTextBox_Enter(object sender, EventArgs e)
        {
            sumTextBox.Text = _position.Summ.ToString("N2");
            sumTextBox.SelectAll();
        }

        private void sumTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            char key = e.KeyChar;

            if (!char.IsDigit(key) && key != '\x2E' && key != '\x2C' && !char.IsControl(key))
            {
                e.Handled = true;
            }
        }

        private void sumTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            decimal newValue;
            if (decimal.TryParse(sumTextBox.Text.Trim(), out newValue) && newValue >= 0)
            {
                _position.Summ = MathUtils.Round(newValue, 2);
                // A typed sum drives the price, the opposite direction from quantity and price
                // edits.
                RefreshPriceValue();
            }
        }

        private void sumTextBox_Leave(object sender, EventArgs e)
        {
            sumTextBox.Text = _position.Summ.ToString("C2");
        }
        #endregion

        private bool PrepareForSaving()
        {
            var validationErrors = new List<string>();
            // Only an exactly empty name is rejected; a name of only spaces passes.
            if (nameTextBox.Text == string.Empty)
            {
                validationErrors.Add("Введите наименование позиции");
            }
            // Quantity is required only when the amount can be determined.
            if (_position.Quantity == decimal.Zero && _position.HasNumericAmount)
            {
                validationErrors.Add("Укажите количество");
            }

            if (validationErrors.Count > 0)
            {
                // All messages are shown together, one per line, with an empty caption.
                DisplayErrorMessage(string.Join(Environment.NewLine, validationErrors.ToArray()), "");
                return false;
            }

            // EnumName takes the displayed text, so it holds the short or full unit name depending
            // on UseShortOKEU. With no selection, the code is empty and the id is 0.
            _position.EnumName = measureUnitsComboBox.Text;
            _position.EnumCode = measureUnitsComboBox.SelectedItem != null ? ((MeasureUnit)(measureUnitsComboBox.SelectedItem)).Code : string.Empty;
            _position.EnumId = measureUnitsComboBox.SelectedItem != null ? ((MeasureUnit)(measureUnitsComboBox.SelectedItem)).Id : 0;
            _position.NamePos = nameTextBox.Text;
            _position.Date = datePicker.Value;

            if (_catalogItem != null)
            {
                _position.NodeId = _catalogItem.Id;
                _position.NodeCode = _catalogItem.Code;
                _position.NodeName = _catalogItem.Name;
                _position.IdenticalPlaceNamesCode = _catalogItem.IdenticalPlaceCode;
                // OKPD maps to Okpd2, and everything else to OkdpAndKpgz.
                _position.CatalogType = _catalogItem.CatalogType == CatalogMetaType.OKPD
                 ? (int)CatalogType.Okpd2
                 : (int)CatalogType.OkdpAndKpgz;
            }

            if (!_position.ForExecution)
            {
                _position.Characteristic = tbCharacteristic.Text;
            }

            return true;
        }

        private void DisplayErrorMessage(string text, string caption)
        {
            MessageBox.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void savePositionButton_Click(object sender, EventArgs e)
        {
            if (!PrepareForSaving())
            {
                return;
            }

            // Setting DialogResult closes a modally shown form. The close button returns Cancel
            // through its designer DialogResult.
            DialogResult = DialogResult.OK;
        }

        private void SetReadOnly()
        {
            // The OKDP browser also stays disabled on the IsValvatra system, even when the form is
            // editable.
            browseCatalogButton.Enabled = (!_readOnly) && !SystemUUID.IsValvatra;
            savePositionButton.Enabled = !_readOnly;
            priceTextBox.ReadOnly = sumTextBox.ReadOnly = quantityTextBox.ReadOnly = nameTextBox.ReadOnly = datePicker.ReadOnly = _readOnly;
            tbCharacteristic.ReadOnly = _readOnly;
            measureUnitsComboBox.Enabled = !_readOnly;
            bCatalogOkpd.Enabled = !_readOnly;
        }

        private void bCatalogOkpd_Click(object sender, EventArgs e)
        {

            // The current node is preselected only if the position is already OKPD; otherwise the
            // window opens with 0.
            var wnd_Catalog = new Wnd_Catalog(CatalogMetaType.OKPD, DogovorDate?.Year ?? DateTime.Now.Year)
            {
                OpenForFilter = false,
                SavedValue = Position.CatalogType == (int)CatalogType.Okpd2 ? Position.NodeId : 0
            };
            wnd_Catalog.ShowDialog();
            if (wnd_Catalog.DialogResult != true)
            {
                return;
            }
            else
            {
                // Reuses any existing item and overwrites it. IdenticalPlaceCode is reset to 0
                // because this window does not supply it.
                _catalogItem = _catalogItem ?? new CatalogItem();
                _catalogItem.Id = wnd_Catalog.SavedValue;
                _catalogItem.Code = wnd_Catalog.SavedCode;
                _catalogItem.Name = wnd_Catalog.SavedTextValue;
                _catalogItem.IdenticalPlaceCode = 0;
                _catalogItem.CatalogType = CatalogMetaType.OKPD;
            }
            RefreshCatalog();
        }

        private void RefreshCatalog()
        {
            if (_catalogItem != null)
            {
                if (_catalogItem.CatalogType == CatalogMetaType.OKPD)
                {
                    // Only one classifier is shown at a time, so the other box is reset to its
                    // placeholder. Id 0 means nothing is chosen; otherwise the text is "[code]
                    // name".
                    tbFullNameOkpd.Text = _catalogItem.Id != 0 ? $"[{_catalogItem.Code}] {_catalogItem.Name}" : "Группа ОКПД не выбрана";
                    groupTextBox.Text = "Группа ОКДП не выбрана";
                }
                else
                {
                    tbFullNameOkpd.Text = "Группа ОКПД не выбрана";
                    groupTextBox.Text = _catalogItem.Id != 0 ? $"[{_catalogItem.Code}] {_catalogItem.Name}" : "Группа ОКДП не выбрана";
                }
            }
        }

        private void cbHasNumericAmount_Click(object sender, EventArgs e)
        {
            _position.HasNumericAmount = cbHasNumericAmount.Checked;
            SetReadOnly();

            pQuantity.Visible = _position.HasNumericAmount;

            // Turning the amount off makes the whole sum the price. Example: sum 500.00 and
            // quantity 4 become quantity 0 and price 500.00.
            if (!_position.HasNumericAmount)
            {
                _position.Quantity = decimal.Zero;
                _position.MaxPrice = _position.Summ;
            }
            // With the amount off the quantity box is blanked rather than showing 0.
            quantityTextBox.Text = _position.HasNumericAmount ? _position.Quantity.ToString() : string.Empty;
            priceTextBox.Text = _position.MaxPrice.ToString("C2");
        }
    }
}
