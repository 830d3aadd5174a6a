/*
 * Prepares the order window's dataset, works out whether the order may be edited, and applies that
 * answer to the window's controls. InitializeDataSet adds relations, keys, a computed sum column
 * and an extra column to `_additionalDS`, checking each one first. The `AllowEdit*` checks look at
 * signatures, status permission, customer roles, cooperative rows and an override flag.
 * SetParameters combines these checks into `AllowEdit`, raises change notifications, and sets
 * button visibility, column binding and read-only states from permissions, parameters and system
 * flags. Many per-field properties combine `AllowEdit` with the plan's read-only flags, and the
 * ReadOnlyData setter re-announces all of them.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.DataSets;
using VelvotraMessages = Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Transport;
using DevExpress.Data;
using Velvotra.Messages;
using System.Windows.Forms;
using DataRowView = System.Data.DataRowView;
using Control = System.Windows.Controls.Control;
using MessageBox = DevExpress.Xpf.Core.DXMessageBox;
using Application = System.Windows.Application;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using Clipboard = System.Windows.Clipboard;
using DataFormats = System.Windows.DataFormats;
using CheckBox = DevExpress.Xpf.Editors.CheckEdit;

namespace Velvotra.Client.Operator.WPF.Orders
{
	/// <summary>
	/// Логика взаимодействия для Wnd_OrderEdit.xaml
	/// </summary>
	public partial class Wnd_OrderEdit : Window, INotifyPropertyChanged
	{
        /// <summary>
        /// Each step first checks whether its relation, column or key already exists, so a second
        /// call on the same dataset adds nothing twice.
        /// </summary>
        private void InitializeDataSet()
        {
            //связь позиций и Лота
            if (!_additionalDS.Relations.Contains("OrderLot_OrderPos"))
            {
                // The last argument creates constraints, so every Order_Pos row's Order_Lot_Id
                // must match an existing lot or be null. If the loaded data already breaks that
                // rule, adding the relation throws.
                DataRelation lotPosRelation = new DataRelation("OrderLot_OrderPos", _additionalDS.Order_Lot.Columns["Order_Lot_Id"], _additionalDS.Order_Pos.Columns["Order_Lot_Id"], true);
                _additionalDS.Relations.Add(lotPosRelation);
                if (!_additionalDS.Tables["Order_Lot"].Columns.Contains("Lot_Pos_Sum"))
                {
                    _additionalDS.Tables["Order_Lot"].Columns.Add("Lot_Pos_Sum", typeof(decimal));
                    // The expression sums ParentSumm over the lot's child positions through the
                    // relation just added. A lot with positions of 100 and 250 shows 350. The
                    // column is only created together with the relation, inside the same branch.
                    _additionalDS.Tables["Order_Lot"].Columns["Lot_Pos_Sum"].Expression = "Sum(Child(OrderLot_OrderPos).ParentSumm)";
                }
            }

            if (_useQualifierCodeForOrder)
            {
                // The qualifier-year relation is added only when qualifier codes are in use and
                // the table was loaded.
                if (!_additionalDS.Relations.Contains("OrderLot_QualifiersYear") && _additionalDS.Tables.Contains("Order_Qualifiers_Year")) // если заявка не из плана
                {
                    DataRelation qualifierYearRelation = new DataRelation("OrderLot_QualifiersYear", _additionalDS.Order_Lot.Columns["Order_Lot_Id"], _additionalDS.Tables["Order_Qualifiers_Year"].Columns["Order_Lot_Id"], true);
                    _additionalDS.Relations.Add(qualifierYearRelation);
                }
            }
            

            // The column is added with no values, so existing Order rows hold DBNull in it until
            // it is set.
            if (!_additionalDS.Tables["Order"].Columns.Contains("IsCooperativeCompetiton"))
                _additionalDS.Tables["Order"].Columns.Add("IsCooperativeCompetiton", typeof(bool));

            if (!_additionalDS.Relations.Contains("OrderPos_Planning") && _additionalDS.Tables.Contains("Order_Pos_Plan"))
            {
                DataRelation posPlanRelation = new DataRelation("OrderPos_Planning", _additionalDS.Tables["Order_Pos"].Columns["Order_Pos_Id"], _additionalDS.Tables["Order_Pos_Plan"].Columns["Order_Pos_Id"], true);
                _additionalDS.Relations.Add(posPlanRelation);                
                // The rules are set after Add because the child key constraint exists only once
                // the relation is in the dataset. After this, renumbering or deleting a position
                // updates or removes its plan rows.
                posPlanRelation.ChildKeyConstraint.UpdateRule = Rule.Cascade;
                posPlanRelation.ChildKeyConstraint.DeleteRule = Rule.Cascade;
            }

            // The empty-key check makes this setup run once per table.
            if (_additionalDS.Tables.Contains("Order_Pos_Plan") && _additionalDS.Tables["Order_Pos_Plan"].PrimaryKey.Length == 0)
            {
                _additionalDS.Tables["Order_Pos_Plan"].PrimaryKey = new DataColumn[] { _additionalDS.Tables["Order_Pos_Plan"].Columns["Order_Pos_Plan_Id"] };
                _additionalDS.Tables["Order_Pos_Plan"].Columns["Order_Pos_Plan_Id"].AutoIncrement = true;
                // With seed -1 and step -1, locally created plan rows get ids -1, -2, -3 and so
                // on, in turn.
                _additionalDS.Tables["Order_Pos_Plan"].Columns["Order_Pos_Plan_Id"].AutoIncrementSeed = -1;
                _additionalDS.Tables["Order_Pos_Plan"].Columns["Order_Pos_Plan_Id"].AutoIncrementStep = -1;
            }

            if (_additionalDS.Tables.Contains("OrderOwners"))
            {
                if (_additionalDS.Tables["OrderOwners"].PrimaryKey.Length == 0)
                {
                    // With this composite key, adding the same User_Id twice for one Order_Id
                    // throws a ConstraintException.
                    _additionalDS.Tables["OrderOwners"].PrimaryKey = new DataColumn[] {_additionalDS.Tables["OrderOwners"].Columns["Order_Id"], 
                        _additionalDS.Tables["OrderOwners"].Columns["User_Id"]};
                }

                if (!_additionalDS.Relations.Contains("Order_OrderOwners"))
                {
                    var rel = new DataRelation("Order_OrderOwners", _additionalDS.Order.Columns["Order_Id"], _additionalDS.Tables["OrderOwners"].Columns["Order_Id"], true);
                    _additionalDS.Relations.Add(rel);
                    // As with the plan relation, the cascade rules make owner rows follow their
                    // order's Order_Id changes and deletions.
                    rel.ChildKeyConstraint.UpdateRule = Rule.Cascade;
                    rel.ChildKeyConstraint.DeleteRule = Rule.Cascade;
                }
            }
        }

        /// <summary>
        /// An order is blocked here only when it has a positive SignsCount and the user lacks
        /// EditSignedOrder. A missing column, a null count, or a count of 0 allows editing. For
        /// example, SignsCount 2 without that permission gives false.
        /// </summary>
        public bool AllowEditSigns
        {
            get
            {
                return SavedOrderData == null ||
                        !SavedOrderData.Table.Columns.Contains("SignsCount") ||
                        SavedOrderData.IsNull("SignsCount") ||
                        (int)SavedOrderData["SignsCount"] <= 0 ||
                        Velvotra.Security.PermissionSet.LocalPermissions["Order", "EditSignedOrder"];
            }
        }

        public bool AllowEditOrder_Status
        {
            get
            {
                // With no saved order row there is no status to check, so editing is allowed.
                if (SavedOrderData == null)
                    return true;

                return GetEditPermission(SavedOrderData.Order_Status);
            }
        }

        public bool AllowEditCustomerRoles
        {
            get
            {
                if (_additionalDS == null)
                    return true;

                // Editing is allowed with IgnoreCustomerRoles, or when the role table was not
                // loaded, or when it has a row for the current status. The status is placed
                // straight into the Select filter string.
                return Velvotra.Security.PermissionSet.LocalPermissions["Order", "IgnoreCustomerRoles"] ||
                        !_additionalDS.Tables.Contains("OrderStatusByCustomerRoles") ||
                        _additionalDS.Tables["OrderStatusByCustomerRoles"].Select("Order_Status = '" + SavedOrderData.Order_Status + "' ").Length > 0;
            }
        }

        public bool AllowEditCoopOrder
        {
            get
            {
                // The cooperative restriction applies only on the IsZensaVia system; any row in
                // CoopOrder blocks editing.
                if (_additionalDS == null || !SystemUUID.IsZensaVia)
                    return true;

                // A missing CoopOrder table counts the same as an empty one.
                return !_additionalDS.Tables.Contains("CoopOrder") ||
                        _additionalDS.Tables["CoopOrder"].Rows.Count <= 0;
            }
        }

        public Visibility AllowEditIsLockedBySomethingVisibility
        {
            get
            {
                // The warning icon shows exactly when the tooltip has text, that is when AllowEdit
                // is false and at least one listed check fails.
                return string.IsNullOrWhiteSpace(AllowEditIsLockedBySomethingToolTip) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public string AllowEditIsLockedBySomethingToolTip
        {
            get
            {
                // Checks are appended in a fixed order, one line each, under a header line. For
                // example, a signed cooperative order yields the header plus two lines. If
                // AllowEdit is false but no listed check fails, the result is null.
                if (AllowEdit)
                    return null;
                var reason = string.Empty;
                if (!AllowEditSigns)
                    reason += "Подписана\r\n";
                if (!AllowEditOrder_Status)
                    reason += "Недостаточно прав на редактирование в текущем статусе\r\n";
                if (!AllowEditCustomerRoles)
                    reason += "статус роли\r\n";
                if (!AllowEditCoopOrder)
                    reason += "совместная заявка\r\n";
                if (!AllowEdit_OverrideMultiplier)
                    reason += "запрещен извне\r\n";
                return string.IsNullOrWhiteSpace(reason) ? null : "Заблокировано редактирование по причине:\r\n" + reason;

            }
        }

         /// <summary>
         /// Reads `_additionalDS.Order[0]`, the Order_Qualifiers_Year table and SavedOrderData
         /// directly, so these must be loaded before it runs.
         /// </summary>
         private void SetParameters()
         {
             var useGroup = Velvotra.Common.Parameters.Instance["UseGroupForOrder"];

             // проверяем права на редактирование
             AllowEdit = _isNewOrder || AllowEditOrder_Status;
             // A new order skips only the status check; the signature, customer-role, cooperative
             // and override checks still apply to it.
             AllowEdit = AllowEdit && AllowEditSigns;
             AllowEdit = AllowEdit && AllowEditCustomerRoles;
             AllowEdit = AllowEdit && AllowEditCoopOrder;
             AllowEdit = AllowEdit && AllowEdit_OverrideMultiplier;


             // определяем трейдинг год заявки для скрытия/отображения полей типа бюджета и вида бюджета в плане заявки
             TradeYear = _additionalDS.Order[0] == null || !_additionalDS.Order.Columns.Contains("tradeyear") || _additionalDS.Order[0].IsNull("tradeyear")
                             ? DateTime.Now.Year
                             : Convert.ToInt32(_additionalDS.Order[0]["tradeyear"]);

             // проставляем все параметры
             OnPropertyChanged("AllowEdit");
             // The tooltip and its visibility are computed from AllowEdit, so they are announced
             // after AllowEdit has been assigned.
             OnPropertyChanged("AllowEditIsLockedBySomethingToolTip");
             OnPropertyChanged("AllowEditIsLockedBySomethingVisibility");
             OnPropertyChanged("IsNewOrder");
             OnPropertyChanged("AllowChangeAttributeList");
             OnPropertyChanged("AllowEditOrderPlan");
             OnPropertyChanged("AllowCreateTicket");

             // The attribute tab is disabled whenever the HideOrderAttribTab parameter is set.
             tabOrderAttrib.IsEnabled = !Velvotra.Common.Parameters.Instance["HideOrderAttribTab"];

             // On IsFenlador the budget code columns read position name and qualifier code
             // instead, and plan editing is hidden.
             if (SystemUUID.IsFenlador)
             {
                 colKBKName.FieldName = "Name_Pos";
                 colKBKCode.FieldName = "QualifierCode";
                 bbiEditOrderPlan.IsVisible = false;
             }
             else if (!_usePlanForOrder && !_useQualifierCodeForOrder
                 && Velvotra.Common.Parameters.Instance["UseKBKForOrderWithoutPlan"])
             {
                 // This branch needs neither plan nor qualifier codes in use, plus the
                 // UseKBKForOrderWithoutPlan parameter. It shows plan editing and binds the budget
                 // code columns to KBKName and KBKCode.
                 bbiEditOrderPlan.IsVisible = true;
                 colKBKName.FieldName = "KBKName";
                 colKBKCode.FieldName = "KBKCode";
                 // The plan position id column stays visible except on IsValvatra.
                 colPlanPosId.Visible = !SystemUUID.IsValvatra; // Для заявок без плана/КБК столбец ID Позиции плана будет скрыт
             }


             // ДОБАВЛЕНА ПРОВЕРКА НА СКРЫТИЕ КОЛОНОК ВИДА И ТИПА БЮДЖЕТА В ТАБЛИЦЕ QUALIFIERS_YEAR
             
             int CountSourceQualifiersYear = _additionalDS.Tables["Order_Qualifiers_Year"].Rows.Count;
             // The counter counts qualifier-year rows whose budget type text is not null. It is
             // filled only on IsZensaVia.
             int IndexSourceQualifiersYear = 0;
             int CountVidBudgetNotContainsNull = 0;

             // Counting starts only when the first row already has a budget type, so the count is
             // either 0 or at least 1. For example, three rows with the first and third set give
             // 2.
             if (_additionalDS.Tables["Order_Qualifiers_Year"].Rows.Count > 0 &&
                 SystemUUID.IsZensaVia
                 && OrderQualifierYearRowToQualifierYear(_additionalDS.Tables["Order_Qualifiers_Year"].Rows[IndexSourceQualifiersYear]).BudgetTypeText != null)   //OrderQualifierYearRowToQualifierYear(_additionalDS.Tables["Order_Qualifiers_Year"].Rows[0]).BudgetTypeText - Вид бюджета
	        {
		        while (IndexSourceQualifiersYear < CountSourceQualifiersYear)
                {
                        if (OrderQualifierYearRowToQualifierYear(_additionalDS.Tables["Order_Qualifiers_Year"].Rows[IndexSourceQualifiersYear]).BudgetTypeText != null)      
                        {
                            CountVidBudgetNotContainsNull++; 
                        }
                        IndexSourceQualifiersYear++;
                }
	        }


             // On a system where IsZensaVia is false, no counting happens, so the count stays 0
             // and reaching this branch always hides the column.
             if (SystemUUID.IsValvatra  
                   || SystemUUID.IsZensaVia 
                   )
             {
                    
                    // Если лицевые счета для всех КБК имеют NULL в списке видов бюджета

                 if (CountVidBudgetNotContainsNull == 0)
                 {
                    colVidBudget.Visible = false;
                 }
                    
            }
            if (SystemUUID.IsValvatra || SystemUUID.IsDornenor || SystemUUID.IsZensaVia)
            {

                // All returns true for an empty sequence, so an order with no plan rows also hides
                // the budget type column.
                if (_additionalDS.Order_Plan.All(x => x.IsNull("TypeBudget_Text")))
                    colTypeBudget.Visible = false;
            }
            
             // The authorized agency panel appears only when there is a choice, meaning more than
             // one agency.
             authorizedAgencyPanel.Visibility = (AdditionalDS.AuthorizedAgencies.Count > 1).BoolToVisibility();
             pnlOrderGroup.Visibility = useGroup.BoolToVisibility();
             // Both the edit button and the editable state of the registry number follow the
             // ChangeReestrNumber permission.
             beReestrNumber.Buttons[0].Visibility = Velvotra.Security.PermissionSet.LocalPermissions["Order", "ChangeReestrNumber"].BoolToVisibility();
             beReestrNumber.IsReadOnly = !Velvotra.Security.PermissionSet.LocalPermissions["Order", "ChangeReestrNumber"];

             deInputDate.IsReadOnly = !Velvotra.Security.PermissionSet.LocalPermissions["Order", "ChangeReestrNumber"];
             deInputDate.IsEnabled = Velvotra.Security.PermissionSet.LocalPermissions["Order", "ChangeInputOrderDate"];

             // The default trade platform is filled in only for a NEW order whose platform is
             // still empty, when the user may change platforms and the parameter is set.
             if (SavedOrderData.Order_Status.Equals("NEW") &&
                TradePlatformCompTypeMatch &&
                Velvotra.Security.PermissionSet.LocalPermissions["Order", "ChangeTradePlatform"] &&
                Velvotra.Common.Parameters.Instance.Contains("DefaultTradePlatformId") &&
                !String.IsNullOrEmpty(Velvotra.Common.Parameters.Instance.GetValue("DefaultTradePlatformId")) &&
                SavedOrderData.IsNull("TradePlatforms_Id"))
             {
                 // Convert.ToInt32 throws a FormatException if the parameter text is not a whole
                 // number.
                 SavedOrderData["TradePlatforms_Id"] = Convert.ToInt32(Velvotra.Common.Parameters.Instance.GetValue("DefaultTradePlatformId"));
             }

            // Признаки подписи
            bbiSign.IsVisible = Velvotra.Security.PermissionSet.LocalPermissions["Order", "SignOrder"] &&
                Velvotra.Security.PermissionSet.LocalPermissions["Order", String.Format("{0}-Sign", SavedOrderData.Order_Status)];

            // Like the sign button, this needs the general SignOrder permission plus a
            // status-specific key. For example, status NEW checks "NEW-RemoveSign".
            bbiRemoveSign.IsVisible = Velvotra.Security.PermissionSet.LocalPermissions["Order", "SignOrder"] &&
                Velvotra.Security.PermissionSet.LocalPermissions["Order", String.Format("{0}-RemoveSign", SavedOrderData.Order_Status)];

            bbiRemoveAllSign.IsVisible = Velvotra.Security.PermissionSet.LocalPermissions["Order", "DeleteAllSignOrder"];
            bbiViewSigns.IsVisible = Velvotra.Security.PermissionSet.LocalPermissions["Order", "ViewOrderSigns"];
            // This overrides the read-only states set a few lines above: both fields now also lock
            // whenever AllowEdit is false.
            deInputDate.IsReadOnly = beReestrNumber.IsReadOnly = !AllowEdit || !Velvotra.Security.PermissionSet.LocalPermissions["Order", "ChangeReestrNumber"];
            beSelectCustomer.Visibility = Velvotra.Security.PermissionSet.LocalPermissions["Order", "ChangeCustomer"].BoolToVisibility();
            bbiViewNotes.IsVisible = Velvotra.Security.PermissionSet.LocalPermissions["Order", "ViewRemarks"];
            // At most one of the two add-note buttons shows, chosen by
            // UseOftenOrderRemarksForAddingNote. Both stay hidden without AddRemark.
            bbiAddNote.IsVisible = Velvotra.Security.PermissionSet.LocalPermissions["Order", "AddRemark"] && !UseOftenOrderRemarksForAddingNote;
            bsbiAddNote.IsVisible = Velvotra.Security.PermissionSet.LocalPermissions["Order", "AddRemark"] && UseOftenOrderRemarksForAddingNote;
            // This is the current customer's id, taken from the first Customer row. It is compared
            // below against the order's approval list.
            var userCustId = Convert.ToInt32((Convert.ToInt32(GlobalClientInfo.CustomerInfo.Tables["Customer"].Rows[0]["Cust_Id"])));


            // Определения видимости кнопки утвердить для юзеров и согласующих    
            if (AvailabilityApproveOrderByUser)
            {
                // The user must have an actual approval row. The button then shows only when that
                // user comes first by Sort among actual rows not yet approved. For example, with
                // rows for A (approved), B (pending) and C (pending), only B sees it.
                var isAvailableToApprove = _additionalDS.Tables.Contains("OrderApprovals") && _additionalDS.Tables["OrderApprovals"].Select("User_Id = '" + OperatorConfig.Instance.Common.Transport.UserId + "'  AND Actual = 1").Length > 0;
                var notApprovedRows = _additionalDS.Tables["OrderApprovals"]?.Select("Actual = 1 AND IsApproved IS NULL", "Sort ASC");
                bbiApproved.IsVisible = isAvailableToApprove && notApprovedRows.Length != 0 && !notApprovedRows[0].IsNull("User_Id") &&
                                        notApprovedRows[0]["User_Id"].ToString() == OperatorConfig.Instance.Common.Transport.UserId;
                // Visibility decides whose turn it is. Enabled state separately requires
                // AllowOrderApproved and the status-specific permission.
                bbiApproved.IsEnabled = Velvotra.Security.PermissionSet.LocalPermissions["Order", "AllowOrderApproved"] &&
                                        Velvotra.Security.PermissionSet.LocalPermissions["Order", String.Format("{0}-OrderApproved", SavedOrderData.Order_Status)];
            }
            else
            {
                // The approval list button shows with the status-specific EditApprovedList
                // permission, or when the order already names approval customers.
                bbiApprovedList.IsVisible = Velvotra.Security.PermissionSet.LocalPermissions["Order", SavedOrderData.Order_Status.Trim() + "-EditApprovedList"] || (_additionalDS.Order.Columns.Contains("ApprovalCustId") && !_additionalDS.Order[0].IsNull("ApprovalCustId"));
                // ApprovalCustId is split on commas and each part is compared as exact text.
                // "12,34" with customer 34 shows the button, but "12, 34" does not, because " 34"
                // keeps its space.
                bbiApproved.IsVisible = Velvotra.Security.PermissionSet.LocalPermissions["Order", "AllowOrderApproved"] && _additionalDS.Order.Columns.Contains("ApprovalCustId") && _additionalDS.Order[0]["ApprovalCustId"].ToString().Split(',').Contains(userCustId.ToString());
            }
            biApprovalsHistory.IsVisible = Velvotra.Security.PermissionSet.LocalPermissions["Order", "ViewApprovalsHistory"];
            bbiHistory.IsVisible = Velvotra.Security.PermissionSet.LocalPermissions["Order", "ViewHistory"];
            // Пересоздание заявки - доступно если: пользователь с подходящими правами, заявка создана не из плана(там кнопка скрыта), и участник совместной закупки
            bbiRecreateOrder.IsVisible = Velvotra.Security.PermissionSet.LocalPermissions["Order", "RecreateOrderFromPlan"]
                                         && (!_createOrderFromPlan || Velvotra.Common.Parameters.Instance["UsePlanForOrder"] || SystemUUID.IsValvatra)
                                         && CoopOrdersVisiblity != Visibility.Visible;

            // Branches on the raw SystemUUID parameter text. The first three identifiers allow
            // position editing whenever AllowEdit is true, without regard to plans.
            switch (Velvotra.Common.Parameters.Instance.GetValue("SystemUUID"))
            {
                case "BE64BBA5-0158-8C77-1ACD4350151F1605":
                case "E597159B-AF0B-4560-9839-CC984A8679E5":
                case "3BDFDCFF-63DA-4010-9CAF-3F46CCBBBF73":
                    // в заявках НМЦ можно менять в любом статусе
                    PositionButtonStatus = AllowEdit;
                    break;

                case "BE64BBE3-9A7E-2AFE-BE2DB6952B377A22":
                    // For this identifier, an order created from a plan allows position changes
                    // only while Order_Plan is absent or empty.
                    PositionButtonStatus = AllowEdit
                        ? (_createOrderFromPlan
                            ? !_additionalDS.Tables.Contains("Order_Plan") || _additionalDS.Tables["Order_Plan"].Rows.Count == 0
                            : true)
                        : false;
                    break;

                default:
                    // Elsewhere, an order created from a plan is blocked when `_hasPlan` is set;
                    // other orders follow AllowEdit.
                    PositionButtonStatus = AllowEdit
                        ? (_createOrderFromPlan ? !_hasPlan : true)
                        : false;
                    break;
                
            }

            // This overrides the switch above. With TradeYear 2021, an order from a plan with plan
            // rows still gets position buttons whenever AllowEdit is true. TradeYear falls back to
            // the current year when the order has no trade year.
            if (TradeYear >= 2020)
            {
                PositionButtonStatus = AllowEdit;
            }
                
                

            // Отображение количества незакрытых замечаний в бронируемых документах
            if (SavedOrderData.Table.Columns.Contains("UnfixedRemarks")
                && !SavedOrderData.IsNull("UnfixedRemarks"))
                bbiViewNotes.Content = string.Format(@"Просмотреть замечания ({0})", SavedOrderData["UnfixedRemarks"]);

            // A row still in the Added state has never been saved, so the window shows the
            // creation title.
            if (SavedOrderData.RowState == DataRowState.Added)
                Title = "Создание заявки";

            else                
            {
                                
                string orderReestrNumberIdColumn = null;
                // On these two systems, a blank registry number makes the title show the order id.
                // On all other systems the column stays null and ReestrNumber is used.
                if (SystemUUID.IsMidaLin
                    || SystemUUID.IsZalnoLor)
                {
                    orderReestrNumberIdColumn = SavedOrderData.IsReestrNumberNull() ||
                                                string.IsNullOrWhiteSpace(SavedOrderData.ReestrNumber)
                                                ? "Order_Id"
                                                : "ReestrNumber";
                }

                // Line breaks in the order name are turned into spaces so the title stays on one
                // line.
                Title = String.Format(@"Редактирование заявки №{0} {1}",
                                   GetRowValue(orderReestrNumberIdColumn ?? "ReestrNumber", orderReestrNumberIdColumn),
                                   SavedOrderData.Order_Name.Replace("\r\n", " ").Trim());
            }
                
            btnSelectOwner.Visibility = Velvotra.Common.Parameters.Instance["UseMultipleOwnersForOrder"].BoolToVisibility();
            // With multiple owners, the single-owner combo is emptied and made read-only, and
            // owners are chosen through btnSelectOwner instead.
            if (Velvotra.Common.Parameters.Instance["UseMultipleOwnersForOrder"])
            {
                cbOwner.ValueMember = null;
                cbOwner.DisplayMember = null;
                cbOwner.ItemsSource = null;
                cbOwner.EditValue = null;
                cbOwner.IsReadOnly = true;
            }

            pnlOrganizer.Visibility = PnlOrganizerVisibility;
            pnlInvestPrograms.Visibility = InvestProgramVisiblity;

            // A rejected request on IsFenlador that already passed its first department keeps
            // editing but loses sums and position changes.
            if (SystemUUID.IsFenlador && AllowEdit && SavedOrderData.Order_Status == "REJECTED")
            {
                // Fetches the journal root data for this order; PassedFirstDept decides from it.
                var webDocJournalRootData = Velvotra.Common.ServerProxyCommon.Instance.GetWebDocJournalRootData("Order", OrderId);
                if (PassedFirstDept(webDocJournalRootData))
                {
                    _sumsDisabled = true;
                    // This runs after the TradeYear override, so it has the final word on position
                    // buttons for such orders.
                    PositionButtonStatus = false;
                }

            }
        }

        /// <summary>
        /// GetCommissionType returns 0 for an interdepartmental commission, 1 for a working group,
        /// or another value for neither. The result sets the button text and
        /// SavedOrderData.InterdepartmentalCommission.
        /// </summary>
        private void UpdateCommissionTypeTitle()
        {
            var type = GetCommissionType();

            // `&&` binds tighter than `||`, so each group here is a separate alternative. When
            // ParentCoopOrder is missing, `?.` gives null, and both `null == 0` and `null > 0` are
            // false, so those alternatives fail.
            bbiInterdepartamentalCommission.IsVisible = SavedOrderData.Order_Status.Equals("OnConfirmByInterdepartamental") && type == 0 || 
                                                        (AdditionalDS.Tables["ParentCoopOrder"]?.Rows.Count == 0 && SavedOrderData.Order_Status.Equals("OnConfirmByGRBS") && type == 1) || 
                                                        (AdditionalDS.Tables["ParentCoopOrder"]?.Rows.Count == 0 && SavedOrderData.Order_Status.Equals("OnReworkGRBS") && type == 1) || 
                                                        (AdditionalDS.Tables["ParentCoopOrder"]?.Rows.Count > 0 && SavedOrderData.Order_Status.Equals("PROCESSED") && type == 1) ||
                                                        Velvotra.Security.PermissionSet.LocalPermissions["Order", "AllowViewInterdepartamentalCommissionAllways"] && type == 0 || 
                                                        Velvotra.Security.PermissionSet.LocalPermissions["Order", "AllowViewWorkingGroupAllways"] && type == 1;
            if (type == 1)
            {
                bbiInterdepartamentalCommission.Content = "Рабочая группа";
                SavedOrderData.InterdepartmentalCommission = false;
                // The notification makes bindings re-read the commission flag that was just
                // written to SavedOrderData.
                OnPropertyChanged("SavedOrderData");
            }
            else if (type == 0)
            {
                bbiInterdepartamentalCommission.Content = "Межведомственная комиссия";
                SavedOrderData.InterdepartmentalCommission = true;
                OnPropertyChanged("SavedOrderData");
            }
            else
            {
                // For any other type, the button is hidden even if the visibility rules above
                // matched.
                bbiInterdepartamentalCommission.IsVisible = false;
                SavedOrderData.InterdepartmentalCommission = false;
                OnPropertyChanged("SavedOrderData");
            }
        }

        public PlanReadOnlyFields ReadOnlyData
        {
            get { return _readOnlyData; }
            // After storing the value, all properties that depend on the read-only flags are
            // re-announced through ReadOnlyChanged.
            set 
            { 
                _readOnlyData = value;
                OnPropertyChanged("ReadOnlyData");
                ReadOnlyChanged();
            }
        }

        /// <summary>
        /// Every property whose getter reads `_readOnlyData` must be listed here. A new such
        /// property left out would keep a stale value in its bound control.
        /// </summary>
        private void ReadOnlyChanged()
        {
            OnPropertyChanged("OrderNameIsReadOnly");
            OnPropertyChanged("Ch19St48Visibility");
            OnPropertyChanged("ResearchWorksVisibility");
            OnPropertyChanged("AllowEditCompetitionType");
            OnPropertyChanged("AllowEditPlacingWay");
            OnPropertyChanged("AllowEditCh19St48");
            OnPropertyChanged("AllowEditDeliveryWorks");
            OnPropertyChanged("AllowEditCooperativeCompetition");
            OnPropertyChanged("AllowEditHasNumericAmount");
            OnPropertyChanged("HeadPlanAttribIsReadOnly");
            OnPropertyChanged("AllowEditCompetitionGroup");
            OnPropertyChanged("EditLotPlanButtonEnabled");
            OnPropertyChanged("AllowEditDrugPurchase");
            OnPropertyChanged("AllowEditLotRestriction");
            OnPropertyChanged("AllowEditLotCandidateRequirements");
            OnPropertyChanged("AllowEditBankingSupport");
            OnPropertyChanged("CopyPositionButtonStatus");
            OnPropertyChanged("PositionButtonStatus");
            OnPropertyChanged("AllowEditOrderPlan");
            OnPropertyChanged("AllowEditQualifierSum");
            OnPropertyChanged("ChangeLotPlanButtonEnabled");
            OnPropertyChanged("EditLotKBKButtonEnabled");
            OnPropertyChanged("AllowEditOrderLotSum");
            OnPropertyChanged("AllowEditDeliveryCalendar");
            OnPropertyChanged("AllowEditPaymentCalendar");
            OnPropertyChanged("AllowEditQualifiersNationalProject");
            OnPropertyChanged("AllowUseIgnoringCountOfOrdersToSent");
            OnPropertyChanged("AllowEditInterdepartmentalCommissionCheck");
            OnPropertyChanged("AllowEditPriceSubstantiation");
            OnPropertyChanged("AllowEditTradePlatform");
            OnPropertyChanged("AllowEditMedicalProduct");
            OnPropertyChanged("AllowEditLifeCycle");
            OnPropertyChanged("AllowEditRequiredDocuments");
            OnPropertyChanged("CompetitionTypeIsZMO");
        }

        public bool OrderNameIsReadOnly
        {
            // Read-only properties invert the pattern: locked when editing is off or the plan flag
            // is set.
            get { return !AllowEdit || _readOnlyData.Name; }
        }

        public bool AllowEditDrugPurchase
        {
            get { return AllowEdit && !_readOnlyData.DrugPurchase; }
        }

        public bool AllowEditDeliveryCalendar
        {
            get { return AllowEdit && !_readOnlyData.DeliveryCalendar; }
        }

        public bool AllowEditPaymentCalendar
        {
            get { return AllowEdit && !_readOnlyData.PaymentCalendar; }
        }

        public bool AllowEditPriceSubstantiation
        {
            // Price substantiation ignores the plan flags and follows AllowEdit alone.
            get { return AllowEdit; }
        }

        public bool AllowEditCompetitionType
        {
            get { return AllowEdit && !_readOnlyData.CompetitionType; }
        }

        public bool AllowEditPlacingWay
        {
            // Placing way shares the CompetitionType flag, so it locks and unlocks together with
            // competition type.
            get { return AllowEdit && !_readOnlyData.CompetitionType; }
        }

        public bool AllowEditDeliveryWorks
        {
            get { return AllowEdit && !_readOnlyData.DeliveryWorks; }
        }

        public bool AllowEditTradePlatform
        {
            get { return AllowEdit && !_readOnlyData.TradePlatform; }
        }

        public bool AllowEditCooperativeCompetition
        {
            get { return AllowEdit && !_readOnlyData.CooperativeCompetition; }
        }

        public bool AllowEditHasNumericAmount
        {
            get { return AllowEdit && !_readOnlyData.HasNumericAmount; }
        }

        public bool HeadPlanAttribIsReadOnly
        {
            get { return !AllowEdit || _readOnlyData.Head; }
        }

        public bool AllowEditCompetitionGroup
        {
            get { return AllowEdit && !_readOnlyData.CompetitionGroup; }
        }

        public bool AllowEditLotRestriction
        {
            get { return AllowEdit && !_readOnlyData.Prohibition; }
        }

        public bool AllowEditLotCandidateRequirements
        {
            get { return AllowEdit && !_readOnlyData.CustomerRequirement; }
        }

        public bool AllowEditBankingSupport
        {
            get { return AllowEdit && !_readOnlyData.BankingSupport; }
        }

        public bool AllowEditOrderLotSum
        {
            // The lot sum is gated by the plan's PositionPrice flag.
            get { return AllowEdit && !_readOnlyData.PositionPrice; }
        }

        public bool AllowEditMedicalProduct
        {
            get { return AllowEdit && !_readOnlyData.MedicalProduct; }
        }

        public bool AllowEditRequiredDocuments
        {
            get { return AllowEdit && !_readOnlyData.RequiredDocuments; }
        }

        public bool AllowEditLifeCycle
        {
            get { return AllowEdit && !_readOnlyData.LifeCycle; }
        }

        public bool AllowEditCh19St48
        {
            get
            {
                // Unlike the other checks, this one does not read AllowEdit. It allows editing
                // when the section is visible and the placing way is unset, 0, or any way whose
                // code is not "OKB20". EditValue is cast to long.
                return Ch19St48Visibility == Visibility.Visible &&
                       (cbPlacingWay.EditValue == null || (long)cbPlacingWay.EditValue == 0
                        || Velvotra.Common.Catalogs.PlacingWays.FirstOrDefault(x => x.Id == (long)cbPlacingWay.EditValue).Code != "OKB20");
            }
        }

        public bool CopyPositionButtonStatus
        {
            get
            {
                // Reads the `_positionButtonStatus` field directly. Copying also requires no
                // cooperative template id and a plan that does not lock position adding.
                return _positionButtonStatus
                       && !_coopCompTemplateId.HasValue
                       && !_readOnlyData.AddPosition;
            }
        }
    }
}
