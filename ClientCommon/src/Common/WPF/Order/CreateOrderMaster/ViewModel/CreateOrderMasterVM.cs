/*
 * Runs a multi-step order wizard: it asks a master-order service to load data, builds a linked
 * list of section view models when loading completes, and moves between sections through a
 * navigator. Service events drive the shared IsDataLoaded flag, which enables or disables every
 * command, and they also close the owner window after a successful save. Sections report finished
 * editing and edited fields back. Edited fields raise LastElementIndex into ElementSequence, a
 * flat list built from all sections' editing courses. That position is stored on the order before
 * saving and, when an order is reopened for editing, used to re-enable sections up to the field
 * after the last edited one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Command;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Navigation;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    public class CreateOrderMasterVM : BaseViewModel
    {
        /// <summary>
        /// Both the service and the navigator are created here rather than injected; the
        /// constructor subscribes to the service's events before asking it to load.
        /// </summary>
        private readonly IMasterOrderService _serviceData = new MasterOrderService();

        private readonly INavigator _navigator = new Navigator();

        private FullOrderData _orderData = null;

        private ICommand _saveIgnoreErrorsCommand = null;

        /// <summary>
        /// Node order is the step order set in FillNavigationItems; the next and previous
        /// properties find the current view model's node in this list.
        /// </summary>
        private LinkedList<IMasterItem> _navigationItems = new LinkedList<IMasterItem>();

        private bool _isDataLoaded = false;

        public Window OwnerWindow { get; set; }

        public LinkedList<IMasterItem> NavigationItems
        {
            get { return _navigationItems; }
            set
            {
                _navigationItems = value;
                OnPropertyChanged("NavigationItems");
            }
        }

        public FullOrderData OrderData
        {
            get => _orderData;
            // The same instance is pushed to every item that is a CreateOrderMasterItemVM, and
            // other IMasterItem implementations are skipped. In InitData this runs before the list
            // is rebuilt, so new sections get the data through their constructors instead.
            set
            {
                _orderData = value;
                OnPropertyChanged("OrderData");

                // Синхронизация OrderData для всех элементов навигации
                foreach (var item in NavigationItems)
                {
                    if (item is CreateOrderMasterItemVM itemVM)
                    {
                        itemVM.OrderData = OrderData;
                    }
                }
            }
        }

        public FullOrderDictionaries OrderDictionaries { get; set; }

        public ObservableCollection<IMasterItem> navSource { get; set; }

        public List<ErrorMessage> CheckMessages { get; set; }

        public IMasterItem CurrentViewModel
        {
            get => _navigator.CurrentViewModel;
        }

        public IMasterItem NextMasterItem
        {
            // LinkedList.Find is a linear equality search; if the current view model is not in the
            // list, the node is null and so is the result.
            get => NavigationItems?.Find(CurrentViewModel)?.Next?.Value;
        }

        public IMasterItem PreviousMasterItem
        {
            get => NavigationItems?.Find(CurrentViewModel)?.Previous?.Value;
        }

        public bool NextMasterItemExist
        {
            get => NextMasterItem != null;
        }

        public bool PreviousMasterItemExist
        {
            get => PreviousMasterItem != null;
        }

        public bool CurrentViewModelFinished
        {
            get => CurrentViewModel?.IsFinished ?? false;
        }

        public bool AllowCreateCompetition
        {
            // Offered only on the last section and only when IsCentralizedPurchase compares equal
            // to false; a null OrderData makes the comparison false.
            get => !NextMasterItemExist && OrderData?.IsCentralizedPurchase == false;
        }

        public int SavedId { get; set; }

        public bool CompetitionCreated { get; set; }

        public bool IsDataLoaded
        {
            get => _isDataLoaded;
            set {
                _isDataLoaded = value;
                OnPropertyChanged("IsDataLoaded");
            }
        }

        public SequentialOrderMasterItemVM CurrenSequentialItem => CurrentViewModel as SequentialOrderMasterItemVM;

        public ICommand UpdateCurrentViewModelCommand { get; }

        public ICommand SaveOrderCommand { get; }

        public ICommand SaveAndCreateCompetitionCommand { get; }

        public ICommand SaveIgnoreErrorsCommand
        {
            // Created lazily on first read. Unlike SaveOrderCommand, it checks neither whether the
            // current step is finished nor the service's error messages, only IsDataLoaded.
            get
            {
                if (_saveIgnoreErrorsCommand == null)
                {
                    _saveIgnoreErrorsCommand = new RelayCommand(OnSaveIgnoreErrorsCommandExecuted, CanSaveIgnoreErrorsCommandExecute);
                }

                return _saveIgnoreErrorsCommand;
            }
        }

        private bool CanSaveIgnoreErrorsCommandExecute(object arg)
        {
            return IsDataLoaded;
        }

        private void OnSaveIgnoreErrorsCommandExecuted(object obj)
        {
            SaveFullOrderData();
        }

        public ICommand IntermediateOrderCommand { get; }

        public ICommand ClosingCommand { get; }

        /// <summary>
        /// последовательность перехода из одного элемента в другой, с учетом производных полей
        /// </summary>
        public OrderMasterHighlightingSequence HighlightingSequence { get; set; }

        /// <summary>
        /// Тип открытия (создание, редактирование, ...) заявки
        /// </summary>
        protected OrderMasterOpenMode OpenMode { get; set; }

        /// <summary>
        /// Последнее введенное поле
        /// </summary>
        protected string LastElement
        {
            // Returns an empty string when nothing has been edited yet (the index is -1 after
            // IndexOf finds no match) or when ElementSequence is null.
            get => LastElementIndex >= 0 && ElementSequence?.Length >= LastElementIndex ?
                    ElementSequence[LastElementIndex] : "";
        }

        /// <summary>
        /// Поле для ввода следующее за последним редактируемим
        /// </summary>
        protected string NextElementAfterLastEditable
        {
            // Example with five fields: index 2 gives the field at index 3, index 4 gives the last
            // field because 5 >= 5, and index -1 gives an empty string.
            get
            {
                if (LastElementIndex < 0)
                    return "";

                if (LastElementIndex + 1 >= ElementSequence?.Length)
                    return ElementSequence[ElementSequence.Length - 1];

                return ElementSequence?.Length >= LastElementIndex + 2 ? ElementSequence[LastElementIndex + 1] : "";
            }
        }

        /// <summary>
        /// Индекс последнего введенного параметра
        /// </summary>
        protected int LastElementIndex { get; set; }

        /// <summary>
        /// Полная последовательность ввода параметров
        /// </summary>
        protected string[] ElementSequence { get; set; }

        protected IOrderDocumentService OrderDocumentService { get; set; }

        /// <summary>
        /// In Create mode id is a plan position id and in Edit mode it is a saved order id; any
        /// other mode sets neither. AutoChange starts true only for Edit, so the navigator advances
        /// while sections are re-enabled, and SetEnables turns it off afterwards.
        /// </summary>
        public CreateOrderMasterVM(int id, OrderMasterOpenMode mode = OrderMasterOpenMode.Create)
        {
            OpenMode = mode;
            _navigator.AutoChange = OpenMode == OrderMasterOpenMode.Edit;
            navSource = new ObservableCollection<IMasterItem>();
            CheckMessages = new List<ErrorMessage>();

            if (OpenMode == OrderMasterOpenMode.Create)
            {
                _serviceData.PlanPosId = id;
            }
            else if (OpenMode == OrderMasterOpenMode.Edit)
            {
                _serviceData.SavedId = id;
            }

            _serviceData.IsLoaded += InitData;
            _serviceData.IsSaved += AfterSave;
            _serviceData.IsIntermediateSaved += RefreshOrderData;
            _serviceData.InProcess += SetInProcess;
            _serviceData.ErrorMessagesChanged += ErrorMessagesChanged;
            _serviceData.BeforeSave += BeforeSave;
            _serviceData.PositionsFromExcelLoaded += AfterLoad;
            // The highlighting sequence has to exist before sections are built, because
            // FillNavigationItems hands it to every section that implements IHighlighter.
            FillHighlightingSequence();
            _serviceData.LoadData();

            UpdateCurrentViewModelCommand = new UpdateCurrentCreateOrderItemVMCommand(_navigator);
            SaveOrderCommand = new RelayCommand(x =>
            {
                SaveFullOrderData();
            }, CanExecuteSaveFullOrderData);
            SaveAndCreateCompetitionCommand = new RelayCommand(x =>
            {
                SaveAndCreateCompetition();
            }, CanExecuteSaveFullOrderData);
            IntermediateOrderCommand = new RelayCommand(x =>
            {
                IntermediateSaveFullOrderData();
            }, y => IsDataLoaded);

            ClosingCommand = new RelayCommand(x =>
            {
                BeforeClose(x as CancelEventArgs);
            });

            // Navigator changes are turned into property notifications and a command re-query
            // through RefreshNavigation.
            _navigator.StateChanged += Navigator_StateChanged;
        }

        private bool CanExecuteSaveFullOrderData(object arg)
        {
            // Only messages of type Error block saving; messages of other types do not.
            return CurrentViewModelFinished && _serviceData.ErrorMessages.All(x => x.Type != MessageType.Error);
        }

        private void FillHighlightingSequence()
        {
            // The XML is expected to hold a root with "element" children, each containing "source"
            // and "derived". An absent or empty parameter makes Parse throw, and so do a missing
            // child element or a duplicate source key in ToDictionary; in every such case the
            // catch installs an empty sequence.
            try
            {
                string xml =  Parameters.Instance.Contains("OrderMasterHighlightingSequence") 
                    ? Parameters.Instance.GetValue("OrderMasterHighlightingSequence") : string.Empty;
                XDocument document = XDocument.Parse(xml);
                if (!string.IsNullOrWhiteSpace(xml))
                {
                    Dictionary<string, string> sequence = document.Root
                        .Elements("element")
                        .Select(x => new KeyValuePair<string, string>(x.Element("source").Value, x.Element("derived").Value))
                        .ToDictionary(x => x.Key, x => x.Value);

                    HighlightingSequence = new OrderMasterHighlightingSequence(sequence);
                }
            }
            catch
            {
                HighlightingSequence = new OrderMasterHighlightingSequence(new Dictionary<string, string>());
            }
        }

        /// <summary>
        /// Order matters here: OrderData and the dictionaries must be set before the document
        /// service and the sections are created, because section constructors receive them.
        /// LastElementIndex can only be computed after FillNavigationItems builds ElementSequence.
        /// </summary>
        private void InitData()
        {
            OrderData = _serviceData.FullOrderData;
            OrderDictionaries = _serviceData.FullOrderDictionaries;
            InitOrderDocumentService();
            NavigationItems = new LinkedList<IMasterItem>();
            FillNavigationItems();
            // navSource is a separate snapshot of the list, rebuilt and announced so the bound
            // view picks up the new items.
            navSource = new ObservableCollection<IMasterItem>(NavigationItems);
            OnPropertyChanged("navSource");
            UpdateCurrentViewModelCommand.Execute(NavigationItems.First?.Value);
            RefreshNavigation();
            // Gives -1 when the stored last-edited name is absent from the sequence, which makes
            // SetEnables do nothing.
            LastElementIndex = Array.IndexOf(ElementSequence, OrderData.LastEditedPropertyName);
            SetEnables();
            OnPropertyChanged("NavigationItems");
            // Set last so commands stay disabled until every section and index is ready.
            IsDataLoaded = true;
        }

        /// <summary>
        /// Инициализация сервиса для работы с документами
        /// </summary>
        private void InitOrderDocumentService()
        {
            OrderDocumentService = new OrderDocumentService(OrderData.OrderId, OrderDictionaries.DocumentTypes);
        }

        private void SetEnables()
        {
            // Only reopened orders restore progress. AutoChange is switched off afterwards so that
            // later finished events activate the next section without jumping to it.
            if (OpenMode == OrderMasterOpenMode.Edit)
            {
                SetEnabled(NavigationItems.First, NextElementAfterLastEditable);
                _navigator.AutoChange = false;
            }
        }

        /// <summary>
        /// Делает доступным все элементы, вплоть до указанного
        /// </summary>
        /// <param name="node">Текущая нода</param>
        /// <param name="stopPropName">Элемент, вплоть до которого, нужно установить доступным</param>
        private void SetEnabled(LinkedListNode<IMasterItem> node, string stopPropName)
        {
            // Walks forward from the given node. Each section enables its fields up to
            // stopPropName, and the walk continues only while sections report themselves fully
            // filled. The first section that does not stops the walk and turns off auto-advance.
            if (String.IsNullOrWhiteSpace(stopPropName) || node == null)
                return;

            if (SetEnabled(node.Value, stopPropName)) 
                SetEnabled(node.Next, stopPropName);
            else 
                _navigator.AutoChange = false;

            // This check runs once for each visited node as the recursion unwinds, replaying
            // LastElement on the current sequential section when that section's course contains
            // it.
            if (CurrenSequentialItem.EditingCourse.Contains(LastElement))
                CurrenSequentialItem.ElementValueChanged(LastElement, false);
        }

        /// <summary>
        /// Делает доступными все элементы вплоть до заданного
        /// </summary>
        /// <param name="itemVM">Элемент для перехода</param>
        /// <param name="stopPropName">Элемент вплоть до которого нужно установить доступным</param>
        /// <returns>Если true, то весь текуший раздел заполнен</returns>
        private bool SetEnabled(IMasterItem itemVM, string stopPropName)
        {
            // Returns true when the section reports that it is completely filled before reaching
            // stopPropName, which lets the node walk move on.
            return itemVM.SetEnabledBeforeProperty(stopPropName);
        }

        /// <summary>
        /// Handles the service's intermediate-save event. Assigning OrderData syncs the sections,
        /// the document service is pointed at the possibly changed OrderId, and each section
        /// reloads. IsDataLoaded is restored even when no intermediate data arrived, re-enabling
        /// the commands that the intermediate save disabled.
        /// </summary>
        private void RefreshOrderData()
        {
            if (_serviceData.IntermediateOrderData != null)
            {
                OrderData = _serviceData.IntermediateOrderData;
                OrderDocumentService.RefreshOrderId(OrderData.OrderId);
                foreach (var item in NavigationItems)
                {
                    item.RefreshData();
                }
            }

            IsDataLoaded = true;
        }

        private void FillNavigationItems()
        {
            // The order of these calls fixes both the wizard's step order and the field order in
            // ElementSequence.
            AddNavigationItem(typeof(TRUOrderMasterItemVM));
            AddNavigationItem(typeof(FinancingOrderMasterItemVM));
            AddNavigationItem(typeof(SubstantiationOrderMasterItemVM));
            AddNavigationItem(typeof(PurchaseOrderMasterItemVM));
            AddNavigationItem(typeof(ContractServiceOrderMasterItemVM));
            AddNavigationItem(typeof(ContractProjectOrderMasterItemVM));
            AddNavigationItem(typeof(ApprovalOrderMasterItemVM));
            AddNavigationItem(typeof(DocumentsOrderMasterItemVM));
            AddNavigationItem(typeof(ErrorMessagesOrderMasterItemVM));

            foreach (var item in NavigationItems)
            {
                item.StateChanged += FinishedEditing;
                item.ElementChanged += ElementChanged;
                if (item is IHighlighter highlighter)
                    highlighter.HighlightingSequence = HighlightingSequence;
            }

            // Flattens each section's EditingCourse in step order; indexes into this array are
            // what LastElementIndex and LastEditedPropertyName refer to.
            ElementSequence = NavigationItems.SelectMany(x => x.EditingCourse).ToArray();
        }

        private void AddNavigationItem(Type type)
        {
            IMasterItem itemVM = GetNavigationItem(type);
            // On an empty list AddFirst and AddLast have the same effect.
            if (NavigationItems.Count == 0)
            {
                NavigationItems.AddFirst(itemVM);
            }
            else
            {
                NavigationItems.AddLast(itemVM);
            }
        }

        private IMasterItem GetNavigationItem(Type type)
        {
            // Sections are built by reflection, so each listed type needs a constructor taking
            // data, dictionaries, service, document service and open mode, or Activator throws;
            // types outside CreateOrderMasterItemVM yield null.
            if (type.IsSubclassOf(typeof(CreateOrderMasterItemVM)))
            {
                return (IMasterItem)Activator.CreateInstance(type, OrderData, OrderDictionaries, _serviceData, OrderDocumentService, OpenMode);
            }

            return null;
        }

        private void Navigator_StateChanged()
        {
            RefreshNavigation();
        }

        private void RefreshNavigation()
        {
            // These properties are computed from the navigator and have no setters to raise change
            // notifications, so they are all announced here.
            OnPropertyChanged("CurrentViewModel");
            OnPropertyChanged("CurrentViewModelFinished");
            OnPropertyChanged("NextMasterItem");
            OnPropertyChanged("NextMasterItemExist");
            OnPropertyChanged("PreviousMasterItem");
            OnPropertyChanged("PreviousMasterItemExist");
            OnPropertyChanged("AllowCreateCompetition");
            // Makes WPF re-query CanExecute, because the save commands depend on the current
            // step's state.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Если редактирование текущего элемента окончено (выполняется условие выполнения),
        /// переходит к следующему
        /// </summary>
        /// <param name="title">Заголовок пункта, выполнившего условие</param>
        private void FinishedEditing(string title)
        {
            // Events from sections other than the current one are ignored by comparing titles.
            if (title == CurrentViewModel.Title)
            {
                if (NextMasterItemExist)
                {
                    NextMasterItem.IsActive = true;
                    if (_navigator.AutoChange) UpdateCurrentViewModelCommand.Execute(NextMasterItem);
                }

                // The final section is marked finished only when the furthest edited field is at
                // or past the end; with 12 fields, index 11 gives 12 >= 12.
                if (!NextMasterItemExist && LastElementIndex + 1 >= ElementSequence?.Length && !CurrentViewModel.IsFinished)
                {
                    CurrentViewModel.IsFinished = true;
                }

                RefreshNavigation();
            }
        }

        /// <summary>
        /// Обновление последнего измененного элемента
        /// </summary>
        /// <param name="title">Поле, которое обновилось</param>
        private void ElementChanged(string title)
        {
            // The index only grows: editing an earlier field keeps the furthest position, and an
            // unknown title yields -1, which never passes the check.
            int currentIndex = Array.IndexOf(ElementSequence, title);
            if (currentIndex > LastElementIndex)
            {
                LastElementIndex = currentIndex;
            }
        }

        private void SaveAndCreateCompetition()
        {
            // A competition is requested only if the service holds a positive saved id once
            // SaveFullOrderData returns.
            SaveFullOrderData();

            if (_serviceData.SavedId.HasValue)
            {
                if (_serviceData.SavedId.Value > 0)
                {
                    CompetitionCreated = _serviceData.CreateCompetition(_serviceData.SavedId.Value);
                }
            }
        }

        private void SaveFullOrderData()
        {
            // Commands stay disabled until a service event such as IsSaved sets the flag back.
            IsDataLoaded = false;
            // BeforeSave records the furthest edited field on the order, so an edit session can
            // resume from it.
            BeforeSave();
            SetNewStatus();
            Save();
        }

        private void Save()
        {
            _serviceData.SaveFullOrderData(OrderData);
        }

        private void SetNewStatus()
        {
            // Every save, including saves of reopened orders, resets the status to "NEW".
            if (OrderData.OrderStatus != "NEW")
            {
                OrderData.OrderStatus = "NEW";
            }
        }

        private void AfterSave()
        {
            // The dialog closes with a true result only when the save produced a positive id and
            // an owner window was set; a null id compares as false. SavedId lets the caller read
            // the new id.
            if (_serviceData.SavedId > 0 && OwnerWindow != null)
            {
                SavedId = (int)_serviceData.SavedId;
                OwnerWindow.DialogResult = true;
                OwnerWindow.Close();
            }

            IsDataLoaded = true;
        }

        /// <summary>
        /// Handles the service's InProcess event by disabling the commands while the service is
        /// busy.
        /// </summary>
        private void SetInProcess()
        {
            IsDataLoaded = false;
        }

        private void IntermediateSaveFullOrderData()
        {
            IsDataLoaded = false;
            _serviceData.IntermediateSaveFullOrderData(OrderData);
        }

        /// <summary>
        /// Cancel is never set, so closing proceeds; the handler only disables commands.
        /// </summary>
        private void BeforeClose(CancelEventArgs args)
        {
            IsDataLoaded = false;
        }

        /// <summary>
        /// Called directly during a save and also subscribed to the service's BeforeSave event.
        /// </summary>
        private void BeforeSave()
        {
            OrderData.LastEditedPropertyName = LastElement;
        }

        /// <summary>
        /// Handles the service's event for positions loaded from Excel by re-enabling the commands.
        /// </summary>
        private void AfterLoad()
        {
            IsDataLoaded = true;
        }

        /// <summary>
        /// Обновление сообщений об ошибках
        /// </summary>
        private void ErrorMessagesChanged()
        {
            // The same items are wrapped in a new collection and announced, so bound views redraw
            // and show updated error messages.
            navSource = new ObservableCollection<IMasterItem>(NavigationItems);
            OnPropertyChanged("navSource");
            OnPropertyChanged("NavigationItems");
        }
    }
}
