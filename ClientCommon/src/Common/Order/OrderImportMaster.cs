/*
 * Runs a four-page wizard that turns tab-separated text from the clipboard into a request made of
 * lots and positions, and imports it through the server proxy. The options page sets the customer
 * and group on _order and checks them together with the request name. The data page builds
 * _importTable from the clipboard, and the column page lets the user map each system field in
 * _columns to a pasted column name. Leaving the column page runs FillOrder and CheckOrder, which
 * send the order for validation, list the returned errors and enable Finish only when there are
 * none. Finish rebuilds the order from the table and imports it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velvotra.Messages.Orders;
using System.Data;
using Velvotra.DataSets;
using Velvotra.Controls;
using Velvotra.Security;


namespace Velvotra.Common.Order
{
    /// <summary>
    /// The event handlers below all read and write the shared fields that follow. Which state a
    /// handler sees therefore depends on the steps the user has already passed.
    /// </summary>
    public class OrderImportMaster : Form
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Placement types as (display text, id) pairs. The constructor replaces this list with the
        /// caller's list, and FillFormData binds a sorted copy of it to the combo.
        /// </summary>
        private List<Pair<string, int>> _orderTypes = new List<Pair<string, int>>();

        /// <summary>
        /// Only CRLF separates rows. Text that uses bare LF line ends stays one row, and it is then
        /// read entirely as the header row.
        /// </summary>
        private string[] rowSplitter = new[] { "\r\n" };
        /// <summary>
        /// Cells are split on tab with no quoting, so a tab inside a cell starts a new cell.
        /// </summary>
        private char[] columnSplitter = new[] { '\t' };
        /// <summary>
        /// Holds one entry per system field, in the order set by FillSystemColumns. The grid is
        /// bound to this list, so a row index in selectedColumnsGrid equals the list index, which
        /// selectColumnsPage_Next relies on when it marks a row.
        /// </summary>
        private List<IntegrationColumn> _columns = new List<IntegrationColumn>();
        /// <summary>
        /// Choices for the mapping combo: the "Нет" sentinel followed by the pasted table's column
        /// names. The list is rebuilt on each paste.
        /// </summary>
        private List<string> _userColumns = new List<string>();
        /// <summary>
        /// The order being built. The constructor, selectCustomerButton_Click and
        /// selectGroupButton_Click set the customer and group directly. FillOrder adds the name,
        /// placing type and lots, and CheckOrder replaces the instance with the server's returned
        /// one.
        /// </summary>
        private Velvotra.Messages.Orders.Order _order = new Velvotra.Messages.Orders.Order();
        /// <summary>
        /// Null until the first paste. selectDataPage_Next treats null the same as a table with no
        /// rows.
        /// </summary>
        private DataTable _importTable;
        /// <summary>
        /// Customer passed in by the caller. SelectCustomer uses it as the directory's CustId and,
        /// for customer-bound operators, as the parent filter.
        /// </summary>
        private int _customerId;
        /// <summary>
        /// Sentinel for an unmapped field. selectColumnsPage_Next compares it by exact string
        /// equality.
        /// </summary>
        private const string _noString = "Нет";


        #region Initialize

        /// <summary>
        /// orderStatuses supplies the placement types. hasChild, together with the operator
        /// permission, decides whether the customer picker stays visible.
        /// </summary>
        public OrderImportMaster(int customerId,
            List<Pair<string, int>> orderStatuses,
            bool hasChild)
        {
            // The controls must exist before the steps below touch selectCustomerBox, the combo
            // and the wizard buttons.
            InitializeComponent();

            // Fills _columns before any paste, so the list already has its entries when
            // pasteDataButton_Click binds it to the mapping grid.
            FillSystemColumns();

            _customerId = customerId;
            // Only the reference is stored. FillFormData later builds a new sorted list for
            // binding, so this list itself is never reordered.
            _orderTypes = orderStatuses;

            // When there are no child customers and the operator is tied to a customer, the
            // request is fixed to that customer and the picker is hidden. Otherwise CustomerId
            // stays 0 until the user picks one, and optionsPage_Next blocks on 0.
            if (!hasChild && PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"])
            {
                selectCustomerBox.Visible = false;

                _order.CustomerId = customerId;
            }

            // Must run after _orderTypes is assigned, because FillFormData binds from it.
            FillFormData();

            // Finish stays disabled until the column page passes the server check with no errors.
            importWizard.FinishButton.Enabled = false;
            // Help is included in the designer's Buttons flags but is hidden here.
            importWizard.HelpButton.Visible = false;
        }

        /// <summary>
        /// Binds the placement-type combo. FillOrder later casts SelectedItem back to
        /// Pair&lt;string, int&gt; and reads Second as the id.
        /// </summary>
        private void FillFormData()
        {
            competitionTypeComboBox.ValueMember = "Second";
            competitionTypeComboBox.DisplayMember = "First";
            // Placement types are listed ordered by their id. ValueMember and DisplayMember are
            // set before DataSource so the bound items use them straight away.
            competitionTypeComboBox.DataSource = new List<Pair<string, int>>(_orderTypes.OrderBy(x => x.Second));
        }

        /// <summary>
        /// Registers nine system fields, each starting unmapped. Their order here is the row order
        /// of the mapping grid. Of these fields, only Name and OKPD are required before the column
        /// page can be left.
        /// </summary>
        private void FillSystemColumns()
        {
            _columns.Add(new IntegrationColumn() { UserType = _noString, SystemType = new SystemTypeColumn(Constants.SystemOrderColumn.OKPD, "Код ОКДП") });
            _columns.Add(new IntegrationColumn() { UserType = _noString, SystemType = new SystemTypeColumn(Constants.SystemOrderColumn.Price, "Цена") });
            _columns.Add(new IntegrationColumn() { UserType = _noString, SystemType = new SystemTypeColumn(Constants.SystemOrderColumn.Quantity, "Количество") });
            _columns.Add(new IntegrationColumn() { UserType = _noString, SystemType = new SystemTypeColumn(Constants.SystemOrderColumn.Sum, "Сумма") });
            _columns.Add(new IntegrationColumn() { UserType = _noString, SystemType = new SystemTypeColumn(Constants.SystemOrderColumn.Name, "Наименование") });

            _columns.Add(new IntegrationColumn() { UserType = _noString, SystemType = new SystemTypeColumn(Constants.SystemOrderColumn.MeasureUnit, "Единица измерения") });
            _columns.Add(new IntegrationColumn() { UserType = _noString, SystemType = new SystemTypeColumn(Constants.SystemOrderColumn.Characteristics, "Характеристика") });
            _columns.Add(new IntegrationColumn() { UserType = _noString, SystemType = new SystemTypeColumn(Constants.SystemOrderColumn.LotNumber, "Номер лота") });
            _columns.Add(new IntegrationColumn() { UserType = _noString, SystemType = new SystemTypeColumn(Constants.SystemOrderColumn.LotName, "Наименование лота") });
        }

        #endregion

        #region Fill

        /// <summary>
        /// Reads Unicode text from the clipboard and builds _importTable with the first line as
        /// headers. It then shows the table in importDataGrid and rebinds the mapping grid, with
        /// the new column names as the combo choices.
        /// </summary>
        private void pasteDataButton_Click(object sender, EventArgs e)
        {
            bool hasHeader = true;

            // A new table is built on each paste, so pasting replaces earlier data rather than
            // appending to it.
            _importTable = new DataTable();

            IDataObject clipBoardData = Clipboard.GetDataObject();

            // Returning here leaves the new empty table in _importTable, so selectDataPage_Next
            // refuses to advance until a paste succeeds.
            if (clipBoardData == null || !clipBoardData.GetDataPresent(DataFormats.UnicodeText))
            {
                MessageBox.Show(this, "Нет данных в буфере обмена!", "Вставка данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Rows split only on CRLF, and empty entries are dropped, so the trailing line break a
            // spreadsheet copy ends with adds no empty row. The first row is always read as
            // headers, which sets the column count.
            string[] splitData = (clipBoardData.GetData(DataFormats.UnicodeText) as string).Split(rowSplitter, StringSplitOptions.RemoveEmptyEntries);
            // The header row's cell count fixes the table width. For example, "Name\tCode\tPrice"
            // gives three columns.
            int columnsCount = splitData[0].Split(columnSplitter).Length;
            string[] headers = splitData[0].Split(columnSplitter);

            // Cleared so that the choices match only the latest paste.
            _userColumns.Clear();

            for (int i = 0; i < columnsCount; i++)
            {
                if (!hasHeader)
                    _importTable.Columns.Add(string.Format("Колонка{0}", i));
                else
                {
                    if (!_importTable.Columns.Contains(headers[i]))
                        _importTable.Columns.Add(headers[i]);
                    else
                    {
                        // A repeated header gets its column index appended. For example, a second
                        // "Цена" in column 1 becomes "Цена1".
                        while (_importTable.Columns.Contains(string.Format("{0}{1}", headers[i], i)))
                        {
                            i++;
                        }

                        _importTable.Columns.Add(string.Format("{0}{1}", headers[i], i));
                    }
                }

                // The mapping combo offers these actual table column names. FillOrder later finds
                // mapped cells by looking up the same names in the table.
                _userColumns.Add(_importTable.Columns[i].ColumnName);
            }

            // "Нет" goes first as the "not mapped" choice. Every IntegrationColumn starts with
            // this value, and FillOrder's Columns.Contains checks are how an unmapped field is
            // skipped.
            _userColumns.Insert(0, _noString);

            // Starts at 1 because row 0 holds the headers.
            for (int i = 1; i < splitData.Length; i++)
            {
                // Cells are placed by position. A row with fewer cells than headers leaves the
                // remaining fields DBNull, which FillOrder reads as empty strings through
                // Convert.ToString.
                string[] columns = splitData[i].Split(columnSplitter);

                DataRow userRecordRow = _importTable.NewRow();

                for (int j = 0; j < columns.Length; j++)
                {
                    // Values are stored as raw strings. Numbers are parsed only later, in
                    // FillOrder.
                    userRecordRow[j] = columns[j];
                }

                _importTable.Rows.Add(userRecordRow);
            }

            // The grid shows this same table object, so the Clear calls in clearTableButton_Click
            // also empty the visible grid.
            importDataGrid.DataSource = _importTable;

            foreach (DataGridViewColumn currentColumn in importDataGrid.Columns)
            {
                currentColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            // The mapping grid edits the IntegrationColumn objects in _columns in place. A
            // UserType the user picks is therefore seen directly by GetUserColumnName.
            selectedColumnsGrid.DataSource = _columns;
            // Only the designer's two columns are shown. The system name is read-only, and the
            // user's choice is written back to UserType.
            selectedColumnsGrid.AutoGenerateColumns = false;

            systemTypeColumn.DataPropertyName = "SystemName";
            exelTypeColumn.DataPropertyName = "UserType";

            // The items are rebuilt from _userColumns, so "Нет" is always the first choice in the
            // combo.
            exelTypeColumn.Items.Clear();

            foreach (string currentColumn in _userColumns)
            {
                exelTypeColumn.Items.Add(currentColumn);
            }
        }

        #endregion

        #region Create order

        /// <summary>
        /// Lets the user pick the request owner. A cancelled dialog changes nothing, and
        /// optionsPage_Next reads the CustomerId set here.
        /// </summary>
        private void selectCustomerButton_Click(object sender, EventArgs e)
        {
            CustomerDetailDS.CustomerRow selCust = SelectCustomer();

            if (selCust == null) return;

            _order.CustomerId = selCust.Cust_Id;
            // Falls back to the short name when the full name is null or empty.
            _order.CustomerName = (selCust.IsFullNameNull() || string.IsNullOrEmpty(selCust.FullName)) ? selCust.Cust_Name : selCust.FullName;
            customerTextBox.Text = _order.CustomerName;
        }

        /// <summary>
        /// Returns the pasted column name mapped to a system field, or "Нет" when the field is
        /// unmapped. FillOrder passes the result both to Columns.Contains and to the row indexer.
        /// </summary>
        private string GetUserColumnName(Constants.SystemOrderColumn systemColumn)
        {
            // Every SystemOrderColumn passed here is added in FillSystemColumns, so Find always
            // returns an entry.
            return _columns.Find(x => x.SystemType.ID == systemColumn).UserType;
        }

        /// <summary>
        /// Each pasted row becomes one lot holding exactly one position. Cells that fail to parse
        /// as numbers leave the property at its default. Parsing uses the current culture, so the
        /// decimal separator depends on the user's settings.
        /// </summary>
        private void FillOrder()
        {
            // optionsPage_Next has already required this text box to be non-empty.
            _order.Name = orderNameTextBox.Text;
            // SelectedItem is the Pair bound by FillFormData, and Second is the placement-type id.
            _order.PlacingType = ((Pair<string, int>)competitionTypeComboBox.SelectedItem).Second;

            // Cleared first, so repeated checks or a final create do not stack duplicate lots.
            _order.Lots.Clear();

            // Used only when the lot-number field is unmapped. It restarts at 0 on each call, so a
            // recheck numbers the lots from 1 again.
            int nullNumberLotCount = 0;

            foreach (DataRow row in _importTable.Rows)
            {
                OrderLot lot = new OrderLot();

                // If lot number is mapped, an unparsable cell leaves the number unset. If it is
                // unmapped, rows are numbered in order: 1, 2, 3.
                if (row.Table.Columns.Contains(GetUserColumnName(Constants.SystemOrderColumn.LotNumber)))
                {
                    int lotNumber = 0;

                    if (int.TryParse(Convert.ToString(row[GetUserColumnName(Constants.SystemOrderColumn.LotNumber)]), out lotNumber))
                    {
                        lot.Number = lotNumber;
                    }
                }
                else
                {
                    lot.Number = ++nullNumberLotCount;
                }

                // The lot name comes from the first of these that exists: the lot name column, the
                // position name column, then "Лот№ n".
                if (row.Table.Columns.Contains(GetUserColumnName(Constants.SystemOrderColumn.LotName)))
                {
                    lot.Name = Convert.ToString(row[GetUserColumnName(Constants.SystemOrderColumn.LotName)]);
                }
                else
                    if (row.Table.Columns.Contains(GetUserColumnName(Constants.SystemOrderColumn.Name)))
                    {
                        lot.Name = Convert.ToString(row[GetUserColumnName(Constants.SystemOrderColumn.Name)]);
                    }
                    else
                    {
                        lot.Name = string.Format("Лот№ {0}", lot.Number);
                    }

                // The mapped sum goes to both the lot and its single position.
                if (row.Table.Columns.Contains(GetUserColumnName(Constants.SystemOrderColumn.Sum)))
                {
                    // The same sum cell is parsed again below for the position, so the lot and the
                    // position get equal values or both stay unset.
                    decimal lotSum = 0;
                    if (decimal.TryParse(Convert.ToString(row[GetUserColumnName(Constants.SystemOrderColumn.Sum)]), out lotSum))
                        lot.Sum = lotSum;
                }

                OrderPosition position = new OrderPosition();

                // Name and OKPD are read without a Contains check. selectColumnsPage_Next refuses
                // to advance until both are mapped.
                position.Name = Convert.ToString(row[GetUserColumnName(Constants.SystemOrderColumn.Name)]);

                if (row.Table.Columns.Contains(GetUserColumnName(Constants.SystemOrderColumn.Price)))
                {
                    decimal price = 0;
                    // With a culture whose decimal separator is a comma, "12,5" gives 12.5, while
                    // "12.5" fails and leaves Price at its default.
                    if (decimal.TryParse(Convert.ToString(row[GetUserColumnName(Constants.SystemOrderColumn.Price)]), out price))
                        position.Price = price;
                }
                if (row.Table.Columns.Contains(GetUserColumnName(Constants.SystemOrderColumn.Quantity)))
                {
                    decimal quantity = 0;
                    if (decimal.TryParse(Convert.ToString(row[GetUserColumnName(Constants.SystemOrderColumn.Quantity)]), out quantity))
                        position.Quantity = quantity;
                }
                if (row.Table.Columns.Contains(GetUserColumnName(Constants.SystemOrderColumn.Sum)))
                {
                    decimal sum = 0;
                    if (decimal.TryParse(Convert.ToString(row[GetUserColumnName(Constants.SystemOrderColumn.Sum)]), out sum))
                        position.Sum = sum;
                }

                // The OKPD cell becomes the position code as raw text, with no parsing or check.
                position.Code = Convert.ToString(row[GetUserColumnName(Constants.SystemOrderColumn.OKPD)]);

                // Both properties are always attached, even with a null value when their column is
                // unmapped.
                PositionProperty charProperty = new PositionProperty(PositionProperty.CHARACTERISTICS_PROPERTY_ID, "Характеристика", "Property", null);

                if (row.Table.Columns.Contains(GetUserColumnName(Constants.SystemOrderColumn.Characteristics)))
                    charProperty.Value = Convert.ToString(row[_columns.Find(x => x.SystemType.ID == Constants.SystemOrderColumn.Characteristics).UserType]);

                PositionProperty measureUnitProperty = new PositionProperty(PositionProperty.MEASURE_UNITS_PROPERTY_ID, "Единица измерения", "MeasureUnit", null);

                if (row.Table.Columns.Contains(GetUserColumnName(Constants.SystemOrderColumn.MeasureUnit)))
                    measureUnitProperty.Value = Convert.ToString(row[_columns.Find(x => x.SystemType.ID == Constants.SystemOrderColumn.MeasureUnit).UserType]);

                // Characteristics is added before measure unit, so every position lists its
                // properties in that order.
                position.Properties.Add(charProperty);
                position.Properties.Add(measureUnitProperty);

                lot.Positions.Add(position);
                // The lot is added only after its single position, so each lot reaches the server
                // already holding that position.
                _order.Lots.Add(lot);
            }
        }

        /// <summary>
        /// Создать и сохранить заказ.
        /// </summary>
        private void CreateOrder()
        {
            // The order is rebuilt from the table right before sending, so it reflects the latest
            // mapping, not the last check.
            FillOrder();

            // The only caller is the Finish handler, and Finish is enabled only after a check that
            // found no errors. The order is not checked again here.
            ServerProxyCommon.Instance.ImportOrder(_order);
        }

        /// <summary>
        /// Shows the customer directory modally and returns the chosen row. It returns null when
        /// the dialog ends with any result other than OK, and the using block disposes the form in
        /// both cases.
        /// </summary>
        private CustomerDetailDS.CustomerRow SelectCustomer()
        {
            using (CustomerDirForm cDir = new CustomerDirForm("Реестр Заказчиков. Выбор владельца заявки:"))
            {
                cDir.AllowSelect = true;

                // An operator tied to a customer cannot add customers. The directory is limited to
                // children of the constructor's customer.
                bool operAssoc = PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"];
                cDir.AllowAdd = !operAssoc;

                if (operAssoc)
                    cDir.ParentCustomer = _customerId;

                // CustId is set for every operator, not only for those tied to a customer.
                cDir.CustId = _customerId;

                if (cDir.ShowDialog() == DialogResult.OK)
                {
                    return cDir.SelectedCustomer;
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion

        #region Check data for errors

        /// <summary>
        /// Rebuilds the order, sends it to the server for validation and lists each returned error
        /// in resultsList as a row of position name and message.
        /// </summary>
        private void CheckOrder()
        {
            FillOrder();
            // The returned order replaces the local one, because the server's copy carries the
            // per-position Errors listed below.
            _order = ServerProxyCommon.Instance.CheckOrderDataBeforeImport(_order);

            // Cleared so that a repeated check shows only the latest errors.
            resultsList.Items.Clear();

            foreach (OrderPosition pos in _order.Lots.SelectMany(s => s.Positions))
            {
                // Positions without errors add no rows, so an empty list means the check passed.
                pos.Errors.ForEach(x => resultsList.Items.Add(new ListViewItem(new string[] { pos.Name, x })));
            }
        }

        /// <summary>
        /// Sets the order's group from the group directory. A cancelled dialog or a null selection
        /// keeps the previous group.
        /// </summary>
        private void selectGroupButton_Click(object sender, EventArgs e)
        {
            Wnd_CompetitionGroupDir groupDir = new Wnd_CompetitionGroupDir(true);
            groupDir.SelectMode = true;

            if (groupDir.ShowDialog() == true)   
            {
                DataRow group = groupDir.SelectedGroup;

                if (group != null)
                {
                    _order.GroupId = (int)group["Competition_Group_Id"];
                    // The display form is "[code] name": for example, code 12 and name Paper give
                    // "[12] Paper". The text box shows the same string.
                    _order.GroupName = string.Format("[{0}] {1}", group["Group_Code"], group["Group_Name"]);

                    groupTextBox.Text = string.Format("[{0}] {1}", group["Group_Code"], group["Group_Name"]);
                }
            }
        }

        /// <summary>
        /// Lets the user recheck from the results page. Unlike selectColumnsPage_Next, it does not
        /// change the Finish button.
        /// </summary>
        private void checkDataButton_Click(object sender, EventArgs e)
        {
            CheckOrder();
        }

        /// <summary>
        /// Checks the mapping first. If the mapping is complete, it runs the server check and
        /// decides whether Finish is enabled on the results page.
        /// </summary>
        private void selectColumnsPage_Next(object sender, WizardPageChangeEventArgs e)
        {
            // All three checks run before returning, so every missing mapping is flagged in one
            // pass.
            if (_columns.Where(x => !string.Equals(x.UserType, _noString)).Count() == 0)
            {
                // A mapping that is empty as a whole is reported in a message box. A missing
                // mandatory field is marked on its grid row instead.
                MessageBox.Show(this, "Не сопоставлено ни одной колонки!", "Импорт заявки", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }

            // Name and OKPD are mandatory because FillOrder reads them unconditionally.
            if (string.Equals(GetUserColumnName(Constants.SystemOrderColumn.Name), _noString))
            {
                IntegrationColumn sysName = _columns.Find(x => x.SystemType.ID == Constants.SystemOrderColumn.Name);
                // The row index equals the list index because the grid is bound directly to
                // _columns.
                int rowIndex = _columns.IndexOf(sysName);
                selectedColumnsGrid.Rows[rowIndex].ErrorText = "Обязательна для сопоставления!";
                e.Cancel = true;
            }

            if (string.Equals(GetUserColumnName(Constants.SystemOrderColumn.OKPD), _noString))
            {
                IntegrationColumn sysName = _columns.Find(x => x.SystemType.ID == Constants.SystemOrderColumn.OKPD);
                int rowIndex = _columns.IndexOf(sysName);
                selectedColumnsGrid.Rows[rowIndex].ErrorText = "Обязательна для сопоставления!";
                e.Cancel = true;
            }

            // Stops an incomplete mapping from reaching FillOrder.
            if (e.Cancel)
                return;

            // CheckOrder replaces _order, so the count below reads the errors returned by the
            // server.
            CheckOrder();
            // Если есть ошибки, то дальнейшее пропустить и заблокировать кнопку Закончить
            int errorsCount = _order.Lots.SelectMany(s => s.Positions.SelectMany(p => p.Errors)).Count();

            // Finish is allowed only when the server reported no errors at all.
            importWizard.FinishButton.Enabled = (errorsCount == 0);

            if (errorsCount != 0)
            {
                // The description is set on every pass, warning when errors exist and cleared
                // otherwise, so a warning from an earlier pass does not linger.
                resultsPage.Description = "В данных содержатся ошибки! Прежде чем создавать заявку, их необходимо исправить.";
            }
            else
            {
                resultsPage.Description = string.Empty;
            }
        }

        #endregion

        private void resultsPage_Prev(object sender, WizardPageChangeEventArgs e)
        {
            // Going back may change the data or the mapping, so Finish stays off until the column
            // page is passed again and rechecked.
            importWizard.FinishButton.Enabled = false;
        }

        /// <summary>
        /// Closes with DialogResult.OK only after the import call returns. If that call throws, the
        /// lines after it do not run and the form stays open.
        /// </summary>
        private void resultsPage_Finish(object sender, EventArgs e)
        {
            CreateOrder();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Empties the pasted rows and columns, the order's lots and _userColumns. _importTable is
        /// left non-null but empty, which selectDataPage_Next rejects.
        /// </summary>
        private void clearTableButton_Click(object sender, EventArgs e)
        {
            if (_importTable != null)
            {
                _importTable.Clear();
                _importTable.Columns.Clear();
            }
            _order.Lots.Clear();
            _userColumns.Clear();
        }

        private void selectDataPage_Next(object sender, WizardPageChangeEventArgs e)
        {
            // At least one data row below the header row is required.
            if (_importTable == null || _importTable.Rows.Count == 0)
            {
                MessageBox.Show(this, "Нет данных для обработки!", "Импорт заявки", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Requires a customer and a name before the options page can be left, and also a group
        /// when the UseGroupForOrder parameter is on.
        /// </summary>
        private void optionsPage_Next(object sender, WizardPageChangeEventArgs e)
        {
            // Setting canGo to true cancels the step. Each check runs, so all empty fields are
            // marked at once.
            bool canGo = false;
            ErrorProvider optionsError = new ErrorProvider();

            if (_order.CustomerId == 0)
            {
                optionsError.SetError(customerTextBox, "Не выбран заказчик.");
                // A padding of -20 pulls the error icon 20 pixels toward the field, so it sits
                // over the right end of the text box.
                optionsError.SetIconPadding(customerTextBox, -20);
                canGo = true;
            }

            // IsNullOrEmpty accepts a name made only of spaces.
            if (string.IsNullOrEmpty(orderNameTextBox.Text))
            {
                optionsError.SetError(orderNameTextBox, "Не заполнено наименование заявки.");
                optionsError.SetIconPadding(orderNameTextBox, -20);
                canGo = true;
            }

            if (Parameters.Instance["UseGroupForOrder"])
            {
                // GroupId is nullable. Both null and 0 mean no group has been chosen.
                if (_order.GroupId == null || _order.GroupId == 0)
                {
                    optionsError.SetError(groupTextBox, "Не выбрана группа заявки.");
                    optionsError.SetIconPadding(groupTextBox, -20);
                    canGo = true;
                }
            }

            e.Cancel = canGo;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer container when disposing and it exists, then runs the base form's
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the four wizard pages and their controls and wires page and button events to the
        /// handlers above. Layout stays suspended until every property is set. The options, data,
        /// column and results pages are added to Pages in that order, and CurrentPage is the
        /// options page.
        /// </summary>
        private void InitializeComponent()
        {
            importWizard = new Velvotra.Controls.Wizard();
            selectColumnsPage = new Velvotra.Controls.WizardPage();
            selectedColumnsGrid = new System.Windows.Forms.DataGridView();
            systemTypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            exelTypeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            optionsPage = new Velvotra.Controls.WizardPage();
            groupBox1 = new System.Windows.Forms.GroupBox();
            groupTextBox = new System.Windows.Forms.TextBox();
            selectGroupButton = new System.Windows.Forms.Button();
            groupBox3 = new System.Windows.Forms.GroupBox();
            competitionTypeComboBox = new System.Windows.Forms.ComboBox();
            groupBox4 = new System.Windows.Forms.GroupBox();
            orderNameTextBox = new System.Windows.Forms.TextBox();
            selectCustomerBox = new System.Windows.Forms.GroupBox();
            customerTextBox = new System.Windows.Forms.TextBox();
            selectCustomerButton = new System.Windows.Forms.Button();
            selectDataPage = new Velvotra.Controls.WizardPage();
            importDataGrid = new System.Windows.Forms.DataGridView();
            toolStrip1 = new System.Windows.Forms.ToolStrip();
            pasteDataButton = new System.Windows.Forms.ToolStripButton();
            clearTableButton = new System.Windows.Forms.ToolStripButton();
            resultsPage = new Velvotra.Controls.WizardPage();
            resultsList = new System.Windows.Forms.ListView();
            columnHeader1 = new System.Windows.Forms.ColumnHeader();
            columnHeader2 = new System.Windows.Forms.ColumnHeader();
            toolStrip2 = new System.Windows.Forms.ToolStrip();
            checkDataButton = new System.Windows.Forms.ToolStripButton();
            selectColumnsPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(selectedColumnsGrid)).BeginInit();
            optionsPage.SuspendLayout();
            groupBox1.SuspendLayout();
            groupBox3.SuspendLayout();
            groupBox4.SuspendLayout();
            selectCustomerBox.SuspendLayout();
            selectDataPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(importDataGrid)).BeginInit();
            toolStrip1.SuspendLayout();
            resultsPage.SuspendLayout();
            toolStrip2.SuspendLayout();
            SuspendLayout();
            // 
            // importWizard
            // 
            importWizard.Buttons = Velvotra.Controls.Wizard.WizardButtons.Back | Velvotra.Controls.Wizard.WizardButtons.Next | Velvotra.Controls.Wizard.WizardButtons.Finish | Velvotra.Controls.Wizard.WizardButtons.Cancel | Velvotra.Controls.Wizard.WizardButtons.Help;
            importWizard.CurrentPage = optionsPage;
            importWizard.Dock = System.Windows.Forms.DockStyle.Fill;
            importWizard.Location = new System.Drawing.Point(0, 0);
            importWizard.Name = "importWizard";
            importWizard.Padding = new System.Windows.Forms.Padding(0, 60, 0, 0);
            importWizard.Pages.Add(optionsPage);
            importWizard.Pages.Add(selectDataPage);
            importWizard.Pages.Add(selectColumnsPage);
            importWizard.Pages.Add(resultsPage);
            importWizard.SelectedIndex = 0;
            importWizard.Size = new System.Drawing.Size(645, 448);
            importWizard.TabIndex = 0;
            // 
            // selectColumnsPage
            // 
            selectColumnsPage.Controls.Add(selectedColumnsGrid);
            selectColumnsPage.Description = "Необходимо сопоставить столбцы файла и предопределённые столбцы программы";
            selectColumnsPage.Index = 1;
            selectColumnsPage.Name = "selectColumnsPage";
            selectColumnsPage.Size = new System.Drawing.Size(645, 348);
            selectColumnsPage.TabIndex = 0;
            selectColumnsPage.Text = "Выбор столбцов";
            selectColumnsPage.Wizard = importWizard;
            selectColumnsPage.Next += new Velvotra.Controls.WizardPageChangeEventHandler(selectColumnsPage_Next);
            // 
            // selectedColumnsGrid
            // 
            selectedColumnsGrid.AllowUserToAddRows = false;
            selectedColumnsGrid.AllowUserToDeleteRows = false;
            selectedColumnsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            selectedColumnsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { systemTypeColumn, exelTypeColumn });
            selectedColumnsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            selectedColumnsGrid.Location = new System.Drawing.Point(0, 0);
            selectedColumnsGrid.Name = "selectedColumnsGrid";
            selectedColumnsGrid.Size = new System.Drawing.Size(645, 348);
            selectedColumnsGrid.TabIndex = 0;
            // 
            // systemTypeColumn
            // 
            systemTypeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            systemTypeColumn.HeaderText = "Системные столбцы";
            systemTypeColumn.Name = "systemTypeColumn";
            systemTypeColumn.ReadOnly = true;
            systemTypeColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // exelTypeColumn
            // 
            exelTypeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            exelTypeColumn.HeaderText = "Столбцы из файла";
            exelTypeColumn.Name = "exelTypeColumn";
            // 
            // optionsPage
            // 
            optionsPage.Controls.Add(groupBox1);
            optionsPage.Controls.Add(groupBox3);
            optionsPage.Controls.Add(groupBox4);
            optionsPage.Controls.Add(selectCustomerBox);
            optionsPage.Description = "Основные данные заявки";
            optionsPage.Index = 2;
            optionsPage.Name = "optionsPage";
            optionsPage.Size = new System.Drawing.Size(645, 348);
            optionsPage.TabIndex = 0;
            optionsPage.Text = "Данные заявки";
            optionsPage.Wizard = importWizard;
            optionsPage.Next += new Velvotra.Controls.WizardPageChangeEventHandler(optionsPage_Next);
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(groupTextBox);
            groupBox1.Controls.Add(selectGroupButton);
            groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            groupBox1.Location = new System.Drawing.Point(0, 155);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(645, 51);
            groupBox1.TabIndex = 4;
            groupBox1.TabStop = false;
            groupBox1.Text = "Группа";
            // 
            // groupTextBox
            // 
            groupTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            groupTextBox.Location = new System.Drawing.Point(9, 19);
            groupTextBox.Name = "groupTextBox";
            groupTextBox.ReadOnly = true;
            groupTextBox.Size = new System.Drawing.Size(546, 20);
            groupTextBox.TabIndex = 3;
            // 
            // selectGroupButton
            // 
            selectGroupButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            selectGroupButton.Location = new System.Drawing.Point(561, 16);
            selectGroupButton.Name = "selectGroupButton";
            selectGroupButton.Size = new System.Drawing.Size(75, 23);
            selectGroupButton.TabIndex = 2;
            selectGroupButton.Text = "Выбрать";
            selectGroupButton.UseVisualStyleBackColor = true;
            selectGroupButton.Click += new System.EventHandler(selectGroupButton_Click);
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(competitionTypeComboBox);
            groupBox3.Dock = System.Windows.Forms.DockStyle.Top;
            groupBox3.Location = new System.Drawing.Point(0, 104);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new System.Drawing.Size(645, 51);
            groupBox3.TabIndex = 4;
            groupBox3.TabStop = false;
            groupBox3.Text = "Вид размещения";
            // 
            // competitionTypeComboBox
            // 
            competitionTypeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            competitionTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            competitionTypeComboBox.FormattingEnabled = true;
            competitionTypeComboBox.Location = new System.Drawing.Point(9, 19);
            competitionTypeComboBox.Name = "competitionTypeComboBox";
            competitionTypeComboBox.Size = new System.Drawing.Size(627, 21);
            competitionTypeComboBox.TabIndex = 1;
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add(orderNameTextBox);
            groupBox4.Dock = System.Windows.Forms.DockStyle.Top;
            groupBox4.Location = new System.Drawing.Point(0, 51);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new System.Drawing.Size(645, 53);
            groupBox4.TabIndex = 5;
            groupBox4.TabStop = false;
            groupBox4.Text = "Наименование заявки";
            // 
            // orderNameTextBox
            // 
            orderNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            orderNameTextBox.Location = new System.Drawing.Point(9, 20);
            orderNameTextBox.Name = "orderNameTextBox";
            orderNameTextBox.Size = new System.Drawing.Size(627, 20);
            orderNameTextBox.TabIndex = 0;
            // 
            // selectCustomerBox
            // 
            selectCustomerBox.Controls.Add(customerTextBox);
            selectCustomerBox.Controls.Add(selectCustomerButton);
            selectCustomerBox.Dock = System.Windows.Forms.DockStyle.Top;
            selectCustomerBox.Location = new System.Drawing.Point(0, 0);
            selectCustomerBox.Name = "selectCustomerBox";
            selectCustomerBox.Size = new System.Drawing.Size(645, 51);
            selectCustomerBox.TabIndex = 4;
            selectCustomerBox.TabStop = false;
            selectCustomerBox.Text = "Заказчик";
            // 
            // customerTextBox
            // 
            customerTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            customerTextBox.Location = new System.Drawing.Point(9, 19);
            customerTextBox.Name = "customerTextBox";
            customerTextBox.ReadOnly = true;
            customerTextBox.Size = new System.Drawing.Size(546, 20);
            customerTextBox.TabIndex = 3;
            // 
            // selectCustomerButton
            // 
            selectCustomerButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            selectCustomerButton.Location = new System.Drawing.Point(561, 16);
            selectCustomerButton.Name = "selectCustomerButton";
            selectCustomerButton.Size = new System.Drawing.Size(75, 23);
            selectCustomerButton.TabIndex = 2;
            selectCustomerButton.Text = "Выбрать";
            selectCustomerButton.UseVisualStyleBackColor = true;
            selectCustomerButton.Click += new System.EventHandler(selectCustomerButton_Click);
            // 
            // selectDataPage
            // 
            selectDataPage.Controls.Add(importDataGrid);
            selectDataPage.Controls.Add(toolStrip1);
            selectDataPage.Description = "Вставьте скопированные данные заявки в таблицу";
            selectDataPage.Index = 0;
            selectDataPage.Name = "selectDataPage";
            selectDataPage.Size = new System.Drawing.Size(645, 348);
            selectDataPage.TabIndex = 0;
            selectDataPage.Text = "Выбор данных";
            selectDataPage.Wizard = importWizard;
            selectDataPage.Next += new Velvotra.Controls.WizardPageChangeEventHandler(selectDataPage_Next);
            // 
            // importDataGrid
            // 
            importDataGrid.AllowUserToOrderColumns = true;
            importDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            importDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            importDataGrid.Location = new System.Drawing.Point(0, 25);
            importDataGrid.Name = "importDataGrid";
            importDataGrid.Size = new System.Drawing.Size(645, 323);
            importDataGrid.TabIndex = 1;
            // 
            // toolStrip1
            // 
            toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { pasteDataButton, clearTableButton });
            toolStrip1.Location = new System.Drawing.Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Size = new System.Drawing.Size(645, 25);
            toolStrip1.TabIndex = 0;
            toolStrip1.Text = "toolStrip1";
            // 
            // pasteDataButton
            // 
            pasteDataButton.Image = global::Velvotra.Common.Properties.Resources.Send_Button;
            pasteDataButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            pasteDataButton.Name = "pasteDataButton";
            pasteDataButton.Size = new System.Drawing.Size(119, 22);
            pasteDataButton.Text = "Вставить данные";
            pasteDataButton.Click += new System.EventHandler(pasteDataButton_Click);
            // 
            // clearTableButton
            // 
            clearTableButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            clearTableButton.Image = global::Velvotra.Common.Properties.Resources.undo;
            clearTableButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            clearTableButton.Name = "clearTableButton";
            clearTableButton.Size = new System.Drawing.Size(127, 22);
            clearTableButton.Text = "Очистить таблицу";
            clearTableButton.Click += new System.EventHandler(clearTableButton_Click);
            // 
            // resultsPage
            // 
            resultsPage.Controls.Add(resultsList);
            resultsPage.Controls.Add(toolStrip2);
            resultsPage.Description = "";
            resultsPage.Index = 3;
            resultsPage.Name = "resultsPage";
            resultsPage.Size = new System.Drawing.Size(645, 348);
            resultsPage.TabIndex = 0;
            resultsPage.Text = "Итог";
            resultsPage.Wizard = importWizard;
            resultsPage.Prev += new Velvotra.Controls.WizardPageChangeEventHandler(resultsPage_Prev);
            resultsPage.Finish += new System.EventHandler(resultsPage_Finish);
            // 
            // resultsList
            // 
            resultsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { columnHeader1, columnHeader2 });
            resultsList.Dock = System.Windows.Forms.DockStyle.Fill;
            resultsList.Location = new System.Drawing.Point(0, 25);
            resultsList.Name = "resultsList";
            resultsList.Size = new System.Drawing.Size(645, 323);
            resultsList.TabIndex = 1;
            resultsList.UseCompatibleStateImageBehavior = false;
            resultsList.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            columnHeader1.Text = "Строка";
            columnHeader1.Width = 143;
            // 
            // columnHeader2
            // 
            columnHeader2.Text = "Сообщение";
            columnHeader2.Width = 496;
            // 
            // toolStrip2
            // 
            toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { checkDataButton });
            toolStrip2.Location = new System.Drawing.Point(0, 0);
            toolStrip2.Name = "toolStrip2";
            toolStrip2.Size = new System.Drawing.Size(645, 25);
            toolStrip2.TabIndex = 0;
            toolStrip2.Text = "toolStrip2";
            // 
            // checkDataButton
            // 
            checkDataButton.Image = global::Velvotra.Common.Properties.Resources.sanityCheck1;
            checkDataButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            checkDataButton.Name = "checkDataButton";
            checkDataButton.Size = new System.Drawing.Size(131, 22);
            checkDataButton.Text = "Проверить данные";
            checkDataButton.Click += new System.EventHandler(checkDataButton_Click);
            // 
            // OrderImportMaster
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(645, 448);
            Controls.Add(importWizard);
            Name = "OrderImportMaster";
            Text = "Импорт заявки";
            selectColumnsPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(selectedColumnsGrid)).EndInit();
            optionsPage.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            selectCustomerBox.ResumeLayout(false);
            selectCustomerBox.PerformLayout();
            selectDataPage.ResumeLayout(false);
            selectDataPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(importDataGrid)).EndInit();
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            resultsPage.ResumeLayout(false);
            resultsPage.PerformLayout();
            toolStrip2.ResumeLayout(false);
            toolStrip2.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Its FinishButton is turned on or off by the constructor, selectColumnsPage_Next and
        /// resultsPage_Prev.
        /// </summary>
        private Wizard importWizard;
        private WizardPage selectDataPage;
        private WizardPage selectColumnsPage;
        /// <summary>
        /// Mapping grid bound to _columns, with one row per system field.
        /// </summary>
        private System.Windows.Forms.DataGridView selectedColumnsGrid;
        /// <summary>
        /// Shows _importTable as it was pasted.
        /// </summary>
        private System.Windows.Forms.DataGridView importDataGrid;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton pasteDataButton;
        private System.Windows.Forms.ToolStripButton clearTableButton;
        private WizardPage optionsPage;
        private WizardPage resultsPage;
        /// <summary>
        /// The constructor hides this box when the customer is fixed.
        /// </summary>
        private System.Windows.Forms.GroupBox selectCustomerBox;
        private System.Windows.Forms.TextBox customerTextBox;
        private System.Windows.Forms.Button selectCustomerButton;
        /// <summary>
        /// Items are Pair&lt;string, int&gt; objects bound by FillFormData.
        /// </summary>
        private System.Windows.Forms.ComboBox competitionTypeComboBox;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox groupTextBox;
        private System.Windows.Forms.Button selectGroupButton;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TextBox orderNameTextBox;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripButton checkDataButton;
        /// <summary>
        /// Shows one row per server error message: the position name first, then the message.
        /// </summary>
        private System.Windows.Forms.ListView resultsList;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        /// <summary>
        /// Read-only column bound to SystemName.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn systemTypeColumn;
        /// <summary>
        /// Combo column whose items come from _userColumns. Its value is written back to each
        /// entry's UserType.
        /// </summary>
        private System.Windows.Forms.DataGridViewComboBoxColumn exelTypeColumn;
        #endregion        
    }
}
