/*
 * Collects and checks the settings of a competition document in a modal dialog: its type, name,
 * dates and where its content comes from. The content can come from a local file, from a template
 * or report chosen in ChooseTemplateForm, or from an order document chosen in ChooseOrderDocForm.
 * A constructor stores the context and calls UpdateFormData, which fills the controls from the
 * CompetitionDocumentInfo and then sets which controls are enabled and visible. The source combo
 * box, keyed 0, 1 and 2 through _sourceTypeMap, decides which branch the select button, the OK
 * checks and SaveNewDoc take. On OK the choices are written back into the same document object,
 * bookmark names are read through Word for Word or RTF files, and the dialog returns
 * DialogResult.OK.
 */
namespace Velvotra.Common.CompetitionDocuments
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	using Microsoft.Office.Interop.Word;

	using Velvotra.CompetitionDocuments;
	using Velvotra.Config;
	using Velvotra.Controls;
	using Velvotra.Messages.Entities;
	using Velvotra.Security;

	public class CompDocParamsForm : Form
	{
		#region Поля

		/// <summary>
		/// The document being edited; SaveNewDoc writes the form's values into this same instance,
		/// so callers read the result from the Document property.
		/// </summary>
		private CompetitionDocumentInfo _document;
		private string _compCode;
		private int _compId;
		/// <summary>
		/// Only passed on to ChooseTemplateForm; the constructor that edits an existing document
		/// leaves it at zero.
		/// </summary>
		private int _compType;
		private List<CompetitionDocumentTypeInfo> _types;
		private ShortOrderDoc _orderDocInfo;
		private DocumentPatternInfo _documentPatternInfo;
		/// <summary>
		/// Set only when a report was picked in the template dialog; while it is not null, source 0
		/// takes the file from ReportFileName instead of the path text box.
		/// </summary>
		private ChooseTemplateForm.ReportSelectResult _selectedReportInfo;
		/// <summary>
		/// Cache of order documents, filled after the first ChooseOrderDocForm and passed back in
		/// on later openings.
		/// </summary>
		private List<ShortOrderDoc> _orderDocList;

		#endregion Поля

		#region Свойства

		public int CompId
		{
			get
			{
				return this._compId;
			}
			set
			{
				this._compId = value;
			}
		}

		public string CompCode
		{
			get
			{
				return this._compCode;
			}
			set
			{
				this._compCode = value;
			}
		}

		public List<CompetitionDocumentTypeInfo> Types
		{
			get
			{
				return this._types;
			}
			set
			{
				this._types = value;
			}
		}

		public CompetitionDocumentInfo Document
		{
			get
			{
				return this._document;
			}
			set
			{
				this._document = value;
			}
		}

		#endregion Свойства

		#region Конструкторы

		/// <summary>
		/// Used by both public constructors, so the controls and the help provider exist before any
		/// field is copied into them.
		/// </summary>
		protected CompDocParamsForm()
		{
			this.InitializeComponent();
			VelvotraHelpProvider.AddHelpProvider(this, "CompDocParamsForm");
		}

		public CompDocParamsForm(
			int compId,
			string compCode,
			int compType,
			List<CompetitionDocumentTypeInfo> types,
			List<DocumentPatternTypeInfo> patternTypeInfosList,
			List<DocumentPatternInfo> docPatternInfosList): this()
		{
			this._compCode = compCode;
			this._compId = compId;
			this._compType = compType;
			this._types = types;
			this._patternTypeInfosList = patternTypeInfosList;
			this._docPatternInfosList = docPatternInfosList;

			// A new document starts with state NEW and no type. FillForm then sees Type -1 and
			// picks the default source and type.
			if (this._document == null)
			{
				this._document = new CompetitionDocumentInfo
				{
					CompId = this._compId,
					Status = "NEW",
					DocumentState = "NEW"
				};
			}

			// Runs last because FillForm reads _document and the lists stored above.
			this.UpdateFormData();
		}

		/// <summary>
		/// Opens an existing document for editing; the template lists stay empty, and _compType
		/// stays zero.
		/// </summary>
		public CompDocParamsForm(int compId, string compCode, CompetitionDocumentInfo document, List<CompetitionDocumentTypeInfo> types): this()
		{
			this._compCode = compCode;
			this._compId = compId;
			this._types = types;
			this._document = document;

			UpdateFormData();
		}

		#endregion Конструкторы

		#region Методы

		private void SourceDocComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			// When the data source is replaced, the box can be empty, and the cast below would
			// fail on a null SelectedItem.
			if (this.sourceDocComboBox.Items.Count == 0)
				return;

			// Items are KeyValuePair entries because the box is bound to a BindingSource over
			// _sourceTypeMap.
			var selectedItem = (KeyValuePair<int, string>)this.sourceDocComboBox.SelectedItem;

			switch (selectedItem.Key)
			{
				case 0:
					this.docPathTextBox.Enabled = true;
					this.selectDocToolTip.Show("Выберите необходимый файл", this.selectDocButton, new System.Drawing.Point(-20, this.selectDocButton.Height));
					break;

				case 1:
					this.selectDocToolTip.Show("Выберите необходимый шаблон документа", this.selectDocButton, new System.Drawing.Point(-20, this.selectDocButton.Height));
					this.docPathTextBox.Enabled = false;
					break;

				case 2:
					this.selectDocToolTip.Show("Выберите необходимый для переноса документ из заявки", this.selectDocButton, new System.Drawing.Point(-20, this.selectDocButton.Height));
					this.docPathTextBox.Enabled = false;
					break;
			}

			// Any change of source clears the path, so text from one source never stays under
			// another.
			this.docPathTextBox.Text = string.Empty;
		}

		private void openFileDialog_FileOk(object sender, CancelEventArgs e)
		{
			// Only a file that exists on disk has its size checked; otherwise the dialog's own
			// handling applies.
			if (!File.Exists(this.openFileDialog.FileName))
				return;

			var fileInfo = new FileInfo(this.openFileDialog.FileName);
			long mbSize;
			// MaxSizeDocComp is read in megabytes. With the default 256, the limit is 256 * 1024 *
			// 1024 = 268,435,456 bytes, and a larger file keeps the dialog open.
			if (!long.TryParse(Parameters.Instance.GetValue("MaxSizeDocComp"), out mbSize))
				mbSize = 256; // Если параметр не найден, по умолчанию максимальный размер = 256 Мб
			if (fileInfo.Length > (mbSize * 1024 * 1024))
			{
				MessageBox.Show("Максимально допустимый размер файла не должен превышать " + mbSize + "Мб.");
				e.Cancel = true;
			}
		}

		private void SelectDocButtonClick(object sender, EventArgs e)
		{
			if (this.sourceDocComboBox.Items.Count == 0)
				return;

			var selectedItem = (KeyValuePair<int, string>)this.sourceDocComboBox.SelectedItem;

			switch (selectedItem.Key)
			{
				case 0:
					{
						if (this.openFileDialog.ShowDialog() == DialogResult.OK)
						{
							// A file picked by hand replaces any earlier report choice, so
							// SaveNewDoc uses this path.
							this._selectedReportInfo = null;
							this.docPathTextBox.Text = this.openFileDialog.FileName;
						}
						break;
					}
				case 1:
					{
						var form = new ChooseTemplateForm(this._patternTypeInfosList, this._docPatternInfosList, _compId, this._compType);
						if (form.ShowDialog() == DialogResult.OK)
						{
							this._selectedReportInfo = null;

							if (form.ReportSelected)
							{
								// The switch to source 0 comes first because
								// SourceDocComboBoxSelectedIndexChanged empties docPathTextBox;
								// the report caption is set afterwards so it is not cleared.
								this.sourceDocComboBox.SelectedIndex = 0;

								this._selectedReportInfo = form.ReportSelectedResult;
								this.docPathTextBox.Text = string.Format("создан из шаблона-отчета \"{0}\"", this._selectedReportInfo.ReportHumanableName);
							}
							else
							{
								this._documentPatternInfo = form.PatternInfo;
								this.docPathTextBox.Text = string.Format("создан из шаблона \"{0}\"", this._documentPatternInfo.Name);

								// The name is only filled in if empty, so a name the user typed is
								// kept.
								if (string.IsNullOrEmpty(this.docNameTextBox.Text))
									this.docNameTextBox.Text = this._documentPatternInfo.Name;
							}
						}
						break;
					}
				case 2:
					var orderDocForm = new ChooseOrderDocForm(this._compId, this._orderDocList);
					if (orderDocForm.ShowDialog() == DialogResult.OK)
					{
						this._orderDocInfo = orderDocForm.OrderDocInfo;
						this.docPathTextBox.Text = string.Format("\"{0}\" перенесен из заявки", this._orderDocInfo.Name);

						if (string.IsNullOrEmpty(this.docNameTextBox.Text))
						{
							this.docNameTextBox.Text = this._orderDocInfo.Name;
						}
					}

					// The list is cached whether or not the user confirmed, so later clicks skip
					// reloading it.
					if (this._orderDocList == null)
						this._orderDocList = orderDocForm.OrderDocList;

					break;
			}
		}

		private void CompDocTypeComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			var type = this.compDocTypeComboBox.SelectedItem as CompetitionDocumentTypeInfo;

			if (type == null)
				return;

			// Overwrites the name on every type change. With IncludeCompCodeInDocName set, type
			// "Notice" and code "A-1" give "Notice A-1".
			this.docNameTextBox.Text = Parameters.Instance["IncludeCompCodeInDocName"] ? string.Format("{0} {1}", type.Name, this._compCode) : type.Name;
		}
		
		/// <summary>
		/// Call order matters: FillForm sets values and data sources, then SetAvailability and
		/// SetVisiblity adjust the controls based on them.
		/// </summary>
		public void UpdateFormData()
		{
			this.FillForm();
			this.SetAvailability();
			this.SetVisiblity();
	    }

		private void FillForm()
		{
			// The data source is set to null first so that setting it again rebinds even when the
			// same list instance is passed.
			this.compDocTypeComboBox.DataSource = null;
			this.compDocTypeComboBox.DataSource = this._types;
			this.compDocTypeComboBox.ValueMember = "ID";
			this.compDocTypeComboBox.DisplayMember = "Name";
			this.compDocTypeComboBox.SelectedValue = this._document.Type;
			
			this.sourceDocComboBox.DataSource = new BindingSource(this._sourceTypeMap, null);
			this.sourceDocComboBox.ValueMember = "Key";
			this.sourceDocComboBox.DisplayMember = "Value";

			if (this._document != null)
			{
				// The source shown comes from the stored document: a template id selects 1,
				// otherwise an order document id selects 2, otherwise the file source 0.
				if (this._document.Pattern != -1)
					this.sourceDocComboBox.SelectedValue = 1;
				else if (this._document.OrderDocId != -1)
					this.sourceDocComboBox.SelectedValue = 2;
				else
					this.sourceDocComboBox.SelectedValue = 0;
			}

			// Type -1 marks a new document. It gets default choices: source 1, or 0 when
			// SystemUUID.IsDornenor is set, and the first type. Selecting the type fires
			// CompDocTypeComboBoxSelectedIndexChanged, which fills in the name.
			if (this._document.Type == -1)
			{
				if (this.sourceDocComboBox.Items.Count > 0)
				{
					this.sourceDocComboBox.SelectedValue = !SystemUUID.IsDornenor ? 1 : 0;
				}

				if (this.compDocTypeComboBox.Items.Count > 0)
				{
					this.compDocTypeComboBox.SelectedIndex = 0;
				}
			}

			// Runs after the type selection above, whose handler rewrites the name, so a stored
			// name replaces the generated one.
			if (this._document.DocumentName != "")
			{
				this.docNameTextBox.Text = this._document.DocumentName;
			}

			this.plannedDatePicker.Value = this._document.PlannedDatePublic;
			this.sentToMediaDatePicker.Value = this._document.SentToMediaDate;
			this.createDatePicker.Value = this._document.DateCreate;
			this.publicDatePicker.Value = this._document.DatePublic;
			this.docPathTextBox.Text = this._document.TempFilePath;

			// The warning only appears for documents that have no publication date, matching the
			// pickers disabled in SetAvailability.
			if (!this._document.DatePublic.HasValue)
				this.labelInfo.Text = "Даты размещения и создания можно менять только для размещённых документов!";
		}

		private void SetAvailability()
		{
			// Publication and creation dates are editable only with the matching WordDoc
			// permission and only once a publication date exists.
			this.publicDatePicker.Enabled = PermissionSet.LocalPermissions["WordDoc", "ChangePublicDate"] && this._document.DatePublic.HasValue;
			this.createDatePicker.Enabled = PermissionSet.LocalPermissions["WordDoc", "ChangeTSDate"] && this._document.DatePublic.HasValue;
			// The source can only be changed for a NEW document that is not yet linked to a
			// template or an order document.
			this.docPathTextBox.Enabled = this.selectDocButton.Enabled = this.sourceDocComboBox.Enabled = this._document.DocumentState == "NEW"
				&& this._document.Pattern == -1
				&& this._document.OrderDocId == -1;
		}

		private void SetVisiblity()
		{
			// Видимость и доступность элементов для контроля обязательных дат

			var showSentToMediaDate = Parameters.Instance["UseSentToMediaDate"];
			var showPlannedDate = Parameters.Instance["UsePlannedPublicDate"];

			this.plannedPublicDateLabel.Visible = this.plannedDatePicker.Visible = showPlannedDate;
			this.sentToMediaLabel.Visible = this.sentToMediaDatePicker.Visible = showSentToMediaDate;

			// Both hidden rows are stacked, so the panel and form shrink by one row. With the
			// designer heights of 32 and 20, that is 52 pixels.
			if (!showPlannedDate && !showSentToMediaDate)
			{
				this.panelDates.Height -= this.plannedPublicDateLabel.Height + this.plannedDatePicker.Height;
				this.Height -= this.plannedPublicDateLabel.Height + this.plannedDatePicker.Height;
			}
		}

		/// <summary>
		/// Returns the document's bookmark names, each followed by "\n", or an empty string for
		/// other extensions or when Word cannot be started. The extension is compared exactly as
		/// returned, so ".DOCX" also gives an empty string.
		/// </summary>
		private string CreateDocFields(string doc)
		{
			var ext = Path.GetExtension(doc);

			if (ext == ".rtf"
				|| ext == ".doc"
				|| ext == ".docx")
			{
				object missing = Missing.Value;
				var allBookmarkStr = string.Empty;
				Microsoft.Office.Interop.Word.Application wordApp;

				try
				{
					var wordGuid = new Guid("000209FF-0000-0000-C000-000000000046");
					// Creates the COM object for this CLSID and casts it to the Word Application
					// interface; failure is caught below and reported to the user.
					wordApp = (Microsoft.Office.Interop.Word.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(wordGuid));
				}
				catch (Exception ex)
				{
					ErrorMessageBox.Show(
						this,
						"Не удалось обработать данные о закладках в документе. Возможно, у вас не установлен Microsoft Office.",
						"Ошибка обработки закладок документа",
						ex.ToString());
					return string.Empty;
				}
				
				var docs = wordApp.Documents;
				Microsoft.Office.Interop.Word.Document document = null;

				try
				{
					object format = WdOpenFormat.wdOpenFormatAuto;
					object fileName = doc;

					// Every optional argument is passed as Missing.Value, and the format is
					// auto-detected, so RTF and both Word formats open through the same call.
					document = docs.Open2000(ref fileName, ref missing, ref missing, ref missing, ref missing, ref missing, 
						ref missing, ref missing, ref missing, ref format, ref missing, ref missing);

					foreach (Bookmark title in document.Bookmarks)
					{
						allBookmarkStr += title.Name + "\n";
					}
				}
				finally
				{
					// The finally block runs even when opening or reading fails, so the Word
					// document and application are closed in every case.
					Velvotra.Common.WPF.CompetitionDocuments.Wnd_CompDocParams.CloseWordDocument(wordApp, docs, document);
				}

				return allBookmarkStr;
			}

			return string.Empty;
		}

		private void OkButtonClick(object sender, EventArgs e)
		{
			if (this.compDocTypeComboBox.SelectedItem == null)
			{
				MessageBox.Show(this, "Не выбран тип документации!");
				return;
			}

			// An empty source is only an error for new documents whose source is still selectable;
			// a document already linked to a template or order has the button disabled.
			if (this.docPathTextBox.Text.Trim() == string.Empty 
				&& this._document.DocumentState == "NEW"
				&& this.selectDocButton.Enabled)
			{
				MessageBox.Show(this, "Не выбран файл документации или не указан шаблон!");
				return;
			}

			// For source 0 the typed path must exist, unless a report was chosen, in which case
			// the report file is used instead.
			if (this._document.DocumentState == "NEW" && (int)this.sourceDocComboBox.SelectedValue == 0 
				&& !File.Exists(this.docPathTextBox.Text.Trim()) 
				&& this._selectedReportInfo == null)
			{
				MessageBox.Show(this, "Указан несуществующий путь до файла!");
				return;
			}

			// The planned date can be left empty only when the setting that shows it is off or the
			// user has SetNullPlannedDatePublic.
			if (!this.plannedDatePicker.Value.HasValue && !PermissionSet.LocalPermissions["WordDoc", "SetNullPlannedDatePublic"] && Parameters.Instance["UsePlannedPublicDate"])
			{
				MessageBox.Show(this, "Не заполнена планируемая дата публикации!", "Документ");
				return;
			}

			var currentDocType = this.compDocTypeComboBox.SelectedItem as CompetitionDocumentTypeInfo;

			if (currentDocType == null)
			{
				MessageBox.Show(this, "Невозможно найти тип документации!", "Документ");
				return;
			}

			if (!sentToMediaDatePicker.Value.HasValue && !PermissionSet.LocalPermissions["WordDoc", "SetNullSentToMediaDate"] && Parameters.Instance["UseSentToMediaDate"])
			{
				// The sent-to-media date is required only for document types 1, 2, 3 and 10.
				if (currentDocType.Type == 1 || currentDocType.Type == 2 || currentDocType.Type == 3 || currentDocType.Type == 10)
				{
					MessageBox.Show(this, "Не заполнена дата отправки в СМИ!", "Документ");
					return;
				}
			}

			if (!this.SaveNewDoc())
			{
				MessageBox.Show(
					"Не удалось сохранить параметры документа!",
					"Ошибка сохранения",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
				return;
			}

			// Setting DialogResult closes the modal form; the Cancel button does this through its
			// own DialogResult without running any checks.
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Returns true on every path that finishes; the values are written into _document and
		/// nothing is sent to the server here.
		/// </summary>
		public bool SaveNewDoc()
		{
			this._document.DocumentName = this.docNameTextBox.Text;
			this._document.DateAttachment = this.createDatePicker.Value;
			this._document.DatePublic = this.publicDatePicker.Value;
			this._document.PlannedDatePublic = this.plannedDatePicker.Value;
			this._document.SentToMediaDate = this.sentToMediaDatePicker.Value;
			// ValueMember is "ID", so SelectedValue holds the type's ID.
			this._document.Type = (int)this.compDocTypeComboBox.SelectedValue;

			var sourceType = (KeyValuePair<int, string>)this.sourceDocComboBox.SelectedItem;

			// The size is taken from the chosen source: the file on disk, the template's bytes, or
			// the server's size for the order document's file.
			switch (sourceType.Key)
			{
				case 0:
					var filePath = this.docPathTextBox.Text;
					if (this._selectedReportInfo != null)
						filePath = this._selectedReportInfo.ReportFileName;

					if (File.Exists(filePath))
					{
						this._document.FileSize = new FileInfo(filePath).Length;
					}
					break;
				case 1:
					if (this._documentPatternInfo != null)
						this._document.FileSize = this._documentPatternInfo.PatternData.Length;
					break;
				case 2:
					if (this._orderDocInfo != null)
						this._document.FileSize = ServerProxyCommon.Instance.GetFileSize(this._orderDocInfo.FileName);
					break;
			}

			// The link to the source is stored only for NEW documents, so editing an existing
			// document never changes its file, template or order link.
			if (this._document.DocumentState == "NEW")
			{
				if (this._documentPatternInfo != null ||
					this._orderDocInfo != null ||
					this.docPathTextBox.Text.Trim() != string.Empty)
				{
					switch (sourceType.Key)
					{
						case 0:
							var filePath = this.docPathTextBox.Text;
							if (this._selectedReportInfo != null)
								filePath = this._selectedReportInfo.ReportFileName;

							this._document.FileName = filePath.Trim() != string.Empty ? Path.GetFileName(filePath) : string.Empty;
							if (filePath.Trim() != string.Empty && File.Exists(filePath))
							{
								this._document.FileSize = new FileInfo(filePath).Length;
								this._document.TempFilePath = filePath;

								// Bookmarks are read only from a local file that exists, which can
								// start Word through CreateDocFields.
								this._document.Bookmarks = this.CreateDocFields(filePath);
							}
							break;
						case 1:
							this._document.Pattern = this._documentPatternInfo.ID;
							break;
						case 2:
							this._document.OrderDocId = this._orderDocInfo.Id;
							break;
					}
				}
			}

			return true;
		}

		#endregion Методы

		/// <summary>
		/// Standard designer disposal of the component container, which holds the tooltip.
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
		/// Designer layout; it also wires the combo box, button, OK and file dialog handlers that
		/// drive the logic above.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.labelInfo = new System.Windows.Forms.Label();
			this.panelDates = new System.Windows.Forms.Panel();
			this.publicDatePicker = new NullableDatePicker();
			this.publicDateLabel = new System.Windows.Forms.Label();
			this.createDateLabel = new System.Windows.Forms.Label();
			this.createDatePicker = new NullableDatePicker();
			this.sentToMediaDatePicker = new NullableDatePicker();
			this.sentToMediaLabel = new System.Windows.Forms.Label();
			this.plannedDatePicker = new NullableDatePicker();
			this.plannedPublicDateLabel = new System.Windows.Forms.Label();
			this.typeDocLabel = new System.Windows.Forms.Label();
			this.compDocTypeComboBox = new System.Windows.Forms.ComboBox();
			this.docPathTextBox = new System.Windows.Forms.TextBox();
			this.docNameTextBox = new System.Windows.Forms.TextBox();
			this.docBodyLabel = new System.Windows.Forms.Label();
			this.nameDocLabel = new System.Windows.Forms.Label();
			this.selectDocButton = new System.Windows.Forms.Button();
			this.sourceLabel = new System.Windows.Forms.Label();
			this.sourceDocComboBox = new System.Windows.Forms.ComboBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.selectDocToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.panelDates.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelInfo
			// 
			this.labelInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelInfo.ForeColor = System.Drawing.Color.Red;
			this.labelInfo.Location = new System.Drawing.Point(12, 301);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(287, 42);
			this.labelInfo.TabIndex = 41;
			// 
			// panelDates
			// 
			this.panelDates.AutoSize = true;
			this.panelDates.Controls.Add(this.publicDatePicker);
			this.panelDates.Controls.Add(this.publicDateLabel);
			this.panelDates.Controls.Add(this.createDateLabel);
			this.panelDates.Controls.Add(this.createDatePicker);
			this.panelDates.Controls.Add(this.sentToMediaDatePicker);
			this.panelDates.Controls.Add(this.sentToMediaLabel);
			this.panelDates.Controls.Add(this.plannedDatePicker);
			this.panelDates.Controls.Add(this.plannedPublicDateLabel);
			this.panelDates.Location = new System.Drawing.Point(15, 163);
			this.panelDates.Name = "panelDates";
			this.panelDates.Size = new System.Drawing.Size(495, 116);
			this.panelDates.TabIndex = 5;
			// 
			// publicDatePicker
			// 
			this.publicDatePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.publicDatePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.publicDatePicker.Format = "G";
			this.publicDatePicker.Location = new System.Drawing.Point(186, 83);
			this.publicDatePicker.Name = "publicDatePicker";
			this.publicDatePicker.Padding = new System.Windows.Forms.Padding(3);
			this.publicDatePicker.ReadOnly = false;
			this.publicDatePicker.Size = new System.Drawing.Size(146, 21);
			this.publicDatePicker.TabIndex = 3;
			// 
			// publicDateLabel
			// 
			this.publicDateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.publicDateLabel.Location = new System.Drawing.Point(187, 66);
			this.publicDateLabel.Name = "publicDateLabel";
			this.publicDateLabel.Size = new System.Drawing.Size(120, 16);
			this.publicDateLabel.TabIndex = 8;
			this.publicDateLabel.Text = "Дата размещения";
			// 
			// createDateLabel
			// 
			this.createDateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.createDateLabel.Location = new System.Drawing.Point(15, 66);
			this.createDateLabel.Name = "createDateLabel";
			this.createDateLabel.Size = new System.Drawing.Size(120, 15);
			this.createDateLabel.TabIndex = 5;
			this.createDateLabel.Text = "Дата создания";
			// 
			// createDatePicker
			// 
			this.createDatePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.createDatePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.createDatePicker.Format = "G";
			this.createDatePicker.Location = new System.Drawing.Point(11, 84);
			this.createDatePicker.Name = "createDatePicker";
			this.createDatePicker.Padding = new System.Windows.Forms.Padding(3);
			this.createDatePicker.ReadOnly = false;
			this.createDatePicker.Size = new System.Drawing.Size(151, 20);
			this.createDatePicker.TabIndex = 2;
			// 
			// sentToMediaDatePicker
			// 
			this.sentToMediaDatePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.sentToMediaDatePicker.Format = "G";
			this.sentToMediaDatePicker.Location = new System.Drawing.Point(186, 38);
			this.sentToMediaDatePicker.Name = "sentToMediaDatePicker";
			this.sentToMediaDatePicker.Padding = new System.Windows.Forms.Padding(3);
			this.sentToMediaDatePicker.ReadOnly = false;
			this.sentToMediaDatePicker.Size = new System.Drawing.Size(146, 20);
			this.sentToMediaDatePicker.TabIndex = 1;
			// 
			// sentToMediaLabel
			// 
			this.sentToMediaLabel.Location = new System.Drawing.Point(183, 12);
			this.sentToMediaLabel.Name = "sentToMediaLabel";
			this.sentToMediaLabel.Size = new System.Drawing.Size(120, 23);
			this.sentToMediaLabel.TabIndex = 20;
			this.sentToMediaLabel.Text = "Дата отправки в СМИ";
			// 
			// plannedDatePicker
			// 
			this.plannedDatePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.plannedDatePicker.Format = "G";
			this.plannedDatePicker.Location = new System.Drawing.Point(11, 40);
			this.plannedDatePicker.Name = "plannedDatePicker";
			this.plannedDatePicker.Padding = new System.Windows.Forms.Padding(3);
			this.plannedDatePicker.ReadOnly = false;
			this.plannedDatePicker.Size = new System.Drawing.Size(151, 20);
			this.plannedDatePicker.TabIndex = 0;
			// 
			// plannedPublicDateLabel
			// 
			this.plannedPublicDateLabel.Location = new System.Drawing.Point(11, 7);
			this.plannedPublicDateLabel.Name = "plannedPublicDateLabel";
			this.plannedPublicDateLabel.Size = new System.Drawing.Size(120, 32);
			this.plannedPublicDateLabel.TabIndex = 8;
			this.plannedPublicDateLabel.Text = "Планируемая дата размещения";
			// 
			// typeDocLabel
			// 
			this.typeDocLabel.Location = new System.Drawing.Point(12, 54);
			this.typeDocLabel.Name = "typeDocLabel";
			this.typeDocLabel.Size = new System.Drawing.Size(100, 23);
			this.typeDocLabel.TabIndex = 40;
			this.typeDocLabel.Text = "Тип документа:";
			// 
			// compDocTypeComboBox
			// 
			this.compDocTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.compDocTypeComboBox.Location = new System.Drawing.Point(118, 51);
			this.compDocTypeComboBox.Name = "compDocTypeComboBox";
			this.compDocTypeComboBox.Size = new System.Drawing.Size(392, 21);
			this.compDocTypeComboBox.TabIndex = 1;
			this.compDocTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.CompDocTypeComboBoxSelectedIndexChanged);
			// 
			// docPathTextBox
			// 
			this.docPathTextBox.Location = new System.Drawing.Point(118, 115);
			this.docPathTextBox.Name = "docPathTextBox";
			this.docPathTextBox.Size = new System.Drawing.Size(350, 20);
			this.docPathTextBox.TabIndex = 3;
			// 
			// docNameTextBox
			// 
			this.docNameTextBox.Location = new System.Drawing.Point(118, 83);
			this.docNameTextBox.MaxLength = 255;
			this.docNameTextBox.Name = "docNameTextBox";
			this.docNameTextBox.Size = new System.Drawing.Size(392, 20);
			this.docNameTextBox.TabIndex = 2;
			// 
			// docBodyLabel
			// 
			this.docBodyLabel.Location = new System.Drawing.Point(12, 118);
			this.docBodyLabel.Name = "docBodyLabel";
			this.docBodyLabel.Size = new System.Drawing.Size(100, 23);
			this.docBodyLabel.TabIndex = 37;
			this.docBodyLabel.Text = "Документ:";
			// 
			// nameDocLabel
			// 
			this.nameDocLabel.Location = new System.Drawing.Point(12, 86);
			this.nameDocLabel.Name = "nameDocLabel";
			this.nameDocLabel.Size = new System.Drawing.Size(100, 23);
			this.nameDocLabel.TabIndex = 35;
			this.nameDocLabel.Text = "Название:";
			// 
			// selectDocButton
			// 
			this.selectDocButton.Image = global::Velvotra.Common.Properties.Resources.folderOpen_16x16;
			this.selectDocButton.Location = new System.Drawing.Point(474, 113);
			this.selectDocButton.Name = "selectDocButton";
			this.selectDocButton.Size = new System.Drawing.Size(36, 23);
			this.selectDocButton.TabIndex = 4;
			this.selectDocButton.Click += new System.EventHandler(this.SelectDocButtonClick);
			// 
			// sourceLabel
			// 
			this.sourceLabel.AutoSize = true;
			this.sourceLabel.Location = new System.Drawing.Point(12, 22);
			this.sourceLabel.Name = "sourceLabel";
			this.sourceLabel.Size = new System.Drawing.Size(58, 13);
			this.sourceLabel.TabIndex = 42;
			this.sourceLabel.Text = "Источник:";
			// 
			// sourceDocComboBox
			// 
			this.sourceDocComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.sourceDocComboBox.FormattingEnabled = true;
			this.sourceDocComboBox.Location = new System.Drawing.Point(118, 19);
			this.sourceDocComboBox.Name = "sourceDocComboBox";
			this.sourceDocComboBox.Size = new System.Drawing.Size(392, 21);
			this.sourceDocComboBox.TabIndex = 0;
			this.sourceDocComboBox.SelectedIndexChanged += new System.EventHandler(this.SourceDocComboBoxSelectedIndexChanged);
			// 
			// openFileDialog
			// 
			this.openFileDialog.FileName = "openFileDialog";
			this.openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_FileOk);
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.Location = new System.Drawing.Point(342, 320);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 6;
			this.okButton.Text = "ОК";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.OkButtonClick);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(435, 320);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 7;
			this.cancelButton.Text = "Отмена";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// CompDocParamsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(528, 355);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.sourceDocComboBox);
			this.Controls.Add(this.sourceLabel);
			this.Controls.Add(this.labelInfo);
			this.Controls.Add(this.panelDates);
			this.Controls.Add(this.typeDocLabel);
			this.Controls.Add(this.compDocTypeComboBox);
			this.Controls.Add(this.selectDocButton);
			this.Controls.Add(this.docPathTextBox);
			this.Controls.Add(this.docNameTextBox);
			this.Controls.Add(this.docBodyLabel);
			this.Controls.Add(this.nameDocLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "CompDocParamsForm";
			this.Text = "Свойства документа";
			this.panelDates.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private IContainer components;
		#region Поля

		private Label labelInfo;
		private Panel panelDates;

		public NullableDatePicker publicDatePicker;
		private Label publicDateLabel;
		private Label createDateLabel;
		public NullableDatePicker createDatePicker;
		public NullableDatePicker sentToMediaDatePicker;
		private Label sentToMediaLabel;
		public NullableDatePicker plannedDatePicker;
		private Label plannedPublicDateLabel;
		private Label typeDocLabel;
		public ComboBox compDocTypeComboBox;
		private Button selectDocButton;
		public TextBox docPathTextBox;
		public TextBox docNameTextBox;
		private Label docBodyLabel;
		private Label nameDocLabel;
		private Label sourceLabel;
		private ComboBox sourceDocComboBox;
		private OpenFileDialog openFileDialog;
		private Button okButton;
		private Button cancelButton;
		private ToolTip selectDocToolTip;

		#endregion Поля

		/// <summary>
		/// Empty lists by default; only the constructor for new documents replaces them, and they
		/// are passed on to ChooseTemplateForm.
		/// </summary>
		private readonly List<DocumentPatternTypeInfo> _patternTypeInfosList = new List<DocumentPatternTypeInfo>();
		private readonly List<DocumentPatternInfo> _docPatternInfosList = new List<DocumentPatternInfo>();
		/// <summary>
		/// The keys 0, 1 and 2 are the source codes used by every switch in this form and by the
		/// SelectedValue assignments in FillForm.
		/// </summary>
		private readonly Dictionary<int, string> _sourceTypeMap = new Dictionary<int, string>()
		{
			// Соответствие типа источника документа и подсказки в комбо-боксе 

			{ 0, "Документ из файла" },
			{ 1, "Документ из шаблона" },
			{ 2, "Документ из заявки" },
		};
	}
}
