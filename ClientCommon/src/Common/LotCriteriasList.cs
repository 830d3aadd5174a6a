/*
 * Loads the lot's criteria from ServerProxyCommon into a DataSet, keys the Lot_Criteria table by
 * Lot_Criteria_Id and shows its top level. Browsing and every edit end with FillListLotCriteria
 * redrawing one level, and handlers tell the back item from real rows by its text "<Назад>" and by
 * its Tag being an int rather than a DataRow. Add and edit go through CriteriaForm, which gets the
 * Criteria table from the same DataSet, and its results are written straight into Lot_Criteria
 * rows. Delete cascades through DeleteLotCriteria, and Save sends only the table's pending changes
 * to the server.
 */
namespace Velvotra.Common
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Edits the lot's criteria as a tree: each Lot_Criteria row points to its parent through
    /// Parent, and 0 marks the top level. All edits stay in the local DataSet until Save.
    /// </summary>
    public class LotCriteriasList : Form
    {
        /// <summary>
        /// Holds the Lot_Criteria and Criteria tables; row states here are the only record of
        /// unsaved edits until bSave_Click sends them.
        /// </summary>
        private DataSet _lotCriteria;
        /// <summary>
        /// Stamped into Lot_Id of each row this form adds.
        /// </summary>
        private int _lotId;
        private Button bEditOrderCriteria;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private Button bDelOrderCriteria;
        private Panel panel1;
        private Button bSave;
        private ListView lvLotCriteria;
        private Button bAddLotCritaria;
        private ImageList imageListView;
        private System.ComponentModel.IContainer components;

        public LotCriteriasList(int LotId)
        {
            this.InitializeComponent();
            this._lotId = LotId;
            
            this._lotCriteria = ServerProxyCommon.Instance.GetLotCriteria(this._lotId);
            // The key keeps Lot_Criteria_Id unique within the table, which Parent values and the
            // id filters in Select depend on.
            this._lotCriteria.Tables["Lot_Criteria"].PrimaryKey = new DataColumn[] { this._lotCriteria.Tables["Lot_Criteria"].Columns["Lot_Criteria_Id"] };

            // New rows get ids -1, -2, -3 and so on. A sub-criterion added under an unsaved row
            // stores that negative id in Parent.
            this._lotCriteria.Tables["Lot_Criteria"].Columns["Lot_Criteria_Id"].AutoIncrement = true;
            this._lotCriteria.Tables["Lot_Criteria"].Columns["Lot_Criteria_Id"].AutoIncrementStep = -1L;
            this._lotCriteria.Tables["Lot_Criteria"].Columns["Lot_Criteria_Id"].AutoIncrementSeed = -1L;

            // Level 0 is the top, so the form opens on criteria that have no parent.
            this.FillListLotCriteria(0);
        }

        /// <summary>
        /// components owns imageListView, so disposing it also frees the list icons.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The same imageListView serves as small, large and state images, and FillListLotCriteria
        /// relies on its icons 0, 1 and 2. bSave carries DialogResult.OK, so when the form is shown
        /// modally a click runs bSave_Click and then closes it with OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LotCriteriasList));
            this.bEditOrderCriteria = new System.Windows.Forms.Button();
            this.lvLotCriteria = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.bDelOrderCriteria = new System.Windows.Forms.Button();
            this.bAddLotCritaria = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.bSave = new System.Windows.Forms.Button();
            this.imageListView = new System.Windows.Forms.ImageList(this.components);
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // bEditOrderCriteria
            // 
            this.bEditOrderCriteria.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bEditOrderCriteria.ForeColor = System.Drawing.SystemColors.Control;
            this.bEditOrderCriteria.Image = ((System.Drawing.Image)(resources.GetObject("bEditOrderCriteria.Image")));
            this.bEditOrderCriteria.Location = new System.Drawing.Point(88, 8);
            this.bEditOrderCriteria.Name = "bEditOrderCriteria";
            this.bEditOrderCriteria.Size = new System.Drawing.Size(24, 24);
            this.bEditOrderCriteria.TabIndex = 62;
            this.bEditOrderCriteria.Click += new System.EventHandler(this.bEditLotCriteria_Click);
            // 
            // lvLotCriteria
            // 
            this.lvLotCriteria.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.lvLotCriteria.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvLotCriteria.FullRowSelect = true;
            this.lvLotCriteria.GridLines = true;
            this.lvLotCriteria.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvLotCriteria.HideSelection = false;
            this.lvLotCriteria.LargeImageList = this.imageListView;
            this.lvLotCriteria.Location = new System.Drawing.Point(0, 40);
            this.lvLotCriteria.MultiSelect = false;
            this.lvLotCriteria.Name = "lvLotCriteria";
            this.lvLotCriteria.Size = new System.Drawing.Size(608, 246);
            this.lvLotCriteria.SmallImageList = this.imageListView;
            this.lvLotCriteria.StateImageList = this.imageListView;
            this.lvLotCriteria.TabIndex = 61;
            this.lvLotCriteria.View = System.Windows.Forms.View.Details;
            this.lvLotCriteria.DoubleClick += new System.EventHandler(this.lvLotCriteria_DoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Критерий";
            this.columnHeader1.Width = 250;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Значимость";
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Комментарий";
            this.columnHeader3.Width = 290;
            // 
            // bDelOrderCriteria
            // 
            this.bDelOrderCriteria.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bDelOrderCriteria.ForeColor = System.Drawing.SystemColors.Control;
            this.bDelOrderCriteria.Image = ((System.Drawing.Image)(resources.GetObject("bDelOrderCriteria.Image")));
            this.bDelOrderCriteria.Location = new System.Drawing.Point(48, 8);
            this.bDelOrderCriteria.Name = "bDelOrderCriteria";
            this.bDelOrderCriteria.Size = new System.Drawing.Size(24, 24);
            this.bDelOrderCriteria.TabIndex = 60;
            this.bDelOrderCriteria.Click += new System.EventHandler(this.bDelLotCriteria_Click);
            // 
            // bAddLotCritaria
            // 
            this.bAddLotCritaria.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bAddLotCritaria.ForeColor = System.Drawing.SystemColors.Control;
            this.bAddLotCritaria.Image = ((System.Drawing.Image)(resources.GetObject("bAddLotCritaria.Image")));
            this.bAddLotCritaria.Location = new System.Drawing.Point(8, 8);
            this.bAddLotCritaria.Name = "bAddLotCritaria";
            this.bAddLotCritaria.Size = new System.Drawing.Size(24, 24);
            this.bAddLotCritaria.TabIndex = 59;
            this.bAddLotCritaria.Click += new System.EventHandler(this.bAddLotCritaria_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.bSave);
            this.panel1.Controls.Add(this.bEditOrderCriteria);
            this.panel1.Controls.Add(this.bAddLotCritaria);
            this.panel1.Controls.Add(this.bDelOrderCriteria);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(608, 40);
            this.panel1.TabIndex = 63;
            // 
            // bSave
            // 
            this.bSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bSave.ForeColor = System.Drawing.SystemColors.Control;
            this.bSave.Image = ((System.Drawing.Image)(resources.GetObject("bSave.Image")));
            this.bSave.Location = new System.Drawing.Point(576, 8);
            this.bSave.Name = "bSave";
            this.bSave.Size = new System.Drawing.Size(24, 24);
            this.bSave.TabIndex = 63;
            this.bSave.Click += new System.EventHandler(this.bSave_Click);
            // 
            // imageListView
            // 
            this.imageListView.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListView.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListView.ImageStream")));
            this.imageListView.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // LotCriteriasList
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(608, 286);
            this.Controls.Add(this.lvLotCriteria);
            this.Controls.Add(this.panel1);
            this.Name = "LotCriteriasList";
            this.Text = "Критерии оценки по лоту";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Shows one tree level. Parent 0 is the top level. Any other level starts with a back item
        /// whose Tag is the int parent id, while every other item's Tag is its DataRow. Icon 0
        /// marks a row with children, 1 the back item, 2 a leaf.
        /// </summary>
        private void FillListLotCriteria(int parent)
        {
            // Clearing first makes each call replace the shown level rather than append to it.
            this.lvLotCriteria.Items.Clear();
            if (parent != 0)
            {
                ListViewItem item = new ListViewItem();
                // Other handlers compare item text with this exact string to recognise the back
                // item, so it must change everywhere at once.
                item.Text = "<Назад>";
                item.ImageIndex = 1;
                item.Tag = parent;
                this.lvLotCriteria.Items.Add(item);
            }
            // For parent -2 the filter is "[Parent] = -2", so levels under unsaved rows are found
            // the same way as saved ones.
            foreach (DataRow row in this._lotCriteria.Tables["Lot_Criteria"].Select(string.Format("[Parent] = {0}", parent)))
            {
                if (row.RowState != DataRowState.Deleted)
                {
                    ListViewItem rowItem = new ListViewItem();
                    rowItem.Text = row["Criteria_Name"].ToString();
                    rowItem.SubItems.Add(row["Weighting_Factor"].ToString());
                    // Select returns only current rows, so a row whose children were all deleted
                    // shows as a leaf.
                    DataRow[] children = this._lotCriteria.Tables["Lot_Criteria"].Select(string.Format("[Parent] = {0}", row["Lot_Criteria_Id"]));
                    // Example: a row with id 7 and two rows whose Parent is 7 gets icon 0 and
                    // opens on double-click; with none it gets icon 2.
                    rowItem.ImageIndex = (children.Length > 0) ? 0 : 2;
                    rowItem.Tag = row;
                    this.lvLotCriteria.Items.Add(rowItem);
                }
            }
            if (this.lvLotCriteria.Items.Count > 0)
            {
                // Pre-selecting the first item lets the buttons act without a click. Below the top
                // level this is the back item.
                this.lvLotCriteria.Items[0].Selected = true;
            }
        }

        private void bAddLotCritaria_Click(object sender, EventArgs e)
        {
            using (CriteriaForm form = new CriteriaForm(this._lotCriteria.Tables["Criteria"]))
            {
                form.Text = "Добавление критерия";
                // With nothing selected there is no row to hang a sub-criterion on.
                if (this.lvLotCriteria.SelectedItems.Count == 0)
                {
                    form.AllowSubCriteria = false;
                }
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // A plain criterion always goes to the top level with Parent 0, whatever level
                    // is currently shown.
                    if (!form.SubCriteria)
                    {
                        // NewRow draws the next negative Lot_Criteria_Id, so the id is known
                        // before Rows.Add.
                        DataRow row = this._lotCriteria.Tables["Lot_Criteria"].NewRow();
                        row["Lot_Id"] = this._lotId;
                        row["Parent"] = 0;
                        row["Criteria_Name"] = form.CriteriaName;
                        row["Weighting_Factor"] = form.CriteriaValue;
                        row["Criteria_Id"] = form.CriteriaId;
                        this._lotCriteria.Tables["Lot_Criteria"].Rows.Add(row);
                    }
                    else
                    {
                        // parent stays 0 when nothing is selected, which puts the row at the top
                        // level.
                        int parent = 0;
                        DataRow selectedRow = null;
                        // With the back item selected, the sub-criterion goes under the row
                        // being viewed.
                        if ((this.lvLotCriteria.SelectedItems.Count > 0) && (this.lvLotCriteria.SelectedItems[0].Text != "<Назад>"))
                        {
                            selectedRow = (DataRow)this.lvLotCriteria.SelectedItems[0].Tag;
                            // Example: selecting the row with id 12 gives the new row Parent 12,
                            // so row 12 shows icon 0 on the next redraw.
                            parent = (int)selectedRow["Lot_Criteria_Id"];
                        }
                        else if (this.lvLotCriteria.SelectedItems.Count > 0)
                        {
                            // The back item's Tag is the int id of the row whose children are
                            // shown.
                            parent = (int)this.lvLotCriteria.SelectedItems[0].Tag;
                        }
                        DataRow subRow = this._lotCriteria.Tables["Lot_Criteria"].NewRow();
                        subRow["Lot_Id"] = this._lotId;
                        subRow["Parent"] = parent;
                        subRow["Criteria_Name"] = form.CriteriaName;
                        subRow["Weighting_Factor"] = form.CriteriaValue;
                        subRow["Criteria_Id"] = form.CriteriaId;
                        this._lotCriteria.Tables["Lot_Criteria"].Rows.Add(subRow);
                    }
                }
            }
            // Redraws the level of the selection as it was before the dialog, not the new row's
            // level.
            int index = 0;
            // The list has not been redrawn since the dialog, so the selection still names the
            // level the user was on.
            if (this.lvLotCriteria.SelectedItems.Count > 0)
            {
                if (this.lvLotCriteria.SelectedItems[0].Text != "<Назад>")
                {
                    DataRow tag = (DataRow)this.lvLotCriteria.SelectedItems[0].Tag;
                    index = (int)tag["Parent"];
                }
                else
                {
                    index = (int)this.lvLotCriteria.SelectedItems[0].Tag;
                }
            }
            this.FillListLotCriteria(index);
        }

        /// <summary>
        /// Double-click moves up one level, opens a group or edits a leaf, depending on the
        /// selected item's icon.
        /// </summary>
        private void lvLotCriteria_DoubleClick(object sender, EventArgs e)
        {
            // The back item's Tag is the id of the row being viewed. Its own Parent is the level
            // to return to.
            if (this.lvLotCriteria.Items[0].Selected && (this.lvLotCriteria.Items[0].Text == "<Назад>"))
            {
                int viewedId = (int)this.lvLotCriteria.Items[0].Tag;
                DataRow[] rowArray = this._lotCriteria.Tables["Lot_Criteria"].Select(string.Format("[Lot_Criteria_Id] = {0}", viewedId));
                // When no row has that id, the list stays as it is.
                if (rowArray.Length > 0)
                {
                    // Example: viewing the children of row 12, where row 12 has Parent 3, redraws
                    // level 3.
                    int index = (int)rowArray[0]["Parent"];
                    this.FillListLotCriteria(index);
                }
            }
            else
            {
                foreach (ListViewItem item in this.lvLotCriteria.Items)
                {
                    // Group rows open their children. Leaf rows open the edit dialog.
                    if (((item.Selected && (item.Tag != null)) && (item.ImageIndex == 0)))
                    {
                        DataRow tag = (DataRow)item.Tag;
                        this.FillListLotCriteria((int)tag["Lot_Criteria_Id"]);
                    }
                    else if (item.Selected && (item.ImageIndex == 2))
                    {
                        // Leaves reuse the edit button's handler, so both paths behave the same.
                        this.bEditLotCriteria_Click(sender, e);
                    }
                }
            }
        }

        private void bEditLotCriteria_Click(object sender, EventArgs e)
        {
            // With nothing selected the button does nothing.
            if (this.lvLotCriteria.SelectedItems.Count != 0)
            {
                if (this.lvLotCriteria.SelectedItems[0].Text == "<Назад>")
                {
                    return;
                }
                DataRow tag = (DataRow)this.lvLotCriteria.SelectedItems[0].Tag;
                using (CriteriaForm form = new CriteriaForm(this._lotCriteria.Tables["Criteria"]))
                {
                    form.Text = "Изменение критерия";
                    // Editing only changes a row's fields; it can't move the row to another level.
                    form.AllowSubCriteria = false;
                    // Criteria_Id may be null, and the dialog then keeps its default.
                    if (!tag.IsNull("Criteria_Id"))
                    {
                        form.CriteriaId = (int)tag["Criteria_Id"];
                    }
                    form.CriteriaName = tag["Criteria_Name"].ToString();
                    // The cast requires Weighting_Factor to hold a decimal; DBNull there throws
                    // InvalidCastException.
                    form.CriteriaValue = (decimal)tag["Weighting_Factor"];
                    if (form.ShowDialog(this) == DialogResult.OK)
                    {
                        // Fields are written back only on OK, which marks a loaded row Modified
                        // for Save; Parent and Lot_Id stay as they were.
                        tag["Criteria_Id"] = form.CriteriaId;
                        tag["Criteria_Name"] = form.CriteriaName;
                        tag["Weighting_Factor"] = form.CriteriaValue;
                    }
                }
                // Runs after Cancel too, so the level is redrawn either way.
                int index = (int)tag["Parent"];
                this.FillListLotCriteria(index);
            }
        }

        private void bDelLotCriteria_Click(object sender, EventArgs e)
        {
            if (this.lvLotCriteria.SelectedItems.Count != 0)
            {
                if (this.lvLotCriteria.SelectedItems[0].Text == "<Назад>")
                {
                    return;
                }
                DataRow tag = (DataRow)this.lvLotCriteria.SelectedItems[0].Tag;
                // Parent is read before deleting, because reading a deleted or removed row's
                // values throws.
                int index = (int)tag["Parent"];
                this.DeleteLotCriteria((int)tag["Lot_Criteria_Id"]);
                this.FillListLotCriteria(index);
            }
        }

        /// <summary>
        /// Deletes children depth-first before the row itself. Deleting a row added since loading
        /// removes it outright. Deleting a loaded row leaves it marked Deleted so Save sends the
        /// removal.
        /// </summary>
        private void DeleteLotCriteria(int criteria_id)
        {
            // Example: deleting 4, whose children are 9 and 10, with 15 under 10, deletes in the
            // order 9, 15, 10, 4.
            DataRow[] rowArray = this._lotCriteria.Tables["Lot_Criteria"].Select(string.Format("[Parent] = {0}", criteria_id));
            if (rowArray.Length > 0)
            {
                foreach (DataRow row in rowArray)
                {
                    this.DeleteLotCriteria((int)row["Lot_Criteria_Id"]);
                }
            }
            // Select skips deleted rows, so a row already deleted is not found and is left alone.
            DataRow[] criteriaRows = this._lotCriteria.Tables["Lot_Criteria"].Select(string.Format("[Lot_Criteria_Id] = {0}", criteria_id));
            if (criteriaRows.Length > 0)
            {
                criteriaRows[0].Delete();
            }
        }

        private void bSave_Click(object sender, EventArgs e)
        {
            // GetChanges returns null when nothing was added, modified or deleted, and then
            // nothing is sent.
            DataTable changes = this._lotCriteria.Tables["Lot_Criteria"].GetChanges();
            if (changes != null)
            {
                // The change table carries new rows with their negative Lot_Criteria_Id and Parent
                // values as they stand.
                ServerProxyCommon.Instance.SetLotCriteria(changes);
            }
       }
    }
}
