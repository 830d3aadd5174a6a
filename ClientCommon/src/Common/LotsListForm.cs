/*
 * Shows the lots of one competition in a grid and lets permitted users edit and save lot results.
 * Construction fills two lookup dictionaries on LotInfo, but only while they are null, so later
 * instances reuse them. LoadData or the refresh button fetches a LotsData from ServerProxyCommon
 * and passes it to RefreshData. RefreshData binds the lots sorted by number, works out the
 * read-only flag from permissions, and sets the title and button visibility. Edits act on the
 * shared _data, and saving sends it to the server and rebinds the copy the server returns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Velvotra.Messages.Lots;
using Velvotra.Security;

namespace Velvotra.Common
{
    public class LotsListForm: Form
    {
        protected LotsListForm()
        {
            InitializeComponent();

            // Set after InitializeComponent so that only the designer columns, each bound by
            // DataPropertyName, appear in the grid.
            lotsDataGridView.AutoGenerateColumns = false;

            // Fills only when null. Dictionary.Add throws if the server returns two items with the
            // same Id.
            if (LotInfo.PreferencesGlobalInfo == null)
            {
                var preferences = ServerProxyCommon.Instance.FetchPreferences();
                LotInfo.PreferencesGlobalInfo = new Dictionary<int, string>();
                foreach (var item in preferences)
                {
                    LotInfo.PreferencesGlobalInfo.Add(item.Id, item.Name);
                }
            }

            if (LotInfo.ConstraintGlobalInfo == null)
            {
                var preferences = ServerProxyCommon.Instance.FetchConstraint();
                LotInfo.ConstraintGlobalInfo = new Dictionary<int,string>();
                foreach (var item in preferences)
                {
                    LotInfo.ConstraintGlobalInfo.Add(item.Id, item.Name);
                }
            }
        }

        /// <summary>
        /// The chained constructor loads the lookups first. Call LoadData before showing the form,
        /// because _data stays null until it succeeds.
        /// </summary>
        public LotsListForm(int competitionId):
            this()
        {
            _competitionId = competitionId;
        }

        /// <summary>
        /// Returns false and leaves the grid empty when the server returns null.
        /// </summary>
        public bool LoadData()
        {
            var data = ServerProxyCommon.Instance.GetLotsData(_competitionId);
            if (data == null)
            {
                return false;
            }

            RefreshData(data);

            return true;
        }

        private void RefreshData(LotsData data)
        {
            // Detaches the grid from the old lots before _data is replaced, so it never draws a
            // mix of old and new rows.
            _lotsSource.DataSource = null;
            _data = data;
            // Sorts ascending by Number, so lots numbered 3, 1, 2 display as 1, 2, 3.
            var sorted = _data.Lots.Sort((x, y) => x.Number - y.Number);
            _lotsSource.DataSource = sorted;
            lotsDataGridView.DataSource = _lotsSource;
            lotsDataGridView.Refresh();

            var competitionType = Enum.GetName(typeof(Constants.CompetitionType), _data.Competition.Type);
            // Read-only unless the user owns the competition or has Competition/ViewAll, and also
            // has EditLotResults for this competition type's enum name. For example, an owner
            // without EditLotResults gets read-only.
            _readOnly = !(_data.Competition.IsOwner || PermissionSet.LocalPermissions["Competition", "ViewAll"]) ||
                !PermissionSet.LocalPermissions[competitionType, "EditLotResults"];

            if (lotsDataGridView.Rows.Count > 0)
            {
                lotsDataGridView.Rows[0].Selected = true;
            }

            if (string.IsNullOrEmpty(_data.Competition.ReestrNumber))
            {
                Text = string.Format("Лоты торгов '{0}'", _data.Competition.Name);
            }
            else
            {
                Text = string.Format("Лоты торгов №{0} '{1}'", _data.Competition.ReestrNumber, _data.Competition.Name);
            }

            // In read-only mode, saving and editing are hidden and the cancel button becomes a
            // plain close button.
            editToolStripSeparator.Visible = !_readOnly;
            editToolStripButton.Visible = !_readOnly;
            acceptButton.Visible = !_readOnly;
            if (_readOnly)
            {
                cancelButton.Text = "Закрыть";
            }
        }

        /// <summary>
        /// The edit form gets the same _data and bound lot objects, so the grid is refreshed
        /// afterwards to show any values changed on them.
        /// </summary>
        private void EditCurrentLotResults()
        {
            if (!_readOnly && lotsDataGridView.CurrentRow != null)
            {
                var lot = (LotInfo)lotsDataGridView.CurrentRow.DataBoundItem;
                using (var form = new LotResultsEditForm(_data, lot))
                {
                    form.StartPosition = FormStartPosition.CenterParent;
                    form.ShowDialog(this);
                }
                
                lotsDataGridView.Refresh();
            }
        }

        /// <summary>
        /// Returns true only after a successful save. When read-only, unchanged, or the server
        /// returns null, it returns false and keeps the current _data.
        /// </summary>
        private bool SaveChanges()
        {
            if (!_readOnly && _data.HasChanges)
            {

                var data = ServerProxyCommon.Instance.SaveLotsData(_data);
                if (data != null)
                {
                    RefreshData(data);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps the toolbar buttons in step with whether a row is current, and editing stays off
        /// in read-only mode.
        /// </summary>
        private void lotsDataGridView_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            lotCardToolStripButton.Enabled = lotsDataGridView.CurrentRow != null;
            editToolStripButton.Enabled = !_readOnly && lotsDataGridView.CurrentRow != null;
        }

        private void refreshToolStripButton_Click(object sender, EventArgs e)
        {
            // Asks before discarding unsaved edits. A No answer leaves everything as it is.
            if (_data != null && _data.HasChanges)
            {
                var btn = MessageBox.Show(this, "В данные были внесены изменения. После обновления они будут утеряны. Обновить данные?",
                "Обновление", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (btn == DialogResult.No)
                {
                    return;
                }
            }


            var data = ServerProxyCommon.Instance.GetLotsData(_competitionId);
            // A null server reply keeps the data already shown.
            if (data != null)
            {
                RefreshData(data);
            }
        }

        private void lotCardToolStripButton_Click(object sender, EventArgs e)
        {
            if (lotsDataGridView.CurrentRow != null)
            {
                var lot = (LotInfo)lotsDataGridView.CurrentRow.DataBoundItem;
                // The card loads its own data by lot id and is shown only if that load succeeds.
                using (var form = new LotCardForm(lot.Id))
                {
					if (form.RefreshData())
					{
						form.ShowDialog(this);
					}
                }
            }
        }

        /// <summary>
        /// The edit toolbar button is also wired to this handler, so both routes lead to
        /// EditCurrentLotResults.
        /// </summary>
        private void lotsDataGridView_DoubleClick(object sender, EventArgs e)
        {
            EditCurrentLotResults();
        }

        private void acceptButton_Click(object sender, EventArgs e)
        {
            SaveChanges();
        }

        private void LotsListForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_data.HasChanges)
            {
                var res = MessageBox.Show(this, 
                    "Данные были изменены. Сохранить изменения перед выходом?",
                    "Обновление",
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question);

                // Yes saves, and No closes without saving. Cancel or a failed save sets
                // DialogResult to None.
                if (res != DialogResult.Cancel)
                {
                    if (res == DialogResult.Yes && !SaveChanges())
                    {
                        DialogResult = DialogResult.None;
                    }
                }
                else
                {
                    DialogResult = DialogResult.None;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private int _competitionId;
        private LotsData _data;
        /// <summary>
        /// Starts true so that editing stays off until RefreshData has evaluated permissions.
        /// </summary>
        private bool _readOnly = true;

        private System.ComponentModel.IContainer components;
        private ToolStrip toolStrip1;
        private ToolStripButton refreshToolStripButton;
        private Panel bottomPanel;
        private Button cancelButton;
        private Button acceptButton;
        private DataGridView lotsDataGridView;
        private ToolStripButton lotCardToolStripButton;
        private ToolStripButton editToolStripButton;
        private ToolStripSeparator editToolStripSeparator;
        private DataGridViewTextBoxColumn numberColumn;
        private DataGridViewTextBoxColumn PreferenceColumn;
        private DataGridViewTextBoxColumn ConstraintColumn;
        /// <summary>
        /// Created once and reused on every refresh, with only its DataSource swapped.
        /// </summary>
        private BindingSource _lotsSource = new BindingSource();
        private DataGridViewTextBoxColumn nameColumn;
        private DataGridViewTextBoxColumn sumColumn;
        private DataGridViewTextBoxColumn bestPriceColumn;
        private DataGridViewTextBoxColumn savingColumn;
        private DataGridViewTextBoxColumn statusColumn;
        private DataGridViewTextBoxColumn rg3Column;
        private DataGridViewTextBoxColumn summaryColumn;
        private DataGridViewTextBoxColumn TotalRequests;
        private DataGridViewTextBoxColumn AcceptedRequests;
        private DataGridViewTextBoxColumn AllRejected;

        /// <summary>
        /// The grid is read-only with full-row selection and no adding or deleting. cancelButton is
        /// the form's CancelButton with DialogResult.Cancel, so Esc also triggers closing.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.refreshToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.editToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.editToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.lotCardToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.acceptButton = new System.Windows.Forms.Button();
            this.lotsDataGridView = new System.Windows.Forms.DataGridView();
            this.numberColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PreferenceColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ConstraintColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sumColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bestPriceColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.savingColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.statusColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.rg3Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.summaryColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TotalRequests = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AcceptedRequests = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AllRejected = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolStrip1.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lotsDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshToolStripButton,
            this.editToolStripButton,
            this.editToolStripSeparator,
            this.lotCardToolStripButton});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1791, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // refreshToolStripButton
            // 
            this.refreshToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.refreshToolStripButton.Image = global::Velvotra.Common.Properties.Resources.refresh;
            this.refreshToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.refreshToolStripButton.Name = "refreshToolStripButton";
            this.refreshToolStripButton.Size = new System.Drawing.Size(81, 22);
            this.refreshToolStripButton.Text = "Обновить";
            this.refreshToolStripButton.Click += new System.EventHandler(this.refreshToolStripButton_Click);
            // 
            // editToolStripButton
            // 
            this.editToolStripButton.Enabled = false;
            this.editToolStripButton.Image = global::Velvotra.Common.Properties.Resources.edit;
            this.editToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editToolStripButton.Name = "editToolStripButton";
            this.editToolStripButton.Size = new System.Drawing.Size(107, 22);
            this.editToolStripButton.Text = "Редактировать";
            this.editToolStripButton.Click += new System.EventHandler(this.lotsDataGridView_DoubleClick);
            // 
            // editToolStripSeparator
            // 
            this.editToolStripSeparator.Name = "editToolStripSeparator";
            this.editToolStripSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // lotCardToolStripButton
            // 
            this.lotCardToolStripButton.Enabled = false;
            this.lotCardToolStripButton.Image = global::Velvotra.Common.Properties.Resources.infomation_16x16;
            this.lotCardToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.lotCardToolStripButton.Name = "lotCardToolStripButton";
            this.lotCardToolStripButton.Size = new System.Drawing.Size(106, 22);
            this.lotCardToolStripButton.Text = "Карточка лота";
            this.lotCardToolStripButton.Click += new System.EventHandler(this.lotCardToolStripButton_Click);
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.cancelButton);
            this.bottomPanel.Controls.Add(this.acceptButton);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 514);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(1791, 48);
            this.bottomPanel.TabIndex = 1;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(1704, 13);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Отмена";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // acceptButton
            // 
            this.acceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.acceptButton.Image = global::Velvotra.Common.Properties.Resources.save;
            this.acceptButton.Location = new System.Drawing.Point(1610, 13);
            this.acceptButton.Name = "acceptButton";
            this.acceptButton.Size = new System.Drawing.Size(88, 23);
            this.acceptButton.TabIndex = 0;
            this.acceptButton.Text = "Сохранить";
            this.acceptButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.acceptButton.UseVisualStyleBackColor = true;
            this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
            // 
            // lotsDataGridView
            // 
            this.lotsDataGridView.AllowUserToAddRows = false;
            this.lotsDataGridView.AllowUserToDeleteRows = false;
            this.lotsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.lotsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.numberColumn,
            this.PreferenceColumn,
            this.ConstraintColumn,
            this.nameColumn,
            this.sumColumn,
            this.bestPriceColumn,
            this.savingColumn,
            this.statusColumn,
            this.rg3Column,
            this.summaryColumn,
            this.TotalRequests,
            this.AcceptedRequests,
            this.AllRejected});
            this.lotsDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lotsDataGridView.Location = new System.Drawing.Point(0, 25);
            this.lotsDataGridView.Name = "lotsDataGridView";
            this.lotsDataGridView.ReadOnly = true;
            this.lotsDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.lotsDataGridView.Size = new System.Drawing.Size(1791, 489);
            this.lotsDataGridView.TabIndex = 2;
            this.lotsDataGridView.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.lotsDataGridView_RowEnter);
            this.lotsDataGridView.DoubleClick += new System.EventHandler(this.lotsDataGridView_DoubleClick);
            // 
            // numberColumn
            // 
            this.numberColumn.DataPropertyName = "Number";
            this.numberColumn.HeaderText = "№ лота";
            this.numberColumn.Name = "numberColumn";
            this.numberColumn.ReadOnly = true;
            this.numberColumn.Width = 70;
            // 
            // PreferenceColumn
            // 
            this.PreferenceColumn.DataPropertyName = "PreferenceReturnText";
            this.PreferenceColumn.HeaderText = "Преимущества";
            this.PreferenceColumn.Name = "PreferenceColumn";
            this.PreferenceColumn.ReadOnly = true;
            this.PreferenceColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.PreferenceColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ConstraintColumn
            // 
            this.ConstraintColumn.DataPropertyName = "ConstraintReturnText";
            this.ConstraintColumn.HeaderText = "Ограничения";
            this.ConstraintColumn.Name = "ConstraintColumn";
            this.ConstraintColumn.ReadOnly = true;
            this.ConstraintColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // nameColumn
            // 
            this.nameColumn.DataPropertyName = "Name";
            this.nameColumn.HeaderText = "Наименование";
            this.nameColumn.Name = "nameColumn";
            this.nameColumn.ReadOnly = true;
            this.nameColumn.Width = 220;
            // 
            // sumColumn
            // 
            this.sumColumn.DataPropertyName = "Sum";
            this.sumColumn.HeaderText = "Сумма лота";
            this.sumColumn.Name = "sumColumn";
            this.sumColumn.ReadOnly = true;
            this.sumColumn.Width = 120;
            // 
            // bestPriceColumn
            // 
            this.bestPriceColumn.DataPropertyName = "BestPrice";
            this.bestPriceColumn.HeaderText = "Лучшее предложение";
            this.bestPriceColumn.Name = "bestPriceColumn";
            this.bestPriceColumn.ReadOnly = true;
            // 
            // savingColumn
            // 
            this.savingColumn.DataPropertyName = "PercentageSaving";
            this.savingColumn.HeaderText = "Эффективность (%)";
            this.savingColumn.Name = "savingColumn";
            this.savingColumn.ReadOnly = true;
            // 
            // statusColumn
            // 
            this.statusColumn.DataPropertyName = "Status";
            this.statusColumn.HeaderText = "Статус";
            this.statusColumn.Name = "statusColumn";
            this.statusColumn.ReadOnly = true;
            // 
            // rg3Column
            // 
            this.rg3Column.DataPropertyName = "RG3";
            this.rg3Column.HeaderText = "Результат";
            this.rg3Column.Name = "rg3Column";
            this.rg3Column.ReadOnly = true;
            this.rg3Column.Width = 170;
            // 
            // summaryColumn
            // 
            this.summaryColumn.DataPropertyName = "Summary";
            this.summaryColumn.HeaderText = "Резюме";
            this.summaryColumn.Name = "summaryColumn";
            this.summaryColumn.ReadOnly = true;
            this.summaryColumn.Width = 170;
            // 
            // TotalRequests
            // 
            this.TotalRequests.DataPropertyName = "TotalRequests";
            this.TotalRequests.HeaderText = "Подано заявок";
            this.TotalRequests.Name = "TotalRequests";
            this.TotalRequests.ReadOnly = true;
            // 
            // AcceptedRequests
            // 
            this.AcceptedRequests.DataPropertyName = "AcceptedRequests";
            this.AcceptedRequests.HeaderText = "Допущено заявок";
            this.AcceptedRequests.Name = "AcceptedRequests";
            this.AcceptedRequests.ReadOnly = true;
            // 
            // AllRejected
            // 
            this.AllRejected.DataPropertyName = "AllRejected";
            this.AllRejected.HeaderText = "Отклонено заявок";
            this.AllRejected.Name = "AllRejected";
            this.AllRejected.ReadOnly = true;
            // 
            // LotsListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(1791, 562);
            this.Controls.Add(this.lotsDataGridView);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.toolStrip1);
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "LotsListForm";
            this.Text = "LotsListForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LotsListForm_FormClosing);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.bottomPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lotsDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
