/*
 * Builds the permission-gated WPF registry tabs (public discussions, plan templates, purchase
 * plan, analytics, offer price, customer notifications) inside the WinForms main tab control, and
 * routes grid cell clicks from those registries and from the plan grid to other registry tabs.
 * Each Initialize method creates a tab page, hosts a new WPF user control through an ElementHost,
 * selects the page, optionally renames it from a setting, keeps the control in the page's Tag and
 * subscribes it to TabChanged. Most click handlers share one sequence: cast to CellClickEventArgs,
 * clear the target's filters, store the clicked filter under its field name, refresh the
 * auto-filter row, select the target tab, then reload its data. The handlers use shared control
 * fields such as ucPlan, ucCompetition or ucCoopCompTemplates; the Initialize methods here assign
 * their fields only when the permission check passes.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Xml.XPath;

using DevExpress.Xpf.Docking;

using Velvotra.Mail;
using Velvotra.Messages;
using Velvotra.Security;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Client.Operator.WPF.PurchasePlan;
using System.Windows.Forms.Integration;
using Velvotra.Client.Operator.WPF.CoopCompTemplate;
using Velvotra.Client.Operator.WPF.AnalyticsReestr;
using Velvotra.Client.Operator.WPF.OfferPrice;
using Velvotra.Client.Operator.WPF.CustomerNotifications;
using Velvotra.Client.Operator.WPF.PublicDiscussions;

namespace Velvotra.Client.Operator
{
    using Common = Velvotra.Common; // inside the namespace: Common.X means Velvotra.Common, not Velvotra.Client.Common
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Chooses between the ZMO competition list and the plain competition list for a clicked
        /// competition cell, then applies the click's filter there. The ZMO list wins when the ZMO
        /// directory permission is granted and the competition type (from the selected row or the
        /// CompType filter) is ZMOPlan or PZP1, or whenever the IsZMO filter is checked, even
        /// without that permission. Otherwise the plain list is used if its permission is granted;
        /// with neither, nothing happens.
        /// </summary>
        private void GotoTabForCompetitionType(object sender, EventArgs e)
        {
            // The row currently selected in the sending control's dgMain grid; it supplies the
            // compType column when that column exists.
            var dataRowView = ((sender as Velvotra.Common.WPF.Tools.InternalControls.CustomUserControl).dgMain).SelectedItem as DataRowView;
            // Any other EventArgs type makes the cast yield null, and the handler then does
            // nothing.
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                // First matching entry only; both values become null when ListFilterData is null
                // or has no entry with that field name.
                var compType = eventArgs.ListFilterData?.Where(x => x.FieldName == "CompType")?.FirstOrDefault()?.TextValue;
                // isZmo is nullable here, so the later comparison with true treats a missing entry
                // the same as an unchecked one.
                var isZmo = eventArgs.ListFilterData?.Where(x => x.FieldName == "IsZMO")?.FirstOrDefault()?.IsChecked;

                // The comparison is textual: the column value or the filter text must equal the
                // enum's integer written with the "D" format, so a stored value of, say, "3"
                // matches only a member whose integer value is 3. The column check runs first and
                // the CompType filter checks are alternatives to it, not a fallback after it
                // fails.
                if ((PermissionSet.LocalPermissions["ZMOCompetition", "UseCompetitionsDirectoryWPF"] 
                    && ((dataRowView.Row?.Table?.Columns?.Contains("compType") == true
                    && (dataRowView["compType"].ToString() == ((int)Common.Constants.CompetitionType.ZMOPlan).ToString("D")
                    || dataRowView["compType"].ToString() == ((int)Common.Constants.CompetitionType.PZP1).ToString("D")))
                    || compType == ((int)Common.Constants.CompetitionType.ZMOPlan).ToString("D")
                    || compType == ((int)Common.Constants.CompetitionType.PZP1).ToString("D"))) || isZmo == true)
                {
                    // Clearing first means the target list ends up filtered by the clicked value
                    // alone, with any filter left from earlier navigation discarded.
                    ucZMOCompetition.ClearFilter();
                    // The indexer assignment adds or replaces the entry keyed by the field name,
                    // so a repeated click on the same field overwrites rather than duplicates.
                    ucZMOCompetition.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                    ucZMOCompetition.RefreshAutoFilterRowValues();
                    // The tab is looked up by its name constant, so the page must have been added
                    // to mainTabControl under that name for the selection to land on it.
                    mainTabControl.SelectTab(_ZMOCOMPETITION_LIST_TAB_NAME_WPF);
                    ucZMOCompetition.RefreshData();
                }
                else if (PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"])
                {
                    ucCompetition.ClearFilter();
                    ucCompetition.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                    ucCompetition.RefreshAutoFilterRowValues();
                    mainTabControl.SelectTab(_COMPETITION_LIST_TAB_NAME_WPF);
                    ucCompetition.RefreshData();
                }
            }
        }
        /// <summary>
        /// Plan grid competition clicks use the same ZMO-or-plain routing as offer price
        /// competition clicks.
        /// </summary>
        private void UcPlan_CompetitionCellClick(object sender, EventArgs e)
        {
            GotoTabForCompetitionType(sender, e);
        }

        /// <summary>
        /// Prefers the WPF contract qualifiers tab; the older contract register is used only when
        /// the qualifiers permission is missing and the register permission is granted.
        /// </summary>
        private void UcPlan_DogovorCellClick(object sender, EventArgs e)
        {
            // WPF для ключа "UseDogovorQualifiers" 
            if (PermissionSet.LocalPermissions["Dogovor", "UseDogovorQualifiers"])
            {
                var eventArgs = e as CellClickEventArgs;
                if (eventArgs is not null)
                {
                    // Switches the qualifiers control to its contracts view before the filter is
                    // applied, so the filter targets that view.
                    ucDogovorQualifiers.ToDogovors();
                    ucDogovorQualifiers.ClearFilter();
                    ucDogovorQualifiers.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                    ucDogovorQualifiers.RefreshAutoFilterRowValues();
                    mainTabControl.SelectTab(_DOGOVOR_QUALIFIERS_TAB_PAGE);
                    ucDogovorQualifiers.RefreshData();
                }
            }
            else if (PermissionSet.LocalPermissions["Dogovor", "UseDogovorRegister"])
            {
                var eventArgs = e as CellClickEventArgs;
                if (eventArgs is not null)
                {
                    // The register path filters by plan position id instead of the filter
                    // dictionary; int.Parse throws on text that is not an integer, and a TextValue
                    // of "42" sets PlanPosId to 42.
                    dogovorList.PlanPosId = int.Parse(eventArgs.FilterData.TextValue);
                    // Selects the page through the TabPages indexer by name rather than SelectTab,
                    // and no explicit refresh call follows here.
                    mainTabControl.SelectedTab = mainTabControl.TabPages[_DOGOVOR_LIST_TAB_PAGE];
                }
            }
        }

        /// <summary>
        /// Opens the purchase plan tab filtered by the clicked plan cell's value.
        /// </summary>
        private void UcPlan_PurchasePlanCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucPurchasePlan.ClearFilter();
                ucPurchasePlan.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucPurchasePlan.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_PURCHASEPLAN_TAB_PAGE);
                ucPurchasePlan.RefreshData();
            }
        }

        /// <summary>
        /// Adds the public discussions tab only when its permission is granted and wires its
        /// competition and plan cell clicks to the handlers below.
        /// </summary>
        internal void InitializePublicDiscussionsTab()
        {
            if (PermissionSet.LocalPermissions["PublicDiscussion", "UsePublicDiscussions"])
            {
                var tabPage = new TabPage("Реестр общественных обсуждений")
                {
                    Name = _PUBLIC_DISCUSSIONS_TAB_PAGE,
                    TabIndex = 6
                };

                // The control is kept in the UCPublicDiscussions field so the form can reach it
                // after this method returns.
                UCPublicDiscussions = new UC_PublicDiscussions();
                // ElementHost lets the WPF control sit inside the WinForms tab page; Fill docking
                // makes it cover the whole page.
                var host = new ElementHost
                {
                    Dock = DockStyle.Fill,
                    Location = new System.Drawing.Point(0, 0),
                    Child = UCPublicDiscussions
                };
                tabPage.Controls.Add(host);
                mainTabControl.Controls.Add(tabPage);
                // Adding the page also selects it, so the tab initialized last ends up as the
                // active one.
                mainTabControl.SelectedTab = tabPage;

                UCPublicDiscussions.PublicDiscussionCompetitionCellClick += new System.EventHandler(UCPublicDiscussionsCompetitionCellClick);
                UCPublicDiscussions.PublicDiscussionPlanCellClick += new System.EventHandler(UCPublicDiscussionsPlanCellClick);

                // A non-null settings row overrides the built-in Russian caption with its
                // ParametrValue; without that setting the default caption stays.
                var settings = Common.Settings.Find("PublicDiscussionsName");
                if (settings != null)
                {
                    tabPage.Text = settings["ParametrValue"].ToString();
                }

                // The Tag holds the hosted control so code handling a tab page can reach the
                // control without knowing which field holds it.
                tabPage.Tag = UCPublicDiscussions;
                // The control's MainFormTabChanged is subscribed to the form's TabChanged event
                // and is not unsubscribed in this code.
                TabChanged += UCPublicDiscussions.MainFormTabChanged;
            }
        }

        /// <summary>
        /// Always routes to the plain competition list; unlike GotoTabForCompetitionType it does
        /// not check for ZMO types.
        /// </summary>
        private void UCPublicDiscussionsCompetitionCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucCompetition.ClearFilter();
                ucCompetition.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucCompetition.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_COMPETITION_LIST_TAB_NAME_WPF);
                ucCompetition.RefreshData();
            }
        }

        /// <summary>
        /// Opens the plan tab filtered by the clicked public discussion's plan value.
        /// </summary>
        private void UCPublicDiscussionsPlanCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucPlan.ClearFilter();
                ucPlan.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucPlan.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_PLAN_TAB_NAME_WPF);
                ucPlan.RefreshData();
            }
        }

        /// <summary>
        /// Shared builder for the cooperative purchase template registry and the standard purchase
        /// registry; the flag selects the permission, default caption, settings key and the mode
        /// passed to the control. It returns the new control, or null when the matching permission
        /// is missing, in which case no tab is added.
        /// </summary>
        internal UC_CoopCompTemplates InitializePlanTemplatesTab(bool isCooperativeCompetiton, string tabName)
        {
            if (((isCooperativeCompetiton) && PermissionSet.LocalPermissions["CoopCompTemplate", "UseCoopCompTemplate"])
                || ((!isCooperativeCompetiton) && PermissionSet.LocalPermissions["StandardTemplate", "UseStandardTemplate"]))
            {
                // The page takes its name from the caller, which lets the two registries coexist
                // as separate tabs while using the same control type.
                var tabPage = new TabPage(isCooperativeCompetiton ? "Реестр шаблонов для совместных закупок" : "Реестр типовых закупок")
                {
                    Name = tabName,
                    TabIndex = 1
                };

                // The boolean given to the constructor puts the control in cooperative or standard
                // mode.
                var ucCoopCompTemplates = new UC_CoopCompTemplates(isCooperativeCompetiton);
                var host = new ElementHost{
                    Dock = DockStyle.Fill,
                    Location = new System.Drawing.Point(0, 0),
                    Child = ucCoopCompTemplates
                };
                tabPage.Controls.Add(host);
                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;

                // Different settings keys let each registry be renamed independently, e.g.
                // CoopCompTemplatesName for the cooperative one.
                var settings = Settings.Find(isCooperativeCompetiton ? "CoopCompTemplatesName" : "StandardTemplatesName");
                if (settings != null)
                {
                    tabPage.Text = settings["ParametrValue"].ToString();
                }

                tabPage.Tag = ucCoopCompTemplates;
                TabChanged += ucCoopCompTemplates.MainFormTabChanged;

                // Both registries get the same five navigation handlers, so clicks from either one
                // route to the same target tabs.
                ucCoopCompTemplates.CoopCompTemplatePlanCellClick += new System.EventHandler(UcCoopCompTemplate_PlanCellClick);
                ucCoopCompTemplates.CoopCompTemplateOrderCellClick += new System.EventHandler(UcCoopCompTemplate_OrderCellClick);
                ucCoopCompTemplates.CoopCompTemplatePreliminaryOrderCellClick += new System.EventHandler(UcCoopCompTemplate_PreliminaryOrderCellClick);
                ucCoopCompTemplates.CoopCompTemplatePurchasePlanCellClick += new System.EventHandler(UcCoopCompTemplate_PurchasePlanCellClick);
                ucCoopCompTemplates.CoopCompTemplateCustomerNotificationCellClick += new System.EventHandler(UcCoopCompTemplate_CustomerNotificationCellClick);

                // The caller stores this return value in a field; the handlers reach the control
                // only through that field.
                return ucCoopCompTemplates;
            }
            return null;
        }

        internal void InitializeCoopCompTemplatesTab()
        {
            // The field becomes null when the cooperative template permission is missing, because
            // the builder returns null.
            ucCoopCompTemplates = InitializePlanTemplatesTab(true, _COOPCOMPTEMPLATES_TAB_PAGE);
        }

        /// <summary>
        /// Same as the cooperative case, with the standard template permission and page name.
        /// </summary>
        internal void InitializeStandardTemplateTab()
        {
            ucStandardTemplates = InitializePlanTemplatesTab(false, _STANDARDTEMPLATES_TAB_PAGE);
        }

        /// <summary>
        /// Opens the cooperative template tab filtered by the clicked value; it always targets the
        /// cooperative registry, never the standard one.
        /// </summary>
        private void CoopCompTemplateLinkClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucCoopCompTemplates.ClearFilter();
                ucCoopCompTemplates.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucCoopCompTemplates.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_COOPCOMPTEMPLATES_TAB_PAGE);
                ucCoopCompTemplates.RefreshData();
            }
        }

        /// <summary>
        /// Opens the plan tab filtered by a template's plan value.
        /// </summary>
        private void UcCoopCompTemplate_PlanCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucPlan.ClearFilter();
                ucPlan.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucPlan.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_PLAN_TAB_NAME_WPF);
                ucPlan.RefreshData();
            }
        }

        /// <summary>
        /// Opens the customer notifications tab filtered by the clicked template's notification
        /// value.
        /// </summary>
        private void UcCoopCompTemplate_CustomerNotificationCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucCustomerNotifications.ClearFilter();
                ucCustomerNotifications.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucCustomerNotifications.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_CUSTOMER_NOTIFICATIONS_TAB_PAGE);
                ucCustomerNotifications.RefreshData();
            }
        }

        /// <summary>
        /// Opens the purchase plan tab filtered by the clicked template value.
        /// </summary>
        private void UcCoopCompTemplate_PurchasePlanCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucPurchasePlan.ClearFilter();
                ucPurchasePlan.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucPurchasePlan.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_PURCHASEPLAN_TAB_PAGE);
                ucPurchasePlan.RefreshData();
            }
        }

        /// <summary>
        /// Opens the order list filtered by the clicked template's order value.
        /// </summary>
        private void UcCoopCompTemplate_OrderCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucOrders.ClearFilter();
                ucOrders.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucOrders.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_ORDER_LIST_TAB_NAME_WPF);
                ucOrders.RefreshData();
            }
        }

        /// <summary>
        /// Opens the preliminary order tab filtered by the clicked template value.
        /// </summary>
        private void UcCoopCompTemplate_PreliminaryOrderCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucPreliminaryOrder.ClearFilter();
                ucPreliminaryOrder.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucPreliminaryOrder.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_PRELIMINARY_ORDER_TAB_PAGE);
                ucPreliminaryOrder.RefreshData();
            }
        }

        /// <summary>
        /// Adds the purchase plan tab when its permission is granted and wires clicks on its plan,
        /// limits and template cells to the handlers below.
        /// </summary>
        internal void InitializePurchasePlanTab()
        {
            if (PermissionSet.LocalPermissions["PurchasePlan", "UsePurchasePlan"])
            {
                var tabPage = new TabPage("План закупок")
                {
                    Name = _PURCHASEPLAN_TAB_PAGE,
                    TabIndex = 1
                };

                ucPurchasePlan = new UC_PurchasePlan();
                var host = new ElementHost{
                    Dock = DockStyle.Fill,
                    Location = new System.Drawing.Point(0, 0),
                    Child = ucPurchasePlan
                };

                // Handlers are attached before the host is added to the page; each is subscribed
                // once for each call of this method.
                ucPurchasePlan.PurchasePlanPlanCellClick += new System.EventHandler(UcPurchasePlan_PlanCellClick);
                ucPurchasePlan.PurchasePlanLimitsCellClick += new System.EventHandler(UcPurchasePlan_LimitsCellClick);
                ucPurchasePlan.PurchasePlanCoopCompTemplateCellClick += new System.EventHandler(UcPurchasePlan_CoopCompTemplateCellClick);

                tabPage.Controls.Add(host);
                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;

                var settings = Settings.Find("PurchasePlan_Name");
                if (settings != null)
                {
                    tabPage.Text = settings["ParametrValue"].ToString();
                }

                tabPage.Tag = ucPurchasePlan;
                TabChanged += ucPurchasePlan.MainFormTabChanged;
            }
        }

        /// <summary>
        /// Chooses which template registry to open for a purchase plan row.
        /// </summary>
        private void UcPurchasePlan_CoopCompTemplateCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                var ucPurchasePlanCoopCompTemplate = ucCoopCompTemplates;
                var tabName = _COOPCOMPTEMPLATES_TAB_PAGE;
                // The cooperative registry is the default; the standard one is chosen only when
                // its permission is granted and TextValueEx is exactly "0". For example,
                // TextValueEx "1" or an empty string opens the cooperative tab, and "0" without
                // the standard permission also opens the cooperative tab.
                if (PermissionSet.LocalPermissions["StandardTemplate", "UseStandardTemplate"] && eventArgs.FilterData.TextValueEx == "0")
                {
                    tabName = _STANDARDTEMPLATES_TAB_PAGE;
                    ucPurchasePlanCoopCompTemplate = ucStandardTemplates;
                }
                
                // The control and the tab name are switched together, so the filter always lands
                // on the registry that is then shown.
                ucPurchasePlanCoopCompTemplate.ClearFilter();
                ucPurchasePlanCoopCompTemplate.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucPurchasePlanCoopCompTemplate.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(tabName);
                ucPurchasePlanCoopCompTemplate.RefreshData();
            }
        }

        /// <summary>
        /// Opens the plan tab filtered by the clicked purchase plan value.
        /// </summary>
        private void UcPurchasePlan_PlanCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucPlan.ClearFilter();
                ucPlan.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucPlan.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_PLAN_TAB_NAME_WPF);
                ucPlan.RefreshData();
            }
        }

        /// <summary>
        /// Opens the limits list with a rebuilt filter set; unlike most handlers it can apply
        /// several filters from one click.
        /// </summary>
        private void UcPurchasePlan_LimitsCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucLimits.ClearFilter();
                // Date and year filters are created after ClearFilter and before the click
                // filters, so a click filter with the same field name replaces the created one.
                ucLimits.CreateDateFilter();
                ucLimits.CreateYearFilter();

                // A non-empty ListFilterData replaces the single FilterData entirely; each entry
                // is stored by field name, so of two entries with the same name the later one
                // wins.
                if (eventArgs.ListFilterData is not null && eventArgs.ListFilterData.Any())
                {
                    foreach (var filter in eventArgs.ListFilterData)
                    {
                        ucLimits.FilterDictionary[filter.FieldName] = filter;
                    }
                }
                else
                {
                    // Used when the list is null or empty, giving the usual single-filter
                    // behaviour.
                    ucLimits.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                }

                ucLimits.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_LIMITS_LIST_TAB_NAME_WPF);
                ucLimits.RefreshData();
            }
        }

        /// <summary>
        /// Besides the permission, this tab exists only when SystemUUID reports IsValvatra or
        /// IsZenmerioTender. Otherwise none of the analytics handlers are attached.
        /// </summary>
        internal void InitializeAnalyticsTab()
        {
            // Both conditions must hold: without the permission the tab is skipped even on the
            // listed systems.
            if (PermissionSet.LocalPermissions["Analytics", "UseAnalyticsReestr"] && (SystemUUID.IsValvatra || SystemUUID.IsZenmerioTender))
            {
                var tabPage = new TabPage("Аналитика")
                {
                    Name = _ANALYTICS_TAB_PAGE,
                    TabIndex = 1
                };

                ucAnalyticsReestr = new UC_AnalyticsReestr();

                // Nine events are wired to seven handlers: the full and plain purchase plan sums
                // share one handler, as do the contract sum and contract payment sum.
                ucAnalyticsReestr.OrderSummCellClick += new System.EventHandler(ucAnalyticsReestr_OrderSummCellClick);
                ucAnalyticsReestr.CompSummCellClick += new System.EventHandler(ucAnalyticsReestr_CompSummCellClick);
                ucAnalyticsReestr.DogovorSummCellClick += new System.EventHandler(ucAnalyticsReestr_DogovorSummCellClick);
                ucAnalyticsReestr.PlanSummCellClick += new System.EventHandler(ucAnalyticsReestr_PlanSummCellClick);
                ucAnalyticsReestr.PurchasePlanSummCellClick += new EventHandler(UcAnalyticsReestr_PurchasePlanSummCellClick);
                ucAnalyticsReestr.PurchasePlanFullSummCellClick += UcAnalyticsReestr_PurchasePlanSummCellClick;
                ucAnalyticsReestr.ContractSummCellClick += new System.EventHandler(ucAnalyticsReestr_ContractSummCellClick);
                ucAnalyticsReestr.ContractPaymentSumCellClick += new System.EventHandler(ucAnalyticsReestr_ContractSummCellClick);
                ucAnalyticsReestr.LimitSummCellClick += new System.EventHandler(ucAnalyticsReestr_LimitSummCellClick);

                var host = new ElementHost{
                    Dock = DockStyle.Fill,
                    Location = new System.Drawing.Point(0, 0),
                    Child = ucAnalyticsReestr
                };

                tabPage.Controls.Add(host);
                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;

                var settings = Settings.Find("AnalyticsReestr_Name");
                if (settings != null)
                {
                    tabPage.Text = settings["ParametrValue"].ToString();
                }

                tabPage.Tag = ucAnalyticsReestr;
                TabChanged += ucAnalyticsReestr.MainFormTabChanged;
            }
        }

        /// <summary>
        /// Opens the purchase plan tab for both purchase plan sum columns of the analytics
        /// registry.
        /// </summary>
        private void UcAnalyticsReestr_PurchasePlanSummCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucPurchasePlan.ClearFilter();
                ucPurchasePlan.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucPurchasePlan.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_PURCHASEPLAN_TAB_PAGE);
                ucPurchasePlan.RefreshData();
            }
        }

        private void ucAnalyticsReestr_DogovorSummCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucDogovorQualifiers.ClearFilter();
                foreach(var filterData in eventArgs.ListFilterData)
                {
                    ucDogovorQualifiers.FilterDictionary[filterData.FieldName] = filterData;
                }
                ucDogovorQualifiers.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucDogovorQualifiers.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_DOGOVOR_QUALIFIERS_TAB_PAGE);
                ucDogovorQualifiers.RefreshData();
            }
        }

        /// <summary>
        /// Opens the plan tab filtered by the clicked analytics plan sum.
        /// </summary>
        private void ucAnalyticsReestr_PlanSummCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucPlan.ClearFilter();
                ucPlan.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucPlan.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_PLAN_TAB_NAME_WPF);
                ucPlan.RefreshData();
            }
        }

        /// <summary>
        /// Routes directly to the plain competition list, with no ZMO type check.
        /// </summary>
        private void ucAnalyticsReestr_CompSummCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucCompetition.ClearFilter();
                ucCompetition.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucCompetition.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_COMPETITION_LIST_TAB_NAME_WPF);
                ucCompetition.RefreshData();
            }
        }

        /// <summary>
        /// Opens the order list filtered by the clicked analytics order sum.
        /// </summary>
        private void ucAnalyticsReestr_OrderSummCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucOrders.ClearFilter();
                ucOrders.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucOrders.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_ORDER_LIST_TAB_NAME_WPF);
                ucOrders.RefreshData();
            }
        }

        /// <summary>
        /// Serves both contract sum columns and opens the WPF contracts directory with the clicked
        /// filter.
        /// </summary>
        private void ucAnalyticsReestr_ContractSummCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucContractsDirectory.ClearFilter();
                ucContractsDirectory.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucContractsDirectory.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_CONTRACT_TAB_PAGE_WPF);
                ucContractsDirectory.RefreshData();
            }
        }

        /// <summary>
        /// Applies only the clicked filter; the date and year filters created in the purchase plan
        /// limits handler are not created here.
        /// </summary>
        private void ucAnalyticsReestr_LimitSummCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucLimits.ClearFilter();
                ucLimits.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucLimits.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_LIMITS_LIST_TAB_NAME_WPF);
                ucLimits.RefreshData();
            }
        }

        /// <summary>
        /// Adds the offer price tab when its permission is granted and wires its contract and
        /// competition cell clicks.
        /// </summary>
        internal void InitializeOfferPriceTab()
        {
            if (PermissionSet.LocalPermissions["OfferPrice", "UseOfferPriceReestr"])
            {
                var tabPage = new TabPage("Отбор предложений")
                {
                    Name = _OFFER_PRICE_TAB_PAGE,
                    TabIndex = 1
                };

                ucOfferPrice = new UC_OfferPrice();

                ucOfferPrice.OfferPriceDogovorCellClick += new System.EventHandler(ucOfferPrice_DogovorCellClick);
                ucOfferPrice.OfferPriceCompetitionCellClick += new System.EventHandler(ucOfferPrice_CompetitionCellClick);

                var host = new ElementHost{
                    Dock = DockStyle.Fill,
                    Location = new System.Drawing.Point(0, 0),
                    Child = ucOfferPrice
                };

                tabPage.Controls.Add(host);
                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;

                var settings = Settings.Find("OfferPrice_Name");
                if (settings != null)
                {
                    tabPage.Text = settings["ParametrValue"].ToString();
                }

                tabPage.Tag = ucOfferPrice;
                TabChanged += ucOfferPrice.MainFormTabChanged;
            }
        }

        private void ucOfferPrice_DogovorCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucDogovorQualifiers.ToDogovors();
                ucDogovorQualifiers.ClearFilter();
                ucDogovorQualifiers.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucDogovorQualifiers.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_DOGOVOR_QUALIFIERS_TAB_PAGE);
                ucDogovorQualifiers.RefreshData();
            }
        }

        /// <summary>
        /// Competition clicks from offer price use the same ZMO-or-plain routing as plan
        /// competition clicks.
        /// </summary>
        private void ucOfferPrice_CompetitionCellClick(object sender, EventArgs e)
        {
            GotoTabForCompetitionType(sender, e);
        }

        /// <summary>
        /// Adds the customer notifications tab when its permission is granted; its only navigation
        /// link leads to the cooperative template registry.
        /// </summary>
        internal void InitializeCustomerNotificationsTab()
        {
            if (PermissionSet.LocalPermissions["CustomerNotifications", "UseCustomerNotifications"])
            {
                var tabPage = new TabPage("Уведомления заказчиков")
                {
                    Name = _CUSTOMER_NOTIFICATIONS_TAB_PAGE,
                    TabIndex = 1
                };

                ucCustomerNotifications = new UC_CustomerNotifications();
                var host = new ElementHost{
                    Dock = DockStyle.Fill,
                    Location = new System.Drawing.Point(0, 0),
                    Child = ucCustomerNotifications
                };
                tabPage.Controls.Add(host);
                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;

                var settings = Settings.Find("CustomerNotifications_Name");
                if (settings != null)
                {
                    tabPage.Text = settings["ParametrValue"].ToString();
                }

                tabPage.Tag = ucCustomerNotifications;
                TabChanged += ucCustomerNotifications.MainFormTabChanged;

                // This handler is subscribed after the Tag and TabChanged wiring, the reverse of
                // the order used in the purchase plan and analytics tabs.
                ucCustomerNotifications.CustomerNotificationCoopCompTemplateCellClick += new EventHandler(UcCustomerNotification_CoopCompTemplateCellClick);
            }
        }

        /// <summary>
        /// Always targets the cooperative template registry, never the standard one, regardless of
        /// the standard template permission.
        /// </summary>
        private void UcCustomerNotification_CoopCompTemplateCellClick(object sender, EventArgs e)
        {
            var eventArgs = e as CellClickEventArgs;
            if (eventArgs is not null)
            {
                ucCoopCompTemplates.ClearFilter();
                ucCoopCompTemplates.FilterDictionary[eventArgs.FilterData.FieldName] = eventArgs.FilterData;
                ucCoopCompTemplates.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_COOPCOMPTEMPLATES_TAB_PAGE);
                ucCoopCompTemplates.RefreshData();
            }
        }
    }
}
