/*
 * Drives the list view of remarks for one customer notification, with every display property and
 * command reading through a single RemarksControl. That control supplies the entity collection,
 * the busy flag, the status text and the current user and notification ids. Commands create, edit,
 * delete, view, save, cancel and reload entries, and their enable rules combine the busy flag,
 * IsReadOnly and the AccessToMethod flags. Editing and viewing go through RemarksFactoryWnd, whose
 * view windows are keyed by entity hash codes, so after a save or cancel the affected hash codes
 * are passed back to it. ClickLoad and ClickClosing switch the control's AllowRefresh flag on and
 * off.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.DataModel;
using Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.Factory;
using Velvotra.Common.WPF.Tools.Command;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Common.WPF.Tools.PropertyNotification;

namespace Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.ViewModel
{
    internal class VmRemarksDesignerIsNullException : NullReferenceException
    {

    }

    /// <summary>
    /// Представление для формирования отчета, содержащего дополнительная информация
    /// </summary>
    internal class VmRemarksDesigner : PropertyChangedNotification
    {
        /// <summary>
        /// Starts as an empty control so the forwarding properties below can be read without a null
        /// check when the parameterless constructor is used; the other constructor replaces it.
        /// </summary>
        private RemarksControl ItemsControl = new RemarksControlEmpty();
        /// <summary>
        /// Конструктор
        /// </summary>

        public VmRemarksDesigner()
        {
        }

        /// <summary>
        /// Rejects a null control, then relays PropertyChanged from the control and from its entity
        /// collection under the same property names, so bindings to forwarding properties such as
        /// Status and IsExecute refresh.
        /// </summary>
        public VmRemarksDesigner(RemarksControl source, bool isReadOnly, AccessToMethod accesses = AccessToMethod.Default)
        {
            if (source == null)
            {
                throw new VmRemarksDesignerEditIsNullException();
            }
            IsReadOnly = isReadOnly;
            Accesses = accesses;
            ItemsControl = source;
            if (ItemsControl != null)
            {
                ItemsControl.PropertyChanged += (s, e) => OnPropertyChanged(e.PropertyName);
                ItemsSource.PropertyChanged += (s, e) => OnPropertyChanged(e.PropertyName);
            }
            AccessRefresh();
        }


        public AccessToMethod Accesses { get; private set; }

        /// <summary>
        /// Текст состояния
        /// </summary>
        public string Status { get { return ItemsControl.Status; } }

        /// <summary>
        /// Выполняется операция
        /// </summary>
        public bool IsExecute { get { return ItemsControl.IsExecute; } }

        public bool IsReadOnly { get; }

        /// <summary>
        /// Resolves the owning window from a command parameter: a Window is returned as is, any
        /// other DependencyObject yields the window hosting it, and anything else, including null,
        /// gives null.
        /// </summary>
        public Window GetWindow(object sender)
        {
            if (sender is Window) { return (Window)sender; }
            if (sender is DependencyObject) { return Window.GetWindow((DependencyObject)sender); }
            return null;
        }

        public RemarksEntity ItemsSource { get { return ItemsControl.Entity; } }

        /// <summary>
        /// Selected entry; the commands below read it to decide whether to act on one item or on
        /// the whole collection.
        /// </summary>
        public RemarksEntity CurrentItem { get; set; }

        private void AccessRefresh()
        {
        }


        /// <summary>
        /// Команда "Добавить"
        /// </summary>
        [DisplayName("Добавить"), Description("Добавить новое.")]
        public ICommand ClickAppend
        {
            get
            {
                return new DelegateCommand(obj =>
                    {
                        // Builds a new entity tied to the control's notification and current user
                        // and hands it to the editor; it joins the collection and becomes the
                        // selection only if its state is Added when the editor call returns.
                        var item = ItemsControl.Entity.CreateNew();
                        item.CustomerNotifications_Id = ItemsControl.CustomerNotificationId;
                        item.User_Id = ItemsControl.CurrentUserId;
                        RemarksFactoryWnd.ShowRemarksDesignerEdit(item, IsReadOnly, GetWindow(obj));
                        if (item.State == EntityState.Added)
                        {
                            ItemsControl.Entity.Add(item);
                            CurrentItem = item;
                        }
                    },
                    obj => !ItemsControl.IsExecute && !IsReadOnly && (Accesses & AccessToMethod.Added) == AccessToMethod.Added);
            }
        }


        /// <summary>
        /// Команда "Изменить"
        /// </summary>
        [DisplayName("Изменить"), Description("Изменить выбранное.")]
        public ICommand ClickToEdit
        {
            get
            {
                return new DelegateCommand(obj =>
                    {
                        if (CurrentItem != null) { RemarksFactoryWnd.ShowRemarksDesignerEdit(CurrentItem, IsReadOnly, GetWindow(obj)); }
                    },
                    obj => !ItemsControl.IsExecute && !IsReadOnly && ((Accesses & AccessToMethod.EditAll) == AccessToMethod.EditAll ||
                    ((Accesses & AccessToMethod.EditMy) == AccessToMethod.EditMy) && CurrentItem != null && CurrentItem.User_Id == ItemsControl.CurrentUserId));
            }
        }

        /// <summary>
        /// Команда "Удалить"
        /// </summary>
        [DisplayName("Удалить"), Description("Удалить правило.")]
        public ICommand ClickRemove
        {
            get
            {
                return new DelegateCommand(
                    obj =>
                    {
                        // Calls Deleted() on the entity itself. The same access rules as editing
                        // apply, and an entry open in a view window (IsRevise) cannot be removed.
                        if (CurrentItem != null) { CurrentItem.Deleted(); }
                    },
                    obj => !ItemsControl.IsExecute && !IsReadOnly && CurrentItem != null && !CurrentItem.IsRevise && ((Accesses & AccessToMethod.EditAll) == AccessToMethod.EditAll ||
                    ((Accesses & AccessToMethod.EditMy) == AccessToMethod.EditMy) && CurrentItem != null && CurrentItem.User_Id == ItemsControl.CurrentUserId));
            }
        }

        /// <summary>
        /// Команда "Режим просмотра"
        /// </summary>
        [DisplayName("Просмотреть"), Description("Просмотреть выбранное.")]
        public ICommand ClickToRevise
        {
            get
            {
                return new DelegateCommand(obj =>
                {
                    // Opens a separate read-only view window in Revise mode, owned by the owner of
                    // the window holding the sender rather than by that window; the
                    // null-conditional gives a null owner when no window is found.
                    if (CurrentItem != null) { RemarksFactoryWnd.ShowRemarksDesignerEditSingle(CurrentItem, AccessToMethodEdit.Revise, true, GetWindow(obj)?.Owner); }
                },
                    obj => !ItemsControl.IsExecute && CurrentItem?.State != EntityState.Added && CurrentItem?.State != EntityState.Deleted);
            }
        }

        /// <summary>
        /// Команда "Закрыть "
        /// </summary>
        [DisplayName("Закрыть просмотр"), Description("Закрыть окно просмотра.")]
        public ICommand ClickToClose
        {
            get { return new DelegateCommand(obj =>
            {
                // View windows are looked up by hash code; VmRemarksDesignerEdit.GetHashCode
                // returns its source entity's hash, so the selected entity's hash finds its
                // window.
                if (CurrentItem != null) { RemarksFactoryWnd.CloseRemarksDesignerEditSingle(CurrentItem.GetHashCode()); }
            },
                    obj => CurrentItem != null && CurrentItem.IsRevise);
            }
        }

        /// <summary>
        /// Команда "Закрыть все"
        /// </summary>
        [DisplayName("Закрыть все просмотры"), Description("Закрыть все окна просмотра.")]
        public ICommand ClickToCloseAll
        {
            get
            {
                return new DelegateCommand(obj =>
                    {
                        RemarksFactoryWnd.CloseRemarksDesignerEditSingleAll();
                    },
                    obj => RemarksFactoryWnd.CountSingleWnd > 0);
            }
        }

        /// <summary>
        /// Команда "Сохранить"
        /// </summary>
        [DisplayName("Сохранить"), Description("Сохранить все текущие изменения.")]
        public ICommand ClickCommit
        {
            get
            {
                return new DelegateCommand(obj =>
                    {
                        // Hash codes of the entities to be saved are captured before the commit
                        // starts, so their view windows can be updated once the control raises
                        // RefreshAsyncCompleted.
                        var hashCodes = ItemsSource.Where(x => EntityDataCustomHelper.ForSave(x.State)).Select(x => x.GetHashCode()).ToArray();
                        ItemsControl.RefreshAsyncCompleted +=
                            delegate(object s, Velvotra.Common.WPF.Tools.DataSource.AsyncCompletedEventArgs e)
                            {
                                RemarksFactoryWnd.UpdateRemarksDesignerEditSingle(hashCodes);
                            };
                        ItemsControl.CommitAsync();
                    },
                    obj => !ItemsControl.IsExecute && ItemsControl.Entity.HasChanges(EntityDataCustomHelper.ForSave, true));
            }
        }

        /// <summary>
        /// Команда "Отменить все"
        /// </summary>
        [DisplayName("Отмена"), Description("Отменить текущие изменения.")]
        public ICommand ClickCancel
        {
            get
            {
                return new DelegateCommand(obj =>
                {
                    // With a selection, only that entity is rolled back and its view window
                    // updated. With none, every entity whose state ForCancel accepts is rolled
                    // back, the collection's bindings are reset and all their view windows are
                    // updated, using hash codes gathered before the rollback.
                    if (CurrentItem != null)
                    {
                        CurrentItem.Cancel(null, true);
                        RemarksFactoryWnd.UpdateRemarksDesignerEditSingle(CurrentItem.GetHashCode());
                    }
                    else
                    {
                        var hashCodes = ItemsSource.Where(x => EntityDataCustomHelper.ForCancel(x.State)).Select(x => x.GetHashCode()).ToArray();
                        ItemsControl.Entity.Cancel(null, true);
                        ItemsControl.Entity.ResetBindings();
                        RemarksFactoryWnd.UpdateRemarksDesignerEditSingle(hashCodes);
                    }
                },
                    obj => !ItemsControl.IsExecute && ItemsControl.Entity.HasChanges(EntityDataCustomHelper.ForCancel, true));
            }
        }

        /// <summary>
        /// Команда "Отменить для выбранного"
        /// </summary>
        [DisplayName("Для выбранного    "), Description("Отменить изменения для выбранного.")]
        public ICommand ClickCancelCurrent
        {
            get
            {
                return new DelegateCommand(obj =>
                {
                    // Delegates to ClickCancel, which takes its single-item branch because this
                    // command is enabled only when CurrentItem exists and has cancellable changes.
                    ClickCancel.Execute(obj);
                },
                    obj => !ItemsControl.IsExecute && (CurrentItem?.HasChanges(EntityDataCustomHelper.ForCancel, true) ?? false));
            }
        }


        /// <summary>
        /// Команда "Отменить все"
        /// </summary>
        [DisplayName("Для всех"), Description("Отменить текущие изменения для всех.")]
        public ICommand ClickCancelAll
        {
            get
            {
                return new DelegateCommand(obj =>
                    {
                        // Clearing the selection forces ClickCancel into its whole-collection
                        // branch; the previous selection is restored afterwards, and if there was
                        // none the property keeps its current value.
                        var current = CurrentItem;
                        CurrentItem = null;
                        ClickCancel.Execute(obj);
                        CurrentItem = current ?? CurrentItem;
                    },
                    obj => !ItemsControl.IsExecute && ItemsControl.Entity.HasChanges(EntityDataCustomHelper.ForCancel, true));
            }
        }

        /// <summary>
        /// Команда "Обновить"
        /// </summary>
        [DisplayName("Обновить"), Description("Обновить набор данных.")]
        public ICommand ClickRefresh
        {
            get
            {
                return new DelegateCommand(obj =>
                    {
                        // Offered only when the collection reports no changes, so a reload is not
                        // started over unsaved edits.
                        ItemsControl.RefreshAsync();
                    },
                    obj => !ItemsControl.IsExecute && !ItemsControl.Entity.HasChanges());
            }
        }

        public ICommand ClickLoad
        {
            get
            {
                // Permits the control to refresh; ClickClosing clears the flag again.
                return new DelegateCommand(obj => { ItemsControl.AllowRefresh = true; });
            }
        }

        public ICommand ClickClosing
        {
            get
            {
                return new DelegateCommand(obj => { ItemsControl.AllowRefresh = false; });
            }

        }
    }
}
