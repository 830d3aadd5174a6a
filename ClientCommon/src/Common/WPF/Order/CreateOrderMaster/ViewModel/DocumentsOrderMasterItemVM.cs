/*
 * Shows and edits the documents attached to an order as one step of the order master.
 * FillViewModel wraps each document in OrderData.Documents that is not marked deleted as an
 * OrderDocumentVm in the bound OrderDocuments list. The add and delete commands change
 * OrderData.Documents and OrderDocuments together, then call ElementValueChanged so the master
 * learns that the "OrderDocuments" step changed. Their CanExecute checks require
 * OrderDocumentsIsEnabled. The load command, RefreshData and StartEditing all rebuild the list
 * from the order data.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Orders;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// документы
    /// </summary>
    public class DocumentsOrderMasterItemVM : CreateOrderMasterItemVM
    {
        #region Construction
        /// <summary>
        /// Documents attached to the order, edited as a single step, "OrderDocuments".
        /// </summary>
        public DocumentsOrderMasterItemVM(FullOrderData orderData, FullOrderDictionaries orderDictionaries,
            IMasterOrderService masterOrderService, IOrderDocumentService orderDocumentService, OrderMasterOpenMode mode)
            : base(orderData, orderDictionaries, masterOrderService, orderDocumentService, mode)
        {
            // The base class also receives this service, and it is kept here for the add, delete
            // and view commands.
            OrderDocumentService = orderDocumentService;
            Title = "Документы";
            // Splitting on spaces yields a one-node list, so EditingCourse.First is this single
            // step.
            string strEditingCourse = "OrderDocuments";
            EditingCourse = new LinkedList<string>(strEditingCourse.Split(' '));

            OnPropertyChanged(nameof(AllowEditTools));
            OnPropertyChanged(nameof(VisibilityTools));
            // The list is filled here so that it reflects the order before any load command or
            // editing starts.
            FillViewModel();
        }

        #endregion

        #region Properties
        public IOrderDocumentService OrderDocumentService { get; }

        /// <summary>
        /// This list is kept in step with OrderData.Documents by the add and delete commands, but
        /// it never holds documents marked deleted.
        /// </summary>
        public ObservableCollection<OrderDocumentVm> OrderDocuments { get; set; } = new ObservableCollection<OrderDocumentVm>();

        #endregion

        #region Fields
        private bool _orderDocumentsIsEnabled;
        private OrderDocumentVm _selectedOrderDocument;

        #endregion

        #region Properties


        /// <summary>
        /// This property is constant and always returns true.
        /// </summary>
        public bool OrderDocumentsIsDefault => true;

        public bool OrderDocumentsIsEnabled
        {
            get => _orderDocumentsIsEnabled;
            set
            {
                _orderDocumentsIsEnabled = value;
                OnPropertyChanged(nameof(OrderDocumentsIsEnabled));
            }
        }

        /// <summary>
        /// Ignored while the page is not selected, so the selection cannot change on an inactive
        /// page.
        /// </summary>
        public OrderDocumentVm SelectedOrderDocument
        {
            get => _selectedOrderDocument;
            set
            {
                if (!IsSelected)
                {
                    return;
                }

                _selectedOrderDocument = value;
                OnPropertyChanged(nameof(SelectedOrderDocument));
            }
        }
        #endregion

        #region Commands

        // LoadCommand
        private ICommand _loadCommand;
        /// <summary>
        /// The command is created on the first read and then reused.
        /// </summary>
        public ICommand LoadCommand => _loadCommand ?? (_loadCommand = new RelayCommand(OnLoadCommandExecuted, CanLoadCommandExecute));

        private bool CanLoadCommandExecute(Object arg) => true;

        private void OnLoadCommandExecuted(Object obj)
        {
            FillViewModel();
        }

        // AddDocumentCommand
        private ICommand _AddDocumentCommand;
        public ICommand AddDocumentCommand => _AddDocumentCommand ?? (_AddDocumentCommand = new RelayCommand(OnAddDocumentCommandExecuted, CanAddDocumentCommandExecute));

        /// <summary>
        /// The add command is available only while OrderDocumentsIsEnabled is true.
        /// </summary>
        private bool CanAddDocumentCommandExecute(Object arg) => OrderDocumentsIsEnabled;

        /// <summary>
        /// A null result means the selection was cancelled, and nothing changes.
        /// </summary>
        private void OnAddDocumentCommandExecuted(Object obj)
        {
            OrderDocument document = OrderDocumentService.SelectOrderDocument(null, "", true, true);
            if (document == null)
                return;
            // The document goes into the order data, which is what the master works with, and into
            // the bound list, so that it shows at once.
            this.OrderData.Documents.Add(document);
            this.OrderDocuments.Add(new OrderDocumentVm(document));
            ElementValueChanged("OrderDocuments", true);
        }

        // DeleteDocumentCommand
        private ICommand _DeleteDocumentCommand;
        public ICommand DeleteDocumentCommand => _DeleteDocumentCommand ?? (_DeleteDocumentCommand = new RelayCommand(OnDeleteDocumentCommandExecuted, CanDeleteDocumentCommandExecute));

        /// <summary>
        /// The delete command needs both OrderDocumentsIsEnabled and a selection.
        /// </summary>
        private bool CanDeleteDocumentCommandExecute(Object arg) => OrderDocumentsIsEnabled && SelectedOrderDocument != null;

        /// <summary>
        /// Documents not yet saved are removed outright. Saved documents remain but are marked
        /// deleted. The removal must run first, so that FirstOrDefault finds only a saved document.
        /// </summary>
        private void OnDeleteDocumentCommandExecuted(Object obj)
        {
            // For example, if the selected document has id 5 and is new, RemoveAll drops it and
            // FirstOrDefault finds nothing to mark. If id 5 is already saved, RemoveAll drops
            // nothing and Delete marks it.
            OrderData.Documents.RemoveAll(x => x.IsNew && x.Id == SelectedOrderDocument.Id);
            OrderData.Documents.FirstOrDefault(x => x.Id == SelectedOrderDocument.Id)?.Delete();
            // The wrapper leaves the view in both cases, and the IsDeleted filter in FillViewModel
            // keeps a marked document out of later rebuilds.
            OrderDocuments.Remove(SelectedOrderDocument);
            ElementValueChanged("OrderDocuments", true);
        }

        // ViewDocumentCommand
        private ICommand _ViewDocumentCommand;
        public ICommand ViewDocumentCommand
        {
            get
            {
                if (_ViewDocumentCommand == null)
                {
                    _ViewDocumentCommand =
                        new RelayCommand(OnViewDocumentCommandExecuted, CanViewDocumentCommandExecute);
                }

                return _ViewDocumentCommand;
            }
        }

        /// <summary>
        /// Viewing needs only a selection, not OrderDocumentsIsEnabled, so documents can be opened
        /// even while add and delete are off.
        /// </summary>
        private bool CanViewDocumentCommandExecute(Object arg) => SelectedOrderDocument != null;

        private void OnViewDocumentCommandExecuted(Object obj)
        {
            // The service receives the underlying OrderDocument, not the wrapper.
            OrderDocumentService.ViewDocument(SelectedOrderDocument.SourceDocument);
        }
        #endregion

        #region Methods
        public override void CreateOrderMasterItemAllowEditTools()
        {
            AllowEditTools = new DocumentsOrderMasterItemAllowEditTools(this);
        }

        public override void CreateOrderMasterItemVisibilityTools()
        {
            VisibilityTools = new DocumentsOrderMasterItemVisibilityTools(this);
        }

        /// <summary>
        /// Rebuilds the list from the order data and skips documents marked deleted.
        /// </summary>
        private void FillViewModel()
        {
            // Clearing first stops repeated calls from the load command, RefreshData and
            // StartEditing from duplicating entries. Because new wrappers are built each time, the
            // old SelectedOrderDocument is no longer in the list.
            this.OrderDocuments.Clear();
            foreach (OrderDocument doc in this.OrderData.Documents.Where(x => !x.IsDeleted))
            {
                this.OrderDocuments.Add(new OrderDocumentVm(doc));
            }
        }

        public override void RefreshData()
        {
            FillViewModel();
        }

        /// <summary>
        /// Reloads the documents and then enables the only step.
        /// </summary>
        public override void StartEditing()
        {
            FillViewModel();
            // The list is reloaded before the step is enabled, so editing starts from the current
            // order data.
            CalcEnabledByPropertyName(EditingCourse.First);
        }
        #endregion
    }
}
