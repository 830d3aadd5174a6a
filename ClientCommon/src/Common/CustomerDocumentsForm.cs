/*
 * Shows one customer's documents in a list and lets the user add, edit, delete or open them,
 * change whether each is current, view a document's history, and save everything back to the
 * server. Load fetches the list into _custDocuments and draws it; each list row, link label and
 * check box carries the same CustomerDocumentInfo in its Tag, so edits change those shared objects
 * and their DocumentState. Saving and downloading run on background threads, which hand UI work
 * back through Invoke. Closing is refused while a save thread is alive, and the user is offered a
 * save when any document is not SAVED.
 */
namespace Velvotra.Common
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Diagnostics;

    using Velvotra.Controls;
    using Velvotra.Common.WPF.Customer;
    using Velvotra.CustomerDocuments;
    using Velvotra.Messages.Entities;
    using Velvotra.Security;

    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class CustomerDocumentsForm : Form
    {
        /// <summary>
        /// Список документов, связанных с заказчиком
        /// </summary>
        private List<CustomerDocumentInfo> _custDocuments = new List<CustomerDocumentInfo>();
        /// <summary>
        /// Поток сохранения документов
        /// </summary>
        private Thread _saveThread;
        /// <summary>
        /// Заказчик, по которому открыта форма
        /// </summary>
        private readonly int? _customerID;
        // Типы документов заказчика
        private readonly DataSet _custDocType;

        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ToolStrip toolStrip;
        private ToolStripButton AddDoctoolStripButton;
        private ToolStripButton DeletetoolStripButton;
        private ToolStripButton RenametoolStripButton;
        /// <summary>
        /// ListViewEx can place controls inside cells; FillDocumentsForm uses this to put a link
        /// label in the name column and a check box in the Actual column.
        /// </summary>
        private ListViewEx documentsListView;
        private ColumnHeader columnHeaderDocumentName;
        private ColumnHeader columnHeaderType;
        private ColumnHeader columnHeaderDateCreate;
        private ColumnHeader columnHeaderActual;
        private ToolStripButton SaveDocumentsToolStripButton;
        private ToolStripButton historyToolStripButton;

        /// <summary>
        /// Документы заказчика
        /// </summary>
        public CustomerDocumentsForm(int? customer, string text)
        {
            // Must run first, because the permission checks below set Enabled on buttons that
            // InitializeComponent creates.
            InitializeComponent();
            
            _customerID = customer;
            Text = String.Format("Документы заказчика   \"{0}\"", text);

            // Loaded once per form; FillDocumentsForm maps DocType to TypeName through it, and the
            // add and parameter dialogs receive its first table.
            _custDocType = ServerProxyCommon.Instance.GetCustomerDocTypes();

            // Настройка видимости кнопок работы с документами
            AddDoctoolStripButton.Enabled = 
                DeletetoolStripButton.Enabled = 
                    SaveDocumentsToolStripButton.Enabled = PermissionSet.LocalPermissions["Customer", "EditCustomerDocuments"];
            
            // Each of these buttons needs both the general edit permission and its own permission.
            // For example, with the general permission set and the rename permission missing,
            // Rename is disabled while Add and Delete depend only on their own flags.
            AddDoctoolStripButton.Enabled = PermissionSet.LocalPermissions["Customer", "EditCustomerDocuments_AddButton"]
                && PermissionSet.LocalPermissions["Customer", "EditCustomerDocuments"];
            RenametoolStripButton.Enabled =  PermissionSet.LocalPermissions["Customer", "EditCustomerDocuments_RenameButton"]
                && PermissionSet.LocalPermissions["Customer", "EditCustomerDocuments"];
            DeletetoolStripButton.Enabled =  PermissionSet.LocalPermissions["Customer", "EditCustomerDocuments_DeleteButton"]
                && PermissionSet.LocalPermissions["Customer", "EditCustomerDocuments"];

            // Кнопка сохранения доступна если можно сделать хотя бы одно из действий
            SaveDocumentsToolStripButton.Enabled = AddDoctoolStripButton.Enabled || RenametoolStripButton.Enabled
                || DeletetoolStripButton.Enabled;
        }

        /// <summary>
        /// Called on the UI thread from Load and on the save thread after saving. It empties and
        /// refills the same list object, so any list entries not yet saved are discarded.
        /// </summary>
        private void RefreshData()
        {
            if (IsDisposed)
            {
                return;
            }
            // Leaves the list empty if the server call throws after Clear.
            _custDocuments.Clear();
            _custDocuments.AddRange(ServerProxyCommon.Instance.GetCustomerDocumentsList(_customerID));
        }

        /// <summary>
        /// Rebuilds every row from _custDocuments, so callers run it after any change to the list
        /// or to a document's fields.
        /// </summary>
        private void FillDocumentsForm()
        {
            if (IsDisposed)
            {
                return;
            }
            if (_custDocuments != null)
            {
                // Очищаем коллекцию документов на форме
                documentsListView.Items.Clear();
                // Counts only the rows that are shown, so numbering skips DELETED documents: with
                // three documents where the second is DELETED, the links read [№1 ] and [№2 ].
                var i = 0;
                foreach (CustomerDocumentInfo doc in _custDocuments)
                {
                    // отсеиваем удаленные документы
                    if (doc.DocumentState == "DELETED")
                    {
                        continue;
                    }
                    var item = new ListViewItem {Tag = doc};
                    item.Text = doc.DocumentName;

                    // If the types table is empty, the type cell stays blank; otherwise the cell
                    // shows the first row whose CustomerDocType_Id equals DocType.
                    var tmpstr = _custDocType.Tables[0].Rows.Count > 0
                        ? _custDocType.Tables[0].Select("CustomerDocType_Id = " + doc.DocType)[0]["TypeName"].
                              ToString()
                        : string.Empty;

                    // Subitems follow the column order Type, then creation date; the name column
                    // is covered by the link label added below.
                    item.SubItems.Add(tmpstr);
                    item.SubItems.Add(doc.DateCreate.HasValue ? doc.DateCreate.Value.ToString() : string.Empty);

                    // Добавляем элемент в таблицу
                    documentsListView.Items.Add(item);

                    // This embedded check box, not the list view's own CheckBoxes flag, reads and
                    // writes doc.Actual.
                    var documentActualCheckBox = new CheckBox
                                                     {
                                                         Checked = doc.Actual,
                                                         Tag = doc
                                                     };
                    documentActualCheckBox.CheckedChanged += actualDocument_CheckedChanged;
                    // Связываем таблицю и кнопку (отвечающую за переход по ссылке)
                    
                    var linkOpenDocument = new LinkLabel
                    {
                        Text = "[№" + ++i + " ] " + doc.DocumentName,
                        Tag = doc
                    };
                    // обработчик добавления ссылки
                    linkOpenDocument.Click += linkOpenDocument_Click;
                    // Добавляем в таблицу информацию о новом документе
                    documentsListView.AddEmbeddedControl(linkOpenDocument, columnHeaderDocumentName.Index, item.Index);
                    // Добавляем в таблицу информацию о новом документе
                    documentsListView.AddEmbeddedControl(documentActualCheckBox, columnHeaderActual.Index, item.Index, DockStyle.None);
                }
            }
        }

        /// <summary>
        /// Any toggle sets the state to UPDATED unless the document is NEW, even when the box
        /// is set back to its old value.
        /// </summary>
        private void actualDocument_CheckedChanged(object sender, EventArgs e)
        {
            // Получаем информацию о документе
            var doc = ((CheckBox)sender).Tag as CustomerDocumentInfo;
            // A check box whose Tag is not a document is ignored.
            if (doc != null)
            {
                if (doc.DocumentState != "NEW")
                {
                    doc.DocumentState = "UPDATED";
                }
                // Устанавливаем актуальность документа
                doc.Actual = ((CheckBox)sender).Checked;
            }
        }

        /// <summary>
        /// Documents already stored on the server are downloaded; NEW documents exist only as a
        /// local file and are opened from TempFilePath.
        /// </summary>
        private void linkOpenDocument_Click(object sender, EventArgs e)
        {
            var info = ((LinkLabel)sender).Tag as CustomerDocumentInfo;
            if (info == null)
            {
                return;
            }
            // Если новый документ был добавлен в список, то мы не должны обращаться к серверу, а открыть 
            // его с локального диска
            if (info.DocumentState != "NEW")
            {
                // The progress window is shown with this form as its owner before the worker
                // starts, and OpenDocument closes it.
                var progress = new FileDownloadStateBar();
                progress.Show(this);

                // OpenDocument unpacks the array by index, so the order info, then progress, must
                // stay the same.
                var tmpThread = new Thread(OpenDocument) { IsBackground = true };
                tmpThread.Start(new object[] { info, progress});
            }
            else
            {
                // A NEW document with an empty TempFilePath does nothing.
                if (info.TempFilePath != String.Empty)
                {
                    Process.Start(info.TempFilePath);
                }
            }
        }

        /// <summary>
        /// RefreshData must come before FillDocumentsForm, because the fill only reads what is
        /// already in _custDocuments.
        /// </summary>
        private void CustomerDocumentsForm_Load(object sender, EventArgs e)
        {
            // Получаем список документов, связанных с заказчиком
            RefreshData();
            FillDocumentsForm();
        }

        /// <summary>
        /// Удаление докумнета
        /// </summary>
        private void DeletetoolStripButton_Click(object sender, EventArgs e)
        {
            // MultiSelect is off, so at most one row is selected and only the first selected row
            // is used.
            if (documentsListView.SelectedItems.Count == 0)
            {
                return;
            }

            // Only NEW documents can be deleted here. They are removed from the list outright, so
            // nothing about them is sent on the next save.
            var doc = (CustomerDocumentInfo)documentsListView.SelectedItems[0].Tag;
            // Удалять можно только ещё не сохранённые документы
            if (doc.DocumentState != "NEW")
            {
                MessageBox.Show(this, "Вы не можете удалить сохранённый документ!", "Удаление файла", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }
            if (MessageBox.Show(this, "Вы действительно хотите удалить этот документ?", "Удаление файла",
                                MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }
            _custDocuments.Remove(doc);
            FillDocumentsForm();

        }

        /// <summary>
        /// The dialog receives the selected document object itself; on OK the rows are redrawn so
        /// that any changes it made to that object appear.
        /// </summary>
        private void RenametoolStripButton_Click(object sender, EventArgs e)
        {
            if (documentsListView.SelectedItems.Count == 0)
            {
                return;
            }
            var doc = (CustomerDocumentInfo)documentsListView.SelectedItems[0].Tag;
            var customerDocParamsForm = new CustomerDocParamsForm(_custDocType.Tables[0], doc);

            customerDocParamsForm.ShowDialog(this);
            if (customerDocParamsForm.DialogResult == DialogResult.OK)
            {
                FillDocumentsForm();
            }
        }

        private void AddDoctoolStripButton_Click(object sender, EventArgs e)
        {
            // A new document joins the list only if the dialog returns OK; cancelling discards it.
            var doc = new CustomerDocumentInfo();

            // With no customer ID the document's CustID keeps its default value.
            if (_customerID != null)
            {
                doc.CustID = _customerID.Value;
            }

            var customerDocParamsForm = new CustomerDocParamsForm(_custDocType.Tables[0], doc);

            customerDocParamsForm.ShowDialog(this);
            if (customerDocParamsForm.DialogResult == DialogResult.OK)
            {
                // The creation date and Actual flag are set here, after the dialog, so they
                // override whatever the dialog set.
                doc.DateCreate = DateTime.Now;
                doc.Actual = true;
                _custDocuments.Add(doc);
                FillDocumentsForm();
            }
        }

        /// <summary>
        /// The toolbar stays disabled until SaveCustomerDocuments re-enables it. _saveThread is
        /// kept so FormClosing can refuse to close while the save runs.
        /// </summary>
        private void SaveDocumentsToolStripButton_Click(object sender, EventArgs e)
        {
            // Отправляем документ на сервер
            toolStrip.Enabled = false;
            var saveThread = new Thread(SaveCustomerDocuments);
            saveThread.IsBackground = true;
            _saveThread = saveThread;
            saveThread.Start();
        }

        #region Открытие документа

        /// <summary>
        /// Функция необходима для скачивания файла из БД методом получения порциями, через отдельный поток
        /// </summary>
        private void OpenDocument(object parameters)
        {
            // Runs on a background thread started by linkOpenDocument_Click.
            var info = (CustomerDocumentInfo)((object[])parameters)[0];
            var progress = (FileDownloadStateBar)((object[])parameters)[1];
            // Сохраняем файл во временной папке, с случайным именем
            // и расширением имени файла
            var filePath = Path.GetTempPath() + Path.GetRandomFileName() + Path.GetExtension(info.FileName);
            // Запрашиваем у сервера файл для открытия
            filePath = DownloadDocument(info, progress, filePath);
            // Закрываем окно диалога загрузки
            progress.Close();
            // Если ответ сервера был положительным, то открываем файл
            if (filePath != String.Empty)
            {
                Process.Start(filePath);  
            }
        }

        /// <summary>
        /// Fetches the file's part list, then requests parts 0 to Count-1 in order and appends each
        /// to the file at path. It returns path on success and an empty string on any failure.
        /// </summary>
        private string DownloadDocument(CustomerDocumentInfo document, FileDownloadStateBar progressBar, string path)
        {
            progressBar.DownloadName("Получение информации");
            // Информация о файле
            var fileInfo = ServerProxyCommon.Instance.GetCustomerDocumentFileInfo(document.ID);
            if (fileInfo != null)
            {
                // The progress maximum is the part count, and Percent(i) is reported before part i
                // is fetched; with 4 parts the values reported are 0 to 3.
                progressBar.MaximumValue(fileInfo.Parts.Count);
                // Папка для загрузки файла
                var directory = Path.GetDirectoryName(path);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                progressBar.DownloadName("Загрузка файла");
                // Открываем файл на запись
                try
                {
                    using (var outputStream = new FileStream(path, FileMode.Create))
                    {
                        // Получаем все части файла с сервера и записываем их в поток вывода
                        for (var i = 0; i < fileInfo.Parts.Count; i++)
                        {
                            progressBar.Percent(i);
                            var tempData = ServerProxyCommon.Instance.GetCustomerDocumentFilePart(document.ID, i);
                            // A null part ends the download, removes the partial file and
                            // returns an empty path.
                            if (tempData == null)
                            {
                                // The stream is closed before the delete because the file is still
                                // open.
                                outputStream.Close();
                                File.Delete(path);
                                progressBar.Message("Ошибка при приёме файла!", "Приём файла");
                                return String.Empty;
                            }
                            outputStream.Write(tempData, 0, tempData.Length);
                        }
                        outputStream.Close();
                    }
                    return path;
                }
                catch (Exception ex)
                {
                    // Any exception during writing or part requests is shown and falls through to
                    // return an empty string.
                    MessageBox.Show("Ошибка при приёме файла!\r\n" + ex.Message);
                }
            }
            else
            {
                progressBar.Message("Ошибка при приёме файла!", "Приём файла");
            }
            // Если файл не был передан, возвращаем пустую строку
            return String.Empty;
        }
        #endregion

        #region Открытое приватное API

        /// <summary>
        /// Отправить файлы на сервер
        /// </summary>
        private void SaveCustomerDocuments()
        {
            // Runs on the save thread. Each document with a local file is uploaded first; the full
            // list is sent afterwards.
            foreach (var doc in _custDocuments)
            {
                if (doc.TempFilePath != String.Empty)
                {
                    // Создаем прогресс-бар передачи файла
                    var progress = new FileDownloadStateBar();
                    // Заголовок окна
                    progress.Text = "Выгрузка документа";
                    // Название передаваемого файла
                    progress.DownloadName("Начинаем выгрузку документа...");
                    // Показываем прогресс-бар
                    Invoke(new Action<Form>(progress.Show), this);
                    // Отправляем файл на сервер
                    doc.TempFileGuid = ClientUtils.InvokeFileSending(doc.TempFilePath, "Customer", progress);
                    // Закрываем окно диалога загрузки
                    progress.Close();
                    // Если файл успешно передан, то сбрасываем путь к локальному файлу
                    if (doc.TempFileGuid != null)
                    {
                        // Clearing the path only after a non-null GUID means a later save skips
                        // documents already uploaded and retries those that failed.
                        doc.TempFilePath = string.Empty;
                    }
                }
            }

            // После успешной передаи всех файлов на сервер отправляем список документов, а сервер сравнивает его с 
            // сохранённым списком документов по данному Customer
            // Отправляем список документов и их информацию на сервер
            ServerProxyCommon.Instance.SaveCustomerDocuments(_custDocuments.ToArray());
            // If the form was disposed during the upload or the list save, the method stops here,
            // because the Invoke calls below would run on a disposed form.
            if (IsDisposed)
            {
                return;
            }
            // The reload runs on this thread; only the redraw and the re-enabling of the toolbar
            // are passed to the UI thread.
            RefreshData();
            Invoke(new Action(FillDocumentsForm));
            Invoke(new Action(() => toolStrip.Enabled = true));
        }

        /// <summary>
        /// Проверяем не менялась ли информация в документе перед закрытием окна
        /// </summary>
        private void CustomerDocumentsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is blocked while the save thread runs, whether it was started by the Save
            // button or from this handler.
            if (_saveThread != null && _saveThread.IsAlive)
            {
                e.Cancel = true;
                return;
            }
            // Проверяем не сохранны ли изменения
            var isNotSaved = false;
            // A single document that is not SAVED is enough to ask the question.
            foreach (var doc in _custDocuments.Where(doc => doc.DocumentState != "SAVED"))
            {
                isNotSaved = true;
                break;
            }

            // Answering No closes the form and drops the changes. Answering Yes starts the same
            // save as the Save button and cancels this close, so the user has to close the form
            // again once the save ends.
            if (isNotSaved && 
                MessageBox.Show("Сохранить изменения перед выходом ?", 
                "Сохранение изменений", 
                MessageBoxButtons.YesNo, 
                MessageBoxIcon.Question) ==
                DialogResult.Yes)
            {
                toolStrip.Enabled = false;
                var saveThread = new Thread(SaveCustomerDocuments);
                saveThread.IsBackground = true;
                _saveThread = saveThread;
                saveThread.Start();
                e.Cancel = true;
            }
        }
        #endregion

        /// <summary>
        /// Shows the history for the selected document by its ID under the "CustomerDoc" key;
        /// nothing happens if no row is selected or the server returns null.
        /// </summary>
        private void historyToolStripButton_Click(object sender, EventArgs e)
        {
            if (documentsListView.SelectedItems.Count == 0)
            {
                return;
            }
            var idDoc = ((CustomerDocumentInfo) documentsListView.SelectedItems[0].Tag).ID;

            WebJournalHistory journalHistory = ServerProxyCommon.Instance.GetWebDocJournalRootTableAndMessageId("CustomerDoc",
                                                                                                          idDoc);
            if (journalHistory != null)
            {
                // The history window is modal and has no owner set; ShowData is turned off before
                // it opens.
                new Wnd_History(journalHistory) { ShowData = false }.ShowDialog();
            }
            

        }

        /// <summary>
        /// Releases the components container if there is one, then lets the base Form release its
        /// own resources.
        /// </summary>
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
        /// Builds the toolbar and the list view. It also wires the Load and FormClosing handlers
        /// that drive loading and the save-on-close prompt.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomerDocumentsForm));
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.AddDoctoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.DeletetoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.RenametoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.SaveDocumentsToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.historyToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.documentsListView = new Velvotra.Controls.ListViewEx();
            this.columnHeaderDocumentName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDateCreate = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderActual = new System.Windows.Forms.ColumnHeader();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.AutoSize = false;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AddDoctoolStripButton,
            this.DeletetoolStripButton,
            this.RenametoolStripButton,
            this.SaveDocumentsToolStripButton,
            this.historyToolStripButton});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(832, 40);
            this.toolStrip.TabIndex = 0;
            this.toolStrip.Text = "toolStrip1";
            // 
            // AddDoctoolStripButton
            // 
            this.AddDoctoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AddDoctoolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("AddDoctoolStripButton.Image")));
            this.AddDoctoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.AddDoctoolStripButton.Name = "AddDoctoolStripButton";
            this.AddDoctoolStripButton.Size = new System.Drawing.Size(23, 37);
            this.AddDoctoolStripButton.Text = "Добавить";
            this.AddDoctoolStripButton.Click += new System.EventHandler(this.AddDoctoolStripButton_Click);
            // 
            // DeletetoolStripButton
            // 
            this.DeletetoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.DeletetoolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("DeletetoolStripButton.Image")));
            this.DeletetoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.DeletetoolStripButton.Name = "DeletetoolStripButton";
            this.DeletetoolStripButton.Size = new System.Drawing.Size(23, 37);
            this.DeletetoolStripButton.Text = "Удалить";
            this.DeletetoolStripButton.Click += new System.EventHandler(this.DeletetoolStripButton_Click);
            // 
            // RenametoolStripButton
            // 
            this.RenametoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.RenametoolStripButton.Image = Properties.Resources.edit;
            this.RenametoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.RenametoolStripButton.Name = "RenametoolStripButton";
            this.RenametoolStripButton.Size = new System.Drawing.Size(23, 37);
            this.RenametoolStripButton.Text = "Параметры";
            this.RenametoolStripButton.Click += new System.EventHandler(this.RenametoolStripButton_Click);
            // 
            // SaveDocumentsToolStripButton
            // 
            this.SaveDocumentsToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.SaveDocumentsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.SaveDocumentsToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("SaveDocumentsToolStripButton.Image")));
            this.SaveDocumentsToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SaveDocumentsToolStripButton.Name = "SaveDocumentsToolStripButton";
            this.SaveDocumentsToolStripButton.Size = new System.Drawing.Size(23, 37);
            this.SaveDocumentsToolStripButton.Text = "Сохранить изменения";
            this.SaveDocumentsToolStripButton.Click += new System.EventHandler(this.SaveDocumentsToolStripButton_Click);
            // 
            // historyToolStripButton
            // 
            this.historyToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.historyToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.historyToolStripButton.Image = Properties.Resources.utilityText_16x16;
            this.historyToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.historyToolStripButton.Margin = new System.Windows.Forms.Padding(0, 1, 10, 2);
            this.historyToolStripButton.Name = "historyToolStripButton";
            this.historyToolStripButton.Size = new System.Drawing.Size(23, 37);
            this.historyToolStripButton.Text = "История документа";
            this.historyToolStripButton.Click += new System.EventHandler(this.historyToolStripButton_Click);
            // 
            // documentsListView
            // 
            this.documentsListView.CheckBoxes = true;
            this.documentsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderDocumentName,
            this.columnHeaderType,
            this.columnHeaderDateCreate,
            this.columnHeaderActual});
            this.documentsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.documentsListView.FullRowSelect = true;
            this.documentsListView.GridLines = true;
            this.documentsListView.HideSelection = false;
            this.documentsListView.Location = new System.Drawing.Point(0, 40);
            this.documentsListView.MultiSelect = false;
            this.documentsListView.Name = "documentsListView";
            this.documentsListView.Size = new System.Drawing.Size(832, 326);
            this.documentsListView.TabIndex = 3;
            this.documentsListView.UseCompatibleStateImageBehavior = false;
            this.documentsListView.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderDocumentName
            // 
            this.columnHeaderDocumentName.Text = "Наименование";
            this.columnHeaderDocumentName.Width = 250;
            // 
            // columnHeaderType
            // 
            this.columnHeaderType.Text = "Тип";
            this.columnHeaderType.Width = 150;
            // 
            // columnHeaderDateCreate
            // 
            this.columnHeaderDateCreate.Text = "Дата создания";
            this.columnHeaderDateCreate.Width = 120;
            // 
            // columnHeaderActual
            // 
            this.columnHeaderActual.Text = "Актуальность";
            this.columnHeaderActual.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeaderActual.Width = 120;
            // 
            // CustomerDocumentsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(832, 366);
            this.Controls.Add(this.documentsListView);
            this.Controls.Add(this.toolStrip);
            this.MinimumSize = new System.Drawing.Size(840, 393);
            this.Name = "CustomerDocumentsForm";
            this.Text = "CustomerDocumentsForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CustomerDocumentsForm_FormClosing);
            this.Load += new System.EventHandler(this.CustomerDocumentsForm_Load);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
