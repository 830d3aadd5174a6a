/*
 * Edits a region directory in a grid. The constructor and the refresh button load a DataSet from
 * ServerProxyCommon, and its "REG" table is shown through a DataView bound to the grid. Adding,
 * deleting and filtering rows happen only in memory, and the save button sends the whole DataSet
 * back to the server. A refresh replaces the DataSet, so any unsaved edits are lost.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Velvotra.Common
{
	public class RegionsDirectForm : System.Windows.Forms.Form
	{
		public System.Data.DataSet dsRegions;
		private System.Data.DataColumn VKEY;
		private System.Data.DataColumn RGN;
		private System.Data.DataTable Regions;
		/// <summary>
		/// The view forbids new and deleted rows, so the grid cannot add or remove them itself; the
		/// buttons do it on the table and the row directly.
		/// </summary>
		private System.Data.DataView dvRegions;
		private System.Windows.Forms.DataGrid dgRegions;
		private System.Windows.Forms.DataGridTableStyle dgtsRegions;
		private System.Data.DataColumn NAME;
		private System.Data.DataColumn CENTER;
		private System.Windows.Forms.Button btnAddRegion;
		private System.Windows.Forms.Button btnDelRegion;
		private System.Windows.Forms.Button btnSaveChanges;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.DataGridTextBoxColumn tbcRegionNumber;
		private System.Windows.Forms.DataGridTextBoxColumn tbcRegionName;
		private System.Windows.Forms.DataGridTextBoxColumn tbcRegionCenter;
		private System.Data.DataTable tbcREG;
        private System.Data.DataColumn dcRegion_Id;
        private System.Data.DataColumn dcRegionNumber;
        private System.Data.DataColumn dcRegionName;
        private System.Data.DataColumn dcRegionCenter;
		private System.Windows.Forms.DataGridTextBoxColumn tbcRegion_Id;
		private System.Windows.Forms.Button btnRefresh;
		private System.Windows.Forms.TextBox tbFilterRegions;
		private System.Windows.Forms.Button btClearFilterRegions;
		private System.Windows.Forms.GroupBox gbFilter;
		private System.ComponentModel.IContainer components;

        public RegionsDirectForm()
        {
            InitializeComponent();
			// Runs after InitializeComponent because it rebinds dvRegions and dgRegions, which
			// must already exist.
			btnRefresh_Click(null, null);
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegionsDirectForm));
			this.dsRegions = new System.Data.DataSet();
			this.tbcREG = new System.Data.DataTable();
			this.dcRegion_Id = new System.Data.DataColumn();
			this.dcRegionNumber = new System.Data.DataColumn();
			this.dcRegionName = new System.Data.DataColumn();
			this.dcRegionCenter = new System.Data.DataColumn();
			this.Regions = new System.Data.DataTable();
			this.VKEY = new System.Data.DataColumn();
			this.RGN = new System.Data.DataColumn();
			this.NAME = new System.Data.DataColumn();
			this.CENTER = new System.Data.DataColumn();
			this.dvRegions = new System.Data.DataView();
			this.dgRegions = new System.Windows.Forms.DataGrid();
			this.dgtsRegions = new System.Windows.Forms.DataGridTableStyle();
			this.tbcRegion_Id = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcRegionNumber = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcRegionName = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcRegionCenter = new System.Windows.Forms.DataGridTextBoxColumn();
			this.btnAddRegion = new System.Windows.Forms.Button();
			this.btnDelRegion = new System.Windows.Forms.Button();
			this.btnSaveChanges = new System.Windows.Forms.Button();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.btnRefresh = new System.Windows.Forms.Button();
			this.tbFilterRegions = new System.Windows.Forms.TextBox();
			this.btClearFilterRegions = new System.Windows.Forms.Button();
			this.gbFilter = new System.Windows.Forms.GroupBox();
			((System.ComponentModel.ISupportInitialize)(this.dsRegions)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbcREG)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Regions)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dvRegions)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgRegions)).BeginInit();
			this.gbFilter.SuspendLayout();
			this.SuspendLayout();
			// 
			// dsRegions
			// 
			this.dsRegions.DataSetName = "NewDataSet";
			this.dsRegions.Locale = new System.Globalization.CultureInfo("ru-RU");
			this.dsRegions.Tables.AddRange(new System.Data.DataTable[] {
            this.tbcREG});
			this.tbcREG.Columns.AddRange(new System.Data.DataColumn[] {
			this.dcRegion_Id,
			this.dcRegionNumber,
            this.dcRegionName,
            this.dcRegionCenter});
			this.tbcREG.TableName = "REG";

			this.dcRegion_Id.ColumnName = "Region_Id";
            this.dcRegion_Id.DataType = typeof(int); 
			
			this.dcRegionNumber.ColumnName = "RegionNumber";

			this.dcRegionName.ColumnName = "RegionName";
            
			this.dcRegionCenter.ColumnName = "RegionCenter";
			// 
			// Regions
			// 
			this.Regions.Columns.AddRange(new System.Data.DataColumn[] {
																		   this.VKEY,
																		   this.RGN,
																		   this.NAME,
																		   this.CENTER});
			this.Regions.TableName = "Regions";
			// 
			// VKEY
			// 
			this.VKEY.ColumnName = "VKEY";
			// 
			// RGN
			// 
			this.RGN.ColumnName = "RGN";
			// 
			// NAME
			// 
			this.NAME.ColumnName = "NAME";
			// 
			// CENTER
			// 
			this.CENTER.ColumnName = "CENTER";
			// 
			// dvRegions
			// 
			this.dvRegions.AllowDelete = false;
			this.dvRegions.AllowNew = false;
			this.dvRegions.Table = this.tbcREG;
			// 
			// dgRegions
			// 
			this.dgRegions.AllowNavigation = false;
			this.dgRegions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.dgRegions.CaptionVisible = false;
			this.dgRegions.DataMember = "";
			this.dgRegions.DataSource = this.dvRegions;
			this.dgRegions.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgRegions.Location = new System.Drawing.Point(0, 46);
			this.dgRegions.Name = "dgRegions";
			this.dgRegions.Size = new System.Drawing.Size(632, 386);
			this.dgRegions.TabIndex = 0;
			this.dgRegions.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																								  this.dgtsRegions});
			// 
			// dgtsRegions
			// 
			this.dgtsRegions.DataGrid = this.dgRegions;
			this.dgtsRegions.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																										   this.tbcRegion_Id,
																										   this.tbcRegionNumber,
																										   this.tbcRegionName,
																										   this.tbcRegionCenter});
			this.dgtsRegions.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgtsRegions.MappingName = "REG";
			// 
			// tbcRegion_Id
			// 
            this.tbcRegion_Id.Format = "";
            this.tbcRegion_Id.FormatInfo = null;
			this.tbcRegion_Id.HeaderText = "Идентификатор";
			this.tbcRegion_Id.MappingName = "Region_Id";
            this.tbcRegion_Id.Width = 75;
			// 
			// tbcRegionNumber
			// 
			this.tbcRegionNumber.Format = "";
			this.tbcRegionNumber.FormatInfo = null;
			this.tbcRegionNumber.HeaderText = "Номер региона";
			this.tbcRegionNumber.MappingName = "RegionNumber";
			this.tbcRegionNumber.Width = 90;
			// 
			// tbcRegionName
			// 
			this.tbcRegionName.Format = "";
			this.tbcRegionName.FormatInfo = null;
			this.tbcRegionName.HeaderText = "Наименование региона";
			this.tbcRegionName.MappingName = "RegionName";
			this.tbcRegionName.Width = 210;
			// 
			// tbcRegionCenter
			// 
			this.tbcRegionCenter.Format = "";
			this.tbcRegionCenter.FormatInfo = null;
			this.tbcRegionCenter.HeaderText = "Региональный центр";
			this.tbcRegionCenter.MappingName = "RegionCenter";
			this.tbcRegionCenter.Width = 200;
			// 
			// btnAddRegion
			// 
			this.btnAddRegion.AccessibleDescription = "";
			this.btnAddRegion.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnAddRegion.ForeColor = System.Drawing.SystemColors.Control;
			this.btnAddRegion.Image = ((System.Drawing.Image)(resources.GetObject("btnAddRegion.Image")));
			this.btnAddRegion.Location = new System.Drawing.Point(437, 8);
			this.btnAddRegion.Name = "btnAddRegion";
			this.btnAddRegion.Size = new System.Drawing.Size(32, 32);
			this.btnAddRegion.TabIndex = 4;
			this.btnAddRegion.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			this.toolTip.SetToolTip(this.btnAddRegion, "Добавить");
			this.btnAddRegion.Click += new System.EventHandler(this.btnAddRegion_Click);
			// 
			// btnDelRegion
			// 
			this.btnDelRegion.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnDelRegion.ForeColor = System.Drawing.SystemColors.Control;
			this.btnDelRegion.Image = ((System.Drawing.Image)(resources.GetObject("btnDelRegion.Image")));
			this.btnDelRegion.Location = new System.Drawing.Point(475, 8);
			this.btnDelRegion.Name = "btnDelRegion";
			this.btnDelRegion.Size = new System.Drawing.Size(32, 32);
			this.btnDelRegion.TabIndex = 5;
			this.btnDelRegion.Click += new System.EventHandler(this.btnDelRegion_Click);
			// 
			// btnSaveChanges
			// 
			this.btnSaveChanges.AccessibleDescription = "Сохранить";
			this.btnSaveChanges.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSaveChanges.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSaveChanges.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.btnSaveChanges.ForeColor = System.Drawing.SystemColors.Control;
			this.btnSaveChanges.Image = ((System.Drawing.Image)(resources.GetObject("btnSaveChanges.Image")));
			this.btnSaveChanges.Location = new System.Drawing.Point(588, 8);
			this.btnSaveChanges.Name = "btnSaveChanges";
			this.btnSaveChanges.Size = new System.Drawing.Size(32, 32);
			this.btnSaveChanges.TabIndex = 7;
			this.btnSaveChanges.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.toolTip.SetToolTip(this.btnSaveChanges, "Сохранить");
			this.btnSaveChanges.Click += new System.EventHandler(this.btnSaveChanges_Click);
			// 
			// btnRefresh
			// 
			this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRefresh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnRefresh.ForeColor = System.Drawing.SystemColors.Control;
			this.btnRefresh.Image = ((System.Drawing.Image)(resources.GetObject("btnRefresh.Image")));
			this.btnRefresh.Location = new System.Drawing.Point(550, 8);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(32, 32);
			this.btnRefresh.TabIndex = 6;
			this.toolTip.SetToolTip(this.btnRefresh, "Обновить");
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// tbFilterRegions
			// 
			this.tbFilterRegions.Location = new System.Drawing.Point(6, 16);
			this.tbFilterRegions.Name = "tbFilterRegions";
			this.tbFilterRegions.Size = new System.Drawing.Size(352, 20);
			this.tbFilterRegions.TabIndex = 8;
			this.tbFilterRegions.TextChanged += new System.EventHandler(this.tbFilterRegions_TextChanged);
			// 
			// btClearFilterRegions
			// 
			this.btClearFilterRegions.Location = new System.Drawing.Point(364, 16);
			this.btClearFilterRegions.Name = "btClearFilterRegions";
			this.btClearFilterRegions.Size = new System.Drawing.Size(20, 20);
			this.btClearFilterRegions.TabIndex = 9;
			this.btClearFilterRegions.Text = "X";
			this.btClearFilterRegions.UseVisualStyleBackColor = true;
			this.btClearFilterRegions.Click += new System.EventHandler(this.btClearFilterRegions_Click);
			// 
			// gbFilter
			// 
			this.gbFilter.Controls.Add(this.tbFilterRegions);
			this.gbFilter.Controls.Add(this.btClearFilterRegions);
			this.gbFilter.Location = new System.Drawing.Point(13, -1);
			this.gbFilter.Name = "gbFilter";
			this.gbFilter.Size = new System.Drawing.Size(390, 41);
			this.gbFilter.TabIndex = 10;
			this.gbFilter.TabStop = false;
			this.gbFilter.Text = "Фильтр";
			// 
			// RegionsDirectForm
			// 
			this.AccessibleDescription = "Удалить";
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(632, 444);
			this.Controls.Add(this.gbFilter);
			this.Controls.Add(this.btnRefresh);
			this.Controls.Add(this.btnDelRegion);
			this.Controls.Add(this.btnAddRegion);
			this.Controls.Add(this.dgRegions);
			this.Controls.Add(this.btnSaveChanges);
			this.MinimumSize = new System.Drawing.Size(480, 344);
			this.Name = "RegionsDirectForm";
			this.Text = "Справочник регионов";
			((System.ComponentModel.ISupportInitialize)(this.dsRegions)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbcREG)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Regions)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dvRegions)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgRegions)).EndInit();
			this.gbFilter.ResumeLayout(false);
			this.gbFilter.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		
		private void btnAddRegion_Click(object sender, System.EventArgs e)
		{
			// Only the name gets a placeholder. The row stays in the Added state until a save.
			this.dsRegions.Tables["REG"].Rows.Add(new object[] {null, null, "Новый регион", null});
		}

		private void btnDelRegion_Click(object sender, System.EventArgs e)
		{
			DataRow drCur = DataGridUtils.GetCurrentRow(dgRegions);
			if (drCur == null)
			{
				MessageBox.Show("Не выбран регион для удаления", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}
			if (MessageBox.Show("Подтверждаете удаление?", "Удаление", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK) 
			{
				// A row already saved is marked Deleted so the server receives the deletion. A row
				// added since the last save is simply removed.
				drCur.Delete();
			}
		}

		private void btnSaveChanges_Click(object sender, System.EventArgs e)
		{
			ServerProxyCommon.Instance.updRegions(this.dsRegions);
			// Clears the row states so the next save does not resend these changes. If updRegions
			// throws, this line is skipped and the changes stay pending.
			this.dsRegions.AcceptChanges();
		}

		private void btnRefresh_Click(object sender, System.EventArgs e)
		{
			this.dsRegions.Clear();
			this.dsRegions = ServerProxyCommon.Instance.getRegions();
			// The view still points at the old table until it is rebound here.
			this.dvRegions.Table = this.dsRegions.Tables["REG"];
			this.dgRegions.DataSource = dvRegions;
		}

		private void tbFilterRegions_TextChanged(object sender, EventArgs e)
		{
            System.Text.StringBuilder sbExp = new System.Text.StringBuilder("1 = 1");
            if (tbFilterRegions.Text.Trim() != String.Empty)
            {
                // Brackets wildcard characters and doubles quotes so the typed text matches
                // literally; for example, "a*b" becomes "a[*]b".
                string sMask = tbFilterRegions.Text.Trim().Replace("*", "[*]").Replace("-", "[-]").Replace("%", "[%]").Replace("'", "''");
                sbExp.AppendFormat("AND (RegionName LIKE '*{0}*') OR (RegionNumber LIKE '*{0}*')", sMask);
            }
            // Empty or blank text leaves only "1 = 1", which shows every row.
            dvRegions.RowFilter = sbExp.ToString();
		}

		private void btClearFilterRegions_Click(object sender, EventArgs e)
		{
			// Clearing the box raises TextChanged, which resets the filter.
			tbFilterRegions.Clear();
		}
	}
}
