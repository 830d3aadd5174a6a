/*
 * Edits one remark through a clone: Comment and Fixed read and write CloneSource, a copy of Source
 * taken whenever Source changes, so edits stay apart from the original until ClickAccept or
 * ClickCommit copies them back with Load. Accept then asks RemarksFactoryWnd to update the view
 * windows matching this model's hash code, which is the source entity's hash, and Commit starts
 * the entity's control saving. Revise access flags the source as under review at construction, and
 * CommandClosing undoes that.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Input;
using Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.DataModel;
using Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.Factory;
using Velvotra.Common.WPF.Tools.Command;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Common.WPF.Tools.PropertyNotification;

namespace Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.ViewModel
{
    internal class VmRemarksDesignerEditIsNullException : NullReferenceException
    {

    }

    /// <summary>
    /// Представление для формирования на основе <see cref="RemarksEntity"/>
    /// </summary>
    public class VmRemarksDesignerEdit : PropertyChangedNotification
    {
        private RemarksEntity _source;
        /// <summary>
        /// Public field preset to an empty entity so bound getters work before a source is
        /// assigned; RefreshCloneSource replaces it with a copy.
        /// </summary>
        public RemarksEntity CloneSource = new RemarksEntityEmpty();
        /// <summary>
        /// Конструктор
        /// </summary>

        public VmRemarksDesignerEdit()
        {

        }

        /// <summary>
        /// Source must be assigned before AccessRefresh, which dereferences it, and assigning it
        /// also builds the clone. Changes raised by the original are relayed under the same
        /// property names.
        /// </summary>
        public VmRemarksDesignerEdit(RemarksEntity source, bool isReadOnly, AccessToMethodEdit accesses = AccessToMethodEdit.Default) : this()
        {
            if (source == null)
            {
                throw new VmRemarksDesignerEditIsNullException();
            }
            IsReadOnly = isReadOnly;
            Accesses = accesses;
            Source = source;
            Source.PropertyChanged += (s, e) => OnPropertyChanged(e.PropertyName);
            AccessRefresh();
        }

        /// <summary>
        /// Дата и время создания
        /// </summary>
        [DisplayName("Время"), Description("Точное время создания замечания")]
        public DateTime TS { get { return CloneSource.TS; } }


        /// <summary>
        /// Автор
        /// </summary>
        [DisplayName("Автор"), Description("Пользователь сформировавший замечание")]
        public string Author { get { return CloneSource.Author; } }


        /// <summary>
        /// Комментарий
        /// </summary>
        [DisplayName("Текст")]
        [Required(ErrorMessage = "Необходимо заполнить поле.")]
        public string Comment
        {
            // Reads and writes the clone, not Source, through OnGetValid/OnSetValid keyed by the
            // property name string, which must match the property.
            get { return this.OnGetValid("Comment", CloneSource.Comment); }
            set { CloneSource.Comment = this.OnSetValid("Comment", value); }
        }

        /// <summary>
        /// Исправлено
        /// </summary>
        [DisplayName("Исправлено"), Description("Флаг отображающий результат работы по замечанию")]
        public bool Fixed
        {
            get { return this.OnGetValid("Fixed", CloneSource.Fixed); }
            set { CloneSource.Fixed = this.OnSetValid("Fixed", value); }
        }


        public bool IsRevise
        {
            // True when the Revise bit is set, for example when the accesses passed in are
            // AccessToMethodEdit.Revise.
            get { return (Accesses & AccessToMethodEdit.Revise) == AccessToMethodEdit.Revise; }
        }

        public EntityState State
        {
            get { return CloneSource.State; }
        }


        public AccessToMethodEdit Accesses { get; private set; }

        public bool IsReadOnly { get; }

        /// <summary>
        /// Получить <see cref="_source"/>
        /// </summary>
        public RemarksEntity Source
        {
            get { return _source; }
            set
            {
                // Assigning the same entity again leaves the clone, and any edits in it,
                // untouched; a different entity replaces the clone.
                if (!Equals(_source, value))
                {
                    _source = value;
                    RefreshCloneSource();
                }
            }
        }

        public RemarksControl ControlSource { get { return CloneSource?.Control; } }

        /// <summary>
        /// Обновить <see cref="CloneSource"/>
        /// </summary>
        private void RefreshCloneSource()
        {
            if (Source != null)
            {
                CloneSource = (RemarksEntity)Source.Clone();
                // Each new clone gets its own relay so that its property changes reach the
                // bindings.
                CloneSource.PropertyChanged += (s, e) => OnPropertyChanged(e.PropertyName);
            }
        }

        private void AccessRefresh()
        {
            // In Revise mode the original entity is flagged IsRevise, which VmRemarksDesigner uses
            // to block its removal and to enable closing its view, and its control is switched
            // with SetControlPersonal.
            if ((Accesses & AccessToMethodEdit.Revise) == AccessToMethodEdit.Revise) { Source.IsRevise = true; Source.SetControlPersonal(); }
        }


        public Window GetWindow(object sender)
        {
            if (sender is Window) { return (Window)sender; }
            if (sender is DependencyObject) { return Window.GetWindow((DependencyObject)sender); }
            return null;
        }

        public override int GetHashCode()
        {
            // Forwarded to Source so RemarksFactoryWnd can match this model's window to the entity
            // hash codes the list view passes.
            return Source.GetHashCode();
        }

        #region Команды
        /// <summary>
        /// Команда "Принять"
        /// </summary>
        [DisplayName("Подтвердить")]
        public ICommand ClickAccept
        {
            get
            {
                return new DelegateCommand(obj =>
                    {
                        // Validation is rechecked at execution. On success the clone's values are
                        // loaded into Source, matching view windows are updated and the window
                        // holding the sender closes.
                        if (HasValidate())
                        {
                            Source.Load(CloneSource);
                            RemarksFactoryWnd.UpdateRemarksDesignerEditSingle(GetHashCode());
                            ClickClose.Execute(obj);
                        }
                    },
                    obj => HasValidate() && !IsReadOnly);
            }
        }

        /// <summary>
        /// Команда "Сохранить"
        /// </summary>
        [DisplayName("Сохранить")]
        public ICommand ClickCommit
        {
            get
            {
                return new DelegateCommand(obj =>
                    {
                        if (HasValidate())
                        {
                            Source.Load(CloneSource);
                             // The commit is started, not awaited, so the window closes while
                             // saving may still be running.
                             ControlSource.CommitAsync();
                            ClickClose.Execute(obj);
                        }
                    },
                    obj => HasValidate() && ControlSource != null && !ControlSource.IsExecute && CloneSource.HasChanges(EntityDataCustomHelper.ForSave, true));
            }
        }

        /// <summary>
        /// Команда "Отменить"
        /// </summary>
        [DisplayName("Отменить")]
        public ICommand ClickCancel
        {
            get
            {
                return new DelegateCommand(obj =>
                    {
                        CloneSource.Cancel(null, true);
                    },
                    obj => CloneSource.HasChanges() && CloneSource.State != EntityState.Added && CloneSource.State != EntityState.Unconfirm);
            }
        }

        /// <summary>
        /// Команда "Закрыть"
        /// </summary>
        [DisplayName("Закрыть")]
        public ICommand ClickClose
        {
            get
            {
                return new DelegateCommand(obj => GetWindow(obj)?.Close());
            }
        }

        /// <summary>
        /// Команда "Обновить"
        /// </summary>
        public ICommand ClickRefresh
        {
            get
            {
                return new DelegateCommand(
                    obj =>
                    {
                        // The fresh clone discards unaccepted edits; because bindings read through
                        // CloneSource and replacing it raises nothing by itself, the displayed
                        // properties are announced explicitly.
                        RefreshCloneSource();
                        OnPropertyChanged(nameof(TS));
                        OnPropertyChanged(nameof(Author));
                        OnPropertyChanged(nameof(Comment));
                        OnPropertyChanged(nameof(Fixed));
                    }
                );
            }
        }



        public ICommand CommandClosing
        {
            get
            {
                return new DelegateCommand(obj =>
                    {
                        // Only for windows opened in Revise mode: clears the review flag and
                        // returns the entity's control with SetControlParent, reversing
                        // AccessRefresh.
                        if ((Accesses & AccessToMethodEdit.Revise) == AccessToMethodEdit.Revise) { Source.IsRevise = false; Source.SetControlParent(); }
                    });
            }
        }
        #endregion
    }
}
