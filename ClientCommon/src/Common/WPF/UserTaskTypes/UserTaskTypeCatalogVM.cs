/*
 * Drives the dialog that edits user task types in two catalogs, general and custom. OnLoaded
 * fetches all types on a worker thread. SetData splits them by IsCustomization into two
 * collections, each with its own edit permission, and SetStartViewModel picks the one that
 * UserTaskTypeVM exposes to the view. Saving first rewrites row states in the custom catalog, then
 * sends the changed rows of both collections, rebuilds the collections from the reply and
 * reselects the current catalog. IsDataLoaded is false while a request runs, and it gates each
 * command that has a can-execute check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DevExpress.Mvvm;
using Velvotra.Common.WPF.Tools.DXMessages;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Common.WPF.UserTaskTypes.Service;
using Velvotra.Messages.Entities.UserTasks;
using Velvotra.Security;

namespace Velvotra.Common.WPF.UserTaskTypes
{
    public class UserTaskTypeCatalogVM : BaseViewModel
    {
        #region Fields

        private bool _isDataLoaded;

        private UserTaskTypeCollectionVM _userTaskTypeVM;

        // сервис
        private IUserTaskTypeCatalogService _userTaskTypeCatalogService;

        private UserTaskTypeKinds _currentUserTaskTypeKind;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Команда сохранения
        /// </summary>
        public ICommand SaveCommand { get; }

        /// <summary>
        /// Команда закрытия
        /// </summary>
        public ICommand CloseCommand { get; }

        /// <summary>
        /// Команда смены каталога для редактирования
        /// </summary>
        public ICommand ChangeEditableCatalogCommand { get; }

        /// <summary>
        /// Команда открытия истории записи
        /// </summary>
        public ICommand ShowHistoryCommand { get; }

        /// <summary>
        /// Команда на событие Loaded
        /// </summary> 
        public ICommand OnLoadedCommand { get; }

        /// <summary>
        /// Команда назначения дефолтных значений для типа задач
        /// </summary>
        public ICommand SetDefaultValuesForTaskTypeCommand { get; }

        #region Common

        /// <summary>
        /// Действие на закрытие
        /// </summary>
        public Action CloseAction { get; set; }

        #endregion Common

        #region For Messges

        /// <summary>
        /// Сервис сообщений
        /// </summary>
        protected virtual IMessageBoxService MessageBoxService => _userTaskTypeCatalogService.MessageBoxService;

        #endregion For Messges

        #region Permissions

        /// <summary>
        /// False while no catalog is selected, which is the case until SetStartViewModel has run.
        /// </summary>
        public bool AllowEdit => UserTaskTypeVM?.AllowEdit ?? false;

        /// <summary>
        /// Reads both collections, which are null until the first successful SetData; CanSave
        /// checks IsDataLoaded first, and the &amp;&amp; stops before this is read.
        /// </summary>
        public bool IsChanged => GeneralUserTaskTypeVM.IsChanged || CustomUserTaskTypeVM.IsChanged;

        /// <summary>
        /// Permission flags are looked up in the local permission set by entity name and action on
        /// every read, not cached.
        /// </summary>
        public bool AllowEditGeneralUserTaskType => PermissionSet.LocalPermissions[nameof(UserTaskType), "EditGeneral"];

        public bool AllowEditCustomUserTaskType => PermissionSet.LocalPermissions[nameof(UserTaskType), "AllowCustomizationTypesByCustomer"];

        public bool AllowViewHistory => PermissionSet.LocalPermissions[nameof(UserTaskType), "ViewHistory"];

        #endregion Permissions

        /// <summary>
        /// Признак возможности редактирования основного каталога
        /// </summary>
        public bool AllowNameEdit => IsGeneralTypes && AllowEditGeneralUserTaskType;

        /// <summary>
        /// Признак того, что сейчас открыт кастомный каталог
        /// </summary>
        public bool IsCustomTypes => CurrentUserTaskTypeKind == UserTaskTypeKinds.Custom;

        /// <summary>
        /// Признак того, что сейчас открыт общий каталог
        /// </summary>
        public bool IsGeneralTypes => CurrentUserTaskTypeKind == UserTaskTypeKinds.General;

        /// <summary>
        /// Признак загрузки данных
        /// </summary>
        public bool IsDataLoaded
        {
            get => _isDataLoaded;
            set
            {
                _isDataLoaded = value;

                OnPropertyChanged(nameof(IsDataLoaded));
            }
        }

        public UserTaskTypeKinds CurrentUserTaskTypeKind
        {
            get => _currentUserTaskTypeKind;
            // The derived flags AllowNameEdit, IsCustomTypes and IsGeneralTypes have no setters,
            // so their notifications are raised here along with the kind.
            set
            {
                _currentUserTaskTypeKind = value;

                OnPropertyChanged(nameof(CurrentUserTaskTypeKind));
                OnPropertyChanged(nameof(AllowNameEdit));
                OnPropertyChanged(nameof(IsCustomTypes));
                OnPropertyChanged(nameof(IsGeneralTypes));
            }
        }

        /// <summary>
        /// Список типов задач пользователей
        /// </summary>
        public ObservableCollection<UserTaskTypeVM> UserTaskTypes => UserTaskTypeVM?.UserTaskTypes;

        /// <summary>
        /// Общий каталог
        /// </summary>
        public UserTaskTypeCollectionVM GeneralUserTaskTypeVM { get; set; }

        /// <summary>
        /// Кастомный каталог
        /// </summary>
        public UserTaskTypeCollectionVM CustomUserTaskTypeVM { get; set; }

        /// <summary>
        /// Коллекция типов задач пользователей для редактирования
        /// </summary>
        public UserTaskTypeCollectionVM UserTaskTypeVM
        {
            get => _userTaskTypeVM;
            // The view reaches the rows through this property, so assigning it is what shows a new
            // collection; the General and Custom catalog properties raise no notification of their
            // own.
            set
            {
                _userTaskTypeVM = value;

                OnPropertyChanged(nameof(UserTaskTypeVM));
                OnPropertyChanged(nameof(AllowEdit));
                OnPropertyChanged(nameof(UserTaskTypes));
            }
        }

        #endregion Properties

        #region Constructors

        public UserTaskTypeCatalogVM()
        {
            // The service is created here directly, and MessageBoxService returns the message box
            // service it owns.
            _userTaskTypeCatalogService = new UserTaskTypeCatalogService();

            OnLoadedCommand = new RelayCommand(x => OnLoaded(), null);
            SaveCommand = new RelayCommand(x => Save(), y => CanSave());
            CloseCommand = new RelayCommand(x => Close(), null);
            // The command parameter must be a boxed UserTaskTypeKinds value, otherwise the cast
            // throws.
            ChangeEditableCatalogCommand = new RelayCommand(
                x => ChangeUserTaskTypeVM((UserTaskTypeKinds)x),
                y => IsDataLoaded);
            // A parameter that is not a UserTaskTypeVM becomes null, and ShowHistory returns
            // without doing anything.
            ShowHistoryCommand = new RelayCommand(x => ShowHistory(x as UserTaskTypeVM), y => CanShowHistory());
            SetDefaultValuesForTaskTypeCommand = new RelayCommand(
                x => SetDefaultValuesForTaskType(x as UserTaskTypeVM),
                y => CanSetDefaultValuesForTaskType());

        }

        #endregion Constructors

        #region Commands

        protected void OnLoaded()
        {
            IsDataLoaded = false;

            // The fetch runs on the thread pool, while both continuations are posted to the
            // synchronization context captured here, so this must be called on a thread that has
            // one, such as the UI thread. If the fetch throws, c.Result rethrows and SetData is
            // never reached. The second continuation still runs, because no continuation options
            // are given.
            Task
                .Factory
                .StartNew(() => _userTaskTypeCatalogService.GetStartData())
                .ContinueWith(c => SetData(c.Result), TaskScheduler.FromCurrentSynchronizationContext())
                .ContinueWith(c => SetStartViewModel(), TaskScheduler.FromCurrentSynchronizationContext());
        }

        protected void Save()
        {
            // Turned off before anything else, so the gated commands stay disabled while rows are
            // adjusted and sent.
            IsDataLoaded = false;

            // Row states are rewritten before the changes are collected, so the adjusted states
            // are the ones sent.
            BeforeSave();

            Task
                .Factory
                .StartNew(x => _userTaskTypeCatalogService.Save(x as IEnumerable<UserTaskTypeVM>), GetChanges())
                .ContinueWith(c => SetData(c.Result), TaskScheduler.FromCurrentSynchronizationContext())
                .ContinueWith(c => ChangeUserTaskTypeVM(CurrentUserTaskTypeKind), TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void BeforeSave()
        {
            // Order: custom rows equal to their general counterpart are handled first, and then
            // modified custom rows not yet stored are marked as additions.
            ClearCustomTypesIfEqual(GeneralUserTaskTypeVM, CustomUserTaskTypeVM);
            AddCustomTypeIfNotEqual(CustomUserTaskTypeVM);
        }

        /// <summary>
        /// Добавляет измененный кастомный тип задачи в коллекцию вставки, если он не равен дефолтному
        /// </summary>
        private void AddCustomTypeIfNotEqual(UserTaskTypeCollectionVM customUserTaskTypeVM)
        {
            // Example: a custom row edited in the dialog whose entity is not stored (IsReal false)
            // and has state Modified is switched to Added. Stored rows keep Modified.
            foreach (var customType in customUserTaskTypeVM.UserTaskTypes
                .Where(x => x.Source.RowState == System.Data.DataRowState.Modified && !x.IsReal ))
            {
                customType.Source.RowState = System.Data.DataRowState.Added;
            }
        }

        /// <summary>
        /// Очищает коллекцию кастомого каталога от одинаковых элементов с дефолтным каталогом
        /// Если запись уже есть на сервере - Delete
        /// Если запись - вставка, но равна дефолтной - ApplyChanges
        /// </summary>
        private void ClearCustomTypesIfEqual(UserTaskTypeCollectionVM generalUserTaskTypeVM, UserTaskTypeCollectionVM customUserTaskTypeVM)
        {
            // Pairs rows by Id with an inner join: custom rows with no general row of the same Id
            // are left alone, and a duplicate Id on either side yields one pair per match. The
            // equality test is the UserTaskTypeVM overload, which compares the wrapped entities.
            foreach (var customType in generalUserTaskTypeVM.UserTaskTypes
                .Join(customUserTaskTypeVM.UserTaskTypes,
                x => x.Id,
                y => y.Id,
                (x,y) => new {General = x,Custom = y})
                .Where(w => w.General.Equals(w.Custom))
                .Select(s => s.Custom))
            {
                if (customType.IsReal)
                {
                    customType.Delete();
                }
                else
                {
                    customType.ApplyChanges();
                }
            }
        }

        protected bool CanSave()
        {
            // Either edit permission is enough, whichever catalog holds the changes.
            return IsDataLoaded
                && IsChanged
                && (AllowEditCustomUserTaskType || AllowEditGeneralUserTaskType);
        }

        protected void Close()
        {
            CloseAction?.Invoke();
        }

        protected void ChangeUserTaskTypeVM(UserTaskTypeKinds kind)
        {
            CurrentUserTaskTypeKind = kind;

            // Any value other than General falls through to the custom catalog.
            switch (kind)
            {
                case UserTaskTypeKinds.General:
                    UserTaskTypeVM = GeneralUserTaskTypeVM;
                    break;
                case UserTaskTypeKinds.Custom:
                default:
                    UserTaskTypeVM = CustomUserTaskTypeVM;
                    break;
            }
        }

        protected void SetStartViewModel()
        {
            // With the customization permission the dialog opens on the general catalog; without
            // it, on the custom one.
            var kind = AllowEditCustomUserTaskType
                ? UserTaskTypeKinds.General
                : UserTaskTypeKinds.Custom;

            ChangeUserTaskTypeVM(kind);
        }

        protected void ShowHistory(UserTaskTypeVM userTaskTypeVM)
        {
            if (userTaskTypeVM == null)
                return;

            // The service ignores ids of zero or less.
            _userTaskTypeCatalogService.ShowHistory(userTaskTypeVM.Id);
        }

        protected bool CanShowHistory()
        {
            return IsDataLoaded
                && AllowViewHistory;
        }

        protected bool CanSetDefaultValuesForTaskType()
        {
            return IsDataLoaded
                && AllowEditCustomUserTaskType;
        }

        protected void SetDefaultValuesForTaskType(UserTaskTypeVM userTaskTypeVM)
        {
            if (userTaskTypeVM == null)
                return;
            // Looks up the general row with the same Id. When there is none,
            // FillValuesFromOtherUserTaskType gets null and leaves the row unchanged. Only
            // DaysQuantity, UseWorkday and IndefiniteTerm are copied, not Name or Actual.
            userTaskTypeVM.FillValuesFromOtherUserTaskType(GeneralUserTaskTypeVM.UserTaskTypes.FirstOrDefault(x => x.Id == userTaskTypeVM.Id));
        }

        #endregion Commands

        #region Common

        /// <summary>
        /// Разделяет полученную модель на 2 коллекции кастомный и общий каталог
        /// </summary>
        protected void SetData(IEnumerable<UserTaskTypeVM> startData)
        {
            // Null means loading or saving failed. The previous collections are kept, and the flag
            // is set again only when there are any, so a failed save does not leave the dialog
            // locked while a failed first load leaves it unloaded.
            if (startData == null)
            {
                MessageBoxService?.ShowMessage("Произошла ошибка получения данных!", "Ошибка",
                        MessageButton.OK, MessageIcon.Error);
                IsDataLoaded = GeneralUserTaskTypeVM != null;
                return;
            }

            // startData is enumerated once per filter. With the service's deferred wrapping, each
            // pass builds fresh view models, and because the two filters are disjoint, each entity
            // ends up in exactly one collection.
            GeneralUserTaskTypeVM = new UserTaskTypeCollectionVM(
                    startData.Where(x => !x.IsCustomization),
                    AllowEditGeneralUserTaskType);

            CustomUserTaskTypeVM = new UserTaskTypeCollectionVM(
                    startData.Where(x => x.IsCustomization),
                    AllowEditCustomUserTaskType);

            // Re-enables the commands gated on IsDataLoaded.
            IsDataLoaded = true;
        }

        private IEnumerable<UserTaskTypeVM> GetChanges()
        {
            // Changed rows of the general catalog come first, then the custom ones. The query is
            // lazy and reflects IsChanged at the moment it is enumerated.
            return GeneralUserTaskTypeVM.GetChanges()
                .Concat(CustomUserTaskTypeVM.GetChanges());
        }

        #endregion Common
    }
}
