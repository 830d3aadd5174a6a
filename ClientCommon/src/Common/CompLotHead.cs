/*
 * Edits the head rows of one lot, which hold its attributes and criteria. The constructor loads
 * the lot's DataSet from the server proxy and sets Lot_Head keys to count down from -1. FillForm
 * then registers the combo editors for each criteria type and fills the tree list. The toolbar
 * buttons run Add, Edit, Delete, Save and the criteria copy, and all of them work on the same
 * Lot_Head table in _data. Save sends only pending changes and replaces the table with the rows
 * the server returns. On closing, _closeCancelled carries the user's Cancel answer from the prompt
 * back to the Closing handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Common
{
    public class CompLotHead : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private ImageList imageList1;
        /// <summary>
        /// Lot id used to load the data, passed to the add dialog, and sent with each update and
        /// criteria copy.
        /// </summary>
        int _lotId;
        private ToolTip toolTip1;
        private ToolStrip toolStrip1;
        private ToolStripButton addButton;
        /// <summary>
        /// Chooses whether the copy-criteria controls are visible and is passed to CreateColumns to
        /// build the columns.
        /// </summary>
        private int _competitionType;
        /// <summary>
        /// Holds at least the Lot_Head and EnumOKEU tables, both read by name, so the server must
        /// return both or the constructor and FillForm fail.
        /// </summary>
        private System.Data.DataSet _data;
        /// <summary>
        /// Set by CheckForModificationBeforeExit and read right after by CompLotHead_Closing.
        /// </summary>
        private bool _closeCancelled;
        private System.Windows.Forms.ToolStripButton deleteButton;
        private System.Windows.Forms.ToolStripButton editButton;
        private System.Windows.Forms.ToolStripButton saveButton;
        private CriteriaTreeListView listViewLotHead;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton copyCriteriasButton;
        /// <summary>
        /// Only ever set to true here: after a save that returns rows, or after a criteria copy.
        /// Once set, it stays true for the life of the form.
        /// </summary>
        public bool IsSave = false;

        public CompLotHead(int lotId, int competitionType)
        {
            InitializeComponent();
            _lotId = lotId;
            _competitionType = competitionType;
            _data = ServerProxyCommon.Instance.GetLotHeadByLot(_lotId);
            // The copy-criteria button and its separator are shown only when the competition type
            // is 3.
            copyCriteriasButton.Visible = toolStripSeparator1.Visible = _competitionType == 3;
            // To avoid problems with duplicating ids
            if (_data.Tables["Lot_Head"].PrimaryKey.Length == 0)
            {
                // Merge in Save matches rows by primary key, so Lot_Head_Id is made the key when
                // the server sent none.
                _data.Tables["Lot_Head"].PrimaryKey = new System.Data.DataColumn[] { _data.Tables["Lot_Head"].Columns["Lot_Head_Id"] };
            }
            // New rows, including those the add dialog creates in this shared table, get an id
            // without the caller assigning one.
            _data.Tables["Lot_Head"].Columns["Lot_Head_Id"].AutoIncrement = true;
            // New rows get keys -1, -2, -3 and so on. They cannot collide with the positive keys
            // of rows already loaded, so rows added here stay distinct until saved.
            _data.Tables["Lot_Head"].Columns["Lot_Head_Id"].AutoIncrementSeed = -1;
            // With seed -1 and step -1, three added rows get -1, -2 and -3.
            _data.Tables["Lot_Head"].Columns["Lot_Head_Id"].AutoIncrementStep = -1;
            // Runs last, so the list reads the table after the key settings are in place.
            FillForm();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompLotHead));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.listViewLotHead = new Velvotra.Common.CriteriaTreeListView();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.addButton = new System.Windows.Forms.ToolStripButton();
            this.deleteButton = new System.Windows.Forms.ToolStripButton();
            this.editButton = new System.Windows.Forms.ToolStripButton();
            this.saveButton = new System.Windows.Forms.ToolStripButton();
            this.copyCriteriasButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            // 
            // listViewLotHead
            // 
            this.listViewLotHead.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewLotHead.EnableEdit = true;
            this.listViewLotHead.FullRowSelect = true;
            this.listViewLotHead.GridLines = true;
            this.listViewLotHead.HideSelection = false;
            this.listViewLotHead.ItemsFilter = "";
            this.listViewLotHead.Location = new System.Drawing.Point(0, 25);
            this.listViewLotHead.MultiSelect = false;
            this.listViewLotHead.Name = "listViewLotHead";
            this.listViewLotHead.Size = new System.Drawing.Size(720, 413);
            this.listViewLotHead.TabIndex = 24;
            this.listViewLotHead.UseCompatibleStateImageBehavior = false;
            this.listViewLotHead.View = System.Windows.Forms.View.Details;
            this.listViewLotHead.SelectedIndexChanged += new System.EventHandler(this.listViewLotHead_SelectedIndexChanged);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addButton,
            this.deleteButton,
            this.editButton,
            this.saveButton,
            this.toolStripSeparator1,
            this.copyCriteriasButton});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(720, 25);
            this.toolStrip1.TabIndex = 25;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // addButton
            // 
            this.addButton.Image = global::Velvotra.Common.Properties.Resources.add;
            this.addButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(79, 22);
            this.addButton.Text = "Добавить";
            this.addButton.Click += new System.EventHandler(this.bAddAttrib_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.Image = global::Velvotra.Common.Properties.Resources.delete;
            this.deleteButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(71, 22);
            this.deleteButton.Text = "Удалить";
            this.deleteButton.Click += new System.EventHandler(this.bDeleteLotHead_Click);
            // 
            // editButton
            // 
            this.editButton.Image = global::Velvotra.Common.Properties.Resources.edit;
            this.editButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editButton.Name = "editButton";
            this.editButton.Size = new System.Drawing.Size(107, 22);
            this.editButton.Text = "Редактировать";
            this.editButton.Click += new System.EventHandler(this.bEditLotHead_Click);
            // 
            // saveButton
            // 
            this.saveButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.saveButton.Image = global::Velvotra.Common.Properties.Resources.save;
            this.saveButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(85, 22);
            this.saveButton.Text = "Сохранить";
            this.saveButton.Click += new System.EventHandler(this.bSave_Click);
            // 
            // copyCriteriasButton
            // 
            this.copyCriteriasButton.Image = global::Velvotra.Common.Properties.Resources.copy;
            this.copyCriteriasButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.copyCriteriasButton.Name = "copyCriteriasButton";
            this.copyCriteriasButton.Size = new System.Drawing.Size(147, 22);
            this.copyCriteriasButton.Text = "Копировать критерии";
            this.copyCriteriasButton.Click += new System.EventHandler(this.copyCriteriasButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // CompLotHead
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(720, 438);
            this.Controls.Add(this.listViewLotHead);
            this.Controls.Add(this.toolStrip1);
            this.Name = "CompLotHead";
            this.ShowIcon = false;
            this.Text = "Требования по лоту";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CompLotHead_Closing);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows events
        private void FillForm()
        {
            // FillForm runs again after every successful Save, so earlier typed controls are
            // cleared before new combos are registered for the same types.
            this.listViewLotHead.ClearTypedControls();
            // One combo fills the Enum and Bool criteria editors. Its items are the EnumOKEU names
            // whose Parent is 181.
            ComboBox ComboDekart = new System.Windows.Forms.ComboBox();
            System.Data.DataRow[] rows = null;
            // If no EnumOKEU row has Parent 181, the combo is registered with no items.
            rows = _data.Tables["EnumOKEU"].Select("[Parent] = 181");
            foreach (System.Data.DataRow row in rows)
            {
                ComboDekart.Items.Add(row["RusName"]);
            }
            listViewLotHead.AddTypedControl(ComboDekart, Criterias.CriteriaType.Enum.ToString(), "Enum");
            listViewLotHead.AddTypedControl(ComboDekart, Criterias.CriteriaType.Bool.ToString(), "Enum");
            // This combo is shared by the BinaryRange, Decimal, Lookup and ReferenceData editors.
            // Its items are the names whose Parent is 481.
            ComboBox enumCombo = new System.Windows.Forms.ComboBox();
            rows = _data.Tables["EnumOKEU"].Select("[Parent] = 481");
            foreach (System.Data.DataRow row in rows)
            {
                enumCombo.Items.Add(row["RusName"]);
            }
            listViewLotHead.AddTypedControl(enumCombo, Criterias.CriteriaType.BinaryRange.ToString(), "Enum");
            listViewLotHead.AddTypedControl(enumCombo, Criterias.CriteriaType.Decimal.ToString(), "Enum");
            listViewLotHead.AddTypedControl(enumCombo, Criterias.CriteriaType.Lookup.ToString(), "Enum");
            listViewLotHead.AddTypedControl(enumCombo, Criterias.CriteriaType.ReferenceData.ToString(), "Enum");
            // Integer and Quantitative criteria get every EnumOKEU name, with no Parent filter.
            ComboBox measurementCombo = new System.Windows.Forms.ComboBox();
            foreach (System.Data.DataRow row in _data.Tables["EnumOKEU"].Rows)
            {
                measurementCombo.Items.Add(row["RusName"]);
            }
            listViewLotHead.AddTypedControl(measurementCombo, Criterias.CriteriaType.Integer.ToString(), "Enum");
            listViewLotHead.AddTypedControl(measurementCombo, Criterias.CriteriaType.Quantitative.ToString(), "Enum");
            // Columns are built after all typed controls are registered and before the rows are
            // filled.
            listViewLotHead.CreateColumns(this._competitionType);
            // The list is keyed by Lot_Head_Id, and FieldName is its row-type field. The refill
            // handler later reads these back through PrimaryKey and RowTypeField.
            listViewLotHead.FillData(_data.Tables["Lot_Head"], "Lot_Head_Id", "FieldName");
        }

        private void Add()
        {
            // When nothing is selected, 0 is passed as the parent row id.
            int parentRowId = 0;
            if (listViewLotHead.SelectedItems.Count != 0)
            {
                // The cast expects the selected item's Key to hold an int. With MultiSelect off,
                // there is at most one selected item.
                parentRowId = (int)((Velvotra.Common.TreeListViewItem)listViewLotHead.SelectedItems[0]).Key;
            }
            // The dialog gets the Lot_Head table itself, a reference and not a copy. Rows it adds
            // go straight into _data, count as pending changes for Save and the close prompt, and
            // take the negative auto-increment ids.
            DocAttribListForm docAttribList = new DocAttribListForm(_data.Tables["Lot_Head"], _lotId, "Comp_Lot", parentRowId);
            // The handler refills the list when the dialog adds rows, so they show without
            // reopening this form.
            docAttribList.RowsToHeadAdded += new System.EventHandler(AddLotAttrib_RowsToHeadAdded);
            docAttribList.ShowDialog();
        }

        private void Edit()
        {
            if (this.listViewLotHead.SelectedItems.Count == 0)
            {
                return;
            }
            // We don't edit criterias using this way
            if (this.listViewLotHead.SelectedNodeIsCriteria()) return;

            // Address attributes keep two values: display text in Attrib_TextValue and the stored
            // form in SystemData. The address dialog is prefilled from SystemData.
            if (this.listViewLotHead.AllowEditUsingKLADR())
            {
                Velvotra.Messages.OrderDestinationAddress destinationAddress;
                // The address form is prefilled only when both the text value and SystemData are
                // non-empty. If either is empty, it opens with a blank address.
                if (this.listViewLotHead.GetSelectedRowValue("Attrib_TextValue").ToString() != string.Empty &&
                    this.listViewLotHead.GetSelectedRowValue("Attrib_TextValue") != null &&
                    this.listViewLotHead.GetSelectedRowValue("SystemData").ToString() != string.Empty &&
                    this.listViewLotHead.GetSelectedRowValue("SystemData") != null)
                {
                    destinationAddress = new Velvotra.Messages.OrderDestinationAddress(this.listViewLotHead.GetSelectedRowValue("SystemData").ToString());
                }
                else
                {
                    destinationAddress = new Velvotra.Messages.OrderDestinationAddress();
                }
                // The using block disposes the dialog once it is closed.
                using (OrderDestinationAddressForm destinationForm = new OrderDestinationAddressForm(destinationAddress))
                {
                    if (destinationForm.ShowDialog(this) == DialogResult.OK)
                    {
                        // Both columns are written together so the shown text and the stored
                        // address stay in step.
                        this.listViewLotHead.SetSelectedRowValue("Attrib_TextValue", destinationForm.Address.GetFullAddress());
                        this.listViewLotHead.SetSelectedRowValue("SystemData", destinationForm.Address.GetDBFullAddress());
                    }
                }
            }
            else
            {
                using (TextForm textForm = new TextForm())
                {
                    // Plain text editing writes only Attrib_TextValue and leaves SystemData as it
                    // was.
                    textForm.TextValue = this.listViewLotHead.GetSelectedRowValue("Attrib_TextValue").ToString();
                    textForm.FormCaption = string.Empty;
                    if (textForm.ShowDialog(this) == DialogResult.OK)
                    {
                        this.listViewLotHead.SetSelectedRowValue("Attrib_TextValue", textForm.TextValue);
                    }
                }
            }
        }

        private void Delete()
        {
            if (this.listViewLotHead.SelectedItems.Count == 0)
            {
                return;
            }
            // Only the first selected item is used, which matches MultiSelect being off.
            Velvotra.Common.TreeListViewItem currentTreeListViewItem = (TreeListViewItem)this.listViewLotHead.SelectedItems[0];
            this.listViewLotHead.DeleteItem(currentTreeListViewItem);
        }
        #endregion

        #region Методы работы с изменениями данных

        /// <summary>
        /// Actions performed on Closing event
        /// </summary>
        private void CheckForModificationBeforeExit()
        {
            // Only runs when the DataSet holds unsaved changes. Yes saves first, and No closes
            // leaving them unsaved.
            if (_data.HasChanges())
            {
                // Yes saves, No lets the close go ahead without saving, and Cancel keeps the form
                // open.
                DialogResult answer = MessageBox.Show(this, "В данные были внесены изменения. Сохранить изменения?",
                            "Данные были изменены", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.Yes)
                {
                    this.Save();
                }
                else if (answer == DialogResult.Cancel)
                {
                    // Resetting DialogResult and raising the flag together keep a modal form open
                    // when the user cancels.
                    this.DialogResult = DialogResult.None;
                    _closeCancelled = true;
                }
            }
        }

        private void Save()
        {
            // Does nothing when Lot_Head has no pending changes.
            if (_data.Tables["Lot_Head"].GetChanges() != null)
            {
                // GetChanges returns only the added, modified and deleted Lot_Head rows, so the
                // server gets a delta rather than the whole table.
                System.Data.DataTable result = ServerProxyCommon.Instance.UpdateLotHead(_lotId, _data.Tables["Lot_Head"].GetChanges());
                if (result != null)
                {
                    this.IsSave = true;
                    // Rows are cleared before the merge. Rows with temporary negative keys would
                    // not match merged rows by key and would otherwise stay as duplicates.
                    _data.Tables["Lot_Head"].Rows.Clear();
                    // The returned rows are merged into Lot_Head by table name and take the place
                    // of the rows cleared above, with their server-assigned keys.
                    _data.Merge(result);
                    // Rebuilds the editors and the list from the merged rows, so rows that had
                    // temporary negative ids now show their saved keys.
                    this.FillForm();
                }
            }
        }
        #endregion

        private void bAddAttrib_Click(object sender, System.EventArgs e)
        {
            // Add works even with nothing selected; in that case the new rows get parent id 0.
            this.Add();
        }

        /// <summary>
        /// Добавленные допреквизиты помещаются в таблицу
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddLotAttrib_RowsToHeadAdded(object sender, System.EventArgs e)
        {
            // Refills with the list's own key and row-type field names, so it matches whatever
            // FillForm set up.
            listViewLotHead.FillData(_data.Tables["Lot_Head"], listViewLotHead.PrimaryKey, listViewLotHead.RowTypeField);
        }

        private void bDeleteLotHead_Click(object sender, System.EventArgs e)
        {
            this.Delete();
        }

        private void bEditLotHead_Click(object sender, System.EventArgs e)
        {
            this.Edit();
        }

        private void bSave_Click(object sender, System.EventArgs e)
        {
            Save();
        }

        private void listViewLotHead_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Edit is enabled only for a row editable as text or through the address form.
            this.editButton.Enabled = this.listViewLotHead.AllowEditAsText() || this.listViewLotHead.AllowEditUsingKLADR();
        }

        private void CompLotHead_Closing(object sender, CancelEventArgs e)
        {
            // Resets the flag so that a Cancel from an earlier close attempt does not block this
            // one.
            _closeCancelled = false;
            CheckForModificationBeforeExit();
            // The close is stopped only when the user answered Cancel to the prompt.
            e.Cancel = _closeCancelled;
        }

        /// <summary>
        /// Event Handler for Copy Критерии button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void copyCriteriasButton_Click(object sender, EventArgs e)
        {
            // The copy goes to every lot of the competition and runs on the server for this lot
            // id. IsSave reports the change to the caller even though this form's DataSet was not
            // saved.
            if (MessageBox.Show(this, "Вы действительно хотите копировать критерии этого лота во все лоты конкурса?",
               "Копирование критериев", MessageBoxButtons.YesNo,
               MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                // Only the lot id is sent, so the server copies from the criteria it already
                // stores. Unsaved edits in this form are not included.
                ServerProxyCommon.Instance.CopyCriteriasInCurrentCompetition(_lotId);
                this.IsSave = true;
            }
        }
    }
}
