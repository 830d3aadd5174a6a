/*
 * Builds the permission-gated tabs for the rationing, session, preliminary-order and check-list
 * registries. Each tab is a WPF control hosted in a WinForms TabPage, and its cell-click events
 * are wired to handlers that filter another registry tab and switch to it. The file also sets the
 * visibility and enabled state of main-menu items from local permissions and parameters. It then
 * starts each notification subsystem that its parameter, popup setting and permissions allow. The
 * handlers share mainTabControl and the registry control fields and dereference ucCompetition,
 * ucPurchasePlan, ucPlan, ucOrders and the template controls, so those controls must exist before
 * a click arrives.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Velvotra.Client.Operator.WPF;
using Velvotra.Client.Operator.WPF.CheckList;
using Velvotra.Client.Operator.WPF.CoopCompTemplate;
using Velvotra.Common;
using static Velvotra.Common.Constants;
using Velvotra.Common.WPF.Tools;
using Velvotra.Config;
using Velvotra.Security;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Главная форма приложения оператора
    /// </summary>
    public partial class MainForm
    {
        internal void InitializeRationingTab()
        {
            // The tab is added only when the "Rationing"/"UseRationing" permission is granted;
            // otherwise no page, control or TabChanged subscription is created.
            if (PermissionSet.LocalPermissions["Rationing", "UseRationing"])
            {
                // Name gives the page a fixed key that name-based lookups such as
                // SelectTab(string) can match; the default caption is replaced below if settings
                // supply one.
                var tabPage = new TabPage("Приказы о нормировании") { Name = _RATIONING_TAB_PAGE, TabIndex = 1 };
                // A new control is created on every call, so calling this method twice would add a
                // second page and a second TabChanged subscription.
                ucRationing = new UC_Rationing();
                // ElementHost lets the WPF control live inside the WinForms page; Fill docking
                // sizes it to the page as the form resizes.
                var rationingElementHost = new ElementHost { Dock = DockStyle.Fill, Location = new System.Drawing.Point(0, 0), Child = ucRationing };
                
                tabPage.Controls.Add(rationingElementHost);
                // The page has to be in mainTabControl before it can be selected on the next line.
                mainTabControl.Controls.Add(tabPage);
                // Selecting the new page makes it current, so when several Initialize*Tab methods
                // run, the last one that adds a page leaves its page selected.
                mainTabControl.SelectedTab = tabPage;

                // When Settings has a "Rationing_Name" row, its ParametrValue replaces the default
                // caption; when the row is missing, the default caption stays.
                System.Data.DataRow drTabName = Settings.Find("Rationing_Name");
                if (drTabName != null)
                {
                    tabPage.Text = drTabName["ParametrValue"].ToString();
                }
                // Tag keeps the hosted control reachable from the page itself.
                tabPage.Tag = ucRationing;
                // The control gets the main form's TabChanged notifications from here on.
                TabChanged += ucRationing.MainFormTabChanged;
            }
        }

        internal void InitializeSessionTab()
        {
            // Same pattern as the rationing tab, gated by "Session"/"UseSessionDirectory", with
            // the caption override read from "SessionDirectory_Name".
            if (PermissionSet.LocalPermissions["Session", "UseSessionDirectory"])
            {
                var tabPage = new TabPage("Реестр заседаний") { Name = _SESSION_TAB_PAGE, TabIndex = 1 };
                ucSession = new UC_CompetitiveComissionSession();
                var sessionElementHost = new ElementHost { Dock = DockStyle.Fill, Location = new System.Drawing.Point(0, 0), Child = ucSession };

                tabPage.Controls.Add(sessionElementHost);
                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;

                System.Data.DataRow drTabName = Settings.Find("SessionDirectory_Name");
                if (drTabName != null)
                {
                    tabPage.Text = drTabName["ParametrValue"].ToString();
                }
                tabPage.Tag = ucSession;
                TabChanged += ucSession.MainFormTabChanged;
                // A cell click in the session registry goes to the handler below, which opens the
                // competition list filtered by that cell.
                ucSession.CompetitiveComissionSessionCellClick += ucSession_CompetitiveComissionSessionCellClick;
            }
        }

        private void ucSession_CompetitiveComissionSessionCellClick(object sender, EventArgs e)
        {
            // Only CellClickEventArgs carry FilterData; for any other argument type the as-cast
            // yields null and the handler does nothing.
            var cellClick = e as CellClickEventArgs;

            if (cellClick != null)
            {
                // Clearing first drops filters left from earlier use, so after the next line
                // exactly one field is filtered.
                ucCompetition.ClearFilter();
                // The indexer adds or replaces the entry keyed by the field name; for example, a
                // click whose FilterData.FieldName is X sets FilterDictionary[X] to that filter
                // and leaves no other key.
                ucCompetition.FilterDictionary[cellClick.FilterData.FieldName] = cellClick.FilterData;
                // The control's auto-filter row values are updated from the dictionary before any
                // data are reloaded.
                ucCompetition.RefreshAutoFilterRowValues();

                // Switching by name requires a page with that name to be present in
                // mainTabControl.
                mainTabControl.SelectTab(_COMPETITION_LIST_TAB_NAME_WPF);
                // Data are reloaded last, so the fetch already uses the single clicked filter.
                ucCompetition.RefreshData();
            }
        }

        internal void InitializePreliminaryOrderTab()
        {
            // Builds the preliminary-order tab when "PreliminaryOrder"/"UsePreliminaryOrder" is
            // granted; the caption override key here is "PreliminaryOrder_TabName".
            if (PermissionSet.LocalPermissions["PreliminaryOrder", "UsePreliminaryOrder"])
            {
                var tabPage = new TabPage("Реестр предварительных заявок") { Name = _PRELIMINARY_ORDER_TAB_PAGE, TabIndex = 1 };
                ucPreliminaryOrder = new UC_PreliminaryOrder();
                var preliminaryOrderElementHost = new ElementHost { Dock = DockStyle.Fill, Location = new System.Drawing.Point(0, 0), Child = ucPreliminaryOrder };

                tabPage.Controls.Add(preliminaryOrderElementHost);
                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;

                System.Data.DataRow drTabName = Settings.Find("PreliminaryOrder_TabName");
                if (drTabName != null)
                {
                    tabPage.Text = drTabName["ParametrValue"].ToString();
                }
                tabPage.Tag = ucPreliminaryOrder;
                TabChanged += ucPreliminaryOrder.MainFormTabChanged;
                // Each of the five cell-click events below routes to a handler that opens a
                // different registry filtered by the clicked value.
                ucPreliminaryOrder.PurchasePlanCellClick += ucPreliminaryOrder_PurchasePlanCellClick;
                ucPreliminaryOrder.PlanPosCellClick += ucPreliminaryOrder_PlanPosCellClick;
                ucPreliminaryOrder.OrderCellClick += ucPreliminaryOrder_OrderCellClick;
                // The template click goes to the handler that chooses between the
                // standard-template and coop-comp-template registries.
                ucPreliminaryOrder.CoopCompTemplateCellClick += ucPreliminaryOrder_StandardTemplateCellClick;
                ucPreliminaryOrder.CompetitionCellClick += ucPreliminaryOrder_CompetitionCellClick;
                // The ticket click reuses TicketCreate_Click rather than a handler of its own.
                ucPreliminaryOrder.PreliminaryOrderTicketClick += TicketCreate_Click;
            }
        }

        private void ucPreliminaryOrder_PurchasePlanCellClick(object sender, EventArgs e)
        {
            // Same filter-then-switch order as the session handler, aimed at ucPurchasePlan and
            // the purchase-plan tab.
            var cellClick = e as CellClickEventArgs;
            if (cellClick != null)
            {
                ucPurchasePlan.ClearFilter();
                ucPurchasePlan.FilterDictionary[cellClick.FilterData.FieldName] = cellClick.FilterData;
                ucPurchasePlan.RefreshAutoFilterRowValues();

                mainTabControl.SelectTab(_PURCHASEPLAN_TAB_PAGE);
                ucPurchasePlan.RefreshData();
            }
        }

        private void ucPreliminaryOrder_PlanPosCellClick(object sender, EventArgs e)
        {
            // Same sequence for ucPlan and the plan tab.
            var cellClick = e as CellClickEventArgs;
            if (cellClick != null)
            {
                ucPlan.ClearFilter();
                ucPlan.FilterDictionary[cellClick.FilterData.FieldName] = cellClick.FilterData;
                ucPlan.RefreshAutoFilterRowValues();
                
                mainTabControl.SelectTab(_PLAN_TAB_NAME_WPF);
                ucPlan.RefreshData();
            }
        }

        private void ucPreliminaryOrder_OrderCellClick(object sender, EventArgs e)
        {
            // Same sequence for ucOrders and the order list tab.
            var cellClick = e as CellClickEventArgs;
            if (cellClick != null)
            {
                ucOrders.ClearFilter();
                ucOrders.FilterDictionary[cellClick.FilterData.FieldName] = cellClick.FilterData;
                ucOrders.RefreshAutoFilterRowValues();
                
                mainTabControl.SelectTab(_ORDER_LIST_TAB_NAME_WPF);
                ucOrders.RefreshData();
            }
        }

        private void ucPreliminaryOrder_CompetitionCellClick(object sender, EventArgs e)
        {
            // Sender and arguments are passed unchanged to GotoTabForCompetitionType, which picks
            // the target tab.
            GotoTabForCompetitionType(sender, e);
        }

        private void ucPreliminaryOrder_StandardTemplateCellClick(object sender, EventArgs e)
        {   
            // Opens one of two template registries filtered by the clicked value, chosen by a
            // permission and the filter's TextValueEx.
            var cellClick = e as CellClickEventArgs;
            if (cellClick != null)
            {
                // The default is the coop-comp template control and tab; the two locals are
                // switched together, so the filtered control always matches the tab that is
                // selected.
                UC_CoopCompTemplates ucTemplates = ucCoopCompTemplates;
                string tabPage = _COOPCOMPTEMPLATES_TAB_PAGE;

                // Standard templates are used only when the
                // "StandardTemplate"/"UseStandardTemplate" permission is granted and TextValueEx
                // is exactly the string "0". For example, TextValueEx "1", or a missing
                // permission, keeps the coop-comp tab.
                if (PermissionSet.LocalPermissions["StandardTemplate", "UseStandardTemplate"] && cellClick.FilterData.TextValueEx == "0")
                {
                    tabPage = _STANDARDTEMPLATES_TAB_PAGE;
                    ucTemplates = ucStandardTemplates;
                }
                // From here the steps match the other cell-click handlers and apply to whichever
                // control was chosen.
                ucTemplates.ClearFilter();
                ucTemplates.FilterDictionary[cellClick.FilterData.FieldName] = cellClick.FilterData;
                ucTemplates.RefreshAutoFilterRowValues();

                mainTabControl.SelectTab(tabPage);
                ucTemplates.RefreshData();
            }
        }

        /// <summary>
        /// Добавление страницы для проверочных листов
        /// </summary>
        internal void InitializeCheckListsTab()
        {
            // Check-list tab built in the same way, gated by "CheckList"/"UseCheckList", with its
            // caption override read from "CheckList_Name".
            if (PermissionSet.LocalPermissions["CheckList", "UseCheckList"])
            {
                var tabPage = new TabPage("Реестр проверочных листов") { Name = _CHECKLISTS_TAB_PAGE, TabIndex=1 };
                ucCheckList = new UC_CheckList();
                var uCCheckListElementHost = new ElementHost { Dock = DockStyle.Fill, Location = new System.Drawing.Point(0, 0), Child = ucCheckList };
                tabPage.Controls.Add(uCCheckListElementHost);
                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;
                // Установка названия вкладки из настроек
                System.Data.DataRow drTabName = Settings.Find("CheckList_Name");
                if (drTabName != null)
                {
                    tabPage.Text = drTabName["ParametrValue"].ToString();
                }
                tabPage.Tag = ucCheckList;
                TabChanged += ucCheckList.MainFormTabChanged;
                // The four check-list events open the purchase-plan, plan, order and competition
                // tabs, each filtered by the clicked cell.
                ucCheckList.CheckListPurchasePlanCellClick += UcCheckList_PurchasePlanCellClick;
                ucCheckList.CheckListPlanCellClick += UcCheckList_PlanCellClick;
                ucCheckList.CheckListOrderCellClick += UcCheckList_OrderCellClick;
                ucCheckList.CheckListCompetitionCellClick += UcCheckList_CompetitionCellClick;
            }
        }

        //Переопределение выбора закупочного плана для перехода в основную вкладку для проверочных листов
        private void UcCheckList_PurchasePlanCellClick(object sender, EventArgs e)
        {
            // Arguments that are not CellClickEventArgs are ignored.
            CellClickEventArgs cellClick = e as CellClickEventArgs;
            if (cellClick != null)
            {
                // Clear, set the single field filter, update the filter row values, switch tab,
                // then reload, in that order, so the reload sees only the new filter.
                ucPurchasePlan.ClearFilter();
                ucPurchasePlan.FilterDictionary[cellClick.FilterData.FieldName] = cellClick.FilterData;
                ucPurchasePlan.RefreshAutoFilterRowValues();

                mainTabControl.SelectTab(_PURCHASEPLAN_TAB_PAGE);
                ucPurchasePlan.RefreshData();
            }
        }

        //Переопределение выбора плана для перехода в основную вкладку для проверочных листов
        private void UcCheckList_PlanCellClick(object sender, EventArgs e)
        {
            CellClickEventArgs cellClick = e as CellClickEventArgs;
            if (cellClick != null)
            {
                // Same five steps on ucPlan and the plan tab.
                ucPlan.ClearFilter();
                ucPlan.FilterDictionary[cellClick.FilterData.FieldName] = cellClick.FilterData;
                ucPlan.RefreshAutoFilterRowValues();

                mainTabControl.SelectTab(_PLAN_TAB_NAME_WPF);
                ucPlan.RefreshData();
            }
        }

        //Переопределение выбора приказов для перехода в основную вкладку для проверочных листов
        private void UcCheckList_OrderCellClick(object sender, EventArgs e)
        {
            CellClickEventArgs cellClick = e as CellClickEventArgs;
            if (cellClick != null)
            {
                // Same five steps on ucOrders and the order list tab.
                ucOrders.ClearFilter();
                ucOrders.FilterDictionary[cellClick.FilterData.FieldName] = cellClick.FilterData;
                ucOrders.RefreshAutoFilterRowValues();


                mainTabControl.SelectTab(_ORDER_LIST_TAB_NAME_WPF);
                ucOrders.RefreshData();
            }
        }

        //Переопределение выбора конкурсных процедур для перехода в основную вкладку для проверочных листов
        private void UcCheckList_CompetitionCellClick(object sender, EventArgs e)
        {
            CellClickEventArgs cellClick = e as CellClickEventArgs;
            if (cellClick != null)
            {
                // Same five steps on ucCompetition and the competition list tab.
                ucCompetition.ClearFilter();
                ucCompetition.FilterDictionary[cellClick.FilterData.FieldName] = cellClick.FilterData;
                ucCompetition.RefreshAutoFilterRowValues();

                mainTabControl.SelectTab(_COMPETITION_LIST_TAB_NAME_WPF);
                ucCompetition.RefreshData();
            }
        }

        private void InitializeMainMenu()
        {
            // The item shows only when both the parameter and the permission are true, while
            // Enabled depends on the permission alone, so it can be enabled yet hidden.
            SubstantiationMenuItem.Visible = Parameters.Instance["UseCatalogSubstatiations"]
                && PermissionSet.LocalPermissions["Order", "ViewCatalogSubstatiations"];
            SubstantiationMenuItem.Enabled = PermissionSet.LocalPermissions["Order", "ViewCatalogSubstatiations"];

            // The tab list strip shows only when the configured transport user ID equals
            // "root_operator" exactly; string Equals compares case-sensitively.
            tsTabsList.Visible = ClientConfig.Instance.Transport.UserId.Equals("root_operator");


            // Chained assignment gives Visible and Enabled the same value; here both are set to
            // false regardless of permissions.
            btnDepartmentToolStripMenuItem.Visible = btnDepartmentToolStripMenuItem.Enabled = false;

            CompGroupCatalog.Visible = CompGroupCatalog.Enabled = PermissionSet.LocalPermissions["CompetitionGroupCatalog", "EditCompGroupCatalog"];

            // Only Enabled follows the "TradeReminders" parameter; this method does not change the
            // item's Visible state.
            remindersMenuItem.Enabled = Parameters.Instance["TradeReminders"];

            // Only Visible changes: the item shows with either the View or the Edit permission.
            parametersMenuItem.Visible = PermissionSet.LocalPermissions["Parameters", "View"] || PermissionSet.LocalPermissions["Parameters", "Edit"];

            organisationMenuItem.Visible = organisationMenuItem.Enabled = PermissionSet.LocalPermissions["Operators", "ViewCustomerCard"];

            userEditMenuItem.Visible = userEditMenuItem.Enabled = PermissionSet.LocalPermissions["Customer", "ViewSelfUserEdit"]; 

            // Set to false regardless of permissions.
            loadQualifiersMenuItem.Visible = loadQualifiersMenuItem.Enabled = false;
            qualifiersDirMenuItem.Visible = qualifiersDirMenuItem.Enabled = PermissionSet.LocalPermissions["KBK", "View"];
            coopCompTemplateImport.Visible = coopCompTemplateImport.Enabled = PermissionSet.LocalPermissions["CoopCompTemplate", "ImportFromXls"];
            getCompetitionMistakesMenuItem.Visible = getCompetitionMistakesMenuItem.Enabled = PermissionSet.LocalPermissions["Competition", "EnableCompetitionMistakesNotifications"];
            // The item shows for either robot-command permission.
            oosRobotCommandMenuItem.Visible = oosRobotCommandMenuItem.Enabled = PermissionSet.LocalPermissions["System", "OosRobotCommand"] || PermissionSet.LocalPermissions["System", "OosRobotCommandCustomer"];
            // When only the customer variant is granted, the caption is replaced; an operator who
            // holds both permissions keeps the existing caption.
            if (PermissionSet.LocalPermissions["System", "OosRobotCommandCustomer"] && !PermissionSet.LocalPermissions["System", "OosRobotCommand"])
                oosRobotCommandMenuItem.Text = "Синхронизация с ЕИС";
            // Visibility comes from ShowNotificationForMunicipalCustomer rather than from a
            // permission lookup here.
            notificationsMenuItem.Visible = notificationsMenuItem.Enabled = ShowNotificationForMunicipalCustomer();
            // Only Visible is set here, so Enabled keeps its existing state.
            notificationHistoryMenuItem.Visible = PermissionSet.LocalPermissions["Notification", "HistoryView"];
            CooperativeCompPositionsMenuItem.Visible = CooperativeCompPositionsMenuItem.Enabled = PermissionSet.LocalPermissions["Planning", "ShowCooperativeCompPositionsInMainForm"];

            // The catalog and properties items share the same View-or-Edit rule.
            catalogMenuItem.Visible = catalogMenuItem.Enabled = PermissionSet.LocalPermissions["Catalog", "View"] || PermissionSet.LocalPermissions["Catalog", "Edit"];
            propertiesMenuItem.Visible = propertiesMenuItem.Enabled = PermissionSet.LocalPermissions["Catalog", "View"] || PermissionSet.LocalPermissions["Catalog", "Edit"];
            candidateDirMenuItem.Visible = candidateDirMenuItem.Enabled = PermissionSet.LocalPermissions["Candidate", "View"] || PermissionSet.LocalPermissions["Candidate", "Edit"];

            // The customer directory caption can be overridden from the "CustomerDirName" settings
            // row, as with tab captions; visibility is decided separately below.
            DataRow drCustomerDirName = Settings.Find("CustomerDirName");
            if (drCustomerDirName != null)
            {
                customerDirMenuItem.Text = drCustomerDirName["ParametrValue"].ToString();
            }
            customerDirMenuItem.Visible = customerDirMenuItem.Enabled = PermissionSet.LocalPermissions["Customer", "View"] || PermissionSet.LocalPermissions["Customer", "Edit"];
            authorizedAgenciesDirMenuItem.Visible = authorizedAgenciesDirMenuItem.Enabled = PermissionSet.LocalPermissions["AuthorizedAgency", "View"] || PermissionSet.LocalPermissions["AuthorizedAgency", "Edit"];
            // Reject reasons also accept the Add permission, so any one of three permissions shows
            // the item.
            rejectReasonsDirMenuItem.Visible = rejectReasonsDirMenuItem.Enabled = PermissionSet.LocalPermissions["RejectReasons", "View"] || PermissionSet.LocalPermissions["RejectReasons", "Edit"] || PermissionSet.LocalPermissions["RejectReasons", "Add"];
            wordDocTypeMenuItem.Visible = wordDocTypeMenuItem.Enabled = PermissionSet.LocalPermissions["WordDocType", "View"] || PermissionSet.LocalPermissions["WordDocType", "Edit"];
            comissionSamplesMenuItem.Visible = comissionSamplesMenuItem.Enabled = PermissionSet.LocalPermissions["ComissionSamples", "View"] || PermissionSet.LocalPermissions["ComissionSamples", "Edit"];
            regionsDirectMenuItem.Visible = regionsDirectMenuItem.Enabled = PermissionSet.LocalPermissions["Regions", "View"] || PermissionSet.LocalPermissions["Regions", "Edit"];

            mUnitsMenuItem.Visible = mUnitsMenuItem.Enabled = PermissionSet.LocalPermissions["EnumOKEU", "View"] || PermissionSet.LocalPermissions["EnumOKEU", "Edit"];
            areaDirectoryMenuItem.Visible = areaDirectoryMenuItem.Enabled = PermissionSet.LocalPermissions["Area", "View"] || PermissionSet.LocalPermissions["Area", "Edit"];
            competitionDocumentTypeMenuItem.Visible = competitionDocumentTypeMenuItem.Enabled = PermissionSet.LocalPermissions["CandidateDocTypes", "View"] || PermissionSet.LocalPermissions["CandidateDocTypes", "Edit"];
            competitionGroupsMenuItem.Visible = competitionGroupsMenuItem.Enabled = PermissionSet.LocalPermissions["CompetitionGroups", "View"] || PermissionSet.LocalPermissions["CompetitionGroups", "Edit"];
            calendarMenuItem.Visible = calendarMenuItem.Enabled = PermissionSet.LocalPermissions["DayOff", "View"] || PermissionSet.LocalPermissions["DayOff", "Edit"];
            // Always visible and enabled.
            AuthorizationInformationMenuItem.Visible = AuthorizationInformationMenuItem.Enabled = true;
            orderRemarksStandardMenuItem.Visible = orderRemarksStandardMenuItem.Enabled = PermissionSet.LocalPermissions["Order", "ViewRemarkType"]
                || PermissionSet.LocalPermissions["Order", "EditRemarkType"] || PermissionSet.LocalPermissions["Order", "EditRemarkStandardText"];

            drugListMenuItem.Visible = drugListMenuItem.Enabled = PermissionSet.LocalPermissions["Operators", "ViewMnnCatalog"];

            OLAPMenuItem.Visible = OLAPMenuItem.Enabled = PermissionSet.LocalPermissions["Reports", "ViewOLAP"];


            competitionDatesRestrictionMenuItem.Visible = competitionDatesRestrictionMenuItem.Enabled = PermissionSet.LocalPermissions["Competition", "ViewCompetitionDatesRestrictions"];

            investProgramsMenuItem.Visible = investProgramsMenuItem.Enabled = PermissionSet.LocalPermissions["Catalog", "investProgramsView"] || PermissionSet.LocalPermissions["Catalog", "investProgramsEdit"];

            catalogJNVLPMenuItem.Visible = catalogJNVLPMenuItem.Enabled = PermissionSet.LocalPermissions["CatalogJNVLP", "View"];

            CatalogRegionSubdomainsMenuItem.Visible = CatalogRegionSubdomainsMenuItem.Enabled = PermissionSet.LocalPermissions["CatalogRegionSubdomains", "View"];

            catalogSMPMenuItem.Visible = catalogSMPMenuItem.Enabled = PermissionSet.LocalPermissions["CatalogSMP", "View"];

            catalogRegulationsInfoMenuItem.Visible = catalogRegulationsInfoMenuItem.Enabled = PermissionSet.LocalPermissions["CatalogRegulationsInfo", "View"];

            nationalProjectMenuItem.Visible = nationalProjectMenuItem.Enabled = PermissionSet.LocalPermissions["NationalProject", "View"];

            catalogCustomMenuItem.Visible = catalogCustomMenuItem.Enabled = PermissionSet.LocalPermissions["CatalogCustom", "View"];

            // The commission parent item shows when any of the permissions used by its four
            // children is granted, so a single child permission is enough to reach the submenu.
            miInterdepartamentalComission.Visible = miInterdepartamentalComission.Enabled =
                PermissionSet.LocalPermissions["Order", "AllowViewInterdepartmentalComissionTemplate"] ||
                PermissionSet.LocalPermissions["Order", "AllowViewInterdepartmentalComissionTemplate"] ||
                PermissionSet.LocalPermissions["Operators", "AllowManageInterdepartmentalCommissionMembersList"] ||
                PermissionSet.LocalPermissions["Operators", "AllowManageWorkingGroupMembersList"];

            // Both template children depend on the same
            // "AllowViewInterdepartmentalComissionTemplate" permission.
            miInterdepartamentalComissionTemplates.Visible = miInterdepartamentalComissionTemplates.Enabled =
                PermissionSet.LocalPermissions["Order", "AllowViewInterdepartmentalComissionTemplate"];

            miWorkingGroupTemplates.Visible = miWorkingGroupTemplates.Enabled =
                PermissionSet.LocalPermissions["Order", "AllowViewInterdepartmentalComissionTemplate"];

            miInterdepartamentalComissionMembers.Visible = miInterdepartamentalComissionMembers.Enabled =
                PermissionSet.LocalPermissions["Operators", "AllowManageInterdepartmentalCommissionMembersList"];

            miWorkingGroupMembers.Visible = miWorkingGroupMembers.Enabled =
                PermissionSet.LocalPermissions["Operators", "AllowManageWorkingGroupMembersList"];


            // Parameters is checked with Contains first, so GetValue is read only for a key that
            // is present; otherwise the default caption is used.
            string displayNameKVFK = Parameters.Instance.Contains("TypeBudgetCatalogDisplayName")
                ? Parameters.Instance.GetValue("TypeBudgetCatalogDisplayName")
                : "Справочник КФО";
            catalogTypeBudgetMenuItem.Text = displayNameKVFK;
            catalogTypeBudgetMenuItem.Visible = catalogTypeBudgetMenuItem.Enabled = PermissionSet.LocalPermissions["CatalogTypeBudget", "View"];

            // The rationing parent shows when at least one of three permissions is granted. For
            // example, holding only "PositionsInRationing"/"View" shows the parent with that one
            // child.
            miRationing.Visible = miRationing.Enabled = PermissionSet.LocalPermissions["ExpendituresInRationing", "View"] ||
                PermissionSet.LocalPermissions["PositionsInRationing", "View"] ||
                PermissionSet.LocalPermissions["RationingRequirementsMandatoryList", "View"];
            // These children set only Visible; they stay reachable through the parent whenever it
            // is enabled.
            miExpendituresInRationing.Visible = PermissionSet.LocalPermissions["ExpendituresInRationing", "View"];
            miPositionsInRationing.Visible = PermissionSet.LocalPermissions["PositionsInRationing", "View"];
            miRationingRequirementsMandatoryList.Visible = PermissionSet.LocalPermissions["RationingRequirementsMandatoryList", "View"];

            // Requires both the GeneralMethods.UseMedicalDevice flag and the view permission.
            medicalDeviceCatalogMenuItem.Visible = medicalDeviceCatalogMenuItem.Enabled = GeneralMethods.UseMedicalDevice
                && PermissionSet.LocalPermissions["MedicalDeviceCatalog", "View"];            

            orderApprovalTemplateMenuItem.Visible = orderApprovalTemplateMenuItem.Enabled = PermissionSet.LocalPermissions["Order", "AllowViewOrderApprovalTemplate"] ||
                PermissionSet.LocalPermissions["Order", "AllowViewAllOrderApprovalTemplate"];
            // Only Visible is set here.
            interdepartmentalCommissionReestrMenuItem.Visible = PermissionSet.LocalPermissions["Order", "AllowViewInterdepartmentalCommissionReestr"];

            nomenclatureMenuItem.Visible = nomenclatureMenuItem.Enabled = PermissionSet.LocalPermissions["Nomenclature", "ViewNomenclature"];

            // Follows the "UseHelpDesk" parameter, not a permission.
            ticketCaegoryMenuItem.Visible = ticketCaegoryMenuItem.Enabled = Parameters.Instance["UseHelpDesk"];

            sessionTypeMenuItem.Visible = sessionTypeMenuItem.Enabled = PermissionSet.LocalPermissions["SessionTypes", "View"] || PermissionSet.LocalPermissions["SessionTypes", "Edit"];
            catalogTruMenuItem.Visible = catalogTruMenuItem.Enabled = PermissionSet.LocalPermissions["CatalogTru", "View"];
            // catalogKOKSMenuItem uses the same "CatalogTru"/"View" permission as
            // catalogTruMenuItem.
            catalogKOKSMenuItem.Visible = catalogKOKSMenuItem.Enabled = PermissionSet.LocalPermissions["CatalogTru", "View"];
            okpdCharacteristicsList.Visible = okpdCharacteristicsList.Enabled = PermissionSet.LocalPermissions["OKPDCharacteristics", "View"];
            // Only Visible is set, as for miDefaultValues below.
            competitionComissionMenuItem.Visible = PermissionSet.LocalPermissions["Commission", "AllowViewCompetitionComission"];

            miDefaultValues.Visible = PermissionSet.LocalPermissions["CustomerDefaultValues", "View"];
            russianPurchaseMenuItem.Visible = russianPurchaseMenuItem.Enabled = PermissionSet.LocalPermissions["CatalogRussianPurchases", "View"];
            priorityCustomersMenuItem.Visible = priorityCustomersMenuItem.Enabled = PermissionSet.LocalPermissions["Customer", "PriorityView"];
            catalogCriteriaMenuItem.Visible = catalogCriteriaMenuItem.Enabled = PermissionSet.LocalPermissions["CatalogCriteria", "Edit"];
            orderFormFieldsPromptMenuItem.Visible = orderFormFieldsPromptMenuItem.Enabled = PermissionSet.LocalPermissions["OrderFormFieldsPrompt", "View"];
            toolStripMenuItemOftenUsedOrderRemark.Visible = toolStripMenuItemOftenUsedOrderRemark.Enabled = PermissionSet.LocalPermissions["OftenUsedRemark", "View"];

            // Four items share the single "Operators"/"UseDocumentsPatternDirectory" permission.
            bDocAttribMenuItem.Visible = bDocAttribMenuItem.Enabled = PermissionSet.LocalPermissions["Operators", "UseDocumentsPatternDirectory"];
            bPieEditorMenuItem.Visible = bPieEditorMenuItem.Enabled = PermissionSet.LocalPermissions["Operators", "UseDocumentsPatternDirectory"];
            uC_WordDocPatternMenuItem.Visible = uC_WordDocPatternMenuItem.Enabled = PermissionSet.LocalPermissions["Operators", "UseDocumentsPatternDirectory"];
            PlacementFeaturesConfigsMenuItem.Visible = PlacementFeaturesConfigsMenuItem.Enabled = PermissionSet.LocalPermissions["Operators", "UseDocumentsPatternDirectory"];
            // Any one of the three user-task-type permissions shows the item.
            userTaskTypesToolStripMenuItem.Visible = userTaskTypesToolStripMenuItem.Enabled = PermissionSet.LocalPermissions["UserTaskType", "View"] || PermissionSet.LocalPermissions["UserTaskType", "EditGeneral"] || PermissionSet.LocalPermissions["UserTaskType", "AllowCustomizationTypesByCustomer"];
            
            // Runs after every item above has been set, so the check sees the final Enabled
            // states.
            bool bItemsNotFound = true;
            // The foreach casts each drop-down item to ToolStripMenuItem, so the collection must
            // hold only menu items.
            foreach (System.Windows.Forms.ToolStripMenuItem item in directoriesMenuItem.DropDownItems)
            {
                // Enabled, not Visible, decides here; the loop stops at the first enabled item.
                if (item.Enabled)
                {
                    bItemsNotFound = false;
                    break;
                }
            }
            // If every child is disabled, the flag stays true and the directories menu is hidden;
            // a single enabled child is enough to show it.
            directoriesMenuItem.Visible = !bItemsNotFound;
            // The report menu is built for a fixed list of section keys, and the instance is kept
            // in _reportMenu.
            _reportMenu = new ReportMenu(new string[]
            { "orders", "competitions", "plan", "comp_doc", "coopcomptemplate", "purchase", "dogovors", "checklist", "standardtemplate", "preliminaryorder" });
            // The built menu is loaded into miReports.
            _reportMenu.LoadReportMenu(miReports);
        }

        /// <summary>
        /// Starts each notification or reminder subsystem allowed by its parameter, the user's
        /// popup setting and, for some, a permission; only InitializeRemindersForOrders runs
        /// unconditionally. Explanation-request notifications are skipped for operators with
        /// "Operators"/"AssociateWithCustomer".
        /// </summary>
        private void InitializeNotifications()
        {
            // Mail popups need the mail permission first and then the TEMP_POCHTA popup show
            // setting.
            if (PermissionSet.LocalPermissions["MailSystem", "UseMailSystem"])
                if (ClientConfig.Instance.Popup.GetShowProperty(PopupMessageTypes.TEMP_POCHTA.ToString()))
                    InitializeNewMail();

            // Needs the startup parameter, the NEW_COMPETITION_COMPLAINT popup setting and the
            // "EnableCompetitionMistakesNotifications" permission all true.
            if (Parameters.Instance["ShowOnStartupGetCompetitionMistakes"])
                if (ClientConfig.Instance.Popup.GetShowProperty(PopupMessageTypes.NEW_COMPETITION_COMPLAINT.ToString()) &&
                    PermissionSet.LocalPermissions["Competition", "EnableCompetitionMistakesNotifications"])
                    InitializeGetCompetitionMistakes();

            // Depends only on the parameter, with no popup or permission check.
            if (Parameters.Instance["UseRuntimeUserMessage"])
            {
                InitializeRuntimeUserMessage();
            }
            //оповещения о новых документах
            if (Parameters.Instance["UseNewDocumentsNotifications"])
                if (ClientConfig.Instance.Popup.GetShowProperty(PopupMessageTypes.NEW_DOCUMENT.ToString()))
                    InitializeNewDocumentsNotifications();
            // Competition-document notifications reuse the NEW_DOCUMENT popup setting, so turning
            // that setting off suppresses both document subsystems.
            if (Parameters.Instance["UseCompetitionDocumentsNotifications"])
                if (ClientConfig.Instance.Popup.GetShowProperty(PopupMessageTypes.NEW_DOCUMENT.ToString()))
                    InitializeCompetitionDocumentsNotifications();
            //оповещения о новых заказах
            if (Parameters.Instance["UseNewOrdersNotifications"])
                if (ClientConfig.Instance.Popup.GetShowProperty(PopupMessageTypes.NEW_PURCHASE.ToString()))
                    InitializeNewOrdersNotifications();
            //напоминания о заявках, ожидающих доработки
            InitializeRemindersForOrders();
            //оповещения о запросах на разъяснения
            if (Parameters.Instance["UseExplanationRequestsNotifications"])
                if (ClientConfig.Instance.Popup.GetShowProperty(PopupMessageTypes.NEW_EXPLANATION_REQUEST.ToString()) &&
                    !PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"])
                    InitializeExplanationRequestsNotifications();
            //оповещения о жалобах
            if (Parameters.Instance["UseNewComplainNotifications"])
                if (ClientConfig.Instance.Popup.GetShowProperty(PopupMessageTypes.NEW_COMPLAIN.ToString()))
                    InitializeComplainsNotifications();
            //оповещения о рассмотрениях заказов
            if (Parameters.Instance["UseOrdersConsiderationNotifications"])
                if (ClientConfig.Instance.Popup.GetShowProperty(PopupMessageTypes.NEW_CONSIDER_PURCHASE.ToString()))
                    InitializeOrdersConsiderationNotifications();
            //оповещения об отклоненных торгах
            if (Parameters.Instance["UseReturnedTradesNotifications"])
                if (ClientConfig.Instance.Popup.GetShowProperty(PopupMessageTypes.ReturnedTrades.ToString()))
                    InitializeReturnedTradesNotifications();
        }
    }
}
