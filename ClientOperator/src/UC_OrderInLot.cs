/*
 * Lets an operator move purchase request items and lots into tender lots, working against one
 * shared, untyped DataSet, OrderInLot. RefreshData fetches competitions and orders in a single
 * server call. FillCompetitions and FillOrders then replace the matching tables, rebuild the two
 * checkable list views and call AcceptChanges, so that later GetChanges calls return only the
 * operator's own edits. Selecting a list item or moving the current cell in a grid sets RowFilters
 * on the DataViews below it: order → order lots → order positions → properties, and competition →
 * lots → lot positions → properties. The transfer, delete and parameter actions call
 * ServerProxyCommon and then either reload from the server or accept the local changes. The
 * competition list keeps each item's check state equal to its selection, and
 * GetSelectedCompetition returns the checked item's id, or -1 when none is checked.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using Velvotra.DataSets;
using Velvotra.Common;
using Velvotra.Common.Competition;
using Velvotra.Security;

namespace Velvotra.Client.Operator {
  /// <summary>
  /// Operator screen that moves purchase request items and lots into tender lots. All data lives in
  /// the local OrderInLot dataset and is synchronized with the server through ServerProxyCommon.
  /// </summary>
  public class UC_OrderInLot : System.Windows.Forms.UserControl {
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.DataGrid dgOrders;
    private System.Windows.Forms.Panel panel2;
    private System.Windows.Forms.Button bRefresh;
    /// <summary>
    /// Typed competition dataset used only by dgLot_BindingContextChanged and UpdateCompetitions.
    /// The grids on screen read from OrderInLot through their DataViews.
    /// </summary>
    private Velvotra.DataSets.CompetitionsDS competitionDS;
    /// <summary>
    /// View over competitionDS.Competition, feeding the hidden dgComp grid.
    /// </summary>
    private System.Data.DataView dvCompetition;
    /// <summary>
    /// Typed order dataset. Its Order and Order_Head tables back dvOrders and dvOrder_Head.
    /// </summary>
    private Velvotra.DataSets.OrderDS orderDS;
    private System.Data.DataView dvOrder_Pos;
    private System.Data.DataView dvOrders;
    private System.Windows.Forms.DataGridTableStyle dataGridTableStyle2;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn7;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn8;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn9;
    private System.Windows.Forms.DataGrid dgOrder_Pos;
    private System.Windows.Forms.Panel panel3;
    private System.Windows.Forms.DataGrid dgLot_Pos;
    private System.Data.DataView dvLot_Pos;
    private System.Windows.Forms.DataGridTableStyle dataGridTableStyle3;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn10;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn11;
    private System.Data.DataView dvOrder_Head;
    private System.Data.DataView dvLotPosProp;
    private System.Windows.Forms.Splitter splitter3;
    private System.Windows.Forms.Button bCompDoc;
    private System.Windows.Forms.Button bCompWorkGroup;
    private System.Windows.Forms.Button bCalCompetition;
    private System.Windows.Forms.Button bCompParam;
    private System.Windows.Forms.Button bConfirm;
    private System.Windows.Forms.Button bNewLot;
    private System.Windows.Forms.Button bNewCompetition;
    private System.Windows.Forms.Button bAddHead;
    private System.Windows.Forms.Splitter splitter1;
    private System.Windows.Forms.Splitter splitter5;
    private System.Windows.Forms.DataGrid dgOrder_Pos_Prop;
    private System.Windows.Forms.Panel panel5;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn14;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn15;
    private System.Data.DataView dvOrder_Pos_Prop;
    private System.Windows.Forms.ToolTip toolTip;
    private System.Windows.Forms.Panel panel6;
    private System.Windows.Forms.DataGrid dgComp;
    private System.Windows.Forms.DataGrid dgLot;
    private System.Data.DataView dvLot;
    private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn1;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn2;
    private System.Windows.Forms.DataGridTableStyle dataGridTableStyle5;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn3;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn5;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn6;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn18;
    private System.Windows.Forms.Button bLotParam;
    private System.Windows.Forms.DataGridTableStyle dataGridTableStyle6;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn19;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn20;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn21;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn22;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn23;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn16;
    private System.Windows.Forms.Button bAtrib;
    private System.Windows.Forms.Label label4;
    /// <summary>
    /// Transfer-type selector. RefreshData rebinds it to the OrderInCompType table, and
    /// button4_Click reads its SelectedValue as the type id.
    /// </summary>
    private System.Windows.Forms.ComboBox comboBox1;
    private System.Windows.Forms.Button button4;
    private System.Windows.Forms.Label label5;
    /// <summary>
    /// Delete-mode selector. button1_Click maps its item index to the lot-position, lot or
    /// competition delete handler.
    /// </summary>
    private System.Windows.Forms.ComboBox cbDelete;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Button button1;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Panel panel7;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.CheckBox chbShowOrderPosProp;
    private System.Windows.Forms.CheckBox chbShowLotPosProp;
    private System.Windows.Forms.DataGridTableStyle dataGridTableStyle4;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn4;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn12;
    private System.Windows.Forms.DataGrid dgLotPosProp;
    private System.Windows.Forms.DataGridTableStyle dataGridTableStyle7;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn13;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn17;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn24;
    private System.Windows.Forms.DataGridBoolColumn dataGridBoolColumn1;
    private System.Windows.Forms.Button bLotHead;
    private System.Windows.Forms.DataGrid dgOrder_Lot;
    private System.Windows.Forms.Splitter splitter4;
    private System.Windows.Forms.Splitter splitter8;
    private System.Data.DataView dvOrder_Lot;
    private System.Windows.Forms.DataGridTableStyle dataGridTableStyle8;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn25;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn26;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn27;
    /// <summary>
    /// Controls whether the order-position grid is shown and how dgOrder_Lot is docked.
    /// </summary>
    private System.Windows.Forms.CheckBox cbbShowOrderPos;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn28;
    private System.Windows.Forms.Button bSaveCompetition;
    /// <summary>
    /// When checked, transfers also copy order requirements into the lots. button4_Click passes
    /// this as a 0/1 flag or a bool, depending on the transfer type.
    /// </summary>
    private System.Windows.Forms.CheckBox chbOrderHeadToLot;
    private System.Windows.Forms.DataGridBoolColumn dataGridBoolColumn2;
    /// <summary>
    /// The working dataset behind every visible grid and both list views. Competition, Lot,
    /// Lot_Pos, Lot_Pos_Prop, Lot_Head, Order, Order_Lot, Order_Pos, Order_Pos_Prop and
    /// OrderInCompType are merged into it from server results.
    /// </summary>
    private System.Data.DataSet OrderInLot;
    /// <summary>
    /// Loaded from the UseGroupForOrder parameter on every RefreshData.
    /// </summary>
    private bool _useGroup;
    /// <summary>
    /// Orders list. Each item's Tag holds the boxed Order_Id. The highlighted item drives the grid
    /// filters, and the checked items feed the bulk transfers.
    /// </summary>
    private System.Windows.Forms.ListView lvOrders;
    /// <summary>
    /// Competitions list. Each item's Tag holds the boxed Comp_Id. Check state is kept equal to
    /// selection, so at most one competition counts as chosen.
    /// </summary>
    private System.Windows.Forms.ListView lvCompetitions;
    private System.Windows.Forms.ColumnHeader columnHeaderOrders;
    private System.Windows.Forms.ColumnHeader columnHeaderCompetitions;
    private System.Windows.Forms.CheckBox chbShowLotPos;
    private System.Windows.Forms.DataGridBoolColumn dataGridColumnVisibleWWW;
    private System.Windows.Forms.Button buttonRequestProperties;
    private System.Windows.Forms.Button buttonLotHeadSummary;
    private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn29;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox searchOrdersTextBox;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox searchCompetitionTextBox;

		/// <summary>
		/// Value written into PublicWWW for newly created competitions. RefreshData replaces it
		/// with the CompDefaultPublic parameter.
		/// </summary>
		bool _useCompDefaultPublic = true;

    /// <summary>
    /// Only builds the controls. Data is first fetched in UC_OrderInLot_Load, and not in design
    /// mode.
    /// </summary>
    public UC_OrderInLot() {
      InitializeComponent();
    }
		
		/// <summary>
		/// Attached to the dgOrder_Pos currency manager's CurrentChanged event only by
		/// DisableBindingOrders(false), which also calls it once directly. The sender must
		/// therefore be that CurrencyManager.
		/// </summary>
		private void dgOrderPos_BindingContextChanged(object sender, EventArgs e) {
			// With no current row, the filter "1=0" empties the property grid instead of leaving
			// rows from the previous position on screen.
			if (((CurrencyManager) sender).Count == 0) {
				dgOrder_Pos_Prop.CaptionText = "";
				dvOrder_Pos_Prop.RowFilter = "1=0";
				dgOrder_Pos_Prop.Focus();
				dgOrder_Pos_Prop.Refresh();
				return;
			}

			// Expects the current view row to be a typed OrderDS.Order_PosRow, since its Node_Name
			// and Order_Pos_Id properties are read.
			OrderDS.Order_PosRow r = (OrderDS.Order_PosRow)((DataRowView)((CurrencyManager) sender).Current).Row;
			dgOrder_Pos_Prop.CaptionText = r.Node_Name;
			// Keeps only the property rows of this position. For example, position 42 gives the
			// filter "Order_Pos_Id=42".
			dvOrder_Pos_Prop.RowFilter = "Order_Pos_Id=" + r.Order_Pos_Id.ToString();
			dgOrder_Pos_Prop.Focus();
			dgOrder_Pos_Prop.Refresh();
		}

		/// <summary>
		/// Wired to the dgLot currency manager's CurrentChanged event by
		/// DisableBindingCompetition(false). It keeps the lot-position grid and caption in step
		/// with the current lot, loading positions from the server on demand.
		/// </summary>
		private void dgLot_BindingContextChanged(object sender, EventArgs e) {
			if (((CurrencyManager) sender).Count == 0) {
				// These filters act on the DefaultViews of competitionDS's tables, not on
				// dvLot_Pos or dvLotPosProp.
				competitionDS.Lot_Pos.DefaultView.RowFilter = "1=0";
				competitionDS.Lot_Pos_Prop.DefaultView.RowFilter = "1=0";
				dgLot_Pos.CaptionText = "";
				return;
			}

			CompetitionsDS.LotRow r = (CompetitionsDS.LotRow)((DataRowView)((CurrencyManager) sender).Current).Row;
			// Positions are fetched from the server only when none are cached locally for this
			// lot. A lot that really has no positions is therefore re-fetched each time it becomes
			// current.
			if(competitionDS.Lot_Pos.Select("Lot_Id=" + r.Lot_Id).Length == 0) {
				// The returned set is merged into competitionDS, and Utils.UpdateExpressions is
				// run on it afterwards so that its expression columns reflect the new rows.
				DataSet ds = ServerProxyCommon.Instance.GetLot_Poses(r.Lot_Id);
        competitionDS.Merge(ds);
				Utils.UpdateExpressions(competitionDS);
			}
			// Narrows the lot-position grid to this lot by its numeric id.
			dvLot_Pos.RowFilter = "Lot_Id=" + r.Lot_Id.ToString();
			// For example, lot number 3 named "Бумага" gives the caption "Позиции лота № 3
			// Бумага".
			dgLot_Pos.CaptionText = "Позиции лота № " + r.Lot_Numer + " " + r.Lot_Name;
		}

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      // Managed cleanup runs only when called from Dispose(). The components container owns the
      // tooltip.
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UC_OrderInLot));
			this.OrderInLot = new System.Data.DataSet();
			this.panel1 = new System.Windows.Forms.Panel();
			this.splitter4 = new System.Windows.Forms.Splitter();
			this.dgOrder_Pos = new System.Windows.Forms.DataGrid();
			this.dvOrder_Pos = new System.Data.DataView();
			this.dataGridTableStyle2 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridBoolColumn1 = new System.Windows.Forms.DataGridBoolColumn();
			this.dataGridTextBoxColumn24 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn7 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn8 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn9 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn16 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgOrder_Lot = new System.Windows.Forms.DataGrid();
			this.dvOrder_Lot = new System.Data.DataView();
			this.dataGridTableStyle8 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridBoolColumn2 = new System.Windows.Forms.DataGridBoolColumn();
			this.dataGridTextBoxColumn25 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn26 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn27 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.panel6 = new System.Windows.Forms.Panel();
			this.cbbShowOrderPos = new System.Windows.Forms.CheckBox();
			this.chbShowOrderPosProp = new System.Windows.Forms.CheckBox();
			this.lvOrders = new System.Windows.Forms.ListView();
			this.columnHeaderOrders = new System.Windows.Forms.ColumnHeader();
			this.splitter5 = new System.Windows.Forms.Splitter();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.dgOrder_Pos_Prop = new System.Windows.Forms.DataGrid();
			this.dvOrder_Pos_Prop = new System.Data.DataView();
			this.dataGridTableStyle7 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTextBoxColumn13 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn17 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgOrders = new System.Windows.Forms.DataGrid();
			this.dvOrders = new System.Data.DataView();
			this.orderDS = new Velvotra.DataSets.OrderDS();
			this.dataGridTableStyle6 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTextBoxColumn19 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn20 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn21 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn22 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn23 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.panel2 = new System.Windows.Forms.Panel();
			this.buttonLotHeadSummary = new System.Windows.Forms.Button();
			this.buttonRequestProperties = new System.Windows.Forms.Button();
			this.chbOrderHeadToLot = new System.Windows.Forms.CheckBox();
			this.label6 = new System.Windows.Forms.Label();
			this.cbDelete = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.button4 = new System.Windows.Forms.Button();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.bAtrib = new System.Windows.Forms.Button();
			this.bLotParam = new System.Windows.Forms.Button();
			this.bCompDoc = new System.Windows.Forms.Button();
			this.bCompWorkGroup = new System.Windows.Forms.Button();
			this.bCalCompetition = new System.Windows.Forms.Button();
			this.bCompParam = new System.Windows.Forms.Button();
			this.bConfirm = new System.Windows.Forms.Button();
			this.bNewLot = new System.Windows.Forms.Button();
			this.bNewCompetition = new System.Windows.Forms.Button();
			this.bAddHead = new System.Windows.Forms.Button();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel5 = new System.Windows.Forms.Panel();
			this.dgLot = new System.Windows.Forms.DataGrid();
			this.dvLot = new System.Data.DataView();
			this.dataGridTableStyle5 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTextBoxColumn3 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn5 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn28 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn18 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.panel7 = new System.Windows.Forms.Panel();
			this.chbShowLotPos = new System.Windows.Forms.CheckBox();
			this.chbShowLotPosProp = new System.Windows.Forms.CheckBox();
			this.lvCompetitions = new System.Windows.Forms.ListView();
			this.columnHeaderCompetitions = new System.Windows.Forms.ColumnHeader();
			this.bSaveCompetition = new System.Windows.Forms.Button();
			this.dgComp = new System.Windows.Forms.DataGrid();
			this.dvCompetition = new System.Data.DataView();
			this.competitionDS = new Velvotra.DataSets.CompetitionsDS();
			this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.splitter3 = new System.Windows.Forms.Splitter();
			this.dgLot_Pos = new System.Windows.Forms.DataGrid();
			this.dvLot_Pos = new System.Data.DataView();
			this.dataGridTableStyle3 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTextBoxColumn10 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn11 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn14 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn15 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn29 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgLotPosProp = new System.Windows.Forms.DataGrid();
			this.dvLotPosProp = new System.Data.DataView();
			this.dataGridTableStyle4 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTextBoxColumn4 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn12 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridColumnVisibleWWW = new System.Windows.Forms.DataGridBoolColumn();
			this.bRefresh = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.label7 = new System.Windows.Forms.Label();
			this.bLotHead = new System.Windows.Forms.Button();
			this.dataGridTextBoxColumn6 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dvOrder_Head = new System.Data.DataView();
			this.splitter8 = new System.Windows.Forms.Splitter();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.searchOrdersTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.searchCompetitionTextBox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.OrderInLot)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgOrder_Pos)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dvOrder_Pos)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgOrder_Lot)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dvOrder_Lot)).BeginInit();
			this.panel6.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgOrder_Pos_Prop)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dvOrder_Pos_Prop)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgOrders)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dvOrders)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.orderDS)).BeginInit();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgLot)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dvLot)).BeginInit();
			this.panel7.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgComp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dvCompetition)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.competitionDS)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgLot_Pos)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dvLot_Pos)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgLotPosProp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dvLotPosProp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dvOrder_Head)).BeginInit();
			this.SuspendLayout();
			// 
			// OrderInLot
			// 
			this.OrderInLot.DataSetName = "NewDataSet";
			this.OrderInLot.Locale = new System.Globalization.CultureInfo("ru-RU");
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.splitter4);
			this.panel1.Controls.Add(this.dgOrder_Pos);
			this.panel1.Controls.Add(this.dgOrder_Lot);
			this.panel1.Controls.Add(this.panel6);
			this.panel1.Controls.Add(this.splitter5);
			this.panel1.Controls.Add(this.splitter1);
			this.panel1.Controls.Add(this.dgOrder_Pos_Prop);
			this.panel1.Controls.Add(this.dgOrders);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(232, 600);
			this.panel1.TabIndex = 100;
			// 
			// splitter4
			// 
			this.splitter4.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter4.Location = new System.Drawing.Point(0, 365);
			this.splitter4.Name = "splitter4";
			this.splitter4.Size = new System.Drawing.Size(232, 3);
			this.splitter4.TabIndex = 31;
			this.splitter4.TabStop = false;
			// 
			// dgOrder_Pos
			// 
			this.dgOrder_Pos.AllowNavigation = false;
			this.dgOrder_Pos.CaptionText = "Позиции лота";
			this.dgOrder_Pos.DataMember = "";
			this.dgOrder_Pos.DataSource = this.dvOrder_Pos;
			this.dgOrder_Pos.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgOrder_Pos.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgOrder_Pos.Location = new System.Drawing.Point(0, 365);
			this.dgOrder_Pos.Name = "dgOrder_Pos";
			this.dgOrder_Pos.ParentRowsVisible = false;
			this.dgOrder_Pos.Size = new System.Drawing.Size(232, 154);
			this.dgOrder_Pos.TabIndex = 6;
			this.dgOrder_Pos.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle2});
			this.dgOrder_Pos.CurrentCellChanged += new System.EventHandler(this.dgOrder_Pos_CurrentCellChanged);
			this.dgOrder_Pos.Click += new System.EventHandler(this.dgOrder_Pos_Click);
			// 
			// dvOrder_Pos
			// 
			this.dvOrder_Pos.AllowDelete = false;
			this.dvOrder_Pos.AllowNew = false;
			// 
			// dataGridTableStyle2
			// 
			this.dataGridTableStyle2.DataGrid = this.dgOrder_Pos;
			this.dataGridTableStyle2.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridBoolColumn1,
            this.dataGridTextBoxColumn24,
            this.dataGridTextBoxColumn7,
            this.dataGridTextBoxColumn8,
            this.dataGridTextBoxColumn9,
            this.dataGridTextBoxColumn16});
			this.dataGridTableStyle2.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle2.MappingName = "Order_Pos";
			// 
			// dataGridBoolColumn1
			// 
			this.dataGridBoolColumn1.AllowNull = false;
			this.dataGridBoolColumn1.MappingName = "Sel";
			this.dataGridBoolColumn1.NullValue = "False";
			this.dataGridBoolColumn1.ReadOnly = true;
			this.dataGridBoolColumn1.Width = 20;
			// 
			// dataGridTextBoxColumn24
			// 
			this.dataGridTextBoxColumn24.Format = "";
			this.dataGridTextBoxColumn24.FormatInfo = null;
			this.dataGridTextBoxColumn24.HeaderText = "Лот";
			this.dataGridTextBoxColumn24.MappingName = "Cust_Lot_Numer";
			this.dataGridTextBoxColumn24.NullText = "";
			this.dataGridTextBoxColumn24.Width = 25;
			// 
			// dataGridTextBoxColumn7
			// 
			this.dataGridTextBoxColumn7.Format = "";
			this.dataGridTextBoxColumn7.FormatInfo = null;
			this.dataGridTextBoxColumn7.HeaderText = "Товарная позиция";
			this.dataGridTextBoxColumn7.MappingName = "Name_Pos";
			this.dataGridTextBoxColumn7.NullText = "";
			this.dataGridTextBoxColumn7.ReadOnly = true;
			this.dataGridTextBoxColumn7.Width = 120;
			// 
			// dataGridTextBoxColumn8
			// 
			this.dataGridTextBoxColumn8.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.dataGridTextBoxColumn8.Format = "#";
			this.dataGridTextBoxColumn8.FormatInfo = null;
			this.dataGridTextBoxColumn8.HeaderText = "Количество";
			this.dataGridTextBoxColumn8.MappingName = "Quantity";
			this.dataGridTextBoxColumn8.NullText = "";
			this.dataGridTextBoxColumn8.ReadOnly = true;
			this.dataGridTextBoxColumn8.Width = 30;
			// 
			// dataGridTextBoxColumn9
			// 
			this.dataGridTextBoxColumn9.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.dataGridTextBoxColumn9.Format = "C";
			this.dataGridTextBoxColumn9.FormatInfo = null;
			this.dataGridTextBoxColumn9.HeaderText = "Прогноз цены";
			this.dataGridTextBoxColumn9.MappingName = "SUMM";
			this.dataGridTextBoxColumn9.NullText = "";
			this.dataGridTextBoxColumn9.ReadOnly = true;
			this.dataGridTextBoxColumn9.Width = 75;
			// 
			// dataGridTextBoxColumn16
			// 
			this.dataGridTextBoxColumn16.Format = "";
			this.dataGridTextBoxColumn16.FormatInfo = null;
			this.dataGridTextBoxColumn16.HeaderText = "Получатель";
			this.dataGridTextBoxColumn16.MappingName = "Recipient";
			this.dataGridTextBoxColumn16.ReadOnly = true;
			this.dataGridTextBoxColumn16.Width = 75;
			// 
			// dgOrder_Lot
			// 
			this.dgOrder_Lot.CaptionText = "Лоты заявки";
			this.dgOrder_Lot.DataMember = "";
			this.dgOrder_Lot.DataSource = this.dvOrder_Lot;
			this.dgOrder_Lot.Dock = System.Windows.Forms.DockStyle.Top;
			this.dgOrder_Lot.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgOrder_Lot.Location = new System.Drawing.Point(0, 216);
			this.dgOrder_Lot.Name = "dgOrder_Lot";
			this.dgOrder_Lot.Size = new System.Drawing.Size(232, 149);
			this.dgOrder_Lot.TabIndex = 5;
			this.dgOrder_Lot.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle8});
			this.dgOrder_Lot.CurrentCellChanged += new System.EventHandler(this.dgOrder_Lot_CurrentCellChanged);
			this.dgOrder_Lot.Click += new System.EventHandler(this.dgOrder_Lot_Click);
			// 
			// dvOrder_Lot
			// 
			this.dvOrder_Lot.AllowDelete = false;
			this.dvOrder_Lot.AllowEdit = false;
			this.dvOrder_Lot.AllowNew = false;
			// 
			// dataGridTableStyle8
			// 
			this.dataGridTableStyle8.DataGrid = this.dgOrder_Lot;
			this.dataGridTableStyle8.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridBoolColumn2,
            this.dataGridTextBoxColumn25,
            this.dataGridTextBoxColumn26,
            this.dataGridTextBoxColumn27});
			this.dataGridTableStyle8.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle8.MappingName = "Order_Lot";
			// 
			// dataGridBoolColumn2
			// 
			this.dataGridBoolColumn2.MappingName = "Sel";
			this.dataGridBoolColumn2.NullText = "";
			this.dataGridBoolColumn2.NullValue = "False";
			this.dataGridBoolColumn2.ReadOnly = true;
			this.dataGridBoolColumn2.Width = 20;
			// 
			// dataGridTextBoxColumn25
			// 
			this.dataGridTextBoxColumn25.Format = "";
			this.dataGridTextBoxColumn25.FormatInfo = null;
			this.dataGridTextBoxColumn25.HeaderText = "№";
			this.dataGridTextBoxColumn25.MappingName = "Order_Lot_Numer";
			this.dataGridTextBoxColumn25.NullText = "";
			this.dataGridTextBoxColumn25.Width = 20;
			// 
			// dataGridTextBoxColumn26
			// 
			this.dataGridTextBoxColumn26.Format = "";
			this.dataGridTextBoxColumn26.FormatInfo = null;
			this.dataGridTextBoxColumn26.HeaderText = "Наименование";
			this.dataGridTextBoxColumn26.MappingName = "Order_Lot_Name";
			this.dataGridTextBoxColumn26.NullText = "";
			this.dataGridTextBoxColumn26.Width = 75;
			// 
			// dataGridTextBoxColumn27
			// 
			this.dataGridTextBoxColumn27.Format = "";
			this.dataGridTextBoxColumn27.FormatInfo = null;
			this.dataGridTextBoxColumn27.HeaderText = "Сумма";
			this.dataGridTextBoxColumn27.MappingName = "Order_Lot_Sum";
			this.dataGridTextBoxColumn27.NullText = "";
			this.dataGridTextBoxColumn27.Width = 75;
			// 
			// panel6
			// 
			this.panel6.Controls.Add(this.label1);
			this.panel6.Controls.Add(this.searchOrdersTextBox);
			this.panel6.Controls.Add(this.cbbShowOrderPos);
			this.panel6.Controls.Add(this.chbShowOrderPosProp);
			this.panel6.Controls.Add(this.lvOrders);
			this.panel6.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel6.Location = new System.Drawing.Point(0, 0);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(232, 216);
			this.panel6.TabIndex = 29;
			// 
			// cbbShowOrderPos
			// 
			this.cbbShowOrderPos.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cbbShowOrderPos.Location = new System.Drawing.Point(8, 184);
			this.cbbShowOrderPos.Name = "cbbShowOrderPos";
			this.cbbShowOrderPos.Size = new System.Drawing.Size(200, 16);
			this.cbbShowOrderPos.TabIndex = 3;
			this.cbbShowOrderPos.Text = "Отображать позиции";
			this.cbbShowOrderPos.CheckedChanged += new System.EventHandler(this.cbbShowOrderPos_CheckedChanged);
			// 
			// chbShowOrderPosProp
			// 
			this.chbShowOrderPosProp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.chbShowOrderPosProp.Location = new System.Drawing.Point(8, 200);
			this.chbShowOrderPosProp.Name = "chbShowOrderPosProp";
			this.chbShowOrderPosProp.Size = new System.Drawing.Size(200, 16);
			this.chbShowOrderPosProp.TabIndex = 4;
			this.chbShowOrderPosProp.Text = "Отображать свойства позиций";
			this.chbShowOrderPosProp.CheckedChanged += new System.EventHandler(this.chbShowOrderPosProp_CheckedChanged);
			// 
			// lvOrders
			// 
			this.lvOrders.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lvOrders.CheckBoxes = true;
			this.lvOrders.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderOrders});
			this.lvOrders.FullRowSelect = true;
			this.lvOrders.GridLines = true;
			this.lvOrders.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvOrders.HideSelection = false;
			this.lvOrders.Location = new System.Drawing.Point(0, 31);
			this.lvOrders.MultiSelect = false;
			this.lvOrders.Name = "lvOrders";
			this.lvOrders.Size = new System.Drawing.Size(226, 145);
			this.lvOrders.TabIndex = 1;
			this.lvOrders.UseCompatibleStateImageBehavior = false;
			this.lvOrders.View = System.Windows.Forms.View.Details;
			this.lvOrders.SelectedIndexChanged += new System.EventHandler(this.lvOrders_SelectedIndexChanged);
			this.lvOrders.Resize += new System.EventHandler(this.lvOrders_Resize);
			// 
			// columnHeaderOrders
			// 
			this.columnHeaderOrders.Text = "Заявки";
			this.columnHeaderOrders.Width = 222;
			// 
			// splitter5
			// 
			this.splitter5.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter5.Location = new System.Drawing.Point(0, 519);
			this.splitter5.Name = "splitter5";
			this.splitter5.Size = new System.Drawing.Size(232, 3);
			this.splitter5.TabIndex = 27;
			this.splitter5.TabStop = false;
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter1.Location = new System.Drawing.Point(0, 522);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(232, 3);
			this.splitter1.TabIndex = 26;
			this.splitter1.TabStop = false;
			// 
			// dgOrder_Pos_Prop
			// 
			this.dgOrder_Pos_Prop.CaptionText = "Свойства позиции";
			this.dgOrder_Pos_Prop.DataMember = "";
			this.dgOrder_Pos_Prop.DataSource = this.dvOrder_Pos_Prop;
			this.dgOrder_Pos_Prop.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.dgOrder_Pos_Prop.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgOrder_Pos_Prop.Location = new System.Drawing.Point(0, 525);
			this.dgOrder_Pos_Prop.Name = "dgOrder_Pos_Prop";
			this.dgOrder_Pos_Prop.ReadOnly = true;
			this.dgOrder_Pos_Prop.RowHeadersVisible = false;
			this.dgOrder_Pos_Prop.Size = new System.Drawing.Size(232, 75);
			this.dgOrder_Pos_Prop.TabIndex = 7;
			this.dgOrder_Pos_Prop.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle7});
			this.dgOrder_Pos_Prop.Visible = false;
			// 
			// dvOrder_Pos_Prop
			// 
			this.dvOrder_Pos_Prop.AllowDelete = false;
			// 
			// dataGridTableStyle7
			// 
			this.dataGridTableStyle7.DataGrid = this.dgOrder_Pos_Prop;
			this.dataGridTableStyle7.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn13,
            this.dataGridTextBoxColumn17});
			this.dataGridTableStyle7.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle7.MappingName = "Order_Pos_Prop";
			// 
			// dataGridTextBoxColumn13
			// 
			this.dataGridTextBoxColumn13.Format = "";
			this.dataGridTextBoxColumn13.FormatInfo = null;
			this.dataGridTextBoxColumn13.HeaderText = "Свойство";
			this.dataGridTextBoxColumn13.MappingName = "Prop_Name";
			this.dataGridTextBoxColumn13.Width = 75;
			// 
			// dataGridTextBoxColumn17
			// 
			this.dataGridTextBoxColumn17.Format = "";
			this.dataGridTextBoxColumn17.FormatInfo = null;
			this.dataGridTextBoxColumn17.HeaderText = "Значение";
			this.dataGridTextBoxColumn17.MappingName = "Prop_Value";
			this.dataGridTextBoxColumn17.Width = 75;
			// 
			// dgOrders
			// 
			this.dgOrders.AllowNavigation = false;
			this.dgOrders.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dgOrders.CaptionVisible = false;
			this.dgOrders.DataMember = "";
			this.dgOrders.DataSource = this.dvOrders;
			this.dgOrders.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgOrders.Location = new System.Drawing.Point(96, 208);
			this.dgOrders.Name = "dgOrders";
			this.dgOrders.ParentRowsVisible = false;
			this.dgOrders.ReadOnly = true;
			this.dgOrders.RowHeadersVisible = false;
			this.dgOrders.Size = new System.Drawing.Size(104, 48);
			this.dgOrders.TabIndex = 20;
			this.dgOrders.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle6});
			this.dgOrders.Visible = false;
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
			// dataGridTableStyle6
			// 
			this.dataGridTableStyle6.DataGrid = this.dgOrders;
			this.dataGridTableStyle6.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn19,
            this.dataGridTextBoxColumn20,
            this.dataGridTextBoxColumn21,
            this.dataGridTextBoxColumn22,
            this.dataGridTextBoxColumn23});
			this.dataGridTableStyle6.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle6.MappingName = "Order";
			// 
			// dataGridTextBoxColumn19
			// 
			this.dataGridTextBoxColumn19.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.dataGridTextBoxColumn19.Format = "";
			this.dataGridTextBoxColumn19.FormatInfo = null;
			this.dataGridTextBoxColumn19.HeaderText = "Заявка №";
			this.dataGridTextBoxColumn19.MappingName = "Order_Id";
			this.dataGridTextBoxColumn19.NullText = "";
			this.dataGridTextBoxColumn19.Width = 30;
			// 
			// dataGridTextBoxColumn20
			// 
			this.dataGridTextBoxColumn20.Format = "";
			this.dataGridTextBoxColumn20.FormatInfo = null;
			this.dataGridTextBoxColumn20.HeaderText = "Заказчик";
			this.dataGridTextBoxColumn20.MappingName = "Cust_Name";
			this.dataGridTextBoxColumn20.NullText = "";
			this.dataGridTextBoxColumn20.Width = 120;
			// 
			// dataGridTextBoxColumn21
			// 
			this.dataGridTextBoxColumn21.Format = "";
			this.dataGridTextBoxColumn21.FormatInfo = null;
			this.dataGridTextBoxColumn21.HeaderText = "Наименование заявки";
			this.dataGridTextBoxColumn21.MappingName = "Order_Name";
			this.dataGridTextBoxColumn21.NullText = "";
			this.dataGridTextBoxColumn21.Width = 150;
			// 
			// dataGridTextBoxColumn22
			// 
			this.dataGridTextBoxColumn22.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.dataGridTextBoxColumn22.Format = "#";
			this.dataGridTextBoxColumn22.FormatInfo = null;
			this.dataGridTextBoxColumn22.HeaderText = "Кол.поз.";
			this.dataGridTextBoxColumn22.MappingName = "CP";
			this.dataGridTextBoxColumn22.NullText = "";
			this.dataGridTextBoxColumn22.Width = 30;
			// 
			// dataGridTextBoxColumn23
			// 
			this.dataGridTextBoxColumn23.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.dataGridTextBoxColumn23.Format = "C";
			this.dataGridTextBoxColumn23.FormatInfo = null;
			this.dataGridTextBoxColumn23.HeaderText = "Сумма заявки";
			this.dataGridTextBoxColumn23.MappingName = "SumMP";
			this.dataGridTextBoxColumn23.NullText = "";
			this.dataGridTextBoxColumn23.Width = 75;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.buttonLotHeadSummary);
			this.panel2.Controls.Add(this.buttonRequestProperties);
			this.panel2.Controls.Add(this.chbOrderHeadToLot);
			this.panel2.Controls.Add(this.label6);
			this.panel2.Controls.Add(this.cbDelete);
			this.panel2.Controls.Add(this.label5);
			this.panel2.Controls.Add(this.button4);
			this.panel2.Controls.Add(this.comboBox1);
			this.panel2.Controls.Add(this.label4);
			this.panel2.Controls.Add(this.bAtrib);
			this.panel2.Controls.Add(this.bLotParam);
			this.panel2.Controls.Add(this.bCompDoc);
			this.panel2.Controls.Add(this.bCompWorkGroup);
			this.panel2.Controls.Add(this.bCalCompetition);
			this.panel2.Controls.Add(this.bCompParam);
			this.panel2.Controls.Add(this.bConfirm);
			this.panel2.Controls.Add(this.bNewLot);
			this.panel2.Controls.Add(this.bNewCompetition);
			this.panel2.Controls.Add(this.bAddHead);
			this.panel2.Controls.Add(this.panel3);
			this.panel2.Controls.Add(this.bRefresh);
			this.panel2.Controls.Add(this.button1);
			this.panel2.Controls.Add(this.label7);
			this.panel2.Controls.Add(this.bLotHead);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(235, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(525, 600);
			this.panel2.TabIndex = 101;
			// 
			// buttonLotHeadSummary
			// 
			this.buttonLotHeadSummary.Location = new System.Drawing.Point(8, 358);
			this.buttonLotHeadSummary.Name = "buttonLotHeadSummary";
			this.buttonLotHeadSummary.Size = new System.Drawing.Size(120, 32);
			this.buttonLotHeadSummary.TabIndex = 18;
			this.buttonLotHeadSummary.Text = "Сведение требований по лоту";
			this.buttonLotHeadSummary.UseVisualStyleBackColor = true;
			this.buttonLotHeadSummary.Click += new System.EventHandler(this.buttonLotHeadSummary_Click);
			// 
			// buttonRequestProperties
			// 
			this.buttonRequestProperties.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonRequestProperties.Location = new System.Drawing.Point(8, 312);
			this.buttonRequestProperties.Name = "buttonRequestProperties";
			this.buttonRequestProperties.Size = new System.Drawing.Size(120, 32);
			this.buttonRequestProperties.TabIndex = 17;
			this.buttonRequestProperties.Text = "Свойства котировочных заявок";
			this.buttonRequestProperties.Click += new System.EventHandler(this.buttonRequestProperties_Click);
			// 
			// chbOrderHeadToLot
			// 
			this.chbOrderHeadToLot.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.chbOrderHeadToLot.Location = new System.Drawing.Point(16, 216);
			this.chbOrderHeadToLot.Name = "chbOrderHeadToLot";
			this.chbOrderHeadToLot.Size = new System.Drawing.Size(112, 40);
			this.chbOrderHeadToLot.TabIndex = 14;
			this.chbOrderHeadToLot.Text = "Переносить требования заявки в лоты";
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label6.ForeColor = System.Drawing.Color.MediumBlue;
			this.label6.Location = new System.Drawing.Point(8, 573);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(80, 24);
			this.label6.TabIndex = 101;
			// 
			// cbDelete
			// 
			this.cbDelete.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDelete.Items.AddRange(new object[] {
            "Удалить товар",
            "Удалить лот",
            "Удалить торги"});
			this.cbDelete.Location = new System.Drawing.Point(8, 549);
			this.cbDelete.Name = "cbDelete";
			this.cbDelete.Size = new System.Drawing.Size(120, 21);
			this.cbDelete.TabIndex = 24;
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label5.ForeColor = System.Drawing.Color.MediumBlue;
			this.label5.Location = new System.Drawing.Point(8, 192);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(88, 24);
			this.label5.TabIndex = 100;
			this.label5.Text = "группировка по названию";
			// 
			// button4
			// 
			this.button4.Location = new System.Drawing.Point(96, 192);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(32, 16);
			this.button4.TabIndex = 13;
			this.button4.Text = ">>";
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// comboBox1
			// 
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.DropDownWidth = 350;
			this.comboBox1.Items.AddRange(new object[] {
            "Все позиции: 1 позиция -> 1 лот (группировка по названиям)",
            "Все позиции: 1 позиция -> 1 лот (группировка по свойствам)",
            "Все позиции -> 1 лот",
            "Выбранная позиция -> Новый лот",
            "Выбранная позиция -> Лот",
            "Перенести позиции соответственно номерам лотов",
            "Перенести все лоты в торги",
            "Перенести выбранные лоты в торги"});
			this.comboBox1.Location = new System.Drawing.Point(8, 168);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(120, 21);
			this.comboBox1.TabIndex = 12;
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label4.Location = new System.Drawing.Point(8, 144);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(128, 24);
			this.label4.TabIndex = 55;
			this.label4.Text = "Перенос позиций заявки в лоты торгов:";
			// 
			// bAtrib
			// 
			this.bAtrib.Location = new System.Drawing.Point(8, 280);
			this.bAtrib.Name = "bAtrib";
			this.bAtrib.Size = new System.Drawing.Size(120, 32);
			this.bAtrib.TabIndex = 16;
			this.bAtrib.Text = "Требования по торгам";
			this.bAtrib.Click += new System.EventHandler(this.bAtrib_Click);
			// 
			// bLotParam
			// 
			this.bLotParam.Location = new System.Drawing.Point(8, 391);
			this.bLotParam.Name = "bLotParam";
			this.bLotParam.Size = new System.Drawing.Size(120, 24);
			this.bLotParam.TabIndex = 19;
			this.bLotParam.Text = "Параметры лота";
			this.bLotParam.Click += new System.EventHandler(this.bLotParam_Click);
			// 
			// bCompDoc
			// 
			this.bCompDoc.Location = new System.Drawing.Point(8, 501);
			this.bCompDoc.Name = "bCompDoc";
			this.bCompDoc.Size = new System.Drawing.Size(120, 24);
			this.bCompDoc.TabIndex = 23;
			this.bCompDoc.Text = "Документация";
			this.bCompDoc.Click += new System.EventHandler(this.bCompDoc_Click);
			// 
			// bCompWorkGroup
			// 
			this.bCompWorkGroup.Location = new System.Drawing.Point(8, 477);
			this.bCompWorkGroup.Name = "bCompWorkGroup";
			this.bCompWorkGroup.Size = new System.Drawing.Size(120, 24);
			this.bCompWorkGroup.TabIndex = 22;
			this.bCompWorkGroup.Text = "Комиссия";
			this.bCompWorkGroup.Click += new System.EventHandler(this.bCompWorkGroup_Click);
			// 
			// bCalCompetition
			// 
			this.bCalCompetition.Image = ((System.Drawing.Image)(resources.GetObject("bCalCompetition.Image")));
			this.bCalCompetition.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.bCalCompetition.Location = new System.Drawing.Point(8, 453);
			this.bCalCompetition.Name = "bCalCompetition";
			this.bCalCompetition.Size = new System.Drawing.Size(120, 24);
			this.bCalCompetition.TabIndex = 21;
			this.bCalCompetition.Text = "Календарь";
			this.bCalCompetition.Click += new System.EventHandler(this.bCalCompetition_Click);
			// 
			// bCompParam
			// 
			this.bCompParam.Location = new System.Drawing.Point(8, 256);
			this.bCompParam.Name = "bCompParam";
			this.bCompParam.Size = new System.Drawing.Size(120, 24);
			this.bCompParam.TabIndex = 15;
			this.bCompParam.Text = "Параметры торгов";
			this.bCompParam.Click += new System.EventHandler(this.bCompParam_Click);
			// 
			// bConfirm
			// 
			this.bConfirm.Location = new System.Drawing.Point(8, 477);
			this.bConfirm.Name = "bConfirm";
			this.bConfirm.Size = new System.Drawing.Size(64, 32);
			this.bConfirm.TabIndex = 39;
			this.bConfirm.Text = "Отправить на утверждение";
			this.bConfirm.Visible = false;
			// 
			// bNewLot
			// 
			this.bNewLot.Location = new System.Drawing.Point(7, 64);
			this.bNewLot.Name = "bNewLot";
			this.bNewLot.Size = new System.Drawing.Size(120, 24);
			this.bNewLot.TabIndex = 10;
			this.bNewLot.Text = "Новый лот";
			this.bNewLot.Click += new System.EventHandler(this.bNewLot_Click);
			// 
			// bNewCompetition
			// 
			this.bNewCompetition.Location = new System.Drawing.Point(7, 38);
			this.bNewCompetition.Name = "bNewCompetition";
			this.bNewCompetition.Size = new System.Drawing.Size(120, 24);
			this.bNewCompetition.TabIndex = 9;
			this.bNewCompetition.Text = "Новые торги";
			this.bNewCompetition.Click += new System.EventHandler(this.bNewCompetition_Click);
			// 
			// bAddHead
			// 
			this.bAddHead.AccessibleDescription = "Занести все позиции заявки в лот";
			this.bAddHead.AccessibleName = "";
			this.bAddHead.Location = new System.Drawing.Point(7, 100);
			this.bAddHead.Name = "bAddHead";
			this.bAddHead.Size = new System.Drawing.Size(120, 32);
			this.bAddHead.TabIndex = 11;
			this.bAddHead.Text = "Свойства Заявки -> Торги";
			this.bAddHead.Click += new System.EventHandler(this.bAddHead_Click);
			// 
			// panel3
			// 
			this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panel3.Controls.Add(this.panel5);
			this.panel3.Controls.Add(this.splitter3);
			this.panel3.Controls.Add(this.dgLot_Pos);
			this.panel3.Controls.Add(this.dgLotPosProp);
			this.panel3.Location = new System.Drawing.Point(136, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(381, 592);
			this.panel3.TabIndex = 101;
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.dgLot);
			this.panel5.Controls.Add(this.panel7);
			this.panel5.Controls.Add(this.dgComp);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel5.Location = new System.Drawing.Point(0, 0);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(381, 362);
			this.panel5.TabIndex = 101;
			// 
			// dgLot
			// 
			this.dgLot.AllowNavigation = false;
			this.dgLot.CaptionText = "Лоты торгов";
			this.dgLot.DataMember = "";
			this.dgLot.DataSource = this.dvLot;
			this.dgLot.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgLot.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgLot.Location = new System.Drawing.Point(0, 216);
			this.dgLot.Name = "dgLot";
			this.dgLot.Size = new System.Drawing.Size(381, 146);
			this.dgLot.TabIndex = 34;
			this.dgLot.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle5});
			this.dgLot.CurrentCellChanged += new System.EventHandler(this.dgLot_CurrentCellChanged);
			// 
			// dvLot
			// 
			this.dvLot.AllowDelete = false;
			this.dvLot.AllowNew = false;
			// 
			// dataGridTableStyle5
			// 
			this.dataGridTableStyle5.DataGrid = this.dgLot;
			this.dataGridTableStyle5.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn3,
            this.dataGridTextBoxColumn5,
            this.dataGridTextBoxColumn28,
            this.dataGridTextBoxColumn18});
			this.dataGridTableStyle5.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle5.MappingName = "Lot";
			// 
			// dataGridTextBoxColumn3
			// 
			this.dataGridTextBoxColumn3.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.dataGridTextBoxColumn3.Format = "";
			this.dataGridTextBoxColumn3.FormatInfo = null;
			this.dataGridTextBoxColumn3.HeaderText = "Лот №";
			this.dataGridTextBoxColumn3.MappingName = "Lot_Numer";
			this.dataGridTextBoxColumn3.NullText = "";
			this.dataGridTextBoxColumn3.Width = 40;
			// 
			// dataGridTextBoxColumn5
			// 
			this.dataGridTextBoxColumn5.Format = "";
			this.dataGridTextBoxColumn5.FormatInfo = null;
			this.dataGridTextBoxColumn5.HeaderText = "Наименование";
			this.dataGridTextBoxColumn5.MappingName = "Lot_Name";
			this.dataGridTextBoxColumn5.NullText = "";
			this.dataGridTextBoxColumn5.Width = 175;
			// 
			// dataGridTextBoxColumn28
			// 
			this.dataGridTextBoxColumn28.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.dataGridTextBoxColumn28.Format = "C";
			this.dataGridTextBoxColumn28.FormatInfo = null;
			this.dataGridTextBoxColumn28.HeaderText = "Сумма лота";
			this.dataGridTextBoxColumn28.MappingName = "Lot_Sum";
			this.dataGridTextBoxColumn28.NullText = "";
			this.dataGridTextBoxColumn28.Width = 75;
			// 
			// dataGridTextBoxColumn18
			// 
			this.dataGridTextBoxColumn18.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.dataGridTextBoxColumn18.Format = "C";
			this.dataGridTextBoxColumn18.FormatInfo = null;
			this.dataGridTextBoxColumn18.HeaderText = "Сумма позиций";
			this.dataGridTextBoxColumn18.MappingName = "SumPos";
			this.dataGridTextBoxColumn18.NullText = "";
			this.dataGridTextBoxColumn18.ReadOnly = true;
			this.dataGridTextBoxColumn18.Width = 75;
			// 
			// panel7
			// 
			this.panel7.Controls.Add(this.label2);
			this.panel7.Controls.Add(this.chbShowLotPos);
			this.panel7.Controls.Add(this.searchCompetitionTextBox);
			this.panel7.Controls.Add(this.chbShowLotPosProp);
			this.panel7.Controls.Add(this.lvCompetitions);
			this.panel7.Controls.Add(this.bSaveCompetition);
			this.panel7.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel7.Location = new System.Drawing.Point(0, 0);
			this.panel7.Name = "panel7";
			this.panel7.Size = new System.Drawing.Size(381, 216);
			this.panel7.TabIndex = 3;
			// 
			// chbShowLotPos
			// 
			this.chbShowLotPos.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.chbShowLotPos.Location = new System.Drawing.Point(8, 182);
			this.chbShowLotPos.Name = "chbShowLotPos";
			this.chbShowLotPos.Size = new System.Drawing.Size(144, 16);
			this.chbShowLotPos.TabIndex = 33;
			this.chbShowLotPos.Text = "Отображать позиции";
			this.chbShowLotPos.CheckedChanged += new System.EventHandler(this.chbShowLotPos_CheckedChanged);
			// 
			// chbShowLotPosProp
			// 
			this.chbShowLotPosProp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.chbShowLotPosProp.Enabled = false;
			this.chbShowLotPosProp.Location = new System.Drawing.Point(8, 198);
			this.chbShowLotPosProp.Name = "chbShowLotPosProp";
			this.chbShowLotPosProp.Size = new System.Drawing.Size(192, 16);
			this.chbShowLotPosProp.TabIndex = 34;
			this.chbShowLotPosProp.Text = "Отображать свойства позиции";
			this.chbShowLotPosProp.CheckedChanged += new System.EventHandler(this.chbShowLotPosProp_CheckedChanged);
			// 
			// lvCompetitions
			// 
			this.lvCompetitions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lvCompetitions.CheckBoxes = true;
			this.lvCompetitions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderCompetitions});
			this.lvCompetitions.FullRowSelect = true;
			this.lvCompetitions.GridLines = true;
			this.lvCompetitions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvCompetitions.HideSelection = false;
			this.lvCompetitions.Location = new System.Drawing.Point(0, 38);
			this.lvCompetitions.MultiSelect = false;
			this.lvCompetitions.Name = "lvCompetitions";
			this.lvCompetitions.Size = new System.Drawing.Size(376, 138);
			this.lvCompetitions.TabIndex = 30;
			this.lvCompetitions.UseCompatibleStateImageBehavior = false;
			this.lvCompetitions.View = System.Windows.Forms.View.Details;
			this.lvCompetitions.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvCompetitions_ItemCheck);
			this.lvCompetitions.SelectedIndexChanged += new System.EventHandler(this.lvCompetitions_SelectedIndexChanged);
			this.lvCompetitions.Resize += new System.EventHandler(this.lvCompetitions_Resize);
			// 
			// columnHeaderCompetitions
			// 
			this.columnHeaderCompetitions.Text = "Торги";
			this.columnHeaderCompetitions.Width = 348;
			// 
			// bSaveCompetition
			// 
			this.bSaveCompetition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bSaveCompetition.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.bSaveCompetition.ForeColor = System.Drawing.SystemColors.Control;
			this.bSaveCompetition.Image = ((System.Drawing.Image)(resources.GetObject("bSaveCompetition.Image")));
			this.bSaveCompetition.Location = new System.Drawing.Point(352, 182);
			this.bSaveCompetition.Name = "bSaveCompetition";
			this.bSaveCompetition.Size = new System.Drawing.Size(24, 24);
			this.bSaveCompetition.TabIndex = 32;
			this.bSaveCompetition.Click += new System.EventHandler(this.bSaveCompetition_Click);
			// 
			// dgComp
			// 
			this.dgComp.AllowNavigation = false;
			this.dgComp.CaptionVisible = false;
			this.dgComp.DataMember = "";
			this.dgComp.DataSource = this.dvCompetition;
			this.dgComp.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgComp.Location = new System.Drawing.Point(8, 88);
			this.dgComp.Name = "dgComp";
			this.dgComp.ParentRowsVisible = false;
			this.dgComp.ReadOnly = true;
			this.dgComp.Size = new System.Drawing.Size(304, 64);
			this.dgComp.TabIndex = 0;
			this.dgComp.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle1});
			this.dgComp.Visible = false;
			// 
			// dvCompetition
			// 
			this.dvCompetition.Table = this.competitionDS.Competition;
			// 
			// competitionDS
			// 
			this.competitionDS.DataSetName = "CompetitinDS";
			this.competitionDS.Locale = new System.Globalization.CultureInfo("ru-RU");
			this.competitionDS.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
			// 
			// dataGridTableStyle1
			// 
			this.dataGridTableStyle1.DataGrid = this.dgComp;
			this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn1,
            this.dataGridTextBoxColumn2});
			this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle1.MappingName = "Competition";
			// 
			// dataGridTextBoxColumn1
			// 
			this.dataGridTextBoxColumn1.Format = "";
			this.dataGridTextBoxColumn1.FormatInfo = null;
			this.dataGridTextBoxColumn1.HeaderText = "Торги №";
			this.dataGridTextBoxColumn1.MappingName = "Comp_Id";
			this.dataGridTextBoxColumn1.NullText = "";
			this.dataGridTextBoxColumn1.Width = 75;
			// 
			// dataGridTextBoxColumn2
			// 
			this.dataGridTextBoxColumn2.Format = "";
			this.dataGridTextBoxColumn2.FormatInfo = null;
			this.dataGridTextBoxColumn2.HeaderText = "Наименование";
			this.dataGridTextBoxColumn2.MappingName = "Comp_Name";
			this.dataGridTextBoxColumn2.NullText = "";
			this.dataGridTextBoxColumn2.Width = 270;
			// 
			// splitter3
			// 
			this.splitter3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter3.Location = new System.Drawing.Point(0, 362);
			this.splitter3.Name = "splitter3";
			this.splitter3.Size = new System.Drawing.Size(381, 3);
			this.splitter3.TabIndex = 1;
			this.splitter3.TabStop = false;
			// 
			// dgLot_Pos
			// 
			this.dgLot_Pos.AllowNavigation = false;
			this.dgLot_Pos.CaptionText = "Позиции лота";
			this.dgLot_Pos.DataMember = "";
			this.dgLot_Pos.DataSource = this.dvLot_Pos;
			this.dgLot_Pos.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.dgLot_Pos.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgLot_Pos.Location = new System.Drawing.Point(0, 365);
			this.dgLot_Pos.Name = "dgLot_Pos";
			this.dgLot_Pos.ParentRowsVisible = false;
			this.dgLot_Pos.Size = new System.Drawing.Size(381, 154);
			this.dgLot_Pos.TabIndex = 35;
			this.dgLot_Pos.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle3});
			this.dgLot_Pos.Visible = false;
			this.dgLot_Pos.CurrentCellChanged += new System.EventHandler(this.dgLot_Pos_CurrentCellChanged);
			this.dgLot_Pos.Paint += new System.Windows.Forms.PaintEventHandler(this.dgLot_Pos_Paint);
			// 
			// dvLot_Pos
			// 
			this.dvLot_Pos.AllowDelete = false;
			this.dvLot_Pos.AllowNew = false;
			// 
			// dataGridTableStyle3
			// 
			this.dataGridTableStyle3.DataGrid = this.dgLot_Pos;
			this.dataGridTableStyle3.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn10,
            this.dataGridTextBoxColumn11,
            this.dataGridTextBoxColumn14,
            this.dataGridTextBoxColumn15,
            this.dataGridTextBoxColumn29});
			this.dataGridTableStyle3.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle3.MappingName = "Lot_Pos";
			// 
			// dataGridTextBoxColumn10
			// 
			this.dataGridTextBoxColumn10.Format = "";
			this.dataGridTextBoxColumn10.FormatInfo = null;
			this.dataGridTextBoxColumn10.HeaderText = "Наименование";
			this.dataGridTextBoxColumn10.MappingName = "Name_Pos";
			this.dataGridTextBoxColumn10.NullText = "";
			this.dataGridTextBoxColumn10.Width = 205;
			// 
			// dataGridTextBoxColumn11
			// 
			this.dataGridTextBoxColumn11.Format = "#";
			this.dataGridTextBoxColumn11.FormatInfo = null;
			this.dataGridTextBoxColumn11.HeaderText = "Количество";
			this.dataGridTextBoxColumn11.MappingName = "Quantity";
			this.dataGridTextBoxColumn11.Width = 50;
			// 
			// dataGridTextBoxColumn14
			// 
			this.dataGridTextBoxColumn14.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.dataGridTextBoxColumn14.Format = "C";
			this.dataGridTextBoxColumn14.FormatInfo = null;
			this.dataGridTextBoxColumn14.HeaderText = "Цена";
			this.dataGridTextBoxColumn14.MappingName = "MaxPrice";
			this.dataGridTextBoxColumn14.NullText = "";
			this.dataGridTextBoxColumn14.Width = 50;
			// 
			// dataGridTextBoxColumn15
			// 
			this.dataGridTextBoxColumn15.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.dataGridTextBoxColumn15.Format = "C";
			this.dataGridTextBoxColumn15.FormatInfo = null;
			this.dataGridTextBoxColumn15.HeaderText = "Сумма";
			this.dataGridTextBoxColumn15.MappingName = "Summ";
			this.dataGridTextBoxColumn15.NullText = "";
			this.dataGridTextBoxColumn15.Width = 75;
			// 
			// dataGridTextBoxColumn29
			// 
			this.dataGridTextBoxColumn29.Format = "";
			this.dataGridTextBoxColumn29.FormatInfo = null;
			this.dataGridTextBoxColumn29.HeaderText = "Единицы измерения";
			this.dataGridTextBoxColumn29.MappingName = "MeasureUnits";
			this.dataGridTextBoxColumn29.NullText = "";
			this.dataGridTextBoxColumn29.Width = 75;
			this.dataGridTextBoxColumn29.ReadOnly = true;
			// 
			// dgLotPosProp
			// 
			this.dgLotPosProp.CaptionText = "Свойства позиции";
			this.dgLotPosProp.DataMember = "";
			this.dgLotPosProp.DataSource = this.dvLotPosProp;
			this.dgLotPosProp.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.dgLotPosProp.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgLotPosProp.Location = new System.Drawing.Point(0, 519);
			this.dgLotPosProp.Name = "dgLotPosProp";
			this.dgLotPosProp.ReadOnly = true;
			this.dgLotPosProp.RowHeadersVisible = false;
			this.dgLotPosProp.Size = new System.Drawing.Size(381, 73);
			this.dgLotPosProp.TabIndex = 36;
			this.dgLotPosProp.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle4});
			this.dgLotPosProp.Visible = false;
			this.dgLotPosProp.Click += new System.EventHandler(this.dgLotPosProp_Click);
			// 
			// dataGridTableStyle4
			// 
			this.dataGridTableStyle4.DataGrid = this.dgLotPosProp;
			this.dataGridTableStyle4.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn4,
            this.dataGridTextBoxColumn12,
            this.dataGridColumnVisibleWWW});
			this.dataGridTableStyle4.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle4.MappingName = "Lot_Pos_Prop";
			// 
			// dataGridTextBoxColumn4
			// 
			this.dataGridTextBoxColumn4.Format = "";
			this.dataGridTextBoxColumn4.FormatInfo = null;
			this.dataGridTextBoxColumn4.HeaderText = "Свойство";
			this.dataGridTextBoxColumn4.MappingName = "Prop_Name";
			this.dataGridTextBoxColumn4.Width = 75;
			// 
			// dataGridTextBoxColumn12
			// 
			this.dataGridTextBoxColumn12.Format = "";
			this.dataGridTextBoxColumn12.FormatInfo = null;
			this.dataGridTextBoxColumn12.HeaderText = "Значение";
			this.dataGridTextBoxColumn12.MappingName = "Prop_value";
			this.dataGridTextBoxColumn12.Width = 75;
			// 
			// dataGridColumnVisibleWWW
			// 
			this.dataGridColumnVisibleWWW.HeaderText = "Отображать на сайте";
			this.dataGridColumnVisibleWWW.MappingName = "VisibleWWW";
			this.dataGridColumnVisibleWWW.NullText = "";
			this.dataGridColumnVisibleWWW.NullValue = "False";
			this.dataGridColumnVisibleWWW.Width = 75;
			// 
			// bRefresh
			// 
			this.bRefresh.Location = new System.Drawing.Point(7, 8);
			this.bRefresh.Name = "bRefresh";
			this.bRefresh.Size = new System.Drawing.Size(120, 24);
			this.bRefresh.TabIndex = 8;
			this.bRefresh.Text = "Обновить";
			this.bRefresh.Click += new System.EventHandler(this.bRefresh_Click);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(88, 573);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(40, 16);
			this.button1.TabIndex = 25;
			this.button1.Text = ">>";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label7.Location = new System.Drawing.Point(8, 525);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(128, 24);
			this.label7.TabIndex = 55;
			this.label7.Text = "Удаление элементов торгов";
			// 
			// bLotHead
			// 
			this.bLotHead.Location = new System.Drawing.Point(8, 415);
			this.bLotHead.Name = "bLotHead";
			this.bLotHead.Size = new System.Drawing.Size(120, 32);
			this.bLotHead.TabIndex = 20;
			this.bLotHead.Text = "Требования и критерии по лоту";
			this.bLotHead.Click += new System.EventHandler(this.bLotHead_Click);
			// 
			// dataGridTextBoxColumn6
			// 
			this.dataGridTextBoxColumn6.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.dataGridTextBoxColumn6.Format = "C";
			this.dataGridTextBoxColumn6.FormatInfo = null;
			this.dataGridTextBoxColumn6.HeaderText = "Шаг лота";
			this.dataGridTextBoxColumn6.MappingName = "Lot_Step";
			this.dataGridTextBoxColumn6.NullText = "";
			this.dataGridTextBoxColumn6.Width = 50;
			// 
			// dvOrder_Head
			// 
			this.dvOrder_Head.Table = this.orderDS.Order_Head;
			// 
			// splitter8
			// 
			this.splitter8.Location = new System.Drawing.Point(232, 0);
			this.splitter8.Name = "splitter8";
			this.splitter8.Size = new System.Drawing.Size(3, 600);
			this.splitter8.TabIndex = 22;
			this.splitter8.TabStop = false;
			// 
			// searchOrdersTextBox
			// 
			this.searchOrdersTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.searchOrdersTextBox.Location = new System.Drawing.Point(49, 5);
			this.searchOrdersTextBox.Name = "searchOrdersTextBox";
			this.searchOrdersTextBox.Size = new System.Drawing.Size(177, 20);
			this.searchOrdersTextBox.TabIndex = 5;
			this.searchOrdersTextBox.TextChanged += new System.EventHandler(this.searchOrdersTextBox_TextChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(4, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(39, 13);
			this.label1.TabIndex = 6;
			this.label1.Text = "Поиск";
			// 
			// searchCompetitionTextBox
			// 
			this.searchCompetitionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.searchCompetitionTextBox.Location = new System.Drawing.Point(50, 8);
			this.searchCompetitionTextBox.Name = "searchCompetitionTextBox";
			this.searchCompetitionTextBox.Size = new System.Drawing.Size(326, 20);
			this.searchCompetitionTextBox.TabIndex = 5;
			this.searchCompetitionTextBox.TextChanged += new System.EventHandler(this.searchCompetitionTextBox_TextChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(5, 11);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(39, 13);
			this.label2.TabIndex = 6;
			this.label2.Text = "Поиск";
			// 
			// UC_OrderInLot
			// 
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.splitter8);
			this.Controls.Add(this.panel1);
			this.Name = "UC_OrderInLot";
			this.Size = new System.Drawing.Size(760, 600);
			this.Load += new System.EventHandler(this.UC_OrderInLot_Load);
			((System.ComponentModel.ISupportInitialize)(this.OrderInLot)).EndInit();
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgOrder_Pos)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dvOrder_Pos)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgOrder_Lot)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dvOrder_Lot)).EndInit();
			this.panel6.ResumeLayout(false);
			this.panel6.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgOrder_Pos_Prop)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dvOrder_Pos_Prop)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgOrders)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dvOrders)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.orderDS)).EndInit();
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgLot)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dvLot)).EndInit();
			this.panel7.ResumeLayout(false);
			this.panel7.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgComp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dvCompetition)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.competitionDS)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgLot_Pos)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dvLot_Pos)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgLotPosProp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dvLotPosProp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dvOrder_Head)).EndInit();
			this.ResumeLayout(false);

    }
    #endregion

		/// <summary>
		/// Manual reload of both sides, keeping the current order and competition where they still
		/// exist.
		/// </summary>
		private void bRefresh_Click(object sender, EventArgs e) {
			RefreshData();
		}

		/// <summary>
		/// Reloads all competition and order data from the server in a single call. The highlighted
		/// order and the checked competition are passed along and restored afterwards.
		/// </summary>
		private void RefreshData() {
			int order_id = -1;
			int comp_id = -1;

			// The order comes from the highlighted item, unlike the competition, which comes from
			// the checked one.
			if(lvOrders.SelectedItems.Count != 0) {
				order_id = (int)lvOrders.SelectedItems[0].Tag;
			}
			// -1 here means no competition is checked.
			comp_id = GetSelectedCompetition();

      var agency = GlobalOperatorInfo.SelectedAuthorizedAgency;
      // -1 tells the server that no authorized agency is selected. comp_id and order_id use -1 the
      // same way.
      int agencyId = (agency == null ? -1 : agency.Id);

      // One server call returns the competition tables, the order tables and the transfer-type
      // table together.
      DataSet ds = ServerProxyCommon.Instance.getLotsAndOrderPos(comp_id, order_id, agencyId);
      // A null result leaves every table and list as it was.
      if (ds != null) {
        try {
          // The control is disabled while the tables are rebuilt and re-enabled on both the
          // success and the exception path.
          this.Enabled = false;
          // Competitions are filled before orders. Each fill clears and reloads only its own
          // tables.
          FillCompetitions(ds, comp_id);
          FillOrders(ds, order_id);
          // The transfer-type table and the combo binding are set up only once, so later refreshes
          // keep the operator's chosen type. The row flagged TypeDefault becomes the initial
          // choice.
          if (!OrderInLot.Tables.Contains("OrderInCompType")) {
            OrderInLot.Merge(ds.Tables["OrderInCompType"]);
            comboBox1.DisplayMember = "TypeName";
            comboBox1.ValueMember = "Type_Id";
            comboBox1.DataSource = OrderInLot.Tables["OrderInCompType"];
            DataRow[] rowsByType = OrderInLot.Tables["OrderInCompType"].Select("TypeDefault = True");
            if (rowsByType.Length > 0) {
              comboBox1.SelectedValue = rowsByType[0]["Type_Id"];
            }
          }
          // Both values are read again on every refresh, so parameter changes take effect without
          // reopening the control.
          _useGroup = Parameters.Instance["UseGroupForOrder"];
          _useCompDefaultPublic = Parameters.Instance["CompDefaultPublic"];
          this.Enabled = true;
        }
        catch (Exception ex) {
          // On failure only the message is shown. Tables filled before the exception keep their
          // new contents.
          MessageBox.Show(ex.Message);
          this.Enabled = true;
        }
      }
    }

    /// <summary>
    /// Sets up the property columns and the button visibility, then runs the first refresh.
    /// </summary>
    private void UC_OrderInLot_Load(object sender, EventArgs e) {
      // Server calls and parameter reads run only at run time, not inside the designer.
      if (!this.DesignMode) {
        // Merged property rows may lack a name or type, so these columns must accept DBNull.
        competitionDS.Lot_Pos_Prop.Columns["Prop_Name"].AllowDBNull = true;
        competitionDS.Lot_Pos_Prop.Columns["Prop_Type"].AllowDBNull = true;
        // The quotation-properties button is shown only when the QuotationQueryOffersInSystem
        // parameter is set.
        buttonRequestProperties.Visible = Velvotra.Common.Parameters.Instance["QuotationQueryOffersInSystem"];
				
				// Index 0 picks the first designer item until RefreshData rebinds the combo to
				// OrderInCompType.
				comboBox1.SelectedIndex=0;
				RefreshData();
				// Applies the initial layout for the unchecked "show positions" box.
				cbbShowOrderPos_CheckedChanged(null, null);
      }
    }

		/// <summary>
		/// Copies the highlighted order's requirements into the highlighted competition's
		/// requirements through the server. Nothing is reloaded locally afterwards.
		/// </summary>
		private void bAddHead_Click(object sender, EventArgs e) {
			Cursor.Current = Cursors.WaitCursor;
			if (lvOrders.SelectedItems.Count == 0) {
				MessageBox.Show("Не выбрана заявка!",
					"Ошибка принятия требований в торги",
					MessageBoxButtons.OK, MessageBoxIcon.Hand);
				// Nothing is sent when no order is highlighted.
				return;
			}
			if (lvCompetitions.SelectedItems.Count == 0) {
				MessageBox.Show("Не выбраны торги, в которые будут включены требования.",
					"Ошибка включения требований в торги",
					MessageBoxButtons.OK);
				return;
			}
			// The highlighted order and competition are used here, not the checked ones. The two
			// zero arguments are passed unchanged to the server call.
			ServerProxyCommon.Instance.CopyOrderHeadToCompHead((int)lvCompetitions.SelectedItems[0].Tag, (int)lvOrders.SelectedItems[0].Tag, 0, 0);
			Cursor.Current = Cursors.Default;
		}

		private void bNewLot_Click(object sender, EventArgs e) {
			// Works on the checked competition and does nothing when none is checked.
			int compId = GetSelectedCompetition();
			if (compId == -1) {
				return;
			}
			int maxNumber = 0;
			// Used only to read the competition's Type for the lot dialog. The code takes the
			// first matching row without checking that one exists.
			DataRow[] compRows = OrderInLot.Tables["Competition"].Select(string.Format("Comp_Id = {0}", compId));
			// The next lot number is one above the highest in this competition. For example, lots
			// 1, 2 and 5 give 6, and a competition without lots gives 1.
			foreach (DataRow lotRow in OrderInLot.Tables["Lot"].Select(string.Format("Comp_Id = {0}", compId)))
				if ((int)lotRow["Lot_Numer"] > maxNumber)
					maxNumber = (int)lotRow["Lot_Numer"];
			maxNumber++;

			// Для нового лота передаются все параметры: шаг, макс. шаг, мин. шаг цены.
			LotParameters paramsLot = new LotParameters(0, maxNumber, string.Empty, 0, 0, 0, 0, null, null, null, 0, 0, 0, 0);
			// The competition type and id are passed to the dialog, along with a delegate that
			// returns null.
			using (LotParametersEditForm frmLot = new LotParametersEditForm((int)compRows[0]["Type"], paramsLot, () => null, compId)) {
				// Задаем заголовок окна параметров Лота. Равным имени Торгов!
				frmLot.Text = lvCompetitions.SelectedItems[0].Text;
				frmLot.ShowDialog(this);
				// A cancelled dialog creates nothing.
				if (frmLot.DialogResult == DialogResult.OK) {
					Cursor.Current = Cursors.WaitCursor;
					DataSet dsComp = new DataSet();
					// A cloned, empty Lot table holds only the new row, so just that lot is sent.
					// The server's reply is merged back so the new Lot_Id appears locally.
					dsComp.Tables.Add(OrderInLot.Tables["Lot"].Clone());
					DataRow lotRow = dsComp.Tables["Lot"].NewRow();
					lotRow["Lot_Numer"] = paramsLot.Number;
					lotRow["Lot_Name"] = paramsLot.Name;
					lotRow["Lot_Sum"] = paramsLot.Sum;
					lotRow["Lot_Step"] = paramsLot.Step;
					lotRow["Max_Step"] = paramsLot.MaxStepPercent;
					lotRow["Min_Step"] = paramsLot.MinStepPercent;
					lotRow["OKDP_Id"] = paramsLot.OKDPId;
					lotRow["Comp_Id"] = compId;
					// New lots start with Lot_Status 0.
					lotRow["Lot_Status"] = 0;
					dsComp.Tables["Lot"].Rows.Add(lotRow);
					if (dsComp != null) {
						DataSet ds;
						// Only the cloned table with its single added row is sent. The returned
						// set is merged into OrderInLot.
						ds = ServerProxyCommon.Instance.UpdateCompetitions(dsComp);
						OrderInLot.Merge(ds);
					}
					Cursor.Current = Cursors.Default;
				}
			}
		}
		
		/// <summary>
		/// Creates a competition from the dialog's choices. It fills in a default calendar for
		/// known types, sends the competition to the server, and then selects the new competition
		/// in the list.
		/// </summary>
		private void bNewCompetition_Click(object sender, EventArgs e) {
      var agency = GlobalOperatorInfo.SelectedAuthorizedAgency;
      // A null id is passed to the dialog when no authorized agency is selected.
      int? agencyId = agency != null ? agency.Id : (int?)null;
			using (NewCompetitionDialog frm = new NewCompetitionDialog(agencyId)) {
				frm.ShowDialog(this);
				if (frm.DialogResult == DialogResult.OK) {
					// 1900-01-01 is the "date not set" value. The quotation branch below compares
					// against it before applying a time of day.
					DateTime def_Date = new DateTime(1900, 1, 1);
					// The new row is built in the dialog's own dataset, not in OrderInLot. Only
					// the reply from the server is merged locally.
					DataSet dsComp = frm.Comp_DS;
					DataRow newRow = dsComp.Tables["Competition"].NewRow();
					// -1 is the new-competition id placeholder. The id used afterwards is read
					// from the server's reply.
					newRow["comp_Id"] = -1;
					newRow["Comp_Name"] = frm.CompName;
					newRow["Start_Date"] = def_Date;
					newRow["Finish_Date"] = def_Date;
					newRow["Comp_Status"] = "NEW";
					newRow["FullName"] = frm.CompName;
					newRow["DeliveryWorks"] = 0;
					newRow["CloseOpen"] = 0;
					newRow["Type"] = frm.Competition_Type;
					newRow["PlacingWay_Id"] = frm.PlacingWay;
					newRow["User_Id"] = frm.Operator_Id;
					// Every new competition starts with Public set to true, whatever the type.
					newRow["Public"] = true;
					newRow["DatePublic"] = frm.DatePublic;
					newRow["DateDocument"] = def_Date;
					newRow["DateCloseOffer"] = def_Date;
					newRow["DateInvitation"] = def_Date;
					newRow["DateItog"] = def_Date;
					newRow["DateOffer"] = def_Date;
					newRow["CloseCompetition"] = 0;
					newRow["DateContract"] = def_Date;
					newRow["AlternativeOffer"] = false;
					newRow["Schedule"] = true;
					// DelayTime 15 and the zero flags are fixed starting values for all types. The
					// switch below may override AutoOpen and the dates.
					newRow["DelayTime"] = 15;
					newRow["AutoOpen"] = false;
					// Comes from CompDefaultPublic, read in RefreshData. Until the first refresh
					// the field keeps its initial true.
					newRow["PublicWWW"] = _useCompDefaultPublic ;
					newRow["DatePressPublic"] = def_Date;
          newRow["Competition_Group_Id"] = frm.Competition_Group;
          newRow["AuthorizedAgencyId"] = frm.AuthorizedAgencyId;

    		int tradePlatformId = 0;
        // When DefaultTradePlatformId does not parse as an integer, the column is stored as
        // DBNull.
        newRow["TradePlatforms_Id"] = int.TryParse(Parameters.Instance.GetValue("DefaultTradePlatformId"),out tradePlatformId) ? (object)tradePlatformId : System.DBNull.Value ; 
    			// Calendar offsets count from the publication date D. Type 2 starts at D+10 with
    			// the contract at D+11 and opens automatically. Type 0 has close offer D+1, finish
    			// D+5, contract D+6, invitation D+7 and offer D+8. Type 1 has invitation D+20,
    			// finish D+25, start D+26 and contract D+27. Type 3 has document and close offer
    			// D+30, finish D+40, result D+50 and contract D+51. Type 13 has press publication
    			// D, invitation D+7, offer D+14, start D+17 and estimating D+23. Other types keep
    			// the defaults.
    			switch (frm.Competition_Type) {
						case 2:
							newRow["AutoOpen"] = true;
							newRow["DateContract"] = frm.DatePublic.AddDays(11);
							newRow["DateInvitation"] = def_Date;
							newRow["Start_Date"] = frm.DatePublic.AddDays(10);
							break;
						case 0:
							newRow["DateContract"] = frm.DatePublic.AddDays(6);
							newRow["DateInvitation"] = frm.DatePublic.AddDays(7);
							newRow["Finish_Date"] = frm.DatePublic.AddDays(5);
							newRow["DateOffer"] = frm.DatePublic.AddDays(8);
							newRow["Start_Date"] = frm.DatePublic;
							newRow["DateCloseOffer"] = frm.DatePublic.AddDays(1);
							
            	// Keeps the calendar day and replaces the time with the configured hour and
            	// minute, with seconds set to 0. For example, the 11th combined with a 10:30
            	// setting gives the 11th at 10:30:00.
            	DateTime dt_DateCloseOffer_TempUT = Convert.ToDateTime(newRow["DateCloseOffer"]);
							// A fresh copy of the "date not set" value is used for the three
							// time-of-day checks below.
							DateTime def_Date_TempUT = new DateTime(1900, 1, 1);
							if (dt_DateCloseOffer_TempUT != def_Date_TempUT) {
								DateTime dtTimeBiddingStartForQuot = Convert.ToDateTime(Parameters.Instance.GetValue("TimeBiddingStartForQuot"));
								newRow["DateCloseOffer"] = new DateTime(
									dt_DateCloseOffer_TempUT.Year,
									dt_DateCloseOffer_TempUT.Month,
									dt_DateCloseOffer_TempUT.Day,
									dtTimeBiddingStartForQuot.Hour,
									dtTimeBiddingStartForQuot.Minute,
									0);
							}

              // The invitation date gets the hour and minute from TimeBiddingEndForQuot, in the
              // same way as the close-offer date above.
              DateTime dt_DateBidding_TempUT = Convert.ToDateTime(newRow["DateInvitation"]);
              if (dt_DateBidding_TempUT != def_Date_TempUT) {
								DateTime dtTimeBiddingEndForQuot = Convert.ToDateTime(Parameters.Instance.GetValue("TimeBiddingEndForQuot"));
								newRow["DateInvitation"] = new DateTime(
									dt_DateBidding_TempUT.Year,
									dt_DateBidding_TempUT.Month,
									dt_DateBidding_TempUT.Day,
									dtTimeBiddingEndForQuot.Hour,
									dtTimeBiddingEndForQuot.Minute,
									0);
							}

							// The offer date gets the hour and minute from
							// TimeOfferConsideringForQuot. For example, a 9:00 setting turns
							// publication day + 8 into that day at 9:00:00.
							DateTime dt_DateOffer_TempUT = Convert.ToDateTime(newRow["DateOffer"]);
							if (dt_DateOffer_TempUT != def_Date_TempUT) {
								DateTime dtTimeOfferConsidering = Convert.ToDateTime(Parameters.Instance.GetValue("TimeOfferConsideringForQuot"));
								newRow["DateOffer"] = new DateTime(
									dt_DateOffer_TempUT.Year,
									dt_DateOffer_TempUT.Month,
									dt_DateOffer_TempUT.Day,
									dtTimeOfferConsidering.Hour,
									dtTimeOfferConsidering.Minute,
									0); ;
							}
							break;
						// The contract date is set two days after Finish_Date and one day after
						// Start_Date, with the invitation five days before Finish_Date.
						case 1:
							//Запрос предложений
							newRow["DateContract"] = frm.DatePublic.AddDays(27); //срок за днем окончания рассмотра
							newRow["DateInvitation"] = frm.DatePublic.AddDays(20);
							newRow["Finish_Date"] = frm.DatePublic.AddDays(25);
							newRow["Start_Date"] = frm.DatePublic.AddDays(26);
							break;
						case 3://ФЭС
							newRow["DateCloseOffer"] = frm.DatePublic.AddDays(30);
							newRow["DateContract"] = frm.DatePublic.AddDays(51);
							newRow["DateDocument"] = frm.DatePublic.AddDays(30);
							newRow["DateItog"] = frm.DatePublic.AddDays(50);
							newRow["Finish_Date"] = frm.DatePublic.AddDays(40);
							break;
						case 13://Запрос Котировок
							newRow["DatePressPublic"] = frm.DatePublic;
							newRow["DateInvitation"] = frm.DatePublic.AddDays(7);
							newRow["DateOffer"] = frm.DatePublic.AddDays(14);
							newRow["Start_Date"] = frm.DatePublic.AddDays(17);
							newRow["OfferEstimatingDate"] = frm.DatePublic.AddDays(23);
							break;
						// No dates are changed for this type, so every date stays at the "not set"
						// value except the publication date.
						case 9://Тестовый тип (создавался для тестирования возможности без создания лотов переносить позиции с заявки в торги)
							break;
					}
					dsComp.Tables["Competition"].Rows.Add(newRow);
					// The server creates the competition and returns it as a table. Its first row
					// carries the assigned Comp_Id.
					DataTable comptable = ServerProxyCommon.Instance.CreateCompetition(dsComp.Tables["Competition"]);
					// 0 stands for "no row returned". FillListCompetitions then selects nothing.
					int comp_id = comptable.Rows.Count > 0 ? (int)comptable.Rows[0]["Comp_Id"] : 0;
					if (comptable != null)
						OrderInLot.Merge(comptable);
					// Rebuilds the competition list and selects the new id, which through
					// SelectedIndexChanged also checks it.
					FillListCompetitions(comp_id);
				}
			}
		}

    /// <summary>
    /// Opens the calendar of the checked competition. Saving is allowed only to permitted users,
    /// and only when dates were actually changed.
    /// </summary>
    private void bCalCompetition_Click(object sender, EventArgs e) {
      int compId = GetSelectedCompetition();
      if (compId == -1) {
        return;
      }
      using (CompetitionCalendarForm frmCalendar = new CompetitionCalendarForm()) {
        bool isLoaded = false;
        // LoadFormInfo reports whether the competition's dates could be loaded. When they could
        // not, an error message is shown instead of the form.
        isLoaded = frmCalendar.LoadFormInfo(compId, GlobalOperatorInfo.CalendarInfo);
        if (isLoaded) {
          DataTable compDates = frmCalendar.CompetitionDates;
          // The type and owner are read from the first row of the loaded dates table.
          int typeComp = Convert.ToInt32(compDates.Rows[0]["Type"]);
          string permType = Enum.GetName(typeof(Velvotra.Common.Constants.CompetitionType), typeComp);
          // Editing is allowed with the type-specific "Edit" permission or to the operator whose
          // id is stored in User_Id. The permission key is the CompetitionType enum name of the
          // numeric type.
          if ((PermissionSet.LocalPermissions[permType, "Edit"]) ||
            (Convert.ToString(compDates.Rows[0]["User_Id"]) == OperatorConfig.Instance.Common.Transport.UserId)) {

            // The calendar is sent only when the dialog is confirmed and something actually
            // changed.
            if ((frmCalendar.ShowDialog() == DialogResult.OK)&&(frmCalendar.CompetitionDates.GetChanges()!=null))
              ServerProxyCommon.Instance.SetCompetitionCalendar(compId, frmCalendar.CompetitionDates);
          }
          else {
            MessageBox.Show("Извините, недостаточно прав для просмотра и редактирования календаря торгов.", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
          }
        }
        else {
          MessageBox.Show("Извините, данные о торгах получить не удалось! Обратитесь за помощью в техническую поддержку.", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
      }
    }

		/// <summary>
		/// Opens the parameters editor of the checked competition in editable mode, passing the
		/// selected agency id or null.
		/// </summary>
		private void bCompParam_Click(object sender, EventArgs e) {
			int comp_id = GetSelectedCompetition();
			if (comp_id == -1) {
				MessageBox.Show("Не выбраны торги для редактирования параметров", "Ошибка", MessageBoxButtons.OK);
				return;
			}
      var agency = GlobalOperatorInfo.SelectedAuthorizedAgency;
      int? agencyId = (agency == null ? (int?)null : agency.Id);
      using (CompetitionParametersEditorForm frmCompetitionParameters = new CompetitionParametersEditorForm(comp_id, agencyId)) {
        frmCompetitionParameters.ReadOnly = false;
        frmCompetitionParameters.ShowDialog();
        // Re-evaluates expression columns after the parameters dialog, whether or not it saved.
        Utils.UpdateExpressions(OrderInLot);
      }
		}

		/// <summary>
		/// Edits the current lot's parameters in a dialog. The changed Lot rows are then sent and
		/// accepted locally.
		/// </summary>
		private void bLotParam_Click(object sender, EventArgs e) {
			DataRow lotRow = DataGridUtils.GetCurrentRow(dgLot);
			DataRow compRow = OrderInLot.Tables["Competition"].Rows.Find(GetSelectedCompetition());
			if (lotRow == null || compRow == null) {
				MessageBox.Show("Не выбран лот для редактирования параметров", "Ошибка",MessageBoxButtons.OK);
				return;
			}
			// Для редактирования лота передаются все параметры: шаг цены, макс. шаг цены и мин. шаг цены.
			decimal lotSum = (lotRow.IsNull("Lot_Sum")) ? 0 : (decimal)lotRow["Lot_Sum"];
			LotParameters paramsLot = new LotParameters(0, (int)lotRow["Lot_Numer"], lotRow["Lot_Name"].ToString(), lotSum, (decimal)lotRow["Lot_Step"], (decimal)lotRow["Max_Step"], (decimal)lotRow["Min_Step"], null, null, null, 0, 0, 0, 0);
			// OKDPId is set only when the lot has one. Otherwise it keeps the constructor's
			// default.
			if (!lotRow.IsNull("OKDP_Id"))
				paramsLot.OKDPId = (int)lotRow["OKDP_Id"];
			using (LotParametersEditForm frmLotParameters = new LotParametersEditForm((int)compRow["Type"], paramsLot, () => null, (int)compRow["Comp_Id"])) {
				frmLotParameters.ShowDialog(this);
				if (frmLotParameters.DialogResult == DialogResult.OK) {
					lotRow["Lot_Name"] = paramsLot.Name;
					lotRow["Lot_Numer"] = paramsLot.Number;
					lotRow["Lot_Sum"] = paramsLot.Sum;
					lotRow["Lot_Step"] = paramsLot.Step;
					// Here the step limits are read from MaxStep and MinStep, whereas the new-lot
					// handler reads MaxStepPercent and MinStepPercent.
					lotRow["Max_Step"] = paramsLot.MaxStep;
					lotRow["Min_Step"] = paramsLot.MinStep;
					lotRow["OKDP_Id"] = paramsLot.OKDPId;
					// Only the Lot table's changes are sent. AcceptChanges afterwards keeps the
					// same edit from being sent again.
					DataTable dtChanged = OrderInLot.Tables["Lot"].GetChanges();
					if (dtChanged != null) {
						DataSet dsChanged = new DataSet();
						dsChanged.Tables.Add(dtChanged);
						ServerProxyCommon.Instance.UpdateCompetitions(dsChanged);
					}
					// Accepts the Lot table even when GetChanges returned nothing.
					OrderInLot.Tables["Lot"].AcceptChanges();
				}
			}
		}

		/// <summary>
		/// Opens the commission members form for the checked competition with its type. It returns
		/// silently when no competition is checked or the row is missing.
		/// </summary>
		private void bCompWorkGroup_Click(object sender, EventArgs e) {
			int comp_id = GetSelectedCompetition();
			if (comp_id == -1) {
				return;
			}
			DataRow compRow = OrderInLot.Tables["Competition"].Rows.Find(comp_id);
			if (compRow == null) {
				return;
			}
      var agency = GlobalOperatorInfo.SelectedAuthorizedAgency;
      var agencyId = agency == null ? -1 : agency.Id;
      // The commission form is opened modeless. -1 stands for no authorized agency.
      var cmform = new Velvotra.Common.Commission.CommissionMembersForm(comp_id, agencyId, (int)compRow["Type"]);
			cmform.Show();
		}

    private void bCompDoc_Click(object sender, EventArgs e) {
      int compId = GetSelectedCompetition();
      // Read before the id check. It is null when no competition is checked.
      string compName = GetSelectedCompetitionName();
      if (compId == -1) {
        return;
      }
      using (CompetitionDocuments compDocuments = new CompetitionDocuments(compId, compName)) {
        compDocuments.ShowDialog();
      }
    }



		/// <summary>
		/// Deletes the checked competition with all its lots, lot positions and their properties.
		/// Not wired to a button here; button1_Click calls it for delete mode 2.
		/// </summary>
		private void bDelCompetition_Click(object sender, EventArgs e) {
			if (lvCompetitions.SelectedItems.Count == 0) {
				return;
			}
			int comp_id = GetSelectedCompetition();
			// A checked id missing from the Competition table ends the method without any prompt.
			DataRow[] comp_row = OrderInLot.Tables["Competition"].Select("Comp_Id=" + comp_id.ToString());
			if (comp_row.Length == 0) {
				return;
			}
			if (MessageBox.Show("Вы действительно хотите удалить выбранные торги?", "Внимание",
				MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes) {
				// Rows are deleted child first (properties, positions, lot, then competition) so
				// the change set sent to the server marks every dependent row as deleted.
				DataRow[] lot_row = OrderInLot.Tables["Lot"].Select("Comp_Id=" + comp_row[0]["Comp_Id"].ToString());
				foreach (DataRow lotrow in lot_row) {
					DataRow[] lotpos_row = OrderInLot.Tables["Lot_Pos"].Select("Lot_Id=" + lotrow["Lot_Id"].ToString());
					foreach (DataRow lotposrow in lotpos_row) {
						DataRow[] lotposprop_row = OrderInLot.Tables["Lot_Pos_Prop"].Select("Lot_Pos_Id=" + lotposrow["Lot_Pos_Id"].ToString());
						foreach (DataRow lotposproprow in lotposprop_row) {
							lotposproprow.Delete();
						}
						lotposrow.Delete();
					}
					lotrow.Delete();
				}
				comp_row[0].Delete();
			}
			// GetChanges covers the whole dataset. Any other edits still pending in OrderInLot go
			// out in the same call, and this happens even when the prompt was declined.
			DataSet ds = OrderInLot.GetChanges();
			if (ds != null) {
				ServerProxyCommon.Instance.UpdateCompetitions(ds);
				OrderInLot.AcceptChanges();
				// Rebuilds the list with id 0, so no item is reselected unless a competition has
				// that id.
				FillListCompetitions(0);
			}
		}

		/// <summary>
		/// Deletes every lot selected in dgLot, not just the current one, together with their
		/// positions and properties. Called from button1_Click for delete mode 1.
		/// </summary>
		private void BDelLot_Click(object sender, EventArgs e) {
			DataRow lotRow = DataGridUtils.GetCurrentRow(dgLot);
			// The current row is only used to check that the grid has a lot. The rows actually
			// deleted come from the grid's selection.
			if (lotRow == null){
				return;
			}
			if (MessageBox.Show("Вы действительно хотите удалить выбранные лоты?", "Внимание",
				MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No) {
				return;
			}
			CurrencyManager cm = (CurrencyManager)BindingContext[dgLot.DataSource, dgLot.DataMember];
			// Resolves the grid's selected row indexes through the currency manager into DataRows.
			DataRow[] al = DataGridUtils.GetSelectedRows(cm, dgLot);
			// Every selected lot is removed together with its positions and their properties,
			// children before parents, and then all pending changes are sent in one call.
			foreach (DataRow curLotRow in al) {
				DataRow[] lotpos_row = OrderInLot.Tables["Lot_Pos"].Select(string.Format("Lot_Id = {0}", curLotRow["Lot_Id"]));
				foreach (DataRow lotposrow in lotpos_row) {
					DataRow[] lotposprop_row = OrderInLot.Tables["Lot_Pos_Prop"].Select(string.Format("Lot_Pos_Id = {0}", lotposrow["Lot_Pos_Id"]));
					foreach (DataRow lotposproprow in lotposprop_row) {
						lotposproprow.Delete();
					}
					lotposrow.Delete();
				}
				curLotRow.Delete();
			}
			DataSet ds = OrderInLot.GetChanges();
			if (ds != null) {
				ServerProxyCommon.Instance.UpdateCompetitions(ds);
				OrderInLot.AcceptChanges();
			}
		}

		/// <summary>
		/// Deletes the current lot position and its properties on the server. It then returns the
		/// source order position to the pool of positions available for transfer. Called from
		/// button1_Click for delete mode 0.
		/// </summary>
		private void bDelLot_Pos_Click(object sender, System.EventArgs e) {
			DataRow lotPosRow = DataGridUtils.GetCurrentRow(dgLot_Pos);
			if (lotPosRow == null)
				return;
			// The ids are read before Delete because the current version of a deleted row cannot
			// be read.
			string lot_id = lotPosRow["lot_id"].ToString();
			string order_pos_id = lotPosRow["Order_Pos_Id"].ToString();
			if (MessageBox.Show("Вы действительно хотите удалить выбранную позицию ?", "Внимание",
				MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes) {
				DataRow[] lotposprop_row = OrderInLot.Tables["Lot_Pos_Prop"].Select("Lot_Pos_Id=" + lotPosRow["Lot_Pos_Id"].ToString());
				foreach (DataRow lotposproprow in lotposprop_row)
					lotposproprow.Delete();
				lotPosRow.Delete();

				// Sends all pending dataset changes, including these deletions.
				DataSet ds = OrderInLot.GetChanges();
				if (ds != null) {
					ServerProxyCommon.Instance.UpdateCompetitions(ds);
					// Only the two affected tables are accepted. Pending changes in other tables
					// stay in place for a later save.
					OrderInLot.Tables["Lot_Pos"].AcceptChanges();
					OrderInLot.Tables["Lot_Pos_Prop"].AcceptChanges();
					// After the server removes the lot position, the source order position gets
					// its Lot_Id cleared locally. That lets it pass the "Lot_Id IS NULL" filter
					// and show up again as available for transfer.
					DataRow[] row = OrderInLot.Tables["Order_Pos"].Select("Lot_Id=" + lot_id + " AND Order_Pos_Id=" + order_pos_id);
					if (row.Length > 0) {
						row[0]["Lot_Id"] = System.DBNull.Value;
						OrderInLot.Tables["Order_Pos"].AcceptChanges();
					}
				}
			}
		}

    /// <summary>
    /// The binding handlers are detached while the server result is written into competitionDS and
    /// reattached afterwards. Every Disable(true) must be paired with a Disable(false), or the
    /// detail grids stop following the current row.
    /// </summary>
    private void UpdateCompetitions() {
      // GetChanges returns null when nothing is pending, and then nothing is sent and the bindings
      // are left untouched.
      var data = OrderInLot.GetChanges();
      if(data != null) {
        DisableBindingCompetition(true);
        DisableBindingOrders(true);

        // The server's reply replaces the change set. It is written into competitionDS, not into
        // OrderInLot.
        data = Velvotra.Common.ServerProxyCommon.Instance.UpdateCompetitions(data);
        Velvotra.Common.Utils.UpdateDataSet(competitionDS, data);

        DisableBindingCompetition(false);
        DisableBindingOrders(false);
      }
    }
		/// <summary>
		/// Passing true detaches the CurrentChanged handler so bulk dataset updates do not run it
		/// for each row. Passing false reattaches it and calls it once so the dependent grid
		/// matches the current row. Removal uses a new delegate instance, which works because
		/// delegates compare by target and method.
		/// </summary>
		private void DisableBindingOrders(bool disable) {
			// Unsubscribes and returns. The caller must later pass false to restore the handler.
			if (disable) {
				BindingContext[dgOrder_Pos.DataSource, dgOrder_Pos.DataMember].CurrentChanged -= 
					new EventHandler(dgOrderPos_BindingContextChanged);
				return;
			}
			BindingContext[dgOrder_Pos.DataSource, dgOrder_Pos.DataMember].CurrentChanged +=
				new EventHandler(dgOrderPos_BindingContextChanged);
			// Runs the handler once with the currency manager as sender and null event args, as it
			// would see on a real change.
			dgOrderPos_BindingContextChanged(dgOrder_Pos.BindingContext[dgOrder_Pos.DataSource, dgOrder_Pos.DataMember], null);
		}

		private void DisableBindingCompetition(bool disable) {
			if (disable) {
				BindingContext[dgLot.DataSource, dgLot.DataMember].CurrentChanged -= 
					new EventHandler(dgLot_BindingContextChanged);
				return;
			}
			BindingContext[dgLot.DataSource, dgLot.DataMember].CurrentChanged += 
				new EventHandler(dgLot_BindingContextChanged);
			// Same pattern as DisableBindingOrders: reattach, then sync the lot-position view to
			// the current lot right away.
			dgLot_BindingContextChanged(dgLot.BindingContext[dgLot.DataSource, dgLot.DataMember], null);
		}

    /// <summary>
    /// Opens the requirements manager for the checked competition's row. Nothing happens when no
    /// competition is checked or its row is not found.
    /// </summary>
    private void bAtrib_Click(object sender, EventArgs e) {
      int comp_id = GetSelectedCompetition();
			if (comp_id == -1) {
				return;
			}
			using (AttribManager frmAtrib = new AttribManager()) {
				DataRow compRow = OrderInLot.Tables["Competition"].Rows.Find(comp_id);
				if (compRow == null) {
					return;
				}
				frmAtrib.GetCOMP = compRow;
				frmAtrib.ShowDialog(this);
			}
    }

		/// <summary>
		/// Runs the transfer chosen in comboBox1 into the checked competition. It then reloads that
		/// competition and recalculates lot sums.
		/// </summary>
		private void button4_Click(object sender, EventArgs e) {
			if (comboBox1.SelectedValue == null) {
				return;
			}
			// SelectedValue holds Type_Id from OrderInCompType, which must be an int for this
			// cast.
			int type_id = (int)comboBox1.SelectedValue;
			int comp_id = GetSelectedCompetition();
			if (comp_id == -1) {
				MessageBox.Show(this, "Не выбраны торги!", "Перенос данных",
						MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			// Collected for every type, but only types 6 and 7 use the checked orders.
			int[] empt = GetSelectedOrders();
			// Types 6 and 7 work on the checked orders and do nothing when no order is checked.
			if (type_id == 6 || type_id == 7)
				if (empt.Length == 0 || comp_id == -1)
					return;

			// Only type ids 4, 6 and 7 transfer data. Any other id just refreshes the competition
			// and recalculates lot sums.
			switch (type_id) {
				// Выбранная позиция -> лот
				case 4:
					// Returns null after showing a message when no order lot is current. It
					// returns an empty array when no position of that lot is marked.
					int[] op_id = GetSelectedPositions();
					if (op_id != null && op_id.Length != 0) {
						DataRow lotRow = Velvotra.Common.DataGridUtils.GetCurrentRow(dgLot);
						if (lotRow == null)
							break;
						// A lot row without Lot_Id is passed to the server as 0.
						int lot_id = lotRow.IsNull("Lot_Id") ? 0 : (int)lotRow["Lot_Id"];
						// Sends the marked positions to the current competition lot. The checkbox
						// decides whether order requirements go along.
						ServerProxyCommon.Instance.CopyOrderPosToComp(op_id, lot_id, chbOrderHeadToLot.Checked);
					}
					break;
				// Все позиции заявки -> торги
				case 6:
					if (!chbOrderHeadToLot.Checked) {
						// The third argument is 1 when order requirements are to be copied into
						// the lots and 0 otherwise.
						ServerProxyCommon.Instance.CreateCompFromOrder(empt, comp_id, 0, Convert.ToDecimal(0), Convert.ToInt32(1));
					}
					else {
						// Same call as above, but with the requirements flag set to 1.
						ServerProxyCommon.Instance.CreateCompFromOrder(empt, comp_id, 1, Convert.ToDecimal(0), Convert.ToInt32(1));
					}
					break;
				// выбранные лоты заявки -> торги 
				case 7:
					ArrayList al_id = new ArrayList();
					// Collects the order lots the operator marked in the Sel column, across all
					// orders loaded.
					foreach (DataRow row in OrderInLot.Tables["Order_Lot"].Rows) {
						// Sel is never null here, because FillOrders resets it to false for every
						// row.
						if ((bool)row["Sel"]) {
							al_id.Add((int)row["Order_Lot_Id"]);
						}
					}
					if (al_id.Count > 0) {
						int[] int_row = (int[])al_id.ToArray(typeof(int));
						if (!chbOrderHeadToLot.Checked) {
							// The third argument is 0 without requirements and 1 with them.
							ServerProxyCommon.Instance.CopyOrderLotToComp(int_row, comp_id, 0);
						}
						else {
							ServerProxyCommon.Instance.CopyOrderLotToComp(int_row, comp_id, 1);
						}
					}
					break;
			}
			// Reloads the competition so transferred rows and recalculated sums are shown.
			bRefreshComp_Click(null, null);
			// Runs after the reload so that SumPos reflects the positions just transferred.
			CreateLotSumm();
		}

		/// <summary>
		/// SumPos of each lot is the total of Summ over that lot's positions. For example,
		/// positions of 100.50 and 20 give 120.50. Nothing is recalculated when no competition is
		/// checked.
		/// </summary>
		public void CreateLotSumm() {
			// Each lot row gets SumPos recalculated from the currently loaded Lot_Pos rows. An
			// empty Lot table leaves nothing to do.
			foreach (DataRow rw in OrderInLot.Tables["Lot"].Rows) {
				// The competition is re-checked for each lot, so the loop stops at the first lot
				// when none is checked.
				int comp_id = GetSelectedCompetition();
				if (comp_id == -1) {
					return;
				}
				decimal lot_sum = 0;
				foreach (DataRow rwPos in OrderInLot.Tables["Lot_Pos"].Select("Lot_Id=" + rw["Lot_Id"].ToString())) {
					// A value that is not a decimal, such as DBNull, counts as 0.
					lot_sum += rwPos["Summ"] is decimal ? (decimal)rwPos["Summ"] : 0m;
				}
				// This write changes the lot row. A later GetChanges, such as the save button's,
				// can therefore include it.
				rw["SumPos"] = lot_sum;
			}
		}

		/// <summary>
		/// When the transfer type changes, it updates the description label and the requirements
		/// checkbox from that type's row.
		/// </summary>
		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e) {
			// SelectedValue is null while the combo still holds its designer strings, before
			// RefreshData binds it.
			if (comboBox1.SelectedValue == null) {
				return;
			}
			int type_id = (int)comboBox1.SelectedValue;
			// A type id with no matching row leaves the label and checkbox as they were.
			DataRow[] draw = OrderInLot.Tables["OrderInCompType"].Select("Type_Id = " + type_id.ToString());
			if (draw.Length == 0) {
				return;
			}
			// label5 shows the chosen transfer type's Description text.
			label5.Text = draw[0]["Description"].ToString();
			// The checkbox is hidden only when OrderHeadToLot renders exactly as "False". A DBNull
			// value leaves it visible. Its state is reset to the OrderHeadToLotDefault parameter
			// on every type change.
			chbOrderHeadToLot.Visible = (draw[0]["OrderHeadToLot"].ToString() == bool.FalseString ? false : true);
			chbOrderHeadToLot.Checked = Velvotra.Common.Parameters.Instance["OrderHeadToLotDefault"];
		}

		/// <summary>
		/// Dispatches to one delete handler according to cbDelete. Afterwards it re-applies the
		/// order-position filter so released positions appear, and recalculates lot sums.
		/// </summary>
		private void button1_Click(object sender, EventArgs e) {
			// The indices follow the order of cbDelete's items: product, lot, competition. With
			// nothing chosen, only the filter and the sums are refreshed.
			if (cbDelete.SelectedIndex == 0) {
				bDelLot_Pos_Click(null, null);
			}
			if (cbDelete.SelectedIndex == 1) {
				BDelLot_Click(null, null);
			}
			if (cbDelete.SelectedIndex == 2) {
				bDelCompetition_Click(null, null);
			}
			SetOrderPosFilter();
			CreateLotSumm();
		}

		/// <summary>
		/// Shows only positions of the selected order that are not yet in any lot. With no order
		/// selected, the filter "1 = 0" hides all rows.
		/// </summary>
		private void SetOrderPosFilter() {
			// The filter is set only when the view already has a table, which FillOrders provides,
			// and an order is highlighted.
			if (dvOrder_Pos.Table != null && lvOrders.SelectedItems.Count != 0) {
				dvOrder_Pos.RowFilter = string.Format("(Order_Id = {0}) AND (Lot_Id IS NULL)", (int)lvOrders.SelectedItems[0].Tag);
			}
			else {
				dvOrder_Pos.RowFilter = "1 = 0";
			}
		}

		/// <summary>
		/// Reloads just the checked competition's data from the server and rebuilds the competition
		/// side. The order tables are left untouched.
		/// </summary>
		private void bRefreshComp_Click(object sender, EventArgs e) {
			if (GetSelectedCompetition() == -1) {
				return;
			}
			int comp_id = GetSelectedCompetition();
      var agency = GlobalOperatorInfo.SelectedAuthorizedAgency;
      int agencyId = (agency == null ? -1 : agency.Id);
      // Returns the same table set that FillCompetitions expects: Competition, Lot, Lot_Pos,
      // Lot_Pos_Prop and Lot_Head.
      DataSet ds = ServerProxyCommon.Instance.GetLotPosWithComps(comp_id, agencyId);
			FillCompetitions(ds, comp_id);
		}

		/// <summary>
		/// Replaces the competition-side tables of OrderInLot with those in ds, rebuilds the list,
		/// and leaves the merged rows unchanged in state.
		/// </summary>
		private void FillCompetitions(DataSet ds, int comp_id) {
			// The tables are emptied child first, and the server data replaces them entirely. The
			// primary key is set because Rows.Find on Competition is used by the parameter,
			// requirement and commission buttons.
			Utils.ClearOrCreateTables(OrderInLot, new string[] {"Lot_Pos_Prop", "Lot_Pos", "Lot", "Competition"});
			OrderInLot.Merge(ds.Tables["Competition"]);
			OrderInLot.Merge(ds.Tables["Lot"]);
			OrderInLot.Merge(ds.Tables["Lot_Pos"]);
			OrderInLot.Merge(ds.Tables["Lot_Pos_Prop"]);
			// Lot_Head is merged but is not in the list of tables cleared above.
			OrderInLot.Merge(ds.Tables["Lot_Head"]);
			if (OrderInLot.Tables["Competition"].PrimaryKey.Length == 0) {
				OrderInLot.Tables["Competition"].PrimaryKey = new DataColumn[] { OrderInLot.Tables["Competition"].Columns["Comp_Id"] };
			}
			// Runs before AcceptChanges, so the OutName values and the list rebuild see the
			// freshly merged rows.
			FillListCompetitions(comp_id);
			// Accepting the merged rows keeps them out of later GetChanges calls, so only user
			// edits reach UpdateCompetitions.
			OrderInLot.AcceptChanges();
			CreateLotSumm();
		}

		/// <summary>
		/// Recomputes OutName for every competition. It then rebinds the lot views and refills
		/// lvCompetitions with the rows whose OutName contains the search text.
		/// </summary>
		private void FillListCompetitions(int comp_id) {
      if (!OrderInLot.Tables["Competition"].Columns.Contains("OutName"))
        OrderInLot.Tables["Competition"].Columns.Add("OutName", typeof(string));
      // Builds the display text "№<CompCode> <Comp_Name>", or just the name when CompCode is null.
      // For example, CompCode 15 and "Бумага" give "№15 Бумага". AcceptChanges keeps this computed
      // column from counting as a modification.
      foreach (DataRow rwComp in OrderInLot.Tables["Competition"].Rows)
        rwComp["OutName"] = (rwComp.IsNull("CompCode") ? "" : "№" + rwComp["CompCode"].ToString() + " ") + rwComp["Comp_Name"].ToString();
      OrderInLot.Tables["Competition"].AcceptChanges();

			// Rebinding is needed because the tables may have been created anew by
			// ClearOrCreateTables.
			dvLot.Table = OrderInLot.Tables["Lot"];
			dvLot_Pos.Table = OrderInLot.Tables["Lot_Pos"];

			lvCompetitions.Items.Clear();
			ListViewItem lvi;
      // The search text is escaped and placed between '%' wildcards. For example, typing "15"
      // lists every competition whose display text contains "15".
      foreach (DataRow dr in OrderInLot.Tables["Competition"].Select(string.Format("OutName like '%{0}%'", EscapeLikeValue(searchCompetitionTextBox.Text)))) {
				lvi = new ListViewItem(dr["OutName"].ToString());
				lvi.Tag = dr["Comp_Id"];
				lvCompetitions.Items.Add(lvi);
				// Selecting the item raises SelectedIndexChanged, which checks it, so the previous
				// competition survives a rebuild. If the search text hides it, or comp_id matches
				// no row, nothing is checked and later actions see -1.
				if ((int)dr["Comp_Id"] == comp_id) {
					lvi.Selected = true;
					lvCompetitions.EnsureVisible(lvi.Index);
				}
			}
		}

		/// <summary>
		/// Makes the search text literal inside a DataColumn LIKE pattern. '*', '%', '[' and ']'
		/// are wrapped in brackets, and a single quote is doubled so it cannot end the string
		/// literal. For example, 50% becomes 50[%] and O'Neil becomes O''Neil. The caller puts the
		/// result between '%' wildcards, so an empty box matches every row with a non-null OutName.
		/// </summary>
		private static string EscapeLikeValue(string value) {
			System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
			foreach (char c in value) {
				// These four characters have special meaning in a DataColumn LIKE pattern.
				if (c == '*' || c == '%' || c == '[' || c == ']') {
					sb.Append('[').Append(c).Append(']');
				}
				else if (c == '\'') {
					sb.Append("''");
				}
				else {
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Reloads only the order side. 0 is sent when no order is highlighted, and then nothing is
		/// reselected unless an order has that id.
		/// </summary>
		private void bRefreshOrders_Click(object sender, EventArgs e) {
			int order_id = lvOrders.SelectedItems.Count == 0 ? 0 : (int)lvOrders.SelectedItems[0].Tag;
			DataSet orderPositions = ServerProxyCommon.Instance.GetOrderPosWithOrders(order_id);
			FillOrders(orderPositions, order_id);
		}

    /// <summary>
    /// Replaces the order-side tables of OrderInLot with those in ds. It then rebuilds lvOrders
    /// with the search filter and resets the local Sel flags. A null ds changes nothing.
    /// </summary>
    private void FillOrders(DataSet ds, int order_id) {
			if (ds != null) {
        // OutName is added to the incoming set before the merge so the column and its values
        // arrive in OrderInLot together.
        if (!ds.Tables["Order"].Columns.Contains("OutName"))
          ds.Tables["Order"].Columns.Add("OutName", typeof(string));
        foreach (DataRow rwOrder in ds.Tables["Order"].Rows)
          rwOrder["OutName"] = (rwOrder.IsNull("ReestrNumber") ? "" : "№" + rwOrder["ReestrNumber"].ToString() + " ") + rwOrder["Order_Name"].ToString();
				// Child tables are listed before their parents, as in FillCompetitions.
				Utils.ClearOrCreateTables(OrderInLot, new string[] { "Order_Pos_Prop", "Order_Pos", "Order_Lot", "Order" });
				OrderInLot.Merge(ds.Tables["Order"]);
				OrderInLot.Merge(ds.Tables["Order_Lot"]);
				OrderInLot.Merge(ds.Tables["Order_Pos"]);
				OrderInLot.Merge(ds.Tables["Order_Pos_Prop"]);
				if (OrderInLot.Tables["Order"].PrimaryKey.Length == 0) {
					OrderInLot.Tables["Order"].PrimaryKey = new DataColumn[] { OrderInLot.Tables["Order"].Columns["Order_Id"] };
				}
        // The checked orders are captured before the list is cleared and re-checked by id, so a
        // refresh or a search keeps the operator's choice of orders.
        int[] selOrders = GetSelectedOrders();
				lvOrders.Items.Clear();
        ListViewItem lvi;
        // Rows are listed in ReestrNumberSort order. Only those whose OutName contains the escaped
        // search text are included.
        foreach (DataRow dr in OrderInLot.Tables["Order"].Select(
            string.Format("OutName like '%{0}%'", EscapeLikeValue(searchOrdersTextBox.Text)), "ReestrNumberSort")) {
          lvi = new ListViewItem(dr["OutName"].ToString());
          lvi.Tag = dr["Order_Id"];
          lvOrders.Items.Add(lvi);
          // Restores the highlight for the order that was highlighted before the reload.
          if ((int)dr["Order_Id"] == order_id)
            lvi.Selected = true;
          for (int i = 0; i < selOrders.Length; i++)
            if ((int)dr["Order_Id"] == selOrders[i]) {
              lvi.Checked = true;
              break;
            }
        }
        
				// Rebinding is needed because the order tables may have been recreated by
				// ClearOrCreateTables.
				dvOrder_Pos.Table = OrderInLot.Tables["Order_Pos"];
				dvOrder_Lot.Table = OrderInLot.Tables["Order_Lot"];
				OrderInLot.AcceptChanges();
				if (dvOrder_Pos.Table != null && lvOrders.SelectedItems.Count != 0) {
					// Without a highlighted order, dvOrder_Pos keeps whatever filter it had
					// before.
					dvOrder_Pos.RowFilter = string.Format("(Order_Id = {0}) AND (Lot_Id is null)", order_id);
				}
				// Sel is a local-only column. It is added after the merge and reset to false on
				// every fill, so the click handlers can cast it to bool without a null check.
				if (!OrderInLot.Tables["Order_Lot"].Columns.Contains("Sel")) {
					OrderInLot.Tables["Order_Lot"].Columns.Add("Sel", typeof(bool));
				}
				if (!OrderInLot.Tables["Order_Pos"].Columns.Contains("Sel")) {
					OrderInLot.Tables["Order_Pos"].Columns.Add("Sel", typeof(bool));
				}
				foreach (DataRow dr in OrderInLot.Tables["Order_Lot"].Rows) {
					dr["Sel"] = false;
				}
				foreach (DataRow dr in OrderInLot.Tables["Order_Pos"].Rows) {
					dr["Sel"] = false;
				}
			}
		}

		/// <summary>
		/// The property grid's visibility simply follows the checkbox.
		/// </summary>
		private void chbShowOrderPosProp_CheckedChanged(object sender, EventArgs e) {
			dgOrder_Pos_Prop.Visible = chbShowOrderPosProp.Checked;
		}

		private void chbShowLotPosProp_CheckedChanged(object sender, EventArgs e) {
			dgLotPosProp.Visible = chbShowLotPosProp.Checked;
		}

		/// <summary>
		/// Only the order-lot grid is filtered here. The position grid follows later, when a cell
		/// in dgOrder_Lot becomes current.
		/// </summary>
		private void lvOrders_SelectedIndexChanged(object sender, EventArgs e) {
			if(lvOrders.SelectedItems.Count == 0) {
				return;
			}
			int order_id = (int)lvOrders.SelectedItems[0].Tag;
			if (dvOrder_Lot.Table != null) {
				dvOrder_Lot.RowFilter = string.Format("Order_Id = {0}", order_id);
			}
		}

		/// <summary>
		/// The table is reassigned on each call because a reload may have replaced it.
		/// </summary>
		private void SetOrderPosPropFilter(int Order_Pos) {
			dvOrder_Pos_Prop.Table = OrderInLot.Tables["Order_Pos_Prop"];
			dvOrder_Pos_Prop.RowFilter = "Order_Pos_Id = " + Order_Pos.ToString();
			dgOrder_Pos_Prop.Refresh();
		}

		/// <summary>
		/// Same pattern for lot-position properties: rebind to the current table, filter by id,
		/// then repaint.
		/// </summary>
		private void SetLotPosPropFilter(int Lot_Pos) {
			dvLotPosProp.Table = OrderInLot.Tables["Lot_Pos_Prop"];
			dvLotPosProp.RowFilter = "Lot_Pos_Id = " + Lot_Pos.ToString();
			dgLotPosProp.Refresh();
		}

		/// <summary>
		/// Same pattern for lot positions, filtered by the numeric lot id.
		/// </summary>
		private void SetLotPosFilter(int Lot) {
			dvLot_Pos.Table = OrderInLot.Tables["Lot_Pos"];
			dvLot_Pos.RowFilter = "Lot_Id = " + Lot.ToString();
			dgLot_Pos.Refresh();
		}

    /// <summary>
    /// Every item's check follows its selection, so clicking a row also makes it the competition
    /// that GetSelectedCompetition returns.
    /// </summary>
    private void SetCompetitionChecked() {
      // Items that are not selected are unchecked, so clearing the selection leaves no competition
      // checked.
      foreach (ListViewItem lvi in lvCompetitions.Items)
        lvi.Checked = lvi.Selected;
    }
		
		/// <summary>
		/// Makes the clicked competition the checked one and enables the quotation-properties
		/// button only for type 0. It then filters the lot, lot-position and property grids down
		/// from it.
		/// </summary>
		private void lvCompetitions_SelectedIndexChanged(object sender, EventArgs e) {
      SetCompetitionChecked();
			if (GetSelectedCompetition() == -1){
				return;
			}
			// Safe to index here: a checked competition exists, and because check equals
			// selection, one item is selected.
			int comp_id = (int)lvCompetitions.SelectedItems[0].Tag;
			DataRow[] CompRow = OrderInLot.Tables["Competition"].Select(string.Format("Comp_Id = {0}",comp_id));
			// Свойства котировочной заявки можно вносить только для вида закупок Котировка.
			if ((int)CompRow[0]["Type"] != 0) {
				buttonRequestProperties.Enabled = false;
      }
      else
        buttonRequestProperties.Enabled = true;
			// Filters cascade from lot to position to property, each step stopping when its grid
			// has no current row.
			if (dvLot.Table != null) {
				dvLot.RowFilter = string.Format("Comp_Id = {0}", comp_id);
				if (Velvotra.Common.DataGridUtils.GetCurrentRow(dgLot) == null){
					return;
				}
				DataRow lotRow = Velvotra.Common.DataGridUtils.GetCurrentRow(dgLot);
				SetLotPosFilter((int)lotRow["Lot_Id"]);
				if (Velvotra.Common.DataGridUtils.GetCurrentRow(dgLot) == null){
					return;
				}
				DataRow lotRow2 = Velvotra.Common.DataGridUtils.GetCurrentRow(dgLot);
				SetLotPosFilter((int)lotRow2["Lot_Id"]);
				if (Velvotra.Common.DataGridUtils.GetCurrentRow(dgLot_Pos) == null){
					return;
				}
				DataRow lotPosRow = Velvotra.Common.DataGridUtils.GetCurrentRow(dgLot_Pos);
				SetLotPosPropFilter((int)lotPosRow["Lot_Pos_Id"]);
			}
		}

		/// <summary>
		/// When the current lot changes, it refilters the positions and, if a position is current,
		/// its properties too. Lot sums are then recalculated.
		/// </summary>
		private void dgLot_CurrentCellChanged(object sender, EventArgs e) {
			if (Velvotra.Common.DataGridUtils.GetCurrentRow(dgLot) == null) {
				return;
			}
			DataRow lotRow = Velvotra.Common.DataGridUtils.GetCurrentRow(dgLot);
			SetLotPosFilter((int)lotRow["Lot_Id"]);
			if (Velvotra.Common.DataGridUtils.GetCurrentRow(dgLot_Pos) == null) {
				return;
			}
			DataRow lotPosRow = Velvotra.Common.DataGridUtils.GetCurrentRow(dgLot_Pos);
			SetLotPosPropFilter((int)lotPosRow["Lot_Pos_Id"]);
			// Reached only when the lot also has a current position. An empty lot skips the
			// recalculation.
			CreateLotSumm();
		}

		/// <summary>
		/// Keeps the lot-position property grid on the current position's properties.
		/// </summary>
		private void dgLot_Pos_CurrentCellChanged(object sender, EventArgs e) {
			if (Velvotra.Common.DataGridUtils.GetCurrentRow(dgLot_Pos) == null) {
				return;
			}
			DataRow lotPosRow = Velvotra.Common.DataGridUtils.GetCurrentRow(dgLot_Pos);
			SetLotPosPropFilter((int)lotPosRow["Lot_Pos_Id"]);
		}

		/// <summary>
		/// Keeps the order-position property grid on the current order position. Nothing changes
		/// when the grid has no current row.
		/// </summary>
		private void dgOrder_Pos_CurrentCellChanged(object sender, EventArgs e) {
			DataRow row = Velvotra.Common.DataGridUtils.GetCurrentRow(dgOrder_Pos);
			if (row == null) {
				return;
			}
			SetOrderPosPropFilter((int)row["Order_Pos_Id"]);
		}

		/// <summary>
		/// Opens the requirements and criteria form for the current lot with the competition's
		/// type. A message is shown if either one is missing.
		/// </summary>
		private void bLotHead_Click(object sender, EventArgs e) {
			int compId = GetSelectedCompetition();
			if (compId == -1) {
				return;
			}
			DataRow lotRow = Velvotra.Common.DataGridUtils.GetCurrentRow(dgLot);
			DataRow compRow = OrderInLot.Tables["Competition"].Rows.Find(compId);
			
			if (lotRow == null || compRow == null) {
				MessageBox.Show("Не выбран лот для редактирования требований", "Ошибка",MessageBoxButtons.OK);
				return;
			}
			using (CompLotHead frmLotHead = new CompLotHead((int)lotRow["Lot_Id"], (int)compRow["Type"])) {
				frmLotHead.ShowDialog(this);
			}

		}

		/// <summary>
		/// Also enables the order-position properties checkbox only while positions are shown. It
		/// is called directly from Load with null arguments.
		/// </summary>
		private void cbbShowOrderPos_CheckedChanged(object sender, EventArgs e) {
			dgOrder_Pos.Visible=cbbShowOrderPos.Checked;
			chbShowOrderPosProp.Enabled = cbbShowOrderPos.Checked;
			// When positions are hidden, the order-lot grid fills the freed space.
			if(cbbShowOrderPos.Checked) {
				dgOrder_Lot.Dock = DockStyle.Top;
			}
			else {
				dgOrder_Lot.Dock = DockStyle.Fill;
			}
		}

		/// <summary>
		/// When the current order lot changes, the position grid switches from the order-wide
		/// filter to that lot's positions.
		/// </summary>
		private void dgOrder_Lot_CurrentCellChanged(object sender, EventArgs e) {

			DataRow currentRow = Velvotra.Common.DataGridUtils.GetCurrentRow(dgOrder_Lot);

			if (currentRow == null) {
				return;
			}
      // Order_Lot_Id is cast directly, so the current row must have one.
      int orderoLotId = (int)currentRow["Order_Lot_Id"];
      // Shows the positions of the current order lot that are not yet assigned to a competition
      // lot.
      dvOrder_Pos.RowFilter = "(Order_Lot_Id = " + orderoLotId + ") AND (Lot_Id is null)";

		}

		private void bSaveCompetition_Click(object sender, EventArgs e) {
			// Only modified rows are sent. Added or deleted rows stay pending in OrderInLot.
			DataSet ds = OrderInLot.GetChanges(System.Data.DataRowState.Modified);
			if(ds!=null) {
          ServerProxyCommon.Instance.UpdateCompetitions(ds);
          // AcceptChanges runs on the whole dataset, not only on the rows that were sent.
          OrderInLot.AcceptChanges();
			}
		}

		/// <summary>
		/// Clicking the Sel cell of an order lot flips its mark. These marks are what transfer type
		/// 7 collects.
		/// </summary>
		private void dgOrder_Lot_Click(object sender, EventArgs e) {
			// The Sel columns are read-only in the grid style, so the value is toggled here when
			// the cell is clicked.
			if (Velvotra.Common.DataGridUtils.GetCurrentColumnName(dgOrder_Lot) == "Sel") {
				System.Data.DataRow currentRow = Velvotra.Common.DataGridUtils.GetCurrentRow(dgOrder_Lot);

				if (currentRow == null) {
					return;
				}

				currentRow["Sel"] = !(bool)currentRow["Sel"];
			}
		}

		/// <summary>
		/// Same toggle for order positions. GetSelectedPositions reads these marks for transfer
		/// type 4.
		/// </summary>
		private void dgOrder_Pos_Click(object sender, EventArgs e) {
			if (Velvotra.Common.DataGridUtils.GetCurrentColumnName(dgOrder_Pos) == "Sel") {
				System.Data.DataRow currentRow = Velvotra.Common.DataGridUtils.GetCurrentRow(dgOrder_Pos);

				if (currentRow == null) {
					return;
				}

				currentRow["Sel"] = !(bool)currentRow["Sel"];
			}
		}

		/// <summary>
		/// Opens the criteria list for the current lot of the checked competition. Not wired to a
		/// button in this control.
		/// </summary>
		private void bLotCriteria_Click(object sender, EventArgs e)
	{
			if (GetSelectedCompetition() == -1) {
				return;
			}
			int compId = (int)lvCompetitions.SelectedItems[0].Tag;
			DataRow lotRow = Velvotra.Common.DataGridUtils.GetCurrentRow(dgLot);
			DataRow compRow = OrderInLot.Tables["Competition"].Rows.Find(compId);

			if (lotRow == null || compRow == null) {
				MessageBox.Show("Не выбран лот для редактирования критериев", "Ошибка",MessageBoxButtons.OK);
				return;
			}

      using (LotCriteriasList frmLotCriterias = new LotCriteriasList((int)lotRow["Lot_Id"])) {
        frmLotCriterias.ShowDialog(this);
      }

		}

		/// <summary>
		/// Returns null, after a message, when no order lot is current. Returns an empty array when
		/// none of its positions are marked.
		/// </summary>
		private int[] GetSelectedPositions() {
			System.Data.DataRow currentRow = Velvotra.Common.DataGridUtils.GetCurrentRow(dgOrder_Lot);
			if (currentRow == null) {
        System.Windows.Forms.MessageBox.Show(this, "Не выбраны позиции!", "Перенос данных",
          System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
        return null;
			}
			// A missing Order_Lot_Id is searched as 0.
			int order_lot_id = currentRow.IsNull("Order_Lot_Id") ? 0 : (int)currentRow["Order_Lot_Id"];
			System.Collections.ArrayList al_id = new System.Collections.ArrayList();
			// Only positions of the current order lot are considered. Marks on other lots'
			// positions are ignored.
			foreach (System.Data.DataRow dr in OrderInLot.Tables["Order_Pos"].Select(string.Format("Order_Lot_Id = {0}", order_lot_id))) {
				if ((bool)dr["Sel"]) {
					al_id.Add(dr["Order_Pos_Id"]);
				}
			}
			int[] op_id = new int[al_id.Count];
			al_id.CopyTo(0, op_id, 0, al_id.Count);
			return op_id;
		}

		/// <summary>
		/// Returns the checked orders, in list order, not the highlighted one.
		/// </summary>
		private int[] GetSelectedOrders() {
			// Tags hold boxed ints, so the ArrayList can be copied straight into an int array.
			ArrayList al_id = new ArrayList();
			int count = lvOrders.Items.Count;
			for (int i = 0; i < count; i++) {
				if (lvOrders.Items[i].Checked) {
					al_id.Add(lvOrders.Items[i].Tag);
				}
			}
      int[] mas_id = new int[al_id.Count];
      al_id.CopyTo(0, mas_id, 0, al_id.Count);
			return mas_id;
		}

		/// <summary>
		/// The chosen competition is the first checked item, not the selected one, and -1 means
		/// none. SelectedIndexChanged and ItemCheck keep check and selection equal, and MultiSelect
		/// is off, so at most one item is checked.
		/// </summary>
		private int GetSelectedCompetition() {
			// Scans in list order and returns the Tag of the first checked item.
			int count = lvCompetitions.Items.Count;
			for (int i = 0; i < count; i++) {
				if (lvCompetitions.Items[i].Checked) {
					return (int)lvCompetitions.Items[i].Tag;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns the display text (OutName) of the checked competition, or null when none is
		/// checked.
		/// </summary>
		private string GetSelectedCompetitionName() {
			int count = lvCompetitions.Items.Count;
			for (int i = 0; i < count; i++) {
				if (lvCompetitions.Items[i].Checked) {
					return lvCompetitions.Items[i].Text;
				}
			}
			return null;
		}
			
    /// <summary>
    /// Keeps the single column as wide as the list. For example, a client width of 226 gives a
    /// column of 225.
    /// </summary>
    private void lvOrders_Resize(object sender, EventArgs e) {
      Control ctrl = sender as Control;
      // The single column spans the client width less one pixel.
      columnHeaderOrders.Width = ctrl.ClientSize.Width - 1;
    }

    /// <summary>
    /// Same sizing for the competitions column.
    /// </summary>
    private void lvCompetitions_Resize(object sender, EventArgs e) {
      Control ctrl = sender as Control;
      columnHeaderCompetitions.Width = ctrl.ClientSize.Width - 1;
    }
		/// <summary>
		/// Shows or hides the lot-position grid, and enables the properties checkbox only while
		/// positions are visible.
		/// </summary>
		private void chbShowLotPos_CheckedChanged(object sender, EventArgs e) {
			dgLot_Pos.Visible = chbShowLotPos.Checked;
			// Unchecking also clears the properties box, which hides the property grid through its
			// own handler.
			if(chbShowLotPos.Checked) {
				 chbShowLotPosProp.Enabled = true;
			}
      else {
        chbShowLotPosProp.Enabled = false;
        chbShowLotPosProp.Checked = false;
      }
		}

		/// <summary>
		/// Moves the check state onto the selection. Setting Selected raises SelectedIndexChanged,
		/// which rewrites every Checked flag and raises ItemCheck again. The two inequality tests
		/// stop that loop once check and selection agree.
		/// </summary>
		private void lvCompetitions_ItemCheck(object sender, ItemCheckEventArgs e) {
			// Only real changes are handled. The selection is changed only when it differs from
			// the new check state.
			if (e.NewValue != e.CurrentValue) {
				if (lvCompetitions.Items[e.Index].Selected != (e.NewValue == CheckState.Checked)) {
					lvCompetitions.Items[e.Index].Selected = (e.NewValue == CheckState.Checked);
				}
			}
		}

    /// <summary>
    /// Clicking the VisibleWWW cell of a lot-position property flips it, provided the operator
    /// holds the permission. Clicks on other columns do nothing.
    /// </summary>
    private void dgLotPosProp_Click(object sender, EventArgs e) {
      DataRow currentRow = DataGridUtils.GetCurrentRow(dgLotPosProp);
      if (currentRow == null)
        return;
      string column = DataGridUtils.GetCurrentColumnName(dgLotPosProp);
      // Toggling site visibility requires the Competition/SetVisibleWWW permission. The change
      // stays local until the save button sends modified rows.
      if (column.Equals("VisibleWWW")) {
        if (!Velvotra.Security.PermissionSet.LocalPermissions["Competition", "SetVisibleWWW"])
          return;
        // VisibleWWW is cast directly, so the row must hold a bool and not DBNull.
        bool visWWW = (bool)currentRow["VisibleWWW"];
        currentRow["VisibleWWW"] = !visWWW;
      }
    }

    /// <summary>
    /// Opens the quotation request properties form for the checked competition. The button is
    /// enabled only when the checked competition has type 0.
    /// </summary>
    private void buttonRequestProperties_Click(object sender, EventArgs e) {
      int comp_id = GetSelectedCompetition();
      if (comp_id == -1) {
        return;
      }
      using (RequestPropertiesForm frmRequestProperties = new RequestPropertiesForm(comp_id)) {
        frmRequestProperties.ShowDialog(this);
      }


    }

    /// <summary>
    /// Opens the requirements summary wizard for the current lot. It first checks that a lot is
    /// current and that the checked competition's row exists.
    /// </summary>
    private void buttonLotHeadSummary_Click(object sender, EventArgs e){
      

      DataRow lotRow = Velvotra.Common.DataGridUtils.GetCurrentRow(dgLot);
      DataRow compRow = OrderInLot.Tables["Competition"].Rows.Find(GetSelectedCompetition());
      
      if (lotRow == null || compRow == null)
      {
        MessageBox.Show("Не выбран лот", "Ошибка", MessageBoxButtons.OK);
        return;
      }

      using (LotHeadWizard frmLotHeadWizard = new LotHeadWizard((int)lotRow["Lot_Id"]))
      {
        frmLotHeadWizard.ShowDialog(this);
      }
    }

    /// <summary>
    /// Numbering is drawn over the grid with the paint event's Graphics object.
    /// </summary>
    private void dgLot_Pos_Paint(object sender, PaintEventArgs e) {
      // Row numbers are drawn on every paint of the lot-position grid.
      DataGridUtils.NumerateRows(this.dgLot_Pos, e.Graphics);
    }

    /// <summary>
    /// Re-filters from the already loaded rows without calling the server. The checked competition
    /// is reselected if it still matches the search.
    /// </summary>
    private void searchCompetitionTextBox_TextChanged(object sender, EventArgs e){
      int selComp = GetSelectedCompetition();
      FillListCompetitions(selComp);
    }

    /// <summary>
    /// Rebuilds lvOrders from the loaded Order table with the same filter, sort and restoring of
    /// highlight and checks as FillOrders. It does not call the server or touch the tables.
    /// </summary>
    private void searchOrdersTextBox_TextChanged(object sender, EventArgs e){
      int orderId = -1;
      if (lvOrders.SelectedItems.Count != 0)
        orderId = (int)lvOrders.SelectedItems[0].Tag;
      // Captured before Clear, because clearing the list drops its check states.
      int[] selOrders = GetSelectedOrders();
      lvOrders.Items.Clear();
      ListViewItem lvi;
      foreach (DataRow dr in OrderInLot.Tables["Order"].Select(
          string.Format("OutName like '%{0}%'", EscapeLikeValue(searchOrdersTextBox.Text)), "ReestrNumberSort")) {
        lvi = new ListViewItem(dr["OutName"].ToString());
        lvi.Tag = dr["Order_Id"];
        lvOrders.Items.Add(lvi);
        if ((int)dr["Order_Id"] == orderId)
          lvi.Selected = true;
        for (int i = 0; i < selOrders.Length; i++)
          if ((int)dr["Order_Id"] == selOrders[i]) {
            lvi.Checked = true;
            break;
          }
      }

    }

  }
}
