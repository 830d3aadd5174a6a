/*
 * Main operator window. The constructor loads operator information and sets up the help provider,
 * the authorized-agency panel, the tabs, the menus, the mail and helpdesk parts and the startup
 * page. It then starts optional background timers and finally restores the window bounds from an
 * XML file kept per agency. The service-data timer fills _serviceClienInfoData once a minute and
 * sends it to the server in batches of 60. The queries-monitoring timer asks ucOrders to save its
 * data once an hour. The window-position file path depends on
 * GlobalOperatorInfo.SelectedAuthorizedAgencyId, so LoadWindowPositionData runs last, after the
 * agency panel and SetLastAgency. The same path is read again on FormClosing, when the bounds are
 * written back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Schema;
using Velvotra.Client.Operator.WPF;
using Velvotra.Client.Operator.WPF.AnalyticsReestr;
using Velvotra.Client.Operator.WPF.CheckList;
using Velvotra.Client.Operator.WPF.Competitions;
using Velvotra.Client.Operator.WPF.CompDoc;
using Velvotra.Client.Operator.WPF.Complains;
using Velvotra.Client.Operator.WPF.CoopCompTemplate;
using Velvotra.Client.Operator.WPF.CustomerNotifications;
using Velvotra.Client.Operator.WPF.Dogovors;
using Velvotra.Client.Operator.WPF.Limits;
using Velvotra.Client.Operator.WPF.Notifications;
using Velvotra.Client.Operator.WPF.OfferPrice;
using Velvotra.Client.Operator.WPF.OrderDocuments;
using Velvotra.Client.Operator.WPF.Orders;
using Velvotra.Client.Operator.WPF.Planning;
using Velvotra.Client.Operator.WPF.PublicDiscussions;
using Velvotra.Client.Operator.WPF.PurchasePlan;
using Velvotra.Client.Operator.WPF.ReportTemplates;
using Velvotra.Client.Operator.WPF.Tools;
using Velvotra.Common;
using Velvotra.Common.ContractProjects;
using Velvotra.Common.WPF.Ticket;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.UserTasks.Views;
using Velvotra.Config;
using Velvotra.Mail.Windows;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Utils;
using Velvotra.Security;
using Velvotra.Transport.Client;
using MainWindow = Velvotra.Mail.MainWindow;
using Timer = System.Timers.Timer;

namespace Velvotra.Client.Operator
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Key name for the last opened tab. The startup page file itself lives at
        /// _startupPageFilePath.
        /// </summary>
        private const string _LAST_OPENED_TAB = "lastOpened";

        // Титулы
        private const string _ORDER_LIST_TAB_NAME_WPF = "ordersListTabWPFPage";

        // Типовые формы документов
        private const string _REPORT_TEMPLATES_TAB_NAME_WPF = "reportTemplatesWpfTab";

        // Справочник документов для экспертизы
        private const string _COMPETITION_DOCUMENT_DIR_WPF_TAB_NAME = "competitionDocumentDirWPFTabPage";

        //для торгов
        private const string _COMPETITION_LIST_TAB_NAME_WPF = "competitionsListWPFTabPage";

        //для ЗМО
        private const string _ZMOCOMPETITION_LIST_TAB_NAME_WPF = "ZMOCompetitionsListWPFTabPage";

        //для документов по заявочной кампании
        private const string _DOCUMENT_LIST_TAB_PAGE = "documentsTabPage";

        //для реестра проектов контрактов
        private const string _CONTRACT_PROJECTS_TAB_NAME = "contractProjectsTabPage";

        //для документов
        private const string _ORDER_DOCUMENT_LIST_TAB_PAGE = "orderDocumentsTabPage";
        /// <summary>
        /// Order documents use two tab names: the "orderDocumentsTabPage" one above and this WPF
        /// one. The WPF name sits beside the ucOrderDocuments tab control.
        /// </summary>
        private const string _ORDER_DOCUMENTS_TAB_PAGE = "orderDocumentsWPFTabPage";

        //для заявок на котировки
        private const string _QUOTATION_QUERY_REGISTER_TAB_PAGE = "quotationQueryTabPage";

        // Контракты
        private const string _CONTRACT_LIST_TAB_PAGE = "contractsListTabPage";
        /// <summary>
        /// Three contract tab names: the list page, the plain page and the WPF page. They are
        /// separate keys and must not be merged, because each names a different tab.
        /// </summary>
        private const string _CONTRACT_TAB_PAGE = "contractsTabPage";
        private const string _CONTRACT_TAB_PAGE_WPF = "contractsWPFTabPage";
        private const string _CUSTOMERSAGREEMENTS_TAB_PAGE = "customersAgrementsTabPage";
        private const string _DOGOVOR_LIST_TAB_PAGE = "dogovorListTabPage";
        private const string _DOGOVOR_QUALIFIERS_TAB_PAGE = "DogovorQualifiersTabPage";

        // Управление лимитами
        private const string _LIMITS_TAB_PAGE = "limitTabPage";
        private const string _PLAN_TAB_NAME_WPF = "planPage";

        //ФОРМИРОВАНИЕ ЗАКАЗА В ТОРГАХ
        private const string _COMPETITION_FORMATION_TAB_NAME_WPF = "orderInLotWPFTabPage";

        //ЖАЛОБЫ
        private const string _COMPLAINS_LIST_TAB_NAME_WPF = "complainsTabPage";

        //ЛИМИТЫ
        private const string _LIMITS_LIST_TAB_NAME_WPF = "limitsTabPage";

        //ОБЩЕСТВЕННЫЕ ОБСУЖДЕНИЯ
        private const string _PUBLIC_DISCUSSIONS_TAB_PAGE = "PublicDiscussionsTabPage";

        //ТИПОВЫЕ ШАБЛОНЫ КПРЗ
        private const string _STANDARDTEMPLATES_TAB_PAGE = "StandardTemplateTabPage";

        //ИСПОЛЬЗОВАНИЕ ШАБЛОНОВ КПРЗ
        private const string _COOPCOMPTEMPLATES_TAB_PAGE = "CoopCompTemplatesTabPage";

        //ПЛАН-ЗАКУПКИ
        private const string _PURCHASEPLAN_TAB_PAGE = "PurchasePlanTabPage";

        //АНАЛИТИКА
        private const string _ANALYTICS_TAB_PAGE = "AnalyticsTabPage";

        //ЦЕНОВЫЕ ПРЕДЛОЖЕНИЯ
        private const string _OFFER_PRICE_TAB_PAGE = "offerPriceTabPage";

        //ИЗВЕЩЕНИЯ ЗАКАЗЧИКА
        private const string _CUSTOMER_NOTIFICATIONS_TAB_PAGE = "customerNotificationsTabPage";

        //НОРМИРОВАНИЕ
        private const string _RATIONING_TAB_PAGE = "rationingTabPage";

        //СЕССИИ КОМИССИИ НА ЭЭФ
        private const string _SESSION_TAB_PAGE = "sessionTabPage";

        //ПРЕДВАРИТЕЛЬНЫЙ ЗАКАЗ
        private const string _PRELIMINARY_ORDER_TAB_PAGE = "preliminaryOrderTabPage";

        //ОТЧЕТЫ ЗАКАЗЧИКОВ
        private const string _CUSTOMER_REPORTS_PAGE = "customerReportsTabPage";

        //ЗАПРОСЫ НА КОТИРОВКИ
        private const string _REQUEST_QUOTATIONS_PAGE = "requestQuotationsTabPage";

        //ПОЧТА
        private const string _MAIL_TAB_PAGE = "mailTabPage";

        private const string _NOTIFICATIONS_TAB_PAGE = "NotificationsTabPage";

        //ЗАДАЧИ
        private const string _USERTASKS_TAB_PAGE = "UserTasksTabPage";

        //ЧЕК-ЛИСТЫ
        private const string _CHECKLISTS_TAB_PAGE = "CheckListTabPage";

        #region Таймауты

        /// <summary>
        /// Default timeout for explanation requests, as an integer constant, separate from the
        /// TimeSpan timeouts below.
        /// </summary>
        private const int _DEFAULT_EXPLANATION_REQUESTS_TIMEOUT = 240;

        #endregion //Таймауты

        /// <summary>
        /// TimeSpan(hours, minutes, seconds), so (0, 10, 0) is ten minutes. Fields marked readonly
        /// are fixed after construction; the others may be reassigned.
        /// </summary>
        private readonly TimeSpan _timeout = new TimeSpan(0, 10, 0); // 10 min
        private CandidatesDirForm _canddf;
        private RegionsDirectForm _rdf;
        private object _getcompetitionmistakes;
        /// <summary>
        /// Per-feature polling intervals. Each is ten minutes except the order reminders, which use
        /// thirty.
        /// </summary>
        private TimeSpan _timeoutDoc = new TimeSpan(0, 10, 0); // 10 min
        private TimeSpan _timeoutCompDoc = new TimeSpan(0, 10, 0); // 10 min
        private TimeSpan _timeoutNewOrders = new TimeSpan(0, 10, 0); // 10 min
        private readonly TimeSpan _timeoutEndEditOrders = new TimeSpan(0, 10, 0); // 10 min
        private TimeSpan _timeoutNewMail = new TimeSpan(0, 10, 0); // 10 min
        /// <summary>
        /// TimeSpan(0, 30, 0) gives thirty minutes, three times the other notification intervals.
        /// </summary>
        private readonly TimeSpan _timeoutRemindersForOrders = new TimeSpan(0, 30, 0); // 30 min
        private TimeSpan _timeoutNewComplains = new TimeSpan(0, 10, 0); // 10 min
        private TimeSpan _timeoutOrdersConsideration = new TimeSpan(0, 10, 0); // 10 min
        private TimeSpan _timeoutCheckingRuntimeUserMessage = new TimeSpan(0, 10, 0); // 10 min

        /// <summary>
        /// Reminders window shown by ShowRemindersForm when both TradeReminders and ShowReminders
        /// are set.
        /// </summary>
        private Wnd_Reminders _wndWndReminderForm;
        private ReportMenu _reportMenu;
        /// <summary>
        /// Background threads for the different notification checks, one field per kind of check.
        /// </summary>
        private Thread _notificationThreadDoc;
        private Thread _notificationThreadCompetitionDoc;
        private Thread _notificationThreadNewOrders;
        private Thread _runtimeusermessageThread;
        private Thread _remindersForOrdersThread;
        private Thread _notificationThreadNewComplains;
        private Thread _notificationThreadNewMail;
        private Thread _longrequestThread;
        /// <summary>
        /// Exposes the long-request thread so code outside the form can set or read it.
        /// </summary>
        public Thread LongrequestThread
        {
            get { return _longrequestThread; }
            set { _longrequestThread = value; }
        }
        /// <summary>
        /// Last-seen date values for documents and new orders, stored as long. There are two fields
        /// for each kind.
        /// </summary>
        private long _lastNewDocDate;
        private long _lastNewDocDate2;
        private long _lastNewOrdersDate;
        private long _lastNewOrdersDate2;
        /// <summary>
        /// Lock object for code that must not run concurrently on the fields it guards.
        /// </summary>
        private readonly object _guard = new object();
        /// <summary>
        /// Status collections for documents, competition documents and orders. The string fields
        /// hold them in joined form.
        /// </summary>
        private readonly Dictionary<string, string> _allDocStatus = new Dictionary<string, string>();
        private readonly List<string> _docStatuses = new List<string>();
        private readonly List<string> _compDocStatuses = new List<string>();
        private readonly List<string> _orderStatuses = new List<string>();
        private string _docStatusesString;
        private string _orderStatusesString;
        /// <summary>
        /// A file named "lastopened" in the executable's folder, found through
        /// Application.ExecutablePath. Its location does not depend on the current directory.
        /// </summary>
        private readonly string _startupPageFilePath = Path.GetDirectoryName(Application.ExecutablePath) + "\\lastopened";

        /// <summary>
        /// Starts as true. The startup page is saved unless something clears this flag.
        /// </summary>
        private bool _saveStartupPage = true;

        /// <summary>
        /// Update-checker timer. It is created only when UseAutoUpdateChecker is on and
        /// miAutoUpdateChecker is checked, so it can remain null.
        /// </summary>
        private Timer _createAndStartUpdateCheckerTimer;

        /// <summary>
        /// Создание и старт таймера сбора данных о работе клиента.
        /// </summary>
        private void CreateAndStartServiceTimer()
        {
            //Создание таймера
            Timer timer = new Timer(1000 * 60);
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so this handler touches
            // _serviceClienInfoData outside the UI thread.
            timer.Elapsed += (o, args) =>
                             {
                                 // Adds one sample per tick. With a 60 000 ms interval, that is
                                 // one sample per minute.
                                 _serviceClienInfoData.Add(new ServiceClientDataClass());
                                 // After the 60th sample (about one hour) the batch goes to the
                                 // server and the list is emptied. If the save call throws, Clear
                                 // is not reached and the next tick tries again with 61 samples.
                                 if (_serviceClienInfoData.Count >= 60)
                                 {
                                     ServerProxyCommon.Instance.SaveServiceClientData(_serviceClienInfoData);
                                     _serviceClienInfoData.Clear();
                                 }
                             };
            // AutoReset true makes the timer fire repeatedly instead of once.
            timer.AutoReset = true;
            //Старт таймера
            timer.Start();
        }

        /// <summary>
        /// Создание и старт таймера сохранения данных мониторинга запросов.
        /// </summary>
        private void CreateAndStartQueriesMonitoringTimer()
        {
            //Создание таймера
            Timer timer = new Timer(1000 * 60 * 60);
            // The interval is 1000 * 60 * 60 = 3 600 000 ms, so the handler runs hourly on a
            // thread-pool thread.
            timer.Elapsed += (o, args) =>
            {
                // Calls ucOrders directly from the timer thread, so ucOrders must exist by the
                // first tick, an hour after start.
                ucOrders.SaveQueriesMonitoringData();
            };
            timer.AutoReset = true;
            //Старт таймера
            timer.Start();
        }


        /// <summary>
        /// Shared between the service timer and nothing else shown. Field initializers run before
        /// the constructor body, so the list exists before the timer is created.
        /// </summary>
        private readonly List<ServiceClientDataClass> _serviceClienInfoData = new List<ServiceClientDataClass>();

        /// <summary>
        /// Background worker created together with the form.
        /// </summary>
        private MyBackgroundWorker _backgroundWorker = new MyBackgroundWorker();

        /// <summary>
        /// Default GUI settings document with one element per registry. Each element sets
        /// RowsInPage to 70. OrdersList and CompetitionList add filter defaults, and DogovorList
        /// adds a default View of Dogovors. The declaration says windows-1251, which matters if the
        /// text is written to a file with that encoding.
        /// </summary>
        private string _XML =
            "<?xml version='1.0' encoding='windows-1251'?>\r\n" +
            "<config>\r\n" +
            "    <PlanReestr>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </PlanReestr>\r\n" +
            "    <PlanPosList>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </PlanPosList>\r\n" +
            "    <ReportTemplates>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </ReportTemplates>\r\n" +
            "    <Rationing>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </Rationing>\r\n" +
            "    <PurchasePlan>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </PurchasePlan>\r\n" +
            "    <PublicDiscussions>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </PublicDiscussions>\r\n" +
            "    <OrderDocuments>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </OrderDocuments>\r\n" +
            "    <OfferPrice>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </OfferPrice>\r\n" +
            "    <Limits>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </Limits>\r\n" +
            "    <CustomerNotifications>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </CustomerNotifications>\r\n" +
            "    <CoopCompTemplates>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </CoopCompTemplates>\r\n" +
            "    <ContractsDirectory>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </ContractsDirectory>\r\n" +
            "    <Complains>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </Complains>\r\n" +
            "    <CompetitiveComissionSession>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </CompetitiveComissionSession>\r\n" +
            "    <Competitions>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </Competitions>\r\n" +
            "    <AnalyticsReestr>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </AnalyticsReestr>\r\n" +
            "    <UcDrugDir>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </UcDrugDir>\r\n" +
            "    <Planning>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </Planning>\r\n" +
            "    <Orders>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </Orders>\r\n" +
            "    <OrdersList>\r\n" +
            "        <Filters>\r\n" +
            "            <SearchByOrderDate>true</SearchByOrderDate>\r\n" +
            "        </Filters>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </OrdersList>\r\n" +
            "    <CompetitionList>\r\n" +
            "        <Filters>\r\n" +
            "            <UseOrModeForDateFilters>false</UseOrModeForDateFilters>\r\n" +
            "            <AdvancedSearchToggled>false</AdvancedSearchToggled>\r\n" +
            "        </Filters>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </CompetitionList>\r\n" +
            "    <CompetitionDocumentsList>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </CompetitionDocumentsList>\r\n" +
            "    <CompetitionDocumentsDir>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </CompetitionDocumentsDir>\r\n" +
            "    <DogovorList>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "        <View>Dogovors</View>\t\r\n" +
            "    </DogovorList>\r\n" +
            "    <DogovorQualifiers>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </DogovorQualifiers>\r\n" +
            "    <ContractsList>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </ContractsList>\r\n" +
            "    <ZMOCompetitions>\r\n" +
            "        <RowsInPage>70</RowsInPage>\r\n" +
            "    </ZMOCompetitions>\r\n" +
            "</config>";


        #region Главное меню

        /// <summary>
        /// Main menu items created in InitializeComponent. Their visibility and state are adjusted
        /// in the constructor.
        /// </summary>
        private MenuStrip mainMenu1;
        private ToolStripMenuItem directoriesMenuItem;
        private ToolStripMenuItem menuItem2;
        private ToolStripMenuItem miExit;
        private ToolStripMenuItem catalogMenuItem;
        private ToolStripMenuItem propertiesMenuItem;
        private ToolStripMenuItem menuItem3;
        private ToolStripMenuItem miReports;
        private ToolTip toolTip;
        private ToolStripMenuItem candidateDirMenuItem;
        private ToolStripMenuItem customerDirMenuItem;
        private ToolStripMenuItem uReportsMenuItem;
        private ToolStripMenuItem wordDocTypeMenuItem;
        private ToolStripMenuItem menuItemHelp;
        private ToolStripMenuItem menuItemAbout;
        private IContainer components;
        private ToolStripMenuItem comissionSamplesMenuItem;
        private ToolStripMenuItem regionsDirectMenuItem;
        private ToolStripMenuItem parametersMenuItem;
        private ImageList maintabImageList;
        private StatusBar mainStatusBar;
        private StatusBarPanel statusBarPanel;
        private ToolStripMenuItem settingsMenuItem;
        private ToolStripMenuItem oosRobotCommandMenuItem;
        private ToolStripMenuItem competitionDocumentTypeMenuItem;
        private ToolStripMenuItem helpMenuItem;
        private ToolStripMenuItem userMenuItem;

        private ToolStripMenuItem mUnitsMenuItem;
        private ToolStripMenuItem competitionGroupsMenuItem;
        private ToolStripMenuItem areaDirectoryMenuItem;
        private ToolStripSeparator reportsSeparator;
        private ToolStripMenuItem menuItemMail;
        private ToolStripMenuItem menuItemOpenMailClient;
        private ToolStripMenuItem menuItemView;
        private ToolStripMenuItem remindersMenuItem;
        private ToolStripMenuItem interdepartmentalCommissionReestrMenuItem;
        private ToolStripMenuItem getCompetitionMistakesMenuItem;
        private TableLayoutPanel tableLayoutPanel1;
        private TabControl mainTabControl;
        private Panel authorizedAgenciesPanel;
        private ComboBox authorizedAgenciesComboBox;
        private Label label1;
        private ToolStripMenuItem organisationMenuItem;
        private ToolStripMenuItem userEditMenuItem;
        private ToolStripMenuItem AuthorizationInformationMenuItem;
        private ToolStripMenuItem CompGroupCatalog;
        private ToolStripMenuItem SubstantiationMenuItem;
        private ToolStripMenuItem reportRequestsMenuItem;
        private ToolStripMenuItem notificationsMenuItem;
        private ToolStripMenuItem notificationHistoryMenuItem;
        private ToolStripMenuItem loadQualifiersMenuItem;
        private ToolStripMenuItem targetArticleMenuItem;
        private ToolStripMenuItem menuItemKOSGU;
        private ToolStripMenuItem costsTypeMenuItem;
        private ToolStripMenuItem functionalClassificationMenuItem;
        private ToolStripMenuItem liabilitiesMenuItem;
        private ToolStripMenuItem authorizedAgenciesDirMenuItem;
        private ToolStripMenuItem rejectReasonsDirMenuItem;
        private ToolStripMenuItem orderRemarksStandardMenuItem;
        private ToolStripMenuItem drugListMenuItem;
        private ToolStripMenuItem CooperativeCompPositionsMenuItem;
        private ToolStripMenuItem miDefaultValues;
        private ToolStripMenuItem qualifiersDirMenuItem;
        private ToolStripMenuItem OLAPMenuItem;
        private ToolStripMenuItem competitionDatesRestrictionMenuItem;
        private ToolStripMenuItem miGotoSite;
        private ToolStripMenuItem investProgramsMenuItem;
        private ToolStripMenuItem btnDepartmentToolStripMenuItem;
        private ToolStripMenuItem catalogJNVLPMenuItem;
        private ToolStripMenuItem catalogSMPMenuItem;
        private ToolStripMenuItem catalogRegulationsInfoMenuItem;
        private ToolStripMenuItem CatalogRegionSubdomainsMenuItem;
        private ToolStripMenuItem nationalProjectMenuItem;
        private ToolStripMenuItem catalogCustomMenuItem;
        private ToolStripMenuItem catalogTypeBudgetMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem competitionComissionMenuItem;
        private ToolStripMenuItem coopCompTemplateImport;
        private ToolStripMenuItem tsTabsList;
        private ToolStripMenuItem miInterdepartamentalComission;
        private ToolStripMenuItem miInterdepartamentalComissionTemplates;
        private ToolStripMenuItem miWorkingGroupTemplates;
        private ToolStripMenuItem miInterdepartamentalComissionMembers;
        private ToolStripMenuItem miWorkingGroupMembers;
        private ToolStripMenuItem RequestsToUserToolStripMenuItem;
        private ToolStripMenuItem SendedRequestsToUserToolStripMenuItem;
        private ToolStripMenuItem pivotTableToolStripMenuItem;
        private UC_Dogovor dogovorList;
        private ToolStripMenuItem miAutoUpdateChecker;
        private ToolStripMenuItem calendarMenuItem;
        private ToolStripMenuItem miExpendituresInRationing;
        private ToolStripMenuItem miPositionsInRationing;
        private ToolStripMenuItem miRationingRequirementsMandatoryList;
        private ToolStripMenuItem medicalDeviceCatalogMenuItem;
        private ToolStripMenuItem catalogTruMenuItem;
        private ToolStripMenuItem catalogKOKSMenuItem;
        private ToolStripMenuItem MultipleOrderDocTemplateAdd;
        private ToolStripMenuItem miGotoPortalZMO;
        private ToolStripMenuItem orderApprovalTemplateMenuItem;
        private ToolStripMenuItem nomenclatureMenuItem;
        private ToolStripMenuItem okpdCharacteristicsList;
        private ToolStripMenuItem sessionTypeMenuItem;
        private ToolStripMenuItem helpdeskMenuItem;
        private ToolStripMenuItem ticketCaegoryMenuItem;
        private ToolStripMenuItem miRationing;
        private ToolStripMenuItem russianPurchaseMenuItem;
        private ToolStripMenuItem priorityCustomersMenuItem;
        private ToolStripMenuItem competitionPositionPropertiesMenuItem;
        private ToolStripMenuItem competitionPropertiesMenuItem;
        private ToolStripMenuItem geographyMenuItem;
        private ToolStripMenuItem OrganizationsGroupMenuItem;
        private ToolStripMenuItem FinancesGroupMenuItem;
        private ToolStripMenuItem catalogCriteriaMenuItem;
        private ToolStripMenuItem orderFormFieldsPromptMenuItem;
        private ToolStripMenuItem bDocAttribMenuItem;
        private ToolStripMenuItem bPieEditorMenuItem;
        private ToolStripMenuItem uC_WordDocPatternMenuItem;
        private ToolStripMenuItem toolStripMenuItemOftenUsedOrderRemark;
        private ToolStripMenuItem userTaskTypesToolStripMenuItem;
        private ToolStripMenuItem documentTypesMenuItem;
        private ToolStripMenuItem PlacementFeaturesConfigsMenuItem;

        /// <summary>
        /// Mail window state: a flag saying whether it is open, the window object and a separate
        /// AppDomain for it.
        /// </summary>
        private bool mailWindowOpened = false;
        private MailPresent mailWindow;
        private System.AppDomain appDomainMail;

        /// <summary>
        /// Helpdesk window state. A WPF DispatcherTimer is used for the ticket count, so its ticks
        /// run on the dispatcher thread and not the thread pool.
        /// </summary>
        private bool helpdeskWindowOpened = false;
        private Wnd_TicketList helpdeskWindow;
        private System.Windows.Threading.DispatcherTimer _timerForGettingTicketCount;

        #endregion

        #region Вкладки

        /// <summary>
        /// Controls hosted in the main tabs, one field per registry tab.
        /// </summary>
        private UC_CompetitionDocuments _ucCompetitionDocuments;
        private ContractProjectsList contractProjectList;
        private QuotationQueryRegister quotationQueryRegister;
        private WPF.Contracts.UC_ContractsDirectory ucContractsDirectory;
        private UC_DogovorQualifiers ucDogovorQualifiers;
        private UCOrders ucOrders;
        private UC_ReportTemplates ucReportTemplates;
        private UC_Competitions ucCompetition;
        private UC_ZMOCompetitions ucZMOCompetition;
        private UC_CustomerReports ucCustomerReports;
        private UC_RequestQuotations ucRequestQuotations;
        private UC_Complains ucComplains;
        private UC_Limits ucLimits;
        /// <summary>
        /// MainWindow is the alias for Velvotra.Mail.MainWindow given in the using directives, not
        /// a WPF application window.
        /// </summary>
        private MainWindow mailWindowTab;
        private UC_Plan ucPlan;
        private UC_OrderDocuments ucOrderDocuments;
        private UC_PublicDiscussions UCPublicDiscussions;
        private UC_CoopCompTemplates ucCoopCompTemplates;
        /// <summary>
        /// The same UC_CoopCompTemplates type serves two tabs, the cooperative templates and the
        /// standard templates, through separate instances.
        /// </summary>
        private UC_CoopCompTemplates ucStandardTemplates;
        private UC_PurchasePlan ucPurchasePlan;
        private UC_AnalyticsReestr ucAnalyticsReestr;
        private UC_OfferPrice ucOfferPrice;
        private UC_CustomerNotifications ucCustomerNotifications;
        private UC_Rationing ucRationing;
        private UC_CompetitiveComissionSession ucSession;
        private UC_PreliminaryOrder ucPreliminaryOrder;
        private UC_CheckList ucCheckList;
        private UC_Notifications ucNotifications;
        private UserTaskRegistryView _userTaskRegistryView;

        #endregion Вкладки.

        #region Mail

        /// <summary>
        /// Поток для запуска почтового окна как отдельной программы
        /// </summary>
        private Thread mailThread = new Thread(() => { });
        #endregion //Mail
        /// <summary>
        /// Starts in the Reconnecting state until a transport status says otherwise.
        /// </summary>
        private TransportServerStatus _currentStatus = TransportServerStatus.Reconnecting;
        /// <summary>
        /// -1 means no tab has been selected yet, since valid tab indices start at 0.
        /// </summary>
        private int _lastSelectedTabIndex = -1;
        /// <summary>
        /// A file named "lastAgency" next to the executable, kept apart from the per-agency Params
        /// folders.
        /// </summary>
        private readonly string _lastAgencyPath = Path.GetDirectoryName(Application.ExecutablePath) + "\\lastAgency";


        /// <summary>
        /// Builds the window. InitializeComponent comes first because everything after it uses the
        /// designer-created controls and menu items.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            // In the designer, stop after InitializeComponent so that no parameters, server calls
            // or timers run.
            if (DesignMode)
                return;

            // The DevExpress theme is set before any WPF tab control is created, so those controls
            // pick it up.
            DevExpress.Xpf.Core.ThemeManager.ApplicationThemeName = "DXStyle";
            // Must run before SetUpTagToPage below, which reads GlobalOperatorInfo.HelpTags, and
            // before the title uses UserInfo.UserName.
            GlobalOperatorInfo.Load();

            // сохраняем адреса справок в общих настройках
            VelvotraHelpProvider.Server = Parameters.Instance.GetValue("VelvotraHelpProviderServer");
            // Help server and fallback page come from Parameters. Tags are mapped to pages only
            // after both are set.
            VelvotraHelpProvider.SitePageWhenHelpNoFound = Parameters.Instance.GetValue("VelvotraHelpProviderSitePageWhenHelpNoFound");
            VelvotraHelpProvider.SetUpTagToPage(GlobalOperatorInfo.HelpTags);

            // Создание GUI.xml файлов если необходимо
            CheckGUIXML();

            // The agency panel and the last agency are set up before the tabs. Later steps also
            // rely on the selected agency, including the window-position file path.
            InitializeAuthorizedAgenciesPanel();
            SetLastAgency();
            InitializeTabs();
            // Appends ": SystemName" when that parameter exists.
            if (Parameters.Instance.Contains("SystemName"))
                Text = Text + $": {Parameters.Instance.GetValue("SystemName")}";
            // A customer-bound operator gets a whole new title, replacing any SystemName suffix.
            // Example: "АРМ Заказчика (type): name".
            if (PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"])
                Text = $"АРМ Заказчика ({GlobalClientInfo.MunicipalType}): {GlobalClientInfo.CustName}";
            // The user name is always appended last, after three spaces, to whichever title was
            // chosen above.
            Text = Text + $"   {GlobalOperatorInfo.UserInfo.UserName}";

            // Reminders open at start only when both TradeReminders and ShowReminders are true.
            if (Parameters.Instance["TradeReminders"]
                && Parameters.Instance["ShowReminders"]
                )
                ShowRemindersForm(true);

            // The menu is set up after the tabs and reminders, and before mail and helpdesk.
            InitializeMainMenu();

            //Почта
            InitializeMailSystem();
            //Обратная связь
            InitializeHelpDesk();

            //Отображение вкладки при запуске
            SetStartupPage();

            //Проверка обновлений программы
            miAutoUpdateChecker.Visible = !Parameters.Instance["UseAutoUpdateChecker"]; // убираем кнопку проверки обновления, если оно включено автоматом
            // The checkbox state comes from the operator's saved configuration.
            miAutoUpdateChecker.Checked = OperatorConfig.Instance.AutoCheckUpdates;
            // Subscribes to static events. The handlers stay attached to this form's methods for
            // as long as those events hold them.
            ReportRequestsWatcher.ReportIsReady += NotifyReportCreated;
            OrderComptFormationWatcher.FormationIsReady += NotifyMonitoringFormation;

            //Сервисные данные
            if(PermissionSet.LocalPermissions["Operators", "AllowCollectServiceClientData"])
            {
                CreateAndStartServiceTimer();
            }
            // Hourly monitoring saves need their own permission, separate from service data.
            if (PermissionSet.LocalPermissions["Operators", "AllowCollectQueriesMonitoringClientData"])
            {
                CreateAndStartQueriesMonitoringTimer();
            }

            //Создание и старт таймера.
            if (Parameters.Instance["UseAutoUpdateChecker"] && miAutoUpdateChecker.Checked)
            {
                CreateAndStartUpdateCheckerTimer();
            }

            // The button is shown only when ShowGoToSiteButton is set, and it then gets a
            // system-specific image.
            miGotoSite.Visible = Parameters.Instance["ShowGoToSiteButton"];
            if (Parameters.Instance["ShowGoToSiteButton"])
            {
                // The two checks are independent. If both held, the second image would replace the
                // first.
                if (SystemUUID.IsFenlador)
                {
                    miGotoSite.Image = Properties.Resources.Fenlador_x300;
                }
                if (SystemUUID.IsRalrolioRepublic)
                {
                    miGotoSite.Image = Properties.Resources.RalrolioRepublic;
                }
            }
            // The ZMO portal item is shown only for a non-empty ZMOMainURL.
            miGotoPortalZMO.Visible = !string.IsNullOrEmpty(Parameters.Instance.GetValue("ZMOMainURL"));

            // Runs last, so the restored bounds are applied after all other setup and the path
            // uses the final selected agency.
            LoadWindowPositionData();
        }

        /// <summary>
        /// Reads Top, Left, Width, Height and State from the agency's file if it exists. Each value
        /// is applied on its own: a missing or non-integer element is skipped and the current value
        /// is kept. It then subscribes to FormClosing so the bounds are saved on close.
        /// </summary>
        private void LoadWindowPositionData()
        {
            // A relative path, so it resolves against the process's current directory, not the
            // executable folder.
            string configFile = GetXmlConfigFileName();
            if (File.Exists(configFile))
            {
                try
                {
                    // Looks for Root/WindowPositionData. If that element is absent, nothing is
                    // applied and no error occurs.
                    XElement configHeader = XDocument.Load(configFile).Root?.Element("WindowPositionData");
                    if (configHeader != null)
                    {
                        XElement windowPositionNode = configHeader.Element("Top");
                        if (windowPositionNode != null && int.TryParse(windowPositionNode.Value, out var dataToLoad))
                        {
                            Top = dataToLoad;
                        }
                        windowPositionNode = configHeader.Element("Left");
                        if (windowPositionNode != null && int.TryParse(windowPositionNode.Value, out dataToLoad))
                        {
                            Left = dataToLoad;
                        }
                        windowPositionNode = configHeader.Element("Width");
                        if (windowPositionNode != null && int.TryParse(windowPositionNode.Value, out dataToLoad))
                        {
                            Width = dataToLoad;
                        }
                        windowPositionNode = configHeader.Element("Height");
                        if (windowPositionNode != null && int.TryParse(windowPositionNode.Value, out dataToLoad))
                        {
                            Height = dataToLoad;
                        }
                        windowPositionNode = configHeader.Element("State");
                        // State is stored as the integer of FormWindowState: 0 Normal, 1
                        // Minimized, 2 Maximized. The cast does not check the range.
                        if (windowPositionNode != null && int.TryParse(windowPositionNode.Value, out dataToLoad))
                        {
                            WindowState = (FormWindowState)dataToLoad;
                        }
                    }
                }
                catch // XML файл испорчен - удаляем его
                {
                    // Any exception while loading or applying the values deletes the file. The
                    // next close writes a fresh one.
                    File.Delete(configFile);
                }
            }
            // The save handler is attached here, after loading, and is not tied to whether the
            // file existed. Each call to this method adds another handler.
            FormClosing += (sender, args) => SaveWindowPositionData();
        }

        /// <summary>
        /// Example: agency id 5 gives "Params\5\ClientOperatorWindowPositionData.xml". The id is
        /// read on every call, so a change of agency between load and close saves into the new
        /// agency's folder.
        /// </summary>
        private string GetXmlConfigFileName()
        {
            return $"Params\\{GlobalOperatorInfo.SelectedAuthorizedAgencyId}\\ClientOperatorWindowPositionData.xml";
        }

        /// <summary>
        /// Writes a Root/WindowPositionData document. Bounds are written only in the Normal state,
        /// because maximized or minimized bounds are not the ones to restore. Example: closing
        /// while maximized stores only State 2, and the next load keeps the default bounds.
        /// </summary>
        private void SaveWindowPositionData()
        {
            XDocument configFile = new XDocument();
            XElement configHeader = new XElement("WindowPositionData");
            if (WindowState == FormWindowState.Normal)
            {
                configHeader.Add(new XElement("Top", Top));
                configHeader.Add(new XElement("Left", Left));
                configHeader.Add(new XElement("Width", Width));
                configHeader.Add(new XElement("Height", Height));
            }
            configHeader.Add(new XElement("State", (int)WindowState));
            configFile.Add(new XElement("Root", configHeader));
            var configFileName = GetXmlConfigFileName();
            // Path.GetDirectoryName can return null; ?? turns that into an empty string.
            var configFileDir = Path.GetDirectoryName(configFileName) ?? string.Empty;
            if (!Directory.Exists(configFileDir))
            {
                // CreateDirectory also creates any missing parent folders, such as Params itself.
                Directory.CreateDirectory(configFileDir);
            }
            // Save overwrites any existing file, including one deleted earlier because it was
            // corrupt.
            configFile.Save(configFileName);
        }
    }
}
