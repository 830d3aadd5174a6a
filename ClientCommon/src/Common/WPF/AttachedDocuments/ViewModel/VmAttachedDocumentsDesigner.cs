/*
 * View model for a list of attached documents. It wraps an AttachedDocumentsEntity collection and
 * its AttachedDocumentsControl, relays their property changes to the view, and exposes commands
 * for adding, editing, deleting, signing, status changes, downloading, saving, cancelling,
 * refreshing and aborting. Server work runs asynchronously through the control. While IsExecute is
 * true, every command except Abort is disabled. Availability also depends on IsReadOnly, the
 * Accesses rights and which delegates the ContractMethods instance supplies. Batch commands act on
 * checked rows and single ones on CurrentItem. Several batch commands reload the list only after
 * success, when nothing is running and no unsaved changes exist.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using Velvotra.Common.WPF.AttachedDocuments.DataModel;
using Velvotra.Common.WPF.AttachedDocuments.Factory;
using Velvotra.Common.WPF.Tools.Behavior;
using Velvotra.Common.WPF.Tools.Command;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Common.WPF.Tools.PropertyNotification;

namespace Velvotra.Common.WPF.AttachedDocuments.ViewModel
{
    /// <summary>
    /// Модель представления списка вложенных документов
    /// </summary>
    public class VmAttachedDocumentsDesigner : PropertyChangedNotification, IVmAttachedDocumentsCommon, IClosingBehavior
    {
        #region constructors

        /// <summary>
        /// A null source throws VmAttachedDocumentsIsNullException. Both relays are attached before
        /// RefreshAsync starts, so status changes from the initial load already reach the view.
        /// </summary>
        public VmAttachedDocumentsDesigner(ContractMethods contract, AttachedDocumentsEntity source, bool isReadOnly, AccessToMethod accesses)
        {
            if (source == null) { throw new VmAttachedDocumentsIsNullException(); }

            Contract = contract;
            IsReadOnly = isReadOnly;
            Accesses = accesses;
            ItemsSource = source;

            // Статус и признак выполнения контрола передаются в представление под тем же именем
            ItemsSource.PropertyChanged += (s, e) => { OnPropertyChanged(e.PropertyName); };
            // Every property change of the collection or the control is re-raised under the same
            // name, so bindings to Status and IsExecute on this view model update with them.
            ItemsControl.PropertyChanged += (s, e) => { OnPropertyChanged(e.PropertyName); };

            // Документы владельца загружаются при открытии окна
            ItemsControl.RefreshAsync();
        }

        #endregion

        #region properties

        /// <summary>
        /// Read from ItemsSource on each access rather than stored.
        /// </summary>
        private AttachedDocumentsControl ItemsControl => ItemsSource.Control;

        public ContractMethods Contract { get; }

        public AttachedDocumentsEntity ItemsSource { get; }

        private AttachedDocumentsEntity _currentItem;
        /// <summary>
        /// The setter always raises the notification, even when the same row is assigned again.
        /// </summary>
        public AttachedDocumentsEntity CurrentItem
        {
            get { return _currentItem; }
            set
            {
                _currentItem = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True only for a non-empty list where every row is checked, rows marked deleted included.
        /// Setting it checks or unchecks all rows through SetSelected.
        /// </summary>
        public bool IsSelectedAll
        {
            get { return ItemsSource.Any() && ItemsSource.All(x => x.IsSelected); }
            set
            {
                ItemsSource.SetSelected(ItemsSource, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Отмеченные строки: пакетные команды работают с ними, а не с текущей строкой
        /// </summary>
        private AttachedDocumentsEntity[] SelectedItems => ItemsSource.Where(x => x.IsSelected && x.State != EntityState.Deleted).ToArray();

        public AccessToMethod Accesses { get; }

        public bool IsReadOnly { get; }

        public string Status => ItemsControl.Status;

        public bool IsExecute => ItemsControl.IsExecute;

        #endregion

        #region functions

        /// <summary>
        /// Resolves the dialog owner from a command parameter that is either the window itself or
        /// any element inside it; anything else gives null.
        /// </summary>
        private Window GetWindow(object sender)
        {
            if (sender is Window window) { return window; }

            if (sender is DependencyObject dependencyObject) { return Window.GetWindow(dependencyObject); }

            return null;
        }

        /// <summary>
        /// Returns true to keep the window open. When idle it returns false. While an operation
        /// runs, the user is asked, and on agreement the operation is cancelled without a second
        /// question and closing goes ahead. If the user declines, closing is cancelled.
        /// </summary>
        public bool IsCancelClosing(Window window)
        {
            var result = IsExecute;
            if (IsExecute && NonConfirmAbortAsync.CanExecute(window) && HasConfirmAction(window, "закрыть"))
            {
                NonConfirmAbortAsync.Execute(window);
                result = false;
            }

            return result;
        }

        private bool HasConfirmAction(object sender, string action)
        {
            // With the SkipConfirm right every confirmation counts as yes and no message box is
            // shown.
            if (Accesses.HasAccess(AccessToMethod.SkipConfirm)) { return true; }

            // The action is lower-cased into the question, so "удалить документ" gives "Вы
            // уверены, что хотите удалить документ?".
            return DXMessageBox.Show(GetWindow(sender), "Вы уверены, что хотите " + action.ToLower() + "?", "Предупреждение",
                                     MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Обновление списка после успешной операции на сервере
        /// </summary>
        private void RefreshIfSuccess(bool result)
        {
            // Reloading only after success, with nothing else running and no unsaved edits, keeps
            // a refresh from discarding local changes.
            if (result && !IsExecute && !ItemsSource.HasChanges())
            {
                ItemsControl.RefreshAsync();
            }
        }

        #endregion

        #region commands

        /// <summary>
        /// Each command property builds a new DelegateCommand on every read; its CanExecute lambda
        /// re-reads the current state each time.
        /// </summary>
        [DisplayName("Добавить")]
        public ICommand ClickAppendNew => new DelegateCommand(
            obj =>
            {
                // Новая строка попадает в список, только если в редакторе её подтвердили
                var newItem = ItemsSource.CreateNew();
                AttachedDocumentsFactoryWnd.ShowDesignerEdit(newItem, IsReadOnly, GetWindow(obj));
                if (newItem.State == EntityState.Added)
                {
                    // The confirmed row joins the list and becomes the current row.
                    ItemsSource.Add(newItem);
                    CurrentItem = newItem;
                }
            },
            obj => !IsExecute && !IsReadOnly && Accesses.HasAccess(AccessToMethod.Append));

        [DisplayName("Изменить/Просмотреть")]
        public ICommand ClickEditCurrent => new DelegateCommand(
            obj => { AttachedDocumentsFactoryWnd.ShowDesignerEdit(CurrentItem, IsReadOnly || !Accesses.HasAccess(AccessToMethod.Modify), GetWindow(obj)); },
            obj => !IsExecute && CurrentItem != null);

        /// <summary>
        /// Deletion only marks CurrentItem through Deleted() and makes no server call here. A row
        /// still in the Added state can be removed without the Delete right.
        /// </summary>
        [DisplayName("Удалить")]
        public ICommand ClickDeleteCurrent => new DelegateCommand(
            obj =>
            {
                if (HasConfirmAction(obj, "удалить документ"))
                {
                    CurrentItem.Deleted();
                }
            },
            obj => !IsExecute && !IsReadOnly && CurrentItem != null && CurrentItem.State != EntityState.Deleted &&
                   (Accesses.HasAccess(AccessToMethod.Delete) || CurrentItem.State == EntityState.Added));

        /// <summary>
        /// Available only for rows already saved (not Added) and only when the contract supplies
        /// ShowSignManager.
        /// </summary>
        [DisplayName("Подписи")]
        public ICommand ClickViewAllSignsForCurrent => new DelegateCommand(
            obj => { Contract.ShowSignManager(CurrentItem.AttachedDocument_Id, CurrentItem.DocumentName); },
            obj => !IsExecute && CurrentItem != null && CurrentItem.State != EntityState.Added && Contract?.ShowSignManager != null &&
                   Accesses.HasAccess(AccessToMethod.ReviewSign));

        [DisplayName("Подписать")]
        public ICommand ClickAttachASignForSelected => new DelegateCommand(
            obj =>
            {
                // Подписи сформированы локально, на сервер они уходят при сохранении
                ItemsControl.AttachSignDocumentAsync(SelectedItems, true, (result, items) =>
                {
                    // The commit runs only when signing succeeded for at least one row;
                    // CommitAsync then saves the collection's pending changes.
                    if (result && items?.Any() == true)
                    {
                        ItemsControl.CommitAsync();
                    }
                });
            },
            obj => !IsExecute && !IsReadOnly && SelectedItems.Any() && Contract?.FilesDocumentSignSave != null &&
                   Accesses.HasAccess(AccessToMethod.AttachSign));

        [DisplayName("Снять подпись")]
        public ICommand ClickDetachASignForSelected => new DelegateCommand(
            obj =>
            {
                if (HasConfirmAction(obj, "снять подпись"))
                {
                    // A successful detach triggers a reload through RefreshIfSuccess, subject to
                    // its conditions.
                    ItemsControl.DetachSignDocumentAsync(SelectedItems, (result, items) => RefreshIfSuccess(result));
                }
            },
            obj => !IsExecute && !IsReadOnly && SelectedItems.Any() && Contract?.DocumentSignDetach != null &&
                   Accesses.HasAccess(AccessToMethod.DetachSign));

        [DisplayName("Скачать")]
        public ICommand ClickRecieveAndViewFileForCurrent => new DelegateCommand(
            obj =>
            {
                // The path comes from the first returned row's DetailReceiving. File.Exists is
                // false for a null path, so a failed or empty result simply opens nothing.
                ItemsControl.LoadDocumentAsync(new[] { CurrentItem }, (result, items) =>
                {
                    // Полученный файл открывается приложением, связанным с его расширением
                    var filePath = items?.FirstOrDefault()?.DetailReceiving?.FilePath;
                    if (result && File.Exists(filePath))
                    {
                        System.Diagnostics.Process.Start(filePath);
                    }
                });
            },
            obj => !IsExecute && CurrentItem != null && CurrentItem.State != EntityState.Added && Accesses.HasAccess(AccessToMethod.ReviewFile));

        [DisplayName("Смена статуса")]
        public ICommand ClickChangeStatusForSelected => new DelegateCommand(
            obj => { ItemsControl.ChangeStatusAsync(SelectedItems, RefreshIfSuccess); },
            obj => !IsExecute && !IsReadOnly && SelectedItems.Any() && Contract?.DocumentChangeStatus != null &&
                   Accesses.HasAccess(AccessToMethod.ChangeStatus));

        [DisplayName("Актуальность")]
        public ICommand ClickSetActualForSelected => new DelegateCommand(
            obj => { ItemsControl.SetActualAsync(SelectedItems, RefreshIfSuccess); },
            obj => !IsExecute && !IsReadOnly && SelectedItems.Any() && Contract?.DocumentSetActual != null &&
                   Accesses.HasAccess(AccessToMethod.SetActual));

        [DisplayName("Заседание комиссии")]
        public ICommand ClickViewComissionSessionForCurrent => new DelegateCommand(
            obj => { Contract.DocumentViewComissionSession(CurrentItem.AttachedDocument_Id); },
            obj => !IsExecute && CurrentItem != null && CurrentItem.State != EntityState.Added && Contract?.DocumentViewComissionSession != null &&
                   Accesses.HasAccess(AccessToMethod.ViewComissionSession));

        /// <summary>
        /// Save and Cancel test pending changes with different filters, ForSave and ForCancel, so
        /// one can be enabled while the other is not.
        /// </summary>
        [DisplayName("Сохранить")]
        public ICommand ClickCommit => new DelegateCommand(
            obj => { ItemsControl.CommitAsync(); },
            obj => !IsExecute && !IsReadOnly && ItemsSource.HasChanges(EntityDataCustomHelper.ForSave));

        [DisplayName("Отмена")]
        public ICommand ClickCancel => new DelegateCommand(
            obj =>
            {
                if (HasConfirmAction(obj, "отменить изменения"))
                {
                    // After the collection reverts its changes, ResetBindings makes the view
                    // redraw the restored rows.
                    ItemsSource.Cancel();
                    ItemsSource.ResetBindings();
                }
            },
            obj => !IsExecute && ItemsSource.HasChanges(EntityDataCustomHelper.ForCancel));

        [DisplayName("Обновить")]
        public ICommand ClickRefresh => new DelegateCommand(
            obj => { ItemsControl.RefreshAsync(); },
            obj => !IsExecute && !ItemsSource.HasChanges());

        [DisplayName("Прервать")]
        public ICommand ClickAbort => new DelegateCommand(
            obj =>
            {
                // The abort runs through NonConfirmAbortAsync; IsCancelClosing uses the same
                // command after its own question.
                if (HasConfirmAction(obj, "прервать")) { NonConfirmAbortAsync.Execute(obj); }
            },
            obj => NonConfirmAbortAsync.CanExecute(obj));

        /// <summary>
        /// Enabled only while an operation runs; it asks the control to cancel that operation.
        /// </summary>
        private ICommand NonConfirmAbortAsync => new DelegateCommand(obj => { ItemsControl.CancelAsync(); }, obj => IsExecute);

        #endregion
    }
}
