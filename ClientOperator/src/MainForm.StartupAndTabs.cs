/*
 * Builds the operator main window's tabs and runs background update checks. A ten-minute timer
 * starts Starter.exe with the running executable and its command-line arguments, and the starter's
 * exit code sets GeneralMethods.HasNewVersion. InitializeTabs calls one initializer per registry;
 * each checks a permission, hosts a WPF control in an ElementHost on a new TabPage, stores the
 * control in a field and in the page's Tag, and usually subscribes it to TabChanged. Cell-click
 * handlers let one registry jump to another by replacing the target's filter with the clicked
 * cell's FilterData, selecting that tab by Name and reloading its data. SetStartupPage then picks
 * the first visible tab from config or a file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using Velvotra.Client.Operator.WPF.CompDoc;
using Velvotra.Client.Operator.WPF.CoopCompTemplate;
using Velvotra.Client.Operator.WPF.Limits;
using Velvotra.Client.Operator.WPF.OfferPrice;
using Velvotra.Client.Operator.WPF.ReportTemplates;
using Velvotra.Client.Operator.WPF.Tools;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Config;
using Velvotra.Mail;
using Velvotra.Security;
using Velvotra.Client.Operator.WPF.Orders;
using Velvotra.Client.Operator.WPF;
using Velvotra.Client.Common;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Common.WPF.UserTasks.Views;
using Velvotra.Common.WPF.UserTasks.ViewModels;
using Velvotra.Common.CustomEventArgs;
using Label = System.Windows.Controls.Label;

namespace Velvotra.Client.Operator
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// The first check runs only after one full interval has passed, because Start does not
        /// raise Elapsed at once.
        /// </summary>
        private void CreateAndStartUpdateCheckerTimer()
        {
            // The timer is kept in a field so it can be reached after this method returns;
            // AutoReset true makes it fire every 600000 ms until stopped, not just once.
            _createAndStartUpdateCheckerTimer = new System.Timers.Timer
            {
                Interval = 10 * 60 * 1000,      // 10 минут
                AutoReset = true
            };
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so CheckUpdates runs off
            // the UI thread and must not touch form controls directly.
            _createAndStartUpdateCheckerTimer.Elapsed += (o, args) => CheckUpdates();

            _createAndStartUpdateCheckerTimer.Start();
        }

        /// <summary>
        /// Проверка обновлений.
        /// </summary>
        private void CheckUpdates()
        {
            // "Starter.exe" is a relative path, so this check looks for it in the current working
            // directory, which need not be the application folder.
            if (!File.Exists("Starter.exe"))
            {
                throw new FileNotFoundException(@"Не найден файл системы обновления клиента");
            }
            var outputBuilder = new StringBuilder();
            
            // The first argument is --check="<full path of the entry assembly>", with a trailing
            // space so the arguments appended next stay separate.
            outputBuilder.AppendFormat(@"--check=""{0}"" ", Assembly.GetEntryAssembly().Location);
            var cmdLine = Environment.GetCommandLineArgs();
            // When only the program name is present (Length 1), nothing is appended and the
            // argument string ends with that trailing space.
            if (cmdLine.Length > 1)
            {
                // Element 0 of GetCommandLineArgs is the program itself, so elements 1 to Length-1
                // are rejoined with single spaces. Example: args [Client.exe, /a, /b] join 2 items
                // from index 1, giving --check="...\Client.exe" /a /b.
                outputBuilder.Append(string.Join(" ", cmdLine, 1, cmdLine.Length - 1));
            }

            var startInfo = new ProcessStartInfo("Starter.exe", outputBuilder.ToString());
            // EnableRaisingEvents must be true or Exited is never raised and HasNewVersion never
            // changes; the Process is not kept anywhere, so later code reaches it only as the
            // Exited sender.
            var starterUpdateProc = new Process { StartInfo = startInfo, EnableRaisingEvents = true };
            starterUpdateProc.Exited += OnStarterProcOnExited;
            // Start returns without waiting for the starter; its result arrives later in
            // OnStarterProcOnExited.
            starterUpdateProc.Start();
        }

        /// <summary>
        /// Runs on a thread-pool thread when the starter process ends.
        /// </summary>
        private void OnStarterProcOnExited(object sender, EventArgs eventArgs)
        {
            // Only exit code 100 sets the flag true. Any other code, or a sender that is not a
            // Process (the ?. then yields null, which is not equal to 100), sets it false, so each
            // finished check overwrites the last result.
            GeneralMethods.HasNewVersion = (sender as Process)?.ExitCode == 100;
        }

        /// <summary>
        /// Must run after the tabs have been added, since it looks pages up by Name in
        /// mainTabControl.TabPages; a StartupPage name from config takes precedence over the name
        /// kept in _startupPageFilePath.
        /// </summary>
        void SetStartupPage()
        {
            var startupPage = OperatorConfig.Instance.Elements.GetString("StartupPage");

            // Matching uses TabPage.Name, not the caption, and is case-sensitive; a name whose tab
            // was not created because of missing permissions finds nothing and falls through to
            // the file branch.
            var tabPage = mainTabControl.TabPages.Cast<TabPage>().FirstOrDefault(tbp => tbp.Name == startupPage);
            if (tabPage != null)
            {
                // A valid configured page makes the file fallback unnecessary, so the flag is
                // cleared and the file is removed below.
                _saveStartupPage = false;
                mainTabControl.SelectTab(tabPage);
                
                if (File.Exists(_startupPageFilePath))
                {
                    File.Delete(_startupPageFilePath);
                }
            }
            else
            {
                // Reached when the setting is missing or names no existing page: the flag is set
                // and the file becomes the source of the start page.
                _saveStartupPage = true;

                if (File.Exists(_startupPageFilePath))
                {
                    // The whole file content is compared with the page name, so the file must hold
                    // exactly the name; extra whitespace or a newline matches nothing and the
                    // selection stays as the tab initializers left it.
                    var startupPageFromFile = File.ReadAllText(_startupPageFilePath);
                    var tabPageFromFile = mainTabControl.TabPages.Cast<TabPage>()
                        .FirstOrDefault(tbp => tbp.Name == startupPageFromFile);
                    if (tabPageFromFile != null)
                        mainTabControl.SelectTab(tabPageFromFile);
                }
                else
                {
                    // Appending an empty string creates the file without writing any page name
                    // into it.
                    File.AppendAllText(_startupPageFilePath, "");
                }
            }
        }

		private bool ShowNotificationForMunicipalCustomer()
		{
            // The notification is hidden only when all three hold: the customer municipal type id
            // is 3, SystemUUID.IsFenlador is true, and the parameter is false. Any one of them
            // failing shows it.
            return GlobalClientInfo.CustomerMunicipalTypeId != 3 || !SystemUUID.IsFenlador || Parameters.Instance["ShowNotificationForMunicipalCustomer"];
		}

        /// <summary>
        /// Панель с настройками фильтрации для полномочий. 
        /// </summary>
        private void InitializeAuthorizedAgenciesPanel()
        {
            // The panel is shown only with the ViewAllAuthorizedAgencies permission, but the combo
            // box below is bound either way.
            authorizedAgenciesPanel.Visible = PermissionSet.LocalPermissions["Operators", "ViewAllAuthorizedAgencies"];
            authorizedAgenciesComboBox.DataSource = GlobalOperatorInfo.AuthorizedAgencies;
            authorizedAgenciesComboBox.DisplayMember = "FullName";
            authorizedAgenciesComboBox.SelectedItem = GlobalOperatorInfo.SelectedAuthorizedAgency;
            // The handler is attached only after binding and the initial selection, so setting
            // DataSource and SelectedItem here does not invoke it.
            authorizedAgenciesComboBox.SelectedIndexChanged += authorizedAgenciesComboBox_SelectedIndexChanged;
        }

        /// <summary>
        /// Инициализация вкладок.
        /// </summary>
        private void InitializeTabs()
        {
            // Each initializer appends its page with Controls.Add, so the strip order follows this
            // call order, and each also selects its new page, leaving the last permitted tab
            // selected until SetStartupPage changes it. The TabIndex values set inside the
            // initializers do not change this page order.
            InitializeMailWpfTab();
            InitializeLimitsListWpfTab();
            InitializeStandardTemplateTab();
            InitializeCoopCompTemplatesTab();
            InitializePreliminaryOrderTab();
            InitializeCheckListsTab();
            InitializeAnalyticsTab();
            InitializePurchasePlanTab();
            InitializePlanTab();
            InitializeOrderListWpfTab();
            InitializeCompetitionFormationWpfTab();
            InitializeCompetitionListWpfTab();
            InitializeZMOCompetitionListWpfTab();
            InitializeDocTemplatesTab();
            InitializeQuotationQueriesTab();
            InitializeCompetitionDocumentsDirWpfTab();
            InitializeOrderDocumentListTabWPF();
            InitializeQuotationQueryRegisterTab();
            InitializeContractsDirectoryWPFTab();
            InitializeContractProjectsTab();
            InitializeDogovorListTab();
            InitializeDogovorQualifiersTab();
            InitializeComplainListWpfTab();
            InitializePublicDiscussionsTab();
            InitializeReportTemplatesWpfTab();
            InitializeOfferPriceTab();
            InitializeCustomerNotificationsTab();
            InitializeCustomersAgreementsTab();
            InitializeRationingTab();
            InitializeSessionTab();

            InitializeRequestQuotationsTab();
            InitializeCustomerReportsTab();
            InitializeNotificationsTab();
            InitializeUserTasksTab();

        }

        /// <summary>
        /// WPF таб документов
        /// </summary>
        internal void InitializeCompetitionDocumentsDirWpfTab()
        {
            // The whole tab, including the status list filled below, is created only with this
            // permission.
            if (PermissionSet.LocalPermissions["WordDoc", "UseDocumentsDirectoryWPF"])
            {
                TabPage tabPage = new TabPage("Реестр документов")
                {
                    Name = _COMPETITION_DOCUMENT_DIR_WPF_TAB_NAME
                };
                _ucCompetitionDocuments = new WPF.CompDoc.UC_CompetitionDocuments();
                _ucCompetitionDocuments.ParentForm = this;
                _ucCompetitionDocuments.DocumentsSelected += competitionDocumentDirectory_DocumentsSelected;
                // Clicking an order number in the documents registry opens the order registry
                // filtered on that number.
                _ucCompetitionDocuments.OrderNumberCellClick += new EventHandler(ucCompetitionDocuments_OnOrderNumberCellClick);
                TabChanged += _ucCompetitionDocuments.MainFormTabChanged;
                var eHost = new ElementHost { Dock = DockStyle.Fill, Location = new System.Drawing.Point(0, 0), Child = _ucCompetitionDocuments };
                tabPage.Controls.Add(eHost);
                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;
                // Tag holds the hosted control so code that has only the TabPage can reach it.
                tabPage.Tag = _ucCompetitionDocuments;

                // Создать список статусов документов.
                if(_allDocStatus != null && _allDocStatus.Count == 0 && _ucCompetitionDocuments.CurrentDataProvider != null && _ucCompetitionDocuments.CurrentDataProvider.DocumentStatuses != null)
                    foreach (DataRow row in _ucCompetitionDocuments.CurrentDataProvider.DocumentStatuses.Rows)
                    {
                        // Both columns are cast straight to string, so a DBNull or non-string
                        // value throws InvalidCastException.
                        _allDocStatus.Add((string) row["DocumentStatusId"], (string) row["DocumentStatusName"]);
                    }
            }
        }

        /// <summary>
        /// The handler calls ucOrders directly, so the order registry tab is expected to have been
        /// initialized.
        /// </summary>
        private void ucCompetitionDocuments_OnOrderNumberCellClick(object sender, EventArgs e)
        {
            // Events whose EventArgs are not CellClickEventArgs are ignored.
            var cellClickEventArgs = e as CellClickEventArgs;
            if (cellClickEventArgs != null)
            {
                // This is the sequence shared by the cell-click handlers: clear the target's
                // filters, set one entry keyed by the clicked field, refresh the auto-filter row,
                // select the tab by Name, then reload. Assigning through the indexer replaces any
                // entry for that field instead of adding a second one.
                ucOrders.ClearFilter();
                ucOrders.FilterDictionary[cellClickEventArgs.FilterData.FieldName] = cellClickEventArgs.FilterData;                
                ucOrders.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_ORDER_LIST_TAB_NAME_WPF);
                ucOrders.RefreshData();
            }
        }

        /// <summary>
        /// WPF таб заявок
        /// </summary>
        internal void InitializeOrderListWpfTab()
        {
            // Order registry; its control raises eight navigation events, each wired below to a
            // handler that opens another registry.
            if (PermissionSet.LocalPermissions["Order", "UseOrdersDirectoryWPF"])
            {
                TabPage tabPage = new TabPage("Реестр заявок")
                {
                    Name = _ORDER_LIST_TAB_NAME_WPF,
                    TabIndex = 2
                };
                ucOrders = new WPF.Orders.UCOrders();
                var eHost = new ElementHost { Dock = DockStyle.Fill, Location = new System.Drawing.Point(0, 0), Child = ucOrders };
                // The handlers call the target registries' controls directly, so those tabs are
                // expected to have been initialized as well.
                ucOrders.OrderCompetitionCellClick += ucOrders_OrderCompetitionCellClick;
                ucOrders.OrderPlanCellClick += ucOrders_OrderPlanCellClick;
                ucOrders.OrderZMOCellClick += ucOrders_OrderZMOCellClick;
                ucOrders.OrderPurchasePlanCellClick += ucOrders_OrderPurchasePlanCellClick;
                ucOrders.OrderCoopCompTemplateCellClick += ucOrders_CoopCompTemplatesCellClick;
                ucOrders.OrderPreliminaryOrderCellClick += ucOrders_PreliminaryOrderCellClick;
                ucOrders.OrderDogovorCellClick += ucOrders_OrderDogovorCellClick;
                ucOrders.OrderTicketClick += TicketCreate_Click;
                ucOrders.Mainform = this;
                tabPage.Controls.Add(eHost);
                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;
                // An OrdersDirectoryName row in Settings replaces the default caption with its
                // ParametrValue; Name is left unchanged, so lookups by Name still work.
                DataRow dataRow = Settings.Find("OrdersDirectoryName");
                if (dataRow != null)
                {
                    tabPage.Text = dataRow["ParametrValue"].ToString();
                }

                tabPage.Tag = ucOrders;
                // Subscribed once setup is done, so the control gets the form's TabChanged
                // notifications.
                TabChanged += ucOrders.MainFormTabChanged;
            }
        }

        /// <summary>
        /// WPF таб шаблонов документов
        /// </summary>
        internal void InitializeReportTemplatesWpfTab()
        {
            // Report template registry; unlike the order registry, it wires no navigation events.
            if (PermissionSet.LocalPermissions["ReportTemplates", "UseReportTemplatesWPF"])
            {
                TabPage tabPage = new TabPage("Реестр шаблонов документов")
                {
                    Name = _REPORT_TEMPLATES_TAB_NAME_WPF,
                    TabIndex = 1
                };
                ucReportTemplates = new WPF.ReportTemplates.UC_ReportTemplates();
                var eHost = new ElementHost { Dock = DockStyle.Fill, Location = new System.Drawing.Point(0, 0), Child = ucReportTemplates };
                ucReportTemplates.Mainform = this;
                tabPage.Controls.Add(eHost);
                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;
                tabPage.Tag = ucReportTemplates;
                TabChanged += ucReportTemplates.MainFormTabChanged;
            }
        }

        /// <summary>
        /// Opens the plan registry filtered on the clicked cell, with no permission check of its
        /// own.
        /// </summary>
        private void ucOrders_OrderPlanCellClick(object sender, EventArgs e)
        {
            var cellClickEventArgs = e as CellClickEventArgs;
            if (cellClickEventArgs != null)
            {
                ucPlan.ClearFilter();
                ucPlan.FilterDictionary[cellClickEventArgs.FilterData.FieldName] = cellClickEventArgs.FilterData;
                ucPlan.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_PLAN_TAB_NAME_WPF);
                ucPlan.RefreshData();
            }
        }

        /// <summary>
        /// The target depends on the cell: TextValueEx "0" together with the UseStandardTemplate
        /// permission opens the standard template registry; any other value, or no permission,
        /// opens the CoopCompTemplates registry. Example: "0" with the permission selects
        /// _STANDARDTEMPLATES_TAB_PAGE and filters ucStandardTemplates.
        /// </summary>
        private void ucOrders_CoopCompTemplatesCellClick(object sender, EventArgs e)
        {
            var cellClickEventArgs = e as CellClickEventArgs;
            if (cellClickEventArgs != null)
            {
                string ucToSelect = _COOPCOMPTEMPLATES_TAB_PAGE;
                // The control and the tab name are swapped together, so the filter is always
                // applied to the registry whose tab gets selected.
                var uc = ucCoopCompTemplates;
                if (PermissionSet.LocalPermissions["StandardTemplate", "UseStandardTemplate"]
                    && cellClickEventArgs.FilterData.TextValueEx == "0")
                {
                    ucToSelect = _STANDARDTEMPLATES_TAB_PAGE;
                    uc = ucStandardTemplates;
                }
                uc.ClearFilter();
                uc.FilterDictionary[cellClickEventArgs.FilterData.FieldName] = cellClickEventArgs.FilterData;
                uc.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(ucToSelect);
                uc.RefreshData();
            }
        }

        /// <summary>
        /// Unlike the plan handler, this checks the PurchasePlan permission first, so without it
        /// the click does nothing.
        /// </summary>
        private void ucOrders_OrderPurchasePlanCellClick(object sender, EventArgs e)
        {
            if (PermissionSet.LocalPermissions["PurchasePlan", "UsePurchasePlan"])
            {
                var cellClickEventArgs = e as CellClickEventArgs;
                if (cellClickEventArgs != null)
                {
                    ucPurchasePlan.ClearFilter();
                    ucPurchasePlan.FilterDictionary[cellClickEventArgs.FilterData.FieldName] = cellClickEventArgs.FilterData;
                    ucPurchasePlan.RefreshAutoFilterRowValues();
                    mainTabControl.SelectTab(_PURCHASEPLAN_TAB_PAGE);
                    ucPurchasePlan.RefreshData();
                }
            }
        }

        private void ucOrders_PreliminaryOrderCellClick(object sender, EventArgs e)
        {
            // Also gated by a permission; without UsePreliminaryOrder the click does nothing.
            if (PermissionSet.LocalPermissions["PreliminaryOrder", "UsePreliminaryOrder"])
            {
                if (e is CellClickEventArgs cellClickEventArgs)
                {
                    ucPreliminaryOrder.ClearFilter();
                    ucPreliminaryOrder.FilterDictionary[cellClickEventArgs.FilterData.FieldName] = cellClickEventArgs.FilterData;
                    ucPreliminaryOrder.RefreshAutoFilterRowValues();
                    mainTabControl.SelectTab(_PRELIMINARY_ORDER_TAB_PAGE);
                    ucPreliminaryOrder.RefreshData();
                }
            }
        }

        private void ucOrders_OrderCompetitionCellClick(object sender, EventArgs e)
        {
            var cellClickEventArgs = e as CellClickEventArgs;
            if (cellClickEventArgs != null)
            {
                ucCompetition.ClearFilter();
                ucCompetition.FilterDictionary[cellClickEventArgs.FilterData.FieldName]
                    = cellClickEventArgs.FilterData;
                ucCompetition.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_COMPETITION_LIST_TAB_NAME_WPF);
                ucCompetition.RefreshData();
            }
        }

        private void ucOrders_OrderZMOCellClick(object sender, EventArgs e)
        {
            var cellClickEventArgs = e as CellClickEventArgs;
            if (cellClickEventArgs != null)
            {
                ucZMOCompetition.ClearFilter();
                ucZMOCompetition.FilterDictionary[cellClickEventArgs.FilterData.FieldName] = cellClickEventArgs.FilterData;
                ucZMOCompetition.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_ZMOCOMPETITION_LIST_TAB_NAME_WPF);
                ucZMOCompetition.RefreshData();
            }
        }

        private void ucOrders_OrderDogovorCellClick(object sender, EventArgs e)
        {
            var cellClickEventArgs = e as CellClickEventArgs;
            if (cellClickEventArgs != null)
            {
                ucDogovorQualifiers.ToDogovors();
                ucDogovorQualifiers.ClearFilter();
                ucDogovorQualifiers.FilterDictionary[cellClickEventArgs.FilterData.FieldName] = cellClickEventArgs.FilterData;
                ucDogovorQualifiers.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_DOGOVOR_QUALIFIERS_TAB_PAGE);
                ucDogovorQualifiers.RefreshData();
            }
        }

        /// <summary>
        /// Вкладка лимитов, реализация на WPF.
        /// </summary>
        internal void InitializeLimitsListWpfTab()
        {
            // Limits registry; its three detail-cell events lead to the contracts, competitions
            // and dogovor registries.
            if(PermissionSet.LocalPermissions["Limits", "ViewLimitsWPF"])
            {
                TabPage tabPage = new TabPage("Реестр лимитов")
                {
                    Name = _LIMITS_LIST_TAB_NAME_WPF,
                    TabIndex = 0,
                };
                ucLimits = new UC_Limits
                {
                    MainForm = this,
                };
                // Each limits handler checks the target registry's permission before navigating.
                ucLimits.LimitsDetailsContractsCellClick += uC_LimitsContractSelect;
                ucLimits.LimitsDetailsCompetitionsCellClick += uC_LimitsCompetitionSelect;
                ucLimits.LimitsDetailsDogovorsCellClick += uC_LimitsDogovorSelect;
                ElementHost eHost = 
                    new ElementHost { Dock = DockStyle.Fill, Location = new System.Drawing.Point(0, 0), Child = ucLimits };
                tabPage.Controls.Add(eHost);
                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;
                // A LimitsDirectoryName row in Settings overrides the default caption, just as for
                // orders.
                DataRow setting = Settings.Find("LimitsDirectoryName");
                if(setting != null)
                {
                    tabPage.Text = setting["ParametrValue"].ToString();
                }
                tabPage.Tag = ucLimits;
                TabChanged += ucLimits.MainFormTabChanged;
            }
        }

        /// <summary>
        /// Реализация на WPF.
        /// </summary>
        internal void InitializeNotificationsTab()
        {
            // Notifications tab; GoToNotificationRegistry receives OpenNotificationregistry as a
            // delegate, so the control can call back into the form. This control is not subscribed
            // to TabChanged.
            if (PermissionSet.LocalPermissions["Notification", "UseNotificatioinRegistry"])
            {
                var tabPage = new TabPage("Уведомления")
                {
                    Name = _NOTIFICATIONS_TAB_PAGE,
                };
                ucNotifications = new WPF.Notifications.UC_Notifications
                {
                    Mainform = this,
                    GoToNotificationRegistry = OpenNotificationregistry
                };
                var eHost = new ElementHost { Dock = DockStyle.Fill, Location = new System.Drawing.Point(0, 0), Child = ucNotifications };
                ucNotifications.SourceCellClick += SourceLink_Click;
                // Each CountNewNotifications event rewrites the tab caption from the control's
                // current count.
                ucNotifications.CountNewNotifications += NotificationsTab_CountNewNotifications;
                tabPage.Controls.Add(eHost);
                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;
                tabPage.Tag = ucNotifications;
            }
        }

        /// <summary>
        /// The page is found by Name, so the caption text already on it does not matter. Example: a
        /// count of 4 gives "Уведомления (4)", and 0 gives the plain "Уведомления".
        /// </summary>
        private void NotificationsTab_CountNewNotifications(object sender, EventArgs e)
        {
            WPF.Notifications.UC_Notifications uc = sender as WPF.Notifications.UC_Notifications;
            if (uc != null)
            {
                if (uc.NewNotificationsCount != 0)
                    mainTabControl.TabPages[_NOTIFICATIONS_TAB_PAGE].Text = String.Format("Уведомления ({0})", uc.NewNotificationsCount);
                else
                    mainTabControl.TabPages[_NOTIFICATIONS_TAB_PAGE].Text = String.Format("Уведомления");
            }
        }

        /// <summary>
        /// The view model gets SourceLink_Click for source links and SetTaskCount for the task
        /// count, so count changes flow back into this tab's caption.
        /// </summary>
        internal void InitializeUserTasksTab()
        {
            if (PermissionSet.LocalPermissions["UserTaskType", "UseUserTasksRegistry"])
            {
                var tabPage = new TabPage("Задачи")
                {
                    Name = _USERTASKS_TAB_PAGE,
                };

                _userTaskRegistryView = new UserTaskRegistryView(new UserTaskRegistryVM(SourceLink_Click, SetTaskCount));
                var eHost = new ElementHost { Dock = DockStyle.Fill, Location = new System.Drawing.Point(0, 0), Child = _userTaskRegistryView };

                tabPage.Controls.Add(eHost);
                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;
                tabPage.Tag = _userTaskRegistryView;

            }
        }

        /// <summary>
        /// Needs a WPF Application.Current to exist. Called from a thread without dispatcher
        /// access, it re-enters itself through Dispatcher.Invoke, and the caption is written on the
        /// dispatcher thread.
        /// </summary>
        private void SetTaskCount(int count)
        {
            // Использую try catch, т.к. при создании задачи и установке для неё своих задач появляется ошибка, хотя на работу это не влияет
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                // Invoke blocks the caller until the re-entered call finishes; the return keeps
                // the caption from being written a second time on the calling thread.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action<int>(SetTaskCount), count);
                return;
            }
            try
            {
                // Example: 5 gives "Задачи (5)", and 0 gives "Задачи".
                if (count != 0)
                {
                    mainTabControl.TabPages[_USERTASKS_TAB_PAGE].Text = String.Format("Задачи ({0})", count);
                }
                else
                {
                    mainTabControl.TabPages[_USERTASKS_TAB_PAGE].Text = String.Format("Задачи");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Инициализация вкладки Почты
        /// </summary>
        internal void InitializeMailWpfTab()
        {
            // The mail tab needs both the MailSystem permission and UseMailTab in the client
            // config.
            if (PermissionSet.LocalPermissions["MailSystem", "UseMailSystem"] && ClientConfig.Instance.UseMailTab)
            {
                var tabPage = new TabPage("Почта")
                {
                    Name = _MAIL_TAB_PAGE,
                };
                // Options are keyed by MainWindow property names through nameof, so renaming those
                // properties keeps the keys in step. MinimalTimeoutCheckingNewMail is 30 (as long)
                // when the parameter is absent; otherwise its stored value goes through
                // Convert.ToInt64, which throws if the value is not numeric.
                // CanAttachDocumentsInMail is passed as GetValue returns it, unconverted.
                mailWindowTab = new MainWindow(ClientConfig.Instance.Transport.UserId, new Dictionary<string, object>
                {
                    { nameof(MainWindow.CanAttachDocumentsInMail), Parameters.Instance.GetValue("CanAttachDocumentsInMail") },
                    {
                        nameof(MainWindow.MinimalTimeoutCheckingNewMail),
                        Parameters.Instance.Contains("MinimalTimeoutCheckingNewMail")
                            ? Convert.ToInt64(Parameters.Instance.GetValue("MinimalTimeoutCheckingNewMail"))
                            : 30
                    }
                });
                // Uses the same caption-count pattern as the notifications tab.
                mailWindowTab.CountNewMesssage += mailWindowTab_CountNewMesssage;
                var eHost = new ElementHost { Dock = DockStyle.Fill, Location = new System.Drawing.Point(0, 0), Child = mailWindowTab };
                tabPage.Controls.Add(eHost);
                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;
                tabPage.Tag = mailWindowTab;
            }

        }
        private void mailWindowTab_CountNewMesssage(object sender, EventArgs e)
        {
            var mainWindow = sender as MainWindow;
            if (mainWindow != null)
            {
                // Example: 2 new messages give "Почта (2)", and 0 gives "Почта".
                if (mainWindow.NewMessageCount != 0)
                    mainTabControl.TabPages[_MAIL_TAB_PAGE].Text = String.Format("Почта ({0})", mainWindow.NewMessageCount);
                else
                    mainTabControl.TabPages[_MAIL_TAB_PAGE].Text = String.Format("Почта");
            }
        }

        /// <summary>
        /// Unlike the other limits handlers, this one sets no filter: it parses the cell text into
        /// dogovorList.PlanPosId and then selects the tab.
        /// </summary>
        private void uC_LimitsDogovorSelect(object sender, EventArgs e)
        {
            if (PermissionSet.LocalPermissions["Dogovor", "UseDogovorRegister"])
            {
                var cellClickEventArgs = e as CellClickEventArgs;
                if (cellClickEventArgs != null)
                {
                    // Example: TextValue "125" gives PlanPosId 125; empty or non-numeric text
                    // throws FormatException, and null throws ArgumentNullException.
                    dogovorList.PlanPosId = Int32.Parse(cellClickEventArgs.FilterData.TextValue);
                    mainTabControl.SelectedTab = mainTabControl.TabPages[_DOGOVOR_LIST_TAB_PAGE];
                }
            }
        }

        /// <summary>
        /// Same flow as ucOrders_OrderCompetitionCellClick, but gated by the competition registry
        /// permission.
        /// </summary>
        private void uC_LimitsCompetitionSelect(object sender, EventArgs e)
        {
            if (PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"])
            {
                var cellClickEventArgs = e as CellClickEventArgs;
                if (cellClickEventArgs != null)
                {
                    ucCompetition.ClearFilter();
                    ucCompetition.FilterDictionary[cellClickEventArgs.FilterData.FieldName] = cellClickEventArgs.FilterData;                    
                    ucCompetition.RefreshAutoFilterRowValues();
                    mainTabControl.SelectTab(_COMPETITION_LIST_TAB_NAME_WPF);
                    ucCompetition.RefreshData();
                }
            }
        }

        /// <summary>
        /// Opens the contracts registry filtered on the clicked cell, gated by
        /// UseContractsRegisterWPF.
        /// </summary>
        private void uC_LimitsContractSelect(object sender, EventArgs e)
        {
            if (PermissionSet.LocalPermissions["Contracts", "UseContractsRegisterWPF"])
            {
                var cellClickEventArgs = e as CellClickEventArgs;
                if (cellClickEventArgs != null)
                {
                    ucContractsDirectory.ClearFilter();
                    ucContractsDirectory.FilterDictionary[cellClickEventArgs.FilterData.FieldName] = cellClickEventArgs.FilterData;                    
                    ucContractsDirectory.RefreshAutoFilterRowValues();
                    mainTabControl.SelectTab(_CONTRACT_TAB_PAGE_WPF);
                    ucContractsDirectory.RefreshData();
                }
            }
        }

        /// <summary>
        /// Инициализация вкладки реестра жалоб (WPF).
        /// </summary>
        internal void InitializeComplainListWpfTab()
        {
            // Complaints registry; the caption can be overridden by ComplainsDirectoryName in
            // Settings.
            if (PermissionSet.LocalPermissions["Complains", "UseComplainsDirectory"])
            {
                TabPage tabComplainsPage1 = new TabPage("Реестр жалоб")
                {
                    Name = _COMPLAINS_LIST_TAB_NAME_WPF,
                    TabIndex = 15,
                };
                ucComplains = new WPF.Complains.UC_Complains
                {
                    MainForm = this,
                };

                // Clicking a lot name opens the competition registry filtered on that value.
                ucComplains.ComplainLotNameCellClick += uC_ComplainsWPF_LotNameSelect;
                // Creating the ElementHost and adding it to the page share this one line.
                ElementHost eHostCompetitions =
                    new ElementHost { Dock = DockStyle.Fill, Location = new System.Drawing.Point(0, 0), Child = ucComplains }; tabComplainsPage1.Controls.Add(eHostCompetitions);
                mainTabControl.Controls.Add(tabComplainsPage1);
                mainTabControl.SelectedTab = tabComplainsPage1;
                DataRow setting = Settings.Find("ComplainsDirectoryName");
                if (setting != null)
                {
                    tabComplainsPage1.Text = setting["ParametrValue"].ToString();
                }
                tabComplainsPage1.Tag = ucComplains;
                TabChanged += ucComplains.MainFormTabChanged;
            }
        }

        /// <summary>
        /// Same competition registry jump as from orders and limits, with no permission check.
        /// </summary>
        private void uC_ComplainsWPF_LotNameSelect(object sender, EventArgs e)
        {
            var cellClickEventArgs = e as CellClickEventArgs;
            if (cellClickEventArgs != null)
            {
                ucCompetition.ClearFilter();
                ucCompetition.FilterDictionary[cellClickEventArgs.FilterData.FieldName] = cellClickEventArgs.FilterData;
                ucCompetition.RefreshAutoFilterRowValues();
                mainTabControl.SelectTab(_COMPETITION_LIST_TAB_NAME_WPF);
                ucCompetition.RefreshData();
            }
        }

        /// <summary>
        /// Формирование торгов (WPF).
        /// </summary>
        internal void InitializeCompetitionFormationWpfTab()
        {
            // The page is built before the permission check; without UseOrderInLot it is never
            // added to the tab control.
            TabPage tabPage = new TabPage("Формирование торгов")
            {
                Location = new System.Drawing.Point(4, 23),
                Name = _COMPETITION_FORMATION_TAB_NAME_WPF,
                Size = new System.Drawing.Size(768, 605),
                TabIndex = 3
            };

            if (PermissionSet.LocalPermissions["OrderInLot", "UseOrderInLot"])
            {
                // The control is only a local variable; after this method it is reachable just
                // through tabPage.Tag and its TabChanged subscription.
                var ucOrderInLot = new Velvotra.Common.WPF.CompatitionFormation.UC_OrderInLot();

                ElementHost elementHost =
                    new ElementHost { Dock = DockStyle.Fill, Location = new System.Drawing.Point(0, 0), Child = ucOrderInLot };
                tabPage.Controls.Add(elementHost);
                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;
                tabPage.Tag = ucOrderInLot;
                TabChanged += ucOrderInLot.MainFormTabChanged;
            }
        }

        /// <summary>
        /// Request quotations registry; the caption can be overridden by
        /// RequestQuotationsDirectoryName, and the control follows TabChanged like the other
        /// registries.
        /// </summary>
        internal void InitializeRequestQuotationsTab()
        {
            if (PermissionSet.LocalPermissions["RequestQuotations", "UseRequestQuotationsDirectory"])
            {
                TabPage tabPage = new TabPage("Реестр запросов цен товаров, работ, услуг")
                {
                    Location = new System.Drawing.Point(4, 23),
                    Name = _REQUEST_QUOTATIONS_PAGE,
                    Size = new System.Drawing.Size(768, 605),
                    TabIndex = 16
                };
                ucRequestQuotations = new WPF.UC_RequestQuotations { MainForm = this };
                var eHost = new ElementHost { Dock = DockStyle.Fill, Location = new System.Drawing.Point(0, 0), Child = ucRequestQuotations };
                tabPage.Controls.Add(eHost);
                mainTabControl.Controls.Add(tabPage);
                mainTabControl.SelectedTab = tabPage;
                DataRow setting = Settings.Find("RequestQuotationsDirectoryName");
                if (setting != null)
                {
                    tabPage.Text = setting["ParametrValue"].ToString();
                }
                tabPage.Tag = ucRequestQuotations;
                TabChanged += ucRequestQuotations.MainFormTabChanged;
            }
        }

        /// <summary>
        /// Disposes the designer components container, if one exists, only when disposing is true;
        /// with false, only the base Form cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }
    }
}
