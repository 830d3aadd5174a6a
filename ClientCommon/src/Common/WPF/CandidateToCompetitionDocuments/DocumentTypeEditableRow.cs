/*
 * Wraps a DocumentType as an editable row that raises PropertyChanged for data binding. The
 * constructor copies the entity's name and actuality flag into backup fields. Each edit through
 * Name, Actual or RedoOrDelete writes to the wrapped entity, compares it with those backups in
 * SetChanged and passes the result to SetStated, so a value edited back to its original gives
 * false. The state flags are read from the entity, with fallbacks when none is wrapped.
 */
using System;
using System.Collections.Generic;
using Velvotra.Messages.CandidateDocuments;
using Velvotra.Messages.Entities.CompetitionDocuments;
using System.ComponentModel;
using System.Windows.Input;
using Velvotra.Common.WPF.Tools.ViewModels;

namespace Velvotra.Common.WPF.CandidateToCompetitionDocuments
{
    public class DocumentTypeEditableRow : INotifyPropertyChanged
    {
        #region [Члены]

        #region [Закрытые поля]

        private DocumentType _documentType;

        #region [Резервные]

        /// <summary>
        /// Резервное, содержащее состояние объекта до внесения любых изменений.
        /// </summary>
        public string _name;
        /// <summary>
        /// Резервное, содержащее состояние объекта до внесения любых изменений.
        /// </summary>
        public bool _actual;

        #endregion

        #region [Команды]

        private ICommand _redoOrDeleteCommand;

        #endregion

        #endregion

        #region [Свойства]

        #region [Открытые]

        public bool IsChanged
        {
            get
            {
                // With no wrapped entity the row counts as changed.
                return _documentType?.IsChanged ?? true;
            }
        }

        public bool IsEdited
        {
            get
            {
                // A row that is changed but deleted reports false here.
                return IsChanged && !IsDeleted;
            }
        }

        public bool IsNew
        {
            get
            {
                return _documentType?.IsNew ?? false;
            }
        }

        public bool IsDeleted
        {
            get { return _documentType?.IsDeleted ?? false; }
        }

        public string Name 
        {
            get { return _documentType?.Name; }
            set
            {
                // An equal name returns early, so no state update or notification happens.
                if (_documentType == null || string.Equals(_documentType.Name, value))
                    return;
                _documentType.Name = value;
                _documentType.SetStated(SetChanged());
                OnPropertyChanged(nameof(Name));
                // Actual is raised too because its getter returns null while Name is empty.
                OnPropertyChanged(nameof(Actual));
                OnPropertyChanged(nameof(IsChanged));
            }
        }

        public bool? Actual 
        {
            get
            {
                // Blank rows return null, so their flag shows as indeterminate.
                if(string.IsNullOrEmpty(_documentType?.Name) || _documentType == null)
                {
                    return null;
                }
                return _documentType.Actual;
            }
            set
            {
                // Rows without a name reject edits to the flag.
                if (_documentType == null || string.IsNullOrEmpty(_documentType?.Name) || _documentType.Actual == value)
                    return;
                // Null is stored as false; setting null on a row whose flag is true stores false.
                _documentType.Actual = value.GetValueOrDefault();
                _documentType.SetStated(SetChanged());
                OnPropertyChanged(nameof(Actual));
                OnPropertyChanged(nameof(IsChanged));
            }
        }

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(_documentType.Name); }
        }

        public int? Id
        {
            get { return _documentType?.Id; }
        }

        #endregion

        #endregion

        #region [События]

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #endregion

        /// <summary>
        /// doc must not be null, since its Name and Actual are read here to fill the backup fields.
        /// </summary>
        public DocumentTypeEditableRow(DocumentType doc)
        {
            _documentType = doc;
            _name = _documentType.Name;
            _actual = _documentType.Actual;
        }

        #region [Закрытые методы]

        private bool SetChanged()
        {
            // Example: name "A" renamed to "B" and back to "A", with the flag unchanged, gives
            // false.
            if (_documentType?.Name == _name && _documentType?.Actual == _actual)
            {
                return false;
            }
            return true;
        }

        #region [Уведомления об изменении свойств объекта]

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        #endregion

        #region [Открытые методы]
        /// <summary>
        /// Unlike RedoOrDelete, this does not call SetStated after deleting.
        /// </summary>
        public void Delete()
        {
            _documentType.Delete();
            OnPropertyChanged(nameof(IsChanged));
            OnPropertyChanged(nameof(IsDeleted));
        }

        /// <summary>
        /// Toggles deletion and runs when RedoOrDeleteCommand executes.
        /// </summary>
        public void RedoOrDelete()
        {
            if (IsDeleted)
            {
                _documentType.UnDelete();
            }
            else
            {
                _documentType.Delete();
            }
            // The value passed comes only from the name and flag comparison, and deletion plays no
            // part in it.
            _documentType.SetStated(SetChanged());
            OnPropertyChanged(nameof(IsChanged));
            OnPropertyChanged(nameof(IsDeleted));
        }
        #endregion


        #region [Команды]

        public ICommand RedoOrDeleteCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                _redoOrDeleteCommand = _redoOrDeleteCommand ?? new RelayCommand(param => RedoOrDelete(), null);
                return _redoOrDeleteCommand;
            }
        }

        #endregion

    }
}
