namespace Velvotra.Common
{
	public partial class OrderEditForm : System.Windows.Forms.Form
    {
		#region Windows defined fields and methods

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OrderEditForm));
            this.orderPositionsDataGrid = new Velvotra.Controls.VelvotraDataGrid();
            this.cntmdgOrder_Pos = new System.Windows.Forms.ContextMenu();
            this.miCopyPos = new System.Windows.Forms.MenuItem();
            this.miCutPos = new System.Windows.Forms.MenuItem();
            this.miCopyPosInCurrent = new System.Windows.Forms.MenuItem();
            this.miCopyPosInNew = new System.Windows.Forms.MenuItem();
            this.orderDS = new Velvotra.DataSets.OrderDS();
            this.tbcOrder_Pos_Id = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcNode_Name = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcCode = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcName_Pos = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcQuantity = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcMaxPrice = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcMP = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcProp_Value = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcProp_Name = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcLot_Numer = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcLot_Name = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcComp_Name = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcComp_Status_Text = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcRecipient_Name = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcStatus_Text = new System.Windows.Forms.DataGridTextBoxColumn();
            this.bcCustOrderEdit = new System.Windows.Forms.DataGridBoolColumn();
            this.tbcComment = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcCust_Lot_Numer = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn13 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn14 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn15 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn16 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn17 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.pnlOrderName = new System.Windows.Forms.Panel();
            this.KBKPanel = new System.Windows.Forms.Panel();
            this.KBKTextLabel = new System.Windows.Forms.Label();
            this.addOrderKBKButton = new System.Windows.Forms.Button();
            this.competitionTypeComboBox = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.orderHead = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.responsiblePersonLabel = new System.Windows.Forms.Label();
            this.responsiblePersonComboBox = new System.Windows.Forms.ComboBox();
            this.tbOutput_Number = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.CustomerLinkLabel = new System.Windows.Forms.LinkLabel();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbTemplate = new System.Windows.Forms.ComboBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.button1 = new System.Windows.Forms.Button();
            this.bNameChng = new System.Windows.Forms.Button();
            this.bFindVars = new System.Windows.Forms.Button();
            this.bAddLotAttrib = new System.Windows.Forms.Button();
            this.bDeleteLotAttrib = new System.Windows.Forms.Button();
            this.bAddOrderAttrib = new System.Windows.Forms.Button();
            this.bDeleteOrderAttrib = new System.Windows.Forms.Button();
            this.bCreatReestrNumber = new System.Windows.Forms.Button();
            this.bOrderDoc = new System.Windows.Forms.Button();
            this.btnCatalogWithImport = new System.Windows.Forms.Button();
            this.listViewOrderLotHead = new CriteriaTreeListView();
            this.listViewOrder_Head = new CriteriaTreeListView();
            this.dsCrossOrder = new System.Data.DataSet();
            this.crossOrder = new System.Data.DataTable();
            this.pnlExcelImport = new System.Windows.Forms.Panel();
            this.cbNamePos = new System.Windows.Forms.CheckBox();
            this.lNameExcel = new System.Windows.Forms.Label();
            this.tbNameXL = new System.Windows.Forms.TextBox();
            this.cbVarsName = new System.Windows.Forms.ComboBox();
            this.dvPoses = new System.Data.DataView();
            this.pnlTemplate = new System.Windows.Forms.Panel();
            this.chbShowOrderCriterias = new System.Windows.Forms.CheckBox();
            this.bSelectTemplate = new System.Windows.Forms.Button();
            this.pnlPos = new System.Windows.Forms.Panel();
            this.positionsToolsPanel = new System.Windows.Forms.ToolStrip();
            this.setupPositionsGrid = new System.Windows.Forms.ToolStripButton();
            this.addPositionButton = new System.Windows.Forms.ToolStripButton();
            this.deletePositionButton = new System.Windows.Forms.ToolStripButton();
            this.editPositionButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.editPositionPlanningButton = new System.Windows.Forms.ToolStripButton();
            this.pnlLots = new System.Windows.Forms.Panel();
            this.orderLotsDataGrid = new Velvotra.Controls.VelvotraDataGrid();
            this.dvLots = new System.Data.DataView();
            this.lotsToolsPanel = new System.Windows.Forms.ToolStrip();
            this.addLotButton = new System.Windows.Forms.ToolStripButton();
            this.deleteLotButton = new System.Windows.Forms.ToolStripButton();
            this.showPositionsButton = new System.Windows.Forms.ToolStripButton();
            this.showAttributesButton = new System.Windows.Forms.ToolStripButton();
            this.orderLotsTableStyle = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn7 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.pnlWorkArea = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.tabLotControl = new System.Windows.Forms.TabControl();
            this.tabLotPos = new System.Windows.Forms.TabPage();
            this.tabLotPlan = new System.Windows.Forms.TabPage();
            this.dgOrder_LotPlan = new System.Windows.Forms.DataGrid();
            this.dvOrder_Lot_Plan = new System.Data.DataView();
            this.dataGridTableStyle6 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn18 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn19 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn20 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn25 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.lotPlanningToolsPanel = new System.Windows.Forms.ToolStrip();
            this.addLotPlanButton = new System.Windows.Forms.ToolStripButton();
            this.deleteLotPlanningButton = new System.Windows.Forms.ToolStripButton();
            this.editLotPlanButton = new System.Windows.Forms.ToolStripButton();
            this.tabLotHead = new System.Windows.Forms.TabPage();
            this.panel4 = new System.Windows.Forms.Panel();
            this.buttonSaveOrderLotHead = new System.Windows.Forms.Button();
            this.textBoxOrderLotHeadValue = new System.Windows.Forms.TextBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.bEditOrderLotHead = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.dvLot_Head = new System.Data.DataView();
            this.imageListView = new System.Windows.Forms.ImageList(this.components);
            this.dvLotCriteria = new System.Data.DataView();
            this.dvOrder_Plan = new System.Data.DataView();
            this.tabMainControl = new System.Windows.Forms.TabControl();
            this.tabOrderPos = new System.Windows.Forms.TabPage();
            this.pnlViewSums = new System.Windows.Forms.Panel();
            this.LabelAccSum = new System.Windows.Forms.Label();
            this.labelSum = new System.Windows.Forms.Label();
            this.tabOrderHead = new System.Windows.Forms.TabPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.textBoxOrder_HeadValue = new System.Windows.Forms.TextBox();
            this.bSaveOrder_HeadValue = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelForToolTip = new System.Windows.Forms.Label();
            this.bOrderHeadEdit = new System.Windows.Forms.Button();
            this.lOrderAttribName = new System.Windows.Forms.Label();
            this.tabOrderPlan = new System.Windows.Forms.TabPage();
            this.dgOrder_Plan = new System.Windows.Forms.DataGrid();
            this.dataGridTableStyle5 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn21 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn22 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn23 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn24 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.orderPlanningToolsPanel = new System.Windows.Forms.ToolStrip();
            this.addOrderPlanButton = new System.Windows.Forms.ToolStripButton();
            this.deleteOrderPlanButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.addPlanToLotsButton = new System.Windows.Forms.ToolStripButton();
            this.lSumKBK = new System.Windows.Forms.Label();
            this.dvOrder_Head = new System.Data.DataView();
            this.pTools = new System.Windows.Forms.Panel();
            this.inputDatePicker = new Velvotra.Controls.NullableDatePicker();
            this.label5 = new System.Windows.Forms.Label();
            this.tbReestrNumber = new System.Windows.Forms.TextBox();
            this.ownerPanel = new System.Windows.Forms.Panel();
            this.ownerComboBox = new System.Windows.Forms.ComboBox();
            this.ownerLabel = new System.Windows.Forms.Label();
            this.pnlOrderCustomer = new System.Windows.Forms.Panel();
            this.selectCustomerPanel = new System.Windows.Forms.Panel();
            this.selectCustomerButton = new System.Windows.Forms.Button();
            this.panel6 = new System.Windows.Forms.Panel();
            this.customerPanel = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.outputDatePicker = new Velvotra.Controls.NullableDatePicker();
            this.pnlOrderGroup = new System.Windows.Forms.Panel();
            this.lGroup = new System.Windows.Forms.Label();
            this.bSelectGroup = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.dvOrder_Group = new System.Data.DataView();
            this.orderToolStrip = new System.Windows.Forms.ToolStrip();
            this.printOrderButton = new System.Windows.Forms.ToolStripButton();
            this.saveOrderButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.checkOrderButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.viewOrderSignsButton = new System.Windows.Forms.ToolStripButton();
            this.signOrderButton = new System.Windows.Forms.ToolStripButton();
            this.remarksSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.viewRemarksButton = new System.Windows.Forms.ToolStripButton();
            this.addRemarkButton = new System.Windows.Forms.ToolStripButton();
            this.authorizedAgencyPanel = new System.Windows.Forms.Panel();
            this.authorizedAgencyComboBox = new System.Windows.Forms.ComboBox();
            this.authorizedAgencyLabel = new System.Windows.Forms.Label();
            this.signsPanel = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.createdByLabel = new System.Windows.Forms.Label();
            this.signedByLabel = new System.Windows.Forms.Label();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileMenuItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printOrderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.saveMenuItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.exitMenuItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.orderMenuItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.historyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.addRemarkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewRemarksToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.signOrderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewSignsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.checkOrderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showAdditionalInformationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.orderPositionsDataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.orderDS)).BeginInit();
            this.pnlOrderName.SuspendLayout();
            this.KBKPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dsCrossOrder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.crossOrder)).BeginInit();
            this.pnlExcelImport.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dvPoses)).BeginInit();
            this.pnlTemplate.SuspendLayout();
            this.pnlPos.SuspendLayout();
            this.positionsToolsPanel.SuspendLayout();
            this.pnlLots.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.orderLotsDataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvLots)).BeginInit();
            this.lotsToolsPanel.SuspendLayout();
            this.pnlWorkArea.SuspendLayout();
            this.tabLotControl.SuspendLayout();
            this.tabLotPos.SuspendLayout();
            this.tabLotPlan.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgOrder_LotPlan)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvOrder_Lot_Plan)).BeginInit();
            this.lotPlanningToolsPanel.SuspendLayout();
            this.tabLotHead.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dvLot_Head)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvLotCriteria)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvOrder_Plan)).BeginInit();
            this.tabMainControl.SuspendLayout();
            this.tabOrderPos.SuspendLayout();
            this.pnlViewSums.SuspendLayout();
            this.tabOrderHead.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabOrderPlan.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgOrder_Plan)).BeginInit();
            this.orderPlanningToolsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dvOrder_Head)).BeginInit();
            this.pTools.SuspendLayout();
            this.ownerPanel.SuspendLayout();
            this.pnlOrderCustomer.SuspendLayout();
            this.selectCustomerPanel.SuspendLayout();
            this.panel6.SuspendLayout();
            this.customerPanel.SuspendLayout();
            this.panel5.SuspendLayout();
            this.pnlOrderGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dvOrder_Group)).BeginInit();
            this.orderToolStrip.SuspendLayout();
            this.authorizedAgencyPanel.SuspendLayout();
            this.signsPanel.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // orderPositionsDataGrid
            // 
            this.orderPositionsDataGrid.AllowNavigation = false;
            this.orderPositionsDataGrid.AlternatingBackColor = System.Drawing.Color.Silver;
            this.orderPositionsDataGrid.BackColor = System.Drawing.Color.White;
            this.orderPositionsDataGrid.CaptionBackColor = System.Drawing.Color.Maroon;
            this.orderPositionsDataGrid.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.orderPositionsDataGrid.CaptionForeColor = System.Drawing.Color.White;
            this.orderPositionsDataGrid.CaptionText = "Товарные позиции";
            this.orderPositionsDataGrid.ContextMenu = this.cntmdgOrder_Pos;
            this.orderPositionsDataGrid.DataMember = "";
            this.orderPositionsDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.orderPositionsDataGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.orderPositionsDataGrid.ForeColor = System.Drawing.Color.Black;
            this.orderPositionsDataGrid.GridLineColor = System.Drawing.Color.Silver;
            this.orderPositionsDataGrid.HeaderBackColor = System.Drawing.Color.Silver;
            this.orderPositionsDataGrid.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.orderPositionsDataGrid.HeaderForeColor = System.Drawing.Color.Black;
            this.orderPositionsDataGrid.LinkColor = System.Drawing.Color.Maroon;
            this.orderPositionsDataGrid.Location = new System.Drawing.Point(0, 25);
            this.orderPositionsDataGrid.Name = "orderPositionsDataGrid";
            this.orderPositionsDataGrid.OverrideCommandKey = true;
            this.orderPositionsDataGrid.ParentRowsBackColor = System.Drawing.Color.Silver;
            this.orderPositionsDataGrid.ParentRowsForeColor = System.Drawing.Color.Black;
            this.orderPositionsDataGrid.RowHeaderWidth = 30;
            this.orderPositionsDataGrid.SelectionBackColor = System.Drawing.Color.Maroon;
            this.orderPositionsDataGrid.SelectionForeColor = System.Drawing.Color.White;
            this.orderPositionsDataGrid.Size = new System.Drawing.Size(996, 48);
            this.orderPositionsDataGrid.TabIndex = 32;
            this.orderPositionsDataGrid.CurrentCellChanged += new System.EventHandler(this.dgOrder_Pos_CurrentCellChanged);
            this.orderPositionsDataGrid.Paint += new System.Windows.Forms.PaintEventHandler(this.orderPositionsDataGrid_Paint);
            // 
            // cntmdgOrder_Pos
            // 
            this.cntmdgOrder_Pos.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miCopyPos,
            this.miCutPos});
            // 
            // miCopyPos
            // 
            this.miCopyPos.Index = 0;
            this.miCopyPos.Text = "Копировать позиции";
            this.miCopyPos.Click += new System.EventHandler(this.miCopyPosInCurrent_Click);
            // 
            // miCutPos
            // 
            this.miCutPos.Index = 1;
            this.miCutPos.Text = "Перемещение позиции";
            this.miCutPos.Click += new System.EventHandler(this.miCutPos_Click);
            // 
            // miCopyPosInCurrent
            // 
            this.miCopyPosInCurrent.Index = -1;
            this.miCopyPosInCurrent.Text = "в данную заявку";
            this.miCopyPosInCurrent.Visible = false;
            this.miCopyPosInCurrent.Click += new System.EventHandler(this.miCopyPosInCurrent_Click);
            // 
            // miCopyPosInNew
            // 
            this.miCopyPosInNew.Index = -1;
            this.miCopyPosInNew.Text = "в новую заявку";
            this.miCopyPosInNew.Visible = false;
            this.miCopyPosInNew.Click += new System.EventHandler(this.miCopyPosInNew_Click);
            // 
            // orderDS
            // 
            this.orderDS.DataSetName = "OrderDS";
            this.orderDS.Locale = new System.Globalization.CultureInfo("ru-RU");
            this.orderDS.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // tbcOrder_Pos_Id
            // 
            this.tbcOrder_Pos_Id.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbcOrder_Pos_Id.Format = "";
            this.tbcOrder_Pos_Id.FormatInfo = null;
            this.tbcOrder_Pos_Id.HeaderText = "#";
            this.tbcOrder_Pos_Id.MappingName = "Order_Pos_Id";
            this.tbcOrder_Pos_Id.NullText = "";
            this.tbcOrder_Pos_Id.ReadOnly = true;
            this.tbcOrder_Pos_Id.Width = 0;
            // 
            // tbcNode_Name
            // 
            this.tbcNode_Name.Format = "";
            this.tbcNode_Name.FormatInfo = null;
            this.tbcNode_Name.HeaderText = "Группа";
            this.tbcNode_Name.MappingName = "Node_Name";
            this.tbcNode_Name.NullText = "";
            this.tbcNode_Name.ReadOnly = true;
            this.tbcNode_Name.Width = 150;
            // 
            // tbcCode
            // 
            this.tbcCode.Format = "";
            this.tbcCode.FormatInfo = null;
            this.tbcCode.HeaderText = "Код группы";
            this.tbcCode.MappingName = "Code";
            this.tbcCode.NullText = "";
            this.tbcCode.ReadOnly = true;
            this.tbcCode.Width = 70;
            // 
            // tbcName_Pos
            // 
            this.tbcName_Pos.Format = "";
            this.tbcName_Pos.FormatInfo = null;
            this.tbcName_Pos.HeaderText = "Тов. позиция";
            this.tbcName_Pos.MappingName = "Name_Pos";
            this.tbcName_Pos.NullText = "";
            this.tbcName_Pos.Width = 150;
            // 
            // tbcQuantity
            // 
            this.tbcQuantity.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbcQuantity.Format = "#,0.####";
            this.tbcQuantity.FormatInfo = null;
            this.tbcQuantity.HeaderText = "Кол-во";
            this.tbcQuantity.MappingName = "Quantity";
            this.tbcQuantity.NullText = "";
            this.tbcQuantity.ReadOnly = true;
            this.tbcQuantity.Width = 70;
            // 
            // tbcMaxPrice
            // 
            this.tbcMaxPrice.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbcMaxPrice.Format = "0.00";
            this.tbcMaxPrice.FormatInfo = null;
            this.tbcMaxPrice.HeaderText = "Цена за единицу ";
            this.tbcMaxPrice.MappingName = "MaxPrice";
            this.tbcMaxPrice.NullText = "-";
            this.tbcMaxPrice.ReadOnly = true;
            this.tbcMaxPrice.Width = 75;
            // 
            // tbcMP
            // 
            this.tbcMP.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbcMP.Format = "0.00";
            this.tbcMP.FormatInfo = null;
            this.tbcMP.HeaderText = "Сумма прогноза";
            this.tbcMP.MappingName = "Summ";
            this.tbcMP.NullText = "";
            this.tbcMP.ReadOnly = true;
            this.tbcMP.Width = 75;
            // 
            // tbcProp_Value
            // 
            this.tbcProp_Value.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbcProp_Value.Format = "0.00";
            this.tbcProp_Value.FormatInfo = null;
            this.tbcProp_Value.HeaderText = "Единица измерения";
            this.tbcProp_Value.MappingName = "MeasureUnits";
            this.tbcProp_Value.NullText = "";
            this.tbcProp_Value.ReadOnly = true;
            this.tbcProp_Value.Width = 75;
            // 
            // tbcProp_Name
            // 
            this.tbcProp_Name.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbcProp_Name.Format = "";
            this.tbcProp_Name.FormatInfo = null;
            this.tbcProp_Name.HeaderText = "Требования к товарам (работам, услугам)";
            this.tbcProp_Name.MappingName = "Characteristics";
            this.tbcProp_Name.NullText = "";
            this.tbcProp_Name.ReadOnly = true;
            this.tbcProp_Name.Width = 75;
            // 
            // tbcLot_Numer
            // 
            this.tbcLot_Numer.Format = "";
            this.tbcLot_Numer.FormatInfo = null;
            this.tbcLot_Numer.HeaderText = "№ лота";
            this.tbcLot_Numer.MappingName = "Lot_Numer";
            this.tbcLot_Numer.NullText = "";
            this.tbcLot_Numer.ReadOnly = true;
            this.tbcLot_Numer.Width = 40;
            // 
            // tbcLot_Name
            // 
            this.tbcLot_Name.Format = "";
            this.tbcLot_Name.FormatInfo = null;
            this.tbcLot_Name.HeaderText = "Наименование лота";
            this.tbcLot_Name.MappingName = "Lot_Name";
            this.tbcLot_Name.NullText = "";
            this.tbcLot_Name.ReadOnly = true;
            this.tbcLot_Name.Width = 75;
            // 
            // tbcComp_Name
            // 
            this.tbcComp_Name.Format = "";
            this.tbcComp_Name.FormatInfo = null;
            this.tbcComp_Name.HeaderText = "Торги";
            this.tbcComp_Name.MappingName = "Comp_Name";
            this.tbcComp_Name.NullText = "";
            this.tbcComp_Name.ReadOnly = true;
            this.tbcComp_Name.Width = 75;
            // 
            // tbcComp_Status_Text
            // 
            this.tbcComp_Status_Text.Format = "";
            this.tbcComp_Status_Text.FormatInfo = null;
            this.tbcComp_Status_Text.HeaderText = "Статус";
            this.tbcComp_Status_Text.MappingName = "Comp_Status_Text";
            this.tbcComp_Status_Text.NullText = "";
            this.tbcComp_Status_Text.ReadOnly = true;
            this.tbcComp_Status_Text.Width = 75;
            // 
            // tbcRecipient_Name
            // 
            this.tbcRecipient_Name.Format = "";
            this.tbcRecipient_Name.FormatInfo = null;
            this.tbcRecipient_Name.HeaderText = "Получатель";
            this.tbcRecipient_Name.MappingName = "Recipient_Name";
            this.tbcRecipient_Name.NullText = "";
            this.tbcRecipient_Name.Width = 75;
            // 
            // tbcStatus_Text
            // 
            this.tbcStatus_Text.Format = "";
            this.tbcStatus_Text.FormatInfo = null;
            this.tbcStatus_Text.HeaderText = "Статус позиции";
            this.tbcStatus_Text.MappingName = "Status_Text";
            this.tbcStatus_Text.ReadOnly = true;
            this.tbcStatus_Text.Width = 75;
            // 
            // bcCustOrderEdit
            // 
            this.bcCustOrderEdit.HeaderText = "Изменение";
            this.bcCustOrderEdit.MappingName = "CustOrderEdit";
            this.bcCustOrderEdit.ReadOnly = true;
            this.bcCustOrderEdit.Width = 75;
            // 
            // tbcComment
            // 
            this.tbcComment.Format = "";
            this.tbcComment.FormatInfo = null;
            this.tbcComment.HeaderText = "Коментарий";
            this.tbcComment.MappingName = "Comment";
            this.tbcComment.NullText = "-";
            this.tbcComment.Width = 75;
            // 
            // tbcCust_Lot_Numer
            // 
            this.tbcCust_Lot_Numer.Format = "";
            this.tbcCust_Lot_Numer.FormatInfo = null;
            this.tbcCust_Lot_Numer.HeaderText = "Желаемый № лота";
            this.tbcCust_Lot_Numer.MappingName = "Cust_Lot_Numer";
            this.tbcCust_Lot_Numer.NullText = "";
            this.tbcCust_Lot_Numer.Width = 40;
            // 
            // dataGridTextBoxColumn13
            // 
            this.dataGridTextBoxColumn13.Format = "";
            this.dataGridTextBoxColumn13.FormatInfo = null;
            this.dataGridTextBoxColumn13.HeaderText = "Эк.клас.";
            this.dataGridTextBoxColumn13.MappingName = "Economic_classification";
            this.dataGridTextBoxColumn13.NullText = "-";
            this.dataGridTextBoxColumn13.Width = 75;
            // 
            // dataGridTextBoxColumn14
            // 
            this.dataGridTextBoxColumn14.Format = "";
            this.dataGridTextBoxColumn14.FormatInfo = null;
            this.dataGridTextBoxColumn14.HeaderText = "Доп.эк.клас.";
            this.dataGridTextBoxColumn14.MappingName = "Dop_Economic_classification";
            this.dataGridTextBoxColumn14.NullText = "-";
            this.dataGridTextBoxColumn14.Width = 75;
            // 
            // dataGridTextBoxColumn15
            // 
            this.dataGridTextBoxColumn15.Format = "";
            this.dataGridTextBoxColumn15.FormatInfo = null;
            this.dataGridTextBoxColumn15.HeaderText = "Функ.клас.";
            this.dataGridTextBoxColumn15.MappingName = "Function_classification";
            this.dataGridTextBoxColumn15.NullText = "-";
            this.dataGridTextBoxColumn15.Width = 75;
            // 
            // dataGridTextBoxColumn16
            // 
            this.dataGridTextBoxColumn16.Format = "";
            this.dataGridTextBoxColumn16.FormatInfo = null;
            this.dataGridTextBoxColumn16.HeaderText = "Доп.функ.клас.";
            this.dataGridTextBoxColumn16.MappingName = "Dop_Function_classification";
            this.dataGridTextBoxColumn16.NullText = "-";
            this.dataGridTextBoxColumn16.Width = 75;
            // 
            // dataGridTextBoxColumn17
            // 
            this.dataGridTextBoxColumn17.Format = "";
            this.dataGridTextBoxColumn17.FormatInfo = null;
            this.dataGridTextBoxColumn17.HeaderText = "Цел.клас.";
            this.dataGridTextBoxColumn17.MappingName = "Purpose_classification";
            this.dataGridTextBoxColumn17.NullText = "-";
            this.dataGridTextBoxColumn17.Width = 75;
            // 
            // pnlOrderName
            // 
            this.pnlOrderName.Controls.Add(this.KBKPanel);
            this.pnlOrderName.Controls.Add(this.competitionTypeComboBox);
            this.pnlOrderName.Controls.Add(this.label6);
            this.pnlOrderName.Controls.Add(this.orderHead);
            this.pnlOrderName.Controls.Add(this.label1);
            this.pnlOrderName.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlOrderName.Location = new System.Drawing.Point(0, 153);
            this.pnlOrderName.Name = "pnlOrderName";
            this.pnlOrderName.Size = new System.Drawing.Size(1012, 72);
            this.pnlOrderName.TabIndex = 4;
            // 
            // KBKPanel
            // 
            this.KBKPanel.Controls.Add(this.KBKTextLabel);
            this.KBKPanel.Controls.Add(this.addOrderKBKButton);
            this.KBKPanel.Location = new System.Drawing.Point(440, 34);
            this.KBKPanel.Name = "KBKPanel";
            this.KBKPanel.Size = new System.Drawing.Size(556, 35);
            this.KBKPanel.TabIndex = 53;
            // 
            // KBKTextLabel
            // 
            this.KBKTextLabel.Dock = System.Windows.Forms.DockStyle.Right;
            this.KBKTextLabel.Location = new System.Drawing.Point(107, 0);
            this.KBKTextLabel.Name = "KBKTextLabel";
            this.KBKTextLabel.Size = new System.Drawing.Size(449, 35);
            this.KBKTextLabel.TabIndex = 1;
            this.KBKTextLabel.Text = "(Не выбрано)";
            this.KBKTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // addOrderKBKButton
            // 
            this.addOrderKBKButton.Location = new System.Drawing.Point(3, 6);
            this.addOrderKBKButton.Name = "addOrderKBKButton";
            this.addOrderKBKButton.Size = new System.Drawing.Size(95, 23);
            this.addOrderKBKButton.TabIndex = 0;
            this.addOrderKBKButton.Text = "Добавить КБК";
            this.addOrderKBKButton.UseVisualStyleBackColor = true;
            this.addOrderKBKButton.Click += new System.EventHandler(this.addOrderKBKButton_Click);
            // 
            // competitionTypeComboBox
            // 
            this.competitionTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.competitionTypeComboBox.Location = new System.Drawing.Point(128, 40);
            this.competitionTypeComboBox.Name = "competitionTypeComboBox";
            this.competitionTypeComboBox.Size = new System.Drawing.Size(248, 21);
            this.competitionTypeComboBox.TabIndex = 5;
            this.competitionTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.cbbCompType_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 32);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(100, 23);
            this.label6.TabIndex = 31;
            this.label6.Text = "Вид размещения";
            this.label6.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // orderHead
            // 
            this.orderHead.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.orderHead.Location = new System.Drawing.Point(128, 8);
            this.orderHead.Name = "orderHead";
            this.orderHead.Size = new System.Drawing.Size(868, 20);
            this.orderHead.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(112, 24);
            this.label1.TabIndex = 1;
            this.label1.Text = "Предмет заявки";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // responsiblePersonLabel
            // 
            this.responsiblePersonLabel.Location = new System.Drawing.Point(8, 24);
            this.responsiblePersonLabel.Name = "responsiblePersonLabel";
            this.responsiblePersonLabel.Size = new System.Drawing.Size(144, 24);
            this.responsiblePersonLabel.TabIndex = 34;
            this.responsiblePersonLabel.Text = "Ответственное лицо:";
            this.responsiblePersonLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // responsiblePersonComboBox
            // 
            this.responsiblePersonComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.responsiblePersonComboBox.Location = new System.Drawing.Point(162, 27);
            this.responsiblePersonComboBox.Name = "responsiblePersonComboBox";
            this.responsiblePersonComboBox.Size = new System.Drawing.Size(312, 21);
            this.responsiblePersonComboBox.TabIndex = 6;
            // 
            // tbOutput_Number
            // 
            this.tbOutput_Number.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbOutput_Number.Location = new System.Drawing.Point(91, 10);
            this.tbOutput_Number.Name = "tbOutput_Number";
            this.tbOutput_Number.Size = new System.Drawing.Size(40, 20);
            this.tbOutput_Number.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(134, 7);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(96, 21);
            this.label3.TabIndex = 30;
            this.label3.Text = "Входящая дата:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CustomerLinkLabel
            // 
            this.CustomerLinkLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.CustomerLinkLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.CustomerLinkLabel.Location = new System.Drawing.Point(0, 0);
            this.CustomerLinkLabel.Name = "CustomerLinkLabel";
            this.CustomerLinkLabel.Size = new System.Drawing.Size(410, 40);
            this.CustomerLinkLabel.TabIndex = 0;
            this.CustomerLinkLabel.TabStop = true;
            this.CustomerLinkLabel.Text = "(не задан)";
            this.CustomerLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.CustomerLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.CustomerLinkLabel_LinkClicked);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label4.Location = new System.Drawing.Point(8, 13);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(67, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "Заказчик:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(112, 20);
            this.label2.TabIndex = 2;
            this.label2.Text = "Набор требований заявки";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbTemplate
            // 
            this.cbTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTemplate.Location = new System.Drawing.Point(128, 4);
            this.cbTemplate.Name = "cbTemplate";
            this.cbTemplate.Size = new System.Drawing.Size(604, 21);
            this.cbTemplate.TabIndex = 20;
            this.cbTemplate.Visible = false;
            this.cbTemplate.SelectedIndexChanged += new System.EventHandler(this.cbTemplate_SelectedIndexChanged);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.button1.Location = new System.Drawing.Point(978, 39);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(32, 23);
            this.button1.TabIndex = 13;
            this.button1.Text = "*>>*";
            this.toolTip.SetToolTip(this.button1, "Групповая замена в строках");
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // bNameChng
            // 
            this.bNameChng.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bNameChng.Location = new System.Drawing.Point(946, 39);
            this.bNameChng.Name = "bNameChng";
            this.bNameChng.Size = new System.Drawing.Size(32, 23);
            this.bNameChng.TabIndex = 12;
            this.bNameChng.Text = ">>";
            this.toolTip.SetToolTip(this.bNameChng, "Перенести выбранное название товара в выбранную строку в таблице");
            this.bNameChng.Click += new System.EventHandler(this.bNameChng_Click);
            // 
            // bFindVars
            // 
            this.bFindVars.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.bFindVars.Location = new System.Drawing.Point(8, 31);
            this.bFindVars.Name = "bFindVars";
            this.bFindVars.Size = new System.Drawing.Size(144, 30);
            this.bFindVars.TabIndex = 10;
            this.bFindVars.Text = "Поиск по первому слову предложенного названия";
            this.toolTip.SetToolTip(this.bFindVars, "Поиск всех товаров, в названии которых встречается первое слово из поля Название" +
        " из Excel");
            this.bFindVars.Click += new System.EventHandler(this.bFindVars_Click);
            // 
            // bAddLotAttrib
            // 
            this.bAddLotAttrib.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bAddLotAttrib.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bAddLotAttrib.ForeColor = System.Drawing.SystemColors.Control;
            this.bAddLotAttrib.Image = ((System.Drawing.Image)(resources.GetObject("bAddLotAttrib.Image")));
            this.bAddLotAttrib.Location = new System.Drawing.Point(8, 8);
            this.bAddLotAttrib.Name = "bAddLotAttrib";
            this.bAddLotAttrib.Size = new System.Drawing.Size(32, 32);
            this.bAddLotAttrib.TabIndex = 34;
            this.toolTip.SetToolTip(this.bAddLotAttrib, "Добавить требование");
            this.bAddLotAttrib.Click += new System.EventHandler(this.bAddLotAttrib_Click);
            // 
            // bDeleteLotAttrib
            // 
            this.bDeleteLotAttrib.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bDeleteLotAttrib.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bDeleteLotAttrib.ForeColor = System.Drawing.SystemColors.Control;
            this.bDeleteLotAttrib.Image = ((System.Drawing.Image)(resources.GetObject("bDeleteLotAttrib.Image")));
            this.bDeleteLotAttrib.Location = new System.Drawing.Point(8, 48);
            this.bDeleteLotAttrib.Name = "bDeleteLotAttrib";
            this.bDeleteLotAttrib.Size = new System.Drawing.Size(32, 32);
            this.bDeleteLotAttrib.TabIndex = 35;
            this.toolTip.SetToolTip(this.bDeleteLotAttrib, "Удалить требование");
            this.bDeleteLotAttrib.Click += new System.EventHandler(this.bDeleteLotAttrib_Click);
            // 
            // bAddOrderAttrib
            // 
            this.bAddOrderAttrib.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bAddOrderAttrib.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bAddOrderAttrib.ForeColor = System.Drawing.SystemColors.Control;
            this.bAddOrderAttrib.Image = ((System.Drawing.Image)(resources.GetObject("bAddOrderAttrib.Image")));
            this.bAddOrderAttrib.Location = new System.Drawing.Point(932, 0);
            this.bAddOrderAttrib.Name = "bAddOrderAttrib";
            this.bAddOrderAttrib.Size = new System.Drawing.Size(32, 32);
            this.bAddOrderAttrib.TabIndex = 23;
            this.toolTip.SetToolTip(this.bAddOrderAttrib, "Добавить требование");
            this.bAddOrderAttrib.Click += new System.EventHandler(this.bAddOrderAttrib_Click);
            // 
            // bDeleteOrderAttrib
            // 
            this.bDeleteOrderAttrib.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bDeleteOrderAttrib.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bDeleteOrderAttrib.ForeColor = System.Drawing.SystemColors.Control;
            this.bDeleteOrderAttrib.Image = ((System.Drawing.Image)(resources.GetObject("bDeleteOrderAttrib.Image")));
            this.bDeleteOrderAttrib.Location = new System.Drawing.Point(964, 0);
            this.bDeleteOrderAttrib.Name = "bDeleteOrderAttrib";
            this.bDeleteOrderAttrib.Size = new System.Drawing.Size(32, 32);
            this.bDeleteOrderAttrib.TabIndex = 24;
            this.toolTip.SetToolTip(this.bDeleteOrderAttrib, "Удалить требование");
            this.bDeleteOrderAttrib.Click += new System.EventHandler(this.bDeleteOrderAttrib_Click);
            // 
            // bCreatReestrNumber
            // 
            this.bCreatReestrNumber.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bCreatReestrNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.bCreatReestrNumber.ForeColor = System.Drawing.SystemColors.Control;
            this.bCreatReestrNumber.Image = ((System.Drawing.Image)(resources.GetObject("bCreatReestrNumber.Image")));
            this.bCreatReestrNumber.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bCreatReestrNumber.Location = new System.Drawing.Point(608, 8);
            this.bCreatReestrNumber.Name = "bCreatReestrNumber";
            this.bCreatReestrNumber.Size = new System.Drawing.Size(24, 24);
            this.bCreatReestrNumber.TabIndex = 18;
            this.bCreatReestrNumber.Text = "Назначить реестровый номер";
            this.bCreatReestrNumber.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip.SetToolTip(this.bCreatReestrNumber, "Назначить реестровый номер");
            this.bCreatReestrNumber.Click += new System.EventHandler(this.bCreatReestrNumber_Click);
            // 
            // bOrderDoc
            // 
            this.bOrderDoc.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.bOrderDoc.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bOrderDoc.Image = ((System.Drawing.Image)(resources.GetObject("bOrderDoc.Image")));
            this.bOrderDoc.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bOrderDoc.Location = new System.Drawing.Point(8, 8);
            this.bOrderDoc.Name = "bOrderDoc";
            this.bOrderDoc.Size = new System.Drawing.Size(120, 24);
            this.bOrderDoc.TabIndex = 15;
            this.bOrderDoc.Text = "Доп. документы";
            this.bOrderDoc.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip.SetToolTip(this.bOrderDoc, "Прикрепление дополнительной документации к заявке");
            this.bOrderDoc.Click += new System.EventHandler(this.bOrderDoc_Click);
            // 
            // btnCatalogWithImport
            // 
            this.btnCatalogWithImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCatalogWithImport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCatalogWithImport.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnCatalogWithImport.ForeColor = System.Drawing.SystemColors.Control;
            this.btnCatalogWithImport.Image = ((System.Drawing.Image)(resources.GetObject("btnCatalogWithImport.Image")));
            this.btnCatalogWithImport.Location = new System.Drawing.Point(768, 8);
            this.btnCatalogWithImport.Name = "btnCatalogWithImport";
            this.btnCatalogWithImport.Size = new System.Drawing.Size(27, 27);
            this.btnCatalogWithImport.TabIndex = 35;
            this.toolTip.SetToolTip(this.btnCatalogWithImport, "Поиск названия товара в каталоге");
            this.btnCatalogWithImport.Click += new System.EventHandler(this.btnCatalogWithImport_Click);
            // 
            // listViewOrderLotHead
            // 
            this.listViewOrderLotHead.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewOrderLotHead.EnableEdit = true;
            this.listViewOrderLotHead.FullRowSelect = true;
            this.listViewOrderLotHead.GridLines = true;
            this.listViewOrderLotHead.HideSelection = false;
            this.listViewOrderLotHead.ItemsFilter = "";
            this.listViewOrderLotHead.Location = new System.Drawing.Point(0, 0);
            this.listViewOrderLotHead.MultiSelect = false;
            this.listViewOrderLotHead.Name = "listViewOrderLotHead";
            this.listViewOrderLotHead.Size = new System.Drawing.Size(780, 73);
            this.listViewOrderLotHead.TabIndex = 31;
            this.toolTip.SetToolTip(this.listViewOrderLotHead, "Двойной щелчёк редактирует значение в колонке");
            this.listViewOrderLotHead.UseCompatibleStateImageBehavior = false;
            this.listViewOrderLotHead.View = System.Windows.Forms.View.Details;
            this.listViewOrderLotHead.SelectedIndexChanged += new System.EventHandler(this.listViewOrderLotHead_SelectedIndexChanged);
            // 
            // listViewOrder_Head
            // 
            this.listViewOrder_Head.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewOrder_Head.EnableEdit = true;
            this.listViewOrder_Head.FullRowSelect = true;
            this.listViewOrder_Head.GridLines = true;
            this.listViewOrder_Head.HideSelection = false;
            this.listViewOrder_Head.ItemsFilter = "";
            this.listViewOrder_Head.Location = new System.Drawing.Point(0, 64);
            this.listViewOrder_Head.MultiSelect = false;
            this.listViewOrder_Head.Name = "listViewOrder_Head";
            this.listViewOrder_Head.Size = new System.Drawing.Size(1004, 70);
            this.listViewOrder_Head.TabIndex = 25;
            this.listViewOrder_Head.UseCompatibleStateImageBehavior = false;
            this.listViewOrder_Head.View = System.Windows.Forms.View.Details;
            this.listViewOrder_Head.SelectedIndexChanged += new System.EventHandler(this.listViewOrder_Head_SelectedIndexChanged);
            this.listViewOrder_Head.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listViewOrder_Head_MouseMove);
            // 
            // dsCrossOrder
            // 
            this.dsCrossOrder.DataSetName = "dsOrderView";
            this.dsCrossOrder.Locale = new System.Globalization.CultureInfo("ru-RU");
            this.dsCrossOrder.Tables.AddRange(new System.Data.DataTable[] {
            this.crossOrder});
            // 
            // crossOrder
            // 
            this.crossOrder.TableName = "crossOrder";
            // 
            // pnlExcelImport
            // 
            this.pnlExcelImport.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlExcelImport.Controls.Add(this.cbNamePos);
            this.pnlExcelImport.Controls.Add(this.button1);
            this.pnlExcelImport.Controls.Add(this.lNameExcel);
            this.pnlExcelImport.Controls.Add(this.tbNameXL);
            this.pnlExcelImport.Controls.Add(this.cbVarsName);
            this.pnlExcelImport.Controls.Add(this.btnCatalogWithImport);
            this.pnlExcelImport.Controls.Add(this.bNameChng);
            this.pnlExcelImport.Controls.Add(this.bFindVars);
            this.pnlExcelImport.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlExcelImport.Location = new System.Drawing.Point(0, 316);
            this.pnlExcelImport.Name = "pnlExcelImport";
            this.pnlExcelImport.Size = new System.Drawing.Size(1012, 64);
            this.pnlExcelImport.TabIndex = 8;
            // 
            // cbNamePos
            // 
            this.cbNamePos.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbNamePos.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.cbNamePos.Location = new System.Drawing.Point(801, -1);
            this.cbNamePos.Name = "cbNamePos";
            this.cbNamePos.Size = new System.Drawing.Size(207, 35);
            this.cbNamePos.TabIndex = 9;
            this.cbNamePos.Text = "Заменять названия товаров вместе с названиями товарных групп";
            this.cbNamePos.UseVisualStyleBackColor = true;
            // 
            // lNameExcel
            // 
            this.lNameExcel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lNameExcel.Location = new System.Drawing.Point(8, 7);
            this.lNameExcel.Name = "lNameExcel";
            this.lNameExcel.Size = new System.Drawing.Size(192, 24);
            this.lNameExcel.TabIndex = 34;
            this.lNameExcel.Text = "Название, предложенное в Excel:";
            this.lNameExcel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbNameXL
            // 
            this.tbNameXL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbNameXL.Location = new System.Drawing.Point(208, 8);
            this.tbNameXL.Name = "tbNameXL";
            this.tbNameXL.Size = new System.Drawing.Size(555, 20);
            this.tbNameXL.TabIndex = 8;
            this.tbNameXL.TextChanged += new System.EventHandler(this.tbNameXL_TextChanged);
            // 
            // cbVarsName
            // 
            this.cbVarsName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbVarsName.ItemHeight = 13;
            this.cbVarsName.Location = new System.Drawing.Point(160, 40);
            this.cbVarsName.MaxDropDownItems = 16;
            this.cbVarsName.Name = "cbVarsName";
            this.cbVarsName.Size = new System.Drawing.Size(786, 21);
            this.cbVarsName.TabIndex = 11;
            // 
            // dvPoses
            // 
            this.dvPoses.AllowNew = false;
            this.dvPoses.ApplyDefaultSort = true;
            this.dvPoses.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.dvPoses_ListChanged);
            // 
            // pnlTemplate
            // 
            this.pnlTemplate.Controls.Add(this.chbShowOrderCriterias);
            this.pnlTemplate.Controls.Add(this.bSelectTemplate);
            this.pnlTemplate.Controls.Add(this.cbTemplate);
            this.pnlTemplate.Controls.Add(this.label2);
            this.pnlTemplate.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTemplate.Location = new System.Drawing.Point(0, 0);
            this.pnlTemplate.Name = "pnlTemplate";
            this.pnlTemplate.Size = new System.Drawing.Size(1004, 32);
            this.pnlTemplate.TabIndex = 19;
            // 
            // chbShowOrderCriterias
            // 
            this.chbShowOrderCriterias.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chbShowOrderCriterias.Location = new System.Drawing.Point(812, 0);
            this.chbShowOrderCriterias.Name = "chbShowOrderCriterias";
            this.chbShowOrderCriterias.Size = new System.Drawing.Size(184, 32);
            this.chbShowOrderCriterias.TabIndex = 21;
            this.chbShowOrderCriterias.Text = "Показывать только критерии";
            this.chbShowOrderCriterias.CheckedChanged += new System.EventHandler(this.chbShowOrderCriterias_CheckedChanged);
            // 
            // bSelectTemplate
            // 
            this.bSelectTemplate.Location = new System.Drawing.Point(120, 8);
            this.bSelectTemplate.Name = "bSelectTemplate";
            this.bSelectTemplate.Size = new System.Drawing.Size(75, 23);
            this.bSelectTemplate.TabIndex = 20;
            this.bSelectTemplate.Text = "Выбрать...";
            this.bSelectTemplate.Click += new System.EventHandler(this.bSelectTemplate_Click);
            // 
            // pnlPos
            // 
            this.pnlPos.Controls.Add(this.orderPositionsDataGrid);
            this.pnlPos.Controls.Add(this.positionsToolsPanel);
            this.pnlPos.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPos.Location = new System.Drawing.Point(0, 0);
            this.pnlPos.Name = "pnlPos";
            this.pnlPos.Size = new System.Drawing.Size(996, 73);
            this.pnlPos.TabIndex = 44;
            // 
            // positionsToolsPanel
            // 
            this.positionsToolsPanel.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.positionsToolsPanel.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setupPositionsGrid,
            this.addPositionButton,
            this.deletePositionButton,
            this.editPositionButton,
            this.toolStripSeparator1,
            this.editPositionPlanningButton});
            this.positionsToolsPanel.Location = new System.Drawing.Point(0, 0);
            this.positionsToolsPanel.Name = "positionsToolsPanel";
            this.positionsToolsPanel.Size = new System.Drawing.Size(996, 25);
            this.positionsToolsPanel.TabIndex = 31;
            // 
            // setupPositionsGrid
            // 
            this.setupPositionsGrid.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.setupPositionsGrid.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.setupPositionsGrid.Image = ((System.Drawing.Image)(resources.GetObject("setupPositionsGrid.Image")));
            this.setupPositionsGrid.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.setupPositionsGrid.Name = "setupPositionsGrid";
            this.setupPositionsGrid.Size = new System.Drawing.Size(23, 22);
            this.setupPositionsGrid.Text = "Настройки столбцов";
            this.setupPositionsGrid.Click += new System.EventHandler(this.setupPositionsGrid_Click);
            // 
            // addPositionButton
            // 
            this.addPositionButton.Image = global::Velvotra.Common.Properties.Resources.add;
            this.addPositionButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addPositionButton.Name = "addPositionButton";
            this.addPositionButton.Size = new System.Drawing.Size(124, 22);
            this.addPositionButton.Text = "Добавить позицию";
            this.addPositionButton.Click += new System.EventHandler(this.addPositionButton_Click);
            // 
            // deletePositionButton
            // 
            this.deletePositionButton.Image = global::Velvotra.Common.Properties.Resources.delete;
            this.deletePositionButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deletePositionButton.Name = "deletePositionButton";
            this.deletePositionButton.Size = new System.Drawing.Size(118, 22);
            this.deletePositionButton.Text = "Удалить позицию";
            this.deletePositionButton.Click += new System.EventHandler(this.deletePositionButton_Click);
            // 
            // editPositionButton
            // 
            this.editPositionButton.Image = global::Velvotra.Common.Properties.Resources.edit;
            this.editPositionButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editPositionButton.Name = "editPositionButton";
            this.editPositionButton.Size = new System.Drawing.Size(153, 22);
            this.editPositionButton.Text = "Редактировать позицию";
            this.editPositionButton.Click += new System.EventHandler(this.editPositionButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // editPositionPlanningButton
            // 
            this.editPositionPlanningButton.Image = global::Velvotra.Common.Properties.Resources.planning;
            this.editPositionPlanningButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editPositionPlanningButton.Name = "editPositionPlanningButton";
            this.editPositionPlanningButton.Size = new System.Drawing.Size(159, 22);
            this.editPositionPlanningButton.Text = "Планирование по позиции";
            this.editPositionPlanningButton.Click += new System.EventHandler(this.editPositionPlanningButton_Click);
            // 
            // pnlLots
            // 
            this.pnlLots.Controls.Add(this.orderLotsDataGrid);
            this.pnlLots.Controls.Add(this.lotsToolsPanel);
            this.pnlLots.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlLots.Location = new System.Drawing.Point(0, 0);
            this.pnlLots.Name = "pnlLots";
            this.pnlLots.Size = new System.Drawing.Size(1004, 114);
            this.pnlLots.TabIndex = 21;
            // 
            // orderLotsDataGrid
            // 
            this.orderLotsDataGrid.AllowNavigation = false;
            this.orderLotsDataGrid.AlternatingBackColor = System.Drawing.Color.Silver;
            this.orderLotsDataGrid.BackColor = System.Drawing.Color.White;
            this.orderLotsDataGrid.CaptionBackColor = System.Drawing.Color.Maroon;
            this.orderLotsDataGrid.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.orderLotsDataGrid.CaptionForeColor = System.Drawing.Color.White;
            this.orderLotsDataGrid.CaptionText = "Лоты";
            this.orderLotsDataGrid.DataMember = "";
            this.orderLotsDataGrid.DataSource = this.dvLots;
            this.orderLotsDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.orderLotsDataGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.orderLotsDataGrid.ForeColor = System.Drawing.Color.Black;
            this.orderLotsDataGrid.GridLineColor = System.Drawing.Color.Silver;
            this.orderLotsDataGrid.HeaderBackColor = System.Drawing.Color.Silver;
            this.orderLotsDataGrid.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.orderLotsDataGrid.HeaderForeColor = System.Drawing.Color.Black;
            this.orderLotsDataGrid.LinkColor = System.Drawing.Color.Maroon;
            this.orderLotsDataGrid.Location = new System.Drawing.Point(0, 25);
            this.orderLotsDataGrid.Name = "orderLotsDataGrid";
            this.orderLotsDataGrid.OverrideCommandKey = true;
            this.orderLotsDataGrid.ParentRowsBackColor = System.Drawing.Color.Silver;
            this.orderLotsDataGrid.ParentRowsForeColor = System.Drawing.Color.Black;
            this.orderLotsDataGrid.RowHeaderWidth = 30;
            this.orderLotsDataGrid.SelectionBackColor = System.Drawing.Color.Maroon;
            this.orderLotsDataGrid.SelectionForeColor = System.Drawing.Color.White;
            this.orderLotsDataGrid.Size = new System.Drawing.Size(1004, 89);
            this.orderLotsDataGrid.TabIndex = 21;
            this.orderLotsDataGrid.CurrentCellChanged += new System.EventHandler(this.dgOrder_Lot_CurrentCellChanged);
            this.orderLotsDataGrid.Leave += new System.EventHandler(this.orderLotsDataGrid_Leave);
            // 
            // dvLots
            // 
            this.dvLots.AllowNew = false;
            this.dvLots.Table = this.orderDS.Order_Lot;
            // 
            // lotsToolsPanel
            // 
            this.lotsToolsPanel.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.lotsToolsPanel.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addLotButton,
            this.deleteLotButton,
            this.showPositionsButton,
            this.showAttributesButton});
            this.lotsToolsPanel.Location = new System.Drawing.Point(0, 0);
            this.lotsToolsPanel.Name = "lotsToolsPanel";
            this.lotsToolsPanel.Size = new System.Drawing.Size(1004, 25);
            this.lotsToolsPanel.TabIndex = 19;
            // 
            // addLotButton
            // 
            this.addLotButton.Image = global::Velvotra.Common.Properties.Resources.add;
            this.addLotButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addLotButton.Name = "addLotButton";
            this.addLotButton.Size = new System.Drawing.Size(98, 22);
            this.addLotButton.Text = "Добавить лот";
            this.addLotButton.Click += new System.EventHandler(this.addLotButton_Click);
            // 
            // deleteLotButton
            // 
            this.deleteLotButton.Image = global::Velvotra.Common.Properties.Resources.delete;
            this.deleteLotButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteLotButton.Name = "deleteLotButton";
            this.deleteLotButton.Size = new System.Drawing.Size(92, 22);
            this.deleteLotButton.Text = "Удалить лот";
            this.deleteLotButton.Click += new System.EventHandler(this.deleteLotButton_Click);
            // 
            // showPositionsButton
            // 
            this.showPositionsButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.showPositionsButton.Checked = true;
            this.showPositionsButton.CheckOnClick = true;
            this.showPositionsButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showPositionsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.showPositionsButton.Image = ((System.Drawing.Image)(resources.GetObject("showPositionsButton.Image")));
            this.showPositionsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.showPositionsButton.Name = "showPositionsButton";
            this.showPositionsButton.Size = new System.Drawing.Size(94, 22);
            this.showPositionsButton.Text = "Скрыть позиции";
            this.showPositionsButton.Visible = false;
            this.showPositionsButton.Click += new System.EventHandler(this.showPositionsButton_Click);
            // 
            // showAttributesButton
            // 
            this.showAttributesButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.showAttributesButton.CheckOnClick = true;
            this.showAttributesButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.showAttributesButton.Image = ((System.Drawing.Image)(resources.GetObject("showAttributesButton.Image")));
            this.showAttributesButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.showAttributesButton.Name = "showAttributesButton";
            this.showAttributesButton.Size = new System.Drawing.Size(113, 22);
            this.showAttributesButton.Text = "Скрыть требования";
            this.showAttributesButton.Click += new System.EventHandler(this.showAttributesButton_Click);
            // 
            // orderLotsTableStyle
            // 
            this.orderLotsTableStyle.DataGrid = this.orderLotsDataGrid;
            this.orderLotsTableStyle.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.orderLotsTableStyle.MappingName = "Order_Lot";
            this.orderLotsTableStyle.RowHeaderWidth = 30;
            // 
            // dataGridTextBoxColumn1
            // 
            this.dataGridTextBoxColumn1.Format = "";
            this.dataGridTextBoxColumn1.FormatInfo = null;
            this.dataGridTextBoxColumn1.HeaderText = "№";
            this.dataGridTextBoxColumn1.MappingName = "Order_Lot_Numer";
            this.dataGridTextBoxColumn1.Width = 30;
            // 
            // dataGridTextBoxColumn2
            // 
            this.dataGridTextBoxColumn2.Format = "";
            this.dataGridTextBoxColumn2.FormatInfo = null;
            this.dataGridTextBoxColumn2.HeaderText = "Наименование";
            this.dataGridTextBoxColumn2.MappingName = "Order_Lot_Name";
            this.dataGridTextBoxColumn2.Width = 300;
            // 
            // dataGridTextBoxColumn7
            // 
            this.dataGridTextBoxColumn7.Format = "";
            this.dataGridTextBoxColumn7.FormatInfo = null;
            this.dataGridTextBoxColumn7.HeaderText = "Сумма";
            this.dataGridTextBoxColumn7.MappingName = "Order_Lot_Sum";
            this.dataGridTextBoxColumn7.NullText = "";
            this.dataGridTextBoxColumn7.Width = 110;
            // 
            // pnlWorkArea
            // 
            this.pnlWorkArea.Controls.Add(this.splitter1);
            this.pnlWorkArea.Controls.Add(this.tabLotControl);
            this.pnlWorkArea.Controls.Add(this.pnlLots);
            this.pnlWorkArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlWorkArea.Location = new System.Drawing.Point(0, 0);
            this.pnlWorkArea.Name = "pnlWorkArea";
            this.pnlWorkArea.Size = new System.Drawing.Size(1004, 214);
            this.pnlWorkArea.TabIndex = 48;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 114);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(1004, 3);
            this.splitter1.TabIndex = 48;
            this.splitter1.TabStop = false;
            // 
            // tabLotControl
            // 
            this.tabLotControl.Controls.Add(this.tabLotPos);
            this.tabLotControl.Controls.Add(this.tabLotPlan);
            this.tabLotControl.Controls.Add(this.tabLotHead);
            this.tabLotControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabLotControl.ImageList = this.imageList1;
            this.tabLotControl.Location = new System.Drawing.Point(0, 114);
            this.tabLotControl.Name = "tabLotControl";
            this.tabLotControl.SelectedIndex = 0;
            this.tabLotControl.Size = new System.Drawing.Size(1004, 100);
            this.tabLotControl.TabIndex = 30;
            // 
            // tabLotPos
            // 
            this.tabLotPos.Controls.Add(this.pnlPos);
            this.tabLotPos.ImageIndex = 2;
            this.tabLotPos.Location = new System.Drawing.Point(4, 23);
            this.tabLotPos.Name = "tabLotPos";
            this.tabLotPos.Size = new System.Drawing.Size(996, 73);
            this.tabLotPos.TabIndex = 1;
            this.tabLotPos.Text = "Позиции";
            this.tabLotPos.UseVisualStyleBackColor = true;
            // 
            // tabLotPlan
            // 
            this.tabLotPlan.Controls.Add(this.dgOrder_LotPlan);
            this.tabLotPlan.Controls.Add(this.lotPlanningToolsPanel);
            this.tabLotPlan.ImageIndex = 4;
            this.tabLotPlan.Location = new System.Drawing.Point(4, 23);
            this.tabLotPlan.Name = "tabLotPlan";
            this.tabLotPlan.Size = new System.Drawing.Size(996, 73);
            this.tabLotPlan.TabIndex = 3;
            this.tabLotPlan.Text = "Планирование по лоту";
            this.tabLotPlan.UseVisualStyleBackColor = true;
            // 
            // dgOrder_LotPlan
            // 
            this.dgOrder_LotPlan.DataMember = "";
            this.dgOrder_LotPlan.DataSource = this.dvOrder_Lot_Plan;
            this.dgOrder_LotPlan.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgOrder_LotPlan.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgOrder_LotPlan.Location = new System.Drawing.Point(0, 25);
            this.dgOrder_LotPlan.Name = "dgOrder_LotPlan";
            this.dgOrder_LotPlan.Size = new System.Drawing.Size(996, 48);
            this.dgOrder_LotPlan.TabIndex = 32;
            this.dgOrder_LotPlan.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle6});
            // 
            // dvOrder_Lot_Plan
            // 
            this.dvOrder_Lot_Plan.AllowDelete = false;
            this.dvOrder_Lot_Plan.AllowNew = false;
            // 
            // dataGridTableStyle6
            // 
            this.dataGridTableStyle6.DataGrid = this.dgOrder_LotPlan;
            this.dataGridTableStyle6.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn18,
            this.dataGridTextBoxColumn19,
            this.dataGridTextBoxColumn20,
            this.dataGridTextBoxColumn25});
            this.dataGridTableStyle6.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridTableStyle6.MappingName = "Order_Qualifiers_Year";
            // 
            // dataGridTextBoxColumn18
            // 
            this.dataGridTextBoxColumn18.Format = "";
            this.dataGridTextBoxColumn18.FormatInfo = null;
            this.dataGridTextBoxColumn18.HeaderText = "Наименование";
            this.dataGridTextBoxColumn18.MappingName = "Name_Pos";
            this.dataGridTextBoxColumn18.Width = 150;
            // 
            // dataGridTextBoxColumn19
            // 
            this.dataGridTextBoxColumn19.Format = "";
            this.dataGridTextBoxColumn19.FormatInfo = null;
            this.dataGridTextBoxColumn19.HeaderText = "КБК";
            this.dataGridTextBoxColumn19.MappingName = "QualifierCode";
            this.dataGridTextBoxColumn19.Width = 150;
            // 
            // dataGridTextBoxColumn20
            // 
            this.dataGridTextBoxColumn20.Format = "";
            this.dataGridTextBoxColumn20.FormatInfo = null;
            this.dataGridTextBoxColumn20.HeaderText = "Сумма";
            this.dataGridTextBoxColumn20.MappingName = "Summ";
            this.dataGridTextBoxColumn20.Width = 85;
            // 
            // dataGridTextBoxColumn25
            // 
            this.dataGridTextBoxColumn25.Format = "";
            this.dataGridTextBoxColumn25.FormatInfo = null;
            this.dataGridTextBoxColumn25.HeaderText = "Получатель";
            this.dataGridTextBoxColumn25.MappingName = "Cust_Name";
            this.dataGridTextBoxColumn25.ReadOnly = true;
            this.dataGridTextBoxColumn25.Width = 75;
            // 
            // lotPlanningToolsPanel
            // 
            this.lotPlanningToolsPanel.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.lotPlanningToolsPanel.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addLotPlanButton,
            this.deleteLotPlanningButton,
            this.editLotPlanButton});
            this.lotPlanningToolsPanel.Location = new System.Drawing.Point(0, 0);
            this.lotPlanningToolsPanel.Name = "lotPlanningToolsPanel";
            this.lotPlanningToolsPanel.Size = new System.Drawing.Size(996, 25);
            this.lotPlanningToolsPanel.TabIndex = 31;
            // 
            // addLotPlanButton
            // 
            this.addLotPlanButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addLotPlanButton.Name = "addLotPlanButton";
            this.addLotPlanButton.Size = new System.Drawing.Size(61, 22);
            this.addLotPlanButton.Text = "Добавить";
            this.addLotPlanButton.ToolTipText = "Добавить статью";
            this.addLotPlanButton.Click += new System.EventHandler(this.addLotPlanButton_Click);
            // 
            // deleteLotPlanningButton
            // 
            this.deleteLotPlanningButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteLotPlanningButton.Name = "deleteLotPlanningButton";
            this.deleteLotPlanningButton.Size = new System.Drawing.Size(55, 22);
            this.deleteLotPlanningButton.Text = "Удалить";
            this.deleteLotPlanningButton.ToolTipText = "Удалить статью планирования";
            this.deleteLotPlanningButton.Click += new System.EventHandler(this.deleteLotPlanningButton_Click);
            // 
            // editLotPlanButton
            // 
            this.editLotPlanButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editLotPlanButton.Name = "editLotPlanButton";
            this.editLotPlanButton.Size = new System.Drawing.Size(90, 22);
            this.editLotPlanButton.Text = "Редактировать";
            this.editLotPlanButton.Click += new System.EventHandler(this.editLotPlanButton_Click);
            // 
            // tabLotHead
            // 
            this.tabLotHead.Controls.Add(this.listViewOrderLotHead);
            this.tabLotHead.Controls.Add(this.panel4);
            this.tabLotHead.Controls.Add(this.panel3);
            this.tabLotHead.ImageIndex = 1;
            this.tabLotHead.Location = new System.Drawing.Point(4, 23);
            this.tabLotHead.Name = "tabLotHead";
            this.tabLotHead.Size = new System.Drawing.Size(996, 73);
            this.tabLotHead.TabIndex = 0;
            this.tabLotHead.Text = "Требования";
            this.tabLotHead.UseVisualStyleBackColor = true;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.buttonSaveOrderLotHead);
            this.panel4.Controls.Add(this.textBoxOrderLotHeadValue);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel4.Location = new System.Drawing.Point(780, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(168, 73);
            this.panel4.TabIndex = 32;
            // 
            // buttonSaveOrderLotHead
            // 
            this.buttonSaveOrderLotHead.Location = new System.Drawing.Point(8, 8);
            this.buttonSaveOrderLotHead.Name = "buttonSaveOrderLotHead";
            this.buttonSaveOrderLotHead.Size = new System.Drawing.Size(152, 24);
            this.buttonSaveOrderLotHead.TabIndex = 32;
            this.buttonSaveOrderLotHead.Text = "Сохранить требование";
            this.buttonSaveOrderLotHead.Click += new System.EventHandler(this.buttonSaveOrderLotHead_Click);
            // 
            // textBoxOrderLotHeadValue
            // 
            this.textBoxOrderLotHeadValue.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxOrderLotHeadValue.Location = new System.Drawing.Point(0, 40);
            this.textBoxOrderLotHeadValue.Multiline = true;
            this.textBoxOrderLotHeadValue.Name = "textBoxOrderLotHeadValue";
            this.textBoxOrderLotHeadValue.Size = new System.Drawing.Size(168, 33);
            this.textBoxOrderLotHeadValue.TabIndex = 33;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.bEditOrderLotHead);
            this.panel3.Controls.Add(this.bAddLotAttrib);
            this.panel3.Controls.Add(this.bDeleteLotAttrib);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel3.Location = new System.Drawing.Point(948, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(48, 73);
            this.panel3.TabIndex = 34;
            // 
            // bEditOrderLotHead
            // 
            this.bEditOrderLotHead.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bEditOrderLotHead.ForeColor = System.Drawing.SystemColors.Control;
            this.bEditOrderLotHead.Image = ((System.Drawing.Image)(resources.GetObject("bEditOrderLotHead.Image")));
            this.bEditOrderLotHead.Location = new System.Drawing.Point(8, 88);
            this.bEditOrderLotHead.Name = "bEditOrderLotHead";
            this.bEditOrderLotHead.Size = new System.Drawing.Size(32, 32);
            this.bEditOrderLotHead.TabIndex = 36;
            this.bEditOrderLotHead.Click += new System.EventHandler(this.bEditOrderLotHead_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "planning.ico");
            // 
            // dvLot_Head
            // 
            this.dvLot_Head.AllowNew = false;
            this.dvLot_Head.Table = this.orderDS.Order_Lot_Head;
            // 
            // imageListView
            // 
            this.imageListView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListView.ImageStream")));
            this.imageListView.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListView.Images.SetKeyName(0, "");
            this.imageListView.Images.SetKeyName(1, "");
            this.imageListView.Images.SetKeyName(2, "");
            // 
            // dvLotCriteria
            // 
            this.dvLotCriteria.AllowNew = false;
            // 
            // dvOrder_Plan
            // 
            this.dvOrder_Plan.AllowDelete = false;
            this.dvOrder_Plan.AllowNew = false;
            // 
            // tabMainControl
            // 
            this.tabMainControl.Controls.Add(this.tabOrderPos);
            this.tabMainControl.Controls.Add(this.tabOrderHead);
            this.tabMainControl.Controls.Add(this.tabOrderPlan);
            this.tabMainControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabMainControl.ImageList = this.imageList1;
            this.tabMainControl.Location = new System.Drawing.Point(0, 420);
            this.tabMainControl.Name = "tabMainControl";
            this.tabMainControl.SelectedIndex = 0;
            this.tabMainControl.Size = new System.Drawing.Size(1012, 273);
            this.tabMainControl.TabIndex = 19;
            // 
            // tabOrderPos
            // 
            this.tabOrderPos.Controls.Add(this.pnlWorkArea);
            this.tabOrderPos.Controls.Add(this.pnlViewSums);
            this.tabOrderPos.ImageIndex = 2;
            this.tabOrderPos.Location = new System.Drawing.Point(4, 23);
            this.tabOrderPos.Name = "tabOrderPos";
            this.tabOrderPos.Size = new System.Drawing.Size(1004, 246);
            this.tabOrderPos.TabIndex = 1;
            this.tabOrderPos.Text = "Лоты";
            this.tabOrderPos.UseVisualStyleBackColor = true;
            // 
            // pnlViewSums
            // 
            this.pnlViewSums.Controls.Add(this.LabelAccSum);
            this.pnlViewSums.Controls.Add(this.labelSum);
            this.pnlViewSums.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlViewSums.Location = new System.Drawing.Point(0, 214);
            this.pnlViewSums.Name = "pnlViewSums";
            this.pnlViewSums.Size = new System.Drawing.Size(1004, 32);
            this.pnlViewSums.TabIndex = 37;
            // 
            // LabelAccSum
            // 
            this.LabelAccSum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.LabelAccSum.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.LabelAccSum.Location = new System.Drawing.Point(424, 8);
            this.LabelAccSum.Name = "LabelAccSum";
            this.LabelAccSum.Size = new System.Drawing.Size(440, 16);
            this.LabelAccSum.TabIndex = 38;
            this.LabelAccSum.Text = "Сумма принятых позиций:";
            this.LabelAccSum.Visible = false;
            // 
            // labelSum
            // 
            this.labelSum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelSum.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelSum.Location = new System.Drawing.Point(0, 8);
            this.labelSum.Name = "labelSum";
            this.labelSum.Size = new System.Drawing.Size(440, 16);
            this.labelSum.TabIndex = 37;
            this.labelSum.Text = "Сумма:";
            // 
            // tabOrderHead
            // 
            this.tabOrderHead.Controls.Add(this.listViewOrder_Head);
            this.tabOrderHead.Controls.Add(this.panel2);
            this.tabOrderHead.Controls.Add(this.panel1);
            this.tabOrderHead.Controls.Add(this.pnlTemplate);
            this.tabOrderHead.ImageIndex = 1;
            this.tabOrderHead.Location = new System.Drawing.Point(4, 23);
            this.tabOrderHead.Name = "tabOrderHead";
            this.tabOrderHead.Size = new System.Drawing.Size(1004, 246);
            this.tabOrderHead.TabIndex = 0;
            this.tabOrderHead.Text = "Общие требования";
            this.tabOrderHead.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.textBoxOrder_HeadValue);
            this.panel2.Controls.Add(this.bSaveOrder_HeadValue);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 134);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1004, 112);
            this.panel2.TabIndex = 25;
            // 
            // textBoxOrder_HeadValue
            // 
            this.textBoxOrder_HeadValue.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxOrder_HeadValue.Location = new System.Drawing.Point(0, 0);
            this.textBoxOrder_HeadValue.Multiline = true;
            this.textBoxOrder_HeadValue.Name = "textBoxOrder_HeadValue";
            this.textBoxOrder_HeadValue.Size = new System.Drawing.Size(916, 112);
            this.textBoxOrder_HeadValue.TabIndex = 25;
            // 
            // bSaveOrder_HeadValue
            // 
            this.bSaveOrder_HeadValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bSaveOrder_HeadValue.Location = new System.Drawing.Point(924, 8);
            this.bSaveOrder_HeadValue.Name = "bSaveOrder_HeadValue";
            this.bSaveOrder_HeadValue.Size = new System.Drawing.Size(75, 40);
            this.bSaveOrder_HeadValue.TabIndex = 26;
            this.bSaveOrder_HeadValue.Text = "Сохранить требование";
            this.bSaveOrder_HeadValue.Click += new System.EventHandler(this.bSaveOrder_HeadValue_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelForToolTip);
            this.panel1.Controls.Add(this.bAddOrderAttrib);
            this.panel1.Controls.Add(this.bDeleteOrderAttrib);
            this.panel1.Controls.Add(this.bOrderHeadEdit);
            this.panel1.Controls.Add(this.lOrderAttribName);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 32);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1004, 32);
            this.panel1.TabIndex = 20;
            // 
            // labelForToolTip
            // 
            this.labelForToolTip.Location = new System.Drawing.Point(2, 21);
            this.labelForToolTip.Name = "labelForToolTip";
            this.labelForToolTip.Size = new System.Drawing.Size(24, 10);
            this.labelForToolTip.TabIndex = 25;
            // 
            // bOrderHeadEdit
            // 
            this.bOrderHeadEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bOrderHeadEdit.Location = new System.Drawing.Point(772, 0);
            this.bOrderHeadEdit.Name = "bOrderHeadEdit";
            this.bOrderHeadEdit.Size = new System.Drawing.Size(152, 32);
            this.bOrderHeadEdit.TabIndex = 22;
            this.bOrderHeadEdit.Text = "Просмотр и редактирование элемента";
            this.bOrderHeadEdit.Click += new System.EventHandler(this.bOrderHeadEdit_Click);
            // 
            // lOrderAttribName
            // 
            this.lOrderAttribName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lOrderAttribName.Location = new System.Drawing.Point(8, 0);
            this.lOrderAttribName.Name = "lOrderAttribName";
            this.lOrderAttribName.Size = new System.Drawing.Size(724, 32);
            this.lOrderAttribName.TabIndex = 20;
            this.lOrderAttribName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tabOrderPlan
            // 
            this.tabOrderPlan.Controls.Add(this.dgOrder_Plan);
            this.tabOrderPlan.Controls.Add(this.orderPlanningToolsPanel);
            this.tabOrderPlan.Controls.Add(this.lSumKBK);
            this.tabOrderPlan.ImageIndex = 4;
            this.tabOrderPlan.Location = new System.Drawing.Point(4, 23);
            this.tabOrderPlan.Name = "tabOrderPlan";
            this.tabOrderPlan.Size = new System.Drawing.Size(1004, 246);
            this.tabOrderPlan.TabIndex = 3;
            this.tabOrderPlan.Text = "Планирование по заявке";
            this.tabOrderPlan.UseVisualStyleBackColor = true;
            // 
            // dgOrder_Plan
            // 
            this.dgOrder_Plan.DataMember = "";
            this.dgOrder_Plan.DataSource = this.dvOrder_Plan;
            this.dgOrder_Plan.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgOrder_Plan.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgOrder_Plan.Location = new System.Drawing.Point(0, 25);
            this.dgOrder_Plan.Name = "dgOrder_Plan";
            this.dgOrder_Plan.Size = new System.Drawing.Size(1004, 221);
            this.dgOrder_Plan.TabIndex = 21;
            this.dgOrder_Plan.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle5});
            this.dgOrder_Plan.CurrentCellChanged += new System.EventHandler(this.dgOrder_Plan_CurrentCellChanged);
            // 
            // dataGridTableStyle5
            // 
            this.dataGridTableStyle5.DataGrid = this.dgOrder_Plan;
            this.dataGridTableStyle5.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn21,
            this.dataGridTextBoxColumn22,
            this.dataGridTextBoxColumn23,
            this.dataGridTextBoxColumn24});
            this.dataGridTableStyle5.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridTableStyle5.MappingName = "Order_Plan";
            this.dataGridTableStyle5.ReadOnly = true;
            // 
            // dataGridTextBoxColumn21
            // 
            this.dataGridTextBoxColumn21.Format = "";
            this.dataGridTextBoxColumn21.FormatInfo = null;
            this.dataGridTextBoxColumn21.HeaderText = "Наименование";
            this.dataGridTextBoxColumn21.MappingName = "Name_Pos";
            this.dataGridTextBoxColumn21.Width = 150;
            // 
            // dataGridTextBoxColumn22
            // 
            this.dataGridTextBoxColumn22.Format = "";
            this.dataGridTextBoxColumn22.FormatInfo = null;
            this.dataGridTextBoxColumn22.HeaderText = "КБК";
            this.dataGridTextBoxColumn22.MappingName = "QualifierCode";
            this.dataGridTextBoxColumn22.Width = 150;
            // 
            // dataGridTextBoxColumn23
            // 
            this.dataGridTextBoxColumn23.Format = "";
            this.dataGridTextBoxColumn23.FormatInfo = null;
            this.dataGridTextBoxColumn23.HeaderText = "Сумма";
            this.dataGridTextBoxColumn23.MappingName = "Summ";
            this.dataGridTextBoxColumn23.Width = 85;
            // 
            // dataGridTextBoxColumn24
            // 
            this.dataGridTextBoxColumn24.Format = "";
            this.dataGridTextBoxColumn24.FormatInfo = null;
            this.dataGridTextBoxColumn24.HeaderText = "Получатель";
            this.dataGridTextBoxColumn24.MappingName = "Cust_Name";
            this.dataGridTextBoxColumn24.Width = 75;
            // 
            // orderPlanningToolsPanel
            // 
            this.orderPlanningToolsPanel.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.orderPlanningToolsPanel.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addOrderPlanButton,
            this.deleteOrderPlanButton,
            this.toolStripSeparator2,
            this.addPlanToLotsButton});
            this.orderPlanningToolsPanel.Location = new System.Drawing.Point(0, 0);
            this.orderPlanningToolsPanel.Name = "orderPlanningToolsPanel";
            this.orderPlanningToolsPanel.Size = new System.Drawing.Size(1004, 25);
            this.orderPlanningToolsPanel.TabIndex = 20;
            // 
            // addOrderPlanButton
            // 
            this.addOrderPlanButton.Image = global::Velvotra.Common.Properties.Resources.add;
            this.addOrderPlanButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addOrderPlanButton.Name = "addOrderPlanButton";
            this.addOrderPlanButton.Size = new System.Drawing.Size(77, 22);
            this.addOrderPlanButton.Text = "Добавить";
            this.addOrderPlanButton.ToolTipText = "Добавить строку планирования к заявке";
            this.addOrderPlanButton.Click += new System.EventHandler(this.addOrderPlanButton_Click);
            // 
            // deleteOrderPlanButton
            // 
            this.deleteOrderPlanButton.Image = global::Velvotra.Common.Properties.Resources.delete;
            this.deleteOrderPlanButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteOrderPlanButton.Name = "deleteOrderPlanButton";
            this.deleteOrderPlanButton.Size = new System.Drawing.Size(71, 22);
            this.deleteOrderPlanButton.Text = "Удалить";
            this.deleteOrderPlanButton.ToolTipText = "Удалить строку планирования из заявки";
            this.deleteOrderPlanButton.Click += new System.EventHandler(this.deleteOrderPlanButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // addPlanToLotsButton
            // 
            this.addPlanToLotsButton.Image = global::Velvotra.Common.Properties.Resources.Send_Button;
            this.addPlanToLotsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addPlanToLotsButton.Name = "addPlanToLotsButton";
            this.addPlanToLotsButton.Size = new System.Drawing.Size(147, 22);
            this.addPlanToLotsButton.Text = "Распределить по лотам";
            this.addPlanToLotsButton.ToolTipText = "Распределить по лотам соответственно суммам лотов";
            this.addPlanToLotsButton.Click += new System.EventHandler(this.addPlanToLotsButton_Click);
            // 
            // lSumKBK
            // 
            this.lSumKBK.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lSumKBK.Location = new System.Drawing.Point(16, 323);
            this.lSumKBK.Name = "lSumKBK";
            this.lSumKBK.Size = new System.Drawing.Size(833, 23);
            this.lSumKBK.TabIndex = 5;
            this.lSumKBK.Text = "Сумма по КБК:";
            // 
            // dvOrder_Head
            // 
            this.dvOrder_Head.AllowNew = false;
            this.dvOrder_Head.Table = this.orderDS.Order_Head;
            // 
            // pTools
            // 
            this.pTools.Controls.Add(this.inputDatePicker);
            this.pTools.Controls.Add(this.bCreatReestrNumber);
            this.pTools.Controls.Add(this.label3);
            this.pTools.Controls.Add(this.label5);
            this.pTools.Controls.Add(this.tbReestrNumber);
            this.pTools.Controls.Add(this.bOrderDoc);
            this.pTools.Dock = System.Windows.Forms.DockStyle.Top;
            this.pTools.Location = new System.Drawing.Point(0, 380);
            this.pTools.Name = "pTools";
            this.pTools.Size = new System.Drawing.Size(1012, 40);
            this.pTools.TabIndex = 14;
            // 
            // inputDatePicker
            // 
            this.inputDatePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.inputDatePicker.Location = new System.Drawing.Point(222, 8);
            this.inputDatePicker.Name = "inputDatePicker";
            this.inputDatePicker.Padding = new System.Windows.Forms.Padding(3);
            this.inputDatePicker.ReadOnly = false;
            this.inputDatePicker.Size = new System.Drawing.Size(114, 20);
            this.inputDatePicker.TabIndex = 16;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(336, 8);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(100, 20);
            this.label5.TabIndex = 52;
            this.label5.Text = "Входящий номер";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbReestrNumber
            // 
            this.tbReestrNumber.Location = new System.Drawing.Point(440, 8);
            this.tbReestrNumber.Name = "tbReestrNumber";
            this.tbReestrNumber.Size = new System.Drawing.Size(160, 20);
            this.tbReestrNumber.TabIndex = 17;
            // 
            // ownerPanel
            // 
            this.ownerPanel.Controls.Add(this.ownerComboBox);
            this.ownerPanel.Controls.Add(this.ownerLabel);
            this.ownerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.ownerPanel.Location = new System.Drawing.Point(0, 276);
            this.ownerPanel.Name = "ownerPanel";
            this.ownerPanel.Size = new System.Drawing.Size(1012, 40);
            this.ownerPanel.TabIndex = 7;
            this.ownerPanel.Visible = false;
            // 
            // ownerComboBox
            // 
            this.ownerComboBox.Location = new System.Drawing.Point(128, 8);
            this.ownerComboBox.Name = "ownerComboBox";
            this.ownerComboBox.Size = new System.Drawing.Size(408, 21);
            this.ownerComboBox.TabIndex = 7;
            // 
            // ownerLabel
            // 
            this.ownerLabel.Location = new System.Drawing.Point(8, 8);
            this.ownerLabel.Name = "ownerLabel";
            this.ownerLabel.Size = new System.Drawing.Size(100, 23);
            this.ownerLabel.TabIndex = 0;
            this.ownerLabel.Text = "Исполнитель";
            this.ownerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlOrderCustomer
            // 
            this.pnlOrderCustomer.Controls.Add(this.selectCustomerPanel);
            this.pnlOrderCustomer.Controls.Add(this.panel6);
            this.pnlOrderCustomer.Controls.Add(this.customerPanel);
            this.pnlOrderCustomer.Controls.Add(this.panel5);
            this.pnlOrderCustomer.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlOrderCustomer.Location = new System.Drawing.Point(0, 81);
            this.pnlOrderCustomer.Name = "pnlOrderCustomer";
            this.pnlOrderCustomer.Size = new System.Drawing.Size(1012, 40);
            this.pnlOrderCustomer.TabIndex = 1;
            // 
            // selectCustomerPanel
            // 
            this.selectCustomerPanel.Controls.Add(this.selectCustomerButton);
            this.selectCustomerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selectCustomerPanel.Location = new System.Drawing.Point(497, 0);
            this.selectCustomerPanel.Name = "selectCustomerPanel";
            this.selectCustomerPanel.Size = new System.Drawing.Size(226, 40);
            this.selectCustomerPanel.TabIndex = 42;
            // 
            // selectCustomerButton
            // 
            this.selectCustomerButton.Location = new System.Drawing.Point(5, 9);
            this.selectCustomerButton.Name = "selectCustomerButton";
            this.selectCustomerButton.Size = new System.Drawing.Size(75, 23);
            this.selectCustomerButton.TabIndex = 40;
            this.selectCustomerButton.Text = "Выбрать...";
            this.selectCustomerButton.UseVisualStyleBackColor = true;
            this.selectCustomerButton.Click += new System.EventHandler(this.selectCustomerButton_Click);
            // 
            // panel6
            // 
            this.panel6.AutoSize = true;
            this.panel6.Controls.Add(this.CustomerLinkLabel);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel6.Location = new System.Drawing.Point(84, 0);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(413, 40);
            this.panel6.TabIndex = 44;
            // 
            // customerPanel
            // 
            this.customerPanel.Controls.Add(this.label4);
            this.customerPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.customerPanel.Location = new System.Drawing.Point(0, 0);
            this.customerPanel.Name = "customerPanel";
            this.customerPanel.Size = new System.Drawing.Size(84, 40);
            this.customerPanel.TabIndex = 41;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.label10);
            this.panel5.Controls.Add(this.tbOutput_Number);
            this.panel5.Controls.Add(this.label11);
            this.panel5.Controls.Add(this.outputDatePicker);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel5.Location = new System.Drawing.Point(723, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(289, 40);
            this.panel5.TabIndex = 43;
            // 
            // label10
            // 
            this.label10.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label10.Location = new System.Drawing.Point(10, 13);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(74, 13);
            this.label10.TabIndex = 38;
            this.label10.Text = "Исходящий №";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label11
            // 
            this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label11.Location = new System.Drawing.Point(137, 11);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(18, 13);
            this.label11.TabIndex = 39;
            this.label11.Text = "от";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // outputDatePicker
            // 
            this.outputDatePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.outputDatePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.outputDatePicker.Location = new System.Drawing.Point(161, 10);
            this.outputDatePicker.Name = "outputDatePicker";
            this.outputDatePicker.Padding = new System.Windows.Forms.Padding(3);
            this.outputDatePicker.ReadOnly = false;
            this.outputDatePicker.Size = new System.Drawing.Size(120, 20);
            this.outputDatePicker.TabIndex = 2;
            // 
            // pnlOrderGroup
            // 
            this.pnlOrderGroup.Controls.Add(this.lGroup);
            this.pnlOrderGroup.Controls.Add(this.bSelectGroup);
            this.pnlOrderGroup.Controls.Add(this.label9);
            this.pnlOrderGroup.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlOrderGroup.Location = new System.Drawing.Point(0, 121);
            this.pnlOrderGroup.Name = "pnlOrderGroup";
            this.pnlOrderGroup.Size = new System.Drawing.Size(1012, 32);
            this.pnlOrderGroup.TabIndex = 3;
            // 
            // lGroup
            // 
            this.lGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lGroup.Location = new System.Drawing.Point(232, 0);
            this.lGroup.Name = "lGroup";
            this.lGroup.Size = new System.Drawing.Size(764, 32);
            this.lGroup.TabIndex = 2;
            this.lGroup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // bSelectGroup
            // 
            this.bSelectGroup.Location = new System.Drawing.Point(112, 8);
            this.bSelectGroup.Name = "bSelectGroup";
            this.bSelectGroup.Size = new System.Drawing.Size(104, 23);
            this.bSelectGroup.TabIndex = 3;
            this.bSelectGroup.Text = "Выбрать группу";
            this.bSelectGroup.Click += new System.EventHandler(this.bSelectGroup_Click);
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(8, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(100, 32);
            this.label9.TabIndex = 0;
            this.label9.Text = "Группа";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // orderToolStrip
            // 
            this.orderToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.printOrderButton,
            this.saveOrderButton,
            this.toolStripSeparator4,
            this.checkOrderButton,
            this.toolStripSeparator3,
            this.viewOrderSignsButton,
            this.signOrderButton,
            this.remarksSeparator,
            this.viewRemarksButton,
            this.addRemarkButton});
            this.orderToolStrip.Location = new System.Drawing.Point(0, 24);
            this.orderToolStrip.Name = "orderToolStrip";
            this.orderToolStrip.Size = new System.Drawing.Size(1012, 25);
            this.orderToolStrip.TabIndex = 1;
            this.orderToolStrip.Text = "toolStrip1";
            // 
            // printOrderButton
            // 
            this.printOrderButton.Image = global::Velvotra.Common.Properties.Resources.print;
            this.printOrderButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printOrderButton.Name = "printOrderButton";
            this.printOrderButton.Size = new System.Drawing.Size(102, 22);
            this.printOrderButton.Text = "Печать заявки";
            this.printOrderButton.Click += new System.EventHandler(this.printOrderButton_Click);
            // 
            // saveOrderButton
            // 
            this.saveOrderButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.saveOrderButton.Image = global::Velvotra.Common.Properties.Resources.save;
            this.saveOrderButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveOrderButton.Name = "saveOrderButton";
            this.saveOrderButton.Size = new System.Drawing.Size(120, 22);
            this.saveOrderButton.Text = "Сохранить заявку";
            this.saveOrderButton.Click += new System.EventHandler(this.btnSaveChanges_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // checkOrderButton
            // 
            this.checkOrderButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.checkOrderButton.Image = global::Velvotra.Common.Properties.Resources.sanityCheck1;
            this.checkOrderButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.checkOrderButton.Name = "checkOrderButton";
            this.checkOrderButton.Size = new System.Drawing.Size(120, 22);
            this.checkOrderButton.Text = "Проверить заявку";
            this.checkOrderButton.Click += new System.EventHandler(this.checkOrderButton_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // viewOrderSignsButton
            // 
            this.viewOrderSignsButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.viewOrderSignsButton.Image = global::Velvotra.Common.Properties.Resources.certificate;
            this.viewOrderSignsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.viewOrderSignsButton.Name = "viewOrderSignsButton";
            this.viewOrderSignsButton.Size = new System.Drawing.Size(138, 22);
            this.viewOrderSignsButton.Text = "Просмотреть подписи";
            this.viewOrderSignsButton.Click += new System.EventHandler(this.viewOrderSignsButton_Click);
            // 
            // signOrderButton
            // 
            this.signOrderButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.signOrderButton.Image = global::Velvotra.Common.Properties.Resources.sign;
            this.signOrderButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.signOrderButton.Name = "signOrderButton";
            this.signOrderButton.Size = new System.Drawing.Size(120, 22);
            this.signOrderButton.Text = "Подписать заявку";
            this.signOrderButton.Click += new System.EventHandler(this.signOrderButton_Click);
            // 
            // remarksSeparator
            // 
            this.remarksSeparator.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.remarksSeparator.Name = "remarksSeparator";
            this.remarksSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // viewRemarksButton
            // 
            this.viewRemarksButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.viewRemarksButton.Image = global::Velvotra.Common.Properties.Resources.balloons_exclamation;
            this.viewRemarksButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.viewRemarksButton.Name = "viewRemarksButton";
            this.viewRemarksButton.Size = new System.Drawing.Size(149, 22);
            this.viewRemarksButton.Text = "Просмотреть замечания";
            this.viewRemarksButton.Click += new System.EventHandler(this.viewRemarksButton_Click);
            // 
            // addRemarkButton
            // 
            this.addRemarkButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.addRemarkButton.Image = global::Velvotra.Common.Properties.Resources.balloon__exclamation;
            this.addRemarkButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addRemarkButton.Name = "addRemarkButton";
            this.addRemarkButton.Size = new System.Drawing.Size(133, 22);
            this.addRemarkButton.Text = "Добавить замечание";
            this.addRemarkButton.Click += new System.EventHandler(this.addRemarkButton_Click);
            // 
            // authorizedAgencyPanel
            // 
            this.authorizedAgencyPanel.Controls.Add(this.authorizedAgencyComboBox);
            this.authorizedAgencyPanel.Controls.Add(this.authorizedAgencyLabel);
            this.authorizedAgencyPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.authorizedAgencyPanel.Location = new System.Drawing.Point(0, 49);
            this.authorizedAgencyPanel.Name = "authorizedAgencyPanel";
            this.authorizedAgencyPanel.Size = new System.Drawing.Size(1012, 32);
            this.authorizedAgencyPanel.TabIndex = 20;
            // 
            // authorizedAgencyComboBox
            // 
            this.authorizedAgencyComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.authorizedAgencyComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.authorizedAgencyComboBox.FormattingEnabled = true;
            this.authorizedAgencyComboBox.Location = new System.Drawing.Point(122, 5);
            this.authorizedAgencyComboBox.Name = "authorizedAgencyComboBox";
            this.authorizedAgencyComboBox.Size = new System.Drawing.Size(882, 21);
            this.authorizedAgencyComboBox.TabIndex = 1;
            this.authorizedAgencyComboBox.SelectedIndexChanged += new System.EventHandler(this.authorizedAgencyComboBox_SelectedIndexChanged);
            // 
            // authorizedAgencyLabel
            // 
            this.authorizedAgencyLabel.AutoSize = true;
            this.authorizedAgencyLabel.Location = new System.Drawing.Point(8, 8);
            this.authorizedAgencyLabel.Name = "authorizedAgencyLabel";
            this.authorizedAgencyLabel.Size = new System.Drawing.Size(108, 13);
            this.authorizedAgencyLabel.TabIndex = 0;
            this.authorizedAgencyLabel.Text = "Размещение через:";
            // 
            // signsPanel
            // 
            this.signsPanel.AutoSize = true;
            this.signsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.signsPanel.Controls.Add(this.responsiblePersonLabel);
            this.signsPanel.Controls.Add(this.label7);
            this.signsPanel.Controls.Add(this.responsiblePersonComboBox);
            this.signsPanel.Controls.Add(this.label13);
            this.signsPanel.Controls.Add(this.createdByLabel);
            this.signsPanel.Controls.Add(this.signedByLabel);
            this.signsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.signsPanel.Location = new System.Drawing.Point(0, 225);
            this.signsPanel.Name = "signsPanel";
            this.signsPanel.Size = new System.Drawing.Size(1012, 51);
            this.signsPanel.TabIndex = 21;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label7.Location = new System.Drawing.Point(9, 3);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(99, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "Создал заявку:";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label13.Location = new System.Drawing.Point(509, 3);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(110, 13);
            this.label13.TabIndex = 2;
            this.label13.Text = "Подписал заявку";
            // 
            // createdByLabel
            // 
            this.createdByLabel.Location = new System.Drawing.Point(114, 3);
            this.createdByLabel.Name = "createdByLabel";
            this.createdByLabel.Size = new System.Drawing.Size(330, 13);
            this.createdByLabel.TabIndex = 1;
            // 
            // signedByLabel
            // 
            this.signedByLabel.Location = new System.Drawing.Point(625, 3);
            this.signedByLabel.Name = "signedByLabel";
            this.signedByLabel.Size = new System.Drawing.Size(344, 15);
            this.signedByLabel.TabIndex = 1;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenuItemToolStripMenuItem,
            this.orderMenuItemToolStripMenuItem,
            this.viewToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1012, 24);
            this.menuStrip1.TabIndex = 22;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileMenuItemToolStripMenuItem
            // 
            this.fileMenuItemToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.printOrderToolStripMenuItem,
            this.toolStripSeparator10,
            this.saveMenuItemToolStripMenuItem,
            this.toolStripSeparator5,
            this.exitMenuItemToolStripMenuItem});
            this.fileMenuItemToolStripMenuItem.Name = "fileMenuItemToolStripMenuItem";
            this.fileMenuItemToolStripMenuItem.Size = new System.Drawing.Size(45, 20);
            this.fileMenuItemToolStripMenuItem.Text = "Файл";
            // 
            // printOrderToolStripMenuItem
            // 
            this.printOrderToolStripMenuItem.Image = global::Velvotra.Common.Properties.Resources.print;
            this.printOrderToolStripMenuItem.Name = "printOrderToolStripMenuItem";
            this.printOrderToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.printOrderToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            this.printOrderToolStripMenuItem.Text = "Печать заявки";
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(184, 6);
            // 
            // saveMenuItemToolStripMenuItem
            // 
            this.saveMenuItemToolStripMenuItem.Image = global::Velvotra.Common.Properties.Resources.save;
            this.saveMenuItemToolStripMenuItem.Name = "saveMenuItemToolStripMenuItem";
            this.saveMenuItemToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.saveMenuItemToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            this.saveMenuItemToolStripMenuItem.Text = "Сохранить";
            this.saveMenuItemToolStripMenuItem.Click += new System.EventHandler(this.saveMenuItemToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(184, 6);
            // 
            // exitMenuItemToolStripMenuItem
            // 
            this.exitMenuItemToolStripMenuItem.Name = "exitMenuItemToolStripMenuItem";
            this.exitMenuItemToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            this.exitMenuItemToolStripMenuItem.Text = "Выход";
            this.exitMenuItemToolStripMenuItem.Click += new System.EventHandler(this.exitMenuItemToolStripMenuItem_Click);
            // 
            // orderMenuItemToolStripMenuItem
            // 
            this.orderMenuItemToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.importToolStripMenuItem,
            this.toolStripSeparator6,
            this.historyToolStripMenuItem,
            this.toolStripSeparator7,
            this.addRemarkToolStripMenuItem,
            this.viewRemarksToolStripMenuItem,
            this.toolStripSeparator8,
            this.signOrderToolStripMenuItem,
            this.viewSignsToolStripMenuItem,
            this.toolStripSeparator9,
            this.checkOrderToolStripMenuItem});
            this.orderMenuItemToolStripMenuItem.Name = "orderMenuItemToolStripMenuItem";
            this.orderMenuItemToolStripMenuItem.Size = new System.Drawing.Size(55, 20);
            this.orderMenuItemToolStripMenuItem.Text = "Заявка";
            // 
            // importToolStripMenuItem
            // 
            this.importToolStripMenuItem.Image = global::Velvotra.Common.Properties.Resources.utilityText_16x16;
            this.importToolStripMenuItem.Name = "importToolStripMenuItem";
            this.importToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.importToolStripMenuItem.Text = "Импорт";
            this.importToolStripMenuItem.Click += new System.EventHandler(this.importMenuItemToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(193, 6);
            // 
            // historyToolStripMenuItem
            // 
            this.historyToolStripMenuItem.Name = "historyToolStripMenuItem";
            this.historyToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.historyToolStripMenuItem.Text = "История";
            this.historyToolStripMenuItem.Click += new System.EventHandler(this.historyMenuItemToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(193, 6);
            // 
            // addRemarkToolStripMenuItem
            // 
            this.addRemarkToolStripMenuItem.Image = global::Velvotra.Common.Properties.Resources.balloon__exclamation;
            this.addRemarkToolStripMenuItem.Name = "addRemarkToolStripMenuItem";
            this.addRemarkToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.addRemarkToolStripMenuItem.Text = "Добавить замечание";
            this.addRemarkToolStripMenuItem.Click += new System.EventHandler(this.addRemarkMenuItemToolStripMenuItem_Click);
            // 
            // viewRemarksToolStripMenuItem
            // 
            this.viewRemarksToolStripMenuItem.Name = "viewRemarksToolStripMenuItem";
            this.viewRemarksToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.viewRemarksToolStripMenuItem.Text = "Просмотреть замечания";
            this.viewRemarksToolStripMenuItem.Click += new System.EventHandler(this.viewRemarksMenuItemToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(193, 6);
            // 
            // signOrderToolStripMenuItem
            // 
            this.signOrderToolStripMenuItem.Image = global::Velvotra.Common.Properties.Resources.certificate;
            this.signOrderToolStripMenuItem.Name = "signOrderToolStripMenuItem";
            this.signOrderToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.signOrderToolStripMenuItem.Text = "Подписать заявку";
            this.signOrderToolStripMenuItem.Click += new System.EventHandler(this.signOrderMenuItemToolStripMenuItem_Click);
            // 
            // viewSignsToolStripMenuItem
            // 
            this.viewSignsToolStripMenuItem.Name = "viewSignsToolStripMenuItem";
            this.viewSignsToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.viewSignsToolStripMenuItem.Text = "Просмотреть подписи";
            this.viewSignsToolStripMenuItem.Click += new System.EventHandler(this.viewSignsMenuItemToolStripMenuItem_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(193, 6);
            // 
            // checkOrderToolStripMenuItem
            // 
            this.checkOrderToolStripMenuItem.Image = global::Velvotra.Common.Properties.Resources.sanityCheck1;
            this.checkOrderToolStripMenuItem.Name = "checkOrderToolStripMenuItem";
            this.checkOrderToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.checkOrderToolStripMenuItem.Text = "Проверить заявку";
            this.checkOrderToolStripMenuItem.Click += new System.EventHandler(this.checkOrderMenuItemToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showAdditionalInformationMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(38, 20);
            this.viewToolStripMenuItem.Text = "Вид";
            // 
            // showAdditionalInformationMenuItem
            // 
            this.showAdditionalInformationMenuItem.Checked = true;
            this.showAdditionalInformationMenuItem.CheckOnClick = true;
            this.showAdditionalInformationMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showAdditionalInformationMenuItem.Name = "showAdditionalInformationMenuItem";
            this.showAdditionalInformationMenuItem.Size = new System.Drawing.Size(297, 22);
            this.showAdditionalInformationMenuItem.Text = "Отображать дополнительную информацию";
            this.showAdditionalInformationMenuItem.CheckedChanged += new System.EventHandler(this.showHeadToolStripMenuItem_CheckedChanged);
            // 
            // OrderEditForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1012, 693);
            this.Controls.Add(this.tabMainControl);
            this.Controls.Add(this.pTools);
            this.Controls.Add(this.pnlExcelImport);
            this.Controls.Add(this.ownerPanel);
            this.Controls.Add(this.signsPanel);
            this.Controls.Add(this.pnlOrderName);
            this.Controls.Add(this.pnlOrderGroup);
            this.Controls.Add(this.pnlOrderCustomer);
            this.Controls.Add(this.authorizedAgencyPanel);
            this.Controls.Add(this.orderToolStrip);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MinimumSize = new System.Drawing.Size(856, 720);
            this.Name = "OrderEditForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Редактирование заявки";
            this.Activated += new System.EventHandler(this.OrderEditForm_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.OrderEditForm_Closing);
            this.Load += new System.EventHandler(this.OrderEditForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.orderPositionsDataGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.orderDS)).EndInit();
            this.pnlOrderName.ResumeLayout(false);
            this.pnlOrderName.PerformLayout();
            this.KBKPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dsCrossOrder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.crossOrder)).EndInit();
            this.pnlExcelImport.ResumeLayout(false);
            this.pnlExcelImport.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dvPoses)).EndInit();
            this.pnlTemplate.ResumeLayout(false);
            this.pnlPos.ResumeLayout(false);
            this.pnlPos.PerformLayout();
            this.positionsToolsPanel.ResumeLayout(false);
            this.positionsToolsPanel.PerformLayout();
            this.pnlLots.ResumeLayout(false);
            this.pnlLots.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.orderLotsDataGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvLots)).EndInit();
            this.lotsToolsPanel.ResumeLayout(false);
            this.lotsToolsPanel.PerformLayout();
            this.pnlWorkArea.ResumeLayout(false);
            this.tabLotControl.ResumeLayout(false);
            this.tabLotPos.ResumeLayout(false);
            this.tabLotPlan.ResumeLayout(false);
            this.tabLotPlan.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgOrder_LotPlan)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvOrder_Lot_Plan)).EndInit();
            this.lotPlanningToolsPanel.ResumeLayout(false);
            this.lotPlanningToolsPanel.PerformLayout();
            this.tabLotHead.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dvLot_Head)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvLotCriteria)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvOrder_Plan)).EndInit();
            this.tabMainControl.ResumeLayout(false);
            this.tabOrderPos.ResumeLayout(false);
            this.pnlViewSums.ResumeLayout(false);
            this.tabOrderHead.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.tabOrderPlan.ResumeLayout(false);
            this.tabOrderPlan.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgOrder_Plan)).EndInit();
            this.orderPlanningToolsPanel.ResumeLayout(false);
            this.orderPlanningToolsPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dvOrder_Head)).EndInit();
            this.pTools.ResumeLayout(false);
            this.pTools.PerformLayout();
            this.ownerPanel.ResumeLayout(false);
            this.pnlOrderCustomer.ResumeLayout(false);
            this.pnlOrderCustomer.PerformLayout();
            this.selectCustomerPanel.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.customerPanel.ResumeLayout(false);
            this.customerPanel.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.pnlOrderGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dvOrder_Group)).EndInit();
            this.orderToolStrip.ResumeLayout(false);
            this.orderToolStrip.PerformLayout();
            this.authorizedAgencyPanel.ResumeLayout(false);
            this.authorizedAgencyPanel.PerformLayout();
            this.signsPanel.ResumeLayout(false);
            this.signsPanel.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		#endregion
	}
}
