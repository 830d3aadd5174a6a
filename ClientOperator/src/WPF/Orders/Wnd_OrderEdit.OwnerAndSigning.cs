/*
 * Manages the order edit window's owner display, its field locks, panel toggles, customer change,
 * printing and signing. The owner properties read the order row's Owner column, or, when the
 * UseMultipleOwnersForOrder parameter is on, the approved OrderOwners rows of _additionalDS (the
 * parent order row in Valdarix Republic). SetParametersForCreatedFromPlan fills the shared
 * _readOnlyData from trade year, plan, template id and permissions, then pushes the flags to the
 * lot grid. On closing, FreeResource is attached to SaveChangesAfter, so the data is released only
 * after a successful save. Signing saves, asks the server to check the order, picks a key
 * container, renders the OrderSign report and sends a detached signature of it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DevExpress.Utils;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Signs;
using Velvotra.Common.WPF.Tools;
using Velvotra.Cryptography;
using Velvotra.Cryptography.Providers;
using Velvotra.DataSets;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Security;
using Point = System.Windows.Point;
using VisibilityType = System.Windows.Visibility;

namespace Velvotra.Client.Operator.WPF.Orders
{
	/// <summary>
	/// Заголовок заявки
	/// </summary>
   
    public partial class Wnd_OrderEdit 
    {
        #region Owner

        /// <summary>
        /// Свойств для привязки
        /// </summary>
        public object OrderOwnerId
        {
            get
            {
                // With multiple owners, the owner is derived and not stored on the order row. It
                // is the approved OrderOwners row with the latest TS, or the parent order's Owner
                // in Valdarix Republic. When none is found the result is string.Empty.
                if (Parameters.Instance["UseMultipleOwnersForOrder"])
                {
                    if (!SystemUUID.IsValdarixRepublic)
                    {
                        if (_additionalDS != null && _additionalDS.Tables.Contains("OrderOwners"))
                        {
                            // Descending TS puts the most recently approved owner first, so
                            // owners[0] is the current owner. Rows that are not approved are
                            // ignored.
                            var owners = _additionalDS.Tables["OrderOwners"].Select("IsApproved = 1").OrderByDescending(row => row["TS"]).ToList();
                            if (owners.Any())
                            {
                                return owners[0]["User_Id"];
                            }
                        }
                    }
                    else
                    {
                        if (_parentOrderData != null && _parentOrderData.Table.Columns.Contains("Owner"))
                        {
                            return _parentOrderData["Owner"];
                        }
                    }
                    return string.Empty;
                }
                // In single-owner mode the id comes straight from the order row's Owner column. It
                // is null when no order row is loaded.
                return SavedOrderData?["Owner"];
            }
            set
            {
                // The write happens only in single-owner mode with a loaded row. In multi-owner
                // mode the owner is derived, so values assigned through binding are dropped.
                // OwnersValue is raised because it reads the same column.
                if (!Parameters.Instance["UseMultipleOwnersForOrder"] && SavedOrderData != null)
                {
                    SavedOrderData["Owner"] = value;
                    OnPropertyChanged("OwnersValue");
                }
            }
        }

        /// <summary>
        /// Свойств для привязки
        /// </summary>
        public object OwnersValue
        {
            // Display counterpart of OrderOwnerId with the same selection rules. It returns
            // Full_Name (or the parent's OwnerName) instead of the id, and null rather than
            // string.Empty when no owner is found.
            get
            {
                if (Parameters.Instance["UseMultipleOwnersForOrder"])
                {
                    if (!SystemUUID.IsValdarixRepublic)
                    {
                        if (_additionalDS != null && _additionalDS.Tables.Contains("OrderOwners"))
                        {
                            var owners = _additionalDS.Tables["OrderOwners"].Select("IsApproved = 1").OrderByDescending(row => row["TS"]).ToList();
                            if (owners.Any())
                            {
                                return owners[0]["Full_Name"];
                            }
                        }
                    }
                    else
                    {
                        if (_parentOrderData != null && _parentOrderData.Table.Columns.Contains("OwnerName"))
                        {
                            return _parentOrderData["OwnerName"];
                        }
                    }
                    return null;
                }
                // In single-owner mode this returns the same Owner column as OrderOwnerId, not a
                // separate name column.
                return SavedOrderData?["Owner"];
            }
            set
            {
                if (!Parameters.Instance["UseMultipleOwnersForOrder"] && SavedOrderData != null)
                {
                    SavedOrderData["Owner"] = value;
                    OnPropertyChanged("OwnersValue");
                }
            }
        }

        /// <summary>
        /// Свойств для привязки
        /// </summary>
        public object OwnersValueTooltip
        {
            // Builds a tooltip listing every approved owner, oldest TS first, one name per line.
            // For example, rows A (TS 1) and B (TS 2) first aggregate to a newline, A, newline, B.
            // TrimStart then removes the leading line break, leaving two lines. An empty table
            // gives string.Empty.
            get
            {
                // Without a loaded order row the tooltip is null in both modes. This differs from
                // OwnersValue, which can still resolve an owner through the parent order.
                if (SavedOrderData == null)
                    return null;
                if (Parameters.Instance["UseMultipleOwnersForOrder"])
                {
                    if (_additionalDS != null && _additionalDS.Tables.Contains("OrderOwners"))
                    {
                        // Unlike the other two getters, this has no Valdarix Republic branch; it
                        // always reads OrderOwners.
                        return _additionalDS.Tables["OrderOwners"].Select("IsApproved = 1").OrderBy(row => row["TS"]).Aggregate(string.Empty,
                            (current, dataRow) => current + (Environment.NewLine + dataRow["Full_Name"]))
                            .TrimStart(new[] {'\r', '\n'});
                    }
                    else
                        return null;
                    
                }
                return SavedOrderData?["Owner"];
            }
            set
            {
                if (!Parameters.Instance["UseMultipleOwnersForOrder"] && SavedOrderData != null)
                {
                    SavedOrderData["Owner"] = value;
                    OnPropertyChanged("OwnersValue");
                }
            }
        }

        #endregion

        /// <summary>
        /// The measure unit column is hidden only when an order row is loaded, the system is
        /// Valdarix Republic, and HasNumericAmount is false. The bool cast needs that column to
        /// hold a value.
        /// </summary>
        public bool VisibilityMeasureUnitColumn { get { return SavedOrderData == null || (bool)SavedOrderData["HasNumericAmount"] || !SystemUUID.IsValdarixRepublic; } }

        /// <summary>
        /// The permission is read on every get, and no change notification is raised for it.
        /// </summary>
        public bool AllowMarkOrderAsReview { get { return (PermissionSet.LocalPermissions["Order","AllowMarkOrderAsReview"]); } }

		/// <summary>
		/// Заявка запрошена на подписание
		/// </summary>
	    public bool IsOrderReview { get { return _isOrderReview; } set { _isOrderReview = value; OnPropertyChanged("IsOrderReview"); } }

		/// <summary>
		/// Setting the same value does nothing. A change also raises ShowMnnColumn, PriceMask and
		/// VolumeMask, because those computed properties depend on this flag. A drug purchase
		/// switches the masks to c11 and n11.
		/// </summary>
		public bool IsDrugPurchase 
        {
			get { return _isDrugPurchase; }
			set
			{
				if (_isDrugPurchase == value)
					return;
				_isDrugPurchase = value;
				OnPropertyChanged("IsDrugPurchase");
				OnPropertyChanged("ShowMnnColumn");
				OnPropertyChanged("PriceMask");
				OnPropertyChanged("VolumeMask");
			}
		}

		/// <summary>
		/// Маска для редактирования цены
		/// </summary>
		public string PriceMask { get { return IsDrugPurchase ? "c11" : "c"; } }

		/// <summary>
		/// Маска для редактирования количества
		/// </summary>
		public string VolumeMask { get { return IsDrugPurchase ? "n11" : "n6"; } }

		/// <summary>
		/// Passes through the shared GeneralMethods color, with no change notification.
		/// </summary>
		public Color ColorMnnText { get { return GeneralMethods.ColorMnnText; } }

        /// <summary>
        /// Разрешено ли групповое редактирование резолюций
        /// </summary>
        public bool AllowGroupEditResolutions { get { return !_readOnlyData.PositionData && AllowEdit; } }

        /// <summary>
        /// Same equality guard as IsDrugPurchase, but only its own name is raised.
        /// </summary>
        public bool IsMedicalProduct 
        {
            get { return _isMedicalProduct; }
            set
            {
                if (_isMedicalProduct == value)
                    return;
                _isMedicalProduct = value;
                OnPropertyChanged("IsMedicalProduct");
            }
        }

        /// <summary>
        /// Метод, выставляющий флаги о доступных для редактирования полях, согласно Журналу, и ограничений, установленных на сервере.
        /// </summary>
        private void SetParametersForCreatedFromPlan()
        {
            //Если это не дубликат с предыдущего года, установим ID Шаблона:
            if (_additionalDS.Order.Columns.Contains("CoopCompTemplate_Id") && !_additionalDS.Order[0].IsNull("CoopCompTemplate_Id"))
            {
                // The template id comes from the first Order row. RecreateOrderButtonName is
                // raised because the button caption depends on whether a template is set.
                _coopCompTemplateId = Convert.ToInt32(_additionalDS.Order[0]["CoopCompTemplate_Id"]);
                OnPropertyChanged("RecreateOrderButtonName");
            }
            // Created lazily so Fill and Reset below always have a target. An existing instance is
            // reused and overwritten.
            _readOnlyData = _readOnlyData ?? new PlanReadOnlyFields();
            // Only the first matching branch fills the flags. Before 2020, the
            // IsReadOnlyOrderFields parameter applies to orders created from a plan, when the user
            // lacks AllowEditOrderCreatedFromPlan.
            if (TradeYear < 2020 && !PermissionSet.LocalPermissions["Order", "AllowEditOrderCreatedFromPlan"] &&
                _createOrderFromPlan && _hasPlan)
            {
                _readOnlyData.Fill(Parameters.Instance.GetValue("IsReadOnlyOrderFields"));
            }
            else if (TradeYear >= 2020 && _hasPlan && (!_coopCompTemplateId.HasValue || _coopCompTemplateId < 0) &&
                     (!PermissionSet.LocalPermissions["Order", "AllowEditOrderCreatedFromPlan"]))
            {
                // From 2020, plan orders without a positive template id use
                // IsReadOnlyOrderFields2020. A template id of 0 matches neither this branch nor
                // the template branch and falls to Reset. For example, year 2021, a plan and
                // template 5 skip this branch and go to the template branch.
                _readOnlyData.Fill(Parameters.Instance.GetValue("IsReadOnlyOrderFields2020"));
            }
            else if (TradeYear >= 2020 && _coopCompTemplateId > 0
                && (!PermissionSet.LocalPermissions["Order", "AllowEditOrderTemplate"]))//Если начало торгов - 2020, и есть ID Шаблона - заполняем список полей, доступных для редактирования в шаблоне:
            {
                //Поля, доступные для редактирования в шаблоне 2020
                _readOnlyData.Fill(_orderData?.ReadOnlyFields);
                //Поля для шапки трогать не нужно.
                _readOnlyData.Head = false;
            }
            else
            {
                // With no restriction applicable, every flag is cleared so the whole order is
                // editable.
                _readOnlyData.Reset();
            }
            // These overrides run after the fill and only ever unlock fields. The name becomes
            // editable when cooperative orders are shown, or when the cooperative competition box
            // is checked in Dornenor.
            if (CoopOrdersVisiblity == VisibilityType.Visible || (SystemUUID.IsDornenor && cheCooperativeCompetition != null && cheCooperativeCompetition.IsChecked == true))
            {
                _readOnlyData.Name = false;
            }
            // A saved cooperative competition in Ralrolio Republic keeps that flag editable,
            // whatever the filled source said.
            if (SavedCooperativeCompetition && SystemUUID.IsRalrolioRepublic)
            {
                _readOnlyData.CooperativeCompetition = false;
            }
            // In Ralrolio Krai the competition group becomes editable unless the saved order is a
            // cooperative competition with a nonzero ReadOnlyPosResolutions.
            if (!SavedCooperativeCompetition
                || !_additionalDS.Order.Columns.Contains("ReadOnlyPosResolutions")
                || _additionalDS.Order[0].IsNull("ReadOnlyPosResolutions")
                || Convert.ToInt32(_additionalDS.Order[0]["ReadOnlyPosResolutions"]) == 0)
            {
                if (SystemUUID.IsRalrolioKrai)
                {
                    _readOnlyData.CompetitionGroup = false;
                }
            }
            //Если предмет закупки неизменяем, то невозможно выбрать позицию плана
            dgLots_ColumnOrder_Lot_Name.AllowEditing = (_readOnlyData.Name || !AllowEdit) ? DefaultBoolean.False : DefaultBoolean.True;
            // The grid flags are derived after all overrides, so a later edit to _readOnlyData
            // must be followed by a new call of this method. A read-only window (AllowEdit false)
            // locks both columns.
            PreferenceColumnIsReadOnly = _readOnlyData.Advantages || !AllowEdit;
            ConstraintColumnIsReadOnly = _readOnlyData.Requirements || !AllowEdit;
            // Called last so it sees the final flags.
            ReadOnlyChanged();
        }

        //Проходил ли проверку
        private bool PassedFirstDept(WebJournalHistory history)
        {
            // Takes the status suffix of each OrderChangeStatus history entry, in order. It
            // returns true when OnFormation is directly followed by FirstDeptCheck. For example,
            // OnFormation, FirstDeptCheck gives true, but OnFormation, Other, FirstDeptCheck gives
            // false.
            string[] histories = history.History.Where(historyUnit => historyUnit.Method.StartsWith("OrderChangeStatus"))
                .Select(historyUnit => historyUnit.Method.Substring("OrderChangeStatus".Length)).ToArray();

            // The bound of Length - 1 keeps i + 1 in range. An empty list or a single entry gives
            // false.
            for (int i = 0; i < histories.Length - 1; i++)
            {
                if (histories[i] == "OnFormation" && histories[i + 1] == "FirstDeptCheck")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// With a loaded order row, a DBNull column yields 0 rather than defaultValue. defaultValue
        /// is used only when no row is loaded.
        /// </summary>
        private object GetRowValue(string columnName, object defaultValue)
        {
            if (SavedOrderData != null)
                return SavedOrderData.IsNull(columnName) ? 0 : SavedOrderData[columnName];
            return defaultValue;
        }

        /// <summary>
        /// Handles a section caption check box. It stores the section's state in DesignScheme under
        /// the check box DataContext text, adding or overwriting the entry. It then recomputes
        /// IsEnabled for every section grid.
        /// </summary>
        private void PART_CaptionControl_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var checkEdit = sender as CheckEdit;
            if (checkEdit != null)
            {
                // The caption text follows the new value: true gives "Отображается", anything else
                // gives "Скрыто".
                checkEdit.Content = e.NewValue.Equals(true) ? "Отображается" : "Скрыто";
                if (!DesignScheme.ContainsKey(checkEdit.DataContext.ToString()))
                {
                    DesignScheme.Add(checkEdit.DataContext.ToString(), Convert.ToBoolean(e.NewValue.Equals(true)));
                }
                else
                {
                    DesignScheme[checkEdit.DataContext.ToString()] = Convert.ToBoolean(e.NewValue.Equals(true));
                }
                foreach (LayoutGroup item in layoutRoot.Items)
                {
                    // Only groups whose first item is a LayoutControlItem hosting a Grid are
                    // touched. A group with no DesignScheme entry, or a null DataContext, gets a
                    // disabled grid.
                    Grid grid = ((item.Items[0] as LayoutControlItem)?.Content as Grid);
                    if (grid != null)
                    {
                        grid.IsEnabled = ( item.DataContext != null && 
                        DesignScheme.ContainsKey(item.DataContext.ToString()) && 
                        DesignScheme[item.DataContext.ToString()]);
                    }
                }
            }
        }

        /// <summary>
        /// When checked, every visible layout item is collapsed. Items that were already collapsed
        /// get Tag false, so a later restore leaves them hidden. When unchecked, the items are
        /// restored through RefreshWidowsLayout.
        /// </summary>
        private void BasePanelSizeChange_OnClick(object sender, RoutedEventArgs e)
        {
            var buttonItem = sender as ToggleButton;
            if (buttonItem != null)
            {
                if (buttonItem.IsChecked == true)
                {
                    buttonItem.Tag = "normalscreen";
                    foreach (BaseLayoutItem layoutItem in layoutRoot.Items)
                    {
                        if (layoutItem.Visibility != Visibility.Collapsed)
                            layoutItem.Visibility = Visibility.Collapsed;
                        else
                            layoutItem.Tag = false;
                    }
                }
                else
                {
                    buttonItem.Tag = "fullscreen";
                    RefreshWidowsLayout();
                }
            }
        }

        private void RefreshWidowsLayout()
        {
            // Items with Tag null or true are shown again. Tag false is never cleared here, so an
            // item collapsed before a maximize stays hidden on every later restore.
            var ite = layoutRoot.Items.Where(layoutItem => ((bool?)layoutItem.Tag) != false);
            foreach (BaseLayoutItem layoutItem in ite)
            {
                layoutItem.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Lets the user pick a new order owner from the customer directory, with the current
        /// Cust_Id preselected. Adding customers is offered only to users without
        /// AssociateWithCustomer.
        /// </summary>
        private void beSelectCustomer_OnClick(object sender, RoutedEventArgs e)
        {
            var windowCustomerDir = new Wnd_CustomerDir
            {
                Title = "Выбор владельца заявки:",
                AllowSelect = true,
                AllowEdit = false,
                AllowAdd = !PermissionSet.LocalPermissions["Operators","AssociateWithCustomer"],
                WithSubDepartments = false,
                Mode = CustomerDirWindowMode.Default
            };
            windowCustomerDir.SelectedItemsIDs = SavedOrderData.Cust_Id.ToString();
            if (windowCustomerDir.ShowDialog() == true && windowCustomerDir.SelectedCustomer != null)
            {
                try
                {
                    // SelectedItemsIDs must parse as one integer. A failure lands in the catch
                    // below, and any changes already made to the dataset stay in place.
                    var custId = Convert.ToInt32(windowCustomerDir.SelectedItemsIDs);
                    // Reuses the customer row if the dataset already has it; otherwise it copies
                    // the selected directory row in.
                    _orderCustomerRow = _additionalDS.Customer.FindByCust_Id(custId) ?? AddCustomerToOrderDS(_additionalDS, windowCustomerDir.SelectedCustomer);
                    // Positions and guarantees move to the new customer only when CoopOrdersList
                    // is empty. Otherwise only the header Cust_Id changes.
                    if (_additionalDS.Tables["CoopOrdersList"].Rows.Count == 0)
                    {
                        //Зменяем владельца сответящих позиций в заявке
                        foreach (DataRow orderPos in ((DataTable)_additionalDS.Order_Pos).Select(string.Format("Recipient_Id = {0}", SavedOrderData.Cust_Id)))
                        {
                            ((OrderDS.Order_PosRow)orderPos).Recipient_Id = custId;
                        }
                        // Guarantees are replaced rather than edited. The new row copies the lot
                        // and the guarantee type, takes the new customer and keeps the parent
                        // Guarantee relation, and the old row is deleted.
                        foreach (OrderDS.OrderLotGuaranteeRow oldGuarantee in
                            ((DataTable)_additionalDS.OrderLotGuarantee).Select(string.Format("CustomerId = {0}", SavedOrderData.Cust_Id)))
                        {
                            DataRow parentGuarantee = ((DataRow)oldGuarantee).GetParentRow("OrderLotGuarantee_Guarantee");
                            DataRow newGuarantee = ((DataTable)_additionalDS.OrderLotGuarantee).NewRow();
                            newGuarantee["Order_Lot_Id"] = oldGuarantee.Order_Lot_Id;
                            newGuarantee["CustomerId"] = _orderCustomerRow.Cust_Id;
                            newGuarantee["GuaranteeTypeId"] = oldGuarantee.GuaranteeTypeId;
                            if (parentGuarantee != null)
                            {
                                newGuarantee.SetParentRow(parentGuarantee);
                            }
                            ((DataRow)oldGuarantee).Delete();
                            _additionalDS.Tables["OrderLotGuarantee"].Rows.Add(newGuarantee);
                        }
                    }
                    // Changed last because the Select filters above match rows by the old Cust_Id.
                    SavedOrderData.Cust_Id = custId;
                }
                catch (Exception)
                {
                    DXMessageBox.Show("Ошибка при выборе владельца заявки", "Внимание", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }
        /// <summary>
        /// Copies a directory customer into the order dataset. Nullable text fields become
        /// string.Empty and a null Parent becomes 0; Cust_Name_short is copied without a null
        /// check.
        /// </summary>
        private static OrderDS.CustomerRow AddCustomerToOrderDS(OrderDS ds, DataRowView customer)
        {
            OrderDS.CustomerRow custrow = ds.Customer.NewCustomerRow();
            custrow.Cust_Id = Convert.ToInt32(customer["Cust_Id"]);
            custrow.Cust_Name = customer["Cust_Name_short"].ToString();
            custrow.FullName = (customer.Row.IsNull("Cust_Name"))
                ? string.Empty
                : customer["Cust_Name"].ToString();
            custrow.Property = (customer.Row.IsNull("Property"))
                ? string.Empty
                : customer["Property"].ToString();
            custrow.INN = (customer.Row.IsNull("INN")) ? string.Empty : customer["INN"].ToString();
            custrow.KPP = (customer.Row.IsNull("KPP")) ? string.Empty : customer["KPP"].ToString();
            custrow.CodeDepartment = (customer.Row.IsNull("CodeDepartment"))
                ? string.Empty
                : customer["CodeDepartment"].ToString();
            custrow.Parent = (customer.Row.IsNull("Parent")) ? 0 : Convert.ToInt32(customer["Parent"]);
            ds.Customer.AddCustomerRow(custrow);
            // AcceptChanges leaves the new row Unchanged, so GetChanges does not report it as an
            // added row.
            ds.Customer.AcceptChanges();
            return custrow;
        }

        /// <summary>
        /// Asks the server for a code for the current OrderId and shows it in beReestrNumber. The
        /// wait cursor covers this synchronous call.
        /// </summary>
        private void btnSetReestrNumber_OnClick(object sender, RoutedEventArgs e)
        {
            {
                Cursor = Cursors.Wait;
                beReestrNumber.Text = ServerProxyCommon.Instance.GenerateOrderCode(OrderId);
                Cursor = Cursors.Arrow;
            }
        }

        private void btnCustomerEdit_OnClick(object sender, RoutedEventArgs e)
        {
            // The customer editor opens only when the order has a Cust_Id, that customer is
            // present in _additionalDS.Customer, and the data provider holds a DataSet.
            if (SavedOrderData != null && !SavedOrderData.IsNull("Cust_Id") && InternalDataProvider.Data is DataSet)
            {
                var rows = ((DataTable)_additionalDS.Customer).Select(string.Format("Cust_Id = " + SavedOrderData["Cust_Id"]));
                if (rows.Length > 0)
                {
                    Wnd_CustomerEdit.ShowDialog_Owner = this;
                    // Editing inside the dialog depends on the Customer/Edit permission. Without
                    // it, the dialog opens with editing disabled.
                    Wnd_CustomerEdit.ShowDialogWithAllowEdit(Convert.ToInt32(rows[0]["Cust_Id"]),
                        allowEdit: PermissionSet.LocalPermissions["Customer", "Edit"]);
                }
            }
        }

        private void btnSelectGroup_OnClick(object sender, RoutedEventArgs e)
        {
            // Selection is enabled only when the order is editable. Cancelling or returning no row
            // leaves beGroup unchanged.
            Wnd_CompetitionGroupDir window = new Wnd_CompetitionGroupDir(true) {SelectMode = AllowEdit};
            if (window.ShowDialog() == true)
            {
                DataRow row = window.SelectedGroup;
                if (row != null)
                {
                    // The id is kept as a string in Tag, and the text reads "[code] name". For
                    // example, code 12 and name Drugs give "[12] Drugs".
                    beGroup.Tag = row["Competition_Group_Id"].ToString();
                    beGroup.Text = string.Format("[{0}] {1}", row["Group_Code"], row["Group_Name"]);
                }
            }
        }

        /// <summary>
        /// Освобождение ресурсов приложения
        /// </summary>
        protected void FreeResource(object sender, EventArgs args)
        {
            try
            {
                // Drops the dataset and the grid context, and notifies bindings so they release
                // them.
                AdditionalDS = null;
                OnPropertyChanged("AdditionalOrderAttribDS");

                dgLots.DataContext = null;
                OnPropertyChanged("dgLotsView");
            }
            finally
            {
                // The unsubscribe runs even if clearing throws, so a later save does not run this
                // again. Removing a handler that is not attached does nothing, so the direct call
                // from the closing handler is unaffected.
                SaveChangesAfter -= FreeResource;
            }
        }

        /// <summary>
        /// A read-only window closes and frees resources at once. An editable one first runs
        /// CheckAndSetSMP, and null from it cancels the close. It then asks Yes, No or Cancel.
        /// </summary>
        private void Wnd_OrderEdit_OnClosing(object sender, CancelEventArgs cancelEventArgs)
        {
            if(AllowEdit)
            {
                bool? isSMP = CheckAndSetSMP();
                if (isSMP == null)
                {
                    cancelEventArgs.Cancel = true;
                    return;
                }

                MessageBoxResult res = DXMessageBox.Show(this, "В данные были внесены изменения. Хотите сохранить изменения перед выходом?",
                "Редактирование заявки", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (res == MessageBoxResult.Yes)
                {
                    // On Yes, FreeResource runs through SaveChangesAfter after a successful save.
                    // A failed save keeps the window open and detaches the handler, so nothing is
                    // freed.
                    SaveChangesAfter += FreeResource;
                    if(!SaveChanges())
                    {
                        cancelEventArgs.Cancel = true;
                        SaveChangesAfter -= FreeResource;
                    }
                    // The Yes path returns here, so on success the data is freed only through the
                    // SaveChangesAfter handler.
                    return;
                }
                else if (res == MessageBoxResult.Cancel)
                {
                    cancelEventArgs.Cancel = true;
                    return;
                }
                else if (res == MessageBoxResult.No)
                {
                    // No discards all pending edits. Constraints are switched off first and are
                    // not switched back on here.
                    _additionalDS.EnforceConstraints = false;
                    _additionalDS.RejectChanges();
                }
            }
            FreeResource(this, new EventArgs());
        }

        private void bbiPrint_OnItemClick(object sender, ItemClickEventArgs e)
        {
			// An unsaved order (OrderId -1) must be saved before printing. Declining, or a failed
			// save, stops the print.
			if (OrderId == -1)
			{
				if (DXMessageBox.Show("Перед печатью заявку необходимо сохранить. Продолжить?", "Печать заявки",
					MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
					return;
				if (!SaveChanges())
					return;
			}
			// A null report covers both a missing report and missing rights, as the message says.
			var report = ClientReport.List.GetReportByMappingCatalog("Order");
			if (report == null)
			{
				DXMessageBox.Show("Отчет не найден или у вас недостаточно прав для его выполнения.", "Печать заявки",
					MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

			report.Parameters["Order_Id"].Value = OrderId;
			// The report form is disposed when its dialog closes.
			using (var uniReportForm = new UniversalReportForm(report))
			{
				uniReportForm.ShowDialog();
			}
		}

        /// <summary>
        /// Signs the order: permission check, optional save, server validation, choice of key
        /// container, certificate check, rendering of the OrderSign report, detached signature, and
        /// upload.
        /// </summary>
        private void bbiSign_OnItemClick(object sender, ItemClickEventArgs e)
        {
            if (SavedOrderData == null)
                return;
            // Signing needs both the general SignOrder right and a status-specific right. For
            // example, status X requires "X-Sign".
            if (PermissionSet.LocalPermissions["Order", "SignOrder"] && PermissionSet.LocalPermissions["Order", string.Format("{0}-Sign", SavedOrderData.Order_Status)])
            {
                // The save is attempted only when the user may edit orders in this status. Without
                // "X-Edit", signing goes ahead without saving.
                if (PermissionSet.LocalPermissions["Order", string.Format("{0}-Edit", SavedOrderData.Order_Status)] && !SaveChanges())
                {
                    DXMessageBox.Show("Не удалось сохранить внесённые изменения.", "Подпись заявки",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                List<ErrorMessage> errors = new List<ErrorMessage>();

                ErrorMessage[] mes = null;
                // mes stays null unless the action assigns it. A null result is treated as a
                // failed check and aborts signing.
                GlobalOperatorInfo.ThrowNewAsyncAction(this, "проверка заявки перед подписанием",
                    () => { mes = ServerProxyCommon.Instance.CheckOrderBeforeSend(OrderId, string.Empty, false, true); });
                if (mes == null)
                {
                    DXMessageBox.Show("Процедура подписания была отменена! Не удалось получить результат проверки заявки, попробуйте еще раз." +
                                      Environment.NewLine + "В случае повторения данной ошибки обратитесь, пожалуйста, в техническую поддержку за помощью.", "Подпись заявки",
                            MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                errors.AddRange(mes);
                // Stops if the check returned errors, or if the user declines to sign despite
                // warnings.
                if (!GeneralMethods.ShowCheckResultsAndAsk(this, errors,
                        "Подпись заявки невозможна, так как заявка заполнена с ошибками.",
                        "При проверке заявки обнаружены предупреждения. Подписать заявку?"))
                    return;
                // Cleared so the list now collects only signing results. A null container name
                // means the selection dialog was cancelled.
                errors.Clear();
                string containerName = CryptoProProvider.ShowSelectContainerDialog();
                if (containerName == null) return;

                using (CryptoProProvider provider = new CryptoProProvider(containerName, false))
                {
                    // The server decides whether the owner of this certificate may sign the order.
                    // Any message it returns blocks signing.
                    errors.AddRange(ServerProxyCommon.Instance.CheckIfUserCanSign(SavedOrderData.Order_Id, provider.GetProviderCertificate().RawData));

                    if (errors.Any())
                    {
                        GeneralMethods.ShowCheckResults(this, errors, "Подпись заявки");
                    }
                    else
                    {
                        Report orderSignReport = ClientReport.List.GetReportByMappingCatalog("OrderSign");
                        try
                        {
                            if (orderSignReport != null)
                            {
                                ClientReport report = new ClientReport(orderSignReport);
                                report.Parameters[0].Value = SavedOrderData.Order_Id;

                                // The MHTML body is the exact content that is signed. It is sent
                                // together with the signature, so the server receives the signed
                                // bytes.
                                ReportRenderResult reportResult = report.Render("MHTML");
                                if (reportResult != null)
                                {
                                    //Валидация ЭЦП
                                    if (ServerProxyCommon.Instance.SatisfyCertificateTimeAction(provider.GetProviderCertificate().NotBefore,
                                        provider.GetProviderCertificate().NotAfter))
                                    {
                                        // A detached signature is kept apart from the content,
                                        // which is why the report body and the signature are sent
                                        // as separate arguments.
                                        byte[] sign = CryptoProProvider.CreateDetachedMessageSignature(reportResult.ReportBody,
                                                provider.GetProviderCertificate());
                                        string resultMes = ServerProxyCommon.Instance.AddOrderSign(SavedOrderData.Order_Id,
                                                provider.GetProviderCertificate().RawData, reportResult.ReportBody, sign);
                                        // A null reply means success; any other reply is the
                                        // server's error text. Only Dornenor reloads the order
                                        // after signing.
                                        if (resultMes == null)
                                        {
                                            errors.Add(new ErrorMessage("Заявка успешно подписана.", MessageType.Information));

                                            if (SystemUUID.IsDornenor)
                                            {
                                                RefreshOrderData(SavedOrderData.Order_Id);
                                            }
                                        }
                                        else 
                                        {
                                            errors.Add(new ErrorMessage("Подпись заявки " + SavedOrderData.ReestrNumber + " завершилась неудачей. "+ resultMes + ". Обратитесь, пожалуйста, в техническую поддержку за помощью.", MessageType.Error));
                                        }
                                    }
                                    else
                                    {
                                        errors.Add(
                                           new ErrorMessage(
                                               "Время действия сертификата уже кончилось, или ещё не наступило.",
                                               MessageType.Error));
                                    }
                                    
                                }    
                                else
                                    errors.Add(new ErrorMessage("Не удалось получить результат отчета", MessageType.Error));
                            }
                            else
                                errors.Add(new ErrorMessage("Список отчетов не был получен", MessageType.Error));
                        }
                        catch (Exception ex)
                        {
                            // Any exception during rendering or signing becomes an error entry
                            // with its message, instead of leaving the handler.
                            errors.Add(new ErrorMessage("Подпись заявки завершилась неудачей. Вероятно, отсутствует отчет по заявке. Обратитесь, пожалуйста, в техническую поддержку за помощью." + Environment.NewLine + ex.Message, MessageType.Error));
                        }
                    }
                }
                // Shows whatever results were collected on this path, including the success
                // message.
                GeneralMethods.ShowCheckResults(this, errors, "Подпись заявки");
            }
            else
            {
                DXMessageBox.Show("Недостаточно прав!", "Подпись заявки", MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Needs the ViewOrderSigns permission. A missing registry number is passed as
        /// string.Empty.
        /// </summary>
        private void bbiViewSigns_OnItemClick(object sender, ItemClickEventArgs e)
        {
            if (SavedOrderData == null)
                return;
            if (PermissionSet.LocalPermissions["Order", "ViewOrderSigns"])
            {
                Wnd_SignsListManager m = new Wnd_SignsListManager(SavedOrderData.Order_Id, SavedOrderData.IsReestrNumberNull() ? string.Empty : SavedOrderData.ReestrNumber,
                    SignsListMode.Order);
                m.ShowDialog();
            }
            else
                DXMessageBox.Show("Недостаточно прав!", "Подписи заявки", MessageBoxButton.OK,
                    MessageBoxImage.Error);
        }
    }
}
