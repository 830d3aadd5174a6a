/*
 * Builds the order edit window's controls in code: InitializeComponent creates one instance for
 * each field declared here and subscribes the window's handlers to their events. This covers the
 * main menu, the order header, lots, plan lines, commission members, delivery and payment
 * schedules, price substantiation and required documents. The fields are internal, so the window's
 * other partial files can reach them, but each one holds null until InitializeComponent runs. Only
 * instances and event wiring are set up here; no control property is set and nothing is placed
 * into a parent. Several controls share one handler, so those handlers must check which control
 * raised the event.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Tools;


namespace Velvotra.Client.Operator.WPF.Orders
{
    public partial class Wnd_OrderEdit : Window, INotifyPropertyChanged
    {
        #region Layout

        /// <summary>
        /// Set to this window itself, and the window's Loaded and Closing subscriptions are made
        /// through it.
        /// </summary>
        internal Wnd_OrderEdit wndOrderEdit;
        /// <summary>
        /// Both storyboards end in the same Storyboard_Completed handler, so that handler can tell
        /// which animation finished only by its sender.
        /// </summary>
        internal Storyboard firstStoryboard;
        internal Storyboard secondStoryboard;
        /// <summary>
        /// Its DataChanged event runs DataSourceProvider_OnDataChanged each time the provider's
        /// data changes.
        /// </summary>
        internal AsyncObjectDataProvider orderDataProvider;

        internal BarButtonItem bbiSaveOrder;
        internal BarButtonItem bbiPrint;
        internal BarButtonItem bbiCheckOrder;
        internal BarButtonItem bbiAdditionalDocs;
        internal BarButtonItem bbiDownloadOnTypeDocs;
        internal BarButtonItem bbiRecreateOrder;
        internal BarButtonItem bbiHistory;
        internal BarButtonItem bbiChangeStatus;
        internal BarButtonItem bbiSign;
        internal BarButtonItem bbiViewSigns;
        internal BarButtonItem bbiRemoveSign;
        internal BarButtonItem bbiRemoveAllSign;
        internal BarButtonItem bbiViewNotes;
        /// <summary>
        /// bbiAddNote, bsbiAddNote and bbiAddNoteItem all run bbiAddNote_OnItemClick, so clicking
        /// the split button and clicking its item do the same thing.
        /// </summary>
        internal BarButtonItem bbiAddNote;
        internal BarSplitButtonItem bsbiAddNote;
        internal BarButtonItem bbiAddNoteItem;
        internal BarButtonItem bbiAddNoteFromOftenRemarks;
        internal BarButtonItem bbiAddExtraCheckNote;
        internal BarButtonItem bbiApprovedList;
        internal BarButtonItem bbiApproved;
        internal BarButtonItem biApprovalsHistory;
        internal BarButtonItem bbiInterdepartamentalCommission;
        internal BarButtonItem bbiInterdepartamentalCommissionSessions;
        internal BarButtonItem bbiViewContractTemplate;
        internal BarButtonItem bbiRequiredDocuments;
        internal BarButtonItem bbiCreateTicket;
        internal BarButtonItem bbiSetOrderView;
        /// <summary>
        /// bbiStatus and mainMenuBar are only created here and get no handler.
        /// </summary>
        internal BarStaticItem bbiStatus;
        internal Bar mainMenuBar;

        internal DockLayoutManager layoutManager;
        internal LayoutGroup layoutRoot;
        internal LayoutGroup authorizedAgencyPanel;
        /// <summary>
        /// cbAuthorizedAgencies and most other ComboBoxEdit fields send Spin to the shared
        /// ComboBox_Spin handler; cbeContractLifeCycle, cbDeliveryCustomer and cbPaymentCustomer
        /// are the exceptions.
        /// </summary>
        internal ComboBoxEdit cbAuthorizedAgencies;
        internal LayoutGroup pnlOrganizer;
        internal ComboBoxEdit beOrganizer;
        internal ButtonEdit beTemplateGrbsName;
        internal ButtonInfo btnTemplateGrbsEdit;
        internal System.Windows.Controls.Label lCustomer;
        internal ButtonInfo btnCustomerEdit;
        internal ButtonInfo beSelectCustomer;
        internal System.Windows.Controls.TextBox tbOutputNumber;
        internal DateEdit deOutputDate;
        internal System.Windows.Controls.StackPanel panelOrderDateClose;
        internal DateEdit deInputDate;
        internal ButtonEdit beReestrNumber;
        internal ButtonInfo btnSetReestrNumber;
        internal System.Windows.Controls.StackPanel panelDateConfirmOrder;
        internal LayoutGroup pnlOrderGroup;
        /// <summary>
        /// beGroup reacts through DefaultButtonClick on the editor itself instead of a separate
        /// ButtonInfo.
        /// </summary>
        internal ButtonEdit beGroup;
        internal LayoutGroup pnlOrderObject;
        internal MemoEdit meOrderObject;
        /// <summary>
        /// Hooked to EditValueChanging, not EditValueChanged, so
        /// CbCompetitionType_OnEditValueChanged runs before the new value is committed, whatever
        /// its name says.
        /// </summary>
        internal ComboBoxEdit cbCompetitionType;
        internal System.Windows.Controls.Grid cbPlacingWayGrid;
        internal ComboBoxEdit cbPlacingWay;
        internal CheckEdit cheCh19St48;
        internal CheckEdit cheResearchWorks;
        internal ComboBoxEdit cbDeliveryWorks;
        /// <summary>
        /// Checked and Unchecked both go to CheCooperativeCompetition_OnEditChecked, so the handler
        /// must read the current state instead of assuming a direction.
        /// </summary>
        internal CheckEdit cheCooperativeCompetition;
        internal System.Windows.Controls.Grid cbTradePlatformGrid;
        internal ComboBoxEdit cbTradePlatform;
        internal CheckEdit cheHasNumericAmount;
        /// <summary>
        /// The drug purchase and medical product flags each have a Changing handler, which runs
        /// before the value is set, and a Changed handler, which runs after it.
        /// </summary>
        internal CheckEdit cheDrugPurchase;
        internal CheckEdit cheMedicalProduct;
        internal CheckEdit cheInterdepartmentalCommission;
        internal CheckEdit ceContractLifeCycle;
        internal ComboBoxEdit cbeContractLifeCycle;
        internal ComboBoxEdit cbeBankingSupports;
        internal ComboBoxEdit cbeTreasurySupportType;
        internal System.Windows.Controls.Grid StandartContractGrid;
        internal ButtonEdit beStandardContract;
        internal ButtonInfo btnStandardContract;
        internal ButtonInfo btnCancelStandardContract;
        internal System.Windows.Controls.Grid NationalProjectGrid;
        internal ButtonEdit beNationalProject;
        internal ButtonInfo btnNationalProject;
        internal ButtonInfo btnCancelNationalProject;
        internal System.Windows.Controls.Grid pnlInvestPrograms;
        internal ComboBoxEdit beInvestPrograms;
        internal ComboBoxEdit cbCustomerContactPersons;
        internal TextEdit teCustomerContactPersons;
        internal ComboBoxEdit cbOwner;
        internal ButtonInfo btnSelectOwner;
        internal ComboBoxEdit cbContractServicePersons;
        internal ComboBoxEdit cdeRepetitionTypes;
        internal ButtonInfo beSelectPrimaryDocNumber;

        internal DXTabControl orderTabControl;
        internal BarButtonItem bbiLotCriteria;
        internal BarButtonItem bbiLotSumCalculate;
        /// <summary>
        /// Values for dgLots' unbound columns come from dgLots_OnCustomUnboundColumnData, while
        /// cell edits and resizing are handled on its view, dgLotsView.
        /// </summary>
        internal GridControl dgLots;
        internal GridColumn dgLots_ColumnOrder_Lot_Name;
        internal GridColumn OfferGuaranteeSumColumn;
        internal TableView dgLotsView;
        internal DXTabItem tabOrderAttrib;
        internal UC_Uniform_Head uniform_Head;
        internal GridControl dgAdditionalAttribs;
        internal TreeListView dgAdditionalAttribsView;
        /// <summary>
        /// A second UC_Uniform_Head that, unlike uniform_Head, gets no
        /// btnCoopTemplateOpen_Click_Event subscription.
        /// </summary>
        internal UC_Uniform_Head uniform_HeadContractProject;

        internal Bar barOrderKBK;
        internal BarButtonItem bbiAddOrderPlan;
        internal BarButtonItem bbiEditOrderPlan;
        internal BarButtonItem bbiDeleteOrderPlan;
        /// <summary>
        /// Runs the same bbiRecreateOrder_OnItemClick as the main menu's bbiRecreateOrder.
        /// </summary>
        internal BarButtonItem bbiRecreateOrderFromPlan;
        internal BarButtonItem bbiOpenWndPlanPos;
        internal GridControl dgKBK;
        /// <summary>
        /// This view and dgLotPlanView both send CellValueChanged to dgLotPlan_OnCellValueChanged,
        /// so edits in either grid take the same path.
        /// </summary>
        internal TableView dgOrderPlanningView;
        internal System.Windows.Controls.MenuItem miCopyFocusedCellValue;
        internal GridColumn colPlanPosId;
        internal GridColumn colKBKCode;
        internal GridColumn colTypeBudget;
        internal GridColumn colOKPDCode;
        internal GridColumn colKBKName;

        internal BarButtonItem bbiAddLotPos;
        internal BarButtonItem bbiEditLotPos;
        internal BarButtonItem bbiDeleteLotPos;
        internal GridControl dgLotPlan;
        internal GridColumn colPlanPosId_dgLotPlan;
        internal GridColumn colVidBudget;
        internal GridColumn WithoutNationalProject;
        internal GridColumn WithNationalProject;
        internal TableView dgLotPlanView;

        internal BarButtonItem bbiAddOrder;
        internal BarButtonItem bbiRemoveOrder;
        internal BarButtonItem bbiImportOrderData;
        internal BarButtonItem bbiOpenCoopOrder;
        internal GridControl dgCustomerOrders;
        internal GridControl dgContractLifeCycleConditions;

        internal UC_UniformEntity_CatalogKOKS uniformEntity_CatalogKOKS;
        internal UC_Uniform_CustomerRequirement uniform_CustomerRequirement;
        /// <summary>
        /// Its GatherOrderPosesInfo_Event is answered by
        /// Uniform_RestrictionSection_GatherOrderPosesInfo_Event in this window.
        /// </summary>
        internal UC_Uniform_RestrictionSection uniform_RestrictionSection;
        internal UC_Uniform_Preference uniform_Preference;

        internal BarButtonItem bbiAddComissionMember;
        internal BarButtonItem bbiEditComissionMember;
        internal BarButtonItem bbiRemoveComissionMember;
        internal GridControl dgComissionMembers;
        /// <summary>
        /// The ShowingEditor handler decides for each cell whether an editor opens, and a
        /// double-clicked row is handled separately by tvComissionMembers_RowDoubleClick.
        /// </summary>
        internal TableView tvComissionMembers;

        /// <summary>
        /// The delivery and payment customer boxes each subscribe both EditValueChanged and
        /// SelectedIndexChanged, and each has its own previous and next buttons.
        /// </summary>
        internal ComboBoxEdit cbDeliveryCustomer;
        internal ButtonInfo biPrevDeliveryCustomer;
        internal ButtonInfo biNextDeliveryCustomer;
        internal UC_DeliveryCalendar uc_DeliveryCalendar;
        internal ComboBoxEdit cbPaymentCustomer;
        internal ButtonInfo biPrevCustomer;
        internal ButtonInfo biNextCustomer;
        internal UC_PaymentCalendar uc_PaymentCalendar;

        internal DXTabItem tiPriceSubstantiation;
        internal BarButtonItem bbiAddSubstantiation;
        internal BarButtonItem bbiEditSubstantiation;
        internal BarButtonItem bbiDeleteSubstantiation;
        internal BarButtonItem bbiCalculateSubstantiation;
        internal GridControl dgPriceSubstantiation;
        /// <summary>
        /// Cell edits in the price substantiation grid are caught at CellValueChanging, before the
        /// new value is stored.
        /// </summary>
        internal TableView dgPriceSubstantiationView;

        internal BarButtonItem bbiAddRequiredDocuments;
        internal BarButtonItem bbiEditRequiredDocuments;
        internal BarButtonItem bbiRemoveRequiredDocuments;
        internal GridControl dgRequiredDocuments;
        internal TableView tvRequiredDocuments;
        /// <summary>
        /// Its Click, not its Checked state, runs BasePanelSizeChange_OnClick.
        /// </summary>
        internal ToggleButton btnFullScreen;

        /// <summary>
        /// Must run once per window, since a second call replaces every field with a new instance
        /// and adds second Loaded and Closing subscriptions to this same window.
        /// </summary>
        private void InitializeComponent()
        {
            wndOrderEdit = this;
            wndOrderEdit.Loaded += Wnd_OrderEdit_Loaded;
            wndOrderEdit.Closing += Wnd_OrderEdit_OnClosing;

            firstStoryboard = new Storyboard();
            firstStoryboard.Completed += Storyboard_Completed;
            secondStoryboard = new Storyboard();
            secondStoryboard.Completed += Storyboard_Completed;

            orderDataProvider = new AsyncObjectDataProvider();
            orderDataProvider.DataChanged += DataSourceProvider_OnDataChanged;

            // главное меню
            bbiSaveOrder = new BarButtonItem();
            bbiSaveOrder.ItemClick += bbiSaveOrder_OnItemClick;
            bbiPrint = new BarButtonItem();
            bbiPrint.ItemClick += bbiPrint_OnItemClick;
            bbiCheckOrder = new BarButtonItem();
            bbiCheckOrder.ItemClick += bbiCheckOrder_OnItemClick;
            bbiAdditionalDocs = new BarButtonItem();
            bbiAdditionalDocs.ItemClick += bbiAdditionalDocs_OnItemClick;
            bbiDownloadOnTypeDocs = new BarButtonItem();
            bbiDownloadOnTypeDocs.ItemClick += bbiDownloadOnTypeDocs_OnItemClick;
            bbiRecreateOrder = new BarButtonItem();
            bbiRecreateOrder.ItemClick += bbiRecreateOrder_OnItemClick;
            bbiHistory = new BarButtonItem();
            bbiHistory.ItemClick += bbiHistory_OnItemClick;
            bbiChangeStatus = new BarButtonItem();
            bbiChangeStatus.ItemClick += bbiChangeStatus_OnItemClick;
            bbiSign = new BarButtonItem();
            bbiSign.ItemClick += bbiSign_OnItemClick;
            bbiViewSigns = new BarButtonItem();
            bbiViewSigns.ItemClick += bbiViewSigns_OnItemClick;
            bbiRemoveSign = new BarButtonItem();
            bbiRemoveSign.ItemClick += bbiRemoveSign_OnItemClick;
            bbiRemoveAllSign = new BarButtonItem();
            bbiRemoveAllSign.ItemClick += bbiRemoveAllSign_OnItemClick;
            bbiViewNotes = new BarButtonItem();
            bbiViewNotes.ItemClick += bbiViewNotes_OnItemClick;
            bbiAddNote = new BarButtonItem();
            bbiAddNote.ItemClick += bbiAddNote_OnItemClick;
            bsbiAddNote = new BarSplitButtonItem();
            bsbiAddNote.ItemClick += bbiAddNote_OnItemClick;
            bbiAddNoteItem = new BarButtonItem();
            bbiAddNoteItem.ItemClick += bbiAddNote_OnItemClick;
            bbiAddNoteFromOftenRemarks = new BarButtonItem();
            bbiAddNoteFromOftenRemarks.ItemClick += bbiAddNoteFromOftenRemarks_OnItemClick;
            bbiAddExtraCheckNote = new BarButtonItem();
            bbiAddExtraCheckNote.ItemClick += bbiAddExtraCheckNote_OnItemClick;
            bbiApprovedList = new BarButtonItem();
            bbiApprovedList.ItemClick += bbiApprovedList_OnItemClick;
            bbiApproved = new BarButtonItem();
            bbiApproved.ItemClick += bbiApproved_OnItemClick;
            biApprovalsHistory = new BarButtonItem();
            biApprovalsHistory.ItemClick += biApprovalsHistory_OnItemClick;
            bbiInterdepartamentalCommission = new BarButtonItem();
            bbiInterdepartamentalCommission.ItemClick += bbiInterdepartamentalCommission_OnItemClick;
            bbiInterdepartamentalCommissionSessions = new BarButtonItem();
            bbiInterdepartamentalCommissionSessions.ItemClick += bbiInterdepartamentalCommissionSessions_OnItemClick;
            bbiViewContractTemplate = new BarButtonItem();
            bbiViewContractTemplate.ItemClick += bbiViewContractTemplate_ItemClick;
            bbiRequiredDocuments = new BarButtonItem();
            bbiRequiredDocuments.ItemClick += bbiRequiredDocuments_OnItemClick;
            bbiCreateTicket = new BarButtonItem();
            bbiCreateTicket.ItemClick += bbiCreateTicket_Click;
            bbiSetOrderView = new BarButtonItem();
            bbiSetOrderView.ItemClick += bbiSetOrderView_OnItemClick;
            bbiStatus = new BarStaticItem();
            mainMenuBar = new Bar();

            // шапка заказа
            layoutManager = new DockLayoutManager();
            layoutRoot = new LayoutGroup();
            authorizedAgencyPanel = new LayoutGroup();
            cbAuthorizedAgencies = new ComboBoxEdit();
            cbAuthorizedAgencies.EditValueChanged += CbAuthorizedAgencies_EditValueChanged;
            cbAuthorizedAgencies.Spin += ComboBox_Spin;
            pnlOrganizer = new LayoutGroup();
            beOrganizer = new ComboBoxEdit();
            beOrganizer.Spin += ComboBox_Spin;
            beTemplateGrbsName = new ButtonEdit();
            btnTemplateGrbsEdit = new ButtonInfo();
            btnTemplateGrbsEdit.Click += btnTemplateGrbsEdit_OnClick;
            lCustomer = new System.Windows.Controls.Label();
            btnCustomerEdit = new ButtonInfo();
            btnCustomerEdit.Click += btnCustomerEdit_OnClick;
            beSelectCustomer = new ButtonInfo();
            beSelectCustomer.Click += beSelectCustomer_OnClick;
            tbOutputNumber = new System.Windows.Controls.TextBox();
            deOutputDate = new DateEdit();
            panelOrderDateClose = new System.Windows.Controls.StackPanel();
            deInputDate = new DateEdit();
            beReestrNumber = new ButtonEdit();
            btnSetReestrNumber = new ButtonInfo();
            btnSetReestrNumber.Click += btnSetReestrNumber_OnClick;
            panelDateConfirmOrder = new System.Windows.Controls.StackPanel();
            pnlOrderGroup = new LayoutGroup();
            beGroup = new ButtonEdit();
            beGroup.DefaultButtonClick += btnSelectGroup_OnClick;
            pnlOrderObject = new LayoutGroup();
            meOrderObject = new MemoEdit();
            cbCompetitionType = new ComboBoxEdit();
            cbCompetitionType.EditValueChanging += CbCompetitionType_OnEditValueChanged;
            cbCompetitionType.Spin += ComboBox_Spin;
            cbPlacingWayGrid = new System.Windows.Controls.Grid();
            cbPlacingWay = new ComboBoxEdit();
            cbPlacingWay.Spin += ComboBox_Spin;
            cheCh19St48 = new CheckEdit();
            cheResearchWorks = new CheckEdit();
            cbDeliveryWorks = new ComboBoxEdit();
            cbDeliveryWorks.SelectedIndexChanged += cbDeliveryWorks_SelectedIndexChanged;
            cbDeliveryWorks.Spin += ComboBox_Spin;
            cheCooperativeCompetition = new CheckEdit();
            cheCooperativeCompetition.Checked += CheCooperativeCompetition_OnEditChecked;
            cheCooperativeCompetition.Unchecked += CheCooperativeCompetition_OnEditChecked;
            cbTradePlatformGrid = new System.Windows.Controls.Grid();
            cbTradePlatform = new ComboBoxEdit();
            cbTradePlatform.Spin += ComboBox_Spin;
            cheHasNumericAmount = new CheckEdit();
            cheHasNumericAmount.EditValueChanged += cheHasNumericAmount_OnEditValueChanged;
            cheDrugPurchase = new CheckEdit();
            cheDrugPurchase.EditValueChanged += DrugPurchase_EditValueChanged;
            cheDrugPurchase.EditValueChanging += DrugPurchase_EditValueChanging;
            cheMedicalProduct = new CheckEdit();
            cheMedicalProduct.EditValueChanged += MedicalProduct_EditValueChanged;
            cheMedicalProduct.EditValueChanging += MedicalProduct_EditValueChanging;
            cheInterdepartmentalCommission = new CheckEdit();
            cheInterdepartmentalCommission.EditValueChanged += cheInterdepartmentalCommission_OnEditValueChanged;
            ceContractLifeCycle = new CheckEdit();
            ceContractLifeCycle.EditValueChanged += CeContractLifeCycle_OnEditValueChanged;
            cbeContractLifeCycle = new ComboBoxEdit();
            cbeBankingSupports = new ComboBoxEdit();
            cbeBankingSupports.Spin += ComboBox_Spin;
            cbeTreasurySupportType = new ComboBoxEdit();
            cbeTreasurySupportType.Spin += ComboBox_Spin;
            StandartContractGrid = new System.Windows.Controls.Grid();
            beStandardContract = new ButtonEdit();
            btnStandardContract = new ButtonInfo();
            btnStandardContract.Click += btnStandardContract_OnClick;
            btnCancelStandardContract = new ButtonInfo();
            btnCancelStandardContract.Click += btnCancelStandardContract_OnClick;
            NationalProjectGrid = new System.Windows.Controls.Grid();
            beNationalProject = new ButtonEdit();
            beNationalProject.EditValueChanged += beNationalProject_EditValueChanged;
            btnNationalProject = new ButtonInfo();
            btnNationalProject.Click += btnNationalProject_OnClick;
            btnCancelNationalProject = new ButtonInfo();
            btnCancelNationalProject.Click += btnCancelNationalProject_OnClick;
            pnlInvestPrograms = new System.Windows.Controls.Grid();
            beInvestPrograms = new ComboBoxEdit();
            beInvestPrograms.Spin += ComboBox_Spin;
            cbCustomerContactPersons = new ComboBoxEdit();
            cbCustomerContactPersons.Spin += ComboBox_Spin;
            teCustomerContactPersons = new TextEdit();
            cbOwner = new ComboBoxEdit();
            cbOwner.Spin += ComboBox_Spin;
            btnSelectOwner = new ButtonInfo();
            btnSelectOwner.Click += btnSelectMultipulOwner_OnClick;
            cbContractServicePersons = new ComboBoxEdit();
            cbContractServicePersons.Spin += ComboBox_Spin;
            cdeRepetitionTypes = new ComboBoxEdit();
            cdeRepetitionTypes.Spin += ComboBox_Spin;
            beSelectPrimaryDocNumber = new ButtonInfo();
            beSelectPrimaryDocNumber.Click += beSelectPrimaryDocNumber_Click;

            // вкладки заказа: лоты и атрибуты
            orderTabControl = new DXTabControl();
            orderTabControl.SelectionChanged += DXTabControl_OnSelectionChanged;
            bbiLotCriteria = new BarButtonItem();
            bbiLotCriteria.ItemClick += bbiLotCriteria_OnItemClick;
            bbiLotSumCalculate = new BarButtonItem();
            bbiLotSumCalculate.ItemClick += bbiLotSumCalculate_OnItemClick;
            dgLots = new GridControl();
            dgLots.CustomUnboundColumnData += dgLots_OnCustomUnboundColumnData;
            dgLots_ColumnOrder_Lot_Name = new GridColumn();
            OfferGuaranteeSumColumn = new GridColumn();
            dgLotsView = new TableView();
            dgLotsView.CellValueChanged += dgLotsView_OnCellValueChanged;
            dgLotsView.SizeChanged += dgLotsView_SizeChanged;
            tabOrderAttrib = new DXTabItem();
            uniform_Head = new UC_Uniform_Head();
            uniform_Head.btnCoopTemplateOpen_Click_Event += uniform_Head_btnCoopTemplateOpen_Click_Event;
            dgAdditionalAttribs = new GridControl();
            dgAdditionalAttribs.CurrentItemChanged += dgAttribs_OnCurrentItemChanged;
            dgAdditionalAttribsView = new TreeListView();
            dgAdditionalAttribsView.CellValueChanging += dgAttribsView_OnCellValueChanging;
            uniform_HeadContractProject = new UC_Uniform_Head();

            // КБК
            barOrderKBK = new Bar();
            bbiAddOrderPlan = new BarButtonItem();
            bbiAddOrderPlan.ItemClick += bbiAddOrderPlan_OnItemClick;
            bbiEditOrderPlan = new BarButtonItem();
            bbiEditOrderPlan.ItemClick += bbiEditOrderPlan_OnItemClick;
            bbiDeleteOrderPlan = new BarButtonItem();
            bbiDeleteOrderPlan.ItemClick += bbiDeleteOrderPlan_OnItemClick;
            bbiRecreateOrderFromPlan = new BarButtonItem();
            bbiRecreateOrderFromPlan.ItemClick += bbiRecreateOrder_OnItemClick;
            bbiOpenWndPlanPos = new BarButtonItem();
            bbiOpenWndPlanPos.ItemClick += bbiOpenWndPlanPos_OnItemClick;
            dgKBK = new GridControl();
            dgOrderPlanningView = new TableView();
            dgOrderPlanningView.CellValueChanged += dgLotPlan_OnCellValueChanged;
            miCopyFocusedCellValue = new System.Windows.Controls.MenuItem();
            miCopyFocusedCellValue.Click += miCopyFocusedCellValue_Click;
            colPlanPosId = new GridColumn();
            colKBKCode = new GridColumn();
            colTypeBudget = new GridColumn();
            colOKPDCode = new GridColumn();
            colKBKName = new GridColumn();

            // позиции лота
            bbiAddLotPos = new BarButtonItem();
            bbiAddLotPos.ItemClick += bbiAddLotPos_OnItemClick;
            bbiEditLotPos = new BarButtonItem();
            bbiEditLotPos.ItemClick += bbiEditLotPos_OnItemClick;
            bbiDeleteLotPos = new BarButtonItem();
            bbiDeleteLotPos.ItemClick += bbiDeleteLotPos_OnItemClick;
            dgLotPlan = new GridControl();
            colPlanPosId_dgLotPlan = new GridColumn();
            colVidBudget = new GridColumn();
            WithoutNationalProject = new GridColumn();
            WithNationalProject = new GridColumn();
            dgLotPlanView = new TableView();
            dgLotPlanView.CellValueChanged += dgLotPlan_OnCellValueChanged;

            // заказы заказчиков
            bbiAddOrder = new BarButtonItem();
            bbiAddOrder.ItemClick += bbiAddOrder_OnItemClick;
            bbiRemoveOrder = new BarButtonItem();
            bbiRemoveOrder.ItemClick += bbiRemoveOrder_OnItemClick;
            bbiImportOrderData = new BarButtonItem();
            bbiImportOrderData.ItemClick += bbiImportOrderData_OnItemClick;
            bbiOpenCoopOrder = new BarButtonItem();
            bbiOpenCoopOrder.ItemClick += bbiOpenCoopOrder_OnItemClick;
            dgCustomerOrders = new GridControl();
            dgContractLifeCycleConditions = new GridControl();

            uniformEntity_CatalogKOKS = new UC_UniformEntity_CatalogKOKS();
            uniform_CustomerRequirement = new UC_Uniform_CustomerRequirement();
            uniform_RestrictionSection = new UC_Uniform_RestrictionSection();
            uniform_RestrictionSection.GatherOrderPosesInfo_Event += Uniform_RestrictionSection_GatherOrderPosesInfo_Event;
            uniform_Preference = new UC_Uniform_Preference();

            // члены комиссии
            bbiAddComissionMember = new BarButtonItem();
            bbiAddComissionMember.ItemClick += bbiAddComissionMember_OnItemClick;
            bbiEditComissionMember = new BarButtonItem();
            bbiEditComissionMember.ItemClick += bbiEditComissionMember_OnItemClick;
            bbiRemoveComissionMember = new BarButtonItem();
            bbiRemoveComissionMember.ItemClick += bbiRemoveComissionMember_OnItemClick;
            dgComissionMembers = new GridControl();
            dgComissionMembers.CustomUnboundColumnData += dgCommissionMembers_OnCustomUnboundColumnData;
            tvComissionMembers = new TableView();
            tvComissionMembers.RowDoubleClick += tvComissionMembers_RowDoubleClick;
            tvComissionMembers.ShowingEditor += tvComissionMembers_ShowingEditor;

            // графики поставки и оплаты
            cbDeliveryCustomer = new ComboBoxEdit();
            cbDeliveryCustomer.EditValueChanged += sbDeliveryCustomer_OnEditValueChanged;
            cbDeliveryCustomer.SelectedIndexChanged += cbDeliveryCustomer_SelectedIndexChanged;
            biPrevDeliveryCustomer = new ButtonInfo();
            biPrevDeliveryCustomer.Click += biPrevDeliveryCustomer_OnClick;
            biNextDeliveryCustomer = new ButtonInfo();
            biNextDeliveryCustomer.Click += biNextDeliveryCustomer_OnClick;
            uc_DeliveryCalendar = new UC_DeliveryCalendar();
            cbPaymentCustomer = new ComboBoxEdit();
            cbPaymentCustomer.EditValueChanged += sbPaymentCustomer_OnEditValueChanged;
            cbPaymentCustomer.SelectedIndexChanged += cbPaymentCustomer_SelectedIndexChanged;
            biPrevCustomer = new ButtonInfo();
            biPrevCustomer.Click += biPrevCustomer_OnClick;
            biNextCustomer = new ButtonInfo();
            biNextCustomer.Click += biNextCustomer_OnClick;
            uc_PaymentCalendar = new UC_PaymentCalendar();

            // обоснование цены
            tiPriceSubstantiation = new DXTabItem();
            bbiAddSubstantiation = new BarButtonItem();
            bbiAddSubstantiation.ItemClick += BbiAddSubstantiation_OnItemClick;
            bbiEditSubstantiation = new BarButtonItem();
            bbiEditSubstantiation.ItemClick += BbiEditSubstantiation_OnItemClick;
            bbiDeleteSubstantiation = new BarButtonItem();
            bbiDeleteSubstantiation.ItemClick += BbiDeleteSubstantiation_OnItemClick;
            bbiCalculateSubstantiation = new BarButtonItem();
            bbiCalculateSubstantiation.ItemClick += BbiCalculateSubstantiation_OnItemClick;
            dgPriceSubstantiation = new GridControl();
            dgPriceSubstantiationView = new TableView();
            dgPriceSubstantiationView.CellValueChanging += gridControl_OnCellValueChanging;

            // необходимые документы
            bbiAddRequiredDocuments = new BarButtonItem();
            bbiAddRequiredDocuments.ItemClick += bbiAddRequiredDocuments_OnItemClick;
            bbiEditRequiredDocuments = new BarButtonItem();
            bbiEditRequiredDocuments.ItemClick += bbiEditRequiredDocuments_OnItemClick;
            bbiRemoveRequiredDocuments = new BarButtonItem();
            bbiRemoveRequiredDocuments.ItemClick += bbiRemoveRequiredDocuments_OnItemClick;
            dgRequiredDocuments = new GridControl();
            tvRequiredDocuments = new TableView();
            btnFullScreen = new ToggleButton();
            btnFullScreen.Click += BasePanelSizeChange_OnClick;
        }

        #endregion
    }
}
