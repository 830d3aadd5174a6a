/*
 * A modal form for viewing and editing the requirement rows of one lot. The constructor loads the
 * lot's DataSet from ServerProxyCommon and FillForm shows its Lot_Head table in a
 * CriteriaTreeListView. The EnumOKEU table supplies the drop-down lists for that view. Add, edit
 * and delete all work on that same table through the list view or child dialogs. Save sends only
 * the changed rows to the server and replaces the table with the rows the server returns. Closing
 * the form checks for unsaved changes and can cancel the close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using Velvotra.Common;
using Velvotra.Common.Criterias;
using Velvotra.Messages;
using Velvotra.Client.Operator.Properties;

namespace Velvotra.Client.Operator
{
	/// <summary>
	/// Требования по лоту
	/// </summary>
	public class CompLotHead : Form
	{
		private Button addAttribButton;
		private ImageList imageList1;
		private IContainer components;
		private ToolTip toolTip1;
		/// <summary>
		/// The lot id is used to load the data, to save it and to open the add dialog, so all of
		/// these act on the same lot.
		/// </summary>
		private int _lotId;
		private Button deleteLotHeadButton;
		private Button editLotHeadButton;
		private Button saveButton;
		private CriteriaTreeListView listViewLotHead;
        /// <summary>
        /// Used only to choose which columns CreateColumns builds.
        /// </summary>
        private int _competitionType;
        /// <summary>
        /// This one DataSet is shared by the tree, the add dialog and Save. It holds at least the
        /// Lot_Head and EnumOKEU tables.
        /// </summary>
        private DataSet _data;
        /// <summary>
        /// CheckForModificationBeforeExit sets this when the user picks Cancel, and the Closing
        /// handler reads it right afterwards.
        /// </summary>
        private bool _closeCancelled;

		#region Конструктор
        /// <summary>
        /// Lot data is loaded from the server while the form is being constructed.
        /// </summary>
        public CompLotHead(int lotId, int competitionType)
		{
			// This runs first because FillForm needs listViewLotHead, which is created here.
			InitializeComponent();

			_lotId = lotId;
            _competitionType = competitionType;
            _data = ServerProxyCommon.Instance.GetLotHeadByLot(_lotId);

            // A primary key is needed so that DataSet.Merge in Save matches rows by key instead of
            // appending duplicates.
            if (_data.Tables["Lot_Head"].PrimaryKey.Length == 0)
            {
                _data.Tables["Lot_Head"].PrimaryKey = new DataColumn[] { _data.Tables["Lot_Head"].Columns["Lot_Head_Id"] };
            }
            // Rows added locally get keys -1, -2, -3 and so on, so they cannot clash with
            // non-negative keys loaded from the server.
            _data.Tables["Lot_Head"].Columns["Lot_Head_Id"].AutoIncrement = true;
            _data.Tables["Lot_Head"].Columns["Lot_Head_Id"].AutoIncrementSeed = -1;
            _data.Tables["Lot_Head"].Columns["Lot_Head_Id"].AutoIncrementStep = -1;

			// The tree is filled only after the key and auto-increment setup, so rows added from
			// this form get negative keys from the start.
			FillForm();
        }
		#endregion

		#region Реализация

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null)
					components.Dispose();

			base.Dispose(disposing);
		}

		private void FillForm()
        {
            // FillForm runs again after each save, so the previous typed controls are removed
            // before new ones are added.
            this.listViewLotHead.ClearTypedControls();
            
            #region Добавление ячеек-выпадающих списков
            // единицы измерения
            ComboBox cbEI = new ComboBox();
            // Only EnumOKEU rows whose Parent column equals 181 go into this list, and each item
            // is the RusName text.
            foreach (DataRow r in _data.Tables["EnumOKEU"].Select("[Parent] = 181"))
                cbEI.Items.Add(r["RusName"]);

            // One ComboBox instance serves both criteria types registered here.
            this.listViewLotHead.AddTypedControl(cbEI, ((CriteriaType)5).ToString(), "Enum");
            this.listViewLotHead.AddTypedControl(cbEI, ((CriteriaType)6).ToString(), "Enum");

            // критерии
            ComboBox cbCrit = new ComboBox();
            foreach (DataRow r in _data.Tables["EnumOKEU"].Select("[Parent] = 481"))
                cbCrit.Items.Add(r["RusName"]);

            this.listViewLotHead.AddTypedControl(cbCrit, ((CriteriaType)0).ToString(), "Enum");
            this.listViewLotHead.AddTypedControl(cbCrit, ((CriteriaType)3).ToString(), "Enum");
            this.listViewLotHead.AddTypedControl(cbCrit, ((CriteriaType)4).ToString(), "Enum");
            this.listViewLotHead.AddTypedControl(cbCrit, ((CriteriaType)7).ToString(), "Enum");

            // типы атрибутов
            ComboBox cbAttribType = new ComboBox();
            // This list is unfiltered and takes every EnumOKEU row.
            foreach (DataRow r in _data.Tables["EnumOKEU"].Rows)
                cbAttribType.Items.Add(r["RusName"]);

            this.listViewLotHead.AddTypedControl(cbAttribType, ((CriteriaType)1).ToString(), "Enum");
            this.listViewLotHead.AddTypedControl(cbAttribType, ((CriteriaType)2).ToString(), "Enum");
            #endregion

            // Columns are built after the drop-down controls are registered and before the rows
            // are bound. FillData binds rows by the Lot_Head_Id key and uses FieldName as the
            // row-type field.
            this.listViewLotHead.CreateColumns(_competitionType);
            this.listViewLotHead.FillData(_data.Tables["Lot_Head"], "Lot_Head_Id", "FieldName");
        }

		/// <summary>
		/// Opens the add dialog so that new rows go under the selected node, or under parent 0 at
		/// the top level.
		/// </summary>
		private void Add()
		{
			// 0 is passed as the parent id when nothing is selected.
			int parentId = 0;
			if (listViewLotHead.SelectedItems.Count != 0)
			{
				TreeListViewItem parent = (TreeListViewItem) listViewLotHead.SelectedItems[0];
				// The selected node's Key becomes the parent id for the new rows.
				parentId = parent.Key;
			}

			using (DocAttribListForm docAttribListForm= new DocAttribListForm(_data.Tables["Lot_Head"], _lotId, "Comp_Lot", parentId))
			{
				// The add form writes into the same Lot_Head table, so the tree is refilled from
				// it when rows are added.
				docAttribListForm.RowsToHeadAdded += new EventHandler(AddLotAttrib_RowsToHeadAdded);
				docAttribListForm.ShowDialog();
			}
		}

		private void Edit()
		{
			// With nothing selected, Edit does nothing.
			if (listViewLotHead.SelectedItems.Count == 0) return;
			// Criteria nodes are not edited through this dialog.
			if (listViewLotHead.SelectedNodeIsCriteria()) return;

            // Rows that allow address editing go through the address form. All other rows go
            // through a plain text form.
            if (listViewLotHead.AllowEditUsingKLADR())
            {
                OrderDestinationAddress address;
                // The stored address is reused only when both the display text and SystemData are
                // non-empty. Otherwise the address form opens blank.
                if (this.listViewLotHead.GetSelectedRowValue("Attrib_TextValue").ToString() != string.Empty && this.listViewLotHead.GetSelectedRowValue("Attrib_TextValue") != null &&
                    this.listViewLotHead.GetSelectedRowValue("SystemData").ToString() != string.Empty && this.listViewLotHead.GetSelectedRowValue("SystemData") != null)
                {
                    // The address object is rebuilt from the stored SystemData string, so the form
                    // opens with the saved parts filled in.
                    address = new OrderDestinationAddress(this.listViewLotHead.GetSelectedRowValue("SystemData").ToString());
                }
                else
                {
                    address = new OrderDestinationAddress();
                }
                using (OrderDestinationAddressForm form = new OrderDestinationAddressForm(address))
                {
                    if (form.ShowDialog(this) == DialogResult.OK)
                    {
                        // Attrib_TextValue holds the readable address. SystemData holds the form
                        // that OrderDestinationAddress is rebuilt from on the next edit.
                        this.listViewLotHead.SetSelectedRowValue("Attrib_TextValue", form.Address.GetFullAddress());
                        this.listViewLotHead.SetSelectedRowValue("SystemData", form.Address.GetDBFullAddress());
                    }
                }
            }
            else
            {
                // A plain text row opens TextForm with its current Attrib_TextValue and an empty
                // caption. Only OK writes the new text back into the row.
                using (TextForm form = new TextForm())
                {
                    form.TextValue = this.listViewLotHead.GetSelectedRowValue("Attrib_TextValue").ToString();
                    form.FormCaption = string.Empty;
                    if (form.ShowDialog(this) == DialogResult.OK)
                    {
                        this.listViewLotHead.SetSelectedRowValue("Attrib_TextValue", form.TextValue);
                    }
                }
            }
		}

		/// <summary>
		/// Only the first selected item can be deleted. The list view is set to single selection.
		/// </summary>
		private void Delete()
		{
			if (listViewLotHead.SelectedItems.Count == 0)
				return;

			// The item is removed through the list view, which keeps the tree and the Lot_Head
			// table in step.
			TreeListViewItem item = (TreeListViewItem) listViewLotHead.SelectedItems[0];
			listViewLotHead.DeleteItem(item);
		}

		/// <summary>
		/// Called from the Closing handler. Yes saves before the form closes, No closes and drops
		/// the edits, and Cancel keeps the form open.
		/// </summary>
		private void CheckForModificationBeforeExit()
		{
			if (_data.HasChanges())
			{
				DialogResult result = MessageBox.Show(this, 
					"В данные были внесены изменения. Сохранить изменения?", "Данные были изменены", 
					MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				
				if (result == DialogResult.Yes)
					Save();
				else if (result == DialogResult.Cancel)
				{
					// Setting DialogResult to None stops a modal dialog from ending on this close
					// attempt.
					this.DialogResult = DialogResult.None;
					_closeCancelled = true;
				}
			}
		}

		private void Save()
		{
			// GetChanges returns null when nothing was edited, so no call is made to the server.
			DataTable dt = _data.Tables["Lot_Head"].GetChanges();
			if (dt != null)
			{
                // Only the changed rows go to the server, together with the lot id.
                DataTable smsTable = ServerProxyCommon.Instance.UpdateLotHead(_lotId, dt);
                // A null result leaves the local edits in place, so HasChanges stays true and
                // closing the form still asks to save.
                if (smsTable != null)
				{
					// Clearing first leaves the table holding only the rows the server returned. A
					// merge alone would keep local rows with negative keys beside their saved
					// counterparts.
					_data.Tables["Lot_Head"].Rows.Clear();
					// Merge relies on the primary key set up in the constructor to match the
					// returned rows by Lot_Head_Id.
					_data.Merge(smsTable);
					// The tree is rebuilt because the keys and rows may have changed after the
					// merge.
					FillForm();
				}
			}
		}
		#endregion

		#region Обработчики событий

		private void bAddAttrib_Click(object sender, EventArgs e)
		{
			Add();
		}

		private void AddLotAttrib_RowsToHeadAdded(object sender, EventArgs e)
		{
			// The tree is refilled with the key and row-type names the list view reports, so it
			// binds the same way FillForm did.
			listViewLotHead.FillData(_data.Tables["Lot_Head"], listViewLotHead.PrimaryKey, listViewLotHead.RowTypeField);
		}

		private void bDeleteLotHead_Click(object sender, System.EventArgs e)
		{
			Delete();
		}

		private void bEditLotHead_Click(object sender, System.EventArgs e)
		{
			Edit();
		}

		private void bSave_Click(object sender, System.EventArgs e)
		{
			Save();
		}

		private void listViewLotHead_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Edit is enabled only when the selected row can be edited as text or as an address.
			editLotHeadButton.Enabled = listViewLotHead.AllowEditAsText() || listViewLotHead.AllowEditUsingKLADR();
		}

		private void CompLotHead_Closing(object sender, CancelEventArgs e)
		{
			// The flag is reset before each check, so an earlier Cancel cannot block a later
			// close.
			_closeCancelled = false;
			CheckForModificationBeforeExit();
			// Setting e.Cancel to true stops the form from closing.
			e.Cancel = _closeCancelled;
		}

		#endregion

		#region Windows Generated Code

		/// <summary>
		/// Builds the layout. The four buttons are anchored to the right edge and the tree fills
		/// the rest of the form. It also connects each button's Click, the tree's selection change
		/// and the form's Closing event to the handlers above.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompLotHead));
            this.addAttribButton = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.deleteLotHeadButton = new System.Windows.Forms.Button();
            this.editLotHeadButton = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.saveButton = new System.Windows.Forms.Button();
            this.listViewLotHead = new Velvotra.Common.CriteriaTreeListView();
            this.SuspendLayout();
            // 
            // addAttribButton
            // 
            this.addAttribButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.addAttribButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addAttribButton.ForeColor = System.Drawing.SystemColors.Control;
            this.addAttribButton.Image = ((System.Drawing.Image)(resources.GetObject("addAttribButton.Image")));
            this.addAttribButton.Location = new System.Drawing.Point(680, 18);
            this.addAttribButton.Name = "addAttribButton";
            this.addAttribButton.Size = new System.Drawing.Size(32, 32);
            this.addAttribButton.TabIndex = 20;
            this.toolTip1.SetToolTip(this.addAttribButton, "Добавить требование");
            this.addAttribButton.Click += new System.EventHandler(this.bAddAttrib_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            // 
            // deleteLotHeadButton
            // 
            this.deleteLotHeadButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.deleteLotHeadButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.deleteLotHeadButton.ForeColor = System.Drawing.SystemColors.Control;
            this.deleteLotHeadButton.Image = ((System.Drawing.Image)(resources.GetObject("deleteLotHeadButton.Image")));
            this.deleteLotHeadButton.Location = new System.Drawing.Point(680, 56);
            this.deleteLotHeadButton.Name = "deleteLotHeadButton";
            this.deleteLotHeadButton.Size = new System.Drawing.Size(32, 32);
            this.deleteLotHeadButton.TabIndex = 22;
            this.toolTip1.SetToolTip(this.deleteLotHeadButton, "Удалить требование");
            this.deleteLotHeadButton.Click += new System.EventHandler(this.bDeleteLotHead_Click);
            // 
            // editLotHeadButton
            // 
            this.editLotHeadButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.editLotHeadButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.editLotHeadButton.ForeColor = System.Drawing.SystemColors.Control;
            this.editLotHeadButton.Image = ((System.Drawing.Image)(resources.GetObject("editLotHeadButton.Image")));
            this.editLotHeadButton.Location = new System.Drawing.Point(680, 96);
            this.editLotHeadButton.Name = "editLotHeadButton";
            this.editLotHeadButton.Size = new System.Drawing.Size(32, 32);
            this.editLotHeadButton.TabIndex = 23;
            this.toolTip1.SetToolTip(this.editLotHeadButton, "Редактировать в окне");
            this.editLotHeadButton.Click += new System.EventHandler(this.bEditLotHead_Click);
            // 
            // saveButton
            // 
            this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.saveButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.saveButton.ForeColor = System.Drawing.SystemColors.Control;
            this.saveButton.Image = ((System.Drawing.Image)(resources.GetObject("saveButton.Image")));
            this.saveButton.Location = new System.Drawing.Point(680, 400);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(32, 32);
            this.saveButton.TabIndex = 23;
            this.toolTip1.SetToolTip(this.saveButton, "Редактировать в окне");
            this.saveButton.Click += new System.EventHandler(this.bSave_Click);
            // 
            // listViewLotHead
            // 
            this.listViewLotHead.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewLotHead.EnableEdit = true;
            this.listViewLotHead.FullRowSelect = true;
            this.listViewLotHead.GridLines = true;
            this.listViewLotHead.HideSelection = false;
            this.listViewLotHead.ItemsFilter = "";
            this.listViewLotHead.Location = new System.Drawing.Point(0, 0);
            this.listViewLotHead.MultiSelect = false;
            this.listViewLotHead.Name = "listViewLotHead";
            this.listViewLotHead.Size = new System.Drawing.Size(672, 440);
            this.listViewLotHead.TabIndex = 24;
            this.listViewLotHead.UseCompatibleStateImageBehavior = false;
            this.listViewLotHead.View = System.Windows.Forms.View.Details;
            this.listViewLotHead.SelectedIndexChanged += new System.EventHandler(this.listViewLotHead_SelectedIndexChanged);
            // 
            // CompLotHead
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(720, 438);
            this.Controls.Add(this.listViewLotHead);
            this.Controls.Add(this.editLotHeadButton);
            this.Controls.Add(this.deleteLotHeadButton);
            this.Controls.Add(this.addAttribButton);
            this.Controls.Add(this.saveButton);
            this.Name = "CompLotHead";
            this.Text = "Требования по лоту";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CompLotHead_Closing);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
