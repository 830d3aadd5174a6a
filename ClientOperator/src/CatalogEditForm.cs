/*
 * Runs a catalogue editor that shows a server-side tree in a tree view, a property grid and a
 * search grid. Branches come from ServerProxyCommon and are merged into the single cat_ds data
 * set, and AddBranch then redraws the tree from it. Tree nodes carry their CatalogRow in Tag, and
 * the handlers read it back from there. Toolbar clicks go through toolBar1_ButtonClick to the
 * create, edit, delete and property handlers. These change cat_ds, send GetChanges to the server
 * and mostly finish with AcceptChanges. Selecting an entry fills the property grid and loads its
 * children, and the search tab can jump to a result in the tree.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlTypes;
using Velvotra.DataSets;
using Velvotra.Common;
using Velvotra.Config;
using System.Reflection;
using System.IO;

namespace Velvotra.Client.Operator
{
	/// <summary>
	/// Form for browsing and editing the catalogue tree. It keeps the loaded rows in cat_ds and
	/// sends its changes to the server after each operation.
	/// </summary>
	public class CatalogEditForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// This single data set collects every branch loaded so far. The server calls send its
        /// pending changes, and AcceptChanges after each call keeps each batch to a single
        /// operation.
        /// </summary>
        private CatalogDS cat_ds = new CatalogDS();
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        
        
        /// <summary>
        /// The toolbar buttons are matched by reference in toolBar1_ButtonClick, not by Name or
        /// Text, so renaming or relabelling them does not change which handler runs.
        /// </summary>
        private System.Windows.Forms.ToolBar toolBar1;
        private System.Windows.Forms.Panel panelProp;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.ToolBarButton toolBarButtonFind;
        private System.Windows.Forms.ToolBarButton toolBarButtonCreateCat;
        private System.Windows.Forms.ToolBarButton toolBarButtonCreateNom;
        private System.Windows.Forms.ToolBarButton toolBarButtonDel;
        /// <summary>
        /// toolBarButton1 through toolBarButton10 are all set to the Separator style in
        /// InitializeComponent and are only spacing between the working buttons.
        /// </summary>
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        private System.Windows.Forms.ToolBarButton toolBarButton2;
        private System.Windows.Forms.ToolBarButton toolBarButton3;
        private System.Windows.Forms.ToolBarButton toolBarButton4;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private System.Windows.Forms.ToolBarButton toolBarButtonEditProp;
        private System.Windows.Forms.ToolBarButton toolBarButtonRefresh;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItemRename;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ToolBarButton toolBarButton5;
        private System.Windows.Forms.ToolBarButton toolBarButton6;
        private System.Windows.Forms.ToolBarButton toolBarButtonRename;
        private System.Windows.Forms.ToolBarButton toolBarButton7;
        private System.Windows.Forms.ToolBarButton toolBarButton8;
        private System.Windows.Forms.ToolBarButton toolBarButtonDelProp;
        private System.Windows.Forms.ToolBarButton toolBarButton9;
        private System.Windows.Forms.ToolBarButton toolBarButton10;
        private System.Windows.Forms.ToolBarButton toolBarButtonEdit;
        /// <summary>
        /// Holds two pages, the catalogue tree and the search results. bShow_Click switches from
        /// the search page back to the tree page.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageCatalog;
        private System.Windows.Forms.TabPage tabPageSearch;
        
        
        private System.Windows.Forms.CheckBox cbProcent;
        private System.Windows.Forms.TextBox tbFindStr;
        private System.Windows.Forms.Panel pSearch;
        /// <summary>
        /// Bound in buttonFind_Click to the server's search result. Its Catalog table style shows
        /// only Code and Node_Name, because the two id columns have zero width.
        /// </summary>
        private System.Windows.Forms.DataGrid dgSearchResults;
        private System.Windows.Forms.Button bFind;
        /// <summary>
        /// This style applies only while the grid's DataMember names a table called "Catalog",
        /// which buttonFind_Click sets after it binds the result.
        /// </summary>
        private System.Windows.Forms.DataGridTableStyle Catalog;
        private System.Windows.Forms.DataGridTextBoxColumn Node_Id;
        private System.Windows.Forms.DataGridTextBoxColumn Node_Name;
        private System.Windows.Forms.DataGridTextBoxColumn Code;
        private System.Windows.Forms.DataGridTextBoxColumn Node_Parent_Id;
        private System.Windows.Forms.ImageList imageList1;
        /// <summary>
        /// Each node's Tag holds the CatalogRow it was built from, and the handlers read it back
        /// instead of looking rows up by node text.
        /// </summary>
        public CatalogTreeView uC_CatalogTV;
        private Button bShow;
     
		/// <summary>
		/// InitializeComponent must run before FillTree, because FillTree writes into uC_CatalogTV,
		/// which the designer code creates.
		/// </summary>
		public CatalogEditForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // The root level is loaded from the server while the form is being constructed.
            FillTree();
			
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed resources are released only when disposing is true. A finalizer call skips
			// them.
			if( disposing )
			{
				// components holds imageList1, toolTip and uC_CatalogTV, since each of them was
				// constructed with this.components as its container.
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The base call runs on both paths, so the form's own handle and child controls are
			// released even when disposing is false.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CatalogEditForm));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.toolBarButtonRefresh = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonFind = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonCreateCat = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonCreateNom = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonEditProp = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonDel = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton6 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonRename = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton7 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton8 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonDelProp = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton9 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton10 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonEdit = new System.Windows.Forms.ToolBarButton();
            this.panelProp = new System.Windows.Forms.Panel();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.uC_CatalogTV = new Velvotra.Common.CatalogTreeView(this.components);
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuItemRename = new System.Windows.Forms.MenuItem();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageCatalog = new System.Windows.Forms.TabPage();
            this.tabPageSearch = new System.Windows.Forms.TabPage();
            this.dgSearchResults = new System.Windows.Forms.DataGrid();
            this.Catalog = new System.Windows.Forms.DataGridTableStyle();
            this.Node_Id = new System.Windows.Forms.DataGridTextBoxColumn();
            this.Code = new System.Windows.Forms.DataGridTextBoxColumn();
            this.Node_Name = new System.Windows.Forms.DataGridTextBoxColumn();
            this.Node_Parent_Id = new System.Windows.Forms.DataGridTextBoxColumn();
            this.pSearch = new System.Windows.Forms.Panel();
            this.bShow = new System.Windows.Forms.Button();
            this.bFind = new System.Windows.Forms.Button();
            this.tbFindStr = new System.Windows.Forms.TextBox();
            this.cbProcent = new System.Windows.Forms.CheckBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelProp.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPageCatalog.SuspendLayout();
            this.tabPageSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgSearchResults)).BeginInit();
            this.pSearch.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            this.imageList1.Images.SetKeyName(5, "");
            // 
            // toolBar1
            // 
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButtonRefresh,
            this.toolBarButtonFind,
            this.toolBarButton1,
            this.toolBarButton4,
            this.toolBarButtonCreateCat,
            this.toolBarButtonCreateNom,
            this.toolBarButtonEditProp,
            this.toolBarButton2,
            this.toolBarButton3,
            this.toolBarButtonDel,
            this.toolBarButton5,
            this.toolBarButton6,
            this.toolBarButtonRename,
            this.toolBarButton7,
            this.toolBarButton8,
            this.toolBarButtonDelProp,
            this.toolBarButton9,
            this.toolBarButton10,
            this.toolBarButtonEdit});
            this.toolBar1.DropDownArrows = true;
            this.toolBar1.ImageList = this.imageList1;
            this.toolBar1.Location = new System.Drawing.Point(0, 0);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(824, 28);
            this.toolBar1.TabIndex = 0;
            this.toolBar1.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // toolBarButtonRefresh
            // 
            this.toolBarButtonRefresh.ImageIndex = 5;
            this.toolBarButtonRefresh.Name = "toolBarButtonRefresh";
            this.toolBarButtonRefresh.Text = "Обновить";
            // 
            // toolBarButtonFind
            // 
            this.toolBarButtonFind.ImageIndex = 3;
            this.toolBarButtonFind.Name = "toolBarButtonFind";
            this.toolBarButtonFind.Text = "Искать...";
            this.toolBarButtonFind.Visible = false;
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Name = "toolBarButton1";
            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButton4
            // 
            this.toolBarButton4.Name = "toolBarButton4";
            this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonCreateCat
            // 
            this.toolBarButtonCreateCat.Enabled = false;
            this.toolBarButtonCreateCat.ImageIndex = 1;
            this.toolBarButtonCreateCat.Name = "toolBarButtonCreateCat";
            this.toolBarButtonCreateCat.Text = "Создать элемент";
            // 
            // toolBarButtonCreateNom
            // 
            this.toolBarButtonCreateNom.Enabled = false;
            this.toolBarButtonCreateNom.ImageIndex = 2;
            this.toolBarButtonCreateNom.Name = "toolBarButtonCreateNom";
            this.toolBarButtonCreateNom.Text = "Создать товар...";
            this.toolBarButtonCreateNom.Visible = false;
            // 
            // toolBarButtonEditProp
            // 
            this.toolBarButtonEditProp.Enabled = false;
            this.toolBarButtonEditProp.ImageIndex = 2;
            this.toolBarButtonEditProp.Name = "toolBarButtonEditProp";
            this.toolBarButtonEditProp.Text = "Назначить св-ва...";
            // 
            // toolBarButton2
            // 
            this.toolBarButton2.Name = "toolBarButton2";
            this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButton3
            // 
            this.toolBarButton3.Name = "toolBarButton3";
            this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonDel
            // 
            this.toolBarButtonDel.Enabled = false;
            this.toolBarButtonDel.ImageIndex = 4;
            this.toolBarButtonDel.Name = "toolBarButtonDel";
            this.toolBarButtonDel.Text = "Удалить";
            // 
            // toolBarButton5
            // 
            this.toolBarButton5.Name = "toolBarButton5";
            this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButton6
            // 
            this.toolBarButton6.Name = "toolBarButton6";
            this.toolBarButton6.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonRename
            // 
            this.toolBarButtonRename.Name = "toolBarButtonRename";
            this.toolBarButtonRename.Text = "Переименовать";
            this.toolBarButtonRename.Visible = false;
            // 
            // toolBarButton7
            // 
            this.toolBarButton7.Name = "toolBarButton7";
            this.toolBarButton7.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButton8
            // 
            this.toolBarButton8.Name = "toolBarButton8";
            this.toolBarButton8.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonDelProp
            // 
            this.toolBarButtonDelProp.Name = "toolBarButtonDelProp";
            this.toolBarButtonDelProp.Text = "Удалить свойство";
            // 
            // toolBarButton9
            // 
            this.toolBarButton9.Name = "toolBarButton9";
            this.toolBarButton9.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButton10
            // 
            this.toolBarButton10.Name = "toolBarButton10";
            this.toolBarButton10.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonEdit
            // 
            this.toolBarButtonEdit.Name = "toolBarButtonEdit";
            this.toolBarButtonEdit.Text = "Редактировать";
            // 
            // panelProp
            // 
            this.panelProp.Controls.Add(this.propertyGrid1);
            this.panelProp.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelProp.Location = new System.Drawing.Point(608, 28);
            this.panelProp.Name = "panelProp";
            this.panelProp.Size = new System.Drawing.Size(216, 496);
            this.panelProp.TabIndex = 1;
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGrid1.Size = new System.Drawing.Size(216, 496);
            this.propertyGrid1.TabIndex = 1;
            this.propertyGrid1.ToolbarVisible = false;
            this.propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitter1.Location = new System.Drawing.Point(605, 28);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 496);
            this.splitter1.TabIndex = 2;
            this.splitter1.TabStop = false;
            // 
            // uC_CatalogTV
            // 
            this.uC_CatalogTV.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uC_CatalogTV.ImageIndex = 1;
            this.uC_CatalogTV.Location = new System.Drawing.Point(0, 0);
            this.uC_CatalogTV.Name = "uC_CatalogTV";
            this.uC_CatalogTV.SelectedImageIndex = 0;
            this.uC_CatalogTV.Size = new System.Drawing.Size(597, 470);
            this.uC_CatalogTV.Sorted = true;
            this.uC_CatalogTV.TabIndex = 6;
            this.uC_CatalogTV.DoubleClick += new System.EventHandler(this.uC_CatalogTV_DoubleClick);
            this.uC_CatalogTV.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.uC_CatalogTV_AfterSelect);
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemRename});
            // 
            // menuItemRename
            // 
            this.menuItemRename.Index = 0;
            this.menuItemRename.Shortcut = System.Windows.Forms.Shortcut.F2;
            this.menuItemRename.Text = "Переименовать";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageCatalog);
            this.tabControl1.Controls.Add(this.tabPageSearch);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 28);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(605, 496);
            this.tabControl1.TabIndex = 5;
            // 
            // tabPageCatalog
            // 
            this.tabPageCatalog.Controls.Add(this.uC_CatalogTV);
            this.tabPageCatalog.Location = new System.Drawing.Point(4, 22);
            this.tabPageCatalog.Name = "tabPageCatalog";
            this.tabPageCatalog.Size = new System.Drawing.Size(597, 470);
            this.tabPageCatalog.TabIndex = 0;
            this.tabPageCatalog.Text = "Каталог";
            // 
            // tabPageSearch
            // 
            this.tabPageSearch.Controls.Add(this.dgSearchResults);
            this.tabPageSearch.Controls.Add(this.pSearch);
            this.tabPageSearch.Location = new System.Drawing.Point(4, 22);
            this.tabPageSearch.Name = "tabPageSearch";
            this.tabPageSearch.Size = new System.Drawing.Size(597, 470);
            this.tabPageSearch.TabIndex = 1;
            this.tabPageSearch.Text = "Поиск";
            // 
            // dgSearchResults
            // 
            this.dgSearchResults.DataMember = "";
            this.dgSearchResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgSearchResults.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgSearchResults.Location = new System.Drawing.Point(0, 48);
            this.dgSearchResults.Name = "dgSearchResults";
            this.dgSearchResults.Size = new System.Drawing.Size(597, 422);
            this.dgSearchResults.TabIndex = 25;
            this.dgSearchResults.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.Catalog});
            // 
            // Catalog
            // 
            this.Catalog.DataGrid = this.dgSearchResults;
            this.Catalog.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.Node_Id,
            this.Code,
            this.Node_Name,
            this.Node_Parent_Id});
            this.Catalog.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.Catalog.MappingName = "Catalog";
            this.Catalog.ReadOnly = true;
            // 
            // Node_Id
            // 
            this.Node_Id.Format = "";
            this.Node_Id.FormatInfo = null;
            this.Node_Id.MappingName = "Node_Id";
            this.Node_Id.Width = 0;
            // 
            // Code
            // 
            this.Code.Format = "";
            this.Code.FormatInfo = null;
            this.Code.HeaderText = "Код";
            this.Code.MappingName = "Code";
            this.Code.ReadOnly = true;
            this.Code.Width = 75;
            // 
            // Node_Name
            // 
            this.Node_Name.Format = "";
            this.Node_Name.FormatInfo = null;
            this.Node_Name.HeaderText = "Наименование";
            this.Node_Name.MappingName = "Node_Name";
            this.Node_Name.ReadOnly = true;
            this.Node_Name.Width = 150;
            // 
            // Node_Parent_Id
            // 
            this.Node_Parent_Id.Format = "";
            this.Node_Parent_Id.FormatInfo = null;
            this.Node_Parent_Id.MappingName = "Node_Parent_Id";
            this.Node_Parent_Id.Width = 0;
            // 
            // pSearch
            // 
            this.pSearch.Controls.Add(this.bShow);
            this.pSearch.Controls.Add(this.bFind);
            this.pSearch.Controls.Add(this.tbFindStr);
            this.pSearch.Controls.Add(this.cbProcent);
            this.pSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.pSearch.Location = new System.Drawing.Point(0, 0);
            this.pSearch.Name = "pSearch";
            this.pSearch.Size = new System.Drawing.Size(597, 48);
            this.pSearch.TabIndex = 24;
            // 
            // bShow
            // 
            this.bShow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bShow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bShow.ForeColor = System.Drawing.SystemColors.Control;
            this.bShow.Image = ((System.Drawing.Image)(resources.GetObject("bShow.Image")));
            this.bShow.Location = new System.Drawing.Point(424, 16);
            this.bShow.Name = "bShow";
            this.bShow.Size = new System.Drawing.Size(25, 25);
            this.bShow.TabIndex = 25;
            this.toolTip.SetToolTip(this.bShow, "Показать");
            this.bShow.Click += new System.EventHandler(this.bShow_Click);
            // 
            // bFind
            // 
            this.bFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bFind.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bFind.ForeColor = System.Drawing.SystemColors.Control;
            this.bFind.Image = ((System.Drawing.Image)(resources.GetObject("bFind.Image")));
            this.bFind.Location = new System.Drawing.Point(392, 16);
            this.bFind.Name = "bFind";
            this.bFind.Size = new System.Drawing.Size(25, 25);
            this.bFind.TabIndex = 24;
            this.toolTip.SetToolTip(this.bFind, "Искать");
            this.bFind.Click += new System.EventHandler(this.buttonFind_Click);
            // 
            // tbFindStr
            // 
            this.tbFindStr.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbFindStr.Location = new System.Drawing.Point(8, 16);
            this.tbFindStr.Name = "tbFindStr";
            this.tbFindStr.Size = new System.Drawing.Size(376, 20);
            this.tbFindStr.TabIndex = 21;
            // 
            // cbProcent
            // 
            this.cbProcent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbProcent.Checked = true;
            this.cbProcent.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbProcent.Location = new System.Drawing.Point(464, 16);
            this.cbProcent.Name = "cbProcent";
            this.cbProcent.Size = new System.Drawing.Size(136, 16);
            this.cbProcent.TabIndex = 23;
            this.cbProcent.Text = "Точное совпадение";
            this.cbProcent.Visible = false;
            // 
            // CatalogEditForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(824, 524);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panelProp);
            this.Controls.Add(this.toolBar1);
            this.Name = "CatalogEditForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Каталог продукции";
            this.panelProp.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPageCatalog.ResumeLayout(false);
            this.tabPageSearch.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgSearchResults)).EndInit();
            this.pSearch.ResumeLayout(false);
            this.pSearch.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

        /// <summary>
        /// Requests the root level from the server by parent id 0. Because cat_ds is not cleared, a
        /// repeated call merges the returned rows over the ones already held.
        /// </summary>
        private void FillTree()
        {
            DataSet dr = ServerProxyCommon.Instance.
                LoadBranchByParentId(0);
            // With no result or an empty root level, the tree and cat_ds are left as they are.
            if (dr == null || dr.Tables["Catalog"].Rows.Count==0)
            {
                return;
            }        
            else
            {
                // The merge must come before AddBranch, since AddBranch reads the tree's contents
                // from cat_ds and not from the server result.
                cat_ds.Merge(dr);
                // The tree is rebuilt from the whole data set, starting at parent id 0, the same
                // id the root level is loaded with.
                uC_CatalogTV.AddBranch(cat_ds, 0);
            }
        }

        /// <summary>
        /// искать в каталоге
        /// </summary>
        private void buttonFind_Click(object sender, System.EventArgs e)
        {
                // The search result goes straight to the grid and is not merged into cat_ds, so
                // search rows stay apart from the data the tree is built from.
                DataSet dr = null;
                String var;
                // The text is wrapped in % on both sides, so "abc" is sent as "%abc%". An empty
                // box sends "%%".
                var = "%" + tbFindStr.Text + "%";
               // The pattern built above is sent as one string, and cbProcent is not read here.
               dr = ServerProxyCommon.Instance.FindCatalogByStrName(var);
                dgSearchResults.DataSource = dr;
                // DataMember "Catalog" matches the table style's MappingName. That is what applies
                // the zero-width Node_Id and Node_Parent_Id columns that bShow_Click reads.
                dgSearchResults.DataMember = "Catalog";
                // Refresh repaints the grid with the new source and DataMember.
                dgSearchResults.Refresh(); 
               
           }

        /// <summary>
        /// Создать код каталога
        /// </summary>
        /// <param name="_parent">Код каталога родительского узла</param>
        /// <param name="_last">Код последнего ребенка</param>
        /// <returns>Код</returns>
        private string CreateNumber(string _parent, string _last)
        {
            // The code generator is an optional assembly named in the configuration and loaded
            // from the application folder. An empty name, a missing file, or a missing type or
            // method all give "", which leaves the code field empty.
            string dllName = OperatorConfig.Instance.RegionDll;
            // The file path is the application folder, a backslash and the configured name. For
            // example, a name of "Codes.dll" gives StartupPath + "\Codes.dll".
            if (dllName != "")
            {
                Assembly assem = null;
                string file = Application.StartupPath + "\\" + dllName;

                try
                {
                    // LoadFile needs a full path, which StartupPath supplies. Only
                    // FileNotFoundException is caught. Its message is shown, assem stays null and
                    // the method falls through to return "".
                    assem = Assembly.LoadFile(file);
                }
                catch (FileNotFoundException ex)
                {
                    MessageBox.Show(ex.Message);
                }

                if (assem != null)
                {
                    // The type is looked up by its full namespace-qualified name inside the loaded
                    // assembly.
                    Type type_ = assem.GetType(
                        "Velvotra.RegionDLL.CatalogCode");
                    if (type_ != null)
                    {
                        // The method is found by name among the type's public methods, and it must
                        // take two string parameters.
                        MethodInfo mi = type_.GetMethod(
                            "CreateCompCode");

                        if (mi != null)
                        {
                            // The type's first public constructor is invoked with no arguments, so
                            // that constructor must take none. With no public constructor the
                            // result is "".
                            ConstructorInfo[] constructors = type_.GetConstructors();
                            if (constructors.Length <= 0)
                                return "";
                            object instance = constructors[0].Invoke(null);
                            // The string[] is passed as the argument array, so the target receives
                            // the parent code first and the last child code second.
                            object result =
                                mi.Invoke(instance, new string[] { _parent, _last });
                            // The returned object's ToString becomes the code that
                            // buttonCreateCat_Click puts into the dialog.
                            return result.ToString();
                        }
                    }
                }
            }
            return "";
        }

        private bool IsNum(string str)
        {
            if (str.Length > 10 && int.Parse(str.Substring(12,4)) > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Создать раздел в каталоге
        /// </summary>
        private void buttonCreateCat_Click(object sender, System.EventArgs e)
        {
            // With no selected node the toolbar click does nothing, although AfterSelect normally
            // keeps this button disabled in that case.
            if (uC_CatalogTV.SelectedNode != null)
            {
                // Получим идентификатор родительской записи
                int parentId =
                    (uC_CatalogTV.SelectedNode.Tag as CatalogDS.CatalogRow).Node_Id;

                // Загрузим содержимое ветви дерева
                if (uC_CatalogTV.SelectedNode.Nodes.Count == 0)
                {
                    // The children are fetched only when the node shows none yet, so the code
                    // lookup below can see the parent's existing children.
                    DataSet dr = ServerProxyCommon.Instance.LoadBranchByParentId(parentId); 
                    
                    if(dr.Tables["Catalog"].Rows.Count!=0)
                    {
                        cat_ds.Merge(dr);
                        // AddBranch rebuilds from the whole of cat_ds, starting at parent id 0,
                        // not only the fetched branch.
                        uC_CatalogTV.AddBranch(cat_ds, 0);
                    }
                }

                // The dialog is built with the parent node's text, and it is disposed at the end
                // of the using block whether or not it was confirmed.
                using (NewCatalogItemForm dlg = new NewCatalogItemForm(uC_CatalogTV.SelectedNode.Text))
                {
                    // Получим первый свободный код для следующей записи
                    String code = "";
                    // The code of the last row Select returns is passed on as the last child's
                    // code. It stays empty when the parent has no loaded children.
                    DataRow[] rws = cat_ds.Catalog.Select("Node_Parent_Id=" + parentId);
                    if (rws.Length > 0)
                    {
                        code = rws[rws.Length - 1]["Code"].ToString();
                        
                        // A leading "-" is dropped before the code is passed on, e.g. "-0042"
                        // becomes "0042".
                        if (code.Length > 0 && code.Substring(0, 1) == "-")
                            code = code.Substring(1, code.Length - 1);
                    }
                    // The parent's own code is the first argument for code generation, e.g. a
                    // parent coded "01" and a last child "0105" are passed as ("01", "0105").
                    string parent = (uC_CatalogTV.SelectedNode.Tag as CatalogDS.CatalogRow).Code;

                    // The dialog opens with the generated code already filled in. The value
                    // finally used is read back from dlg.CatalogCode after OK.
                    dlg.CatalogCode = CreateNumber(parent, code);
                    dlg.ShowDialog(this);
                    // Cancelling leaves cat_ds changed only by the branch merge above, which is
                    // not a pending change.
                    if (dlg.DialogResult == DialogResult.OK)
                    {
                        // cr is the parent's row, and the new entry is added under its Node_Id
                        // with 0 as the last column.
                        CatalogDS.CatalogRow cr = uC_CatalogTV.SelectedNode.Tag as 
                            CatalogDS.CatalogRow;
                        
                        // Свяжем ветку с сервером
                        TreeNode node;
                        // The new entry inherits every property assigned to its parent. Its
                        // Catalog_Prop rows are added before GetChanges so the entry and its
                        // properties reach the server in one batch.
                        CatalogDS.CatalogRow newCatalogRow=
                        cat_ds.Catalog.AddCatalogRow(dlg.CatalogCode, dlg.CatalogName, cr.Node_Id, (byte)0);
                        // The filter string is built by concatenation, e.g. "Node_Id=15". It
                        // selects every property link the parent holds in Catalog_Prop.
                        foreach (DataRow drNew in cat_ds.Catalog_Prop.Select("Node_Id=" + cr["Node_Id"].ToString()))
                        {
                            CatalogDS.Catalog_PropRow podr = (CatalogDS.Catalog_PropRow)drNew;
                            // Each link is resolved to its Properties row by Prop_Id, e.g.
                            // "Prop_Id=7", so the new entry is linked to the same property rows.
                            foreach (DataRow drNew_ in cat_ds.Properties.Select("Prop_Id="+podr["Prop_Id"]))
                            {
                                CatalogDS.PropertiesRow pr = (CatalogDS.PropertiesRow)drNew_;
                                cat_ds.Catalog_Prop.AddCatalog_PropRow(newCatalogRow, pr);
                            }
                        }

                        // GetChanges takes every pending change in cat_ds, not only the new entry.
                        // This relies on each earlier operation having called AcceptChanges.
                        DataSet dr_ = ServerProxyCommon.Instance.
                            UpdateCatalogReturnBranch(cat_ds.GetChanges(), 
                            cr.Node_Id);

                        

                        // An empty returned branch ends the method here, before the merge, the
                        // removal of the local row and AcceptChanges.
                        if (dr_.Tables["Catalog"].Rows.Count == 0)
                            return;

                        cat_ds.Merge(dr_);
                        // The returned branch is merged first, then the locally added row is
                        // removed, so only rows that came back from the server remain for the new
                        // entry. AcceptChanges then clears the pending state so later GetChanges
                        // calls do not send the insert again.
                        cat_ds.Catalog.RemoveCatalogRow(newCatalogRow);
                        cat_ds.AcceptChanges();
                        // The tree is rebuilt from the merged data, so the server's version of the
                        // new entry shows under its parent.
                        uC_CatalogTV.AddBranch(cat_ds, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Создать товарную позицию
        /// </summary>
        private void buttonCreateNom_Click(object sender, System.EventArgs e)
        {
            // This works like buttonCreateCat_Click, but no code is generated, so the dialog's
            // code is whatever the user enters.
            if (uC_CatalogTV.SelectedNode != null)
            {
                // Загрузим содержимое ветви дерева
                if (uC_CatalogTV.SelectedNode.Nodes.Count == 0)
                {
                    // Получим идентификатор элемента справочника
                    int parentId =
                        (uC_CatalogTV.SelectedNode.Tag as CatalogDS.CatalogRow).Node_Id;

                    DataSet dr = ServerProxyCommon.Instance.LoadBranchByParentId(parentId); 
                   
                    // Unlike buttonCreateCat_Click, an empty child branch here ends the method
                    // before the dialog opens.
                    if(dr.Tables["Catalog"].Rows.Count==0)
                        return;

                    cat_ds.Merge(dr);
                    uC_CatalogTV.AddBranch(cat_ds, 0);
                }

                using (NewCatalogItemForm dlg = new NewCatalogItemForm(uC_CatalogTV.SelectedNode.Text))
                {
                    CatalogDS.CatalogRow cr = uC_CatalogTV.SelectedNode.Tag as CatalogDS.CatalogRow;

                    dlg.ShowDialog(this);
                    if (dlg.DialogResult == DialogResult.OK)
                    {
                        // Свяжем ветку с сервером
                        TreeNode node;
                        // As in buttonCreateCat_Click, the new entry takes a copy of every
                        // property link its parent holds.
                        CatalogDS.CatalogRow newCatalogRow = 
                        cat_ds.Catalog.AddCatalogRow(dlg.CatalogCode, dlg.CatalogName, cr.Node_Id, (byte)0);
                        foreach (DataRow drNew in cat_ds.Catalog_Prop.Select("Node_Id=" + cr["Node_Id"].ToString()))
                        {
                            CatalogDS.Catalog_PropRow podr = (CatalogDS.Catalog_PropRow)drNew;
                            foreach (DataRow drNew_ in cat_ds.Properties.Select("Prop_Id="+podr["Prop_Id"]))
                            {
                                CatalogDS.PropertiesRow pr = (CatalogDS.PropertiesRow)drNew_;
                                cat_ds.Catalog_Prop.AddCatalog_PropRow(newCatalogRow, pr);
                            }
                        }
                        
                        // Every pending change in cat_ds goes in this batch along with the new
                        // entry and its property links.
                        DataSet dr = ServerProxyCommon.Instance.
                            UpdateCatalogReturnBranch(cat_ds.GetChanges(), 
                            cr.Node_Id);

                      

                        if (dr.Tables["Catalog"].Rows.Count == 0)
                            return;

                        cat_ds.Merge(dr);
                        // The order matches buttonCreateCat_Click: first merge the server's
                        // branch, then drop the local row, then accept the changes, then rebuild
                        // the tree.
                        cat_ds.Catalog.RemoveCatalogRow(newCatalogRow);
                        cat_ds.AcceptChanges();
                        uC_CatalogTV.AddBranch(cat_ds, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Удалить ветку каталога
        /// </summary>
        private void buttonDel_Click(object sender, System.EventArgs e)
        {
            // The node is read before the prompt, and its text is shown in the confirmation
            // message.
            TreeNode tn = uC_CatalogTV.SelectedNode;

            if (MessageBox.Show("Вы действительно хотите удалить позицию каталога \r\n"
                + tn.Text + " со всеми вложенными позициями?",
                "Удаление позиции каталога", MessageBoxButtons.YesNo)
                == DialogResult.Yes)
            {
                // The node selected after deletion is the next sibling, else the previous one,
                // else the parent. It is null when the last top-level node is deleted.
                TreeNode nextNode = tn.NextNode;
                
                if (nextNode == null)
                    nextNode = tn.PrevNode;

                if (nextNode == null)
                    nextNode = tn.Parent;
 
                // BeginUpdate and EndUpdate keep the tree from repainting between removing the
                // node and moving the selection.
                uC_CatalogTV.BeginUpdate();
                
                // The rows are marked while the node is still selected. After Remove, SelectedNode
                // no longer points at the deleted node.
                DeleteCatalogTree(uC_CatalogTV.SelectedNode);
                uC_CatalogTV.SelectedNode.Remove();
                // nextNode was chosen before removal, so it never points into the removed subtree.
                uC_CatalogTV.SelectedNode = nextNode;
                uC_CatalogTV.EndUpdate();

                // The server is updated only after the tree has changed. AcceptChanges then makes
                // the negated parent ids the new baseline.
                ServerProxyCommon.Instance.
                    UpdateCatalog(cat_ds.GetChanges());
                // GetChanges here holds the rows with negated parent ids, along with any other
                // pending edits.
                cat_ds.AcceptChanges();
            }
        }

        /// <summary>
        /// Walks the subtree depth first, reading the CatalogRow from each node's Tag.
        /// </summary>
        private void DeleteCatalogTree(TreeNode tnr)
        {
            // Children are marked before their parent, so the whole loaded subtree is in the
            // change set that buttonDel_Click sends.
            foreach (TreeNode tn in tnr.Nodes)
            {
                DeleteCatalogTree(tn);
            }
            if (tnr.Tag is CatalogDS.CatalogRow)
            {
                CatalogDS.CatalogRow cr =
                    tnr.Tag as CatalogDS.CatalogRow;

                // Deletion is recorded by negating Node_Parent_Id, not by DataRow.Delete, so the
                // rows go to the server as modified rows. For example, parent 15 becomes -15, and
                // a top-level entry's parent 0 becomes -1. Only entries that are already loaded as
                // tree nodes are marked.
                cr.Node_Parent_Id = cr.Node_Parent_Id == 0 ? -1 : -cr.Node_Parent_Id;
                tnr.Tag = cr;
            }
            
        }

        /// <summary>
        /// редактировать свойства, назначенные элементу
        /// </summary>
        private void buttonEditProp_Click()
        {
            // AfterSelect enables this button only when a node is selected, so tn is expected to
            // be set here.
            TreeNode tn = uC_CatalogTV.SelectedNode;

            // The id is captured before the dialog opens, and the row is later fetched from cat_ds
            // by this id rather than taken from the Tag.
            Int32 nodeId = ((CatalogDS.CatalogRow)tn.Tag).Node_Id;
            
            // Tree painting and grid layout are suspended while the dialog is open and are resumed
            // after the using block, whether or not it returned OK.
            uC_CatalogTV.BeginUpdate();
            propertyGrid1.SuspendLayout();

            using (PropertyEditorForm pdlg = new PropertyEditorForm(true))
            {
              
                pdlg.ShowDialog(this);
                
                if (pdlg.DialogResult == DialogResult.OK
                    && tn.Tag is CatalogDS.CatalogRow)
                {
                    // FindByNode_Id looks the row up by the table's key, so the property links
                    // attach to the row in cat_ds.
                    CatalogDS.CatalogRow cr = 
                        cat_ds.Catalog.FindByNode_Id(nodeId);

                    // A property is added only if the entry does not have it yet. Adding an
                    // existing Node_Id and Prop_Id pair would break the key that
                    // FindByNode_IdProp_Id looks up.
                    foreach (CatalogDS.PropertiesRow pr in pdlg.SelectedProperties)
                    {
                        bool prExist = false;
                        foreach (DataRow drNew in cat_ds.Catalog_Prop.Select("Node_Id=" + nodeId.ToString()))
                        {
                            CatalogDS.Catalog_PropRow pdr = (CatalogDS.Catalog_PropRow)drNew;
                            if (pdr.Prop_Id == pr.Prop_Id)
                            {
                                prExist = true;
                                break;
                            }
                        }
                        // This condition is true only when no matching Prop_Id turned up among the
                        // entry's existing links.
                        if (Boolean.Equals(prExist, false))
                        {
                            cat_ds.Catalog_Prop.AddCatalog_PropRow(cr, pr);
                        }
                    }
                    
                    // The grid is reset to a new wrapper over cr, so it lists the newly added
                    // properties before the server call.
                    propertyGrid1.SelectedObject = 
                        CatalogItemPropWrapper.WrapProperty(cr);

                    // The new Catalog_Prop rows are the pending changes sent here, and
                    // AcceptChanges then makes them the new baseline.
                    ServerProxyCommon.Instance.
                        UpdateCatalog(cat_ds.GetChanges());
                    cat_ds.AcceptChanges();
                }
            }
          
            uC_CatalogTV.EndUpdate();
            propertyGrid1.ResumeLayout();
            // Re-running the selection handler rebuilds the property grid and reloads the node's
            // branch after the dialog.
            uC_CatalogTV_AfterSelect(null, null);
        }

        /// <summary>
        /// Обработка нажатий на кнопки
        /// </summary>
        private void toolBar1_ButtonClick(object sender,
            System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Each branch compares e.Button with one known button. Since a click carries a single
            // button, at most one handler runs.
            if (e.Button == toolBarButtonFind)
                buttonFind_Click(sender, e);

            if (e.Button == toolBarButtonCreateCat)
                buttonCreateCat_Click(sender, e);

            if (e.Button == toolBarButtonCreateNom)
                buttonCreateNom_Click(sender, e);

            if (e.Button == toolBarButtonDel)
                buttonDel_Click(sender, e);

            if (e.Button == toolBarButtonEditProp)
                buttonEditProp_Click();

            if (e.Button == toolBarButtonRefresh)
                buttonRefresh_Click();

            if (e.Button == toolBarButtonDelProp)
                buttonDelProp_Click();

            if (e.Button == toolBarButtonEdit)
                buttonEdit_Click(sender, e);
        }

        /// <summary>
        /// изменить выбранный элемент каталога
        /// </summary>
        private void buttonEdit_Click(object sender, System.EventArgs e)
        {
            // The selected node's CatalogRow supplies the dialog's starting name and code.
            if (uC_CatalogTV.SelectedNode != null)
            {
                using (NewCatalogItemForm dlg = new NewCatalogItemForm(uC_CatalogTV.SelectedNode.Text))
                {
                    
                   dlg.CatalogName = (uC_CatalogTV.SelectedNode.Tag as CatalogDS.CatalogRow).Node_Name;
                   dlg.CatalogCode = (uC_CatalogTV.SelectedNode.Tag as CatalogDS.CatalogRow).Code;
                    dlg.ShowDialog(this);
                    // On OK both the Tag row and the row found in cat_ds get the new name and code
                    // before the changes are sent.
                    if (dlg.DialogResult == DialogResult.OK)
                    {
                        
                        (uC_CatalogTV.SelectedNode.Tag as CatalogDS.CatalogRow).Node_Name = dlg.CatalogName;
                        (uC_CatalogTV.SelectedNode.Tag as CatalogDS.CatalogRow).Code = dlg.CatalogCode;
                        // The row is also looked up in cat_ds by Node_Id, so the edit is recorded
                        // in the data set whose changes are sent.
                        CatalogDS.CatalogRow cr = 
                            cat_ds.Catalog.FindByNode_Id((uC_CatalogTV.SelectedNode.Tag as CatalogDS.CatalogRow).Node_Id);
                        cr.Code = dlg.CatalogCode;
                        cr.Node_Name = dlg.CatalogName;

                        // AcceptChanges below runs whatever ds holds, so the local edit becomes
                        // the baseline even when the server returns null.
                        DataSet ds = ServerProxyCommon.Instance.
                            UpdateCatalog(cat_ds.GetChanges());
                        cat_ds.AcceptChanges();

                        // The node text is rebuilt only when the server returns a result, in the
                        // form "[code] name", e.g. "[0105] Bolts".
                        if (ds != null)
                        {
                            uC_CatalogTV.SelectedNode.Text =
                                "[" + dlg.CatalogCode + "] " + dlg.CatalogName;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// удалить свойство, назначенное элементу каталога
        /// </summary>
        private void buttonDelProp_Click()
        {
            // The grid row the user selected identifies the property to remove through its
            // descriptor.
            object propDesc = propertyGrid1.SelectedGridItem.PropertyDescriptor;
            TreeNode tn = uC_CatalogTV.SelectedNode; 

            if (propDesc != null && tn != null)
            {
                // The cast requires the selected grid row's descriptor to implement
                // IPropDescripror, which carries the Prop_Id to remove.
                Int32 pId = (propDesc as IPropDescripror).Prop_Id;
                // Only a node whose Tag is a CatalogRow can have a property link removed.
                // Otherwise nothing is deleted and the change check below decides.
                if (tn.Tag is CatalogDS.CatalogRow)
                {
                    Int32 nId = (tn.Tag as CatalogDS.CatalogRow).Node_Id;
                    //убрать свойство из таблицы Catalog_Prop
                    (cat_ds.Catalog_Prop.FindByNode_IdProp_Id(nId, pId) as DataRow).Delete();
                }

                // GetChanges returns null when nothing was deleted, and then no server call is
                // made.
                if (cat_ds.GetChanges() != null)
                {
                    // The deleted Catalog_Prop row goes in this batch. After AcceptChanges it is
                    // gone from cat_ds for good.
                    ServerProxyCommon.Instance.
                        UpdateCatalog(cat_ds.GetChanges());
                    cat_ds.AcceptChanges();
                    // Re-running the selection handler rebuilds the grid without the removed
                    // property and reloads the node's children.
                    uC_CatalogTV_AfterSelect(null, null);
                }
            }
        
        }

        /// <summary>
        /// Clears the grid and the selection, then reloads the root level through FillTree.
        /// </summary>
        private void buttonRefresh_Click()
        {
            // Refresh does not clear cat_ds. The root branch is merged over the rows already held.
            propertyGrid1.SelectedObject = null;
            uC_CatalogTV.SelectedNode = null;
            FillTree();
        }

        private void propertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {            
       }


        private void cbProcent_CheckedChanged(object sender, System.EventArgs e)
        {
	        // Unchecking wraps the text in % on any side that lacks one. For example, "abc"
	        // becomes "%abc%" and an empty box becomes "%".
	        if (!cbProcent.Checked)
	        {
		        if (tbFindStr.Text.Trim().Equals(""))
		        {
			        tbFindStr.Text = "%";
			        return;
		        }

		        if (!tbFindStr.Text.Trim().Substring(0, 1).Equals("%"))
			        tbFindStr.Text = "%" + tbFindStr.Text;

		        if (!tbFindStr.Text.Trim().Substring(
			        tbFindStr.Text.Trim().Length - 1, 1).Equals("%"))
			        tbFindStr.Text = tbFindStr.Text + "%";

	        }
	        else
	        {
		        // Checking the box turns a lone "%" back into an empty box.
		        if (tbFindStr.Text.Trim().Equals("%"))
		        {
			        tbFindStr.Text = "";
			        return;
		        }

		        if (!tbFindStr.Text.Trim().Equals("") && 
			        tbFindStr.Text.Trim().Substring(0, 1).Equals("%"))
			        tbFindStr.Text = tbFindStr.Text.Trim().Substring(1, 
				        tbFindStr.Text.Trim().Length - 2);

		        if (!tbFindStr.Text.Trim().Equals("") && 
			        tbFindStr.Text.Trim().Substring(
			        tbFindStr.Text.Trim().Length - 1, 1).Equals("%"))
			        tbFindStr.Text = 
				        tbFindStr.Text.Trim().Substring(0, 
				        tbFindStr.Text.Trim().Length - 2);

	        }
        }

        /// <summary>
        /// Each call asks the server for the selected node's children again and merges them into
        /// cat_ds before rebuilding the tree.
        /// </summary>
        private void uC_CatalogTV_DoubleClick(object sender, System.EventArgs e)
        {
            // Получить идентификатор родительской записи
            if (uC_CatalogTV.SelectedNode == null)
                return;
            // The selected node's Tag must hold a CatalogRow, because its Node_Id is the parent id
            // sent to the server.
            int parentId = 
                (uC_CatalogTV.SelectedNode.Tag as CatalogDS.CatalogRow).
                Node_Id;

            DataSet dr_ = new DataSet();

            // Загрузим содержимое ветви дерева
            dr_ = ServerProxyCommon.Instance.LoadBranchByParentId(parentId); 
            
            // With no children the tree is not rebuilt, so a leaf entry can be selected repeatedly
            // without a redraw.
            if(dr_.Tables["Catalog"].Rows.Count==0)
                return;

            cat_ds.Merge(dr_);
            // The merge keys rows by Node_Id, so loading the same branch again updates its rows
            // rather than adding copies.
            uC_CatalogTV.AddBranch(cat_ds, 0);
        }

        private void uC_CatalogTV_AfterSelect(object sender, 
            System.Windows.Forms.TreeViewEventArgs e)
        {
            // The handler reads SelectedNode instead of e, which is why other methods can call it
            // with null arguments.
            TreeNode tn = uC_CatalogTV.SelectedNode;
            toolBarButtonDel.Enabled = (tn != null);
            // Delete, create-element and edit-properties are enabled together, based only on
            // whether a node is selected.
            toolBarButtonCreateCat.Enabled = (tn != null);
            // The && stops tn.Tag from being read when no node is selected, because Del.Enabled is
            // then false.
            toolBarButtonCreateNom.Enabled = toolBarButtonDel.Enabled &&
                tn.Tag is CatalogDS.CatalogRow;
            toolBarButtonEditProp.Enabled = toolBarButtonDel.Enabled;
            // The grid is cleared first so that a node without a CatalogRow does not keep showing
            // the previous entry's properties.
            propertyGrid1.SelectedObject = null;
            propertyGrid1.Refresh();
            if (tn != null)
            {
                if (tn.Tag is CatalogDS.CatalogRow)
                {
                    propertyGrid1.SelectedObject =
                        CatalogItemPropWrapper.WrapProperty(tn.Tag as 
                        CatalogDS.CatalogRow);
                    // Every selection of an entry also loads its children from the server, through
                    // the double-click handler.
                    uC_CatalogTV_DoubleClick(sender, null);
                }
            }
            else
                propertyGrid1.SelectedObject = null;
        }
        /// <summary>
        /// Jumps from the current search result to its entry in the tree, loading the entry's
        /// branch if needed.
        /// </summary>
        private void bShow_Click(object sender, EventArgs e)
        {
            DataSet ds_ = new DataSet();
            // The Node_Id is read from the current search row through the hidden zero-width
            // column, and the cast needs it to be an Int32.
            DataRow row = DataGridUtils.GetCurrentRow(dgSearchResults);
            TreeNode tn = uC_CatalogTV.FindNodeById((Int32)row["Node_Id"], null);
            // A result that is not in the tree yet has its branch loaded by child id. The tree is
            // then rebuilt and searched again.
            if (tn == null)
            {
                // The branch is requested by the entry's own id so that the server can return the
                // path the tree needs to reach it.
                ds_ = ServerProxyCommon.Instance.LoadBranchByChildId((Int32)row["Node_Id"]);
                if (ds_.Tables["Catalog"].Rows.Count == 0)
                    return;
                
                cat_ds.Merge(ds_);
            }
            // The tree is rebuilt from cat_ds even when the node was found on the first try.
            uC_CatalogTV.AddBranch(cat_ds, 0);
            tn = uC_CatalogTV.FindNodeById((Int32)row["Node_Id"], null);
            // If the entry still cannot be found, the tab and the selection stay as they are.
            if (tn == null)
                return;
            // The catalogue tab is brought forward before the node is selected, so the selection
            // is visible.
            tabControl1.SelectedTab = tabPageCatalog;
            uC_CatalogTV.SelectedNode = tn;
            // The direct call also refreshes the grid when tn was already selected, since setting
            // the same SelectedNode raises no AfterSelect.
            uC_CatalogTV_AfterSelect(null, null);
        }
	}
}
