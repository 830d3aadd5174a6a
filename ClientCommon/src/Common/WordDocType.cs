/*
 * A WinForms form for editing document template types: the grid shows the WordDocType table of
 * supportInfoDS, and each type owns rows in WordDocTypeDeliveryWorks linked by WordDocType_Id.
 * Load fills the dataset from the server. Add, delete and cell-click edits change only the local
 * dataset, tracked as row states. The save button sends just those changes back. Both server calls
 * pass the selected authorized agency's Id, or null when none is selected. The add, delete and
 * delivery-works handlers keep each type's child rows in step with its grid row.
 */
using System;
using System.Windows.Forms;
using System.Data;

namespace Velvotra.Common
{
    // ReSharper disable once InconsistentNaming
    public class WordDocType : Form
    {
        private System.Windows.Forms.Button bOk;
        private System.Windows.Forms.Button bCancel;
        private DataSets.SupportInfoDS supportInfoDS;
        private System.Windows.Forms.DataGridView dgvWordDocType;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tsAddButton;
        private System.Windows.Forms.ToolStripButton tsDeleteButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn Descr;
        private System.Windows.Forms.DataGridViewComboBoxColumn Competition_Type;
        private System.Windows.Forms.DataGridViewButtonColumn DeliveryWorks;
        private System.Windows.Forms.DataGridViewTextBoxColumn WordDocType_Id;
        private System.ComponentModel.Container components;

        public WordDocType()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void WordDocType_Load(object sender, EventArgs e)
        {
            int? AuthorizedAgencyID = GlobalOperatorInfo.SelectedAuthorizedAgency == null ? null : (int?)GlobalOperatorInfo.SelectedAuthorizedAgency.Id;
            supportInfoDS.Merge(ServerProxyCommon.Instance.GetWordDocType(AuthorizedAgencyID));
            // This must follow the Merge, which fills Competition_Type; new rows then default to
            // its first row, and Rows[0] throws if that table came back empty.
            supportInfoDS.Tables["WordDocType"].Columns["Competition_Type"].DefaultValue = supportInfoDS.Tables["Competition_Type"].Rows[0]["Competition_Type"];
            Velvotra.Config.VelvotraHelpProvider.AddHelpProvider(this, "WordDocType");
        }

        private void bOk_Click(object sender, EventArgs e)
        {
            // Deleted rows are skipped because reading a field of a deleted row throws; a single
            // row with an empty name stops the save and keeps the form open.
            foreach (DataRow drRow in supportInfoDS.Tables["WordDocType"].Rows)
                if (drRow.RowState != DataRowState.Deleted && drRow["Descr"].Equals(String.Empty))
                {
                    System.Windows.Forms.MessageBox.Show("Не указано наименование шаблона документации по торгам", "Ошибка сохранения",
                                                     System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }
            int? AuthorizedAgencyID = GlobalOperatorInfo.SelectedAuthorizedAgency == null ? null : (int?)GlobalOperatorInfo.SelectedAuthorizedAgency.Id;
            // With no pending changes the server is not called, but the form still closes.
            if (supportInfoDS.HasChanges())
                ServerProxyCommon.Instance.UpdateWordDocTypes(supportInfoDS.GetChanges(), AuthorizedAgencyID);
            this.Close();
        }

        private void InitializeComponent()
        {
            supportInfoDS = new DataSets.SupportInfoDS();
            bCancel = new System.Windows.Forms.Button();
            bOk = new System.Windows.Forms.Button();
            dgvWordDocType = new System.Windows.Forms.DataGridView();
            toolStrip1 = new System.Windows.Forms.ToolStrip();
            tsAddButton = new System.Windows.Forms.ToolStripButton();
            tsDeleteButton = new System.Windows.Forms.ToolStripButton();
            Descr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Competition_Type = new System.Windows.Forms.DataGridViewComboBoxColumn();
            DeliveryWorks = new System.Windows.Forms.DataGridViewButtonColumn();
            WordDocType_Id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(supportInfoDS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dgvWordDocType)).BeginInit();
            toolStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // supportInfoDS
            // 
            supportInfoDS.DataSetName = "SupportInfoDS";
            supportInfoDS.Locale = new System.Globalization.CultureInfo("ru-RU");
            supportInfoDS.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // bCancel
            // 
            bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            bCancel.Location = new System.Drawing.Point(613, 193);
            bCancel.Name = "bCancel";
            bCancel.Size = new System.Drawing.Size(75, 23);
            bCancel.TabIndex = 2;
            bCancel.Text = "Отмена";
            // 
            // bOk
            // 
            bOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            bOk.Location = new System.Drawing.Point(532, 193);
            bOk.Name = "bOk";
            bOk.Size = new System.Drawing.Size(75, 23);
            bOk.TabIndex = 1;
            bOk.Text = "Сохранить";
            bOk.Click += new System.EventHandler(bOk_Click);
            // 
            // dgvWordDocType
            // 
            dgvWordDocType.AllowUserToAddRows = false;
            dgvWordDocType.AllowUserToDeleteRows = false;
            dgvWordDocType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            dgvWordDocType.AutoGenerateColumns = false;
            dgvWordDocType.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dgvWordDocType.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvWordDocType.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            Descr,
            Competition_Type,
            DeliveryWorks,
            WordDocType_Id});
            dgvWordDocType.DataSource = supportInfoDS.WordDocType;
            dgvWordDocType.Location = new System.Drawing.Point(0, 25);
            dgvWordDocType.Name = "dgvWordDocType";
            dgvWordDocType.Size = new System.Drawing.Size(696, 162);
            dgvWordDocType.TabIndex = 0;
            dgvWordDocType.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(dgvWordDocType_CellClick);
            // 
            // toolStrip1
            // 
            toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            tsAddButton,
            tsDeleteButton});
            toolStrip1.Location = new System.Drawing.Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Size = new System.Drawing.Size(696, 25);
            toolStrip1.TabIndex = 3;
            toolStrip1.Text = "toolStrip1";
            // 
            // tsAddButton
            // 
            tsAddButton.Image = Velvotra.Common.Properties.Resources.add;
            tsAddButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsAddButton.Name = "tsAddButton";
            tsAddButton.Size = new System.Drawing.Size(119, 22);
            tsAddButton.Text = "Добавить строку";
            tsAddButton.Click += new System.EventHandler(tsAddButton_Click);
            // 
            // tsDeleteButton
            // 
            tsDeleteButton.Image = Velvotra.Common.Properties.Resources.delete;
            tsDeleteButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsDeleteButton.Name = "tsDeleteButton";
            tsDeleteButton.Size = new System.Drawing.Size(111, 22);
            tsDeleteButton.Text = "Удалить строку";
            tsDeleteButton.Click += new System.EventHandler(tsDeleteButton_Click);
            // 
            // Descr
            // 
            Descr.DataPropertyName = "Descr";
            Descr.HeaderText = "Наименование";
            Descr.Name = "Descr";
            // 
            // Competition_Type
            // 
            Competition_Type.DataPropertyName = "Competition_Type";
            Competition_Type.DataSource = supportInfoDS.Competition_Type;
            Competition_Type.DisplayMember = "Competition_Type_Text";
            Competition_Type.HeaderText = "Тип торгов";
            Competition_Type.Name = "Competition_Type";
            Competition_Type.ValueMember = "Competition_Type";
            // 
            // DeliveryWorks
            // 
            DeliveryWorks.HeaderText = "Вид размещения";
            DeliveryWorks.Name = "DeliveryWorks";
            DeliveryWorks.Text = "Выбрать";
            DeliveryWorks.UseColumnTextForButtonValue = true;
            // 
            // WordDocType_Id
            // 
            WordDocType_Id.DataPropertyName = "WordDocType_Id";
            WordDocType_Id.HeaderText = "WordDocType_Id";
            WordDocType_Id.Name = "WordDocType_Id";
            WordDocType_Id.ReadOnly = true;
            WordDocType_Id.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            WordDocType_Id.Visible = false;
            // 
            // WordDocType
            // 
            AcceptButton = bOk;
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            CancelButton = bCancel;
            ClientSize = new System.Drawing.Size(696, 228);
            Controls.Add(toolStrip1);
            Controls.Add(dgvWordDocType);
            Controls.Add(bCancel);
            Controls.Add(bOk);
            Name = "WordDocType";
            Text = "Типы документов по торгам";
            Load += new System.EventHandler(WordDocType_Load);
            ((System.ComponentModel.ISupportInitialize)(supportInfoDS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(dgvWordDocType)).EndInit();
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private void dgvWordDocType_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks outside the button column are ignored.
            if (e.ColumnIndex != dgvWordDocType.Columns["DeliveryWorks"].Index)
                return;
            DataGridViewRow dgvRow = dgvWordDocType.CurrentRow;
            if (dgvRow == null)
                return;
            // The dialog is seeded with this type's existing delivery-work rows; on OK those rows
            // are deleted and the dialog's table merged in, so the set is replaced rather than
            // added to.
            using (DeliveryWorksForm fDW = new DeliveryWorksForm())
            {
                fDW.Text = dgvRow.Cells["Descr"].Value.ToString();
                // Casting to int needs the hidden Id cell to hold a value; the same Id filters the
                // child rows both before and after the dialog.
                int TypeID = (int)dgvRow.Cells["WordDocType_Id"].Value;
                DataRow[] drDW = supportInfoDS.Tables["WordDocTypeDeliveryWorks"].Select("WordDocType_Id = " + TypeID);
                fDW.SetDeliveryWorks(drDW);
                if (fDW.ShowDialog(this) == DialogResult.OK)
                {
                    DataTable dtDW = fDW.GetDeliveryWorks(TypeID);
                    DataRow[] rows = supportInfoDS.Tables["WordDocTypeDeliveryWorks"].Select("WordDocType_Id = " + TypeID);
                    foreach (DataRow dr in rows)
                        dr.Delete();
                    supportInfoDS.Tables["WordDocTypeDeliveryWorks"].Merge(dtDW);
                }
            }
        }

        /// <summary>
        /// New types start with an empty name, which the save check rejects until the user fills it
        /// in.
        /// </summary>
        private void tsAddButton_Click(object sender, EventArgs e)
        {
            DataRow drNewRow = supportInfoDS.Tables["WordDocType"].NewRow();
            drNewRow["Descr"] = string.Empty;
            supportInfoDS.Tables["WordDocType"].Rows.Add(drNewRow);
            // The Id is read only after Rows.Add, and the four child rows get DeliveryWorks values
            // 0, 1, 2 and 3 with that Id.
            int TypeID = (int)drNewRow["WordDocType_Id"];
            for (int i = 0; i < 4; i++)
            {
                DataRow drDeliveryWorks = supportInfoDS.Tables["WordDocTypeDeliveryWorks"].NewRow();
                drDeliveryWorks["WordDocType_Id"] = TypeID;
                drDeliveryWorks["DeliveryWorks"] = i;
                supportInfoDS.Tables["WordDocTypeDeliveryWorks"].Rows.Add(drDeliveryWorks);
            }
            dgvWordDocType.Refresh();
        }

        /// <summary>
        /// Child rows are deleted before the parent row. DataRow.Delete marks previously loaded
        /// rows as Deleted, so GetChanges sends them, while rows added in this session are simply
        /// removed.
        /// </summary>
        private void tsDeleteButton_Click(object sender, EventArgs e)
        {
            DataGridViewRow dgvRow = dgvWordDocType.CurrentRow;
            if (dgvRow == null)
                return;
            int TypeID = (int)dgvRow.Cells["WordDocType_Id"].Value;
            DataRow[] rows = supportInfoDS.Tables["WordDocTypeDeliveryWorks"].Select("WordDocType_Id = " + TypeID);
            foreach (DataRow dr in rows)
                dr.Delete();
            ((dgvRow.DataBoundItem) as DataRowView).Row.Delete();
            dgvWordDocType.Refresh();
        }
    }
}
