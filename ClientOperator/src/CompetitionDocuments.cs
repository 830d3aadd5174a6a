/*
 * Lets an operator manage the documents of one competition: list them, create them from scratch or
 * from a pattern, open them, edit them under a server lock, change their status, delete them and
 * save. RefreshData pulls a CompetitionDocumentsData snapshot from ServerProxyCommon into _data,
 * and the document list, pattern list and status combo are all rebuilt from it. Additions,
 * removals and DELETED marks stay in _data.Documents until SaveData sends the whole list and
 * reloads. Files arrive in numbered parts through DownloadDocument on background threads, either
 * into a random temp file for viewing or into a working copy under the Documents folder for
 * editing. Most actions check PermissionSet keys built from the document status, and locking
 * compares Blocking with the current operator's user ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Velvotra.Client.Operator.CompDoc;
using Velvotra.Common;
using Velvotra.CompetitionDocuments;
using Velvotra.Controls;
using Velvotra.Security;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Form bound to one competition ID. The Tag of every document row holds the
    /// CompetitionDocumentInfo that the row displays, and each handler reads the document back from
    /// the selected row's Tag.
    /// </summary>
    public class CompetitionDocuments : Form
    {
        /// <summary>
        /// Competition ID passed to the document and pattern query and stamped as CompId on
        /// documents created here.
        /// </summary>
        private int _competition;
        /// <summary>
        /// Snapshot from the last RefreshData, and null until the first one; FillTemplates and
        /// FillDocumentsList return early while it is null. Each refresh replaces it whole, so
        /// local changes not yet saved are lost.
        /// </summary>
        private CompetitionDocumentsData _data;

        private System.ComponentModel.IContainer components;
        private SplitContainer splitContainer1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem документToolStripMenuItem;
        private ToolStripMenuItem miSaveDocument;
        private ToolStripMenuItem miCancelDocument;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem miDocumentHistory;
        private Panel panel1;
        private Label labelMessage;
        private Button bSave;
        private Button bUploadDoc;
        private Button bRefresh;
        private Button buttonEditDoc;
        private Button bDeleteDocument;
        private Button bChangeStatus;
        private ComboBox cbCompDocStatus;
        private Button bDocCard;
        private Panel panel2;
        private ListView listPatterns;
        private ColumnHeader columnHeader1;
        private GroupBox groupBox1;
        private ComboBox cbDocType;
        private ListViewEx listDocuments;
        private Panel panel3;
        private Button bAddDocByPattern;

        /// <summary>
        /// These document list columns are created here and added in InitializeComponentAdditional
        /// rather than in InitializeComponent, because the planned-date column exists only when a
        /// parameter asks for it.
        /// </summary>
        private ColumnHeader columnHeaderDateCreate = new ColumnHeader();
        private ColumnHeader columnHeaderPlanendDatePublic = new ColumnHeader();
        private ColumnHeader columnHeaderDatePublic = new ColumnHeader();
        private ColumnHeader columnHeaderDocumentName = new ColumnHeader();
        private ColumnHeader columnHeaderStatusName = new ColumnHeader();
        private ColumnHeader columnHeaderLocked = new ColumnHeader();
        private ColumnHeader columnHeaderBlocking = new ColumnHeader();

        /// <summary>
        /// The order matters: InitializeComponent creates listDocuments before its columns are
        /// added, and _competition must be set before RefreshData queries the server. An empty name
        /// leaves the caption as it is; any other name is appended in quotes.
        /// </summary>
        public CompetitionDocuments(int competition, string name)
        {
            InitializeComponent();
            InitializeComponentAdditional();
            _competition = competition;
            if (name != "")
            {
                Text = Text + " \"" + name + "\"";
            }
            RefreshData(null);
        }

        /// <summary>
        /// Columns are added in a fixed order, and FillDocumentsList and UpdateItem mirror that
        /// order when they add or overwrite SubItems. With UsePlannedPublicDate off, every later
        /// column moves left by one (the name column sits at index 2 instead of 3), so all three
        /// methods must test the same parameter.
        /// </summary>
        private void InitializeComponentAdditional()
        {
            columnHeaderDateCreate.Text = "Дата создания";
            columnHeaderDateCreate.Width = 111;
            listDocuments.Columns.Add(columnHeaderDateCreate);

            if (Parameters.Instance["UsePlannedPublicDate"])
            {
                columnHeaderPlanendDatePublic.Text = "Планируемая дата размещения";
                columnHeaderPlanendDatePublic.Width = 110;
                listDocuments.Columns.Add(columnHeaderPlanendDatePublic);
            }

            columnHeaderDatePublic.Text = "Дата размещения";
            columnHeaderDatePublic.Width = 103;
            listDocuments.Columns.Add(columnHeaderDatePublic);

            columnHeaderDocumentName.Text = "Документ";
            columnHeaderDocumentName.Width = 175;
            listDocuments.Columns.Add(columnHeaderDocumentName);

            columnHeaderStatusName.Text = "Статус";
            columnHeaderStatusName.Width = 109;
            listDocuments.Columns.Add(columnHeaderStatusName);

            columnHeaderLocked.Text = "Заблокирован";
            columnHeaderLocked.Width = 67;
            listDocuments.Columns.Add(columnHeaderLocked);

            columnHeaderBlocking.Text = "Пользователь";
            columnHeaderBlocking.Width = 87;
            listDocuments.Columns.Add(columnHeaderBlocking);
        }

        /// <summary>
        /// Reloads documents, patterns, pattern types and statuses, passing the selected authorized
        /// agency's ID, or null when none is chosen. The given document is reselected in the
        /// rebuilt list. Statuses are filled only after that, because FillStatusesForChange reads
        /// the selection.
        /// </summary>
        private void RefreshData(CompetitionDocumentInfo document)
        {
            int? agencyId = GlobalOperatorInfo.SelectedAuthorizedAgency != null
                ? GlobalOperatorInfo.SelectedAuthorizedAgency.Id
                : (int?)null;

            _data = ServerProxyCommon.Instance.GetCompetitionDocumentsAndPatterns(_competition, agencyId);
            FillDocumentsList(document);
            FillStatusesForChange();

            // These ValueMember and DisplayMember values replace the ones set in
            // InitializeComponent.
            cbDocType.DataSource = _data.PatternTypes;
            cbDocType.ValueMember = "ID";
            cbDocType.DisplayMember = "Name";

            if (Parameters.Instance["UseWordDocPattern"])
            {
                FillTemplates();
            }
        }

        /// <summary>
        /// Lists the patterns whose PatternType equals the selected pattern type ID. It returns
        /// before clearing when there is no data or SelectedValue is not an int, so in those cases
        /// the old pattern list stays on screen.
        /// </summary>
        private void FillTemplates()
        {
            if (_data == null)
            {
                return;
            }
            if (!(cbDocType.SelectedValue is int))
            {
                return;
            }

            int patternType = (int)cbDocType.SelectedValue;
            listPatterns.Items.Clear();
            foreach (DocumentPatternInfo pattern in _data.Patterns)
            {
                if (pattern.PatternType == patternType)
                {
                    var item = new ListViewItem();
                    item.Tag = pattern;
                    item.Text = pattern.Name;
                    listPatterns.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Both null and the database minimum timestamp show as an empty cell. Other values use
        /// DateTime.ToString in the current culture.
        /// </summary>
        private static string FormatDate(DateTime? value)
        {
            if (value.HasValue && value.Value != Constants.MinDBTimeStamp)
            {
                return value.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Maps a document to its working copy in the Documents folder beside the executable; for
        /// example, FileName "a.doc" gives &lt;startup&gt;\Documents\a.doc. The resolved path must
        /// start with the folder plus a separator, so "..\a.doc", a rooted name outside the folder,
        /// or a null name (which resolves to the folder itself) throws InvalidDataException. The
        /// prefix test ignores case.
        /// </summary>
        private static string GetLocalDocumentPath(CompetitionDocumentInfo document)
        {
            string baseFolder = Path.GetFullPath(Path.Combine(Application.StartupPath, "Documents"));
            string path = Path.GetFullPath(Path.Combine(baseFolder, document.FileName ?? string.Empty));
            if (!path.StartsWith(baseFolder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("Недопустимое имя файла документа: " + document.FileName);
            }
            return path;
        }

        /// <summary>
        /// Rewrites an existing row in place after its document changes. The SubItems must already
        /// exist as FillDocumentsList created them under the same UsePlannedPublicDate setting.
        /// index starts at 1 because column 0 is the item text.
        /// </summary>
        private void UpdateItem(ListViewItem item)
        {
            var document = item.Tag as CompetitionDocumentInfo;

            item.Text = FormatDate(document.DateCreate);

            int index = 1;
            if (Parameters.Instance["UsePlannedPublicDate"])
            {
                item.SubItems[index++].Text = FormatDate(document.PlannedDatePublic);
            }
            item.SubItems[index++].Text = FormatDate(document.DatePublic);
            item.SubItems[index++].Text = document.DocumentName;

            string statusName = string.Empty;
            // The first status with a matching code supplies the name; an unknown code leaves the
            // cell empty.
            foreach (CompetitionDocumentStatusInfo status in _data.Statuses)
            {
                if (status.Status == document.Status)
                {
                    statusName = status.Name;
                    break;
                }
            }
            item.SubItems[index++].Text = statusName;

            if (document.Locked)
            {
                item.SubItems[index++].Text = "Да";
            }
            else
            {
                item.SubItems[index++].Text = "Нет";
            }
            item.SubItems[index++].Text = document.BlockingName;

            // An embedded LinkLabel covers the name cell, so its text must be updated too; a row
            // without a link is skipped.
            Control link = listDocuments.GetEmbeddedControl(columnHeaderDocumentName.Index, item.Index);
            if (link != null)
            {
                ((LinkLabel)link).Text = document.DocumentName;
            }
        }

        /// <summary>
        /// Rebuilds every row from _data.Documents, skips those marked DELETED, and selects the row
        /// whose document Equal reports as matching the argument. Each row gets a LinkLabel over
        /// its name cell with the document in Tag, which linkOpenDocument_Click reads.
        /// </summary>
        private void FillDocumentsList(CompetitionDocumentInfo SelectedDocument)
        {
            if (_data == null)
            {
                return;
            }

            listDocuments.Items.Clear();
            foreach (CompetitionDocumentInfo document in _data.Documents)
            {
                if (document.DocumentState == "DELETED")
                {
                    continue;
                }

                var item = new ListViewItem();
                if (document.Equal(SelectedDocument))
                {
                    item.Selected = true;
                }
                item.Tag = document;
                item.Text = FormatDate(document.DateCreate);

                if (Parameters.Instance["UsePlannedPublicDate"])
                {
                    item.SubItems.Add(FormatDate(document.PlannedDatePublic));
                }
                item.SubItems.Add(FormatDate(document.DatePublic));
                item.SubItems.Add(document.DocumentName);

                string statusName = string.Empty;
                // Unlike the loop in UpdateItem, this one does not stop at a match, so if status
                // codes repeat, the last name wins here.
                foreach (CompetitionDocumentStatusInfo status in _data.Statuses)
                {
                    if (status.Status == document.Status)
                    {
                        statusName = status.Name;
                    }
                }
                item.SubItems.Add(statusName);

                if (document.Locked)
                {
                    item.SubItems.Add("Да");
                }
                else
                {
                    item.SubItems.Add("Нет");
                }
                item.SubItems.Add(document.BlockingName);

                // The item is added before its link because item.Index is -1 until the item
                // belongs to the list, and AddEmbeddedControl needs the real row index.
                listDocuments.Items.Add(item);

                var link = new LinkLabel();
                link.Text = document.DocumentName;
                link.Click += linkOpenDocument_Click;
                link.Tag = document;
                listDocuments.AddEmbeddedControl(link, columnHeaderDocumentName.Index, item.Index);
            }
        }

        /// <summary>
        /// A published document that is not withdrawn (any Status other than CANCELPUBLIC) lets the
        /// user pick the public or the working version through the DocumentVersionChoise events.
        /// Any other document downloads its working version (isPublic false) at once.
        /// </summary>
        private void linkOpenDocument_Click(object sender, EventArgs e)
        {
            var document = ((LinkLabel)sender).Tag as CompetitionDocumentInfo;
            if (document == null)
            {
                return;
            }

            if (document.DatePublic.HasValue && document.Status != "CANCELPUBLIC")
            {
                using (var versionChoise = new DocumentVersionChoise(document))
                {
                    versionChoise.PublicDoc += VersionChoise_PublicDoc;
                    versionChoise.WorkDoc += VersionChoise_WorkDoc;
                    versionChoise.ShowDialog(this);
                }
            }
            else
            {
                var progressBar = new FileDownloadStateBar();
                progressBar.Show(this);
                var thread = new Thread(OpenDocument);
                thread.IsBackground = true;
                // The array holds the document, isPublic and the progress bar, in the order the
                // casts in OpenDocument and EditDocument expect. IsBackground means this thread
                // does not keep the process alive.
                thread.Start(new object[] { document, false, progressBar });
            }
        }

        /// <summary>
        /// The two version handlers differ only in the isPublic flag they pass to OpenDocument.
        /// </summary>
        private void VersionChoise_WorkDoc(object sender, DocumentVersionSelectedEventArgs e)
        {
            CompetitionDocumentInfo document = e.Document;
            var progressBar = new FileDownloadStateBar();
            progressBar.Show();
            var thread = new Thread(OpenDocument);
            thread.IsBackground = true;
            thread.Start(new object[] { document, false, progressBar });
        }

        private void VersionChoise_PublicDoc(object sender, DocumentVersionSelectedEventArgs e)
        {
            CompetitionDocumentInfo document = e.Document;
            var progressBar = new FileDownloadStateBar();
            progressBar.Show(this);
            var thread = new Thread(OpenDocument);
            thread.IsBackground = true;
            thread.Start(new object[] { document, true, progressBar });
        }

        /// <summary>
        /// Runs on a worker thread. The file goes to the temp folder under a random name with the
        /// document's own extension, so Process.Start opens it in whatever application is
        /// registered for that extension.
        /// </summary>
        private void OpenDocument(object parameters)
        {
            var args = (object[])parameters;
            var document = (CompetitionDocumentInfo)args[0];
            bool isPublic = (bool)args[1];
            var progressBar = (FileDownloadStateBar)args[2];

            string path = Path.GetTempPath() + Path.GetRandomFileName() + Path.GetExtension(document.FileName);
            path = DownloadDocument(document, isPublic, progressBar, path);
            // The bar is closed from this worker thread as soon as the download ends, whether or
            // not it succeeded. A failed download returns an empty path, and nothing is opened.
            progressBar.Close();

            if (path != string.Empty)
            {
                Process.Start(path);
            }
        }

        /// <summary>
        /// Runs on a worker thread and downloads the working version into the local copy from
        /// GetLocalDocumentPath, overwriting any older copy. For .doc and .rtf files it fetches the
        /// bookmark data set and passes it to AddDataToDocument before the file is opened. The
        /// extension test is case-sensitive, and a failed download gives an empty path whose empty
        /// extension skips that step.
        /// </summary>
        private void EditDocument(object parameters)
        {
            var args = (object[])parameters;
            var document = (CompetitionDocumentInfo)args[0];
            bool isPublic = (bool)args[1];
            var progressBar = (FileDownloadStateBar)args[2];

            string path = GetLocalDocumentPath(document);
            path = DownloadDocument(document, isPublic, progressBar, path);

            if (Path.GetExtension(path) == ".doc" || Path.GetExtension(path) == ".rtf")
            {
                DataSet bookmarks = ServerProxyCommon.Instance.GetCompetitionDocumentBookmarksData(document.CompId, document.ID);
                AddDataToDocument(path, bookmarks);
            }
            progressBar.Close();

            if (path != string.Empty)
            {
                Process.Start(path);
            }
        }

        /// <summary>
        /// Fetches the file info, then the parts by index starting at 0. A null info shows a
        /// message and returns an empty string. FileMode.Create overwrites an existing copy. A null
        /// part does the same and removes the partial file.
        /// </summary>
        private string DownloadDocument(CompetitionDocumentInfo document, bool IsPublic, FileDownloadStateBar progressBar, string path)
        {
            progressBar.DownloadName("Получение информации");
            DownloadFileInfo fileInfo = ServerProxyCommon.Instance.GetCompetitionDocumentFileInfo(document.ID, IsPublic);
            if (fileInfo == null)
            {
                progressBar.Message("Ошибка при приёме файла!", "Приём файла");
                return string.Empty;
            }

            // The part list is only counted for the progress maximum; the parts themselves are
            // requested by index.
            progressBar.MaximumValue(fileInfo.Parts.Count);
            // Needed the first time, when the Documents folder for working copies may not exist
            // yet.
            if (!Directory.Exists(Path.GetDirectoryName(path)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }

            progressBar.DownloadName("Загрузка файла");
            int partIndex = 0;
            using (var stream = new FileStream(path, FileMode.Create))
            {
                foreach (DownloadFileInfo part in fileInfo.Parts)
                {
                    // partIndex++ sends the current index and then leaves the count of parts
                    // fetched so far. For three parts, the server receives 0, 1, 2 and the bar
                    // reports 1, 2, 3 against a maximum of 3.
                    byte[] data = ServerProxyCommon.Instance.GetCompetitionDocumentFilePart(document.ID, partIndex++, IsPublic);
                    progressBar.Percent(partIndex);
                    if (data == null)
                    {
                        stream.Close();
                        File.Delete(path);
                        progressBar.Message("Ошибка при приёме файла!", "Приём файла");
                        return string.Empty;
                    }
                    stream.Write(data, 0, data.Length);
                }
                stream.Close();
            }
            return path;
        }

        /// <summary>
        /// Remembers the selected document so that the same row is selected again after the reload.
        /// </summary>
        private void bRefresh_Click(object sender, EventArgs e)
        {
            CompetitionDocumentInfo document = null;
            if (listDocuments.SelectedItems.Count != 0)
            {
                ListViewItem item = listDocuments.SelectedItems[0];
                document = item.Tag as CompetitionDocumentInfo;
            }
            RefreshData(document);
        }

        /// <summary>
        /// Journal entries are looked up by the "WordDoc" description and the document ID; a null
        /// result shows nothing.
        /// </summary>
        private void miDocumentHistory_Click(object sender, EventArgs e)
        {
            if (listDocuments.SelectedItems.Count == 0)
            {
                return;
            }

            ListViewItem item = listDocuments.SelectedItems[0];
            var document = item.Tag as CompetitionDocumentInfo;
            if (document == null)
            {
                return;
            }

            var history = ServerProxyCommon.Instance.GetWebDocJournalDataByDescription("WordDoc", document.ID);
            if (history != null)
            {
                using (var historyForm = new HistoryForm(history) { ShowData = true })
                {
                    historyForm.ShowDialog(this);
                }
            }
        }

        private void cbDocType_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillTemplates();
        }

        /// <summary>
        /// A NEW document is first saved through SaveData, which also reloads the list. A lock held
        /// by another user stops the change, and so does a missing "old-new" permission such as
        /// "NEW-ONCONFIRM". If the current user holds the lock and a local copy exists, its bytes
        /// are uploaded first so the server has the edits. Then a comment may be collected, and the
        /// server changes the status.
        /// </summary>
        private void bChangeStatus_Click(object sender, EventArgs e)
        {
            if (listDocuments.SelectedItems.Count == 0)
            {
                return;
            }
            if (cbCompDocStatus.Items.Count == 0)
            {
                return;
            }

            ListViewItem item = listDocuments.SelectedItems[0];
            var document = item.Tag as CompetitionDocumentInfo;
            if (document == null)
            {
                return;
            }

            string newStatus = cbCompDocStatus.SelectedValue.ToString();
            if (document.DocumentState == "NEW")
            {
                document.Mark = true;
                document = SaveData();
                if (document == null)
                {
                    return;
                }
            }

            // An empty Blocking means that nobody holds the lock.
            if (document.Blocking != string.Empty && document.Blocking != OperatorConfig.Instance.Common.Transport.UserId)
            {
                MessageBox.Show(this, "Документ заблокирован другим пользователем! Смена статуса невозможна", "Смена статуса", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            string oldStatus = document.Status;
            if (!PermissionSet.LocalPermissions["WordDoc", oldStatus + "-" + newStatus])
            {
                MessageBox.Show(this, "Недостаточно прав!", "Смена статуса");
                return;
            }

            if (document.Blocking != string.Empty && document.Blocking == OperatorConfig.Instance.Common.Transport.UserId && File.Exists(GetLocalDocumentPath(document)))
            {
                using (var stream = new FileStream(GetLocalDocumentPath(document), FileMode.Open))
                {
                    document.Body = new byte[stream.Length];
                    stream.Read(document.Body, 0, (int)stream.Length);
                    ServerProxyCommon.Instance.SaveCompetitionDocument(document);
                }
            }

            string comment = string.Empty;
            // Closing either comment form without OK still changes the status, only with an empty
            // comment.
            if (newStatus == "REJECTED")
            {
                var rejectForm = new RejectDocumentForm();
                if (rejectForm.ShowDialog(this) == DialogResult.OK)
                {
                    comment = rejectForm.CommentText;
                }
            }
            if (newStatus == "ONCONFIRM" && Parameters.Instance["UseNoteDocONCONFIRM"])
            {
                var noteForm = new NoteStatusONCONFIRMForm();
                if (noteForm.ShowDialog(this) == DialogResult.OK)
                {
                    comment = noteForm.CommentText;
                }
            }

            // The server reports failure as a non-empty message; an empty string means success.
            string error = ServerProxyCommon.Instance.ChangeCompetitionDocumentStatus(document.ID, newStatus, comment);
            if (error != string.Empty)
            {
                MessageBox.Show(this, error, "Смена статуса");
                return;
            }

            // The row is looked up again by ID because SaveData may have rebuilt every
            // ListViewItem. The new status is then applied locally, and the list of target
            // statuses is rebuilt for it.
            item = GetItemByDocId(document.ID);
            document = item.Tag as CompetitionDocumentInfo;
            if (document == null)
            {
                RefreshData(document);
            }
            document.Status = newStatus;
            UpdateItem(item);
            FillStatusesForChange();
        }

        /// <summary>
        /// Scans the rows one by one and returns null when no row shows that ID.
        /// </summary>
        private ListViewItem GetItemByDocId(int id)
        {
            foreach (ListViewItem item in listDocuments.Items)
            {
                var document = item.Tag as CompetitionDocumentInfo;
                if (document != null && document.ID == id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// WordDocForm edits the document object in place. On OK only the row is redrawn, and the
        /// change reaches the server with the next SaveData.
        /// </summary>
        private void bDocCard_Click(object sender, EventArgs e)
        {
            if (listDocuments.SelectedItems.Count == 0)
            {
                return;
            }

            ListViewItem item = listDocuments.SelectedItem;
            var document = item.Tag as CompetitionDocumentInfo;
            if (document == null)
            {
                return;
            }

            using (var docForm = new WordDocForm(document, _data.Types, _data.Settings))
            {
                docForm.ShowDialog(this);
                if (docForm.DialogResult == DialogResult.OK)
                {
                    UpdateItem(item);
                }
            }
        }

        private void bSave_Click(object sender, EventArgs e)
        {
            SaveData();
        }

        /// <summary>
        /// Flags the selected document with Mark, then sends the whole document list in one call,
        /// including NEW entries and those marked DELETED. The returned document is reselected
        /// after RefreshData and handed back to callers, which stop when it is null.
        /// </summary>
        private CompetitionDocumentInfo SaveData()
        {
            CompetitionDocumentInfo document = null;
            if (listDocuments.SelectedItems.Count != 0)
            {
                ListViewItem item = listDocuments.SelectedItem;
                document = item.Tag as CompetitionDocumentInfo;
                if (document != null)
                {
                    document.Mark = true;
                }
            }

            document = ServerProxyCommon.Instance.SaveCompetitionDocuments(_data.Documents.ToArray());
            RefreshData(document);
            return document;
        }

        /// <summary>
        /// Requires the "&lt;status&gt;Delete" permission, for example "PUBLICDelete". For a PUBLIC
        /// document, the refusal message adds a hint to withdraw it through a status change
        /// instead.
        /// </summary>
        private void bDeleteDocument_Click(object sender, EventArgs e)
        {
            if (listDocuments.SelectedItems.Count == 0)
            {
                return;
            }

            ListViewItem item = listDocuments.SelectedItem;
            var document = item.Tag as CompetitionDocumentInfo;
            if (document == null)
            {
                return;
            }

            if (!PermissionSet.LocalPermissions["WordDoc", document.Status + "Delete"])
            {
                string message = "Недостаточно прав!";
                if (document.Status == "PUBLIC")
                {
                    message += " Для снятия документа с публикации воспользуйтесь соответствующим статусом.";
                }
                MessageBox.Show(this, message, "Удаление документа", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // A NEW document was never saved, so it is simply dropped. A saved one stays in the
            // list marked DELETED, so that SaveData can send the deletion; FillDocumentsList hides
            // it.
            if (document.DocumentState == "NEW")
            {
                _data.Documents.Remove(document);
            }
            else
            {
                document.DocumentState = "DELETED";
            }
            listDocuments.Items.Remove(item);
        }

        /// <summary>
        /// Builds an empty NEW document for this competition. It joins _data.Documents only if the
        /// card form returns OK, and it exists only locally until saved.
        /// </summary>
        private void bUploadDoc_Click(object sender, EventArgs e)
        {
            var document = new CompetitionDocumentInfo();
            document.CompId = _competition;
            document.Status = "NEW";
            document.DocumentState = "NEW";

            using (var docForm = new WordDocForm(document, _data.Types, _data.Settings))
            {
                docForm.ShowDialog(this);
                if (docForm.DialogResult == DialogResult.OK)
                {
                    _data.Documents.Add(document);
                    FillDocumentsList(document);
                }
            }
        }

        private void bAddDocByPattern_Click(object sender, EventArgs e)
        {
            if (listPatterns.SelectedItems.Count == 0)
            {
                return;
            }

            ListViewItem item = listPatterns.SelectedItems[0];
            var pattern = item.Tag as DocumentPatternInfo;
            if (pattern == null)
            {
                return;
            }

            var document = new CompetitionDocumentInfo();
            document.CompId = _competition;
            document.Pattern = pattern.ID;
            document.DocumentState = "NEW";
            document.DocumentName = pattern.Name;
            document.Status = "NEW";
            // The first document type becomes the default, or -1 when there are no types.
            document.Type = _data.Types.Count > 0 ? _data.Types[0].ID : -1;

            using (var docForm = new WordDocForm(document, _data.Types, _data.Settings))
            {
                if (docForm.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
            }

            _data.Documents.Add(document);
            FillDocumentsList(document);
        }

        /// <summary>
        /// A NEW document is saved first so that it has a server record. A lock held by someone
        /// else, or a missing "&lt;status&gt;Edit" permission, stops here. If the current user
        /// already holds the lock, the local copy is opened, or downloaded again when it is
        /// missing. Otherwise the server lock is requested: on refusal nothing happens, and on
        /// success the working copy is downloaded and opened by EditDocument.
        /// </summary>
        private void buttonEditDoc_Click(object sender, EventArgs e)
        {
            if (listDocuments.SelectedItems.Count == 0)
            {
                return;
            }

            ListViewItem item = listDocuments.SelectedItem;
            var document = item.Tag as CompetitionDocumentInfo;
            if (document == null)
            {
                return;
            }

            if (document.DocumentState == "NEW")
            {
                document.Mark = true;
                document = SaveData();
                if (document == null)
                {
                    return;
                }
            }

            if (document.Locked && document.Blocking != OperatorConfig.Instance.Common.Transport.UserId)
            {
                MessageBox.Show(this, "Документ заблокирован другим пользователем!", "Редактирование документа", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            if (!PermissionSet.LocalPermissions["WordDoc", document.Status + "Edit"])
            {
                MessageBox.Show(this, "Недостаточно прав!", "Редактирование документа", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            FileDownloadStateBar progressBar;
            Thread thread;
            if (document.Locked && document.Blocking == OperatorConfig.Instance.Common.Transport.UserId)
            {
                if (!File.Exists(GetLocalDocumentPath(document)))
                {
                    progressBar = new FileDownloadStateBar();
                    progressBar.Show(this);
                    thread = new Thread(EditDocument);
                    thread.IsBackground = true;
                    thread.Start(new object[] { document, false, progressBar });
                    return;
                }
                Process.Start(GetLocalDocumentPath(document));
                return;
            }

            bool locked = ServerProxyCommon.Instance.LockCompetitionFile(document.ID);
            if (!locked)
            {
                return;
            }

            // The lock fields are set locally so the row shows the lock without a reload.
            document.Locked = true;
            document.Blocking = OperatorConfig.Instance.Common.Transport.UserId;
            UpdateItem(item);

            progressBar = new FileDownloadStateBar();
            progressBar.Show(this);
            thread = new Thread(EditDocument);
            thread.IsBackground = true;
            thread.Start(new object[] { document, false, progressBar });
        }

        /// <summary>
        /// Loads Region.dll from the startup folder by reflection, creates a
        /// Velvotra.RegionDLL.CompDoc and calls its CreateCompetitionDocumentData with the file
        /// path and the bookmark data set. Each missing piece shows its own message and returns
        /// false. constructors[0] is invoked with no arguments, so that constructor must take none.
        /// </summary>
        private bool AddDataToDocument(string path, DataSet data)
        {
            string libraryName = "Region.dll";
            string libraryPath = Application.StartupPath + "\\" + libraryName;
            if (!File.Exists(libraryPath))
            {
                MessageBox.Show(this, "Не найден файл работы с документацией!", "Работа с документацией", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            Assembly assembly = Assembly.LoadFile(libraryPath);
            if (assembly == null)
            {
                MessageBox.Show(this, "Не удалось загрузить файл работы с документацией!", "Работа с документацией", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            Type type = assembly.GetType("Velvotra.RegionDLL.CompDoc");
            if (type == null)
            {
                MessageBox.Show(this, "Не удалось сформировать документацию! Ошибка 01", "Работа с документацией", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            MethodInfo method = type.GetMethod("CreateCompetitionDocumentData");
            if (method == null)
            {
                MessageBox.Show(this, "Не удалось сформировать документацию! Ошибка 02", "Работа с документацией", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            ConstructorInfo[] constructors = type.GetConstructors();
            if (constructors.Length <= 0)
            {
                MessageBox.Show(this, "Не удалось сформировать документацию! Ошибка 03", "Работа с документаицей", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            object instance = constructors[0].Invoke(null);
            method.Invoke(instance, new object[] { path, data });
            return true;
        }

        /// <summary>
        /// Discards local edits, and only for a locked document whose Blocking is empty or belongs
        /// to the current user. The server lock is released first, and if that fails nothing local
        /// changes. After that, the local copy is deleted with any delete error ignored, and the
        /// row shows the document unlocked.
        /// </summary>
        private void miCancelDocument_Click(object sender, EventArgs e)
        {
            if (listDocuments.SelectedItems.Count == 0)
            {
                return;
            }

            ListViewItem item = listDocuments.SelectedItem;
            var document = item.Tag as CompetitionDocumentInfo;
            if (document == null)
            {
                return;
            }
            if (!document.Locked)
            {
                return;
            }
            if (document.Blocking != string.Empty && document.Blocking != OperatorConfig.Instance.Common.Transport.UserId)
            {
                return;
            }

            string error = ServerProxyCommon.Instance.CancelLockCompetitionFile(document.ID);
            if (error != string.Empty)
            {
                MessageBox.Show(this, error, "Ошибка при отмене изменений!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            if (File.Exists(GetLocalDocumentPath(document)))
            {
                try
                {
                    File.Delete(GetLocalDocumentPath(document));
                }
                catch
                {
                }
            }

            document.Blocking = string.Empty;
            document.BlockingName = string.Empty;
            document.Locked = false;
            UpdateItem(item);
        }

        /// <summary>
        /// For a document locked by the current user, uploads the local copy as Body through
        /// SaveCompetitionDocument and clears the lock fields locally. The local copy is then
        /// deleted whenever it exists, even when no upload took place, and delete errors are
        /// ignored.
        /// </summary>
        private void miSaveDocument_Click(object sender, EventArgs e)
        {
            if (listDocuments.SelectedItems.Count == 0)
            {
                return;
            }

            ListViewItem item = listDocuments.SelectedItem;
            var document = item.Tag as CompetitionDocumentInfo;
            if (document == null)
            {
                return;
            }
            if (!document.Locked)
            {
                return;
            }

            if (document.Blocking != string.Empty && document.Blocking == OperatorConfig.Instance.Common.Transport.UserId)
            {
                using (var stream = new FileStream(GetLocalDocumentPath(document), FileMode.Open))
                {
                    document.Body = new byte[stream.Length];
                    stream.Read(document.Body, 0, (int)stream.Length);
                    ServerProxyCommon.Instance.SaveCompetitionDocument(document);
                }
                document.Locked = false;
                document.BlockingName = document.Blocking = string.Empty;
                UpdateItem(item);
            }

            if (File.Exists(GetLocalDocumentPath(document)))
            {
                try
                {
                    File.Delete(GetLocalDocumentPath(document));
                }
                catch
                {
                }
            }
        }

        private void listDocuments_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillStatusesForChange();
        }

        /// <summary>
        /// Fills the status combo with the targets allowed from the selected document's status,
        /// using "current-target" permission keys; for example, current "NEW" and target
        /// "ONCONFIRM" checks "NEW-ONCONFIRM". With no selection the current part is empty, which
        /// gives keys like "-ONCONFIRM". It reads _data.Statuses, so data must already be loaded.
        /// </summary>
        private void FillStatusesForChange()
        {
            string currentStatus = string.Empty;
            if (listDocuments.SelectedItems.Count != 0)
            {
                ListViewItem item = listDocuments.SelectedItems[0];
                var document = item.Tag as CompetitionDocumentInfo;
                if (document != null)
                {
                    currentStatus = document.Status;
                }
            }

            var statuses = new List<CompetitionDocumentStatusInfo>();
            foreach (CompetitionDocumentStatusInfo status in _data.Statuses)
            {
                if (PermissionSet.LocalPermissions["WordDoc", currentStatus + "-" + status.Status])
                {
                    statuses.Add(status);
                }
            }

            cbCompDocStatus.DataSource = statuses;
            cbCompDocStatus.ValueMember = "Status";
            cbCompDocStatus.DisplayMember = "Name";
        }

        /// <summary>
        /// Disposes the component container on an explicit dispose, then disposes the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout. The left side holds the pattern set combo, the add-by-pattern
        /// button and the pattern list. The right side holds the button toolbar with the status
        /// combo, the document list and a hidden message label, and the menu carries save, cancel
        /// and history. The document list receives its columns later, in
        /// InitializeComponentAdditional.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(CompetitionDocuments));
            splitContainer1 = new SplitContainer();
            panel2 = new Panel();
            listPatterns = new ListView();
            columnHeader1 = new ColumnHeader();
            panel3 = new Panel();
            bAddDocByPattern = new Button();
            groupBox1 = new GroupBox();
            cbDocType = new ComboBox();
            listDocuments = new ListViewEx();
            labelMessage = new Label();
            panel1 = new Panel();
            bSave = new Button();
            bUploadDoc = new Button();
            bRefresh = new Button();
            buttonEditDoc = new Button();
            bDeleteDocument = new Button();
            bChangeStatus = new Button();
            cbCompDocStatus = new ComboBox();
            bDocCard = new Button();
            menuStrip1 = new MenuStrip();
            документToolStripMenuItem = new ToolStripMenuItem();
            miSaveDocument = new ToolStripMenuItem();
            miCancelDocument = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            miDocumentHistory = new ToolStripMenuItem();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            panel2.SuspendLayout();
            panel3.SuspendLayout();
            groupBox1.SuspendLayout();
            panel1.SuspendLayout();
            menuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new System.Drawing.Point(0, 24);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Panel1.Controls.Add(panel2);
            splitContainer1.Panel2.Controls.Add(listDocuments);
            splitContainer1.Panel2.Controls.Add(labelMessage);
            splitContainer1.Panel2.Controls.Add(panel1);
            splitContainer1.Size = new System.Drawing.Size(958, 426);
            splitContainer1.SplitterDistance = 202;
            splitContainer1.TabIndex = 0;
            // 
            // panel2
            // 
            panel2.Controls.Add(listPatterns);
            panel2.Controls.Add(panel3);
            panel2.Controls.Add(groupBox1);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new System.Drawing.Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(202, 426);
            panel2.TabIndex = 0;
            // 
            // listPatterns
            // 
            listPatterns.Columns.AddRange(new ColumnHeader[] { columnHeader1 });
            listPatterns.Dock = DockStyle.Fill;
            listPatterns.FullRowSelect = true;
            listPatterns.GridLines = true;
            listPatterns.HideSelection = false;
            listPatterns.Location = new System.Drawing.Point(0, 95);
            listPatterns.Name = "listPatterns";
            listPatterns.Size = new System.Drawing.Size(202, 331);
            listPatterns.TabIndex = 3;
            listPatterns.UseCompatibleStateImageBehavior = false;
            listPatterns.View = View.Details;
            // 
            // columnHeader1
            // 
            columnHeader1.Text = "Шаблон документации";
            columnHeader1.Width = 192;
            // 
            // panel3
            // 
            panel3.Controls.Add(bAddDocByPattern);
            panel3.Dock = DockStyle.Top;
            panel3.Location = new System.Drawing.Point(0, 54);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(202, 41);
            panel3.TabIndex = 19;
            // 
            // bAddDocByPattern
            // 
            bAddDocByPattern.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            bAddDocByPattern.FlatStyle = FlatStyle.Flat;
            bAddDocByPattern.ForeColor = System.Drawing.SystemColors.Control;
            bAddDocByPattern.Image = (System.Drawing.Image)resources.GetObject("bAddDocByPattern.Image");
            bAddDocByPattern.Location = new System.Drawing.Point(155, 6);
            bAddDocByPattern.Name = "bAddDocByPattern";
            bAddDocByPattern.Size = new System.Drawing.Size(44, 32);
            bAddDocByPattern.TabIndex = 2;
            bAddDocByPattern.Click += bAddDocByPattern_Click;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(cbDocType);
            groupBox1.Dock = DockStyle.Top;
            groupBox1.Location = new System.Drawing.Point(0, 0);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(202, 54);
            groupBox1.TabIndex = 18;
            groupBox1.TabStop = false;
            groupBox1.Text = "Набор шаблонов";
            // 
            // cbDocType
            // 
            cbDocType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbDocType.DisplayMember = "Descr";
            cbDocType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbDocType.Location = new System.Drawing.Point(8, 24);
            cbDocType.Name = "cbDocType";
            cbDocType.Size = new System.Drawing.Size(186, 21);
            cbDocType.TabIndex = 1;
            cbDocType.ValueMember = "WordDocType_Id";
            cbDocType.SelectedIndexChanged += cbDocType_SelectedIndexChanged;
            // 
            // listDocuments
            // 
            listDocuments.Dock = DockStyle.Fill;
            listDocuments.FullRowSelect = true;
            listDocuments.GridLines = true;
            listDocuments.HideSelection = false;
            listDocuments.Location = new System.Drawing.Point(0, 54);
            listDocuments.MultiSelect = false;
            listDocuments.Name = "listDocuments";
            listDocuments.Size = new System.Drawing.Size(752, 359);
            listDocuments.TabIndex = 2;
            listDocuments.UseCompatibleStateImageBehavior = false;
            listDocuments.View = View.Details;
            listDocuments.SelectedIndexChanged += listDocuments_SelectedIndexChanged;
            // 
            // labelMessage
            // 
            labelMessage.AutoSize = true;
            labelMessage.Dock = DockStyle.Bottom;
            labelMessage.Location = new System.Drawing.Point(0, 413);
            labelMessage.Name = "labelMessage";
            labelMessage.Size = new System.Drawing.Size(0, 13);
            labelMessage.TabIndex = 1;
            labelMessage.Visible = false;
            // 
            // panel1
            // 
            panel1.Controls.Add(bSave);
            panel1.Controls.Add(bUploadDoc);
            panel1.Controls.Add(bRefresh);
            panel1.Controls.Add(buttonEditDoc);
            panel1.Controls.Add(bDeleteDocument);
            panel1.Controls.Add(bChangeStatus);
            panel1.Controls.Add(cbCompDocStatus);
            panel1.Controls.Add(bDocCard);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(752, 54);
            panel1.TabIndex = 0;
            // 
            // bSave
            // 
            bSave.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            bSave.FlatStyle = FlatStyle.Flat;
            bSave.ForeColor = System.Drawing.SystemColors.Control;
            bSave.Image = (System.Drawing.Image)resources.GetObject("bSave.Image");
            bSave.Location = new System.Drawing.Point(674, 8);
            bSave.Name = "bSave";
            bSave.Size = new System.Drawing.Size(40, 32);
            bSave.TabIndex = 10;
            bSave.Click += bSave_Click;
            // 
            // bUploadDoc
            // 
            bUploadDoc.FlatStyle = FlatStyle.Flat;
            bUploadDoc.ForeColor = System.Drawing.SystemColors.Control;
            bUploadDoc.Image = (System.Drawing.Image)resources.GetObject("bUploadDoc.Image");
            bUploadDoc.Location = new System.Drawing.Point(369, 8);
            bUploadDoc.Name = "bUploadDoc";
            bUploadDoc.Size = new System.Drawing.Size(40, 32);
            bUploadDoc.TabIndex = 8;
            bUploadDoc.Click += bUploadDoc_Click;
            // 
            // bRefresh
            // 
            bRefresh.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            bRefresh.FlatStyle = FlatStyle.Flat;
            bRefresh.ForeColor = System.Drawing.SystemColors.Control;
            bRefresh.Image = (System.Drawing.Image)resources.GetObject("bRefresh.Image");
            bRefresh.Location = new System.Drawing.Point(714, 8);
            bRefresh.Name = "bRefresh";
            bRefresh.Size = new System.Drawing.Size(40, 32);
            bRefresh.TabIndex = 11;
            bRefresh.Click += bRefresh_Click;
            // 
            // buttonEditDoc
            // 
            buttonEditDoc.Cursor = Cursors.Default;
            buttonEditDoc.FlatStyle = FlatStyle.Flat;
            buttonEditDoc.ForeColor = System.Drawing.SystemColors.Control;
            buttonEditDoc.Image = (System.Drawing.Image)resources.GetObject("buttonEditDoc.Image");
            buttonEditDoc.Location = new System.Drawing.Point(5, 8);
            buttonEditDoc.Name = "buttonEditDoc";
            buttonEditDoc.Size = new System.Drawing.Size(40, 32);
            buttonEditDoc.TabIndex = 4;
            buttonEditDoc.Click += buttonEditDoc_Click;
            // 
            // bDeleteDocument
            // 
            bDeleteDocument.FlatStyle = FlatStyle.Flat;
            bDeleteDocument.ForeColor = System.Drawing.SystemColors.Control;
            bDeleteDocument.Image = (System.Drawing.Image)resources.GetObject("bDeleteDocument.Image");
            bDeleteDocument.Location = new System.Drawing.Point(409, 8);
            bDeleteDocument.Name = "bDeleteDocument";
            bDeleteDocument.Size = new System.Drawing.Size(40, 32);
            bDeleteDocument.TabIndex = 9;
            bDeleteDocument.Click += bDeleteDocument_Click;
            // 
            // bChangeStatus
            // 
            bChangeStatus.FlatStyle = FlatStyle.Popup;
            bChangeStatus.Location = new System.Drawing.Point(181, 8);
            bChangeStatus.Name = "bChangeStatus";
            bChangeStatus.Size = new System.Drawing.Size(74, 35);
            bChangeStatus.TabIndex = 6;
            bChangeStatus.Text = "Сменить статус";
            bChangeStatus.Click += bChangeStatus_Click;
            // 
            // cbCompDocStatus
            // 
            cbCompDocStatus.DropDownStyle = ComboBoxStyle.DropDownList;
            cbCompDocStatus.DropDownWidth = 150;
            cbCompDocStatus.Location = new System.Drawing.Point(77, 16);
            cbCompDocStatus.Name = "cbCompDocStatus";
            cbCompDocStatus.Size = new System.Drawing.Size(96, 21);
            cbCompDocStatus.TabIndex = 5;
            // 
            // bDocCard
            // 
            bDocCard.FlatStyle = FlatStyle.Flat;
            bDocCard.ForeColor = System.Drawing.SystemColors.Control;
            bDocCard.Image = (System.Drawing.Image)resources.GetObject("bDocCard.Image");
            bDocCard.Location = new System.Drawing.Point(261, 8);
            bDocCard.Name = "bDocCard";
            bDocCard.Size = new System.Drawing.Size(40, 32);
            bDocCard.TabIndex = 7;
            bDocCard.Click += bDocCard_Click;
            // 
            // menuStrip1
            // 
            menuStrip1.Items.AddRange(new ToolStripItem[] { документToolStripMenuItem });
            menuStrip1.Location = new System.Drawing.Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new System.Drawing.Size(958, 24);
            menuStrip1.TabIndex = 1;
            menuStrip1.Text = "menuStrip1";
            // 
            // документToolStripMenuItem
            // 
            документToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { miSaveDocument, miCancelDocument, toolStripSeparator1, miDocumentHistory });
            документToolStripMenuItem.Name = "документToolStripMenuItem";
            документToolStripMenuItem.Size = new System.Drawing.Size(73, 20);
            документToolStripMenuItem.Text = "Документ";
            // 
            // miSaveDocument
            // 
            miSaveDocument.Name = "miSaveDocument";
            miSaveDocument.Size = new System.Drawing.Size(195, 22);
            miSaveDocument.Text = "Сохранить изменения";
            miSaveDocument.Click += miSaveDocument_Click;
            // 
            // miCancelDocument
            // 
            miCancelDocument.Name = "miCancelDocument";
            miCancelDocument.Size = new System.Drawing.Size(195, 22);
            miCancelDocument.Text = "Отменить изменения";
            miCancelDocument.Click += miCancelDocument_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(192, 6);
            // 
            // miDocumentHistory
            // 
            miDocumentHistory.Name = "miDocumentHistory";
            miDocumentHistory.Size = new System.Drawing.Size(195, 22);
            miDocumentHistory.Text = "История документа";
            miDocumentHistory.Click += miDocumentHistory_Click;
            // 
            // CompetitionDocuments
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(958, 450);
            Controls.Add(splitContainer1);
            Controls.Add(menuStrip1);
            MainMenuStrip = menuStrip1;
            Name = "CompetitionDocuments";
            Text = "Документация по торгам";
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.Panel2.PerformLayout();
            splitContainer1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            panel3.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            panel1.ResumeLayout(false);
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
