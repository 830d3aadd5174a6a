/*
 * Runs the order checks and shows the messages they return as the last wizard step. StartEditing
 * resets the loaded and finished flags, subscribes CheckOrder to IsIntermediateSaved, records this
 * step as the last edited property and starts the save. CheckOrder removes itself, runs the
 * checker on a background task and then, on the UI context, fills the messages, sets IsDataLoaded
 * and calls the base StartEditing. A faulted check leaves the list as it was and IsDataLoaded
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System.Collections.ObjectModel;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    public class ErrorMessagesOrderMasterItemVM : CreateOrderMasterItemVM
    {
        /// <summary>
        /// Built from _serviceData in the main constructor.
        /// </summary>
        private readonly IOrderMasterErrorMessagesService _checker;
        private bool _errorMessagesIsEnabled;
        private MessageVM _selectedErrorMessage;

        /// <summary>
        /// Refilled by Clear and Add, so bindings keep this instance.
        /// </summary>
        public ObservableCollection<MessageVM> ErrorMessages { get; set; } =
            new ObservableCollection<MessageVM>();



        public ErrorMessagesOrderMasterItemVM(FullOrderData orderData, FullOrderDictionaries orderDictionaries,
            IMasterOrderService masterOrderService, IOrderDocumentService orderDocumentService, OrderMasterOpenMode mode) :base(orderData, orderDictionaries, masterOrderService, orderDocumentService, mode)
        {
            Title = "Проверки";
            // The course has one node, the name of the messages list.
            EditingCourse = new LinkedList<string>(nameof(ErrorMessages).Split(' '));
            _checker = new OrderMasterErrorMessagesService(_serviceData);
            OnPropertyChanged(nameof(AllowEditTools));
            OnPropertyChanged(nameof(VisibilityTools));
        }
       

        /// <summary>
        /// Builds the base with empty order data, new dictionaries, a new MasterOrderService and
        /// Create mode; it sets no title, course or checker.
        /// </summary>
        public ErrorMessagesOrderMasterItemVM(IOrderDocumentService orderDocumentService) : 
            base(new FullOrderData(), new FullOrderDictionaries(), new MasterOrderService(), orderDocumentService, OrderMasterOpenMode.Create)
        {
        }

        /// <summary>
        /// True for an empty list and for a list that holds only non-error message types.
        /// </summary>
        public bool ErrorMessagesIsDefault => ErrorMessages.All(x => x.Type != MessageType.Error);

        public bool ErrorMessagesIsEnabled
        {
            get => _errorMessagesIsEnabled;
            set
            {
                _errorMessagesIsEnabled = value;
                OnPropertyChanged(nameof(ErrorMessagesIsEnabled));
            }
        }

        public MessageVM SelectedErrorMessage
        {
            get => _selectedErrorMessage;
            set
            {
                _selectedErrorMessage = value;
                OnPropertyChanged(nameof(SelectedErrorMessage));
            }
        }

        private ICommand _loadCommand { get; set; }
        public ICommand LoadCommand
        {
            get
            {
                if (_loadCommand == null)
                {
                    // Created on first read and reused afterwards; CanExecute always returns true.
                    _loadCommand = new RelayCommand(param => OnLoadCommandExecuted(param), param => CanLoadCommandExecute(param));
                }
                return _loadCommand;
            }
        }
        private bool CanLoadCommandExecute(object arg)
        {
            return true;
        }

        private void OnLoadCommandExecuted(object obj)
        {

        }
        private bool isDataLoaded { get; set; }

        public bool IsDataLoaded
        {
            get => isDataLoaded;
            set
            {
                isDataLoaded = value;
                OnPropertyChanged(nameof(IsDataLoaded));
            }
        }

        public override void CreateOrderMasterItemAllowEditTools()
        {
            AllowEditTools = new ErrorMessagesOrderMasterItemAllowEditTools(this);
        }

        public override void CreateOrderMasterItemVisibilityTools()
        {
            VisibilityTools = new ErrorMessagesOrderMasterItemVisibilityTools(this);
        }

        public override void StartEditing()
        {
            IsDataLoaded = false;
            // Resetting both flags keeps the page in an unloaded, unfinished state until the check
            // completes.
            IsFinished = false;
            _serviceData.IsIntermediateSaved += CheckOrder;
            OrderData.LastEditedPropertyName = nameof(ErrorMessages);
            _serviceData.IntermediateSaveFullOrderData(OrderData);
        }


        public void CheckOrder()
        {
            _serviceData.IsIntermediateSaved -= CheckOrder;
            // OrderData is passed as task state, and the continuation runs on the captured
            // synchronization context so the collection is updated on the UI thread.
            // FromCurrentSynchronizationContext throws when no context exists, so this must run on
            // the UI thread.
            Task.Factory.StartNew(x => _checker.GetOrderCheckMessages(x as FullOrderData), OrderData).ContinueWith((x) =>
            {
                if (x.IsFaulted)
                {
                    // On failure no messages are filled, IsDataLoaded stays false and the base
                    // StartEditing is not called.
                    return;
                }
                FillErrorMessageVMs(x.Result);
                IsDataLoaded = true;
                // Base editing starts only after the messages are in place.
                base.StartEditing();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        void FillViewModel()
        {
            FillErrorMessages();
        }

        private void FillErrorMessages()
        {
            Task.Factory.StartNew((x) =>
            {
                var t = _checker.GetOrderCheckMessages(x as FullOrderData);
                // A null result from the checker becomes an empty sequence, so the list is cleared
                // rather than left stale.
                return t ?? Enumerable.Empty<ErrorMessage>();

            }, OrderData).ContinueWith((x) => { FillErrorMessageVMs(x.Result); },
                TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void FillErrorMessageVMs(IEnumerable<ErrorMessage> messages)
        {
            ErrorMessages.Clear();
            foreach (var errorMessage in messages)
            {
                ErrorMessages.Add(new MessageVM(errorMessage));
            }
            // Raises PageErrorType so the page's error state is reread from the new messages.
            OnPropertyChanged(nameof(PageErrorType));
        }
    }
}
