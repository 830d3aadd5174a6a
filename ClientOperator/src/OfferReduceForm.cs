/*
 * Loads one competition's lots, offers, positions and property values from the server, compares
 * each offer position with the lot position it answers, and lets an operator edit the offered
 * values before writing them back. The constructor builds the extra column styles and two row
 * filters, then calls btnRefresh_Click. That call clears and reloads dsReduceOffer, builds the
 * relations, dynamic columns and the two ReducePosition buffers on its first run only, and has
 * AnalyzeMainFunction fill Differences through AnalyzePosProp and SearchDiff. Saving runs
 * EnterChangesInDataSet, which copies edited Differences rows into Offer, Lot, Offer_Pos and
 * Offer_Pos_Prop, then SaveChanges sends only changed rows and a successful save reloads
 * everything. Prop_Id, Prop_Name, the ReducePosition value arrays and the dynamic column pairs
 * share one index per property. currentDR and colname, set on every cell change, are the targets
 * of the edit controls.
 */
namespace Velvotra.Client.Operator {
    using System;
    using System.Data;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Globalization;
    using System.Xml.Serialization;
    using System.Runtime.CompilerServices;

    using Velvotra.Common;
    using Velvotra.Controls;

    /// <summary>
    /// Operator form listing one Differences row per offer position, matched to the lot position it
    /// answers. Each property gets two columns: the offered value and the lot value. Edits are made
    /// in Differences and copied into the loaded tables only on save.
    /// </summary>
    public class OfferReduceForm : System.Windows.Forms.Form {
        /// <summary>
        /// Holds the twelve tables added in InitializeComponent, Differences among them, so Clear,
        /// Merge and AcceptChanges on this set also act on the analysis rows.
        /// </summary>
        private DataSet dsReduceOffer;
        /// <summary>
        /// Appended to a property name to form both the name and the header of that property's lot
        /// column. A property named like another property plus this suffix would make the second
        /// Differences.Columns.Add throw.
        /// </summary>
        private const string LotAddStr = " (по лоту)";
        /// <summary>
        /// Used only in headers; the offered value column keeps the bare property name as its
        /// MappingName and DataColumn name.
        /// </summary>
        private const string OfferAddStr = " (предложенное)";
        /// <summary>
        /// Filled from PropertiesList in its row order on the first refresh. Index i here, in
        /// Prop_Name, in ReducePosition.Prop_Value and in the i-th pair of dynamic columns always
        /// refers to the same property.
        /// </summary>
        private int[] Prop_Id;
        private string[] Prop_Name;
        /// <summary>
        /// Stays true until the first refresh has built the relations, the dynamic columns and the
        /// ReducePosition buffers; later refreshes reuse them.
        /// </summary>
        private bool firstRun = true;
        private DataGrid dgReduceOffer;
        /// <summary>
        /// View over Differences that forbids adding and deleting rows; the mass compare and mass
        /// undo actions select Differences with its RowFilter, so they act on what this view shows.
        /// </summary>
        private DataView dvReduceOffer;
        private DataGrid dgReduceLot;
        private DataGridTableStyle dgtsLots;
        /// <summary>
        /// Read-only view over Lot that feeds the lot list on the left; its current row drives the
        /// Lot_Id filter of the offer grid.
        /// </summary>
        private DataView dvLotsReduce;
        /// <summary>
        /// The six relations are created once on the first refresh, then removed and re-added on
        /// every refresh; all are built without constraints.
        /// </summary>
        private DataRelation relOfferPosWithOffer;
        private DataRelation relOfferWithDifferences;
        private DataRelation relOfferPosWithDifferences;
        private DataRelation relLotWithDifferences;
        private DataRelation relOffer_RG3_Rezult;
        private DataRelation relLot_RG3_Rezult;
        /// <summary>
        /// Both buffers are built from Prop_Id, so their value arrays line up with Prop_Name. The
        /// lot compare buttons also use rp_lot as a scratch buffer between analyses.
        /// </summary>
        private ReducePosition rp_lot;
        private ReducePosition rp_offer;  //Содержат св-ва Лота и  предложения в аналитическом виде
        private DependDGTBColumn tbcOffer_Result_Text;
        private DataGridTextBoxColumn tbcOffer_RG3_Comment;
        private DependDGTBColumn tbcLot_Result_Text;
        private DataGridTextBoxColumn tbcLot_RG3_Comment;
        private DataGridTableStyleWithFilter dgtsReduceOffer;

        /// <summary>
        /// Dependent column under the current cell, assigned only in
        /// dgReduceOffer_CurrentCellChanged when the cell lies in a DependDGTBColumn.
        /// </summary>
        private DependDGTBColumn dtbc;
 
        /// <summary>
        /// Child windows opened from this form; OfferReduce_Closing closes any that are still open
        /// once closing goes ahead.
        /// </summary>
        private FindAndReplaceForm FindReplaceForm;
        private FiltersAndSortingForm FilterSortingForm;
        private CompareColumnsForm ccf;

        /// <summary>
        /// Competition id passed to the server on every load and shown in the window title.
        /// </summary>
        private int crrCompId;
        /// <summary>
        /// Set by SaveChanges; the save button skips the reload and the closing handler keeps the
        /// form open when it is true.
        /// </summary>
        private bool saveFailed;

        /// <summary>
        /// Row and column name of the current cell in dgReduceOffer, refreshed on each cell change.
        /// The multiline box and the drop-list button write through these two fields.
        /// </summary>
        private DataRow currentDR;
        private string colname;
        private System.Windows.Forms.Button btnSaveChanges;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button btnRefresh;
        private System.Data.DataView dvUnitChange;
        private System.Windows.Forms.TextBox tbChangeMultiline;
        private System.Windows.Forms.GroupBox grpbChangeMultiline;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridTextBoxColumn lotsLot_Name;
        private System.Windows.Forms.DataGridTextBoxColumn tbcCandidate_Name;
        private System.Data.DataTable Lot;
        private System.Data.DataTable Lot_Pos;
        private System.Data.DataTable Lot_Pos_Prop;
        private System.Data.DataTable Offer_Pos;
        private System.Data.DataTable Offer_Pos_Prop;
        private System.Data.DataTable PropertiesList;
        private System.Data.DataTable Properties_Enum;
        private System.Windows.Forms.ComboBox cbSelectValueFromDropList;
        private System.Windows.Forms.Button btnChangeProp;
        private System.Windows.Forms.Button btnLotCompareMass;
        private System.Windows.Forms.Button btnLotCompare;
        private System.Data.DataColumn peProp_ID;
        private System.Data.DataColumn peEnum_Value;
        private System.Data.DataColumn peEnum_Seq;
        private System.Windows.Forms.DataGridTextBoxColumn tbcNode_Name;
        private System.Windows.Forms.DataGridTextBoxColumn tbcNom_Name;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem miSaveChanges;
        private System.Windows.Forms.MenuItem miRefresh;
        private System.Windows.Forms.MenuItem miCloseForm;
        private System.Windows.Forms.MenuItem smLotCompare;
        private System.Windows.Forms.MenuItem smLotUndoCompare;
        private System.Windows.Forms.MenuItem miLotCompare;
        private System.Windows.Forms.MenuItem miLotCompareMass;
        private System.Windows.Forms.MenuItem miLotUndoCompare;
        private System.Windows.Forms.MenuItem miLotUndoCompareMass;
        private System.Windows.Forms.MainMenu mmOfferReduce;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.ContextMenu cmOfferReduce;
        private System.Windows.Forms.MenuItem cmiOfferToLotReduce;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.DataGridTextBoxColumn lotsLot_Numer;
        private System.Windows.Forms.Button btnSearchAndReplace;
        private System.Windows.Forms.DataGridTextBoxColumn tbcPrice;
        private System.Windows.Forms.DataGridTextBoxColumn tbcQuantity;
        private System.Windows.Forms.Button btnFiltersAndSorting;
        private System.Windows.Forms.MenuItem mmiEdit;
        private System.Windows.Forms.MenuItem miSearchAndReplace;
        private System.Windows.Forms.MenuItem miFiltersAndSorting;
        private DataGridTextBoxColumn tbcLot_Numer;
        private System.Windows.Forms.MenuItem mmiAction;
        private System.Windows.Forms.MenuItem mmiViews;
        private System.Windows.Forms.MenuItem miDistQuantity;
        private System.Windows.Forms.MenuItem miDistProperties;
        private System.Windows.Forms.MenuItem miDistPrice;
        private System.Data.DataTable Offer_Result;
        private System.Data.DataColumn Id_Rezult;
        private System.Data.DataColumn ResulrName;
        private System.Data.DataColumn NoteReq;
        private System.Data.DataTable Offer;
        private System.Data.DataTable Differences;
        private System.Data.DataColumn dcOffer_Id;
        private System.Data.DataColumn dcOffer_Pos_Id;
        private System.Data.DataColumn dcLot_Id;
        private System.Data.DataColumn dcLot_Pos_Id;
        private System.Data.DataColumn dcCandidate_Name;
        private System.Data.DataColumn dcPrice;
        private System.Data.DataColumn dcQuantity;
        private System.Data.DataColumn dcDistortionType;
        private System.Data.DataColumn dcLot_Numer;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem miViewWithOutDistortion;
        private System.Data.DataColumn dcNode_Name;
        private System.Data.DataColumn dcLot_Name;
        private System.Windows.Forms.Panel pnlMainMenu;
        private System.Windows.Forms.Splitter splitter2;
        private System.Windows.Forms.Panel pnlDifferences;
        private System.Windows.Forms.Panel pnlLotView;
        private System.Windows.Forms.CheckBox chbAllLotsView;
        private System.Data.DataColumn dcLotPrice;
        private System.Data.DataColumn dcLotQuantity;
        private System.Windows.Forms.Button btnCompare;
        private System.Windows.Forms.DataGridTextBoxColumn tbcLot_Name;

        /// <summary>
        /// Builds the column styles that refer to tables and grids created in InitializeComponent,
        /// adds them with the two row filters to dgReduceOffer, then loads data at once, so the
        /// server call runs before the form is shown.
        /// </summary>
        public OfferReduceForm(int comp_id) {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Stored before the refresh at the end, because btnRefresh_Click passes this id to the
            // server.
            crrCompId = comp_id;

            // tbcNom_Name
            // 
            this.tbcNom_Name = new DataGridTextBoxColumn();
            this.tbcNom_Name.Format = "";
            this.tbcNom_Name.FormatInfo = null;
            this.tbcNom_Name.HeaderText = "Товарная позиция";
            this.tbcNom_Name.MappingName = "Nom_Name";
            this.tbcNom_Name.NullText = "(отсутствует)";
            // The item name stays editable in the grid; EnterChangesInDataSet copies it to
            // Offer_Pos.Nom_Name on save.
            this.tbcNom_Name.ReadOnly = false;
            this.tbcNom_Name.Width = 110;

            // 
            // tbcNode_Name
            // 
            this.tbcNode_Name = new DataGridTextBoxColumn();
            this.tbcNode_Name.Format = "";
            this.tbcNode_Name.FormatInfo = null;
            this.tbcNode_Name.HeaderText = "Товарная позиция (по классификатору)";
            this.tbcNode_Name.MappingName = "Node_Name";
            this.tbcNode_Name.NullText = "(отсутствует)";
            // Node_Name comes from the lot position and its Differences column is read-only as
            // well, so it is shown for comparison only.
            this.tbcNode_Name.ReadOnly = true;
            this.tbcNode_Name.Width = 110;
            // 
            // tbcOffer_Result_Text
            // 
            this.tbcOffer_Result_Text = new Velvotra.Controls.DependDGTBColumn();
            this.tbcOffer_Result_Text.Format = "";
            this.tbcOffer_Result_Text.FormatInfo = null;
            this.tbcOffer_Result_Text.HeaderText = "Отклонение предложения";
            // The grid shows the verdict name held in Offer_RG3_Result_Text, while the numeric
            // verdict id sits in the separate Offer_RG3_Result column named by ValueColumnTarget
            // below.
            this.tbcOffer_Result_Text.MappingName = "Offer_RG3_Result_Text";
            this.tbcOffer_Result_Text.NullText = "(отсутствует)";
            // Read-only in the grid; as a DependDGTBColumn it enables the drop-down group, whose
            // button is the way to change it.
            this.tbcOffer_Result_Text.ReadOnly = true;
            this.tbcOffer_Result_Text.Width = 150;
            //
            this.tbcOffer_Result_Text.DependFlag = true;
            // Set after InitializeComponent because the tables referenced here are created there.
            this.tbcOffer_Result_Text.DependDataSource = this.dsReduceOffer.Tables["Offer_Result"];
            // ResultName and Id_Result are the display and value columns of Offer_Result, whose
            // schema InitializeComponent defines.
            this.tbcOffer_Result_Text.DisplayColumnName = "ResultName";
            this.tbcOffer_Result_Text.ValueColumnName = "Id_Result";
            this.tbcOffer_Result_Text.PrimaryKey = "Offer_Id";
            this.tbcOffer_Result_Text.ValueColumnTarget = "Offer_RG3_Result";
            //этот метод применяется для правильного отображения содержимого ячейки источника. если этого  методы не будет, то отображение будет
            //скидочного Типа отклонения, а не его заначения. более подробно об это в описании метода
            this.tbcOffer_Result_Text.ParentTableChange(this.Offer, "Offer_Id", "RG3_Rezult");

            // tbcOffer_RG3_Comment
            // 
            this.tbcOffer_RG3_Comment = new DataGridTextBoxColumn();
            this.tbcOffer_RG3_Comment.Format = "";
            this.tbcOffer_RG3_Comment.FormatInfo = null;
            this.tbcOffer_RG3_Comment.HeaderText = "Отклонение предложения (комментарий)";
            this.tbcOffer_RG3_Comment.MappingName = "Offer_RG3_Comment";
            this.tbcOffer_RG3_Comment.NullText = "(отсутствует)";
            // Editable and string-typed, so the multiline box can edit it; on save its value goes
            // to Offer.Rezume.
            this.tbcOffer_RG3_Comment.Width = 150;
            // 
            // tbcLot_Result_Text
            // 
            this.tbcLot_Result_Text = new Velvotra.Controls.DependDGTBColumn();
            this.tbcLot_Result_Text.Format = "";
            this.tbcLot_Result_Text.FormatInfo = null;
            this.tbcLot_Result_Text.HeaderText = "Отклонение лота";
            this.tbcLot_Result_Text.MappingName = "Lot_RG3_Result_Text";
            this.tbcLot_Result_Text.NullText = "(отсутствует)";
            this.tbcLot_Result_Text.ReadOnly = true;
            this.tbcLot_Result_Text.Width = 150;

            this.tbcLot_Result_Text.DependFlag = true;
            // Lot_Result, unlike Offer_Result, has no columns defined in InitializeComponent and
            // gets them only from the server data merged on refresh.
            this.tbcLot_Result_Text.DependDataSource = this.Lot_Result;
            this.tbcLot_Result_Text.DisplayColumnName = "ResultName";
            this.tbcLot_Result_Text.ValueColumnName = "id_Result";
            this.tbcLot_Result_Text.PrimaryKey = "Lot_Id";
            this.tbcLot_Result_Text.ValueColumnTarget = "Lot_RG3_Result";
            // Mirrors the offer verdict column, this time against the Lot table and its RG3_Rezult
            // column.
            this.tbcLot_Result_Text.ParentTableChange(this.Lot, "Lot_Id", "RG3_Rezult");

            // 
            // tbcLot_RG3_Comment
            // 
            this.tbcLot_RG3_Comment = new DataGridTextBoxColumn();
            this.tbcLot_RG3_Comment.Format = "";
            this.tbcLot_RG3_Comment.FormatInfo = null;
            this.tbcLot_RG3_Comment.HeaderText = "Отклонение лота (комментарий)";
            this.tbcLot_RG3_Comment.MappingName = "Lot_RG3_Comment";
            this.tbcLot_RG3_Comment.NullText = "(отсутствует)";
            // On save this comment is written to Lot.Rezume, which is why SaveChanges also sends
            // changed Lot rows.
            this.tbcLot_RG3_Comment.Width = 150;

            //DataGridTableStyle
            //
            this.dgtsReduceOffer = new Velvotra.Controls.DataGridTableStyleWithFilter();
            // Sorting is switched off both here and on the grid itself.
            this.dgtsReduceOffer.AllowSorting = false;
            this.dgtsReduceOffer.DataGrid = this.dgReduceOffer;
            // The mapping must equal the Differences table name. dgReduceOffer_CurrentCellChanged
            // and btnChangeProp_Click look this style up by that name.
            this.dgtsReduceOffer.MappingName = this.Differences.TableName;
            // Fixed columns in display order; ChangeGridTableStyle appends the two columns per
            // property after them on the first refresh.
            this.dgtsReduceOffer.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
                                                                                                               this.tbcLot_Numer,
                                                                                                               this.tbcLot_Name,
                                                                                                               this.tbcCandidate_Name,
                                                                                                               this.tbcNode_Name,
                                                                                                               this.tbcNom_Name,
                                                                                                               this.tbcPrice,
                                                                                                               this.tbcLotPrice,
                                                                                                               this.tbcOffer_Result_Text,
                                                                                                               this.tbcOffer_RG3_Comment,
                                                                                                               this.tbcLot_Result_Text,                                                    
                                                                                                               this.tbcLot_RG3_Comment,
                                                                                                               this.tbcQuantity,
                                                                                                               this.tbcLotQuantity});

            //
            this.dgReduceOffer.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {this.dgtsReduceOffer});
            // Enabled from the start with lot id 0. dgReduceLot_CurrentCellChanged replaces the
            // value with the selected lot's id.
            this.dgtsReduceOffer.AddFilter(true,"Lot_Id",FilterType.DataColumnValue,"Lot_Id",typeof(int),"=","0",0);
            // Disabled at first. When enabled, it hides rows whose DistortionType is null, that
            // is, rows without differences.
            this.dgtsReduceOffer.AddFilter(false,"ViewWithOutDistortion",FilterType.DataColumnValue,"DistortionType",null,"IS NOT","NULL",0);
            //
           
            //обновление
            this.btnRefresh_Click(null, null);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private System.Windows.Forms.StatusBar stsbProgress;
        private System.Windows.Forms.StatusBarPanel stbpStatic;
        private System.Windows.Forms.StatusBarPanel stbpDynamicStatus;
        private System.Windows.Forms.ProgressBar prbEnterChanges;
        private System.Windows.Forms.DataGridTextBoxColumn lotsResultName;
        private System.Windows.Forms.Button btnDataGridCntrl;
        private System.Windows.Forms.GroupBox grpbSelectDropList;
        private System.Windows.Forms.DataGridTextBoxColumn tbcResultName;
        private System.Windows.Forms.DataGridTextBoxColumn tbcLotPrice;
        private System.Windows.Forms.DataGridTextBoxColumn tbcLotQuantity;
        private System.Windows.Forms.Panel pnlProgressBar;
        private System.Data.DataTable Lot_Result;
        private System.Data.DataColumn dcOffer_RG3_Result_Text;
        private System.Data.DataColumn dcOffer_RG3_Result;
        private System.Data.DataColumn dcOffer_RG3_Comment;
        private System.Data.DataColumn dcLot_RG3_Result;
        private System.Data.DataColumn dcLot_RG3_Result_Text;
        private System.Data.DataColumn dcLot_RG3_Comment;
        private System.Data.DataTable Lot_Status;
        private System.Data.DataColumn dcNom_Name;
        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OfferReduceForm));
            this.dgReduceOffer = new System.Windows.Forms.DataGrid();
            this.dvReduceOffer = new System.Data.DataView();
            this.Differences = new System.Data.DataTable();
            this.dcOffer_Id = new System.Data.DataColumn();
            this.dcOffer_Pos_Id = new System.Data.DataColumn();
            this.dcLot_Id = new System.Data.DataColumn();
            this.dcLot_Pos_Id = new System.Data.DataColumn();
            this.dcLot_Numer = new System.Data.DataColumn();
            this.dcLot_Name = new System.Data.DataColumn();
            this.dcNode_Name = new System.Data.DataColumn();
            this.dcCandidate_Name = new System.Data.DataColumn();
            this.dcPrice = new System.Data.DataColumn();
            this.dcLotPrice = new System.Data.DataColumn();
            this.dcQuantity = new System.Data.DataColumn();
            this.dcLotQuantity = new System.Data.DataColumn();
            this.dcOffer_RG3_Result = new System.Data.DataColumn();
            this.dcOffer_RG3_Result_Text = new System.Data.DataColumn();
            this.dcOffer_RG3_Comment = new System.Data.DataColumn();
            this.dcLot_RG3_Result = new System.Data.DataColumn();
            this.dcLot_RG3_Result_Text = new System.Data.DataColumn();
            this.dcLot_RG3_Comment = new System.Data.DataColumn();
            this.dcDistortionType = new System.Data.DataColumn();
            this.dcNom_Name = new System.Data.DataColumn();
            this.tbcLot_Numer = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcLot_Name = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcCandidate_Name = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcPrice = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcLotPrice = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcQuantity = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcLotQuantity = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcResultName = new System.Windows.Forms.DataGridTextBoxColumn();
            this.Offer_Pos = new System.Data.DataTable();
            this.dsReduceOffer = new System.Data.DataSet();
            this.Lot = new System.Data.DataTable();
            this.Lot_Pos = new System.Data.DataTable();
            this.Lot_Pos_Prop = new System.Data.DataTable();
            this.Offer = new System.Data.DataTable();
            this.Offer_Pos_Prop = new System.Data.DataTable();
            this.PropertiesList = new System.Data.DataTable();
            this.Properties_Enum = new System.Data.DataTable();
            this.peProp_ID = new System.Data.DataColumn();
            this.peEnum_Value = new System.Data.DataColumn();
            this.peEnum_Seq = new System.Data.DataColumn();
            this.Offer_Result = new System.Data.DataTable();
            this.Id_Rezult = new System.Data.DataColumn();
            this.ResulrName = new System.Data.DataColumn();
            this.NoteReq = new System.Data.DataColumn();
            this.Lot_Status = new System.Data.DataTable();
            this.Lot_Result = new System.Data.DataTable();
            this.btnSaveChanges = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnChangeProp = new System.Windows.Forms.Button();
            this.btnLotCompareMass = new System.Windows.Forms.Button();
            this.btnLotCompare = new System.Windows.Forms.Button();
            this.btnSearchAndReplace = new System.Windows.Forms.Button();
            this.btnFiltersAndSorting = new System.Windows.Forms.Button();
            this.stsbProgress = new System.Windows.Forms.StatusBar();
            this.stbpStatic = new System.Windows.Forms.StatusBarPanel();
            this.stbpDynamicStatus = new System.Windows.Forms.StatusBarPanel();
            this.btnDataGridCntrl = new System.Windows.Forms.Button();
            this.dvUnitChange = new System.Data.DataView();
            this.tbChangeMultiline = new System.Windows.Forms.TextBox();
            this.grpbChangeMultiline = new System.Windows.Forms.GroupBox();
            this.dgReduceLot = new System.Windows.Forms.DataGrid();
            this.dvLotsReduce = new System.Data.DataView();
            this.dgtsLots = new System.Windows.Forms.DataGridTableStyle();
            this.lotsLot_Numer = new System.Windows.Forms.DataGridTextBoxColumn();
            this.lotsLot_Name = new System.Windows.Forms.DataGridTextBoxColumn();
            this.lotsResultName = new System.Windows.Forms.DataGridTextBoxColumn();
            this.grpbSelectDropList = new System.Windows.Forms.GroupBox();
            this.cbSelectValueFromDropList = new System.Windows.Forms.ComboBox();
            this.mmOfferReduce = new System.Windows.Forms.MainMenu(this.components);
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miSaveChanges = new System.Windows.Forms.MenuItem();
            this.miRefresh = new System.Windows.Forms.MenuItem();
            this.miCloseForm = new System.Windows.Forms.MenuItem();
            this.mmiEdit = new System.Windows.Forms.MenuItem();
            this.miSearchAndReplace = new System.Windows.Forms.MenuItem();
            this.miFiltersAndSorting = new System.Windows.Forms.MenuItem();
            this.mmiViews = new System.Windows.Forms.MenuItem();
            this.miDistProperties = new System.Windows.Forms.MenuItem();
            this.miDistPrice = new System.Windows.Forms.MenuItem();
            this.miDistQuantity = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.miViewWithOutDistortion = new System.Windows.Forms.MenuItem();
            this.mmiAction = new System.Windows.Forms.MenuItem();
            this.smLotCompare = new System.Windows.Forms.MenuItem();
            this.miLotCompare = new System.Windows.Forms.MenuItem();
            this.miLotCompareMass = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.smLotUndoCompare = new System.Windows.Forms.MenuItem();
            this.miLotUndoCompare = new System.Windows.Forms.MenuItem();
            this.miLotUndoCompareMass = new System.Windows.Forms.MenuItem();
            this.cmOfferReduce = new System.Windows.Forms.ContextMenu();
            this.cmiOfferToLotReduce = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.chbAllLotsView = new System.Windows.Forms.CheckBox();
            this.pnlMainMenu = new System.Windows.Forms.Panel();
            this.btnCompare = new System.Windows.Forms.Button();
            this.pnlLotView = new System.Windows.Forms.Panel();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.pnlDifferences = new System.Windows.Forms.Panel();
            this.pnlProgressBar = new System.Windows.Forms.Panel();
            this.prbEnterChanges = new System.Windows.Forms.ProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.dgReduceOffer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvReduceOffer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Differences)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Offer_Pos)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsReduceOffer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Lot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Lot_Pos)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Lot_Pos_Prop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Offer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Offer_Pos_Prop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PropertiesList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Properties_Enum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Offer_Result)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Lot_Status)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Lot_Result)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stbpStatic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stbpDynamicStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvUnitChange)).BeginInit();
            this.grpbChangeMultiline.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgReduceLot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvLotsReduce)).BeginInit();
            this.grpbSelectDropList.SuspendLayout();
            this.pnlMainMenu.SuspendLayout();
            this.pnlLotView.SuspendLayout();
            this.pnlDifferences.SuspendLayout();
            this.pnlProgressBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgReduceOffer
            // 
            this.dgReduceOffer.AllowNavigation = false;
            this.dgReduceOffer.AllowSorting = false;
            this.dgReduceOffer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right));
            this.dgReduceOffer.CaptionText = "Список предложений";
            this.dgReduceOffer.DataMember = "";
            this.dgReduceOffer.DataSource = this.dvReduceOffer;
            this.dgReduceOffer.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgReduceOffer.Location = new System.Drawing.Point(8, 111);
            this.dgReduceOffer.Name = "dgReduceOffer";
            this.dgReduceOffer.Size = new System.Drawing.Size(496, 368);
            this.dgReduceOffer.TabIndex = 3;
            this.dgReduceOffer.CurrentCellChanged += new System.EventHandler(this.dgReduceOffer_CurrentCellChanged);
            // 
            // dvReduceOffer
            // 
            this.dvReduceOffer.AllowDelete = false;
            this.dvReduceOffer.AllowNew = false;
            this.dvReduceOffer.Table = this.Differences;
            // 
            // Differences
            // 
            this.Differences.Columns.AddRange(new System.Data.DataColumn[] {
                                                                               this.dcOffer_Id,
                                                                               this.dcOffer_Pos_Id,
                                                                               this.dcLot_Id,
                                                                               this.dcLot_Pos_Id,
                                                                               this.dcLot_Numer,
                                                                               this.dcLot_Name,
                                                                               this.dcNode_Name,
                                                                               this.dcCandidate_Name,
                                                                               this.dcPrice,
                                                                               this.dcLotPrice,
                                                                               this.dcQuantity,
                                                                               this.dcLotQuantity,
                                                                               this.dcOffer_RG3_Result,
                                                                               this.dcOffer_RG3_Result_Text,
                                                                               this.dcOffer_RG3_Comment,
                                                                               this.dcLot_RG3_Result,
                                                                               this.dcLot_RG3_Result_Text,
                                                                               this.dcLot_RG3_Comment,
                                                                               this.dcDistortionType,
                                                                               this.dcNom_Name});
            this.Differences.TableName = "Differences";
            // 
            // dcOffer_Id
            // 
            this.dcOffer_Id.ColumnName = "Offer_Id";
            this.dcOffer_Id.DataType = typeof(int);
            // 
            // dcOffer_Pos_Id
            // 
            this.dcOffer_Pos_Id.ColumnName = "Offer_Pos_Id";
            this.dcOffer_Pos_Id.DataType = typeof(int);
            // 
            // dcLot_Id
            // 
            this.dcLot_Id.ColumnName = "Lot_Id";
            this.dcLot_Id.DataType = typeof(int);
            // 
            // dcLot_Pos_Id
            // 
            this.dcLot_Pos_Id.ColumnName = "Lot_Pos_Id";
            this.dcLot_Pos_Id.DataType = typeof(int);
            // 
            // dcLot_Numer
            // 
            this.dcLot_Numer.ColumnName = "Lot_Numer";
            this.dcLot_Numer.DataType = typeof(int);
            this.dcLot_Numer.ReadOnly = true;
            // 
            // dcLot_Name
            // 
            this.dcLot_Name.ColumnName = "Lot_Name";
            this.dcLot_Name.ReadOnly = true;
            // 
            // dcNode_Name
            // 
            this.dcNode_Name.ColumnName = "Node_Name";
            this.dcNode_Name.ReadOnly = true;
            // 
            // dcCandidate_Name
            // 
            this.dcCandidate_Name.ColumnName = "Candidate_Name";
            this.dcCandidate_Name.ReadOnly = true;
            // 
            // dcPrice
            // 
            this.dcPrice.ColumnName = "Price";
            this.dcPrice.DataType = typeof(decimal);
            // 
            // dcLotPrice
            // 
            this.dcLotPrice.ColumnName = "LotPrice";
            this.dcLotPrice.DataType = typeof(decimal);
            this.dcLotPrice.ReadOnly = true;
            // 
            // dcQuantity
            // 
            this.dcQuantity.ColumnName = "Quantity";
            this.dcQuantity.DataType = typeof(decimal);
            // 
            // dcLotQuantity
            // 
            this.dcLotQuantity.ColumnName = "LotQuantity";
            this.dcLotQuantity.DataType = typeof(decimal);
            this.dcLotQuantity.ReadOnly = true;
            // 
            // dcOffer_RG3_Result
            // 
            this.dcOffer_RG3_Result.ColumnName = "Offer_RG3_Result";
            this.dcOffer_RG3_Result.DataType = typeof(int);
            // 
            // dcOffer_RG3_Result_Text
            // 
            this.dcOffer_RG3_Result_Text.ColumnName = "Offer_RG3_Result_Text";
            // 
            // dcOffer_RG3_Comment
            // 
            this.dcOffer_RG3_Comment.ColumnName = "Offer_RG3_Comment";
            // 
            // dcLot_RG3_Result
            // 
            this.dcLot_RG3_Result.ColumnName = "Lot_RG3_Result";
            this.dcLot_RG3_Result.DataType = typeof(int);
            // 
            // dcLot_RG3_Result_Text
            // 
            this.dcLot_RG3_Result_Text.ColumnName = "Lot_RG3_Result_Text";
            // 
            // dcLot_RG3_Comment
            // 
            this.dcLot_RG3_Comment.ColumnName = "Lot_RG3_Comment";
            // 
            // dcDistortionType
            // 
            this.dcDistortionType.ColumnName = "DistortionType";
            // 
            // dcNom_Name
            // 
            this.dcNom_Name.ColumnName = "Nom_Name";
            // 
            // tbcLot_Numer
            // 
            this.tbcLot_Numer.Format = "";
            this.tbcLot_Numer.FormatInfo = null;
            this.tbcLot_Numer.HeaderText = "№ лота";
            this.tbcLot_Numer.MappingName = "Lot_Numer";
            this.tbcLot_Numer.NullText = "(отсутствует)";
            this.tbcLot_Numer.ReadOnly = true;
            this.tbcLot_Numer.Width = 75;
            // 
            // tbcLot_Name
            // 
            this.tbcLot_Name.Format = "";
            this.tbcLot_Name.FormatInfo = null;
            this.tbcLot_Name.HeaderText = "Наименование лота";
            this.tbcLot_Name.MappingName = "Lot_Name";
            this.tbcLot_Name.NullText = "(отсутствует)";
            this.tbcLot_Name.ReadOnly = true;
            this.tbcLot_Name.Width = 150;
            // 
            // tbcCandidate_Name
            // 
            this.tbcCandidate_Name.Format = "";
            this.tbcCandidate_Name.FormatInfo = null;
            this.tbcCandidate_Name.HeaderText = "Соискатель";
            this.tbcCandidate_Name.MappingName = "Candidate_Name";
            this.tbcCandidate_Name.NullText = "(отсутствует)";
            this.tbcCandidate_Name.ReadOnly = true;
            this.tbcCandidate_Name.Width = 150;
            // 
            // tbcPrice
            // 
            this.tbcPrice.Format = "";
            this.tbcPrice.FormatInfo = null;
            this.tbcPrice.HeaderText = "Цена (предложенная)";
            this.tbcPrice.MappingName = "Price";
            this.tbcPrice.NullText = "(отсутствует)";
            this.tbcPrice.Width = 75;
            // 
            // tbcLotPrice
            // 
            this.tbcLotPrice.Format = "";
            this.tbcLotPrice.FormatInfo = null;
            this.tbcLotPrice.HeaderText = "Цена (по лоту)";
            this.tbcLotPrice.MappingName = "LotPrice";
            this.tbcLotPrice.NullText = "(отсутствует)";
            this.tbcLotPrice.ReadOnly = true;
            this.tbcLotPrice.Width = 75;
            // 
            // tbcQuantity
            // 
            this.tbcQuantity.Format = "";
            this.tbcQuantity.FormatInfo = null;
            this.tbcQuantity.HeaderText = "Количество (предложенное)";
            this.tbcQuantity.MappingName = "Quantity";
            this.tbcQuantity.NullText = "(отсутствует)";
            this.tbcQuantity.Width = 75;
            // 
            // tbcLotQuantity
            // 
            this.tbcLotQuantity.Format = "";
            this.tbcLotQuantity.FormatInfo = null;
            this.tbcLotQuantity.HeaderText = "Количество (по лоту)";
            this.tbcLotQuantity.MappingName = "LotQuantity";
            this.tbcLotQuantity.NullText = "(отсутствует)";
            this.tbcLotQuantity.ReadOnly = true;
            this.tbcLotQuantity.Width = 75;
            // 
            // tbcResultName
            // 
            this.tbcResultName.Format = "";
            this.tbcResultName.FormatInfo = null;
            this.tbcResultName.HeaderText = "Статус позиции";
            this.tbcResultName.MappingName = "ResultName";
            this.tbcResultName.NullText = "(отсутствует)";
            this.tbcResultName.ReadOnly = true;
            this.tbcResultName.Width = 150;
            // 
            // Offer_Pos
            // 
            this.Offer_Pos.TableName = "Offer_Pos";
            // 
            // dsReduceOffer
            // 
            this.dsReduceOffer.DataSetName = "OrderRudece";
            this.dsReduceOffer.Locale = new System.Globalization.CultureInfo("ru-RU");
            this.dsReduceOffer.Tables.AddRange(new System.Data.DataTable[] {
                                                                               this.Lot,
                                                                               this.Lot_Pos,
                                                                               this.Lot_Pos_Prop,
                                                                               this.Offer,
                                                                               this.Offer_Pos,
                                                                               this.Offer_Pos_Prop,
                                                                               this.PropertiesList,
                                                                               this.Properties_Enum,
                                                                               this.Offer_Result,
                                                                               this.Lot_Status,
                                                                               this.Lot_Result,
                                                                               this.Differences});
            // 
            // Lot
            // 
            this.Lot.TableName = "Lot";
            // 
            // Lot_Pos
            // 
            this.Lot_Pos.TableName = "Lot_Pos";
            // 
            // Lot_Pos_Prop
            // 
            this.Lot_Pos_Prop.TableName = "Lot_Pos_Prop";
            // 
            // Offer
            // 
            this.Offer.TableName = "Offer";
            // 
            // Offer_Pos_Prop
            // 
            this.Offer_Pos_Prop.TableName = "Offer_Pos_Prop";
            // 
            // PropertiesList
            // 
            this.PropertiesList.TableName = "PropertiesList";
            // 
            // Properties_Enum
            // 
            this.Properties_Enum.Columns.AddRange(new System.Data.DataColumn[] {
                                                                                   this.peProp_ID,
                                                                                   this.peEnum_Value,
                                                                                   this.peEnum_Seq});
            this.Properties_Enum.TableName = "Properties_Enum";
            // 
            // peProp_ID
            // 
            this.peProp_ID.ColumnName = "Prop_ID";
            this.peProp_ID.DataType = typeof(int);
            // 
            // peEnum_Value
            // 
            this.peEnum_Value.ColumnName = "Enum_Value";
            // 
            // peEnum_Seq
            // 
            this.peEnum_Seq.ColumnName = "Enum_Seq";
            this.peEnum_Seq.DataType = typeof(int);
            // 
            // Offer_Result
            // 
            this.Offer_Result.Columns.AddRange(new System.Data.DataColumn[] {
                                                                                this.Id_Rezult,
                                                                                this.ResulrName,
                                                                                this.NoteReq});
            this.Offer_Result.TableName = "Offer_Result";
            // 
            // Id_Rezult
            // 
            this.Id_Rezult.ColumnName = "Id_Result";
            this.Id_Rezult.DataType = typeof(int);
            // 
            // ResulrName
            // 
            this.ResulrName.ColumnName = "ResultName";
            // 
            // NoteReq
            // 
            this.NoteReq.ColumnName = "NoteReq";
            this.NoteReq.DataType = typeof(bool);
            // 
            // Lot_Status
            // 
            this.Lot_Status.TableName = "Lot_Status";
            // 
            // Lot_Result
            // 
            this.Lot_Result.TableName = "Lot_Result";
            // 
            // btnSaveChanges
            // 
            this.btnSaveChanges.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveChanges.ForeColor = System.Drawing.SystemColors.Control;
            this.btnSaveChanges.Image = ((System.Drawing.Image)(resources.GetObject("btnSaveChanges.Image")));
            this.btnSaveChanges.Location = new System.Drawing.Point(8, 7);
            this.btnSaveChanges.Name = "btnSaveChanges";
            this.btnSaveChanges.Size = new System.Drawing.Size(27, 27);
            this.btnSaveChanges.TabIndex = 0;
            this.toolTip.SetToolTip(this.btnSaveChanges, "Сохранить изменения");
            this.btnSaveChanges.Click += new System.EventHandler(this.btnSaveChanges_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRefresh.ForeColor = System.Drawing.SystemColors.Control;
            this.btnRefresh.Image = ((System.Drawing.Image)(resources.GetObject("btnRefresh.Image")));
            this.btnRefresh.Location = new System.Drawing.Point(40, 7);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(27, 27);
            this.btnRefresh.TabIndex = 1;
            this.toolTip.SetToolTip(this.btnRefresh, "Обновить данные");
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnChangeProp
            // 
            this.btnChangeProp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChangeProp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChangeProp.ForeColor = System.Drawing.SystemColors.Control;
            this.btnChangeProp.Image = ((System.Drawing.Image)(resources.GetObject("btnChangeProp.Image")));
            this.btnChangeProp.Location = new System.Drawing.Point(176, 6);
            this.btnChangeProp.Name = "btnChangeProp";
            this.btnChangeProp.Size = new System.Drawing.Size(27, 27);
            this.btnChangeProp.TabIndex = 1;
            this.toolTip.SetToolTip(this.btnChangeProp, "Изменить в текущей строке");
            this.btnChangeProp.Click += new System.EventHandler(this.btnChangeProp_Click);
            // 
            // btnLotCompareMass
            // 
            this.btnLotCompareMass.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLotCompareMass.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLotCompareMass.ForeColor = System.Drawing.SystemColors.Control;
            this.btnLotCompareMass.Image = ((System.Drawing.Image)(resources.GetObject("btnLotCompareMass.Image")));
            this.btnLotCompareMass.Location = new System.Drawing.Point(544, 7);
            this.btnLotCompareMass.Name = "btnLotCompareMass";
            this.btnLotCompareMass.Size = new System.Drawing.Size(32, 33);
            this.btnLotCompareMass.TabIndex = 7;
            this.toolTip.SetToolTip(this.btnLotCompareMass, "Привести свойства всех отображаемых позиций предложения в соотвествие с позицией " +
                "лота");
            this.btnLotCompareMass.Click += new System.EventHandler(this.btnLotCompareMass_Click);
            // 
            // btnLotCompare
            // 
            this.btnLotCompare.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLotCompare.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLotCompare.ForeColor = System.Drawing.SystemColors.Control;
            this.btnLotCompare.Image = ((System.Drawing.Image)(resources.GetObject("btnLotCompare.Image")));
            this.btnLotCompare.Location = new System.Drawing.Point(504, 7);
            this.btnLotCompare.Name = "btnLotCompare";
            this.btnLotCompare.Size = new System.Drawing.Size(32, 32);
            this.btnLotCompare.TabIndex = 6;
            this.toolTip.SetToolTip(this.btnLotCompare, "Привести свойства позиции предложения в соотвествие с позицией лота");
            this.btnLotCompare.Click += new System.EventHandler(this.btnLotCompare_Click);
            // 
            // btnSearchAndReplace
            // 
            this.btnSearchAndReplace.Enabled = false;
            this.btnSearchAndReplace.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSearchAndReplace.ForeColor = System.Drawing.SystemColors.Control;
            this.btnSearchAndReplace.Image = ((System.Drawing.Image)(resources.GetObject("btnSearchAndReplace.Image")));
            this.btnSearchAndReplace.Location = new System.Drawing.Point(104, 7);
            this.btnSearchAndReplace.Name = "btnSearchAndReplace";
            this.btnSearchAndReplace.Size = new System.Drawing.Size(32, 33);
            this.btnSearchAndReplace.TabIndex = 2;
            this.toolTip.SetToolTip(this.btnSearchAndReplace, "Поиск и замена");
            this.btnSearchAndReplace.Click += new System.EventHandler(this.btnSearchAndReplace_Click);
            // 
            // btnFiltersAndSorting
            // 
            this.btnFiltersAndSorting.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFiltersAndSorting.ForeColor = System.Drawing.SystemColors.Control;
            this.btnFiltersAndSorting.Image = ((System.Drawing.Image)(resources.GetObject("btnFiltersAndSorting.Image")));
            this.btnFiltersAndSorting.Location = new System.Drawing.Point(144, 7);
            this.btnFiltersAndSorting.Name = "btnFiltersAndSorting";
            this.btnFiltersAndSorting.Size = new System.Drawing.Size(32, 33);
            this.btnFiltersAndSorting.TabIndex = 3;
            this.toolTip.SetToolTip(this.btnFiltersAndSorting, "Фильтры и сортировка");
            this.btnFiltersAndSorting.Click += new System.EventHandler(this.btnFiltersAndSorting_Click);
            // 
            // stsbProgress
            // 
            this.stsbProgress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.stsbProgress.Location = new System.Drawing.Point(0, 0);
            this.stsbProgress.Name = "stsbProgress";
            this.stsbProgress.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
                                                                                            this.stbpStatic,
                                                                                            this.stbpDynamicStatus});
            this.stsbProgress.ShowPanels = true;
            this.stsbProgress.Size = new System.Drawing.Size(507, 21);
            this.stsbProgress.TabIndex = 1;
            this.stsbProgress.Text = "stsbProgress";
            this.toolTip.SetToolTip(this.stsbProgress, "панель статуса. Двойной щелчок скроет эту панель.");
            // 
            // stbpStatic
            // 
            this.stbpStatic.Name = "stbpStatic";
            this.stbpStatic.Text = "Состояние:";
            this.stbpStatic.Width = 75;
            // 
            // stbpDynamicStatus
            // 
            this.stbpDynamicStatus.Name = "stbpDynamicStatus";
            this.stbpDynamicStatus.Text = "Готово";
            this.stbpDynamicStatus.Width = 500;
            // 
            // btnDataGridCntrl
            // 
            this.btnDataGridCntrl.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDataGridCntrl.ForeColor = System.Drawing.SystemColors.Control;
            this.btnDataGridCntrl.Image = ((System.Drawing.Image)(resources.GetObject("btnDataGridCntrl.Image")));
            this.btnDataGridCntrl.Location = new System.Drawing.Point(208, 11);
            this.btnDataGridCntrl.Name = "btnDataGridCntrl";
            this.btnDataGridCntrl.Size = new System.Drawing.Size(27, 25);
            this.btnDataGridCntrl.TabIndex = 4;
            this.toolTip.SetToolTip(this.btnDataGridCntrl, "Настройка отображаемых столбцов");
            this.btnDataGridCntrl.Click += new System.EventHandler(this.btnDataGridCntrl_Click);
            // 
            // dvUnitChange
            // 
            this.dvUnitChange.AllowDelete = false;
            this.dvUnitChange.AllowEdit = false;
            this.dvUnitChange.AllowNew = false;
            this.dvUnitChange.Table = this.Properties_Enum;
            // 
            // tbChangeMultiline
            // 
            this.tbChangeMultiline.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbChangeMultiline.Location = new System.Drawing.Point(3, 16);
            this.tbChangeMultiline.MaxLength = 8190;
            this.tbChangeMultiline.Multiline = true;
            this.tbChangeMultiline.Name = "tbChangeMultiline";
            this.tbChangeMultiline.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbChangeMultiline.Size = new System.Drawing.Size(266, 78);
            this.tbChangeMultiline.TabIndex = 0;
            this.tbChangeMultiline.Leave += new System.EventHandler(this.tbChangeMultiline_Leave);
            // 
            // grpbChangeMultiline
            // 
            this.grpbChangeMultiline.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right));
            this.grpbChangeMultiline.Controls.Add(this.tbChangeMultiline);
            this.grpbChangeMultiline.Enabled = false;
            this.grpbChangeMultiline.Location = new System.Drawing.Point(8, 7);
            this.grpbChangeMultiline.Name = "grpbChangeMultiline";
            this.grpbChangeMultiline.Size = new System.Drawing.Size(272, 97);
            this.grpbChangeMultiline.TabIndex = 0;
            this.grpbChangeMultiline.TabStop = false;
            // 
            // dgReduceLot
            // 
            this.dgReduceLot.AllowNavigation = false;
            this.dgReduceLot.AllowSorting = false;
            this.dgReduceLot.CaptionText = "Список лотов по торгам";
            this.dgReduceLot.DataMember = "";
            this.dgReduceLot.DataSource = this.dvLotsReduce;
            this.dgReduceLot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgReduceLot.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgReduceLot.Location = new System.Drawing.Point(0, 0);
            this.dgReduceLot.Name = "dgReduceLot";
            this.dgReduceLot.ReadOnly = true;
            this.dgReduceLot.Size = new System.Drawing.Size(278, 522);
            this.dgReduceLot.TabIndex = 1;
            this.dgReduceLot.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
                                                                                                    this.dgtsLots});
            this.dgReduceLot.CurrentCellChanged += new System.EventHandler(this.dgReduceLot_CurrentCellChanged);
            // 
            // dvLotsReduce
            // 
            this.dvLotsReduce.AllowDelete = false;
            this.dvLotsReduce.AllowEdit = false;
            this.dvLotsReduce.AllowNew = false;
            this.dvLotsReduce.Table = this.Lot;
            // 
            // dgtsLots
            // 
            this.dgtsLots.DataGrid = this.dgReduceLot;
            this.dgtsLots.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
                                                                                                       this.lotsLot_Numer,
                                                                                                       this.lotsLot_Name,
                                                                                                       this.lotsResultName});
            this.dgtsLots.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgtsLots.MappingName = "Lot";
            // 
            // lotsLot_Numer
            // 
            this.lotsLot_Numer.Format = "";
            this.lotsLot_Numer.FormatInfo = null;
            this.lotsLot_Numer.HeaderText = "№ лота";
            this.lotsLot_Numer.MappingName = "Lot_Numer";
            this.lotsLot_Numer.NullText = "(отсутствует)";
            this.lotsLot_Numer.ReadOnly = true;
            this.lotsLot_Numer.Width = 75;
            // 
            // lotsLot_Name
            // 
            this.lotsLot_Name.Format = "";
            this.lotsLot_Name.FormatInfo = null;
            this.lotsLot_Name.HeaderText = "Наименование лота";
            this.lotsLot_Name.MappingName = "Lot_Name";
            this.lotsLot_Name.NullText = "(отсутствует)";
            this.lotsLot_Name.ReadOnly = true;
            this.lotsLot_Name.Width = 170;
            // 
            // lotsResultName
            // 
            this.lotsResultName.Format = "";
            this.lotsResultName.FormatInfo = null;
            this.lotsResultName.HeaderText = "Статус лота";
            this.lotsResultName.MappingName = "ResultName";
            this.lotsResultName.NullText = "(отсутствует)";
            this.lotsResultName.ReadOnly = true;
            this.lotsResultName.Width = 75;
            // 
            // grpbSelectDropList
            // 
            this.grpbSelectDropList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.grpbSelectDropList.Controls.Add(this.btnChangeProp);
            this.grpbSelectDropList.Controls.Add(this.cbSelectValueFromDropList);
            this.grpbSelectDropList.Enabled = false;
            this.grpbSelectDropList.Location = new System.Drawing.Point(288, 7);
            this.grpbSelectDropList.Name = "grpbSelectDropList";
            this.grpbSelectDropList.Size = new System.Drawing.Size(208, 33);
            this.grpbSelectDropList.TabIndex = 1;
            this.grpbSelectDropList.TabStop = false;
            // 
            // cbSelectValueFromDropList
            // 
            this.cbSelectValueFromDropList.DataSource = this.dvUnitChange;
            this.cbSelectValueFromDropList.DisplayMember = "Enum_Value";
            this.cbSelectValueFromDropList.DropDownWidth = 250;
            this.cbSelectValueFromDropList.Location = new System.Drawing.Point(3, 8);
            this.cbSelectValueFromDropList.Name = "cbSelectValueFromDropList";
            this.cbSelectValueFromDropList.Size = new System.Drawing.Size(165, 21);
            this.cbSelectValueFromDropList.TabIndex = 0;
            this.cbSelectValueFromDropList.ValueMember = "Enum_Value";
            // 
            // mmOfferReduce
            // 
            this.mmOfferReduce.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                          this.menuItem1,
                                                                                          this.mmiEdit,
                                                                                          this.mmiViews,
                                                                                          this.mmiAction});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.miSaveChanges,
                                                                                      this.miRefresh,
                                                                                      this.miCloseForm});
            this.menuItem1.Text = "Файл";
            // 
            // miSaveChanges
            // 
            this.miSaveChanges.Index = 0;
            this.miSaveChanges.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            this.miSaveChanges.Text = "Сохранить";
            this.miSaveChanges.Click += new System.EventHandler(this.btnSaveChanges_Click);
            // 
            // miRefresh
            // 
            this.miRefresh.Index = 1;
            this.miRefresh.Shortcut = System.Windows.Forms.Shortcut.CtrlR;
            this.miRefresh.Text = "Обновить данные";
            this.miRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // miCloseForm
            // 
            this.miCloseForm.Index = 2;
            this.miCloseForm.Shortcut = System.Windows.Forms.Shortcut.CtrlQ;
            this.miCloseForm.Text = "Выход";
            this.miCloseForm.Click += new System.EventHandler(this.miCloseForm_Click);
            // 
            // mmiEdit
            // 
            this.mmiEdit.Index = 1;
            this.mmiEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                    this.miSearchAndReplace,
                                                                                    this.miFiltersAndSorting});
            this.mmiEdit.Text = "Правка";
            // 
            // miSearchAndReplace
            // 
            this.miSearchAndReplace.Enabled = false;
            this.miSearchAndReplace.Index = 0;
            this.miSearchAndReplace.Shortcut = System.Windows.Forms.Shortcut.CtrlH;
            this.miSearchAndReplace.Text = "Поиск и замена";
            this.miSearchAndReplace.Click += new System.EventHandler(this.btnSearchAndReplace_Click);
            // 
            // miFiltersAndSorting
            // 
            this.miFiltersAndSorting.Index = 1;
            this.miFiltersAndSorting.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
            this.miFiltersAndSorting.Text = "Фильтры и сортировка";
            this.miFiltersAndSorting.Click += new System.EventHandler(this.btnFiltersAndSorting_Click);
            // 
            // mmiViews
            // 
            this.mmiViews.Index = 2;
            this.mmiViews.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                     this.miDistProperties,
                                                                                     this.miDistPrice,
                                                                                     this.miDistQuantity,
                                                                                     this.menuItem3,
                                                                                     this.miViewWithOutDistortion});
            this.mmiViews.Text = "Вид";
            // 
            // miDistProperties
            // 
            this.miDistProperties.Checked = true;
            this.miDistProperties.Index = 0;
            this.miDistProperties.MergeOrder = 1;
            this.miDistProperties.Text = "Отображать позиции с расхожденями по свойствам";
            this.miDistProperties.Visible = false;
            this.miDistProperties.Click += new System.EventHandler(this.miViewConditionsChanges);
            // 
            // miDistPrice
            // 
            this.miDistPrice.Checked = true;
            this.miDistPrice.Index = 1;
            this.miDistPrice.MergeOrder = 2;
            this.miDistPrice.Text = "Отображать позиции с расхождением по цене";
            this.miDistPrice.Visible = false;
            this.miDistPrice.Click += new System.EventHandler(this.miViewConditionsChanges);
            // 
            // miDistQuantity
            // 
            this.miDistQuantity.Checked = true;
            this.miDistQuantity.Index = 2;
            this.miDistQuantity.MergeOrder = 3;
            this.miDistQuantity.Text = "Отображать позиции с расхождением по количеству";
            this.miDistQuantity.Visible = false;
            this.miDistQuantity.Click += new System.EventHandler(this.miViewConditionsChanges);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 3;
            this.menuItem3.Text = "-";
            this.menuItem3.Visible = false;
            // 
            // miViewWithOutDistortion
            // 
            this.miViewWithOutDistortion.Checked = true;
            this.miViewWithOutDistortion.Index = 4;
            this.miViewWithOutDistortion.Text = "Отображать позиции без расхождений";
            this.miViewWithOutDistortion.Click += new System.EventHandler(this.miViewWithOutDistortion_Click);
            // 
            // mmiAction
            // 
            this.mmiAction.Index = 3;
            this.mmiAction.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.smLotCompare,
                                                                                      this.smLotUndoCompare});
            this.mmiAction.Text = "Действия";
            // 
            // smLotCompare
            // 
            this.smLotCompare.Index = 0;
            this.smLotCompare.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                         this.miLotCompare,
                                                                                         this.miLotCompareMass,
                                                                                         this.menuItem2});
            this.smLotCompare.Text = "Свести свойства по позиции лота";
            // 
            // miLotCompare
            // 
            this.miLotCompare.Index = 0;
            this.miLotCompare.Text = "для данной строки";
            this.miLotCompare.Click += new System.EventHandler(this.btnLotCompare_Click);
            // 
            // miLotCompareMass
            // 
            this.miLotCompareMass.Index = 1;
            this.miLotCompareMass.Text = "для данной позиций";
            this.miLotCompareMass.Click += new System.EventHandler(this.btnLotCompareMass_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 2;
            this.menuItem2.Text = "для всех позиций";
            // 
            // smLotUndoCompare
            // 
            this.smLotUndoCompare.Index = 1;
            this.smLotUndoCompare.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                             this.miLotUndoCompare,
                                                                                             this.miLotUndoCompareMass});
            this.smLotUndoCompare.Text = "Отменить изменения";
            // 
            // miLotUndoCompare
            // 
            this.miLotUndoCompare.Index = 0;
            this.miLotUndoCompare.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
            this.miLotUndoCompare.Text = "для данной позиции";
            this.miLotUndoCompare.Click += new System.EventHandler(this.btnLotUndoCompare_Click);
            // 
            // miLotUndoCompareMass
            // 
            this.miLotUndoCompareMass.Index = 1;
            this.miLotUndoCompareMass.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftZ;
            this.miLotUndoCompareMass.Text = "для всех позиций";
            this.miLotUndoCompareMass.Click += new System.EventHandler(this.btnLotUndoCompareMass_Click);
            // 
            // cmOfferReduce
            // 
            this.cmOfferReduce.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                          this.cmiOfferToLotReduce});
            // 
            // cmiOfferToLotReduce
            // 
            this.cmiOfferToLotReduce.Index = 0;
            this.cmiOfferToLotReduce.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                                this.menuItem4,
                                                                                                this.menuItem6,
                                                                                                this.menuItem7});
            this.cmiOfferToLotReduce.Text = "Свести свойства по позиции лота";
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 0;
            this.menuItem4.Text = "для данной строки";
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 1;
            this.menuItem6.Text = "для данной позиции лота";
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 2;
            this.menuItem7.Text = "для всех позиций лота";
            // 
            // chbAllLotsView
            // 
            this.chbAllLotsView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.chbAllLotsView.Location = new System.Drawing.Point(608, 7);
            this.chbAllLotsView.Name = "chbAllLotsView";
            this.chbAllLotsView.Size = new System.Drawing.Size(176, 30);
            this.chbAllLotsView.TabIndex = 8;
            this.chbAllLotsView.Text = "Отобразить предложения по всем лотам";
            this.chbAllLotsView.CheckedChanged += new System.EventHandler(this.chbAllLotsView_CheckedChanged);
            // 
            // pnlMainMenu
            // 
            this.pnlMainMenu.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlMainMenu.Controls.Add(this.btnDataGridCntrl);
            this.pnlMainMenu.Controls.Add(this.btnSaveChanges);
            this.pnlMainMenu.Controls.Add(this.btnRefresh);
            this.pnlMainMenu.Controls.Add(this.btnSearchAndReplace);
            this.pnlMainMenu.Controls.Add(this.btnFiltersAndSorting);
            this.pnlMainMenu.Controls.Add(this.chbAllLotsView);
            this.pnlMainMenu.Controls.Add(this.btnLotCompare);
            this.pnlMainMenu.Controls.Add(this.btnLotCompareMass);
            this.pnlMainMenu.Controls.Add(this.btnCompare);
            this.pnlMainMenu.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlMainMenu.Location = new System.Drawing.Point(0, 0);
            this.pnlMainMenu.Name = "pnlMainMenu";
            this.pnlMainMenu.Size = new System.Drawing.Size(792, 49);
            this.pnlMainMenu.TabIndex = 0;
            // 
            // btnCompare
            // 
            this.btnCompare.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCompare.ForeColor = System.Drawing.SystemColors.Control;
            this.btnCompare.Image = ((System.Drawing.Image)(resources.GetObject("btnCompare.Image")));
            this.btnCompare.Location = new System.Drawing.Point(248, 8);
            this.btnCompare.Name = "btnCompare";
            this.btnCompare.Size = new System.Drawing.Size(32, 32);
            this.btnCompare.TabIndex = 5;
            this.btnCompare.Click += new System.EventHandler(this.btnCompare_Click);
            // 
            // pnlLotView
            // 
            this.pnlLotView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlLotView.Controls.Add(this.dgReduceLot);
            this.pnlLotView.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlLotView.Location = new System.Drawing.Point(0, 49);
            this.pnlLotView.Name = "pnlLotView";
            this.pnlLotView.Size = new System.Drawing.Size(280, 524);
            this.pnlLotView.TabIndex = 57;
            // 
            // splitter2
            // 
            this.splitter2.Location = new System.Drawing.Point(280, 49);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(3, 524);
            this.splitter2.TabIndex = 58;
            this.splitter2.TabStop = false;
            // 
            // pnlDifferences
            // 
            this.pnlDifferences.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlDifferences.Controls.Add(this.dgReduceOffer);
            this.pnlDifferences.Controls.Add(this.pnlProgressBar);
            this.pnlDifferences.Controls.Add(this.grpbSelectDropList);
            this.pnlDifferences.Controls.Add(this.grpbChangeMultiline);
            this.pnlDifferences.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDifferences.Location = new System.Drawing.Point(283, 49);
            this.pnlDifferences.Name = "pnlDifferences";
            this.pnlDifferences.Size = new System.Drawing.Size(509, 524);
            this.pnlDifferences.TabIndex = 2;
            // 
            // pnlProgressBar
            // 
            this.pnlProgressBar.Controls.Add(this.stsbProgress);
            this.pnlProgressBar.Controls.Add(this.prbEnterChanges);
            this.pnlProgressBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlProgressBar.Location = new System.Drawing.Point(0, 478);
            this.pnlProgressBar.Name = "pnlProgressBar";
            this.pnlProgressBar.Size = new System.Drawing.Size(507, 44);
            this.pnlProgressBar.TabIndex = 47;
            // 
            // prbEnterChanges
            // 
            this.prbEnterChanges.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.prbEnterChanges.Location = new System.Drawing.Point(0, 21);
            this.prbEnterChanges.Name = "prbEnterChanges";
            this.prbEnterChanges.Size = new System.Drawing.Size(507, 23);
            this.prbEnterChanges.Step = 1;
            this.prbEnterChanges.TabIndex = 0;
            // 
            // OfferReduceForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 573);
            this.Controls.Add(this.pnlDifferences);
            this.Controls.Add(this.splitter2);
            this.Controls.Add(this.pnlLotView);
            this.Controls.Add(this.pnlMainMenu);
            this.Menu = this.mmOfferReduce;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "OfferReduceForm";
            this.Text = "Сведение предложений по торгам";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.OfferReduce_Closing);
            this.Load += new System.EventHandler(this.OfferReduce_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgReduceOffer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvReduceOffer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Differences)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Offer_Pos)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsReduceOffer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Lot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Lot_Pos)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Lot_Pos_Prop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Offer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Offer_Pos_Prop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PropertiesList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Properties_Enum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Offer_Result)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Lot_Status)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Lot_Result)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stbpStatic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stbpDynamicStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvUnitChange)).EndInit();
            this.grpbChangeMultiline.ResumeLayout(false);
            this.grpbChangeMultiline.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgReduceLot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvLotsReduce)).EndInit();
            this.grpbSelectDropList.ResumeLayout(false);
            this.pnlMainMenu.ResumeLayout(false);
            this.pnlLotView.ResumeLayout(false);
            this.pnlDifferences.ResumeLayout(false);
            this.pnlProgressBar.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Создает таблицу и массивы на основании значений из dataset,
        /// в последствии по таблице делают отчет, а массивы используются для быстрого доступа
        /// к данным при аналитике и при внесении изменений в dataset
        /// </summary>
        private void GenerateTableAndArrays(DataGrid dg, DataGridTableStyle dgts) {
            // Next free slot in Prop_Id and Prop_Name, advanced once per PropertiesList row.
            int i = 0;

            //Формирование массивов
            Prop_Id = new int[dsReduceOffer.Tables["PropertiesList"].Rows.Count];
            // Both arrays are sized to the property count, so an empty PropertiesList yields empty
            // arrays and no dynamic columns.
            Prop_Name = new string[dsReduceOffer.Tables["PropertiesList"].Rows.Count];

            foreach (DataRow dr in dsReduceOffer.Tables["PropertiesList"].Rows) {
                // The cast needs a non-null Int32 Prop_Id in the server's PropertiesList rows.
                Prop_Id[i] = (int)dr["Prop_Id"];
                // The property name becomes a column name, so two PropertiesList rows with the
                // same name would make the following Add throw.
                Prop_Name[i] = dr["Prop_Name"].ToString();

                //создание колонки типа предложения
                Differences.Columns.Add(this.Prop_Name[i], typeof(System.String));
                // For example, a property "Color" gives an offer column "Color" and a lot column
                // "Color (по лоту)", both string-typed whatever the property's values are.
                Differences.Columns.Add(this.Prop_Name[i] + LotAddStr, typeof(System.String));

                i++;
            }

            //Добавление новых стлбцов в таблицу типа datagrid
            ChangeGridTableStyle(dg, dgts);
        }

        //Добавление новых стлбцов в таблицу типа datagrid
        private void ChangeGridTableStyle(DataGrid dg, DataGridTableStyle dgts) {
            //Добавление новых стлбцов
            ((System.ComponentModel.ISupportInitialize)(dg)).BeginInit();
            // The grid's BeginInit/EndInit pair and the suspended form layout enclose the
            // AddRange, so the new column styles are added as one batch.
            this.SuspendLayout();
            // The styles are appended to the table style already attached to dgReduceOffer, after
            // the fixed columns.
            dgts.GridColumnStyles.AddRange(GenerateGridTableColumns(dgts));

            ((System.ComponentModel.ISupportInitialize)(dg)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Функция возвращает стиль таблицы типа datagrid для того,чтобы впоследствии
        /// можно было вставить в таблицу типа datagrid
        /// </summary>
        /// <param name="original"></param>
        /// <returns></returns>
        private DataGridColumnStyle[] GenerateGridTableColumns(DataGridTableStyle original) {
            // Two column styles per property: the offered value, then the lot value.
            DataGridColumnStyle[] array = new DataGridColumnStyle[Prop_Id.Length * 2];
            // Next free slot in the result. It advances twice per property, so property x fills
            // slots 2x and 2x+1; with three properties the array holds six styles.
            int i = 0;

            for (int x = 0; x < this.Prop_Id.Length; x++) {

                // Properties with enumerated values get a read-only dependent column. They are
                // changed only through the drop-down list, while free-text properties stay
                // editable in the grid.
                if (this.Properties_Enum.Select("Prop_Id = " + this.Prop_Id[x]).Length != 0) {//выбор типа колонки в зависмости от типа атрибута
                    //Формирование столбца позиции предложения
                    DependDGTBColumn dgtb = new DependDGTBColumn();

                    // Same dependent mode as the verdict columns, but backed by the shared enum
                    // view instead of a result table.
                    dgtb.DependFlag = true;
                    // All enumerated columns share dvUnitChange. FilterColumnName and FilterValue
                    // are used in dgReduceOffer_CurrentCellChanged to narrow it to this property.
                    dgtb.DependDataSource = this.dvUnitChange;
                    // Value and display are the same Enum_Value column, so the text chosen in the
                    // list is the value stored in the cell.
                    dgtb.ValueColumnName = "Enum_Value";
                    dgtb.DisplayColumnName = "Enum_Value";
                    dgtb.FilterColumnName = "Prop_Id";
                    dgtb.FilterValue = this.Prop_Id[x];

                    dgtb.ReadOnly = true;
                    dgtb.Format = "";
                    dgtb.NullText = "(отсутствует)";
                    dgtb.HeaderText = this.Prop_Name[x] + OfferAddStr;
                    // Maps to the bare property name, the offer column created in
                    // GenerateTableAndArrays.
                    dgtb.MappingName = this.Prop_Name[x];
                    dgtb.Width = 200;
                    array[i++] = dgtb;
                } else {
                    // A plain text column stays editable in the grid, and since its Differences
                    // column is string-typed the multiline box can edit it too.
                    DataGridTextBoxColumn dgtb = new DataGridTextBoxColumn();

                    dgtb.Format = "";
                    dgtb.NullText = "(отсутствует)";
                    dgtb.HeaderText = this.Prop_Name[x] + OfferAddStr;
                    dgtb.MappingName = this.Prop_Name[x];
                    dgtb.Width = 200;
                    array[i++] = dgtb;
                }

                //Формирование столбца позиции лота(предложения сведенного)
                DataGridTextBoxColumn dgtblot = new DataGridTextBoxColumn();

                dgtblot.Format = "";
                dgtblot.NullText = "(отсутствует)";
                dgtblot.HeaderText = this.Prop_Name[x] + LotAddStr;
                // Maps to the "(по лоту)" column created next to the offer column in
                // GenerateTableAndArrays.
                dgtblot.MappingName = this.Prop_Name[x] + LotAddStr;
                // Lot values are shown for comparison only and are never edited here.
                dgtblot.ReadOnly = true;
                dgtblot.Width = 200;

                array[i++] = dgtblot;


            }
            // Pairs follow Prop_Id order, so the dynamic columns appear in PropertiesList row
            // order.
            return array;
        }

        /// <summary>
        /// Основная функция аналитики:
        /// Сравнение позиций и заполнения таблицы анализа
        /// </summary>
        private void AnalyzeMainFunction() {
            // rp_lot is filled once per lot position and reused for all of its offer positions.
            // rp_offer is refilled for each offer position.
            foreach (DataRow drLot in this.Lot.Rows) {
                // The lot id is put into the filter text via ToString, so it must be numeric for
                // the expression to parse. A lot without positions adds no rows.
                foreach (DataRow drLotPos in this.Lot_Pos.Select("Lot_Id = " + drLot["Lot_Id"].ToString())) {
                    // проверяем если ли параметры у Лота и формируем массив, с которым в дальнейшем будем сравнивать
                    AnalyzePosProp(Lot_Pos_Prop, drLotPos, rp_lot, "Lot_Pos_Id");
                    // Holds the parent Offer first, then the verdict rows looked up through it.
                    DataRow drRelation;
                    // Only offer positions whose Lot_Pos_Id matches a lot position of a loaded lot
                    // get a row; others never appear in Differences.
                    foreach (DataRow drOfferPos in this.Offer_Pos.Select("Lot_Pos_Id = " + drLotPos["Lot_Pos_Id"].ToString())) {

                        // The new row is detached and joins Differences only at Rows.Add at the
                        // end of this loop.
                        DataRow drDiffRow = this.Differences.NewRow();
                        drRelation = drOfferPos.GetParentRow(this.relOfferPosWithOffer);
                        // An offer position without a parent offer is skipped. Its new row is
                        // never added to Differences.
                        if (drRelation == null) {
                            drDiffRow.Delete();
                            continue;
                        }

                        // Candidate, verdict id and comment come from the parent Offer; the
                        // comment returns to Offer.Rezume on save.
                        drDiffRow["Candidate_Name"] = drRelation["Candidate_Name"];
                        drDiffRow["Offer_RG3_Result"] = drRelation["RG3_Rezult"];
                        drDiffRow["Offer_RG3_Comment"] = drRelation["Rezume"];
                        
                        // These ids are the keys that relOfferWithDifferences and
                        // relOfferPosWithDifferences use to find the rows written back on save.
                        drDiffRow["Offer_Id"] = drOfferPos["Offer_Id"];
                        drDiffRow["Offer_Pos_Id"] = drOfferPos["Offer_Pos_Id"];
                        drDiffRow["Lot_Pos_Id"] = drOfferPos["Lot_Pos_Id"];
                        drDiffRow["Price"] = drOfferPos["Price"];
                        drDiffRow["Quantity"] = drOfferPos["Quantity"];
                        drDiffRow["Nom_Name"] = drOfferPos["Nom_Name"];

                        // Lot_Id on the row is the column the "Lot_Id" filter of the offer grid
                        // compares with the selected lot.
                        drDiffRow["Lot_Id"] = drLot["Lot_Id"];
                        drDiffRow["Lot_Numer"] = drLot["Lot_Numer"];
                        drDiffRow["Lot_Name"] = drLot["Lot_Name"];
                        drDiffRow["Lot_RG3_Result"] = drLot["RG3_Rezult"];
                        drDiffRow["Lot_RG3_Comment"] = drLot["Rezume"];

                        // Node_Name comes from the lot position, while Nom_Name above comes from
                        // the offer position.
                        drDiffRow["Node_Name"] = drLotPos["Node_Name"];

                        // Quantity and price are taken from the lot position, not the lot, and
                        // fill the read-only comparison columns.
                        drDiffRow["LotQuantity"] = drLotPos["Quantity"];
                        drDiffRow["LotPrice"] = drLotPos["Price"];

                        // When the verdict id has no matching row in the result table, the text
                        // column stays null and shows as "(отсутствует)".
                        drRelation = drRelation.GetParentRow(this.relOffer_RG3_Rezult);
                        if (drRelation != null)
                            drDiffRow["Offer_RG3_Result_Text"] = drRelation["ResultName"];

                        // Looks up the lot's verdict text again for every offer position, giving
                        // the same text to all rows of one lot.
                        drRelation = drLot.GetParentRow(this.relLot_RG3_Rezult);
                        if (drRelation != null)
                            drDiffRow["Lot_RG3_Result_Text"] = drRelation["ResultName"];

                        // проверяем если ли параметры у предожения и формируем массив, с которым в дальнейшем будем сравнивать
                        AnalyzePosProp(Offer_Pos_Prop, drOfferPos, rp_offer, "Offer_Pos_Id");

                        // производим сравнение
                        SearchDiff(rp_lot, rp_offer);

                        // Null when SearchDiff found no difference, which is what the
                        // "ViewWithOutDistortion" filter tests.
                        drDiffRow["DistortionType"] = rp_offer.DistortionType;

                        // Prop_Name and Prop_Value share indexes, so each dynamic column gets the
                        // value of the same property.
                        for (int x = 0; x < this.Prop_Name.Length; x++) {
                            // Offer values go to the bare-name column and lot values to the
                            // suffixed column of the same property.
                            drDiffRow[Prop_Name[x]] = rp_offer.Prop_Value[x];
                            drDiffRow[Prop_Name[x] + LotAddStr] = rp_lot.Prop_Value[x];
                        }
                        // Row order in Differences follows Lot, then Lot_Pos, then Offer_Pos
                        // order.
                        Differences.Rows.Add(drDiffRow);
                    }
                }
            }
            // Marks every generated row as Unchanged, so later RowState and Original values
            // reflect only the operator's edits. EnterChangesInDataSet, the closing prompt and
            // RejectChanges-based undo all depend on this baseline.
            this.dsReduceOffer.AcceptChanges();
        }

        /// <summary>
        /// Заполняет класс ReducePosition для аналитики(сведения)
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="drPos"></param>
        /// <param name="rp"></param>
        /// <param name="filter"></param>
        private void AnalyzePosProp(DataTable dt, DataRow drPos, ReducePosition rp, string filter) {
            // Cleared first so values from the previously analysed position do not carry over to
            // properties this one lacks.
            rp.ClearProperties();
            // The same column name serves both sides: for example filter "Lot_Pos_Id" with a
            // position id of 15 selects "Lot_Pos_Id = 15" from the property table.
            foreach (DataRow drProp in dt.Select(filter + " = " + drPos[filter].ToString())) {
                // Each matching property row is placed into rp by property id.
                AnalyzePropId(drProp, rp);
            }
            // Quantity and Price are unboxed as decimal, so both must be non-null decimals in the
            // source row.
            rp.Quantity = (decimal)drPos["Quantity"];
            // Price and quantity are read from the position row itself, after its properties.
            rp.Price = (decimal)drPos["Price"];
        }

        /// <summary>
        /// Вспомогательная функция для функции AnalyzeMainFunction. Соотносит Запись и значения класса 
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="rp"></param>
        private void AnalyzePropId(DataRow dr, ReducePosition rp) {
            // Property ids not in PropertiesList are ignored. If a position has two rows for one
            // property, the last one read wins.
            for (int i = 0; i < rp.Prop_Id.Length; i++)
                if ((int)dr["Prop_Id"] == rp.Prop_Id[i]) {
                    // DBNull.ToString() yields an empty string, so a stored null value becomes ""
                    // and differs from a property that is missing, which stays null.
                    rp.Prop_Value[i] = dr["Prop_Value"].ToString();
                    // Stops at the first matching id, since each id appears once in Prop_Id.
                    break;
                }
        }

        /// <summary>
        /// Производит сравнение двух пределов. Тип отклонений кодируестя зачечениями:
        ///               (DistortionType подчиняется знакчениям, а не позиции)
        /// - 1 - Различие по свойству
        /// - 2 - Различие по количеству
        /// - 3 - Различие по цене
        /// </summary>
        /// <param name="LotPos"></param>
        /// <param name="OfferPos"></param>
        private void SearchDiff(ReducePosition LotPos, ReducePosition OfferPos) {
            // DistortionType is a string of codes, not a single value: one '1' for each differing
            // property, then '2' for quantity, then '3' for price. For example, two differing
            // properties and a differing quantity give "112".
            OfferPos.DistortionType = "";
            // Both positions are built from the same Prop_Id array, so their value arrays have the
            // same length.
            for (int i = 0; i < LotPos.Prop_Value.Length; i++) {
                // Values are compared by index, so Prop_Value of both positions must be aligned
                // with Prop_Id. A property present on one side only (null against a value) counts
                // as a difference.
                if (LotPos.Prop_Value[i] != OfferPos.Prop_Value[i]) {
                    OfferPos.DistortionType += '1';
                }
            }

            // Decimal equality compares values, not scale: a lot quantity of 10 and an offer of
            // 10.00 are equal and add no '2'.
            if (LotPos.Quantity != OfferPos.Quantity) {
                OfferPos.DistortionType += '2';
            }

            // Price is flagged only when the offer is higher than the lot. An equal or lower offer
            // price adds no code.
            if (LotPos.Price < OfferPos.Price) {
                // For example, lot price 100 against offer 120 adds '3', and with one differing
                // property and equal quantities the result is "13"; an offer of 90 adds nothing.
                OfferPos.DistortionType += '3';
            }

            // An empty result becomes null, because the "ViewWithOutDistortion" filter hides rows
            // with "DistortionType IS NOT NULL" false.
            if (OfferPos.DistortionType == "") OfferPos.DistortionType = null;
        }

        /// <summary>
        /// Сеттит в DataSet (dsReduceOffer) значения из Differences
        /// </summary>
        private bool EnterChangesInDataSet() {
            if (Differences == null)
                return false;

            // The progress bar restarts from zero on every save.
            this.prbEnterChanges.Value = 0;
            // The bar counts every Differences row, including unchanged ones, because PerformStep
            // runs once per row.
            this.prbEnterChanges.Maximum = Differences.Rows.Count;

            // Walks every row, not only the changed ones, so the bar fills completely.
            foreach (DataRow drDiff in Differences.Rows) {
                // Only rows edited since the AcceptChanges at the end of AnalyzeMainFunction are
                // written back.
                if (drDiff.RowState != DataRowState.Unchanged) {
                    // Finds the Offer_Pos row with this row's id, normally one.
                    foreach (DataRow drOffer_Pos in Offer_Pos.Select("Offer_Pos_Id = " + drDiff["Offer_Pos_Id"].ToString())) {
                        // Walks the properties by index, using Prop_Name for the Differences
                        // column and Prop_Id for the Offer_Pos_Prop row.
                        for (int i = 0; i < Prop_Name.Length; i++) {
                            if (drDiff[Prop_Name[i], DataRowVersion.Original] != drDiff[Prop_Name[i], DataRowVersion.Current]) {
                                // Original DBNull means the offer had no such property. A new
                                // Offer_Pos_Prop row is appended in the table's column order:
                                // position id, property id, value, "=".
                                if (drDiff[Prop_Name[i], DataRowVersion.Original] is System.DBNull) // сохраняем зачения, которых не было в Offer
                                    Offer_Pos_Prop.Rows.Add(new object[] { (int)drOffer_Pos["Offer_Pos_Id"], this.Prop_Id[i], drDiff[Prop_Name[i]], "=" });
                                else if (drDiff[Prop_Name[i], DataRowVersion.Current] is System.DBNull) { // удаляем
                                    // Only the first property row with this id for the position is
                                    // deleted.
                                    foreach (DataRow drOffer_Prop in Offer_Pos_Prop.Select("Offer_Pos_Id = " + drOffer_Pos["Offer_Pos_Id"].ToString())) {
                                        if ((int)drOffer_Prop["Prop_Id"] == Prop_Id[i]) {
                                            // Delete marks the row Deleted, so
                                            // Offer_Pos_Prop.GetChanges in SaveChanges includes it
                                            // and the server receives the removal.
                                            drOffer_Prop.Delete();
                                            break;
                                        }
                                    }
                                } else //В остальных случаях только изменение значения
                                    foreach (DataRow drOffer_Prop in Offer_Pos_Prop.Select("Offer_Pos_Id = " + drOffer_Pos["Offer_Pos_Id"].ToString())) {
                                        // Updates the first existing property row with this id;
                                        // when none exists, nothing is written.
                                        if ((int)drOffer_Prop["Prop_Id"] == Prop_Id[i]) {
                                            // The value is copied as the current cell value, text
                                            // or DBNull.
                                            drOffer_Prop["Prop_Value"] = drDiff[Prop_Name[i]];
                                            break;
                                        }
                                    }
                            }
                        }

                        // Comments, price, quantity and item name are copied back through the
                        // relations. Every changed Differences row must therefore have a parent
                        // Offer, Lot and Offer_Pos row.
                        DataRow drParent = drDiff.GetParentRow(this.relOfferWithDifferences);
                        // The offer comment goes to the parent Offer row.
                        drParent["Rezume"] = drDiff["Offer_RG3_Comment"];
                        drParent = drDiff.GetParentRow(this.relLotWithDifferences);
                        // The lot comment goes to the parent Lot row.
                        drParent["Rezume"] = drDiff["Lot_RG3_Comment"];

                        drParent = drDiff.GetParentRow(this.relOfferPosWithDifferences);
                        // Price, quantity and item name go back to the parent Offer_Pos row.
                        drParent["Price"] = drDiff["Price"];
                        drParent["Quantity"] = drDiff["Quantity"];
                        drParent["Nom_Name"] = drDiff["Nom_Name"];
                    }
                }
                // Step is 1, set in InitializeComponent, so the bar reaches Maximum after the last
                // row.
                prbEnterChanges.PerformStep();
            }
            // Returns true whether or not any row was changed.
            return true;
        }

        //Запись данных на сервер
        private void SaveChanges() {
            // Reset before each attempt, so an earlier failure does not carry over.
            saveFailed = false;
            try {
                DataTable dt;
                // Collects the changed rows in a new set; Merge creates tables with the same names
                // as the sources.
                DataSet ds = new DataSet("DSforReduceOffers");

                // Only changed rows of these four tables are sent. Lot is included because lot
                // comments (Rezume) are written to it.
                if ((dt = Offer.GetChanges()) != null) ds.Merge(dt);
                // GetChanges returns null when a table has no changes, and such tables are left
                // out.
                if ((dt = Offer_Pos.GetChanges()) != null) ds.Merge(dt);
                if ((dt = Offer_Pos_Prop.GetChanges()) != null) ds.Merge(dt);
                if ((dt = Lot.GetChanges()) != null) ds.Merge(dt);

                if (ds!=null)
                    ServerProxyCommon.Instance.UpdateOfferPosAfterReduce(ds);
            } catch (Exception) {
                // Any exception, from collecting the changes or from the server call, ends up
                // here.
                saveFailed = true;
                // The loaded tables go back to their loaded state; the edits stay in Differences.
                Offer.RejectChanges();
                Offer_Pos.RejectChanges();
                Offer_Pos_Prop.RejectChanges();
                Lot.RejectChanges();
                // The cursor is reset before the message box is shown.
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Ошибка!", "Ошибка сохранения!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //обработка события при загрузке формы
        private void OfferReduce_Load(object sender, System.EventArgs e) {
            // The title shows the competition id given to the constructor.
            this.Text = "Сведение предложений по торгам №" + this.crrCompId.ToString();
			
			// Applies the selected lot's filter if the lot grid already has a current row.
			if (dgReduceLot.CurrentRowIndex >= 0)
				dgReduceLot_CurrentCellChanged(null, null);
		}

        //событие закрывает форму
        private void OfferReduce_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            //закрытие формы и перехват события(если нужно меняет поведения кнопки)
            if (Differences.GetChanges() != null) {
                // Yes saves and closes, or keeps the form open if the save fails. No closes
                // without saving. Cancel keeps the form open.
                DialogResult myResult = MessageBox.Show("В данные были внесены изменения. Хотите ли вы сохранить изменения?", "Сохранить изменения?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Differences.GetChanges is non-null when any row changed since the last analysis;
                // after a failed save the edits remain and the prompt appears again.
                if (myResult == DialogResult.Yes) {
                    btnSaveChanges_Click(null, null);
                    if (saveFailed)
                        e.Cancel = true;
                }
                if (myResult == DialogResult.No) {
                    // Reports Cancel to a caller that showed the form with ShowDialog; the form
                    // still closes.
                    this.DialogResult = DialogResult.Cancel;
                }
                if (myResult == DialogResult.Cancel) {
                    e.Cancel = true;
                }
            }

            // Child windows are closed only when closing was not cancelled.
            if (!e.Cancel && FindReplaceForm!=null && !this.FindReplaceForm.IsDisposed)
                this.FindReplaceForm.Close();
            // Same check for the filter window.
            if (!e.Cancel && FilterSortingForm != null && !this.FilterSortingForm.IsDisposed)
                this.FilterSortingForm.Close();
            // Same check for the column compare window.
            if (!e.Cancel && ccf != null && !this.ccf.IsDisposed)
                this.ccf.Close();
        }

        /// <summary>
        /// Событие при изменении текущей позиции в dgReduceOffer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgReduceOffer_CurrentCellChanged(object sender, EventArgs e) {
            // Also called with null arguments from the lot grid, refresh and load handlers, so it
            // does not use sender or e.
            this.currentDR = DataGridUtils.GetCurrentRow(this.dgReduceOffer);
            this.colname = DataGridUtils.GetCurrentColumnName(this.dgReduceOffer);
            // With no current row or column, the edit controls keep their previous state.
            if (this.currentDR == null || this.colname == "")
                return;


            // The style is looked up by the current row's table name, then the column by name.
            if (this.dgReduceOffer.TableStyles[this.currentDR.Table.TableName].GridColumnStyles[this.colname] is DependDGTBColumn) {
                // Because the enum view is shared, its RowFilter is reset on every cell change to
                // the current column's property. For example, a column with FilterValue 7 gets the
                // filter "Prop_Id = 7".
                dtbc = (DependDGTBColumn)this.dgReduceOffer.TableStyles[this.currentDR.Table.TableName].GridColumnStyles[this.colname];
                // The filter is set only when FilterValue is set, which GenerateGridTableColumns
                // does for property columns, whose source is dvUnitChange.
                if (dtbc.FilterValue != null)
                    ((DataView)dtbc.DependDataSource).RowFilter = dtbc.FilterColumnName + " = " + dtbc.FilterValue.ToString();
                // The list is rebound for each dependent column: verdict columns bind their result
                // table, property columns the shared enum view.
                this.cbSelectValueFromDropList.DataSource = dtbc.DependDataSource;
                this.cbSelectValueFromDropList.DisplayMember = dtbc.DisplayColumnName;
                this.cbSelectValueFromDropList.ValueMember = dtbc.ValueColumnName;

                // Enabling the group makes btnChangeProp usable for this cell.
                this.grpbSelectDropList.Enabled = true;
            }
            else {
                // Leaving a dependent column clears the list text and disables the group.
                this.cbSelectValueFromDropList.Text = "";
                this.grpbSelectDropList.Enabled = false;
            }

            // The multiline box is enabled only for string columns that are writable in both the
            // DataTable and the column style.
            if (!this.currentDR.Table.Columns[this.colname].ReadOnly && !this.dgReduceOffer.TableStyles[this.currentDR.Table.TableName].GridColumnStyles[this.dgReduceOffer.CurrentCell.ColumnNumber].ReadOnly && this.currentDR.Table.Columns[this.colname].DataType.FullName == "System.String")
                this.grpbChangeMultiline.Enabled = true;
            else
                this.grpbChangeMultiline.Enabled = false;

            // The group's title shows the header of the current column.
            this.grpbChangeMultiline.Text = this.dgReduceOffer.TableStyles[this.currentDR.Table.TableName].GridColumnStyles[this.dgReduceOffer.CurrentCell.ColumnNumber].HeaderText;
            // A DBNull cell shows as an empty box; leaving an empty box writes DBNull back.
            if (!(this.currentDR[this.colname] is System.DBNull))
                this.tbChangeMultiline.Text = this.currentDR[this.colname].ToString();
            else
                this.tbChangeMultiline.Text = "";
        }

		private void dgReduceLot_CurrentCellChanged(object sender, System.EventArgs e) {
			// Reads the selected Lot row through the lot grid.
			DataRow curr_dr = DataGridUtils.GetCurrentRow(dgReduceLot);
			// With no current lot the offer filter keeps its previous value.
			if (curr_dr!=null) {
				// Narrows the offer list to the selected lot, then refreshes the edit controls,
				// because the current offer row may change with the filter.
				dgtsReduceOffer.ChangeFilterValue("Lot_Id", curr_dr["Lot_Id"].ToString());
				// Passing the id as a string matches how the filter was created in the
				// constructor.
				dgReduceOffer_CurrentCellChanged(null, null);
			}
		}

        /// <summary>
        /// Сохраняет все вносимые изменения в таблице "Differences".
        /// </summary>
        private void tbChangeMultiline_Leave(object sender, System.EventArgs e) {
            // Writes only when the box was enabled for the current cell. Empty text is stored as
            // DBNull, which the save treats as removing the property.
            if (this.grpbChangeMultiline.Enabled) {
                // Any non-empty text, even spaces, is stored as typed.
                if (this.tbChangeMultiline.Text != "")
                    this.currentDR[this.colname] = this.tbChangeMultiline.Text;
                else
                    this.currentDR[this.colname] = System.DBNull.Value;
            }
        }

        /// <summary>
        /// Событие при изменении состояния флажка chbAllLotsView. При установлении флажка ставит фильтр по всем лотам
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void chbAllLotsView_CheckedChanged(object sender, System.EventArgs e) {
			// Showing all lots hides the lot list and disables the lot filter. Unchecking
			// re-applies the current lot's id before enabling the filter again.
			if (this.chbAllLotsView.Checked) {
				// The lot list is hidden while all lots are shown.
				this.pnlLotView.Visible = false;
				this.dgtsReduceOffer.FilterEnable("Lot_Id", false);
			}
			else {
				this.pnlLotView.Visible = true;
				// Sets the filter to the current lot's id before the filter is enabled again.
				dgReduceLot_CurrentCellChanged(null, null);
				this.dgtsReduceOffer.FilterEnable("Lot_Id", true);
			}
        }

		#region Обработка кнопок
        /// <summary>
        /// обработка меню сохранения
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSaveChanges_Click(object sender, System.EventArgs e) {
            // The argument is the new Enabled state. false locks the form while data is prepared
            // and sent.
            ControlsDisabled(false);
            // Status texts report each stage while the form is disabled.
            this.stbpDynamicStatus.Text = "Подготовка данных к сохранению...";
            // EnterChangesInDataSet returns false only when there is no Differences table, and
            // then nothing is sent.
            if (EnterChangesInDataSet()) {
                this.stbpDynamicStatus.Text = "Сохранение данных на сервер...";
                SaveChanges();
                // SaveChanges reports its own errors and returns normally, so the reload runs
                // only when the save succeeded. The reload replaces all local data with the
                // server's.
                if (!saveFailed)
                    btnRefresh_Click(null, null);
            }
            this.stbpDynamicStatus.Text = "Готово.";
            // Controls are re-enabled after a failed save too.
            ControlsDisabled(true);
        }

        /// <summary>
        /// Обработка  нажатия кнопки обновить
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnRefresh_Click(object sender, System.EventArgs e) {
            // The form and both grids stay disabled for the whole reload.
            ControlsDisabled(false);

            // The relation objects are kept in fields and re-added below on every refresh. Adding
            // a relation that is already in the collection throws, so they must be removed first.
            this.dsReduceOffer.Relations.Clear();

            // DataSet.Clear removes rows but keeps columns, so the dynamic property columns
            // survive, and any unsaved edits in Differences are discarded here without a prompt.
            this.dsReduceOffer.Clear();
			this.stbpDynamicStatus.Text = "Обновление данных с сервера...";
            // Merge matches tables by name and adds columns the local tables lack, which is how
            // the server-defined tables get their schema.
            this.dsReduceOffer.Merge(ServerProxyCommon.Instance.GetOfferPosForReduceOrder(crrCompId));

            // Lot, Offer, Offer_Pos and the result tables get their columns only from the Merge
            // above. So the relations can be built only after the first load. The property columns
            // of Differences and the Prop_Id/Prop_Name arrays also come from that first load only.
            // Later refreshes assume the same property list.
            if (firstRun) {
                // Created without constraints, so no unique keys or foreign keys are added; an
                // offer position without its Offer simply has no parent row.
                this.relOfferPosWithOffer = new System.Data.DataRelation("OfferPosWithOffer",
                    this.Offer.Columns["Offer_Id"],
                    this.Offer_Pos.Columns["Offer_Id"], false);

                this.relOfferWithDifferences = new System.Data.DataRelation("OfferWithDifferences",
                    this.Offer.Columns["Offer_Id"],
                    this.Differences.Columns["Offer_Id"], false);

                this.relLotWithDifferences = new System.Data.DataRelation("LotWithDifferences",
                    this.Lot.Columns["Lot_Id"],
                    this.Differences.Columns["Lot_Id"], false);

                this.relOfferPosWithDifferences = new System.Data.DataRelation("OfferPosWithDifferences",
                    this.Offer_Pos.Columns["Offer_Pos_Id"],
                    this.Differences.Columns["Offer_Pos_Id"], false);

                // The verdict tables are parents of Offer and Lot through RG3_Rezult, giving
                // AnalyzeMainFunction the verdict names.
                this.relOffer_RG3_Rezult = new System.Data.DataRelation("Offer_RG3_Rezult",
                    this.Offer_Result.Columns["Id_Result"],
                    this.Offer.Columns["RG3_Rezult"], false);

                this.relLot_RG3_Rezult = new System.Data.DataRelation("Lot_RG3_Rezult",
                    this.Lot_Result.Columns["Id_Result"],
                    this.Lot.Columns["RG3_Rezult"], false);

                // Builds the arrays and the dynamic columns once; the buffers below need Prop_Id
                // from this call.
                GenerateTableAndArrays(this.dgReduceOffer, this.dgtsReduceOffer);
                // Both buffers are sized from the same Prop_Id array.
                this.rp_lot = new ReducePosition(this.Prop_Id);
                this.rp_offer = new ReducePosition(this.Prop_Id);
                this.firstRun = false;
            } else {
                // Clears leftovers from the previous analysis; AnalyzePosProp also clears before
                // each position.
                this.rp_lot.ClearProperties();
                this.rp_offer.ClearProperties();
            }

            // The relations must be back in place before AnalyzeMainFunction, which walks them
            // with GetParentRow.
            this.dsReduceOffer.Relations.Add(relOfferPosWithOffer);
            this.dsReduceOffer.Relations.Add(relOfferWithDifferences);
            this.dsReduceOffer.Relations.Add(relLotWithDifferences);
            this.dsReduceOffer.Relations.Add(relOfferPosWithDifferences);
            this.dsReduceOffer.Relations.Add(relOffer_RG3_Rezult);
            this.dsReduceOffer.Relations.Add(relLot_RG3_Rezult);

			this.stbpDynamicStatus.Text = "Анализ данных...";
            // Rebuilds every Differences row and then accepts all changes.
            AnalyzeMainFunction();

			// In all-lots mode the lot filter stays disabled after a reload.
			if (!chbAllLotsView.Checked)
				dgReduceLot_CurrentCellChanged(null, null);

			//тоже будет обновляться при setdataview
            dgReduceOffer_CurrentCellChanged(null, null);

			// The status text is set back to ready once the analysis is done.
			this.stbpDynamicStatus.Text = "Готово.";
            ControlsDisabled(true);
        }

        /// <summary>
        /// Вызывает метод интерфейса DependDGTBColumn.Activate для активации зависимостей.
        /// </summary>
        private void btnChangeProp_Click(object sender, System.EventArgs e) {
            // Acts only when a list item is selected and the current column is a dependent column.
            if (this.cbSelectValueFromDropList.SelectedIndex >= 0)
                if (this.dgReduceOffer.TableStyles[this.Differences.TableName].GridColumnStyles[this.colname] is DependDGTBColumn)
                    ((DependDGTBColumn)(this.dgReduceOffer.TableStyles[this.Differences.TableName].GridColumnStyles[this.colname])).Activate(this.currentDR, this.cbSelectValueFromDropList.Text, this.cbSelectValueFromDropList.SelectedValue);
        }

        /// <summary>
        /// Возможно будет устарела, так как после перехода на dataSet не будет нужны тектие узкие преобразования
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="dr"></param>
        /// <param name="Value"></param>
        private void ConvertToColumnType(DataColumn dc, DataRow dr, object Value) {
            // Any cast or conversion failure is caught below and shown as a message.
            try {
                // Chooses the conversion from the column's type name.
                switch (dc.DataType.FullName) {
                    case "System.String":
                        // A null Value throws here and ends in the error message.
                        dr[dc] = Value.ToString();
                        break;
                    case "System.Int32":
                        // Each case unboxes, so Value must be of exactly that type. A boxed long,
                        // for example, fails the int cast and shows the error. Column types other
                        // than these four leave the row unchanged.
                        dr[dc] = (int)Value;
                        break;
                    case "System.Decimal":
                        dr[dc] = (decimal)Value;
                        break;
                    case "System.DateTime":
                        dr[dc] = (DateTime)Value;
                        break;
                }
            } catch {
                MessageBox.Show(this, "Ошибка преобразования типов.", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Поиск и Замена вызов
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearchAndReplace_Click(object sender, System.EventArgs e) {
            // Disabled while the search window is open so only one instance exists. The Closed
            // handler re-enables it.
            btnSearchAndReplace.Enabled = false;
            // Disables the menu item together with the button.
            miSearchAndReplace.Enabled = false;
            // The search window gets this form, the offer grid and its view.
            FindReplaceForm = new Velvotra.Common.FindAndReplaceForm((Form)this, this.dgReduceOffer, this.dvReduceOffer);
            // The Closed handler re-enables the button and menu item.
            FindReplaceForm.Closed += new EventHandler(this.SearchAndReplaceForm_EnabledViews);
            // Shown without blocking, so the grid stays usable alongside it.
            FindReplaceForm.Show();
        }

        /// <summary>
        /// Reached from the toolbar button and from the Edit menu.
        /// </summary>
        private void btnFiltersAndSorting_Click(object sender, System.EventArgs e) {
            // A single filter window is reused. It is recreated only after it has been disposed.
            if (this.FilterSortingForm == null || this.FilterSortingForm.IsDisposed) {
                // The window receives this form and the offer grid.
                FilterSortingForm = new FiltersAndSortingForm(this, this.dgReduceOffer);
                FilterSortingForm.Show();
            }
            // Brings an existing window to the front instead of opening another.
            FilterSortingForm.Activate();
        }

        /// <summary>
        /// Handler for the search window's Closed event.
        /// </summary>
        private void SearchAndReplaceForm_EnabledViews(object sender, System.EventArgs e) {
            // Restores the search button and its menu item together.
            btnSearchAndReplace.Enabled = true;
            miSearchAndReplace.Enabled = true;
        }


        private void btnLotCompare_Click(object sender, System.EventArgs e) {
            // Reads the current Differences row through the offer grid.
            DataRow curr_Row = DataGridUtils.GetCurrentRow(dgReduceOffer);
            // Nothing happens without a current row.
            if (curr_Row == null) return;
            // Copies the lot position's property values into the current row, making it Modified.
            // Price, quantity and comments are not touched.
            foreach (DataRow drLotPos in this.Lot_Pos.Select("Lot_Pos_Id = " + curr_Row["Lot_Pos_Id"])) {
                // rp_lot is refilled here; AnalyzeMainFunction refills it per lot position, so
                // this does not affect the next analysis.
                AnalyzePosProp(this.Lot_Pos_Prop, drLotPos, rp_lot, "Lot_Pos_Id");
                for (int i = 0; i < Prop_Name.Length; i++)
                    curr_Row[Prop_Name[i]] = rp_lot.Prop_Value[i];
            }
        }

        /// <summary>
        /// The bulk counterpart of btnLotCompare_Click, reached from its button and menu item.
        /// </summary>
        private void btnLotCompareMass_Click(object sender, System.EventArgs e) {
            // Selecting with the view's RowFilter acts on the rows currently displayed, ignoring
            // sort order.
            foreach (DataRow crr_Row in Differences.Select(this.dvReduceOffer.RowFilter)) {
                // Fills rp_lot from the row's lot position before its values are copied below.
                foreach (DataRow drLotPos in this.Lot_Pos.Select("Lot_Pos_Id = " + crr_Row["Lot_Pos_Id"])) {
                    AnalyzePosProp(this.Lot_Pos_Prop, drLotPos, rp_lot, "Lot_Pos_Id");
                }
                // Copies every property's lot value into the row's offer columns, marking the row
                // Modified.
                for (int i = 0; i < Prop_Name.Length; i++)
                    crr_Row[Prop_Name[i]] = rp_lot.Prop_Value[i];
            }
        }

        private void btnLotUndoCompare_Click(object sender, System.EventArgs e) {
            // Reads the current Differences row through the offer grid.
            DataRow curr_Row = DataGridUtils.GetCurrentRow(dgReduceOffer);
            // Reverts every edit of the row since the last load, including comments, price and
            // quantity, not only property alignment.
            if (curr_Row != null)
                curr_Row.RejectChanges();
        }

        private void btnLotUndoCompareMass_Click(object sender, System.EventArgs e) {
            // Only displayed rows are reverted; rows hidden by filters keep their edits.
            foreach (DataRow crr_Row in Differences.Select(this.dvReduceOffer.RowFilter)) {
                crr_Row.RejectChanges();
            }
        }

        private void btnDataGridCntrl_Click(object sender, System.EventArgs e) {
            // A new column settings window is created on every click, bound to the offer grid and
            // its table style.
            Velvotra.Common.DataGridColumnsCntrl dgCntrl = new Velvotra.Common.DataGridColumnsCntrl(this, this.dgReduceOffer, dgtsReduceOffer);
            // Shown without blocking.
            dgCntrl.Show();
        }

        //событие выхода из формы
        private void miCloseForm_Click(object sender, System.EventArgs e) {
            // Close raises Closing, so unsaved edits still trigger the save prompt.
            this.Close();
        }

        // обработка события отображения по разным причинам
        private void miViewConditionsChanges(object sender, System.EventArgs e) {
        }

        /// <summary>
        /// The handler toggles Checked itself, because a MenuItem does not change it on click.
        /// </summary>
        private void miViewWithOutDistortion_Click(object sender, System.EventArgs e) {
            // Checked means rows without differences are shown. Unchecking enables the filter that
            // hides them.
            if (miViewWithOutDistortion.Checked) {
                // The caption tells the operator that only rows with differences are listed.
                dgReduceOffer.CaptionText = "Список предложений с расхождениями";
                this.dgtsReduceOffer.FilterEnable("ViewWithOutDistortion", true);
                miViewWithOutDistortion.Checked = false;
            } else {
                dgReduceOffer.CaptionText = "Список предложений";
                this.dgtsReduceOffer.FilterEnable("ViewWithOutDistortion", false);
                miViewWithOutDistortion.Checked = true;
            }
        }

        /// <summary>
        /// The argument is the Enabled state to set, so false disables and true re-enables.
        /// </summary>
        private void ControlsDisabled(bool status) {
            // Disabling the form also blocks input to all its child controls.
            this.Enabled = status;
            this.dgReduceOffer.Enabled = status;
            this.dgReduceLot.Enabled = status;
            // Repaints only when re-enabling, after data has changed.
            if (status) {
                this.Refresh();
                this.dgReduceOffer.Refresh();
                this.dgReduceLot.Refresh();
            }
        }

        /// <summary>
        /// Opens the column compare window or brings it to the front.
        /// </summary>
        private void btnCompare_Click(object sender, System.EventArgs e) {
            // A new window is created only if none exists or the last one was disposed.
            if (ccf == null || ccf.IsDisposed) {
                ccf = new CompareColumnsForm(this, this.dgReduceOffer);
                ccf.Show();
            } else
                ccf.Activate();
        }
        #endregion
	}
}
