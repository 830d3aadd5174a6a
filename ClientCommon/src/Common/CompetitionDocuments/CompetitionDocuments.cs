/*
 * Shows the documents of one competition in a list and lets the user open, edit, lock, unlock,
 * add, delete, change the status of and save them through the server proxy. RefreshData loads one
 * snapshot of documents, statuses, types and patterns into _compDocData. FillDocumentsList draws
 * that snapshot, and FillStatusesForChange fills the status combo with the transitions the user is
 * allowed from the selected document's status. Downloads, uploads and status changes run on
 * background threads and reach controls only through Invoke. Uploads go in parts through
 * InvokeFileSending, which returns the Guid the server gives the temporary file; the document
 * carries that Guid when it is saved. _queue, _lock and _filesSending let a background save pick
 * up documents that are added while it is still uploading.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Velvotra.Common.Order;
using Velvotra.Common.Properties;
using Velvotra.Common.WPF.Customer;
using Velvotra.CompetitionDocuments;
using Velvotra.Config;
using Velvotra.Controls;
using Velvotra.Messages.Entities;
using Velvotra.Security;

namespace Velvotra.Common.CompetitionDocuments
{
  public partial class CompetitionDocuments : Form
  {
    /// <summary>
    /// Competition identifier used to load the documents from the server and passed to
    /// CompDocParamsForm when adding or editing parameters.
    /// </summary>
    private readonly int _compId;
    /// <summary>
    /// Код торгов
    /// </summary>
    private readonly string _compCode;
    /// <summary>
    /// Passed only to CompDocParamsForm when a new document is added.
    /// </summary>
    private readonly int _compType;

    /// <summary>
    /// Last snapshot loaded from the server. Its Documents list is changed locally by add, delete
    /// and status edits until a save sends it back, and RefreshData replaces the whole object, so
    /// unsaved local changes are dropped on refresh.
    /// </summary>
    private CompetitionDocumentsData _compDocData;
    /// <summary>
    /// Documents whose temporary file still has to be uploaded during SaveDataInThread;
    /// AddToolStripButtonClick also puts documents here while _filesSending is set, so the running
    /// save uploads them too.
    /// </summary>
    private ConcurrentQueue<CompetitionDocumentInfo> _queue;
    /// <summary>
    /// Guards additions to _compDocData.Documents against the ToArray copy that SaveDataInThread
    /// sends to the server.
    /// </summary>
    private object _lock;
    /// <summary>
    /// True while SaveDataInThread is draining _queue.
    /// </summary>
    private bool _filesSending;


    #region Конструктор

    /// <summary>
    /// The unlock button starts hidden and is shown only with the CanUnlockDocument permission. The
    /// planned publication date column is inserted at index 2 only when UsePlannedPublicDate is
    /// set, and FillDocumentsList and UpdateItem test the same parameter, so sub-item positions
    /// keep matching the columns. Data is loaded synchronously here, with no document preselected.
    /// </summary>
    public CompetitionDocuments(int compId, string name, string compCode, int compType)
    {
      InitializeComponent();
      unlockToolStripSeparator.Visible = false;
      unlockToolStripButton.Visible = false;
      if (Parameters.Instance["UsePlannedPublicDate"])
      {
        columnHeaderPlanendDatePublic.Text = "Планируемая дата размещения";
        columnHeaderPlanendDatePublic.Width = 110;
        documentsListVeiwEx.Columns.Insert(2, columnHeaderPlanendDatePublic);
      }
      if (PermissionSet.LocalPermissions["WordDoc", "CanUnlockDocument"])
      {
        unlockToolStripSeparator.Visible = true;
        unlockToolStripButton.Visible = true;
      }
      _compId = compId;
      _compType = compType;
      _lock = new object();
      _queue = new ConcurrentQueue<CompetitionDocumentInfo>();
      if (compCode != null) _compCode = compCode;
      // A non-empty name is appended in quotes to the designer title; an empty name leaves the
      // title unchanged.
      if (name != "") Text += string.Format("\"{0}\"", name);
      RefreshData(null);
      VelvotraHelpProvider.AddHelpProvider(this, "CompetitionDocuments");
    }

    #endregion

    #region Свойства

    /// <summary>
    /// Sealing the override means the assignment to Text in the constructor cannot reach an
    /// override in a derived class.
    /// </summary>
    public override sealed string Text
    {
      get { return base.Text; }
      set { base.Text = value; }
    }

    #endregion

    #region Вспомогательные методы

    /// <summary>
    /// Loads the competition's documents and patterns, scoped to the selected authorized agency's
    /// Id or to null when none is selected. It then rebuilds the list, reselecting the given
    /// document, and refilts the status combo. It touches controls, so worker threads call it
    /// through Invoke.
    /// </summary>
    private void RefreshData(CompetitionDocumentInfo document)
    {
      _compDocData = ServerProxyCommon.Instance.GetCompetitionDocumentsAndPatterns(_compId,
        GlobalOperatorInfo.SelectedAuthorizedAgency != null
          ? (int?)GlobalOperatorInfo.SelectedAuthorizedAgency.Id
          : null);
      FillDocumentsList(document);
      FillStatusesForChange();
    }

    /// <summary>
    /// Заполнение списка документов
    /// </summary>
    private void FillDocumentsList(CompetitionDocumentInfo selectedDocument)
    {
      // With no snapshot loaded the list is left as it is.
      if (_compDocData != null)
      {
        documentsListVeiwEx.Items.Clear();
        foreach (CompetitionDocumentInfo document in _compDocData.Documents)
        {
          // Documents marked DELETED stay in _compDocData.Documents, so the next save still sends
          // them, but they are not shown.
          if (document.DocumentState == "DELETED") continue;
          ListViewItem item = new ListViewItem();
          // The snapshot holds new instances after every refresh, so the earlier selection is
          // found again through Equal rather than by reference.
          if (document.Equal(selectedDocument))
            item.Selected = true;
          item.Tag = document;
          // A creation date equal to Constants.MinDBTimeStamp is shown blank, the same as a null
          // one.
          item.Text =
            document.DateCreate != null && document.DateCreate != Constants.MinDBTimeStamp
              ? document.DateCreate.ToString()
              : string.Empty;
          item.SubItems.Add(
            document.DatePublic != null && document.DatePublic != Constants.MinDBTimeStamp
              ? document.DatePublic.ToString()
              : string.Empty);
          // Sub-items must follow the column order: created, published, planned (optional), name,
          // status, locked, blocker, size. UpdateItem writes them by index in the same order.
          if (Parameters.Instance["UsePlannedPublicDate"])
            item.SubItems.Add(document.PlannedDatePublic != null &&
                              document.PlannedDatePublic != Constants.MinDBTimeStamp
              ? document.PlannedDatePublic.ToString()
              : string.Empty);
          item.SubItems.Add(document.DocumentName);
          item.SubItems.Add(GetDocStatusText(document.Status));
          item.SubItems.Add(document.Locked ? "Да" : "Нет");
          item.SubItems.Add(document.BlockingName);
          item.SubItems.Add(Utils.FileSize(document.FileSize));

          documentsListVeiwEx.Items.Add(item);

          // A LinkLabel tagged with the same document is laid over the name cell, and clicking it
          // opens the document. It uses item.Index, so it has to be added after the item joins the
          // list.
          LinkLabel lnk = new LinkLabel {Text = document.DocumentName, Tag = document};
          lnk.Click += linkOpenDocument_Click;
          documentsListVeiwEx.AddEmbeddedControl(lnk, columnHeaderDocumentName.Index, item.Index);
        }
      }
    }

    /// <summary>
    /// Looks up the display name of a status code by a linear search; an unknown code gives an
    /// empty string.
    /// </summary>
    private string GetDocStatusText(string status)
    {
      foreach (CompetitionDocumentStatusInfo si in _compDocData.Statuses)
      {
        if (si.Status == status) return si.Name;
      }
      return string.Empty;
    }

    /// <summary>
    /// Rewrites an existing row in place. counter starts at 1 because index 0 is item.Text. With
    /// the planned column on, name is at 3, status 4, locked 5 and blocker 6; with it off they
    /// shift down to 2..5. The size cell is not touched. Worker threads reach this through Invoke.
    /// </summary>
    private void UpdateItem(ListViewItem item, CompetitionDocumentInfo document)
    {
      item.Text = document.DateCreate != null && document.DateCreate != Constants.MinDBTimeStamp
        ? document.DateCreate.ToString()
        : string.Empty;
      int counter = 1;
      item.SubItems[counter++].Text = document.DatePublic != null &&
                                      document.DatePublic != Constants.MinDBTimeStamp
        ? document.DatePublic.ToString()
        : string.Empty;
      if (Parameters.Instance["UsePlannedPublicDate"])
        item.SubItems[counter++].Text = document.PlannedDatePublic != null &&
                                        document.PlannedDatePublic !=
                                        Constants.MinDBTimeStamp
          ? document.PlannedDatePublic.ToString()
          : string.Empty;
      item.SubItems[counter++].Text = document.DocumentName;
      string name = string.Empty;
      foreach (CompetitionDocumentStatusInfo si in _compDocData.Statuses)
      {
        if (si.Status == document.Status)
        {
          name = si.Name;
          break;
        }
      }
      item.SubItems[counter++].Text = name;
      item.SubItems[counter++].Text = document.Locked ? "Да" : "Нет";
      item.SubItems[counter].Text = document.BlockingName;
      Control emb = documentsListVeiwEx.GetEmbeddedControl(columnHeaderDocumentName.Index,
        item.Index);
      if (emb != null) ((LinkLabel) emb).Text = document.DocumentName;
    }

    /// <summary>
    /// Thread entry for viewing. parameters is {document, isPublic, progress bar}. The file is
    /// downloaded to a fresh random name in the temp folder with the original extension, so the
    /// shell opens it with the matching program and earlier copies are never overwritten.
    /// </summary>
    private void OpenDocument(object parameters)
    {
      CompetitionDocumentInfo document = (CompetitionDocumentInfo) ((object[]) parameters)[0];
      bool isPublic = (bool) ((object[]) parameters)[1];
      FileDownloadStateBar progressBar = (FileDownloadStateBar) ((object[]) parameters)[2];
      string path = Path.GetTempPath() + Path.GetRandomFileName() + Path.GetExtension(document.FileName);
      path = DownloadDocument(document, isPublic, progressBar, path);
      progressBar.Close();
      // An empty path means the download failed and the error was already reported, so nothing is
      // started.
      if (path != string.Empty)
      {
        System.Diagnostics.Process.Start(path);
      }
    }

    /// <summary>
    /// Thread entry for editing. Unlike OpenDocument, it downloads to the fixed local path that
    /// saveChangedDocument later uploads and that cancelling deletes.
    /// </summary>
    private void EditDocument(object parameters)
    {
      CompetitionDocumentInfo document = (CompetitionDocumentInfo) ((object[]) parameters)[0];
      bool isPublic = (bool) ((object[]) parameters)[1];
      FileDownloadStateBar progressBar = (FileDownloadStateBar) ((object[]) parameters)[2];
      string path = GetLocalDocumentPath(document);
      path = DownloadDocument(document, isPublic, progressBar, path);
      // Only Word and RTF files get bookmark data merged in. A failed download returns an empty
      // path whose extension is empty, so no merge is tried.
      if (Path.GetExtension(path) == ".doc" || Path.GetExtension(path) == ".rtf" ||
          Path.GetExtension(path) == ".docx")
      {
        DataSet data = ServerProxyCommon.Instance.GetCompetitionDocumentBookmarksData(document.CompId,
          document.ID);
        // The merge runs only when the first CompWordDoc row has DocData that is neither DB null
        // nor an empty string.
        if (data.Tables["CompWordDoc"].Rows.Count > 0 &&
            !data.Tables["CompWordDoc"].Rows[0].IsNull("DocData") &&
            !Equals(data.Tables["CompWordDoc"].Rows[0]["DocData"], ""))
        {
          AddDataToDocument(path, data);
        }
      }
      progressBar.Close();
      if (path != string.Empty)
      {
        System.Diagnostics.Process.Start(path);
      }
    }

    private void SendDocument(string documentName, string documentFilePath)
    {
      using (FileStream file = new FileStream(documentFilePath, FileMode.Open, FileAccess.Read))
      {
        int bufferSize = int.Parse(Parameters.Instance.GetValue("FilePartLength"));
        byte[] buffer = new byte[bufferSize];
        if (bufferSize <= file.Length)
        {
          file.Read(buffer, 0, bufferSize);
        }
        else
        {
          file.Read(buffer, 0, (int) file.Length);
        }
      }
    }

    /// <summary>
    /// Asks the server for the file's part list, sets the progress maximum to the part count, and
    /// then requests parts 0..n-1 in order, appending each to the file. For 3 parts the progress
    /// goes 1, 2, 3. Returns the path, or an empty string after showing an error.
    /// </summary>
    private string DownloadDocument(CompetitionDocumentInfo document, bool isPublic,
      FileDownloadStateBar progressBar, string path)
    {
      progressBar.DownloadName("Получение информации");
      DownloadFileInfo fileInfo = ServerProxyCommon.Instance.GetCompetitionDocumentFileInfo(document.ID,
        isPublic);
      if (fileInfo != null)
      {
        progressBar.MaximumValue(fileInfo.Parts.Count);
        // The Documents folder under the startup path may not exist yet on the first edit.
        if (!Directory.Exists(Path.GetDirectoryName(path)))
        {
          Directory.CreateDirectory(Path.GetDirectoryName(path));
        }

        progressBar.DownloadName("Загрузка файла");
        int index = 0;
        // FileMode.Create overwrites any earlier local copy at the same path.
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
          foreach (DownloadFileInfo dfi in fileInfo.Parts)
          {
            byte[] buffer = ServerProxyCommon.Instance.GetCompetitionDocumentFilePart(document.ID,
              index++, isPublic);
            progressBar.Percent(index);
            // A null part ends the download, removes the partial file and returns an empty path.
            if (buffer == null)
            {
              stream.Close();
              File.Delete(path);
              progressBar.Message("Ошибка при приёме файла!", "Приём файла");
              return string.Empty;
            }
            stream.Write(buffer, 0, buffer.Length);
          }
          stream.Close();
        }
        return path;
      }
      progressBar.Message("Ошибка при приёме файла!", "Приём файла");
      return string.Empty;
    }

    /// <summary>
    /// One fixed file per file name under StartupPath\Documents, so two documents with the same
    /// file name share it. Whether this file exists decides if editing reopens the local copy or
    /// downloads again.
    /// </summary>
    private static string GetLocalDocumentPath(CompetitionDocumentInfo document)
    {
      return Application.StartupPath + "\\Documents\\" + Path.GetFileName(document.FileName);
    }

    /// <summary>
    /// Linear search of the current rows by document ID; returns null when no row holds that ID.
    /// </summary>
    private ListViewItem GetItemByDocId(int id)
    {
      foreach (ListViewItem item in documentsListVeiwEx.Items)
      {
        CompetitionDocumentInfo document = item.Tag as CompetitionDocumentInfo;
        if (document != null && document.ID == id)
          return item;
      }
      return null;
    }

    /// <summary>
    /// Fills the document with bookmark data by loading Region.dll from the startup folder through
    /// reflection. It finds the CompDoc type and its CreateCompetitionDocumentData method and calls
    /// it with the path, the data set and the SystemUUID parameter. Each failed step shows its own
    /// message through Invoke, because the method runs on a worker thread, and returns false; codes
    /// 01 to 03 tell a missing type, missing method and missing constructor apart.
    /// </summary>
    private bool AddDataToDocument(string path, DataSet data)
    {
      if (!File.Exists(Application.StartupPath + "\\Region.dll"))
      {
        Invoke(
          new showMsgBox(MessageBox.Show), this,
          "Не найден файл работы с документацией! Отсутсвует библиотека Region.dll.",
          "Работа с документацией", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return false;
      }
      else
      {
        Assembly assembly =
          Assembly.LoadFile(Application.StartupPath + "\\Region.dll");
        if (assembly == null)
        {
          Invoke(new showMsgBox(MessageBox.Show), this,
            "Не удалось загрузить файл работы с документацией!", "Работа с документацией",
            MessageBoxButtons.OK, MessageBoxIcon.Error);
          return false;
        }
        Type _type = assembly.GetType("Velvotra.RegionDLL.CompDoc");
        if (_type == null)
        {
          Invoke(new showMsgBox(MessageBox.Show), this,
            "Не удалось сформировать документацию! Ошибка 01", "Работа с документацией",
            MessageBoxButtons.OK, MessageBoxIcon.Error);
          return false;
        }
        MethodInfo _method = _type.GetMethod("CreateCompetitionDocumentData");
        if (_method == null)
        {
          Invoke(new showMsgBox(MessageBox.Show), this,
            "Не удалось сформировать документацию! Ошибка 02", "Работа с документацией",
            MessageBoxButtons.OK, MessageBoxIcon.Error);
          return false;
        }
        ConstructorInfo[] ci = _type.GetConstructors();
        if (ci.Length == 0)
        {
          Invoke(new showMsgBox(MessageBox.Show), this,
            "Не удалось сформировать документацию! Ошибка 03", "Работа с документаицей",
            MessageBoxButtons.OK, MessageBoxIcon.Error);
          return false;
        }
        // The first public constructor is called with no arguments, so this only succeeds if that
        // constructor takes none.
        object _obj = ci[0].Invoke(null);
        _method.Invoke(_obj,
          new object[] {path, data, Parameters.Instance.GetValue("SystemUUID")});
        return true;
      }
    }

    /// <summary>
    /// Offers only the statuses for which the permission "WordDoc", "&lt;old&gt;-&lt;new&gt;" is
    /// granted. For example, a selected PUBLIC document shows CANCELPUBLIC only if
    /// "PUBLIC-CANCELPUBLIC" is allowed. With no selection the old status is empty, so the keys
    /// take the form "-&lt;new&gt;".
    /// </summary>
    private void FillStatusesForChange()
    {
      string oldStatus = string.Empty;
      if (documentsListVeiwEx.SelectedItems.Count > 0)
      {
        CompetitionDocumentInfo document = documentsListVeiwEx.SelectedItems[0].Tag as
          CompetitionDocumentInfo;

        if (document != null)
        {
          oldStatus = document.Status;
        }
      }
      List<CompetitionDocumentStatusInfo> statuses =
        _compDocData.Statuses
          .Where(
            status =>
              PermissionSet.LocalPermissions["WordDoc", oldStatus + "-" + status.Status])
          .ToList();
      statusesToolStripComboBox.ComboBox.DataSource = statuses;
      statusesToolStripComboBox.ComboBox.ValueMember = "Status";
      statusesToolStripComboBox.ComboBox.DisplayMember = "Name";
    }

    #endregion

    #region Обработка событий формы

    /// <summary>
    /// A document that has a publication date and is not in CANCELPUBLIC has both a public and a
    /// working version, so the user picks one in a dialog; otherwise the working version is
    /// downloaded at once. The progress bar is shown on the UI thread before the download thread
    /// starts.
    /// </summary>
    private void linkOpenDocument_Click(object sender, EventArgs e)
    {
      CompetitionDocumentInfo document = ((LinkLabel) sender).Tag as CompetitionDocumentInfo;
      if (document != null)
      {
        if (document.DatePublic != null && document.Status != "CANCELPUBLIC")
        {
          using (DocumentVersionChoise chooseVersionForm = new DocumentVersionChoise(document))
          {
            chooseVersionForm.PublicDoc += VersionChoisePublicDoc;
            chooseVersionForm.WorkDoc += VersionChoiseWorkDoc;
            chooseVersionForm.ShowDialog(this);
          }
        }
        else
        {
          FileDownloadStateBar progressBar = new FileDownloadStateBar();
          progressBar.Show(this);
          Thread threadOpenDocument = new Thread(OpenDocument);
          threadOpenDocument.IsBackground = true;
          threadOpenDocument.Start(new object[] {document, false, progressBar});
        }
      }
    }

    /// <summary>
    /// Working version: isPublic is false. This progress bar is shown without an owner form.
    /// </summary>
    private void VersionChoiseWorkDoc(object sender, DocumentVersionSelectedEventArgs e)
    {
      CompetitionDocumentInfo document = e.Document;
      FileDownloadStateBar progressBar = new FileDownloadStateBar();
      progressBar.Show();
      Thread threadOpenDocument = new Thread(OpenDocument);
      threadOpenDocument.IsBackground = true;
      threadOpenDocument.Start(new object[] {document, false, progressBar});
    }

    /// <summary>
    /// Public version: isPublic is true.
    /// </summary>
    private void VersionChoisePublicDoc(object sender, DocumentVersionSelectedEventArgs e)
    {
      CompetitionDocumentInfo document = e.Document;
      FileDownloadStateBar progressBar = new FileDownloadStateBar();
      progressBar.Show(this);
      Thread threadOpenDocument = new Thread(OpenDocument);
      threadOpenDocument.IsBackground = true;
      threadOpenDocument.Start(new object[] {document, true, progressBar});
    }

    /// <summary>
    /// Loads the journal entries recorded under "WordDoc" for the selected document and shows them
    /// modally; nothing is shown when the server returns null.
    /// </summary>
    private void miDocumentHistory_Click(object sender, EventArgs e)
    {
      if (documentsListVeiwEx.SelectedItems.Count > 0)
      {
        CompetitionDocumentInfo cdi = documentsListVeiwEx.SelectedItems[0].Tag as
          CompetitionDocumentInfo;
        if (cdi != null)
        {
          WebJournalHistory wjh =
            ServerProxyCommon.Instance.GetWebDocJournalDataByDescription("WordDoc", cdi.ID);
          if (wjh != null)
          {
            Wnd_History wndHistory = new Wnd_History(wjh) {ShowData = true};
            wndHistory.ShowDialog();
          }
        }
      }
    }
    /// <summary>
    /// Сохраняет все изменения, которые заблокированны текущим пользователям, на сервер
    /// </summary>
    private void SaveAllDocuments()
    {
      // Sets Mark on the selected document before the whole list is sent.
      if (documentsListVeiwEx.SelectedItems.Count != 0)
      {
        CompetitionDocumentInfo document = documentsListVeiwEx.SelectedItem.Tag as
          CompetitionDocumentInfo;
        if (document != null)
        {
          document.Mark = true;
        }
      }
      // Save and refresh stay disabled while the worker thread uses _compDocData; UnlockControls
      // enables them again at the end of SaveDataInThread.
      saveToolStripButton.Enabled = false;
      miSaveDocument.Enabled = false;
      refreshToolStripButton.Enabled = false;
      Thread thSaveFiles = new Thread(SaveDataInThread);
      thSaveFiles.IsBackground = true;
      thSaveFiles.Start();
    }

    private delegate CompetitionDocumentInfo saveData();

    /// <summary>
    /// Matches the MessageBox.Show overload that takes an owner, so worker threads can show message
    /// boxes on the form's thread through Invoke.
    /// </summary>
    private delegate DialogResult showMsgBox(Form f, string s, string st, MessageBoxButtons b, MessageBoxIcon i);
    /// <summary>
    /// Сохранение всех данных, возвращает сохранённый документ
    /// </summary>
    /// <returns>Сохранённый документ</returns>
    private CompetitionDocumentInfo SaveData()
    {
      foreach (CompetitionDocumentInfo document in _compDocData.Documents)
      {
        if (document.TempFilePath != string.Empty)
        {
          FileDownloadStateBar progressBar = new FileDownloadStateBar();
          progressBar.Text = @"Выгрузка документа";
          progressBar.DownloadName("Начинаем выгрузку документа...");
          Invoke(new Action<Form>(progressBar.Show), this);
          document.TempFileGuid = InvokeFileSending(document.TempFilePath, "Competition", progressBar);
          progressBar.Close();
          // Clearing the path after a successful upload keeps the next save from uploading the
          // same file again.
          if (document.TempFileGuid != null)
            document.TempFilePath = string.Empty;
        }
      }
      CompetitionDocumentInfo savedDocument =
        ServerProxyCommon.Instance.SaveCompetitionDocuments(_compDocData.Documents.ToArray(), false);
      // The rebuilt list reselects the saved document, because the old instances are replaced.
      Invoke(new Action<CompetitionDocumentInfo>(RefreshData), savedDocument);
      Invoke(new unlockControls(UnlockControls));
      return savedDocument;
    }

    private delegate void unlockControls();
    /// <summary>
    /// Сохраняет все изменения, которые заблокированны текущим пользователям, на сервер в отдельном потоке
    /// </summary>
    private void SaveDataInThread()
    {
      foreach (CompetitionDocumentInfo document in _compDocData.Documents)
      {
        if (document.TempFilePath != string.Empty)
        {
          _queue.Enqueue(document);
        }
      }
      // While this is set, AddToolStripButtonClick also puts new documents into _queue.
      _filesSending = true;
      while (!_queue.Empty)
      {
        CompetitionDocumentInfo document = _queue.Dequeue();
        FileDownloadStateBar progressBar = new FileDownloadStateBar();
        progressBar.Text = @"Выгрузка документа";
        progressBar.DownloadName("Начинаем выгрузку документа...");
        Invoke(new Action<Form>(progressBar.Show), this);
        document.TempFileGuid = InvokeFileSending(document.TempFilePath, "Competition",
          progressBar);
        progressBar.Close();
        if (document.TempFileGuid != null)
          document.TempFilePath = string.Empty;
      }
      _filesSending = false;
      CompetitionDocumentInfo savedDocument = null;
      // Holding _lock keeps AddToolStripButtonClick from changing Documents while ToArray copies
      // it.
      lock (_lock)
      {
        savedDocument =
          ServerProxyCommon.Instance.SaveCompetitionDocuments(_compDocData.Documents.ToArray(), false);
      }
      // If the form was closed during the upload, Invoke on it would fail, so the refresh is
      // skipped.
      if (!IsDisposed)
      {
        Invoke(new Action<CompetitionDocumentInfo>(RefreshData), savedDocument);
        Invoke(new unlockControls(UnlockControls));
      }
    }

    private void UnlockControls()
    {
      saveToolStripButton.Enabled = true;
      miSaveDocument.Enabled = true;
      refreshToolStripButton.Enabled = true;
    }

    /// <summary>
    /// Uploads a file in FilePartLength parts. The first part goes through SendDocumentFirstPart
    /// with the file name plus ".tmp" and the part count, and the Guid returned names the temporary
    /// file on the server. Later parts are appended to it through SendDocumentPart. Each call is
    /// retried up to FilePartSendingAttempts times. If a later part still fails, the server's
    /// temporary data is cleaned and null is returned.
    /// </summary>
    private Guid? InvokeFileSending(string filepath, string belongsTo, FileDownloadStateBar progressBar)
    {
      string filename = Path.GetFileName(filepath);
      FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read);
      int filePartLength = int.Parse(Parameters.Instance.GetValue("FilePartLength"));
      // Part count is the length divided by the part size, rounded up. With a part size of 1000, a
      // 2500-byte file gives 3 parts: 0–999, 1000–1999 and 2000–2499; a 2000-byte file gives 2. An
      // empty file gives 1 part with no bytes.
      int partsNumber = Math.Max(1, (int) ((fs.Length + filePartLength - 1)/filePartLength));
      byte[] bytes = new byte[filePartLength];
      // A single part gets a buffer of the exact file length, so no trailing zeros are sent;
      // otherwise the first buffer is one full part.
      if (partsNumber == 1)
      {
        bytes = new byte[fs.Length];
      }
      progressBar.MaximumValue(partsNumber);
      fs.Read(bytes, 0, bytes.Length);
      // attempt counts every call: with maxAttempts 3 the first part is tried at most 3 times, and
      // with 0 it is never sent and null is returned.
      int attempt = 0;
      int maxAttempts = int.Parse((Parameters.Instance.GetValue("FilePartSendingAttempts")));
      Guid? result = null;
      while (!result.HasValue && attempt < maxAttempts)
      {

        result = ServerProxyCommon.Instance.SendDocumentFirstPart(belongsTo, filename + ".tmp", bytes,
          partsNumber);
        attempt++;
      }
      if (!result.HasValue)
      {
        progressBar.DownloadName("Ошибка. Не удалось сохранить документ.");
        return null;
      }

      progressBar.DownloadName("Cохранение документа...");
      progressBar.Percent(1);
      // i is the 1-based number of the part; the loop runs while the bytes before that part,
      // filePartLength*(i-1), are fewer than the file length. With 1000 and 2500 bytes, i=2 sends
      // bytes 1000–1999, i=3 sends the last 500, and i=4 stops because 3000 ≥ 2500. The progress
      // then ends at 3, the maximum.
      for (int i = 2; filePartLength * (i - 1) < fs.Length; i++)
      {
        bytes = new byte[filePartLength];
        int count = fs.Read(bytes, 0, filePartLength);
        byte[] tempBytes = new byte[count];
        // The last part is cut down to the bytes actually read, so no padding reaches the server.
        if (count < filePartLength)
        {
          Array.Copy(bytes, tempBytes, count);
          bytes = tempBytes;
        }
        // Starts at 1 because the call just below already counts as the first attempt, which keeps
        // the total calls at or below maxAttempts.
        attempt = 1;
        bool res = ServerProxyCommon.Instance.SendDocumentPart(result.Value, bytes);
        while (!res && attempt < maxAttempts)
        {
          attempt++;
          res = ServerProxyCommon.Instance.SendDocumentPart(result.Value, bytes);          
        }
        if (!res)
        {
          fs.Close();
          ServerProxyCommon.Instance.CleanTempFileData(result.Value);
          return null;
        }
        progressBar.Percent(i);
      }
      fs.Close();
      progressBar.DownloadName("Документ успешно выгружен.");
      return result;
    }

    /// <summary>
    /// Discards the changes to a locked document. This is allowed when there is no blocker, when
    /// the user holds CanUnlockDocument, or when the user is the blocker. A non-empty reply from
    /// the server is error text; it is shown and nothing else changes.
    /// </summary>
    private void miCancelDocument_Click(object sender, EventArgs e)
    {
      if (documentsListVeiwEx.SelectedItems.Count > 0)
      {
        ListViewItem item = documentsListVeiwEx.SelectedItem;
        CompetitionDocumentInfo document = item.Tag as CompetitionDocumentInfo;
        if (document == null) return;
        if (!document.Locked) return;
        if (document.Blocking != string.Empty && !PermissionSet.LocalPermissions["WordDoc", "CanUnlockDocument"] && document.Blocking != GlobalOperatorInfo.UserInfo.UserId)
          return;
        string res = ServerProxyCommon.Instance.CancelLockCompetitionFile(document.ID, false);
        if (res != string.Empty)
        {
          MessageBox.Show(this, res, "Ошибка при отмене изменений!", MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }
        // The local working copy is removed so the next edit downloads fresh content; delete
        // errors are ignored.
        if (File.Exists(GetLocalDocumentPath(document)))
        {
          try
          {
            File.Delete(GetLocalDocumentPath(document));
          }
          catch { }
        }
        // The lock fields are cleared locally so the row shows the document as unlocked without a
        // reload.
        document.Blocking = string.Empty;
        document.BlockingName = string.Empty;
        document.Locked = false;
        UpdateItem(item, document);
      }
    }

    private void miSaveDocument_Click(object sender, EventArgs e)
    {
      if (documentsListVeiwEx.SelectedItems.Count == 0) return;
      ListViewItem item = documentsListVeiwEx.SelectedItem;
      CompetitionDocumentInfo document = item.Tag as CompetitionDocumentInfo;
      if (document == null) return;
      if (!document.Locked) return;
      // Only the user who holds the lock can save; the upload runs on a worker thread that is
      // given the row.
      if (document.Blocking != string.Empty &&
          document.Blocking == GlobalOperatorInfo.UserInfo.UserId)
      {
        Thread thChangedDocument = new Thread(saveChangedDocument);
        thChangedDocument.IsBackground = true;
        thChangedDocument.Start(item);
      }
    }

    /// <summary>
    /// Uploads the local working copy and saves the document with the temporary file's Guid. It
    /// then clears the lock locally, updates the row and deletes the local copy.
    /// </summary>
    private void saveChangedDocument(object Item)
    {
      ListViewItem item = Item as ListViewItem;
      CompetitionDocumentInfo document = item.Tag as CompetitionDocumentInfo;
      document.TempFilePath = GetLocalDocumentPath(document);
      if (document.TempFilePath != string.Empty)
      {
        FileDownloadStateBar progressBar = new FileDownloadStateBar();
        progressBar.Text = @"Выгрузка документа";
        progressBar.DownloadName("Начинаем выгрузку документа...");
        Invoke(new Action<Form>(progressBar.Show), this);
        document.TempFileGuid = InvokeFileSending(document.TempFilePath, "Competition", progressBar);
        progressBar.Close();
        // If the upload failed, the method returns before anything is changed, so the lock and the
        // local file stay and the user can try again.
        if (document.TempFileGuid == null) return;
        document.TempFilePath = string.Empty;
        ServerProxyCommon.Instance.SaveCompetitionDocument(document, false);
      }
      document.Locked = false;
      document.BlockingName = document.Blocking = string.Empty;
      // The row belongs to the UI thread, so it is updated through Invoke.
      Invoke(new Action<ListViewItem, CompetitionDocumentInfo>(UpdateItem), item, document);
      if (File.Exists(GetLocalDocumentPath(document)))
      {
        try
        {
          File.Delete(GetLocalDocumentPath(document));
        }
        catch { }
      }
    }

    private void listDocuments_SelectedIndexChanged(object sender, EventArgs e)
    {
      // The allowed transitions depend on the selected document's status, so the combo is refilled
      // on every selection change.
      FillStatusesForChange();
    }

    /// <summary>
    /// Opens the parameter form with the competition and the type and pattern lists. On OK the new
    /// document is added to the local list only, and it reaches the server on the next save.
    /// </summary>
    private void AddToolStripButtonClick(object sender, EventArgs e)
    {
      CompDocParamsForm docCompParamsForm = new CompDocParamsForm(_compId, _compCode,
        _compType, _compDocData.Types, _compDocData.PatternTypes, _compDocData.Patterns);
      docCompParamsForm.ShowDialog();
      if (docCompParamsForm.DialogResult == DialogResult.OK)
      {
        // Under _lock, a document added while a background save is uploading also goes into
        // _queue, so that save uploads its file as well.
        lock (_lock)
        {
          if (_filesSending) _queue.Enqueue(docCompParamsForm.Document);
          _compDocData.Documents.Add(docCompParamsForm.Document);
        }

        CompetitionDocumentInfo selectedDocument = null;
        if (documentsListVeiwEx.SelectedItems.Count > 0)
        {
          selectedDocument = documentsListVeiwEx.SelectedItems[0].Tag as CompetitionDocumentInfo;
        }
        FillDocumentsList(selectedDocument);
      }
    }

    /// <summary>
    /// Deleting is refused when another user holds the lock. Otherwise the permission
    /// "&lt;status&gt;Delete" is required.
    /// </summary>
    private void DeleteToolStripButtonClick(object sender, EventArgs e)
    {
      if (documentsListVeiwEx.SelectedItems.Count > 0)
      {
        ListViewItem item = documentsListVeiwEx.SelectedItem;
        CompetitionDocumentInfo document = item.Tag as CompetitionDocumentInfo;
        if (document != null)
        {
          if (document.Locked && document.Blocking != GlobalOperatorInfo.UserInfo.UserId)
          {
            Invoke(new showMsgBox(MessageBox.Show), this,
              "Документ заблокирован другим пользователем!", "Редактирование документа",
              MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
          }
          if (PermissionSet.LocalPermissions["WordDoc", document.Status + "Delete"])
          {
            // A NEW document was never saved and is simply removed. Any other document is marked
            // DELETED, which keeps it in the list sent to SaveCompetitionDocuments while
            // FillDocumentsList hides it.
            if (document.DocumentState == "NEW")
            {
              _compDocData.Documents.Remove(document);
            }
            else
            {
              document.DocumentState = "DELETED";
            }
            documentsListVeiwEx.Items.Remove(item);
          }
          else
          {
            string msg =
              string.Format("У Вас недостаточно прав на удаление документов в статусе \"{0}\"",
                GetDocStatusText(document.Status));
            // For PUBLIC documents the message also points to the status meant for withdrawing
            // publication.
            if (document.Status == "PUBLIC")
            {
              msg += " Для снятия документа с публикации воспользуйтесь соответствующим статусом.";
            }
            MessageBox.Show(this, msg,
              "Удаление документа", MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
        }
      }
    }

    /// <summary>
    /// The lock, download and merge steps call the server, so they run on a worker thread that is
    /// given the row.
    /// </summary>
    private void EditToolStripButtonClick(object sender, EventArgs e)
    {
      if (documentsListVeiwEx.SelectedItems.Count != 0)
      {
        ListViewItem selectedItem = documentsListVeiwEx.SelectedItem;
        CompetitionDocumentInfo document = selectedItem.Tag as CompetitionDocumentInfo;
        if (document != null)
        {
          Thread changingThread = new Thread(SaveAndEditDocument);
          changingThread.IsBackground = true;
          changingThread.Start(selectedItem);
        }
      }
    }
    /// <summary>
    /// Сохраняет изменения в документе и запускает его в режиме редактирования
    /// </summary>
    /// <param name="SelectedItem">ListViewItem содержащий документ на сервере</param>
    private void SaveAndEditDocument(object SelectedItem)
    {
      ListViewItem selectedItem = SelectedItem as ListViewItem;
      CompetitionDocumentInfo document = selectedItem.Tag as CompetitionDocumentInfo;
      if (document != null)
      {
        if (document.DocumentState == "NEW")
        {
          document.Mark = true;
          document = SaveData();
          // A null result means the save did not produce a document, so editing stops.
          if (document == null) { return; }
        }
        if (document.Locked && document.Blocking != GlobalOperatorInfo.UserInfo.UserId)
        {
          Invoke(new showMsgBox(MessageBox.Show), this,
            "Документ заблокирован другим пользователем!", "Редактирование документа",
            MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }
        if (PermissionSet.LocalPermissions["WordDoc", document.Status + "Edit"])
        {
          if (document.Locked && document.Blocking == GlobalOperatorInfo.UserInfo.UserId)
          {
            if (!File.Exists(GetLocalDocumentPath(document)))
            {
              FileDownloadStateBar progressBarDownloadOnline = new FileDownloadStateBar();
              Invoke(new Action<Form>(progressBarDownloadOnline.Show), this);
              EditDocument(new object[] { document, false, progressBarDownloadOnline });
            }
            else
            {
              System.Diagnostics.Process.Start(GetLocalDocumentPath(document));
            }
          }
          else
          {
            if (ServerProxyCommon.Instance.LockCompetitionFile(document.ID))
            {
              document.Locked = true;
              document.Blocking = GlobalOperatorInfo.UserInfo.UserId;
              // The row is updated through Invoke before the download, so it shows the lock while
              // the file is being fetched.
              Invoke(new Action<ListViewItem, CompetitionDocumentInfo>(UpdateItem), selectedItem, document);
              FileDownloadStateBar progressBar = new FileDownloadStateBar();
              Invoke(new Action<Form>(progressBar.Show), this);
              EditDocument(new object[] { document, false, progressBar });
            }
          }
        }
        else
        {
          Invoke(new showMsgBox(MessageBox.Show), this,
            string.Format(
              "Извините, у Вас недостаточно прав на редактирование документа в статусе \"{0}\".",
              GetDocStatusText(document.Status)),
            "Редактирование документа", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }

    /// <summary>
    /// Edits the parameters of the selected document in a modal form, and on OK rebuilds the list
    /// with the edited document selected.
    /// </summary>
    private void ParamsToolStripButtonClick(object sender, EventArgs e)
    {
      if (documentsListVeiwEx.SelectedItems.Count > 0)
      {
        CompetitionDocumentInfo document = documentsListVeiwEx.SelectedItem.Tag as
          CompetitionDocumentInfo;
        if (document != null)
        {
          using (CompDocParamsForm dcpf = new CompDocParamsForm(_compId, _compCode, document,
            _compDocData.Types))
          {
            dcpf.ShowDialog(this);
            if (dcpf.DialogResult == DialogResult.OK)
            {
              FillDocumentsList(dcpf.Document);
            }
          }
        }
      }
    }

    private void SaveToolStripButtonClick(object sender, EventArgs e)
    {
      SaveAllDocuments();
    }

    /// <summary>
    /// Reloads everything from the server while keeping the current selection; local changes that
    /// were not saved are replaced.
    /// </summary>
    private void UpdateToolStripButtonClick(object sender, EventArgs e)
    {
      CompetitionDocumentInfo selectedDocument = null;
      if (documentsListVeiwEx.SelectedItems.Count > 0)
      {
        selectedDocument = documentsListVeiwEx.SelectedItems[0].Tag as CompetitionDocumentInfo;
      }
      RefreshData(selectedDocument);
    }

    /// <summary>
    /// Worker thread; args is {row, target status}. A NEW document is saved first. The change is
    /// refused when another user holds the lock, and it needs the same "&lt;old&gt;-&lt;new&gt;"
    /// permission that filters the combo. A non-empty reply from the server is error text and stops
    /// the change.
    /// </summary>
    private void ChangeDocumentStatus(object args)
    {
      ListViewItem item = ((object[]) args)[0] as ListViewItem;
      CompetitionDocumentInfo document = item.Tag as CompetitionDocumentInfo;
      if (document != null)
      {
        string status = (string) ((object[]) args)[1];
        if (document.DocumentState == "NEW")
        {
          document.Mark = true;
          document = SaveData();
          if (document == null) { return; }
        }
        if (document.Blocking != string.Empty &&
            document.Blocking != GlobalOperatorInfo.UserInfo.UserId)
        {
          Invoke(new showMsgBox(MessageBox.Show), this,
            "Документ заблокирован другим пользователем! Смена статуса невозможна", "Смена статуса",
            MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }
        string oldStatus = document.Status;
        if (PermissionSet.LocalPermissions["WordDoc", oldStatus + "-" + status])
        {
          // When the current user holds the lock and has a local copy, that copy is read into Body
          // and saved first, so the status change applies to the edited content.
          if (document.Blocking != string.Empty &&
              document.Blocking == GlobalOperatorInfo.UserInfo.UserId &&
              File.Exists(GetLocalDocumentPath(document)))
          {
            using (FileStream fs =
              new FileStream(GetLocalDocumentPath(document), FileMode.Open)
              )
            {
              document.Body = new byte[fs.Length];
              fs.Read(document.Body, 0, (int) fs.Length);
              ServerProxyCommon.Instance.SaveCompetitionDocument(document, false);
            }
          }
          string comment = string.Empty;
          if (status == "REJECTED")
          {
            RejectDocumentForm rdf = new RejectDocumentForm();
            // The dialog is shown on the UI thread with this form as owner. If it is cancelled the
            // comment stays empty and the status still changes.
            if ((DialogResult) Invoke(new Func<Form, DialogResult>(rdf.ShowDialog), this) == DialogResult.OK)
            {
              comment = rdf.CommentText;
            }
          }
          if (status == "ONCONFIRM")
          {
            if (Parameters.Instance["UseNoteDocONCONFIRM"])
            {
              NoteStatusONCONFIRMForm noteFormONCONFIRM = new NoteStatusONCONFIRMForm();
              if ((DialogResult) Invoke(new Func<Form, DialogResult>(noteFormONCONFIRM.ShowDialog), this) ==
                  DialogResult.OK)
              {
                  comment = noteFormONCONFIRM.CommentText;
              }
            }
          }
          string res = ServerProxyCommon.Instance.ChangeCompetitionDocumentStatus(
            new[] {document.ID},
            status, comment, false);
          if (res != string.Empty)
          {
            Invoke(new Func<Form, string, string, DialogResult>(MessageBox.Show), this, res,
              "Смена статуса");
            return;
          }
          // The row is found again by ID, because SaveData may have rebuilt the list and left the
          // original row detached.
          item = (ListViewItem)Invoke(new Func<int, ListViewItem>(GetItemByDocId), document.ID);
          document = item.Tag as CompetitionDocumentInfo;
          if (document == null)
          {
            Invoke(new Action<CompetitionDocumentInfo>(RefreshData), document);
          }
          document.Status = status;
          CompetitionDocumentInfo doc = item.Tag as CompetitionDocumentInfo;
          if (doc != null)
          {
            Invoke(new Action<ListViewItem, CompetitionDocumentInfo>(UpdateItem), item, doc);
          }
          // The new status changes which transitions are allowed, so the combo is refilled.
          Invoke(new Action(FillStatusesForChange));
        }
        else
        {
          Invoke(new Func<Form, string, string, DialogResult>(MessageBox.Show), this,
            string.Format(
              "У Вас недостаточно прав на смену статуса документа со статуса {0} в статус {1}!",
              GetDocStatusText(oldStatus), GetDocStatusText(status)),
            "Смена статуса документа");
        }
      }
    }

    private void ChangeStatusToolStripButtonClick(object sender, EventArgs e)
    {
      // The target status is read here on the UI thread, because the worker must not touch
      // controls. A selection and a non-empty combo are both required.
      if (documentsListVeiwEx.SelectedItems.Count > 0 && statusesToolStripComboBox.Items.Count > 0)
      {
        ListViewItem item = documentsListVeiwEx.SelectedItems[0];

        CompetitionDocumentInfo document = item.Tag as CompetitionDocumentInfo;
        string status = statusesToolStripComboBox.ComboBox.SelectedValue.ToString();
        if (document != null)
        {
          Thread changeStatusThread = new Thread(ChangeDocumentStatus);
          changeStatusThread.IsBackground = true;
          changeStatusThread.Start(new object[] { item, status });
        }
      }
    }

    #endregion

    /// <summary>
    /// Forcibly releases a lock, whoever holds it, and always requires CanUnlockDocument. Unlike
    /// cancelling, it leaves any local working copy in place and only clears the lock fields and
    /// the row.
    /// </summary>
    private void unlockToolStripButton_Click(object sender, EventArgs e)
    {
      if (documentsListVeiwEx.SelectedItems.Count > 0)
      {
        ListViewItem item = documentsListVeiwEx.SelectedItem;
        CompetitionDocumentInfo document = item.Tag as CompetitionDocumentInfo;
        if (document == null) return;
        if (!document.Locked) return;
        if (!PermissionSet.LocalPermissions["WordDoc", "CanUnlockDocument"]) return;
        string res = ServerProxyCommon.Instance.CancelLockCompetitionFile(document.ID, false);
        if (res != string.Empty)
        {
          MessageBox.Show(this, res, "Ошибка при отмене изменений!", MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }        
        document.Blocking = string.Empty;
        document.BlockingName = string.Empty;
        document.Locked = false;
        UpdateItem(item, document);
      }
    }
  }
}
