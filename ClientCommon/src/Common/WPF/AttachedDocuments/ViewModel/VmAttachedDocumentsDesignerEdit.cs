/*
 * Backs the editing window for one attached document. The constructor stores the given entity as
 * Source, and the Source setter makes a clone, CloneSource. Every bound property reads and writes
 * that clone, so the original stays untouched until Accept or Commit copies the values back with
 * Source.Load. Change notifications from the clone are raised again on the view model, with one
 * name translated for DocumentType_Id. Cancel calls Cancel on the clone after confirmation, and
 * the file commands choose, show or clear the stored path.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.IO;
using Velvotra.Common.WPF.Tools.PropertyNotification;
using Velvotra.Common.WPF.Tools.Command;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Messages.Entities;
using Velvotra.Common.WPF.AttachedDocuments.DataModel;

namespace Velvotra.Common.WPF.AttachedDocuments.ViewModel
{
    /// <summary>
    /// Ошибки интерфейса дизайнера
    /// </summary>
    class VmAttachedDocumentsDesignerEditIsNullException : NullReferenceException
    {
        /// <summary>
        /// Thrown by the editor constructor when it is given no source entity.
        /// </summary>
        public VmAttachedDocumentsDesignerEditIsNullException() { }
    }

    /// <summary>
    /// Модель представления редактора прикрепленного документа
    /// </summary>
    public class VmAttachedDocumentsDesignerEdit : PropertyChangedNotification, IVmAttachedDocumentsDesignerEdit<CrossEntity<AttachedDocumentType>>, IVmAttachedDocumentsCommon
    {
        #region variables
        /// <summary>
        /// The original entity. Only the Source setter changes this reference, and the entity gets
        /// the clone's values on Accept or Commit.
        /// </summary>
        private AttachedDocumentsEntity _source = null;

        /// <summary>
        /// Копия для внесения изменений, вводим для ускорении работы составных компонентов при загрузке окна (например cmbbox)
        /// </summary>
        public AttachedDocumentsEntity CloneSource = new AttachedDocumentsEntityEmpty();
        #endregion

        #region constructors
        /// <summary>
        /// Конструктор
        /// </summary>
        public VmAttachedDocumentsDesignerEdit() : base() { }

        /// <summary>
        /// Конструктор
        /// </summary>
        public VmAttachedDocumentsDesignerEdit(AttachedDocumentsEntity source, bool isReadOnly, AccessToMethodEdit accesses = AccessToMethodEdit.Default) : this()
        {
            // A null source is rejected up front, because Accept and Commit call Source.Load
            // without checking.
            if(source == null)
            {
                throw new VmAttachedDocumentsDesignerEditIsNullException();
            }

            IsReadOnly = isReadOnly;
            Accesses = accesses;

            // Assigning through the Source setter runs RefreshCloneSource, which replaces the
            // empty placeholder clone with a copy of the source.
            Source = source;
            AccessRefresh();
        }
        #endregion

        #region properties
        [DisplayName("Тип документа")]
        [Description("Тип прикрепляемого документа")]
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "Необходимо заполнить поле")]
        public int? DocumentType_Id
        {
            get
            {
                // In the entity, int.MinValue stands for no type chosen, and the getter maps it to
                // null so the Required attribute treats it as missing. For example, MinValue reads
                // as null and 5 reads as 5.
                return OnGetValid<int?>(nameof(DocumentType_Id), CloneSource.AttachedDocumentType_Id != int.MinValue ? CloneSource.AttachedDocumentType_Id : (int?)null);
            }
            set
            {
                // The reverse mapping stores a cleared selection (null) as int.MinValue, because
                // the entity field is not nullable.
                CloneSource.AttachedDocumentType_Id = OnSetValid<int?>(nameof(DocumentType_Id), value) ?? int.MinValue;
            }
        }

        [DisplayName("Ссылка на файл")]
        [Description("Ссылка на место хранение файла")]
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "Необходимо заполнить поле")]
        public string FileName
        {
            get
            {
                return OnGetValid(nameof(FileName), CloneSource.FileName);
            }
            set
            {
                // Writes to the clone through the selector expression, not to Source.
                OnSetValid(value, CloneSource, x => x.FileName);
            }
        }

        [DisplayName("Наименование")]
        [Description("Наименование прикрепляемого документа")]
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "Необходимо заполнить поле")]
        public string DocumentName
        {
            get
            {
                return OnGetValid(nameof(DocumentName), CloneSource.DocumentName);
            }
            set
            {
                OnSetValid(value, CloneSource, x => x.DocumentName);
            }
        }

        [DisplayName("Описание")]
        [Description("Описание для прикрепляемого документа")]
        public string DocumentDesc
        {
            get
            {
                return OnGetValid(nameof(DocumentDesc), CloneSource.DocumentDesc);
            }
            set
            {
                OnSetValid(value, CloneSource, x => x.DocumentDesc);
            }
        }

        [DisplayName("Время")]
        [Description("Время прикрепления")]
        public DateTime TS
        {
            get
            {
                // Read-only: the attach time is shown from the clone and cannot be edited in this
                // window.
                return CloneSource.TS;
            }
        }

        /// <summary>
        /// Список всех типов документов
        /// </summary>
        public CrossEntity<AttachedDocumentType>[] DocumentTypes
        {
            get
            {
                // Any null link in the chain yields null instead of throwing, and a new array is
                // built on every read.
                return CloneSource?.Control?.Entity?.CrossDocumentType?.ToArray();
            }
        }
        #endregion

        /// <summary>
        /// Источник
        /// </summary>
        public AttachedDocumentsEntity Source
        {
            get { return _source; }
            set
            {
                // Assigning the same or an equal object again keeps the current clone and its
                // pending edits.
                if (!Object.Equals(_source, value))
                {
                    _source = value;
                    RefreshCloneSource();
                }
            }
        }

        /// <summary>
        /// Источник данных контрола. Контролирует весь жизненный цикл
        /// </summary>
        public AttachedDocumentsControl ControlSource
        {
            get
            {
                return CloneSource?.Control;
            }
        }

        /// <summary>
        /// Создие копию данных
        /// </summary>
        private void RefreshCloneSource()
        {
            if (Source != null)
            {
                CloneSource = (AttachedDocumentsEntity)Source.Clone();
                CloneSource.PropertyChanged += (s, e) =>
                {
                    // The entity raises AttachedDocumentType_Id, but the view binds
                    // DocumentType_Id, so both names are raised. Other names pass through
                    // unchanged and match properties such as FileName and DocumentName.
                    if (e.PropertyName == nameof(CloneSource.AttachedDocumentType_Id))
                    {
                        OnPropertyChanged(nameof(DocumentType_Id));
                    }
                    OnPropertyChanged(e.PropertyName);
                };
            }
        }
        #region IVmAttachedDocumentsCommon

        /// <summary>
        /// Права
        /// </summary>
        public AccessToMethodEdit Accesses { get; private set; }

        /// <summary>
        /// Status and IsExecute read ControlSource without a null check, so reading them needs a
        /// clone that has a Control.
        /// </summary>
        public string Status { get { return ControlSource.Status; } }

        public bool IsExecute { get { return ControlSource.IsExecute; } }

        public bool IsReadOnly { get; }

        /// <summary>
        /// Resolves the owning window from a command parameter: either the window itself or the
        /// window that contains the given element. Anything else, including null, yields null.
        /// </summary>
        public Window GetWindow(object sender)
        {
            if (sender is Window)
            {
                return (Window)sender;
            }
            if (sender is DependencyObject)
            {
                return Window.GetWindow((DependencyObject)sender);
            }
            return null;
        }
        #endregion

        private void AccessRefresh()
        {
        }

        /// <summary>
        /// Подтвердить
        /// </summary>
        [DisplayName("Подтвердить")]
        public ICommand ClickAccept
        {
            // A new command object is built every time this property is read.
            get
            {
                return new DelegateCommand(obj =>
                {
                    // Validation is repeated at execution, so nothing is copied back if it fails,
                    // even when the command is invoked directly.
                    if (HasValidate())
                    {
                        // Copies the clone's values into the original, then closes the window
                        // found from the command parameter.
                        Source.Load(CloneSource);
                        ClickClose.Execute(obj);
                    }
                },
                //access
                obj =>
                {
                    // Enabled only when the fields validate and the editor is not read-only.
                    return HasValidate() && !IsReadOnly;
                });
            }
        }

        /// <summary>
        /// Сохранить в базе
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
                        // CommitAsync is started but not awaited, so the window closes while the
                        // save is still running.
                        ControlSource.CommitAsync();
                        ClickClose.Execute(obj);
                    }
                },
                //access
                obj =>
                {
                    // Enabled only when the fields validate, a control exists and is not already
                    // executing, and the clone has changes by the ForSave criterion.
                    return HasValidate() && ControlSource != null && !ControlSource.IsExecute && CloneSource.HasChanges(EntityDataCustomHelper.ForSave, true);
                });
            }
        }

        /// <summary>
        /// Отменить
        /// </summary>
        [DisplayName("Отменить")]
        public ICommand ClickCancel
        {
            get
            {
                return new DelegateCommand(obj =>
                {
                    // Prompts first, unless Accesses contains SkipConfirm.
                    if (HasConfirmAction(obj, "Отменить изменения"))
                    {
                        CloneSource.Cancel(null, true);
                    }

                },
                //access
                obj =>
                {
                    // Stays disabled for entities in the Added or Unconfirm state, even when they
                    // have changes.
                    return CloneSource.HasChanges(null, true) && !(CloneSource.State == EntityState.Added || CloneSource.State == EntityState.Unconfirm);
                });
            }
        }

        /// <summary>
        /// Выбрать файл
        /// </summary>
        [DisplayName("Выбрать")]
        public ICommand ClickSelectFile
        {
            get
            {
                return new DelegateCommand(obj =>
                {
                    // The Windows Forms dialog is disposed when the using block ends.
                    using (System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog())
                    {
                        // Starts in the folder of the current path, so C:\Docs\a.pdf opens in
                        // C:\Docs. With no path, the empty or null value is passed through
                        // unchanged.
                        dlg.InitialDirectory = !String.IsNullOrEmpty(FileName) ? System.IO.Path.GetDirectoryName(FileName) : FileName;
                        var res = dlg.ShowDialog();
                        // Both OK and Yes count as a choice; any other result leaves the fields
                        // unchanged.
                        if (res == System.Windows.Forms.DialogResult.OK || res == System.Windows.Forms.DialogResult.Yes)
                        {
                            FileName = dlg.FileName;
                            // The name is set to the file name without its extension, so a.pdf
                            // gives a, and this replaces any name typed earlier.
                            DocumentName = System.IO.Path.GetFileNameWithoutExtension(dlg.FileName);
                        }
                    }
                }, obj =>
                {
                    return !IsReadOnly;
                });
            }
        }

        /// <summary>
        /// Поиск файла
        /// </summary>
        [DisplayName("Показать")]
        public ICommand ClickFindFile
        {
            get
            {
                return new DelegateCommand(obj =>
                {
                    // For a missing file, the user may pick a new one by answering Yes; No and
                    // Cancel do nothing.
                    if (!File.Exists(FileName))
                    {
                        if (DevExpress.Xpf.Core.DXMessageBox.Show(GetWindow(obj), "Файл по указанному пути не существует:" + Environment.NewLine + @" " + FileName + Environment.NewLine + Environment.NewLine + "Указать новый путь до файла?",
                            "Ошибка!",
                            MessageBoxButton.YesNoCancel,
                            MessageBoxImage.Error) == MessageBoxResult.Yes)
                        {
                            ClickSelectFile?.Execute(obj);
                        }
                    }
                    else
                    {
                        // Opens Explorer with the file selected. The path is quoted so that spaces
                        // do not split the argument.
                        System.Diagnostics.Process.Start("explorer.exe", @"/select, """ + FileName + @"""");
                    }
                },
                obj =>
                {
                    // Enabled only for absolute paths; a null or relative path disables it.
                    return FileName != null && Path.IsPathRooted(FileName);
                });
            }
        }

        /// <summary>
        /// Очистить файл
        /// </summary>
        [DisplayName("Очистить")]
        public ICommand ClickClearFile
        {
            get
            {
                return new DelegateCommand(obj =>
                {
                    // Setting the path to null also disables this command and the Show command.
                    FileName = null;
                }, obj =>
                {
                    return FileName != null;
                });
            }
        }

        /// <summary>
        /// Закрытие окна
        /// </summary>
        [DisplayName("Закрыть")]
        public ICommand ClickClose
        {
            get
            {
                return new DelegateCommand(obj =>
                {
                    // Does nothing when the parameter cannot be resolved to a window.
                    var wnd = GetWindow(obj);
                    if (wnd != null)
                    {
                        wnd.Close();
                    }
                });
            }
        }

        /// <summary>
        /// Спросить подтверждение выполнения команды
        /// </summary>
        /// <param name="sender">отправитель команды</param>
        /// <param name="action">Действие, которое будет выполнено</param>
        private bool HasConfirmAction(object sender, string action)
        {
            // When SkipConfirm is set, the prompt is skipped; otherwise only a Yes answer confirms
            // the action.
            if ((Accesses & AccessToMethodEdit.SkipConfirm) == AccessToMethodEdit.SkipConfirm)
            {
                return true;
            }

            if (DevExpress.Xpf.Core.DXMessageBox.Show(GetWindow(sender),
                "Вы уверены, что хотите " + action.ToLower() + "?", "Предупреждение",
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
