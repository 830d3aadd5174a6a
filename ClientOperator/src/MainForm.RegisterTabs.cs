using System;
using System.Linq;
using System.Windows.Forms;

namespace Velvotra.Client.Operator//Клиент для сотрудника отдела закупки
{
    using Common = Velvotra.Common; // inside the namespace: Common.X means Velvotra.Common, not Velvotra.Client.Common
    public partial class MainForm : Form
    {
        /// <summary>
        /// Adds the customer reports register only when the user holds the
        /// UseCustomerReportsDirectory right. Without that right no page is added and
        /// ucCustomerReports is not assigned here.
        /// </summary>
        internal void InitializeCustomerReportsTab()
        {
            if (Security.PermissionSet.LocalPermissions["CustomerReports", "UseCustomerReportsDirectory"])
            {
                   TabPage tabPage = new TabPage("Реестр отчетов заказчиков")
                    {
                        Location = new System.Drawing.Point(4, 23),
                        Name = _CUSTOMER_REPORTS_PAGE,
                        Size = new System.Drawing.Size(768, 605),
                        TabIndex = 16
                    };

                    ucCustomerReports = new WPF.UC_CustomerReports { MainForm = this };
                    System.Windows.Forms.Integration.ElementHost host = new System.Windows.Forms.Integration.ElementHost
                    {
                        Dock = System.Windows.Forms.DockStyle.Fill,
                        Location = new System.Drawing.Point(0, 0),
                        Child = ucCustomerReports
                    };
                    tabPage.Controls.Add(host);

                    mainTabControl.Controls.Add(tabPage);
                    // Each initializer that sets SelectedTab makes its own page current. Of those
                    // that run, the last one leaves its page selected.
                    mainTabControl.SelectedTab = tabPage;
                    // Tag holds the hosted WPF control, so code that has only the TabPage can
                    // reach the register inside it.
                    tabPage.Tag = ucCustomerReports;
                    this.TabChanged += ucCustomerReports.MainFormTabChanged;
            }
        }

        /// <summary>
        /// Cell clicks in the ZMO register reuse the plan, dogovor and order jump handlers of the
        /// competitions register. A change to those handlers affects both registers.
        /// </summary>
        internal void InitializeZMOCompetitionListWpfTab()
        {
            if (Security.PermissionSet.LocalPermissions["ZMOCompetition", "UseCompetitionsDirectoryWPF"])
            {
                    TabPage tabPage = new TabPage("Реестр ЗМО")
                    {
                        Name = _ZMOCOMPETITION_LIST_TAB_NAME_WPF,
                        Location = new System.Drawing.Point(4, 23),
                        Size = new System.Drawing.Size(768, 605),
                        TabIndex = 4
                    };

                ucZMOCompetition = new WPF.Competitions.UC_ZMOCompetitions { MainForm = this };
                ucZMOCompetition.PlanCellClick += uC_CompetitionsWPF_CompetitionPlanSelect;
                ucZMOCompetition.DogovorCellClick += uC_CompetitionsWPF_CompetitionDogovorSelect;
				ucZMOCompetition.CompetitionOrderCellClick += uC_CompetitionsWPF_CompOrderSelect;
                ucZMOCompetition.ZMOTicketClick += TicketCreate_Click;

                    System.Windows.Forms.Integration.ElementHost host = new System.Windows.Forms.Integration.ElementHost
                    {
                        Dock = System.Windows.Forms.DockStyle.Fill,
                        Location = new System.Drawing.Point(0, 0),
                        Child = ucZMOCompetition
                    };
                    tabPage.Controls.Add(host);

                    mainTabControl.Controls.Add(tabPage);
                    mainTabControl.SelectedTab = tabPage;

                    // The caption from settings is applied after the page is already added. If the
                    // "ZMODirectoryName" row is missing, the default caption stays.
                    System.Data.DataRow raw = Common.Settings.Find("ZMODirectoryName");
                    if (raw != null)
                    {
                        tabPage.Text = raw["ParametrValue"].ToString();
                    }
                    tabPage.Tag = ucZMOCompetition;
                    TabChanged += ucZMOCompetition.MainFormTabChanged;
                
            }
        }
        /// <summary>
        /// ucCompetition is assigned only here. The competition jumps and the project callback in
        /// InitializeContractProjectsTab need this to have run first.
        /// </summary>
        internal void InitializeCompetitionListWpfTab()
        {
			if (Security.PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"])
            {
                     TabPage tabPage = new TabPage("Реестр торгов")
                    {
                        Location = new System.Drawing.Point(4, 23),
                        Name = _COMPETITION_LIST_TAB_NAME_WPF,
                        Size = new System.Drawing.Size(768, 605),
                        TabIndex = 4
                    };

                    ucCompetition = new WPF.Competitions.UC_Competitions { MainForm = this };
                    ucCompetition.CompetitionDocumentsCellClick += uC_CompetitionsWPF_CompDocumentsSelect;
                    ucCompetition.CompetitionOrderCellClick += uC_CompetitionsWPF_CompOrderSelect;
                    ucCompetition.CompetitionContractCellClick += uC_CompetitionsWPF_CompetitionContractSelect;
                    ucCompetition.CompetitionPlanCellClick += uC_CompetitionsWPF_CompetitionPlanSelect;
                    ucCompetition.CompetitionDogovorCellClick += uC_CompetitionsWPF_CompetitionDogovorSelect;
                    ucCompetition.CompetitionComplainsCellClick += uC_CompetitionsWPF_CompetitionComplainsSelect;

                    System.Windows.Forms.Integration.ElementHost host = new System.Windows.Forms.Integration.ElementHost
                    {
                        Dock = System.Windows.Forms.DockStyle.Fill,
                        Location = new System.Drawing.Point(0, 0),
                        Child = ucCompetition
                    };
                    tabPage.Controls.Add(host);

                    mainTabControl.Controls.Add(tabPage);
                    mainTabControl.SelectedTab = tabPage;

                    // If the "CompetitionsDirectoryName" row is missing, the page keeps its
                    // default caption.
                    System.Data.DataRow raw = Common.Settings.Find("CompetitionsDirectoryName");
                    if (raw != null)
                    {
                        tabPage.Text = raw["ParametrValue"].ToString();
                    }
                    tabPage.Tag = ucCompetition;
                    TabChanged += ucCompetition.MainFormTabChanged;
                
            }
        }
        /// <summary>
        /// All jump handlers follow one order. Events that are not CellClickEventArgs are ignored.
        /// ClearFilter drops old filters, so only the clicked cell's filter is active. The entry is
        /// keyed by FieldName and replaces any earlier one for that field. The filter row and tab
        /// are updated before RefreshData runs with the new filter. The target control must already
        /// have been created by its own initializer.
        /// </summary>
        private void uC_CompetitionsWPF_CompDocumentsSelect(object sender, System.EventArgs e)
        {
            if (e is Common.WPF.Tools.CellClickEventArgs)
            {
                var eventData = e as Common.WPF.Tools.CellClickEventArgs;
                _ucCompetitionDocuments.ClearFilter();
                _ucCompetitionDocuments.FilterDictionary[eventData.FilterData.FieldName] = eventData.FilterData;
                _ucCompetitionDocuments.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_COMPETITION_DOCUMENT_DIR_WPF_TAB_NAME);
                _ucCompetitionDocuments.RefreshData();
            }
        }
		
        private void uC_CompetitionsWPF_CompOrderSelect(object sender, System.EventArgs e)
        {
            if (e is Common.WPF.Tools.CellClickEventArgs)
            {
                var eventData = e as Common.WPF.Tools.CellClickEventArgs;
                ucOrders.ClearFilter();
                ucOrders.FilterDictionary[eventData.FilterData.FieldName] = eventData.FilterData;
                ucOrders.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_ORDER_LIST_TAB_NAME_WPF);
                ucOrders.RefreshData();
            }
        }

        private void uC_CompetitionsWPF_ComplainsSelect(object sender, System.EventArgs e)
        {
            if (e is Common.WPF.Tools.CellClickEventArgs)
            {
                var eventData = e as Common.WPF.Tools.CellClickEventArgs;
                ucOrders.ClearFilter();
                ucOrders.FilterDictionary[eventData.FilterData.FieldName] = eventData.FilterData;
                ucOrders.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_COMPETITION_LIST_TAB_NAME_WPF);
                ucOrders.RefreshData();
            }
        }

        /// <summary>
        /// ucContractsDirectory and its tab exist only under this same right (see
        /// InitializeContractsDirectoryWPFTab). Without the right, the click is dropped before the
        /// target is touched.
        /// </summary>
        private void uC_CompetitionsWPF_CompetitionContractSelect(object sender, System.EventArgs e)
        {
            if (Security.PermissionSet.LocalPermissions["Contracts", "UseContractsRegisterWPF"])
            {
                if (e is Common.WPF.Tools.CellClickEventArgs)
                {
                    var eventData = e as Common.WPF.Tools.CellClickEventArgs;
                    ucContractsDirectory.ClearFilter();
                    ucContractsDirectory.FilterDictionary[eventData.FilterData.FieldName] = eventData.FilterData;
                    ucContractsDirectory.RefreshAutoFilterRowValues();
                    mainTabControl.SelectTab(_CONTRACT_TAB_PAGE_WPF);
                    ucContractsDirectory.RefreshData();
                }
            }
        }

        private void uC_CompetitionsWPF_CompetitionPlanSelect(object sender, System.EventArgs e)
        {
            if (e is Common.WPF.Tools.CellClickEventArgs)
            {
                var eventData = e as Common.WPF.Tools.CellClickEventArgs;
                ucPlan.ClearFilter();
                ucPlan.FilterDictionary[eventData.FilterData.FieldName] = eventData.FilterData;
                ucPlan.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_PLAN_TAB_NAME_WPF);
                ucPlan.RefreshData();
            }
        }

        private void uC_CompetitionsWPF_CompetitionDogovorSelect(object sender, System.EventArgs e)
        {
            if (e is Common.WPF.Tools.CellClickEventArgs)
            {
                var eventData = e as Common.WPF.Tools.CellClickEventArgs;
                ucDogovorQualifiers.ToDogovors();
                ucDogovorQualifiers.ClearFilter();
                ucDogovorQualifiers.FilterDictionary[eventData.FilterData.FieldName] = eventData.FilterData;
                ucDogovorQualifiers.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_DOGOVOR_QUALIFIERS_TAB_PAGE);
                ucDogovorQualifiers.RefreshData();
            }
        }

        private void uC_CompetitionsWPF_CompetitionComplainsSelect(object sender, System.EventArgs e)
        {
            if (e is Common.WPF.Tools.CellClickEventArgs)
            {
                var eventData = e as Common.WPF.Tools.CellClickEventArgs;
                ucComplains.ClearFilter();
                ucComplains.FilterDictionary[eventData.FilterData.FieldName] = eventData.FilterData;
                ucComplains.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_COMPLAINS_LIST_TAB_NAME_WPF);
                ucComplains.RefreshData();
            }
        }

        internal void InitializeDocTemplatesTab()
        {           
        }

        /// <summary>
        /// This page needs both the QuotationQueryOffersInSystem parameter and the
        /// UseOffersDirectory right; either one alone adds nothing. Unlike the WPF registers, the
        /// page is not selected when it is created.
        /// </summary>
        internal void  InitializeQuotationQueriesTab()
        {
            if (Common.Parameters.Instance["QuotationQueryOffersInSystem"] && Security.PermissionSet.LocalPermissions["QuotationQuery", "UseOffersDirectory"])
            {
                // The constructor argument sets the initial text, which the next line replaces.
                TabPage tabPage = new TabPage(_QUOTATION_QUERY_REGISTER_TAB_PAGE);
                tabPage.Text = "Реестр котировочных заявок";
                Common.QuotationQuery_UC qq = new Common.QuotationQuery_UC(Icon, true, true);
                qq.Dock = DockStyle.Fill;
                tabPage.Controls.Add(qq);
                mainTabControl.Controls.Add(tabPage);
                tabPage.Tag = qq;
                TabChanged += MainFormTabChanged;
            }
        }
        internal void InitializeOrderDocumentListTabWPF()
        {
            if (Security.PermissionSet.LocalPermissions["OrderDoc", "UseOrderDocumentsDirectory"])
            {
                TabPage tabPage = new TabPage("Реестр документов по заявкам")
                {
                    Name = _ORDER_DOCUMENTS_TAB_PAGE,
                    TabIndex = 4
                };
                ucOrderDocuments = new WPF.OrderDocuments.UC_OrderDocuments();

                System.Windows.Forms.Integration.ElementHost host = new System.Windows.Forms.Integration.ElementHost
                {
                    Dock = System.Windows.Forms.DockStyle.Fill,
                    Location = new System.Drawing.Point(0, 0),
                    Child = ucOrderDocuments
                };
                tabPage.Controls.Add(host);

                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;

                // If the "OrderDocumentsDirectoryName" row is missing, the default caption stays.
                System.Data.DataRow raw = Common.Settings.Find("OrderDocumentsDirectoryName");
                if (raw != null)
                {
                    tabPage.Text = raw["ParametrValue"].ToString();
                }
                tabPage.Tag = ucOrderDocuments;
                TabChanged += ucOrderDocuments.MainFormTabChanged;
                ucOrderDocuments.OrderDocumentOrderCellClick += UcOrderDocument_OrderCellClick;
            }
        }
        private void UcOrderDocument_OrderCellClick(object sender, System.EventArgs e)
        {
            if (e is Common.WPF.Tools.CellClickEventArgs)
            {
                var eventData = e as Common.WPF.Tools.CellClickEventArgs;
                ucOrders.ClearFilter();
                ucOrders.FilterDictionary[eventData.FilterData.FieldName] = eventData.FilterData;
                ucOrders.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_ORDER_LIST_TAB_NAME_WPF);
                ucOrders.RefreshData();
            }
        }

        /// <summary>
        /// The same constant serves as both the constructor text and the page Name. Name is what
        /// SelectTab(string) matches, while Text is replaced below.
        /// </summary>
        internal void  InitializeQuotationQueryRegisterTab()
        {
            if (Security.PermissionSet.LocalPermissions["QuotationQueryRegister","UseQuotationQueryRegister"])
            {            
                TabPage tabPage = new TabPage(_QUOTATION_QUERY_REGISTER_TAB_PAGE);
                tabPage.Text = "Реестр заявок участников";
                tabPage.Name = _QUOTATION_QUERY_REGISTER_TAB_PAGE;
                quotationQueryRegister = new QuotationQueryRegister();
                quotationQueryRegister.Dock = DockStyle.Fill;
                tabPage.Controls.Add(quotationQueryRegister);
                mainTabControl.Controls.Add(tabPage);
                quotationQueryRegister.MainForm = this;
                tabPage.Tag = quotationQueryRegister;
                TabChanged += MainFormTabChanged;
            }
        }

        /// <summary>
        /// The customer agreements page is added and selected at once. Its caption and register
        /// data arrive later, from the background worker.
        /// </summary>
        internal void InitializeCustomersAgreementsTab()
        {
            if (Security.PermissionSet.LocalCustomerAgreementsPermissions["UseCustomerAgreementsRegister"])
            {
                TabPage customersAgreementsListTabPage = new TabPage("Реестр соглашений")
                {
                    Location = new System.Drawing.Point(4, 23),
                    Name = _CUSTOMERSAGREEMENTS_TAB_PAGE,
                    Size = new System.Drawing.Size(768, 605)                   
                };
                // This control is kept only in a local variable. The completion delegate, Tag and
                // the TabChanged subscription are the only references to it.
                WPF.CustomersAgreements.UC_CustomerAgreements ucCustomerAgreements = new WPF.CustomersAgreements.UC_CustomerAgreements();
                System.Windows.Forms.Integration.ElementHost host = new System.Windows.Forms.Integration.ElementHost
                {
                    Dock = System.Windows.Forms.DockStyle.Fill,
                    Location = new System.Drawing.Point(0, 0),
                    Child = ucCustomerAgreements
                };
                customersAgreementsListTabPage.Controls.Add(host);
                mainTabControl.Controls.Add(customersAgreementsListTabPage);
                mainTabControl.SelectedTab = customersAgreementsListTabPage;                
                // The first delegate only fetches data. Every change to the page and the control
                // is made in the completion delegate.
                _backgroundWorker.UseBackgroundWorker(
                    new Action<object, System.ComponentModel.DoWorkEventArgs>((object o, System.ComponentModel.DoWorkEventArgs args) =>
                    {
                        args.Result = Common.ServerProxyCommon.Instance.GetRegistersData();
                    }),
                    new Action<object, System.ComponentModel.RunWorkerCompletedEventArgs>((object o, System.ComponentModel.RunWorkerCompletedEventArgs args) =>
                    {
                        Messages.Entities.UITableSettings.RegisterDataClass registerData;
                        // Any result that is not a RegisterDataClass array, including null, counts
                        // as no data. If several entries are named "CustomerAgreementsRegistry",
                        // the first one wins.
                        if (args.Result is Messages.Entities.UITableSettings.RegisterDataClass[] registersData)
                        {
                            registerData = registersData.FirstOrDefault(register => register.RegisterName == "CustomerAgreementsRegistry");
                        }
                        else
                            registerData = null;

                        // When no matching register is found, the page keeps "Реестр соглашений"
                        // and the control gets no register data.
                        if (registerData != null)
                        {
                            customersAgreementsListTabPage.Text = registerData.RegisterHeader;
                            // ContentControl is set before SetRegisterData and
                            // FillRegisterParameters, so the data already refers to its control
                            // when it is handed over.
                            registerData.ContentControl = ucCustomerAgreements;
                            ucCustomerAgreements.SetRegisterData(registerData);
                            ucCustomerAgreements.FillRegisterParameters();
                        }
                    })
                );
                // Tag and TabChanged are set right away, before the worker completes. The control
                // can therefore receive tab changes before its data has arrived.
                customersAgreementsListTabPage.Tag = ucCustomerAgreements;
                TabChanged += ucCustomerAgreements.MainFormTabChanged;
            }
        }

        /// <summary>
        /// ucContractsDirectory is the target of the contract jumps from the competitions and plan
        /// registers. Those jumps need this tab to have been created.
        /// </summary>
        internal void InitializeContractsDirectoryWPFTab()
        {
            if (Security.PermissionSet.LocalPermissions["Contracts", "UseContractsRegisterWPF"])
            {
                TabPage tabPage = new TabPage("Реестр контрактов")
                {
                    Location = new System.Drawing.Point(4, 23),
                    Name = _CONTRACT_TAB_PAGE_WPF,
                    Size = new System.Drawing.Size(768, 605)
                };

                ucContractsDirectory = new WPF.Contracts.UC_ContractsDirectory { MainForm = this };
                System.Windows.Forms.Integration.ElementHost host = new System.Windows.Forms.Integration.ElementHost
                {
                    Dock = System.Windows.Forms.DockStyle.Fill,
                    Location = new System.Drawing.Point(0, 0),
                    Child = ucContractsDirectory
                };
                ucContractsDirectory.ContractCompetitionCellClick += ucContractsDirectory_ContractCompetitionCellClick;
                ucContractsDirectory.ContractPlanCellClick += ucContractsDirectory_ContractPlanCellClick;
                tabPage.Controls.Add(host);

                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;

                // If the "ContractsRegisterName" row is missing, the default caption stays.
                System.Data.DataRow raw = Common.Settings.Find("ContractsRegisterName");
                if (raw != null)
                {
                    tabPage.Text = raw["ParametrValue"].ToString();
                }
                tabPage.Tag = ucContractsDirectory;
                TabChanged += ucContractsDirectory.MainFormTabChanged;                
            }
        }

        private void ucContractsDirectory_ContractPlanCellClick(object sender, System.EventArgs e)
        {
            if (e is Common.WPF.Tools.CellClickEventArgs)
            {
                var eventData = e as Common.WPF.Tools.CellClickEventArgs;
                ucPlan.ClearFilter();
                ucPlan.FilterDictionary[eventData.FilterData.FieldName] = eventData.FilterData;
                ucPlan.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_PLAN_TAB_NAME_WPF);
                ucPlan.RefreshData();
            }
        }

        private void ucContractsDirectory_ContractCompetitionCellClick(object sender, System.EventArgs e)
        {
            if (e is Common.WPF.Tools.CellClickEventArgs)
            {
                var eventData = e as Common.WPF.Tools.CellClickEventArgs;
                ucCompetition.ClearFilter();
                ucCompetition.FilterDictionary[eventData.FilterData.FieldName] = eventData.FilterData;
                ucCompetition.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_COMPETITION_LIST_TAB_NAME_WPF);
                ucCompetition.RefreshData();
            }
        }

        /// <summary>
        /// This WinForms list and the WPF qualifiers register both default to the caption "Реестр
        /// договоров". They are told apart by page Name, not by caption.
        /// </summary>
        internal void InitializeDogovorListTab()
        {
            if (Security.PermissionSet.LocalPermissions["Dogovor", "UseDogovorRegister"])
            {
                TabPage tabPage = new TabPage(_DOGOVOR_LIST_TAB_PAGE);
                tabPage.Text = "Реестр договоров";
                tabPage.Name = _DOGOVOR_LIST_TAB_PAGE;
                dogovorList = new UC_Dogovor();
                dogovorList.Dock = DockStyle.Fill;
                tabPage.Controls.Add(dogovorList);
                mainTabControl.Controls.Add(tabPage);
                dogovorList.MainForm = this;
                dogovorList.DogovorPlanSelect += UC_Dogovor_DogovorPlanSelect;
                tabPage.Tag = dogovorList;
                TabChanged += dogovorList.MainFormTabChanged;
            }
        }

        /// <summary>
        /// contractProjectList is not created here; the existing instance is placed on the page.
        /// The competition callback passes the id to GetTradeById as a string.
        /// </summary>
        internal void InitializeContractProjectsTab()
        {
            if (Security.PermissionSet.LocalPermissions["ContractProject", "UseContractProjectsDirectory"])
            {
                TabPage tabPage = new TabPage(_CONTRACT_PROJECTS_TAB_NAME);
                tabPage.Text = "Проекты контрактов";
                tabPage.Name = _CONTRACT_PROJECTS_TAB_NAME;
                tabPage.Controls.Add(contractProjectList);
                mainTabControl.Controls.Add(tabPage);
                tabPage.Tag = contractProjectList;
                // Переход к торгам проекта - в реестре торгов, если он есть
                if (ucCompetition != null)
                    contractProjectList.ShowCompetitionCallback = competitionId => GetTradeById(competitionId.ToString());
            }
        }

        // Вызов стоит в InitializeTabs (M2) и в отладочном менеджере вкладок; сама вкладка написана по обработчикам ниже.
        internal void InitializeDogovorQualifiersTab()
        {
            // This page is added without being selected. Jumps reach it by
            // _DOGOVOR_QUALIFIERS_TAB_PAGE, and they also need ucDogovorQualifiers assigned here.
            if (Security.PermissionSet.LocalPermissions["Dogovor", "UseDogovorQualifiers"])
            {
                TabPage tabPage = new TabPage("Реестр договоров")
                {
                    Name = _DOGOVOR_QUALIFIERS_TAB_PAGE
                };

                ucDogovorQualifiers = new WPF.Dogovors.UC_DogovorQualifiers();
                System.Windows.Forms.Integration.ElementHost host = new System.Windows.Forms.Integration.ElementHost
                {
                    Dock = System.Windows.Forms.DockStyle.Fill,
                    Child = ucDogovorQualifiers
                };
                ucDogovorQualifiers.OrderLinkCellClick += ucDogovorQualifiers_OrderCellClick;
                ucDogovorQualifiers.CompetitionLinkCellClick += UcDogovorQualifiers_CompetitionCellClick;
                // Plan-link and plan-dogovor cells both jump to the plan register with the same
                // steps. Only the event that raised the jump differs.
                ucDogovorQualifiers.PlanLinkPlanCellClick += UcDogovorQualifiers_PlanCellClick;
                ucDogovorQualifiers.QualifierCodePlanDogovorCellClick += UcDogovorQualifiers_PlanDogovorCellClick;
                ucDogovorQualifiers.DogovorTicketClick += TicketCreate_Click;
                tabPage.Controls.Add(host);
                mainTabControl.Controls.Add(tabPage);
                tabPage.Tag = ucDogovorQualifiers;
            }
        }

        private void ucDogovorQualifiers_OrderCellClick(object sender, System.EventArgs e)
        {
            if (e is Common.WPF.Tools.CellClickEventArgs)
            {
                var eventData = e as Common.WPF.Tools.CellClickEventArgs;
                ucOrders.ClearFilter();
                ucOrders.FilterDictionary[eventData.FilterData.FieldName] = eventData.FilterData;
                ucOrders.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_ORDER_LIST_TAB_NAME_WPF);
                ucOrders.RefreshData();
            }
        }

        private void UcDogovorQualifiers_CompetitionCellClick(object sender, System.EventArgs e)
        {
            if (e is Common.WPF.Tools.CellClickEventArgs)
            {
                var eventData = e as Common.WPF.Tools.CellClickEventArgs;
                ucCompetition.ClearFilter();
                ucCompetition.FilterDictionary[eventData.FilterData.FieldName] = eventData.FilterData;
                ucCompetition.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_COMPETITION_LIST_TAB_NAME_WPF);
                ucCompetition.RefreshData();
            }
        }

        private void UcDogovorQualifiers_PlanCellClick(object sender, System.EventArgs e)
        {
            if (e is Common.WPF.Tools.CellClickEventArgs)
            {
                var eventData = e as Common.WPF.Tools.CellClickEventArgs;
                ucPlan.ClearFilter();
                ucPlan.FilterDictionary[eventData.FilterData.FieldName] = eventData.FilterData;
                ucPlan.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_PLAN_TAB_NAME_WPF);
                ucPlan.RefreshData();
            }
        }

        private void UcDogovorQualifiers_PlanDogovorCellClick(object sender, System.EventArgs e)
        {
            if (e is Common.WPF.Tools.CellClickEventArgs)
            {
                var eventData = e as Common.WPF.Tools.CellClickEventArgs;
                ucPlan.ClearFilter();
                ucPlan.FilterDictionary[eventData.FilterData.FieldName] = eventData.FilterData;
                ucPlan.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_PLAN_TAB_NAME_WPF);
                ucPlan.RefreshData();
            }
        }

        /// <summary>
        /// The plan register's cell clicks fan out to eight other registers. Each jump needs its
        /// own target tab to have been initialized.
        /// </summary>
        internal void InitializePlanTab()
        {
            if (Security.PermissionSet.LocalPermissions["Planning","UsePlan"])
            {
                TabPage tabPage = new TabPage("План-график")
                {
                    Name = _PLAN_TAB_NAME_WPF,
                    TabIndex = 1
                };

                ucPlan = new WPF.Planning.UC_Plan();
                System.Windows.Forms.Integration.ElementHost host = new System.Windows.Forms.Integration.ElementHost { Dock = System.Windows.Forms.DockStyle.Fill, Location = new System.Drawing.Point(0, 0), Child = ucPlan };
                ucPlan.PlanLimitsCellClick += UcPlan_LimitsCellClick;
                ucPlan.PlanOrderCellClick += UcPlan_OrderCellClick;
                ucPlan.PlanCompetitionCellClick += UcPlan_CompetitionCellClick;
                ucPlan.PlanDogovorCellClick += UcPlan_DogovorCellClick;
                ucPlan.PlanContractCellClick += UcPlan_ContractCellClick;
                ucPlan.PlanCoopCompTemplateCellClick += UcPlan_CoopCompTemplateCellClick;
                ucPlan.PlanPurchasePlanCellClick += UcPlan_PurchasePlanCellClick;
                ucPlan.PlanPreliminaryOrderCellClick += UcPlan_PreliminaryOrderCellClick;
                ucPlan.PlanTicketClick += TicketCreate_Click;
                tabPage.Controls.Add(host);

                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;

                // The caption lookup here uses FindFirstExact, whereas the other registers use
                // Find. If no row is found, "План-график" stays.
                System.Data.DataRow raw = Common.Settings.FindFirstExact("PlanName");
                if (raw != null)
                {
                    tabPage.Text = raw["ParametrValue"].ToString();
                }
                tabPage.Tag = ucPlan;
                TabChanged += ucPlan.MainFormTabChanged;
            }
        }

        /// <summary>
        /// The target depends on both a permission and the cell value, so tabName and uc must
        /// always be switched together.
        /// </summary>
        private void UcPlan_CoopCompTemplateCellClick(object sender, EventArgs e)
        {
            if (e is Common.WPF.Tools.CellClickEventArgs)
            {
                var eventData = e as Common.WPF.Tools.CellClickEventArgs;
                WPF.CoopCompTemplate.UC_CoopCompTemplates uc = ucCoopCompTemplates;
                string tabName = _COOPCOMPTEMPLATES_TAB_PAGE;
                // The standard templates register is chosen only when the user has the right and
                // TextValueEx is exactly "0". Any other value, null included, keeps the default
                // target.
                if (Security.PermissionSet.LocalPermissions["StandardTemplate", "UseStandardTemplate"] && eventData.FilterData.TextValueEx == "0")
                {
                    tabName = _STANDARDTEMPLATES_TAB_PAGE;
                    uc = ucStandardTemplates;
                }
                uc.ClearFilter();
                uc.FilterDictionary[eventData.FilterData.FieldName] = eventData.FilterData;
                uc.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(tabName);
                uc.RefreshData();
            }
        }

        private void UcPlan_ContractCellClick(object sender, EventArgs e)
        {
            if (e is Common.WPF.Tools.CellClickEventArgs)
            {
                var eventData = e as Common.WPF.Tools.CellClickEventArgs;
                ucContractsDirectory.ClearFilter();
                ucContractsDirectory.FilterDictionary[eventData.FilterData.FieldName] = eventData.FilterData;
                ucContractsDirectory.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_CONTRACT_TAB_PAGE_WPF);
                ucContractsDirectory.RefreshData();
            }
        }

        private void UcPlan_LimitsCellClick(object sender, EventArgs e)
        {
            if (e is Common.WPF.Tools.CellClickEventArgs)
            {
                var eventData = e as Common.WPF.Tools.CellClickEventArgs;
                ucLimits.ClearFilter();
                // The date and year filters are rebuilt after ClearFilter. The clicked cell's
                // filter is then added, and if it uses the same FieldName as one of them, it
                // replaces it.
                ucLimits.CreateDateFilter();
                ucLimits.CreateYearFilter();
                ucLimits.FilterDictionary[eventData.FilterData.FieldName] = eventData.FilterData;
                ucLimits.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_LIMITS_LIST_TAB_NAME_WPF);
                ucLimits.RefreshData();
            }
        }

        private void UcPlan_OrderCellClick(object sender, EventArgs e)
        {
            if (e is Common.WPF.Tools.CellClickEventArgs)
            {
                var eventData = e as Common.WPF.Tools.CellClickEventArgs;
                ucOrders.ClearFilter();
                ucOrders.FilterDictionary[eventData.FilterData.FieldName] = eventData.FilterData;
                ucOrders.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_ORDER_LIST_TAB_NAME_WPF);
                ucOrders.RefreshData();
                
            }
        }
        private void UcPlan_PreliminaryOrderCellClick(object sender, EventArgs e)
        {
            if (e is Common.WPF.Tools.CellClickEventArgs)
            {
                var eventData = e as Common.WPF.Tools.CellClickEventArgs;
                ucPreliminaryOrder.ClearFilter();
                ucPreliminaryOrder.FilterDictionary[eventData.FilterData.FieldName] = eventData.FilterData;
                ucPreliminaryOrder.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_PRELIMINARY_ORDER_TAB_PAGE);
                ucPreliminaryOrder.RefreshData();
            }
        }
    }
}
