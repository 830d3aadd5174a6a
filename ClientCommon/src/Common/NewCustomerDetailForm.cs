/*
 * Shows one customer organisation in a WinForms dialog that can be edited or locked read-only. The
 * id constructors fetch a CustomerData object from ServerProxyCommon and LoadData spreads it over
 * the controls: scalar fields through dataBinder, the accounts, contact persons and subordinate
 * lists through tableBinder1, and users through a BindingSource. List edits change the collections
 * in _data in place and then rebuild their list view. On OK the bound control values are copied
 * back into _data.Customer and the whole object goes to UpdateCustomer. The ReadOnly setter must
 * run after construction, because it overrides some Enabled states that the constructor set from
 * permissions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Interop;
using Velvotra.Common.Properties;
using Velvotra.Common.WPF.Customer;
using Velvotra.Config;
using Velvotra.Controls;
using Velvotra.Data;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Security;

namespace Velvotra.Common
{
	/// <summary>
	/// Dialog for one customer organisation: loads CustomerData from the server, binds it to the
	/// controls and sends it back on OK. Permissions decide which controls are shown or enabled.
	/// </summary>
	public class NewCustomerDetailForm : Form
	{
		/// <summary>
		/// Assigned only by the id constructors and stays null after the parameterless one. List
		/// handlers and OK change this object in place, and it is the object UpdateCustomer sends.
		/// </summary>
		private readonly CustomerData _data;
		/// <summary>
		/// Read only when opening CustomerDirForm, where null becomes -1.
		/// </summary>
		private readonly int? _authorizedAgency;
		private bool _readonly;
		/// <summary>
		/// _regularFont is the form's font after InitializeComponent. _boldFont is built from it,
		/// and the Enter and Leave handlers switch linked labels between the two.
		/// </summary>
		private readonly Font _regularFont;
		private readonly Font _boldFont;
		/// <summary>
		/// Customer id passed to the constructor. It stays null for the parameterless constructor,
		/// and the documents button needs it.
		/// </summary>
		private int? _customer;
		/// <summary>
		/// Column and direction of the last users-grid sort. Clicking the same column again
		/// reverses the direction.
		/// </summary>
		private string _lastSortedName;
		private ListSortDirection _lastSortedDir;
		private IContainer components;

		public NewCustomerDetailForm()
		{
			InitializeComponent();
			visibleCheckBox.Visible = PermissionSet.LocalPermissions["Customer", "SetVisible"];
			VisibleWWWCheckBox.Visible = PermissionSet.LocalPermissions["Customer", "SetVisibleWWW"];
			usersGroupBox.Visible = PermissionSet.LocalPermissions["Customer", "ViewUsers"];
			certButton.Visible = PermissionSet.LocalPermissions["Customer", "ViewCertRoles"];
			legalActComboBox.Enabled = PermissionSet.LocalPermissions["Customer", "SetLegalAct"];
			dogovorLimitTextBox.Enabled = PermissionSet.LocalPermissions["Customer", "EditDogovorLimit"];

			areaComboBox.ValueMember = "Id";
			areaComboBox.DisplayMember = "NameWhithCode";
			areaComboBox.DataSource = Directories.Areas;

			// The handler is attached before DataSource is assigned, so the assignment raises it
			// once while _data is still null.
			regionComboBox.SelectedIndexChanged += RegionComboBoxSelectedIndexChanged;
			regionComboBox.ValueMember = "Id";
			regionComboBox.DisplayMember = "CodeWithName";
			regionComboBox.DataSource = Directories.Regions;

			municipalTypeComboBox.ValueMember = "Id";
			municipalTypeComboBox.DisplayMember = "Title";
			municipalTypeComboBox.DataSource = Directories.MunicipalTypes;

			financeTypeComboBox.ValueMember = "Id";
			financeTypeComboBox.DisplayMember = "Description";
			// Only finance types whose Visible flag is set are offered.
			financeTypeComboBox.DataSource =
				Directories.FinanceTypes.Where(a => a.Visible).ToList();

			legalActComboBox.ValueMember = "Id";
			legalActComboBox.DisplayMember = "Description";
			legalActComboBox.DataSource = Directories.LegalActs;

			_regularFont = Font;
			_boldFont = new Font(_regularFont, FontStyle.Bold);
			codeSpzTextBox.Enabled = PermissionSet.LocalPermissions["Customer", "EditCodeSPZ"];
			documentsButton.Visible = PermissionSet.LocalPermissions["Customer", "ViewCustomerDocuments"];
			button_ContractService.Visible =
				PermissionSet.LocalPermissions["Customer", "AllowViewContractServiceCustomer"];
			// _customer is always null at this point, so the button starts disabled. The id
			// constructors set Enabled again after loading.
			button_ContractService.Enabled = _customer.HasValue;

			VelvotraHelpProvider.AddHelpProvider(this, "NewCustomerDetailForm");
		}

		/// <summary>
		/// A null result from GetCustomerData leaves _data null. LoadData then shows the failure
		/// message and closes the form.
		/// </summary>
		public NewCustomerDetailForm(int? customer)
			: this()
		{
			_data = ServerProxyCommon.Instance.GetCustomerData(customer);
			_customer = customer;
			LoadData();
			// Enabled even when customer is null. In that case the click handler falls back to the
			// loaded customer's id.
			button_ContractService.Enabled = true;
		}

		/// <summary>
		/// The agency is stored after the fetch and before LoadData. Only the two selection dialogs
		/// read it.
		/// </summary>
		public NewCustomerDetailForm(int customer, int? authorizedAgency)
			: this()
		{
			_data = ServerProxyCommon.Instance.GetCustomerData(customer);
			areaComboBox.DisplayMember = "NameWhithCode";
			_authorizedAgency = authorizedAgency;
			_customer = customer;
			LoadData();
			button_ContractService.Enabled = _customer.HasValue;
		}


		/// <summary>
		/// Switching to read-only locks the bound fields, disables list editing and hides OK.
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				return _readonly;
			}
			set
			{
				_readonly = value;

				// codeSpzTextBox, dogovorLimitTextBox, the two visibility check boxes and
				// ChooseCustomerButton are in neither list, so this property leaves them as the
				// permissions set them.
				registrationNullableDatePicker.ReadOnly = actualAddressNamedTextBox.ReadOnly = legalAddressNamedTextBox.ReadOnly =
				   mainManagerTextBox.ReadOnly = budgetCodeTextBox.ReadOnly = regPlaceTextBox.ReadOnly = emailTextBox.ReadOnly =
				   employeeEmailTextBox.ReadOnly = employeePositionTextBox.ReadOnly = employeeNameTextBox.ReadOnly =
				   registryNumberTextBox.ReadOnly = employeeTelephoneTextBox.ReadOnly = codeSubGrbsTextBox.ReadOnly =
				   codeGrbsTextBox.ReadOnly = ogrnTextBox.ReadOnly = okonhTextBox.ReadOnly = okpoTextBox.ReadOnly =
				   kppTextBox.ReadOnly = innTextBox.ReadOnly = okatoTextBox.ReadOnly = faxTextBox.ReadOnly =
				   siteTextBox.ReadOnly = telephoneTextBox.ReadOnly = reestrNumberTextBox.ReadOnly = incorpFormTextBox.ReadOnly =
				   shortNameTextBox.ReadOnly = fullNameTextBox.ReadOnly = oktmoTextBox.ReadOnly = value;

				// In read-only mode the municipal type is disabled and OK is hidden, so nothing
				// can be sent to the server.
				municipalTypeComboBox.Enabled =
				okButton.Visible = !value;
				// Setting ReadOnly to false enables legalActComboBox even when the SetLegalAct
				// permission disabled it in the constructor.
				financeTypeComboBox.Enabled = legalActComboBox.Enabled = areaComboBox.Enabled =
				regionComboBox.Enabled =  deletePersonButton.Enabled =
				editPersonButton.Enabled = addPersonButton.Enabled = deleteAccountButton.Enabled =
				editAccountButton.Enabled = addAccountButton.Enabled = deleteChildButton.Enabled =
				addChildButton.Enabled = openButton.Enabled = !value;

				// The cancel button becomes "Close" because nothing can be saved in read-only
				// mode.
				cancelButton.Text = value ? "Закрыть" : "Отмена";

				// This must come after the bulk assignment above. In edit mode, the
				// "updateCustomerByOOS" parameter re-locks the names, contacts, codes and
				// addresses, overriding the false set there.
				if (!_readonly)
				{
					fullNameTextBox.ReadOnly = shortNameTextBox.ReadOnly = telephoneTextBox.ReadOnly
						= faxTextBox.ReadOnly = emailTextBox.ReadOnly = okpoTextBox.ReadOnly = kppTextBox.ReadOnly
						= innTextBox.ReadOnly = legalAddressNamedTextBox.ReadOnly = actualAddressNamedTextBox.ReadOnly
						= Parameters.Instance["updateCustomerByOOS"];
				}
			}
		}

		private void LoadData()
		{
			// Called first so that a null _data shows the message and closes before the early
			// return below.
			LoadChildren();
			if (_data == null)
				return;
			LoadAccounts();
			LoadContactPersons();
			LoadChildren();
			// Users are shown in a grid, not through tableBinder1 like the other three lists.
			LoadUsers();

			// The contract limit has no binding, so it is written by hand after the bound fields
			// are loaded.
			dataBinder.LoadData(_data.Customer);
			if (_data.Customer.DogovorLimit.HasValue)
			{
				// C2 uses the current culture's currency format. The dogovorLimit Enter handler
				// switches the text to N2 while editing.
				dogovorLimitTextBox.Text = _data.Customer.DogovorLimit.Value.ToString("C2");
			}
			// The window title falls back to the short name when the full name is null or empty.
			Text = string.IsNullOrEmpty(_data.Customer.FullName) ? _data.Customer.ShortName : _data.Customer.FullName;
		}

		/// <summary>
		/// The person handlers use the view's selected indices as positions in
		/// _data.ContactPersons, so the view is rebuilt after every change to keep the two aligned.
		/// </summary>
		private void LoadContactPersons()
		{
			tableBinder1.LoadTable(
				_data.ContactPersons,
				"ContactPersons",
				new Column("Post", "String", "Должность"),
				new Column("Name", "String", "Ф.И.О."),
				new Column("Phone", "String", "Тел."),
				new Column("EMail", "String", "E-mail"),
				new Column("Comment", "String", "Направление деятельности"));

		}

		/// <summary>
		/// Same pattern as LoadContactPersons for _data.Accounts, whose positions the account
		/// handlers index by.
		/// </summary>
		private void LoadAccounts()
		{
			tableBinder1.LoadTable(
				_data.Accounts,
				"Accounts",
				new Column("BankName", "String", "Банк"),
				new Column("BIK", "String", "БИК"),
				new Column("PersonalAccount", "String", "Лицевой счет"),
				new Column("CorrAccount", "String", "Корренспондентский счет"),
				new Column("PaymentAccount", "String", "Расчетный счет"));

		}

		/// <summary>
		/// With no data loaded, the form shows a message and closes instead of filling the lists.
		/// </summary>
		private void LoadChildren()
		{
			if (_data == null)
			{
				MessageBox.Show("Форме не удалось успешно загрузиться, пожалуйста, попробуйте снова.");
				Close();
				return;
			}
			// The table name must match the one given to SetBindTable in InitializeComponent, or
			// the rows reach no list view.
			tableBinder1.LoadTable(
				_data.Children,
				"Children",
				new Column("FullName", "String", "Название"),
				new Column("CodeDepartment", "String", "Реестровый номер"),
				new Column("ActualAddress", "String", "Адрес"));

		}

		private void LoadUsers()
		{
			// With auto-generation off, only the designer columns appear, each filled from the
			// property named by its DataPropertyName.
			usersDataGridView.AutoGenerateColumns = false;
			// The sort handler casts this BindingSource's DataSource back to List<CustomerUser>,
			// so Users must keep that type.
			usersDataGridView.DataSource = new BindingSource(_data.Users, null);
			usersDataGridView.Refresh();
		}

		#region Events

		/// <summary>
		/// Setting DataSource in the constructor raises this handler before _data is assigned, so
		/// the null check skips that first call. Afterwards the area list is narrowed to the chosen
		/// region and the customer's area is selected again.
		/// </summary>
		private void RegionComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			if (regionComboBox.SelectedValue != null && _data != null)
			{
				var regionId = (int)regionComboBox.SelectedValue;
				// The query is deferred. It runs once when copied into the list and again for
				// Count() below.
				var areas = Directories.Areas.Where(a => a.Region == regionId);
				areaComboBox.DataSource = new List<Area>(areas);
				// With no areas in the region, the area box is disabled instead of showing an
				// empty list.
				areaComboBox.Enabled = areas.Count() > 0;
				// Re-applies the customer's saved area after the area list is replaced.
				areaComboBox.SelectedValue = _data.Customer.Area;
			}
		}

		private void FinanceTypeComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			// This also fires during binding, before _data exists. The rule applies only to users
			// allowed to set the legal act.
			if (financeTypeComboBox.SelectedValue != null && _data != null && PermissionSet.LocalPermissions["Customer", "SetLegalAct"])
			{
				// Finance type 2 forces legal act 1 and locks the choice. Any other type unlocks
				// it.
				if ((int)financeTypeComboBox.SelectedValue == 2)
				{
					// The forced value reaches the server only through dataBinder.GetData when OK
					// is clicked.
					legalActComboBox.SelectedValue = 1;
					legalActComboBox.Enabled = false;
				}
				else
					legalActComboBox.Enabled = true;
			}
		}


		/// <summary>
		/// The label linked to the focused control is drawn bold while the control has focus.
		/// </summary>
		private void FormControlEnter(object sender, EventArgs e)
		{
			var label = linkedLabels1.GetLinkedLabel(sender as Control);
			if (label != null) label.Font = _boldFont;
		}

		/// <summary>
		/// The label goes back to the form's regular font on leave.
		/// </summary>
		private void FormControlLeave(object sender, EventArgs e)
		{
			var label = linkedLabels1.GetLinkedLabel(sender as Control);
			if (label != null) label.Font = _regularFont;
		}

		/// <summary>
		/// okButton also has DialogResult.OK, so a caller using ShowDialog sees OK after this
		/// handler runs.
		/// </summary>
		private void OkButtonClick(object sender, EventArgs e)
		{
			// The control values must be copied into _data.Customer before the update call, or the
			// server gets the values loaded at open.
			dataBinder.GetData(_data.Customer);
			// Changes to accounts, contacts and subordinates are already in _data, so they go with
			// this call. Until this call, nothing is saved.
			ServerProxyCommon.Instance.UpdateCustomer(_data);
			Close();
		}

		private void AddChildClick(object sender, EventArgs e)
		{
			// With no authorized agency, -1 is passed.
			using (var dlg = new CustomerDirForm("Выбор подведомственного:") { AllowSelect = true, AllowEdit = false, AuthorizedAgency = _authorizedAgency ?? -1, Purpose = 1 })
			{
				if (dlg.ShowDialog(this) == DialogResult.OK && dlg.SelectedCustomer != null)
				{
					// The new child is built from four fields of the selected directory entry.
					// Nothing checks whether that organisation is already in the list.
					var child = new Customer(dlg.SelectedCustomer.Cust_Id,
												dlg.SelectedCustomer.Cust_Name,
												dlg.SelectedCustomer.CodeDepartment,
												dlg.SelectedCustomer.AddressActual);
					_data.Children.Add(child);
				}
			}
			// The list is reloaded even when the dialog is cancelled.
			LoadChildren();
		}

		private void DeleteChildClick(object sender, EventArgs e)
		{
			// Removal goes from the last selected index down so the remaining indices stay valid.
			// With rows 1 and 3 selected, removing 3 first leaves row 1 in place; removing 1 first
			// would shift row 3 to index 2.
			for (var i = childrenListView.SelectedIndices.Count - 1; i >= 0; i--)
				_data.Children.RemoveAt(childrenListView.SelectedIndices[i]);
			LoadChildren();
		}

		private void CancelButtonClick(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// The dialog starts from an empty account. Only an OK result adds it, so cancelling leaves
		/// the list and view unchanged.
		/// </summary>
		private void AddAccountButtonClick(object sender, EventArgs e)
		{
			using (var dlg = new CustomerAccountEditForm(new CustomerAccount()))
			{
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					_data.Accounts.Add(dlg.CustomerAccount);
					LoadAccounts();
				}
			}
		}

		/// <summary>
		/// Only the first selected row is edited, even when several are selected.
		/// </summary>
		private void EditAccountButtonClick(object sender, EventArgs e)
		{
			if (accountsListView.SelectedIndices.Count > 0)
			{
				var index = accountsListView.SelectedIndices[0];
				// The dialog gets the stored account, and its result replaces the item at the same
				// index.
				using (var dlg = new CustomerAccountEditForm(_data.Accounts[index]))
				{
					if (dlg.ShowDialog(this) == DialogResult.OK)
					{
						_data.Accounts[index] = dlg.CustomerAccount;
						LoadAccounts();
					}
				}
			}
		}

		/// <summary>
		/// Removes back to front, as DeleteChildClick does, so the remaining selected indices stay
		/// valid.
		/// </summary>
		private void DeleteAccountButtonClick(object sender, EventArgs e)
		{
			for (var i = accountsListView.SelectedIndices.Count - 1; i >= 0; i--)
				_data.Accounts.RemoveAt(accountsListView.SelectedIndices[i]);
			LoadAccounts();
		}

		/// <summary>
		/// Same flow as AddAccountButtonClick, for contact persons.
		/// </summary>
		private void AddPersonClick(object sender, EventArgs e)
		{
			using (var dlg = new CustomerContactPersonEditForm(new CustomerContactPerson()))
			{
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					_data.ContactPersons.Add(dlg.CustomerContactPerson);
					LoadContactPersons();
				}
			}
		}

		private void EditPersonClick(object sender, EventArgs e)
		{
			if (contactPersonsListView.SelectedIndices.Count > 0)
			{
				// Only the first selected person is edited.
				var index = contactPersonsListView.SelectedIndices[0];
				using (var dlg = new CustomerContactPersonEditForm(_data.ContactPersons[index]))
				{
					if (dlg.ShowDialog(this) == DialogResult.OK)
					{
						_data.ContactPersons[index] = dlg.CustomerContactPerson;
						LoadContactPersons();
					}
				}
			}
		}

		/// <summary>
		/// Back-to-front removal, as for children and accounts.
		/// </summary>
		private void DeletePersonClick(object sender, EventArgs e)
		{
			for (var i = contactPersonsListView.SelectedIndices.Count - 1; i >= 0; i--)
			{
				var index = contactPersonsListView.SelectedIndices[i];
				_data.ContactPersons.RemoveAt(index);
			}
			LoadContactPersons();
		}

		private void OpenButtonClick(object sender, EventArgs e)
		{
			// Parent 0 means there is no parent, so nothing opens. The parent is always opened
			// read-only.
			if (_data.Customer.Parent == 0)
				return;
			// The parent is fetched again from the server by id. After ChooseCustomerButtonClick,
			// this opens the newly chosen parent even before OK is clicked.
			using (var dlg = new NewCustomerDetailForm(_data.Customer.Parent) { ReadOnly = true })
				dlg.ShowDialog(this);
		}

		private void HistoryButtonClick(object sender, EventArgs e)
		{
			// If the journal returns null, no window opens.
			var history = ServerProxyCommon.Instance.GetWebDocJournalRootData("Customer", _data.Customer.RootId);
			if (history != null)
				new Velvotra.Common.WPF.Customer.Wnd_History(history) { }.ShowDialog();
		}

		private void PrintButtonClick(object sender, EventArgs e)
		{
			var report = ClientReport.List.GetReportByMappingCatalog("Customer");
			if (report != null)
			{
				var clientReport = new ClientReport(report);
				// The report receives the customer's Id as its Cust_Id parameter.
				clientReport.Parameters["Cust_Id"].Value = _data.Customer.Id;
				ReportRenderResult renderResult = clientReport.Render("AWDOC");
				// When rendering fails, nothing is shown and no message appears.
				if (renderResult.Error == ReportRenderResult.RenderError.NoError)
					ClientUtils.ViewReport(renderResult.ReportBody, "doc");
			}
		}

		private void ChooseCustomerButtonClick(object sender, EventArgs e)
		{
			using (var dlg = new CustomerDirForm("Выбор владельца заявки:") { AllowSelect = true, AllowAdd = true, AuthorizedAgency = _authorizedAgency ?? -1 })
			{
				if (dlg.ShowDialog() == DialogResult.OK && dlg.SelectedCustomer != null)
				{
					// An organisation cannot be its own parent.
					if (dlg.SelectedCustomer.Cust_Id == _data.Customer.Id)
					{
						MessageBox.Show(this, "Невозможно выбрать собственную организацию.",
										"Ошибка выбора ГРБС", MessageBoxButtons.OK,
										MessageBoxIcon.Error);
					}
					else
					{
						// The new parent is kept only in _data until OK sends it to the server.
						_data.Customer.Parent = dlg.SelectedCustomer.Cust_Id;
						// The bound ParentTitle text is set directly so it shows the new parent
						// before saving.
						mainManagerTextBox.Text = dlg.SelectedCustomer.Cust_Name;
					}
				}
			}
		}

		/// <summary>
		/// The row header shows a 1-based row number, so row index 0 shows "1". The value is
		/// written only when it differs, so each paint does not set it again.
		/// </summary>
		private void UsersDataGridViewRowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
		{
			var value = usersDataGridView.Rows[e.RowIndex].HeaderCell.Value;
			if ((value == null) || (!value.Equals((e.RowIndex + 1).ToString())))
				usersDataGridView.Rows[e.RowIndex].HeaderCell.Value = (e.RowIndex + 1).ToString();
		}

		private void CertButtonClick(object sender, EventArgs e)
		{
			// Uses the loaded customer's Id, not _customer.
			using (var csp = new ListCertForm(_data.Customer.Id))
			{
				csp.ShowDialog();
			}
		}


		private void documentsButton_Click(object sender, EventArgs e)
		{
			if (!_customer.HasValue)
			{
				MessageBox.Show("Документация в данный момент недоступна");
				return;
			}
			// Passes the window title, which LoadData set to the full name or, if that is empty,
			// the short name.
			new CustomerDocumentsForm(_customer.Value, Text).ShowDialog();
		}

		/// <summary>
		/// When the box is not focused, the limit shows in currency format (C2).
		/// </summary>
		private void dogovorLimitTextBox_Leave(object sender, EventArgs e)
		{
			// KeyUp stores only valid text, so leaving with invalid text restores the last valid
			// limit. If no limit is stored, the typed text stays as it is.
			if (_data.Customer.DogovorLimit.HasValue)
			{
				dogovorLimitTextBox.Text = _data.Customer.DogovorLimit.Value.ToString("C2");
			}
		}

		private void dogovorLimitTextBox_Enter(object sender, EventArgs e)
		{
			if (_data.Customer.DogovorLimit.HasValue)
			{
				// While editing, N2 drops the currency symbol so the text can be parsed again. In
				// an en-US culture, 1234.5 shows as "1,234.50".
				dogovorLimitTextBox.Text = _data.Customer.DogovorLimit.Value.ToString("N2");
			}
			dogovorLimitTextBox.SelectAll();
		}

		private void dogovorLimitTextBox_KeyUp(object sender, KeyEventArgs e)
		{
			// decimal.TryParse uses the current culture. In en-US, "1,234.5" parses as 1234.5
			// because the comma is a group separator.
			decimal parsResult;
			// Parsing runs on every key release. Empty, unparsable or negative text leaves the
			// last valid limit unchanged.
			if (Decimal.TryParse(dogovorLimitTextBox.Text.Trim(), out parsResult)
				&& parsResult >= 0)
			{
				// The stored limit is rounded to two decimals.
				_data.Customer.DogovorLimit = Velvotra.Common.MathUtils.Round(parsResult, 2);
			}
		}

		private void dogovorLimitTextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			char key = e.KeyChar;
			// Only digits, '.', ',' and control keys are accepted, so a minus sign cannot be
			// typed.
			if (!Char.IsDigit(key) && key != '.' && key != ',' && !Char.IsControl(key))
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// InitializeComponent routes both header clicks and header double-clicks here.
		/// </summary>
		private void usersDataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			// Index -1 is the row-header column. An empty grid returns before the stored column or
			// direction changes.
			if (e.ColumnIndex < 0 || usersDataGridView.Rows.Count == 0) return;

			// Example: clicking Name sorts ascending, Name again sorts descending, then ValidTo
			// starts ascending.
			if (usersDataGridView.Columns[e.ColumnIndex].DataPropertyName == _lastSortedName)
			{
				if (_lastSortedDir == ListSortDirection.Ascending)
					_lastSortedDir = ListSortDirection.Descending;
				else
					_lastSortedDir = ListSortDirection.Ascending;
			}
			else
			{
				_lastSortedName = usersDataGridView.Columns[e.ColumnIndex].DataPropertyName;
				_lastSortedDir = ListSortDirection.Ascending;
			}

			// The sort runs on the list behind the BindingSource, so the grid rows follow it.
			List<CustomerUser> list = (List<CustomerUser>)((BindingSource)usersDataGridView.DataSource).DataSource;

			// The property type comes from the first user. The Rows.Count check above guarantees
			// at least one.
			if (list.First().GetType().GetProperty(_lastSortedName).PropertyType == typeof(DateTime)
			|| list.First().GetType().GetProperty(_lastSortedName).PropertyType == typeof(DateTime?))
			{
				// DateTime and DateTime? columns compare as dates. The ±1 factor reverses the
				// result for descending.
				list.Sort(delegate (CustomerUser x, CustomerUser y)
				{
					// If either value is null, the pair counts as equal and keeps no defined
					// order.
					if (x.GetType().GetProperty(_lastSortedName).GetValue(x, null) != null
					&& y.GetType().GetProperty(_lastSortedName).GetValue(y, null) != null)
						return (_lastSortedDir == ListSortDirection.Ascending ? 1 : -1) *
						((DateTime)x.GetType().GetProperty(_lastSortedName).GetValue(x, null)).CompareTo(
						(DateTime)y.GetType().GetProperty(_lastSortedName).GetValue(y, null));

					else return 0;
				});
			}
			else
			{
				// Every other column compares the ToString() text. Numbers therefore sort as text,
				// so "10" comes before "9", and a bool column orders "False" before "True".
				list.Sort(delegate (CustomerUser x, CustomerUser y)
				{
					if (x.GetType().GetProperty(_lastSortedName).GetValue(x, null) != null
					&& y.GetType().GetProperty(_lastSortedName).GetValue(y, null) != null)
						return (_lastSortedDir == ListSortDirection.Ascending ? 1 : -1) *
						x.GetType().GetProperty(_lastSortedName).GetValue(x, null).ToString().CompareTo(
						y.GetType().GetProperty(_lastSortedName).GetValue(y, null).ToString());

					else return 0;
				});
			}

			// The list behind the BindingSource is sorted in place, so only a repaint is needed.
			usersDataGridView.Refresh();
		}

		private void button_ContractService_Click(object sender, EventArgs e)
		{
			// The constructor id is used first. Otherwise the loaded customer's id is used, but
			// only if it is positive.
			if (_customer.HasValue)
			{
				// The current ReadOnly state is passed on, so a locked form opens the window
				// locked as well.
				var wnd = new ContractServiceWindow(_customer.Value, null, ReadOnly);
				wnd.ShowDialog();
			}
			else
			{
				if (_data != null && _data.Customer != null)
				{
					if (_data.Customer.Id > 0)
					{
						var wnd = new ContractServiceWindow(_data.Customer.Id, null, ReadOnly);
						wnd.ShowDialog();
					}
					else
						MessageBox.Show("Заказчик пока не зарегистрирован в системе, повторите попытку после прохождения процедуры регистрации");
				}
				else
					MessageBox.Show("Извините, функция недоступна для данного заказчика");
			}
		}


		#endregion

		#region Windows Forms Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the components container is disposed here. The base class disposes the child
			// controls.
			if (disposing && (components != null)) components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Besides layout, this registers each bound control's property name with
		/// dataBinder.SetBind, each list view's table name with tableBinder1.SetBindTable and each
		/// field's label with linkedLabels1, and it wires the Enter and Leave highlight handlers.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewCustomerDetailForm));
			this.fullNameLabel = new System.Windows.Forms.Label();
			this.fullNameTextBox = new System.Windows.Forms.TextBox();
			this.shortNameLabel = new System.Windows.Forms.Label();
			this.shortNameTextBox = new System.Windows.Forms.TextBox();
			this.incorpFormLabel = new System.Windows.Forms.Label();
			this.incorpFormTextBox = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.oktmoLabel = new System.Windows.Forms.Label();
			this.oktmoTextBox = new System.Windows.Forms.TextBox();
			this.dogovorLimitTextBox = new System.Windows.Forms.TextBox();
			this.dogovorLimitLabel = new System.Windows.Forms.Label();
			this.legalActComboBox = new System.Windows.Forms.ComboBox();
			this.legalActLabel = new System.Windows.Forms.Label();
			this.financeTypeComboBox = new System.Windows.Forms.ComboBox();
			this.financeTypeLabel = new System.Windows.Forms.Label();
			this.codeSpzTextBox = new System.Windows.Forms.TextBox();
			this.lbCodeSPZ = new System.Windows.Forms.Label();
			this.ChooseCustomerButton = new System.Windows.Forms.Button();
			this.mainManagerTextBox = new System.Windows.Forms.TextBox();
			this.budgetCodeTextBox = new System.Windows.Forms.TextBox();
			this.budgetCodeLabel = new System.Windows.Forms.Label();
			this.municipalTypeComboBox = new System.Windows.Forms.ComboBox();
			this.municipalTypeLabel = new System.Windows.Forms.Label();
			this.registrationGroupBox = new System.Windows.Forms.GroupBox();
			this.registryNumberLabel = new System.Windows.Forms.Label();
			this.registryNumberTextBox = new System.Windows.Forms.TextBox();
			this.dateRegLabel = new System.Windows.Forms.Label();
			this.registrationNullableDatePicker = new Velvotra.Controls.NullableDatePicker();
			this.regPlaceTextBox = new System.Windows.Forms.TextBox();
			this.regPlaceLabel = new System.Windows.Forms.Label();
			this.actualAddressLabel = new System.Windows.Forms.Label();
			this.legalAddressNamedTextBox = new Velvotra.Controls.NamedTextBox();
			this.actualAddressNamedTextBox = new Velvotra.Controls.NamedTextBox();
			this.legalAddressLabel = new System.Windows.Forms.Label();
			this.codeSubGrbsTextBox = new System.Windows.Forms.TextBox();
			this.codeGrbsTextBox = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.okatoLabel = new System.Windows.Forms.Label();
			this.okatoTextBox = new System.Windows.Forms.TextBox();
			this.ogrnTextBox = new System.Windows.Forms.TextBox();
			this.okonhTextBox = new System.Windows.Forms.TextBox();
			this.okpoTextBox = new System.Windows.Forms.TextBox();
			this.kppTextBox = new System.Windows.Forms.TextBox();
			this.innTextBox = new System.Windows.Forms.TextBox();
			this.ogrnLabel = new System.Windows.Forms.Label();
			this.okonhLabel = new System.Windows.Forms.Label();
			this.okpoLabel = new System.Windows.Forms.Label();
			this.kppLabel = new System.Windows.Forms.Label();
			this.innLabel = new System.Windows.Forms.Label();
			this.openButton = new System.Windows.Forms.Button();
			this.mainManagerLabel = new System.Windows.Forms.Label();
			this.areaLabel = new System.Windows.Forms.Label();
			this.areaComboBox = new System.Windows.Forms.ComboBox();
			this.regionComboBox = new System.Windows.Forms.ComboBox();
			this.regionLabel = new System.Windows.Forms.Label();
			this.faxLabel = new System.Windows.Forms.Label();
			this.telephoneLabel = new System.Windows.Forms.Label();
			this.emailLabel = new System.Windows.Forms.Label();
			this.siteLabel = new System.Windows.Forms.Label();
			this.reestrNumberLabel = new System.Windows.Forms.Label();
			this.faxTextBox = new System.Windows.Forms.TextBox();
			this.telephoneTextBox = new System.Windows.Forms.TextBox();
			this.emailTextBox = new System.Windows.Forms.TextBox();
			this.siteTextBox = new System.Windows.Forms.TextBox();
			this.reestrNumberTextBox = new System.Windows.Forms.TextBox();
			this.dataBinder = new Velvotra.Controls.DataBinder();
			this.employeeNameTextBox = new System.Windows.Forms.TextBox();
			this.employeePositionTextBox = new System.Windows.Forms.TextBox();
			this.employeeTelephoneTextBox = new System.Windows.Forms.TextBox();
			this.employeeEmailTextBox = new System.Windows.Forms.TextBox();
			this.visibleCheckBox = new System.Windows.Forms.CheckBox();
			this.VisibleWWWCheckBox = new System.Windows.Forms.CheckBox();
			this.linkedLabels1 = new Velvotra.Controls.LinkedLabels();
			this.nameLabel = new System.Windows.Forms.Label();
			this.employeePositionLabel = new System.Windows.Forms.Label();
			this.employeeTelephoneLabel = new System.Windows.Forms.Label();
			this.employeeEmailLabel = new System.Windows.Forms.Label();
			this.bankingDetailsGoupBox = new System.Windows.Forms.GroupBox();
			this.accountsListView = new System.Windows.Forms.ListView();
			this.panel2 = new System.Windows.Forms.Panel();
			this.deleteAccountButton = new System.Windows.Forms.Button();
			this.addAccountButton = new System.Windows.Forms.Button();
			this.editAccountButton = new System.Windows.Forms.Button();
			this.childrenGroupBox = new System.Windows.Forms.GroupBox();
			this.childrenListView = new System.Windows.Forms.ListView();
			this.panel3 = new System.Windows.Forms.Panel();
			this.addChildButton = new System.Windows.Forms.Button();
			this.deleteChildButton = new System.Windows.Forms.Button();
			this.contactPersonsGroupBox = new System.Windows.Forms.GroupBox();
			this.contactPersonsListView = new System.Windows.Forms.ListView();
			this.panel4 = new System.Windows.Forms.Panel();
			this.addPersonButton = new System.Windows.Forms.Button();
			this.editPersonButton = new System.Windows.Forms.Button();
			this.deletePersonButton = new System.Windows.Forms.Button();
			this.managerInfoGroupBox = new System.Windows.Forms.GroupBox();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.splitContainer3 = new System.Windows.Forms.SplitContainer();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.printButton = new System.Windows.Forms.Button();
			this.historyButton = new System.Windows.Forms.Button();
			this.panel5 = new System.Windows.Forms.Panel();
			this.button_ContractService = new System.Windows.Forms.Button();
			this.documentsButton = new System.Windows.Forms.Button();
			this.certButton = new System.Windows.Forms.Button();
			this.usersGroupBox = new System.Windows.Forms.GroupBox();
			this.usersDataGridView = new System.Windows.Forms.DataGridView();
			this.User_Name = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ValidTo = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Post = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Telephone = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Email = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Active = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.DisableReason = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.SerialNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ValidFrom = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.UserTS = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.tableBinder1 = new Velvotra.Controls.TableBinder();
			this.panel1.SuspendLayout();
			this.registrationGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataBinder)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.linkedLabels1)).BeginInit();
			this.bankingDetailsGoupBox.SuspendLayout();
			this.panel2.SuspendLayout();
			this.childrenGroupBox.SuspendLayout();
			this.panel3.SuspendLayout();
			this.contactPersonsGroupBox.SuspendLayout();
			this.panel4.SuspendLayout();
			this.managerInfoGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
			this.splitContainer3.Panel1.SuspendLayout();
			this.splitContainer3.Panel2.SuspendLayout();
			this.splitContainer3.SuspendLayout();
			this.panel5.SuspendLayout();
			this.usersGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.usersDataGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableBinder1)).BeginInit();
			this.SuspendLayout();
			// 
			// fullNameLabel
			// 
			this.fullNameLabel.AutoSize = true;
			this.fullNameLabel.Location = new System.Drawing.Point(3, 6);
			this.fullNameLabel.Name = "fullNameLabel";
			this.fullNameLabel.Size = new System.Drawing.Size(122, 13);
			this.fullNameLabel.TabIndex = 0;
			this.fullNameLabel.Text = "Полное наименование";
			// 
			// fullNameTextBox
			// 
			this.fullNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.fullNameTextBox, "FullName");
			this.linkedLabels1.SetLinkedLabel(this.fullNameTextBox, this.fullNameLabel);
			this.fullNameTextBox.Location = new System.Drawing.Point(220, 3);
			this.fullNameTextBox.Name = "fullNameTextBox";
			this.fullNameTextBox.Size = new System.Drawing.Size(388, 20);
			this.fullNameTextBox.TabIndex = 0;
			this.fullNameTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.fullNameTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// shortNameLabel
			// 
			this.shortNameLabel.AutoSize = true;
			this.shortNameLabel.Location = new System.Drawing.Point(3, 32);
			this.shortNameLabel.Name = "shortNameLabel";
			this.shortNameLabel.Size = new System.Drawing.Size(126, 13);
			this.shortNameLabel.TabIndex = 0;
			this.shortNameLabel.Text = "Краткое наименование";
			// 
			// shortNameTextBox
			// 
			this.shortNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.shortNameTextBox, "ShortName");
			this.linkedLabels1.SetLinkedLabel(this.shortNameTextBox, this.shortNameLabel);
			this.shortNameTextBox.Location = new System.Drawing.Point(220, 29);
			this.shortNameTextBox.Name = "shortNameTextBox";
			this.shortNameTextBox.Size = new System.Drawing.Size(388, 20);
			this.shortNameTextBox.TabIndex = 1;
			this.shortNameTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.shortNameTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// incorpFormLabel
			// 
			this.incorpFormLabel.AutoSize = true;
			this.incorpFormLabel.Location = new System.Drawing.Point(3, 58);
			this.incorpFormLabel.Name = "incorpFormLabel";
			this.incorpFormLabel.Size = new System.Drawing.Size(180, 13);
			this.incorpFormLabel.TabIndex = 2;
			this.incorpFormLabel.Text = "Организационно-правовая форма";
			// 
			// incorpFormTextBox
			// 
			this.incorpFormTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.incorpFormTextBox, "Property");
			this.linkedLabels1.SetLinkedLabel(this.incorpFormTextBox, this.incorpFormLabel);
			this.incorpFormTextBox.Location = new System.Drawing.Point(220, 55);
			this.incorpFormTextBox.Name = "incorpFormTextBox";
			this.incorpFormTextBox.Size = new System.Drawing.Size(388, 20);
			this.incorpFormTextBox.TabIndex = 2;
			this.incorpFormTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.incorpFormTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.oktmoLabel);
			this.panel1.Controls.Add(this.oktmoTextBox);
			this.panel1.Controls.Add(this.dogovorLimitTextBox);
			this.panel1.Controls.Add(this.dogovorLimitLabel);
			this.panel1.Controls.Add(this.legalActComboBox);
			this.panel1.Controls.Add(this.legalActLabel);
			this.panel1.Controls.Add(this.financeTypeComboBox);
			this.panel1.Controls.Add(this.financeTypeLabel);
			this.panel1.Controls.Add(this.codeSpzTextBox);
			this.panel1.Controls.Add(this.lbCodeSPZ);
			this.panel1.Controls.Add(this.ChooseCustomerButton);
			this.panel1.Controls.Add(this.mainManagerTextBox);
			this.panel1.Controls.Add(this.budgetCodeTextBox);
			this.panel1.Controls.Add(this.budgetCodeLabel);
			this.panel1.Controls.Add(this.municipalTypeComboBox);
			this.panel1.Controls.Add(this.municipalTypeLabel);
			this.panel1.Controls.Add(this.registrationGroupBox);
			this.panel1.Controls.Add(this.actualAddressLabel);
			this.panel1.Controls.Add(this.legalAddressNamedTextBox);
			this.panel1.Controls.Add(this.actualAddressNamedTextBox);
			this.panel1.Controls.Add(this.legalAddressLabel);
			this.panel1.Controls.Add(this.codeSubGrbsTextBox);
			this.panel1.Controls.Add(this.codeGrbsTextBox);
			this.panel1.Controls.Add(this.label11);
			this.panel1.Controls.Add(this.okatoLabel);
			this.panel1.Controls.Add(this.okatoTextBox);
			this.panel1.Controls.Add(this.ogrnTextBox);
			this.panel1.Controls.Add(this.okonhTextBox);
			this.panel1.Controls.Add(this.okpoTextBox);
			this.panel1.Controls.Add(this.kppTextBox);
			this.panel1.Controls.Add(this.innTextBox);
			this.panel1.Controls.Add(this.ogrnLabel);
			this.panel1.Controls.Add(this.okonhLabel);
			this.panel1.Controls.Add(this.okpoLabel);
			this.panel1.Controls.Add(this.kppLabel);
			this.panel1.Controls.Add(this.innLabel);
			this.panel1.Controls.Add(this.openButton);
			this.panel1.Controls.Add(this.mainManagerLabel);
			this.panel1.Controls.Add(this.areaLabel);
			this.panel1.Controls.Add(this.areaComboBox);
			this.panel1.Controls.Add(this.regionComboBox);
			this.panel1.Controls.Add(this.regionLabel);
			this.panel1.Controls.Add(this.fullNameLabel);
			this.panel1.Controls.Add(this.faxLabel);
			this.panel1.Controls.Add(this.telephoneLabel);
			this.panel1.Controls.Add(this.emailLabel);
			this.panel1.Controls.Add(this.siteLabel);
			this.panel1.Controls.Add(this.reestrNumberLabel);
			this.panel1.Controls.Add(this.incorpFormLabel);
			this.panel1.Controls.Add(this.fullNameTextBox);
			this.panel1.Controls.Add(this.faxTextBox);
			this.panel1.Controls.Add(this.telephoneTextBox);
			this.panel1.Controls.Add(this.emailTextBox);
			this.panel1.Controls.Add(this.siteTextBox);
			this.panel1.Controls.Add(this.reestrNumberTextBox);
			this.panel1.Controls.Add(this.incorpFormTextBox);
			this.panel1.Controls.Add(this.shortNameLabel);
			this.panel1.Controls.Add(this.shortNameTextBox);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.linkedLabels1.SetLinkedLabel(this.panel1, null);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(609, 568);
			this.panel1.TabIndex = 0;
			// 
			// oktmoLabel
			// 
			this.oktmoLabel.AutoSize = true;
			this.oktmoLabel.Location = new System.Drawing.Point(2, 291);
			this.oktmoLabel.Name = "oktmoLabel";
			this.oktmoLabel.Size = new System.Drawing.Size(46, 13);
			this.oktmoLabel.TabIndex = 137;
			this.oktmoLabel.Text = "ОКТMО";
			this.oktmoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// oktmoTextBox
			// 
			this.oktmoTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.oktmoTextBox, "OKTMO");
			this.linkedLabels1.SetLinkedLabel(this.oktmoTextBox, this.oktmoLabel);
			this.oktmoTextBox.Location = new System.Drawing.Point(220, 290);
			this.oktmoTextBox.Name = "oktmoTextBox";
			this.oktmoTextBox.Size = new System.Drawing.Size(175, 20);
			this.oktmoTextBox.TabIndex = 17;
			this.oktmoTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.oktmoTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// dogovorLimitTextBox
			// 
			this.dogovorLimitTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.linkedLabels1.SetLinkedLabel(this.dogovorLimitTextBox, this.dogovorLimitLabel);
			this.dogovorLimitTextBox.Location = new System.Drawing.Point(219, 470);
			this.dogovorLimitTextBox.Name = "dogovorLimitTextBox";
			this.dogovorLimitTextBox.Size = new System.Drawing.Size(169, 20);
			this.dogovorLimitTextBox.TabIndex = 29;
			this.dogovorLimitTextBox.Enter += new System.EventHandler(this.dogovorLimitTextBox_Enter);
			this.dogovorLimitTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.dogovorLimitTextBox_KeyPress);
			this.dogovorLimitTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dogovorLimitTextBox_KeyUp);
			this.dogovorLimitTextBox.Leave += new System.EventHandler(this.dogovorLimitTextBox_Leave);
			// 
			// dogovorLimitLabel
			// 
			this.dogovorLimitLabel.AutoSize = true;
			this.dogovorLimitLabel.Location = new System.Drawing.Point(3, 467);
			this.dogovorLimitLabel.Name = "dogovorLimitLabel";
			this.dogovorLimitLabel.Size = new System.Drawing.Size(128, 13);
			this.dogovorLimitLabel.TabIndex = 135;
			this.dogovorLimitLabel.Text = "Лимит суммы договора";
			// 
			// legalActComboBox
			// 
			this.dataBinder.SetBind(this.legalActComboBox, "LegalAct");
			this.legalActComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.legalActComboBox.FormattingEnabled = true;
			this.linkedLabels1.SetLinkedLabel(this.legalActComboBox, this.legalActLabel);
			this.legalActComboBox.Location = new System.Drawing.Point(474, 439);
			this.legalActComboBox.Name = "legalActComboBox";
			this.legalActComboBox.Size = new System.Drawing.Size(130, 21);
			this.legalActComboBox.TabIndex = 28;
			this.legalActComboBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.legalActComboBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// legalActLabel
			// 
			this.legalActLabel.AutoSize = true;
			this.legalActLabel.Location = new System.Drawing.Point(394, 442);
			this.legalActLabel.Name = "legalActLabel";
			this.legalActLabel.Size = new System.Drawing.Size(25, 13);
			this.legalActLabel.TabIndex = 134;
			this.legalActLabel.Text = "ФЗ";
			// 
			// financeTypeComboBox
			// 
			this.dataBinder.SetBind(this.financeTypeComboBox, "CustomerFinanceType");
			this.financeTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.financeTypeComboBox.FormattingEnabled = true;
			this.linkedLabels1.SetLinkedLabel(this.financeTypeComboBox, this.financeTypeLabel);
			this.financeTypeComboBox.Location = new System.Drawing.Point(219, 439);
			this.financeTypeComboBox.Name = "financeTypeComboBox";
			this.financeTypeComboBox.Size = new System.Drawing.Size(169, 21);
			this.financeTypeComboBox.TabIndex = 27;
			this.financeTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.FinanceTypeComboBoxSelectedIndexChanged);
			this.financeTypeComboBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.financeTypeComboBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// financeTypeLabel
			// 
			this.financeTypeLabel.AutoSize = true;
			this.financeTypeLabel.Location = new System.Drawing.Point(3, 442);
			this.financeTypeLabel.Name = "financeTypeLabel";
			this.financeTypeLabel.Size = new System.Drawing.Size(115, 13);
			this.financeTypeLabel.TabIndex = 132;
			this.financeTypeLabel.Text = "Тип финансирования";
			// 
			// codeSpzTextBox
			// 
			this.codeSpzTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.codeSpzTextBox, "CodeSPZ");
			this.linkedLabels1.SetLinkedLabel(this.codeSpzTextBox, this.lbCodeSPZ);
			this.codeSpzTextBox.Location = new System.Drawing.Point(474, 339);
			this.codeSpzTextBox.Name = "codeSpzTextBox";
			this.codeSpzTextBox.Size = new System.Drawing.Size(134, 20);
			this.codeSpzTextBox.TabIndex = 22;
			this.codeSpzTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.codeSpzTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// lbCodeSPZ
			// 
			this.lbCodeSPZ.AutoSize = true;
			this.lbCodeSPZ.Location = new System.Drawing.Point(417, 342);
			this.lbCodeSPZ.Name = "lbCodeSPZ";
			this.lbCodeSPZ.Size = new System.Drawing.Size(51, 13);
			this.lbCodeSPZ.TabIndex = 130;
			this.lbCodeSPZ.Text = "Код СПЗ";
			this.lbCodeSPZ.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ChooseCustomerButton
			// 
			this.ChooseCustomerButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.linkedLabels1.SetLinkedLabel(this.ChooseCustomerButton, null);
			this.ChooseCustomerButton.Location = new System.Drawing.Point(533, 79);
			this.ChooseCustomerButton.Name = "ChooseCustomerButton";
			this.ChooseCustomerButton.Size = new System.Drawing.Size(75, 23);
			this.ChooseCustomerButton.TabIndex = 5;
			this.ChooseCustomerButton.Text = "Выбрать";
			this.ChooseCustomerButton.UseVisualStyleBackColor = true;
			this.ChooseCustomerButton.Click += new System.EventHandler(this.ChooseCustomerButtonClick);
			// 
			// mainManagerTextBox
			// 
			this.mainManagerTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.mainManagerTextBox, "ParentTitle");
			this.linkedLabels1.SetLinkedLabel(this.mainManagerTextBox, this.mainManagerLabel);
			this.mainManagerTextBox.Location = new System.Drawing.Point(220, 81);
			this.mainManagerTextBox.Name = "mainManagerTextBox";
			this.mainManagerTextBox.ReadOnly = true;
			this.mainManagerTextBox.Size = new System.Drawing.Size(226, 20);
			this.mainManagerTextBox.TabIndex = 3;
			this.mainManagerTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.mainManagerTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// budgetCodeTextBox
			// 
			this.budgetCodeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.budgetCodeTextBox, "BudgetCode");
			this.linkedLabels1.SetLinkedLabel(this.budgetCodeTextBox, this.budgetCodeLabel);
			this.budgetCodeTextBox.Location = new System.Drawing.Point(474, 413);
			this.budgetCodeTextBox.Name = "budgetCodeTextBox";
			this.budgetCodeTextBox.Size = new System.Drawing.Size(134, 20);
			this.budgetCodeTextBox.TabIndex = 26;
			this.budgetCodeTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.budgetCodeTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// budgetCodeLabel
			// 
			this.budgetCodeLabel.AutoSize = true;
			this.budgetCodeLabel.Location = new System.Drawing.Point(394, 416);
			this.budgetCodeLabel.Name = "budgetCodeLabel";
			this.budgetCodeLabel.Size = new System.Drawing.Size(74, 13);
			this.budgetCodeLabel.TabIndex = 128;
			this.budgetCodeLabel.Text = "Код бюджета";
			// 
			// municipalTypeComboBox
			// 
			this.dataBinder.SetBind(this.municipalTypeComboBox, "MunicipalType");
			this.municipalTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.municipalTypeComboBox.FormattingEnabled = true;
			this.linkedLabels1.SetLinkedLabel(this.municipalTypeComboBox, this.municipalTypeLabel);
			this.municipalTypeComboBox.Location = new System.Drawing.Point(219, 412);
			this.municipalTypeComboBox.Name = "municipalTypeComboBox";
			this.municipalTypeComboBox.Size = new System.Drawing.Size(169, 21);
			this.municipalTypeComboBox.TabIndex = 25;
			this.municipalTypeComboBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.municipalTypeComboBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// municipalTypeLabel
			// 
			this.municipalTypeLabel.AutoSize = true;
			this.municipalTypeLabel.Location = new System.Drawing.Point(2, 416);
			this.municipalTypeLabel.Name = "municipalTypeLabel";
			this.municipalTypeLabel.Size = new System.Drawing.Size(26, 13);
			this.municipalTypeLabel.TabIndex = 126;
			this.municipalTypeLabel.Text = "Тип";
			// 
			// registrationGroupBox
			// 
			this.registrationGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.registrationGroupBox.Controls.Add(this.registryNumberLabel);
			this.registrationGroupBox.Controls.Add(this.registryNumberTextBox);
			this.registrationGroupBox.Controls.Add(this.dateRegLabel);
			this.registrationGroupBox.Controls.Add(this.registrationNullableDatePicker);
			this.registrationGroupBox.Controls.Add(this.regPlaceTextBox);
			this.registrationGroupBox.Controls.Add(this.regPlaceLabel);
			this.linkedLabels1.SetLinkedLabel(this.registrationGroupBox, null);
			this.registrationGroupBox.Location = new System.Drawing.Point(5, 488);
			this.registrationGroupBox.Name = "registrationGroupBox";
			this.registrationGroupBox.Size = new System.Drawing.Size(602, 75);
			this.registrationGroupBox.TabIndex = 29;
			this.registrationGroupBox.TabStop = false;
			this.registrationGroupBox.Text = "Свидетельство о регистрации";
			// 
			// registryNumberLabel
			// 
			this.registryNumberLabel.Location = new System.Drawing.Point(188, 14);
			this.registryNumberLabel.Name = "registryNumberLabel";
			this.registryNumberLabel.Size = new System.Drawing.Size(48, 23);
			this.registryNumberLabel.TabIndex = 16;
			this.registryNumberLabel.Text = "Номер";
			this.registryNumberLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// registryNumberTextBox
			// 
			this.registryNumberTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.registryNumberTextBox, "RegistryNumber");
			this.linkedLabels1.SetLinkedLabel(this.registryNumberTextBox, this.registryNumberLabel);
			this.registryNumberTextBox.Location = new System.Drawing.Point(245, 16);
			this.registryNumberTextBox.MaxLength = 50;
			this.registryNumberTextBox.Name = "registryNumberTextBox";
			this.registryNumberTextBox.Size = new System.Drawing.Size(349, 20);
			this.registryNumberTextBox.TabIndex = 1;
			this.registryNumberTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.registryNumberTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// dateRegLabel
			// 
			this.dateRegLabel.Location = new System.Drawing.Point(8, 14);
			this.dateRegLabel.Name = "dateRegLabel";
			this.dateRegLabel.Size = new System.Drawing.Size(48, 23);
			this.dateRegLabel.TabIndex = 17;
			this.dateRegLabel.Text = "Дата";
			this.dateRegLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// registrationNullableDatePicker
			// 
			this.dataBinder.SetBind(this.registrationNullableDatePicker, "RegistryDate");
			this.registrationNullableDatePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.linkedLabels1.SetLinkedLabel(this.registrationNullableDatePicker, this.dateRegLabel);
			this.registrationNullableDatePicker.Location = new System.Drawing.Point(62, 16);
			this.registrationNullableDatePicker.Name = "registrationNullableDatePicker";
			this.registrationNullableDatePicker.Padding = new System.Windows.Forms.Padding(3);
			this.registrationNullableDatePicker.ReadOnly = false;
			this.registrationNullableDatePicker.Size = new System.Drawing.Size(120, 23);
			this.registrationNullableDatePicker.TabIndex = 0;
			this.registrationNullableDatePicker.Enter += new System.EventHandler(this.FormControlEnter);
			this.registrationNullableDatePicker.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// regPlaceTextBox
			// 
			this.regPlaceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.regPlaceTextBox, "RegistryAuthority");
			this.linkedLabels1.SetLinkedLabel(this.regPlaceTextBox, this.regPlaceLabel);
			this.regPlaceTextBox.Location = new System.Drawing.Point(125, 46);
			this.regPlaceTextBox.MaxLength = 255;
			this.regPlaceTextBox.Name = "regPlaceTextBox";
			this.regPlaceTextBox.Size = new System.Drawing.Size(469, 20);
			this.regPlaceTextBox.TabIndex = 2;
			this.regPlaceTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.regPlaceTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// regPlaceLabel
			// 
			this.regPlaceLabel.Location = new System.Drawing.Point(7, 38);
			this.regPlaceLabel.Name = "regPlaceLabel";
			this.regPlaceLabel.Size = new System.Drawing.Size(112, 34);
			this.regPlaceLabel.TabIndex = 17;
			this.regPlaceLabel.Text = "Орган и место регистрации";
			this.regPlaceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// actualAddressLabel
			// 
			this.actualAddressLabel.AutoSize = true;
			this.actualAddressLabel.Location = new System.Drawing.Point(3, 390);
			this.actualAddressLabel.Name = "actualAddressLabel";
			this.actualAddressLabel.Size = new System.Drawing.Size(109, 13);
			this.actualAddressLabel.TabIndex = 121;
			this.actualAddressLabel.Text = "Фактический адрес";
			this.actualAddressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// legalAddressNamedTextBox
			// 
			this.legalAddressNamedTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.legalAddressNamedTextBox, "LegalAddress");
			this.legalAddressNamedTextBox.InitialText = "Индекс, город, улица, дом, корпус, офис";
			this.linkedLabels1.SetLinkedLabel(this.legalAddressNamedTextBox, this.legalAddressLabel);
			this.legalAddressNamedTextBox.Location = new System.Drawing.Point(220, 363);
			this.legalAddressNamedTextBox.MaxLength = 255;
			this.legalAddressNamedTextBox.Name = "legalAddressNamedTextBox";
			this.legalAddressNamedTextBox.Size = new System.Drawing.Size(388, 20);
			this.legalAddressNamedTextBox.TabIndex = 23;
			this.legalAddressNamedTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.legalAddressNamedTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// actualAddressNamedTextBox
			// 
			this.actualAddressNamedTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.actualAddressNamedTextBox, "ActualAddress");
			this.actualAddressNamedTextBox.InitialText = "Индекс, город, улица, дом, корпус, офис";
			this.linkedLabels1.SetLinkedLabel(this.actualAddressNamedTextBox, this.actualAddressLabel);
			this.actualAddressNamedTextBox.Location = new System.Drawing.Point(220, 387);
			this.actualAddressNamedTextBox.MaxLength = 255;
			this.actualAddressNamedTextBox.Name = "actualAddressNamedTextBox";
			this.actualAddressNamedTextBox.Size = new System.Drawing.Size(388, 20);
			this.actualAddressNamedTextBox.TabIndex = 24;
			this.actualAddressNamedTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.actualAddressNamedTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// legalAddressLabel
			// 
			this.legalAddressLabel.AutoSize = true;
			this.legalAddressLabel.Location = new System.Drawing.Point(3, 366);
			this.legalAddressLabel.Name = "legalAddressLabel";
			this.legalAddressLabel.Size = new System.Drawing.Size(108, 13);
			this.legalAddressLabel.TabIndex = 119;
			this.legalAddressLabel.Text = "Юридический адрес";
			this.legalAddressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// codeSubGrbsTextBox
			// 
			this.dataBinder.SetBind(this.codeSubGrbsTextBox, "CodeSubGRBS");
			this.linkedLabels1.SetLinkedLabel(this.codeSubGrbsTextBox, this.label11);
			this.codeSubGrbsTextBox.Location = new System.Drawing.Point(268, 339);
			this.codeSubGrbsTextBox.Name = "codeSubGrbsTextBox";
			this.codeSubGrbsTextBox.Size = new System.Drawing.Size(127, 20);
			this.codeSubGrbsTextBox.TabIndex = 21;
			this.codeSubGrbsTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.codeSubGrbsTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// codeGrbsTextBox
			// 
			this.dataBinder.SetBind(this.codeGrbsTextBox, "CodeGRBS");
			this.linkedLabels1.SetLinkedLabel(this.codeGrbsTextBox, this.label11);
			this.codeGrbsTextBox.Location = new System.Drawing.Point(220, 339);
			this.codeGrbsTextBox.MaxLength = 3;
			this.codeGrbsTextBox.Name = "codeGrbsTextBox";
			this.codeGrbsTextBox.Size = new System.Drawing.Size(48, 20);
			this.codeGrbsTextBox.TabIndex = 20;
			this.codeGrbsTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.codeGrbsTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(3, 342);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(56, 13);
			this.label11.TabIndex = 116;
			this.label11.Text = "Код ГРБС";
			// 
			// okatoLabel
			// 
			this.okatoLabel.AutoSize = true;
			this.okatoLabel.Location = new System.Drawing.Point(424, 294);
			this.okatoLabel.Name = "okatoLabel";
			this.okatoLabel.Size = new System.Drawing.Size(44, 13);
			this.okatoLabel.TabIndex = 115;
			this.okatoLabel.Text = "ОКАТО";
			this.okatoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// okatoTextBox
			// 
			this.okatoTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.okatoTextBox, "OKATO");
			this.linkedLabels1.SetLinkedLabel(this.okatoTextBox, this.okatoLabel);
			this.okatoTextBox.Location = new System.Drawing.Point(474, 291);
			this.okatoTextBox.Name = "okatoTextBox";
			this.okatoTextBox.Size = new System.Drawing.Size(134, 20);
			this.okatoTextBox.TabIndex = 18;
			this.okatoTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.okatoTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// ogrnTextBox
			// 
			this.dataBinder.SetBind(this.ogrnTextBox, "EGRN");
			this.linkedLabels1.SetLinkedLabel(this.ogrnTextBox, this.ogrnLabel);
			this.ogrnTextBox.Location = new System.Drawing.Point(220, 313);
			this.ogrnTextBox.Name = "ogrnTextBox";
			this.ogrnTextBox.Size = new System.Drawing.Size(175, 20);
			this.ogrnTextBox.TabIndex = 19;
			this.ogrnTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.ogrnTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// okonhTextBox
			// 
			this.okonhTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.okonhTextBox, "OKONH");
			this.linkedLabels1.SetLinkedLabel(this.okonhTextBox, this.okonhLabel);
			this.okonhTextBox.Location = new System.Drawing.Point(474, 267);
			this.okonhTextBox.Name = "okonhTextBox";
			this.okonhTextBox.Size = new System.Drawing.Size(134, 20);
			this.okonhTextBox.TabIndex = 16;
			this.okonhTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.okonhTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// okpoTextBox
			// 
			this.dataBinder.SetBind(this.okpoTextBox, "OKPO");
			this.linkedLabels1.SetLinkedLabel(this.okpoTextBox, this.okpoLabel);
			this.okpoTextBox.Location = new System.Drawing.Point(220, 267);
			this.okpoTextBox.Name = "okpoTextBox";
			this.okpoTextBox.Size = new System.Drawing.Size(175, 20);
			this.okpoTextBox.TabIndex = 15;
			this.okpoTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.okpoTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// kppTextBox
			// 
			this.kppTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.kppTextBox, "KPP");
			this.linkedLabels1.SetLinkedLabel(this.kppTextBox, this.kppLabel);
			this.kppTextBox.Location = new System.Drawing.Point(474, 243);
			this.kppTextBox.Name = "kppTextBox";
			this.kppTextBox.Size = new System.Drawing.Size(134, 20);
			this.kppTextBox.TabIndex = 14;
			this.kppTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.kppTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// innTextBox
			// 
			this.dataBinder.SetBind(this.innTextBox, "INN");
			this.linkedLabels1.SetLinkedLabel(this.innTextBox, this.innLabel);
			this.innTextBox.Location = new System.Drawing.Point(220, 243);
			this.innTextBox.Name = "innTextBox";
			this.innTextBox.Size = new System.Drawing.Size(175, 20);
			this.innTextBox.TabIndex = 13;
			this.innTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.innTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// ogrnLabel
			// 
			this.ogrnLabel.AutoSize = true;
			this.ogrnLabel.Location = new System.Drawing.Point(3, 313);
			this.ogrnLabel.Name = "ogrnLabel";
			this.ogrnLabel.Size = new System.Drawing.Size(36, 13);
			this.ogrnLabel.TabIndex = 108;
			this.ogrnLabel.Text = "ОГРН";
			this.ogrnLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// okonhLabel
			// 
			this.okonhLabel.AutoSize = true;
			this.okonhLabel.Location = new System.Drawing.Point(423, 270);
			this.okonhLabel.Name = "okonhLabel";
			this.okonhLabel.Size = new System.Drawing.Size(45, 13);
			this.okonhLabel.TabIndex = 107;
			this.okonhLabel.Text = "ОКОНХ";
			this.okonhLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// okpoLabel
			// 
			this.okpoLabel.AutoSize = true;
			this.okpoLabel.Location = new System.Drawing.Point(3, 270);
			this.okpoLabel.Name = "okpoLabel";
			this.okpoLabel.Size = new System.Drawing.Size(38, 13);
			this.okpoLabel.TabIndex = 106;
			this.okpoLabel.Text = "ОКПО";
			this.okpoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// kppLabel
			// 
			this.kppLabel.AutoSize = true;
			this.kppLabel.Location = new System.Drawing.Point(438, 246);
			this.kppLabel.Name = "kppLabel";
			this.kppLabel.Size = new System.Drawing.Size(30, 13);
			this.kppLabel.TabIndex = 105;
			this.kppLabel.Text = "КПП";
			this.kppLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// innLabel
			// 
			this.innLabel.AutoSize = true;
			this.innLabel.Location = new System.Drawing.Point(3, 246);
			this.innLabel.Name = "innLabel";
			this.innLabel.Size = new System.Drawing.Size(31, 13);
			this.innLabel.TabIndex = 104;
			this.innLabel.Text = "ИНН";
			this.innLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// openButton
			// 
			this.openButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.linkedLabels1.SetLinkedLabel(this.openButton, null);
			this.openButton.Location = new System.Drawing.Point(452, 79);
			this.openButton.Name = "openButton";
			this.openButton.Size = new System.Drawing.Size(75, 23);
			this.openButton.TabIndex = 4;
			this.openButton.Text = "Открыть";
			this.openButton.UseVisualStyleBackColor = true;
			this.openButton.Click += new System.EventHandler(this.OpenButtonClick);
			// 
			// mainManagerLabel
			// 
			this.mainManagerLabel.AutoSize = true;
			this.mainManagerLabel.Location = new System.Drawing.Point(3, 84);
			this.mainManagerLabel.Name = "mainManagerLabel";
			this.mainManagerLabel.Size = new System.Drawing.Size(131, 13);
			this.mainManagerLabel.TabIndex = 29;
			this.mainManagerLabel.Text = "Главный распорядитель";
			// 
			// areaLabel
			// 
			this.areaLabel.AutoSize = true;
			this.areaLabel.Location = new System.Drawing.Point(401, 111);
			this.areaLabel.Name = "areaLabel";
			this.areaLabel.Size = new System.Drawing.Size(67, 13);
			this.areaLabel.TabIndex = 28;
			this.areaLabel.Text = "Территория";
			this.areaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// areaComboBox
			// 
			this.areaComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.areaComboBox, "Area");
			this.areaComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.linkedLabels1.SetLinkedLabel(this.areaComboBox, this.areaLabel);
			this.areaComboBox.Location = new System.Drawing.Point(474, 108);
			this.areaComboBox.Name = "areaComboBox";
			this.areaComboBox.Size = new System.Drawing.Size(134, 21);
			this.areaComboBox.TabIndex = 7;
			this.areaComboBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.areaComboBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// regionComboBox
			// 
			this.dataBinder.SetBind(this.regionComboBox, "Region");
			this.regionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.linkedLabels1.SetLinkedLabel(this.regionComboBox, this.regionLabel);
			this.regionComboBox.Location = new System.Drawing.Point(220, 108);
			this.regionComboBox.Name = "regionComboBox";
			this.regionComboBox.Size = new System.Drawing.Size(175, 21);
			this.regionComboBox.TabIndex = 6;
			this.regionComboBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.regionComboBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// regionLabel
			// 
			this.regionLabel.AutoSize = true;
			this.regionLabel.Location = new System.Drawing.Point(3, 111);
			this.regionLabel.Name = "regionLabel";
			this.regionLabel.Size = new System.Drawing.Size(43, 13);
			this.regionLabel.TabIndex = 25;
			this.regionLabel.Text = "Регион";
			this.regionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// faxLabel
			// 
			this.faxLabel.AutoSize = true;
			this.faxLabel.Location = new System.Drawing.Point(432, 164);
			this.faxLabel.Name = "faxLabel";
			this.faxLabel.Size = new System.Drawing.Size(36, 13);
			this.faxLabel.TabIndex = 2;
			this.faxLabel.Text = "Факс";
			// 
			// telephoneLabel
			// 
			this.telephoneLabel.AutoSize = true;
			this.telephoneLabel.Location = new System.Drawing.Point(3, 164);
			this.telephoneLabel.Name = "telephoneLabel";
			this.telephoneLabel.Size = new System.Drawing.Size(52, 13);
			this.telephoneLabel.TabIndex = 2;
			this.telephoneLabel.Text = "Телефон";
			// 
			// emailLabel
			// 
			this.emailLabel.AutoSize = true;
			this.emailLabel.Location = new System.Drawing.Point(3, 216);
			this.emailLabel.Name = "emailLabel";
			this.emailLabel.Size = new System.Drawing.Size(36, 13);
			this.emailLabel.TabIndex = 2;
			this.emailLabel.Text = "E-Mail";
			// 
			// siteLabel
			// 
			this.siteLabel.AutoSize = true;
			this.siteLabel.Location = new System.Drawing.Point(3, 190);
			this.siteLabel.Name = "siteLabel";
			this.siteLabel.Size = new System.Drawing.Size(81, 13);
			this.siteLabel.TabIndex = 2;
			this.siteLabel.Text = "Интернет-сайт";
			// 
			// reestrNumberLabel
			// 
			this.reestrNumberLabel.AutoSize = true;
			this.reestrNumberLabel.Location = new System.Drawing.Point(3, 138);
			this.reestrNumberLabel.Name = "reestrNumberLabel";
			this.reestrNumberLabel.Size = new System.Drawing.Size(104, 13);
			this.reestrNumberLabel.TabIndex = 2;
			this.reestrNumberLabel.Text = "Реестровый номер";
			// 
			// faxTextBox
			// 
			this.faxTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.faxTextBox, "Fax");
			this.linkedLabels1.SetLinkedLabel(this.faxTextBox, this.faxLabel);
			this.faxTextBox.Location = new System.Drawing.Point(474, 161);
			this.faxTextBox.Name = "faxTextBox";
			this.faxTextBox.Size = new System.Drawing.Size(134, 20);
			this.faxTextBox.TabIndex = 10;
			this.faxTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.faxTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// telephoneTextBox
			// 
			this.dataBinder.SetBind(this.telephoneTextBox, "Phone");
			this.linkedLabels1.SetLinkedLabel(this.telephoneTextBox, this.telephoneLabel);
			this.telephoneTextBox.Location = new System.Drawing.Point(220, 161);
			this.telephoneTextBox.Name = "telephoneTextBox";
			this.telephoneTextBox.Size = new System.Drawing.Size(175, 20);
			this.telephoneTextBox.TabIndex = 9;
			this.telephoneTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.telephoneTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// emailTextBox
			// 
			this.emailTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.emailTextBox, "EMail");
			this.linkedLabels1.SetLinkedLabel(this.emailTextBox, this.emailLabel);
			this.emailTextBox.Location = new System.Drawing.Point(220, 213);
			this.emailTextBox.Name = "emailTextBox";
			this.emailTextBox.Size = new System.Drawing.Size(388, 20);
			this.emailTextBox.TabIndex = 12;
			this.emailTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.emailTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// siteTextBox
			// 
			this.siteTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.siteTextBox, "WWW");
			this.linkedLabels1.SetLinkedLabel(this.siteTextBox, this.siteLabel);
			this.siteTextBox.Location = new System.Drawing.Point(220, 187);
			this.siteTextBox.Name = "siteTextBox";
			this.siteTextBox.Size = new System.Drawing.Size(388, 20);
			this.siteTextBox.TabIndex = 11;
			this.siteTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.siteTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// reestrNumberTextBox
			// 
			this.reestrNumberTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.reestrNumberTextBox, "CodeDepartment");
			this.linkedLabels1.SetLinkedLabel(this.reestrNumberTextBox, this.reestrNumberLabel);
			this.reestrNumberTextBox.Location = new System.Drawing.Point(220, 135);
			this.reestrNumberTextBox.Name = "reestrNumberTextBox";
			this.reestrNumberTextBox.Size = new System.Drawing.Size(388, 20);
			this.reestrNumberTextBox.TabIndex = 8;
			this.reestrNumberTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.reestrNumberTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// employeeNameTextBox
			// 
			this.employeeNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.employeeNameTextBox, "BossName");
			this.linkedLabels1.SetLinkedLabel(this.employeeNameTextBox, this.nameLabel);
			this.employeeNameTextBox.Location = new System.Drawing.Point(80, 17);
			this.employeeNameTextBox.MaxLength = 50;
			this.employeeNameTextBox.Name = "employeeNameTextBox";
			this.employeeNameTextBox.Size = new System.Drawing.Size(297, 20);
			this.employeeNameTextBox.TabIndex = 0;
			this.employeeNameTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.employeeNameTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// employeePositionTextBox
			// 
			this.employeePositionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.employeePositionTextBox, "BossPost");
			this.linkedLabels1.SetLinkedLabel(this.employeePositionTextBox, this.employeePositionLabel);
			this.employeePositionTextBox.Location = new System.Drawing.Point(80, 40);
			this.employeePositionTextBox.MaxLength = 100;
			this.employeePositionTextBox.Name = "employeePositionTextBox";
			this.employeePositionTextBox.Size = new System.Drawing.Size(297, 20);
			this.employeePositionTextBox.TabIndex = 1;
			this.employeePositionTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.employeePositionTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// employeeTelephoneTextBox
			// 
			this.employeeTelephoneTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.employeeTelephoneTextBox, "BossPhone");
			this.linkedLabels1.SetLinkedLabel(this.employeeTelephoneTextBox, this.employeeTelephoneLabel);
			this.employeeTelephoneTextBox.Location = new System.Drawing.Point(80, 64);
			this.employeeTelephoneTextBox.MaxLength = 150;
			this.employeeTelephoneTextBox.Name = "employeeTelephoneTextBox";
			this.employeeTelephoneTextBox.Size = new System.Drawing.Size(297, 20);
			this.employeeTelephoneTextBox.TabIndex = 2;
			this.employeeTelephoneTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.employeeTelephoneTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// employeeEmailTextBox
			// 
			this.employeeEmailTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dataBinder.SetBind(this.employeeEmailTextBox, "BossEmail");
			this.linkedLabels1.SetLinkedLabel(this.employeeEmailTextBox, this.employeeEmailLabel);
			this.employeeEmailTextBox.Location = new System.Drawing.Point(80, 88);
			this.employeeEmailTextBox.MaxLength = 50;
			this.employeeEmailTextBox.Name = "employeeEmailTextBox";
			this.employeeEmailTextBox.Size = new System.Drawing.Size(297, 20);
			this.employeeEmailTextBox.TabIndex = 3;
			this.employeeEmailTextBox.Enter += new System.EventHandler(this.FormControlEnter);
			this.employeeEmailTextBox.Leave += new System.EventHandler(this.FormControlLeave);
			// 
			// visibleCheckBox
			// 
			this.visibleCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.visibleCheckBox.AutoSize = true;
			this.dataBinder.SetBind(this.visibleCheckBox, "Visible");
			this.linkedLabels1.SetLinkedLabel(this.visibleCheckBox, null);
			this.visibleCheckBox.Location = new System.Drawing.Point(687, 7);
			this.visibleCheckBox.Name = "visibleCheckBox";
			this.visibleCheckBox.Size = new System.Drawing.Size(85, 17);
			this.visibleCheckBox.TabIndex = 2;
			this.visibleCheckBox.Text = "Активность";
			this.visibleCheckBox.UseVisualStyleBackColor = true;
			this.visibleCheckBox.Visible = false;
			// 
			// VisibleWWWCheckBox
			// 
			this.VisibleWWWCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.VisibleWWWCheckBox.AutoSize = true;
			this.dataBinder.SetBind(this.VisibleWWWCheckBox, "VisibleWWW");
			this.linkedLabels1.SetLinkedLabel(this.VisibleWWWCheckBox, null);
			this.VisibleWWWCheckBox.Location = new System.Drawing.Point(687, 25);
			this.VisibleWWWCheckBox.Name = "VisibleWWWCheckBox";
			this.VisibleWWWCheckBox.Size = new System.Drawing.Size(135, 17);
			this.VisibleWWWCheckBox.TabIndex = 2;
			this.VisibleWWWCheckBox.Text = "Отображать на сайте";
			this.VisibleWWWCheckBox.UseVisualStyleBackColor = true;
			this.VisibleWWWCheckBox.Visible = false;
			// 
			// nameLabel
			// 
			this.nameLabel.AutoSize = true;
			this.nameLabel.Location = new System.Drawing.Point(8, 21);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(49, 13);
			this.nameLabel.TabIndex = 0;
			this.nameLabel.Text = "Ф. И. О.";
			this.nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// employeePositionLabel
			// 
			this.employeePositionLabel.AutoSize = true;
			this.employeePositionLabel.Location = new System.Drawing.Point(8, 44);
			this.employeePositionLabel.Name = "employeePositionLabel";
			this.employeePositionLabel.Size = new System.Drawing.Size(65, 13);
			this.employeePositionLabel.TabIndex = 0;
			this.employeePositionLabel.Text = "Должность";
			this.employeePositionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// employeeTelephoneLabel
			// 
			this.employeeTelephoneLabel.AutoSize = true;
			this.employeeTelephoneLabel.Location = new System.Drawing.Point(8, 68);
			this.employeeTelephoneLabel.Name = "employeeTelephoneLabel";
			this.employeeTelephoneLabel.Size = new System.Drawing.Size(52, 13);
			this.employeeTelephoneLabel.TabIndex = 0;
			this.employeeTelephoneLabel.Text = "Телефон";
			this.employeeTelephoneLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// employeeEmailLabel
			// 
			this.employeeEmailLabel.AutoSize = true;
			this.employeeEmailLabel.Location = new System.Drawing.Point(8, 92);
			this.employeeEmailLabel.Name = "employeeEmailLabel";
			this.employeeEmailLabel.Size = new System.Drawing.Size(36, 13);
			this.employeeEmailLabel.TabIndex = 0;
			this.employeeEmailLabel.Text = "E-Mail";
			this.employeeEmailLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// bankingDetailsGoupBox
			// 
			this.bankingDetailsGoupBox.Controls.Add(this.accountsListView);
			this.bankingDetailsGoupBox.Controls.Add(this.panel2);
			this.bankingDetailsGoupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.linkedLabels1.SetLinkedLabel(this.bankingDetailsGoupBox, null);
			this.bankingDetailsGoupBox.Location = new System.Drawing.Point(0, 0);
			this.bankingDetailsGoupBox.Name = "bankingDetailsGoupBox";
			this.bankingDetailsGoupBox.Size = new System.Drawing.Size(389, 138);
			this.bankingDetailsGoupBox.TabIndex = 4;
			this.bankingDetailsGoupBox.TabStop = false;
			this.bankingDetailsGoupBox.Text = "Банковские реквизиты";
			// 
			// accountsListView
			// 
			this.tableBinder1.SetBindTable(this.accountsListView, "Accounts");
			this.accountsListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.accountsListView.FullRowSelect = true;
			this.linkedLabels1.SetLinkedLabel(this.accountsListView, null);
			this.accountsListView.Location = new System.Drawing.Point(3, 38);
			this.accountsListView.Name = "accountsListView";
			this.accountsListView.Size = new System.Drawing.Size(383, 97);
			this.accountsListView.TabIndex = 0;
			this.accountsListView.UseCompatibleStateImageBehavior = false;
			this.accountsListView.View = System.Windows.Forms.View.Details;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.deleteAccountButton);
			this.panel2.Controls.Add(this.addAccountButton);
			this.panel2.Controls.Add(this.editAccountButton);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.linkedLabels1.SetLinkedLabel(this.panel2, null);
			this.panel2.Location = new System.Drawing.Point(3, 16);
			this.panel2.Name = "panel2";
			this.panel2.Padding = new System.Windows.Forms.Padding(2);
			this.panel2.Size = new System.Drawing.Size(383, 22);
			this.panel2.TabIndex = 1;
			// 
			// deleteAccountButton
			// 
			this.deleteAccountButton.Image = ((System.Drawing.Image)(resources.GetObject("deleteAccountButton.Image")));
			this.linkedLabels1.SetLinkedLabel(this.deleteAccountButton, null);
			this.deleteAccountButton.Location = new System.Drawing.Point(48, 0);
			this.deleteAccountButton.Name = "deleteAccountButton";
			this.deleteAccountButton.Size = new System.Drawing.Size(22, 22);
			this.deleteAccountButton.TabIndex = 2;
			this.deleteAccountButton.Click += new System.EventHandler(this.DeleteAccountButtonClick);
			// 
			// addAccountButton
			// 
			this.addAccountButton.Image = ((System.Drawing.Image)(resources.GetObject("addAccountButton.Image")));
			this.linkedLabels1.SetLinkedLabel(this.addAccountButton, null);
			this.addAccountButton.Location = new System.Drawing.Point(0, 0);
			this.addAccountButton.Name = "addAccountButton";
			this.addAccountButton.Size = new System.Drawing.Size(22, 22);
			this.addAccountButton.TabIndex = 0;
			this.addAccountButton.Click += new System.EventHandler(this.AddAccountButtonClick);
			// 
			// editAccountButton
			// 
			this.editAccountButton.Image = ((System.Drawing.Image)(resources.GetObject("editAccountButton.Image")));
			this.linkedLabels1.SetLinkedLabel(this.editAccountButton, null);
			this.editAccountButton.Location = new System.Drawing.Point(24, 0);
			this.editAccountButton.Name = "editAccountButton";
			this.editAccountButton.Size = new System.Drawing.Size(22, 22);
			this.editAccountButton.TabIndex = 1;
			this.editAccountButton.Click += new System.EventHandler(this.EditAccountButtonClick);
			// 
			// childrenGroupBox
			// 
			this.childrenGroupBox.Controls.Add(this.childrenListView);
			this.childrenGroupBox.Controls.Add(this.panel3);
			this.childrenGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.linkedLabels1.SetLinkedLabel(this.childrenGroupBox, null);
			this.childrenGroupBox.Location = new System.Drawing.Point(0, 0);
			this.childrenGroupBox.Name = "childrenGroupBox";
			this.childrenGroupBox.Size = new System.Drawing.Size(389, 145);
			this.childrenGroupBox.TabIndex = 3;
			this.childrenGroupBox.TabStop = false;
			this.childrenGroupBox.Text = "Подведомственные получатели средств областного бюджета";
			// 
			// childrenListView
			// 
			this.tableBinder1.SetBindTable(this.childrenListView, "Children");
			this.childrenListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.childrenListView.FullRowSelect = true;
			this.linkedLabels1.SetLinkedLabel(this.childrenListView, null);
			this.childrenListView.Location = new System.Drawing.Point(3, 36);
			this.childrenListView.Name = "childrenListView";
			this.childrenListView.Size = new System.Drawing.Size(383, 106);
			this.childrenListView.TabIndex = 0;
			this.childrenListView.UseCompatibleStateImageBehavior = false;
			this.childrenListView.View = System.Windows.Forms.View.Details;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.addChildButton);
			this.panel3.Controls.Add(this.deleteChildButton);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.linkedLabels1.SetLinkedLabel(this.panel3, null);
			this.panel3.Location = new System.Drawing.Point(3, 16);
			this.panel3.Name = "panel3";
			this.panel3.Padding = new System.Windows.Forms.Padding(2);
			this.panel3.Size = new System.Drawing.Size(383, 20);
			this.panel3.TabIndex = 1;
			// 
			// addChildButton
			// 
			this.addChildButton.Image = ((System.Drawing.Image)(resources.GetObject("addChildButton.Image")));
			this.linkedLabels1.SetLinkedLabel(this.addChildButton, null);
			this.addChildButton.Location = new System.Drawing.Point(0, 0);
			this.addChildButton.Name = "addChildButton";
			this.addChildButton.Size = new System.Drawing.Size(22, 22);
			this.addChildButton.TabIndex = 1;
			this.addChildButton.Click += new System.EventHandler(this.AddChildClick);
			// 
			// deleteChildButton
			// 
			this.deleteChildButton.Image = ((System.Drawing.Image)(resources.GetObject("deleteChildButton.Image")));
			this.linkedLabels1.SetLinkedLabel(this.deleteChildButton, null);
			this.deleteChildButton.Location = new System.Drawing.Point(24, 0);
			this.deleteChildButton.Name = "deleteChildButton";
			this.deleteChildButton.Size = new System.Drawing.Size(22, 22);
			this.deleteChildButton.TabIndex = 2;
			this.deleteChildButton.Click += new System.EventHandler(this.DeleteChildClick);
			// 
			// contactPersonsGroupBox
			// 
			this.contactPersonsGroupBox.Controls.Add(this.contactPersonsListView);
			this.contactPersonsGroupBox.Controls.Add(this.panel4);
			this.contactPersonsGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.linkedLabels1.SetLinkedLabel(this.contactPersonsGroupBox, null);
			this.contactPersonsGroupBox.Location = new System.Drawing.Point(0, 0);
			this.contactPersonsGroupBox.Name = "contactPersonsGroupBox";
			this.contactPersonsGroupBox.Size = new System.Drawing.Size(389, 162);
			this.contactPersonsGroupBox.TabIndex = 5;
			this.contactPersonsGroupBox.TabStop = false;
			this.contactPersonsGroupBox.Text = "Контактные лица";
			// 
			// contactPersonsListView
			// 
			this.tableBinder1.SetBindTable(this.contactPersonsListView, "ContactPersons");
			this.contactPersonsListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.contactPersonsListView.FullRowSelect = true;
			this.linkedLabels1.SetLinkedLabel(this.contactPersonsListView, null);
			this.contactPersonsListView.Location = new System.Drawing.Point(3, 36);
			this.contactPersonsListView.Name = "contactPersonsListView";
			this.contactPersonsListView.Size = new System.Drawing.Size(383, 123);
			this.contactPersonsListView.TabIndex = 0;
			this.contactPersonsListView.UseCompatibleStateImageBehavior = false;
			this.contactPersonsListView.View = System.Windows.Forms.View.Details;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.addPersonButton);
			this.panel4.Controls.Add(this.editPersonButton);
			this.panel4.Controls.Add(this.deletePersonButton);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
			this.linkedLabels1.SetLinkedLabel(this.panel4, null);
			this.panel4.Location = new System.Drawing.Point(3, 16);
			this.panel4.Name = "panel4";
			this.panel4.Padding = new System.Windows.Forms.Padding(2);
			this.panel4.Size = new System.Drawing.Size(383, 20);
			this.panel4.TabIndex = 1;
			// 
			// addPersonButton
			// 
			this.addPersonButton.Image = ((System.Drawing.Image)(resources.GetObject("addPersonButton.Image")));
			this.linkedLabels1.SetLinkedLabel(this.addPersonButton, null);
			this.addPersonButton.Location = new System.Drawing.Point(0, 0);
			this.addPersonButton.Name = "addPersonButton";
			this.addPersonButton.Size = new System.Drawing.Size(22, 22);
			this.addPersonButton.TabIndex = 0;
			this.addPersonButton.Click += new System.EventHandler(this.AddPersonClick);
			// 
			// editPersonButton
			// 
			this.editPersonButton.Image = ((System.Drawing.Image)(resources.GetObject("editPersonButton.Image")));
			this.linkedLabels1.SetLinkedLabel(this.editPersonButton, null);
			this.editPersonButton.Location = new System.Drawing.Point(24, 0);
			this.editPersonButton.Name = "editPersonButton";
			this.editPersonButton.Size = new System.Drawing.Size(22, 22);
			this.editPersonButton.TabIndex = 1;
			this.editPersonButton.Click += new System.EventHandler(this.EditPersonClick);
			// 
			// deletePersonButton
			// 
			this.deletePersonButton.Image = ((System.Drawing.Image)(resources.GetObject("deletePersonButton.Image")));
			this.linkedLabels1.SetLinkedLabel(this.deletePersonButton, null);
			this.deletePersonButton.Location = new System.Drawing.Point(48, 0);
			this.deletePersonButton.Name = "deletePersonButton";
			this.deletePersonButton.Size = new System.Drawing.Size(22, 22);
			this.deletePersonButton.TabIndex = 2;
			this.deletePersonButton.Click += new System.EventHandler(this.DeletePersonClick);
			// 
			// managerInfoGroupBox
			// 
			this.managerInfoGroupBox.Controls.Add(this.employeeNameTextBox);
			this.managerInfoGroupBox.Controls.Add(this.nameLabel);
			this.managerInfoGroupBox.Controls.Add(this.employeePositionTextBox);
			this.managerInfoGroupBox.Controls.Add(this.employeePositionLabel);
			this.managerInfoGroupBox.Controls.Add(this.employeeTelephoneLabel);
			this.managerInfoGroupBox.Controls.Add(this.employeeTelephoneTextBox);
			this.managerInfoGroupBox.Controls.Add(this.employeeEmailTextBox);
			this.managerInfoGroupBox.Controls.Add(this.employeeEmailLabel);
			this.managerInfoGroupBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.linkedLabels1.SetLinkedLabel(this.managerInfoGroupBox, null);
			this.managerInfoGroupBox.Location = new System.Drawing.Point(0, 0);
			this.managerInfoGroupBox.Name = "managerInfoGroupBox";
			this.managerInfoGroupBox.Size = new System.Drawing.Size(389, 118);
			this.managerInfoGroupBox.TabIndex = 2;
			this.managerInfoGroupBox.TabStop = false;
			this.managerInfoGroupBox.Text = "Данные о руководителе";
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.linkedLabels1.SetLinkedLabel(this.splitContainer1, null);
			this.splitContainer1.Location = new System.Drawing.Point(0, 118);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.childrenGroupBox);
			this.linkedLabels1.SetLinkedLabel(this.splitContainer1.Panel1, null);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
			this.linkedLabels1.SetLinkedLabel(this.splitContainer1.Panel2, null);
			this.splitContainer1.Size = new System.Drawing.Size(389, 453);
			this.splitContainer1.SplitterDistance = 145;
			this.splitContainer1.TabIndex = 1;
			// 
			// splitContainer2
			// 
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.linkedLabels1.SetLinkedLabel(this.splitContainer2, null);
			this.splitContainer2.Location = new System.Drawing.Point(0, 0);
			this.splitContainer2.Name = "splitContainer2";
			this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.bankingDetailsGoupBox);
			this.linkedLabels1.SetLinkedLabel(this.splitContainer2.Panel1, null);
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add(this.contactPersonsGroupBox);
			this.linkedLabels1.SetLinkedLabel(this.splitContainer2.Panel2, null);
			this.splitContainer2.Size = new System.Drawing.Size(389, 304);
			this.splitContainer2.SplitterDistance = 138;
			this.splitContainer2.TabIndex = 2;
			// 
			// splitContainer3
			// 
			this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Top;
			this.linkedLabels1.SetLinkedLabel(this.splitContainer3, null);
			this.splitContainer3.Location = new System.Drawing.Point(0, 0);
			this.splitContainer3.Name = "splitContainer3";
			// 
			// splitContainer3.Panel1
			// 
			this.splitContainer3.Panel1.Controls.Add(this.panel1);
			this.linkedLabels1.SetLinkedLabel(this.splitContainer3.Panel1, null);
			this.splitContainer3.Panel1MinSize = 605;
			// 
			// splitContainer3.Panel2
			// 
			this.splitContainer3.Panel2.Controls.Add(this.splitContainer1);
			this.splitContainer3.Panel2.Controls.Add(this.managerInfoGroupBox);
			this.linkedLabels1.SetLinkedLabel(this.splitContainer3.Panel2, null);
			this.splitContainer3.Size = new System.Drawing.Size(1002, 571);
			this.splitContainer3.SplitterDistance = 609;
			this.splitContainer3.TabIndex = 0;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.linkedLabels1.SetLinkedLabel(this.okButton, null);
			this.okButton.Location = new System.Drawing.Point(835, 12);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 3;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.OkButtonClick);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.linkedLabels1.SetLinkedLabel(this.cancelButton, null);
			this.cancelButton.Location = new System.Drawing.Point(916, 12);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 4;
			this.cancelButton.Text = "Отмена";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.CancelButtonClick);
			// 
			// printButton
			// 
			this.printButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.printButton.Image = ((System.Drawing.Image)(resources.GetObject("printButton.Image")));
			this.linkedLabels1.SetLinkedLabel(this.printButton, null);
			this.printButton.Location = new System.Drawing.Point(3, 7);
			this.printButton.Name = "printButton";
			this.printButton.Size = new System.Drawing.Size(92, 32);
			this.printButton.TabIndex = 0;
			this.printButton.Text = "Печать";
			this.printButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.printButton.Click += new System.EventHandler(this.PrintButtonClick);
			// 
			// historyButton
			// 
			this.historyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.historyButton.Image = global::Velvotra.Common.Properties.Resources.utilityText_16x16;
			this.linkedLabels1.SetLinkedLabel(this.historyButton, null);
			this.historyButton.Location = new System.Drawing.Point(101, 7);
			this.historyButton.Name = "historyButton";
			this.historyButton.Size = new System.Drawing.Size(92, 32);
			this.historyButton.TabIndex = 1;
			this.historyButton.Text = "История";
			this.historyButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.historyButton.UseVisualStyleBackColor = true;
			this.historyButton.Click += new System.EventHandler(this.HistoryButtonClick);
			// 
			// panel5
			// 
			this.panel5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.panel5.Controls.Add(this.button_ContractService);
			this.panel5.Controls.Add(this.documentsButton);
			this.panel5.Controls.Add(this.certButton);
			this.panel5.Controls.Add(this.VisibleWWWCheckBox);
			this.panel5.Controls.Add(this.visibleCheckBox);
			this.panel5.Controls.Add(this.cancelButton);
			this.panel5.Controls.Add(this.historyButton);
			this.panel5.Controls.Add(this.okButton);
			this.panel5.Controls.Add(this.printButton);
			this.linkedLabels1.SetLinkedLabel(this.panel5, null);
			this.panel5.Location = new System.Drawing.Point(0, 728);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(994, 42);
			this.panel5.TabIndex = 2;
			// 
			// button_ContractService
			// 
			this.button_ContractService.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkedLabels1.SetLinkedLabel(this.button_ContractService, null);
			this.button_ContractService.Location = new System.Drawing.Point(427, 7);
			this.button_ContractService.Name = "button_ContractService";
			this.button_ContractService.Size = new System.Drawing.Size(121, 32);
			this.button_ContractService.TabIndex = 7;
			this.button_ContractService.Text = "Контрактная служба";
			this.button_ContractService.UseVisualStyleBackColor = true;
			this.button_ContractService.Click += new System.EventHandler(this.button_ContractService_Click);
			// 
			// documentsButton
			// 
			this.documentsButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkedLabels1.SetLinkedLabel(this.documentsButton, null);
			this.documentsButton.Location = new System.Drawing.Point(313, 7);
			this.documentsButton.Name = "documentsButton";
			this.documentsButton.Size = new System.Drawing.Size(108, 32);
			this.documentsButton.TabIndex = 6;
			this.documentsButton.Text = "Документация";
			this.documentsButton.UseVisualStyleBackColor = true;
			this.documentsButton.Click += new System.EventHandler(this.documentsButton_Click);
			// 
			// certButton
			// 
			this.certButton.Image = global::Velvotra.Common.Properties.Resources.sanityCheck1;
			this.linkedLabels1.SetLinkedLabel(this.certButton, null);
			this.certButton.Location = new System.Drawing.Point(199, 7);
			this.certButton.Name = "certButton";
			this.certButton.Size = new System.Drawing.Size(108, 32);
			this.certButton.TabIndex = 5;
			this.certButton.Text = "Сертификаты";
			this.certButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.certButton.UseVisualStyleBackColor = true;
			this.certButton.Click += new System.EventHandler(this.CertButtonClick);
			// 
			// usersGroupBox
			// 
			this.usersGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.usersGroupBox.Controls.Add(this.usersDataGridView);
			this.linkedLabels1.SetLinkedLabel(this.usersGroupBox, null);
			this.usersGroupBox.Location = new System.Drawing.Point(0, 577);
			this.usersGroupBox.Name = "usersGroupBox";
			this.usersGroupBox.Size = new System.Drawing.Size(994, 151);
			this.usersGroupBox.TabIndex = 1;
			this.usersGroupBox.TabStop = false;
			this.usersGroupBox.Text = "Список пользователей организации";
			// 
			// usersDataGridView
			// 
			this.usersDataGridView.AllowUserToAddRows = false;
			this.usersDataGridView.AllowUserToDeleteRows = false;
			this.usersDataGridView.AllowUserToOrderColumns = true;
			this.usersDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.usersDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.usersDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.User_Name,
            this.ValidTo,
            this.Post,
            this.Telephone,
            this.Email,
            this.Active,
            this.DisableReason,
            this.SerialNumber,
            this.ValidFrom,
            this.UserTS});
			this.linkedLabels1.SetLinkedLabel(this.usersDataGridView, null);
			this.usersDataGridView.Location = new System.Drawing.Point(3, 16);
			this.usersDataGridView.Name = "usersDataGridView";
			this.usersDataGridView.RowHeadersWidth = 50;
			this.usersDataGridView.Size = new System.Drawing.Size(988, 132);
			this.usersDataGridView.TabIndex = 0;
			this.usersDataGridView.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.usersDataGridView_ColumnHeaderMouseClick);
			this.usersDataGridView.ColumnHeaderMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.usersDataGridView_ColumnHeaderMouseClick);
			this.usersDataGridView.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.UsersDataGridViewRowPrePaint);
			// 
			// User_Name
			// 
			this.User_Name.DataPropertyName = "Name";
			this.User_Name.FillWeight = 70.20733F;
			this.User_Name.HeaderText = "ФИО";
			this.User_Name.MinimumWidth = 30;
			this.User_Name.Name = "User_Name";
			this.User_Name.ReadOnly = true;
			// 
			// ValidTo
			// 
			this.ValidTo.DataPropertyName = "ValidTo";
			this.ValidTo.FillWeight = 52.08516F;
			this.ValidTo.HeaderText = "Срок окончания действия ЭЦП";
			this.ValidTo.MinimumWidth = 30;
			this.ValidTo.Name = "ValidTo";
			this.ValidTo.ReadOnly = true;
			// 
			// Post
			// 
			this.Post.DataPropertyName = "Post";
			this.Post.FillWeight = 10.28642F;
			this.Post.HeaderText = "Должность";
			this.Post.MinimumWidth = 30;
			this.Post.Name = "Post";
			this.Post.ReadOnly = true;
			// 
			// Telephone
			// 
			this.Telephone.DataPropertyName = "Phone";
			this.Telephone.FillWeight = 50.74682F;
			this.Telephone.HeaderText = "Телефон";
			this.Telephone.MinimumWidth = 30;
			this.Telephone.Name = "Telephone";
			this.Telephone.ReadOnly = true;
			// 
			// Email
			// 
			this.Email.DataPropertyName = "Email";
			this.Email.FillWeight = 60.96447F;
			this.Email.HeaderText = "Email";
			this.Email.MinimumWidth = 30;
			this.Email.Name = "Email";
			this.Email.ReadOnly = true;
			// 
			// Active
			// 
			this.Active.DataPropertyName = "Active";
			this.Active.FillWeight = 6.901425F;
			this.Active.HeaderText = "Активен";
			this.Active.MinimumWidth = 30;
			this.Active.Name = "Active";
			this.Active.ReadOnly = true;
			// 
			// DisableReason
			// 
			this.DisableReason.DataPropertyName = "DisableReason";
			this.DisableReason.FillWeight = 7.737134F;
			this.DisableReason.HeaderText = "Причина отключения записи";
			this.DisableReason.MinimumWidth = 30;
			this.DisableReason.Name = "DisableReason";
			this.DisableReason.ReadOnly = true;
			// 
			// SerialNumber
			// 
			this.SerialNumber.DataPropertyName = "SerialNumber";
			this.SerialNumber.FillWeight = 48.35708F;
			this.SerialNumber.HeaderText = "Серийный номер ЭЦП";
			this.SerialNumber.MinimumWidth = 30;
			this.SerialNumber.Name = "SerialNumber";
			this.SerialNumber.ReadOnly = true;
			// 
			// ValidFrom
			// 
			this.ValidFrom.DataPropertyName = "ValidFrom";
			this.ValidFrom.FillWeight = 48.35708F;
			this.ValidFrom.HeaderText = "Срок начала действия ЭЦП";
			this.ValidFrom.MinimumWidth = 30;
			this.ValidFrom.Name = "ValidFrom";
			this.ValidFrom.ReadOnly = true;
			// 
			// UserTS
			// 
			this.UserTS.DataPropertyName = "TS";
			this.UserTS.FillWeight = 48.35708F;
			this.UserTS.HeaderText = "Дата регистрации пользователя";
			this.UserTS.MinimumWidth = 30;
			this.UserTS.Name = "UserTS";
			this.UserTS.ReadOnly = true;
			// 
			// NewCustomerDetailForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(1002, 783);
			this.Controls.Add(this.panel5);
			this.Controls.Add(this.usersGroupBox);
			this.Controls.Add(this.splitContainer3);
			this.linkedLabels1.SetLinkedLabel(this, null);
			this.MinimumSize = new System.Drawing.Size(1010, 766);
			this.Name = "NewCustomerDetailForm";
			this.ShowIcon = false;
			this.Text = "NewCustomerDetailForm";
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.registrationGroupBox.ResumeLayout(false);
			this.registrationGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataBinder)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.linkedLabels1)).EndInit();
			this.bankingDetailsGoupBox.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.childrenGroupBox.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.contactPersonsGroupBox.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.managerInfoGroupBox.ResumeLayout(false);
			this.managerInfoGroupBox.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
			this.splitContainer2.ResumeLayout(false);
			this.splitContainer3.Panel1.ResumeLayout(false);
			this.splitContainer3.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
			this.splitContainer3.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panel5.PerformLayout();
			this.usersGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.usersDataGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableBinder1)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private Label fullNameLabel;
		private TextBox fullNameTextBox;
		private Label shortNameLabel;
		private TextBox shortNameTextBox;
		private Label incorpFormLabel;
		private TextBox incorpFormTextBox;
		private Panel panel1;
		private Label areaLabel;
		private ComboBox areaComboBox;
		private ComboBox regionComboBox;
		private Label regionLabel;
		private Label mainManagerLabel;
		private Label reestrNumberLabel;
		private TextBox reestrNumberTextBox;
		private Label faxLabel;
		private Label telephoneLabel;
		private TextBox faxTextBox;
		private TextBox telephoneTextBox;
		private Button openButton;
		private Label emailLabel;
		private Label siteLabel;
		private TextBox emailTextBox;
		private TextBox siteTextBox;
		/// <summary>
		/// Maps controls to Customer property names. LoadData fills the controls from
		/// _data.Customer, and OkButtonClick reads them back with GetData.
		/// </summary>
		private DataBinder dataBinder;
		/// <summary>
		/// Pairs each input with its label for the bold-on-focus effect. Controls linked to null
		/// have no label.
		/// </summary>
		private LinkedLabels linkedLabels1;
		private TextBox codeSubGrbsTextBox;
		private TextBox codeGrbsTextBox;
		/// <summary>
		/// Shared by codeGrbsTextBox and codeSubGrbsTextBox, so focus on either box makes this
		/// label bold.
		/// </summary>
		private Label label11;
		private Label okatoLabel;
		private TextBox okatoTextBox;
		private TextBox ogrnTextBox;
		private TextBox okonhTextBox;
		private TextBox okpoTextBox;
		private TextBox kppTextBox;
		private TextBox innTextBox;
		private Label ogrnLabel;
		private Label okonhLabel;
		private Label okpoLabel;
		private Label kppLabel;
		private Label innLabel;
		private GroupBox bankingDetailsGoupBox;
		private ListView accountsListView;
		private Panel panel2;
		private Button deleteAccountButton;
		private Button addAccountButton;
		private Button editAccountButton;
		private Label actualAddressLabel;
		private NamedTextBox legalAddressNamedTextBox;
		private NamedTextBox actualAddressNamedTextBox;
		private Label legalAddressLabel;
		private GroupBox childrenGroupBox;
		private ListView childrenListView;
		private Panel panel3;
		private Button addChildButton;
		private Button deleteChildButton;
		private GroupBox contactPersonsGroupBox;
		private ListView contactPersonsListView;
		private Panel panel4;
		private Button addPersonButton;
		private Button editPersonButton;
		private Button deletePersonButton;
		private GroupBox managerInfoGroupBox;
		private TextBox employeeNameTextBox;
		private Label nameLabel;
		private TextBox employeePositionTextBox;
		private Label employeePositionLabel;
		private Label employeeTelephoneLabel;
		private TextBox employeeTelephoneTextBox;
		private TextBox employeeEmailTextBox;
		private Label employeeEmailLabel;
		private GroupBox registrationGroupBox;
		private Label registryNumberLabel;
		private TextBox registryNumberTextBox;
		private Label dateRegLabel;
		private NullableDatePicker registrationNullableDatePicker;
		private TextBox regPlaceTextBox;
		private Label regPlaceLabel;
		private SplitContainer splitContainer1;
		private SplitContainer splitContainer2;
		private Label budgetCodeLabel;
		private ComboBox municipalTypeComboBox;
		private Label municipalTypeLabel;
		private TextBox budgetCodeTextBox;
		private SplitContainer splitContainer3;
		private Button okButton;
		private Button cancelButton;
		/// <summary>
		/// Links the three list views to the table names used in the Load* methods: Accounts,
		/// Children and ContactPersons.
		/// </summary>
		private TableBinder tableBinder1;
		/// <summary>
		/// Bound to ParentTitle and read-only in the designer. ChooseCustomerButtonClick writes its
		/// text directly.
		/// </summary>
		private TextBox mainManagerTextBox;
		private Button historyButton;
		private Button printButton;
		private CheckBox visibleCheckBox;
		private Button ChooseCustomerButton;
		private TextBox codeSpzTextBox;
		private Label lbCodeSPZ;
		private Panel panel5;
		private GroupBox usersGroupBox;
		private DataGridView usersDataGridView;
		private Button certButton;
		private ComboBox financeTypeComboBox;
		private Label financeTypeLabel;
		private ComboBox legalActComboBox;
		private Label legalActLabel;
		private Button documentsButton;
		private CheckBox VisibleWWWCheckBox;
		private DataGridViewTextBoxColumn User_Name;
		private DataGridViewTextBoxColumn ValidTo;
		private DataGridViewTextBoxColumn Post;
		private DataGridViewTextBoxColumn Telephone;
		private DataGridViewTextBoxColumn Email;
		private DataGridViewCheckBoxColumn Active;
		private DataGridViewTextBoxColumn DisableReason;
		private DataGridViewTextBoxColumn SerialNumber;
		private DataGridViewTextBoxColumn ValidFrom;
		private DataGridViewTextBoxColumn UserTS;
		private Label dogovorLimitLabel;
		/// <summary>
		/// Not bound to dataBinder. Its Enter, Leave, KeyPress and KeyUp handlers read and write
		/// _data.Customer.DogovorLimit directly.
		/// </summary>
		private TextBox dogovorLimitTextBox;
		private Button button_ContractService;
		private Label oktmoLabel;
		private TextBox oktmoTextBox;
	}
}
