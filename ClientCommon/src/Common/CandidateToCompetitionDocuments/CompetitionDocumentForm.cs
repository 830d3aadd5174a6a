/*
 * Shows a competition's required candidate documents in a list and lets the user add, edit and
 * delete them through CompetitionRequiredDocEditForm dialogs. The form works in one of two modes.
 * Given a competition id, it loads RequiredDocumentsData from the server when it loads and sends
 * the whole set back with SaveCandidateCompetitionRequiredDocs. Given a RequiredDocumentsData, it
 * edits that object and returns OK to the caller. In both modes _data is the shared state: columns
 * come from its competition type, rows come from its RequiredDocuments, and every change goes into
 * _data first, after which the rows are rebuilt.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velvotra.Common.Properties;
using Velvotra.Controls;
using Velvotra.Messages.CandidateDocuments;
using CompetitionType = Velvotra.Common.Constants.CompetitionType;

namespace Velvotra.Common.CandidateToCompetitionDocuments
{
    public class CompetitionDocumentForm : Form
    {
        /// <summary>
        /// Sent with every load and save request; the data constructor takes it from
        /// data.CompetitionId.
        /// </summary>
        private int _competitionId;
        /// <summary>
        /// Null until RefreshData succeeds or the data constructor sets it. AddRequiredDocument
        /// returns early while it is null, and edit and delete need a selected row, which exists
        /// only once it is set.
        /// </summary>
        private RequiredDocumentsData _data;
        private IContainer components;
        private GlacialList glacialListDocuments;
        private ToolStrip mainToolStrip;
        private ToolStripButton addDocumentToolStripButton;
        private ToolStripButton delDocumentToolStripButton;
        private ToolStripButton refreshToolStripButton;
        /// <summary>
        /// In the server mode it saves through saveChangesButton_Click; in the data mode it only
        /// closes the form with OK.
        /// </summary>
        private Button saveChangesButton;
        private ToolStripButton editDocumentToolStripButton;
        private Panel bottomPanel;

        /// <summary>
        /// Leaves _competitionId at 0. The public constructor sets it.
        /// </summary>
        protected CompetitionDocumentForm()
        {
            InitializeComponent();
        }

        public CompetitionDocumentForm(int competitionId) : this()
        {
            _competitionId = competitionId;
        }

        /// <summary>
        /// Without allowEdit the documents are only shown: adding, editing, deleting and saving are off.
        /// </summary>
        public CompetitionDocumentForm(int competitionId, bool allowEdit) : this(competitionId)
        {
            // Refresh is not among these, so a read-only form can still reload from the server.
            addDocumentToolStripButton.Enabled = editDocumentToolStripButton.Enabled = delDocumentToolStripButton.Enabled = saveChangesButton.Enabled = allowEdit;
            // Unsubscribing also stops a double click from opening the edit dialog.
            if (!allowEdit)
                glacialListDocuments.DoubleClick -= glacialListDocuments_DoubleClick;
        }

        /// <summary>
        /// Edits the given documents (a purchase template's, which keeps them itself): nothing is loaded or saved here,
        /// refresh is hidden and the save button closes the form with OK.
        /// </summary>
        public CompetitionDocumentForm(RequiredDocumentsData data, bool allowEdit) : this(data.CompetitionId, allowEdit)
        {
            // Set after the chained constructors, which have already set the id and the button
            // states.
            _data = data;
            // Without this, showing the form would run RefreshData and replace the given data with
            // the server's copy.
            Load -= CompetitionDocumentForm_Load;
            refreshToolStripButton.Visible = false;
            // The edits already live in the given object, because add, edit and delete all change
            // _data, so the caller reads only the OK result.
            saveChangesButton.Click -= saveChangesButton_Click;
            saveChangesButton.DialogResult = DialogResult.OK;
            // Columns and rows are built here because the Load handler that would build them has
            // been removed.
            RefreshDocumentslistColumns();
            RefreshDocumentsList();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns false when the server returns null. In that case the previous _data and the list
        /// stay as they were.
        /// </summary>
        public bool RefreshData()
        {
            var data = ServerProxyCommon.Instance.GetCandidateCompetitionRequiredDocs(_competitionId);
            if (data == null)  
                return false;
            // On success the server's copy replaces _data, which discards any local edits not yet
            // saved.
            _data = data;
            RefreshDocumentslistColumns();
            RefreshDocumentsList();
            return true;
        }

        /// <summary>
        /// Columns depend on the competition type of the loaded data, so this must run after _data
        /// is replaced and before items are added.
        /// </summary>
        private void RefreshDocumentslistColumns()
        {
            // Clearing first keeps each refresh from appending another set of columns.
            glacialListDocuments.Columns.Clear();
            glacialListDocuments.Columns.Add(new GLColumn("docTypeColumn", "Тип документа", 300, ContentAlignment.MiddleLeft));
            glacialListDocuments.Columns.Add(new GLColumn("priorityColumn", "Приоритет", 300, ContentAlignment.MiddleLeft));
            // A Stateful competition gets four columns; any other type gets two.
            if (_data.CompetitionType == (int)CompetitionType.Stateful)
            {
                glacialListDocuments.Columns.Add(new GLColumn("requestChapterColumn", "Часть заявки", 150, ContentAlignment.MiddleLeft));
                glacialListDocuments.Columns.Add(new GLColumn("substantiationRequirementsColumn", "Требования", 150, ContentAlignment.MiddleLeft));
            }
        }

        private void RefreshDocumentsList()
        {
            // The list is rebuilt in full from _data.RequiredDocuments, so it mirrors every add,
            // edit, delete or reload.
            glacialListDocuments.Items.Clear();
            foreach (var document in _data.RequiredDocuments)
            {
                var item = CreateItem(document);
                glacialListDocuments.Items.Add(item);
            }
            glacialListDocuments.Refresh();
        }

        private void AddRequiredDocument()
        {
            if (_data == null)
                return;
            // The empty document is filled in by the edit dialog, which also receives _data.
            var document = new RequiredDocument();
            using (var form = new CompetitionRequiredDocEditForm(document, _data))
            {
                form.StartPosition = FormStartPosition.CenterParent;
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // The new document joins _data only on OK, so a cancelled dialog leaves
                    // nothing behind.
                    _data.AddDocument(document);
                    // Only rows are rebuilt, because a new document does not change the
                    // competition type.
                    RefreshDocumentsList();
                }
            }
        }

        private void EditRequiredDocument()
        {
            if (glacialListDocuments.SelectedItems.Count == 0)
                return;
            // The Tag is the same object held in _data, so the dialog edits it in place.
            var document = (RequiredDocument)glacialListDocuments.SelectedItems[0].Tag;
            using (var form = new CompetitionRequiredDocEditForm(document, _data))
            {
                form.StartPosition = FormStartPosition.CenterParent;
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // The edit form changes the document in place. Marking it changed only on OK
                    // flags it for the next save.
                    document.SetChanged();
                    RefreshDocumentsList();
                }
            }
        }

        /// <summary>
        /// Builds one row per document and stores the document in Tag, which the edit and delete
        /// handlers cast back to RequiredDocument. Chapter and requirements are filled for every
        /// competition, but only Stateful competitions get columns for them.
        /// </summary>
        private GLItem CreateItem(RequiredDocument document)
        {
            var item = new GLItem();
            // A document whose type id is missing from DocumentTypes gets an empty type cell
            // rather than an error.
            var docType = _data.DocumentTypes.FirstOrDefault(d => d.Id == document.CandidateDocTypeId);
            item.SubItems[0].Text = docType != null ? docType.Name : string.Empty;
            // Any priority other than Required is shown as desired, and any chapter other than
            // First is shown as second.
            item.SubItems[1].Text = document.Priority == RequiredDocument.Priorities.Mandatory
                                        ? "Обязательные документы"
                                        : "Желательные документы";
            item.SubItems[2].Text = document.RequestChapter == RequiredDocument.RequestChapters.First
                                        ? "Первые части заявки"
                                        : "Вторые части заявки";
            item.SubItems[3].Text = document.SubstantiationRequirements;
            item.Tag = document;
            return item;
        }

        #region event handlers
        void CompetitionDocumentForm_Load(object sender, EventArgs e)
        {
            // The result is ignored, so a null reply on first show leaves the list without columns
            // or rows.
            RefreshData();
        }

        void refreshToolStripButton_Click(object sender, EventArgs e)
        {
            // A failed refresh keeps the current rows and any unsaved edits.
            RefreshData();
        }

        void saveChangesButton_Click(object sender, EventArgs e)
        {
            // The server returns the data to show after saving. If it returns null, the local
            // edits stay in _data and can be saved again. Only rows are rebuilt here, not columns.
            var resultData = ServerProxyCommon.Instance.SaveCandidateCompetitionRequiredDocs(_competitionId, _data);
            if (resultData != null)
            {
                _data = resultData;
                RefreshDocumentsList();
            }
        }

        void addDocumentToolStripButton_Click(object sender, EventArgs e)
        {
            AddRequiredDocument();
        }

        void editDocumentToolStripButton_Click(object sender, EventArgs e)
        {
            EditRequiredDocument();
        }

        /// <summary>
        /// Same path as the edit button; the read-only constructor removes this handler.
        /// </summary>
        void glacialListDocuments_DoubleClick(object sender, EventArgs e)
        {
            EditRequiredDocument();
        }

        void delDocumentToolStripButton_Click(object sender, EventArgs e)
        {
            // Only the first selected row is removed. Removal is local until saved.
            if (glacialListDocuments.SelectedItems.Count == 0)
                return;
            // The Tag holds the same object as _data, so RemoveDocument gets the instance that
            // _data holds.
            var document = (RequiredDocument) glacialListDocuments.SelectedItems[0].Tag;
            _data.RemoveDocument(document);
            RefreshDocumentsList();
        }

        private void glacialListDocuments_Resize(object sender, EventArgs e)
        {
            // Stretches the last column so the columns fill the list's width.
            glacialListDocuments.Columns.GrowLastColumn();
        }

        #endregion

        #region component designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(CompetitionDocumentForm));
            this.glacialListDocuments = new Velvotra.Controls.GlacialList();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.saveChangesButton = new System.Windows.Forms.Button();
            this.mainToolStrip = new System.Windows.Forms.ToolStrip();
            this.addDocumentToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.editDocumentToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.delDocumentToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.refreshToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.bottomPanel.SuspendLayout();
            this.mainToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // glacialListDocuments
            // 
            this.glacialListDocuments.AlternateBackground = System.Drawing.Color.DarkGreen;
            this.glacialListDocuments.AutoHeight = false;
            this.glacialListDocuments.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.glacialListDocuments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.glacialListDocuments.GridColor = System.Drawing.Color.LightGray;
            this.glacialListDocuments.GridLines = Velvotra.Controls.GLGridLines.glNone;
            this.glacialListDocuments.GridLineStyle = Velvotra.Controls.GLGridLineStyles.glGrid;
            this.glacialListDocuments.GridTypes = Velvotra.Controls.GLGridTypes.glGrid;
            this.glacialListDocuments.HeaderHeight = 22;
            this.glacialListDocuments.HotTrackingColor = System.Drawing.Color.LightGray;
            this.glacialListDocuments.HoverTime = 1;
            this.glacialListDocuments.ImageList = null;
            this.glacialListDocuments.ItemHeight = 20;
            this.glacialListDocuments.Location = new System.Drawing.Point(0, 25);
            this.glacialListDocuments.Name = "glacialListDocuments";
            this.glacialListDocuments.SelectedTextColor = System.Drawing.Color.White;
            this.glacialListDocuments.SelectionColor = System.Drawing.Color.DarkBlue;
            this.glacialListDocuments.Size = new System.Drawing.Size(784, 362);
            this.glacialListDocuments.SuperFlatHeaderColor = System.Drawing.Color.White;
            this.glacialListDocuments.TabIndex = 7;
            this.glacialListDocuments.DoubleClick += new System.EventHandler(this.glacialListDocuments_DoubleClick);
            this.glacialListDocuments.Resize += new System.EventHandler(this.glacialListDocuments_Resize);
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.saveChangesButton);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 387);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(784, 35);
            this.bottomPanel.TabIndex = 53;
            // 
            // saveChangesButton
            // 
            this.saveChangesButton.Image = global::Velvotra.Common.Properties.Resources.save;
            this.saveChangesButton.Location = new System.Drawing.Point(684, 6);
            this.saveChangesButton.Name = "saveChangesButton";
            this.saveChangesButton.Size = new System.Drawing.Size(88, 23);
            this.saveChangesButton.TabIndex = 0;
            this.saveChangesButton.Text = "Сохранить";
            this.saveChangesButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.saveChangesButton.UseVisualStyleBackColor = true;
            this.saveChangesButton.Click += new System.EventHandler(this.saveChangesButton_Click);
            // 
            // mainToolStrip
            // 
            this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addDocumentToolStripButton,
            this.editDocumentToolStripButton,
            this.delDocumentToolStripButton,
            this.refreshToolStripButton});
            this.mainToolStrip.Location = new System.Drawing.Point(0, 0);
            this.mainToolStrip.Name = "mainToolStrip";
            this.mainToolStrip.Size = new System.Drawing.Size(784, 25);
            this.mainToolStrip.TabIndex = 53;
            this.mainToolStrip.Text = "toolStrip1";
            // 
            // addDocumentToolStripButton
            // 
            this.addDocumentToolStripButton.Image = global::Velvotra.Common.Properties.Resources.add;
            this.addDocumentToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addDocumentToolStripButton.Name = "addDocumentToolStripButton";
            this.addDocumentToolStripButton.Size = new System.Drawing.Size(79, 22);
            this.addDocumentToolStripButton.Text = "Добавить";
            this.addDocumentToolStripButton.Click += new System.EventHandler(this.addDocumentToolStripButton_Click);
            // 
            // editDocumentToolStripButton
            // 
            this.editDocumentToolStripButton.Image = global::Velvotra.Common.Properties.Resources.edit;
            this.editDocumentToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editDocumentToolStripButton.Name = "editDocumentToolStripButton";
            this.editDocumentToolStripButton.Size = new System.Drawing.Size(107, 22);
            this.editDocumentToolStripButton.Text = "Редактировать";
            this.editDocumentToolStripButton.Click += new System.EventHandler(this.editDocumentToolStripButton_Click);
            // 
            // delDocumentToolStripButton
            // 
            this.delDocumentToolStripButton.Image = global::Velvotra.Common.Properties.Resources.delete;
            this.delDocumentToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.delDocumentToolStripButton.Name = "delDocumentToolStripButton";
            this.delDocumentToolStripButton.Size = new System.Drawing.Size(71, 22);
            this.delDocumentToolStripButton.Text = "Удалить";
            this.delDocumentToolStripButton.Click += new System.EventHandler(this.delDocumentToolStripButton_Click);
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
            // CompetitionDocumentForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(784, 422);
            this.Controls.Add(this.glacialListDocuments);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.mainToolStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CompetitionDocumentForm";
            this.Text = "Требования к 1-ым и 2-ым частям заявки ";
            this.Load += new System.EventHandler(this.CompetitionDocumentForm_Load);
            this.bottomPanel.ResumeLayout(false);
            this.mainToolStrip.ResumeLayout(false);
            this.mainToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
