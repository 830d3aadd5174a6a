/*
 * A user control listing purchase orders in a read-only DataGrid bound to dvOrders, a view over
 * orderDS.Order. LoadInitInfo must run before the control loads: it fetches reference data, builds
 * the grid columns, fills the filter combos and enables or disables the actions.
 * RefreshOrdersDataset reloads rows from the server using the status, date, priority, competition
 * and agency filters. CreateOrderFilter then narrows the rows on the client through
 * dvOrders.RowFilter. Changing the dates or status only turns the refresh button bold until the
 * next reload. Actions on the current row open dialogs, call the server, and then usually reload
 * with the filters shown on screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Velvotra.Common;
using Velvotra.Controls;
using Velvotra.Security;
using System.Text;
using static Velvotra.Common.Constants;
using SD = System.Drawing;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Orders;
using Message = Velvotra.Messages.MyItems;
using System.Data;
using Velvotra.Messages;
using Velvotra.DataSets;

namespace Velvotra.Client.Operator
{
	/// <summary>
	/// Сводная информация по заявкам
	/// </summary>
	public partial class UC_Orders : UserControl
	{
		/// <summary>
		/// Maps status code to display text, filled from AllowedOrder_Status in LoadInitInfo and
		/// exposed through OrderStatuses. Nothing here removes entries, so Add throws if a code is
		/// already present.
		/// </summary>
		private Dictionary<string, string> _orderStatusesList = new Dictionary<string, string>();
		/// <summary>
		/// Rebuilt by FiilPriorityList; the first entry always has Id -1 and empty text, meaning no
		/// priority filter.
		/// </summary>
		private List<OrderPriority> _orderPrioritiesList = new List<OrderPriority>();
		/// <summary>
		/// Cached by DeterminePermissions from the ChangeOwner permission and handed to every
		/// OrderEditForm opened from here.
		/// </summary>
		private bool _accessOwnerChange;
		/// <summary>
		/// Competition the list is restricted to; 0 means no restriction. It is sent to GetOrders
		/// and to the registry report.
		/// </summary>
		private int _compId;
		/// <summary>
		/// Set by ImportOrder after merging the chosen customer's details, so that its Parent value
		/// can be read.
		/// </summary>
		private Velvotra.DataSets.OrderDS.CustomerRow currentCustRow;
		/// <summary>
		/// Last editor opened by CreateOrder or EditOrder; editors are shown modeless, so earlier
		/// ones stay open.
		/// </summary>
		private Velvotra.Common.OrderEditForm _oef;
		private Velvotra.DataSets.OrderDS orderDS;
		private DataView dvOrders;
		/// <summary>
		/// Maps competition-type display text to its code, with "%" under the empty key as the
		/// wildcard. Keys are sorted, so the empty key comes first and combo index 0 means "any
		/// type".
		/// </summary>
		private SortedList _orderCompType;
		private System.Windows.Forms.Button refreshButton;
		/// <summary>
		/// Bold marks the refresh button when the date or status choice no longer matches the
		/// loaded rows; regular is restored after a reload.
		/// </summary>
		private System.Drawing.Font _boldFont;
		private System.Drawing.Font _standartFont;
		private System.Windows.Forms.Button RQ_create;
		public System.Windows.Forms.DataGrid dgOrders;
		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.ComboBox orderStatusComboBox;
		private System.Windows.Forms.Button clearGroupButton;
		private System.Windows.Forms.Button selectGroupButton;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.TextBox selectedGroupTextBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button clearCustomerButton;
		private System.Windows.Forms.TextBox selectedCustomerTextBox;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel9;
		private System.Windows.Forms.Panel panel10;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.Panel panel7;
		private System.Windows.Forms.Panel panel8;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.Button orderRejectionHistoryButton;
		private System.Windows.Forms.Button buttonSignOrder;
		private System.Windows.Forms.Button buttonViewSigns;
		private System.Windows.Forms.TextBox tbOrderSummary;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Button orderHistoryButton;
		private System.Windows.Forms.DataGridTableStyle dgtsOrders;
		private System.Windows.Forms.DataGridTextBoxColumn tbcOrder_Id;
		private System.Windows.Forms.DataGridTextBoxColumn tbcCust_Name;
		private System.Windows.Forms.DataGridTextBoxColumn tbcOrder_Name;
		private System.Windows.Forms.DataGridTextBoxColumn tbcStatus_Text;
		private System.Windows.Forms.DataGridTextBoxColumn tbcCP;
		private System.Windows.Forms.DataGridTextBoxColumn tbcSumMP;
		private System.Windows.Forms.DataGridTextBoxColumn tbcSumAccMP;
		private System.Windows.Forms.DataGridTextBoxColumn tbcOrder_Date;
		private System.Windows.Forms.DataGridTextBoxColumn tbcOrder_Date_Close;
		private System.Windows.Forms.DataGridTextBoxColumn tbcDateConfirmOrder;
		private System.Windows.Forms.DataGridTextBoxColumn signedTextBoxColumn;
		private System.Windows.Forms.DataGridTextBoxColumn approvedTextBoxColumn;
		private System.Windows.Forms.Button createOrderButton;
		private System.Windows.Forms.Button editOrderButton;
		private System.Windows.Forms.Button deleteOrderButton;
		private System.Windows.Forms.Button importOrderButton;
		private System.Windows.Forms.DateTimePicker startDatePicker;
		private System.Windows.Forms.DateTimePicker endDatePicker;
		private System.Windows.Forms.DataGridTextBoxColumn tbcOwner;
		private System.Windows.Forms.DataGridTextBoxColumn tbcGroup_Name;
		private Velvotra.Controls.DataGridTextBoxColorColumn tbcReestrNumber;
		private System.Windows.Forms.Panel filtersPanel;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox orderOwnerComboBox;
		private System.Windows.Forms.ComboBox compTypeComboBox;
		private System.Data.DataView dvActiveCustomers;
		private System.Data.DataView dvActiveRecipients;
		private System.Windows.Forms.DataGridTextBoxColumn tbcCompetition_Type;
		private System.Windows.Forms.Button bSelectCustomer;
		private System.Windows.Forms.TextBox tbReestrNumber;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.DataGridTextBoxColumn tbcOrderComp;
		private System.Windows.Forms.CheckBox chbCompetition;
		private System.Windows.Forms.ContextMenu ordersContextMenu;
		private System.Windows.Forms.MenuItem copyOrderMenuItem;
		private System.Windows.Forms.Button copyOrderButton;
		private System.Windows.Forms.CheckBox chbWithChildrens;
		private System.Windows.Forms.Button orderRegistrationButton;
		private System.Windows.Forms.Button changeStatusButton;
		private System.Windows.Forms.Label priorityLabel;
		private System.Windows.Forms.ComboBox priorityComboBox;
		/// <summary>
		/// Created in LoadInitInfo over the OrderComp column's text box; its clicks raise
		/// OrderCompSelect.
		/// </summary>
		private Velvotra.Controls.DataGridLinkLabel llOrderComp;
		/// <summary>
		/// Null means no customer filter; set by bSelectCustomer_Click and read by
		/// CreateOrderFilter.
		/// </summary>
		private int? _selectedCustomer = null;
		/// <summary>
		/// Null means no group filter; set by SelectGroup.
		/// </summary>
		private int? _selectedOrderGroup = null;
		/// <summary>
		/// Items for the status combo; Name holds one status code or several joined by "|", and
		/// Value holds the caption.
		/// </summary>
		private List<Message> _orderStatusesForComboBox = new List<Message>();

		/// <summary>
		/// Only builds the controls; LoadInitInfo fills the data and combos and must be called
		/// before the Load event fetches orders.
		/// </summary>
		public UC_Orders()
		{
			InitializeComponent();
		}
		

		/// <summary>
		/// Prepares the control from the server's initial data. It lays out the grid columns from
		/// saved settings or a default order, adds client-only columns, wires priority colouring,
		/// fills the owner, type, priority and status lists, and enables the filters and actions
		/// only when at least one status is allowed.
		/// </summary>
		public bool LoadInitInfo()
		{
			// Clearing first makes a repeated call replace the reference rows instead of merging
			// with the old ones.
			orderDS.Clear();
			orderDS.Merge(ServerProxyCommon.Instance.GetInitalDataForOrderList());


			if (orderDS != null)
			{
				bool flag = false;
				if (Settings.SettingsTable != null && Settings.SettingsTable.Rows.Count > 0)
				{
					// Returns true when a saved layout for "dgtsOrders" was applied; otherwise the
					// default column list below is used. Order_Id is not part of that default
					// list.
					flag = Velvotra.Common.ClientUtils.SetTableStyleFromSettings(dgtsOrders, Settings.SettingsTable, "dgtsOrders");
				}
				if (!flag)
					this.dgtsOrders.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[]
		{
			this.tbcReestrNumber,
			this.tbcOrder_Date_Close,
			this.tbcCust_Name,
			this.tbcOrder_Name,
			this.tbcCompetition_Type,
			this.tbcGroup_Name,
			this.tbcStatus_Text,
			this.tbcDateConfirmOrder,
			this.tbcCP,
			this.tbcSumMP,
			this.tbcSumAccMP,
			this.tbcOwner,
			this.tbcOrder_Date});
					
				// Added in both cases, so the link column sits after the saved or default columns;
				// signed and approved columns may follow it.
				dgtsOrders.GridColumnStyles.Add(tbcOrderComp);

				// Client-only columns that the grid styles map to. The default value gives every
				// row the same link caption, so each row shows a clickable link.
				orderDS.Tables["Order"].Columns.Add("OwnerName", typeof(string));
				DataColumn ordercomp = orderDS.Tables["Order"].Columns.Add("OrderComp", typeof(string));
				ordercomp.DefaultValue = "Торги";

				// The link label overlays the column's text box; a click goes to
				// llOrderComp_LinkClicked, then ShowCompForOrder, then OrderCompSelect.
				llOrderComp = new DataGridLinkLabel(tbcOrderComp.TextBox, false);
				llOrderComp.LinkClicked += new LinkLabelLinkClickedEventHandler(llOrderComp_LinkClicked);

				// A key on User_Id makes key lookups such as Rows.Find work on the User table.
				orderDS.Tables["User"].PrimaryKey = new DataColumn[] { orderDS.Tables["User"].Columns["User_Id"] };
				startDatePicker.Value = DateTime.Today;
				// The default period runs from two calendar months before today up to today.
				startDatePicker.Value = DateTime.Today.AddMonths(-2);
				endDatePicker.Value = DateTime.Today;
				// Both fonts derive from the button's own font, so only the weight changes between
				// the states.
				_standartFont = new Font(refreshButton.Font, FontStyle.Regular);
				_boldFont = new Font(refreshButton.Font, FontStyle.Bold);
				// Заполняем список владельцев 
				FillOwnersList();
				// Заполняем список типов закупок
				FillCompTypeList();
				// The priority list is always filled, so CreateOrderFilter and the reload code can
				// cast its selection even when the combo is hidden.
				FiilPriorityList();
				if (Parameters.Instance["UseOrdersPriority"])
				{
					priorityComboBox.Visible = true;
					priorityLabel.Visible = true;

					// A saved layout may hold its own column instance mapped to ReestrNumber, so
					// the handler is attached to whichever style carries that mapping. The cast
					// assumes that style is a colour column.
					for (int i = 0; i < dgtsOrders.GridColumnStyles.Count; i++)
					{
						if (dgtsOrders.GridColumnStyles[i].MappingName == "ReestrNumber")
						{
							((DataGridTextBoxColorColumn)dgtsOrders.GridColumnStyles[i]).CellPaint += new DataGridColorEventHandler(dataGridTextBoxColumn_CellPaint);
						}
					}

					// With the default layout this is the same instance found in the loop, so the
					// handler runs twice per cell; both runs set the same brush.
					tbcReestrNumber.CellPaint += new DataGridColorEventHandler(dataGridTextBoxColumn_CellPaint);
				}
				else
				{
					priorityComboBox.Visible = false;
					priorityLabel.Visible = false;
				}
				if (Parameters.Instance["UseSignedApprovedColumns"])
				{
					dgtsOrders.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[]
					{
						this.signedTextBoxColumn,
						this.approvedTextBoxColumn,
					});
				}
                // With no allowed statuses, the filters and most actions are disabled and the
                // combo is unbound. Because RefreshOrdersDataset exits while the refresh button is
                // disabled, no orders are loaded at all, yet the method still returns true.
                if (orderDS.Tables["AllowedOrder_Status"].Rows.Count == 0)
                {

                    panel4.Enabled = filtersPanel.Enabled = false;
                    refreshButton.Enabled = changeStatusButton.Enabled = orderHistoryButton.Enabled = editOrderButton.Enabled = false;
                    deleteOrderButton.Enabled = false; //should be separated from edit
                    orderRegistrationButton.Enabled = copyOrderButton.Enabled = false;

                    orderStatusComboBox.DataSource = null;
                    orderStatusComboBox.Update();
                    return true;
                }
                foreach (DataRow dr in (orderDS.Tables["AllowedOrder_Status"].Rows))
				{
					_orderStatusesList.Add(dr["Order_Status"].ToString(), dr["Order_Status_Text"].ToString());

				}
				// These are re-enabled explicitly because an earlier call may have disabled them.
				// Create, import and registration buttons are set by DeterminePermissions on each
				// refresh.
				panel4.Enabled = true;
				filtersPanel.Enabled = true;
				refreshButton.Enabled = true;
				changeStatusButton.Enabled = true;
				orderHistoryButton.Enabled = true;
				editOrderButton.Enabled = true;
				deleteOrderButton.Enabled = true;
				copyOrderButton.Enabled = true;

				// Builds the combo items, including the combined "(Все)" entry when more than one
				// status exists.
				FillOrdersStatusList(_orderStatusesList);
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Setting 0 unchecks and hides the competition checkbox. Any other value checks and shows
		/// it, which disables the local filters through chbCompetition_CheckedChanged, and reloads
		/// at once.
		/// </summary>
		public int CompId
		{
			get
			{ return _compId; }
			set
			{
				// Assigned before the checkbox changes because the CheckedChanged handler zeroes
				// _compId when the box is unchecked.
				_compId = value;
				if (_compId == 0)
				{
					chbCompetition.Checked = false;
					chbCompetition.Visible = false;
				}
				else
				{
					chbCompetition.Checked = true;
					chbCompetition.Visible = true;
					// With _compId non-zero, RefreshOrdersDataset first clears the local filters,
					// so the list holds only that competition's orders.
					bRefresh_Click(null, null);
				}
			}
		}

		public string CompCode
		{
			// Write-only; the value only appears in the checkbox caption.
			set { chbCompetition.Text = string.Format("Отбор по торгам: {0}", value); }
		}

		/// <summary>
		/// A point 4 pixels inside the top-left data cell, set by RefreshOrdersDataset when rows
		/// exist; until then it is (0,0).
		/// </summary>
		private Point pointInCell00;

		public int TopRow
		{
			get
			{
				// Hit-testing a fixed point inside the first visible cell gives the index of the
				// row scrolled to the top; HitTest reports -1 when the point hits no row.
				DataGrid.HitTestInfo info = dgOrders.HitTest(pointInCell00);
				return info.Row;
			}
		}

		/// <summary>
		/// Словарь пар "Статус заявки" -> "Подпись статуса"
		/// </summary>
		public Dictionary<string, string> OrderStatuses { get { return _orderStatusesList; } }

		/// <summary>
		/// Reloads orders from the server and keeps the current row selected. In competition mode
		/// it first resets the local filters and syncs the date and priority controls with the
		/// arguments. After the merge it restores the position, refreshes the summary and clears
		/// the refresh button's "stale" bold font.
		/// </summary>
		public void RefreshOrdersDataset(string statuses, bool useDatesFilter, DateTime startDate, DateTime endDate, int? priority, 
			bool useTS, long? ts, long? ts2)
		{
			// Disabled only when no statuses are allowed (see LoadInitInfo), so nothing can be
			// fetched.
			if (!refreshButton.Enabled)
				return;

			// Permissions are re-read on every reload, so button states follow the current rights.
			DeterminePermissions();

			// Stays null unless competition mode matches a priority. Outside that mode priority is
			// filtered only on the client, through RowFilter.
			int? priori = null;
			if (_compId != 0)
			{
				ClearLocalFilters();
				if (useDatesFilter)
				{
					// Values are compared before assigning so that an unchanged date does not fire
					// ValueChanged and turn the refresh button bold.
					if (startDatePicker.Value != startDate)
						startDatePicker.Value = startDate;
					if (endDatePicker.Value != endDate)
						endDatePicker.Value = endDate;
				}

				if (Parameters.Instance["UseOrdersPriority"])
				{
					// A null priority maps to -1, the empty entry.
					int prior = priority ?? -1;
					// ClearLocalFilters has just selected the -1 entry. For priority 2, Id -1
					// differs from 2, the loop selects Id 2 and priori becomes 2. For null, prior
					// is -1 and already matches, so the loop is skipped and priori stays null.
					if (priorityComboBox.SelectedItem == null || ((OrderPriority)priorityComboBox.SelectedItem).Id != prior)
					{
						foreach (OrderPriority orderPriority in _orderPrioritiesList)
						{
							if (orderPriority.Id == prior)
							{
								priorityComboBox.SelectedItem = orderPriority;
								priori = priority;
								break;
							}
						}
					}
				}
			}
			// Clearing orderDS loses the current row, so its key is saved here and restored after
			// the merge.
			object[] savedPrimaryKey = DataGridUtils.SavePositionOnPrimaryKey(dgOrders);
			dgOrders.SuspendLayout();
			AuthorizedAgency aaSelected = GlobalOperatorInfo.SelectedAuthorizedAgency;
			// -1 stands for "no authorized agency selected".
			int aaSelectedID = (aaSelected == null) ? -1 : aaSelected.Id;
			DataSet orders = ServerProxyCommon.Instance.GetOrders(statuses,
				useDatesFilter, startDate, endDate,
				0, _compId, priori, useTS, ts, ts2, aaSelectedID);

			string strErrorList;
			try
			{
				// A constraint violation during the merge is reported with the per-row errors. The
				// method then returns before the position restore, summary and font reset.
				orderDS.Clear();
				orderDS.Merge(orders);
				Utils.UpdateExpressions(orderDS);
			}
			catch (ConstraintException)
			{
				strErrorList = DataUtils.GetDataSetErrorsMessage(orderDS);
				ErrorMessageBox.Show(this, "Извините, при обработке данных формы произошла ошибка. Обратитесь в службу технической поддержки.",
						   "Ошибка обработки данных", strErrorList);
				return;
			}
				
			// Null when no row was current, in which case there is no position to restore.
			if (savedPrimaryKey != null)
				DataGridUtils.RestorePositionOnPrimaryKey(dgOrders, savedPrimaryKey);

			dgOrders.ResumeLayout();
			dgOrders.Focus();
			dgOrders.Refresh();
			DisplayOrderSummary();
			refreshButton.Font = _standartFont;

			// GetCellBounds(0, 0) needs at least one row. The wider row header leaves room for
			// what dgOrders_Paint draws through NumerateRows.
			if (dvOrders.Count > 0)
			{
				dgtsOrders.RowHeaderWidth = 50;

				pointInCell00 = new Point(dgOrders.GetCellBounds(0, 0).X + 4, dgOrders.GetCellBounds(0, 0).Y + 4);
			}
		}
		/// <summary>
		/// Возвращает настроенный отчет "Реестр заявок"
		/// </summary>
		/// <returns>Отчет "Реестр заявок"</returns>
		public Report Report_Reestr_Order()
		{
			// Returns null when the report is not registered on the client.
			Report report = ClientReport.List["Report_Reestr_Order"]; //Реестр закупок
			if (report == null)
				return null;

			// With "(Все)" selected this is the "|"-joined list of every allowed status code.
			string status = string.Empty;
			if (orderStatusComboBox.SelectedItem != null)
				status = (string)orderStatusComboBox.SelectedValue;

			int? priority;
			
			// The same priority rule as the reload paths: no value when priorities are off,
			// nothing is selected, or the empty entry (-1) is selected.
			if (Parameters.Instance["UseOrdersPriority"] && priorityComboBox.SelectedItem != null && ((OrderPriority)priorityComboBox.SelectedItem).Id != -1)
			{
				priority = ((OrderPriority)priorityComboBox.SelectedItem).Id;
			}
			else
			{
				priority = null;
			}

			int? ag = GlobalOperatorInfo.SelectedAuthorizedAgency == null ? null : (int?)GlobalOperatorInfo.SelectedAuthorizedAgency.Id;

			// A customer of 0 means no customer filter. The date range is always applied. Unset
			// nullable values become DBNull. The group, owner, type and registry-number filters
			// are not passed.
			report.Parameters["customer"].Value = _selectedCustomer ?? 0;
			report.Parameters["useDate"].Value = true;
			report.Parameters["dateStart"].Value = startDatePicker.Value;
			report.Parameters["dateEnd"].Value = endDatePicker.Value;
			report.Parameters["status"].Value = status;
			report.Parameters["competition"].Value = _compId;
			report.Parameters["useFreeLots"].Value = false;
			report.Parameters["priority"].Value = priority ?? (object)DBNull.Value;
			report.Parameters["authorizedAgency"].Value = ag ?? (object)DBNull.Value;

			report.Parameters["userIsOperator"].Value = DBNull.Value;
			report.Parameters["owner"].Value = DBNull.Value;
			return report;
		}

		/// <summary>
		/// Turns code/caption pairs into combo items. With two or more statuses, an "(Все)" item is
		/// prepended whose code joins all codes with "|"; for example, codes SENT and ACCEPTED give
		/// "SENT|ACCEPTED". With a single status there is no "(Все)" item, and that status is index
		/// 0.
		/// </summary>
		private void FillOrdersStatusList(Dictionary<string, string> orderStatusesList)
		{
			foreach (KeyValuePair<string, string> o in orderStatusesList)
			{
				_orderStatusesForComboBox.Add(new Message(o.Key, o.Value));
			}

			// Если в списке не только одна закупка закупка - добавляем в него возможность выбора всех закупок
			if (_orderStatusesForComboBox.Count > 1)
			{
				string statusNames = string.Empty;
				int index = 0;
				foreach (Message o in _orderStatusesForComboBox)
				{
					if (index != 0)
						statusNames += "|";
					statusNames += o.Name;
					index++;
				}
				// Inserted at index 0 so that it is the default selection and the one
				// ClearLocalFilters restores.
				_orderStatusesForComboBox.Insert(0, new Message(statusNames, "(Все)"));
			}

			//  Заполняем "выпадающий список"
			orderStatusComboBox.DataSource = null;
			// Unbinding drops the previous list; the members are set before the new DataSource so
			// that the binding uses them from the start.
			orderStatusComboBox.Update();
			orderStatusComboBox.ValueMember = "Name";
			orderStatusComboBox.DisplayMember = "Value";
			orderStatusComboBox.DataSource = _orderStatusesForComboBox;
			orderStatusComboBox.Update();
		}

		void FiilPriorityList()
		{
			// A fresh list each call, headed by Id -1 with empty text, which means "any priority".
			_orderPrioritiesList = new List<OrderPriority>();
			_orderPrioritiesList.Add(new OrderPriority(-1, string.Empty));
			foreach (DataRow dr in orderDS.Tables["OrdersPriority"].Rows)
			{
				_orderPrioritiesList.Add(new OrderPriority((int)dr["OrdersPriority_Id"], dr["Priority_Description"].ToString()));

			}

			//  Заполняем "выпадающий список"
			priorityComboBox.DataSource = null;
			priorityComboBox.Update();
			priorityComboBox.DataSource = _orderPrioritiesList;
			priorityComboBox.ValueMember = "Id";
			priorityComboBox.DisplayMember = "Description";
			// Selecting index 0 fires SelectedIndexChanged, which rebuilds the row filter.
			priorityComboBox.SelectedIndex = 0;
			priorityComboBox.Update();
		}
		/// <summary>
		/// Заполняет список владельцев заявок
		/// </summary>
		private void FillOwnersList()
		{
			// The arrays hold one more slot than there are users: slot 0 is the "%" wildcard with
			// an empty name. With 2 users they have 3 entries.
			int rowsCount = orderDS.Tables["User"].Rows.Count;
			string[] users_ids = new string[rowsCount + 1];
			string[] users_names = new string[rowsCount + 1];
			users_ids[0] = "%";
			users_names[0] = string.Empty;
			int i = 0;
			// An empty filter selects every user, with active users first and then sorted by full
			// name. An empty or null full name falls back to User_Name.
			foreach (DataRow dr in orderDS.Tables["User"].Select(string.Empty, "Active DESC, Full_Name"))
			{
				users_ids[i + 1] = (string)dr["User_Id"];
				if (!dr.IsNull("Full_Name") && (string)dr["Full_Name"] != string.Empty)
					users_names[i + 1] = (string)dr["Full_Name"];
				else
					users_names[i + 1] = (string)dr["User_Name"];
				i++;
			}
			orderOwnerComboBox.Items.Clear();
			for (int j = 0; j < rowsCount + 1; j++)
			{
				orderOwnerComboBox.Items.Add(new Velvotra.Controls.ListItem(users_ids[j], users_names[j]));
			}
			// Items.Clear leaves no selection, so this picks the wildcard entry.
			if (orderOwnerComboBox.SelectedIndex < 0)
				orderOwnerComboBox.SelectedIndex = 0;
		}

		void FillCompTypeList()
		{
			compTypeComboBox.Items.Clear();
			// Only types flagged Visible are listed. A repeated display text makes SortedList.Add
			// throw.
			_orderCompType = new SortedList();
			_orderCompType.Add(string.Empty, "%");
			foreach (DataRow dr in orderDS.Tables["Competition_Type"].Rows)
				if ((bool)dr["Visible"])
					_orderCompType.Add(dr["Competition_Type_Text"].ToString(), dr["Competition_Type"]);
			_orderCompType.TrimToSize();
			string[] cmpTypeName = new string[_orderCompType.Count];
			_orderCompType.Keys.CopyTo(cmpTypeName, 0);
			// The combo receives the keys in sorted order, so a combo index equals the SortedList
			// index. IndexOfValue("%") finds the wildcard, which is 0 because the empty key sorts
			// first.
			compTypeComboBox.Items.AddRange(cmpTypeName);
			int i = _orderCompType.IndexOfValue("%");
			compTypeComboBox.SelectedIndex = i;
		}
		/// <summary>
		/// Устанавливает разрешения
		/// </summary>
		private void DeterminePermissions()
		{
			// The Add permission governs create, import and both copy entry points. Registration
			// needs any one of ChangeOwner, ChangePriority or ChangeReestrNumber.
			createOrderButton.Enabled = PermissionSet.LocalPermissions["Order", "Add"];
			importOrderButton.Enabled = PermissionSet.LocalPermissions["Order", "Add"];
			copyOrderMenuItem.Enabled = PermissionSet.LocalPermissions["Order", "Add"];
			copyOrderButton.Enabled = PermissionSet.LocalPermissions["Order", "Add"];

			editOrderButton.Enabled = PermissionSet.LocalPermissions["Order", "Edit"];
			_accessOwnerChange = PermissionSet.LocalPermissions["Order", "ChangeOwner"];
			orderRegistrationButton.Enabled = PermissionSet.LocalPermissions["Order", "ChangeOwner"] ||
				PermissionSet.LocalPermissions["Order", "ChangePriority"] ||
				PermissionSet.LocalPermissions["Order", "ChangeReestrNumber"];
			// The sign buttons are hidden rather than disabled; their handlers check the same
			// permissions again.
			buttonViewSigns.Visible = PermissionSet.LocalPermissions["Order", "ViewOrderSigns"];
			buttonSignOrder.Visible = PermissionSet.LocalPermissions["Order", "SignOrder"];
		}

		public OrderDS.OrderRow GetCurrentOrder()
		{
			// Shows a message and returns null when no row is current; every caller simply returns
			// on null.
			OrderDS.OrderRow or = (OrderDS.OrderRow)DataGridUtils.GetCurrentRow(dgOrders);
			if (or == null)
				MessageBox.Show(this, "Не выбрана заявка.", "Ошибка", MessageBoxButtons.OK);
			return or;
		}

		// Выводит сводную информацию по заявкам
		private void DisplayOrderSummary()
		{
			decimal SumTotal = 0;
			// Selecting with the view's own RowFilter makes the total match the visible rows. For
			// visible sums 100, null and 250, the text shows 3 orders totalling 350 in the current
			// culture's currency format.
			foreach (DataRow odr in orderDS.Order.Select(dvOrders.RowFilter))
				if (!((OrderDS.OrderRow)odr).IsSumMPNull())
					SumTotal += ((OrderDS.OrderRow)odr).SumMP;
			tbOrderSummary.Text = string.Format("Всего заявок {0} на сумму {1}", dvOrders.Count, SumTotal.ToString("C"));
		}
		// Выводит окно с историей работы над заявкой
		private void OrderHistory()
		{
			OrderDS.OrderRow order = GetCurrentOrder();
			if (order != null)
			{
				// A null history means nothing is shown. The report toolbar appears only when the
				// reworking-protocol report is registered.
				WebJournalHistory history = ServerProxyCommon.Instance.GetWebDocJournalRootData("Order", order.Order_Id);
				if (history != null)
				{
					Velvotra.Common.Report reworkingProtocol = ClientReport.List["Report_Reworking_Protocol"];
                    using (Velvotra.Common.HistoryForm hf = new HistoryForm(history)
					{
						ShowData = true,
						ShowReportToolbar = (reworkingProtocol != null)
					})
					{
						hf.Text = "История заявки";
						hf.ShowDialog(this);
					}
				}
			}
		}

		// Выводит окно с протоколами отклонения
		private void OrderRejectionHistory()
		{
			OrderDS.OrderRow order = GetCurrentOrder();
			if (order != null)
			{
				// A null result means no dialog is shown.
				OrderRejectionHistory juonals = ServerProxyCommon.Instance.GetOrderRejectionHistory("Order",order.Order_Id);

				if (juonals != null)
				{
					using (OrderRejectionHistoryForm hf = new OrderRejectionHistoryForm(juonals)
					{
						showdata = true
					})
					{
						hf.ShowDialog(this);
					}
				}
			}
		}

		/// <summary>
		/// Создание новой заявки
		/// </summary>
		private void CreateOrder()
		{
			Velvotra.DataSets.CustomerDetailDS.CustomerRow curCustomer;

			int customerID;
			// The customer is chosen in a dialog unless the operator is tied to a customer with no
			// children, in which case MainForm.CustomerId is used directly.
			if (!PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"] || MainForm.CustomerHasChild)
			{
				// Если не ассоциируемся с заказчиком - выбираем его
				curCustomer = SelectCustomer();
				if (curCustomer == null) 
					return;
				customerID = curCustomer.Cust_Id;
			}
			else
			{
				// Если ассоциируемся с заказчиком - передаем его идентификатор в конструктор новой заявки
				customerID = MainForm.CustomerId;
			}
			//выполнять запрос только после выбора заказчика
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			OrderDS orderTempDS = new OrderDS();
			// The server is queried only after a customer is known. A null reply ends the method
			// without opening an editor.
			DataSet startData = ServerProxyCommon.Instance.GetStartOrderData(customerID);
			if (startData == null)
				return;
			orderTempDS.Merge(startData);
			System.Windows.Forms.Cursor.Current = Cursors.Default;
			// SelectCustomer is passed as a callback so that the editor can re-pick the customer.
			// The editor is modeless, and the list is not reloaded here.
			_oef = new 
				Velvotra.Common.OrderEditForm(orderTempDS, null, customerID, OperatorConfig.Instance.Common.Transport.UserId, SelectCustomer);
			_oef.AccessOwnerChange = _accessOwnerChange;
			_oef.Show();
			_oef.Activate();
		}
		/// <summary>
		/// Выбор заказчика
		/// </summary>
		/// <returns>Возвращает выбранного зказчика</returns>
		private Velvotra.DataSets.CustomerDetailDS.CustomerRow SelectCustomer()
		{
			using (CustomerDirForm dlg = new CustomerDirForm("Реестр Заказчиков. Выбор владельца заявки:"))
			{
				dlg.AllowSelect = true;
				// Operators tied to a customer cannot add customers, and the dialog receives their
				// customer as ParentCustomer. Returns null on cancel.
				bool canAccessOnAssociateWithCustomer = PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"];
				dlg.AllowAdd = !canAccessOnAssociateWithCustomer;
				if (canAccessOnAssociateWithCustomer)
					dlg.ParentCustomer = MainForm.CustomerId;
				if (dlg.ShowDialog() == DialogResult.OK)
					return dlg.SelectedCustomer;
				else
					return null;
			}
		}
		/// <summary>
		/// Редактирование текущей заявки
		/// </summary>
		private void EditOrder()
		{
			// Определяем текущую заявку
			OrderDS.OrderRow currentOrder = GetCurrentOrder();
			if (currentOrder == null) 
				return;

			// An editor already open for the same order is brought to the front instead of opening
			// a second editor.
			Velvotra.Common.OrderEditForm existingOrder = FindOrderForm(currentOrder.Order_Id);
			if (existingOrder != null)
			{
				existingOrder.Activate();
				return;
			}
			OrderDS orderTempDS = new OrderDS();
			// The editor gets a fresh DataSet holding the customer's details, plus the row from
			// the list's own DataSet.
			orderTempDS.Merge(ServerProxyCommon.Instance.GetCustomerDetails(currentOrder.Cust_Id));
			Utils.UpdateExpressions(orderTempDS);
			DisplayOrderSummary();
			_oef = new 
				Velvotra.Common.OrderEditForm(orderTempDS, currentOrder, currentOrder.Cust_Id, OperatorConfig.Instance.Common.Transport.UserId, SelectCustomer);
			_oef.AccessOwnerChange = _accessOwnerChange;
			_oef.Show();
			_oef.Activate();
		}

		private Velvotra.Common.OrderEditForm FindOrderForm(int orderId)
		{
			// Scans every open form and returns the first editor with a matching OrderId, or null.
			foreach (Form f in System.Windows.Forms.Application.OpenForms)
			{
				Velvotra.Common.OrderEditForm orderForm = f as Velvotra.Common.OrderEditForm;
				if (orderForm != null && orderForm.OrderId == orderId)
				{
					return orderForm;
				}
			}

			return null;
		}

		/// <summary>
		/// Удаление текущей заявки (переводит ее в статус "Отменена")
		/// </summary>
		private void DeleteOrder()
		{
			// Определяем текущую заявку
			OrderDS.OrderRow currentOrder = (OrderDS.OrderRow)DataGridUtils.GetCurrentRow(dgOrders);
			if (currentOrder == null) 
				return;
			if (MessageBox.Show(this, "Удалить выбранную заявку?", "Подтверждение", MessageBoxButtons.YesNo,
							MessageBoxIcon.Question) == DialogResult.No)
				return;
			string strResult;
			strResult = ServerProxyCommon.Instance.ChangeOrderStatus( currentOrder.Order_Id, "DELETED", string.Empty);
			if (!strResult.Equals(string.Empty))
			{
				MessageBox.Show(this, strResult, "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			string status = string.Empty;
			if (orderStatusComboBox.SelectedItem != null)
				status = (string)orderStatusComboBox.SelectedValue;

			int? priority;
			if (Parameters.Instance["UseOrdersPriority"] && priorityComboBox.SelectedItem != null && ((OrderPriority)priorityComboBox.SelectedItem).Id != -1)
			{
				priority = ((OrderPriority)priorityComboBox.SelectedItem).Id;
			}
			else
			{
				priority = null;
			}
			// Reloads with the filters currently on screen so the deleted order drops out.
			RefreshOrdersDataset(status, true, startDatePicker.Value, endDatePicker.Value, priority, false, null, null);
		}
		/// <summary>
		/// Импортирует заявку
		/// </summary>
		private void ImportOrder()
		{
			using (CustomerDirForm dlg = new CustomerDirForm("Реестр Заказчиков. Выбор владельца заявки:"))
			{
				dlg.AllowAdd = true;
				dlg.AllowSelect = true;
				AuthorizedAgency aaSelected = GlobalOperatorInfo.SelectedAuthorizedAgency;
				int aaSelectedID = (aaSelected == null) ? -1 : aaSelected.Id;
				// The customer dialog is limited to the selected authorized agency, or receives -1
				// when none is selected.
				dlg.AuthorizedAgency = aaSelectedID;
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					if (dlg.SelectedCustomer == null) return;
					// Merging the customer's details into orderDS is what lets FindByCust_Id
					// return its row for the Parent value.
					orderDS.Merge(ServerProxyCommon.Instance.GetCustomerDetails(dlg.SelectedCustomer.Cust_Id));
					currentCustRow = orderDS.Customer.FindByCust_Id(dlg.SelectedCustomer.Cust_Id);
					using (ImportFromXL form = new ImportFromXL())
					{
						form.GetProvGroup = Parameters.Instance["ProvGroupImport"];
						form.GetUseCatalog = Parameters.Instance["UseCatalogForPos"];
						form.GetUseMon = Parameters.Instance["UseMon"];
						form.GetUseOrderRecipient = Parameters.Instance["UseOrderRecipient"];
						form.GetUseOrderRegNum = Parameters.Instance["UseOrderRegNum"];
						form.GetUsePosName = Parameters.Instance["UsePosName"];

						form.GetCustId = dlg.SelectedCustomer.Cust_Id;
						form.GetName = dlg.SelectedCustomer.Cust_Name.ToString();
						form.GetParent = Convert.ToInt32(currentCustRow.Parent);
						form.ShowDialog();
						// The list is reloaded only when the import dialog reports OK.
						if (form.DialogResult == DialogResult.OK)
							bRefresh_Click(null, null);
					}
				}
			}
		}

		/// <summary>
		/// Resets every local filter to its "any" entry. Each index or text change fires its
		/// handler, so the row filter is rebuilt several times; the status change also turns the
		/// refresh button bold.
		/// </summary>
		private void ClearLocalFilters()
		{
			orderStatusComboBox.SelectedIndex = 0;
			tbReestrNumber.Text = string.Empty;
			_selectedOrderGroup = null;
			selectedGroupTextBox.Text = string.Empty;
			_selectedCustomer = null;
			selectedCustomerTextBox.Text = string.Empty;
			orderOwnerComboBox.SelectedIndex = 0;
			compTypeComboBox.SelectedIndex = 0;
			priorityComboBox.SelectedIndex = 0;
		}

		/// <summary>
		/// Устанавливает дополнительный фильтр для заявок заказчика
		/// </summary>
		private void CreateOrderFilter()
		{
 			// Builds dvOrders.RowFilter from the client-side filters, starting from an always-true
 			// "(1 = 1)" so that each criterion can append " AND ...". With owner "u1", group 7 and
 			// priority 2 the result is "(1 = 1) AND (Owner = 'u1') AND (Competition_Group_Id = 7)
 			// AND (OrderPriority = '2')".
 			StringBuilder sb = new StringBuilder("(1 = 1)");
 			// Владелец заявки
 			if (orderOwnerComboBox.SelectedItem != null)
 			{
 				string owner = (string)((Velvotra.Controls.ListItem)orderOwnerComboBox.SelectedItem).ValueObject;
 				if (owner != "%")
 					sb.AppendFormat(" AND (Owner = '{0}')", owner);
 			}
			// Группа закупок
			if (_selectedOrderGroup!=null)
			{
				sb.AppendFormat(" AND (Competition_Group_Id = {0})", _selectedOrderGroup.Value);
			}
 			// Тип закупок
 			if (compTypeComboBox.SelectedItem != null)
 			{
 				// The combo shows display texts; the code is looked up by that text in the
 				// SortedList.
 				string compType = _orderCompType[compTypeComboBox.SelectedItem].ToString();
 				if (compType != "%")
 					sb.AppendFormat(" AND (Competition_Type = {0})", compType);
 			}
			// Заказчик
			if (_selectedCustomer != null)
			{
				// With "С подведомственными" checked, customer 12 gives " AND ((Cust_Id = 12) OR
				// ([Parent] = 12))", which adds orders whose Parent column equals 12.
				sb.AppendFormat(" AND ((Cust_Id = {0}){1})",
				                _selectedCustomer.Value, (chbWithChildrens.Checked ? String.Format(" OR ([Parent] = {0})", _selectedCustomer.Value) : string.Empty));
			}
			// Реестровый номер
			if (tbReestrNumber.Text.Trim() != string.Empty)
			{
				// LIKE wildcards and the brackets' own characters are wrapped in brackets so they
				// match literally, and quotes are doubled. For example "12*3" becomes "12[*]3",
				// matched anywhere via '*12[*]3*'.
				string regNum = tbReestrNumber.Text.Trim().Replace("*", "[*]").Replace("-", "[-]").Replace("%", "[%]").Replace("'", "''");
				sb.AppendFormat("AND (ReestrNumber LIKE '*{0}*')", regNum);
			}

			// Приоритетность заявки
			if (priorityComboBox.SelectedItem != null)
			{
				int priority = ((OrderPriority)priorityComboBox.SelectedItem).Id;
				if (priority != -1)
					sb.AppendFormat(" AND (OrderPriority = '{0}')", priority);
			}
			// The view re-filters immediately. The summary line is recomputed only by a reload,
			// EditOrder or a right-click on the grid.
			dvOrders.RowFilter = sb.ToString();
		}

		void ShowCompForOrder()
		{
			// Raised only when there is a subscriber; no details are passed with the event.
			if (OrderCompSelect != null)
				OrderCompSelect(this, EventArgs.Empty);
		}

		/// <summary>
		/// Событие, генерируемое при отборе текущей заявки по торгам
		/// </summary>
		public event EventHandler OrderCompSelect;

		/// <summary>
		/// Копирует текущую заявку
		/// </summary>
		private void CopyOrder()
		{
			DataRow dr = DataGridUtils.GetCurrentRow(dgOrders);
			if (dr != null)
			{
				// The copy wizard runs modally, and the list is not reloaded afterwards.
				int orderId = (int)dr["Order_Id"];
				using (OrderCopyWizardForm form = new OrderCopyWizardForm(orderId))
				{
					form.ShowDialog();
				}
			}
		}

		/// <summary>
		/// Смена статуса текущей заявки
		/// </summary>
		private void ChangeStatusForCurrentOrder()
		{
			OrderDS.OrderRow currentOrder = GetCurrentOrder();
			if (currentOrder == null)
				return;

			// The enum member name of the order's competition type forms both the dialog key
			// ("OrderOn" + name) and the permission object checked for acceptance.
			string compType = Enum.GetName(typeof(CompetitionType), currentOrder.Competition_Type).ToString();
			List<Message> statuses = new List<Message>();
			// Every Order_Status row is offered, passed with the caption first and the code
			// second.
			foreach (DataRow dr in orderDS.Order_Status)
			{
				statuses.Add(new Message(dr["Order_Status_Text"].ToString(), dr["Order_Status"].ToString()));
			}

			// Null means the dialog was cancelled.
			string newStatus = ChangeCompeitionStatusDialog.ChangeStatus(this, "OrderOn" + compType, currentOrder.Order_Status, statuses, "Смена статуса заявки");
			if (newStatus == null)
				return;

			string strResult = string.Empty;
			// The server check runs before any status is written; the order only proceeds when
			// there are no errors and any warnings were accepted.
			if (!CheckOrderBeforeSendOrAccept(currentOrder.Order_Id, newStatus))
				return;

			switch (newStatus)
			{
				case "ACCEPTED":
					// A confirmation is asked only when the operator may both create procurements
					// automatically and add that competition type. Otherwise acceptance proceeds
					// without asking. A non-empty result is an error text.
					if (PermissionSet.LocalPermissions["Operators", "AutomaticCreateCompetition"] && PermissionSet.LocalPermissions[compType, "Add"] &&
						MessageBox.Show(this, "На основе данной заявки будет сформирована закупка. Вы действительно хотите принять её?", "Принятие заявки", MessageBoxButtons.YesNo) == DialogResult.No)
						return;
					strResult = ServerProxyCommon.Instance.AcceptOrders(currentOrder.Order_Id);
					if (!string.IsNullOrEmpty(strResult))
					{
						MessageBox.Show(this, strResult, "Ошибка принятия заявки", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					break;
				case "REJECTED":
					// The REJECTED row's CommentToChangeStatus flag decides whether a non-blank
					// reason is required. Cancelling the reason form changes nothing, but the list
					// is still reloaded below.
					DataRow[] rejectedRows = orderDS.Tables["Order_Status"].Select(string.Format("Order_Status = '{0}'", "REJECTED"));
					if ((bool)rejectedRows[0]["CommentToChangeStatus"])
					{
						RejectOrderForm rejectForm = new RejectOrderForm(currentOrder.ReestrNumber, currentOrder.Order_Name);
						if (rejectForm.ShowDialog() == DialogResult.OK)
						{
							if (rejectForm.Comment.Trim().Length == 0)
							{
								MessageBox.Show(this, "Не заполнена причина отклонения!", "Отклонение заявки", MessageBoxButtons.OK, MessageBoxIcon.Error);
								return;
							}
							strResult = ServerProxyCommon.Instance.ChangeOrderStatus(currentOrder.Order_Id, "REJECTED", rejectForm.Comment);
							if (!string.IsNullOrEmpty(strResult))
							{
								MessageBox.Show(this, strResult, "Отклонение заявки", MessageBoxButtons.OK, MessageBoxIcon.Error);
								return;
							}
						}
					}
					else
					{
						strResult = ServerProxyCommon.Instance.ChangeOrderStatus(currentOrder.Order_Id, "REJECTED", string.Empty);
						if (!string.IsNullOrEmpty(strResult))
						{
							MessageBox.Show(this, strResult, "Отклонение заявки", MessageBoxButtons.OK, MessageBoxIcon.Error);
							return;
						}
					}
					break;
				case "SENT":
					// Sending is confirmed first and reported on success.
					if (MessageBox.Show(string.Format("Вы уверены, что хотите отправить заявку №{0}?", currentOrder.Order_Id),
						"Отправка заявки №" + currentOrder.Order_Id, MessageBoxButtons.YesNo) == DialogResult.No)
						return;
					strResult = ServerProxyCommon.Instance.ChangeOrderStatus(currentOrder.Order_Id, newStatus, string.Empty);
					if (!string.IsNullOrEmpty(strResult))
					{
						MessageBox.Show(this, strResult, "Отправка заявки", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					MessageBox.Show(this, "Заявка отправлена.", "Отправка заявки", MessageBoxButtons.OK, MessageBoxIcon.Information);
					break;
				default:
					strResult = ServerProxyCommon.Instance.ChangeOrderStatus(currentOrder.Order_Id, newStatus, string.Empty);
					if (!string.IsNullOrEmpty(strResult))
					{
						MessageBox.Show(this, strResult, "Изменение статуса заявки", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					break;
			}

			// Every branch that did not return reloads with the filters on screen, so the new
			// status shows in the grid.
			string status = string.Empty;
			if (orderStatusComboBox.SelectedItem != null)
				status = (string)orderStatusComboBox.SelectedValue;

			int? priority;
			if (Parameters.Instance["UseOrdersPriority"] && priorityComboBox.SelectedItem != null && ((OrderPriority)priorityComboBox.SelectedItem).Id != -1)
			{
				priority = ((OrderPriority)priorityComboBox.SelectedItem).Id;
			}
			else
			{
				priority = null;
			}
			RefreshOrdersDataset(status, true, startDatePicker.Value, endDatePicker.Value, priority, false, null, null);
		}

		/// <summary>
		/// Проверяет заявку перед сменой статуса
		/// </summary>
		private bool CheckOrderBeforeSendOrAccept(int order_Id, string newStatus)
		{
			MessagesListForm messagesForm = new MessagesListForm();
			bool hasWarnings = false;
			bool hasErrors = false;
			// The result is a flat list of tag/message pairs. For {"Warning","w1","Error","e1"}:
			// at i=0 the tag is Warning, i moves to 1 and w1 is added; checkResult[1] is not
			// "Error"; at i=2 the tag is Error, i moves to 3 and e1 is added.
			string[] checkResult = ServerProxyCommon.Instance.CheckOrderBeforeSend(order_Id, newStatus, true);
			for (int i = 0; i < checkResult.Length; i++)
			{
				if (checkResult[i] == "Warning")
				{
					i++;
					messagesForm.AddMessage(checkResult[i], Velvotra.Common.MessageType.Warning);
					hasWarnings = true;
				}
				if (checkResult[i] == "Error")
				{
					i++;
					messagesForm.AddMessage(checkResult[i], Velvotra.Common.MessageType.Error);
					hasErrors = true;
				}
			}
			// The messages window is modeless, so it stays visible beside the message boxes below.
			if (hasErrors || hasWarnings)
				messagesForm.Show(this);

			if (hasErrors)
			{
				MessageBox.Show("Смена статуса невозможна, так как заявка заполнена с ошибками", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			if (hasWarnings && MessageBox.Show("Внимание, некоторые данные внесенны некоректно, продолжить?", "Внимание!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
				return false;
			return true;
		}

		private void btCreateOrder_Click(object sender, EventArgs e)
		{
			CreateOrder();
		}

		private void bDelOrder_Click(object sender, EventArgs e)
		{
			DeleteOrder();
		}

		private void bEdit_Click(object sender, EventArgs e)
		{
			EditOrder();
		}

		private void importOrderButton_Click(object sender, EventArgs e)
		{
			ImportOrder();
		}

		private void FilterOrders(object sender, EventArgs e)
		{
			// Wired to the status combo and the date pickers' CloseUp: it only turns the refresh
			// button bold, and the server reload waits for the refresh click.
			refreshButton.Font = _boldFont;
		}

		private void UC_Orders_Load(object sender, EventArgs e)
		{
			// Skipped in the designer. The first load uses the status and priority that
			// LoadInitInfo selected; if the status combo has no selection an empty status string
			// is sent.
			if (!DesignMode)
			{
				string status = string.Empty;
				if (orderStatusComboBox.SelectedItem != null)
					status = (string)orderStatusComboBox.SelectedValue;

				int? priority;
				if (Parameters.Instance["UseOrdersPriority"] && priorityComboBox.SelectedItem != null && ((OrderPriority)priorityComboBox.SelectedItem).Id != -1)
				{
					priority = ((OrderPriority)priorityComboBox.SelectedItem).Id;
				}
				else
				{
					priority = null;
				}

				// The history button starts hidden and is shown only with ViewHistory.
				if (PermissionSet.LocalPermissions["Order", "ViewHistory"])
					orderHistoryButton.Visible = true;

				RefreshOrdersDataset(status, true, startDatePicker.Value, endDatePicker.Value, priority, false, null, null);
			}
		}

		private void bOrderHistory_Click(object sender, EventArgs e)
		{
			OrderHistory();
		}

		private void bRefresh_Click(object sender, EventArgs e)
		{
			// The status value is a single code or, with "(Все)", the "|"-joined list. The date
			// filter is always on, and no timestamps are used.
			string status = string.Empty;
			if (orderStatusComboBox.SelectedItem != null)
				status = (string)orderStatusComboBox.SelectedValue;

			int? priority;
			if (Parameters.Instance["UseOrdersPriority"] && priorityComboBox.SelectedItem != null && ((OrderPriority)priorityComboBox.SelectedItem).Id != -1)
			{
				priority = ((OrderPriority)priorityComboBox.SelectedItem).Id;
			}
			else
			{
				priority = null;
			}

			RefreshOrdersDataset(status, true, startDatePicker.Value, endDatePicker.Value, priority, false, null, null);
		}

		private void cbOrderOwner_SelectedIndexChanged(object sender, EventArgs e)
		{
			CreateOrderFilter();
		}

		private void cbOrderGroup_SelectedIndexChanged(object sender, EventArgs e)
		{
			CreateOrderFilter();
		}

		private void cbCompType_SelectedIndexChanged(object sender, EventArgs e)
		{
			CreateOrderFilter();
		}

		private void tbReestrNumber_TextChanged(object sender, EventArgs e)
		{
			CreateOrderFilter();
		}

		private void priorityComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			CreateOrderFilter();
		}

		private void llOrderComp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ShowCompForOrder();
		}

		private void dtpBeg_ValueChanged(object sender, EventArgs e)
		{
			// Wired to both date pickers' ValueChanged.
			refreshButton.Font = _boldFont;
		}

		private void dgOrders_MouseDown(object sender, MouseEventArgs e)
		{
			// A right-click, which also opens the context menu, recomputes the summary for the
			// current filter.
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
				DisplayOrderSummary();
		}
		private void chbCompetition_CheckedChanged(object sender, EventArgs e)
		{
			// Unchecking drops the competition restriction and hides the box, but does not reload.
			// While it is checked, the dates, local filters and status combo stay disabled.
			if (!chbCompetition.Checked)
			{
				_compId = 0;
				chbCompetition.Visible = false;
			}
			startDatePicker.Enabled = !chbCompetition.Checked;
			endDatePicker.Enabled = !chbCompetition.Checked;
			filtersPanel.Enabled = !chbCompetition.Checked;
			orderStatusComboBox.Enabled = !chbCompetition.Checked;
		}

		private void ordersContextMenu_Popup(object sender, EventArgs e)
		{
			// The &= can only turn the item off. Once off, it stays off until DeterminePermissions
			// runs on the next reload.
			copyOrderMenuItem.Enabled &= PermissionSet.LocalPermissions["Order", "Add"] && DataGridUtils.GetCurrentRow(dgOrders) != null;
		}

		private void copyOrderMenuItem_Click(object sender, EventArgs e)
		{
			CopyOrder();
		}

		private void copyOrderButton_Click(object sender, EventArgs e)
		{
			CopyOrder();
		}
		private void chbWithChildrens_CheckedChanged(object sender, EventArgs e)
		{
			CreateOrderFilter();
		}

		private void bOrderRegistration_Click(object sender, EventArgs e)
		{
			DataRow dr = DataGridUtils.GetCurrentRow(dgOrders);
			if (dr == null)
				return;
			AuthorizedAgency aaSelected = GlobalOperatorInfo.SelectedAuthorizedAgency;
			int aaSelectedID = (aaSelected == null) ? -1 : aaSelected.Id;
			using (EditOrderRegistration form = new EditOrderRegistration((int)dr["Order_Id"],aaSelectedID))
			{
				// The dialog opens only if RefreshData succeeds, and the list is reloaded only
				// after OK.
				if (form.RefreshData() && form.ShowDialog(this) == DialogResult.OK)
				{
					string status = string.Empty;
					if (orderStatusComboBox.SelectedItem != null)
						status = (string)orderStatusComboBox.SelectedValue;

					int? priority;
					if (Parameters.Instance["UseOrdersPriority"] && priorityComboBox.SelectedItem != null && ((OrderPriority)priorityComboBox.SelectedItem).Id != -1)
					{
						priority = ((OrderPriority)priorityComboBox.SelectedItem).Id;
					}
					else
					{
						priority = null;
					}

					RefreshOrdersDataset(status, true, startDatePicker.Value, endDatePicker.Value, priority, /*useTS*/false, null, null);
				}
			}
		}

		private void changeStatusButton_Click(object sender, EventArgs e)
		{
			ChangeStatusForCurrentOrder();
		}

		private void bSelectCustomer_Click(object sender, EventArgs e)
		{
			AuthorizedAgency aaSelected = GlobalOperatorInfo.SelectedAuthorizedAgency;
			int aaSelectedID = (aaSelected == null) ? -1 : aaSelected.Id;

			CustomerDirForm dlg = new CustomerDirForm("Реестр Заказчиков. Выбор заказчика:");
			dlg.AuthorizedAgency = aaSelectedID;
			dlg.AllowSelect = true;
			// Cancelling keeps the previous customer, yet the filter is rebuilt either way.
			if (dlg.ShowDialog() == DialogResult.OK && dlg.SelectedCustomer != null)
			{
				_selectedCustomer = dlg.SelectedCustomer.Cust_Id;
				selectedCustomerTextBox.Text = dlg.SelectedCustomer.Cust_Name;
			}
			CreateOrderFilter();
		}

		private void dgOrders_Paint(object sender, PaintEventArgs e)
		{
			// Runs on every paint, so the drawn numbers follow scrolling and filtering.
			DataGridUtils.NumerateRows(dgOrders, e.Graphics);
		}
	}
}
