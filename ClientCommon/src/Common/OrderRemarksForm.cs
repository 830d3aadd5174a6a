/*
 * Shows the remarks attached to one order or preliminary order in a grid and lets the user add,
 * copy, view, delete and save them. The constructor loads remarks, remark types and form-field
 * prompts from the server and fills in each remark's status text. It then binds the grid to a
 * filtered list and sets buttons from permissions and parameters. Add, copy and template actions
 * open EditOrderRemark and append the result to _remarks. Accepting or closing sends every changed
 * remark to the server in one save call, chosen by the order type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Orders;
using Velvotra.Security;
using Velvotra.Transport.Client;

namespace Velvotra.Common
{
	public partial class OrderRemarksForm : Form
	{
		/// <summary>
		/// Maps order status codes to display text. It is used for each remark's status column and
		/// passed on to every editor dialog.
		/// </summary>
		private Hashtable _orderStatusMap = new Hashtable();
		private int _orderId;
		private string _orderStatus;

		/// <summary>
		/// Master list of all loaded and newly added remarks, including deleted ones. The grid
		/// shows a filtered list built from it, not this list itself.
		/// </summary>
		private List<OrderRemark> _remarks = new List<OrderRemark>();
		private List<OrderRemarksType> _types;
		private List<OrderFormFieldsPrompt> _orderFields = new List<OrderFormFieldsPrompt>();

		private Constants.EntityType _orderType = Constants.EntityType.Order;

		private string userId;
		private decimal _lotSum;

		/// <summary>
		/// Permission object name used by the permission properties below. Each of those properties
		/// reads PermissionSet again on every access rather than caching the result.
		/// </summary>
		private string PermissionsObject => _orderType == Constants.EntityType.PreliminaryOrders ? "PreliminaryOrder" : "Order";

		private bool AllowEditRemarks => PermissionSet.LocalPermissions[PermissionsObject, "EditRemarks"];
		private bool AllowEditMyRemarks => PermissionSet.LocalPermissions[PermissionsObject, "EditMyRemarks"];
		private bool AllowAddRemark => PermissionSet.LocalPermissions[PermissionsObject, "AddRemark"];
		private bool AllowDeleteRemarks => PermissionSet.LocalPermissions[PermissionsObject, "DeleteRemarks"];
		private bool AllowDeleteMyRemarks => PermissionSet.LocalPermissions[PermissionsObject, "DeleteMyRemarks"];

		private bool ViewDeletedRemarks => PermissionSet.LocalPermissions[PermissionsObject, "ViewDeletedRemarks"];

		private bool AssociateWithCustomer => PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"];

		public System.Action<string> GoToOrderField { get; set; }

		public bool AllowGoToOrderFieldFromRemark
		{
			// True only for regular orders, and only when the global parameter is switched on.
			get { return this._orderType == Constants.EntityType.Order && Parameters.Instance["AllowGoToOrderFieldFromRemark"]; }
		}

		public bool UseOftenOrderRemarksForAddingNote
		{
			get { return Parameters.Instance["UseOftenOrderRemarksForAddingNote"] && this._orderType == Constants.EntityType.Order; }
		}

		private OrderRemarksForm(Constants.EntityType orderType = Constants.EntityType.Order)
		{
			this._orderType = orderType;
			InitializeComponent();
			// The current user id is used in deleteRemarkButton_Click to check who owns a remark.
			this.userId = ClientTransportConfig.Instance.UserId;
		}

		public OrderRemarksForm(int orderId, string orderStatus, Hashtable orderStatusMap, decimal lotSum, Constants.EntityType orderType = Constants.EntityType.Order)
			: this(Constants.EntityType.Order)
		{
			// _orderType is set again here because the chained constructor always receives Order.
			// The load and save routing below depends on this value.
			this._orderType = orderType;
			this._orderId = orderId;
			this._lotSum = lotSum;
			this._orderStatus = orderStatus;
			this._orderStatusMap = orderStatusMap;

			var result = GetOrderRemarksList(this._orderId);
			// If the server returns null, _remarks stays empty, _types stays null and the form
			// opens with no rows.
			if (result != null)
			{
				this._remarks = new List<OrderRemark>(result.OrderRemarks);
				this._types = new List<OrderRemarksType>(result.OrderRemarksTypes);
				this._orderFields = result.OrderFormFieldsPrompts;
			}

			foreach (OrderRemark remark in this._remarks)
			{
				// An empty status shows "Не определен". Any other status code is looked up in the
				// status map, so the map is expected to hold every code the server returns.
				remark.OrderStatusText = string.IsNullOrEmpty(remark.OrderStatus) ? "Не определен" : this._orderStatusMap[remark.OrderStatus].ToString();
			}

			InitializeAdditional();
		}

		/// <summary>
		/// Загрузка замечаний к заявке
		/// </summary>
		private OrderRemarksData GetOrderRemarksList(int orderId)
		{
			if (_orderType == Constants.EntityType.PreliminaryOrders)
				return ServerProxyCommon.Instance.GetPreliminaryOrderRemarksList(orderId);
			
			return ServerProxyCommon.Instance.GetOrderRemarksList(orderId);
		}

		/// <summary>
		///  Сохранение
		/// </summary> 
		private void SaveOrderRemarks(List<OrderRemark> changes)
		{
			if (_orderType == Constants.EntityType.PreliminaryOrders)
				ServerProxyCommon.Instance.SavePreliminaryOrderRemarks(changes);
			else
				ServerProxyCommon.Instance.SaveOrderRemarks(changes);
		}

		private void InitializeAdditional()
		{
			this.remarksGridView.AutoGenerateColumns = false;
			// The grid is bound to a new filtered list. Deleted remarks appear only when the user
			// may view them, and changes to _remarks show up only after RefreshList rebuilds this
			// list.
			this.remarksGridView.DataSource = _remarks.Where(r => this.ViewDeletedRemarks || !r.Deleted).ToList();
			this.fixedColumn.DataPropertyName = "Fixed";
			this.Deleted.DataPropertyName = "Deleted";
			this.dateColumn.DataPropertyName = "Date";
			this.remarkTextColumn.DataPropertyName = "Text";
			this.orderStatusColumn.DataPropertyName = "OrderStatusText";
			this.typeColumn.DataPropertyName = "TypeName";
			this.CheckNumberColumn.DataPropertyName = "CheckNumber";

		    this.CheckNumberColumn.Visible = this._orderType == Constants.EntityType.Order;

			this.userColumn.DataPropertyName = "UserName";
			this.telephoneColumn.DataPropertyName = "UserTelephone";

			// The status column is removed from the grid, not just hidden, when the parameter is
			// off.
			if (!Parameters.Instance["ShowOrderStatusForRemarks"])
				this.remarksGridView.Columns.Remove(this.orderStatusColumn);

			// A user with neither edit permission gets a read-only grid and no delete button.
			// Delete rights alone do not keep the button enabled.
			if (!this.AllowEditRemarks && !this.AllowEditMyRemarks)
			{
				this.remarksGridView.ReadOnly = true;
				this.deleteRemarkButton.Enabled = false;
			}

			copyButton.Enabled = addRemarkButton.Enabled = toolStripSplitButtonAddRemarkCommon.Enabled = AllowAddRemark;

			// Exactly one add control is visible: the split button with the template option, or
			// the plain button.
			addRemarkButton.Visible = !UseOftenOrderRemarksForAddingNote;
			toolStripSplitButtonAddRemarkCommon.Visible = UseOftenOrderRemarksForAddingNote;

			goToOrderFieldButton.Visible = AllowGoToOrderFieldFromRemark;
		}

		private void RefreshList()
		{
			// Clearing DataSource first makes the grid rebind to the new list and redraw its rows.
			remarksGridView.DataSource = null;

			remarksGridView.DataSource = _remarks
				.Where(r => this.ViewDeletedRemarks || !r.Deleted)
				.ToList();
		}

		private void OpenCurrentRemark()
		{
			// EndEdit commits a pending checkbox edit before the bound remark is passed to the
			// editor.
			this.remarksGridView.EndEdit();
			if (this.remarksGridView.CurrentRow?.DataBoundItem == null)
				return;
			using (EditOrderRemark form = new EditOrderRemark((OrderRemark)this.remarksGridView.CurrentRow.DataBoundItem, this._orderStatusMap, this._types, this._lotSum, this._orderType)
			{
				GoToOrderField = CloseWindowAndGoToOrderField
			})
				if (form.ShowDialog(this) == DialogResult.OK)
					RefreshList();
		}

		private void SaveData()
		{
			if (AllowEditRemarks || AllowEditMyRemarks || AssociateWithCustomer)
			{
				// Only remarks whose State is neither Original nor Canceled are sent, and no
				// server call is made when none remain.
				List<OrderRemark> changes = new List<OrderRemark>(this._remarks.Where(x => x.State != UnitState.Original && x.State != UnitState.Canceled));
				if (changes.Count > 0)
					SaveOrderRemarks(changes);
			}
			else
				MessageBox.Show(this, "Недостаточно прав!", "Сохранение замечаний по заявке", MessageBoxButtons.OK, MessageBoxIcon.Stop);
		}

		private void viewRemarkButton_Click(object sender, System.EventArgs e)
		{
			this.OpenCurrentRemark();
		}

		private void remarksGridView_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			this.OpenCurrentRemark();
		}

		private void deleteRemarkButton_Click(object sender, System.EventArgs e)
		{
			OrderRemark currentRemark = (OrderRemark)this.remarksGridView.CurrentRow?.DataBoundItem;
			if (currentRemark == null)
				return;
			// && binds tighter than ||. The user needs the general delete right, or the
			// own-remarks right on a remark whose UserId matches the current user.
			if (AllowDeleteRemarks || AllowDeleteMyRemarks && currentRemark.UserId == userId)
			{
				// Delete marks the remark rather than dropping it from _remarks, so it is still
				// saved later. It stays visible after the refresh when deleted remarks may be
				// viewed.
				currentRemark.Delete();
				RefreshList();
			}
		}

		private void addRemarkButton_Click(object sender, System.EventArgs e)
		{
			if (AllowAddRemark)
				using (EditOrderRemark form = new EditOrderRemark(new OrderRemark(this._orderId, this._orderStatus), this._orderStatusMap, this._types, this._lotSum, this._orderType))
				{
					if (form.ShowDialog(this) == DialogResult.OK && form.Remark != null)
					{
						this._remarks.Add(form.Remark);

						RefreshList();
					}
				}
			else
				MessageBox.Show(this, "Недостаточно прав!", "Замечание по заявке", MessageBoxButtons.OK, MessageBoxIcon.Stop);
		}

		private void copyButton_Click(object sender, EventArgs e)
		{
			OrderRemark currentRemark = (OrderRemark)remarksGridView.CurrentRow?.DataBoundItem;

			if (currentRemark == null)
				return;

			// In this configuration, remarks flagged Fixed or UnFixed cannot be copied, whatever
			// the user's permissions.
			if (SystemUUID.IsZensaVia)
				if (currentRemark.Fixed || currentRemark.UnFixed)
				{
					MessageBox.Show(this, "Нельзя копировать замечания с признаками 'Замечание исправлено' и 'Замечание заказчиком не устранено'!", "Добавление замечания", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return;
				}

			if (AllowAddRemark)
			{
				var form = new EditOrderRemark(currentRemark.CreateNewCopy(), _orderStatusMap, this._types, _lotSum, _orderType);
				if (form.ShowDialog(this) == DialogResult.OK && form.Remark != null)
				{
					this._remarks.Add(form.Remark);

					RefreshList();
				}
			}
			else
				MessageBox.Show(this, "Недостаточно прав!", "Добавление замечания", MessageBoxButtons.OK, MessageBoxIcon.Stop);
		}

		private void acceptButton_Click(object sender, System.EventArgs e)
		{
			this.SaveData();
			// Clearing the list after saving leaves FormClosing with no changes to find, so
			// accepting does not bring up the save prompt again.
			this._remarks.Clear();
		}


		private void OrderRemarksForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (AllowEditRemarks || AllowEditMyRemarks || AssociateWithCustomer)
			{
				this.remarksGridView.EndEdit();
				// This check counts every state except Original, unlike SaveData, which also skips
				// Canceled remarks.
				List<OrderRemark> changes = new List<OrderRemark>(this._remarks.Where(x => x.State != UnitState.Original));
				if (changes.Count > 0)
				{
					var result = MessageBox.Show(this, "Данные были изменены. Сохранить изменения перед выходом?", "Замечания", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
					switch (result)
					{
						case DialogResult.Cancel:
							// Cancel sets DialogResult to None and saves nothing. No falls
							// through, so the form closes without saving.
							this.DialogResult = DialogResult.None;
							return;
						case DialogResult.Yes:
							this.SaveData();
							return;
					}
				}
			}
		}

		private void historyButton_Click(object sender, System.EventArgs e)
		{
			OrderRemark currentRemark = (OrderRemark)remarksGridView.CurrentRow?.DataBoundItem;

			// History exists only for remarks the server has already stored, which are the ones
			// with an ID. Unsaved remarks are ignored here.
			if (currentRemark == null || !currentRemark.ID.HasValue)
				return;
			
			var data = GetWebDocJournalRootData(currentRemark.ID.HasValue ? currentRemark.ID.Value : -1);
			if (data != null)
			{
				var window = new Velvotra.Common.WPF.Customer.Wnd_History(data);

				window.ShowData = true;
				window.ShowDialog();
			}
		}

		private WebJournalHistory GetWebDocJournalRootData(int remarkId)
		{
			// The journal name sent to the server depends on whether this is a preliminary order.
			return ServerProxyCommon.Instance.GetWebDocJournalRootData(this._orderType == Constants.EntityType.PreliminaryOrders ? "PreliminaryOrderRemarks" : "OrderRemarks", remarkId);
		}

		private void goToOrderFieldButton_Click(object sender, EventArgs e)
		{
			if (GoToOrderField != null)
			{
				if (remarksGridView.CurrentRow?.DataBoundItem == null)
					return;

				var remark = (OrderRemark)remarksGridView.CurrentRow.DataBoundItem;

				// The field is found through the parent of the remark's prompt. For example, if
				// prompt 7 has ParentFieldId 3, the name of prompt 3 is used. If prompt 7 has no
				// parent or is not in the list, prompt 7 itself is used.
				int? fieldId = _orderFields.FirstOrDefault(x => x.OrderFormFieldsPromptId == remark.OrderFormFieldsPromptId)?.ParentFieldId;

				string fieldName = string.Empty;

				if (fieldId == null && remark?.OrderFormFieldsPromptId != null)
					fieldId = remark.OrderFormFieldsPromptId;

				if (fieldId != null)
					fieldName = _orderFields.FirstOrDefault(x => x.OrderFormFieldsPromptId == fieldId)?.FieldName;

				// Navigation happens only when a non-blank field name was found and the user
				// agrees to close this window.
				if (string.IsNullOrWhiteSpace(fieldName) == false)
					if (MessageBox.Show(this, "Текущее окно будет закрыто. Продолжить переход к полю заявки?", "Переход к заявке", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						CloseWindowAndGoToOrderField(fieldName);
			}
		}

		private void CloseWindowAndGoToOrderField(string fieldName)
		{
			// Close runs first, which raises FormClosing and may ask to save. The callback
			// receives the field name after that. The same method is also given to the remark
			// editor.
			this.Close();

			GoToOrderField(fieldName);
		}

		private void toolStripMenuItemAddFromTemplate_Click(object sender, EventArgs e)
		{
			if (AllowAddRemark)
			{
				WPF.Wnd_OftenUsedOrderRemarkList form = new Common.WPF.Wnd_OftenUsedOrderRemarkList(true);

				// The WPF dialog returns a nullable bool, and only true counts as confirmation.
				// With no template selected, an empty remark is opened instead.
				if (form.ShowDialog() == true)
				{
					OrderRemark remark = null;

					if (form.SelectedRemark != null)
						remark = new OrderRemark(this._orderId, this._orderStatus, form.SelectedRemark);
					else
						remark = new OrderRemark(this._orderId, this._orderStatus);

					var editForm = new EditOrderRemark(remark, _orderStatusMap, this._types, _lotSum, _orderType);
					if (editForm.ShowDialog(this) == DialogResult.OK && editForm.Remark != null)
					{
						this._remarks.Add(editForm.Remark);

						RefreshList();
					}
				}
			}
			else
				MessageBox.Show(this, "Недостаточно прав!", "Замечание по заявке", MessageBoxButtons.OK, MessageBoxIcon.Stop);
		}
	}
}
