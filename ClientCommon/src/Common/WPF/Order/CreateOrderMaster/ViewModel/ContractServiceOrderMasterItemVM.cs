/*
 * Drives the contract service page of the order master: choosing the customer's contact person and
 * contract service, and keeping the list of commission members. Selections are written straight
 * back into OrderData as ids and reported through ElementValueChanged. Adding, editing and
 * deleting members go through IContractServiceDialog or OrderData and update the bound
 * ComissionMembers collection. FillViewModel pulls the current state out of OrderData and the
 * dictionaries, and runs in the constructor and on LoadCommand, while ComissionMembersIsEnabled
 * gates the member commands.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    public class ContractServiceOrderMasterItemVM : CreateOrderMasterItemVM
    {
        #region Construction
        public ContractServiceOrderMasterItemVM(FullOrderData orderData, FullOrderDictionaries orderDictionaries,
            IMasterOrderService masterOrderService, IOrderDocumentService orderDocumentService, OrderMasterOpenMode mode)
            : base(orderData, orderDictionaries, masterOrderService, orderDocumentService, mode)
        {
            Title = "Контрактная служба";
            // The three course names match the tool flags, and the first two are also the element
            // names the selection setters report.
            string strEditingCourse = "ContactPerson ContractService ComissionMembers";
            EditingCourse = new LinkedList<string>(strEditingCourse.Split(' '));

            ContractServiceDialog = new ContractServiceDialog();

            OnPropertyChanged(nameof(AllowEditTools));
            OnPropertyChanged(nameof(VisibilityTools));

            FillViewModel();
        }


        /// <summary>
        /// Builds the page over empty order data and dictionaries in Create mode, and leaves Title,
        /// EditingCourse and ContractServiceDialog unset.
        /// </summary>
        public ContractServiceOrderMasterItemVM(IOrderDocumentService orderDocumentService)
            : base(new FullOrderData(), new FullOrderDictionaries(), new MasterOrderService(), orderDocumentService, OrderMasterOpenMode.Create)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Wrappers for the order's non-deleted members, rebuilt by FillComissionMembers; the edit
        /// and delete commands act on its items.
        /// </summary>
        public ObservableCollection<ComissionMemberVM> ComissionMembers { get; set; } = new ObservableCollection<ComissionMemberVM>();
        public IContractServiceDialog ContractServiceDialog { get; }

        /// <summary>
        /// Each of these lists is read from OrderDictionaries on every access.
        /// </summary>
        public List<ContactPerson> CustomerContactPersons => OrderDictionaries.CustomerContactPersons;

        public List<ContractServiceUser> ContractService => OrderDictionaries.ContractService;

        public List<MyItems> CompetitiveCommissionPosts => OrderDictionaries.CompetitiveCommissionPosts;
        #endregion

        #region Fields
        private bool _contactPersonIsEnabled;
        private bool _contractServiceIsEnabled;
        private bool _comissionMembersIsEnabled;
        private ContactPerson _selectedContactPerson;
        private ContractServiceUser _selectedContractService;
        private ComissionMemberVM _selectedComissionMember;
        #endregion

        #region Properties

        public bool ContactPersonIsEnabled
        {
            get => _contactPersonIsEnabled;
            set
            {
                _contactPersonIsEnabled = value;
                OnPropertyChanged(nameof(ContactPersonIsEnabled));
            }
        }

        public bool ContractServiceIsEnabled
        {
            get => _contractServiceIsEnabled;
            set
            {
                _contractServiceIsEnabled = value;
                OnPropertyChanged(nameof(ContractServiceIsEnabled));
            }
        }

        public bool ComissionMembersIsDefault => true;

        public bool ComissionMembersIsEnabled
        {
            get => _comissionMembersIsEnabled;
            set
            {
                _comissionMembersIsEnabled = value;
                OnPropertyChanged(nameof(ComissionMembersIsEnabled));
            }
        }

        public ContactPerson SelectedContactPerson
        {
            get => _selectedContactPerson;
            set
            {
                // Assignments are ignored unless IsSelected is true, so FillViewModel's
                // preselection only takes effect while the page is selected.
                if (!IsSelected)
                {
                    return;
                }

                _selectedContactPerson = value;
                OnPropertyChanged(nameof(SelectedContactPerson));

                // Writes the chosen id into the order, or null when the selection is cleared, then
                // reports the ContactPerson element as changed.
                OrderData.ContactPersonId = SelectedContactPerson?.Id;
                ElementValueChanged("ContactPerson", true);
            }
        }

        public ContractServiceUser SelectedContractService
        {
            get => _selectedContractService;
            set
            {
                // Same IsSelected guard as SelectedContactPerson; a null choice clears
                // OrderData.ContractServiceId.
                if (!IsSelected)
                {
                    return;
                }

                
                _selectedContractService = value;
                OnPropertyChanged(nameof(SelectedContractService));

                OrderData.ContractServiceId = SelectedContractService?.ContractServiceId;
                ElementValueChanged("ContractService", true);
            }
        }

        public ComissionMemberVM SelectedComissionMember
        {
            get => _selectedComissionMember;
            set
            {
                _selectedComissionMember = value;
                OnPropertyChanged(nameof(SelectedComissionMember));
            }
        }
        #endregion

        #region Commands

        // LoadCommand
        private ICommand _loadCommand;
        /// <summary>
        /// Загрузить контрактную службу заказчика
        /// </summary>
        public ICommand LoadCommand
        {
            get => _loadCommand ?? (_loadCommand = new RelayCommand(OnLoadCommandExecuted, CanLoadCommandExecute));
        }

        /// <summary>
        /// Reloading is always allowed, whatever the enabled flags are.
        /// </summary>
        private bool CanLoadCommandExecute(Object arg) => true;

        private void OnLoadCommandExecuted(Object obj)
        {
            FillViewModel();
        }

        // AddComissionMember
        private ICommand _addComissionMemberCommand;
        /// <summary>
        /// Добавить члена комиссии
        /// </summary>
        public ICommand AddComissionMemberCommand => _addComissionMemberCommand ?? (_addComissionMemberCommand = new RelayCommand(OnAddComissionMemberCommandExecuted, CanAddComissionMemberCommandExecute));

        /// <summary>
        /// Adding is possible only while the member step is enabled.
        /// </summary>
        private bool CanAddComissionMemberCommandExecute(Object arg) => ComissionMembersIsEnabled;

        private void OnAddComissionMemberCommandExecuted(Object obj)
        {

            // This method adds the new entry to OrderData and to the list only when the dialog
            // returns true; on a cancel it touches neither.
            var member = new ComissionMemberVM(OrderData.GetNewOrderComissionInfo());
            if (ContractServiceDialog.EditContractService(member))
            {
                OrderData.ComissionMembers.Add(member.Source);
                ComissionMembers.Add(member);
            }
        }

        // EditComissionMember
        private ICommand _editComissionMemberCommand;
        /// <summary>
        /// Редактировать члена комиссии
        /// </summary>
        public ICommand EditComissionMemberCommand => _editComissionMemberCommand ?? (_editComissionMemberCommand = new RelayCommand(OnEditComissionMemberCommandExecuted, CanEditComissionMemberCommandExecute));

        /// <summary>
        /// Requires the member step to be enabled and a ComissionMemberVM as the command parameter,
        /// so the cast in the handler gets a member.
        /// </summary>
        private bool CanEditComissionMemberCommandExecute(Object arg) => ComissionMembersIsEnabled && arg is ComissionMemberVM;

        private void OnEditComissionMemberCommandExecuted(Object obj)
        {
            ComissionMemberVM member = obj as ComissionMemberVM;
            if (ContractServiceDialog.EditContractService(member))
            {
                // A member's displayed properties read through Source without change notification,
                // so removing and re-adding it makes the list show the edited values. The member
                // moves to the end of the list and is then selected again.
                SelectedComissionMember = null;
                ComissionMembers.Remove(member);
                ComissionMembers.Add(member);
                SelectedComissionMember = member;
            }
            
        }

        // DeleteComissionMember
        private ICommand _deleteComissionMemberCommand;
        /// <summary>
        /// Удалить члена комиссии
        /// </summary>
        public ICommand DeleteComissionMemberCommand => _deleteComissionMemberCommand ?? (_deleteComissionMemberCommand = new RelayCommand(OnDeleteComissionMemberCommandExecuted, CanDeleteComissionMemberCommandExecute));

        private bool CanDeleteComissionMemberCommandExecute(Object arg) => ComissionMembersIsEnabled && arg is ComissionMemberVM;

        private void OnDeleteComissionMemberCommandExecuted(Object obj)
        {
            // Deletion goes through OrderData.DeleteComissionMember, and FillComissionMembers
            // skips entries flagged IsDeleted when it rebuilds the list.
            ComissionMemberVM member = obj as ComissionMemberVM;
            OrderData.DeleteComissionMember(member.Source);
            ComissionMembers.Remove(member);
        }
        #endregion

        #region Tools
        /// <summary>
        /// Hides the base property with a typed view; the as cast yields null if the base holds a
        /// different tools type.
        /// </summary>
        public new ContractServiceOrderMasterItemAllowEditTools AllowEditTools => base.AllowEditTools as ContractServiceOrderMasterItemAllowEditTools;

        public new ContractServiceOrderMasterItemVisibilityTools VisibilityTools => base.VisibilityTools as ContractServiceOrderMasterItemVisibilityTools;

        /// <summary>
        /// Assigns through base so that the typed properties above can cast the stored instance
        /// back.
        /// </summary>
        public override void CreateOrderMasterItemAllowEditTools()
        {
            base.AllowEditTools = new ContractServiceOrderMasterItemAllowEditTools(this);
        }

        public override void CreateOrderMasterItemVisibilityTools()
        {
            base.VisibilityTools = new ContractServiceOrderMasterItemVisibilityTools(this);
        }
        #endregion

        #region Methods
        private void FillViewModel()
        {
            // Preselects the dictionary entries whose ids match the order. When nothing matches,
            // the setters get null and, while the page is selected, write null back into OrderData
            // and report the element as changed. For example, a ContactPersonId of 5 that is
            // absent from CustomerContactPersons is cleared to null.
            SelectedContactPerson = CustomerContactPersons.FirstOrDefault(x => x.Id == OrderData.ContactPersonId);
            SelectedContractService = ContractService.FirstOrDefault(x => x.ContractServiceId == OrderData.ContractServiceId);

            FillComissionMembers();
        }

        private void FillComissionMembers()
        {
            // Clearing first keeps members from being duplicated on reload, and every wrapper is
            // created anew.
            ComissionMembers.Clear();
            foreach (var member in OrderData.ComissionMembers.Where(x => !x.IsDeleted))
            {
                ComissionMembers.Add(new ComissionMemberVM(member));
            }
        }
        #endregion
    }

}
