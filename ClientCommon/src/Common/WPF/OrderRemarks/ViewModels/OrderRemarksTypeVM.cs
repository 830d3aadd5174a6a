/*
 * Wraps one remark type entity for both a list row and the edit window, exposing its fields with
 * change notifications, a required-name rule and permission-based save rules. Editing follows a
 * fixed order: CreateCopy stores the current entity and swaps Source for a copy, and the window
 * edits that copy. Apply then commits the copy into the stored entity and switches back to it,
 * while Close switches back without committing. Selected order form fields are kept as a list of
 * ids and shown as a comma-separated list of display names looked up in Directories.
 */
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Orders;
using Velvotra.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Velvotra.Common.WPF.OrderRemarks.ViewModels
{
    /// <summary>
    /// Вьюмодель типов замечаний
    /// </summary>
    public class OrderRemarksTypeVM : BaseViewModel, IDataErrorInfo
    {
        #region Приватные

        /// <summary>
        /// Редактируемый тип замечания
        /// </summary>
        private OrderRemarksType _source;

        /// <summary>
        /// Ссылка на оригинал внесённых изменений
        /// </summary>
        private OrderRemarksType _originSource;
        #endregion

        #region Свойства

        #region Комманды

        /// <summary>
        /// Комманда применения изменений
        /// </summary>
        public ICommand ApplyCommand { get; }

        /// <summary>
        /// Комманда закрытия формы
        /// </summary>
        public ICommand CloseCommand { get; }

        #endregion Комманды

        #region Действия

        /// <summary>
        /// Делегат применения изменений
        /// </summary>
        public Action ApplyAction { get; set; }

        /// <summary>
        /// Делегат закрытия формы
        /// </summary>
        public Action CloseAction { get; set; }
        #endregion

        #region Данные
        public OrderRemarksTypeDirectories Directories { get; set; }
        public List<OrderFormFieldsPrompt> OrderFields 
        { 
            get 
            { 
                // Null while Directories is unset.
                return Directories?.OrderFormFieldsPrompts; 
            }
        }
        public OrderRemarksType Source
        {
            get
            {
                return _source;
            }
            set
            {
                // Every derived property is announced so that bindings re-read them after
                // CreateCopy, Apply or Close switches the entity.
                _source = value;
                OnPropertyChanged(nameof(Source));
                OnPropertyChanged(nameof(StandartText));
                OnPropertyChanged(nameof(TypeName));
                OnPropertyChanged(nameof(Actual));
                OnPropertyChanged(nameof(OrderPromptIds));
                OnPropertyChanged(nameof(OrderFieldNames));
            }
        }

        public string Title
        {
            get
            {
                return Source.IsNew ? "Новый тип замечания" : "Редактирование типа замечания";
            }

        }

        public string StandartText
        {
            get
            {
                return Source?.OrderRemarksStandardText;
            }
            set
            {
                Source.OrderRemarksStandardText = value;
                OnPropertyChanged(nameof(StandartText));
            }
        }
        public string TypeName
        {
            get
            {
                return Source?.Text;
            }
            set
            {
                Source.Text = value;
                OnPropertyChanged(nameof(TypeName));
            }
        }

        /// <summary>
        /// Признак актуальности
        /// </summary>
        public bool Actual
        {
            get
            {
                return _source.Actual;
            }
            set
            {
                _source.Actual = value;
                OnPropertyChanged(nameof(Actual));
            }
        }

        /// <summary>
        /// Создать копию для проведения изменений
        /// </summary>
        public void CreateCopy()
        {
            // Must run before Apply or Close, which both rely on the stored entity; a null Source
            // stays null.
            _originSource = Source;
            Source = Source?.GetCopy();
        }

        public List<object> OrderPromptIds 
        {
            get
            {
                // The ids are boxed as objects for binding, and the setter unboxes them back,
                // turning null into an empty list. For example, ids 4 and 9 come out as two
                // objects, and assigning them back stores [4, 9].
                return Source?.OrderPromptIds?.Select(x => (object)x).ToList();
            }
            set
            {
                Source.OrderPromptIds = value?.Select(x => (int)x).ToList() ?? new List<int>();
                OnPropertyChanged(nameof(OrderPromptIds));
                // OrderFieldNames is built from these ids, so it is refreshed with them.
                OnPropertyChanged(nameof(OrderFieldNames));
            }
        }


        public string OrderFieldNames
        {
            get
            {
                // Names follow the order of the directory's prompts, not the order of the selected
                // ids; with no ids the result is an empty string.
                return string.Join(", ",
                    OrderFields
                           .Where(x => OrderPromptIds?.Contains(x.OrderFormFieldsPromptId) ?? false)
                           .Select(x => x.DisplayName)
                       );
            }
        }
        #endregion

        #region Состояние

        public bool AllowEdit { get => PermissionSet.LocalPermissions["Order", "EditRemarkType"]; }
        public bool AllowEditStandartText { get => PermissionSet.LocalPermissions["Order", "EditRemarkStandardText"]; }
        public new bool ReadOnly { get => !AllowEdit; }
      

        public bool IsValid { get => string.IsNullOrEmpty(Error); }
        /// <summary>
        /// Saving needs either permission plus a valid name, and ApplyCommand uses this as its
        /// predicate.
        /// </summary>
        public bool AllowSave { get => (AllowEdit || AllowEditStandartText) && IsValid; }
        #endregion Состояние

        #region Валидация IDataErrorInfo
        /// <summary>
        /// Only the name rule counts: any message for TypeName becomes one general error, and
        /// IsValid is true only when this is null or empty.
        /// </summary>
        public string Error { get => this["TypeName"] == null  ? null : "Исправьте значения." ; }

        public string this[string columnName] 
        { 
            get
            {
                switch (columnName)
                {
                    case "TypeName":
                        // A null, empty or whitespace-only name is rejected, and every other
                        // column returns no error.
                        if (!string.IsNullOrWhiteSpace(TypeName))
                        { return null; }
                        else
                        { return "Наименование обязательно для заполнения"; }
                    default:
                       return null;
                }
            }
        }
        #endregion Валидация IDataErrorInfo
        #endregion Свойства

        #region Конструкторы
        public OrderRemarksTypeVM(OrderRemarksType source, OrderRemarksTypeDirectories directories)
        {
            // The commands are created before Source and Directories are assigned.
            ApplyCommand = new RelayCommand(x => { Apply(); }, (param) => AllowSave);
            CloseCommand = new RelayCommand(x => { Close(); });
            Source = source;
            Directories = directories;
        }
        #endregion Конструкторы

        #region Методы

        #region Методы run time

        #region Команды

        /// <summary>
        /// Закрытие формы редактирования
        /// </summary>
        private void Close()
        {
            // Drops the edited copy by switching back to the stored entity, so nothing is
            // committed.
            Source = _originSource;
            CloseAction?.Invoke();
        }

        /// <summary>
        /// Применить изменения
        /// </summary>
        public void Apply()
        {
            // CommitChanges receives the edited copy. Afterwards Source points back at the stored
            // entity, the object the list holds, and only then does the caller's ApplyAction run.
            _originSource.CommitChanges(Source);
            Source = _originSource;
            ApplyAction?.Invoke();
        }
        #endregion  Команды
        #endregion  Методы run time
        #endregion Методы
    }
}
