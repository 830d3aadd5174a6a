/*
 * Adds or edits one order position. The position holds a name, catalog group, quantity, unit,
 * price, sum, requirements text, extra typed properties and price substantiation sources, all kept
 * in the OrderPosition held in _position. The first constructor sets up add mode; the second
 * chains to it and switches to edit mode for a given row and position. OrderPositionForm_Load then
 * either fills the controls from that position or calls Reset to start a blank one. Numeric fields
 * write into _position on every key release, while name, unit, requirements and substantiation
 * text are copied only in PrepareForSaving. Saving hands the position to the owning OrderEditForm
 * through SavePosition or AddPosition; in add mode the form stays open and Reset starts a fresh
 * position for the next entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.IO;

using System.Windows.Forms;

using Velvotra.DataSets;
using Order_PosRow = Velvotra.DataSets.OrderDS.Order_PosRow;

using Velvotra.Messages;
using Velvotra.Messages.Orders;
using Velvotra.Messages.Catalog;
using Velvotra.Messages.MeasureUnits;

using Velvotra.Security;
using Velvotra.Common.Properties;

namespace Velvotra.Common
{
    public partial class OrderPositionForm : Form
    {
        /// <summary>
        /// Set once in the constructor; when false the name box is disabled, and choosing a catalog
        /// group writes the group's name into it instead.
        /// </summary>
        private readonly bool _positionNameEditingEnabled;
        /// <summary>
        /// True only when built with the editing constructor; it decides in Load whether to fill
        /// from _position or call Reset, and on save whether SavePosition or AddPosition is called.
        /// </summary>
        private bool _editingMode;

        /// <summary>
        /// When true, Load locks the controls through SetReadOnlyMode and every text editor dialog
        /// opens read-only.
        /// </summary>
        private bool _readOnly;

        private OrderEditForm _orderForm;

        /// <summary>
        /// Copied into a list at construction; FillMeasureUnitsList rebuilds the combo box items
        /// from it each time it runs.
        /// </summary>
        private List<MeasureUnit> _measureUnits;

        /// <summary>
        /// Last group chosen from the catalog; in add mode it survives Reset and is reapplied to
        /// the new position when the keep-group check box is checked.
        /// </summary>
        private CatalogItem _catalogItem;

        private bool _useCatalog;

        /// <summary>
        /// One non-modal catalog window reused across clicks: created on demand, hidden after a
        /// pick and disposed when this form closes.
        /// </summary>
        private CatalogForm _catalogForm;

        /// <summary>
        /// The position being edited; Reset replaces it with a new object, so a position already
        /// passed to AddPosition is not changed afterwards.
        /// </summary>
        private OrderPosition _position;
        /// <summary>
        /// Passed back unchanged to SavePosition in edit mode; null in add mode.
        /// </summary>
        private Order_PosRow _positionRow;

        /// <summary>
        /// Создание
        /// </summary>
        public OrderPositionForm(OrderEditForm orderForm, IEnumerable<MeasureUnit> measureUnits, bool useCatalog)
        {
            _orderForm = orderForm;
            _measureUnits = new List<MeasureUnit>(measureUnits);
            _useCatalog = useCatalog;

            // Computed before InitializeComponent but applied to nameTextBox only after the
            // controls exist.
            _positionNameEditingEnabled = PermissionSet.LocalPermissions["Order", "ChangePositionName"] || Parameters.Instance["UsePosName"];

            InitializeComponent();

            // Without this the grid would add a column for every public property of
            // PositionProperty; only the two designer columns bound to Name and Value are wanted.
            positionPropertiesGrid.AutoGenerateColumns = false;

            groupPanel.Visible = _useCatalog;

            nameTextBox.Enabled = _positionNameEditingEnabled;

            // The tab comes from the designer layout and is removed here when the parameter is
            // off; nothing adds it back later.
            if (!Parameters.Instance["UsePositionSubstantiation"])
            {
                positionsTabControl.TabPages.Remove(substantiationsTabPage);
            }

            // An optional setting row overrides the requirements tab caption; with no matching row
            // the designer text stays.
            var rows = Settings.SettingsTable.Select("ParametrName = 'PositionCharacteristicsTabHeader'");

            if (rows.Length > 0)
            {
                characteristicsTabPage.Text = rows[0]["ParametrValue"].ToString();
            }
        }

        /// <summary>
        /// Редактирование
        /// </summary>
        public OrderPositionForm(OrderEditForm orderForm, IEnumerable<MeasureUnit> measureUnits, bool useCatalog, Order_PosRow positionRow, OrderPosition position, bool readOnly)
            : this(orderForm, measureUnits, useCatalog)
        {
            // Runs after the chained constructor, so the controls already exist; keeping a group
            // between entries only applies in add mode.
            this.savePreviousGroupCheckBox.Visible = false;

            _positionRow = positionRow;
            _position = position;

            _editingMode = true;

            _readOnly = readOnly;

            if (!readOnly)
            {
                cancelButton.Text = "Отменить";
            }
        }

        /// <summary>
        /// Both constructors have stored their fields by now, so the mode flags are final here.
        /// </summary>
        private void OrderPositionForm_Load(object sender, EventArgs e)
        {
            if (_editingMode)
            {
                FillFormFromPosition();

                if (_readOnly)
                    SetReadOnlyMode();
            }
            else
                Reset();
        }

        /// <summary>
        /// A fresh OrderPosition replaces _position, then the group is either reapplied from
        /// _catalogItem or cleared, which also rebuilds the fixed and additional properties for the
        /// new object. The numeric boxes are then filled from the new position so text and model
        /// agree.
        /// </summary>
        private void Reset()
        {
            _position = new OrderPosition();

            // Before any group has been picked _catalogItem is null, so this behaves like the else
            // branch.
            if (savePreviousGroupCheckBox.Checked)
            {
                SetCatalogItem(_catalogItem);
            }
            else
            {
                SetCatalogItem(null);
            }

            nameTextBox.Text = "";

            measureUnitsComboBox.Text = string.Empty;

            FillMeasureUnitsList();

            characteristicsTextBox.Text = string.Empty;

            ResetNumericFields();

            substantiationTextBox.Text = string.Empty;
            substantiationSourcesListView.Items.Clear();
        }

        /// <summary>
        /// With UseShortOKEU the short names are listed and empty ones dropped; otherwise full
        /// names are listed as they are. The box is a sorted drop-down list, so only these strings
        /// can be selected, and edit mode matches the stored unit text against them.
        /// </summary>
        private void FillMeasureUnitsList()
        {
            measureUnitsComboBox.Items.Clear();
            measureUnitsComboBox.Items.AddRange(
                Parameters.Instance["UseShortOKEU"]
                ? _measureUnits.Select((unit) => unit.RusName).Where((str) => !string.IsNullOrEmpty(str)).ToArray()
                : _measureUnits.Select((unit) => unit.FullName).ToArray());
        }

        /// <summary>
        /// Quantity is shown plain, while price and sum use currency format; the Enter handlers
        /// switch to plain numbers before typing.
        /// </summary>
        private void ResetNumericFields()
        {
            quantityTextBox.Text = _position.Quantity.ToString();
            priceTextBox.Text = _position.Price.ToString("C");
            sumTextBox.Text = _position.Sum.ToString("C");
        }

        /// <summary>
        /// PrepareOmnipresentProperties runs before the two First calls so that they find the unit
        /// and requirements properties even when the position arrived without them; First would
        /// throw otherwise.
        /// </summary>
        private  void FillFormFromPosition()
        {
            groupNameRichTextBox.Text = _position.NodeName;
            nameTextBox.Text = _position.Name;

            PrepareOmnipresentProperties();

            FillMeasureUnitsList();

            measureUnitsComboBox.SelectedItem = _position.Properties.First((prop) => prop.ID == PositionProperty.MEASURE_UNITS_PROPERTY_ID).Value;
            characteristicsTextBox.Text = _position.Properties.First((prop) => prop.ID == PositionProperty.CHARACTERISTICS_PROPERTY_ID).Value;

            SetUpAdditionalProperties();

            ResetNumericFields();

            substantiationTextBox.Text = _position.SubstantiationText;
            RefreshSubstantiationList();
        }

        /// <summary>
        /// Rebuilds the list from _position.Substantiations, skipping sources in the Deleted state.
        /// Each item's Tag holds its source object, which the open and delete handlers read back.
        /// The text prefers the alias and falls back to the file name or URL, while the tooltip
        /// always shows the file name or URL.
        /// </summary>
        private void RefreshSubstantiationList()
        {
            substantiationSourcesListView.Items.Clear();

            foreach (SubstantiationSourceMessage source in
                _position.Substantiations.Where((s) => s.State != UnitState.Deleted))
            {
                var item = new ListViewItem();

                if (source.IsFile)
                {
                    item.Text = string.IsNullOrEmpty(source.Alias) ? source.UserFileName : source.Alias;
                    item.ToolTipText = source.UserFileName;
                }
                else
                {
                    item.Text = string.IsNullOrEmpty(source.Alias) ? source.Url : source.Alias;
                    item.ToolTipText = source.Url;
                }

                item.Tag = source;

                substantiationSourcesListView.Items.Add(item);
            }
        }

        #region Catalog

        /// <summary>
        /// A non-null item has its name shown and is applied to _position; its name is also copied
        /// into the position name when names can't be edited. Null only resets and centres the
        /// caption, leaving the position's group as it is. Both paths then ensure the fixed
        /// properties and rebuild the additional properties tab.
        /// </summary>
        private void SetCatalogItem(CatalogItem item)
        {
            _catalogItem = item;

            if (_catalogItem != null)
            {
                groupNameRichTextBox.Text = _catalogItem.Name;

                if (!_positionNameEditingEnabled)
                {
                    nameTextBox.Text = _catalogItem.Name;
                }

                _position.SetCatalogGroup(_catalogItem);
            }
            else
            {
                groupNameRichTextBox.Text = "Группа не выбрана";

                // Alignment applies to the selected text, so all text is selected, aligned and
                // then deselected.
                groupNameRichTextBox.SelectAll();
                groupNameRichTextBox.SelectionAlignment = HorizontalAlignment.Center;
                groupNameRichTextBox.DeselectAll();
            }

            PrepareOmnipresentProperties();
            SetUpAdditionalProperties();
        }

        /// <summary>
        /// Adds the unit and requirements properties only when missing, so repeated calls create no
        /// duplicates; the First calls elsewhere rely on both being present.
        /// </summary>
        private void PrepareOmnipresentProperties()
        {
            if (!_position.Properties.Any((prop) => prop.ID == PositionProperty.MEASURE_UNITS_PROPERTY_ID))
            {
                _position.Properties.Add(new PositionProperty(PositionProperty.MEASURE_UNITS_PROPERTY_ID, "Единица измерения", "E"));
            }

            if (!_position.Properties.Any((prop) => prop.ID == PositionProperty.CHARACTERISTICS_PROPERTY_ID))
            {
                _position.Properties.Add(new PositionProperty(PositionProperty.CHARACTERISTICS_PROPERTY_ID, "Требования к товарам (работам, услугам)", "S"));
            }
        }

        /// <summary>
        /// The grid lists every property except the two fixed ones, which have their own controls.
        /// With none left, the tab is removed; otherwise it is added back if absent. The grid is
        /// then bound to a new BindingList over the filtered list, whose items are the same
        /// PositionProperty objects held by _position, so grid edits change the position directly.
        /// </summary>
        private void SetUpAdditionalProperties()
        {
            var table = _position.Properties.Where((prop) => (prop.ID != PositionProperty.MEASURE_UNITS_PROPERTY_ID) && (prop.ID != PositionProperty.CHARACTERISTICS_PROPERTY_ID)).ToList();
            if (table.Count == 0)
            {
                positionPropertiesGrid.DataSource = null;

                if (positionsTabControl.TabPages.Contains(additionalPropertiesTabPage))
                {
                    positionsTabControl.TabPages.Remove(additionalPropertiesTabPage);
                }
            }
            else
            {
                if (!positionsTabControl.TabPages.Contains(additionalPropertiesTabPage))
                {
                    positionsTabControl.TabPages.Add(additionalPropertiesTabPage);
                }

                positionPropertiesGrid.DataSource = new BindingList<PositionProperty>(table);
            }
        }

        #endregion

        /// <summary>
        /// Called from Load after the fields are filled; the selection handler also keeps the
        /// source delete button off while _readOnly is set.
        /// </summary>
        private void SetReadOnlyMode()
        {
            browseCatalogButton.Visible = false;
            nameTextBox.ReadOnly = true;
            quantityTextBox.ReadOnly = true;
            measureUnitsComboBox.Enabled = false;
            priceTextBox.ReadOnly = true;
            sumTextBox.ReadOnly = true;
            characteristicsTextBox.ReadOnly = true;
            positionPropertiesGrid.ReadOnly = true;

            substantiationTextBox.ReadOnly = true;
            addSourceButton.Enabled = false;
            deleteSourceButton.Enabled = false;

            savePositionButton.Visible = false;
        }

        /// <summary>
        /// A closed catalog window is disposed, so a new one is created and subscribed; an existing
        /// one is only shown and brought forward, keeping a single subscription.
        /// </summary>
        private void browseCatalogButton_Click(object sender, EventArgs e)
        {
            if (_catalogForm == null || _catalogForm.IsDisposed)
            {
                _catalogForm = new CatalogForm();

                _catalogForm.SelectMode = true;
                _catalogForm.SelectCatalogNode += new EventHandler(catalog_SelectCatalogNode);
            }

            _catalogForm.Show();
            _catalogForm.Activate();
        }

        /// <summary>
        /// The text comes back only on OK, and in read-only mode the dialog is opened read-only.
        /// </summary>
        private void editCharsButton_Click(object sender, EventArgs e)
        {
            using (var form = new TextForm())
            {
                form.StartPosition = FormStartPosition.CenterParent;

                form.TextValue =
                characteristicsTextBox.Text;

                form.FormCaption =
                    "Редактирование требований к товарам (работам, услугам)";

                form.ReadOnly = _readOnly;

                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    characteristicsTextBox.Text =
                    form.TextValue;
                }
            }
        }

        /// <summary>
        /// Only properties of type S are edited in the dialog; others return silently. The value is
        /// written straight into the bound PositionProperty, and Refresh redraws the grid to show
        /// it.
        /// </summary>
        private void editAddtionalPropButton_Click(object sender, EventArgs e)
        {
            DataGridViewRow row = positionPropertiesGrid.CurrentRow;

            if (row == null)
            {
                return;
            }

            var prop = (PositionProperty)row.DataBoundItem;

            if (prop.Type != "S")
            {
                return;
            }

            using (var form = new TextForm())
            {
                form.StartPosition = FormStartPosition.CenterParent;

                form.TextValue = prop.Value;
                        
                form.FormCaption = string.Format("Редактирование характеристики\"{0}\"",
                    prop.Name);

                form.ReadOnly = _readOnly;

                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    prop.Value = form.TextValue;
                    positionPropertiesGrid.Refresh();
                }
            }
        }

        /// <summary>
        /// Same pattern as editCharsButton_Click, applied to the substantiation text box.
        /// </summary>
        private void editSubstantiationRatesButton_Click(object sender, EventArgs e)
        {
            using (var form = new TextForm())
            {
                form.StartPosition = FormStartPosition.CenterParent;

                form.TextValue =
                    substantiationTextBox.Text;

                form.FormCaption =
                    "Редактирование обоснования цены";

                form.ReadOnly = _readOnly;

                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    substantiationTextBox.Text = form.TextValue;
                }
            }
        }

        /// <summary>
        /// Keeps the dialog button in step with the current row: it is enabled only for properties
        /// of type S.
        /// </summary>
        private void positionPropertiesGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            DataGridViewRow row = positionPropertiesGrid.CurrentRow;

            if (row == null)
            {
                return;
            }

            var prop = (PositionProperty)row.DataBoundItem;
            editAddtionalPropButton.Enabled = (prop.Type == "S");
        }

        /// <summary>
        /// Raised by the catalog window. A null selection is ignored and the window stays open;
        /// otherwise the row is converted and applied, and the window is hidden so it can be shown
        /// again.
        /// </summary>
        private void catalog_SelectCatalogNode(object sender, EventArgs e)
        {
            Velvotra.DataSets.CatalogDS.CatalogRow catalogRow = (Velvotra.DataSets.CatalogDS.CatalogRow)_catalogForm.SelectedPos;
            if (catalogRow == null)
            {
                return;
            }

            SetCatalogItem(ConvertCatalogDataSetToCatalogItem(catalogRow));

            _catalogForm.Hide();
        }

        /// <summary>
        /// Builds a CatalogItem from the row and, for each linked property row, a PositionProperty
        /// whose enum values come from the cached Properties_Enum table, selected by Prop_Id and
        /// sorted by Enum_Value. For a property with ID 7, the filter is Prop_Id = 7.
        /// </summary>
        private CatalogItem ConvertCatalogDataSetToCatalogItem(Velvotra.DataSets.CatalogDS.CatalogRow catalogRow)
        {
            CatalogItem item = new CatalogItem(catalogRow);

            foreach (Velvotra.DataSets.CatalogDS.Catalog_PropRow catProp in catalogRow.GetCatalog_PropRows())
            {
                PositionProperty prop = new PositionProperty(catProp.PropertiesRow, true);

                DataRow[] rows = Velvotra.Common.CatalogCashDS.CatalogDS.Properties_Enum.Select(
                    string.Format("Prop_Id = {0}", prop.ID), "Enum_Value");
                
                foreach (DataRow row in rows)
                {
                    prop.Enums.Add(new PropertyEnum(row));
                }
                
                item.Properties.Add(prop);
            }

            return item; 
        }

        /// <summary>
        /// The catalog window is created here without an owner, so it is disposed explicitly when
        /// this form closes.
        /// </summary>
        private void OrderPositionAddForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_catalogForm != null)
            {
                _catalogForm.Dispose();
            }
        }

        /// <summary>
        /// Without a catalog, the group fields are set to 0 and empty strings before any check. A
        /// name and a non-zero quantity are required, plus a group when the catalog is used. All
        /// messages appear together in one box, and nothing is copied on failure. Quantity is
        /// checked on the model, which the key handlers keep current.
        /// </summary>
        private bool PrepareForSaving()
        {
            var validationErrors = new List<string>();

            if (_useCatalog)
            {
                if (!_position.NodeId.HasValue)
                {
                    validationErrors.Add("Укажите группу позиции");
                }
            }
            else
            {
                _position.NodeId = 0;
                _position.NodeName = string.Empty;
                _position.Code = string.Empty;
            }

            if (nameTextBox.Text == string.Empty)
            {
                validationErrors.Add("Введите наименование позиции");
            }

            if (_position.Quantity == 0)
            {
                validationErrors.Add("Укажите количество");
            }

            if (validationErrors.Count > 0)
            {
                DisplayErrorMessage(string.Join(Environment.NewLine, validationErrors.ToArray()), "");

                return false;
            }

            // Unit, requirements, name and substantiation text reach the position only here;
            // numeric fields and grid values were already written while editing.
            _position.Properties.First((prop) => prop.ID == PositionProperty.MEASURE_UNITS_PROPERTY_ID).Value =
                measureUnitsComboBox.Text;

            _position.Properties.First((prop) => prop.ID == PositionProperty.CHARACTERISTICS_PROPERTY_ID).Value =
                characteristicsTextBox.Text;

            _position.Name = nameTextBox.Text;

            _position.SubstantiationText = substantiationTextBox.Text;

            return true;
        }

        /// <summary>
        /// File sources are downloaded by server file name into a Substantiations folder under the
        /// user's Templates folder, and that path is opened through the shell; a null download ends
        /// without a message. Link sources open their URL directly. A Win32Exception from the shell
        /// is shown as an error box.
        /// </summary>
        public void ActivateSelectedSource()
        {
            if (substantiationSourcesListView.SelectedItems.Count == 0)
            {
                return;
            }

            var source = (SubstantiationSourceMessage)substantiationSourcesListView.SelectedItems[0].Tag;

            string path;

            if (source.IsFile)
            {
                path = string.Format("{0}\\{1}\\{2}",
                    Environment.GetFolderPath(Environment.SpecialFolder.Templates),
                    @"Substantiations",
                    source.ServerFileName);

                var fileContents = ServerProxyCommon.Instance.DownloadSubstantiationSourceFile(source.ServerFileName);

                if (fileContents == null)
                {
                    return;
                }

                try
                {
                    Utils.WriteFile(path, fileContents);
                }
                catch (IOException)
                {
                    DisplayErrorMessage(string.Format("Не удалось записать файл \"{0}\".", path),
                                           "Ошибка открытия источника");
                }
            }
            else
            {
                path = source.Url;
            }

            try
            {
                Process.Start(path);
            }
            catch (Win32Exception)
            {
                DisplayErrorMessage(string.Format("Системе не удалось открыть путь \"{0}\".", path),
                                       "Ошибка открытия источника");
            }
        }

        /// <summary>
        /// In edit mode the position and its row go back to the owner and the form closes. In add
        /// mode the result of AddPosition decides: on success the status bar names the position and
        /// Reset starts the next one; on failure the entered data stays for correction.
        /// </summary>
        private void savePositionButton_Click(object sender, EventArgs e)
        {
            if (!PrepareForSaving()) return;
            if (_editingMode)
            {
                _orderForm.SavePosition(_positionRow, _position);
                Close();
            }
            else
            {
                if (_orderForm.AddPosition(_position))
                {
                    toolStripStatusLabel.Text =
                        string.Format("Добавлена позиция \"{0}\"", _position.Name);
                    Reset();
                }
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// After binding, each row of type E gets its value cell replaced by a combo box cell
        /// listing the property's enum values, or a single empty item when it has none. Rows of
        /// other types keep the text cell.
        /// </summary>
        private void positionPropertiesGrid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            positionPropertiesGrid.SuspendLayout();

            foreach (DataGridViewRow row in positionPropertiesGrid.Rows)
            {
                var prop = (PositionProperty)row.DataBoundItem;

                if (prop.Type == "E")
                {
                    var cell = new DataGridViewComboBoxCell();

                    if (prop.Enums.Count > 0)
                    {
                        cell.Items.AddRange(prop.Enums.Select((penum) => penum.Value).ToArray());
                    }
                    else
                    {
                        cell.Items.Add(string.Empty);
                    }
                    
                    row.Cells[positionPropertyValueColumn.Index] = cell;
                }
            }

            positionPropertiesGrid.ResumeLayout();
        }

        private void substantiationSourcesListView_SizeChanged(object sender, EventArgs e)
        {
            // Чтоб убрать горизонтальный скролл.
            linksColumn.Width = substantiationSourcesListView.Width - 4;
        }

        /// <summary>
        /// Builds a file or link source from the dialog's fields, adds it to the position and
        /// redraws the list.
        /// </summary>
        private void addSourceButton_Click(object sender, EventArgs e)
        {
            using (var form = new SubstantiationSourceForm())
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    SubstantiationSourceMessage source = (form.IsFile)
                        ? SubstantiationSourceMessage.MakeFile(form.SourceUserDescription, form.SourceUserDescription, form.SourceAddress)
                        : SubstantiationSourceMessage.MakeLink(form.SourceUserDescription, form.SourceAddress);

                    _position.Substantiations.Add(source);
                    RefreshSubstantiationList();
                }
            }
        }

        /// <summary>
        /// Sources in state New are removed from the collection outright; others are marked through
        /// Delete, stay in the collection and are hidden by RefreshSubstantiationList. No is the
        /// default button of the confirmation.
        /// </summary>
        private void deleteSourceButton_Click(object sender, EventArgs e)
        {
            if (substantiationSourcesListView.SelectedItems.Count == 0)
            {
                return;
            }

            var source = (SubstantiationSourceMessage)substantiationSourcesListView.SelectedItems[0].Tag;

            if (MessageBox.Show(this, "Вы действительно хотите удалить выбранный источник?",
                                "Подтверждение удаления",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question,
                                MessageBoxDefaultButton.Button2)
                == DialogResult.Yes)
            {
                if (source.State == UnitState.New)
                {
                    _position.Substantiations.Remove(source);
                }
                else
                {
                    source.Delete();
                }

                RefreshSubstantiationList();
            }
        }

        private void substantiationSourcesListView_ItemActivate(object sender, EventArgs e)
        {
            ActivateSelectedSource();
        }

        private void openSourceButton_Click(object sender, EventArgs e)
        {
            ActivateSelectedSource();
        }

        /// <summary>
        /// Open stays usable in read-only mode; delete is enabled only when editing is allowed.
        /// </summary>
        private void substantiationSourcesListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (substantiationSourcesListView.SelectedItems.Count > 0)
            {
                openSourceButton.Enabled = true;
                deleteSourceButton.Enabled = !_readOnly;
            }
            else
            {
                openSourceButton.Enabled = false;
                deleteSourceButton.Enabled = false;
            }
        }

        private void DisplayErrorMessage(string text,
                                         string caption)
        {
            MessageBox.Show(this, text,
                            caption,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
        }

        /// <summary>
        /// The sum is derived as price times quantity: a price of 12.50 and a quantity of 3 give
        /// 37.50.
        /// </summary>
        private void RefreshSumValue()
        {
            _position.Sum = _position.Price*_position.Quantity;
            sumTextBox.Text = _position.Sum.ToString("C2");
        }

        /// <summary>
        /// Works back from a typed sum: a sum of 10 and a quantity of 4 give a price of 2.50. A
        /// zero quantity leaves the price unchanged, avoiding a division by zero.
        /// </summary>
        private void RefreshPriceValue()
        {
            if (_position.Quantity == 0)
            {
                return;
            }

            _position.Price = _position.Sum/_position.Quantity;
            priceTextBox.Text = _position.Price.ToString("C2");
        }

        /// <summary>
        /// Shared by the three numeric boxes: digits, both decimal separators and control keys
        /// pass, and any other typed character is dropped.
        /// </summary>
        private void numericKeyPress(object sender, KeyPressEventArgs e)
        {
            char symbol = e.KeyChar;

            if (!Char.IsDigit(symbol) && symbol != '.' && symbol != ',' && !Char.IsControl(symbol))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only a parsable, non-negative value updates the model and recalculates the sum; partial
        /// input such as an empty box keeps the last valid quantity.
        /// </summary>
        private void quantityTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            decimal value;

            if (decimal.TryParse(quantityTextBox.Text.Trim(), out value) && value >= 0)
            {
                _position.Quantity = value;
                RefreshSumValue();
            }
        }

        /// <summary>
        /// Shows the raw model value so the user edits a plain number.
        /// </summary>
        private void quantityTextBox_Enter(object sender, EventArgs e)
        {
            quantityTextBox.Text = _position.Quantity.ToString();
            quantityTextBox.SelectAll();
        }

        /// <summary>
        /// Replaces the typed text with the model value, discarding text that never parsed.
        /// </summary>
        private void quantityTextBox_Leave(object sender, EventArgs e)
        {
            quantityTextBox.Text = _position.Quantity.ToString();
        }

        private void priceTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            decimal value;

            if (decimal.TryParse(priceTextBox.Text.Trim(), out value) && value >= 0)
            {
                _position.Price = value;
                RefreshSumValue();
            }
        }

        /// <summary>
        /// N2 has no currency symbol, so the text stays parsable for the KeyUp handler; Leave
        /// restores the currency form.
        /// </summary>
        private void priceTextBox_Enter(object sender, EventArgs e)
        {
            priceTextBox.Text = _position.Price.ToString("N2");
            priceTextBox.SelectAll();
        }

        private void priceTextBox_Leave(object sender, EventArgs e)
        {
            priceTextBox.Text = _position.Price.ToString("C2");
        }

        /// <summary>
        /// Typing a sum recalculates the price, not the quantity.
        /// </summary>
        private void sumTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            decimal value;

            if (decimal.TryParse(sumTextBox.Text.Trim(), out value) && value >= 0)
            {
                _position.Sum = value;
                RefreshPriceValue();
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
    }
}
