/*
 * Edits one candidate cover document in a dialog. The constructor copies the document's type,
 * custom name, priority and request chapter into the controls. The user can then pick a type in a
 * nested list window and a file in an open-file dialog, and both choices are held in fields until
 * Save. Save writes the values back to the same document object and sets DialogResult to true, but
 * only after the validators pass. Close sets DialogResult to false.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using Microsoft.Win32;
using Velvotra.Messages.Covers2022;

namespace Velvotra.Common.WPF.CompCovers
{
    /// <summary>
    /// Окно создания / редактирование документа
    /// </summary>
    public partial class Wnd_CoverDocEdit : INotifyPropertyChanged
    {
        /// <summary>
        /// Catalogue of document types, used to look up the initial type name and handed to the
        /// type selection window.
        /// </summary>
        private Velvotra.Messages.CandidateDocuments.DocumentTypesData _candidateDocumentsTypes; // Все типы документов
        /// <summary>
        /// Edited in place: Save assigns its properties, and picking a file calls its LoadFile at
        /// once, before any Save.
        /// </summary>
        private ICandidateCoverDocument _candidateCoverDocument; // Документ заявителя на редактирование
        private string _filePath; // Путь к файлу документа
        /// <summary>
        /// Selected type id carried from the picker to Save; stays null if the document had none
        /// and none is picked.
        /// </summary>
        private int? _candidateDocType; //  Тип документа
        private bool _isNewDocument;

        private Visibility isOrderPartsBlockVisible;
        private Visibility isPriorityBlockVisible;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local so that an unsubscribe between the null check and the
        /// call cannot cause a null call.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Создание нового документа/Редактирование документа
        /// </summary>
        public bool IsNewDocument
        {
            get { return _isNewDocument; }
            set
            {
                _isNewDocument = value;
                OnPropertyChanged("IsNewDocument");
            }
        }

        /// <summary>
        /// Отображать состав заказа
        /// </summary>
        public Visibility IsOrderPartsBlockVisible
        {
            get { return isOrderPartsBlockVisible; }
            set
            {
                isOrderPartsBlockVisible = value;
                OnPropertyChanged("IsOrderPartsBlockVisible");
            }
        }

        /// <summary>
        /// Отображать группу приоритета
        /// </summary>
        public Visibility IsPriorityBlockVisible
        {
            get { return isPriorityBlockVisible; }
            set
            {
                isPriorityBlockVisible = value;
                OnPropertyChanged("IsPriorityBlockVisible");
            }
        }

        /// <summary>
        /// Only builds the controls; the editing constructor chains here so the controls exist
        /// before they are filled.
        /// </summary>
        public Wnd_CoverDocEdit()
        {
            InitializeComponent();
        }

        public Wnd_CoverDocEdit(ICandidateCoverDocument document,
            Velvotra.Messages.CandidateDocuments.DocumentTypesData candidateDocumentsTypes) : this()
        {
            _candidateDocumentsTypes = candidateDocumentsTypes;
            _candidateCoverDocument = document;
            _candidateDocType = document.CandidateDocType;

            // If the id is not in the catalogue, the type box stays empty while the id is still
            // kept for Save.
            if (_candidateDocType.HasValue)
            {
                var docType = candidateDocumentsTypes.GetDocumentType(_candidateDocType.Value);
                if (docType != null)
                    beDocType.Text = docType.Name;
            }

            beDocName.Text = document.CustomName;

            // A priority outside 1 to 3 leaves all three buttons unchecked, and Save then falls
            // through to 3.
            rbPriority01.IsChecked = document.Priority == 1;
            rbPriority02.IsChecked = document.Priority == 2;
            rbPriority03.IsChecked = document.Priority == 3;

            // Likewise, a chapter outside 1 to 3 leaves all three unchecked, and Save stores 3.
            rbFirstChapter.IsChecked = document.RequestChapter == 1;
            rbSecondChapter.IsChecked = document.RequestChapter == 2;
            rbAccDocuments.IsChecked = document.RequestChapter == 3;

            IsNewDocument = document.IsNew;
            Title = IsNewDocument ? "Новый документ" : "Редактирование документа";
        }

        private void btnSave_OnClick(object sender, RoutedEventArgs e)
        {
            // The && short-circuits, so while the file check fails the type editor's validation is
            // not run.
            if (beFileName.DoValidate() && beDocType.DoValidate())
            {
                _candidateCoverDocument.CandidateDocType = _candidateDocType;
                _candidateCoverDocument.CustomName = beDocName.Text;
                // The extension changes only when a file was picked in this session; for example,
                // "scan.pdf" gives ".pdf".
                if (_filePath != null) _candidateCoverDocument.FileExtension = Path.GetExtension(_filePath);
                // Nested choice: first chapter checked gives 1, second gives 2, anything else
                // gives 3.
                _candidateCoverDocument.RequestChapter = (rbFirstChapter.IsChecked == true) ?
                    1 : ((rbSecondChapter.IsChecked == true) ? 2 : 3);
                _candidateCoverDocument.Priority = (rbPriority01.IsChecked == true) ?
                    1 : ((rbPriority02.IsChecked == true) ? 2 : 3);
                DialogResult = true;
            }
        }

        private void beDocType_OnDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            var wndSelectionDocType = new Wnd_CandidateDocTypesList(_candidateDocumentsTypes, true, true);

            // Cancelling, or confirming with nothing selected, leaves the current type untouched.
            if (wndSelectionDocType.ShowDialog() == true && wndSelectionDocType.Selected != null)
            {
                _candidateDocType = wndSelectionDocType.Selected.Id;
                beDocType.Text = wndSelectionDocType.Selected.Name;
                // A type name fills the document name only when the name is blank, so a typed name
                // is kept.
                if (string.IsNullOrEmpty(beDocName.Text.Trim()))
                {
                    beDocName.Text = wndSelectionDocType.Selected.Name;
                }
                // Revalidates so that an error shown earlier clears once a name exists.
                beDocType.DoValidate();
            }
        }
        private void beFileName_OnValidate(object sender, ValidationEventArgs e)
        {
            // A file is required only for a new document with no body yet; existing documents can
            // be saved without picking one.
            if (_candidateCoverDocument.IsNew && !_candidateCoverDocument.HasBody && _filePath == null)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = "Не выбран файл документа.";
            }
        }
        private void beDocType_OnValidate(object sender, ValidationEventArgs e)
        {
            // This handler is attached to the type editor but checks the name box, so a blank name
            // blocks Save through beDocType.DoValidate.
            if (beDocName.Text.Trim() == string.Empty)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = "Не указано наименование документа.";
            }

        }
        private void beFileName_OnDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog();
            if (dlg.ShowDialog(this) == true)
            {
                // The old path is kept so that it can be restored if the document rejects the new
                // file.
                var previousPath = _filePath;
                _filePath = dlg.FileName;

                if (_filePath != null)
                {
                    if (_candidateCoverDocument.LoadFile(_filePath))
                    {
                        // Loading a file always replaces the name, unlike picking a type.
                        beDocName.Text = Path.GetFileNameWithoutExtension(_filePath);
                        beFileName.Text = _filePath;
                        // Both editors are revalidated because the file and the name have just
                        // changed.
                        beFileName.DoValidate();
                        beDocType.DoValidate();
                    }
                    else
                    {
                        // On a failed load the name and file boxes keep their previous text as
                        // well.
                        _filePath = previousPath;
                    }
                }
            }
        }

        private void btnClose_OnClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the dialog and reports a cancel to the caller.
            DialogResult = false;
        }
    }
}
