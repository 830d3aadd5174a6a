/*
 * Loads the often-used order remarks and their remark directories from the server on background
 * workers and keeps an editable collection of row view models built from both. Either load can
 * finish first; each one assigns its property, and the setter's call to InitOftenUsedOrderRemarks
 * builds the rows only once both are present, then marks the data as loaded. Adding and editing
 * open a modal edit window. Deleting changes the source list in memory only. Saving sends just the
 * changed entries and replaces the list with the server's reply, while ChooseCommand hands the
 * selection back through ApplyAction, which the caller sets.
 */
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Orders;
using Velvotra.Security;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;

namespace Velvotra.Common.WPF.OftenUsedOrderRemarks.ViewModels
{
    /// <summary>
    /// Вьюмодель списка часто используемых замечаний
    /// </summary>
    public class OftenUsedOrderRemarkListVM : BaseViewModel
    {
        #region Приватные
        private bool _isDataLoaded;
        /// <summary>
        /// Both this list and _directories must be non-null before any rows are built; see
        /// InitOftenUsedOrderRemarks.
        /// </summary>
        private List<OftenUsedOrderRemark> _sourceList;
        private OrderRemarksDirectories _directories;
        #endregion

        #region Свойства

        /// <summary>
        /// Загружены данные
        /// </summary>
        public bool IsDataLoaded
        {
            get
            {
                return _isDataLoaded;
            }
            set
            {
                _isDataLoaded = value;
                OnPropertyChanged(nameof(IsDataLoaded));
                // AllowEdit depends on IsDataLoaded, so its change is announced too; without this,
                // bindings on AllowEdit would keep the old value while a load or save runs.
                OnPropertyChanged(nameof(AllowEdit));
            }
        }

        /// <summary>
        /// Тред
        /// </summary>
        private MyBackgroundWorker _myBackgroundWorker = new MyBackgroundWorker();

        #region Данные

        /// <summary>
        /// Коллекция часто используемых замечаний
        /// </summary>
        public ObservableCollection<OftenUsedOrderRemarkVM> OftenUsedOrderRemarks { get; set; } = new ObservableCollection<OftenUsedOrderRemarkVM>();
        
        /// <summary>
        /// Исходные объекты из БД
        /// </summary>
        public List<OftenUsedOrderRemark> SourceList 
        {
            get
            {
                return _sourceList;
            }
            set
            {
                _sourceList = value;
                // Assigning a new list rebuilds the row collection, but only once Directories is
                // also set.
                InitOftenUsedOrderRemarks();
            }    
        }
        
        /// <summary>
        /// Словари замечаний
        /// </summary>
        public OrderRemarksDirectories Directories
        {
            get
            {
                return _directories;
            }
            set
            {
                _directories = value;
                InitOftenUsedOrderRemarks();
            }
        }

        /// <summary>
        /// Выбранный элемент
        /// </summary>
        public OftenUsedOrderRemarkVM SelectedOftenRemark { get; set; }

        #endregion Данные



        #region Команды
        public ICommand AddOftenRemarkCommand { get; }
        public ICommand EditOftenRemarkCommand { get; }
        public ICommand DeleteOftenRemarkCommand { get; }
        public ICommand WindowLoadedCommand { get; }
        public ICommand SaveCommand { get; }
        public ICommand ChooseCommand { get; }
        #endregion

        #region Доступы
        /// <summary>
        /// Needs both the OftenUsedRemark Edit permission and finished loading, so Add, Delete and
        /// Save are disabled until the list and the directories have both arrived, and again while
        /// a save is in flight.
        /// </summary>
        public bool AllowEdit { get => PermissionSet.LocalPermissions["OftenUsedRemark", "Edit"] && IsDataLoaded; }
        /// <summary>
        /// Hides the base ReadOnly with the inverse of AllowEdit.
        /// </summary>
        public new bool ReadOnly { get => !AllowEdit; }
        #endregion  Доступы

        /// <summary>
        /// Признак того что форма должна вернуть результат
        /// </summary>
        private bool _isSelection;
        public bool IsSelection
        {
            get
            {
                return _isSelection;
            }
            set
            {
                _isSelection = value;
                OnPropertyChanged(nameof(IsSelection));
            }
        }

        /// <summary>
        /// Действие на выбор замечания
        /// </summary>
        public Action ApplyAction { get; set; }

        #endregion Свойства


        #region Конструкторы
        /// <summary>
        /// Edit gets no permission predicate, so it can run without the Edit permission; Choose is
        /// enabled only while a row is selected.
        /// </summary>
        public OftenUsedOrderRemarkListVM(bool isSelection = false)
        {
            IsSelection = isSelection;
            WindowLoadedCommand = new RelayCommand(x => { WindowLoaded(); });
            AddOftenRemarkCommand = new RelayCommand(x => { AddRemarkType(); },(y) => AllowEdit);
            EditOftenRemarkCommand = new RelayCommand(x => { EditRemarkType(x as OftenUsedOrderRemarkVM); });
            DeleteOftenRemarkCommand = new RelayCommand(x => { DeleteOftenRemark(x as OftenUsedOrderRemarkVM); }, (y) => AllowEdit);
            SaveCommand = new RelayCommand(x => { SaveRemarks(); }, (y) => AllowEdit);
            ChooseCommand = new RelayCommand(x => { ChooseRemark(); }, (y) => SelectedOftenRemark != null);
        }
        #endregion  Конструкторы

        #region Методы

        #region Методы run time

        /// <summary>
        /// Выбор замечания
        /// </summary>
        private void ChooseRemark()
        {
            // Does nothing when no caller has set ApplyAction.
            ApplyAction?.Invoke();
        }

        #region Команды

        /// <summary>
        /// Сохранение данных
        /// </summary>
        private void SaveRemarks()
        {
            // With no entry reporting a change, nothing is sent and IsDataLoaded stays set.
            if (SourceList.Any(x => x.IsChanged))
            {
                // Cleared during the save, which also turns off AllowEdit. It comes back when the
                // save finishes.
                IsDataLoaded = false;
                _myBackgroundWorker.UseBackgroundWorker((o, args) =>
                {
                    // Only changed entries go to the server; the reply, cast to a list, replaces
                    // SourceList.
                    args.Result = ServerProxyCommon.Instance.SaveOftenUsedOrderRemarkList(SourceList.Where(x => x.IsChanged).ToList());
                },
                (o, args) =>
                {
                    if (args.Result != null)
                    {
                        // The SourceList setter already rebuilds the rows and sets IsDataLoaded
                        // again.
                        SourceList = args.Result as List<OftenUsedOrderRemark>;
                        InitOftenUsedOrderRemarks();
                    }
                    else
                    {
                        // With no result the old rows stay, and restoring the flag re-enables
                        // editing.
                        IsDataLoaded = true;
                    }
                });
            }
        }          

        /// <summary>
        /// Удаление записи
        /// </summary>
        /// <param name="oftenUsedOrderRemark"></param>
        private void DeleteOftenRemark(OftenUsedOrderRemarkVM oftenUsedOrderRemark)
        {
            // A null row or any answer other than Yes leaves everything unchanged.
            if (oftenUsedOrderRemark == null || MessageBox.Show("Вы уверены, что хотите удалить запись?", "Продолжить?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            { return; }
            var id = oftenUsedOrderRemark.Source.OftenUsedOrderRemarkId;
            OftenUsedOrderRemarks.Remove(oftenUsedOrderRemark);
            // Entries still marked IsNew were never saved, so every such entry with this id is
            // dropped from SourceList outright; when none matched, the entry is an existing one
            // and stays in the list with Delete called on it instead.
            if (SourceList.RemoveAll(p => p.OftenUsedOrderRemarkId == id && p.IsNew) == 0)
            {
                SourceList.FirstOrDefault(p => p.OftenUsedOrderRemarkId == id)?.Delete();
            }
        }


        /// <summary>
        /// Инициализация окна
        /// </summary>
        private void WindowLoaded()
        {
            // The two loads run independently, and whichever finishes second triggers the row
            // build through the property setters.
            GetOftenUsedOrderRemarks();
            GetOftenUsedOrderRemarksDictionaries();
        }

        /// <summary>
        /// Получение часто используемых замечаний
        /// </summary>
        private void GetOftenUsedOrderRemarks()
        {
            _myBackgroundWorker.UseBackgroundWorker((o, args) =>
            {
                args.Result = ServerProxyCommon.Instance.GetOftenUsedOrderRemarkList();
            },
            (o, args) =>
            {
                if (args.Result != null)
                {
                    // A null result leaves SourceList unset, so the rows are not built and editing
                    // stays disabled.
                    SourceList = args.Result as List<OftenUsedOrderRemark>;
                }
            });
        }
        /// <summary>
        /// Получение словарей замечаний
        /// </summary>
        private void GetOftenUsedOrderRemarksDictionaries()
        {
            _myBackgroundWorker.UseBackgroundWorker((o, args) =>
            {
                args.Result = ServerProxyCommon.Instance.GetOrderRemarksDirectories(null);
            },
            (o, args) =>
            {
                if (args.Result != null)
                {
                    Directories = args.Result as OrderRemarksDirectories;
                }
            });
        }

        /// <summary>
        /// Инициализация часто используемых замечаний
        /// </summary>
        private void InitOftenUsedOrderRemarks()
        {
            if(SourceList != null && Directories != null)
            {
                // A new collection instance replaces the old one rather than being filled, so the
                // explicit notification is needed for bindings to pick it up. For example, a list
                // of 5 remarks gives 5 row view models that all share the same Directories.
                OftenUsedOrderRemarks = new ObservableCollection<OftenUsedOrderRemarkVM>(SourceList.Select(x => new OftenUsedOrderRemarkVM(x, Directories)));
                OnPropertyChanged(nameof(OftenUsedOrderRemarks));
                IsDataLoaded = true;
            }
        }

        /// <summary>
        /// Добавление часто используемого замечания
        /// </summary>
        private void AddRemarkType()
        {
            // The row is created around a new entity and switched to an editable copy before the
            // modal window opens.
            var vm = new OftenUsedOrderRemarkVM(new OftenUsedOrderRemark(), Directories);
            vm.CreateCopy();
            var window = new Wnd_OftenUsedOrderRemarkEdit(vm);
            // A null or false dialog result discards the new row; only a true result adds its
            // Source to SourceList and the row to the collection.
            if (window.ShowDialog() ?? false)
            {
                SourceList.Add(vm.Source);
                OftenUsedOrderRemarks.Add(vm);
                OnPropertyChanged(nameof(OftenUsedOrderRemarks));
            }
        }

        /// <summary>
        /// Редактирование часто используемого замечания
        /// </summary>
        private void EditRemarkType(OftenUsedOrderRemarkVM OftenUsedOrderRemarkVM)
        {
            if (OftenUsedOrderRemarkVM == null)
            {
                return;
            }
            // The window gets a copy to edit, and the dialog result is ignored here; what happens
            // to the changes is up to the row view model.
            OftenUsedOrderRemarkVM.CreateCopy();
            var window = new Wnd_OftenUsedOrderRemarkEdit(OftenUsedOrderRemarkVM);
            window.ShowDialog();
        }

        #endregion  Команды
        #endregion  Методы run time

        #endregion Методы
    }
}
