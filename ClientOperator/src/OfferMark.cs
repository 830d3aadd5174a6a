/*
 * Lets a commission rate offers for one competition, lot by lot, against a criteria tree. The
 * constructor loads all tables from the server into dsOfferMark, binds the lot combo, copies
 * Offer_Mark_Info into the editable Offer_Mark table and builds the tree for the selected lot.
 * Selecting a criterion or an offer runs SetFilters, which rebuilds the offer list when the
 * criterion changes and filters the member-mark grid to that offer and criterion. The calculate
 * button writes proportional marks into Offer_Mark locally. Save sends the changed rows and then
 * reloads everything. Shared state lives in dsOfferMark, _comp_id and _offersFilter.
 */
namespace Velvotra.Client.Operator
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;
    using Velvotra.Common;

    /// <summary>
    /// Form where a tender commission rates offers per lot against a weighted criteria tree. Each
    /// tree node's Tag is a Lot_Criteria row, and each offer list item's Tag is an
    /// Offer_Criteria_Id.
    /// </summary>
    public class OfferMark : Form
    {
        /// <summary>
        /// Every handler reads tables from this set by name, so it has to exist before
        /// RefreshOfferMark fills it.
        /// </summary>
        private DataSet dsOfferMark;
        /// <summary>
        /// Competition id passed to the server on both load and save.
        /// </summary>
        private int _comp_id;
        private TreeView tvOfferCriteria;
        private DataGrid dgComissionMark;
        /// <summary>
        /// View over Offer_Mark that feeds the member-mark grid. Its RowFilter decides which
        /// members' marks are shown, and new and delete are turned off so only existing Mark cells
        /// can be edited.
        /// </summary>
        private DataView dvComissionMark;
        private DataGridTableStyle dataGridTableStyle1;
        private DataGridTextBoxColumn dataGridTextBoxColumn1;
        private DataGridTextBoxColumn dataGridTextBoxColumn2;
        private DataView dvCandidate;
        private Label label2;
        private ComboBox cbLot;
        private DataView dvCriteriaOffer;
        private Button btnSave;
        private Label lCandidate;
        private TextBox tbCriteriaOffer;
        private Label label1;
        private GroupBox groupBox1;
        private Panel panel1;
        private Panel panel2;
        private Panel panel3;
        private Label label3;
        private Panel panel4;
        private ListView lvOfferCriteria;
        private ColumnHeader columnHeaderCandidate;
        private ColumnHeader columnHeaderOfferCriteria;
        private ColumnHeader columnHeaderOfferMark;
        private Splitter splitter2;
        private Splitter splitter1;
        private Button bSetComissionMark;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Filter string the offer list was last built from. SetFilters compares against it to skip
        /// needless rebuilds, and FillCriteriaTree clears it so the next selection forces a
        /// rebuild.
        /// </summary>
        private string _offersFilter = string.Empty;

        public OfferMark()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Loads everything for the competition and applies filters. The parameterless constructor
        /// loads nothing and leaves dsOfferMark null.
        /// </summary>
        public OfferMark(int Comp_Id)
        {
            this.InitializeComponent();
            // Created before the refresh, which clears or creates its named tables inside this
            // set.
            this.dsOfferMark = new DataSet();
            this._comp_id = Comp_Id;
            this.RefreshOfferMark(Comp_Id);
            // Applies the first row filters. With no tree node selected, these are the -1 defaults
            // that show no rows.
            this.SetFilters();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a top bar with the lot combo and save button, the criteria tree over
        /// the offer list on the left, and the member grid, supplier box and offered-text box on
        /// the right. It also wires the handlers used below.
        /// </summary>
        private void InitializeComponent()
        {
            ResourceManager manager = new ResourceManager(typeof(OfferMark));
            this.tvOfferCriteria = new TreeView();
            this.dgComissionMark = new DataGrid();
            this.dvComissionMark = new DataView();
            this.dataGridTableStyle1 = new DataGridTableStyle();
            this.dataGridTextBoxColumn1 = new DataGridTextBoxColumn();
            this.dataGridTextBoxColumn2 = new DataGridTextBoxColumn();
            this.dvCandidate = new DataView();
            this.label2 = new Label();
            this.cbLot = new ComboBox();
            this.dvCriteriaOffer = new DataView();
            this.btnSave = new Button();
            this.lCandidate = new Label();
            this.tbCriteriaOffer = new TextBox();
            this.label1 = new Label();
            this.groupBox1 = new GroupBox();
            this.panel1 = new Panel();
            this.splitter2 = new Splitter();
            this.panel3 = new Panel();
            this.lvOfferCriteria = new ListView();
            this.columnHeaderCandidate = new ColumnHeader();
            this.columnHeaderOfferCriteria = new ColumnHeader();
            this.columnHeaderOfferMark = new ColumnHeader();
            this.label3 = new Label();
            this.panel2 = new Panel();
            this.panel4 = new Panel();
            this.splitter1 = new Splitter();
            this.bSetComissionMark = new Button();
            this.dgComissionMark.BeginInit();
            this.dvComissionMark.BeginInit();
            this.dvCandidate.BeginInit();
            this.dvCriteriaOffer.BeginInit();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel4.SuspendLayout();
            base.SuspendLayout();
            this.tvOfferCriteria.Dock = DockStyle.Top;
            this.tvOfferCriteria.FullRowSelect = true;
            this.tvOfferCriteria.HideSelection = false;
            this.tvOfferCriteria.ImageIndex = -1;
            this.tvOfferCriteria.Location = new System.Drawing.Point(0, 0);
            this.tvOfferCriteria.Name = "tvOfferCriteria";
            this.tvOfferCriteria.SelectedImageIndex = -1;
            this.tvOfferCriteria.Size = new System.Drawing.Size(0x170, 0xc0);
            this.tvOfferCriteria.TabIndex = 8;
            this.tvOfferCriteria.AfterSelect += new TreeViewEventHandler(this.tvOfferCriteria_AfterSelect);
            this.dgComissionMark.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dgComissionMark.BackgroundColor = SystemColors.Window;
            this.dgComissionMark.CaptionText = "Комиссия";
            this.dgComissionMark.DataMember = "";
            this.dgComissionMark.DataSource = this.dvComissionMark;
            this.dgComissionMark.HeaderForeColor = SystemColors.ControlText;
            this.dgComissionMark.Location = new System.Drawing.Point(8, 0);
            this.dgComissionMark.Name = "dgComissionMark";
            this.dgComissionMark.Size = new System.Drawing.Size(0x1a8, 0xc0);
            this.dgComissionMark.TabIndex = 9;
            this.dgComissionMark.TableStyles.AddRange(new DataGridTableStyle[] { this.dataGridTableStyle1 });
            this.dvComissionMark.AllowDelete = false;
            this.dvComissionMark.AllowNew = false;
            this.dataGridTableStyle1.DataGrid = this.dgComissionMark;
            this.dataGridTableStyle1.GridColumnStyles.AddRange(new DataGridColumnStyle[] { this.dataGridTextBoxColumn1, this.dataGridTextBoxColumn2 });
            this.dataGridTableStyle1.HeaderForeColor = SystemColors.ControlText;
            this.dataGridTableStyle1.MappingName = "Offer_Mark";
            this.dataGridTextBoxColumn1.Format = "";
            this.dataGridTextBoxColumn1.FormatInfo = null;
            this.dataGridTextBoxColumn1.HeaderText = "Член комиссии";
            this.dataGridTextBoxColumn1.MappingName = "Name";
            this.dataGridTextBoxColumn1.ReadOnly = true;
            this.dataGridTextBoxColumn1.Width = 220;
            this.dataGridTextBoxColumn2.Format = "";
            this.dataGridTextBoxColumn2.FormatInfo = null;
            this.dataGridTextBoxColumn2.HeaderText = "Балл";
            this.dataGridTextBoxColumn2.MappingName = "Mark";
            this.dataGridTextBoxColumn2.NullText = "";
            this.dataGridTextBoxColumn2.Width = 0x4b;
            this.dvCandidate.AllowDelete = false;
            this.dvCandidate.AllowNew = false;
            this.label2.Location = new System.Drawing.Point(0, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0x38, 0x18);
            this.label2.TabIndex = 2;
            this.label2.Text = "Лот";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbLot.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbLot.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbLot.ItemHeight = 13;
            this.cbLot.Location = new System.Drawing.Point(0x38, 8);
            this.cbLot.Name = "cbLot";
            this.cbLot.Size = new System.Drawing.Size(0x2b8, 0x15);
            this.cbLot.TabIndex = 0;
            this.cbLot.SelectedIndexChanged += new EventHandler(this.cbLot_SelectedIndexChanged);
            this.dvCriteriaOffer.AllowDelete = false;
            this.dvCriteriaOffer.AllowEdit = false;
            this.dvCriteriaOffer.AllowNew = false;
            this.btnSave.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnSave.FlatStyle = FlatStyle.Flat;
            this.btnSave.ForeColor = SystemColors.Control;
            this.btnSave.Image = (System.Drawing.Image) manager.GetObject("btnSave.Image");
            this.btnSave.Location = new System.Drawing.Point(0x300, 8);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(30, 30);
            this.btnSave.TabIndex = 0x25;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.lCandidate.Dock = DockStyle.Fill;
            this.lCandidate.Location = new System.Drawing.Point(3, 0x10);
            this.lCandidate.Name = "lCandidate";
            this.lCandidate.Size = new System.Drawing.Size(0x1a2, 0x35);
            this.lCandidate.TabIndex = 0x26;
            this.tbCriteriaOffer.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbCriteriaOffer.Location = new System.Drawing.Point(8, 0x130);
            this.tbCriteriaOffer.Multiline = true;
            this.tbCriteriaOffer.Name = "tbCriteriaOffer";
            this.tbCriteriaOffer.ReadOnly = true;
            this.tbCriteriaOffer.ScrollBars = ScrollBars.Vertical;
            this.tbCriteriaOffer.Size = new System.Drawing.Size(0x1a8, 0xc0);
            this.tbCriteriaOffer.TabIndex = 0x27;
            this.tbCriteriaOffer.Text = "";
            this.label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.label1.Location = new System.Drawing.Point(8, 280);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0x1a8, 0x10);
            this.label1.TabIndex = 40;
            this.label1.Text = "Предложено";
            this.groupBox1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.lCandidate);
            this.groupBox1.Location = new System.Drawing.Point(8, 200);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(0x1a8, 0x48);
            this.groupBox1.TabIndex = 0x29;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Поставщик";
            this.panel1.Controls.Add(this.splitter2);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.tvOfferCriteria);
            this.panel1.Dock = DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 40);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(0x170, 0x206);
            this.panel1.TabIndex = 0x2a;
            this.splitter2.Dock = DockStyle.Top;
            this.splitter2.Location = new System.Drawing.Point(0, 0xc0);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(0x170, 3);
            this.splitter2.TabIndex = 10;
            this.splitter2.TabStop = false;
            this.panel3.Controls.Add(this.bSetComissionMark);
            this.panel3.Controls.Add(this.lvOfferCriteria);
            this.panel3.Controls.Add(this.label3);
            this.panel3.Dock = DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0xc0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(0x170, 0x146);
            this.panel3.TabIndex = 9;
            this.lvOfferCriteria.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvOfferCriteria.Columns.AddRange(new ColumnHeader[] { this.columnHeaderCandidate, this.columnHeaderOfferCriteria, this.columnHeaderOfferMark });
            this.lvOfferCriteria.FullRowSelect = true;
            this.lvOfferCriteria.GridLines = true;
            this.lvOfferCriteria.HideSelection = false;
            this.lvOfferCriteria.Location = new System.Drawing.Point(0, 0x20);
            this.lvOfferCriteria.MultiSelect = false;
            this.lvOfferCriteria.Name = "lvOfferCriteria";
            this.lvOfferCriteria.Size = new System.Drawing.Size(0x170, 0x128);
            this.lvOfferCriteria.TabIndex = 1;
            this.lvOfferCriteria.View = View.Details;
            this.lvOfferCriteria.Resize += new EventHandler(this.lvOfferCriteria_Resize);
            this.lvOfferCriteria.SelectedIndexChanged += new EventHandler(this.lvOfferCriteria_SelectedIndexChanged);
            this.columnHeaderCandidate.Text = "Участник";
            this.columnHeaderCandidate.Width = 0x86;
            this.columnHeaderOfferCriteria.Text = "Предложено";
            this.columnHeaderOfferCriteria.Width = 0x9d;
            this.columnHeaderOfferMark.Text = "Рейтинг";
            this.columnHeaderOfferMark.Width = 0x47;
            this.label3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.label3.Location = new System.Drawing.Point(8, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(240, 0x17);
            this.label3.TabIndex = 0;
            this.label3.Text = "Предложения";
            this.panel2.Controls.Add(this.btnSave);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.cbLot);
            this.panel2.Dock = DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(0x328, 40);
            this.panel2.TabIndex = 0x2b;
            this.panel4.Controls.Add(this.label1);
            this.panel4.Controls.Add(this.groupBox1);
            this.panel4.Controls.Add(this.dgComissionMark);
            this.panel4.Controls.Add(this.tbCriteriaOffer);
            this.panel4.Dock = DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0x170, 40);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(0x1b8, 0x206);
            this.panel4.TabIndex = 0x2c;
            this.splitter1.Location = new System.Drawing.Point(0x170, 40);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 0x206);
            this.splitter1.TabIndex = 0x2d;
            this.splitter1.TabStop = false;
            this.bSetComissionMark.Location = new System.Drawing.Point(0x100, 8);
            this.bSetComissionMark.Name = "bSetComissionMark";
            this.bSetComissionMark.Size = new System.Drawing.Size(0x70, 0x17);
            this.bSetComissionMark.TabIndex = 2;
            this.bSetComissionMark.Text = "Рассчитать баллы";
            this.bSetComissionMark.Click += new EventHandler(this.bSetComissionMark_Click);
            base.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            base.ClientSize = new System.Drawing.Size(0x328, 0x22a);
            base.Controls.Add(this.splitter1);
            base.Controls.Add(this.panel4);
            base.Controls.Add(this.panel1);
            base.Controls.Add(this.panel2);
            base.Name = "OfferMark";
            this.Text = "Оценка предложений по критериям";
            this.dgComissionMark.EndInit();
            this.dvComissionMark.EndInit();
            this.dvCandidate.EndInit();
            this.dvCriteriaOffer.EndInit();
            this.groupBox1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        private void RefreshOfferMark(int Comp_Id)
        {
            // Reloads every table from the server, so edits not yet sent are dropped.
            Utils.ClearOrCreateTables(this.dsOfferMark, new string[] { "Lot", "Lot_Criteria", "Offer_Criteria", "Offer_Mark", "Offer_Mark_Info" });
            // Rows from the server are merged into the tables cleared above, matched by table
            // name.
            this.dsOfferMark.Merge(ServerProxyCommon.Instance.GetOfferMarkInfo(Comp_Id));
            // Lots are bound before the tree is built, because AddBranch builds nothing until the
            // lot combo holds an int value.
            this.SetLotDataSource();
            // Rows.Find in SetFilters and in the list's selection handler needs this key. Without
            // it, Find throws MissingPrimaryKeyException.
            if (this.dsOfferMark.Tables["Offer_Criteria"].PrimaryKey.Length == 0)
            {
                this.dsOfferMark.Tables["Offer_Criteria"].PrimaryKey = new DataColumn[] { this.dsOfferMark.Tables["Offer_Criteria"].Columns["Offer_Criteria_Id"] };
            }
            // Rebinds the grid's view to this set's Offer_Mark table.
            this.dvComissionMark.Table = this.dsOfferMark.Tables["Offer_Mark"];
            // Offer_Mark is the table the grid edits and Save sends. It is rebuilt here from the
            // Offer_Mark_Info rows.
            this.FillMarkTable();
            this.FillCriteriaTree();
        }

        /// <summary>
        /// Rebuilds the offer list for one criterion. Each item shows the candidate, the offered
        /// value with the criterion's unit, and the offer's Mark, and keeps its Offer_Criteria_Id
        /// in Tag.
        /// </summary>
        private void FillOffersList(string filter)
        {
            // Stored before the list is rebuilt. The nested SetFilters call below then sees a
            // matching filter and does not rebuild the list again.
            this._offersFilter = filter;
            int num = 0;
            // Remembers the selected offer's id so it can be reselected after the rebuild. The
            // value is 0 when nothing is selected.
            if (this.lvOfferCriteria.SelectedItems.Count != 0)
            {
                num = (int) this.lvOfferCriteria.SelectedItems[0].Tag;
            }
            this.lvOfferCriteria.Items.Clear();
            // With a filter such as "Lot_Head_Id = 12", only that criterion's offers are listed,
            // in table order.
            foreach (DataRow row in this.dsOfferMark.Tables["Offer_Criteria"].Select(filter))
            {
                ListViewItem item = new ListViewItem();
                item.Text = row["Candidate_Name"].ToString();
                // The selected node is read again for each row. It supplies the unit appended to
                // every offered value.
                TreeNode selectedNode = this.tvOfferCriteria.SelectedNode;
                DataRow tag = null;
                if (selectedNode != null)
                {
                    tag = (DataRow) selectedNode.Tag;
                }
                // Appends the selected criterion's Enum value to the offered value as its unit.
                item.SubItems.Add(string.Format("{0} {1}", row["CriteriaOffer"], (tag == null) ? string.Empty : tag["Enum"]));
                item.SubItems.Add(row["Mark"].ToString());
                // This boxed int is what reselection, Rows.Find and the selection handler read
                // back.
                item.Tag = row["Offer_Criteria_Id"];
                this.lvOfferCriteria.Items.Add(item);
                if (num == ((int) row["Offer_Criteria_Id"]))
                {
                    item.Selected = true;
                }
            }
            // When the remembered offer is not in the new list, the first offer is selected
            // instead.
            if ((this.lvOfferCriteria.SelectedItems.Count == 0) && (this.lvOfferCriteria.Items.Count != 0))
            {
                this.lvOfferCriteria.Items[0].Selected = true;
                this.SetFilters();
            }
        }

        /// <summary>
        /// Makes one editable Offer_Mark row for each Offer_Mark_Info row, copying the same twelve
        /// fields.
        /// </summary>
        private void FillMarkTable()
        {
            DataTable table = this.dsOfferMark.Tables["Offer_Mark"];
            // Columns are added only on first use. Adding them again would throw
            // DuplicateNameException.
            if (table.Columns.Count == 0)
            {
                table.Columns.Add("Offer_Mark_Id", typeof(int));
                table.Columns.Add("Offer_Criteria_Id", typeof(int));
                table.Columns.Add("Lot_Head_Id", typeof(int));
                table.Columns.Add("Offer_Id", typeof(int));
                table.Columns.Add("CriteriaOffer", typeof(string));
                table.Columns.Add("Parent", typeof(int));
                table.Columns.Add("Criteria_Name", typeof(string));
                table.Columns.Add("Weighting_Factor", typeof(decimal));
                table.Columns.Add("Comp_Id", typeof(int));
                table.Columns.Add("Mark", typeof(decimal));
                table.Columns.Add("CompetitionWorkGroup_Id", typeof(int));
                table.Columns.Add("Name", typeof(string));
                table.AcceptChanges();
            }
            foreach (DataRow row in this.dsOfferMark.Tables["Offer_Mark_Info"].Rows)
            {
                DataRow row2 = table.NewRow();
                row2["Offer_Mark_Id"] = row["Offer_Mark_Id"];
                // The source column is spelled with a lowercase c. DataRow name lookup falls back
                // to a case-insensitive match, so it still resolves as long as only one column
                // matches.
                row2["Offer_Criteria_Id"] = row["Offer_criteria_Id"];
                row2["Lot_Head_Id"] = row["Lot_Head_Id"];
                row2["Offer_Id"] = row["Offer_Id"];
                row2["CriteriaOffer"] = row["CriteriaOffer"];
                row2["Parent"] = row["Parent"];
                row2["Criteria_Name"] = row["Criteria_Name"];
                row2["Weighting_Factor"] = row["Weighting_Factor"];
                row2["Comp_Id"] = row["Comp_Id"];
                row2["Mark"] = row["Mark"];
                row2["CompetitionWorkGroup_Id"] = row["CompetitionWorkGroup_Id"];
                row2["Name"] = row["Name"];
                table.Rows.Add(row2);
                // Rows with a CheckMark value are marked Unchanged. All other rows stay Added, so
                // GetChanges includes them on save even if nobody edited them.
                if (!row.IsNull("CheckMark"))
                {
                    row2.AcceptChanges();
                }
            }
        }

        private void SetLotDataSource()
        {
            // The check stops repeated refreshes from adding NumName twice.
            if (!this.dsOfferMark.Tables["Lot"].Columns.Contains("NumName"))
            {
                this.dsOfferMark.Tables["Lot"].Columns.Add("NumName");
                // Computed column shown in the combo, for example lot number "3" and name "Pipes"
                // give "3 Pipes".
                this.dsOfferMark.Tables["Lot"].Columns["NumName"].Expression = "Lot_Numer + ' ' + Lot_Name";
            }
            this.cbLot.ValueMember = "Lot_Id";
            this.cbLot.DisplayMember = "NumName";
            // DataSource is assigned last so the value and display members already apply when
            // binding starts.
            this.cbLot.DataSource = this.dsOfferMark.Tables["Lot"];
        }

        /// <summary>
        /// Rebuilds the tree for the lot currently chosen in the combo, starting from criteria
        /// whose Parent is 0.
        /// </summary>
        private void FillCriteriaTree()
        {
            this.tvOfferCriteria.Nodes.Clear();
            // Cleared so the next SetFilters rebuilds the offer list, even when the new criterion
            // gives the same filter string as before.
            this._offersFilter = string.Empty;
            // Only rows with Parent = 0 start the walk. A row whose Parent is null matches no
            // "[Parent] = n" filter, so it is never reached. The table passed in is only handed on
            // to the recursive calls.
            this.AddBranch(this.dsOfferMark.Tables["Offer_Mark"], 0);
        }

        /// <summary>
        /// Recursively adds the criteria under par_id for the selected lot. A criterion that
        /// already has a node is not added again, but its children are still walked.
        /// </summary>
        private void AddBranch(DataTable dt, int par_id)
        {
            if ((this.cbLot.SelectedValue != null) && (this.cbLot.SelectedValue is int))
            {
                int num = (int) this.cbLot.SelectedValue;
                // With par_id 0 and lot 7, the filter is "[Parent] = 0 AND [Lot_Id] = 7".
                foreach (DataRow row in this.dsOfferMark.Tables["Lot_Criteria"].Select(string.Concat(new object[] { "[Parent] = ", par_id, " AND [Lot_Id] = ", num })))
                {
                    TreeNode node3 = new TreeNode();
                    // FindNodeById walks the whole tree, so each row costs a full search.
                    if (this.FindNodeById((int) row["Lot_Head_Id"], null) != null)
                    {
                        // Recurses only when at least one child row exists for this lot.
                        if (this.dsOfferMark.Tables["Lot_Criteria"].Select("[Parent] = " + row["Lot_Head_Id"].ToString() + " AND [Lot_Id] = " + num.ToString()).Length > 0)
                        {
                            this.AddBranch(dt, (int) row["Lot_Head_Id"]);
                        }
                    }
                    else
                    {
                        node3.Tag = row;
                        // Top-level criteria (Parent null or 0) show their weight as a percentage,
                        // for example "[Name: 40%]". Nested criteria show it in points, for
                        // example "[Name: 5 б.]".
                        node3.Text = string.Format("[{0}: {1}{2}]", row["Criteria_Name"], row["Weighting_Factor"], (row.IsNull("Parent") || (((int) row["Parent"]) == 0)) ? "%" : " б.");
                        // For a top-level row, Parent 0 usually finds no node, so AddNode puts the
                        // new node at the root.
                        TreeNode parent_node = this.FindNodeById((int) row["Parent"], null);
                        this.AddNode(node3, parent_node);
                        if (this.dsOfferMark.Tables["Lot_Criteria"].Select("[Parent] = " + row["Lot_Head_Id"].ToString() + " AND [Lot_Id] = " + num.ToString()).Length > 0)
                        {
                            this.AddBranch(dt, (int) row["Lot_Head_Id"]);
                        }
                        // Each added node is expanded, so the whole tree opens fully once it is
                        // built.
                        node3.Expand();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing if a node with the same Lot_Head_Id is already in the tree.
        /// </summary>
        public void AddNode(TreeNode node, TreeNode parent_node)
        {
            if (this.FindNodeById((int) ((DataRow) node.Tag)["Lot_Head_Id"], null) == null)
            {
                if (parent_node != null)
                {
                    // With a null parent, the node is added at the tree's root.
                    parent_node.Nodes.Add(node);
                }
                else
                {
                    this.tvOfferCriteria.Nodes.Add(node);
                }
            }
        }

        /// <summary>
        /// Depth-first search for the first node whose Lot_Head_Id matches. A null parent searches
        /// the whole tree. Every node's Tag must be a DataRow.
        /// </summary>
        public TreeNode FindNodeById(int node_id, TreeNode parent_node)
        {
            if (parent_node == null)
            {
                foreach (TreeNode node in this.tvOfferCriteria.Nodes)
                {
                    if (((int) ((DataRow) node.Tag)["Lot_Head_Id"]) == node_id)
                    {
                        return node;
                    }
                    TreeNode found = this.FindNodeById(node_id, node);
                    if (found != null)
                    {
                        return found;
                    }
                }
                return null;
            }
            // Searches only the descendants of parent_node. The parent itself is never compared.
            foreach (TreeNode node2 in parent_node.Nodes)
            {
                if (((int) ((DataRow) node2.Tag)["Lot_Head_Id"]) == node_id)
                {
                    return node2;
                }
                TreeNode node3 = this.FindNodeById(node_id, node2);
                if (node3 != null)
                {
                    return node3;
                }
            }
            return null;
        }

        private void tvOfferCriteria_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.SetFilters();
        }

        private void SetFilters()
        {
            // Defaults used when no criterion is selected. The grids then show only rows whose id
            // is -1.
            string filter = "Lot_Head_Id = -1";
            string str2 = "Offer_Id = -1";
            TreeNode selectedNode = this.tvOfferCriteria.SelectedNode;
            if (selectedNode != null)
            {
                DataRow tag = (DataRow) selectedNode.Tag;
                // With a selected criterion whose Lot_Head_Id is 12, the filter becomes
                // "Lot_Head_Id = 12".
                filter = string.Format("Lot_Head_Id = {0}", tag["Lot_Head_Id"]);
                // The offer list is rebuilt only when the criterion changes.
                if (!this._offersFilter.Equals(filter))
                {
                    // This rebuild may select the first offer and call SetFilters again. The outer
                    // call then carries on and reads that new selection.
                    this.FillOffersList(filter);
                }
                DataRow row2 = null;
                if (this.lvOfferCriteria.SelectedItems.Count != 0)
                {
                    ListViewItem item = this.lvOfferCriteria.SelectedItems[0];
                    // Rows.Find depends on the primary key set in RefreshOfferMark. It returns
                    // null when the id is no longer in the table.
                    row2 = this.dsOfferMark.Tables["Offer_Criteria"].Rows.Find((int) item.Tag);
                }
                // Member marks are shown only for a leaf criterion whose type allows commission
                // marks, and only when an offer is selected.
                if (((row2 != null) && Criterias.AllowComissionMark(tag["CriteriaType"].ToString())) && (selectedNode.Nodes.Count == 0))
                {
                    // With offer 40 and criterion 12, the filter is "Offer_Id = 40 AND Lot_Head_Id
                    // = 12". It shows each member's row for that pair.
                    str2 = string.Format("Offer_Id = {0} AND Lot_Head_Id = {1}", row2["Offer_Id"], tag["Lot_Head_Id"]);
                }
                this.dvComissionMark.RowFilter = str2;
            }
            else
            {
                // dvCriteriaOffer gets a filter only here, when no criterion is selected.
                this.dvCriteriaOffer.RowFilter = filter;
                this.dvComissionMark.RowFilter = str2;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Only added or modified Offer_Mark rows are sent. If the call throws, the refresh is
            // skipped and local edits remain.
            DataTable changes = this.dsOfferMark.Tables["Offer_Mark"].GetChanges();
            if (changes != null)
            {
                // Marks edited in the grid or set by the calculate button leave rows Added or
                // Modified, so they are included in this batch.
                ServerProxyCommon.Instance.SetOfferMark(changes, this._comp_id);
            }
            // The reload clears the tree and builds it again, so the previous node selection is
            // lost. SetFilters then applies filters for whatever the tree now has selected.
            this.RefreshOfferMark(this._comp_id);
            this.SetFilters();
        }

        private void cbLot_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the lot rebuilds the tree from the new Lot_Id value.
            this.FillCriteriaTree();
        }

        private void lvOfferCriteria_Resize(object sender, EventArgs e)
        {
            Control control = sender as Control;
            // The offered-value column takes the width left over by the other two columns, minus
            // one pixel.
            this.columnHeaderOfferCriteria.Width = control.ClientSize.Width - (this.columnHeaderCandidate.Width + this.columnHeaderOfferMark.Width) - 1;
        }

        private void lvOfferCriteria_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Also raised when the selection is cleared. With nothing selected, nothing is
            // updated.
            if (this.lvOfferCriteria.SelectedItems.Count != 0)
            {
                ListViewItem item = this.lvOfferCriteria.SelectedItems[0];
                // Filters are applied first so the member grid matches the new offer before the
                // labels change.
                this.SetFilters();
                DataRow row = this.dsOfferMark.Tables["Offer_Criteria"].Rows.Find((int) item.Tag);
                if (row != null)
                {
                    this.lCandidate.Text = row["Candidate_Name"].ToString();
                    // Shows the offered text in full in the read-only box. The list column may cut
                    // it short.
                    this.tbCriteriaOffer.Text = row["CriteriaOffer"].ToString();
                }
            }
        }

        /// <summary>
        /// Sets every member's mark in proportion to the offered numbers: mark = offer / highest
        /// offer × weight, rounded to 2 places. Example: weight 10 and offers 50, 80, 100 give
        /// marks 5, 8 and 10. Changes stay local until Save.
        /// </summary>
        private void bSetComissionMark_Click(object sender, EventArgs e)
        {
            TreeNode selectedNode = this.tvOfferCriteria.SelectedNode;
            if (selectedNode != null)
            {
                DataRow tag = (DataRow) selectedNode.Tag;
                if (Criterias.AllowComissionMark(tag["CriteriaType"].ToString()))
                {
                    // Only offers for the selected criterion are scanned. The first pass checks
                    // every value and finds the highest.
                    string filter = string.Format("Lot_Head_Id = {0}", tag["Lot_Head_Id"]);
                    decimal num = 0M;
                    foreach (DataRow row2 in this.dsOfferMark.Tables["Offer_Criteria"].Select(filter))
                    {
                        // One non-numeric offer aborts the calculation before any mark is changed.
                        if (!Utils.StringIsDecimal(row2["CriteriaOffer"].ToString()))
                        {
                            MessageBox.Show(this, "Для автоматического расчёта баллов необходимо, чтобы в предложениях содержались только числовые данные!", "Ошибка авторасчёта");
                            return;
                        }
                        decimal num3 = Utils.StringToDecimal(row2["CriteriaOffer"].ToString());
                        // The highest starts at 0, so only positive offers can raise it.
                        if (num < num3)
                        {
                            num = num3;
                        }
                    }
                    // The highest value starts at 0. If no offer is above zero, the factor is 0
                    // and all marks become 0.
                    decimal num4 = (num == 0M) ? 0M : (((decimal) tag["Weighting_Factor"]) / num);
                    foreach (DataRow row3 in this.dsOfferMark.Tables["Offer_Criteria"].Select(filter))
                    {
                        decimal num6 = Utils.StringToDecimal(row3["CriteriaOffer"].ToString());
                        // For example, weight 10 and highest offer 80 give a factor of 0.125, so
                        // an offer of 60 gives 7.5.
                        decimal num7 = num6 * num4;
                        // The same mark is written for every commission member of that offer and
                        // criterion.
                        foreach (DataRow row4 in this.dsOfferMark.Tables["Offer_Mark"].Select(string.Format("Offer_Id = {0} AND Lot_Head_Id = {1}", row3["Offer_Id"], tag["Lot_Head_Id"])))
                        {
                            // decimal.Round with no mode rounds halves to even, so 2.345 becomes
                            // 2.34 and 2.355 becomes 2.36.
                            row4["Mark"] = decimal.Round(num7, 2);
                        }
                    }
                }
            }
        }
    }
}
