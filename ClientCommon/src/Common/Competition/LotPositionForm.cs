/*
 * Edits one lot position in a dialog, keeping every change in a single LotPosition object that
 * callers read through Position. The group and OKVED buttons open WPF catalog windows, copy the
 * chosen code, id and name into the position, and then call SetCatalogItem, which adds the two
 * fixed properties if missing and rebinds the grid of additional properties. The quantity, price
 * and sum boxes write into the position on every key release: price and quantity recompute the
 * sum, and sum recomputes the price. Saving runs PrepareForSaving, which validates according to
 * Parameters flags and copies the name, unit and requirements text into the position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velvotra.DataSets;
using Velvotra.Messages;
using Velvotra.Messages.MeasureUnits;
using Velvotra.Security;
using Velvotra.Messages.Catalog;
using Velvotra.Common.WPF.Tools.InternalControls;

namespace Velvotra.Common.Competition
{
	public partial class LotPositionForm : Form
	{
		/// <summary>
		/// Returns the same instance the handlers mutate, so picker and key-handler changes are
		/// visible here even after the dialog is cancelled.
		/// </summary>
		public LotPosition Position { get { return _position; } }

		/// <summary>
		/// Passed as the ReadOnly flag to each TextForm opened for text editing.
		/// </summary>
		bool _readOnly;

		/// <summary>
		/// Source of the unit combo items; PrepareForSaving finds the selected unit here by
		/// FullName to get its id.
		/// </summary>
		List<MeasureUnit> _measureUnits;

		LotPosition _position;

		public LotPositionForm()
		{
			InitializeComponent();
			// Every handler writes into this one object.
			_position = new LotPosition();
		}

		public LotPositionForm(IEnumerable<MeasureUnit> measureUnits)
			: this()
		{
			// The sequence is copied into a new list, so later changes to the caller's collection
			// do not affect lookups.
			_measureUnits = new List<MeasureUnit>(measureUnits);
			LoadData();
		}

		void LoadData()
		{
			FillMeasureUnitsList();
		}

		private void FillMeasureUnitsList()
		{
			measureUnitsComboBox.Items.Clear();
			// Only FullName strings go into the combo, and the combo is Sorted, so item order
			// differs from list order; saving therefore matches units by text, not by index.
			measureUnitsComboBox.Items.AddRange(_measureUnits.Select(unit => unit.FullName).ToArray());
		}

		private void savePositionButton_Click(object sender, EventArgs e)
		{
			// savePositionButton has DialogResult OK, so the form would close after this handler;
			// resetting to None on failed validation keeps it open.
			if (!PrepareForSaving())
			{
				DialogResult = DialogResult.None;
				return;
			}
		}

		private void browseCatalogButton_Click(object sender, EventArgs e)
		{
			try
			{
				// Passes the current node id (0 when unset) and code as the window's saved values.
				Wnd_Catalog winCatalog = new Wnd_Catalog(CatalogMetaType.Simple, null, true, null)
				{
					SavedValue = _position.NodeId ?? 0,
					SavedCode = _position.Code,
					OpenForFilter = false
				};
				if (((System.Windows.Window)winCatalog).ShowDialog() == true)
				{
					CatalogItem catalogItem = new CatalogItem()
					{
						CatalogType = CatalogMetaType.Simple,
						Code = winCatalog.SavedCode,
						Name = winCatalog.SavedTextValue
					};
					SetCatalogItem(catalogItem);
					// CatalogType records whichever picker ran last; choosing an OKVED code
					// afterwards overwrites it.
					_position.CatalogType = (int)CatalogMetaType.Simple;
					_position.Code = winCatalog.SavedCode;
					_position.NodeId = winCatalog.SavedValue;
					_position.NodeName = winCatalog.SavedTextValue;
				}
			}
			catch { }
		}

		private void browseOKBEDButton_Click(object sender, EventArgs e)
		{
			try
			{
				// Same flow as the group picker, but over the OKVED catalog and the position's
				// OKVED fields.
				Wnd_Catalog winCatalog = new Wnd_Catalog(CatalogMetaType.OKVED, null, true, null)
				{
					SavedValue = _position.OKVEDId ?? 0,
					SavedCode = _position.CodeOKVED,
					OpenForFilter = false
				};
				if (((System.Windows.Window)winCatalog).ShowDialog() == true)
				{
					CatalogItem catalogItem = new CatalogItem()
					{
						CatalogType = CatalogMetaType.OKVED,
						Code = winCatalog.SavedCode,
						Name = winCatalog.SavedTextValue
					};
					SetCatalogItem(catalogItem);
					_position.CatalogType = (int)CatalogMetaType.OKVED;
					_position.CodeOKVED = winCatalog.SavedCode;
					_position.OKVEDId = winCatalog.SavedValue;
					_position.OKVEDName = winCatalog.SavedTextValue;
				}
			}
			catch { }
		}

		/// <summary>
		/// Main and Simple items update the group text and group; OKVED items update the OKVED
		/// text. Null resets only the group text. In every case the fixed properties are ensured
		/// and the grid is rebuilt.
		/// </summary>
		void SetCatalogItem(CatalogItem item)
		{
			if (item != null)
			{
				if (item.CatalogType == CatalogMetaType.Main || item.CatalogType == CatalogMetaType.Simple)
				{
					groupNameRichTextBox.Text = item.Name;
					_position.SetCatalogGroup(item);
				}
				if (item.CatalogType == CatalogMetaType.OKVED)
				{
					OKBEDrichTextBox.Text = item.Name;
					_position.SetOKVED(item);
				}
			}
			else
			{
				groupNameRichTextBox.Text = "Группа не выбрана";
				// RichTextBox alignment applies to the selection, so the whole text is selected,
				// centred, then deselected.
				groupNameRichTextBox.SelectAll();
				groupNameRichTextBox.SelectionAlignment = HorizontalAlignment.Center;
				groupNameRichTextBox.DeselectAll();
			}
			PrepareOmnipresentProperties();
			SetUpAdditionalProperties();
		}

		/// <summary>
		/// Adds each fixed property only when no property with its ID exists, so repeated calls
		/// never add duplicates.
		/// </summary>
		void PrepareOmnipresentProperties()
		{
			if (!_position.Properties.Any(prop => prop.ID == PositionProperty.MEASURE_UNITS_PROPERTY_ID))
			{
				_position.Properties.Add(new PositionProperty(PositionProperty.MEASURE_UNITS_PROPERTY_ID, "Единица измерения", "E", null));
			}
			if (!_position.Properties.Any(prop => prop.ID == PositionProperty.CHARACTERISTICS_PROPERTY_ID))
			{
				_position.Properties.Add(new PositionProperty(PositionProperty.CHARACTERISTICS_PROPERTY_ID, "Требования к товарам (работам, услугам)", "S", null));
			}
		}

		CatalogItem ConvertCatalogDataSetToCatalogItem(CatalogDS.CatalogRow catalogRow)
		{
			var catalogItem = new CatalogItem(catalogRow);
			// Each linked property row becomes a PositionProperty whose enum values come from the
			// cached Properties_Enum table, filtered by Prop_Id and sorted by Enum_Value.
			foreach (var catalog2PropRow in catalogRow.GetCatalog_PropRows())
			{
				var positionProperty = new PositionProperty(catalog2PropRow.PropertiesRow, true);
				foreach (var enumRow in CatalogCashDS.CatalogDS.Properties_Enum.Select(
						string.Format("Prop_Id = {0}", positionProperty.ID), @"Enum_Value"))
				{
					positionProperty.Enums.Add(new PropertyEnum(enumRow));
				}
				catalogItem.Properties.Add(positionProperty);
			}
			return catalogItem;
		}

		void SetUpAdditionalProperties()
		{
			// The grid shows every property except the two fixed ones, which are edited through
			// the combo and the requirements tab.
			List<PositionProperty> additionalProperties = _position.Properties.Where(prop =>
				prop.ID != PositionProperty.MEASURE_UNITS_PROPERTY_ID &&
				prop.ID != PositionProperty.CHARACTERISTICS_PROPERTY_ID).ToList();
			if (additionalProperties.Count == 0)
			{
				// With nothing to show, the binding is cleared and the tab is hidden; the tab is
				// added back when a later item brings properties.
				positionPropertiesGrid.DataSource = null;
				if (propertiesTabControl.TabPages.Contains(additionalPropertiesTabPage))
				{
					propertiesTabControl.TabPages.Remove(additionalPropertiesTabPage);
				}
				return;
			}
			if (!propertiesTabControl.TabPages.Contains(additionalPropertiesTabPage))
			{
				propertiesTabControl.TabPages.Add(additionalPropertiesTabPage);
			}
			// The list is a new copy, but its items are the same PositionProperty objects held by
			// the position, so value edits in the grid reach the position.
			positionPropertiesGrid.DataSource = new System.ComponentModel.BindingList<PositionProperty>(additionalProperties);
		}

		/// <summary>
		/// Collects every error first and shows them in one message. Name, unit and requirements
		/// are written only on success, but the catalog fields below are cleared whenever their
		/// flag is off, even if validation then fails.
		/// </summary>
		private bool PrepareForSaving()
		{
			var errorsList = new System.Collections.Generic.List<string>();

			if (Parameters.Instance["UseCatalogForPos"])
			{
				if (!_position.NodeId.HasValue)
					errorsList.Add("Укажите группу позиции");
			}
			else
			{
				// With catalog use off, group fields are zeroed on each save attempt, whatever a
				// picker set earlier.
				_position.NodeId = 0;
				_position.NodeName = string.Empty;
				_position.Code = string.Empty;
			}
			if (Parameters.Instance["UseCatalogOKVEDForLotPos"])
			{
				if (!_position.OKVEDId.HasValue)
					errorsList.Add("Укажите вид деятельности по ОКВЭД");
				// A measure unit is required only under the OKVED flag.
				if (measureUnitsComboBox.SelectedItem == null)
					errorsList.Add("Укажите единицу измерения");
			}
			else
			{
				_position.OKVEDId = 0;
				_position.OKVEDName = string.Empty;
				_position.CodeOKVED = string.Empty;
			}
			if (nameTextBox.Text == string.Empty)
				errorsList.Add("Введите наименование позиции");
			// Quantity is checked only when this flag is true, and the check reads the position's
			// stored Quantity, not the box text.
			if (Parameters.Instance["IgnoreCheckPositionParameters"] && _position.Quantity == 0)
				errorsList.Add("Укажите количество");

			if (errorsList.Count > 0)
			{
				DisplayErrorMessage(string.Join(Environment.NewLine, errorsList.ToArray()), "");
				return false;
			}

			// The first unit whose FullName equals the combo text wins; with no match, EnumOKEUId
			// keeps its previous value.
			var selectedUnit = _measureUnits.FirstOrDefault(item => item.FullName == measureUnitsComboBox.Text);
			if (selectedUnit != null)
				_position.EnumOKEUId = selectedUnit.Id;
			// First requires the fixed properties, which PrepareOmnipresentProperties ensures.
			PrepareOmnipresentProperties();
			// Stores the unit's display text, not its id.
			_position.Properties.First(prop => prop.ID == PositionProperty.MEASURE_UNITS_PROPERTY_ID).Value = measureUnitsComboBox.Text;

			_position.Properties.First(prop => prop.ID == PositionProperty.CHARACTERISTICS_PROPERTY_ID).Value = characteristicsTextBox.Text;
			_position.Name = nameTextBox.Text;

			return true;
		}

		void DisplayErrorMessage(string text, string caption)
		{
			MessageBox.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void changeCustomerButton_Click(object sender, EventArgs e)
		{
			var selectedCustomer = SelectCustomer();
			if (selectedCustomer == null)
				return;
			_position.RecipientId = selectedCustomer.Cust_Id;
			// Uses FullName when it is neither null nor empty, otherwise Cust_Name.
			_position.RecipientName = !selectedCustomer.IsFullNameNull() && !string.IsNullOrEmpty(selectedCustomer.FullName) ? selectedCustomer.FullName : selectedCustomer.Cust_Name;
			customerLabel.Text = _position.RecipientName;
		}

		CustomerDetailDS.CustomerRow SelectCustomer()
		{
			using (CustomerDirForm customerForm = new CustomerDirForm("Выбор владельца заявки:"))
			{
				customerForm.AllowSelect = true;
				// When this permission is set, adding customers is disabled and the list is
				// limited to the current client's customer as parent.
				bool restrictedAccess = PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"];
				customerForm.AllowAdd = !restrictedAccess;
				if (restrictedAccess)
				{
					customerForm.ParentCustomer = GlobalClientInfo.CustomerId;
				}
				customerForm.CustId = GlobalClientInfo.CustomerId;
				if (customerForm.ShowDialog() == DialogResult.OK)
				{
					return customerForm.SelectedCustomer;
				}
				return null;
			}
		}

		void RefreshSumValue()
		{
			// E.g. price 12.50 × quantity 4 gives Sum 50.00, shown in the current culture's
			// currency format with two decimals.
			_position.Sum = _position.Price * _position.Quantity;
			sumTextBox.Text = _position.Sum.ToString("C2");
		}

		void RefreshPriceValue()
		{
			// Skips at zero quantity to avoid a division by zero. E.g. sum 100 over quantity 3
			// stores 33.333…, but the box shows 33.33.
			if (_position.Quantity == 0)
				return;

			_position.Price = _position.Sum / _position.Quantity;
			priceTextBox.Text = _position.Price.ToString("C2");
		}

		private void numericKeyPress(object sender, KeyPressEventArgs e)
		{
			char keyChar = e.KeyChar;
			// Allows digits, both decimal separators and control keys such as backspace. Text like
			// "1.2.3" can still get through, so the KeyUp handlers use TryParse and ignore text
			// that does not parse.
			if (!char.IsDigit(keyChar)
				&& keyChar != '.'
				&& keyChar != ','
				&& !char.IsControl(keyChar))
			{
				e.Handled = true;
			}
		}

		private void quantityTextBox_Enter(object sender, EventArgs e)
		{
			// Quantity is shown unformatted both on entering and on leaving, unlike price and sum.
			quantityTextBox.Text = _position.Quantity.ToString();
			quantityTextBox.SelectAll();
		}

		private void quantityTextBox_Leave(object sender, EventArgs e)
		{
			quantityTextBox.Text = _position.Quantity.ToString();
		}

		private void quantityTextBox_KeyUp(object sender, KeyEventArgs e)
		{
			decimal newQuantity;
			// Unparsable or negative text leaves the position unchanged; each valid keystroke
			// recomputes the sum.
			if (decimal.TryParse(quantityTextBox.Text.Trim(), out newQuantity) && newQuantity >= 0)
			{
				_position.Quantity = newQuantity;
				RefreshSumValue();
			}
		}

		private void priceTextBox_Enter(object sender, EventArgs e)
		{
			// On entry the box shows a plain N2 number, which TryParse can read; on leaving it
			// shows C2 currency text.
			priceTextBox.Text = _position.Price.ToString("N2");
			priceTextBox.SelectAll();
		}

		private void priceTextBox_Leave(object sender, EventArgs e)
		{
			priceTextBox.Text = _position.Price.ToString("C2");
		}

		private void priceTextBox_KeyUp(object sender, KeyEventArgs e)
		{
			decimal newPrice;
			if (decimal.TryParse(priceTextBox.Text.Trim(), out newPrice) && newPrice >= 0)
			{
				_position.Price = newPrice;
				RefreshSumValue();
			}
		}

		private void sumTextBox_Enter(object sender, EventArgs e)
		{
			sumTextBox.Text = _position.Sum.ToString("N2");
			sumTextBox.SelectAll();
		}

		private void sumTextBox_Leave(object sender, EventArgs e)
		{
			sumTextBox.Text = _position.Sum.ToString("C2");
		}

		private void sumTextBox_KeyUp(object sender, KeyEventArgs e)
		{
			decimal newSum;
			// Editing the sum changes the price and leaves quantity fixed.
			if (decimal.TryParse(sumTextBox.Text.Trim(), out newSum) && newSum >= 0)
			{
				_position.Sum = newSum;
				RefreshPriceValue();
			}
		}

		private void positionPropertiesGrid_CurrentCellChanged(object sender, EventArgs e)
		{
			var row = positionPropertiesGrid.CurrentRow;
			if (row == null)
				return;

			var prop = (PositionProperty)row.DataBoundItem;
			// The window editor is enabled only for rows whose type is "S".
			editAddtionalPropButton.Enabled = prop.Type == "S";
		}

		private void positionPropertiesGrid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
		{
			positionPropertiesGrid.SuspendLayout();
			foreach (DataGridViewRow row in positionPropertiesGrid.Rows)
			{
				var prop = (PositionProperty)row.DataBoundItem;
				// Each "E" row gets a combo box cell with its enum values, or a single empty item
				// when it has none, replacing the text cell after every binding.
				if (prop.Type == "E")
				{
					DataGridViewComboBoxCell enumCell = new DataGridViewComboBoxCell();
					if (prop.Enums.Count > 0)
						enumCell.Items.AddRange(prop.Enums.Select(penum => penum.Value).ToArray());
					else
						enumCell.Items.Add(string.Empty);
					row.Cells[positionPropertyValueColumn.Index] = enumCell;
				}
			}
			positionPropertiesGrid.ResumeLayout();
		}

		private void LotPositionForm_Load(object sender, EventArgs e)
		{
			// Turns off column generation, so only the designer's Name and Value columns are
			// shown.
			positionPropertiesGrid.AutoGenerateColumns = false;
		}

		private void editAddtionalPropButton_Click(object sender, EventArgs e)
		{
			var row = positionPropertiesGrid.CurrentRow;
			if (row == null)
				return;

			var prop = (PositionProperty)row.DataBoundItem;
			if (prop.Type != "S")
				return;

			using (var textFrom = new TextForm())
			{
				textFrom.StartPosition = FormStartPosition.CenterParent;
				textFrom.TextValue = prop.Value;
				textFrom.FormCaption = string.Format("Редактирование характеристики\"{0}\"", prop.Name);
				textFrom.ReadOnly = _readOnly;
				if (textFrom.ShowDialog(this) == DialogResult.OK)
				{
					prop.Value = textFrom.TextValue;
					// Refresh repaints the grid so the new value appears.
					positionPropertiesGrid.Refresh();
				}
			}
		}

		private void editCharsButton_Click(object sender, EventArgs e)
		{
			using (var textFrom = new TextForm())
			{
				textFrom.StartPosition = FormStartPosition.CenterParent;
				textFrom.TextValue = characteristicsTextBox.Text;
				textFrom.FormCaption = "Редактирование требований к товарам (работам, услугам)";
				textFrom.ReadOnly = _readOnly;
				if (textFrom.ShowDialog(this) == DialogResult.OK)
				{
					// Only the text box changes here; PrepareForSaving copies this text into the
					// requirements property on save.
					characteristicsTextBox.Text = textFrom.TextValue;
				}
			}
		}
	}
}
