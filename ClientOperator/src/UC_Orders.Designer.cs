using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velvotra.Common;
using Velvotra.Security;

namespace Velvotra.Client.Operator
{
	partial class UC_Orders
	{
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UC_Orders));
            this.refreshButton = new System.Windows.Forms.Button();
            this.dvOrders = new System.Data.DataView();
            this.orderDS = new Velvotra.DataSets.OrderDS();
            this.dgOrders = new System.Windows.Forms.DataGrid();
            this.ordersContextMenu = new System.Windows.Forms.ContextMenu();
            this.copyOrderMenuItem = new System.Windows.Forms.MenuItem();
            this.dgtsOrders = new System.Windows.Forms.DataGridTableStyle();
            this.tbcOrder_Id = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcReestrNumber = new Velvotra.Controls.DataGridTextBoxColorColumn();
            this.tbcOrder_Date_Close = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcCust_Name = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcOrder_Name = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcCompetition_Type = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcGroup_Name = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcStatus_Text = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcDateConfirmOrder = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcCP = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcSumMP = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcSumAccMP = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcOwner = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcOrder_Date = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcOrderComp = new System.Windows.Forms.DataGridTextBoxColumn();
            this.signedTextBoxColumn = new System.Windows.Forms.DataGridTextBoxColumn();
            this.approvedTextBoxColumn = new System.Windows.Forms.DataGridTextBoxColumn();
            this.labelStatus = new System.Windows.Forms.Label();
            this.orderStatusComboBox = new System.Windows.Forms.ComboBox();
            this.orderHistoryButton = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.tbOrderSummary = new System.Windows.Forms.TextBox();
            this.filtersPanel = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.tbReestrNumber = new System.Windows.Forms.TextBox();
            this.panel9 = new System.Windows.Forms.Panel();
            this.priorityComboBox = new System.Windows.Forms.ComboBox();
            this.priorityLabel = new System.Windows.Forms.Label();
            this.panel10 = new System.Windows.Forms.Panel();
            this.selectedCustomerTextBox = new System.Windows.Forms.TextBox();
            this.bSelectCustomer = new System.Windows.Forms.Button();
            this.chbWithChildrens = new System.Windows.Forms.CheckBox();
            this.clearCustomerButton = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.panel6 = new System.Windows.Forms.Panel();
            this.orderOwnerComboBox = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.panel7 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.selectedGroupTextBox = new System.Windows.Forms.TextBox();
            this.selectGroupButton = new System.Windows.Forms.Button();
            this.clearGroupButton = new System.Windows.Forms.Button();
            this.panel8 = new System.Windows.Forms.Panel();
            this.compTypeComboBox = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.chbCompetition = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.startDatePicker = new System.Windows.Forms.DateTimePicker();
            this.endDatePicker = new System.Windows.Forms.DateTimePicker();
            this.panel3 = new System.Windows.Forms.Panel();
            this.buttonViewSigns = new System.Windows.Forms.Button();
            this.buttonSignOrder = new System.Windows.Forms.Button();
            this.orderRejectionHistoryButton = new System.Windows.Forms.Button();
            this.RQ_create = new System.Windows.Forms.Button();
            this.changeStatusButton = new System.Windows.Forms.Button();
            this.orderRegistrationButton = new System.Windows.Forms.Button();
            this.copyOrderButton = new System.Windows.Forms.Button();
            this.importOrderButton = new System.Windows.Forms.Button();
            this.editOrderButton = new System.Windows.Forms.Button();
            this.deleteOrderButton = new System.Windows.Forms.Button();
            this.createOrderButton = new System.Windows.Forms.Button();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.dvActiveCustomers = new System.Data.DataView();
            this.dvActiveRecipients = new System.Data.DataView();
            ((System.ComponentModel.ISupportInitialize)(this.dvOrders)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.orderDS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgOrders)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel5.SuspendLayout();
            this.filtersPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel10.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel8.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dvActiveCustomers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvActiveRecipients)).BeginInit();
            this.SuspendLayout();
            // 
            // refreshButton
            // 
            this.refreshButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.refreshButton.Image = global::Velvotra.Client.Operator.Properties.Resources.refresh;
            this.refreshButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.refreshButton.Location = new System.Drawing.Point(8, 7);
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Size = new System.Drawing.Size(160, 23);
            this.refreshButton.TabIndex = 12;
            this.refreshButton.Text = "Обновить";
            this.refreshButton.Click += new System.EventHandler(this.bRefresh_Click);
            // 
            // dvOrders
            // 
            this.dvOrders.AllowDelete = false;
            this.dvOrders.Table = this.orderDS.Order;
            // 
            // orderDS
            // 
            this.orderDS.DataSetName = "OrderDS";
            this.orderDS.Locale = new System.Globalization.CultureInfo("ru-RU");
            this.orderDS.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // dgOrders
            // 
            this.dgOrders.AllowNavigation = false;
            this.dgOrders.CaptionVisible = false;
            this.dgOrders.ContextMenu = this.ordersContextMenu;
            this.dgOrders.DataMember = "";
            this.dgOrders.DataSource = this.dvOrders;
            this.dgOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgOrders.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgOrders.Location = new System.Drawing.Point(0, 91);
            this.dgOrders.Name = "dgOrders";
            this.dgOrders.ParentRowsVisible = false;
            this.dgOrders.ReadOnly = true;
            this.dgOrders.Size = new System.Drawing.Size(829, 304);
            this.dgOrders.TabIndex = 0;
            this.dgOrders.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dgtsOrders});
            this.dgOrders.Paint += new System.Windows.Forms.PaintEventHandler(this.dgOrders_Paint);
            this.dgOrders.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgOrders_MouseDown);
            // 
            // ordersContextMenu
            // 
            this.ordersContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.copyOrderMenuItem});
            this.ordersContextMenu.Popup += new System.EventHandler(this.ordersContextMenu_Popup);
            // 
            // copyOrderMenuItem
            // 
            this.copyOrderMenuItem.Index = 0;
            this.copyOrderMenuItem.Text = "Копировать заявку";
            this.copyOrderMenuItem.Click += new System.EventHandler(this.copyOrderMenuItem_Click);
            // 
            // dgtsOrders
            // 
            this.dgtsOrders.DataGrid = this.dgOrders;
            this.dgtsOrders.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgtsOrders.MappingName = "Order";
            this.dgtsOrders.ReadOnly = true;
            // 
            // tbcOrder_Id
            // 
            this.tbcOrder_Id.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.tbcOrder_Id.Format = "";
            this.tbcOrder_Id.FormatInfo = null;
            this.tbcOrder_Id.HeaderText = "№ заявки";
            this.tbcOrder_Id.MappingName = "Order_Id";
            this.tbcOrder_Id.NullText = "";
            this.tbcOrder_Id.ReadOnly = true;
            this.tbcOrder_Id.Width = 0;
            // 
            // tbcReestrNumber
            // 
            this.tbcReestrNumber.Format = "";
            this.tbcReestrNumber.FormatInfo = null;
            this.tbcReestrNumber.HeaderText = "№";
            this.tbcReestrNumber.MappingName = "ReestrNumber";
            this.tbcReestrNumber.NullText = "";
            this.tbcReestrNumber.Width = 75;
            // 
            // tbcOrder_Date_Close
            // 
            this.tbcOrder_Date_Close.Format = "dd.MM.yyyy";
            this.tbcOrder_Date_Close.FormatInfo = null;
            this.tbcOrder_Date_Close.HeaderText = "Дата входящая";
            this.tbcOrder_Date_Close.MappingName = "Order_Date_Close";
            this.tbcOrder_Date_Close.NullText = "(не определена)";
            this.tbcOrder_Date_Close.ReadOnly = true;
            this.tbcOrder_Date_Close.Width = 75;
            // 
            // tbcCust_Name
            // 
            this.tbcCust_Name.Format = "";
            this.tbcCust_Name.FormatInfo = null;
            this.tbcCust_Name.HeaderText = "Заказчик";
            this.tbcCust_Name.MappingName = "Cust_Name";
            this.tbcCust_Name.NullText = "";
            this.tbcCust_Name.ReadOnly = true;
            this.tbcCust_Name.Width = 120;
            // 
            // tbcOrder_Name
            // 
            this.tbcOrder_Name.Format = "";
            this.tbcOrder_Name.FormatInfo = null;
            this.tbcOrder_Name.HeaderText = "Наименование заявки";
            this.tbcOrder_Name.MappingName = "Order_Name";
            this.tbcOrder_Name.NullText = "";
            this.tbcOrder_Name.ReadOnly = true;
            this.tbcOrder_Name.Width = 150;
            // 
            // tbcCompetition_Type
            // 
            this.tbcCompetition_Type.Format = "";
            this.tbcCompetition_Type.FormatInfo = null;
            this.tbcCompetition_Type.HeaderText = "Способ закупки";
            this.tbcCompetition_Type.MappingName = "Competition_Type_Text";
            this.tbcCompetition_Type.NullText = "";
            this.tbcCompetition_Type.Width = 75;
            // 
            // tbcGroup_Name
            // 
            this.tbcGroup_Name.Format = "";
            this.tbcGroup_Name.FormatInfo = null;
            this.tbcGroup_Name.HeaderText = "Группа";
            this.tbcGroup_Name.MappingName = "Group_Name";
            this.tbcGroup_Name.NullText = "";
            this.tbcGroup_Name.Width = 120;
            // 
            // tbcStatus_Text
            // 
            this.tbcStatus_Text.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.tbcStatus_Text.Format = "";
            this.tbcStatus_Text.FormatInfo = null;
            this.tbcStatus_Text.HeaderText = "Статус";
            this.tbcStatus_Text.MappingName = "Status_Text";
            this.tbcStatus_Text.NullText = "";
            this.tbcStatus_Text.Width = 50;
            // 
            // tbcDateConfirmOrder
            // 
            this.tbcDateConfirmOrder.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.tbcDateConfirmOrder.Format = "";
            this.tbcDateConfirmOrder.FormatInfo = null;
            this.tbcDateConfirmOrder.HeaderText = "Дата принятия заявки";
            this.tbcDateConfirmOrder.MappingName = "dateConfirmOrder";
            this.tbcDateConfirmOrder.NullText = "";
            this.tbcDateConfirmOrder.ReadOnly = true;
            this.tbcDateConfirmOrder.Width = 130;
            // 
            // tbcCP
            // 
            this.tbcCP.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbcCP.Format = "#";
            this.tbcCP.FormatInfo = null;
            this.tbcCP.HeaderText = "Количество лотов";
            this.tbcCP.MappingName = "CP";
            this.tbcCP.NullText = "";
            this.tbcCP.ReadOnly = true;
            this.tbcCP.Width = 30;
            // 
            // tbcSumMP
            // 
            this.tbcSumMP.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbcSumMP.Format = "C";
            this.tbcSumMP.FormatInfo = null;
            this.tbcSumMP.HeaderText = "Сумма заявки";
            this.tbcSumMP.MappingName = "SumMP";
            this.tbcSumMP.NullText = "";
            this.tbcSumMP.ReadOnly = true;
            this.tbcSumMP.Width = 72;
            // 
            // tbcSumAccMP
            // 
            this.tbcSumAccMP.Format = "C";
            this.tbcSumAccMP.FormatInfo = null;
            this.tbcSumAccMP.HeaderText = "Сумма принятых позиций";
            this.tbcSumAccMP.MappingName = "SumAccMP";
            this.tbcSumAccMP.ReadOnly = true;
            this.tbcSumAccMP.Width = 0;
            // 
            // tbcOwner
            // 
            this.tbcOwner.Format = "";
            this.tbcOwner.FormatInfo = null;
            this.tbcOwner.HeaderText = "Исполнитель";
            this.tbcOwner.MappingName = "OwnerName";
            this.tbcOwner.NullText = "(не назначен)";
            this.tbcOwner.ReadOnly = true;
            this.tbcOwner.Width = 150;
            // 
            // tbcOrder_Date
            // 
            this.tbcOrder_Date.Format = "";
            this.tbcOrder_Date.FormatInfo = null;
            this.tbcOrder_Date.HeaderText = "Дата изменения";
            this.tbcOrder_Date.MappingName = "Order_Date";
            this.tbcOrder_Date.ReadOnly = true;
            this.tbcOrder_Date.Width = 75;
            // 
            // tbcOrderComp
            // 
            this.tbcOrderComp.Format = "";
            this.tbcOrderComp.FormatInfo = null;
            this.tbcOrderComp.MappingName = "OrderComp";
            this.tbcOrderComp.NullText = "";
            this.tbcOrderComp.ReadOnly = true;
            this.tbcOrderComp.Width = 40;
            // 
            // signedTextBoxColumn
            // 
            this.signedTextBoxColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.signedTextBoxColumn.Format = "";
            this.signedTextBoxColumn.FormatInfo = null;
            this.signedTextBoxColumn.HeaderText = "Подписал";
            this.signedTextBoxColumn.MappingName = "UserSigned";
            this.signedTextBoxColumn.NullText = "";
            this.signedTextBoxColumn.ReadOnly = true;
            this.signedTextBoxColumn.Width = 150;
            // 
            // approvedTextBoxColumn
            // 
            this.approvedTextBoxColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.approvedTextBoxColumn.Format = "";
            this.approvedTextBoxColumn.FormatInfo = null;
            this.approvedTextBoxColumn.HeaderText = "Утвердил";
            this.approvedTextBoxColumn.MappingName = "UserApproved";
            this.approvedTextBoxColumn.NullText = "";
            this.approvedTextBoxColumn.ReadOnly = true;
            this.approvedTextBoxColumn.Width = 150;
            // 
            // labelStatus
            // 
            this.labelStatus.Location = new System.Drawing.Point(6, 9);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(88, 21);
            this.labelStatus.TabIndex = 11;
            this.labelStatus.Text = "Статусы заявок";
            this.labelStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // orderStatusComboBox
            // 
            this.orderStatusComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.orderStatusComboBox.Location = new System.Drawing.Point(96, 8);
            this.orderStatusComboBox.Name = "orderStatusComboBox";
            this.orderStatusComboBox.Size = new System.Drawing.Size(136, 21);
            this.orderStatusComboBox.TabIndex = 1;
            this.orderStatusComboBox.SelectedIndexChanged += new System.EventHandler(this.FilterOrders);
            // 
            // orderHistoryButton
            // 
            this.orderHistoryButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.orderHistoryButton.Image = global::Velvotra.Client.Operator.Properties.Resources.utilityText_16x16;
            this.orderHistoryButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.orderHistoryButton.Location = new System.Drawing.Point(8, 142);
            this.orderHistoryButton.Name = "orderHistoryButton";
            this.orderHistoryButton.Size = new System.Drawing.Size(160, 25);
            this.orderHistoryButton.TabIndex = 14;
            this.orderHistoryButton.Text = "История заявки";
            this.orderHistoryButton.Visible = false;
            this.orderHistoryButton.Click += new System.EventHandler(this.bOrderHistory_Click);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Controls.Add(this.panel5);
            this.panel2.Controls.Add(this.panel4);
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1005, 447);
            this.panel2.TabIndex = 1;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.dgOrders);
            this.panel5.Controls.Add(this.tbOrderSummary);
            this.panel5.Controls.Add(this.filtersPanel);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(0, 32);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(829, 415);
            this.panel5.TabIndex = 1;
            // 
            // tbOrderSummary
            // 
            this.tbOrderSummary.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tbOrderSummary.Location = new System.Drawing.Point(0, 395);
            this.tbOrderSummary.Name = "tbOrderSummary";
            this.tbOrderSummary.ReadOnly = true;
            this.tbOrderSummary.Size = new System.Drawing.Size(829, 20);
            this.tbOrderSummary.TabIndex = 20;
            // 
            // filtersPanel
            // 
            this.filtersPanel.Controls.Add(this.tableLayoutPanel1);
            this.filtersPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.filtersPanel.Location = new System.Drawing.Point(0, 0);
            this.filtersPanel.Name = "filtersPanel";
            this.filtersPanel.Size = new System.Drawing.Size(829, 91);
            this.filtersPanel.TabIndex = 21;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 239F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 271F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel9, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel10, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel6, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel7, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel8, 1, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(829, 91);
            this.tableLayoutPanel1.TabIndex = 21;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.tbReestrNumber);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(226, 37);
            this.panel1.TabIndex = 20;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(112, 16);
            this.label2.TabIndex = 11;
            this.label2.Text = "Реестровый номер";
            // 
            // tbReestrNumber
            // 
            this.tbReestrNumber.Location = new System.Drawing.Point(3, 16);
            this.tbReestrNumber.Name = "tbReestrNumber";
            this.tbReestrNumber.Size = new System.Drawing.Size(220, 20);
            this.tbReestrNumber.TabIndex = 10;
            this.tbReestrNumber.TextChanged += new System.EventHandler(this.tbReestrNumber_TextChanged);
            // 
            // panel9
            // 
            this.panel9.Controls.Add(this.priorityComboBox);
            this.panel9.Controls.Add(this.priorityLabel);
            this.panel9.Location = new System.Drawing.Point(513, 48);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(264, 37);
            this.panel9.TabIndex = 20;
            // 
            // priorityComboBox
            // 
            this.priorityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.priorityComboBox.Location = new System.Drawing.Point(0, 16);
            this.priorityComboBox.Name = "priorityComboBox";
            this.priorityComboBox.Size = new System.Drawing.Size(264, 21);
            this.priorityComboBox.TabIndex = 9;
            this.priorityComboBox.SelectedIndexChanged += new System.EventHandler(this.priorityComboBox_SelectedIndexChanged);
            // 
            // priorityLabel
            // 
            this.priorityLabel.Location = new System.Drawing.Point(1, 0);
            this.priorityLabel.Name = "priorityLabel";
            this.priorityLabel.Size = new System.Drawing.Size(120, 16);
            this.priorityLabel.TabIndex = 13;
            this.priorityLabel.Text = "Приоритетность";
            this.priorityLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel10
            // 
            this.panel10.Controls.Add(this.selectedCustomerTextBox);
            this.panel10.Controls.Add(this.bSelectCustomer);
            this.panel10.Controls.Add(this.chbWithChildrens);
            this.panel10.Controls.Add(this.clearCustomerButton);
            this.panel10.Controls.Add(this.label5);
            this.panel10.Location = new System.Drawing.Point(513, 3);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(264, 39);
            this.panel10.TabIndex = 20;
            // 
            // selectedCustomerTextBox
            // 
            this.selectedCustomerTextBox.Location = new System.Drawing.Point(1, 17);
            this.selectedCustomerTextBox.Name = "selectedCustomerTextBox";
            this.selectedCustomerTextBox.ReadOnly = true;
            this.selectedCustomerTextBox.Size = new System.Drawing.Size(210, 20);
            this.selectedCustomerTextBox.TabIndex = 17;
            // 
            // bSelectCustomer
            // 
            this.bSelectCustomer.Location = new System.Drawing.Point(212, 14);
            this.bSelectCustomer.Name = "bSelectCustomer";
            this.bSelectCustomer.Size = new System.Drawing.Size(25, 23);
            this.bSelectCustomer.TabIndex = 13;
            this.bSelectCustomer.Text = "...";
            this.bSelectCustomer.Click += new System.EventHandler(this.bSelectCustomer_Click);
            // 
            // chbWithChildrens
            // 
            this.chbWithChildrens.Location = new System.Drawing.Point(67, 0);
            this.chbWithChildrens.Name = "chbWithChildrens";
            this.chbWithChildrens.Size = new System.Drawing.Size(143, 16);
            this.chbWithChildrens.TabIndex = 14;
            this.chbWithChildrens.Text = "С подведомственными";
            this.chbWithChildrens.CheckedChanged += new System.EventHandler(this.chbWithChildrens_CheckedChanged);
            // 
            // clearCustomerButton
            // 
            this.clearCustomerButton.Location = new System.Drawing.Point(237, 14);
            this.clearCustomerButton.Name = "clearCustomerButton";
            this.clearCustomerButton.Size = new System.Drawing.Size(27, 23);
            this.clearCustomerButton.TabIndex = 18;
            this.clearCustomerButton.Text = "Х";
            this.clearCustomerButton.UseVisualStyleBackColor = true;
            this.clearCustomerButton.Click += new System.EventHandler(this.clearCustomerButton_Click);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(3, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(58, 16);
            this.label5.TabIndex = 19;
            this.label5.Text = "Заказчик";
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.orderOwnerComboBox);
            this.panel6.Controls.Add(this.label4);
            this.panel6.Location = new System.Drawing.Point(3, 48);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(226, 37);
            this.panel6.TabIndex = 20;
            // 
            // orderOwnerComboBox
            // 
            this.orderOwnerComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.orderOwnerComboBox.DropDownWidth = 140;
            this.orderOwnerComboBox.Location = new System.Drawing.Point(0, 16);
            this.orderOwnerComboBox.Name = "orderOwnerComboBox";
            this.orderOwnerComboBox.Size = new System.Drawing.Size(223, 21);
            this.orderOwnerComboBox.TabIndex = 2;
            this.orderOwnerComboBox.SelectedIndexChanged += new System.EventHandler(this.cbOrderOwner_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(1, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(120, 16);
            this.label4.TabIndex = 6;
            this.label4.Text = "Исполнитель";
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.label3);
            this.panel7.Controls.Add(this.selectedGroupTextBox);
            this.panel7.Controls.Add(this.selectGroupButton);
            this.panel7.Controls.Add(this.clearGroupButton);
            this.panel7.Location = new System.Drawing.Point(242, 3);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(265, 37);
            this.panel7.TabIndex = 20;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(112, 16);
            this.label3.TabIndex = 11;
            this.label3.Text = "Группа";
            // 
            // selectedGroupTextBox
            // 
            this.selectedGroupTextBox.Location = new System.Drawing.Point(2, 17);
            this.selectedGroupTextBox.Name = "selectedGroupTextBox";
            this.selectedGroupTextBox.ReadOnly = true;
            this.selectedGroupTextBox.Size = new System.Drawing.Size(210, 20);
            this.selectedGroupTextBox.TabIndex = 15;
            // 
            // selectGroupButton
            // 
            this.selectGroupButton.Location = new System.Drawing.Point(213, 15);
            this.selectGroupButton.Name = "selectGroupButton";
            this.selectGroupButton.Size = new System.Drawing.Size(27, 23);
            this.selectGroupButton.TabIndex = 16;
            this.selectGroupButton.Text = "...";
            this.selectGroupButton.UseVisualStyleBackColor = true;
            this.selectGroupButton.Click += new System.EventHandler(this.selectGroupButton_Click);
            // 
            // clearGroupButton
            // 
            this.clearGroupButton.Location = new System.Drawing.Point(239, 15);
            this.clearGroupButton.Name = "clearGroupButton";
            this.clearGroupButton.Size = new System.Drawing.Size(27, 23);
            this.clearGroupButton.TabIndex = 16;
            this.clearGroupButton.Text = "Х";
            this.clearGroupButton.UseVisualStyleBackColor = true;
            this.clearGroupButton.Click += new System.EventHandler(this.clearGroupButton_Click);
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.compTypeComboBox);
            this.panel8.Controls.Add(this.label6);
            this.panel8.Location = new System.Drawing.Point(242, 48);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(265, 37);
            this.panel8.TabIndex = 20;
            // 
            // compTypeComboBox
            // 
            this.compTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.compTypeComboBox.DropDownWidth = 250;
            this.compTypeComboBox.Location = new System.Drawing.Point(0, 16);
            this.compTypeComboBox.Name = "compTypeComboBox";
            this.compTypeComboBox.Size = new System.Drawing.Size(265, 21);
            this.compTypeComboBox.TabIndex = 8;
            this.compTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.cbCompType_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(0, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(120, 16);
            this.label6.TabIndex = 9;
            this.label6.Text = "Способ закупки";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.chbCompetition);
            this.panel4.Controls.Add(this.labelStatus);
            this.panel4.Controls.Add(this.label1);
            this.panel4.Controls.Add(this.orderStatusComboBox);
            this.panel4.Controls.Add(this.startDatePicker);
            this.panel4.Controls.Add(this.endDatePicker);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(829, 32);
            this.panel4.TabIndex = 1;
            // 
            // chbCompetition
            // 
            this.chbCompetition.ForeColor = System.Drawing.Color.Red;
            this.chbCompetition.Location = new System.Drawing.Point(485, 6);
            this.chbCompetition.Name = "chbCompetition";
            this.chbCompetition.Size = new System.Drawing.Size(240, 24);
            this.chbCompetition.TabIndex = 4;
            this.chbCompetition.Text = "Отбор по торгам:";
            this.chbCompetition.Visible = false;
            this.chbCompetition.CheckedChanged += new System.EventHandler(this.chbCompetition_CheckedChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(246, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 21);
            this.label1.TabIndex = 23;
            this.label1.Text = "Период";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // startDatePicker
            // 
            this.startDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.startDatePicker.Location = new System.Drawing.Point(296, 8);
            this.startDatePicker.Name = "startDatePicker";
            this.startDatePicker.Size = new System.Drawing.Size(88, 20);
            this.startDatePicker.TabIndex = 2;
            this.startDatePicker.CloseUp += new System.EventHandler(this.FilterOrders);
            this.startDatePicker.ValueChanged += new System.EventHandler(this.dtpBeg_ValueChanged);
            // 
            // endDatePicker
            // 
            this.endDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.endDatePicker.Location = new System.Drawing.Point(392, 8);
            this.endDatePicker.Name = "endDatePicker";
            this.endDatePicker.Size = new System.Drawing.Size(88, 20);
            this.endDatePicker.TabIndex = 3;
            this.endDatePicker.CloseUp += new System.EventHandler(this.FilterOrders);
            this.endDatePicker.ValueChanged += new System.EventHandler(this.dtpBeg_ValueChanged);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.buttonViewSigns);
            this.panel3.Controls.Add(this.buttonSignOrder);
            this.panel3.Controls.Add(this.orderRejectionHistoryButton);
            this.panel3.Controls.Add(this.RQ_create);
            this.panel3.Controls.Add(this.changeStatusButton);
            this.panel3.Controls.Add(this.orderRegistrationButton);
            this.panel3.Controls.Add(this.copyOrderButton);
            this.panel3.Controls.Add(this.importOrderButton);
            this.panel3.Controls.Add(this.editOrderButton);
            this.panel3.Controls.Add(this.deleteOrderButton);
            this.panel3.Controls.Add(this.createOrderButton);
            this.panel3.Controls.Add(this.orderHistoryButton);
            this.panel3.Controls.Add(this.refreshButton);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel3.Location = new System.Drawing.Point(829, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(176, 447);
            this.panel3.TabIndex = 12;
            this.panel3.Paint += new System.Windows.Forms.PaintEventHandler(this.panel3_Paint);
            // 
            // buttonViewSigns
            // 
            this.buttonViewSigns.Image = global::Velvotra.Client.Operator.Properties.Resources.certificate;
            this.buttonViewSigns.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonViewSigns.Location = new System.Drawing.Point(8, 50);
            this.buttonViewSigns.Name = "buttonViewSigns";
            this.buttonViewSigns.Size = new System.Drawing.Size(160, 23);
            this.buttonViewSigns.TabIndex = 40;
            this.buttonViewSigns.Text = "Подписи заявки";
            this.buttonViewSigns.UseVisualStyleBackColor = true;
            this.buttonViewSigns.Click += new System.EventHandler(this.buttonViewSigns_Click);
            // 
            // buttonSignOrder
            // 
            this.buttonSignOrder.Image = global::Velvotra.Client.Operator.Properties.Resources.sign2;
            this.buttonSignOrder.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSignOrder.Location = new System.Drawing.Point(8, 73);
            this.buttonSignOrder.Name = "buttonSignOrder";
            this.buttonSignOrder.Size = new System.Drawing.Size(160, 23);
            this.buttonSignOrder.TabIndex = 39;
            this.buttonSignOrder.Text = "Подписать заявку";
            this.buttonSignOrder.UseVisualStyleBackColor = true;
            this.buttonSignOrder.Click += new System.EventHandler(this.buttonSignOrder_Click);
            // 
            // orderRejectionHistoryButton
            // 
            this.orderRejectionHistoryButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.orderRejectionHistoryButton.Location = new System.Drawing.Point(8, 168);
            this.orderRejectionHistoryButton.Name = "orderRejectionHistoryButton";
            this.orderRejectionHistoryButton.Size = new System.Drawing.Size(160, 25);
            this.orderRejectionHistoryButton.TabIndex = 38;
            this.orderRejectionHistoryButton.Text = "Протоколы отклонения";
            this.orderRejectionHistoryButton.UseVisualStyleBackColor = true;
            this.orderRejectionHistoryButton.Click += new System.EventHandler(this.orderRejectionHistoryButton_Click);
            // 
            // RQ_create
            // 
            this.RQ_create.Location = new System.Drawing.Point(8, 414);
            this.RQ_create.Name = "RQ_create";
            this.RQ_create.Size = new System.Drawing.Size(160, 24);
            this.RQ_create.TabIndex = 21;
            this.RQ_create.Text = "Предварительная заявка";
            this.RQ_create.UseVisualStyleBackColor = true;
            this.RQ_create.Click += new System.EventHandler(this.RQ_create_Click);
            // 
            // changeStatusButton
            // 
            this.changeStatusButton.Image = global::Velvotra.Client.Operator.Properties.Resources.double_right_arrow;
            this.changeStatusButton.Location = new System.Drawing.Point(8, 103);
            this.changeStatusButton.Name = "changeStatusButton";
            this.changeStatusButton.Size = new System.Drawing.Size(160, 33);
            this.changeStatusButton.TabIndex = 13;
            this.changeStatusButton.Text = "Сменить статус...";
            this.changeStatusButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.changeStatusButton.Click += new System.EventHandler(this.changeStatusButton_Click);
            // 
            // orderRegistrationButton
            // 
            this.orderRegistrationButton.Image = ((System.Drawing.Image)(resources.GetObject("orderRegistrationButton.Image")));
            this.orderRegistrationButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.orderRegistrationButton.Location = new System.Drawing.Point(8, 330);
            this.orderRegistrationButton.Name = "orderRegistrationButton";
            this.orderRegistrationButton.Size = new System.Drawing.Size(160, 23);
            this.orderRegistrationButton.TabIndex = 19;
            this.orderRegistrationButton.Text = "Регистрация заявки";
            this.orderRegistrationButton.Click += new System.EventHandler(this.bOrderRegistration_Click);
            // 
            // copyOrderButton
            // 
            this.copyOrderButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.copyOrderButton.Image = ((System.Drawing.Image)(resources.GetObject("copyOrderButton.Image")));
            this.copyOrderButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.copyOrderButton.Location = new System.Drawing.Point(8, 378);
            this.copyOrderButton.Name = "copyOrderButton";
            this.copyOrderButton.Size = new System.Drawing.Size(160, 24);
            this.copyOrderButton.TabIndex = 20;
            this.copyOrderButton.Text = "Копировать заявку";
            this.copyOrderButton.Click += new System.EventHandler(this.copyOrderButton_Click);
            // 
            // importOrderButton
            // 
            this.importOrderButton.Image = ((System.Drawing.Image)(resources.GetObject("importOrderButton.Image")));
            this.importOrderButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.importOrderButton.Location = new System.Drawing.Point(8, 204);
            this.importOrderButton.Name = "importOrderButton";
            this.importOrderButton.Size = new System.Drawing.Size(160, 23);
            this.importOrderButton.TabIndex = 15;
            this.importOrderButton.Text = "Импорт заявки";
            this.importOrderButton.Click += new System.EventHandler(this.importOrderButton_Click);
            // 
            // editOrderButton
            // 
            this.editOrderButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.editOrderButton.Image = ((System.Drawing.Image)(resources.GetObject("editOrderButton.Image")));
            this.editOrderButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.editOrderButton.Location = new System.Drawing.Point(8, 266);
            this.editOrderButton.Name = "editOrderButton";
            this.editOrderButton.Size = new System.Drawing.Size(160, 24);
            this.editOrderButton.TabIndex = 17;
            this.editOrderButton.Text = "Редактировать заявку";
            this.editOrderButton.Click += new System.EventHandler(this.bEdit_Click);
            // 
            // deleteOrderButton
            // 
            this.deleteOrderButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.deleteOrderButton.Image = ((System.Drawing.Image)(resources.GetObject("deleteOrderButton.Image")));
            this.deleteOrderButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.deleteOrderButton.Location = new System.Drawing.Point(8, 290);
            this.deleteOrderButton.Name = "deleteOrderButton";
            this.deleteOrderButton.Size = new System.Drawing.Size(160, 24);
            this.deleteOrderButton.TabIndex = 18;
            this.deleteOrderButton.Text = "Удалить заявку";
            this.deleteOrderButton.Click += new System.EventHandler(this.bDelOrder_Click);
            // 
            // createOrderButton
            // 
            this.createOrderButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.createOrderButton.Image = ((System.Drawing.Image)(resources.GetObject("createOrderButton.Image")));
            this.createOrderButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.createOrderButton.Location = new System.Drawing.Point(8, 242);
            this.createOrderButton.Name = "createOrderButton";
            this.createOrderButton.Size = new System.Drawing.Size(160, 24);
            this.createOrderButton.TabIndex = 16;
            this.createOrderButton.Text = "Создать заявку";
            this.createOrderButton.Click += new System.EventHandler(this.btCreateOrder_Click);
            // 
            // splitter2
            // 
            this.splitter2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter2.Location = new System.Drawing.Point(0, 444);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(1005, 3);
            this.splitter2.TabIndex = 23;
            this.splitter2.TabStop = false;
            // 
            // UC_Orders
            // 
            this.Controls.Add(this.splitter2);
            this.Controls.Add(this.panel2);
            this.Name = "UC_Orders";
            this.Size = new System.Drawing.Size(1005, 447);
            this.Load += new System.EventHandler(this.UC_Orders_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dvOrders)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.orderDS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgOrders)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.filtersPanel.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel9.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            this.panel10.PerformLayout();
            this.panel6.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            this.panel8.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dvActiveCustomers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvActiveRecipients)).EndInit();
            this.ResumeLayout(false);
		}
		#endregion

        private void dataGridTextBoxColumn_CellPaint(object sender, Velvotra.Controls.DataGridColorlEventArgs e)
        {
            int priority = (int)this.dvOrders[e.Row]["OrderPriority"];
            if (priority == 2)
                e.BackBrush = new SolidBrush(System.Drawing.Color.Gold);
            if (priority == 3)
                e.BackBrush = new SolidBrush(System.Drawing.Color.LightPink);
        }

        private void RQ_create_Click(object sender, EventArgs e)
        {
            DataRow dr = DataGridUtils.GetCurrentRow(dgOrders);
            if (dr == null)
                return;
            using (MessagesListForm msg = new MessagesListForm())
            {
                Velvotra.Common.WPF.Tools.StructuredTextReport.RQ rqOrder = new Velvotra.Common.WPF.Tools.StructuredTextReport.RQ();
                if (rqOrder.Load(Convert.ToInt32(dr["Order_Id"]), OperatorConfig.Instance.Common.Transport.UserId))
                {
                    string path = (String.IsNullOrEmpty(OperatorConfig.Instance.ReportFilePath))
                                      ? @".\rq"
                                      : OperatorConfig.Instance.ReportFilePath;
                    string result = rqOrder.SaveFile(path);

                    foreach (String warningMsg in rqOrder.LoadWarnings)
                        msg.AddMessage(warningMsg, MessageType.Warning);

                    msg.AddMessage(String.Format("Формирование прошло успешно! Файл сохранен под именем {0}", result),
                                   MessageType.Message);
                }
                else
                {
                    foreach (String warningMsg in rqOrder.LoadErrors)
                        msg.AddMessage(warningMsg, MessageType.Error);
                }
                msg.ShowDialog(this);
            }
        }

        private void AC_create_Click(object sender, EventArgs e)
        {
            DataRow dr = DataGridUtils.GetCurrentRow(dgOrders);
            if (dr == null)
                return;
            try
            {
                Velvotra.Common.WPF.Tools.StructuredTextReport.AC ac = new Velvotra.Common.WPF.Tools.StructuredTextReport.AC();
                String name = OperatorConfig.Instance.Common.Transport.UserId;
                ac.Load(Convert.ToInt32(dr["Order_Id"]), name);
                if (OperatorConfig.Instance.Elements.Contains("ReportFilePath"))
                    ac.SaveFile(OperatorConfig.Instance.Elements["ReportFilePath"].Value);
                else
                    ac.SaveFile("./ac");
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            MessageBox.Show(this, "Формирование прошло успешно!", "Оповещение", MessageBoxButtons.OK, MessageBoxIcon.Information);

        }


        private void panel3_Paint(object sender, PaintEventArgs e)
        {
            RQ_create.Visible = (Parameters.Instance.Contains("RegionFeaturesName") && (Parameters.Instance.GetValue("RegionFeaturesName") == "chita"));
        }

        private void selectGroupButton_Click(object sender, EventArgs e)
        {
            SelectGroup();
        }
        private void SelectGroup()
        {
            using (CompetitionGroupDirForm dlg = new CompetitionGroupDirForm(false))
            {
                dlg.SelectMode = true;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    DataRow row = dlg.SelectedGroup;
                    if (row != null)
                    {
                        _selectedOrderGroup = (int)row["Competition_Group_Id"];
                        selectedGroupTextBox.Text = string.Format("[{0}] {1}", row["Group_Code"], row["Group_Name"]);
                        CreateOrderFilter();
                    }
                }
            }
        }

        private void selectGroupCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SelectGroup();

        }

        private void clearGroupButton_Click(object sender, EventArgs e)
        {
            _selectedOrderGroup = null;
            selectedGroupTextBox.Text = string.Empty;
            CreateOrderFilter();
        }

        private void clearCustomerButton_Click(object sender, EventArgs e)
        {
            _selectedCustomer = null;
            selectedCustomerTextBox.Text = string.Empty;
            CreateOrderFilter();
        }

        private void orderRejectionHistoryButton_Click(object sender, EventArgs e)
        {
            OrderRejectionHistory();
        }

        private void buttonSignOrder_Click(object sender, EventArgs e)
        {
            if (!PermissionSet.LocalPermissions["Order", "SignOrder"])
            {
                MessageBox.Show(this, "Недостаточно прав!", "Подпись заявки", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Velvotra.DataSets.OrderDS.OrderRow currOrder = GetCurrentOrder();
            if (currOrder == null)
            {
                return;
            }

            string containerName = Velvotra.Crypto.CryptoPro.SelectContainer();
            if (string.IsNullOrEmpty(containerName))
            {
                return;
            }

            Velvotra.Crypto.CryptoPro crypto = new Velvotra.Crypto.CryptoPro(containerName, false);
            Report report = ClientReport.List["Report_Order"];
            ClientReport cr = new ClientReport(report);
            cr.Parameters[0].Value = currOrder.Order_Id;
            byte[] reportRender = cr.Render("MHTML");
            byte[] signedMessage = crypto.SignMessage(reportRender);

            ServerProxyCommon.Instance.AddOrderSign(currOrder.Order_Id, crypto.LocalCertificate.ToArray(), reportRender,
                                                    signedMessage);
            MessageBox.Show(this, "Заявка успешно подписана.", "Подпись заявки");
        }

        private void buttonViewSigns_Click(object sender, EventArgs e)
        {
            if (!PermissionSet.LocalPermissions["Order", "ViewOrderSigns"])
            {
                MessageBox.Show(this, "Недостаточно прав!", "Подписи заявки", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Velvotra.DataSets.OrderDS.OrderRow currOrder = GetCurrentOrder();
            if (currOrder == null)
            {
                return;
            }

            using (Velvotra.Common.OrderSigns os = new Velvotra.Common.OrderSigns(currOrder.Order_Id, currOrder.ReestrNumber))
            {
                os.ShowDialog(this);
            }
        }
	}
}
