/*
 * Lets a committee score the bids of one competition against the weighted criteria of each lot.
 * RefreshOfferMark merges the server data into dsOfferMark, copies Offer_Mark_Info into the
 * editable Offer_Mark table and rebuilds the criteria tree for the lot chosen in cbLot. Selecting
 * a criterion refills the bid list, and selecting a bid narrows the commission grid to that bid
 * and criterion. The auto-calculation writes proportional scores into Offer_Mark, and saving sends
 * the pending Offer_Mark changes and then reloads everything.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;

namespace Velvotra.Common.OfferMark
{
	/// <summary>
	/// Committee scoring of bids per lot criterion; scores are edited in the Offer_Mark table and
	/// only changed rows are sent on save.
	/// </summary>
	public class OfferMark : System.Windows.Forms.Form
	{
		/// <summary>
		/// Holds the merged server tables plus Offer_Mark, the local score table that the
		/// commission grid edits; it is created only by the Comp_Id constructor.
		/// </summary>
		private System.Data.DataSet dsOfferMark;
		/// <summary>
		/// Competition id used both to load the data and to save the scores.
		/// </summary>
		private int _comp_id;

		private System.Windows.Forms.TreeView tvOfferCriteria;
		private System.Windows.Forms.DataGrid dgComissionMark;
		private System.Data.DataView dvComissionMark;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn1;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn2;
		private System.Data.DataView dvCandidate;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cbLot;
		private System.Data.DataView dvCriteriaOffer;
        private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Label lCandidate;
		private System.Windows.Forms.TextBox tbCriteriaOffer;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.ListView lvOfferCriteria;
		private System.Windows.Forms.ColumnHeader columnHeaderCandidate;
		private System.Windows.Forms.ColumnHeader columnHeaderOfferCriteria;
		private System.Windows.Forms.ColumnHeader columnHeaderOfferMark;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Button bSetComissionMark;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// Lot_Head_Id filter last used to fill the bid list; SetFilters compares against it to
        /// decide whether the list must be rebuilt.
        /// </summary>
        private string _offersFilter = string.Empty;

		#region Build-in c-tor's

		public OfferMark()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		/// <summary>
		/// Loads the data before SetFilters, because the filters read the tree, the bid list and
		/// the tables that the load fills.
		/// </summary>
		public OfferMark( int Comp_Id )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		
			dsOfferMark = new DataSet();

			_comp_id = Comp_Id;

			RefreshOfferMark(Comp_Id);

			SetFilters();

		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
            
			base.Dispose( disposing );

		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Binds the commission grid to dvComissionMark, whose table style maps to the table named
		/// Offer_Mark: Name is read-only and Mark is the editable score column.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OfferMark));
			this.tvOfferCriteria = new System.Windows.Forms.TreeView();
			this.dgComissionMark = new System.Windows.Forms.DataGrid();
			this.dvComissionMark = new System.Data.DataView();
			this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dvCandidate = new System.Data.DataView();
			this.label2 = new System.Windows.Forms.Label();
			this.cbLot = new System.Windows.Forms.ComboBox();
			this.dvCriteriaOffer = new System.Data.DataView();
			this.btnSave = new System.Windows.Forms.Button();
			this.lCandidate = new System.Windows.Forms.Label();
			this.tbCriteriaOffer = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.panel3 = new System.Windows.Forms.Panel();
			this.lvOfferCriteria = new System.Windows.Forms.ListView();
			this.columnHeaderCandidate = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderOfferCriteria = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderOfferMark = new System.Windows.Forms.ColumnHeader();
			this.label3 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.bSetComissionMark = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.dgComissionMark)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dvComissionMark)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dvCandidate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dvCriteriaOffer)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// tvOfferCriteria
			// 
			this.tvOfferCriteria.Dock = System.Windows.Forms.DockStyle.Top;
			this.tvOfferCriteria.FullRowSelect = true;
			this.tvOfferCriteria.HideSelection = false;
			this.tvOfferCriteria.ImageIndex = -1;
			this.tvOfferCriteria.Location = new System.Drawing.Point(0, 0);
			this.tvOfferCriteria.Name = "tvOfferCriteria";
			this.tvOfferCriteria.SelectedImageIndex = -1;
			this.tvOfferCriteria.Size = new System.Drawing.Size(368, 192);
			this.tvOfferCriteria.TabIndex = 8;
			this.tvOfferCriteria.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvOfferCriteria_AfterSelect);
			// 
			// dgComissionMark
			// 
			this.dgComissionMark.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.dgComissionMark.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgComissionMark.CaptionText = "Комиссия";
			this.dgComissionMark.DataMember = "";
			this.dgComissionMark.DataSource = this.dvComissionMark;
			this.dgComissionMark.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgComissionMark.Location = new System.Drawing.Point(8, 0);
			this.dgComissionMark.Name = "dgComissionMark";
			this.dgComissionMark.Size = new System.Drawing.Size(424, 192);
			this.dgComissionMark.TabIndex = 9;
			this.dgComissionMark.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																										this.dataGridTableStyle1});
			// 
			// dvComissionMark
			// 
			this.dvComissionMark.AllowDelete = false;
			this.dvComissionMark.AllowNew = false;
			// 
			// dataGridTableStyle1
			// 
			this.dataGridTableStyle1.DataGrid = this.dgComissionMark;
			this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																												   this.dataGridTextBoxColumn1,
																												   this.dataGridTextBoxColumn2});
			this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle1.MappingName = "Offer_Mark";
			// 
			// dataGridTextBoxColumn1
			// 
			this.dataGridTextBoxColumn1.Format = "";
			this.dataGridTextBoxColumn1.FormatInfo = null;
			this.dataGridTextBoxColumn1.HeaderText = "Член комиссии";
			this.dataGridTextBoxColumn1.MappingName = "Name";
			this.dataGridTextBoxColumn1.ReadOnly = true;
			this.dataGridTextBoxColumn1.Width = 220;
			// 
			// dataGridTextBoxColumn2
			// 
			this.dataGridTextBoxColumn2.Format = "";
			this.dataGridTextBoxColumn2.FormatInfo = null;
			this.dataGridTextBoxColumn2.HeaderText = "Балл";
			this.dataGridTextBoxColumn2.MappingName = "Mark";
			this.dataGridTextBoxColumn2.NullText = "";
			this.dataGridTextBoxColumn2.Width = 75;
			// 
			// dvCandidate
			// 
			this.dvCandidate.AllowDelete = false;
			this.dvCandidate.AllowNew = false;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(0, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 24);
			this.label2.TabIndex = 2;
			this.label2.Text = "Лот";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// cbLot
			// 
			this.cbLot.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.cbLot.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbLot.ItemHeight = 13;
			this.cbLot.Location = new System.Drawing.Point(56, 8);
			this.cbLot.Name = "cbLot";
			this.cbLot.Size = new System.Drawing.Size(696, 21);
			this.cbLot.TabIndex = 0;
			this.cbLot.SelectedIndexChanged += new System.EventHandler(this.cbLot_SelectedIndexChanged);
			// 
			// dvCriteriaOffer
			// 
			this.dvCriteriaOffer.AllowDelete = false;
			this.dvCriteriaOffer.AllowEdit = false;
			this.dvCriteriaOffer.AllowNew = false;
			// 
			// btnSave
			// 
			this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSave.ForeColor = System.Drawing.SystemColors.Control;
			this.btnSave.Image = ((System.Drawing.Image)(resources.GetObject("btnSave.Image")));
			this.btnSave.Location = new System.Drawing.Point(768, 8);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(30, 30);
			this.btnSave.TabIndex = 37;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// lCandidate
			// 
			this.lCandidate.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lCandidate.Location = new System.Drawing.Point(3, 16);
			this.lCandidate.Name = "lCandidate";
			this.lCandidate.Size = new System.Drawing.Size(418, 53);
			this.lCandidate.TabIndex = 38;
			// 
			// tbCriteriaOffer
			// 
			this.tbCriteriaOffer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbCriteriaOffer.Location = new System.Drawing.Point(8, 304);
			this.tbCriteriaOffer.Multiline = true;
			this.tbCriteriaOffer.Name = "tbCriteriaOffer";
			this.tbCriteriaOffer.ReadOnly = true;
			this.tbCriteriaOffer.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbCriteriaOffer.Size = new System.Drawing.Size(424, 192);
			this.tbCriteriaOffer.TabIndex = 39;
			this.tbCriteriaOffer.Text = "";
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Location = new System.Drawing.Point(8, 280);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(424, 16);
			this.label1.TabIndex = 40;
			this.label1.Text = "Предложено";
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.lCandidate);
			this.groupBox1.Location = new System.Drawing.Point(8, 200);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(424, 72);
			this.groupBox1.TabIndex = 41;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Поставщик";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.splitter2);
			this.panel1.Controls.Add(this.panel3);
			this.panel1.Controls.Add(this.tvOfferCriteria);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 40);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(368, 518);
			this.panel1.TabIndex = 42;
			// 
			// splitter2
			// 
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter2.Location = new System.Drawing.Point(0, 192);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(368, 3);
			this.splitter2.TabIndex = 10;
			this.splitter2.TabStop = false;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.bSetComissionMark);
			this.panel3.Controls.Add(this.lvOfferCriteria);
			this.panel3.Controls.Add(this.label3);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(0, 192);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(368, 326);
			this.panel3.TabIndex = 9;
			// 
			// lvOfferCriteria
			// 
			this.lvOfferCriteria.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lvOfferCriteria.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this.columnHeaderCandidate,
																							  this.columnHeaderOfferCriteria,
																							  this.columnHeaderOfferMark});
			this.lvOfferCriteria.FullRowSelect = true;
			this.lvOfferCriteria.GridLines = true;
			this.lvOfferCriteria.HideSelection = false;
			this.lvOfferCriteria.Location = new System.Drawing.Point(0, 32);
			this.lvOfferCriteria.MultiSelect = false;
			this.lvOfferCriteria.Name = "lvOfferCriteria";
			this.lvOfferCriteria.Size = new System.Drawing.Size(368, 296);
			this.lvOfferCriteria.TabIndex = 1;
			this.lvOfferCriteria.View = System.Windows.Forms.View.Details;
			this.lvOfferCriteria.Resize += new System.EventHandler(this.lvOfferCriteria_Resize);
			this.lvOfferCriteria.SelectedIndexChanged += new System.EventHandler(this.lvOfferCriteria_SelectedIndexChanged);
			// 
			// columnHeaderCandidate
			// 
			this.columnHeaderCandidate.Text = "Участник";
			this.columnHeaderCandidate.Width = 134;
			// 
			// columnHeaderOfferCriteria
			// 
			this.columnHeaderOfferCriteria.Text = "Предложено";
			this.columnHeaderOfferCriteria.Width = 157;
			// 
			// columnHeaderOfferMark
			// 
			this.columnHeaderOfferMark.Text = "Рейтинг";
			this.columnHeaderOfferMark.Width = 71;
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.label3.Location = new System.Drawing.Point(8, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(240, 23);
			this.label3.TabIndex = 0;
			this.label3.Text = "Предложения";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.btnSave);
			this.panel2.Controls.Add(this.label2);
			this.panel2.Controls.Add(this.cbLot);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(808, 40);
			this.panel2.TabIndex = 43;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.label1);
			this.panel4.Controls.Add(this.groupBox1);
			this.panel4.Controls.Add(this.dgComissionMark);
			this.panel4.Controls.Add(this.tbCriteriaOffer);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel4.Location = new System.Drawing.Point(368, 40);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(440, 518);
			this.panel4.TabIndex = 44;
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(368, 40);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 518);
			this.splitter1.TabIndex = 45;
			this.splitter1.TabStop = false;
			// 
			// bSetComissionMark
			// 
			this.bSetComissionMark.Location = new System.Drawing.Point(256, 8);
			this.bSetComissionMark.Name = "bSetComissionMark";
			this.bSetComissionMark.Size = new System.Drawing.Size(112, 23);
			this.bSetComissionMark.TabIndex = 2;
			this.bSetComissionMark.Text = "Рассчитать баллы";
			this.bSetComissionMark.Click += new System.EventHandler(this.bSetComissionMark_Click);
			// 
			// OfferMark
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(808, 558);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panel4);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panel2);
			this.Name = "OfferMark";
			this.Text = "Оценка предложений по критериям";
			((System.ComponentModel.ISupportInitialize)(this.dgComissionMark)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dvComissionMark)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dvCandidate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dvCriteriaOffer)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void RefreshOfferMark( int Comp_Id )
		{
			// Tables are emptied before the merge so a refresh after saving does not duplicate
			// rows.
			Utils.ClearOrCreateTables(this.dsOfferMark, new string[]{"Lot", "Lot_Criteria", "Offer_Criteria", "Offer_Mark", "Offer_Mark_Info"});
			// Merge matches the returned tables to the cleared ones by name.
			this.dsOfferMark.Merge(ServerProxyCommon.Instance.GetOfferMarkInfo(Comp_Id));
			// Lots are bound before the tree is built because AddBranch reads the selected lot.
			SetLotDataSource();
			//Если у таблицы Offer_Criteria не был установлен первичный ключ, установить его
			if(this.dsOfferMark.Tables["Offer_Criteria"].PrimaryKey.Length==0)
			{
				// Rows.Find in SetFilters and lvOfferCriteria_SelectedIndexChanged needs a primary
				// key on Offer_Criteria.
				this.dsOfferMark.Tables["Offer_Criteria"].PrimaryKey=new DataColumn[]{this.dsOfferMark.Tables["Offer_Criteria"].Columns["Offer_Criteria_Id"]};
			}
			// Pointing the view at Offer_Mark before FillMarkTable adds rows lets the grid show
			// them as they arrive, filtered by SetFilters.
			dvComissionMark.Table = dsOfferMark.Tables["Offer_Mark"];
			FillMarkTable();
			FillCriteriaTree();
		}

		/// <summary>
		/// _offersFilter is set before the list is refilled, so the SetFilters call below sees the
		/// same filter and does not refill the list again.
		/// </summary>
		private void FillOffersList(string filter)
		{
			//Сохранить индекс текущего итема
			_offersFilter = filter;
			// Zero stands for no previous selection; otherwise the Tag of the selected item gives
			// the id to reselect after the refill.
			int selected_offer_id=0;
			if(this.lvOfferCriteria.SelectedItems.Count!=0)
				selected_offer_id=(int)this.lvOfferCriteria.SelectedItems[0].Tag;
			//Заполняем список предложений
			this.lvOfferCriteria.Items.Clear();
			foreach(DataRow oc in this.dsOfferMark.Tables["Offer_Criteria"].Select(filter))
			{
				System.Windows.Forms.ListViewItem item = new ListViewItem();
				item.Text=oc["Candidate_Name"].ToString();
				
				// The selected criterion row supplies the Enum value shown after each bid's
				// offered value.
				TreeNode selected_node=this.tvOfferCriteria.SelectedNode;
				DataRow lc=null;
				if(selected_node!=null)
					lc=(DataRow)selected_node.Tag;

				item.SubItems.Add(String.Format("{0} {1}",oc["CriteriaOffer"],lc==null?string.Empty:lc["Enum"]));
				item.SubItems.Add(oc["Mark"].ToString());
				// The Tag holds Offer_Criteria_Id, which later goes to Rows.Find on Offer_Criteria
				// and is also compared above to restore the selection.
				item.Tag=oc["Offer_Criteria_Id"];
				this.lvOfferCriteria.Items.Add(item);
				//если до заполнения этого был выделен итем, то снова его выделить
				if(selected_offer_id==(int)oc["Offer_Criteria_Id"])
					item.Selected=true;
			}
			//если не выделили ни одного предложения, а в списке предложений что-то содержится, выделить первое
			if(this.lvOfferCriteria.SelectedItems.Count==0&&this.lvOfferCriteria.Items.Count!=0)
			{
				this.lvOfferCriteria.Items[0].Selected=true;
				// Refilters the commission grid for the first bid, which was selected here and not
				// by the user.
				this.SetFilters();
			}
		}

		private void FillMarkTable()
		{
			System.Data.DataTable dt=this.dsOfferMark.Tables["Offer_Mark"];

			//Если  копия таблицы не заполнена - заполнить ее колонки
			if(dt.Columns.Count==0)
			{
				dt.Columns.Add("Offer_Mark_Id", typeof(Int32));
				dt.Columns.Add("Offer_Criteria_Id", typeof(Int32));
				dt.Columns.Add("Lot_Head_Id", typeof(Int32));
				dt.Columns.Add("Offer_Id", typeof(Int32));
				dt.Columns.Add("CriteriaOffer", typeof(String));
				dt.Columns.Add("Parent", typeof(Int32));
				dt.Columns.Add("Criteria_Name", typeof(String));
				dt.Columns.Add("Weighting_Factor", typeof(Decimal));
				dt.Columns.Add("Comp_Id", typeof(Int32));
				dt.Columns.Add("Mark", typeof(Decimal));
				dt.Columns.Add("CompetitionWorkGroup_Id", typeof(Int32));
				dt.Columns.Add("Name", typeof(String));
				dt.AcceptChanges();
			}

			DataRow new_row;
			//Заполняем таблицу данными
			foreach(DataRow row in this.dsOfferMark.Tables["Offer_Mark_Info"].Rows)
			{
				// Only these twelve columns are copied; CheckMark is read from the source row and
				// decides the row state below.
				new_row=dt.NewRow();
				new_row["Offer_Mark_Id"]=row["Offer_Mark_Id"];
				new_row["Offer_Criteria_Id"]=row["Offer_criteria_Id"];
				new_row["Lot_Head_Id"]=row["Lot_Head_Id"];
				new_row["Offer_Id"]=row["Offer_Id"];
				new_row["CriteriaOffer"]=row["CriteriaOffer"];
				new_row["Parent"]=row["Parent"];
				new_row["Criteria_Name"]=row["Criteria_Name"];
				new_row["Weighting_Factor"]=row["Weighting_Factor"];
				new_row["Comp_Id"]=row["Comp_Id"];
				new_row["Mark"]=row["Mark"];
				new_row["CompetitionWorkGroup_Id"]=row["CompetitionWorkGroup_Id"];
				new_row["Name"]=row["Name"];
				dt.Rows.Add(new_row);
				// Rows whose CheckMark is null are left in the Added state, so GetChanges in
				// btnSave_Click sends them to the server even if nobody edits them; rows with a
				// CheckMark are accepted and go only once a score is changed.
				if(!row.IsNull("CheckMark"))
					new_row.AcceptChanges();
			}
		}

		private void SetLotDataSource()
		{
			// The expression column is added once, since RefreshOfferMark calls this method again
			// after each save; a lot numbered 3 named Paper shows as "3 Paper".
			if(!dsOfferMark.Tables["Lot"].Columns.Contains("NumName"))
			{
				dsOfferMark.Tables["Lot"].Columns.Add("NumName");
				dsOfferMark.Tables["Lot"].Columns["NumName"].Expression="Lot_Numer + ' ' + Lot_Name";
			}
			cbLot.ValueMember="Lot_Id";
			cbLot.DisplayMember="NumName";
			cbLot.DataSource = dsOfferMark.Tables["Lot"];
		}

		private void FillCriteriaTree()
		{
			tvOfferCriteria.Nodes.Clear();

			// Starts from the top-level criteria, whose Parent is 0.
			AddBranch(dsOfferMark.Tables["Offer_Mark"],0);
		}

		private void AddBranch(System.Data.DataTable dt, int par_id)
		{
			// Builds nothing while no lot is selected or the selected value is not an int id.
			if (cbLot.SelectedValue==null)
				return ;
			if(!(cbLot.SelectedValue is int))
			{
				return;
			}
			int lot_id=(int)cbLot.SelectedValue;
			// Top-level criteria have Parent 0; each call adds the criteria of the selected lot
			// under par_id and recurses into those that have children.
			foreach(DataRow drData in this.dsOfferMark.Tables["Lot_Criteria"].Select("["+"Parent"+"] = "+par_id.ToString()+" AND ["+"Lot_Id"+"] = "+lot_id.ToString()))
			{
				TreeNode node_data=new TreeNode();
				// A criterion already in the tree is not added twice, but its children are still
				// walked.
				if(FindNodeById((int)drData["Lot_Head_Id"],null)!=null)
				{
					if(this.dsOfferMark.Tables["Lot_Criteria"].Select("["+"Parent"+"] = "+drData["Lot_Head_Id"]+" AND ["+"Lot_Id"+"] = "+lot_id.ToString()).Length!=0)
						AddBranch(dt, (int)drData["Lot_Head_Id"]);
					continue;
				}
				node_data.Tag = drData;
				// Top-level criteria show their weight with "%", nested ones with " б.".
				node_data.Text=string.Format("[{0}: {1}{2}]",drData["Criteria_Name"],drData["Weighting_Factor"],drData.IsNull("Parent")||(int)drData["Parent"]==0?"%":" б.");
				// A criterion whose parent is not in the tree, including top-level ones, gets a
				// null parent and is added as a root by AddNode.
				TreeNode node_parent=FindNodeById((int)drData["Parent"],null);

				AddNode(node_data, node_parent);
				
				if(this.dsOfferMark.Tables["Lot_Criteria"].Select("["+"Parent"+"] = "+drData["Lot_Head_Id"]+" AND ["+"Lot_Id"+"] = "+lot_id.ToString()).Length!=0)
					AddBranch(dt, (int)drData["Lot_Head_Id"]);

				// Each added node is expanded, so the whole criteria hierarchy is visible after a
				// rebuild.
				node_data.Expand();
			}		
		}

		/// <summary>
		/// Ignores a node whose Lot_Head_Id is already in the tree; with no parent the node becomes
		/// a root.
		/// </summary>
		public void AddNode(TreeNode node, TreeNode parent_node)
		{
			if(FindNodeById((int)((DataRow)node.Tag)["Lot_Head_Id"],null)!=null)
				return;

			if( parent_node != null )
				parent_node.Nodes.Add(node);
			else
				this.tvOfferCriteria.Nodes.Add(node);
		}

		/// <summary>
		/// Depth-first search by Lot_Head_Id: a null parent_node starts from the roots, otherwise
		/// only the subtree below parent_node is searched, and the first match or null is returned.
		/// </summary>
		public TreeNode FindNodeById(int node_id, TreeNode parent_node)
		{
			if( parent_node==null)
			{
				foreach(TreeNode root in this.tvOfferCriteria.Nodes)
				{
					if((int)((DataRow)root.Tag)["Lot_Head_Id"]==node_id)
						return root;

					TreeNode fin_node = this.FindNodeById(node_id, root);
					if (fin_node != null)
						return fin_node;
				}
			}
			else
			{
				foreach(TreeNode child in parent_node.Nodes)
				{
					if((int)((DataRow)child.Tag)["Lot_Head_Id"]==node_id)
						return child;
					
					TreeNode tn=this.FindNodeById(node_id, child);
					TreeNode fin_node = this.FindNodeById(node_id, child);
					if (fin_node != null)
						return fin_node;
				}
			}
			return null;
		}

		private void tvOfferCriteria_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			SetFilters();
		}

		private void SetFilters()
		{
			//устанавливает фильтры для просмотра и выделяет текущие строчки
			string lch_filter = "Lot_Head_Id = -1";
			string om_filter = "Offer_Id = -1";
			// Both filters start with -1 ids, so the views stay empty unless a criterion and a bid
			// match.
			System.Windows.Forms.TreeNode node = (System.Windows.Forms.TreeNode)this.tvOfferCriteria.SelectedNode;
			if(node!=null)
			{
				System.Data.DataRow row = (System.Data.DataRow) node.Tag;
				lch_filter = String.Format("Lot_Head_Id = {0}",row["Lot_Head_Id"]);
				// Refills only when the criterion changes, so a change of the selected bid keeps
				// the list and its selection.
				if(!this._offersFilter.Equals(lch_filter))
					this.FillOffersList(lch_filter);
				//устанавливаем фильтр для отображения строчки в члене комиссии
				DataRow dr_oc=null;
				if(lvOfferCriteria.SelectedItems.Count!=0)
				{
					ListViewItem item=lvOfferCriteria.SelectedItems[0];
					// Rows.Find relies on the primary key set on Offer_Criteria in
					// RefreshOfferMark.
					dr_oc=this.dsOfferMark.Tables["Offer_Criteria"].Rows.Find((int)item.Tag);
				}
				// Commission scores show only for a leaf criterion whose type allows them and only
				// when a bid is selected; otherwise the -1 filter leaves the grid empty.
				if(dr_oc!=null&&Criterias.AllowComissionMark(row["CriteriaType"].ToString())&&node.Nodes.Count==0)
					om_filter=String.Format("Offer_Id = {0} AND Lot_Head_Id = {1}", dr_oc["Offer_Id"], row["Lot_Head_Id"]);
				//применяем фильтр
				this.dvComissionMark.RowFilter = om_filter;
			}
			else
			{
				// With no criterion selected, both views are set to the empty -1 filters.
				this.dvCriteriaOffer.RowFilter = lch_filter;
				this.dvComissionMark.RowFilter = om_filter;
			}		
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// GetChanges returns null when nothing changed; the data is reloaded from the server
			// either way.
			DataTable dt=this.dsOfferMark.Tables["Offer_Mark"].GetChanges();
			if( dt!=null )
				ServerProxyCommon.Instance.SetOfferMark(dt, this._comp_id);
			this.RefreshOfferMark(this._comp_id);
			// Clearing the remembered filter makes the next SetFilters refill the bid list from
			// the reloaded rows, even when the same criterion is still selected.
			this._offersFilter = string.Empty;
			this.SetFilters();
		
		}

		private void cbLot_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The tree is rebuilt for the newly chosen lot.
			FillCriteriaTree();
		}

		private void lvOfferCriteria_Resize(object sender, System.EventArgs e)
		{
			Control ctrl=sender as Control;
			// The bid column takes the width left over: a client width of 400 gives 400 - 134 - 71
			// - 1 = 194.
			this.columnHeaderOfferCriteria.Width=ctrl.ClientSize.Width-this.columnHeaderCandidate.Width-this.columnHeaderOfferMark.Width-1;
		}

		private void lvOfferCriteria_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The list also raises this event when the selection is cleared, so the empty case is
			// skipped.
			if(lvOfferCriteria.SelectedItems.Count==0)
				return;
			ListViewItem item=lvOfferCriteria.SelectedItems[0];
			this.SetFilters();
			// The candidate name and offered text of the selected bid fill the detail panel on the
			// right.
			DataRow dr_oc=this.dsOfferMark.Tables["Offer_Criteria"].Rows.Find((int)item.Tag);
			if(dr_oc!=null)
			{
				this.lCandidate.Text=dr_oc["Candidate_Name"].ToString();
				this.tbCriteriaOffer.Text=dr_oc["CriteriaOffer"].ToString();
			}
		}

		private void bSetComissionMark_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode node = this.tvOfferCriteria.SelectedNode;
			if(node == null)
				return;
			System.Data.DataRow criteria = (System.Data.DataRow) node.Tag;
			// Auto-scoring runs only for a selected criterion whose type
			// Criterias.AllowComissionMark accepts; otherwise the click does nothing.
			if(!Criterias.AllowComissionMark(criteria["CriteriaType"].ToString()))
				return;

			string filter=String.Format("Lot_Head_Id = {0}",criteria["Lot_Head_Id"]);
			decimal max=0;
			decimal sum=0;
			// The cast needs Weighting_Factor to hold a non-null decimal.
			decimal weight=(decimal)criteria["Weighting_Factor"];
			decimal w_factor=0;
			decimal mark=0;
			
			//определяем самое большое значение
			foreach(DataRow row in this.dsOfferMark.Tables["Offer_Criteria"].Select(filter))
			{
				//если в строчке есть не числовые данные
				if(!Utils.StringIsDecimal(row["CriteriaOffer"].ToString()))
				{
					MessageBox.Show(this,"Для автоматического расчёта баллов необходимо, чтобы в предложениях содержались только числовые данные!","Ошибка авторасчёта");
					return;
				}
				// Despite its name, sum holds one bid's numeric value here; the loop keeps the
				// largest one in max.
				sum=Utils.StringToDecimal(row["CriteriaOffer"].ToString());
				if(max<sum)
				{
					max=sum;
				}
			}
			// Guards the division below; it also returns silently when the criterion has no bids
			// or every bid is zero or negative.
			if(max==0)
				return;
			//коэффициент умножения веса
			w_factor=weight/max;
			//проставляем баллы
			foreach(DataRow row in this.dsOfferMark.Tables["Offer_Criteria"].Select(filter))
			{
				sum=Utils.StringToDecimal(row["CriteriaOffer"].ToString());
				// The highest bid gets the full weight and the others get a share in proportion to
				// it. For a weight of 20 and bids of 40 and 80, max is 80 and w_factor is 0.25, so
				// the marks are 10 and 20. A mark such as 20/3 is stored rounded as 6.67 in every
				// matching Offer_Mark row.
				mark=sum*w_factor;
				// Writing Mark marks these Offer_Mark rows as modified, so the next save sends
				// them.
				foreach(DataRow row_om in this.dsOfferMark.Tables["Offer_Mark"].Select(String.Format("Offer_Id = {0} AND Lot_Head_Id = {1}", row["Offer_Id"], criteria["Lot_Head_Id"])))
					row_om["Mark"]=decimal.Round(mark,2);//Сделано округление баллов автовычисленных
			}
		}
	}
}
