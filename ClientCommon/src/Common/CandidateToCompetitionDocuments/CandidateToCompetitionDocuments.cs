/*
 * Shows and edits, per candidate and envelope, which documents are recorded for one competition.
 * RefreshData fetches a DataSet through the server proxy, and FillForm binds the combos, pick
 * lists and three grids to DataViews over its tables. The filter builders then narrow those views
 * by candidate, envelope and Priority. The add and delete handlers change CandidateCompetitionDoc
 * rows in memory and rebuild the pick-list filters. SaveChanges sends only the pending rows and
 * rebinds to the DataSet the server returns. A load must succeed before the editing handlers run,
 * since they read dsDocuments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Velvotra.Common.CandidateToCompetitionDocuments
{
    /// <summary>
    /// Priority 1 and 2 rows of CandidateCompetitionDoc get a document type chosen from the
    /// required-documents lists. Priority 3 rows get a name chosen from DocumentNames. Every row
    /// carries the competition, candidate and envelope (Cover_Id) ids.
    /// </summary>
    public class CandidateToCompetitionDocuments : Form
    {
        /// <summary>
        /// Null until the first successful load. Each FillForm replaces it as a whole and rebinds
        /// every view to the new tables rather than merging into the old ones.
        /// </summary>
        private DataSet dsDocuments = null;
        /// <summary>
        /// Passed to both server calls and written into Comp_Id of each row the add handlers
        /// create.
        /// </summary>
        private int _competitionId = 0;
        /// <summary>
        /// Competition Type from the loaded data. FillForm uses it to decide whether the editing
        /// buttons are enabled.
        /// </summary>
        private int _type = 0;
        private String _status = String.Empty;

        private Label label1;
        private Label label2;
        private ComboBox cbCandidate;
        private ComboBox cbCovers;
        private ListBox lbDocumentsType1;
        private ListBox lbDocumentsType2;
        private ComboBox cbDocumentsOther;
        private Button bAddType2Doc;
        private Button refreshButton;
        private Button saveChangesButton;
        /// <summary>
        /// dvCandDocType1 and dvCandDocType2 are views over CandidateCompetitionDoc for the
        /// priority-1 and priority-2 grids. The designer disallows new rows and deletes through
        /// them, so rows change only through the buttons.
        /// </summary>
        private DataView dvCandDocType1;
        private DataView dvCandDocType2;
        /// <summary>
        /// dvCompDocType1 and dvCompDocType2 are views over CandidateCompetitionRequiredDocs that
        /// feed the two list boxes. Their filters hide the types already added for the current
        /// candidate and envelope.
        /// </summary>
        private DataView dvCompDocType1;
        private DataView dvCompDocType2;
        private DataGridTableStyle dataGridTableStyle1;
        private DataGridTextBoxColumn dataGridTextBoxColumn1;
        private DataGridTextBoxColumn dataGridTextBoxColumn2;
        private DataGridTableStyle dataGridTableStyle2;
        private DataGridTextBoxColumn dataGridTextBoxColumn3;
        private DataGridTextBoxColumn dataGridTextBoxColumn4;
        /// <summary>
        /// Envelope rows from CompCovers behind cbCovers. CreateCoversFilter narrows them to the
        /// selected candidate, so the envelope list follows the candidate choice.
        /// </summary>
        private DataView dvCovers;
        private Button bAddType1Doc;
        private Button bDelType1Doc;
        private DataGrid dgType1Doc;
        private DataGrid dgType2Doc;
        private Button bDelType2Doc;
        private Button bDelOtherDoc;
        private Button bAddOtherDoc;
        private DataGrid dgOtherDoc;
        /// <summary>
        /// View for the priority-3 grid. It keeps the DataView defaults for AllowNew and
        /// AllowDelete, so rows can also be typed straight into that grid and take the column
        /// defaults set by the selection handlers.
        /// </summary>
        private DataView dvOtherDoc;
        private DataGridTableStyle dataGridTableStyle3;
        private DataGridTextBoxColumn dataGridTextBoxColumn5;
        private DataGridTextBoxColumn dataGridTextBoxColumn6;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Builds only the controls; nothing is loaded and _competitionId stays 0.
        /// </summary>
        protected CandidateToCompetitionDocuments()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The form stays empty until RefreshData loads the data.
        /// </summary>
        public CandidateToCompetitionDocuments(int competitionId): this()
        {
            _competitionId = competitionId;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns false and keeps the current data when the server returns null. Otherwise any
        /// unsaved edits are replaced.
        /// </summary>
        public bool RefreshData()
        {
            // The call returns the DataSet directly, so the UI thread waits for the server.
            DataSet data = ServerProxyCommon.Instance.GetCandidateToCompetitionDocumentsData(_competitionId);
            if (data == null)
                return false;

            FillForm(data);
            return true;
        }

        /// <summary>
        /// Called after both a load and a save. It sets the edit permissions from the competition
        /// type, rebinds every view and combo to newData, then rebuilds the filters and restores
        /// the previous selection.
        /// </summary>
        private void FillForm(DataSet newData)
        {
            // Rebinding the combos below resets their selection, so the current ids are saved here
            // and restored at the end of this method. Only ids above zero are restored; anything
            // else falls back to the first row.
            int currentCand = cbCandidate.SelectedValue is int ? (int)cbCandidate.SelectedValue : -1;
            int currentCover = cbCovers.SelectedValue is int ? (int)cbCovers.SelectedValue : -1;

            dsDocuments = newData;

            // This assumes the Competition table has at least one row, and that its Type and
            // Status values are an int and a string.
            _type = (int)dsDocuments.Tables["Competition"].Rows[0]["Type"];
            _status = (String)dsDocuments.Tables["Competition"].Rows[0]["Status"];

            bool readOnly = false;
            // Only competition types 6, 3, 302 and 301 allow editing. For all others, the add,
            // delete and save buttons are disabled, but refresh stays enabled.
            readOnly |= (_type != 6 && _type != 3 && _type != 302 && _type != 301);
            // For example, _type 302 leaves all seven buttons enabled and _type 4 disables them.
            // The Lists cells in the grids are not locked by this.
            saveChangesButton.Enabled = !readOnly;
            bAddType1Doc.Enabled = !readOnly;
            bAddType2Doc.Enabled = !readOnly;
            bAddOtherDoc.Enabled = !readOnly;
            bDelType1Doc.Enabled = !readOnly;
            bDelType2Doc.Enabled = !readOnly;
            bDelOtherDoc.Enabled = !readOnly;


            // Both typed grids share one table; CreateCandidateDocFilter separates them by
            // Priority and envelope.
            dvCandDocType1.Table = dsDocuments.Tables["CandidateCompetitionDoc"];
            dvCandDocType2.Table = dsDocuments.Tables["CandidateCompetitionDoc"];

            // Both pick lists read the same required-documents table. Each one is split by
            // Priority in CreatePriorityFilters.
            dvCompDocType1.Table = dsDocuments.Tables["CandidateCompetitionRequiredDocs"];
            lbDocumentsType1.ValueMember = "CandidateDocTypes_Id";
            lbDocumentsType1.DisplayMember = "Name";
            dvCompDocType2.Table = dsDocuments.Tables["CandidateCompetitionRequiredDocs"];
            lbDocumentsType2.ValueMember = "CandidateDocTypes_Id";
            lbDocumentsType2.DisplayMember = "Name";

            // ValueMember is set before DataSource so that SelectedValue is the id column from the
            // first binding. The selection handlers return early unless SelectedValue is an int.
            cbCandidate.ValueMember = "Candidate_Id";
            cbCandidate.DisplayMember = "Candidate_Name";
            // Assigning DataSource can raise SelectedIndexChanged, whose handlers read
            // dsDocuments. That is why dsDocuments is set first.
            cbCandidate.DataSource = dsDocuments.Tables["Candidate"];

            dvCovers.Table = dsDocuments.Tables["CompCovers"];
            cbCovers.ValueMember = "Cover_Id";
            cbCovers.DisplayMember = "RegNumber";
            cbCovers.DataSource = dvCovers;

            dvOtherDoc.Table = dsDocuments.Tables["CandidateCompetitionDoc"];
            dvOtherDoc.RowFilter = "Priority = 3";
            cbDocumentsOther.DisplayMember = "CustomName";
            cbDocumentsOther.ValueMember = "CustomName";
            // ValueMember and DisplayMember are both CustomName, so SelectedValue is the name
            // string itself, which bAddOtherDoc_Click casts and stores.
            cbDocumentsOther.DataSource = dsDocuments.Tables["DocumentNames"];

            // Order matters: the envelope list depends on the candidate, and both document filters
            // depend on the envelope selection.
            CreateCoversFilter();
            CreateCandidateDocFilter();
            CreatePriorityFilters();

            // For example, after a save with candidate 5 selected, currentCand is 5 and that
            // candidate is selected again instead of the first row. A -1, from an empty or non-int
            // selection, goes to the else branch.
            if (currentCand > 0)
                cbCandidate.SelectedValue = currentCand;
            else
                cbCandidate.SelectedIndex = dsDocuments.Tables["Candidate"].Rows.Count > 0 ? 0 : -1;

            if (currentCover > 0)
                cbCovers.SelectedValue = currentCover;
            else
                cbCovers.SelectedIndex = dvCovers.Count > 0 ? 0 : -1;

        }

        /// <summary>
        /// Only the changed rows are sent, and nothing is sent if there are none. The server's
        /// returned data replaces the local data. If it returns null, the local edits stay pending.
        /// </summary>
        private void SaveChanges()
        {
            // Only this one table is collected, with its added, modified and deleted rows.
            // AcceptChanges is never called locally, so the rows stay pending until FillForm swaps
            // in the server's DataSet.
            DataTable changes = dsDocuments.Tables["CandidateCompetitionDoc"].GetChanges();
            if (changes != null)
            {
                DataSet validateData = ServerProxyCommon.Instance.SetCandidateToCompetitionDocuments(_competitionId, changes);
                if (validateData != null)
                    FillForm(validateData);
            }
        }

        private void CreatePriorityFilters()
        {
            string filterType1 = "Priority = 1";
            string filterType2 = "Priority = 2";

            // This filter removes from the pick lists any document types already recorded for the
            // selected candidate and envelope. For example, with candidate 5 and envelope 12
            // holding a priority-1 row of type 7, the priority-1 list filter becomes "Priority = 1
            // AND  CandidateDocTypes_Id <> 7". If either combo has no value, its condition is
            // dropped. Select skips rows marked deleted, so a deleted type reappears in its list.
            foreach (DataRow row in dsDocuments.Tables["CandidateCompetitionDoc"].Select("(Priority = 1 OR Priority = 2)" +
                                                                                (cbCandidate.SelectedValue != null ? " AND Candidate_Id = " + cbCandidate.SelectedValue.ToString() : "") +
                                                                                (cbCovers.SelectedValue != null ? " AND Cover_Id = " + cbCovers.SelectedValue.ToString() : "")))
                switch ((int)row["Priority"])
                {
                    case 1:
                        filterType1 += " AND  CandidateDocTypes_Id <> " + row["CandidateDocTypes_Id"].ToString();
                        break;
                    case 2:
                        filterType2 += " AND  CandidateDocTypes_Id <> " + row["CandidateDocTypes_Id"].ToString();
                        break;
                }

            // These views feed lbDocumentsType1 and lbDocumentsType2, whose SelectedValue the add
            // handlers read.
            dvCompDocType1.RowFilter = filterType1;
            dvCompDocType2.RowFilter = filterType2;
        }

        /// <summary>
        /// An empty filter shows every envelope when no candidate is selected.
        /// </summary>
        private void CreateCoversFilter()
        {
            string filterCover = string.Empty;

            if (cbCandidate.SelectedValue != null)
                filterCover = "Candidate_Id = " + cbCandidate.SelectedValue.ToString();

            dvCovers.RowFilter = filterCover;
        }

        /// <summary>
        /// The grids filter by envelope only, while the envelope list itself is narrowed by
        /// candidate. If either selection is not an int, each grid shows every row of its priority.
        /// </summary>
        private void CreateCandidateDocFilter()
        {
            string filterType1 = "Priority = 1";
            string filterType2 = "Priority = 2";
            string filterOther = "Priority = 3";

            // For example, candidate 5 with envelope 12 gives "Priority = 1 AND Cover_Id = 12",
            // and the same envelope clause on the other two filters. Candidate_Id never appears in
            // these three filters.
            if ((cbCandidate.SelectedValue is int) && (cbCovers.SelectedValue is int))
            {
                filterType1 += " AND Cover_Id = " + cbCovers.SelectedValue?.ToString();
                filterType2 = filterType2 + " AND Cover_Id = " + cbCovers.SelectedValue?.ToString();
                filterOther = filterOther + " AND Cover_Id = " + cbCovers.SelectedValue?.ToString();
            }

            dvCandDocType1.RowFilter = filterType1;
            dvCandDocType2.RowFilter = filterType2;
            dvOtherDoc.RowFilter = filterOther;

        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CandidateToCompetitionDocuments));
            this.cbCandidate = new System.Windows.Forms.ComboBox();
            this.cbCovers = new System.Windows.Forms.ComboBox();
            this.dgType1Doc = new System.Windows.Forms.DataGrid();
            this.dvCandDocType1 = new System.Data.DataView();
            this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dgType2Doc = new System.Windows.Forms.DataGrid();
            this.dvCandDocType2 = new System.Data.DataView();
            this.dataGridTableStyle2 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn3 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn4 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dgOtherDoc = new System.Windows.Forms.DataGrid();
            this.dvOtherDoc = new System.Data.DataView();
            this.dataGridTableStyle3 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn5 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn6 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.lbDocumentsType1 = new System.Windows.Forms.ListBox();
            this.dvCompDocType1 = new System.Data.DataView();
            this.lbDocumentsType2 = new System.Windows.Forms.ListBox();
            this.dvCompDocType2 = new System.Data.DataView();
            this.cbDocumentsOther = new System.Windows.Forms.ComboBox();
            this.bAddType1Doc = new System.Windows.Forms.Button();
            this.bDelType1Doc = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.bAddType2Doc = new System.Windows.Forms.Button();
            this.bDelType2Doc = new System.Windows.Forms.Button();
            this.bDelOtherDoc = new System.Windows.Forms.Button();
            this.bAddOtherDoc = new System.Windows.Forms.Button();
            this.refreshButton = new System.Windows.Forms.Button();
            this.saveChangesButton = new System.Windows.Forms.Button();
            this.dvCovers = new System.Data.DataView();
            ((System.ComponentModel.ISupportInitialize)(this.dgType1Doc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvCandDocType1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgType2Doc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvCandDocType2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgOtherDoc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvOtherDoc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvCompDocType1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvCompDocType2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvCovers)).BeginInit();
            this.SuspendLayout();
            // 
            // cbCandidate
            // 
            this.cbCandidate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCandidate.DropDownWidth = 300;
            this.cbCandidate.Location = new System.Drawing.Point(89, 8);
            this.cbCandidate.Name = "cbCandidate";
            this.cbCandidate.Size = new System.Drawing.Size(222, 21);
            this.cbCandidate.TabIndex = 0;
            this.cbCandidate.SelectedIndexChanged += new System.EventHandler(this.cbCandidate_SelectedIndexChanged);
            // 
            // cbCovers
            // 
            this.cbCovers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCovers.Location = new System.Drawing.Point(423, 8);
            this.cbCovers.Name = "cbCovers";
            this.cbCovers.Size = new System.Drawing.Size(147, 21);
            this.cbCovers.TabIndex = 1;
            this.cbCovers.SelectedIndexChanged += new System.EventHandler(this.cbCovers_SelectedIndexChanged);
            // 
            // dgType1Doc
            // 
            this.dgType1Doc.CaptionText = "Обязательные документы";
            this.dgType1Doc.DataMember = "";
            this.dgType1Doc.DataSource = this.dvCandDocType1;
            this.dgType1Doc.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgType1Doc.Location = new System.Drawing.Point(8, 40);
            this.dgType1Doc.Name = "dgType1Doc";
            this.dgType1Doc.Size = new System.Drawing.Size(376, 184);
            this.dgType1Doc.TabIndex = 3;
            this.dgType1Doc.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle1});
            // 
            // dvCandDocType1
            // 
            this.dvCandDocType1.AllowDelete = false;
            this.dvCandDocType1.AllowNew = false;
            // 
            // dataGridTableStyle1
            // 
            this.dataGridTableStyle1.DataGrid = this.dgType1Doc;
            this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn1,
            this.dataGridTextBoxColumn2});
            this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridTableStyle1.MappingName = "CandidateCompetitionDoc";
            // 
            // dataGridTextBoxColumn1
            // 
            this.dataGridTextBoxColumn1.Format = "";
            this.dataGridTextBoxColumn1.FormatInfo = null;
            this.dataGridTextBoxColumn1.HeaderText = "Наименование";
            this.dataGridTextBoxColumn1.MappingName = "CustomName";
            this.dataGridTextBoxColumn1.NullText = "";
            this.dataGridTextBoxColumn1.ReadOnly = true;
            this.dataGridTextBoxColumn1.Width = 150;
            // 
            // dataGridTextBoxColumn2
            // 
            this.dataGridTextBoxColumn2.Format = "";
            this.dataGridTextBoxColumn2.FormatInfo = null;
            this.dataGridTextBoxColumn2.HeaderText = "Кол-во листов";
            this.dataGridTextBoxColumn2.MappingName = "Lists";
            this.dataGridTextBoxColumn2.NullText = "";
            this.dataGridTextBoxColumn2.Width = 75;
            // 
            // dgType2Doc
            // 
            this.dgType2Doc.CaptionText = "Желательные документы";
            this.dgType2Doc.DataMember = "";
            this.dgType2Doc.DataSource = this.dvCandDocType2;
            this.dgType2Doc.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgType2Doc.Location = new System.Drawing.Point(8, 240);
            this.dgType2Doc.Name = "dgType2Doc";
            this.dgType2Doc.Size = new System.Drawing.Size(376, 152);
            this.dgType2Doc.TabIndex = 7;
            this.dgType2Doc.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle2});
            // 
            // dvCandDocType2
            // 
            this.dvCandDocType2.AllowDelete = false;
            this.dvCandDocType2.AllowNew = false;
            // 
            // dataGridTableStyle2
            // 
            this.dataGridTableStyle2.DataGrid = this.dgType2Doc;
            this.dataGridTableStyle2.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn3,
            this.dataGridTextBoxColumn4});
            this.dataGridTableStyle2.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridTableStyle2.MappingName = "CandidateCompetitionDoc";
            // 
            // dataGridTextBoxColumn3
            // 
            this.dataGridTextBoxColumn3.Format = "";
            this.dataGridTextBoxColumn3.FormatInfo = null;
            this.dataGridTextBoxColumn3.HeaderText = "Наименование";
            this.dataGridTextBoxColumn3.MappingName = "CustomName";
            this.dataGridTextBoxColumn3.NullText = "";
            this.dataGridTextBoxColumn3.ReadOnly = true;
            this.dataGridTextBoxColumn3.Width = 150;
            // 
            // dataGridTextBoxColumn4
            // 
            this.dataGridTextBoxColumn4.Format = "";
            this.dataGridTextBoxColumn4.FormatInfo = null;
            this.dataGridTextBoxColumn4.HeaderText = "Кол-во листов";
            this.dataGridTextBoxColumn4.MappingName = "Lists";
            this.dataGridTextBoxColumn4.NullText = "";
            this.dataGridTextBoxColumn4.Width = 75;
            // 
            // dgOtherDoc
            // 
            this.dgOtherDoc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.dgOtherDoc.CaptionText = "Прочие";
            this.dgOtherDoc.DataMember = "";
            this.dgOtherDoc.DataSource = this.dvOtherDoc;
            this.dgOtherDoc.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgOtherDoc.Location = new System.Drawing.Point(8, 408);
            this.dgOtherDoc.Name = "dgOtherDoc";
            this.dgOtherDoc.Size = new System.Drawing.Size(376, 176);
            this.dgOtherDoc.TabIndex = 11;
            this.dgOtherDoc.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle3});
            // 
            // dataGridTableStyle3
            // 
            this.dataGridTableStyle3.DataGrid = this.dgOtherDoc;
            this.dataGridTableStyle3.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn5,
            this.dataGridTextBoxColumn6});
            this.dataGridTableStyle3.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridTableStyle3.MappingName = "CandidateCompetitionDoc";
            // 
            // dataGridTextBoxColumn5
            // 
            this.dataGridTextBoxColumn5.Format = "";
            this.dataGridTextBoxColumn5.FormatInfo = null;
            this.dataGridTextBoxColumn5.HeaderText = "Наименование";
            this.dataGridTextBoxColumn5.MappingName = "CustomName";
            this.dataGridTextBoxColumn5.NullText = "";
            this.dataGridTextBoxColumn5.Width = 120;
            // 
            // dataGridTextBoxColumn6
            // 
            this.dataGridTextBoxColumn6.Format = "";
            this.dataGridTextBoxColumn6.FormatInfo = null;
            this.dataGridTextBoxColumn6.HeaderText = "Кол-во листов";
            this.dataGridTextBoxColumn6.MappingName = "Lists";
            this.dataGridTextBoxColumn6.NullText = "0";
            this.dataGridTextBoxColumn6.Width = 75;
            // 
            // lbDocumentsType1
            // 
            this.lbDocumentsType1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbDocumentsType1.DataSource = this.dvCompDocType1;
            this.lbDocumentsType1.Location = new System.Drawing.Point(448, 40);
            this.lbDocumentsType1.Name = "lbDocumentsType1";
            this.lbDocumentsType1.Size = new System.Drawing.Size(224, 173);
            this.lbDocumentsType1.TabIndex = 6;
            // 
            // lbDocumentsType2
            // 
            this.lbDocumentsType2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbDocumentsType2.DataSource = this.dvCompDocType2;
            this.lbDocumentsType2.Location = new System.Drawing.Point(448, 240);
            this.lbDocumentsType2.Name = "lbDocumentsType2";
            this.lbDocumentsType2.Size = new System.Drawing.Size(224, 147);
            this.lbDocumentsType2.TabIndex = 10;
            // 
            // cbDocumentsOther
            // 
            this.cbDocumentsOther.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDocumentsOther.Location = new System.Drawing.Point(448, 408);
            this.cbDocumentsOther.Name = "cbDocumentsOther";
            this.cbDocumentsOther.Size = new System.Drawing.Size(224, 21);
            this.cbDocumentsOther.TabIndex = 14;
            this.cbDocumentsOther.TextChanged += new System.EventHandler(this.cbDocumentsOther_TextChanged);
            // 
            // bAddType1Doc
            // 
            this.bAddType1Doc.Image = ((System.Drawing.Image)(resources.GetObject("bAddType1Doc.Image")));
            this.bAddType1Doc.Location = new System.Drawing.Point(400, 72);
            this.bAddType1Doc.Name = "bAddType1Doc";
            this.bAddType1Doc.Size = new System.Drawing.Size(32, 32);
            this.bAddType1Doc.TabIndex = 4;
            this.bAddType1Doc.Click += new System.EventHandler(this.bAddType1Doc_Click);
            // 
            // bDelType1Doc
            // 
            this.bDelType1Doc.Image = ((System.Drawing.Image)(resources.GetObject("bDelType1Doc.Image")));
            this.bDelType1Doc.Location = new System.Drawing.Point(400, 120);
            this.bDelType1Doc.Name = "bDelType1Doc";
            this.bDelType1Doc.Size = new System.Drawing.Size(32, 32);
            this.bDelType1Doc.TabIndex = 5;
            this.bDelType1Doc.Click += new System.EventHandler(this.bDelType1Doc_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(5, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(78, 23);
            this.label1.TabIndex = 0;
            this.label1.Text = "Соискатель";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(317, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 23);
            this.label2.TabIndex = 11;
            this.label2.Text = "Номер конверта";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // bAddType2Doc
            // 
            this.bAddType2Doc.Image = ((System.Drawing.Image)(resources.GetObject("bAddType2Doc.Image")));
            this.bAddType2Doc.Location = new System.Drawing.Point(400, 272);
            this.bAddType2Doc.Name = "bAddType2Doc";
            this.bAddType2Doc.Size = new System.Drawing.Size(32, 32);
            this.bAddType2Doc.TabIndex = 8;
            this.bAddType2Doc.Click += new System.EventHandler(this.bAddType2Doc_Click);
            // 
            // bDelType2Doc
            // 
            this.bDelType2Doc.Image = ((System.Drawing.Image)(resources.GetObject("bDelType2Doc.Image")));
            this.bDelType2Doc.Location = new System.Drawing.Point(400, 320);
            this.bDelType2Doc.Name = "bDelType2Doc";
            this.bDelType2Doc.Size = new System.Drawing.Size(32, 32);
            this.bDelType2Doc.TabIndex = 9;
            this.bDelType2Doc.Click += new System.EventHandler(this.bDelType2Doc_Click);
            // 
            // bDelOtherDoc
            // 
            this.bDelOtherDoc.Image = ((System.Drawing.Image)(resources.GetObject("bDelOtherDoc.Image")));
            this.bDelOtherDoc.Location = new System.Drawing.Point(400, 488);
            this.bDelOtherDoc.Name = "bDelOtherDoc";
            this.bDelOtherDoc.Size = new System.Drawing.Size(32, 32);
            this.bDelOtherDoc.TabIndex = 13;
            this.bDelOtherDoc.Click += new System.EventHandler(this.bDelOtherDoc_Click);
            // 
            // bAddOtherDoc
            // 
            this.bAddOtherDoc.Image = ((System.Drawing.Image)(resources.GetObject("bAddOtherDoc.Image")));
            this.bAddOtherDoc.Location = new System.Drawing.Point(400, 440);
            this.bAddOtherDoc.Name = "bAddOtherDoc";
            this.bAddOtherDoc.Size = new System.Drawing.Size(32, 32);
            this.bAddOtherDoc.TabIndex = 12;
            this.bAddOtherDoc.Click += new System.EventHandler(this.bAddOtherDoc_Click);
            // 
            // refreshButton
            // 
            this.refreshButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.refreshButton.ForeColor = System.Drawing.SystemColors.WindowText;
            this.refreshButton.Image = ((System.Drawing.Image)(resources.GetObject("refreshButton.Image")));
            this.refreshButton.Location = new System.Drawing.Point(576, 1);
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Size = new System.Drawing.Size(96, 32);
            this.refreshButton.TabIndex = 2;
            this.refreshButton.Text = "Обновить";
            this.refreshButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.refreshButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.refreshButton.Click += new System.EventHandler(this.bRefresh_Click);
            // 
            // saveChangesButton
            // 
            this.saveChangesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.saveChangesButton.ForeColor = System.Drawing.SystemColors.WindowText;
            this.saveChangesButton.Image = ((System.Drawing.Image)(resources.GetObject("saveChangesButton.Image")));
            this.saveChangesButton.Location = new System.Drawing.Point(576, 560);
            this.saveChangesButton.Name = "saveChangesButton";
            this.saveChangesButton.Size = new System.Drawing.Size(104, 32);
            this.saveChangesButton.TabIndex = 15;
            this.saveChangesButton.Text = "Сохранить";
            this.saveChangesButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.saveChangesButton.Click += new System.EventHandler(this.bSave_Click);
            // 
            // CandidateToCompetitionDocuments
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(688, 598);
            this.Controls.Add(this.saveChangesButton);
            this.Controls.Add(this.refreshButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.bDelType1Doc);
            this.Controls.Add(this.bAddType1Doc);
            this.Controls.Add(this.cbDocumentsOther);
            this.Controls.Add(this.lbDocumentsType2);
            this.Controls.Add(this.lbDocumentsType1);
            this.Controls.Add(this.dgOtherDoc);
            this.Controls.Add(this.dgType2Doc);
            this.Controls.Add(this.dgType1Doc);
            this.Controls.Add(this.cbCovers);
            this.Controls.Add(this.cbCandidate);
            this.Controls.Add(this.bAddType2Doc);
            this.Controls.Add(this.bDelType2Doc);
            this.Controls.Add(this.bDelOtherDoc);
            this.Controls.Add(this.bAddOtherDoc);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "CandidateToCompetitionDocuments";
            this.Text = "Документы соискателей на торги";
            ((System.ComponentModel.ISupportInitialize)(this.dgType1Doc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvCandDocType1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgType2Doc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvCandDocType2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgOtherDoc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvOtherDoc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvCompDocType1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvCompDocType2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvCovers)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The result of RefreshData is ignored, so a failed load leaves the form unchanged and
        /// shows no message.
        /// </summary>
        private void bRefresh_Click(object sender, EventArgs e)
        {
            RefreshData();
        }

        private void cbCandidate_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Returns before the first load and whenever the binding gives a non-int value, so
            // dsDocuments is not touched then.
            if (!(cbCandidate.SelectedValue is int))
                return;

            // Rows created without explicit values, such as rows typed into the other-documents
            // grid, take this candidate as their default.
            dsDocuments.Tables["CandidateCompetitionDoc"].Columns["Candidate_Id"].DefaultValue = cbCandidate.SelectedValue;

            CreateCoversFilter();
            CreateCandidateDocFilter();
            CreatePriorityFilters();
            // This refreshes the envelope default and filters even when the envelope index does
            // not change after the envelope filter is rebuilt.
            cbCovers_SelectedIndexChanged(null, null);
        }

        /// <summary>
        /// Adds a priority-1 row for the current candidate and envelope. It exists only in memory
        /// until SaveChanges.
        /// </summary>
        private void bAddType1Doc_Click(object sender, EventArgs e)
        {
            // Null when the list is empty, for example when every priority-1 type is already added
            // for this envelope.
            if (lbDocumentsType1.SelectedValue == null)
                return;
            int id = (int)lbDocumentsType1.SelectedValue;

            // The name and type id are copied from the first required-document row with the
            // selected type id.
            DataRow[] docRows = dsDocuments.Tables["CandidateCompetitionRequiredDocs"].Select("CandidateDocTypes_Id = " + id.ToString());
            if (docRows.Length == 0)
                return;

            DataRow newRow = dsDocuments.Tables["CandidateCompetitionDoc"].NewRow();

            newRow["Comp_Id"] = _competitionId;
            newRow["Priority"] = 1;
            newRow["CustomName"] = docRows[0]["Name"];
            newRow["Candidate_Id"] = cbCandidate.SelectedValue;
            newRow["CandidateDocTypes_Id"] = docRows[0]["CandidateDocTypes_Id"];
            // Both ids are copied from the combos as they stand at the moment of the click.
            newRow["Cover_Id"] = cbCovers.SelectedValue;
            newRow["Lists"] = 0;

            dsDocuments.Tables["CandidateCompetitionDoc"].Rows.Add(newRow);

            // Rebuilt so that the type just added leaves the priority-1 pick list.
            CreatePriorityFilters();
        }

        /// <summary>
        /// Works like bAddType1Doc_Click but uses Priority 2 and the second pick list.
        /// </summary>
        private void bAddType2Doc_Click(object sender, EventArgs e)
        {
            if (lbDocumentsType2.SelectedValue == null)
                return;
            int id = (int)lbDocumentsType2.SelectedValue;

            DataRow[] docRows = dsDocuments.Tables["CandidateCompetitionRequiredDocs"].Select("CandidateDocTypes_Id = " + id.ToString());
            if (docRows.Length == 0)
                return;

            DataRow newRow = dsDocuments.Tables["CandidateCompetitionDoc"].NewRow();

            newRow["Comp_Id"] = _competitionId;
            newRow["Priority"] = 2;
            newRow["CustomName"] = docRows[0]["Name"];
            newRow["Candidate_Id"] = cbCandidate.SelectedValue;
            newRow["CandidateDocTypes_Id"] = docRows[0]["CandidateDocTypes_Id"];
            newRow["Cover_Id"] = cbCovers.SelectedValue;
            newRow["Lists"] = 0;

            dsDocuments.Tables["CandidateCompetitionDoc"].Rows.Add(newRow);

            CreatePriorityFilters();
        }

        private void bSave_Click(object sender, EventArgs e)
        {
            SaveChanges();
        }


        /// <summary>
        /// The row comes from the grid's current position and is deleted from the shared table, not
        /// just hidden from the view.
        /// </summary>
        private void bDelType1Doc_Click(object sender, EventArgs e)
        {
            DataRow row = DataGridUtils.GetCurrentRow(dgType1Doc);
            if (row == null)
                return;

            // Deleting a row added since the last load removes it outright. Deleting a loaded row
            // marks it Deleted, so GetChanges still sends it to the server.
            row.Delete();

            CreatePriorityFilters();
        }

        /// <summary>
        /// Same as bDelType1Doc_Click for the priority-2 grid.
        /// </summary>
        private void bDelType2Doc_Click(object sender, EventArgs e)
        {
            DataRow row = DataGridUtils.GetCurrentRow(dgType2Doc);
            if (row == null)
                return;

            row.Delete();

            CreatePriorityFilters();
        }

        private void bAddOtherDoc_Click(object sender, EventArgs e)
        {
            // SelectedValue is null when the typed text matches no listed name, so free text is
            // not added.
            if (cbDocumentsOther.SelectedValue == null)
                return;
            // Rows added here get no CandidateDocTypes_Id, which keeps them out of the pick-list
            // filters in CreatePriorityFilters.
            string name = (string)cbDocumentsOther.SelectedValue;

            DataRow newRow = dsDocuments.Tables["CandidateCompetitionDoc"].NewRow();

            newRow["Comp_Id"] = _competitionId;
            newRow["Priority"] = 3;
            newRow["CustomName"] = name;
            newRow["Candidate_Id"] = cbCandidate.SelectedValue;
            newRow["Cover_Id"] = cbCovers.SelectedValue;
            newRow["Lists"] = 0;

            dsDocuments.Tables["CandidateCompetitionDoc"].Rows.Add(newRow);

            CreatePriorityFilters();
        }

        /// <summary>
        /// Same as the other delete handlers, for the priority-3 grid.
        /// </summary>
        private void bDelOtherDoc_Click(object sender, EventArgs e)
        {
            DataRow row = DataGridUtils.GetCurrentRow(dgOtherDoc);
            if (row == null)
                return;

            row.Delete();

            CreatePriorityFilters();
        }
        /// <summary>
        /// Unlike the candidate handler, this one checks only for null. It also runs when called
        /// directly from cbCandidate_SelectedIndexChanged with the envelope that is current after
        /// the covers filter changed.
        /// </summary>
        private void cbCovers_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbCovers.SelectedValue == null)
                return;

            // Rows typed into the other-documents grid take this envelope as their default.
            dsDocuments.Tables["CandidateCompetitionDoc"].Columns["Cover_Id"].DefaultValue = cbCovers.SelectedValue;

            // The envelope filter is not rebuilt here because it depends only on the candidate.
            CreateCandidateDocFilter();
            CreatePriorityFilters();
        }

        private void cbDocumentsOther_TextChanged(object sender, EventArgs e)
        {

        }
    }
}
