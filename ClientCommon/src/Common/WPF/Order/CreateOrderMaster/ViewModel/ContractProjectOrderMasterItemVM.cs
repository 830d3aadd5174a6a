/*
 * Drives the contract-project step of the order wizard: it manages one contract-project document
 * attached to the order and the editable list of contract-project head attributes. The document is
 * looked up in OrderData.Documents by type id, and assigning it replaces whatever is attached.
 * Editing and previewing first start an intermediate save through _serviceData. A handler
 * subscribed to IsIntermediateSaved just before the save removes itself and then opens the
 * document selector or the report. The attribute rows are rebuilt from OrderData on StartEditing,
 * on RefreshData, after every intermediate save and when a template loads; the warranty checkbox
 * adds or removes rows in both the rows and OrderData.Order_HeadContractProject.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Native;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces;
using Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel.HeadAttribs;
using Velvotra.Common.WPF.Tools;
using DXMessages = Velvotra.Common.WPF.Tools.DXMessages;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Orders;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    public class ContractProjectOrderMasterItemVM : CreateOrderMasterItemVM
    {
        /// <summary>
        /// The same id is matched against OrderDocument.TypeId in the ContractProjectDocument
        /// getter and passed to SelectOrderDocument, so both lookups stay in step.
        /// </summary>
        public int ContractProjecttDocTypeId => 1; //Проект контракта

        private bool _contractProjectDocumentIsEnabled;

        /// <summary>
        /// FillOrderHeadContractProjectCollection clears and refills this instance in place, so
        /// grid bindings keep the same collection unless the setter replaces it.
        /// </summary>
        private ObservableCollection<HeadAttribVM> _orderHeadContractProjects = new ObservableCollection<HeadAttribVM>();

        public ContractProjectOrderMasterItemVM(FullOrderData fullOrderData, FullOrderDictionaries orderDictionaries, IMasterOrderService masterOrderService,
             IOrderDocumentService orderDocumentService, OrderMasterOpenMode mode) :
            base(fullOrderData, orderDictionaries, masterOrderService, orderDocumentService, mode)
        {
            Title = "Проект контракта";
            // nameof yields a name without spaces, so the split gives a one-node course;
            // StartEditing passes that first node to CalcEnabledByPropertyName.
            EditingCourse = new LinkedList<string>(nameof(ContractProjectDocument).Split(' '));

            ClearContractProjectDocumentCommand = new RelayCommand(x =>
            {
                ClearContractProjectDocument();
            });
            EditContractProjectDocumentCommand = new RelayCommand(x =>
            {
                SaveOrderAndEditDoc();
            });
            ViewContractProjectDocumentCommand = new RelayCommand(x =>
            {
                SaveOrderAndViewContractProjectDocument();
            });
            AttribBooleanCellTemplateCheckedCommand = new RelayCommand(AttribBooleanCellTemplateChecked);
            AttribComboCellTemplatePopupContentSelectionChangedCommand = new RelayCommand(AttribComboCellTemplatePopupContentSelectionChanged);
            // These subscriptions stay for the object's lifetime, so every template load and every
            // intermediate save, including those started by the document commands, rebuilds the
            // attribute rows.
            _serviceData.IsContractProjectTemplateLoaded += UpdateContractProjectTemplateAttribs;
            _serviceData.IsIntermediateSaved += FillOrderHeadContractProjectCollection;
            OnPropertyChanged(nameof(AllowEditTools));
            OnPropertyChanged(nameof(VisibilityTools));
        }
        public override void CreateOrderMasterItemVisibilityTools()
        {
            VisibilityTools = new ContractProjectOrderMasterItemVisibilityTools(this);
        }
        public override void CreateOrderMasterItemAllowEditTools()
        {
            AllowEditTools = new ContractProjectOrderMasterItemAllowEditTools(this);
        }
        public override void StartEditing()
        {
            FillViewModels();
            CalcEnabledByPropertyName(EditingCourse.First);
        }
        private void FillViewModels()
        {
            FillOrderHeadContractProjectCollection();
        }

        public OrderDocument ContractProjectDocument
        {
            // The list is searched on every read, deleted entries are skipped, and if several
            // documents have the type the first one wins.
            get => OrderData.Documents.FirstOrDefault(x => !x.IsDeleted && x.TypeId == ContractProjecttDocTypeId);
            set
            {
                // An existing document is always passed to DeleteDocument before a new one is
                // added. A null value also reaches DeleteDocument with the current document. The
                // getter returns the first non-deleted match, so a newly added document shows only
                // once the old one no longer matches.
                if (ContractProjectDocument != null || value == null)
                {
                    DeleteDocument(ContractProjectDocument);
                }
                if (value != null)
                {
                    OrderData.Documents.Add(value);
                }
                OnPropertyChanged(nameof(ContractProjectDocument));
                OnPropertyChanged(nameof(ContractProjectDocumentName));
                // Reports the change to the base class under the document's property name after
                // the binding notifications.
                ElementValueChanged(nameof(ContractProjectDocument), true);
            }
        }

        /// <summary>
        /// Gives bindings an empty string instead of null when no document is attached.
        /// </summary>
        public string ContractProjectDocumentName => ContractProjectDocument?.Name ?? string.Empty;

        public bool ContractProjectDocumentIsEnabled
        {
            get => _contractProjectDocumentIsEnabled;
            set
            {
                _contractProjectDocumentIsEnabled = value;
                OnPropertyChanged(nameof(ContractProjectDocumentIsEnabled));
            }
        }

        public ICommand ClearContractProjectDocumentCommand { get; }

        private void ClearContractProjectDocument()
        {
            // Without this check, clearing with no document attached would still run
            // DeleteDocument and raise the change notifications.
            if (ContractProjectDocument != null)
            {
                ContractProjectDocument = null;
            }
        }

        public ICommand EditContractProjectDocumentCommand { get; }

        private void SaveOrderAndEditDoc()
        {
            // Subscribing before the save lets the selector open only after the order is saved;
            // the handler unsubscribes itself first, so later saves from other steps do not reopen
            // it.
            _serviceData.IsIntermediateSaved += EditContractProjectDocument;
            _serviceData.IntermediateSaveFullOrderData(OrderData);
        }

        private void EditContractProjectDocument()
        {
            _serviceData.IsIntermediateSaved -= EditContractProjectDocument;
            // A null service or a null selection leaves the attached document unchanged; a
            // non-null result replaces it through the setter.
            var doc = OrderDocumentService?.SelectOrderDocument(ContractProjecttDocTypeId,
                "OrderDraftСontract", true, true);
            if (doc != null)
            {
                ContractProjectDocument = doc;
            }
        }

        public ICommand ViewContractProjectDocumentCommand { get; }

        public void SaveOrderAndViewContractProjectDocument()
        {
            _serviceData.IsIntermediateSaved += ViewContractProjectDocument;
            _serviceData.IntermediateSaveFullOrderData(OrderData);
        }

        public void ViewContractProjectDocument()
        {
            _serviceData.IsIntermediateSaved -= ViewContractProjectDocument;
            var report = ClientReport.List.GetReportByMappingCatalog("OrderDraftСontract");
            if (report != null)
            {
                // A parameter named Order_Id gets the order id; otherwise the first parameter
                // does, so the report must declare at least one parameter.
                if (report.Parameters.Contains("Order_Id"))
                {
                    report.Parameters["Order_Id"].Value = OrderData.OrderId;
                }
                else
                {
                    report.Parameters[0].Value = OrderData.OrderId;
                }


                // The form is modal and is disposed when the dialog closes.
                using (var form = new UniversalReportForm(report))
                {
                    form.ShowDialog();
                }
            }
            else
            {
                DXMessages.ErrorMessages.ShowDialog("Отчет не найден или у вас недостаточно прав для его выполнения.", "Предпросмотр");
            }
        }
        /// <summary>
        /// Builds a new list from the catalog on every read; it is also passed into each
        /// HeadAttribVM created here.
        /// </summary>
        public List<DocumentAttribEnums> AttribComboCellTemplateEnums => Catalogs.DocumentAttribEnums.ToList();
        public ICommand AttribComboCellTemplatePopupContentSelectionChangedCommand { get; }
        /// <summary>
        /// Keeps disabled values selected: any removed item whose IsEnabled is false is added back
        /// to the lookup's inner ListBox selection. For example, unticking a disabled value X puts
        /// X straight back into SelectedItems. The removed items must be DocumentAttribEnums for
        /// the cast to succeed.
        /// </summary>
        public void AttribComboCellTemplatePopupContentSelectionChanged(object e)
        {
            var eSelectEnable = e as SelectionChangedEventArgs;
            var l = (ListBox)LookUpEditHelper.GetVisualClient(eSelectEnable.Source as ComboBoxEdit).InnerEditor;

            if (eSelectEnable.RemovedItems != null && eSelectEnable.RemovedItems.Count > 0)
            {
                var remItems = eSelectEnable.RemovedItems.Cast<DocumentAttribEnums>().ToList().Where(a => a.IsEnabled == false);

                foreach (var item in remItems)
                    l.SelectedItems.Add(item);
            }

        }
        public ICommand AttribBooleanCellTemplateCheckedCommand { get; }
        /// <summary>
        /// Acts only on the HasWarrantyPeriod row. Ticking it brings WarrantyPeriod_Time rows into
        /// view, reusing existing order rows or creating one from the agency's attribute template.
        /// Unticking it removes every displayed WarrantyPeriod_Time row.
        /// </summary>
        public void AttribBooleanCellTemplateChecked(object e)
        {
            var eCheck = (e as System.Windows.RoutedEventArgs).Source as CheckEdit;

            // If the source is not a CheckEdit, eCheck is null, so cellData and haVM are null and
            // the method does nothing.
            var cellData = (GridCellData)eCheck?.DataContext;
            var haVM = (cellData?.RowData.Row as HeadAttribVM);

            if (haVM != null && haVM.FieldName == "HasWarrantyPeriod")
            {

                if (eCheck.IsChecked == true)
                {
                    if (OrderData.Order_HeadContractProject.Any(h => h.Document_Attrib_FieldName == "WarrantyPeriod_Time"))
                    {
                        var ohcppp = OrderData.Order_HeadContractProject.Where(h => h.Document_Attrib_FieldName == "WarrantyPeriod_Time");

                        foreach (var item in ohcppp)
                        {
                            // Comparing attribute ids skips order rows already on screen, so
                            // ticking twice does not add a duplicate.
                            var c = OrderHeadContractProjects.Any(x => x.AttribId == item.DocumentAttrib_Id);
                            if (!c)
                            {
                                // Marks the reused order row as Added before it is shown again.
                                item.RowState = DataRowState.Added;
                                OrderHeadContractProjects.Add(HeadAttribVM.CreateHeadAttribVM(item, AttribComboCellTemplateEnums, OrderData));
                            }
                        }
                    }
                    else
                    {
                        // The agency id comes from the order, then from the operator's selected
                        // agency, then falls back to -3. If the template has no
                        // WarrantyPeriod_Time attribute, nothing is added.
                        var attro = Catalogs.AttribTemplate(OrderData.AuthorizedAgencyId ?? GlobalOperatorInfo.SelectedAuthorizedAgency?.Id??-3)
                            .Attrib
                            .FirstOrDefault(h => h.FieldName == "WarrantyPeriod_Time");

                        if (attro != null)
                        {
                            // The same agency fallback is used here, and AddNewHead receives the
                            // order's head list, so the new row is created against OrderData as
                            // well as shown.
                            var headNew = UC_Uniform_Head.AddNewHead(OrderData.Order_HeadContractProject, OrderData.AuthorizedAgencyId ?? GlobalOperatorInfo.SelectedAuthorizedAgency?.Id ?? -3, attro.FieldName);
                            OrderHeadContractProjects.Add(HeadAttribVM.CreateHeadAttribVM(headNew, AttribComboCellTemplateEnums, OrderData));
                        }

                    }
                }
                else if (eCheck.IsChecked == false)
                {

                    // Matches are copied first because DeleteOrderHeadContractProjects removes
                    // items from the collection being filtered.
                    var h = OrderHeadContractProjects.Where(x => x.FieldName == "WarrantyPeriod_Time").ToList();

                    for (int i = 0; i < h.Count; i++)
                    {
                        this.DeleteOrderHeadContractProjects(h[i]);

                    }
                }
                OnPropertyChanged(nameof(OrderHeadContractProjects));
            }
        }

        void UpdateContractProjectTemplateAttribs()
        {
            // Each time the template-loaded event fires, a message box is shown before the rows
            // are rebuilt.
            DevExpress.Xpf.Core.DXMessageBox.Show("обратитесь в техподдержку");
            FillOrderHeadContractProjectCollection();
        }
        public ObservableCollection<HeadAttribVM> OrderHeadContractProjects
        {
            get { return _orderHeadContractProjects; }
            set
            {
                _orderHeadContractProjects = value;
                OnPropertyChanged(nameof(OrderHeadContractProjects));
            }
        }

        private void FillOrderHeadContractProjectCollection()
        {
            OrderHeadContractProjects.Clear();
            var headAttribVmCollection = HeadAttribVM.CreateHeadAttribVMCollection(OrderData,
                            OrderDictionaries, new ContractProjectHeadAttribVmFilter(VisibilityTools as ContractProjectOrderMasterItemVisibilityTools));
            foreach (var headAttribVM in headAttribVmCollection)
            {
                OrderHeadContractProjects.Add(headAttribVM);
            }
        }


        public override void RefreshData()
        {
            FillViewModels();
        }
        /// <summary>
        /// Removes the row from the display list first. Order rows with this attribute id that are
        /// in added state are then dropped from the order list. Only if none was dropped is the
        /// first matching row marked with Delete. For example, a warranty row created in this
        /// session disappears from the list, while a previously stored one is kept and marked
        /// deleted.
        /// </summary>
        public void DeleteOrderHeadContractProjects(HeadAttribVM headAttrib)
        {
            OrderHeadContractProjects.Remove(headAttrib);
            if (OrderData.Order_HeadContractProject.RemoveAll(p => p.DocumentAttrib_Id == headAttrib.AttribId && p.IsAddedState() == true) == 0)
            OrderData.Order_HeadContractProject.FirstOrDefault(p => p.DocumentAttrib_Id == headAttrib.AttribId)?.Delete();
        }
    }
}
