/*
 * Menu handlers and navigation helpers of the main operator form; most handlers open a catalog or
 * editor window modally, and many first check a local permission. Links from the requests window,
 * the ticket list and source links end in the same sequence on one of the form's registry
 * controls: clear its filter, set one filter keyed by field name, refresh the auto-filter row,
 * select the registry's tab, then reload data. The help desk part shares a dispatcher timer and an
 * open-window flag between its methods. InitializeHelpDesk creates the timer, each tick writes the
 * unread ticket count into the menu text, and closing the ticket list clears the flag and
 * refreshes the count.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using System.Windows.Forms.Integration;

using Velvotra.Client.Common;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Common.WPF.Nomenclature;
using Velvotra.Common.WPF.Ticket;
using Velvotra.Common.WPF.Order;
using Velvotra.Common.WPF.Olap;
using Velvotra.Common.WPF.UserTaskTypes;
using Velvotra.Common.WPF.DocTypes;
using Velvotra.Controls;
using Velvotra.Messages;
using Velvotra.Client.Common.WPF;
using Velvotra.Common.WPF.WordDocPattern;
using Velvotra.Client.Operator.WPF.Orders;
using Velvotra.Client.Operator.WPF.Notifications;
using Velvotra.Client.Operator.WPF.Planning;
using Velvotra.Client.Operator.WPF.CompDoc;
using Velvotra.Client.Operator.WPF.Dogovors;
using Velvotra.Client.Operator.WPF.OrderDocuments;
using Velvotra.Client.Operator.WPF.Competitions;
using Velvotra.Client.Operator.WPF.CoopCompTemplate;

namespace Velvotra.Client.Operator
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Delegate signature that takes an array of long counts.
        /// </summary>
        private delegate void DetectedTrades(long[] countTrades);

        private void competitionComissionMenuItem_Click(object sender, EventArgs e)
        {
            // Nothing opens without the view permission, and nothing opens unless the selector
            // returns true with a positive session id.
            if (Velvotra.Security.PermissionSet.LocalPermissions["Commission", "AllowViewCompetitionComission"])
            {
                var sessionSelector = new Wnd_CompetitionCommissionOperatorSelector();
                if (sessionSelector.ShowDialog() == true && sessionSelector.SessionId > 0)
                {
                    // The observer variant passes true and the current user's id to the commission
                    // window; the normal variant passes false and an empty string. Both copy the
                    // selector's registry number and show the window only when it reports no
                    // errors.
                    if (Velvotra.Security.PermissionSet.LocalPermissions["Commission", "OnlyAsObserver"])
                    {
                        var wnd = new Wnd_CompetitionCommissionOperator(sessionSelector.SessionId, sessionSelector.CompId, true, Velvotra.Common.GlobalOperatorInfo.UserInfo.UserId) { ReestrNumberOS = sessionSelector.ReestrNumberOS };
                        if (!wnd.HasErrors)
                        {
                            wnd.ShowDialog();
                        }
                    }
                    else
                    {
                        var wnd = new Wnd_CompetitionCommissionOperator(sessionSelector.SessionId, sessionSelector.CompId, false, "") { ReestrNumberOS = sessionSelector.ReestrNumberOS };
                        if (!wnd.HasErrors)
                        {
                            wnd.ShowDialog();
                        }
                    }
                }
            }
        }

        private void tsTabsList_Click(object sender, EventArgs e)
        {
            // The tabs manager gets this form as MainWindow so that it can work on this form's
            // tabs.
            var manager = new WPF.Tools.DegugTools.Wnd_ClientOperatorTabsManager
            {
                MainWindow = this
            };
            manager.ShowDialog();
        }

        private void miInterdepartamentalComissionTemplates_Click(object sender, EventArgs e)
        {
            // The same template window serves both catalogs; only the commission type cast to int
            // tells interdepartmental commissions from working groups.
            var wnd = new Wnd_InterdepartmentalComissionTemplates(
                (int)Velvotra.Messages.Entities.CommissionType.InterdepartmentCommission);

            wnd.ShowDialog();
        }

        private void miWorkingGroupTemplates_Click(object sender, EventArgs e)
        {
            var wnd = new Wnd_InterdepartmentalComissionTemplates((int)Velvotra.Messages.Entities.CommissionType.WorkGroup);

            wnd.ShowDialog();
        }

        private void miInterdepartamentalComissionMembers_Click(object sender, EventArgs e)
        {
            // The member selector is reused as a plain viewer here: ViewMode is set and the window
            // is centred on screen.
            var wnd = new Wnd_SelectInterdepartmentalCommissionMember((int)Velvotra.Messages.Entities.CommissionType.InterdepartmentCommission)
            {
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                ViewMode = true
            };
            wnd.ShowDialog();
        }

        private void miWorkingGroupMembers_Click(object sender, EventArgs e)
        {
            var wnd = new Wnd_SelectInterdepartmentalCommissionMember((int)Velvotra.Messages.Entities.CommissionType.WorkGroup)
            {
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                ViewMode = true
            };

            wnd.ShowDialog();
        }

        /// <summary>
        /// Callback handed to the requests-to-user windows. Any argument that is not a
        /// CellClickEventArgs is ignored.
        /// </summary>
        void ReqestsToUcOrder_OrderCellClick(object sender, EventArgs e)
        {
            if (e is CellClickEventArgs)
            {
                var cea = e as CellClickEventArgs;
                // Clearing first leaves only the clicked cell's filter; assigning by FieldName
                // replaces any earlier filter on that same field.
                ucOrders.ClearFilter();

                ucOrders.FilterDictionary[cea.FilterData.FieldName] = cea.FilterData;

                ucOrders.RefreshAutoFilterRowValues();
                // The tab is selected before RefreshData so the reload runs on the registry now
                // shown; Activate then brings the main form in front of the requests window that
                // raised the click.
                mainTabControl.SelectTab(_ORDER_LIST_TAB_NAME_WPF);
                ucOrders.RefreshData();

                Activate();
            }
        }

        private void RequestsToUserToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The window comes from getInstance rather than a constructor. If it is already
            // visible it only gets focus; otherwise it is shown modelessly with keyboard interop
            // enabled, which lets a WPF window opened from WinForms receive keyboard input.
            var wnd = Velvotra.Common.WPF.RequestsToUser.Wnd_RequestsToUserView.getInstance(ReqestsToUcOrder_OrderCellClick,
                                                                            Velvotra.Common.GlobalOperatorInfo.UserInfo.UserId,
                                                                            Velvotra.Common.GlobalOperatorInfo.UserInfo.UserName);
            if (wnd.Visibility != System.Windows.Visibility.Visible)
            {
                System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(wnd);
                wnd.Show();
            }
            else
            {
                wnd.Focus();
            }
        }

        private void SendedRequestsToUserToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same show-or-focus pattern as the incoming requests, but with the window built by
            // getInstanceForCustomer.
            var wnd = Velvotra.Common.WPF.RequestsToUser.Wnd_RequestsToUserView.getInstanceForCustomer(ReqestsToUcOrder_OrderCellClick,
                                                                                       Velvotra.Common.GlobalOperatorInfo.UserInfo.UserId,
                                                                                       Velvotra.Common.GlobalOperatorInfo.UserInfo.UserName);
            if (wnd.Visibility != System.Windows.Visibility.Visible)
            {
                System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(wnd);
                wnd.Show();
            }
            else
            {
                wnd.Focus();
            }
        }

        private void pivotTableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var pivotGridView = new Wnd_PivotGridViewer();
            pivotGridView.ShowDialog();
        }

        private void miAutoUpdateChecker_Click(object sender, EventArgs e)
        {

            // The check state is flipped by hand and then stored in OperatorConfig; WriteInstance
            // at the end persists it for later sessions.
            miAutoUpdateChecker.Checked = !miAutoUpdateChecker.Checked;

            OperatorConfig.Instance.AutoCheckUpdates = miAutoUpdateChecker.Checked;

            if (miAutoUpdateChecker.Checked)
            {
                // The timer may not exist, hence the null-conditional. Turning the option on also
                // runs CheckUpdates at once instead of waiting for the first tick.
                _createAndStartUpdateCheckerTimer?.Start();
                CheckUpdates();
            }
            else
            {
                _createAndStartUpdateCheckerTimer?.Stop();
            }
            OperatorConfig.WriteInstance();
        }

        private void medicalDeviceCatalogMenuItem_Click(object sender, EventArgs e)
        {
            var cat = new Wnd_MedicalDeviceCatalog(false)
            {
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
            };
            cat.ShowDialog();

        }

        private void nomenclatureMenuItem_Click(object sender, EventArgs e)
        {
            var nomenclature = new UC_Nomenclature();
            // The nomenclature control has no window of its own, so it is hosted as the content of
            // a 950 by 650 DXWindow whose icon is loaded from a pack URI in the ResourcesLibrary
            // assembly.
            var nomenclatureWindow = new DevExpress.Xpf.Core.DXWindow
            {
                Height = 650,
                Width = 950,
                Title = "Номенклатура",
                Content = nomenclature,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                Icon = System.Windows.Media.Imaging.BitmapFrame.Create(
                    new Uri("pack://application:,,,/ResourcesLibrary;component/Icons/hammer_icon.png"))
            };

            nomenclatureWindow.ShowDialog();
        }

        private void InitializeHelpDesk()
        {
            // When UseHelpDesk is off, the menu item is hidden and disabled and no timer is
            // created, so later timer use depends on this branch having run.
            var isHelpDeskSupport = Parameters.Instance["UseHelpDesk"];
            helpdeskMenuItem.Visible = helpdeskMenuItem.Enabled = isHelpDeskSupport;
            if (isHelpDeskSupport)
            {
                _timerForGettingTicketCount = new System.Windows.Threading.DispatcherTimer();
                _timerForGettingTicketCount.Tick += _timerForGettingTicketCount_Tick;
                // The parameter is read in minutes and turned into ticks; when it is absent, the
                // period is 10 hours. Example: a value of 5 gives 5 × 600,000,000 = 3,000,000,000
                // ticks, which is five minutes.
                var minimalTimeoutCheckingTicketCount = (Parameters.Instance.Contains("MinimalTimeoutCheckingTicketCount") ?
                    Convert.ToInt64(Parameters.Instance.GetValue("MinimalTimeoutCheckingTicketCount")) * TimeSpan.TicksPerMinute
                    : TimeSpan.TicksPerHour * 10);
                // A period of zero or less skips the immediate count query, and
                // UpdateTimerForHelpdeskName then leaves the timer stopped.
                if (minimalTimeoutCheckingTicketCount > 0)
                {
                    _timerForGettingTicketCount_Tick(this, null);
                }
                UpdateTimerForHelpdeskName(minimalTimeoutCheckingTicketCount);
            }
        }

        private void helpdeskMenuItem_Click(object sender, EventArgs e)
        {
            // The flag stops a second ticket list from opening while one is open; hdw_Closed sets
            // it back to false.
            if (!helpdeskWindowOpened)
            {
                helpdeskWindowOpened = true;
                HelpdeskProcess();
            }
        }

        void HelpdeskProcess()
        {
            // The ticket list is modeless. Its entity clicks are routed to TicketEntity_Click, and
            // its window is kept in helpdeskWindow.
            var hdw = new Wnd_TicketList();
            hdw.TicketEntityClick += TicketEntity_Click;
            helpdeskWindow = hdw;
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(hdw);
            hdw.Show();
            hdw.Activate();
            helpdeskWindowOpened = true;
            // Subscribing to Closed is what clears the open flag and refreshes the unread count
            // once the user closes the list.
            hdw.Closed += hdw_Closed;
        }

        void hdw_Closed(object sender, EventArgs e)
        {
            this.helpdeskWindowOpened = false;

            // The period is recomputed the same way as in InitializeHelpDesk; here it only decides
            // whether to refresh the menu count at once, and the timer is left as it is.
            var minimalTimeoutCheckingTicketCount = (Parameters.Instance.Contains("MinimalTimeoutCheckingTicketCount") ?
                Convert.ToInt64(Parameters.Instance.GetValue("MinimalTimeoutCheckingTicketCount")) * TimeSpan.TicksPerMinute
                : TimeSpan.TicksPerHour * 10);
            if (minimalTimeoutCheckingTicketCount > 0)
            {
                _timerForGettingTicketCount_Tick(this, null);
            }
        }
        private void TicketCreate_Click(object sender, TicketEntityEventArgs e)
        {
            // The edit window opens only when there is at least one entity and every entity has a
            // positive EntityId and EntityType; otherwise nothing happens.
            if (e != null && e.TicketEntities != null && e.TicketEntities.Count > 0)
            {
                if (e.TicketEntities.All(x => x.EntityId > 0 && x.EntityType > 0))
                {
                    var wnd = new Wnd_TicketEdit(e.TicketEntities)
                    {
                        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
                    };
                    // The success message appears only when the edit dialog returns true.
                    if (wnd.ShowDialog() == true)
                    {
                        DevExpress.Xpf.Core.DXMessageBox.Show("Обращение отправлено.", "Успешно.", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                    }
                }
            }
        }

        private void TicketEntity_Click(object sender, TicketEntityEventArgs e)
        {
            if (e != null && e.TicketEntities != null && e.TicketEntities.Count > 0)
            {
                // Only the first entity is used. It needs a positive TicketId and EntityType, and
                // its registry is filtered by the ticket's id in the "TicketId" field.
                var ticket = e.TicketEntities.FirstOrDefault();
                if (ticket != null && ticket.TicketId > 0 && ticket.EntityType > 0)
                {
                    // The main form is activated before the type switch, so it comes forward even
                    // for an entity type that the switch then drops through default.
                    Activate();
                    CustomUserControl uc = new CustomUserControl();
                    var tabName = string.Empty;
                    var fieldName = string.Empty;
                    FilterData filter = new FilterData();
                    filter = new FilterData() { TextValue = ticket.TicketId.ToString(), FieldName = "TicketId" };
                    switch (ticket.EntityType)
                    {
                        case (int)Velvotra.Messages.Entities.TicketEntityType.Order:
                            uc = ucOrders;
                            tabName = _ORDER_LIST_TAB_NAME_WPF;
                            break;

                        case (int)Velvotra.Messages.Entities.TicketEntityType.PreliminaryOrder:
                            uc = ucPreliminaryOrder;
                            tabName = _PRELIMINARY_ORDER_TAB_PAGE;
                            break;

                        case (int)Velvotra.Messages.Entities.TicketEntityType.Dogovor:
                            uc = ucDogovorQualifiers;
                            tabName = _DOGOVOR_QUALIFIERS_TAB_PAGE;
                            break;

                        case (int)Velvotra.Messages.Entities.TicketEntityType.ZMOCompetition:
                            uc = ucZMOCompetition;
                            tabName = _ZMOCOMPETITION_LIST_TAB_NAME_WPF;
                            break;

                        case (int)Velvotra.Messages.Entities.TicketEntityType.Plan:
                            uc = ucPlan;
                            tabName = _PLAN_TAB_NAME_WPF;
                            break;

                        default:
                            // Entity types without a registry return here without touching any
                            // filter or tab.
                            return;
                    }
                    
                    uc.ClearFilter();

                    uc.FilterDictionary[filter.FieldName] = filter;

                    uc.RefreshAutoFilterRowValues();
                    mainTabControl.SelectTab(tabName);
                    uc.RefreshData();
                }
            }
        }

        private void _timerForGettingTicketCount_Tick(object sender, EventArgs e)
        {

            // The count comes from a synchronous server call on the UI thread. Example: 3 gives
            // "Поддержка(3)", while 0 or less gives plain "Поддержка".
            var countNotReadTicket = Velvotra.Common.ServerProxyCommon.Instance.GetTicketCount();
            helpdeskMenuItem.Text = "Поддержка" + (countNotReadTicket > 0 ? String.Format("({0})", countNotReadTicket) : "");
        }

        /// <summary>
        /// Requires the timer created in InitializeHelpDesk. The timer is always stopped first, so
        /// a period of zero or less leaves it stopped, and a positive period, in ticks, restarts it
        /// with that interval.
        /// </summary>
        public void UpdateTimerForHelpdeskName(long updatingPeriod)
        {
            if (_timerForGettingTicketCount.IsEnabled)
            {
                _timerForGettingTicketCount.Stop();
            }
            if (updatingPeriod > 0)
            {
                _timerForGettingTicketCount.Interval = new TimeSpan(updatingPeriod);
                _timerForGettingTicketCount.Start();
            }
        }

        #region TicketCategory
        private void ticketCaegoryMenuItem_Click(object sender, EventArgs e)
        {
            var wnd = new Wnd_TicketCategoryList()
            {
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
            };
            wnd.ShowDialog();
        }
        #endregion TicketCategory

        #region SessionType
        private void sessionTypeMenuItem_Click(object sender, EventArgs e)
        {
            Wnd_SessionTypeList wnd = new Wnd_SessionTypeList();
            wnd.ShowDialog();
        }
        #endregion SessionType

        #region RussianPurchaseCatalog
        private void russianPurchaseMenuItem_Click(object sender, EventArgs e)
        {
            Wnd_RussianPurchasesCatalog wnd = new Wnd_RussianPurchasesCatalog(false);
            wnd.ShowDialog();
        }
        #endregion RussianPurchaseCatalog

        private void priorityCustomersMenuItem_Click(object sender, EventArgs e)
        {
            Wnd_PriorityCustomers wnd = new Wnd_PriorityCustomers();
            wnd.ShowDialog();            
        }

        /// <summary>
        /// Any exception from building or showing the window is shown to the user as its message
        /// and goes no further.
        /// </summary>
        private void bDocAttribMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Wnd_Document_Attrib wnd = new Wnd_Document_Attrib();
                wnd.OwnerAny = this;
                wnd.ShowDialog();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        private void bPieEditorMenuItem_Click(object sender, EventArgs e)
        {
            // Without the document pattern permission, the click does nothing and shows no
            // message.
            if (!Velvotra.Security.PermissionSet.LocalPermissions["Operators", "UseDocumentsPatternDirectory"])
            {                
                return;
            }
            try
            {
                Wnd_ParametrsIntegrationEditor wnd = new Wnd_ParametrsIntegrationEditor();
                wnd.OwnerAny = this;
                wnd.ShowDialog();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        private void uC_WordDocPatternMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The WinForms pattern control is placed on a plain 600 by 350 form. Anchored top,
                // left and right, it follows the form's width, while its height stays fixed.
                var form = new Form
                {
                    Text = "шаблоны документов",
                    Width = 600,
                    Height = 350,
                    Controls = 
                    { 
                        new UC_WordDocPattern()
                        {
                            Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
                        }
                    }
                };
                form.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void orderFormFieldsPromptMenuItem_Click(object sender, EventArgs e)
        {
            var wnd = new Wnd_OrderFormFieldsPrompt();
            wnd.ShowDialog();
        }

        private void toolStripMenuItemOftenUsedOrderRemark_Click(object sender, EventArgs e)
        {
            var wnd = new Wnd_OftenUsedOrderRemarkList();
            wnd.ShowDialog();
        }

        /// <summary>
        /// Handles navigation from a source link to the registry of the linked entity. The target
        /// type is the Navigation's EntitySourceTypeId when that is set and positive, and otherwise
        /// the event's EntityType.
        /// </summary>
        private void SourceLink_Click(object sender, Velvotra.Common.CustomEventArgs.SourceLinkEventArgs e)
        {
            int id = e.SourceId;
            Constants.EntityTypes type = e.Navigation?.EntitySourceTypeId != null && e.Navigation.EntitySourceTypeId > 0 ?
                e.Navigation.EntitySourceTypeId : e.EntityType;
            if (e != null && id > 0 && type > 0)
            {
                CustomUserControl uc = null;
                string tabName = string.Empty;
                // GetFieldName may return a column tied to the source and target pair; each case
                // below falls back to its own default column when it returns empty.
                var fieldName = GetFieldName(e);
                FilterData filter = null;
                // Every case needs its own registry permission. When the permission is missing, or
                // no case matches, uc and filter stay null and the method ends with the rights
                // message below.
                switch (type)
                {
                    case Constants.EntityTypes.CoopCompTemplate:
                        if (Velvotra.Security.PermissionSet.LocalPermissions["CoopCompTemplate", "UseCoopCompTemplate"])
                        {
                            uc = ucCoopCompTemplates;
                            tabName = _COOPCOMPTEMPLATES_TAB_PAGE;
                            fieldName = !string.IsNullOrEmpty(fieldName) ? fieldName : "coopcomptemplate_id";
                            filter = new FilterData() { TextValue = id.ToString(), FieldName = fieldName };
                        }
                        break;
                    case Constants.EntityTypes.Order:
                        if (Velvotra.Security.PermissionSet.LocalPermissions["Order", "UseOrdersDirectoryWPF"])
                        {
                            uc = ucOrders;
                            tabName = _ORDER_LIST_TAB_NAME_WPF;
                            fieldName = !string.IsNullOrEmpty(fieldName) ? fieldName : "Order_Id";
                            filter = new FilterData() { TextValue = id.ToString(), FieldName = fieldName };
                        }
                        break;
                    case Constants.EntityTypes.PreliminaryOrder:
                        if (Velvotra.Security.PermissionSet.LocalPermissions["PreliminaryOrder", "UsePreliminaryOrder"])
                        {
                            uc = ucPreliminaryOrder;
                            tabName = _PRELIMINARY_ORDER_TAB_PAGE;
                            fieldName = !string.IsNullOrEmpty(fieldName) ? fieldName : "preliminaryorder_id";
                            filter = new FilterData() { TextValue = id.ToString(), FieldName = fieldName };
                        }
                        break;
                    case Constants.EntityTypes.Dogovor:
                        if (Velvotra.Security.PermissionSet.LocalPermissions["Dogovor", "UseDogovorQualifiers"])
                        {
                            uc = ucDogovorQualifiers;
                            tabName = _DOGOVOR_QUALIFIERS_TAB_PAGE;
                            fieldName = !string.IsNullOrEmpty(fieldName) ? fieldName : "dogovorid";
                            filter = new FilterData() { TextValue = id.ToString(), FieldName = fieldName };
                        }
                        break;
                    case Constants.EntityTypes.ZMOCompetition:
                        if (Velvotra.Security.PermissionSet.LocalPermissions["ZMOCompetition", "UseCompetitionsDirectoryWPF"])
                        {
                            uc = ucZMOCompetition;
                            tabName = _ZMOCOMPETITION_LIST_TAB_NAME_WPF;
                            fieldName = !string.IsNullOrEmpty(fieldName) ? fieldName : "Comp_Id";
                            filter = new FilterData() { TextValue = id.ToString(), FieldName = fieldName };
                        }
                        break;
                    case Constants.EntityTypes.Plan:
                        if (Velvotra.Security.PermissionSet.LocalPermissions["Planning", "UsePlan"])
                        {
                            uc = ucPlan;
                            tabName = _PLAN_TAB_NAME_WPF;
                            fieldName = !string.IsNullOrEmpty(fieldName) ? fieldName : "root_id";
                            filter = new FilterData() { TextValue = id.ToString(), FieldName = fieldName };
                        }
                        break;
                    // Example: a Competition source whose navigation targets WordDoc with SourceId
                    // 42 opens the documents registry filtered with CompId = "42", not WordDoc_Id.
                    case Constants.EntityTypes.WordDoc:
                        if (Velvotra.Security.PermissionSet.LocalPermissions["WordDoc", "UseDocumentsDirectoryWPF"])
                        {
                            uc = _ucCompetitionDocuments;
                            tabName = _COMPETITION_DOCUMENT_DIR_WPF_TAB_NAME;
                            fieldName = !string.IsNullOrEmpty(fieldName) ? fieldName : "WordDoc_Id";
                            filter = new FilterData() { TextValue = id.ToString(), FieldName = fieldName };
                        }
                        break;
                    case Constants.EntityTypes.OrderDoc:
                        if (Velvotra.Security.PermissionSet.LocalPermissions["OrderDoc", "UseOrderDocumentsDirectory"])
                        {
                            uc = ucOrderDocuments;
                            tabName = _ORDER_DOCUMENTS_TAB_PAGE;
                            fieldName = !string.IsNullOrEmpty(fieldName) ? fieldName : "orderdoc_id";
                            filter = new FilterData() { TextValue = id.ToString(), FieldName = fieldName };
                        }
                        break;
                    case Constants.EntityTypes.Competition:
                        if (Velvotra.Security.PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"])
                        {
                            uc = ucCompetition;
                            tabName = _COMPETITION_LIST_TAB_NAME_WPF;
                            fieldName = !string.IsNullOrEmpty(fieldName) ? fieldName : "Comp_Id";
                            filter = new FilterData() { TextValue = id.ToString(), FieldName = fieldName };
                        }
                        break;
                }

                // The same message covers a missing permission and an entity type that has no case
                // above.
                if (uc == null || filter == null)
                {
                    MessageBox.Show("Отсутствуют права на использование реестра.");
                    return;
                }
                uc.ClearFilter();

                uc.FilterDictionary[filter.FieldName] = filter;

                uc.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(tabName);
                uc.RefreshData();
            }
        }

        /// <summary>
        /// Only two source-to-WordDoc pairs get a special column: Competition gives "CompId" and
        /// Order gives "Order_Id". Any other pair returns an empty string, so the caller uses its
        /// default column.
        /// </summary>
        private string GetFieldName(Velvotra.Common.CustomEventArgs.SourceLinkEventArgs args)
        {
            if (args.Source.EntitySourceTypeId == Constants.EntityTypes.Competition && args.Navigation?.EntitySourceTypeId == Constants.EntityTypes.WordDoc)
            {
                return "CompId";
            }
            if (args.Source.EntitySourceTypeId == Constants.EntityTypes.Order && args.Navigation?.EntitySourceTypeId == Constants.EntityTypes.WordDoc)
            {
                return "Order_Id";
            }
            return string.Empty;
        }

        private void OpenNotificationregistry()
        {
            // Both permissions are required: access to the notification registry and the rule that
            // urgent notifications must be viewed.
            if (Velvotra.Security.PermissionSet.LocalPermissions["Notification", "UseNotificatioinRegistry"] &&
                Velvotra.Security.PermissionSet.LocalPermissions["Notification", "RequiredViewImmediateNotification"])
            {
                // DefaultDesktopOnly shows the warning on the active desktop. After it is
                // confirmed, the notifications tab is selected with all filters cleared and the
                // data reloaded.
                MessageBox.Show("У вас есть срочные непрочитанные уведомления! Необходимо перейти в реестр уведомлений",
                    "Уведомления", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                mainTabControl.SelectTab(_NOTIFICATIONS_TAB_PAGE);
                ucNotifications.ClearFilter();
                ucNotifications.RefreshAutoFilterRowValues();
                ucNotifications.RefreshData();
            }
        }

        /// <summary>
        /// Delegate signature with a title, a message, a tooltip icon and the NotifyIcon to use.
        /// </summary>
        private delegate void ShowBalloonDelegate(string title, string message, ToolTipIcon icon, NotifyIcon notify);

        /// <summary>
        /// Public handler signature for tab-change notifications that carry TabChangedEvetArgs.
        /// </summary>
        public delegate void TabChangedEventHandler(object sender, TabChangedEvetArgs e);

        private void userTaskTypesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Any failure here shows only a generic error box, and the exception details are
                // dropped.
                Velvotra.Common.WPF.UserTaskTypes.Wnd_UserTaskTypeCatalog wnd = new Wnd_UserTaskTypeCatalog();
                wnd.ShowDialog();
            }
            catch
            {
                MessageBox.Show(this, "Произошла ошибка!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void documentTypesMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Velvotra.Common.WPF.DocTypes.Wnd_DocumentTypesCatalog wnd = new Wnd_DocumentTypesCatalog();
                wnd.ShowDialog();
            }
            catch
            {
                MessageBox.Show(this, "Произошла ошибка!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
