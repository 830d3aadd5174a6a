/*
 * A modal dialog that edits the type, name and local file of one customer document object passed
 * in by the caller, writing the choices back onto that same object. The constructor binds a types
 * table to the combo box and either shows an existing document with its file choice locked or
 * generates a name for a new one. The type handler keeps DocType and the generated name in step
 * with the selection. OK checks the type and file, copies name and path onto the object, and
 * closes the dialog.
 */
namespace Velvotra.Common
{
    using System;
    using System.Data;
    using System.Windows.Forms;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;

    using Velvotra.CustomerDocuments;
    
    /// <summary>
    /// Edits docInfo in place. A non-empty DocumentName marks an existing document: its type and
    /// name are shown and the file choice is locked. Otherwise a name is generated from the first
    /// type.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class CustomerDocParamsForm : Form
    {
        /// <summary>
        /// The caller's own object, written directly with no copy kept.
        /// </summary>
        private readonly CustomerDocumentInfo _docInfo;

        private System.ComponentModel.IContainer components = null;
        private Label typeDocLabel;
        public ComboBox custDocTypeComboBox;
        private Button selectDocButton;
        public TextBox custDocPathTextBox;
        public TextBox custDocNameTextBox;
        private Label docBodyLabel;
        private Label nameDocLabel;
        private Button cancelButton;
        private Button okButton;
        private OpenFileDialog openFileDialog;

        /// <summary>
        /// This leaves _docInfo null, and the handlers read it, so the form is set up through the
        /// two-argument constructor.
        /// </summary>
        public CustomerDocParamsForm()
        {
            InitializeComponent();
        }

        public CustomerDocParamsForm(DataTable docTypes, CustomerDocumentInfo docInfo)
            : this()
        {
            _docInfo = docInfo;
            // Binding a non-empty table selects its first row, which is the initial type used
            // below. With an empty table SelectedIndex stays -1.
            custDocTypeComboBox.DataSource = docTypes;
            custDocTypeComboBox.ValueMember = "CustomerDocType_Id";
            custDocTypeComboBox.DisplayMember = "TypeName";

            if (!String.IsNullOrEmpty(_docInfo.DocumentName))
            {
                custDocTypeComboBox.SelectedValue = _docInfo.DocType;
                custDocNameTextBox.Text = _docInfo.DocumentName;
                // OK reads selectDocButton.Enabled to skip the file checks and to keep the stored
                // FileName and TempFilePath.
                custDocPathTextBox.Enabled = false;
                selectDocButton.Enabled = false;
            }
            else
            {
                // Fills in the generated name for the initial type before the handler is attached
                // below.
                custDocTypeComboBox_SelectedIndexChanged(null, null);
            }

            // Attached last, so setting SelectedValue above does not replace a stored name with a
            // generated one.
            custDocTypeComboBox.SelectedIndexChanged += custDocTypeComboBox_SelectedIndexChanged;
        }
        
        private void selectDocButton_Click(object sender, EventArgs e)
        {
            // If the dialog is cancelled, the previous path text stays.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                custDocPathTextBox.Text = openFileDialog.FileName;
            }
        }

        private void custDocTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // -1 when nothing is selected, for example with an empty types table. DocType and the
            // name are then left unchanged.
            if (custDocTypeComboBox.SelectedIndex == -1)
            {
                return;
            }
            // Unboxing needs CustomerDocType_Id to hold Int32 values. DocType stays changed even
            // if the dialog is later cancelled.
            _docInfo.DocType = (int)custDocTypeComboBox.SelectedValue;

            // For CustID 15 and type name "T" the name becomes "15--T"; without a CustID it is
            // "--T".
            custDocNameTextBox.Text = String.Format("{0}--{1}", 
                                                        _docInfo.CustID.HasValue ? _docInfo.CustID.ToString() : String.Empty,
                                                        ((DataRowView)custDocTypeComboBox.SelectedItem)["TypeName"].ToString());
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (custDocTypeComboBox.SelectedItem == null)
            {
                MessageBox.Show(this, "Не выбран тип документации!");
                return;
            }
            // Trim makes a path of only spaces count as empty.
            if (custDocPathTextBox.Text.Trim() == String.Empty
                && _docInfo.DocumentState == "NEW"
                && selectDocButton.Enabled)
            {
                MessageBox.Show(this, "Не выбран файл документации!"); 
                return;
            }

            // Only new documents need a local file. Existing ones keep the file already on the
            // server, and their path box stays disabled.
            if (_docInfo.DocumentState == "NEW"
                && selectDocButton.Enabled
                && !File.Exists(custDocPathTextBox.Text.Trim()))
            {
                MessageBox.Show(this, "Указан несуществующий путь до файла!"); 
                return;
            }

            // The name is stored as typed, without trimming.
            _docInfo.DocumentName = custDocNameTextBox.Text;
            if (selectDocButton.Enabled)
            {
                // For C:\docs\a.pdf, FileName becomes a.pdf and TempFilePath keeps the full path
                // that the documents form later uploads.
                _docInfo.FileName = Path.GetFileName(custDocPathTextBox.Text);
                _docInfo.TempFilePath = custDocPathTextBox.Text;
            }
            // A new document has no DateCreate until the caller sets it after OK, so only
            // documents that already have one are marked UPDATED here.
            if (_docInfo.DateCreate.HasValue)
            {
                _docInfo.DocumentState = "UPDATED";
            }

            // Closes the modal dialog. Every failed check returns before this, so the dialog stays
            // open.
            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// okButton has no DialogResult of its own, so only okButton_Click closes the dialog with
        /// OK. cancelButton closes it with Cancel without running any handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.typeDocLabel = new System.Windows.Forms.Label();
            this.custDocTypeComboBox = new System.Windows.Forms.ComboBox();
            this.selectDocButton = new System.Windows.Forms.Button();
            this.custDocPathTextBox = new System.Windows.Forms.TextBox();
            this.custDocNameTextBox = new System.Windows.Forms.TextBox();
            this.docBodyLabel = new System.Windows.Forms.Label();
            this.nameDocLabel = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // typeDocLabel
            // 
            this.typeDocLabel.Location = new System.Drawing.Point(5, 15);
            this.typeDocLabel.Name = "typeDocLabel";
            this.typeDocLabel.Size = new System.Drawing.Size(100, 23);
            this.typeDocLabel.TabIndex = 47;
            this.typeDocLabel.Text = "Тип документа:";
            // 
            // custDocTypeComboBox
            // 
            this.custDocTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.custDocTypeComboBox.Location = new System.Drawing.Point(111, 12);
            this.custDocTypeComboBox.Name = "custDocTypeComboBox";
            this.custDocTypeComboBox.Size = new System.Drawing.Size(419, 21);
            this.custDocTypeComboBox.TabIndex = 41;
            // 
            // selectDocButton
            // 
            this.selectDocButton.Image = Properties.Resources.folderOpen_16x16;
            this.selectDocButton.Location = new System.Drawing.Point(494, 74);
            this.selectDocButton.Name = "selectDocButton";
            this.selectDocButton.Size = new System.Drawing.Size(36, 23);
            this.selectDocButton.TabIndex = 44;
            this.selectDocButton.Click += new System.EventHandler(this.selectDocButton_Click);
            // 
            // custDocPathTextBox
            // 
            this.custDocPathTextBox.Location = new System.Drawing.Point(111, 76);
            this.custDocPathTextBox.MaxLength = 1000;
            this.custDocPathTextBox.Name = "custDocPathTextBox";
            this.custDocPathTextBox.Size = new System.Drawing.Size(377, 20);
            this.custDocPathTextBox.TabIndex = 43;
            // 
            // custDocNameTextBox
            // 
            this.custDocNameTextBox.Location = new System.Drawing.Point(111, 44);
            this.custDocNameTextBox.MaxLength = 100;
            this.custDocNameTextBox.Name = "custDocNameTextBox";
            this.custDocNameTextBox.Size = new System.Drawing.Size(419, 20);
            this.custDocNameTextBox.TabIndex = 42;
            // 
            // docBodyLabel
            // 
            this.docBodyLabel.Location = new System.Drawing.Point(5, 79);
            this.docBodyLabel.Name = "docBodyLabel";
            this.docBodyLabel.Size = new System.Drawing.Size(100, 23);
            this.docBodyLabel.TabIndex = 46;
            this.docBodyLabel.Text = "Документ:";
            // 
            // nameDocLabel
            // 
            this.nameDocLabel.Location = new System.Drawing.Point(5, 47);
            this.nameDocLabel.Name = "nameDocLabel";
            this.nameDocLabel.Size = new System.Drawing.Size(100, 23);
            this.nameDocLabel.TabIndex = 45;
            this.nameDocLabel.Text = "Название:";
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(455, 106);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 49;
            this.cancelButton.Text = "Отмена";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(374, 106);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 48;
            this.okButton.Text = "ОК";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // CustomerDocParamsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(542, 141);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.typeDocLabel);
            this.Controls.Add(this.custDocTypeComboBox);
            this.Controls.Add(this.selectDocButton);
            this.Controls.Add(this.custDocPathTextBox);
            this.Controls.Add(this.custDocNameTextBox);
            this.Controls.Add(this.docBodyLabel);
            this.Controls.Add(this.nameDocLabel);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(550, 168);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(550, 168);
            this.Name = "CustomerDocParamsForm";
            this.Text = "Параметры документа";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
