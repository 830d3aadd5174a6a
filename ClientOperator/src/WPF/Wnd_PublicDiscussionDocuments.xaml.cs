/*
 * Shows and edits a list of public discussion documents in a modal window. New entries come from
 * the add dialog and are appended to Documents. Deletion drops an entry that is not yet stored, or
 * marks a stored one for deletion. After a true DialogResult, the caller can read Documents as a
 * set of pending changes by State. Viewing writes the document's bytes to a uniquely named
 * temporary file and opens it, taking the bytes from memory for new entries and from the server
 * for stored ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Messages.Entities.PublicDiscussion;
using Velvotra.Messages;

namespace Velvotra.Client.Operator.WPF
{
    /// <summary>
    ///     Логика взаимодействия для Wnd_PublicDiscussionDocuments.xaml
    /// </summary>
    public partial class Wnd_PublicDiscussionDocuments : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Passed to the server together with the file name when fetching a stored document's body.
        /// </summary>
        public string type = string.Empty;
        private bool _allowEdit;
        private bool _allowAdd;
        private bool _allowDel;
        /// <summary>
        /// Starts as an empty list, so adding works even if the caller never sets Documents.
        /// </summary>
        private List<PublicDiscussionDocument> _documents = new List<PublicDiscussionDocument>();

        public Wnd_PublicDiscussionDocuments()
        {
            InitializeComponent();
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        public bool AllowEdit
        {
            get { return _allowEdit; }
            set
            {
                _allowEdit = value;
                OnPropertyChanged("AllowEdit");
            }
        }

        public bool AllowAdd
        {
            get { return _allowAdd; }
            set
            {
                _allowAdd = value;
                OnPropertyChanged("AllowAdd");
            }
        }

        public bool AllowDel
        {
            get { return _allowDel; }
            set
            {
                _allowDel = value;
                OnPropertyChanged("AllowDel");
            }
        }

        public List<PublicDiscussionDocument> Documents
        {
            get { return _documents; }
            set
            {
                _documents = value;
                OnPropertyChanged("Documents");
            }
        }

        private void biAdd_OnItemClick(object sender, ItemClickEventArgs e)
        {
            var newDocument = new PublicDiscussionDocument {Visible = true};

            // The dialog edits this same instance, so on a true result newDocument already carries
            // the chosen file and Insert state.
            var wnd_addDocument = new Wnd_PublicDiscussionDocumentAdd {AllowEdit = true, Document = newDocument};

            var dlgResult = wnd_addDocument.ShowDialog();
            if (dlgResult == true)
            {
                // The list is changed in place and keeps the same reference; the notification
                // afterwards tells bindings to reread it.
                Documents.Add(newDocument);
                OnPropertyChanged("Documents");
            }
        }

        private void biDelete_OnItemClick(object sender, ItemClickEventArgs e)
        {
            var document = gcDocuments.SelectedItem as PublicDiscussionDocument;
            if (document != null)
            {
                if (DXMessageBox.Show(this, "Вы действительно хотите удалить документ?", "Документация", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // An Insert document was never stored, so it is simply dropped; a stored one
                    // stays in the list marked Delete so the deletion can be passed on later.
                    if (document.State == UnitState.Insert)
                    {
                        Documents.Remove(document);
                    }
                    else
                    {
                        document.State = UnitState.Delete;
                    }
                }
                // Raised whenever a document was selected, even if the user answered No.
                OnPropertyChanged("Documents");
            }
        }

        private void btnSaveChanges_OnClick(object sender, RoutedEventArgs e)
        {
            // Closing with true signals the caller to take over Documents with their States.
            DialogResult = true;
        }

        private void btnClose_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void biView_OnItemClick(object sender, ItemClickEventArgs e)
        {
            var document = gcDocuments.SelectedItem as PublicDiscussionDocument;

            string filepath = string.Empty;


            try
            {
                if (document != null)
                {
                    byte[] data;
                    // New documents use the bytes held on the object; stored ones are fetched from
                    // the server by FileName and type.
                    if (document.State == UnitState.Insert)
                    {
                        data  = document.Body;
                    }
                    else
                    {
                        data = ServerProxyCommon.Instance.GetPublicDiscussionDocumentBody(document.FileName, type);
                    }
                    
                    // Null data means no body was found; this is reported below instead of writing
                    // a file.
                    if (data != null)
                    {
                        
                        // A GUID goes between name and extension, e.g. report.pdf becomes
                        // report-<guid>.pdf, so repeated views never overwrite a file that may
                        // still be open.
                        var filename = string.Format("{0}-{1}{2}", Path.GetFileNameWithoutExtension(document.FileName),
                            Guid.NewGuid(), Path.GetExtension(document.FileName));
                        // Files go to Documents\Temp under the process's current directory, which
                        // is created on first use.
                        filepath = Environment.CurrentDirectory + "\\Documents\\Temp\\" + filename;

                        if (!Directory.Exists(Path.GetDirectoryName(filepath)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(filepath));
                        }

                        using (var stream = new FileStream(filepath, FileMode.Create))
                        {
                            stream.Write(data, 0, data.Length);
                            stream.Close();
                        }

                        // The file path is handed to Process.Start to open it; the temporary file
                        // is not deleted here.
                        var p = new Process {StartInfo = {FileName = filepath}, EnableRaisingEvents = true};
                        p.Start();
                    }
                    else
                    {
                        DXMessageBox.Show("Документ не найден!", "Внимание!");
                    }
                }
            }
            catch (Exception)
            {
                // Any failure lands here; filepath is still empty if the error came before the
                // path was built, such as during the server fetch.
                DXMessageBox.Show(string.Format("Системе не удалось открыть путь \"{0}\".", filepath),
                    "Ошибка открытия файла");
            }
        }
    }
}
