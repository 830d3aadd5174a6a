/*
 * Backs an edit form for one ListGWSEntity by working on a copy. RefreshSource clones the Source
 * into CloneSource, the bound properties read and write that clone, and only ClickAccept and
 * ClickCommit copy it back with Source.Load. Long-running work goes through the Control taken from
 * the Source, and its property changes and refresh completion are re-raised as change
 * notifications of this object. Most commands are enabled by combinations of IsExecute,
 * IsReadOnly, the clone's entity state and the flags in Accesses. Confirmations go through
 * HasConfirmAction, and as a closing behavior the form stays open while an operation runs unless
 * the user agrees to abort it.
 */
using DevExpress.Xpf.Core;
using Velvotra.Common.WPF.ListGWS.DataModel;
using Velvotra.Common.WPF.ListGWS.Factory;
using Velvotra.Common.WPF.Tools.Behavior;
using Velvotra.Common.WPF.Tools.Command;
using Velvotra.Common.WPF.Tools.PropertyAttribute;
using Velvotra.Common.WPF.Tools.PropertyNotification;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Velvotra.Common.WPF.Tools.DataSource;

namespace Velvotra.Common.WPF.ListGWS.ViewModel
{
    public class VmListGWSDesignerEditCustom : PropertyChangedNotification, IClosingBehavior
    {
        /// <summary>
        /// Starts as an empty entity so that properties reading the clone work before any Source is
        /// assigned, as with the parameterless constructor; RefreshSource replaces it with a real
        /// clone.
        /// </summary>
        protected ListGWSEntity CloneSource = new ListGWSEntity(null);
        /// <summary>
        /// Список методов доступных к выполнению
        /// </summary>
        public AccessToMethodEdit Accesses { get; private set; } = AccessToMethodEdit.Default;

        public VmListGWSDesignerEditCustom()
        {

        }

        public VmListGWSDesignerEditCustom(ListGWSEntity source, AccessToMethodEdit accesses, bool isReadOnly = false) : this()
        {
            // A null source is rejected up front, since IsReadOnly and the commands dereference
            // Source.
            if (source == null) { throw new VmListGWSDesignerEditCustomIsNullException(); }
            IsReadOnly = isReadOnly;
            Accesses = accesses;
            // Source must be assigned before SetEvent, because SetEvent subscribes to the Control
            // of that Source; AccessRefresh then raises IsReadOnly, whose value depends on the
            // Source status.
            Source = source;
            SetEvent();
            AccessRefresh();
        }

        /// <summary>
        /// Кастомізатор
        /// </summary>
        public VmListGWSDesignerEditCustom Custom { get { return this; } }

        private ListGWSEntity _source;
        /// <summary>
        /// Источник данных
        /// </summary>
        public ListGWSEntity Source
        {
            get { return _source; }
            set
            {
                // Assigning an equal value does nothing, so the clone and any unsaved edits in it
                // are kept; any other value, including null, goes to RefreshSource.
                if (!Equals(_source, value))
                {
                    RefreshSource(value);
                }
            }
        }

        /// <summary>
        /// Данные источника
        /// </summary>
        ListGWSControl Control
        {
            get
            {
                // Without a Source a ListGWSControlEmpty is returned, so Status and IsExecute have
                // a control to read.
                if (Source == null)
                {
                    return new ListGWSControlEmpty();
                }
                return Source?.Control;
            }
        }

        /// <summary>
        /// Источник процесса
        /// </summary>
        public string Status { get { return Control.Status; } }

        /// <summary>
        /// В процессе
        /// </summary>
        public bool IsExecute
        {
            // Also false when the Source has no Control; this flag disables most commands and
            // decides whether closing is held back.
            get { return Control != null && Control.IsExecute; }
        }

        private bool _isReadOnly;
        /// <summary>
        /// Только для чтения 
        /// </summary>
        public bool IsReadOnly
        {
            // True when read-only was requested, or the Source is in a protected status, or the
            // Source is marked deleted; only the first part is stored, the rest is read from the
            // Source on each call.
            get { return _isReadOnly || Source.IsProtectedStatus || Source.State == EntityState.Deleted; }

            protected set { _isReadOnly = value; }
        }

        /// <summary>
        /// Обраьботчики событий контрола
        /// </summary>
        void AccessRefresh()
        {
            // Only IsReadOnly is re-raised; this runs after construction and after each async
            // refresh, when the Source status may have changed.
            OnPropertyChanged(nameof(IsReadOnly));
        }

        /// <summary>
        /// Установка событий
        /// </summary>
        protected virtual void SetEvent()
        {
            if (Control != null)
            {
                // Every Control property change is re-raised under the same name, so bindings to
                // Status and IsExecute, which read the Control, update as well. These
                // subscriptions are made once, to the Control of the Source present at this call,
                // and are not removed.
                Control.PropertyChanged += (s, e) => { OnPropertyChanged(e.PropertyName); };
                Control.RefreshAsyncCompleted += (s, e) => { AccessRefresh(); };
            }
        }

        /// <summary>
        /// Обновления источника
        /// </summary>
        protected virtual void RefreshSource(ListGWSEntity newValue)
        {
            _source = newValue;
            if (_source != null)
            {
                // Detaches from the previous clone before replacing it, so the old clone no longer
                // raises notifications on this object; with a null value the old clone is kept as
                // it is.
                if (CloneSource != null)
                {
                    CloneSource.PropertyChanged -= CloneSource_PropertyChanged;
                }
                // The form edits this copy; the Source stays as it is until Load copies the clone
                // back.
                CloneSource = _source.Clone() as ListGWSEntity;
                CloneSource.PropertyChanged += CloneSource_PropertyChanged;
            }
        }

        void CloneSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Clone changes are re-raised under the same name, so properties that read the clone,
            // such as CustomerName or Modification, refresh in the view.
            OnPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Получить окно 
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        protected Window GetWindow(object sender)
        {
            // Accepts a window or any element inside one; for anything else, such as a null
            // command parameter, null is returned.
            if (sender is Window) { return sender as Window; }
            if (sender is DependencyObject) { return Window.GetWindow(sender as DependencyObject); }
            return null;
        }

        /// <summary>
        /// Закрытие окна
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        public bool IsCancelClosing(Window window)
        {
            // True keeps the window open. Example: with nothing running the result is false and no
            // dialog appears; with a running operation that can be aborted, the user is asked, and
            // Yes cancels it and gives false, while No leaves true.
            bool IsCancelClosing = IsExecute;
            if (IsExecute && NonConfirmAbortAsync.CanExecute(window) && HasConfirmAction(window, "закрыть"))
            {
                NonConfirmAbortAsync.Execute(window);
                IsCancelClosing = false;
            }
            return IsCancelClosing;
        }

        public bool HasConfirmAction(object sender, string action)
        {
            // The SkipConfirm flag in Accesses counts as a yes without showing a dialog.
            if (AccessToMethodEditHelper.HasAccess(Accesses, AccessToMethodEdit.SkipConfirm))
            {
                return true;
            }
            // The action text is lowercased and put into the question; only the Yes answer counts
            // as confirmation.
            return DXMessageBox.Show(GetWindow(sender), "Вы уверены, что хотите " + action.ToLower() + "?", "Предупреждение", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        #region Параметры

        /// <summary>
        /// Выбранный классификатор
        /// </summary>
        public ListGWSPositionsEntity CurrentPosition { get; set; }

        /// <summary>
        /// Доп. заказчики
        /// </summary>
        public Tools.DataSource.CrossEntity<Messages.Customer>[] CrossCustomers
        {
            // Null when there is no Control or entity; otherwise a new array is built on every
            // read, so re-raising CrossCustomers hands the view a fresh list.
            get { return Control?.Entity?.GetCrossCustomers().ToArray(); }
        }

        /// <summary>
        /// Данные валидны для выполнения операции 
        /// </summary>
        /// <param name="exclude"></param>
        /// <returns></returns>
        public override bool HasValidate(System.Collections.Generic.IEnumerable<String> exclude = null)
        {
            // Besides the attribute checks of the base class, at least one position must be new,
            // modified or unmodified. Example: one deleted and one unmodified position passes, two
            // deleted positions fail.
            return base.HasValidate(exclude)
                && Positions.Any(c => c.State == EntityState.Added || c.State == EntityState.Modified || c.State == EntityState.Unmodified);
        }

        /// <summary>Id Заказчика.</summary>
        public int CustomerId
        {
            // Reads and writes the clone directly, without the validation helpers that
            // CustomerName goes through.
            get { return CloneSource.CustomerId; }
            set { CloneSource.CustomerId = value; }
        }

        /// <summary>Заказчик.</summary>
        [DisplayName("Заказчик")]
        [Description("Необходимо указать заказчика")]
        [Required(ErrorMessage = "Необходимо заполнить поле")]
        public string CustomerName
        {
            get { return this.OnGetValid(nameof(CustomerName), CloneSource.CustomerName); }
            set { this.OnSetValid(nameof(CustomerName), CloneSource.CustomerName); }
        }

        /// <summary>
        /// Классификаторы 
        /// </summary>
        [MinimumElements(1, ErrorMessage = "Необходимо указать классификаторы")]
        [DisplayName("Классификаторы")]
        [Description("Необходимо указать классификаторы")]
        public ListGWSPositionsEntity Positions
        {
            // Returns the clone's own position collection, so AppendNew and Deleted on it change
            // the clone, not the Source.
            get { return this.OnGetValid(nameof(Positions), CloneSource.Positions); }
        }

        /// <summary>Причина.</summary>
        [DisplayName("Причина")]
        [Description("Необходимо указать причину внесения изменений")]
        public string Modification
        {
            get { return this.OnGetValid(nameof(Modification), CloneSource.Modification); }
            // Writes into the clone through the member selector, so the Source only changes on
            // Load.
            set { this.OnSetValid(value, CloneSource, x => x.Modification); }
        }

        /// <summary>Статус.</summary>
        [DisplayName("Статус")]
        [Description("Текущий статус")]
        public string StatusName
        {
            get { return CloneSource.StatusName; }
        }

        /// <summary>Дата создания.</summary>
        [DisplayName("Создано")]
        [Visibility(System.Windows.Visibility.Visible)]
        public virtual DateTime CreateDateTime
        {
            get { return CloneSource.CreateDateTime; }
        }

        /// <summary>Дата публикации.</summary>
        [DisplayName("Опубликовано")]
        [Visibility(System.Windows.Visibility.Visible)]
        public virtual DateTime? PublicationDate
        {
            get { return CloneSource.PublicationDate; }
        }

        /// <summary>
        /// Ссылка на закупку в ЕИС.
        /// </summary>
        [DisplayName("Ссылка")]
        [Visibility(System.Windows.Visibility.Visible)]
        public virtual string UrlOos
        {
            get { return CloneSource.UrlOos; }
        }

        /// <summary>Версия.</summary>
        [DisplayName("Версия")]
        [Visibility(System.Windows.Visibility.Visible)]
        public virtual int? Version
        {
            get { return CloneSource.Version; }
        }
        #endregion
        #region Команды

        /// <summary>
        /// Выбор заказчика
        /// </summary>
        [DisplayName("Заказчика")]
        [Description("Выбрать заказчика")]
        [Visibility(System.Windows.Visibility.Visible)]
        public virtual ICommand ClickSelectCustomer
        {
            get
            {
                // As with the other command properties, each read builds a new DelegateCommand;
                // its enabled test reads the current state each time it is evaluated.
                return new DelegateCommand(obj =>
                {
                    // The directory gets the current customer and the ids of the other customers
                    // in Source.Parent, or null when there is no Parent; the result pairs a
                    // customer id with its name, and a null result leaves everything unchanged.
                    var customer = Velvotra.Common.WPF.ListGWS.Factory.ListGWSFactoryWnd.ShowCustomerDir(CustomerId, Source.Parent?.Where(w => w.CustomerId != CustomerId).Select(s => s.CustomerId).ToArray(), GetWindow(obj));
                    if (customer != null)
                    {
                        // The chosen customer is added to the cross-customer list of the Source
                        // only if absent, and CrossCustomers is re-raised only then; selection is
                        // enabled only for new or unconfirmed entities.
                        if (!Source.GetCrossCustomers().Any(a => a.Source.Id == customer.Item1))
                        {
                            Source.GetCrossCustomers().AppendNew(new Messages.Customer(customer.Item1, customer.Item2, null, null));
                            OnPropertyChanged(nameof(CrossCustomers));
                        }
                        CustomerId = customer.Item1;
                        CustomerName = customer.Item2;
                    }
                }, obj => !IsExecute && !IsReadOnly && AccessToMethodEditHelper.HasAccess(Accesses, AccessToMethodEdit.SelectCustomer) && (CloneSource.State == EntityState.Added || CloneSource.State == EntityState.Unconfirm));
            }
        }

        /// <summary>
        /// Откатить версию
        /// </summary>
        [DisplayName("Откатить")]
        [Description("Откатить версию")]
        [Visibility(System.Windows.Visibility.Visible)]
        public virtual ICommand ClickUnfixedVersionRollback
        {
            get
            {
                return new DelegateCommand(obj =>
                {
                    if (HasConfirmAction(obj, "Откатить версию"))
                    {
                        // The clone is marked deleted and then saved through ClickCommit; the null
                        // check matters because a derived class returns null for it. Enabled only
                        // for existing entities that are neither finished nor protected.
                        CloneSource.Deleted(null, true); ClickCommit?.Execute(obj);
                    }
                }, obj => !IsExecute && !IsReadOnly && !CloneSource.IsFinishedStatus && !CloneSource.IsProtectedStatus && CloneSource.State != EntityState.Added && CloneSource.State != EntityState.Unconfirm && AccessToMethodEditHelper.HasAccess(Accesses, AccessToMethodEdit.VersionRollback));
            }
        }

        /// <summary>
        /// Доп. документы
        /// </summary>
        [DisplayName("Доп. документы")]
        [Description("Просмотреть прикрепленные доп. документы")]
        [Visibility(System.Windows.Visibility.Visible)]
        public virtual ICommand ClickViewAdditionalDocs
        {
            get
            {
                // IsReadOnly is passed on, so the documents window follows this form's read-only
                // state; viewing itself is not blocked by read-only, only by running work, new or
                // unconfirmed state and the access flag.
                return new DelegateCommand(obj => { Velvotra.Common.WPF.ListGWS.Factory.ListGWSFactoryWnd.ShowDocuments(CloneSource, IsReadOnly, GetWindow(obj)); }, obj => !IsExecute && CloneSource.State != EntityState.Added && CloneSource.State != EntityState.Unconfirm && AccessToMethodEditHelper.HasAccess(Accesses, AccessToMethodEdit.ViewAdditionalDocs));
            }
        }

        /// <summary>
        /// Просмотреть историю
        /// </summary>
        [DisplayName("История")]
        [Description("Просмотреть историю изменений")]
        [Visibility(System.Windows.Visibility.Visible)]
        public virtual ICommand ClickViewHistory
        {
            get
            {
                // Same conditions as the documents view, checked against the ViewHistory flag.
                return new DelegateCommand(obj => { Velvotra.Common.WPF.ListGWS.Factory.ListGWSFactoryWnd.ShowHistory(CloneSource, GetWindow(obj)); }, obj => !IsExecute && CloneSource.State != EntityState.Added && CloneSource.State != EntityState.Unconfirm && AccessToMethodEditHelper.HasAccess(Accesses, AccessToMethodEdit.ViewHistory));
            }
        }

        /// <summary>
        /// Сменить статуса
        /// </summary>
        [DisplayName("Смена статуса")]
        [Description("Выполнить смену статуса")]
        [Visibility(System.Windows.Visibility.Visible)]
        public virtual ICommand ClickChangeStatus
        {
            get
            {
                // The status change is sent for the Source, not the clone; after a successful
                // result a refresh runs only if ClickRefresh exists and is enabled, which needs a
                // clone without changes.
                return new DelegateCommand(obj =>
                    Control.ChangeStatusAsync(new[] { Source }, result =>
                    {
                        if (result)
                        {
                            if (ClickRefresh?.CanExecute(obj) ?? false)
                            {
                                ClickRefresh?.Execute(obj);
                            }
                        }
                    }),
                    obj => !IsExecute && !IsReadOnly && !CloneSource.IsProtectedStatus && CloneSource.State != EntityState.Added && CloneSource.State != EntityState.Unconfirm && AccessToMethodEditHelper.HasAccess(Accesses, AccessToMethodEdit.ChangeStatus));
            }
        }

        /// <summary>
        /// Добавление нового кода ОКПД
        /// </summary>
        [DisplayName("Добавить")]
        [Description("Добавить новый классификатор")]
        [Visibility(System.Windows.Visibility.Visible)]
        public ICommand ClickAppendNew
        {
            get
            {
                return new DelegateCommand(obj =>
                {
                    var catalog = ListGWSFactoryWnd.ShowCatalogOKPD(GetWindow(obj));
                    // Stops when the catalog dialog returns nothing or a position with the same
                    // code already exists, so a code already listed is not added again.
                    if (catalog == null || Positions.Any(a => a.NodeCode == catalog.Code)) { return; }
                    // The catalog is registered on the Source once per NodeId, while the new
                    // position goes into the clone with state Added and Positions is re-raised.
                    if (!Source.GetCrossCatalogs().Any(a => a.Source.NodeId == catalog.NodeId))
                    {
                        Source.GetCrossCatalogs().AppendNew(catalog);
                    }
                    Positions.AppendNew(new Messages.ListGWSPositionsTable() { Node_Id = catalog.NodeId }, EntityState.Added);
                    OnPropertyChanged(nameof(Positions));
                }, obj => !IsExecute && !IsReadOnly && AccessToMethodEditHelper.HasAccess(Accesses, AccessToMethodEdit.Append));
            }
        }

        /// <summary>
        /// Удалить код ОКПД
        /// </summary>
        [DisplayName("Удалить")]
        [Description("Удалить текущий классификатор")]
        [Visibility(System.Windows.Visibility.Visible)]
        public ICommand ClickDeleteCurrent
        {
            get
            {
                // Marks the selected position deleted. Positions in state Added can be removed
                // even without the Delete flag.
                return new DelegateCommand(obj =>
                {
                    if (CurrentPosition != null) { CurrentPosition.Deleted(null, true); }
                },
                    obj => !IsExecute
                        && !IsReadOnly
                        && CurrentPosition != null
                        && (AccessToMethodEditHelper.HasAccess(Accesses, AccessToMethodEdit.Delete) || CurrentPosition.State == EntityState.Added));
            }
        }

        /// <summary>
        /// Обновить
        /// </summary>
        [DisplayName("Обновить")]
        [Description("Обновить данные")]
        [Visibility(System.Windows.Visibility.Visible)]
        public virtual ICommand ClickRefresh
        {
            // Reloads through the Control; enabled only while nothing runs and the clone has no
            // changes.
            get { return new DelegateCommand(obj => { Control?.RefreshAsync(); }, obj => !IsExecute && !CloneSource.HasChanges() && AccessToMethodEditHelper.HasAccess(Accesses, AccessToMethodEdit.Refresh)); }
        }

        /// <summary>
        /// Подтвердить 
        /// </summary>
        [DisplayName("Подтвердить")]
        [Description("Подтвердить изменения")]
        [Visibility(System.Windows.Visibility.Visible)]
        public virtual ICommand ClickAccept
        {
            get
            {
                // Copies the valid clone into the Source and closes the window without starting a
                // save; validity is checked again when the command runs.
                return new DelegateCommand(obj => { if (HasValidate()) { Source.Load(CloneSource); ClickClose.Execute(obj); } }, obj => HasValidate() && !IsReadOnly && AccessToMethodEditHelper.HasAccess(Accesses, AccessToMethodEdit.Accept));
            }
        }

        /// <summary>
        /// Сохранить
        /// </summary>
        [DisplayName("Сохранить")]
        [Description("Сохранить изменения")]
        [Visibility(System.Windows.Visibility.Visible)]
        public virtual ICommand ClickCommit
        {
            get
            {
                // Loads the clone into the Source first, since CommitAsync runs on the Control of
                // that Source; enabled only when the clone has changes counted for saving.
                return new DelegateCommand(obj => { Source.Load(CloneSource); Control?.CommitAsync(); }, obj => HasValidate() && !IsExecute && !IsReadOnly && CloneSource.HasChanges(EntityDataCustomHelper.ForSave) && AccessToMethodEditHelper.HasAccess(Accesses, AccessToMethodEdit.Commit));
            }
        }

        /// <summary>
        /// Откатить изменения
        /// </summary>
        [DisplayName("Отменить")]
        [Description("Отменить изменения")]
        [Visibility(System.Windows.Visibility.Visible)]
        public ICommand ClickCancel
        {
            get
            {
                return new DelegateCommand(obj =>
                {
                    if (HasConfirmAction(obj, "Отменить изменения"))
                    {
                        // Resets only the clone after confirmation; unlike editing, this is not
                        // blocked by read-only or access flags.
                        CloneSource.Cancel();
                    }
                }, obj => !IsExecute && CloneSource.HasChanges(EntityDataCustomHelper.ForCancel));
            }
        }

        /// <summary>
        /// Прервать выполнение команд
        /// </summary>
        [DisplayName("Прервать")]
        [Description("Прервать операцию")]
        [Visibility(System.Windows.Visibility.Visible)]
        public virtual ICommand ClickAbort
        {
            get
            {
                // Puts a confirmation in front of NonConfirmAbortAsync and shares its enabled
                // state.
                return new DelegateCommand(obj => { if (HasConfirmAction(obj, "Прервать")) { NonConfirmAbortAsync.Execute(obj); } }, obj => NonConfirmAbortAsync.CanExecute(obj));
            }
        }

        /// <summary>
        /// Закрыть форму
        /// </summary>
        [DisplayName("Закрыть")]
        public ICommand ClickClose
        {
            // Closes the window that holds the command parameter; nothing happens when none is
            // found.
            get { return new DelegateCommand(obj => { GetWindow(obj)?.Close(); }); }
        }

        /// <summary>
        /// Команда прерывания связанная с текущим контролом
        /// </summary>
        public ICommand NonConfirmAbortAsync
        {
            get
            {
                // Cancels the Control's running operation and is enabled only while IsExecute is
                // true; IsCancelClosing calls it after its own confirmation.
                return new DelegateCommand(obj => { Control.CancelAsync(); }, obj => IsExecute);
            }
        }
        #endregion
    }
}
