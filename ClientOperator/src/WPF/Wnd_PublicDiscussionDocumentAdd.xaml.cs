/*
 * Edits one public discussion document in a modal dialog. The user picks a file, and on save the
 * document is prepared for insertion and the dialog closes with a true result. The caller may
 * replace Document before showing the window. The browse, clear and save handlers all change that
 * same instance and raise a change notification for Document so bindings reread it.
 */
using System.Windows;
using Velvotra.Messages.Entities.PublicDiscussion;

namespace Velvotra.Client.Operator.WPF
{
    /// <summary>
    ///     Interaction logic for Wnd_PublicDiscussionDocumentAdd.xaml
    /// </summary>
    public partial class Wnd_PublicDiscussionDocumentAdd : System.ComponentModel.INotifyPropertyChanged
    {
        private bool _allowEdit;
        private PublicDiscussionDocument _document;

        public Wnd_PublicDiscussionDocumentAdd()
        {
            InitializeComponent();
            // Default document for when the caller sets none; Insert state marks it as not yet
            // stored.
            _document = new PublicDiscussionDocument {Visible = true, State = UnitState.Insert};
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copying the handler first means a subscriber that detaches between the null check
            // and the call cannot cause a null invocation.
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

        public PublicDiscussionDocument Document
        {
            get { return _document; }
            set
            {
                _document = value;
                OnPropertyChanged("Document");
            }
        }

        private void BeFileClear_OnClick(object sender, RoutedEventArgs e)
        {
            if (Document != null)
            {
                // Only FileName is cleared and Path keeps the old choice, but CanSaveDocument
                // checks FileName, so saving stays blocked until a new file is picked.
                Document.FileName = string.Empty;
                OnPropertyChanged("Document");
            }
        }

        private void BeFileName_OnClick(object sender, RoutedEventArgs e)
        {
            var ofd = new System.Windows.Forms.OpenFileDialog();
            var res = ofd.ShowDialog();

            // Both OK and Yes count as a choice; any other result leaves the document unchanged.
            if (res == System.Windows.Forms.DialogResult.OK ||
                res == System.Windows.Forms.DialogResult.Yes)
            {
                // Both fields get the full path here; bSave_OnClick later cuts FileName down to
                // the bare name, e.g. C:\a\b.pdf gives b.pdf.
                Document.FileName = ofd.FileName;
                Document.Path = ofd.FileName;
                OnPropertyChanged("Document");
            }
        }

        private void bSave_OnClick(object sender, RoutedEventArgs e)
        {
            if (CanSaveDocument())
            {
                Document.FileName = System.IO.Path.GetFileName(Document.Path);
                // TempFilePath keeps the full local path to the chosen file.
                Document.TempFilePath = Document.Path;
                Document.State = UnitState.Insert;
                // Setting DialogResult closes the modal window and makes ShowDialog return true.
                DialogResult = true;
            }
        }

        private bool CanSaveDocument()
        {
            // Blocks saving with a warning box while no file is chosen.
            if (string.IsNullOrEmpty(Document.FileName))
            {
                DevExpress.Xpf.Core.DXMessageBox.Show(this, "Не выбран файл", "Внимание!", MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                return false;
            }
            return true;
        }

        private void bClear_OnClick(object sender, RoutedEventArgs e)
        {
            // Closes the dialog with a false result, so the caller does not take the edited
            // document.
            DialogResult = false;
        }
    }
}
