/*
 * Shows one order remark in a dialog, either to create a new one or to view and edit an existing
 * one. Both public constructors store the remark, load the remark directories from the server,
 * fill the type list and then copy the remark into the controls. Permission flags, read from
 * PermissionSet.LocalPermissions under "PreliminaryOrder" or "Order", decide which controls are
 * visible and editable. Choosing a type controls the price panel, the fixed panel and the
 * order-field list, and the price boxes write into the remark on every key release. Accept copies
 * the other controls into the remark; a new remark is sent to the server at once and replaced by
 * the returned one, which callers then read through Remark.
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

using Constants = Velvotra.Common.Constants;

namespace Velvotra.Common
{
    public partial class EditOrderRemark : Form
    {
        /// <summary>
        /// The remark being shown. After a new remark is added it is replaced by the server's
        /// result, which may be null.
        /// </summary>
        private OrderRemark _remark;
        /// <summary>
        /// Maps a status code to its display text for orderStatusLabel; the constructors replace
        /// this empty table with their argument.
        /// </summary>
        private Hashtable _orderStatusMap = new Hashtable();
        /// <summary>
        /// Copied into the remark's NMC whenever a type change leaves the price panel visible.
        /// </summary>
        private decimal _lotSum;
        /// <summary>
        /// Compared with _remark.UserId to decide the "my remarks" permissions and who may accept.
        /// </summary>
        private string userId;
        /// <summary>
        /// The full type list before the "actual only" filter; when it is null,
        /// FillOrderRemarksTypes does nothing.
        /// </summary>
        private readonly List<OrderRemarksType> _orderRemarksTypesList;

        /// <summary>
        /// Filled by the constructors, and fetched again by the property getter if it is ever set
        /// to null.
        /// </summary>
        private OrderRemarksDirectories _orderRemarksDirectories;
        /// <summary>
        /// Only the first public constructor changes this, so the creation-data constructor always
        /// works as Order.
        /// </summary>
        private Constants.EntityType _orderType = Constants.EntityType.Order;

        public OrderRemark Remark
        {
            get
            {
                return _remark;
            }
        }

        private string PermissionsObject
        {
            get
            {
                return _orderType == Constants.EntityType.PreliminaryOrder ? "PreliminaryOrder" : "Order";
            }
        }

        private bool IgnoreReadOnlyRemarks
        {
            get { return PermissionSet.LocalPermissions[PermissionsObject, "IgnoreReadOnlyRemarks"]; }
        }
        private bool ViewRemarkAuthor
        {
            get { return PermissionSet.LocalPermissions[PermissionsObject, "ViewRemarkAuthor"]; }
        }
        private bool AllowEditRemarks
        {
            get { return PermissionSet.LocalPermissions[PermissionsObject, "EditRemarks"]; }
        }
        private bool AllowEditMyRemarks
        {
            get { return PermissionSet.LocalPermissions[PermissionsObject, "EditMyRemarks"]; }
        }
        private bool AllowAddRemark
        {
            get { return PermissionSet.LocalPermissions[PermissionsObject, "AddRemark"]; }
        }

        private bool AssociateWithCustomer
        {
            get { return PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"]; }
        }

        public bool EditMode { get; private set; }
        /// <summary>
        /// True only when the remark is flagged read-only, the user lacks IgnoreReadOnlyRemarks,
        /// and the remark has a type other than 1 or 2. For example, a flagged remark of type 5 is
        /// read-only, but a flagged remark of type 2 or with no type is not. The setter only writes
        /// the flag, so after setting true the getter can still return false.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                if (_remark.ReadOnly && !IgnoreReadOnlyRemarks && _remark.TypeId.HasValue && (_remark.TypeId != 1) && (_remark.TypeId != 2))
                    return true;
                return false;
            }
            set
            {
                _remark.ReadOnly = value;
            }
        }

        public OrderRemarksDirectories OrderRemarksDirectories
        {
            get
            {
                if (_orderRemarksDirectories == null)
                {
                    _orderRemarksDirectories = GetOrderRemarksDirectories(_remark.Order);
                }
                return _orderRemarksDirectories;
            }
            set { _orderRemarksDirectories = value; }
        }

        public bool OrderRemarkFixExclusion => Parameters.Instance["OrderRemarkFixExclusion"];
        public Action<string> GoToOrderField { get; set; }
        public bool AllowGoToOrderFieldFromRemark => _orderType == Constants.EntityType.Order && Parameters.Instance["AllowGoToOrderFieldFromRemark"];

        private EditOrderRemark()
        {
            InitializeComponent();
            userId = ClientTransportConfig.Instance.UserId;
            toolTipStandardTextEmpty.SetToolTip(btUseStandardRemarkText,
                "Для данного типа замечания отсутствует стандартная формулировка.");
        }

        /// <summary>
        /// редактирование существующего замечания
        /// </summary>
        /// <param name="remark">замечание</param>
        /// <param name="orderStatusMap">словарь статусов заявок</param>
        /// <param name="lotSum">сумма строк лота</param>
        /// <param name="types">типы замечаний</param>
        public EditOrderRemark(OrderRemark remark, Hashtable orderStatusMap, List<OrderRemarksType> types, decimal lotSum, Constants.EntityType orderType = Constants.EntityType.Order) : this()
        {
            // New remarks (State New) count as EditMode: header panels are hidden and editing is
            // allowed whatever the author permissions.
            EditMode = remark.State == UnitState.New;
            _orderType = orderType;
            _remark = remark;
            _lotSum = lotSum;
            // Loaded before FillOrderRemarksTypes, which reads its types and field prompts.
            OrderRemarksDirectories = GetOrderRemarksDirectories(_remark.Order);
            _orderStatusMap = orderStatusMap;
            _orderRemarksTypesList = types;
            // Types are filled before FillForm so that FillForm's OrderFieldsPanel check sees the
            // field list built for the chosen type.
            FillOrderRemarksTypes();
            FillForm();
        }

        /// <summary>
        /// Создать и редактировать новое замечание
        /// </summary>
        /// <param name="remark">пустой OrderRemark (описывает "шапку" замечания, все задано только конструктором</param>
        /// <param name="creationdata">данные для создания замечания</param>
        public EditOrderRemark(OrderRemark remark, OrderRemarkCreationData creationdata): this()
        {
            EditMode = remark.State == UnitState.New;
            _remark = remark;
            _lotSum = creationdata.OrderLotSum;
            OrderRemarksDirectories = GetOrderRemarksDirectories(_remark.Order);
            _orderStatusMap = creationdata.OrderStatuses;
            _orderRemarksTypesList = creationdata.OrderRemarksTypes;
            FillOrderRemarksTypes();
            FillForm();
        }

        private static OrderRemarksDirectories GetOrderRemarksDirectories(int orderId)
        {
            return ServerProxyCommon.Instance.GetOrderRemarksDirectories(orderId);
        }

        private void FillOrderRemarksTypes()
        {
            if (_orderRemarksTypesList == null)
                return;

            // With "actual only" checked, only types whose Actual flag is set are listed.
            List<OrderRemarksType> types =
                this.cbShowActualRemarkTypes.Checked
                    ? this._orderRemarksTypesList.Where(t => t.Actual).ToList()
                    : this._orderRemarksTypesList;

            // Without any type to choose there is nothing valid to accept, so Accept is disabled.
            acceptButton.Enabled = (types.Count != 0);

            if (types.Count > 0)
            {
                // The current selection is read before the items are cleared; it matches by
                // reference and is null if that type was filtered out.
                OrderRemarksType oldRemarkType = types.SingleOrDefault(t => t == remarkTypeComboBox.SelectedItem);

                this.remarkTypeComboBox.Items.Clear();
                foreach (OrderRemarksType type in types)
                {
                    this.remarkTypeComboBox.Items.Add(type);
                }
                this.remarkTypeComboBox.DisplayMember = "Text";
                this.remarkTypeComboBox.ValueMember = "Id";

                OrderRemarksType orderRemarkType =
                    types.Where(p => p.Id == this._remark.TypeId).DefaultIfEmpty(null).First();

                // Order of preference: the remark's own type, then the previous selection, then
                // the first listed type. For example, a remark with no type whose user had picked
                // type 3, which is still listed, stays on type 3.
                OrderRemarksType selectedType = orderRemarkType ?? oldRemarkType ?? types.DefaultIfEmpty(null).First();
                remarkTypeComboBox.SelectedItem = selectedType;

                // The field list is built here as well, because only this path preselects the
                // prompt saved in the remark.
                var remType = OrderRemarksDirectories.OrderRemarksTypes.FirstOrDefault(x => x.Id == selectedType?.Id);
                if (remType != null && AllowGoToOrderFieldFromRemark)
                {
                    var fieldList = OrderRemarksDirectories.OrderFormFieldsPrompts.Where(x =>
                        remType.OrderPromptIds.Contains(x.OrderFormFieldsPromptId)).ToList();

                    OrderFieldsComboBox.Items.Clear();
                    fieldList.ForEach(x => OrderFieldsComboBox.Items.Add(x));

                    OrderFieldsComboBox.DisplayMember = "DisplayName";
                    OrderFieldsComboBox.ValueMember = "OrderFormFieldsPromptId";
                    // Becomes null, with no selection, when the saved prompt is not among the
                    // prompts of the chosen type.
                    OrderFieldsComboBox.SelectedItem = fieldList.FirstOrDefault(x => x.OrderFormFieldsPromptId == _remark.OrderFormFieldsPromptId);

                    if (OrderFieldsComboBox.Items.Count > 0)
                    {
                        OrderFieldsPanel.Visible = true;
                    }
                    else
                    {
                        OrderFieldsPanel.Visible = false;
                    }
                }
            }
        }

        private void FillForm()
        {
            // Author, date and order status are shown only for existing remarks; the author also
            // needs ViewRemarkAuthor.
            userPanel.Visible = ViewRemarkAuthor && !EditMode;
            datePanel.Visible = Parameters.Instance["ShowOrderStatusForRemarks"] && !EditMode;
            orderStatusPanel.Visible = !EditMode;
            orderStatusPanel.Visible = numberPanel.Visible = _orderType == Constants.EntityType.Order;

            OrderFieldsPanel.Visible = AllowGoToOrderFieldFromRemark && OrderFieldsComboBox.Items.Count > 0;

            // Text fields are read-only when ReadOnly is true, or when the remark is not new, the
            // user lacks EditRemarks, and the user either lacks EditMyRemarks or is not the
            // author.
            remarkTextBox.ReadOnly = nmcTextBox.ReadOnly = correctedNmcTextBox.ReadOnly = !AllowEditRemarks &&
                ((!AllowEditMyRemarks || _remark.UserId != userId) && !EditMode) ||
                ReadOnly;

            // These use the raw read-only flag, not the ReadOnly property, so a flagged remark of
            // type 1 or 2 stays locked here unless the user has IgnoreReadOnlyRemarks.
            OrderFieldsComboBox.Enabled = tbCheckNumber.Enabled = cbBelongToPlan.Enabled = remarkTypeComboBox.Enabled = cbShowActualRemarkTypes.Enabled = btUseStandardRemarkText.Visible
                = (AllowEditRemarks || (AllowEditMyRemarks && _remark.UserId == userId) || EditMode)
                        && (!_remark.ReadOnly || IgnoreReadOnlyRemarks);
            cbFixedNMC.Enabled = (AllowEditRemarks || (AllowEditMyRemarks && _remark.UserId == userId) || EditMode) && !ReadOnly;
            // Here the author can accept and change the fixed flags even without EditMyRemarks.
            cbUnFixed.Enabled = cbFixed.Enabled = acceptButton.Visible = (AllowEditRemarks || _remark.UserId == userId || EditMode) && !ReadOnly;
            goToOrderFieldButton.Visible = _orderType == Constants.EntityType.Order && !EditMode;
            cancelButton.Text = "Закрыть";
            userNameLabel.Text = _remark.UserName;
           
            // Under IsZensaVia, the author label reads differently and non-blank phone and e-mail
            // are appended.
            if (SystemUUID.IsZensaVia223)
            {
                labelUser.Text = "Исполнитель";
                if (!string.IsNullOrWhiteSpace(_remark.UserTelephone))
                    userNameLabel.Text = userNameLabel.Text + " Телефон: " + _remark.UserTelephone + ".";
                if (!string.IsNullOrWhiteSpace(_remark.UserEmail))
                    userNameLabel.Text = userNameLabel.Text + " E-mail: " + _remark.UserEmail + ".";
            }
            dateLabel.Text = _remark.Date.ToString();
            // An empty status code shows a fixed placeholder; any other code is looked up in the
            // status map.
            orderStatusLabel.Text = string.IsNullOrEmpty(_remark.OrderStatus) ? "Не определен" : (string)_orderStatusMap[_remark.OrderStatus];
            remarkTextBox.Text = _remark.Text;
            // "C2" formats as current-culture currency with two decimals; the Enter handlers
            // switch to plain "N2" for typing.
            nmcTextBox.Text = _remark.NMC.ToString("C2");
            correctedNmcTextBox.Text = _remark.CorrectedNMC.ToString("C2");
            cbFixedNMC.Checked = _remark.FixedNMC;
            cbBelongToPlan.Checked = _remark.BelongToPlan;
            cbFixed.Checked = _remark.Fixed;
            cbUnFixed.Checked = _remark.UnFixed;
            // The Accept handler parses this label text back with DateTime.Parse, so its format
            // has to round-trip.
            labelFixedDate.Text = _remark.FixDate?.ToShortRusString() ?? string.Empty;
            // New remarks take the check number from the directories, while existing ones keep
            // their own.
            tbCheckNumber.Text = (EditMode) ? OrderRemarksDirectories.CheckNumber : _remark.CheckNumber ?? string.Empty;
            // Both editing the refusal comment and its separate accept button need
            // AssociateWithCustomer.
            commentTextBox.ReadOnly = !AssociateWithCustomer;
            commentPanel.Visible = AssociateWithCustomer;
            commentTextBox.Text = _remark.Comment;
        }


        private void remarkTypeComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            OrderRemarksType selectedType = remarkTypeComboBox.SelectedItem as OrderRemarksType;

            if (selectedType == null)
            {
                nmcPanel.Visible = false;
                fixedPanel.Visible = false;
                return;
            }

            if (!SystemUUID.IsZensaVia && _orderType == Constants.EntityType.Order)
            {
                // The price panel is only for type 2 on orders outside IsZensaVia. Otherwise its
                // visibility is left as it was.
                nmcPanel.Visible = (selectedType.Id.HasValue && selectedType.Id.Value == 2);
            }

            // Any type other than 2 shows the fixed panel, while type 2 can show only the price
            // panel.
            fixedPanel.Visible = (selectedType.Id.HasValue && selectedType.Id.Value != 2);

            // Each switch to a type that shows the price panel resets NMC to the lot sum,
            // overwriting what was typed. For example, a lot sum of 1500 gives NMC 1500, shown in
            // currency format.
            if (nmcPanel.Visible)
            {
                _remark.NMC = _lotSum;
                nmcTextBox.Text = _remark.NMC.ToString("C2");
            }
            this.toolTipStandardTextEmpty.Active = !string.IsNullOrWhiteSpace(selectedType.OrderRemarksStandardText);
            // Cleared even when the feature is off. Unlike FillOrderRemarksTypes, no prompt is
            // preselected, so Accept stores no prompt unless the user picks one.
            OrderFieldsComboBox.Items.Clear();
            if (AllowGoToOrderFieldFromRemark)
            {
                var type = OrderRemarksDirectories.OrderRemarksTypes.FirstOrDefault(x => x.Id == selectedType.Id);
                if (type != null)
                {
                    var fieldList = OrderRemarksDirectories.OrderFormFieldsPrompts.Where(x =>
                        type.OrderPromptIds.Contains(x.OrderFormFieldsPromptId)).ToList();
                    fieldList.ForEach(x => OrderFieldsComboBox.Items.Add(x));
                    OrderFieldsComboBox.DisplayMember = "DisplayName";
                    OrderFieldsComboBox.ValueMember = "OrderFormFieldsPromptId";

                    if (OrderFieldsComboBox.Items.Count > 0)
                    {
                        OrderFieldsPanel.Visible = true;
                    }
                    else
                    {
                        OrderFieldsPanel.Visible = false;
                    }
                }
            }
        }

        private void nmcTextBox_Leave(object sender, EventArgs e)
        {
            // Shows the stored value rather than the typed text, so an entry that never parsed is
            // undone when focus leaves.
            nmcTextBox.Text = _remark.NMC.ToString("C2");
        }

        private void nmcTextBox_Enter(object sender, EventArgs e)
        {
            // Plain number format without the currency sign lets the selected text be retyped and
            // parsed directly.
            nmcTextBox.Text = _remark.NMC.ToString("N2");
            nmcTextBox.SelectAll();
        }

        private void nmcTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            decimal nmc;
            // Parsed on every key release; negative or unparsable text leaves the last good value
            // in the remark, which is rounded to two decimals by MathUtils.Round.
            if (decimal.TryParse(nmcTextBox.Text.Trim(), out nmc) && nmc >= 0)
            {
                _remark.NMC = MathUtils.Round(nmc, 2);
            }
        }

        private void nmcTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            char ch = e.KeyChar;
            // Blocks every key except digits, both decimal separators and control keys; pasted
            // text is not filtered here and depends on the TryParse in KeyUp.
            if (!char.IsDigit(ch) && ch != '.' && ch != ',' && !char.IsControl(ch))
                e.Handled = true;
        }

        private void correctedNmcTextBox_Leave(object sender, EventArgs e)
        {
            // Same display cycle as the starting price: shown as currency when focus leaves, as a
            // plain number when it enters.
            correctedNmcTextBox.Text = _remark.CorrectedNMC.ToString("C2");
        }

        private void correctedNmcTextBox_Enter(object sender, EventArgs e)
        {
            correctedNmcTextBox.Text = _remark.CorrectedNMC.ToString("N2");
            correctedNmcTextBox.SelectAll();
        }

        private void correctedNmcTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            decimal nmc;
            // The corrected price follows the same parse, non-negative and rounding rules as NMC.
            if (decimal.TryParse(correctedNmcTextBox.Text.Trim(), out nmc) && nmc >= 0)
            {
                _remark.CorrectedNMC = MathUtils.Round(nmc, 2);
            }
        }

        private void correctedNmcTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            char ch = e.KeyChar;
            if (!char.IsDigit(ch) && ch != '.' && ch != ',' && !char.IsControl(ch))
                e.Handled = true;
        }

        private void acceptButton_Click(object sender, EventArgs e)
        {
            // The user passes with AddRemark or EditRemarks; otherwise the user must have
            // EditMyRemarks and be the author.
            if (!AllowAddRemark && !AllowEditRemarks)
            {
                if (!AllowEditMyRemarks || _remark.UserId != userId)
                {
                    MessageBox.Show(this, "Недостаточно прав!", "Замечание по заявке",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Needed because acceptButton's DialogResult is OK, which would otherwise
                    // close the dialog after the message.
                    DialogResult = DialogResult.None;
                    return;
                }
            }

            // The text reaches the remark before it is checked, so a rejected attempt still leaves
            // it there.
            _remark.Text = remarkTextBox.Text;
            if (string.IsNullOrEmpty(_remark.Text.Trim()))
            {
                MessageBox.Show(this, "Не заполнен текст замечания!", "Сохранение замечания", MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                DialogResult = DialogResult.None;
                return;
            }
            // Under IsZensaVia, a remark marked not fixed requires the customer's reasoned
            // refusal.
            if (SystemUUID.IsZensaVia && cbUnFixed.Checked && string.IsNullOrWhiteSpace(commentTextBox.Text))
            {
                MessageBox.Show(this, "Не заполнен мотивированный отказ заказчика от исправления замечания!", 
                    "Сохранение замечания", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                DialogResult = DialogResult.None;
                return;
            }

            OrderRemarksType selectedType = remarkTypeComboBox.SelectedItem as OrderRemarksType;
            _remark.TypeId = selectedType?.Id;

            _remark.TypeName = (selectedType == null || selectedType.Id == null) ? string.Empty : selectedType.Text;

            _remark.OrderFormFieldsPromptId = (OrderFieldsComboBox.SelectedItem as OrderFormFieldsPrompt)?.OrderFormFieldsPromptId;

            // Visible is also false while the fixed panel is hidden or the fixed box is unchecked,
            // so in those cases FixDate is cleared.
            _remark.FixDate = (labelFixedDate.Visible && !string.IsNullOrWhiteSpace(labelFixedDate.Text))
                ? DateTime.Parse(labelFixedDate.Text)
                : new DateTime?();
            _remark.CheckNumber = this.tbCheckNumber.Text;

            _remark.BelongToPlan = cbBelongToPlan.Checked;
            _remark.Comment = commentTextBox.Text;
            // Every type except 2, and a missing type, drops both prices and the price-fixed flag.
            if (_remark.TypeId == null || _remark.TypeId != 2)
            {
                _remark.NMC = 0;
                _remark.CorrectedNMC = 0;
                _remark.FixedNMC = false;
            }
            // For type 2 a fixed price also sets Fixed, but an unfixed price never clears it. For
            // example, type 2 with cbFixedNMC checked saves FixedNMC and Fixed both true.
            if (_remark.TypeId != null && _remark.TypeId == 2)
            {
                _remark.FixedNMC = cbFixedNMC.Checked;
                if (_remark.FixedNMC)
                {
                    _remark.Fixed = true;
                }
            }
            else if (_remark.TypeId != null)
            {
                _remark.Fixed = cbFixed.Checked;
                _remark.UnFixed = cbUnFixed.Checked;
            }

            // An existing remark is only marked changed and left to the caller to save. A new one
            // is sent to the server now and the returned copy is marked unchanged.
            if (_remark.State != UnitState.New)
                _remark.SetChanged();
            if (this._remark.State == UnitState.New)
            {
                _remark = this.AddOrderRemark(_remark);
                _remark?.SetUnchanged();
            }
            Close();
        }

        /// <summary>
        /// Preliminary orders and orders are added through different server calls.
        /// </summary>
        private OrderRemark AddOrderRemark(OrderRemark remark)
        {
            return _orderType == Constants.EntityType.PreliminaryOrder
                ? ServerProxyCommon.Instance.AddPreliminaryOrderRemark(remark)
                : ServerProxyCommon.Instance.AddOrderRemark(remark);

        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Any text already typed is replaced, with an empty string when the type has no standard
        /// wording.
        /// </summary>
        private void btUseStandardRemarkText_Click(object sender, EventArgs e)
        {
            if (remarkTypeComboBox.SelectedItem == null)
            {
                return;
            }

            var selectedType = (OrderRemarksType) this.remarkTypeComboBox.SelectedItem;

            this.remarkTextBox.Text = OrderRemarksDirectories?.OrderRemarksTypes
                .FirstOrDefault(x => x.Id == selectedType?.Id)?.OrderRemarksStandardText ?? string.Empty;
        }

        /// <summary>
        /// Rebuilds the type list under the new filter, keeping the selection where possible.
        /// </summary>
        private void cbShowActualRemarkTypes_CheckedChanged(object sender, EventArgs e)
        {
            if (sender is CheckBox)
            {
                FillOrderRemarksTypes();
            }
        }

        /// <summary>
        /// Works only for orders. With OrderRemarkFixExclusion the two fixed flags exclude each
        /// other: checking one hides and clears the other.
        /// </summary>
        private void cbFixed_CheckedChanged(object sender, EventArgs e)
        {
            var cb = sender as CheckBox;

            if (cb == null || _orderType != Constants.EntityType.Order)
            {
                return;
            }

            if (OrderRemarkFixExclusion)
            {
                cbUnFixed.Visible = !cb.Checked;
            }


            // The fix date is shown only while the box is checked; unchecking hides it, and the
            // Accept handler then clears FixDate.
            labelFixedDate.Visible = false;

            if (cb.Checked)
            {
                if (OrderRemarkFixExclusion)
                {
                    cbUnFixed.Checked = false;
                }

                labelFixedDate.Visible = true;

                // An existing FixDate keeps the label FillForm set, and only a remark without one
                // gets today's date.
                if (_remark.FixDate == null)
                {
                    labelFixedDate.Text = DateTime.Now.ToShortRusString();
                }
            }
        }

        private void cbUnFixed_CheckedChanged(object sender, EventArgs e)
        {
            var cb = sender as CheckBox;

            if (cb == null || _orderType != Constants.EntityType.Order)
            {
                return;
            }

            // The mirror of cbFixed_CheckedChanged under the same exclusion setting.
            if (OrderRemarkFixExclusion)
            {
                cbFixed.Visible = !cb.Checked;

                if (cb.Checked)
                {
                    cbFixed.Checked = false;
                }
            }
        }

        /// <summary>
        /// Works from the prompt saved in the remark, not from the combo's current selection.
        /// </summary>
        private void goToOrderFieldButton_Click(object sender, EventArgs e)
        {
            if(GoToOrderField != null)
            {
                if (_remark == null)
                {
                    return;
                }

                // A prompt's parent field is preferred; without one, the prompt's own id is used
                // to find the field name.
                int? fieldId = OrderRemarksDirectories
                    .OrderFormFieldsPrompts.FirstOrDefault(x => x.OrderFormFieldsPromptId == _remark.OrderFormFieldsPromptId)?.ParentFieldId;

                var fieldName = string.Empty;

                if (fieldId == null && _remark?.OrderFormFieldsPromptId != null)
                {
                    fieldId = _remark?.OrderFormFieldsPromptId;
                }

                if (fieldId != null)
                {
                    fieldName = OrderRemarksDirectories.OrderFormFieldsPrompts.FirstOrDefault(x => x.OrderFormFieldsPromptId == fieldId)?.FieldName;
                }

                // Nothing happens when no field name is found or the user declines. The dialog is
                // closed before the callback runs.
                if (!string.IsNullOrWhiteSpace(fieldName) && MessageBox.Show(this,
                    "Текущее окно будет закрыто. Продолжить переход к полю заявки?", "Переход к заявке",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    Close();
                    GoToOrderField(fieldName);
                }
            }
        }

        /// <summary>
        /// Saves only the refusal comment and marks the remark changed; other edits in the form are
        /// not copied.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            _remark.Comment = commentTextBox.Text;

            _remark.SetChanged();

            // Setting the result closes the modal dialog with OK, without running the Accept
            // checks.
            DialogResult = DialogResult.OK;
        }
    }
}
