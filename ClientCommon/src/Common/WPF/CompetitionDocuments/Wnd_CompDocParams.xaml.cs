/*
 * Shows a DevExpress dialog for the parameters of a competition document. It works in one of two
 * modes: it confirms an existing document, or it builds a new one whose content comes from a file,
 * template, report, order or integration entry picked from a context menu. The constructor takes
 * the CompetitionDocumentInfo to edit in place and shows or enables panels according to
 * Parameters.Instance flags and PermissionSet permissions. Choosing a type rebuilds DocumentName,
 * and choosing a source sets createdFrom plus the fields for that source. On confirm,
 * AddNewDocumentButton_Click validates the input and runs SaveNewDocument for each new document,
 * which fills FileName, FileSize, Bookmarks, Pattern or OrderDocId. DialogResult becomes true only
 * when every step passes. Bookmark names are read by opening the file in Word over COM, and server
 * lookups go through GlobalOperatorInfo.ThrowNewAsyncAction with the two interop helpers.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using Microsoft.Office.Interop.Word;
using Velvotra.Common.WPF.Tools;
using Velvotra.CompetitionDocuments;
using Velvotra.Messages.Entities;
using Velvotra.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ComboBox = System.Windows.Controls.ComboBox;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MessageBox = System.Windows.MessageBox;
using Application = Microsoft.Office.Interop.Word.Application;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using System.IO;
using System.Runtime.InteropServices;

namespace Velvotra.Common.WPF.CompetitionDocuments
{
    /// <summary>
    /// Interaction logic for Wnd_CompDocParams.xaml
    /// </summary>
    public partial class Wnd_CompDocParams : DXWindow, INotifyPropertyChanged
    {

        #region PropertyChanged Binding
        /// <summary>
        /// Raised only through OnPropertyChanged. In the shown code that happens only for
        /// IsReadOnly, when the type combo selection changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        // Helper Method for Bindings
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Read from the parameter store on every get; no change notification is raised for it, so
        /// a binding sees the value at the time it was evaluated.
        /// </summary>
        public bool DocumentDateIsVisible => Parameters.Instance["UseDocumentDate"];
        /// <summary>
        /// Permission lookup by section "WordDoc" and key "AllowEditDocumentDate", evaluated on
        /// every read.
        /// </summary>
        public bool DocumentDateIsEnable => PermissionSet.LocalPermissions["WordDoc", "AllowEditDocumentDate"];

        /// <summary>
        /// Recomputed from the current combo selection on every read.
        /// ComboBox_Type_SelectionChanged raises PropertyChanged("IsReadOnly") so bound controls
        /// fetch the new value.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // Under IsRalrolioKrai the name cannot be edited for types whose text contains
                // "Приказ"; everywhere else it stays editable.
                if (ComboBox_Type.SelectedItem != null && SystemUUID.IsRalrolioKrai)
                {
                    // string.Contains is ordinal and case-sensitive, and it runs on the item's
                    // ToString text, so only that exact casing of the word matches.
                    return ComboBox_Type.SelectedItem.ToString().Contains("Приказ") == true;
                }

                return false;
            }
        }

        #endregion

        #region Interops
        /// <summary>
        /// Passed to ThrowNewAsyncAction in the FromOrder branch of SaveNewDocument. The argument
        /// is the selected order's file name, and the caller unboxes the result as long.
        /// </summary>
        private void ServerProxyCommon_Instance_GetFileSize()
        {
            string path = GlobalOperatorInfo.InputedValues[0] as string;
            GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId] = ServerProxyCommon.Instance.GetFileSize(path);
        }
        /// <summary>
        /// Passed to ThrowNewAsyncAction from GetDocumentSourceButton_Click with _compId. The
        /// caller casts the result to ShortOrderDoc[] and treats null as a failed request.
        /// </summary>
        private void ServerProxyCommon_Instance_GetShortOrderDocs()
        {
            int competitiontId = (int)GlobalOperatorInfo.InputedValues[0];
            GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId] = ServerProxyCommon.Instance.GetShortOrderDocs(competitiontId);
        }
        #endregion
        /// <summary>
        /// Chooses which report menu items and integration reports are offered. Types 1, 2, 3 and
        /// 10 also require a sent-to-media date on confirm.
        /// </summary>
        private int _compType;
        /// <summary>
        /// Appended to the generated document name when IncludeCompCodeInDocName is on.
        /// </summary>
        private string _compCode;
        /// <summary>
        /// Key into the static OrderDocList cache and the argument given to report creation.
        /// </summary>
        private int _compId;
        /// <summary>
        /// Source of document types, pattern types and patterns for the combo and the template
        /// menu.
        /// </summary>
        private CompetitionDocumentsData _compDocData;
        /// <summary>
        /// Static, so one dialog object is shared by every instance of this window. It is created
        /// once in the first constructor, with its FileOk handler attached that one time.
        /// </summary>
        private static OpenFileDialog openFileDialog;
        /// <summary>
        /// Returns every bookmark name of a Word-readable file, each followed by "\n". For example,
        /// bookmarks A and B give "A\nB\n". Any other extension or any failure gives an empty
        /// string. The extension test is exact and case-sensitive, so ".DOCX" is not processed.
        /// </summary>
        public static string CreateDocFields(string doc)
        {
            string result = string.Empty;
            if (Path.GetExtension(doc) == ".rtf" || Path.GetExtension(doc) == ".doc" || Path.GetExtension(doc) == ".docx")
            {
                Application wordApp;
                // Missing.Value fills every optional COM argument that is passed by ref and not
                // used.
                object defaultObj = System.Reflection.Missing.Value;
                Documents docs;
                object oformat, file;
                try
                {
                    // The COM object is created from a fixed class id and cast to Word's
                    // Application. If this fails, a message box is shown and the method returns
                    // before any Word object exists, so there is nothing to release.
                    wordApp = (Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));
                }
                catch (Exception e)
                {
                    MessageBox.Show("Не удалось обработать данные о закладках в документе. Возможно, у вас не установлен Microsoft Office.\r\n" + e, "Ошибка обработки закладок документа");
                    return String.Empty;
                }
                docs = wordApp.Documents;
                // wdOpenFormatAuto lets Word detect the format, so .rtf, .doc and .docx all go
                // through the same Open call.
                oformat = WdOpenFormat.wdOpenFormatAuto;
                file = doc;
                // Starts as null so that CloseWordDocument can tell whether a document was
                // actually opened.
                Document word = null;
                try
                {
                    // Only the file name and format are given; every other Open2000 argument is
                    // left as Missing.
                    word = docs.Open2000(ref file, ref defaultObj, ref defaultObj, ref defaultObj, ref defaultObj, ref defaultObj, ref defaultObj, ref defaultObj, ref defaultObj, ref oformat, ref defaultObj, ref defaultObj);
                    // Aggregate starts from the empty result and appends the names in the order
                    // the Bookmarks collection returns them.
                    result = word.Bookmarks.Cast<Bookmark>().Aggregate(result, (current, bm) => current + (bm.Name + "\n"));
                }
                catch (COMException) { return string.Empty; }
                catch (Exception e)
                {
                    // A COMException returns empty without a message; any other exception shows
                    // the error text first. Both paths still pass through the finally block.
                    MessageBox.Show("Произошла ошибка.\r\n" + e, "Ошибка обработки закладок документа");
                    return string.Empty;
                }
                finally
                {
                    // The finally block runs on every exit once Word has started, including the
                    // early returns in the catch blocks. The Word objects are therefore released
                    // whether or not reading succeeded.
                    CloseWordDocument(wordApp, docs, word);
                }
                return result;
            }
            // Reached for unsupported extensions; Word is never started for them.
            return string.Empty;
        }

        /// <summary>
        /// Closes the document read for its bookmarks without saving it and releases it, docs and
        /// Word.
        /// </summary>
        internal static void CloseWordDocument(Application wordApp, Documents docs, Document word)
        {
            // The same do-not-save option is passed to both the document Close and the application
            // Quit.
            object saveOption = WdSaveOptions.wdDoNotSaveChanges;
            object defaultObj = System.Reflection.Missing.Value;
            if (word != null)
            {
                // Marks the document as unchanged, so closing it does not save it.
                word.Saved = true;
                ((_Document)word).Close(ref saveOption, ref defaultObj, ref defaultObj);
                // The document's runtime callable wrapper is released right after Close, so this
                // code holds no reference to it.
                Marshal.ReleaseComObject(word);
            }
            // Word is quit only when no other documents remain open, so documents already
            // open in the same instance stay open.
            if (docs.Count == 0)
                ((_Application)wordApp).Quit(ref saveOption, ref defaultObj, ref defaultObj);
            // docs is released before wordApp, child collection first. Both are released even when
            // Word stays running because of other open documents.
            Marshal.ReleaseComObject(docs);
            Marshal.ReleaseComObject(wordApp);
        }
        /// <summary>
        /// Builds a new list, sorted by Name, on every read. Callers get a fresh snapshot each time
        /// rather than a live view of _compDocData.Types.
        /// </summary>
        public List<CompetitionDocumentTypeInfo> CompDocDataTypes
        {
            get
            {
                // Without data this gives null, not an empty list.
                if (_compDocData == null)
                    return null;
                return _compDocData.Types.OrderBy(x => x.Name).ToList();
            }
        }
        /// <summary>
        /// New or existing is decided by the runtime type of curDocument. A
        /// CompetitionDocumentInfo_CompDocWin counts as new, and every other
        /// CompetitionDocumentInfo counts as existing. Most branches in this window test this.
        /// </summary>
        public bool IsNewDocument { get { return this.curDocument is Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin; } }
        /// <summary>
        /// The dialog edits this object's properties directly. The caller reads them back after the
        /// window closes.
        /// </summary>
        public CompetitionDocumentInfo curDocument { get; set; }
        /// <summary>
        /// Runs when the user accepts the file dialog, before it closes. Setting e.Cancel keeps the
        /// dialog open so another file can be chosen. A path that does not exist returns without
        /// cancelling.
        /// </summary>
        private void openFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            if (!File.Exists(openFileDialog.FileName))
            {
                return;
            }
            FileInfo finfo = new FileInfo(openFileDialog.FileName);
            long sizeInBytes = finfo.Length;
            long maxSizeInMb;
            // MaxSizeDocComp is read as megabytes. A missing or unparsable value falls back to
            // 256.
            if (!long.TryParse(Parameters.Instance.GetValue("MaxSizeDocComp"), out maxSizeInMb))
            {
                maxSizeInMb = 256;
            }
            // Example: 256 MB gives 256 * 1024 * 1024 = 268,435,456 bytes, so a 300 MB file is
            // refused. The sum is done in long, so large limits do not overflow int.
            if (sizeInBytes > maxSizeInMb * 1024 * 1024)
            {
                System.Windows.MessageBox.Show("Максимально допустимый размер файла не должен превышать " + maxSizeInMb.ToString() + "Мб.");
                e.Cancel = true;
            }
        }
        public Wnd_CompDocParams(CompetitionDocumentInfo document, int compType, string compCode, int compId, CompetitionDocumentsData compDocData)
        {
            // The null check ensures the FileOk handler is attached once in total, not once per
            // window.
            if (openFileDialog == null)
            {
                openFileDialog = new OpenFileDialog();
                openFileDialog.FileOk += new CancelEventHandler(openFileDialog_FileOk);
            }
            _compDocData = compDocData;
            _compCode = compCode;
            _compId = compId;
            _compType = compType;
            curDocument = document;
            InitializeComponent();
            // Escape closes the window. The Closing handler below then fills in DialogResult.
            PreviewKeyDown += (oo, ee) =>
            {
                if (ee.Key == Key.Escape)
                {
                    Close();
                }
            };
            // Keeps a DialogResult that is already set and otherwise records false, so a window
            // closed any other way reports a cancel.
            Closing += (o, ee) =>
            {
                if (!DialogResult.HasValue)
                    DialogResult = false;
            };
            if (!IsNewDocument)
            {
                // For existing documents the button becomes a confirm button and the file path box
                // is hidden, since no new source is picked.
                AddNewDocumentButton.Content = "Подтвердить";
                docPathTextBox.Visibility = System.Windows.Visibility.Hidden;

                // The warning appears under the same condition that leaves both date panels
                // disabled below: not PUBLIC and no DatePublic.
                if (curDocument.Status != "PUBLIC" && !curDocument.DatePublic.HasValue)
                {
                    addNewDocErrorTextBlock.Text = "Даты размещения и создания можно менять\r\n только для размещённых документов!";
                }
                // Each date panel needs both its own permission and a published document, meaning
                // status PUBLIC or a DatePublic value.
                PublicDatePanel.IsEnabled = (PermissionSet.LocalPermissions["WordDoc", "ChangePublicDate"] &&
                    (curDocument.Status == "PUBLIC" || curDocument.DatePublic.HasValue));
                CreateDatePanel.IsEnabled = (PermissionSet.LocalPermissions["WordDoc", "ChangeTSDate"] &&
                    (curDocument.Status == "PUBLIC" || curDocument.DatePublic.HasValue));
                // No selection is forced here, so the stored name of an existing document is kept
                // until the user changes the type.
                ComboBox_Type.SelectionChanged += newDocType_SelectionChanged;
            }
            else
            {
                // Type -1 means no type has been chosen yet. The handler is attached before
                // SelectedIndex is set, so that selection change runs it and gives a fresh
                // document the first type's generated name.
                if (document.Type == -1)
                {
                    ComboBox_Type.SelectionChanged += newDocType_SelectionChanged;
                    ComboBox_Type.SelectedIndex = 0;
                }
                else
                {
                    ComboBox_Type.SelectionChanged += newDocType_SelectionChanged;
                }
                // New documents have no publication or creation dates to edit yet.
                PublicDatePanel.Visibility = CreateDatePanel.Visibility = System.Windows.Visibility.Hidden;

                // With these features on, a new document starts with the current time in the
                // sent-to-media and planned-publication dates.
                if (Parameters.Instance["UseSentToMediaDate"])
                    document.SentToMediaDate = DateTime.Now;

                if (Parameters.Instance["UsePlannedPublicDate"])
                    document.PlannedDatePublic = DateTime.Now;
            }

            // The integration checkbox is shown only with the ChangeSendByIntegration permission.
            SendByIntegrationCheckBox.Visibility = PermissionSet.LocalPermissions["WordDoc", "ChangeSendByIntegration"] ?
                Visibility.Visible : Visibility.Hidden;

            // Hidden panels are skipped by AddNewDocumentButton_Click, because its date checks
            // require Visibility.Visible.
            if (!Parameters.Instance["UseSentToMediaDate"])
                SentToMediaDatePanel.Visibility = System.Windows.Visibility.Hidden;
            if (!Parameters.Instance["UsePlannedPublicDate"])
                PlannedDatePanel.Visibility = System.Windows.Visibility.Hidden;

            // The permission key is built from the status. For example, status "PUBLIC" looks up
            // "PUBLIC-ChangePlannedDate".
            PlannedDatePanel.IsEnabled = PermissionSet.LocalPermissions["WordDoc", curDocument.Status + "-ChangePlannedDate"];
            // Files dropped onto docPathTextBox are handed to DropAction as an array of paths.
            FileDnD_Border_Helper.ApplyFileDnD(this.docPathTextBox, DropAction, false, null);
        }
        /// <summary>
        /// An empty drop is ignored. Exactly one file becomes the file source of a new document and
        /// reruns the naming with null event args. Several files only show a message. Existing
        /// documents ignore drops, because the cast below yields null.
        /// </summary>
        private void DropAction(string[] files)
        {
            if (files.Length == 0)
                return;
            if (files.Length == 1)
            {
                Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin newDoc = curDocument as Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin;
                if (newDoc == null)
                    return;
                newDoc._cFileName = files[0];
                newDoc.createdFrom = Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin.CreateSource.fromFile;
                newDocType_SelectionChanged(ComboBox_Type, null);
                return;
            }
            DXMessageBox.Show(this, "Только по одному файлу.");
        }
        /// <summary>
        /// Setting DialogResult closes the dialog as a cancel.
        /// </summary>
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        /// <summary>
        /// Checks run in order: name, type, planned date, then sent-to-media date. The first
        /// failure writes addNewDocErrorTextBlock and returns, leaving the window open for
        /// correction.
        /// </summary>
        private void AddNewDocumentButton_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(curDocument.DocumentName))
            {
                addNewDocErrorTextBlock.Text = "Документация должна иметь название";
                return;
            }
            if (curDocument.Type == -1)
            {
                addNewDocErrorTextBlock.Text = "Не выбран тип документации";
                return;
            }

            // A null planned date is accepted when the panel is disabled or hidden, when the user
            // has SetNullPlannedDatePublic, or when the feature is off.
            if (PlannedDatePanel.IsEnabled &&
                PlannedDatePanel.Visibility == System.Windows.Visibility.Visible)
            {
                if (curDocument.PlannedDatePublic == null &&
                    !PermissionSet.LocalPermissions["WordDoc", "SetNullPlannedDatePublic"]
                    && Parameters.Instance["UsePlannedPublicDate"])
                {
                    addNewDocErrorTextBlock.Text = "Не заполнена планируемая дата публикации!";
                    return;
                }
            }
            if (SentToMediaDatePanel.IsEnabled &&
                SentToMediaDatePanel.Visibility == System.Windows.Visibility.Visible)
            {
                if (curDocument.SentToMediaDate == null &&
                    !PermissionSet.LocalPermissions["WordDoc", "SetNullSentToMediaDate"]
                    && Parameters.Instance["UseSentToMediaDate"])
                {
                    // Even with the other conditions met, a missing sent-to-media date blocks only
                    // competition types 1, 2, 3 and 10; other types pass.
                    if (_compType == 1 || _compType == 2 || _compType == 3 ||
                        _compType == 10)
                    {
                        addNewDocErrorTextBlock.Text = "Не заполнена дата отправки в СМИ!";
                        return;
                    }
                }
            }
            // Existing documents need no save step and go straight to DialogResult = true.
            if (IsNewDocument)
#pragma warning disable CS0252 // Possible unintended reference comparison; left hand side needs cast
            {
                // Children are processed in order. The first one whose file is reported open, or
                // whose save fails, stops the confirm. Children before it have already had their
                // fields filled by SaveNewDocument.
                if (curDocument.HasManyDocument)
                {
                    foreach (Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin newDoc in
                        curDocument.Documents.Select(doc => doc as Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin))
                    {
                        // ClientUtils.IsOpenFile is asked whether the file is in use before its
                        // size and bookmarks are read.
                        if (ClientUtils.IsOpenFile(newDoc._cFileName))
                        {
                            DXMessageBox.Show("файл \""+ newDoc.DocumentName + "\" открыт в сторонней программе.\r\nЗакройте файл и повторите попытку.", "Ошибка. Невозможно добавить файл", MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }
                        if (SaveNewDocument(newDoc))
                            return;
                    }
                }
                else
                {
                    // IsNewDocument has already established that curDocument is this type, so the
                    // cast gives a non-null value.
                    Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin newDoc = curDocument as Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin;
                 
                    if (ClientUtils.IsOpenFile(newDoc._cFileName))
                    {
                        DXMessageBox.Show("файл \"" + newDoc.DocumentName + "\" открыт в сторонней программе.\r\nЗакройте файл и повторите попытку.", "Ошибка. Невозможно добавить файл", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                    if (SaveNewDocument(newDoc))
                        return;
                }
            }
#pragma warning restore CS0252 // Possible unintended reference comparison; left hand side needs cast

            // Reached only when every validation passed and, for new documents, every
            // SaveNewDocument call returned false.
            DialogResult = true;
        }

        /// <summary>
        /// Returns true when saving must stop, with the reason in addNewDocErrorTextBlock. Returns
        /// false when the document is ready. On success it copies source-specific values onto
        /// newDoc according to createdFrom.
        /// </summary>
        private bool SaveNewDocument(Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin newDoc)
        {
            // CreateSource.Not means the user has not picked any source from the menu yet.
            if (newDoc.createdFrom == Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin.CreateSource.Not)
            {
                addNewDocErrorTextBlock.Text = "Выберите источник";
                return true;
            }
            if (newDoc.createdFrom == Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin.CreateSource.fromFile ||
                     newDoc.createdFrom == Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin.CreateSource.FromReport)
            {
                // Both file-based sources need the trimmed path to exist. A report output that was
                // removed fails here.
                if (!File.Exists(newDoc._cFileName.Trim()))
                {
                    addNewDocErrorTextBlock.Text = "Источник поврежден, попробуйте снова или выберите другой";
                    return true;
                }
            }
            if (newDoc.createdFrom == Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin.CreateSource.fromFile ||
                             newDoc.createdFrom == Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin.CreateSource.FromReport)
            {
                // The file name is taken without its directory, and the size is read from disk.
                // TempFilePath keeps the full local path for the upload.
                string localFilename = newDoc._cFileName;
                newDoc.FileName = (localFilename.Trim() != string.Empty) ? System.IO.Path.GetFileName(localFilename) : string.Empty;
                if (localFilename.Trim() != string.Empty && File.Exists(localFilename))
                {
                    newDoc.FileSize = new FileInfo(localFilename).Length;
                    newDoc.TempFilePath = localFilename;
                    if (!SystemUUID.IsRalrolioKrai)
                    {
                        // Bookmarks are read through Word, except under IsRalrolioKrai.
                        newDoc.Bookmarks = CreateDocFields(localFilename);
                    }
                }
            }
            if (newDoc.createdFrom == Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin.CreateSource.FromTemplate)
            {
                // Only the template's ID is stored; no file is read for templates.
                newDoc.Pattern = newDoc._ctemplateId.ID;
            }
            if (newDoc.createdFrom == Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin.CreateSource.FromOrder)
            {
                // The size of an order document is asked from the server by its file name. The
                // boxed result of the async action is unboxed to long.
                newDoc.FileSize = (long)GlobalOperatorInfo.ThrowNewAsyncAction(this, "Вычисление размера файла", ServerProxyCommon_Instance_GetFileSize,
                    newDoc._corderInfo.FileName);
                newDoc.OrderDocId = newDoc._corderInfo.Id;
            }
            // Only for files picked or dropped by the user. The extension check is advisory: it
            // shows a message but still returns false, so the save goes on.
            if (newDoc.createdFrom == Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin.CreateSource.fromFile)
            {
                try
                {
                    string allovedExtention = Parameters.Instance.GetValue("allovedExtensionsForCompDocs");
                    if (string.IsNullOrWhiteSpace(allovedExtention))
                    {
                        // Fallback list used when the allovedExtensionsForCompDocs parameter is
                        // empty or blank.
                        allovedExtention = "pdf, doc, docx, rtf, xls, xlsx, jpg, jpeg, bmp, tif, tiff, txt, zip, rar, gif, csv, odp, odf, ods, odt, sxc, sxw, html, htm, xml";
                    }
                    FileInfo fileInfo = new FileInfo(newDoc._cFileName);
                    // Splitting on spaces and commas with RemoveEmptyEntries turns "pdf, doc" into
                    // "pdf" and "doc". The file's extension is trimmed of dots and spaces and
                    // lower-cased, so "a.PDF" becomes "pdf" and matches.
                    if (!allovedExtention.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Contains(fileInfo.Extension.Trim(new[] { ' ', '.' }).ToLower()))
                    {
                        DXMessageBox.Show(this, "Данный формат файла " + fileInfo.Extension + " не рекомендуем. Рекомендуемые форматы:\r\n" + allovedExtention, "Формат файла");
                    }
                }
                catch { }
            }
            // false tells the caller to continue.
            return false;
        }
        /// <summary>
        /// Rebuilds DocumentName from the selected type's name, the optional competition code and
        /// the optional source file name. It runs on combo changes and is also called directly with
        /// null args after a source is chosen. Example with both flags on: type "Notice", code
        /// "123" and file "spec.v2.docx" give "Notice 123(spec.v2)".
        /// </summary>
        private void newDocType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox)
            {
                // SelectedValue is unboxed as the type ID, used to look up the type below.
                int tID = (int)((ComboBox)sender).SelectedValue;
                string filename = null;
                try
                {
                    Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin localCurDoc = curDocument as Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin;
                    // A file name is taken only for a single-file source. Only the text after the
                    // last dot is removed, so "spec.v2.docx" gives "spec.v2". Any exception leaves
                    // filename null, so nothing is appended.
                    if (localCurDoc != null && localCurDoc.createdFrom == Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin.CreateSource.fromFile)
                    {
                        var fileInfo = new System.IO.FileInfo(localCurDoc._cFileName);
                        filename = fileInfo.Name;
                        int ind = fileInfo.Name.LastIndexOf('.');
                        if (ind != -1)
                            filename = filename.Remove(ind);
                    }
                }
                catch
                {
                }
                // First throws when no type has the selected ID.
                var compDocType = _compDocData.Types.First(x => x.ID == tID);
                if (Parameters.Instance["IncludeCompCodeInDocName"])
                    curDocument.DocumentName = compDocType.Name + " " + _compCode;
                else
                    curDocument.DocumentName = compDocType.Name;
                // This replaces the whole base name, code included, for that one type name.
                if (SystemUUID.IsRalrolioKrai && compDocType.Name.Equals("Уведомление заказчику"))
                {
                    if (Parameters.Instance["IncludeCompCodeInDocName"])
                        curDocument.DocumentName = "Приглашение " + _compCode;
                    else
                        curDocument.DocumentName = "Приглашение";
                }
                if (Parameters.Instance["AppendCompDocOriginalFileName"])
                {
                    // Appending needs a file name for a single document; with many documents each
                    // child uses its own file.
                    if (!string.IsNullOrWhiteSpace(filename) || curDocument.HasManyDocument)
                    {
                        if (!curDocument.HasManyDocument)
                        {
                            if (SystemUUID.IsRalrolioKrai)
                            {
                                // Under IsRalrolioKrai, types whose text contains "Приказ" keep the
                                // bare name. This matches the read-only name box for those types.
                                if (ComboBox_Type.SelectedItem.ToString().Contains("Приказ") == true) { }
                                else
                                {
                                    curDocument.DocumentName = curDocument.DocumentName + "(" + filename + ")";
                                }
                            }
                            else
                            {
                                curDocument.DocumentName = curDocument.DocumentName + "(" + filename + ")";
                            }
                        }
                        else
                        {
                            // Every child gets the base name plus its own file name with all dots
                            // removed, so "spec.v2.docx" becomes "(specv2docx)". This differs from
                            // the single-file case above.
                            foreach (var doc in curDocument.Documents)
                            {
                                var newDoc = doc as Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin;
                                // Children of any other type are skipped and keep their current
                                // names.
                                if (newDoc != null)
                                {
                                    doc.DocumentName = curDocument.DocumentName;
                                    if (SystemUUID.IsRalrolioKrai)
                                    {
                                        if (ComboBox_Type.SelectedItem.ToString().Contains("Приказ") == true) { }
                                        else
                                        {
                                            doc.DocumentName = doc.DocumentName + "(" + new System.IO.FileInfo(newDoc._cFileName).Name.Replace(".", "") + ")";
                                        }
                                    }
                                    else
                                    {
                                        doc.DocumentName = doc.DocumentName + "(" + new System.IO.FileInfo(newDoc._cFileName).Name.Replace(".", "") + ")";
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds the source menu on the first click and reopens it on later clicks. Existing
        /// documents get no menu. The menu's lambdas capture the newDoc from the first build, and
        /// each choice only sets fields on it; saving happens later in SaveNewDocument.
        /// </summary>
        private void GetDocumentSourceButton_Click(object sender, RoutedEventArgs e)
        {
            if (!IsNewDocument)
            {
                return;
            }
            Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin newDoc = curDocument as Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin;
            ButtonEdit button = sender as ButtonEdit;
            if (button.ContextMenu == null)
            {
                button.ContextMenu = new System.Windows.Controls.ContextMenu();
                System.Windows.Controls.MenuItem item_file = new System.Windows.Controls.MenuItem() { Header = "Из файла.." };
                item_file.Click += (o, ee) =>
                {
                    // With this parameter on, Multiselect is enabled on the shared static dialog.
                    if (Parameters.Instance["CanAddedManyFilesOneTimeForCompDoc"])
                    {
                        openFileDialog.Multiselect = true;
                    }
                    if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // More than one file turns the new document into a container. Each file
                        // gets a clone of curDocument, taken when the files are chosen, with its
                        // own path and a file source.
                        if (openFileDialog.FileNames.Count() > 1)
                        {
                            if (newDoc != null)
                            {
                                newDoc.HasManyDocument = true;
                                newDoc.Documents = new List<CompetitionDocumentInfo>();
                                foreach (string fileToSave in openFileDialog.FileNames)
                                {
                                    var clone_newDoc = curDocument.Clone() as Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin;
                                    if (clone_newDoc != null)
                                    {
                                        clone_newDoc.createdFrom = Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin.CreateSource.fromFile;
                                        clone_newDoc._cFileName = fileToSave;
                                        newDoc.Documents.Add(clone_newDoc);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Picking one file clears any earlier multi-file state on the
                            // document.
                            newDoc.HasManyDocument = false;
                            newDoc._cFileName = openFileDialog.FileName;
                        }
                        newDoc.createdFrom = Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin.CreateSource.fromFile;
                        // The naming is rerun so the new file name or names appear in
                        // DocumentName.
                        newDocType_SelectionChanged(ComboBox_Type, null);
                    }
                };
                button.ContextMenu.Items.Add(item_file);
                // Counts patterns added across all pattern types. Zero leads to the disabled
                // placeholder item below.
                int templ_count = 0;
                System.Windows.Controls.MenuItem item_template = new System.Windows.Controls.MenuItem() { Header = "Из шаблона" };
                // Starts as the template menu itself, so with a single pattern type the patterns
                // sit directly under it. With more than one, each type gets its own submenu, for
                // example "Из шаблона" > A > patterns and "Из шаблона" > B > patterns.
                var patternTypeName = item_template;
                foreach (DocumentPatternTypeInfo patternType in _compDocData.PatternTypes)
                {
                    if (_compDocData.PatternTypes.Count > 1)
                    {
                        patternTypeName = new System.Windows.Controls.MenuItem { Header = patternType.Name };
                        item_template.Items.Add(patternTypeName);
                    }

                    // The ID is copied once per pattern type for the comparison. pattern is a
                    // fresh variable on each foreach iteration, so each click lambda keeps its own
                    // pattern.
                    int patterntTypeId = patternType.ID;
                    foreach (var pattern in _compDocData.Patterns)
                    {
                        if (pattern.PatternType == patterntTypeId)
                        {
                            templ_count++;
                            System.Windows.Controls.MenuItem item = new System.Windows.Controls.MenuItem() { Header = pattern.Name };
                            item.Click += (oo, ee) =>
                            {
                                newDoc._ctemplateId = pattern;
                                newDoc.createdFrom = Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin.CreateSource.FromTemplate;
                            };
                            patternTypeName.Items.Add(item);
                        }
                    }
                }
                if (templ_count == 0)
                {
                    item_template.Items.Add(new System.Windows.Controls.MenuItem() { Header = "Доступные шаблоны не обнаружены", IsEnabled = false });
                }
                button.ContextMenu.Items.Add(item_template);
                // Maps report menu ids to their items, so an entry can nest under a parent that
                // was listed before it. An entry whose parent comes later or is absent goes to the
                // top level. A duplicate Id makes Add throw.
                Dictionary<int, System.Windows.Controls.MenuItem> reportParents = new Dictionary<int, System.Windows.Controls.MenuItem>();
                ReportMenuItem[] repMenuItems = ReportMenu.GetByCompTypeAndRelation(_compType, "competitions");
                if (repMenuItems.Length != 0)
                {
                    System.Windows.Controls.MenuItem item_report = new System.Windows.Controls.MenuItem() { Header = "Из отчета" };
                    foreach (ReportMenuItem rep in repMenuItems)
                    {
                        System.Windows.Controls.MenuItem item_catalog = new System.Windows.Controls.MenuItem() { Header = rep.MenuItem.Text };
                        reportParents.Add(rep.Id, item_catalog);
                        // Entries without a report name get no click action and act only as
                        // folders.
                        if (rep.Name != null && rep.Name != string.Empty)
                        {
                            item_catalog.Click += (oo, ee) =>
                            {
                                try
                                {
                                    // The report is built for the current competition id, and the
                                    // path is taken from the result's ToString. A null result
                                    // leaves the source unchanged. An exception shows its message
                                    // and closes the window as a cancel.
                                    var res = ReportMenu.getByReportName(rep.Name).CreateReport(_compId.ToString());
                                    if (res == null)
                                        return;
                                    newDoc._cFileName = res.ToString();
                                    newDoc._creportMenuId = rep;
                                    newDoc.createdFrom = Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin.CreateSource.FromReport;
                                }
                                catch (Exception exc)
                                {
                                    DXMessageBox.Show(exc.Message);
                                    this.DialogResult = false;
                                    this.Close();
                                }
                            };
                        }
                        if (rep.Parent != null && reportParents.ContainsKey(rep.Parent.Id))
                        {
                            reportParents[rep.Parent.Id].Items.Add(item_catalog);
                        }
                        else
                        {
                            item_report.Items.Add(item_catalog);
                        }
                    }
                    button.ContextMenu.Items.Add(item_report);
                }
                else
                {
                    System.Windows.Controls.MenuItem item_report = new System.Windows.Controls.MenuItem() { Header = "Из отчета" };
                    item_report.Items.Add(new System.Windows.Controls.MenuItem() { Header = "Доступные отчеты не обнаружены", IsEnabled = false });
                    button.ContextMenu.Items.Add(item_report);
                }

                // OrderDocList caches orders per competition across windows. A missing or null
                // entry triggers a server fetch, and Remove first clears a null entry so that Add
                // does not throw on the existing key.
                if (!Wnd_CompetitionDocuments.OrderDocList.ContainsKey(_compId) || Wnd_CompetitionDocuments.OrderDocList[_compId] == null)
                {
                    Wnd_CompetitionDocuments.OrderDocList.Remove(_compId);
                    var result = GlobalOperatorInfo.ThrowNewAsyncAction(this, "Получение данных отчета", 
                        ServerProxyCommon_Instance_GetShortOrderDocs, _compId) as ShortOrderDoc[];
                    // A null result closes the window and returns before the menu is opened.
                    if (result == null)
                    {
                        DXMessageBox.Show(this, "Не удалось сформировать запрос");
                        this.Close();
                        return;
                    }
                    Wnd_CompetitionDocuments.OrderDocList.Add(_compId, result);
                }
                // Orders are listed in ascending TimeStamp order. orderArrayId numbers them from 1
                // in that order. For example, under IsValdarixRepublic the first header reads "1 |
                // <time> | name".
                if (Wnd_CompetitionDocuments.OrderDocList != null && Wnd_CompetitionDocuments.OrderDocList[_compId].Length != 0)
                {
                    System.Windows.Controls.MenuItem item_order = new System.Windows.Controls.MenuItem() { Header = "Из заявки" };
                    int orderArrayId = 1;
                    foreach (ShortOrderDoc order in Wnd_CompetitionDocuments.OrderDocList[_compId].OrderBy(s => s.TimeStamp))
                    {
                        // A per-iteration local, so each click lambda keeps its own order.
                        var orderInfo = order;
                        var catalogItem = new System.Windows.Controls.MenuItem { Header = order.Name };
                        if (SystemUUID.IsValdarixRepublic)
                        {
                            catalogItem.Header = orderArrayId.ToString() + " | " +
                            order.TimeStamp.ToString() + " | " + order.Name;
                        }
                        if (SystemUUID.IsValvatra)
                        {
                            catalogItem.Header = order.Name + " (" +
                            order.TimeStamp.ToString() + ")";
                        }
                        orderArrayId++;
                        catalogItem.Click += (oo, ee) =>
                        {
                            // Only the chosen order is stored here; its file size is asked from
                            // the server at save time.
                            newDoc._corderInfo = orderInfo;
                            newDoc.createdFrom = Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin.CreateSource.FromOrder;
                        };
                        item_order.Items.Add(catalogItem);
                    }
                    button.ContextMenu.Items.Add(item_order);
                }
                else
                {
                    System.Windows.Controls.MenuItem item_order = new System.Windows.Controls.MenuItem() { Header = "Из заявки" };
                    item_order.Items.Add(new System.Windows.Controls.MenuItem() { Header = "Заявки не обнаружены", IsEnabled = false });
                    button.ContextMenu.Items.Add(item_order);
                }
                // Integration reports are fetched from the server once and kept in a static list
                // for later windows.
                if (Wnd_CompetitionDocuments.OosReportList == null)
                {
                    Wnd_CompetitionDocuments.OosReportList = ServerProxyCommon.Instance.GetOosReports();
                }
                // Only reports whose competition_type equals this competition's type are offered.
                if (Wnd_CompetitionDocuments.OosReportList.Where(x => x.competition_type == _compType).Count() > 0)
                {
                    System.Windows.Controls.MenuItem item_order = new System.Windows.Controls.MenuItem() { Header = "Из интеграции" };
                    foreach (OosReports orderInfo in Wnd_CompetitionDocuments.OosReportList.Where(x => x.competition_type == _compType))
                    {
                        var catalogItem = new System.Windows.Controls.MenuItem { Header = orderInfo.Title };
                        // Sets the file name, title and AwaitIntegration directly. SaveNewDocument
                        // has no branch for FromIntegration, so these values pass through it
                        // unchanged.
                        catalogItem.Click += (oo, ee) =>
                        {
                            newDoc.FileName = orderInfo.Name + orderInfo.OutPutExtension;
                            newDoc.DocumentName = orderInfo.Title;
                            newDoc.AwaitIntegration = true;
                            newDoc.OosReportName = orderInfo.Name;
                            newDoc.createdFrom = Wnd_CompetitionDocuments.CompetitionDocumentInfo_CompDocWin.CreateSource.FromIntegration;
                        };
                        item_order.Items.Add(catalogItem);
                    }
                    button.ContextMenu.Items.Add(item_order);
                }
                else
                {
                    System.Windows.Controls.MenuItem item_order = new System.Windows.Controls.MenuItem() { Header = "Из интеграции" };
                    item_order.Items.Add(new System.Windows.Controls.MenuItem() { Header = "не обнаружен", IsEnabled = false });
                    button.ContextMenu.Items.Add(item_order);
                }

            }
            // The menu is opened on every click, whether it was built just now or on an earlier
            // click.
            button.ContextMenu.IsOpen = true;
        }
#pragma warning restore CS0252 // Possible unintended reference comparison; left hand side needs cast

        /// <summary>
        /// Sets DialogResult to false on Escape. In WPF this closes a window that was opened with
        /// ShowDialog.
        /// </summary>
        private void wndCompDocParams_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                DialogResult = false;
            }
        }

        /// <summary>
        /// Tells bindings that IsReadOnly may have changed, because it depends on the selected
        /// type.
        /// </summary>
        private void ComboBox_Type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OnPropertyChanged("IsReadOnly");
        }
    }
}
