/*
 * This dialog edits one competition document's type, name and dates, and for a new document the
 * attached file. The constructor copies the document into the controls in FillForm.
 * SetAvailability then enables controls by permission and state, and SetVisiblity hides the
 * optional date fields according to parameters. On OK, bOK_Click runs its checks and then calls
 * SaveData. SaveData writes the control values back into the same document object, reads the
 * chosen file's bytes and, for .rtf or .doc files, collects bookmark names through Word
 * automation. Cancel never calls SaveData, so the document object keeps its values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velvotra.CompetitionDocuments;
using Velvotra.Security;
using System.IO;
using Microsoft.Office.Interop.Word;
using System.Reflection;
using Velvotra.Common;
using Velvotra.Controls;
using System.Collections.Generic;

namespace Velvotra.Client.Operator
{
	public class WordDocForm: Form
	{
        /// <summary>
        /// The caller's document object. SaveData writes every edit directly into it, so the caller
        /// sees the changes through its own reference.
        /// </summary>
        private CompetitionDocumentInfo _document;
        /// <summary>
        /// The combo's data source. Items must expose ID and Name, and SaveData casts the selected
        /// ID to int.
        /// </summary>
        private IEnumerable<CompetitionDocumentTypeInfo> _types;
		/// <summary>
		/// The shown code only checks this for null, in SetVisiblity.
		/// </summary>
		private SettingsInfo _settings;

        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private TextBox tbDocName;
        private TextBox tbDocPath;
        private Button bSelectDoc;
        private ComboBox cbCompetition_DocType;
        private Button bOK;
        private Button bCancel;
        private OpenFileDialog dOpenFile;
        private Label labelPlannedPublicDate;
        private Label label7;
        private NullableDatePicker tstampDatePicker;
        private NullableDatePicker publicDatePicker;
        private NullableDatePicker plannedDatePicker;
        private NullableDatePicker SentToMediaDatePicker;
        private Label labelSentToMedia;
        private Panel panelDates;
        private Label labelInfo;
        
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// The public constructor chains here through this(), so every control exists before
        /// FillForm and the other setup calls touch it.
        /// </summary>
        protected WordDocForm()
		{
			InitializeComponent();
		}

        public WordDocForm(CompetitionDocumentInfo document, IEnumerable<CompetitionDocumentTypeInfo> types, SettingsInfo settings):
            this()
        {
            _document = document;
            _types = types;
			_settings = settings;

            // Order matters here. FillForm's combo selection can rewrite the name for a NEW
            // document. SetAvailability reads DatePublic from the document, not from the picker.
            FillForm();
            SetAvailability();
			SetVisiblity();
        }

		protected override void Dispose (bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }

		private void SetVisiblity()
		{
			// With no settings, both optional date fields stay visible. The flags themselves come
			// from Common.Parameters.
			if (_settings == null)
				return;

			bool visibility = true;
			bool visibilitySentToMediaDate = true;
			// The two initial true values above are always overwritten by these parameter lookups.
			visibilitySentToMediaDate = Velvotra.Common.Parameters.Instance["UseSentToMediaDate"];
			visibility = Velvotra.Common.Parameters.Instance["UsePlannedPublicDate"];
			labelPlannedPublicDate.Visible = plannedDatePicker.Visible = visibility;
			labelSentToMedia.Visible = SentToMediaDatePicker.Visible = visibilitySentToMediaDate;

			// The form shrinks only when both optional dates are hidden, by label plus picker
			// height: 32 + 20 = 52 px.
			if (!visibility && !visibilitySentToMediaDate)
			{
				panelDates.Height -= (labelPlannedPublicDate.Height + plannedDatePicker.Height);
				Height -= (labelPlannedPublicDate.Height + plannedDatePicker.Height);
			}
		}

		/// <summary>
		/// Depth-first search. An empty value counts as not found, so the search continues to later
		/// children.
		/// </summary>
		private string GetSettingValue(SettingsInfo settings, string Field)
		{
			if (settings.Field == Field)
				return settings.Value;
			string retVal = string.Empty;
			foreach (SettingsInfo mnu in settings.Childs)
			{
				retVal = GetSettingValue(mnu, Field);
				if (retVal != string.Empty)
					return retVal;
			}
			return retVal;
		}
		
		private void FillForm()
		{
            tbDocName.Text = _document.DocumentName;
            tstampDatePicker.Value = _document.DateAttachment;
            publicDatePicker.Value = _document.DatePublic;
            plannedDatePicker.Value = _document.PlannedDatePublic;
			SentToMediaDatePicker.Value = _document.SentToMediaDate;

			cbCompetition_DocType.DataSource =  _types;
			cbCompetition_DocType.ValueMember = "ID";
			cbCompetition_DocType.DisplayMember = "Name";
			// When this changes the selection, cbCompetition_DocType_SelectedIndexChanged runs,
			// and for a NEW document it replaces the name set above with the type's name.
			cbCompetition_DocType.SelectedValue = _document.Type;

            // This red note matches SetAvailability, which disables both date pickers when
            // DatePublic has no value.
            if (!_document.DatePublic.HasValue)
            {
                labelInfo.Text = "Даты размещения и создания можно менять только для размещённых документов!";
            }
        }

		/// <summary>
		/// Dates can be edited only for a published document (DatePublic set) and with the matching
		/// permission. A file can be chosen only for a NEW document with Pattern == -1.
		/// </summary>
		private void SetAvailability()
		{
			publicDatePicker.Enabled = PermissionSet.LocalPermissions["WordDoc", "ChangePublicDate"] && _document.DatePublic != null;
			tstampDatePicker.Enabled = PermissionSet.LocalPermissions["WordDoc", "ChangeTSDate"] && _document.DatePublic != null;
            // The path box and the Select button share one flag, so both are enabled together or
            // disabled together.
            tbDocPath.Enabled = bSelectDoc.Enabled = _document.DocumentState == "NEW" && _document.Pattern == -1;
        }

		/// <summary>
		/// The fields are copied into _document before the file is read, so they keep the edited
		/// values even when this returns false.
		/// </summary>
		private bool SaveData()
		{
            _document.DocumentName = tbDocName.Text;
            _document.DateAttachment = tstampDatePicker.Value;
            _document.DatePublic = publicDatePicker.Value;
            _document.PlannedDatePublic = plannedDatePicker.Value;
			_document.SentToMediaDate = SentToMediaDatePicker.Value;

            // Only the file name is kept, not the directory.
            _document.FileName = tbDocPath.Text.Trim() != string.Empty ? Path.GetFileName(tbDocPath.Text): string.Empty;

			if (tbDocPath.Text.Trim()!=string.Empty)
			{
				if (!TryReadDocumentFileBody())
				{
					return false;
				}
                // Any chosen file replaces Bookmarks. A file that is not .rtf or .doc replaces
                // them with an empty string.
                _document.Bookmarks = CreateDocFields(tbDocPath.Text);
			}

            // bOK_Click has already ensured that a type is selected.
            _document.Type = (int)cbCompetition_DocType.SelectedValue;
			return true;
		}

		/// <summary>
		/// Loops until the file is read or the user cancels. Only an IOException, such as a file
		/// locked by another program, offers Retry; other exceptions propagate.
		/// </summary>
		private bool TryReadDocumentFileBody()
		{
			bool retry = false;
			// The loop ends only when retry becomes true after a successful read, or when the user
			// picks Cancel.
			while (!retry)
			{
				try
                {
                    // FileNotFoundException and DirectoryNotFoundException derive from
                    // IOException. A path that does not exist therefore also shows the
                    // Retry/Cancel box instead of propagating.
                    _document.Body = CreateDocData(tbDocPath.Text);
                    retry = true;
				}
				catch (IOException)
				{
					DialogResult r = MessageBox.Show(this, "Не удалось получить доступ к файлу. Возможно он используется другой программой.", "Ошибка доступа к файлу", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
					if (r == DialogResult.Cancel)
						return false;
				}
			}
			return true;
		}

        /// <summary>
        /// Opens the file read-only and sizes the buffer to the file's length. The whole content
        /// becomes the document Body.
        /// </summary>
        private byte[] CreateDocData(string doc)
        {
            byte[] buffer;
            using (FileStream fs = new FileStream(doc, FileMode.Open, FileAccess.Read))
            {
                long nlength = fs.Length;
                int count = (int)nlength;
                buffer = new byte[nlength];
                fs.Read(buffer, 0, count);
            }
            return buffer;
        }

		/// <summary>
		/// Returns the Word bookmark names, each followed by "\n" (for example "A\nB\n"). It
		/// returns empty for any extension other than lower-case ".rtf" or ".doc", or when Word
		/// cannot be started.
		/// </summary>
		private string CreateDocFields(string doc)
		{
			if (Path.GetExtension(doc) != ".rtf" && Path.GetExtension(doc) != ".doc")
				return string.Empty;
			Microsoft.Office.Interop.Word.Application wordApp=null;
			Microsoft.Office.Interop.Word.Document rd = null;
			object missing = Missing.Value;
			string fields = string.Empty;
			try
			{
				// Creating the Application object starts a Word COM instance. If that fails, the
				// error box is shown and no bookmarks are collected.
				wordApp = new Microsoft.Office.Interop.Word.Application();
			}
			catch (Exception ex)
			{
				ErrorMessageBox.Show(this, "Не удалось обработать данные о закладках в документе. Возможно, у вас не установлен Microsoft Office.",
					"Ошибка обработки закладок документа",ex.ToString());
				return string.Empty;
			}
			Microsoft.Office.Interop.Word.Documents docs = wordApp.Documents;
			object Filename = doc;
			object Format;
			if (Path.GetExtension(doc) == ".rtf")
				Format = WdOpenFormat.wdOpenFormatRTF;
			else
				if (Path.GetExtension(doc) == ".doc")
					Format = WdOpenFormat.wdOpenFormatDocument;
				else
				{
					MessageBox.Show("Неизвестный формат. Сохраните документ в формате .doc или .rtf");
					rd = null;
					wordApp=null;
					return string.Empty;
				}
			// Only the file name and the format are passed. Every other argument is Missing, so
			// Word uses its defaults.
			rd = docs.Open2000(ref Filename, ref missing, ref missing, ref missing,
				ref missing, ref missing, ref missing, ref missing, 
				ref missing, ref Format, ref missing, ref missing);
			// Every name is followed by "\n", including the last. A document with no bookmarks
			// yields an empty string.
			foreach (Microsoft.Office.Interop.Word.Bookmark bm in rd.Bookmarks)
				fields += bm.Name + "\n";
			object o = WdSaveOptions.wdDoNotSaveChanges;
			// Marking the document saved, together with wdDoNotSaveChanges, keeps Word from
			// prompting on quit. Word is quit only when this is its only open document, so other
			// open documents stay open.
			rd.Saved = true;
			// The count is taken on the same Word instance that opened the document, after the
			// open.
			if (wordApp.Documents.Count == 1)
				wordApp.Quit(ref o,ref missing, ref missing);
			rd = null;
			wordApp= null;
			return fields;
		}

        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            tbDocName = new TextBox();
            label1 = new Label();
            tbDocPath = new TextBox();
            label2 = new Label();
            label3 = new Label();
            label4 = new Label();
            bOK = new Button();
            bCancel = new Button();
            bSelectDoc = new Button();
            cbCompetition_DocType = new ComboBox();
            label5 = new Label();
            dOpenFile = new OpenFileDialog();
            labelPlannedPublicDate = new Label();
            label7 = new Label();
            tstampDatePicker = new NullableDatePicker();
            publicDatePicker = new NullableDatePicker();
            plannedDatePicker = new NullableDatePicker();
			this.SentToMediaDatePicker = new Velvotra.Controls.NullableDatePicker();
			this.labelSentToMedia = new System.Windows.Forms.Label();
			this.panelDates = new System.Windows.Forms.Panel();
			this.labelInfo = new System.Windows.Forms.Label();
			this.panelDates.SuspendLayout();
			this.SuspendLayout();
            // 
            // tbDocName
            // 
            tbDocName.Location = new System.Drawing.Point(120, 48);
            tbDocName.Name = "tbDocName";
            tbDocName.Size = new System.Drawing.Size(392, 20);
            tbDocName.TabIndex = 1;
            // 
            // label1
            // 
            label1.Location = new System.Drawing.Point(8, 48);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(100, 23);
            label1.TabIndex = 1;
            label1.Text = "Название";
            // 
            // tbDocPath
            // 
            tbDocPath.Location = new System.Drawing.Point(120, 88);
            tbDocPath.Name = "tbDocPath";
            tbDocPath.Size = new System.Drawing.Size(312, 20);
            tbDocPath.TabIndex = 2;
            // 
            // label2
            // 
            label2.Location = new System.Drawing.Point(8, 88);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(100, 23);
            label2.TabIndex = 3;
            label2.Text = "Документ";
            // 
            // label3
            // 
            label3.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            label3.Location = new System.Drawing.Point(15, 68);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(120, 15);
            label3.TabIndex = 5;
            label3.Text = "Дата создания";
            // 
            // label4
            // 
            label4.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            label4.Location = new System.Drawing.Point(187, 68);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(120, 16);
            label4.TabIndex = 8;
            label4.Text = "Дата размещения";
            // 
            // bOK
            // 
            bOK.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            bOK.DialogResult = DialogResult.OK;
            bOK.Location = new System.Drawing.Point(349, 247);
            bOK.Name = "bOK";
            bOK.Size = new System.Drawing.Size(75, 23);
            bOK.TabIndex = 5;
            bOK.Text = "ОК";
            bOK.Click += new System.EventHandler(bOK_Click);
            // 
            // bCancel
            // 
            bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            bCancel.DialogResult = DialogResult.Cancel;
            bCancel.Location = new System.Drawing.Point(437, 247);
            bCancel.Name = "bCancel";
            bCancel.Size = new System.Drawing.Size(75, 23);
            bCancel.TabIndex = 6;
            bCancel.Text = "Отмена";
            // 
            // bSelectDoc
            // 
            bSelectDoc.Location = new System.Drawing.Point(433, 87);
            bSelectDoc.Name = "bSelectDoc";
            bSelectDoc.Size = new System.Drawing.Size(75, 23);
            bSelectDoc.TabIndex = 3;
            bSelectDoc.Text = "Выбрать";
            bSelectDoc.Click += new System.EventHandler(bSelectDoc_Click);
            // 
            // cbCompetition_DocType
            // 
            cbCompetition_DocType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbCompetition_DocType.Location = new System.Drawing.Point(120, 16);
            cbCompetition_DocType.Name = "cbCompetition_DocType";
            cbCompetition_DocType.Size = new System.Drawing.Size(392, 21);
            cbCompetition_DocType.TabIndex = 0;
            cbCompetition_DocType.SelectedIndexChanged += new System.EventHandler(cbCompetition_DocType_SelectedIndexChanged);
            // 
            // label5
            // 
            label5.Location = new System.Drawing.Point(8, 16);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(100, 23);
            label5.TabIndex = 15;
            label5.Text = "Тип документа";
            // 
            // labelPlannedPublicDate
            // 
            labelPlannedPublicDate.Location = new System.Drawing.Point(11, 7);
            labelPlannedPublicDate.Name = "labelPlannedPublicDate";
            labelPlannedPublicDate.Size = new System.Drawing.Size(120, 32);
            labelPlannedPublicDate.TabIndex = 8;
            labelPlannedPublicDate.Text = "Планируемая дата размещения";
            // 
            // label7
            // 
            label7.Dock = DockStyle.Right;
            label7.Location = new System.Drawing.Point(348, 0);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(173, 118);
            label7.TabIndex = 16;
            label7.Text = "Блокировка:";
            // 
            // tstampDatePicker
            // 
            tstampDatePicker.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            tstampDatePicker.BorderStyle = BorderStyle.Fixed3D;
            tstampDatePicker.Format = "G";
            tstampDatePicker.Location = new System.Drawing.Point(11, 86);
            tstampDatePicker.Name = "tstampDatePicker";
            tstampDatePicker.Padding = new Padding(3);
            tstampDatePicker.ReadOnly = false;
            tstampDatePicker.Size = new System.Drawing.Size(151, 20);
            tstampDatePicker.TabIndex = 2;
            // 
            // publicDatePicker
            // 
            publicDatePicker.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            publicDatePicker.BorderStyle = BorderStyle.Fixed3D;
            publicDatePicker.Format = "G";
            publicDatePicker.Location = new System.Drawing.Point(186, 85);
            publicDatePicker.Name = "publicDatePicker";
            publicDatePicker.Padding = new Padding(3);
            publicDatePicker.ReadOnly = false;
            publicDatePicker.Size = new System.Drawing.Size(146, 21);
            publicDatePicker.TabIndex = 3;
            // 
            // plannedDatePicker
            // 
            plannedDatePicker.BorderStyle = BorderStyle.Fixed3D;
            plannedDatePicker.Format = "G";
            plannedDatePicker.Location = new System.Drawing.Point(11, 40);
            plannedDatePicker.Name = "plannedDatePicker";
            plannedDatePicker.Padding = new Padding(3);
            plannedDatePicker.ReadOnly = false;
            plannedDatePicker.Size = new System.Drawing.Size(151, 20);
            plannedDatePicker.TabIndex = 0;
			// 
			// SentToMediaDatePicker
			// 
			this.SentToMediaDatePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.SentToMediaDatePicker.Format = "G";
			this.SentToMediaDatePicker.Location = new System.Drawing.Point(186, 38);
			this.SentToMediaDatePicker.Name = "SentToMediaDatePicker";
			this.SentToMediaDatePicker.Padding = new System.Windows.Forms.Padding(3);
			this.SentToMediaDatePicker.ReadOnly = false;
			this.SentToMediaDatePicker.Size = new System.Drawing.Size(146, 20);
			this.SentToMediaDatePicker.TabIndex = 1;
			// 
			// labelSentToMedia
			// 
			this.labelSentToMedia.Location = new System.Drawing.Point(183, 12);
			this.labelSentToMedia.Name = "labelSentToMedia";
			this.labelSentToMedia.Size = new System.Drawing.Size(120, 23);
			this.labelSentToMedia.TabIndex = 20;
			this.labelSentToMedia.Text = "Дата отправки в СМИ";
			// 
			// panelDates
			// 
			this.panelDates.AutoSize = true;
			this.panelDates.Controls.Add(this.publicDatePicker);
			this.panelDates.Controls.Add(this.label4);
			this.panelDates.Controls.Add(this.label3);
			this.panelDates.Controls.Add(this.tstampDatePicker);
			this.panelDates.Controls.Add(this.SentToMediaDatePicker);
			this.panelDates.Controls.Add(this.label7);
			this.panelDates.Controls.Add(this.labelSentToMedia);
			this.panelDates.Controls.Add(this.plannedDatePicker);
			this.panelDates.Controls.Add(this.labelPlannedPublicDate);
			this.panelDates.Location = new System.Drawing.Point(1, 116);
			this.panelDates.Name = "panelDates";
			this.panelDates.Size = new System.Drawing.Size(521, 118);
			this.panelDates.TabIndex = 4;
			// 
			// labelInfo
			// 
			this.labelInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.labelInfo.ForeColor = System.Drawing.Color.Red;
			this.labelInfo.Location = new System.Drawing.Point(19, 237);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(319, 42);
			this.labelInfo.TabIndex = 23;
			// 
			// WordDocForm
			// 
			AutoScaleBaseSize = new Size(5, 13);
			ClientSize = new Size(520, 282);
			Controls.Add(this.labelInfo);
			Controls.Add(this.panelDates);
			Controls.Add(label5);
			Controls.Add(cbCompetition_DocType);
			Controls.Add(bSelectDoc);
			Controls.Add(bCancel);
			Controls.Add(bOK);
			Controls.Add(tbDocPath);
			Controls.Add(tbDocName);
			Controls.Add(label2);
			Controls.Add(label1);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "WordDocForm";
			ShowInTaskbar = false;
			Text = "Параметры документа";
			Load += new System.EventHandler(WordDocForm_Load);
			this.panelDates.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
        }
		#endregion

        private void cbCompetition_DocType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null when the list is empty or nothing is selected yet. In that case
            // the name is left as it is.
            if (((CompetitionDocumentTypeInfo)cbCompetition_DocType.SelectedItem) == null)
                return;

            // Only NEW documents take the type's name as their name. Existing documents keep the
            // name loaded by FillForm.
            if (_document.DocumentState == "NEW")
            {
                CompetitionDocumentTypeInfo type = (CompetitionDocumentTypeInfo)cbCompetition_DocType.SelectedItem;
                tbDocName.Text = type.Name;
            }
        }

		private void bSelectDoc_Click(object sender, EventArgs e)
		{
			// Only OK replaces the path. Cancelling the file dialog keeps whatever text was
			// already there.
			if (dOpenFile.ShowDialog() == DialogResult.OK)
			{
				tbDocPath.Text = dOpenFile.FileName;
			}

		}

		/// <summary>
		/// Each failed check sets DialogResult to None, because bOK carries DialogResult.OK and
		/// would otherwise close the dialog. The checks run in this order, and SaveData runs only
		/// after all of them pass.
		/// </summary>
		private void bOK_Click(object sender, EventArgs e)
		{
            if (cbCompetition_DocType.SelectedItem == null)
            {
                MessageBox.Show(this, "Не выбран тип документации!");
                DialogResult = DialogResult.None;
                return;
            }
			// A file is required only for a NEW document with Pattern == -1. For any other
			// document, an empty or missing path is accepted here.
			if (tbDocPath.Text.Trim() == string.Empty || !File.Exists(tbDocPath.Text.Trim()))
            {
				// The condition mirrors SetAvailability. Where the file controls are enabled, a
				// file is mandatory.
				if (_document.Pattern == -1 && _document.DocumentState == "NEW")
                {
					MessageBox.Show(this, "Не выбран файл документации!");
                    DialogResult = DialogResult.None;
                    return;
                }
			}
			

			// The planned date is required only when it is empty, the user lacks the
			// SetNullPlannedDatePublic permission, and UsePlannedPublicDate is on. That parameter
			// is the same one that shows the picker in SetVisiblity.
			if (plannedDatePicker.Value == null && !PermissionSet.LocalPermissions["WordDoc", "SetNullPlannedDatePublic"])
				if (Velvotra.Common.Parameters.Instance["UsePlannedPublicDate"])
				{
					MessageBox.Show(this, "Не заполнена планируемая дата публикации!", "Документ");
					DialogResult = DialogResult.None;
					return;
				}

			// The as-cast yields null if the selected item is not a CompetitionDocumentTypeInfo,
			// instead of throwing like a direct cast.
			var type = cbCompetition_DocType.SelectedItem as CompetitionDocumentTypeInfo;
            if (type == null)
            {
                MessageBox.Show(this, "Невозможно найти тип документации!", "Документ");
                DialogResult = DialogResult.None;
                return;
            }

			// The sent-to-media date is required only when the parameter is on, the user lacks the
			// null permission, and the type code is 1, 2, 3 or 10.
			if (SentToMediaDatePicker.Value == null && !PermissionSet.LocalPermissions["WordDoc", "SetNullSentToMediaDate"])
				if (Velvotra.Common.Parameters.Instance["UseSentToMediaDate"])
					if (type.Type == 1 || type.Type == 2 || type.Type == 3 || type.Type == 10)
					{
						MessageBox.Show(this, "Не заполнена дата отправки в СМИ!", "Документ");
						DialogResult = DialogResult.None;
						return;
					}

			// SaveData returns false only when the user cancels the file read. The dialog then
			// stays open, but the copied fields remain in the document.
			if (!SaveData())
			{
				DialogResult = DialogResult.None;
			}
		}

		private void WordDocForm_Load(object sender, EventArgs e)
		{

		}
	}
}
