/*
 * Loads the remark types and their directories from the server on background workers and shows
 * them as OrderRemarksTypeVM rows. InitOrderRemarksTypes builds the rows once both the list and
 * the directories are assigned, in either order. Adding and editing open Wnd_OrderRemarkTypeEdit
 * on a copy held by the row view model, and toggling Actual changes the entity in place. Saving
 * sends only changed types and replaces the list with the reply. Permissions decide which commands
 * are enabled, and saving is also allowed with the standard text permission alone.
 */
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages.Orders;
using Velvotra.Security;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Velvotra.Common.WPF.OrderRemarks.ViewModels
{
    /// <summary>
    /// Вьюмодель списка типов замечаний
    /// </summary>
    public class OrderRemarkTypeListVM : BaseViewModel
    {
        #region Приватные
        private bool _isDataLoaded;
        private List<OrderRemarksType> _sourceList;
        private OrderRemarksTypeDirectories _directories;
        #endregion

        #region Свойства
        public bool IsDataLoaded
        {
            get
            {
                return _isDataLoaded;
            }
            set
            {
                _isDataLoaded = value;
                // Only this property is announced, because AllowEdit here reads the permission
                // alone and does not depend on loading.
                OnPropertyChanged(nameof(IsDataLoaded));
            }
        }

        private MyBackgroundWorker _myBackgroundWorker = new MyBackgroundWorker();

        #region Данные
        public ObservableCollection<OrderRemarksTypeVM> OrderRemarksTypes { get; set; } = new ObservableCollection<OrderRemarksTypeVM>();
        public List<OrderRemarksType> SourceList 
        {
            get
            {
                return _sourceList;
            }
            set
            {
                _sourceList = value;
                // Rebuilds the rows, but only once Directories is set as well.
                InitOrderRemarksTypes();
            }    
        }

        public OrderRemarksTypeDirectories Directories
        {
            get
            {
                return _directories;
            }
            set
            {
                _directories = value;
                InitOrderRemarksTypes();
            }
        }

        #endregion Данные


        #region Команды
        public ICommand AddRemarkTypeCommand { get; }
        public ICommand EditRemarkTypeCommand { get; }
        public ICommand ChangeActualCommand { get; }
        public ICommand WindowLoadedCommand { get; }
        public ICommand SaveCommand { get; }
        #endregion

        #region Доступы
        /// <summary>
        /// Two separate permissions: AllowEdit gates adding and toggling Actual, while saving
        /// accepts either one, so a user with only the standard text permission can still save.
        /// </summary>
        public bool AllowEdit { get => PermissionSet.LocalPermissions["Order", "EditRemarkType"]; }
        public bool AllowEditStandardText { get => PermissionSet.LocalPermissions["Order", "EditRemarkStandardText"]; }
        public new bool ReadOnly { get => !AllowEdit; }
        #endregion  Доступы

        #endregion Свойства

        #region Конструкторы
        public OrderRemarkTypeListVM()
        {
            WindowLoadedCommand = new RelayCommand(x => { WindowLoaded(); });
            AddRemarkTypeCommand = new RelayCommand(x => { AddRemarkType(); },(y) => AllowEdit);
            // Edit has no predicate; what may be changed in the window is decided by the row view
            // model's own permission properties.
            EditRemarkTypeCommand = new RelayCommand(x => { EditRemarkType(x as OrderRemarksTypeVM); });
            ChangeActualCommand = new RelayCommand(x => { ChangeActualRemarkType(x as OrderRemarksTypeVM); }, (y) => AllowEdit);
            SaveCommand = new RelayCommand(x => { SaveRemarks(); }, (y) => AllowEdit || AllowEditStandardText);
        }
        #endregion Конструкторы

        #region Методы

        #region Методы run time

        #region Команды

        /// <summary>
        /// Сохранение изменённых типов замечаний
        /// </summary>
        private void SaveRemarks()
        {
            // Without any changed type, nothing is sent and IsDataLoaded is left as it was.
            if (SourceList.Any(x => x.IsChanged))
            {
                // Cleared while the save runs; it becomes true again when the reply rebuilds the
                // rows.
                IsDataLoaded = false;
                _myBackgroundWorker.UseBackgroundWorker((o, args) =>
                {
                    // Only types with IsChanged are sent, and the server's reply replaces the
                    // whole SourceList.
                    args.Result = ServerProxyCommon.Instance.SaveOrderRemarksTypesList(SourceList.Where(x => x.IsChanged).ToList());
                },
                (o, args) =>
                {
                    if (args.Result != null)
                    {
                        SourceList = args.Result as List<OrderRemarksType>;
                        InitOrderRemarksTypes();
                    }
                });
            }
        }

        /// <summary>
        /// Смена признака актуальности типа замечания
        /// </summary>
        private void ChangeActualRemarkType(OrderRemarksTypeVM remarksType)
        {
            if (remarksType == null)
            { return; }

            // The passed item is used when it is still in the current collection; otherwise the
            // item is looked up by Id, because the passed item may belong to a collection that has
            // since been rebuilt.
            var localType = OrderRemarksTypes.FirstOrDefault(x => ReferenceEquals(x, remarksType))
                ?? OrderRemarksTypes.FirstOrDefault(x => x.Source.Id == remarksType.Source.Id);
            if (localType != null)
            {
                // Flips the flag in memory only; nothing is sent to the server here.
                localType.Actual = !localType.Actual;
            }
        }

        /// <summary>
        /// Инициализация окна
        /// </summary>
        private void WindowLoaded()
        {
            // Both requests run on the same worker object, and the rows are built when the later
            // of the two setters runs.
            GetOrderRemarksTypes();
            GetOrderRemarksTypesDictionaries();
        }

        /// <summary>
        /// Получение типов замечаний
        /// </summary>
        private void GetOrderRemarksTypes()
        {
            _myBackgroundWorker.UseBackgroundWorker((o, args) =>
            {
                args.Result = ServerProxyCommon.Instance.GetOrderRemarksTypesList();
            },
            (o, args) =>
            {
                if (args.Result != null)
                {
                    // A null reply leaves SourceList unset, so no rows are built.
                    SourceList = args.Result as List<OrderRemarksType>;
                }
            });
        }
        /// <summary>
        /// Получение справочников типов замечаний
        /// </summary>
        private void GetOrderRemarksTypesDictionaries()
        {
            _myBackgroundWorker.UseBackgroundWorker((o, args) =>
            {
                args.Result = ServerProxyCommon.Instance.GetOrderRemarksTypesDirectories();
            },
            (o, args) =>
            {
                if (args.Result != null)
                {
                    Directories = args.Result as OrderRemarksTypeDirectories;
                }
            });
        }

        /// <summary>
        /// Инициализация типов замечаний
        /// </summary>
        private void InitOrderRemarksTypes()
        {
            if(SourceList != null && Directories != null)
            {
                // Every load or save reply creates a new collection instance and drops the old row
                // objects, so the notification below is needed for bindings.
                OrderRemarksTypes = new ObservableCollection<OrderRemarksTypeVM>(SourceList.Select(x => new OrderRemarksTypeVM(x, Directories)));
                OnPropertyChanged(nameof(OrderRemarksTypes));
                IsDataLoaded = true;
            }
        }

        /// <summary>
        /// Добавление типа замечания
        /// </summary>
        private void AddRemarkType()
        {
            // The row starts with a fresh entity, and CreateCopy makes the window edit a copy.
            // Apply commits the copy and points Source back at the original entity, so the object
            // added below is that original.
            var vm = new OrderRemarksTypeVM(new OrderRemarksType(), Directories);
            vm.CreateCopy();
            var window = new Wnd_OrderRemarkTypeEdit(vm);
            // Only a true dialog result adds the entity and the row; closing without Apply leaves
            // both lists unchanged.
            if (window.ShowDialog() ?? false)
            {
                SourceList.Add(vm.Source);
                OrderRemarksTypes.Add(vm);
                OnPropertyChanged(nameof(OrderRemarksTypes));
            }
        }

        /// <summary>
        /// Редактирование типа замечания
        /// </summary>
        private void EditRemarkType(OrderRemarksTypeVM orderRemarksTypeVM)
        {
            if (orderRemarksTypeVM == null)
            {
                return;
            }
            // The window edits a copy. Apply commits it into the entity held in SourceList, while
            // Close restores the original reference and drops the copy.
            orderRemarksTypeVM.CreateCopy();
            var window = new Wnd_OrderRemarkTypeEdit(orderRemarksTypeVM);
            window.ShowDialog();
        }

        #endregion  Команды
        #endregion  Методы run time

        #endregion Методы
    }
}
