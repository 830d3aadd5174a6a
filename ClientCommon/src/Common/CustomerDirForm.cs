// Written from its callers: the WinForms register of customers, used as a picker.
using System;
using System.Data;
using System.Windows.Forms;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Tools;
using Velvotra.Config;
using Velvotra.DataSets;
using Velvotra.Security;

namespace Velvotra.Common
{
	/// <summary>
	/// Реестр заказчиков (выбор заказчика)
	/// </summary>
	public class CustomerDirForm : Form
	{
		/// <summary>
		/// Local copy of the customer list, refilled by RefreshList and shown through a DataView.
		/// </summary>
		private readonly CustomerDetailDS _customerDS = new CustomerDetailDS();
		private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, AutoGenerateColumns = false };
		private readonly Button _selectButton = new Button { Text = "Выбрать", Width = 90 };
		private readonly Button _addButton = new Button { Text = "Добавить", Width = 90 };
		private readonly Button _editButton = new Button { Text = "Изменить", Width = 90 };

		/// <summary>
		/// AllowSelect, AllowAdd, AllowEdit and the filter properties are read in Load, so set them
		/// before showing the form.
		/// </summary>
		public bool AllowSelect { get; set; }
		public bool AllowAdd { get; set; }
		public bool AllowEdit { get; set; } = true;
		/// <summary>Полномочный представитель; -1 — без ограничения</summary>
		public int AuthorizedAgency { get; set; } = -1;
		/// <summary>Режим справочника (CustomerDirWindowMode), например 1 — выбор подведомственных</summary>
		public int Purpose { get; set; }
		/// <summary>Если задан, список ограничен этим заказчиком и его подведомственными</summary>
		public int ParentCustomer { get; set; }
		/// <summary>
		/// When nonzero, it is passed as the last argument of GetCustomerListWPF. Zero passes null.
		/// </summary>
		public int CustId { get; set; }

		public CustomerDetailDS.CustomerRow SelectedCustomer
		{
			// The typed row behind the grid's current row, or null when the grid is empty.
			get { return (_grid.CurrentRow?.DataBoundItem as DataRowView)?.Row as CustomerDetailDS.CustomerRow; }
		}

		public CustomerDirForm(string caption)
		{
			Text = caption;
			Width = 800;
			Height = 500;
			StartPosition = FormStartPosition.CenterParent;
			_grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "CodeDepartment", HeaderText = "Код", Width = 80 });
			_grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Cust_Name", HeaderText = "Наименование", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
			_grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "AddressActual", HeaderText = "Фактический адрес", Width = 250 });
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
			var closeButton = new Button { Text = "Закрыть", Width = 90, DialogResult = DialogResult.Cancel };
			// With right-to-left flow, Close sits at the right edge, followed leftward by Select,
			// Edit and Add.
			buttons.Controls.AddRange(new Control[] { closeButton, _selectButton, _editButton, _addButton });
			Controls.Add(_grid);
			Controls.Add(buttons);
			CancelButton = closeButton;
			_selectButton.Click += (s, e) => SelectCurrent();
			// RowIndex is -1 for the header row, so double-clicking the header selects nothing.
			_grid.CellDoubleClick += (s, e) => { if (AllowSelect && e.RowIndex >= 0) SelectCurrent(); };
			_addButton.Click += AddButtonClick;
			_editButton.Click += EditButtonClick;
			Load += (s, e) =>
			{
				_selectButton.Visible = AllowSelect;
				// Add needs both the caller's flag and the local Customer/Add permission.
				_addButton.Enabled = AllowAdd && PermissionSet.LocalPermissions["Customer", "Add"];
				_editButton.Enabled = AllowEdit;
				RefreshList();
			};
		}

		private void RefreshList()
		{
			var ds = ServerProxyCommon.Instance.GetCustomerListWPF(AuthorizedAgency < 0 ? (int?)null : AuthorizedAgency,
				(CustomerDirWindowMode)Purpose, true, null, null, CustId == 0 ? (int?)null : CustId);
			// Clearing first drops customers the server no longer returns. Merge alone would keep
			// them.
			_customerDS.Clear();
			if (ds != null)
				_customerDS.Merge(ds);
			var view = new DataView(_customerDS.Customer);
			if (ParentCustomer != 0)
				view.RowFilter = string.Format("Cust_Id = {0} OR Parent = {0}", ParentCustomer);
			_grid.DataSource = view;
		}

		private void SelectCurrent()
		{
			if (SelectedCustomer == null)
			{
				MessageBox.Show(this, "Заказчик не выбран. Выберите, пожалуйста, заказчика из списка.", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// OK closes the form, and the caller then reads SelectedCustomer.
			DialogResult = DialogResult.OK;
		}

		private void AddButtonClick(object sender, EventArgs e)
		{
			var wnd = new Wnd_CustomerAdd { Title = "Новый заказчик" };
			// ShowDialog of the WPF window returns bool?, and both false and null count as
			// cancelled.
			if (wnd.ShowDialog() != true)
				return;
			var retv = ServerProxyCommon.Instance.NewCustomer(wnd.OrganizationName, Parameters.Instance["updateCustomerByOOS"]);
			if (retv != null)
			{
				// Opens the detail card of the new customer, taking Cust_Id from the first
				// Customer row the server returned. The list is refreshed after the card closes,
				// whatever its result.
				using (var dlg = new NewCustomerDetailForm(Convert.ToInt32(retv.Tables["Customer"].Rows[0]["Cust_Id"]), AuthorizedAgency < 0 ? (int?)null : AuthorizedAgency))
					dlg.ShowDialog(this);
				RefreshList();
			}
		}

		private void EditButtonClick(object sender, EventArgs e)
		{
			if (SelectedCustomer == null)
				return;
			// The card opens read-only when the local Customer/Edit permission is missing. The
			// list is reloaded after it closes.
			using (var dlg = new NewCustomerDetailForm(SelectedCustomer.Cust_Id, AuthorizedAgency < 0 ? (int?)null : AuthorizedAgency) { ReadOnly = !PermissionSet.LocalPermissions["Customer", "Edit"] })
				dlg.ShowDialog(this);
			RefreshList();
		}
	}
}
