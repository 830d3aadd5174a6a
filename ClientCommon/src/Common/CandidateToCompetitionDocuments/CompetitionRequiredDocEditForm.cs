/*
 * A modal dialog that edits one RequiredDocument in place. The constructor copies the document's
 * type id, priority, request chapter and substantiation text into the controls, and the OK click
 * handler writes all four back to the same object. Competition type 13 shows the request-chapter
 * group and hides the priority group, and other types do the reverse. Clicking OK with no type
 * selected shows an error and keeps the dialog open, and a new selection clears that error.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velvotra.Messages.CandidateDocuments;

namespace Velvotra.Common
{
    public class CompetitionRequiredDocEditForm : Form
    {
        /// <summary>
        /// Only builds the controls; the public constructor chains here first so the controls exist
        /// before they are filled.
        /// </summary>
        protected CompetitionRequiredDocEditForm()
        {
            InitializeComponent();
        }

        public CompetitionRequiredDocEditForm(RequiredDocument document, RequiredDocumentsData data)
            : this()
        {
            // Kept by reference, so the values written by acceptButton_Click are visible to the
            // caller once the dialog closes with OK.
            _document = document;

            var bindingSource = new BindingSource();

            // The visibility switch only hides a group; on OK both the priority and the chapter
            // are written back whichever group was shown.
            if (data.CompetitionType == 13)
            {
                // For type 13 the priority is forced to 1 before the radio buttons are set, so the
                // first priority option starts checked. This change reaches the caller's document
                // even if the dialog is cancelled.
                document.Priority = RequiredDocument.Priorities.Mandatory;
                requestChapterGroupBox.Visible = true;
                priorityGroupBox.Visible = false;
                // Only types with a SystemTypeId are offered for type 13.
                // DocumentType (Messages) no longer carries SystemTypeId, so every type is offered.
                bindingSource.DataSource = data.DocumentTypes.ToList();
            }
            else
            {
                requestChapterGroupBox.Visible = false;
                priorityGroupBox.Visible = true;
                bindingSource.DataSource = data.DocumentTypes;
            }
            documentTypeComboBox.DisplayMember = "Name";
            documentTypeComboBox.ValueMember = "Id";
            // SelectedValue is set after DataSource because it finds the item whose bound Id
            // equals the document's type id.
            documentTypeComboBox.DataSource = bindingSource;
            documentTypeComboBox.SelectedValue = document.CandidateDocTypeId;

            priority01RadioButton.Checked = document.Priority == RequiredDocument.Priorities.Mandatory;
            // Any priority other than 1 checks the second option, so on OK it is saved as
            // Desirable.
            priority02RadioButton.Checked = document.Priority != RequiredDocument.Priorities.Mandatory;

			// For non-13 types the chapter group is hidden, so this value is saved back unchanged:
			// First stays First, and any other chapter is stored as Second.
			firstChapterRadioButton.Checked = document.RequestChapter == RequiredDocument.RequestChapters.First;
			// Any chapter other than 1 checks the second option, so on OK it is saved as the
			// second chapter.
			secondChapterRadioButton.Checked = document.RequestChapter != RequiredDocument.RequestChapters.First;

            substantiationRequirementsTextBox.Text = document.SubstantiationRequirements;

            // The caption tells a new document from an edited one; the designer title is replaced
            // here.
            Text = document.IsNew ? "Новый документ" : "Редактирование документа";
        }

        #region Handlers

        private void acceptButton_Click(object sender, EventArgs e)
        {
            // SelectedValue is null when the drop-down list has no selected item, for example when
            // the document's type id matched no bound type.
            if (documentTypeComboBox.SelectedValue == null)
            {
                errorProvider.SetError(documentTypeLable, "Не выбран тип документа.");
                // The OK button's DialogResult would close the form; resetting it to None keeps
                // the dialog open until a type is chosen.
                DialogResult = DialogResult.None;
                return;
            }

            // SelectedValue holds the bound Id, so Id must be an int for this cast.
            _document.CandidateDocTypeId = (int) documentTypeComboBox.SelectedValue;
            _document.Priority = priority01RadioButton.Checked ? RequiredDocument.Priorities.Mandatory : RequiredDocument.Priorities.Desirable;
			_document.RequestChapter = firstChapterRadioButton.Checked ? RequiredDocument.RequestChapters.First : RequiredDocument.RequestChapters.Second;
            // The text box sits inside requestChapterGroupBox, so for non-13 types it is hidden
            // and its loaded text is saved back as it was.
            _document.SubstantiationRequirements = substantiationRequirementsTextBox.Text;
        }

		private void documentTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Clears the missing-type error once the selection changes.
			errorProvider.SetError(documentTypeLable, string.Empty);
		}

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// requirementsGroupBox is nested in requestChapterGroupBox, so it is shown or hidden
        /// together with the chapter options. MaxLength caps typed substantiation text at 1000
        /// characters. OK and Cancel are also the form's AcceptButton and CancelButton, so Enter
        /// and Esc trigger them.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(CompetitionRequiredDocEditForm));
            documentTypeComboBox = new ComboBox();
            documentTypeLable = new Label();
            firstChapterRadioButton = new RadioButton();
            requestChapterGroupBox = new GroupBox();
            secondChapterRadioButton = new RadioButton();
            priorityGroupBox = new GroupBox();
            priority02RadioButton = new RadioButton();
            priority01RadioButton = new RadioButton();
            cancelButton = new Button();
            acceptButton = new Button();
            errorProvider = new ErrorProvider(components);
            tableLayoutPanel = new TableLayoutPanel();
            buttonsPanel = new Panel();
            substantiationRequirementsTextBox = new TextBox();
            requirementsGroupBox = new GroupBox();
            requestChapterGroupBox.SuspendLayout();
            priorityGroupBox.SuspendLayout();
            ((ISupportInitialize)errorProvider).BeginInit();
            tableLayoutPanel.SuspendLayout();
            buttonsPanel.SuspendLayout();
            requirementsGroupBox.SuspendLayout();
            SuspendLayout();
            // 
            // documentTypeComboBox
            // 
            documentTypeComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            documentTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            documentTypeComboBox.FormattingEnabled = true;
            documentTypeComboBox.Location = new Point(8, 21);
            documentTypeComboBox.Name = "documentTypeComboBox";
            documentTypeComboBox.Size = new Size(372, 21);
            documentTypeComboBox.TabIndex = 0;
            documentTypeComboBox.SelectedIndexChanged += documentTypeComboBox_SelectedIndexChanged;
            // 
            // documentTypeLable
            // 
            documentTypeLable.AutoSize = true;
            documentTypeLable.Location = new Point(8, 5);
            documentTypeLable.Name = "documentTypeLable";
            documentTypeLable.Size = new Size(83, 13);
            documentTypeLable.TabIndex = 1;
            documentTypeLable.Text = "Тип документа";
            // 
            // firstChapterRadioButton
            // 
            firstChapterRadioButton.AutoSize = true;
            firstChapterRadioButton.Location = new Point(6, 19);
            firstChapterRadioButton.Name = "firstChapterRadioButton";
            firstChapterRadioButton.Size = new Size(135, 17);
            firstChapterRadioButton.TabIndex = 2;
            firstChapterRadioButton.TabStop = true;
            firstChapterRadioButton.Text = "Первые части заявок";
            firstChapterRadioButton.UseVisualStyleBackColor = true;
            // 
            // requestChapterGroupBox
            // 
            requestChapterGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            requestChapterGroupBox.Controls.Add(requirementsGroupBox);
            requestChapterGroupBox.Controls.Add(secondChapterRadioButton);
            requestChapterGroupBox.Controls.Add(firstChapterRadioButton);
            requestChapterGroupBox.Location = new Point(8, 122);
            requestChapterGroupBox.Name = "requestChapterGroupBox";
            requestChapterGroupBox.Size = new Size(372, 140);
            requestChapterGroupBox.TabIndex = 3;
            requestChapterGroupBox.TabStop = false;
            requestChapterGroupBox.Text = "Часть заявки";
            // 
            // secondChapterRadioButton
            // 
            secondChapterRadioButton.AutoSize = true;
            secondChapterRadioButton.Location = new Point(6, 38);
            secondChapterRadioButton.Name = "secondChapterRadioButton";
            secondChapterRadioButton.Size = new Size(133, 17);
            secondChapterRadioButton.TabIndex = 3;
            secondChapterRadioButton.TabStop = true;
            secondChapterRadioButton.Text = "Вторые части заявок";
            secondChapterRadioButton.UseVisualStyleBackColor = true;
            // 
            // priorityGroupBox
            // 
            priorityGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            priorityGroupBox.Controls.Add(priority02RadioButton);
            priorityGroupBox.Controls.Add(priority01RadioButton);
            priorityGroupBox.Location = new Point(8, 48);
            priorityGroupBox.Name = "priorityGroupBox";
            priorityGroupBox.Size = new Size(372, 68);
            priorityGroupBox.TabIndex = 4;
            priorityGroupBox.TabStop = false;
            priorityGroupBox.Text = "Приоритет";
            // 
            // priority02RadioButton
            // 
            priority02RadioButton.AutoSize = true;
            priority02RadioButton.Location = new Point(9, 42);
            priority02RadioButton.Name = "priority02RadioButton";
            priority02RadioButton.Size = new Size(156, 17);
            priority02RadioButton.TabIndex = 3;
            priority02RadioButton.TabStop = true;
            priority02RadioButton.Text = "Желательные документы";
            priority02RadioButton.UseVisualStyleBackColor = true;
            // 
            // priority01RadioButton
            // 
            priority01RadioButton.AutoSize = true;
            priority01RadioButton.Location = new Point(9, 19);
            priority01RadioButton.Name = "priority01RadioButton";
            priority01RadioButton.Size = new Size(159, 17);
            priority01RadioButton.TabIndex = 2;
            priority01RadioButton.TabStop = true;
            priority01RadioButton.Text = "Обязательные документы";
            priority01RadioButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(294, 3);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 5;
            cancelButton.Text = "Отмена";
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // acceptButton
            // 
            acceptButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            acceptButton.DialogResult = DialogResult.OK;
            acceptButton.Location = new Point(213, 3);
            acceptButton.Name = "acceptButton";
            acceptButton.Size = new Size(75, 23);
            acceptButton.TabIndex = 6;
            acceptButton.Text = "ОК";
            acceptButton.UseVisualStyleBackColor = true;
            acceptButton.Click += acceptButton_Click;
            // 
            // errorProvider
            // 
            errorProvider.ContainerControl = this;
            // 
            // tableLayoutPanel
            // 
            tableLayoutPanel.AutoSize = true;
            tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel.ColumnCount = 1;
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel.Controls.Add(buttonsPanel, 0, 4);
            tableLayoutPanel.Controls.Add(documentTypeLable, 0, 0);
            tableLayoutPanel.Controls.Add(priorityGroupBox, 0, 2);
            tableLayoutPanel.Controls.Add(documentTypeComboBox, 0, 1);
            tableLayoutPanel.Controls.Add(requestChapterGroupBox, 0, 3);
            tableLayoutPanel.Dock = DockStyle.Fill;
            tableLayoutPanel.Location = new Point(0, 0);
            tableLayoutPanel.Name = "tableLayoutPanel";
            tableLayoutPanel.Padding = new Padding(5);
            tableLayoutPanel.RowCount = 5;
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.Size = new Size(388, 307);
            tableLayoutPanel.TabIndex = 7;
            // 
            // buttonsPanel
            // 
            buttonsPanel.Controls.Add(cancelButton);
            buttonsPanel.Controls.Add(acceptButton);
            buttonsPanel.Dock = DockStyle.Bottom;
            buttonsPanel.Location = new Point(8, 270);
            buttonsPanel.Name = "buttonsPanel";
            buttonsPanel.Size = new Size(372, 29);
            buttonsPanel.TabIndex = 8;
            // 
            // substantiationRequirementsTextBox
            // 
            substantiationRequirementsTextBox.Location = new Point(6, 16);
            substantiationRequirementsTextBox.MaxLength = 1000;
            substantiationRequirementsTextBox.Multiline = true;
            substantiationRequirementsTextBox.Name = "substantiationRequirementsTextBox";
            substantiationRequirementsTextBox.Size = new Size(347, 50);
            substantiationRequirementsTextBox.TabIndex = 5;
            // 
            // requirementsGroupBox
            // 
            requirementsGroupBox.Controls.Add(substantiationRequirementsTextBox);
            requirementsGroupBox.Location = new Point(7, 62);
            requirementsGroupBox.Name = "requirementsGroupBox";
            requirementsGroupBox.Size = new Size(359, 72);
            requirementsGroupBox.TabIndex = 6;
            requirementsGroupBox.TabStop = false;
            requirementsGroupBox.Text = "Обоснование требования";
            // 
            // CompetitionRequiredDocEditForm
            // 
            AcceptButton = acceptButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            CancelButton = cancelButton;
            ClientSize = new Size(388, 307);
            Controls.Add(tableLayoutPanel);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "CompetitionRequiredDocEditForm";
            Text = "Документ на торги";
            requestChapterGroupBox.ResumeLayout(false);
            requestChapterGroupBox.PerformLayout();
            priorityGroupBox.ResumeLayout(false);
            priorityGroupBox.PerformLayout();
            ((ISupportInitialize)errorProvider).EndInit();
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            buttonsPanel.ResumeLayout(false);
            requirementsGroupBox.ResumeLayout(false);
            requirementsGroupBox.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region ControlsDeclaration

        /// <summary>
        /// The document being edited; it is set only by the public constructor.
        /// </summary>
        private RequiredDocument _document;

        private IContainer components;
        private ComboBox documentTypeComboBox;
        private Label documentTypeLable;
        private RadioButton firstChapterRadioButton;
        private GroupBox requestChapterGroupBox;
        private RadioButton secondChapterRadioButton;
        private GroupBox priorityGroupBox;
        private RadioButton priority02RadioButton;
        private RadioButton priority01RadioButton;
        private Button cancelButton;
        private Button acceptButton;
        private ErrorProvider errorProvider;
        private TableLayoutPanel tableLayoutPanel;
        private Panel buttonsPanel;
        private GroupBox requirementsGroupBox;
        private TextBox substantiationRequirementsTextBox;
        
        #endregion
    }
}
