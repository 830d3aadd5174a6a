/*
 * A view model for editing the list of competition document types held in one
 * CompetitionDocTypeDictionaryData. NewDocType is the row currently being edited or deleted:
 * callers set IsNew, then call SetDocTypesData, then EditType or DeleteType, which change the
 * shared list and the rows' states in place. Edit and delete rights come from PermissionSet and
 * are checked on each action and again before saving. SaveData asks for confirmation, switches
 * hidden deleted rows to modified and sends the whole list, Deleted rows included, to the server
 * in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.CompetitionDocuments;
using System.Windows;
using Velvotra.Security;
using System.Windows.Documents;

namespace Velvotra.Common.WPF.DocTypes.ViewModel
{
    public class DocTypeVM
        : BaseViewModel
    {
        public bool IsChoisen;
        public bool EditVisible
        {
            get
            {
                return PermissionSet.LocalPermissions["CompetitionDocType", "Edit"];
            }
        }
        public bool DeleteVisible
        {
            get
            {
                return PermissionSet.LocalPermissions["CompetitionDocType", "Delete"];
            }
        }
        public bool IsChanged
        {
            get
            {
                // True when any row in the full list has IsChanged set, including rows already
                // marked Deleted, so a pending deletion alone also counts as a change.
                return DocTypesDictData.CompetitionDocTypes.Find(x => x.IsChanged == true) != null;
            }
        }
        public string CanselButtonText
        {
            get 
            {
                // The text is recomputed from IsChanged on each read, so it changes only when
                // PropertyRefresh raises its notification.
                if (IsChanged)
                {
                    return "Отмена";
                }
                else
                {
                    return "Закрыть";
                }
            }
        }
        private bool _isNew;

        #region Получение списков

        private CompetitionDocTypeDictionaryData _docTypesDictData =
            new CompetitionDocTypeDictionaryData();
        public CompetitionDocTypeDictionaryData DocTypesDictData
        {
            get { return _docTypesDictData; }
            set { _docTypesDictData = value; }
        }
        public List<CompetitionDocType> CompDocTypeDict
        {
            get 
            {
                // Rows in the Deleted state are filtered out, so deleted and hidden rows disappear
                // from the bound list but stay in DocTypesDictData for saving.
                List<CompetitionDocType> compDocTypeDictList =
                    DocTypesDictData.CompetitionDocTypes.FindAll(x => x.RowState != System.Data.DataRowState.Deleted);
                    
                return compDocTypeDictList; 
            }
            set { DocTypesDictData.CompetitionDocTypes = value; 
                    OnPropertyChanged("DocTypesDictData"); }
        }
        public List<CompetitionType> CompTypes
        {
            get { return DocTypesDictData.CompTypes; }
        }
        public List<DocumentType> DocTypes
        {
            get { return DocTypesDictData.DocTypes; }
        }
        public CompetitionDocType NewDocType
        {
            get { return DocTypesDictData.CompDocType; }
            set { DocTypesDictData.CompDocType = value; 
                    OnPropertyChanged("DocTypesDictData"); }
        }
        /// <summary>
        /// устраняет ошибку если есть в описании несуществующий код
        /// EISType и EISDocTypeId не совпадают. 
        /// Элемент будет добавлен к списку
        /// </summary>
        private void ObsoleteCompDocTypes()
        {
            // Only an existing row needs this step; SetDocTypesData creates a fresh object for a
            // new one.
            if (NewDocType != null)
            {
                ObsoleteCompTypes();
                ObsoleteDocTypes();
                ObsoleteEISDocTypes();
            }
        }
        private void ObsoleteCompTypes()
        {
            // If the edited row references a placement type that is no longer in the loaded list,
            // it is added so the selector can still show the current value.
            if (!CompTypes.Contains(NewDocType.CompType))
            {
                CompTypes.Add(NewDocType.CompType);
                OnPropertyChanged("CompTypes");
            }
        }
        private void ObsoleteDocTypes()
        {
            if (!DocTypes.Contains(NewDocType.DocType))
            {
                DocTypes.Add(NewDocType.DocType);
                OnPropertyChanged("DocTypes");
            }
        }
        private void ObsoleteEISDocTypes()
        {
            // An EIS document type is optional, so a null one is skipped rather than added to the
            // choices.
            if (NewDocType.EISDocType != null)
            {
                if (!DocTypesDictData.EISDocTypes.Contains(NewDocType.EISDocType))
                {
                    DocTypesDictData.EISDocTypes.Add(NewDocType.EISDocType);
                    OnPropertyChanged("EISDocTypes");
                }
            }
        }
        public List<EISDocType> EISDocTypes
        {
            get 
            {
                // Empty when there is no edited row or no placement type has been chosen, and in
                // that case no placeholder row is added either.
                List<EISDocType> EISDocTypesList = new List<EISDocType>();
                if (NewDocType != null)
                {
                    if (NewDocType.CompType != null)
                    {
                        // Only EIS types for the chosen placement type are offered; for example
                        // two matching entries give a list of three, with the Id -1 entry with an
                        // empty name first.
                        EISDocTypesList =
                            DocTypesDictData.EISDocTypes.FindAll(x => x.CompTypeId == NewDocType.CompType.Id);
                        //Костыли!!
                        EISDocTypesList.Insert(0, new EISDocType
                        {
                            Id = -1,
                            Name = "",
                            CompTypeId = -1,
                            Actual = false
                        });
                    }
                }
                
                return EISDocTypesList; 
            }
            set { DocTypesDictData.EISDocTypes = value; 
                    OnPropertyChanged("EISDocTypes"); } 
        }
        #endregion

        public bool IsNew
        {
            get { return _isNew; }
            set { _isNew = value; }
        }

        public DocTypeVM()
        {

        }
        public void UpdateEISDocTypeList()
        {
            // The EISDocTypes getter filters by NewDocType.CompType, so this must be called after
            // the placement type changes for the list to be rebuilt.
            OnPropertyChanged("EISDocTypes");
        }
        public void SetDocTypesData()
        {
            // IsNew has to be set before this call, because it decides between a fresh object and
            // fixing up the choice lists for the existing row.
            if (IsNew)
            {
                // Если сам новый, то новый обЪект
                NewDocType = new CompetitionDocType();
            }
            else
            {
                // Если существующий, то по списку
                ObsoleteCompDocTypes();
            }
        }
        public bool SaveData()
        {
            bool success = false;
            // Nothing is checked, asked or sent unless at least one row carries IsChanged; the
            // method then returns false.
            if (DocTypesDictData.CompetitionDocTypes.FindAll(x => x.IsChanged == true).Count > 0)
            {
                if (CheckPermissions())
                {
                    // Only Yes saves; No and Cancel both return false and leave the rows in their
                    // current states.
                    if(MessageBox.Show(
                "Хотите сохранить изменения?", "Сохранение", System.Windows.MessageBoxButton.YesNoCancel)
                == MessageBoxResult.Yes)
                    {
                        // При сохранении Visible не имеет значения
                        PrepareDataToSave();
                        // The full list is sent, including Deleted rows. PrepareDataToSave must
                        // run first so that rows with dependencies are sent as Modified.
                        ServerProxyCommon.Instance.SaveDocumentTypes(this.DocTypesDictData.CompetitionDocTypes);
                        success = true;
                    }
                }
            }
            return success;
        }
        /// <summary>
        /// Iterates every row, including Deleted ones, so hidden deleted rows can be switched here.
        /// </summary>
        private void PrepareDataToSave()
        {
            foreach(CompetitionDocType cdt in DocTypesDictData.CompetitionDocTypes)
            {
                // Only rows that are both Deleted and hidden are switched; Delete hides a row only
                // when the server reported dependencies, so rows deleted without dependencies are
                // still sent as deletions.
                if(cdt.RowState == System.Data.DataRowState.Deleted
                    && cdt.Visible == false)
                {
                    cdt.SetModifiedState();
                }
            }
        }
        private bool CheckPermissions()
        {
            // Не будут сохраняться устарешвие, когда нет прав на удаление
            bool isValid = true;
            // CompDocTypeDict leaves out Deleted rows, so only live modified rows need the edit
            // right, while the deleted check below uses the full list.
            if (CompDocTypeDict.FindAll(x => x.IsModifiedState()).Count > 0)
            {
                if (!EditVisible)
                {
                    isValid = false;
                }
            }
            // This runs before PrepareDataToSave, so rows that will later be sent as Modified are
            // still counted as Deleted here and need the delete right.
            if (DocTypesDictData.CompetitionDocTypes.FindAll(x => x.IsDeletedState()).Count > 0)
            {
                if (!DeleteVisible)
                {
                    isValid = false;
                }
            }
            // Both checks run before the result is reported, so a user lacking both rights sees a
            // single message.
            if (!isValid)
            {
                MessageBox.Show(
                    "У вас недостаточно прав для данной операции",
                    "Недостаточно прав!",
                    MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            return isValid;
        }

        // Устаревшие заполняются, они просто "не отображаются"
        public void DeleteType()
        {
            if (DeleteVisible)
            {
                DeleteRow();  
            }
            else
            {
                MessageBox.Show(
                   "Недостаточно прав!",
                   "Внимание!",
                   MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        private void DeleteRow()
        {
            // The server is asked first so the confirmation text can tell the user whether the row
            // will be removed or only hidden.
            bool hasDependencies = CheckDependencies();
            MessageBoxResult result = ShowDeleteMessage(hasDependencies);
            // Cancel on the confirmation leaves the row and the list untouched.
            if (result == MessageBoxResult.OK)
            {
                Delete(hasDependencies);
            }
        }
        private bool CheckDependencies()
        {
            bool hasDependencies = false;
            // Rows with an Id of zero or less have never been saved, so they cannot have
            // dependencies and no server call is made.
            if (NewDocType != null)
            {
                if (NewDocType.Id > 0)
                {
                    hasDependencies =
                        ServerProxyCommon.Instance.CheckDocTypeDependencies(NewDocType.Id);
                }
            }
            return hasDependencies;
        }
        private MessageBoxResult ShowDeleteMessage(bool hasDependencies)
        {
            string messageText;
            if (hasDependencies)
            {
                messageText = "Тип документа будет отмечен как устаревший";
            }
            else
            {
                messageText = "Тип документа будет удален";
            }

            return MessageBox.Show(
                messageText,
                "Внимание!",
                MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);
        }
        private void Delete(bool hasDependencies)
        {
            if (hasDependencies)
            {
                // A row with dependencies is still marked Deleted below; the false Visible flag is
                // what later makes PrepareDataToSave send it as Modified.
                NewDocType.Visible = false;
            }
            // Новые элементы сразу удаляются из списка
            if (this.NewDocType.Id == -1)
            {
                this.DocTypesDictData.CompetitionDocTypes.Remove(this.NewDocType);
            }
            else
            {
                // Saved rows stay in the list in the Deleted state, so SaveData can still send the
                // deletion.
                NewDocType.Delete();
            }
            // Refreshes the bound list so the deleted row disappears, and updates IsChanged and
            // the button text.
            PropertyRefresh();
        }

        
        public bool EditType()
        {
            bool result = false;
            // Returning false without rights keeps the caller's editor open, the same as a failed
            // validation.
            if (EditVisible)
            {
                result = AddEdit();
            }
            else
            {
                MessageBox.Show(
                       "Недостаточно прав!",
                       "Внимание!",
                       MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            return result;
        }
        /// <summary>
        /// Видимость устаревшего типа документа не меняется
        /// </summary>
        private bool AddEdit()
        {
            bool success = false;// если не валиден то не закрывать
            if (CheckData())
            {
                // Проверка на наличие для новых в списке происходит на вьюмодели выше
                if (IsNew)
                {
                    // Inserting at index 0 puts the new row at the top of the displayed list.
                    DocTypesDictData.CompetitionDocTypes.Insert(0, NewDocType);                    
                }
                else
                {
                    // Marks an existing row as changed; its Visible flag is left as it is, so an
                    // already hidden row stays hidden.
                    NewDocType.SetModifiedState();
                }
                PropertyRefresh();
                success = true;
            }
            return success;
        }
        /// <summary>
        /// CompDocTypeDict, IsChanged and CanselButtonText are all computed from the shared list,
        /// so any change to that list must raise all three for the bindings to update.
        /// </summary>
        private void PropertyRefresh()
        {
            OnPropertyChanged("CompDocTypeDict");
            OnPropertyChanged("IsChanged");
            OnPropertyChanged("CanselButtonText");
        }

        private bool CheckData()
        {
            string warningString = GetErrorString();
            bool isValid = true;
            // An empty error string means every required field is set; any text makes the data
            // invalid and is shown as-is.
            if (warningString != String.Empty)
            {
                isValid = false;
                MessageBox.Show(
                    warningString,
                    "Внимание!",
                    MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            return isValid;
        }
        private string GetErrorString()
        {
            // Each missing field appends its own message ending in a newline, so a row with no
            // placement type and an empty name yields a two-line warning.
            string warningString = string.Empty;
            if (NewDocType.CompType == null)
            {
                warningString += "Не выбран тип размещения \n";
            }
            // Null and empty names are both rejected, but a name of only spaces passes.
            if (NewDocType.DocName == null || NewDocType.DocName.Length == 0)
            {
                warningString += "Не задано названия типа документов \n";
            }
            if (NewDocType.DocType == null)
            {
                warningString += "Не выбран тип докумена \n";
            }
            return warningString;
        }
        
    }
}
