// Written from its callers: the document types (main menu). The view model
// DocTypeVM does this directory's job (GetCompDocTypeDictionary, CompetitionDocType Edit/Delete permissions, deletion that only
// marks a type in use as obsolete, SaveDocumentTypes): the window shows its types and hands the user's changes to it.
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Velvotra.Common.WPF.DocTypes.ViewModel;
using Velvotra.Messages.Entities.CompetitionDocuments;

namespace Velvotra.Common.WPF.DocTypes
{
    public class Wnd_DocumentTypesCatalog : DirectoryWindow
    {
        private readonly DocTypeVM _docTypes = new DocTypeVM();

        public Wnd_DocumentTypesCatalog()
            : base("Типы документов", false, null)
        {
            Fetch = () =>
            {
                _docTypes.DocTypesDictData = ServerProxyCommon.Instance.GetCompDocTypeDictionary();
                return _docTypes.CompDocTypeDict;
            };
            dgMain.AutoGeneratingColumn += dgMain_AutoGeneratingColumn;
            if (_docTypes.EditVisible)
                EnableEditing(Save, () => new CompetitionDocType(), _docTypes.DeleteVisible);
        }

        private void Save(DirectoryChanges changes)
        {
            var docTypes = _docTypes.DocTypesDictData.CompetitionDocTypes;
            foreach (CompetitionDocType docType in changes.Added.Cast<CompetitionDocType>())
                if (!docTypes.Any(item => ReferenceEquals(item, docType)))
                    docTypes.Insert(0, docType);
            foreach (CompetitionDocType docType in changes.Changed.Cast<CompetitionDocType>())
                docType.SetModify();
            foreach (CompetitionDocType docType in changes.Deleted.Cast<CompetitionDocType>())
            {
                _docTypes.NewDocType = docType;
                _docTypes.DeleteType();
            }
            if (!_docTypes.SaveData())
                throw new ApplicationException("Изменения типов документов не сохранены.");
        }

        /// <summary>
        /// Тип размещения, тип документа и тип документа ЕИС выбираются из справочников DocTypeVM
        /// </summary>
        private void dgMain_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            System.Collections.IEnumerable items = null;
            if (e.PropertyName == "CompType")
                items = _docTypes.CompTypes;
            else if (e.PropertyName == "DocType")
                items = _docTypes.DocTypes;
            else if (e.PropertyName == "EISDocType")
                items = _docTypes.DocTypesDictData.EISDocTypes;
            if (items != null)
                e.Column = new DataGridComboBoxColumn { Header = e.Column.Header, ItemsSource = items, DisplayMemberPath = "Name", SelectedItemBinding = new Binding(e.PropertyName) };
        }
    }
}
