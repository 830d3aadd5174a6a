/*
 * Declares the static locks and default column widths shared by every instance of this
 * competition-parameters window, and builds the window's named controls in code. InitializeLayout
 * stores the window in mwindow, then creates each toolbar button, panel, editor and grid and
 * attaches the event handlers those controls need. Many combo boxes share one mouse-wheel handler.
 * The lot grid's optional columns are created and added to its column collection here, so code
 * that sets their width or visibility can only work after this method has run. The handlers are
 * methods of the same partial class.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

namespace Velvotra.Common.WPF.Competition
{
    public partial class Wnd_CompetitionParametersEdit : DXWindow, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// These lock objects are static, so each one guards loading across every open window of
        /// this type rather than per window, and two windows loading at the same time will wait on
        /// each other.
        /// </summary>
        private static readonly object _loadAllIncCurGuard = new object();  //Объект блокировки процесса загрузки данных протокола в IncCur_LoadAll()
        private static readonly object _loadAllLotCardGuard = new object(); //Объект блокировки процесса загрузки данных для карточек лота(всех трех вкладок карточки лота) в LotCard_LoadAll()
        /// <summary>
        /// A third static lock, likewise shared by all instances; because it is readonly, the
        /// reference cannot be swapped, which keeps every thread locking on the same object.
        /// </summary>
        private static readonly object LoadAll_LotCriteriaGuard = new object();
        /// <summary>
        /// Both widths are static and not readonly, so assigning a new value changes the default
        /// for every window of this type that reads it afterwards.
        /// </summary>
        private static int _LotCard_GridColumn_DefaultWidth1 = 300;         //Ширина по умолчанию для поля сумы в грида с позициями лота
        private static int _LotCard_GridColumn_DefaultWidth2 = 600;         //Широна по умолчанию для полей цены и суммы в гриде с позициями лота

        #endregion

        #region Layout


        /// <summary>
        /// Создание именованных элементов окна и подключение обработчиков их событий
        /// </summary>
        private void InitializeLayout()
        {
            // mwindow is set to this window first, so other members can reach the window through
            // that field. Closing and SizeChanged are subscribed with +=, so calling
            // InitializeLayout a second time would make each of these handlers run twice per
            // event.
            mwindow = this;
            mwindow.Closing += mwindow_Closing;
            mwindow.SizeChanged += mwindow_SizeChanged;

            // Each toolbar item is created and given its ItemClick handler at once, so no item
            // exists without a handler; none of the items is placed into a bar in this method.
            btnPrefs = new BarButtonItem();
            btnPrefs.ItemClick += btnPrefs_Click;
            btnOrderHistory = new BarButtonItem();
            btnOrderHistory.ItemClick += btnHistory_Click;
            btnDocs = new BarButtonItem();
            btnDocs.ItemClick += btnDocs_Click;
            btnCalendar = new BarButtonItem();
            btnCalendar.ItemClick += btnCalendar_Click;
            btnComission = new BarButtonItem();
            btnComission.ItemClick += btnComission_Click;
            bbiRecreate = new BarButtonItem();
            bbiRecreate.ItemClick += bbiRecreate_OnItemClick;
            bbiRecreateFromOrder = new BarButtonItem();
            bbiRecreateFromOrder.ItemClick += bbiRecreateFromOrde_OnItemClick;
            saveChangesButton = new BarButtonItem();
            saveChangesButton.ItemClick += btnSaveChanges_Click;
            checkButton = new BarButtonItem();
            checkButton.ItemClick += CheckButton_OnItemClick;
            CreateTicket = new BarButtonItem();
            CreateTicket.ItemClick += CreateTicket_Click;

            mainPropertyPanel = new StackPanel();
            authorizedAgencyPanel = new DockPanel();
            authorizedAgencyComboBox = new ComboBox();
            // ComboBox_PreviewMouseWheel is attached to every standard combo box here and to
            // municipalTypeComboBox, so a change to that handler affects all of them at once; as a
            // Preview event, it sees the wheel before the control itself handles it.
            authorizedAgencyComboBox.PreviewMouseWheel += ComboBox_PreviewMouseWheel;
            specialOrganizationPanel = new DockPanel();
            specialOrganizationComboBox = new ComboBox();
            specialOrganizationComboBox.PreviewMouseWheel += ComboBox_PreviewMouseWheel;
            // WindowsFormsHost lets a Windows Forms control sit inside this WPF window; only the
            // host is created here, and its child is not set.
            uC_MaskEditor_WFH = new WindowsFormsHost();
            beReestrNumber = new Button();
            beReestrNumber.Click += btnSetReestrNumber_OnClick;
            onlineAuction31GroupBox = new Grid();
            tradePlatformComboBox = new ComboBox();
            tradePlatformComboBox.PreviewMouseWheel += ComboBox_PreviewMouseWheel;
            offersCountNumeric = new SpinEdit();
            grInformationEIS = new Grid();
            reestrNumberOSTextBox = new TextBox();
            panel1 = new StackPanel();
            urlOSTextBox = new TextBox();
            reestrNumberETPTextBox = new TextBox();
            competitionWWWPanel = new StackPanel();
            tbGovLink = new TextBox();
            competitionGroupTextBox = new ButtonEdit();
            // DefaultButtonClick fires when the editor's built-in button is pressed, not on
            // ordinary typing.
            competitionGroupTextBox.DefaultButtonClick += competitionGroupTextBox_DefaultButtonClick;
            municipalTypeComboBox = new ComboBoxEdit();
            // EditValueChanging is raised before the new value is committed, unlike the
            // EditValueChanged used on other editors in this method.
            municipalTypeComboBox.EditValueChanging += MunicipalTypeComboBox_EditValueChanging;
            municipalTypeComboBox.PreviewMouseWheel += ComboBox_PreviewMouseWheel;
            IKZTextBox = new ButtonEdit();
            IKZTextBox.DefaultButtonClick += IKZTextBox_DefaultButtonClick;
            bankingSupportComboBox = new ComboBoxEdit();
            // These two DevExpress combo editors get the shared ComboBox_Spin handler instead of
            // the mouse-wheel one; Spin is raised when the editor is asked to step to its next or
            // previous value.
            bankingSupportComboBox.Spin += ComboBox_Spin;
            cbTreasurySupportType = new ComboBoxEdit();
            cbTreasurySupportType.Spin += ComboBox_Spin;
            tbName = new TextBox();
            spFullName = new StackPanel();
            tbFull_Name = new TextBox();
            competitionTypeComboBox = new ComboBox();
            // competitionTypeComboBox and oosCompetitionTypeComboBox are the only standard combo
            // boxes here that also react to a change of selection; the others carry just the wheel
            // handler.
            competitionTypeComboBox.SelectionChanged += competitionTypeComboBox_SelectedIndexChanged;
            competitionTypeComboBox.PreviewMouseWheel += ComboBox_PreviewMouseWheel;
            deliveryWorksComboBox = new ComboBox();
            deliveryWorksComboBox.PreviewMouseWheel += ComboBox_PreviewMouseWheel;
            grPlacingSubType = new Grid();
            oosCompetitionTypeComboBox = new ComboBox();
            oosCompetitionTypeComboBox.SelectionChanged += cbPlacingWay_SelectedIndexChanged;
            oosCompetitionTypeComboBox.PreviewMouseWheel += ComboBox_PreviewMouseWheel;
            cbForJointTrades = new CheckBox();
            cbHasNumericAmount = new CheckBox();
            cbRussianPurchaseRequired = new CheckBox();
            cbResearchWorks = new CheckBox();

            Comp_lvCustomer_NotFoundTextBlock = new TextBlock();
            Comp_lvCustomer_Panel = new DockPanel();
            Comp_lvCustomer = new GridControl();
            cbUser_Name = new ComboBox();
            cbUser_Name.PreviewMouseWheel += ComboBox_PreviewMouseWheel;
            cbCloseOpenPanel = new StackPanel();
            cbCloseOpen = new ComboBox();
            cbCloseOpen.PreviewMouseWheel += ComboBox_PreviewMouseWheel;
            cbContact_Name = new ComboBox();
            cbContact_Name.PreviewMouseWheel += ComboBox_PreviewMouseWheel;
            ruPreferenceCheckBox = new CheckBox();
            measureUnitComboBox = new ComboBox();
            measureUnitComboBox.PreviewMouseWheel += ComboBox_PreviewMouseWheel;
            ceContractLifeCycle = new CheckEdit();
            // Only the check box reacts to changes; cbeContractLifeCycle next to it gets no
            // handler here.
            ceContractLifeCycle.EditValueChanged += CeContractLifeCycle_OnEditValueChanged;
            cbeContractLifeCycle = new ComboBoxEdit();
            lotClosePeriodPanel = new Grid();
            lotClosePeriodNumericUpDown = new SpinEdit();

            // The online-trade check boxes, break-time spinners, breaks grid and its add, edit and
            // remove buttons are all created without any handler in this method.
            onlineTradeGroupBox = new GroupBox();
            checkBoxToSale = new CheckBox();
            limitTradeBySiteCheckBox = new CheckBox();
            hideLotsSumsCheckBox = new CheckBox();
            autoBreaksCheckBox = new CheckBox();
            keepHolidaysCheckBox = new CheckBox();
            abStartHourUpDown = new SpinEdit();
            abStartMinutesUpDown = new SpinEdit();
            abFinishHourUpDown = new SpinEdit();
            abFinishMinutesUpDown = new SpinEdit();
            breaksGroupBox = new GroupBox();
            breaksDirectory_AddItem = new Button();
            breaksDirectory_EditItem = new Button();
            breaksDirectory_RemoveItem = new Button();
            breaksDirectory = new GridControl();

            ShowHideAdditionalLotColumnsButton = new Button();
            ShowHideAdditionalLotColumnsButton.Click += ShowHideAdditionalLotColumnsButton_Click;
            Lots_editToolStripButton = new Button();
            Lots_editToolStripButton.Click += Lots_editToolStripButton_Click;
            lotsDataGridView = new GridControl();
            LotsColumn_Sum = new GridColumn();
            LotsColumn_PercentageSaving = new GridColumn();
            OfferGuaranteeColumn = new GridColumn();
            ContractGuaranteeColumn = new GridColumn();
            WarrantyGuaranteeColumn = new GridColumn();
            grcDrugPurchase = new GridColumn();
            grcMedicalProduct = new GridColumn();
            LotsColumn_Status = new GridColumn();
            LotsColumn_RG3 = new GridColumn();
            PrepaymentGuaranteeColumn = new GridColumn();
            // The columns are added in this order, which sets their order in the grid's Columns
            // collection; a column created above but left out here would belong to no grid.
            lotsDataGridView.Columns.Add(LotsColumn_Sum);
            lotsDataGridView.Columns.Add(LotsColumn_PercentageSaving);
            lotsDataGridView.Columns.Add(OfferGuaranteeColumn);
            lotsDataGridView.Columns.Add(ContractGuaranteeColumn);
            lotsDataGridView.Columns.Add(WarrantyGuaranteeColumn);
            lotsDataGridView.Columns.Add(grcDrugPurchase);
            lotsDataGridView.Columns.Add(grcMedicalProduct);
            lotsDataGridView.Columns.Add(LotsColumn_Status);
            lotsDataGridView.Columns.Add(LotsColumn_RG3);
            lotsDataGridView.Columns.Add(PrepaymentGuaranteeColumn);

            uniform_Head = new UC_Uniform_Head();
            uniformEntity_CatalogKOKS = new UC_UniformEntity_CatalogKOKS();
            uniform_CustomerRequirement = new UC_Uniform_CustomerRequirement();
            uniform_RestrictionSection = new UC_Uniform_RestrictionSection();
            uniform_Preference = new UC_Uniform_Preference();
            dgContractLifeCycleConditions = new GridControl();
            cbPaymentCustomer = new ComboBoxEdit();
            // cbPaymentCustomer has one handler for value changes and another for selected-index
            // changes, so a single user selection can run both.
            cbPaymentCustomer.EditValueChanged += sbPaymentCustomer_OnEditValueChanged;
            cbPaymentCustomer.SelectedIndexChanged += cbPaymentCustomer_SelectedIndexChanged;
            uc_PaymentCalendar = new UC_PaymentCalendar();
            // The show/hide button for mainPropertyPanel is created last, by which time the panel
            // it toggles already exists.
            mainPropertyPanelShowHideButton = new Button();
            mainPropertyPanelShowHideButton.Click += mainPropertyPanelShowHideButton_Click;
        }

        #endregion
    }
}
