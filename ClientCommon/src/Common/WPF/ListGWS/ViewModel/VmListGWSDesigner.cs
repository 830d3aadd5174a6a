/*
 * Turns a list of ListGWSEntity items into bindable WPF commands for viewing documents and
 * history, changing status, adding, editing, deleting, refreshing, saving, cancelling, aborting
 * and closing. Whether each command is enabled depends on the AccessToMethod flags, the IsReadOnly
 * switch, the selected CurrentItem and IsExecute, which is read from the source's control. The
 * constructor stores the source and flags, then SetEvent relays property changes from the source
 * and its control, so bindings to Status and IsExecute update. IsCancelClosing lets a closing
 * behavior stop a running operation after confirmation. The helper classes give the same flag
 * tests for both access enums.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using Velvotra.Common.WPF.ListGWS.DataModel;
using Velvotra.Common.WPF.ListGWS.Factory;
using Velvotra.Common.WPF.Tools.Behavior;
using Velvotra.Common.WPF.Tools.Command;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Common.WPF.Tools.PropertyAttribute;
using Velvotra.Common.WPF.Tools.PropertyNotification;

namespace Velvotra.Common.WPF.ListGWS.ViewModel
{
    public static class AccessToMethodHelper
    {
        public static AccessToMethod ReturnOrDefault(this AccessToMethod access, Func<Boolean> predicate)
        {
            // A null predicate yields null, which is not equal to false, so the flags come back
            // unchanged; only a predicate that returns false resets them to Default.
            if (predicate?.Invoke() == false)
            {
                return AccessToMethod.Default;
            }

            return access;
        }

        public static Boolean HasAccess(this AccessToMethod containerAccesses, AccessToMethod access)
        {
            // True only if every bit of access is set: with Append|Modify held, asking for Modify
            // gives true, and asking for Append|Delete gives false.
            return ((containerAccesses & access) == access);
        }
    }

    class VmListGWSDesignerIsNullException : NullReferenceException
    {
    }

    public class VmListGWSDesigner : PropertyChangedNotification, IClosingBehavior
    {
        #region Constructor

        public VmListGWSDesigner()
        {
        }

        public VmListGWSDesigner(ListGWSEntity source, AccessToMethod accesses, Boolean isReadOnly = false) : this()
        {
            // A null source throws a NullReferenceException subtype before any state or handlers
            // are set.
            if (source == null) { throw new VmListGWSDesignerEditCustomIsNullException(); }

            this.IsReadOnly = isReadOnly;
            this.Accesses = accesses;
            this.ItemsSource = source;
            // SetEvent must follow the ItemsSource assignment, because it subscribes to that
            // source and its control.
            this.SetEvent();
            this.AccessRefresh();
        }

        #endregion //Constructor

        #region Property

        /// <summary>
        /// With no source, each read builds a new ListGWSControlEmpty; otherwise it returns the
        /// source's Control, which may be null.
        /// </summary>
        private ListGWSControl ItemsControl => this.ItemsSource == null ? new ListGWSControlEmpty() : this.ItemsSource?.Control;

        public ListGWSEntity ItemsSource { get; private set; }

        private ListGWSEntity _currentItem;
        public ListGWSEntity CurrentItem {
            get => this._currentItem; 
            set
            {
                this._currentItem=value;
                this.OnPropertyChanged();
            }
        }

        public AccessToMethod Accesses { get; private set; } = AccessToMethod.Default;
        public Boolean IsReadOnly { get; }

        public String Status => this.ItemsControl.Status;

        public Boolean IsExecute => this.ItemsControl.IsExecute;

        #endregion //Property

        #region Function

        private void AccessRefresh()
        {
        }

        protected virtual void SetEvent()
        {
            // Property names are forwarded unchanged, so a Status or IsExecute change on the
            // control shows up as the same-named property here. The handlers stay attached for the
            // life of the source.
            this.ItemsSource.PropertyChanged += (s, e) => { this.OnPropertyChanged(e.PropertyName); };
            if (this.ItemsControl != null)
            {
                this.ItemsControl.PropertyChanged += (s, e) => { this.OnPropertyChanged(e.PropertyName); };
            }
        }

        /// <summary>
        /// Command parameters may be the window itself or any element inside it; anything else
        /// gives null, and the message box then has no owner.
        /// </summary>
        protected Window GetWindow(Object sender)
        {
            if (sender is Window window) { return window; }

            if (sender is DependencyObject dependencyObject) { return Window.GetWindow(dependencyObject); }

            return null;
        }

        public Boolean IsCancelClosing(Window window)
        {
            // Returns true to cancel closing. If idle, returns false and the window closes. If
            // executing and the user confirms, starts the abort and returns false. If the user
            // declines, returns true and the window stays open.
            var result = this.IsExecute;
            if (this.IsExecute && this.NonConfirmAbortAsync.CanExecute(window) && this.HasConfirmAction(window, "закрыть"))
            {
                this.NonConfirmAbortAsync.Execute(window);
                result = false;
            }

            return result;
        }

        public Boolean HasConfirmAction(Object sender, String action)
        {
            // SkipConfirm in the flags bypasses the dialog and always counts as confirmed.
            if (this.Accesses.HasAccess(AccessToMethod.SkipConfirm)) { return true; }

            // The action text is lowercased and placed in the question; only a Yes answer
            // confirms.
            return DXMessageBox.Show(this.GetWindow(sender), $"Вы уверены, что хотите {action.ToLower()}?", "Предупреждение",
                                     MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        #endregion //Function
        #region Command

        /// <summary>
        /// Every read of a command property builds a new DelegateCommand, so CanExecute always
        /// checks the current state. This one needs the ViewAdditionalDocs flag and a selected item
        /// that is not newly added.
        /// </summary>
        [DisplayName("Доп. документы")]
        [System.ComponentModel.Description("Просмотреть прикрепленные доп. документы")]
        [Tools.PropertyAttribute.Visibility(System.Windows.Visibility.Visible)]
        public virtual ICommand ClickViewAdditionalDocs => new DelegateCommand(
            obj => { ListGWSFactoryWnd.ShowDocuments(this.CurrentItem, this.IsReadOnly, this.GetWindow(obj)); },
            obj => !this.IsExecute && this.Accesses.HasAccess(AccessToMethod.ViewAdditionalDocs) &&
                   this.CurrentItem != null && this.CurrentItem?.State != EntityState.Added);

        [DisplayName("История")]
        [System.ComponentModel.Description("Просмотреть историю изменений")]
        [Tools.PropertyAttribute.Visibility(System.Windows.Visibility.Visible)]
        public virtual ICommand ClickViewHistory => new DelegateCommand(
            obj => { ListGWSFactoryWnd.ShowHistory(this.CurrentItem, this.GetWindow(obj)); },
            obj => !this.IsExecute && this.Accesses.HasAccess(AccessToMethod.ViewHistory) &&
                    this.CurrentItem != null && this.CurrentItem?.State != EntityState.Added);

        [DisplayName("Смена статуса")]
        [System.ComponentModel.Description("Выполнить смену статуса")]
        [Tools.PropertyAttribute.Visibility(System.Windows.Visibility.Visible)]
        public virtual ICommand ClickChangeStatus => new DelegateCommand(
            obj =>
            {
                // Sends the single selected item. On a true result it refreshes only if
                // ClickRefresh is allowed at that moment, for example when no unsaved changes
                // block it.
                this.ItemsControl.ChangeStatusAsync(new[] { this.CurrentItem }, result =>
                {
                    if (result)
                    {
                        if (this.ClickRefresh?.CanExecute(obj) ?? false)
                        {
                            this.ClickRefresh?.Execute(obj);
                        }
                    }
                });
            },
            obj => !this.IsExecute && this.CurrentItem != null && !this.CurrentItem.IsProtectedStatus &&
                   this.CurrentItem?.State != EntityState.Added && this.Accesses.HasAccess(AccessToMethod.ChangeStatus ));

        [DisplayName("Добавить")]
        [System.ComponentModel.Description("Добавить новое")]
        public ICommand ClickAppendNew => new DelegateCommand(
            obj =>
            {
                // The new item is shown in the edit dialog first; it joins the control's Entity
                // list and becomes selected only if its state is still Added after the dialog
                // returns.
                var newItem = this.ItemsSource.CreateNew();
                ListGWSFactoryWnd.ShowDesignerEdit(newItem, this.IsReadOnly, this.GetWindow(obj));
                if (newItem.State == EntityState.Added)
                {
                    this.ItemsControl.Entity.Add(newItem);
                    CurrentItem = newItem;
                }
            },
            obj => !this.IsExecute && !this.IsReadOnly && this.Accesses.HasAccess(AccessToMethod.Append));

        [DisplayName("Изменить/Просмотреть")]
        [System.ComponentModel.Description("Изменить/Просмотреть выбранное")]
        public ICommand ClickEditCurrent => new DelegateCommand(
            obj =>
            {
                if (this.CurrentItem != null)
                {
                    // In read-only mode the edit dialog opens for viewing, which is why IsReadOnly
                    // enables this command even without the Modify flag.
                    ListGWSFactoryWnd.ShowDesignerEdit(this.CurrentItem, this.IsReadOnly, this.GetWindow(obj));
                }
            },
            obj => !this.IsExecute && this.CurrentItem != null &&
                   (this.IsReadOnly || (this.Accesses & AccessToMethod.Modify) == AccessToMethod.Modify));

        [DisplayName("Удалить")]
        [System.ComponentModel.Description("Удалить выбранное")]
        public ICommand ClickDeleteCurrent => new DelegateCommand(
            obj =>
            {
                if (this.CurrentItem != null)
                {
                    // Deletion goes through the item's Deleted call. The canExecute lets an
                    // unsaved Added item be removed without the Delete flag, but blocks finished
                    // or protected items.
                    this.CurrentItem.Deleted();
                }
            },
            obj => !this.IsExecute && !this.IsReadOnly && this.CurrentItem != null &&
                   !this.CurrentItem.IsFinishedStatus && !this.CurrentItem.IsProtectedStatus &&
                   ((this.Accesses & AccessToMethod.Delete) == AccessToMethod.Delete ||
                    this.CurrentItem.State == EntityState.Added));

        [DisplayName("Обновить")]
        [System.ComponentModel.Description("Обновить данные")]
        public ICommand ClickRefresh => new DelegateCommand(
            obj => { this.ItemsControl?.RefreshAsync(); },
            obj => !this.IsExecute && !this.ItemsControl.Entity.HasChanges() && 
                   this.Accesses.HasAccess(AccessToMethod.Refresh));

        [DisplayName("Сохранить")]
        [System.ComponentModel.Description("Сохранить данные")]
        public ICommand ClickCommit => new DelegateCommand(
            obj =>
            {
                // Enabled only when changes exist that match the ForSave filter and the Commit
                // flag is present.
                this.ItemsControl?.CommitAsync();
            },
            obj => !this.IsExecute && !this.IsReadOnly && this.ItemsControl.Entity.HasChanges(EntityDataCustomHelper.ForSave) &&
                   this.Accesses.HasAccess(AccessToMethod.Commit));

        [DisplayName("Отмена")]
        [System.ComponentModel.Description("Отменить текущие изменения")]
        public ICommand ClickCancel => new DelegateCommand(
            obj =>
            {
                if (this.HasConfirmAction(obj, "Отменить изменения"))
                {
                    // With a selection, only that item is reverted. Without one, the whole Entity
                    // set is reverted and its bindings are reset.
                    if (this.CurrentItem != null)
                    {
                        this.CurrentItem.Cancel();
                    }
                    else
                    {
                        this.ItemsControl.Entity.Cancel();
                        this.ItemsControl.Entity.ResetBindings();
                    }
                }
            },
            obj => !this.IsExecute && this.ItemsControl.Entity.HasChanges(EntityDataCustomHelper.ForCancel));

        [DisplayName("Для выбранного    ")]
        [System.ComponentModel.Description("Отменить изменения для выбранного")]
        public ICommand ClickCancelCurrent => new DelegateCommand(
            obj => { this.ClickCancel.Execute(obj); },
            obj => !this.IsExecute && (this.CurrentItem?.HasChanges(EntityDataCustomHelper.ForCancel) ?? false));

        [DisplayName("Для всех")]
        [System.ComponentModel.Description("Отменить текущие изменения для всех")]
        public ICommand ClickCancelAll => new DelegateCommand(
            obj =>
            {
                // Clearing CurrentItem forces ClickCancel into its whole-list branch. The old
                // selection is then restored, or, if there was none, whatever CurrentItem holds
                // after the cancel is kept. Each assignment raises PropertyChanged.
                var tmp = this.CurrentItem;
                this.CurrentItem = null;
                this.ClickCancel.Execute(obj);
                this.CurrentItem = tmp ?? this.CurrentItem;
            },
            obj => !this.IsExecute && this.ItemsControl.Entity.HasChanges(EntityDataCustomHelper.ForCancel));

        [DisplayName("Прервать")]
        [System.ComponentModel.Description("Прервать операцию")]
        public ICommand ClickAbort => new DelegateCommand(
            obj =>
            {
                // Asks for confirmation first, then runs the same abort that IsCancelClosing uses.
                if (this.HasConfirmAction(obj, "Прервать")) { this.NonConfirmAbortAsync.Execute(obj); }
            },
            obj => this.NonConfirmAbortAsync.CanExecute(obj));

        [DisplayName("Закрыть")]
        public ICommand ClickClose => new DelegateCommand(
            obj => { this.GetWindow(obj)?.Close(); }, obj => true);

        /// <summary>
        /// Abort without a prompt, enabled only while an operation is executing; ClickAbort and
        /// IsCancelClosing both depend on this gate.
        /// </summary>
        public ICommand NonConfirmAbortAsync => new DelegateCommand(obj => { this.ItemsControl.CancelAsync(); }, obj => this.IsExecute);

        #endregion //Command
    }

    public static class AccessToMethodEditHelper
    {
        public static AccessToMethodEdit ReturnOrDefault(this AccessToMethodEdit access, Func<Boolean> predicate)
        {
            // Same rule as the AccessToMethod version: only an explicit false from the predicate
            // returns Default.
            if (predicate?.Invoke() == false)
            {
                return AccessToMethodEdit.Default;
            }

            return access;
        }

        public static Boolean HasAccess(this AccessToMethodEdit containerAccesses, AccessToMethodEdit access)
        {
            // All requested bits must be present, as in the AccessToMethod HasAccess.
            return ((containerAccesses & access) == access);
        }
    }

    /// <summary>
    /// Thrown by the VmListGWSDesigner constructor when the source is null.
    /// </summary>
    class VmListGWSDesignerEditCustomIsNullException : NullReferenceException
    {
    }
}
