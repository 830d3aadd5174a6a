using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Client.Operator
{
  public partial class MainForm : Form
  {
    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
      this.maintabImageList = new System.Windows.Forms.ImageList(this.components);
      this.mainMenu1 = new System.Windows.Forms.MenuStrip();
      this.menuItem2 = new System.Windows.Forms.ToolStripMenuItem();
      this.miExit = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemView = new System.Windows.Forms.ToolStripMenuItem();
      this.directoriesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.competitionPositionPropertiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.catalogTruMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.catalogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.mUnitsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.CompGroupCatalog = new System.Windows.Forms.ToolStripMenuItem();
      this.drugListMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.catalogJNVLPMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.catalogCustomMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.okpdCharacteristicsList = new System.Windows.Forms.ToolStripMenuItem();
      this.medicalDeviceCatalogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.competitionPropertiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.wordDocTypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.comissionSamplesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.competitionDocumentTypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.competitionGroupsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.CooperativeCompPositionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.competitionDatesRestrictionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.miInterdepartamentalComission = new System.Windows.Forms.ToolStripMenuItem();
      this.miInterdepartamentalComissionTemplates = new System.Windows.Forms.ToolStripMenuItem();
      this.miWorkingGroupTemplates = new System.Windows.Forms.ToolStripMenuItem();
      this.miInterdepartamentalComissionMembers = new System.Windows.Forms.ToolStripMenuItem();
      this.miWorkingGroupMembers = new System.Windows.Forms.ToolStripMenuItem();
      this.catalogKOKSMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.sessionTypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.catalogCriteriaMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.geographyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.areaDirectoryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.regionsDirectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.CatalogRegionSubdomainsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.OrganizationsGroupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.candidateDirMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.customerDirMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.authorizedAgenciesDirMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.catalogSMPMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.priorityCustomersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.FinancesGroupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.qualifiersDirMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.nationalProjectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.catalogRegulationsInfoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.catalogTypeBudgetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.PlacementFeaturesConfigsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.uC_WordDocPatternMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.bDocAttribMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.bPieEditorMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.miRationing = new System.Windows.Forms.ToolStripMenuItem();
      this.miExpendituresInRationing = new System.Windows.Forms.ToolStripMenuItem();
      this.miPositionsInRationing = new System.Windows.Forms.ToolStripMenuItem();
      this.miRationingRequirementsMandatoryList = new System.Windows.Forms.ToolStripMenuItem();
      this.propertiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.rejectReasonsDirMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.calendarMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.SubstantiationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.orderRemarksStandardMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.investProgramsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.btnDepartmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.orderApprovalTemplateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.nomenclatureMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.ticketCaegoryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.russianPurchaseMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.orderFormFieldsPromptMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemOftenUsedOrderRemark = new System.Windows.Forms.ToolStripMenuItem();
      this.userTaskTypesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.documentTypesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.miReports = new System.Windows.Forms.ToolStripMenuItem();
      this.uReportsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.reportRequestsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.reportsSeparator = new System.Windows.Forms.ToolStripSeparator();
      this.OLAPMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.pivotTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
      this.userMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemAbout = new System.Windows.Forms.ToolStripMenuItem();
      this.helpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItem3 = new System.Windows.Forms.ToolStripMenuItem();
      this.remindersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.parametersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.notificationsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.notificationHistoryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.AuthorizationInformationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.organisationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.userEditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.loadQualifiersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.targetArticleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemKOSGU = new System.Windows.Forms.ToolStripMenuItem();
      this.costsTypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.functionalClassificationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.liabilitiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.miDefaultValues = new System.Windows.Forms.ToolStripMenuItem();
      this.oosRobotCommandMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.getCompetitionMistakesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.competitionComissionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.coopCompTemplateImport = new System.Windows.Forms.ToolStripMenuItem();
      this.interdepartmentalCommissionReestrMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.miAutoUpdateChecker = new System.Windows.Forms.ToolStripMenuItem();
      this.settingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.tsTabsList = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemMail = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemOpenMailClient = new System.Windows.Forms.ToolStripMenuItem();
      this.miGotoSite = new System.Windows.Forms.ToolStripMenuItem();
      this.RequestsToUserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.SendedRequestsToUserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.miGotoPortalZMO = new System.Windows.Forms.ToolStripMenuItem();
      this.helpdeskMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.mainStatusBar = new System.Windows.Forms.StatusBar();
      this.statusBarPanel = new System.Windows.Forms.StatusBarPanel();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.mainTabControl = new System.Windows.Forms.TabControl();
      this.authorizedAgenciesPanel = new System.Windows.Forms.Panel();
      this.label1 = new System.Windows.Forms.Label();
      this.authorizedAgenciesComboBox = new System.Windows.Forms.ComboBox();
      this.contractProjectList = new Velvotra.Common.ContractProjects.ContractProjectsList();
      this.mainMenu1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel)).BeginInit();
      this.tableLayoutPanel1.SuspendLayout();
      this.authorizedAgenciesPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // maintabImageList
      // 
      this.maintabImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("maintabImageList.ImageStream")));
      this.maintabImageList.TransparentColor = System.Drawing.Color.Transparent;
      this.maintabImageList.Images.SetKeyName(0, "");
      // 
      // mainMenu1
      // 
      this.mainMenu1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem2,
            this.menuItemView,
            this.directoriesMenuItem,
            this.miReports,
            this.menuItemHelp,
            this.menuItem3,
            this.menuItemMail,
            this.miGotoSite,
            this.RequestsToUserToolStripMenuItem,
            this.SendedRequestsToUserToolStripMenuItem,
            this.miGotoPortalZMO,
            this.helpdeskMenuItem});
      this.mainMenu1.Location = new System.Drawing.Point(0, 0);
      this.mainMenu1.Name = "mainMenu1";
      this.mainMenu1.Size = new System.Drawing.Size(1016, 24);
      this.mainMenu1.TabIndex = 0;
      // 
      // menuItem2
      // 
      this.menuItem2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miExit});
      this.menuItem2.Name = "menuItem2";
      this.menuItem2.Size = new System.Drawing.Size(48, 20);
      this.menuItem2.Text = "Файл";
      // 
      // miExit
      // 
      this.miExit.Name = "miExit";
      this.miExit.Size = new System.Drawing.Size(109, 22);
      this.miExit.Text = "Выход";
      this.miExit.Click += new System.EventHandler(this.miExit_Click);
      // 
      // menuItemView
      // 
      this.menuItemView.Name = "menuItemView";
      this.menuItemView.Size = new System.Drawing.Size(39, 20);
      this.menuItemView.Text = "Вид";
      this.menuItemView.Visible = false;
      // 
      // directoriesMenuItem
      // 
      this.directoriesMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.competitionPositionPropertiesMenuItem,
            this.competitionPropertiesMenuItem,
            this.geographyMenuItem,
            this.OrganizationsGroupMenuItem,
            this.FinancesGroupMenuItem,
            this.PlacementFeaturesConfigsMenuItem,
            this.miRationing,
            this.miInterdepartamentalComission,
            this.propertiesMenuItem,
            this.rejectReasonsDirMenuItem,
            this.calendarMenuItem,
            this.SubstantiationMenuItem,
            this.orderRemarksStandardMenuItem,
            this.investProgramsMenuItem,
            this.btnDepartmentToolStripMenuItem,
            this.orderApprovalTemplateMenuItem,
            this.nomenclatureMenuItem,
            this.ticketCaegoryMenuItem,
            this.russianPurchaseMenuItem,
            this.orderFormFieldsPromptMenuItem,
            this.toolStripMenuItemOftenUsedOrderRemark,
            this.userTaskTypesToolStripMenuItem,
            this.documentTypesMenuItem});
      this.directoriesMenuItem.Name = "directoriesMenuItem";
      this.directoriesMenuItem.Size = new System.Drawing.Size(94, 20);
      this.directoriesMenuItem.Text = "Справочники";
      // 
      // competitionPositionPropertiesMenuItem
      // 
      this.competitionPositionPropertiesMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.catalogTruMenuItem,
            this.catalogMenuItem,
            this.mUnitsMenuItem,
            this.CompGroupCatalog,
            this.drugListMenuItem,
            this.catalogJNVLPMenuItem,
            this.catalogCustomMenuItem,
            this.okpdCharacteristicsList,
            this.medicalDeviceCatalogMenuItem});
      this.competitionPositionPropertiesMenuItem.Name = "competitionPositionPropertiesMenuItem";
      this.competitionPositionPropertiesMenuItem.Size = new System.Drawing.Size(420, 22);
      this.competitionPositionPropertiesMenuItem.Text = "Свойства позиций торгов";
      // 
      // catalogTruMenuItem
      // 
      this.catalogTruMenuItem.Name = "catalogTruMenuItem";
      this.catalogTruMenuItem.Size = new System.Drawing.Size(419, 22);
      this.catalogTruMenuItem.Text = "Каталог ТРУ";
      this.catalogTruMenuItem.Click += new System.EventHandler(this.miCatalogTRU_Click);
      // 
      // catalogMenuItem
      // 
      this.catalogMenuItem.Name = "catalogMenuItem";
      this.catalogMenuItem.Size = new System.Drawing.Size(419, 22);
      this.catalogMenuItem.Text = "Каталог продукции";
      this.catalogMenuItem.Click += new System.EventHandler(this.miCatalog_Click);
      // 
      // mUnitsMenuItem
      // 
      this.mUnitsMenuItem.Name = "mUnitsMenuItem";
      this.mUnitsMenuItem.Size = new System.Drawing.Size(419, 22);
      this.mUnitsMenuItem.Text = "Справочник ед. измерения";
      this.mUnitsMenuItem.Click += new System.EventHandler(this.mUnitsMenuItem_Click);
      // 
      // CompGroupCatalog
      // 
      this.CompGroupCatalog.Name = "CompGroupCatalog";
      this.CompGroupCatalog.Size = new System.Drawing.Size(419, 22);
      this.CompGroupCatalog.Text = "ОКДП2 по группам торгов";
      this.CompGroupCatalog.Click += new System.EventHandler(this.miCompGroupCat_Click);
      // 
      // drugListMenuItem
      // 
      this.drugListMenuItem.Name = "drugListMenuItem";
      this.drugListMenuItem.Size = new System.Drawing.Size(419, 22);
      this.drugListMenuItem.Text = "Реестр лекарственных средств(МНН)";
      this.drugListMenuItem.Click += new System.EventHandler(this.drugListMenuItem_Click);
      // 
      // catalogJNVLPMenuItem
      // 
      this.catalogJNVLPMenuItem.Name = "catalogJNVLPMenuItem";
      this.catalogJNVLPMenuItem.Size = new System.Drawing.Size(419, 22);
      this.catalogJNVLPMenuItem.Text = "Справочник ЖНВЛП";
      this.catalogJNVLPMenuItem.Click += new System.EventHandler(this.catalogJNVLPMenuItem_Click);
      // 
      // catalogCustomMenuItem
      // 
      this.catalogCustomMenuItem.Name = "catalogCustomMenuItem";
      this.catalogCustomMenuItem.Size = new System.Drawing.Size(419, 22);
      this.catalogCustomMenuItem.Text = "Произвольный классификатор";
      this.catalogCustomMenuItem.Click += new System.EventHandler(this.catalogCustomMenuItem_Click);
      // 
      // okpdCharacteristicsList
      // 
      this.okpdCharacteristicsList.Name = "okpdCharacteristicsList";
      this.okpdCharacteristicsList.Size = new System.Drawing.Size(419, 22);
      this.okpdCharacteristicsList.Text = "Каталог характеристик по ОКПД";
      this.okpdCharacteristicsList.Click += new System.EventHandler(this.okpdCharacteristicsList_Click);
      // 
      // medicalDeviceCatalogMenuItem
      // 
      this.medicalDeviceCatalogMenuItem.Name = "medicalDeviceCatalogMenuItem";
      this.medicalDeviceCatalogMenuItem.Size = new System.Drawing.Size(419, 22);
      this.medicalDeviceCatalogMenuItem.Text = "Коды видов медицинских изделий (перечень №2 ППРФ №102)";
      this.medicalDeviceCatalogMenuItem.Click += new System.EventHandler(this.medicalDeviceCatalogMenuItem_Click);
      // 
      // competitionPropertiesMenuItem
      // 
      this.competitionPropertiesMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.wordDocTypeMenuItem,
            this.comissionSamplesMenuItem,
            this.competitionDocumentTypeMenuItem,
            this.competitionGroupsMenuItem,
            this.CooperativeCompPositionsMenuItem,
            this.competitionDatesRestrictionMenuItem,
            this.catalogKOKSMenuItem,
            this.sessionTypeMenuItem,
            this.catalogCriteriaMenuItem});
      this.competitionPropertiesMenuItem.Name = "competitionPropertiesMenuItem";
      this.competitionPropertiesMenuItem.Size = new System.Drawing.Size(420, 22);
      this.competitionPropertiesMenuItem.Text = "Торги";
      // 
      // wordDocTypeMenuItem
      // 
      this.wordDocTypeMenuItem.Name = "wordDocTypeMenuItem";
      this.wordDocTypeMenuItem.Size = new System.Drawing.Size(501, 22);
      this.wordDocTypeMenuItem.Text = "Шаблоны документации по торгам";
      this.wordDocTypeMenuItem.Click += new System.EventHandler(this.miWordDocType_Click);
      // 
      // comissionSamplesMenuItem
      // 
      this.comissionSamplesMenuItem.Name = "comissionSamplesMenuItem";
      this.comissionSamplesMenuItem.Size = new System.Drawing.Size(501, 22);
      this.comissionSamplesMenuItem.Text = "Члены и шаблоны конкурсных комиссий";
      this.comissionSamplesMenuItem.Click += new System.EventHandler(this.menuItem15_Click);
      // 
      // competitionDocumentTypeMenuItem
      // 
      this.competitionDocumentTypeMenuItem.Name = "competitionDocumentTypeMenuItem";
      this.competitionDocumentTypeMenuItem.Size = new System.Drawing.Size(501, 22);
      this.competitionDocumentTypeMenuItem.Text = "Виды документов на торги";
      this.competitionDocumentTypeMenuItem.Click += new System.EventHandler(this.miCompetitionDocumentType_Click);
      // 
      // competitionGroupsMenuItem
      // 
      this.competitionGroupsMenuItem.Name = "competitionGroupsMenuItem";
      this.competitionGroupsMenuItem.Size = new System.Drawing.Size(501, 22);
      this.competitionGroupsMenuItem.Text = "Группы торгов";
      this.competitionGroupsMenuItem.Click += new System.EventHandler(this.miCompetitionGroup_Click);
      // 
      // CooperativeCompPositionsMenuItem
      // 
      this.CooperativeCompPositionsMenuItem.Name = "CooperativeCompPositionsMenuItem";
      this.CooperativeCompPositionsMenuItem.Size = new System.Drawing.Size(501, 22);
      this.CooperativeCompPositionsMenuItem.Text = "Список товарных позиций, подлежащих размещению на совместных торгах";
      this.CooperativeCompPositionsMenuItem.Click += new System.EventHandler(this.CooperativeCompPositionsMenuItem_Click);
      // 
      // competitionDatesRestrictionMenuItem
      // 
      this.competitionDatesRestrictionMenuItem.Name = "competitionDatesRestrictionMenuItem";
      this.competitionDatesRestrictionMenuItem.Size = new System.Drawing.Size(501, 22);
      this.competitionDatesRestrictionMenuItem.Text = "Правила проверки календаря торгов";
      this.competitionDatesRestrictionMenuItem.Click += new System.EventHandler(this.competitionDatesRestrictionMenuItem_Click);
      // 
      // miInterdepartamentalComission
      // 
      this.miInterdepartamentalComission.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miInterdepartamentalComissionTemplates,
            this.miWorkingGroupTemplates,
            this.miInterdepartamentalComissionMembers,
            this.miWorkingGroupMembers});
      this.miInterdepartamentalComission.Name = "miInterdepartamentalComission";
      this.miInterdepartamentalComission.Size = new System.Drawing.Size(420, 22);
      this.miInterdepartamentalComission.Text = "Комиссии МРГ/РГ";
      // 
      // miInterdepartamentalComissionTemplates
      // 
      this.miInterdepartamentalComissionTemplates.Name = "miInterdepartamentalComissionTemplates";
      this.miInterdepartamentalComissionTemplates.Size = new System.Drawing.Size(501, 22);
      this.miInterdepartamentalComissionTemplates.Text = "Шаблоны членов межведомственной комиссии";
      this.miInterdepartamentalComissionTemplates.Click += new System.EventHandler(this.miInterdepartamentalComissionTemplates_Click);
      // 
      // miWorkingGroupTemplates
      // 
      this.miWorkingGroupTemplates.Name = "miWorkingGroupTemplates";
      this.miWorkingGroupTemplates.Size = new System.Drawing.Size(501, 22);
      this.miWorkingGroupTemplates.Text = "Шаблоны членов рабочих групп";
      this.miWorkingGroupTemplates.Click += new System.EventHandler(this.miWorkingGroupTemplates_Click);
      // 
      // miInterdepartamentalComissionMembers
      // 
      this.miInterdepartamentalComissionMembers.Name = "miInterdepartamentalComissionMembers";
      this.miInterdepartamentalComissionMembers.Size = new System.Drawing.Size(501, 22);
      this.miInterdepartamentalComissionMembers.Text = "Реестр членов межведомственной комиссии";
      this.miInterdepartamentalComissionMembers.Click += new System.EventHandler(this.miInterdepartamentalComissionMembers_Click);
      // 
      // miWorkingGroupMembers
      // 
      this.miWorkingGroupMembers.Name = "miWorkingGroupMembers";
      this.miWorkingGroupMembers.Size = new System.Drawing.Size(501, 22);
      this.miWorkingGroupMembers.Text = "Реестр членов рабочих групп";
      this.miWorkingGroupMembers.Click += new System.EventHandler(this.miWorkingGroupMembers_Click);
      // 
      // catalogKOKSMenuItem
      // 
      this.catalogKOKSMenuItem.Name = "catalogKOKSMenuItem";
      this.catalogKOKSMenuItem.Size = new System.Drawing.Size(501, 22);
      this.catalogKOKSMenuItem.Text = "Каталог ОКС";
      this.catalogKOKSMenuItem.Click += new System.EventHandler(this.miCatalogKOKS_Click);
      // 
      // sessionTypeMenuItem
      // 
      this.sessionTypeMenuItem.Name = "sessionTypeMenuItem";
      this.sessionTypeMenuItem.Size = new System.Drawing.Size(501, 22);
      this.sessionTypeMenuItem.Text = "Справочник типов заседаний";
      this.sessionTypeMenuItem.Click += new System.EventHandler(this.sessionTypeMenuItem_Click);
      // 
      // catalogCriteriaMenuItem
      // 
      this.catalogCriteriaMenuItem.Name = "catalogCriteriaMenuItem";
      this.catalogCriteriaMenuItem.Size = new System.Drawing.Size(501, 22);
      this.catalogCriteriaMenuItem.Text = "Справочник критериев для ОК";
      this.catalogCriteriaMenuItem.Click += new System.EventHandler(this.catalogCriteriaMenuItem_Click);
      // 
      // geographyMenuItem
      // 
      this.geographyMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.areaDirectoryMenuItem,
            this.regionsDirectMenuItem,
            this.CatalogRegionSubdomainsMenuItem});
      this.geographyMenuItem.Name = "geographyMenuItem";
      this.geographyMenuItem.Size = new System.Drawing.Size(420, 22);
      this.geographyMenuItem.Text = "География";
      // 
      // areaDirectoryMenuItem
      // 
      this.areaDirectoryMenuItem.Name = "areaDirectoryMenuItem";
      this.areaDirectoryMenuItem.Size = new System.Drawing.Size(255, 22);
      this.areaDirectoryMenuItem.Text = "Справочник территорий";
      this.areaDirectoryMenuItem.Click += new System.EventHandler(this.areaDirectoryMenuItem_Click);
      // 
      // regionsDirectMenuItem
      // 
      this.regionsDirectMenuItem.Name = "regionsDirectMenuItem";
      this.regionsDirectMenuItem.Size = new System.Drawing.Size(255, 22);
      this.regionsDirectMenuItem.Text = "Справочник регионов";
      this.regionsDirectMenuItem.Click += new System.EventHandler(this.miRegionsDirect_Click);
      // 
      // CatalogRegionSubdomainsMenuItem
      // 
      this.CatalogRegionSubdomainsMenuItem.Name = "CatalogRegionSubdomainsMenuItem";
      this.CatalogRegionSubdomainsMenuItem.Size = new System.Drawing.Size(255, 22);
      this.CatalogRegionSubdomainsMenuItem.Text = "Справочник особых территорий";
      this.CatalogRegionSubdomainsMenuItem.Click += new System.EventHandler(this.CatalogRegionSubdomainsMenuItem_Click);
      // 
      // OrganizationsGroupMenuItem
      // 
      this.OrganizationsGroupMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.candidateDirMenuItem,
            this.customerDirMenuItem,
            this.authorizedAgenciesDirMenuItem,
            this.catalogSMPMenuItem,
            this.priorityCustomersMenuItem});
      this.OrganizationsGroupMenuItem.Name = "OrganizationsGroupMenuItem";
      this.OrganizationsGroupMenuItem.Size = new System.Drawing.Size(420, 22);
      this.OrganizationsGroupMenuItem.Text = "Организации";
      // 
      // candidateDirMenuItem
      // 
      this.candidateDirMenuItem.Name = "candidateDirMenuItem";
      this.candidateDirMenuItem.Size = new System.Drawing.Size(403, 22);
      this.candidateDirMenuItem.Text = "Реестр участников";
      this.candidateDirMenuItem.Click += new System.EventHandler(this.miCandidate_Click);
      // 
      // customerDirMenuItem
      // 
      this.customerDirMenuItem.Name = "customerDirMenuItem";
      this.customerDirMenuItem.Size = new System.Drawing.Size(403, 22);
      this.customerDirMenuItem.Text = "Реестр заказчиков";
      this.customerDirMenuItem.Click += new System.EventHandler(this.miCustomerDir_Click);
      // 
      // authorizedAgenciesDirMenuItem
      // 
      this.authorizedAgenciesDirMenuItem.Name = "authorizedAgenciesDirMenuItem";
      this.authorizedAgenciesDirMenuItem.Size = new System.Drawing.Size(403, 22);
      this.authorizedAgenciesDirMenuItem.Text = "Реестр уполномоченных органов";
      this.authorizedAgenciesDirMenuItem.Click += new System.EventHandler(this.authorizedAgenciesDirMenuItem_Click);
      // 
      // catalogSMPMenuItem
      // 
      this.catalogSMPMenuItem.Name = "catalogSMPMenuItem";
      this.catalogSMPMenuItem.Size = new System.Drawing.Size(403, 22);
      this.catalogSMPMenuItem.Text = "Реестр субъектов малого и среднего предпринимательства";
      this.catalogSMPMenuItem.Click += new System.EventHandler(this.catalogSMPMenuItem_Click);
      // 
      // priorityCustomersMenuItem
      // 
      this.priorityCustomersMenuItem.Name = "priorityCustomersMenuItem";
      this.priorityCustomersMenuItem.Size = new System.Drawing.Size(403, 22);
      this.priorityCustomersMenuItem.Text = "Приоритетные заказчики";
      this.priorityCustomersMenuItem.Click += new System.EventHandler(this.priorityCustomersMenuItem_Click);
      // 
      // FinancesGroupMenuItem
      // 
      this.FinancesGroupMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.qualifiersDirMenuItem,
            this.nationalProjectMenuItem,
            this.catalogRegulationsInfoMenuItem,
            this.catalogTypeBudgetMenuItem});
      this.FinancesGroupMenuItem.Name = "FinancesGroupMenuItem";
      this.FinancesGroupMenuItem.Size = new System.Drawing.Size(420, 22);
      this.FinancesGroupMenuItem.Text = "Финансовые классификаторы";
      // 
      // qualifiersDirMenuItem
      // 
      this.qualifiersDirMenuItem.Name = "qualifiersDirMenuItem";
      this.qualifiersDirMenuItem.Size = new System.Drawing.Size(171, 22);
      this.qualifiersDirMenuItem.Text = "Справочник КБК";
      this.qualifiersDirMenuItem.Click += new System.EventHandler(this.qualifiersDirMenuItem_Click);
      // 
      // nationalProjectMenuItem
      // 
      this.nationalProjectMenuItem.Name = "nationalProjectMenuItem";
      this.nationalProjectMenuItem.Size = new System.Drawing.Size(171, 22);
      this.nationalProjectMenuItem.Text = "Нацпроекты";
      this.nationalProjectMenuItem.Click += new System.EventHandler(this.NationalProjectMenuItem_Click);
      // 
      // catalogRegulationsInfoMenuItem
      // 
      this.catalogRegulationsInfoMenuItem.Name = "catalogRegulationsInfoMenuItem";
      this.catalogRegulationsInfoMenuItem.Size = new System.Drawing.Size(171, 22);
      this.catalogRegulationsInfoMenuItem.Text = "Справочник НПА";
      this.catalogRegulationsInfoMenuItem.Click += new System.EventHandler(this.catalogRegulationsInfoMenuItem_Click);
      // 
      // catalogTypeBudgetMenuItem
      // 
      this.catalogTypeBudgetMenuItem.Name = "catalogTypeBudgetMenuItem";
      this.catalogTypeBudgetMenuItem.Size = new System.Drawing.Size(171, 22);
      this.catalogTypeBudgetMenuItem.Text = "Справочник КФО";
      this.catalogTypeBudgetMenuItem.Click += new System.EventHandler(this.catalogTypeBudgetMenuItem_Click);
      // 
      // PlacementFeaturesConfigsMenuItem
      // 
      this.PlacementFeaturesConfigsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uC_WordDocPatternMenuItem,
            this.bPieEditorMenuItem,
            this.bDocAttribMenuItem});
      this.PlacementFeaturesConfigsMenuItem.Name = "PlacementFeaturesConfigsMenuItem";
      this.PlacementFeaturesConfigsMenuItem.Size = new System.Drawing.Size(420, 22);
      this.PlacementFeaturesConfigsMenuItem.Text = "Настройка особенностей размещения";
      // 
      // uC_WordDocPatternMenuItem
      // 
      this.uC_WordDocPatternMenuItem.Name = "uC_WordDocPatternMenuItem";
      this.uC_WordDocPatternMenuItem.Size = new System.Drawing.Size(416, 22);
      this.uC_WordDocPatternMenuItem.Text = "Вкладка \'шаблоны документов\'";
      this.uC_WordDocPatternMenuItem.Click += new System.EventHandler(this.uC_WordDocPatternMenuItem_Click);
      // 
      // bDocAttribMenuItem
      // 
      this.bDocAttribMenuItem.Name = "bDocAttribMenuItem";
      this.bDocAttribMenuItem.Size = new System.Drawing.Size(416, 22);
      this.bDocAttribMenuItem.Text = "Каталог атрибутов вкладки \'Общие требования\'";
      this.bDocAttribMenuItem.Click += new System.EventHandler(this.bDocAttribMenuItem_Click);
      // 
      // bPieEditorMenuItem
      // 
      this.bPieEditorMenuItem.Name = "bPieEditorMenuItem";
      this.bPieEditorMenuItem.Size = new System.Drawing.Size(416, 22);
      this.bPieEditorMenuItem.Text = "Редактор вычисляемых элементов";
      this.bPieEditorMenuItem.Click += new System.EventHandler(this.bPieEditorMenuItem_Click);
      // 
      // miRationing
      // 
      this.miRationing.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miExpendituresInRationing,
            this.miPositionsInRationing,
            this.miRationingRequirementsMandatoryList});
      this.miRationing.Name = "miRationing";
      this.miRationing.Size = new System.Drawing.Size(420, 22);
      this.miRationing.Text = "Нормирование";
      // 
      // miExpendituresInRationing
      // 
      this.miExpendituresInRationing.Name = "miExpendituresInRationing";
      this.miExpendituresInRationing.Size = new System.Drawing.Size(427, 22);
      this.miExpendituresInRationing.Text = "Виды расходов в нормировании";
      this.miExpendituresInRationing.Click += new System.EventHandler(this.miExpendituresInRationing_Click);
      // 
      // miPositionsInRationing
      // 
      this.miPositionsInRationing.Name = "miPositionsInRationing";
      this.miPositionsInRationing.Size = new System.Drawing.Size(427, 22);
      this.miPositionsInRationing.Text = "Должности в нормировании";
      this.miPositionsInRationing.Click += new System.EventHandler(this.miPositionsInRationing_Click);
      // 
      // miRationingRequirementsMandatoryList
      // 
      this.miRationingRequirementsMandatoryList.Name = "miRationingRequirementsMandatoryList";
      this.miRationingRequirementsMandatoryList.Size = new System.Drawing.Size(427, 22);
      this.miRationingRequirementsMandatoryList.Text = "Обязательный перечень отдельных видов товаров, работ, услуг";
      this.miRationingRequirementsMandatoryList.Click += new System.EventHandler(this.miRationingRequirementsMandatoryList_Click);
      // 
      // propertiesMenuItem
      // 
      this.propertiesMenuItem.Name = "propertiesMenuItem";
      this.propertiesMenuItem.Size = new System.Drawing.Size(420, 22);
      this.propertiesMenuItem.Text = "Каталог свойств";
      this.propertiesMenuItem.Click += new System.EventHandler(this.miProperties_Click);
      // 
      // rejectReasonsDirMenuItem
      // 
      this.rejectReasonsDirMenuItem.Name = "rejectReasonsDirMenuItem";
      this.rejectReasonsDirMenuItem.Size = new System.Drawing.Size(420, 22);
      this.rejectReasonsDirMenuItem.Text = "Справочник причин отклонений заявок участников";
      this.rejectReasonsDirMenuItem.Click += new System.EventHandler(this.competitionResultsDirMenuItem_Click);
      // 
      // calendarMenuItem
      // 
      this.calendarMenuItem.Name = "calendarMenuItem";
      this.calendarMenuItem.Size = new System.Drawing.Size(420, 22);
      this.calendarMenuItem.Text = "Календарь выходных и праздничных дней";
      this.calendarMenuItem.Click += new System.EventHandler(this.CalendarMenuItem_Click);
      // 
      // SubstantiationMenuItem
      // 
      this.SubstantiationMenuItem.Name = "SubstantiationMenuItem";
      this.SubstantiationMenuItem.Size = new System.Drawing.Size(420, 22);
      this.SubstantiationMenuItem.Text = "Обоснования НМЦ";
      this.SubstantiationMenuItem.Click += new System.EventHandler(this.SubstantiationMenuItem_Click);
      // 
      // orderRemarksStandardMenuItem
      // 
      this.orderRemarksStandardMenuItem.Name = "orderRemarksStandardMenuItem";
      this.orderRemarksStandardMenuItem.Size = new System.Drawing.Size(420, 22);
      this.orderRemarksStandardMenuItem.Text = "Типы замечаний по заявке";
      this.orderRemarksStandardMenuItem.Click += new System.EventHandler(this.orderRemarksStandardMenuItem_Click);
      // 
      // investProgramsMenuItem
      // 
      this.investProgramsMenuItem.Name = "investProgramsMenuItem";
      this.investProgramsMenuItem.Size = new System.Drawing.Size(420, 22);
      this.investProgramsMenuItem.Text = "Cправочник АИП";
      this.investProgramsMenuItem.Click += new System.EventHandler(this.investProgramsMenuItem_Click);
      // 
      // btnDepartmentToolStripMenuItem
      // 
      this.btnDepartmentToolStripMenuItem.Name = "btnDepartmentToolStripMenuItem";
      this.btnDepartmentToolStripMenuItem.Size = new System.Drawing.Size(420, 22);
      this.btnDepartmentToolStripMenuItem.Text = "Отделы";
      this.btnDepartmentToolStripMenuItem.Click += new System.EventHandler(this.departmentToolStripMenuItem_Click);
      // 
      // orderApprovalTemplateMenuItem
      // 
      this.orderApprovalTemplateMenuItem.Name = "orderApprovalTemplateMenuItem";
      this.orderApprovalTemplateMenuItem.Size = new System.Drawing.Size(420, 22);
      this.orderApprovalTemplateMenuItem.Text = "Шаблоны согласования заявок";
      this.orderApprovalTemplateMenuItem.Click += new System.EventHandler(this.OrderApprovalTemplateMenuItem_Click);
      // 
      // nomenclatureMenuItem
      // 
      this.nomenclatureMenuItem.Name = "nomenclatureMenuItem";
      this.nomenclatureMenuItem.Size = new System.Drawing.Size(420, 22);
      this.nomenclatureMenuItem.Text = "Номенклатура";
      this.nomenclatureMenuItem.Click += new System.EventHandler(this.nomenclatureMenuItem_Click);
      // 
      // ticketCaegoryMenuItem
      // 
      this.ticketCaegoryMenuItem.Name = "ticketCaegoryMenuItem";
      this.ticketCaegoryMenuItem.Size = new System.Drawing.Size(420, 22);
      this.ticketCaegoryMenuItem.Text = "Категории обращений";
      this.ticketCaegoryMenuItem.Click += new System.EventHandler(this.ticketCaegoryMenuItem_Click);
      // 
      // russianPurchaseMenuItem
      // 
      this.russianPurchaseMenuItem.Name = "russianPurchaseMenuItem";
      this.russianPurchaseMenuItem.Size = new System.Drawing.Size(420, 22);
      this.russianPurchaseMenuItem.Text = "Минимальная обязательная доля закупок российских товаров";
      this.russianPurchaseMenuItem.Click += new System.EventHandler(this.russianPurchaseMenuItem_Click);
      // 
      // orderFormFieldsPromptMenuItem
      // 
      this.orderFormFieldsPromptMenuItem.Name = "orderFormFieldsPromptMenuItem";
      this.orderFormFieldsPromptMenuItem.Size = new System.Drawing.Size(420, 22);
      this.orderFormFieldsPromptMenuItem.Text = "Описание полей заявки заказчика \'Реестра заявок\'";
      this.orderFormFieldsPromptMenuItem.Click += new System.EventHandler(this.orderFormFieldsPromptMenuItem_Click);
      // 
      // toolStripMenuItemOftenUsedOrderRemark
      // 
      this.toolStripMenuItemOftenUsedOrderRemark.Name = "toolStripMenuItemOftenUsedOrderRemark";
      this.toolStripMenuItemOftenUsedOrderRemark.Size = new System.Drawing.Size(420, 22);
      this.toolStripMenuItemOftenUsedOrderRemark.Text = "Шаблоны замечаний по заявке";
      this.toolStripMenuItemOftenUsedOrderRemark.Click += new System.EventHandler(this.toolStripMenuItemOftenUsedOrderRemark_Click);
      // 
      // userTaskTypesToolStripMenuItem
      // 
      this.userTaskTypesToolStripMenuItem.Name = "userTaskTypesToolStripMenuItem";
      this.userTaskTypesToolStripMenuItem.Size = new System.Drawing.Size(420, 22);
      this.userTaskTypesToolStripMenuItem.Text = "Типы задач пользователей";
      this.userTaskTypesToolStripMenuItem.Click += new System.EventHandler(this.userTaskTypesToolStripMenuItem_Click);
      // 
      // documentTypesMenuItem
      // 
      this.documentTypesMenuItem.Name = "documentTypesMenuItem";
      this.documentTypesMenuItem.Size = new System.Drawing.Size(420, 22);
      this.documentTypesMenuItem.Text = "Типы документов";
      this.documentTypesMenuItem.Click += new System.EventHandler(this.documentTypesMenuItem_Click);
      // 
      // miReports
      // 
      this.miReports.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uReportsMenuItem,
            this.reportRequestsMenuItem,
            this.reportsSeparator,
            this.OLAPMenuItem,
            this.pivotTableToolStripMenuItem});
      this.miReports.Name = "miReports";
      this.miReports.Size = new System.Drawing.Size(60, 20);
      this.miReports.Text = "Отчеты";
      this.miReports.DropDownOpening += new System.EventHandler(this.miReports_Popup);
      // 
      // uReportsMenuItem
      // 
      this.uReportsMenuItem.Name = "uReportsMenuItem";
      this.uReportsMenuItem.Size = new System.Drawing.Size(252, 22);
      this.uReportsMenuItem.Text = "Универсальная система отчетов";
      this.uReportsMenuItem.Click += new System.EventHandler(this.mUniversalReport_Click);
      // 
      // reportRequestsMenuItem
      // 
      this.reportRequestsMenuItem.Name = "reportRequestsMenuItem";
      this.reportRequestsMenuItem.Size = new System.Drawing.Size(252, 22);
      this.reportRequestsMenuItem.Text = "Сформированные отчеты";
      this.reportRequestsMenuItem.Click += new System.EventHandler(this.reportRequestsMenuItem_Click);
      // 
      // reportsSeparator
      // 
      this.reportsSeparator.Name = "reportsSeparator";
      this.reportsSeparator.Size = new System.Drawing.Size(249, 6);
      // 
      // OLAPMenuItem
      // 
      this.OLAPMenuItem.Name = "OLAPMenuItem";
      this.OLAPMenuItem.Size = new System.Drawing.Size(252, 22);
      this.OLAPMenuItem.Text = "Конструктор отчетов";
      this.OLAPMenuItem.Click += new System.EventHandler(this.OLAPMenuItem_Click);
      // 
      // pivotTableToolStripMenuItem
      // 
      this.pivotTableToolStripMenuItem.Name = "pivotTableToolStripMenuItem";
      this.pivotTableToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
      this.pivotTableToolStripMenuItem.Text = "Сводная таблица";
      this.pivotTableToolStripMenuItem.Visible = false;
      this.pivotTableToolStripMenuItem.Click += new System.EventHandler(this.pivotTableToolStripMenuItem_Click);
      // 
      // menuItemHelp
      // 
      this.menuItemHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.userMenuItem,
            this.menuItemAbout,
            this.helpMenuItem});
      this.menuItemHelp.Name = "menuItemHelp";
      this.menuItemHelp.Size = new System.Drawing.Size(65, 20);
      this.menuItemHelp.Text = "Справка";
      // 
      // userMenuItem
      // 
      this.userMenuItem.Name = "userMenuItem";
      this.userMenuItem.Size = new System.Drawing.Size(195, 22);
      this.userMenuItem.Text = "Данные пользователя";
      this.userMenuItem.Click += new System.EventHandler(this.userMenuItem_Click);
      // 
      // menuItemAbout
      // 
      this.menuItemAbout.Name = "menuItemAbout";
      this.menuItemAbout.Size = new System.Drawing.Size(195, 22);
      this.menuItemAbout.Text = "О программе";
      this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
      // 
      // helpMenuItem
      // 
      this.helpMenuItem.Name = "helpMenuItem";
      this.helpMenuItem.Size = new System.Drawing.Size(195, 22);
      this.helpMenuItem.Text = "Справка";
      this.helpMenuItem.Click += new System.EventHandler(this.helpMenuItem_Click);
      // 
      // menuItem3
      // 
      this.menuItem3.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.remindersMenuItem,
            this.parametersMenuItem,
            this.notificationsMenuItem,
            this.notificationHistoryMenuItem,
            this.AuthorizationInformationMenuItem,
            this.organisationMenuItem,
            this.userEditMenuItem,
            this.loadQualifiersMenuItem,
            this.miDefaultValues,
            this.oosRobotCommandMenuItem,
            this.getCompetitionMistakesMenuItem,
            this.competitionComissionMenuItem,
            this.coopCompTemplateImport,
            this.interdepartmentalCommissionReestrMenuItem,
            this.toolStripSeparator1,
            this.miAutoUpdateChecker,
            this.settingsMenuItem,
            this.tsTabsList});
      this.menuItem3.Name = "menuItem3";
      this.menuItem3.Size = new System.Drawing.Size(59, 20);
      this.menuItem3.Text = "Сервис";
      // 
      // remindersMenuItem
      // 
      this.remindersMenuItem.Name = "remindersMenuItem";
      this.remindersMenuItem.Size = new System.Drawing.Size(290, 22);
      this.remindersMenuItem.Text = "Напоминания по торгам";
      this.remindersMenuItem.Click += new System.EventHandler(this.remindersMenuItem_Click);
      // 
      // parametersMenuItem
      // 
      this.parametersMenuItem.Name = "parametersMenuItem";
      this.parametersMenuItem.Size = new System.Drawing.Size(290, 22);
      this.parametersMenuItem.Text = "Справочник параметров";
      this.parametersMenuItem.Click += new System.EventHandler(this.parametersMenuItem_Click);
      // 
      // notificationsMenuItem
      // 
      this.notificationsMenuItem.Name = "notificationsMenuItem";
      this.notificationsMenuItem.Size = new System.Drawing.Size(290, 22);
      this.notificationsMenuItem.Text = "Уведомления";
      this.notificationsMenuItem.Click += new System.EventHandler(this.notificationsMenuItem_Click);
      // 
      // notificationHistoryMenuItem
      // 
      this.notificationHistoryMenuItem.Name = "notificationHistoryMenuItem";
      this.notificationHistoryMenuItem.Size = new System.Drawing.Size(290, 22);
      this.notificationHistoryMenuItem.Text = "История уведомлений";
      this.notificationHistoryMenuItem.Click += new System.EventHandler(this.notificationHistoryMenuItem_Click);
      // 
      // AuthorizationInformationMenuItem
      // 
      this.AuthorizationInformationMenuItem.Name = "AuthorizationInformationMenuItem";
      this.AuthorizationInformationMenuItem.Size = new System.Drawing.Size(290, 22);
      this.AuthorizationInformationMenuItem.Text = "Авторизация для интеграции";
      this.AuthorizationInformationMenuItem.Click += new System.EventHandler(this.AuthorizationInformationMenuItem_Click);
      // 
      // organisationMenuItem
      // 
      this.organisationMenuItem.Name = "organisationMenuItem";
      this.organisationMenuItem.Size = new System.Drawing.Size(290, 22);
      this.organisationMenuItem.Text = "Карточка организации";
      this.organisationMenuItem.Click += new System.EventHandler(this.organisationMenuItem_Click);
      // 
      // userEditMenuItem
      // 
      this.userEditMenuItem.Name = "userEditMenuItem";
      this.userEditMenuItem.Size = new System.Drawing.Size(290, 22);
      this.userEditMenuItem.Text = "Карточка пользователя";
      this.userEditMenuItem.Click += new System.EventHandler(this.userEditMenuItem_Click);
      // 
      // loadQualifiersMenuItem
      // 
      this.loadQualifiersMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.targetArticleMenuItem,
            this.menuItemKOSGU,
            this.costsTypeMenuItem,
            this.functionalClassificationMenuItem,
            this.liabilitiesMenuItem});
      this.loadQualifiersMenuItem.Name = "loadQualifiersMenuItem";
      this.loadQualifiersMenuItem.Size = new System.Drawing.Size(290, 22);
      this.loadQualifiersMenuItem.Text = "Загрузка кодов бюджета";
      // 
      // targetArticleMenuItem
      // 
      this.targetArticleMenuItem.Name = "targetArticleMenuItem";
      this.targetArticleMenuItem.Size = new System.Drawing.Size(257, 22);
      this.targetArticleMenuItem.Text = "Целевые статьи";
      this.targetArticleMenuItem.Click += new System.EventHandler(this.targetArticleMenuItem_Click);
      // 
      // menuItemKOSGU
      // 
      this.menuItemKOSGU.Name = "menuItemKOSGU";
      this.menuItemKOSGU.Size = new System.Drawing.Size(257, 22);
      this.menuItemKOSGU.Text = "КОСГУ";
      this.menuItemKOSGU.Click += new System.EventHandler(this.menuItemKOSGU_Click);
      // 
      // costsTypeMenuItem
      // 
      this.costsTypeMenuItem.Name = "costsTypeMenuItem";
      this.costsTypeMenuItem.Size = new System.Drawing.Size(257, 22);
      this.costsTypeMenuItem.Text = "Виды расходов";
      this.costsTypeMenuItem.Click += new System.EventHandler(this.costsTypeMenuItem_Click);
      // 
      // functionalClassificationMenuItem
      // 
      this.functionalClassificationMenuItem.Name = "functionalClassificationMenuItem";
      this.functionalClassificationMenuItem.Size = new System.Drawing.Size(257, 22);
      this.functionalClassificationMenuItem.Text = "Функциональная классификация";
      this.functionalClassificationMenuItem.Click += new System.EventHandler(this.functionalClassificationMenuItem_Click);
      // 
      // liabilitiesMenuItem
      // 
      this.liabilitiesMenuItem.Name = "liabilitiesMenuItem";
      this.liabilitiesMenuItem.Size = new System.Drawing.Size(257, 22);
      this.liabilitiesMenuItem.Text = "Сводная роспись";
      this.liabilitiesMenuItem.Click += new System.EventHandler(this.liabilitiesMenuItem_Click);
      // 
      // miDefaultValues
      // 
      this.miDefaultValues.Name = "miDefaultValues";
      this.miDefaultValues.Size = new System.Drawing.Size(290, 22);
      this.miDefaultValues.Text = "Значения по умолчанию";
      this.miDefaultValues.Click += new System.EventHandler(this.miDefaultValues_Click);
      // 
      // oosRobotCommandMenuItem
      // 
      this.oosRobotCommandMenuItem.Enabled = false;
      this.oosRobotCommandMenuItem.Name = "oosRobotCommandMenuItem";
      this.oosRobotCommandMenuItem.Size = new System.Drawing.Size(290, 22);
      this.oosRobotCommandMenuItem.Text = "Команды робота ЕИС";
      this.oosRobotCommandMenuItem.Click += new System.EventHandler(this.oosRobotCommandMenuItem_Click);
      // 
      // getCompetitionMistakesMenuItem
      // 
      this.getCompetitionMistakesMenuItem.Name = "getCompetitionMistakesMenuItem";
      this.getCompetitionMistakesMenuItem.Size = new System.Drawing.Size(290, 22);
      this.getCompetitionMistakesMenuItem.Text = "Найти ошибки в торгах";
      this.getCompetitionMistakesMenuItem.Click += new System.EventHandler(this.getCompetitionMistakesMenuItem_Click);
      // 
      // competitionComissionMenuItem
      // 
      this.competitionComissionMenuItem.Name = "competitionComissionMenuItem";
      this.competitionComissionMenuItem.Size = new System.Drawing.Size(290, 22);
      this.competitionComissionMenuItem.Text = "Комиссии";
      this.competitionComissionMenuItem.Click += new System.EventHandler(this.competitionComissionMenuItem_Click);
      // 
      // coopCompTemplateImport
      // 
      this.coopCompTemplateImport.Name = "coopCompTemplateImport";
      this.coopCompTemplateImport.Size = new System.Drawing.Size(290, 22);
      this.coopCompTemplateImport.Text = "Импорт шаблонов";
      this.coopCompTemplateImport.Click += new System.EventHandler(this.coopCompTemplateImport_Click);
      // 
      // interdepartmentalCommissionReestrMenuItem
      // 
      this.interdepartmentalCommissionReestrMenuItem.Name = "interdepartmentalCommissionReestrMenuItem";
      this.interdepartmentalCommissionReestrMenuItem.Size = new System.Drawing.Size(290, 22);
      this.interdepartmentalCommissionReestrMenuItem.Text = "Заявки на рассмотрении";
      this.interdepartmentalCommissionReestrMenuItem.Click += new System.EventHandler(this.interdepartmentalCommissionReestrMenuItem_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(287, 6);
      // 
      // miAutoUpdateChecker
      // 
      this.miAutoUpdateChecker.Checked = true;
      this.miAutoUpdateChecker.CheckState = System.Windows.Forms.CheckState.Checked;
      this.miAutoUpdateChecker.Name = "miAutoUpdateChecker";
      this.miAutoUpdateChecker.Size = new System.Drawing.Size(290, 22);
      this.miAutoUpdateChecker.Text = "Автоматическая проверка обновлений";
      this.miAutoUpdateChecker.Click += new System.EventHandler(this.miAutoUpdateChecker_Click);
      // 
      // settingsMenuItem
      // 
      this.settingsMenuItem.Name = "settingsMenuItem";
      this.settingsMenuItem.Size = new System.Drawing.Size(290, 22);
      this.settingsMenuItem.Text = "Настройки программы";
      this.settingsMenuItem.Click += new System.EventHandler(this.settingsMenuItem_Click);
      // 
      // tsTabsList
      // 
      this.tsTabsList.Name = "tsTabsList";
      this.tsTabsList.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F2 | System.Windows.Forms.Keys.Alt)));
      this.tsTabsList.Size = new System.Drawing.Size(290, 22);
      this.tsTabsList.Text = "Список окон";
      this.tsTabsList.Click += new System.EventHandler(this.tsTabsList_Click);
      // 
      // menuItemMail
      // 
      this.menuItemMail.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemOpenMailClient});
      this.menuItemMail.Name = "menuItemMail";
      this.menuItemMail.Size = new System.Drawing.Size(53, 20);
      this.menuItemMail.Text = "Почта";
      this.menuItemMail.Visible = false;
      // 
      // menuItemOpenMailClient
      // 
      this.menuItemOpenMailClient.Name = "menuItemOpenMailClient";
      this.menuItemOpenMailClient.Size = new System.Drawing.Size(113, 22);
      this.menuItemOpenMailClient.Text = "Клиент";
      this.menuItemOpenMailClient.Click += new System.EventHandler(this.mailMenuItem_Click);
      // 
      // miGotoSite
      // 
      this.miGotoSite.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.miGotoSite.Name = "miGotoSite";
      this.miGotoSite.Size = new System.Drawing.Size(109, 20);
      this.miGotoSite.Text = "Перейти на сайт";
      this.miGotoSite.Click += new System.EventHandler(this.miGotoSite_Click);
      // 
      // RequestsToUserToolStripMenuItem
      // 
      this.RequestsToUserToolStripMenuItem.Name = "RequestsToUserToolStripMenuItem";
      this.RequestsToUserToolStripMenuItem.Size = new System.Drawing.Size(147, 20);
      this.RequestsToUserToolStripMenuItem.Text = "Запросы исполнителю";
      this.RequestsToUserToolStripMenuItem.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
      this.RequestsToUserToolStripMenuItem.Visible = false;
      this.RequestsToUserToolStripMenuItem.Click += new System.EventHandler(this.RequestsToUserToolStripMenuItem_Click);
      // 
      // SendedRequestsToUserToolStripMenuItem
      // 
      this.SendedRequestsToUserToolStripMenuItem.Name = "SendedRequestsToUserToolStripMenuItem";
      this.SendedRequestsToUserToolStripMenuItem.Size = new System.Drawing.Size(151, 20);
      this.SendedRequestsToUserToolStripMenuItem.Text = "Отправленные запросы";
      this.SendedRequestsToUserToolStripMenuItem.Visible = false;
      this.SendedRequestsToUserToolStripMenuItem.Click += new System.EventHandler(this.SendedRequestsToUserToolStripMenuItem_Click);
      // 
      // miGotoPortalZMO
      // 
      this.miGotoPortalZMO.AccessibleName = "";
      this.miGotoPortalZMO.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.miGotoPortalZMO.Name = "miGotoPortalZMO";
      this.miGotoPortalZMO.Size = new System.Drawing.Size(90, 20);
      this.miGotoPortalZMO.Text = "Портал ЗМО";
      this.miGotoPortalZMO.Visible = false;
      this.miGotoPortalZMO.Click += new System.EventHandler(this.miGotoPortalZMO_Click);
      // 
      // helpdeskMenuItem
      // 
      this.helpdeskMenuItem.Name = "helpdeskMenuItem";
      this.helpdeskMenuItem.Size = new System.Drawing.Size(81, 20);
      this.helpdeskMenuItem.Text = "Поддержка";
      this.helpdeskMenuItem.Click += new System.EventHandler(this.helpdeskMenuItem_Click);
      // 
      // mainStatusBar
      // 
      this.mainStatusBar.Location = new System.Drawing.Point(0, 704);
      this.mainStatusBar.Name = "mainStatusBar";
      this.mainStatusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarPanel});
      this.mainStatusBar.ShowPanels = true;
      this.mainStatusBar.Size = new System.Drawing.Size(1016, 16);
      this.mainStatusBar.TabIndex = 1;
      // 
      // statusBarPanel
      // 
      this.statusBarPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
      this.statusBarPanel.Name = "statusBarPanel";
      this.statusBarPanel.Width = 999;
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.ColumnCount = 1;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Controls.Add(this.mainTabControl, 0, 1);
      this.tableLayoutPanel1.Controls.Add(this.authorizedAgenciesPanel, 0, 0);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 24);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 2;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(1016, 680);
      this.tableLayoutPanel1.TabIndex = 8;
      // 
      // mainTabControl
      // 
      this.mainTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.mainTabControl.ImageList = this.maintabImageList;
      this.mainTabControl.Location = new System.Drawing.Point(3, 30);
      this.mainTabControl.Multiline = true;
      this.mainTabControl.Name = "mainTabControl";
      this.mainTabControl.SelectedIndex = 7;
      this.mainTabControl.Size = new System.Drawing.Size(1010, 647);
      this.mainTabControl.TabIndex = 8;
      this.mainTabControl.SelectedIndexChanged += new System.EventHandler(this.mainTabControl_SelectedIndexChanged);
      // 
      // authorizedAgenciesPanel
      // 
      this.authorizedAgenciesPanel.Controls.Add(this.label1);
      this.authorizedAgenciesPanel.Controls.Add(this.authorizedAgenciesComboBox);
      this.authorizedAgenciesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.authorizedAgenciesPanel.Location = new System.Drawing.Point(3, 3);
      this.authorizedAgenciesPanel.Name = "authorizedAgenciesPanel";
      this.authorizedAgenciesPanel.Size = new System.Drawing.Size(1010, 21);
      this.authorizedAgenciesPanel.TabIndex = 9;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(3, 3);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(128, 13);
      this.label1.TabIndex = 1;
      this.label1.Text = "Уполномоченный орган";
      // 
      // authorizedAgenciesComboBox
      // 
      this.authorizedAgenciesComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.authorizedAgenciesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.authorizedAgenciesComboBox.FormattingEnabled = true;
      this.authorizedAgenciesComboBox.Location = new System.Drawing.Point(137, 0);
      this.authorizedAgenciesComboBox.Name = "authorizedAgenciesComboBox";
      this.authorizedAgenciesComboBox.Size = new System.Drawing.Size(873, 21);
      this.authorizedAgenciesComboBox.TabIndex = 0;
      // 
      // contractProjectList
      // 
      this.contractProjectList.Dock = System.Windows.Forms.DockStyle.Fill;
      this.contractProjectList.Location = new System.Drawing.Point(0, 0);
      this.contractProjectList.Name = "contractProjectList";
      this.contractProjectList.Size = new System.Drawing.Size(904, 589);
      this.contractProjectList.TabIndex = 0;
      // 
      // MainForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(1016, 720);
      this.Controls.Add(this.tableLayoutPanel1);
      this.Controls.Add(this.mainStatusBar);
      this.Controls.Add(this.mainMenu1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MinimumSize = new System.Drawing.Size(1024, 726);
      this.Name = "MainForm";
      this.Text = "АРМ Оператор";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
      this.Load += new System.EventHandler(this.MainForm_Load);
      this.Shown += new System.EventHandler(this.MainForm_Shown);
      this.mainMenu1.ResumeLayout(false);
      this.mainMenu1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel)).EndInit();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.authorizedAgenciesPanel.ResumeLayout(false);
      this.authorizedAgenciesPanel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
