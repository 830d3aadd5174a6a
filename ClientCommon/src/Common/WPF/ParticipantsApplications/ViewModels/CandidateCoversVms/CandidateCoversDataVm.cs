/*
 * Holds the candidate covers (applications) of one competition. It wraps a CandidateCoversData2022
 * message, and FillVm turns each of its covers into a CandidateCoverVM through CoverVmFactory. Its
 * commands hand the work of adding, deleting, assigning, history and documents to
 * ICandidateCoverManager and ICandidateCoverDocumentManager. Editing flags combine local
 * permissions with IsReadOnly, and the IsReadOnly setter re-raises change notifications for a set
 * list of the flags built on it. The owner subscribes to the Refresh and Save events: OpenVoting
 * raises Save before calling the voting service and Refresh after it succeeds, and the protocol
 * preview raises Save only when there are changes. Subclasses supply the session type id, the
 * offer-date visibility and per-procedure permission overrides.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Velvotra.Common.WPF.ParticipantsApplications.Services;
using Velvotra.Common.WPF.ParticipantsApplications.Services.CandidateCoverVmFactories;
using Velvotra.Common.WPF.ParticipantsApplications.Services.Interfaces;
using Velvotra.Common.WPF.ParticipantsApplications.ViewModels.CandidateCoversVms.CoverVMs;
using Velvotra.Common.WPF.Tools.DXMessages;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages;
using Velvotra.Messages.CandidateDocuments;
using Velvotra.Messages.Covers2022;
using Velvotra.Security;
using DevExpress.Mvvm;

namespace Velvotra.Common.WPF.ParticipantsApplications.ViewModels.CandidateCoversVms
{
    public abstract class CandidateCoversDataVm : BaseViewModel
    {
        /// <summary>
        /// Each subclass in this group returns a fixed constant here.
        /// </summary>
        public abstract int OfferSessionTypeId { get; }

        private bool _isFirstVotingChecked;
        /// <summary>
        /// Virtual, and the quotation-query and auction subclasses override the second-voting flag
        /// with their own backing field that starts true; this base field starts false.
        /// </summary>
        public virtual bool IsFirstVotingChecked
        {
            get => _isFirstVotingChecked;
            set
            {
                _isFirstVotingChecked = value;
                OnPropertyChanged();
            }
        }

        private bool _isSecondVotingChecked;
        public virtual bool IsSecondVotingChecked
        {
            get => _isSecondVotingChecked;
            set
            {
                _isSecondVotingChecked = value;
                OnPropertyChanged();
            }
        }

        private bool _isThirdVotingChecked;
        public virtual bool IsThirdVotingChecked
        {
            get => _isThirdVotingChecked;
            set
            {
                _isThirdVotingChecked = value;
                OnPropertyChanged();
            }
        }

        public abstract bool OfferDateIsVisible { get; }

        /// <summary>
        /// Set in the constructor to a new CenterOwnerMessageBoxService, which is also passed to
        /// the document manager.
        /// </summary>
        public IMessageBoxService MessageBoxService { get; }

        //Этот общий класс для работы с заявками
        public ICandidateCoverManager CandidateCoverManager { get; }

        //Этот общий класс для работы с документами,     
        public ICandidateCoverDocumentManager CandidateCoverDocumentManager { get; }

        public IOpenVotingService OpenVotingService { get; }

        private bool _isDataLoaded;

        private bool _isReadOnly;

        private bool _useFullSizeCustomerName;

        //создается для каждого типа процедуры вместо DocumentsViewModelFactory с помощью фабрики
        public CoverVmFactory CoverVmFactory { get; }

        /// <summary>
        /// Признак: существует ли основная сессия
        /// </summary>
        public bool IsFirstSessionExist => CandidateCoversData.FirstSessionId.HasValue;

        /// <summary>
        /// Признак: существует ли дополнительная сессия
        /// </summary>
        public bool IsSecondSessionExist => CandidateCoversData.SecondSessionId.HasValue;

        /// <summary>
        /// Признак: существует ли сессия смены решения
        /// </summary>
        public bool IsThirdSessionExist => CandidateCoversData.ThirdSessionId.HasValue;

        public virtual string AddOrderText => "Добавить заявку";

        /// <summary>
        /// In the base class all three flags equal !IsReadOnly; the subclasses shown here override
        /// only AllowEditDocuments, with a procedure permission check.
        /// </summary>
        public virtual bool AllowEditCovers => !IsReadOnly;

        public virtual bool AllowEditDocuments => !IsReadOnly;

        public virtual bool AllowSendCovers => !IsReadOnly;

        /// <summary>
        /// Needs both the Competition/SetCoverDate permission and AllowEdit. AddOrder reads it to
        /// decide whether to stamp the registry date on a new cover.
        /// </summary>
        public virtual bool AllowSetCoverDate => PermissionSet.LocalPermissions["Competition", "SetCoverDate"]
                                         && AllowEdit;

        public virtual string DeleteOrderText => "Удалить заявку";

        public virtual string OrdersTitle => "Заявки";

        public virtual bool IsDocumentsForSaleVisible => false;

        /// <summary>
        /// A null selection or a cover whose IsNew is true disables the history command.
        /// </summary>
        public virtual bool IsShowOrderHistoryEnabled => SelectedCover != null && !SelectedCover.IsNew;

        public virtual bool AllowAddOrder => AllowEdit;

        /// <summary>
        /// In the base class this reduces to AllowEdit: AllowEditCovers and AllowSendCovers are
        /// both !IsReadOnly, and AllowEdit already requires that. The extra terms only matter when
        /// a subclass overrides them.
        /// </summary>
        public virtual bool AllowDeleteOrder => AllowEdit && AllowEditCovers && AllowSendCovers;

        public virtual bool AllowAssignMember => AllowEdit && AllowEditCovers;

        public virtual bool IsVotingVisible => !Parameters.Instance["DisableViewVotingButton"];

        public virtual bool IsPrintVoucherVisible => false;

        public virtual int RequestChapterGroupIndex { get; }

        public bool IsDataLoaded
        {
            get => _isDataLoaded;
            set
            {
                _isDataLoaded = value;
                OnPropertyChanged();
            }
        }

        public virtual string AdditionalToTitle => string.Empty;

        /// <summary>
        /// The flags built on IsReadOnly are computed and cannot notify themselves, so the setter
        /// raises PropertyChanged for the names listed below. A flag missing from this list
        /// refreshes only when RefreshVisibilityAndAvailability or another notifier raises it.
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                _isReadOnly = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(AllowEdit));
                OnPropertyChanged(nameof(AllowEditCovers));
                OnPropertyChanged(nameof(AllowEditDocuments));
                OnPropertyChanged(nameof(AllowSendCovers));
                OnPropertyChanged(nameof(AllowSetCoverDate));
                OnPropertyChanged(nameof(AllowDeleteOrder));
                OnPropertyChanged(nameof(AllowAssignMember));
                OnPropertyChanged(nameof(AddOrderIsVisible));
                OnPropertyChanged(nameof(DeleteOrderIsVisible));
                OnPropertyChanged(nameof(AssignMemberIsVisible));
                OnPropertyChanged(nameof(TableViewAllowEditing));
                OnPropertyChanged(nameof(AllowEditCoversFromEtp));
            }
        }

        /// <summary>
        /// Example: with the Competition/Hold permission granted and IsReadOnly true, AllowEdit is
        /// false. That in turn makes AllowAddOrder, AllowSetCoverDate and PrintVoucherCommand
        /// unavailable.
        /// </summary>
        public bool AllowEdit => PermissionSet.LocalPermissions["Competition", "Hold"] && !IsReadOnly;

        public bool AddOrderIsVisible => AllowEditCovers && AllowSendCovers;

        public bool DeleteOrderIsVisible => AllowEditCovers && AllowSendCovers;

        public bool AssignMemberIsVisible => AllowEditCovers;

        public bool TableViewAllowEditing => AllowEditCovers && AllowEdit;

        /// <summary>
        /// FillVm fills this collection, and AddOrder, DeleteOrder and AssignMember change it in
        /// place; CandidateCoversData.Covers holds the underlying cover messages.
        /// </summary>
        public virtual ObservableCollection<CoverVMs.CandidateCoverVM> Covers { get; set; } = new ObservableCollection<CoverVMs.CandidateCoverVM>();
        /// <summary>
        /// Raised by RefreshCovers before the visibility flags are re-notified.
        /// </summary>
        public event Action Refresh;
        /// <summary>
        /// Raised by OpenVoting, by the protocol preview when HasChanges is true, and passed to
        /// ShowDocumentsForSale. ViewProtorol subscribes to it for a single call.
        /// </summary>
        public event Action Save;

        /// <summary>
        /// These directory lists, like the ones below them, are null when CandidateCoverDirectories
        /// is null; RefreshVisibilityAndAvailability re-notifies them.
        /// </summary>
        public List<Velvotra.Messages.Votings.OffersReasonsData.RG3Class> OfferRG3ListData => CandidateCoverDirectories?.OffersReasonsData.RG3;

        public List<Velvotra.Messages.Votings.CandidateAccessReasonsData.RG3Class> OrdersRG3ListData => CandidateCoverDirectories?.OrdersReasonsData.RG3;

        public List<MyItems> PreferencesListData => CandidateCoverDirectories?.PreferencesList;

        public virtual IEnumerable<Velvotra.Messages.Votings.OffersReasonsData.StatusClass> OfferStatusesListData => CandidateCoverDirectories?.OffersReasonsData.Statuses;

        public bool BuildResumeFromRejectReasons => (bool)Parameters.Instance["BuildResumeFromRejectReasonsInCover"];

        public bool UseFullSizeCustomerName
        {
            get => _useFullSizeCustomerName;
            set
            {
                _useFullSizeCustomerName = value;
                OnPropertyChanged();
            }
        }

        private CandidateCoverVM _selectedCover;

        /// <summary>
        /// After notifying bindings it invokes SelectedCoverChanged. This also happens when the
        /// value becomes null, as DeleteOrder does once the list is empty.
        /// </summary>
        public CandidateCoverVM SelectedCover
        {
            get => _selectedCover;
            set
            {
                _selectedCover = value;
                OnPropertyChanged();
                SelectedCoverChanged?.Invoke();
            }
        }

        /// <summary>
        /// A plain settable delegate rather than an event, so assigning it replaces any earlier
        /// handler.
        /// </summary>
        public Action SelectedCoverChanged { get; set; }

        /// <summary>
        /// Only wires the services; no cover view models exist until FillVm runs. The document
        /// manager receives the data and directories references current at this point, so assigning
        /// CandidateCoversData later does not change what the manager was given.
        /// </summary>
        protected CandidateCoversDataVm(
            CandidateCoversData2022 candidateCoversData,
            CandidateCoverDirectories candidateCoverDirectories,
            CoverVmFactory coverVmFactory,
            IOpenVotingService openVotingService,
            ICandidateCoverManager candidateCoverManager,
            IMessageBoxService messageBoxService = null)
        {
            CandidateCoversData = candidateCoversData;
            CandidateCoverDirectories = candidateCoverDirectories;
            MessageBoxService = new CenterOwnerMessageBoxService();
            CandidateCoverManager = candidateCoverManager;
            CandidateCoverDocumentManager = new CandidateCoverDocumentManager(CandidateCoversData, CandidateCoverDirectories, MessageBoxService);
            OpenVotingService = openVotingService;
            CoverVmFactory = coverVmFactory;
        }

        private CandidateCoversData2022 _candidateCoversData;

        public CandidateCoversData2022 CandidateCoversData
        {
            get => _candidateCoversData;
            set
            {
                _candidateCoversData = value;
                OnPropertyChanged();
            }
        }

        public CandidateCoverDirectories CandidateCoverDirectories { get; }

        private DocumentTypesData _candidateDocumentsTypes;

        public DocumentTypesData CandidateDocumentsTypes
        {
            get => _candidateDocumentsTypes;
            set
            {
                _candidateDocumentsTypes = value;
                OnPropertyChanged();
            }
        }

        public int _competitionId { get; set; }

        public bool IsAddOrderVisible => AllowEditCovers && AllowSendCovers;

        private ICommand _AddOrderCommand;

        /// <summary>
        /// Created on first read and cached, so every binding gets the same RelayCommand instance;
        /// the other command properties below follow the same pattern.
        /// </summary>
        public ICommand AddOrderCommand
        {
            get
            {
                if (_AddOrderCommand != null)
                    return _AddOrderCommand;

                return _AddOrderCommand = new RelayCommand(OnAddOrderCommandExecuted, CanAddOrderCommandExecute);
            }
        }

        private bool CanAddOrderCommandExecute(object arg)
        {
            return AllowAddOrder;
        }

        private void OnAddOrderCommandExecuted(object obj)
        {
            AddOrder();
        }

        public bool IsDeleteOrderVisible => AllowEditCovers && AllowSendCovers;

        private ICommand _DeleteOrderCommand;

        public ICommand DeleteOrderCommand
        {
            get
            {
                if (_DeleteOrderCommand != null)
                    return _DeleteOrderCommand;

                return _DeleteOrderCommand = new RelayCommand(OnDeleteOrderCommandExecuted, CanDeleteOrderCommandExecute);
            }
        }

        /// <summary>
        /// Requires a selection because the execute path passes SelectedCover to DeleteOrder, which
        /// reads its Cover.
        /// </summary>
        private bool CanDeleteOrderCommandExecute(object arg)
        {
            return SelectedCover != null && AllowDeleteOrder;
        }

        private void OnDeleteOrderCommandExecuted(object obj)
        {
            DeleteOrder(SelectedCover);
        }

        private ICommand _AssignMemberCommand;

        public ICommand AssignMemberCommand
        {
            get
            {
                if (_AssignMemberCommand != null)
                    return _AssignMemberCommand;

                return _AssignMemberCommand = new RelayCommand(OnAssignMemberCommandExecuted, CanAssignMemberCommandExecute);
            }
        }

        /// <summary>
        /// AssignMember reads SelectedCover.Cover, so a selection is required.
        /// </summary>
        private bool CanAssignMemberCommandExecute(object arg)
        {
            return SelectedCover != null && AllowAssignMember;
        }

        private void OnAssignMemberCommandExecuted(object obj)
        {
            AssignMember();
        }

        private ICommand _RefreshCommand;

        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand != null)
                    return _RefreshCommand;

                return _RefreshCommand = new RelayCommand(OnRefreshCommandExecuted, CanRefreshCommandExecute);
            }
        }

        /// <summary>
        /// Refresh is offered only once IsDataLoaded is true.
        /// </summary>
        private bool CanRefreshCommandExecute(object arg)
        {
            return IsDataLoaded;
        }

        private void OnRefreshCommandExecuted(object obj)
        {
            RefreshCovers();
        }

        private ICommand _DocumentsForSaleCommand;

        public ICommand DocumentsForSaleCommand
        {
            get
            {
                if (_DocumentsForSaleCommand != null)
                    return _DocumentsForSaleCommand;

                return _DocumentsForSaleCommand = new RelayCommand(OnDocumentsForSaleCommandExecuted, CanDocumentsForSaleCommandExecute);
            }
        }

        private bool CanDocumentsForSaleCommandExecute(object arg)
        {
            return true;
        }

        private void OnDocumentsForSaleCommandExecuted(object obj)
        {
            // Passes the Save delegate as it stands at this moment, so handlers added later are
            // not included, and it is null if none are subscribed.
            CandidateCoverManager.ShowDocumentsForSale(Save);
        }

        public bool IsHistoryVisible => PermissionSet.LocalPermissions["Competition", "ViewHistory"];

        private ICommand _ShowOrderHistoryCommand;

        public ICommand ShowOrderHistoryCommand
        {
            get
            {
                if (_ShowOrderHistoryCommand != null)
                    return _ShowOrderHistoryCommand;

                return _ShowOrderHistoryCommand = new RelayCommand(OnShowOrderHistoryCommandExecuted, CanShowOrderHistoryCommandExecute);
            }
        }

        private bool CanShowOrderHistoryCommandExecute(object arg)
        {
            // The execute handler reads SelectedCover.Cover, so this check must stay ahead of it.
            return SelectedCover != null && IsShowOrderHistoryEnabled;
        }

        private void OnShowOrderHistoryCommandExecuted(object obj)
        {
            CandidateCoverManager.ShowHistory(SelectedCover.Cover);
        }

        private ICommand _OrderCellValueChangedCommand;

        public ICommand OrderCellValueChangedCommand
        {
            get
            {
                if (_OrderCellValueChangedCommand != null)
                    return _OrderCellValueChangedCommand;

                return _OrderCellValueChangedCommand = new RelayCommand(OnOrderCellValueChangedCommandExecuted, CanOrderCellValueChangedCommandExecute);
            }
        }

        private bool CanOrderCellValueChangedCommandExecute(object arg)
        {
            return true;
        }

        private void OnOrderCellValueChangedCommandExecuted(object obj)
        {
        }

        private ICommand _AllowedCheckEditCheckedCommand;

        public ICommand AllowedCheckEditCheckedCommand
        {
            get
            {
                if (_AllowedCheckEditCheckedCommand != null)
                    return _AllowedCheckEditCheckedCommand;

                return _AllowedCheckEditCheckedCommand = new RelayCommand(OnAllowedCheckEditCheckedCommandExecuted, CanAllowedCheckEditCheckedCommandExecute);
            }
        }

        private bool CanAllowedCheckEditCheckedCommandExecute(object arg)
        {
            return true;
        }

        private void OnAllowedCheckEditCheckedCommandExecuted(object obj)
        {
        }

        private ICommand _VotingCommand;

        public ICommand VotingCommand
        {
            get
            {
                if (_VotingCommand != null)
                    return _VotingCommand;

                return _VotingCommand = new RelayCommand(OnVotingCommandExecuted, CanVotingCommandExecute);
            }
        }

        private bool CanVotingCommandExecute(object arg)
        {
            // Accepts only a boxed int. For example, a CommandParameter given as the string "1"
            // disables the command, while the int 1 enables it and is passed to OpenVoting as the
            // session type id.
            return arg is int;
        }

        private void OnVotingCommandExecuted(object obj)
        {
            OpenVoting((int)obj);
        }

        private ICommand _PreviewProtokolCommand;

        public ICommand PreviewProtokolCommand
        {
            get
            {
                if (_PreviewProtokolCommand != null)
                    return _PreviewProtokolCommand;

                return _PreviewProtokolCommand = new RelayCommand(OnPreviewProtokolCommandExecuted, CanPreviewProtokolCommandExecute);
            }
        }

        private bool CanPreviewProtokolCommandExecute(object arg)
        {
            return true;
        }

        /// <summary>
        /// When there are changes, ViewProtorol is appended to Save and Save is raised, so the
        /// existing save handlers run first and the preview follows. If Save had no handlers, the
        /// += leaves ViewProtorol as the only one and the preview still opens. Without changes the
        /// preview opens directly.
        /// </summary>
        private void OnPreviewProtokolCommandExecuted(object obj)
        {
            if (HasChanges())
            {
                Save += ViewProtorol;
                Save?.Invoke();
            }
            else ViewProtorol();
        }

        /// <summary>
        /// Unsubscribes itself after the preview so that a later ordinary Save does not open it
        /// again.
        /// </summary>
        private void ViewProtorol()
        {
            CandidateCoverDocumentManager?.ViewProtokol();
            Save -= ViewProtorol;
        }

        private ICommand _PrintVoucherCommand;

        public ICommand PrintVoucherCommand
        {
            get
            {
                if (_PrintVoucherCommand != null)
                    return _PrintVoucherCommand;

                return _PrintVoucherCommand = new RelayCommand(OnPrintVoucherCommandExecuted, CanPrintVoucherCommandExecute);
            }
        }

        private bool CanPrintVoucherCommandExecute(object arg)
        {
            return AllowEdit;
        }

        private void OnPrintVoucherCommandExecuted(object obj)
        {
            PrintVoucher();
        }

        /// <summary>
        /// Raises notifications for permission, directory-list and session flags after a refresh.
        /// Overrides call this base method to keep these notifications.
        /// </summary>
        public virtual void RefreshVisibilityAndAvailability()
        {
            OnPropertyChanged(nameof(AllowEdit));
            OnPropertyChanged(nameof(AllowAddOrder));
            OnPropertyChanged(nameof(AllowDeleteOrder));
            OnPropertyChanged(nameof(AllowAssignMember));
            OnPropertyChanged(nameof(IsAddOrderVisible));
            OnPropertyChanged(nameof(IsDeleteOrderVisible));
            OnPropertyChanged(nameof(OfferStatusesListData));
            OnPropertyChanged(nameof(OfferRG3ListData));
            OnPropertyChanged(nameof(OrdersRG3ListData));
            OnPropertyChanged(nameof(PreferencesListData));
            OnPropertyChanged(nameof(IsFirstSessionExist));
            OnPropertyChanged(nameof(IsSecondSessionExist));
            OnPropertyChanged(nameof(IsThirdSessionExist));
        }

        /// <summary>
        /// The view model is removed only when RemoveCover returns true. Then the first remaining
        /// cover is selected, or null when the list is now empty.
        /// </summary>
        public virtual void DeleteOrder(CandidateCoverVM candidateCover)
        {
            var isDeleted = CandidateCoverManager.RemoveCover(candidateCover.Cover);

            if (!isDeleted)
                return;

            Covers.Remove(candidateCover);
            SelectedCover = Covers.FirstOrDefault();
        }

        /// <summary>
        /// The new cover gets the current date and time as RegistryDate only when AllowSetCoverDate
        /// holds. Its view model is appended only if GetNewCover returns true, but
        /// RefreshAfterAddOrder runs in both cases, so subclasses can re-notify flags.
        /// </summary>
        public virtual void AddOrder()
        {
            var newOrder = new CandidateCover2022();

            if (AllowSetCoverDate)
                newOrder.RegistryDate = DateTime.Now;

            var isAdded = CandidateCoverManager.GetNewCover(newOrder);
            if (isAdded)
            {
                Covers.Add(CoverVmFactory.CreateCandidateCoverVm(newOrder, this));
            }

            RefreshAfterAddOrder();
        }

        public virtual void RefreshAfterAddOrder()
        {
        }

        /// <summary>
        /// On success the old view model is removed, and a new one is built from the same cover
        /// object and appended, so the cover moves to the end of Covers.
        /// </summary>
        public virtual void AssignMember()
        {
            var cover = SelectedCover.Cover;
            var isAssigned = CandidateCoverManager.AssignMember(cover, AllowEditCoversFromEtp);

            if (isAssigned)
            {
                Covers.Remove(SelectedCover);
                Covers.Add(CoverVmFactory.CreateCandidateCoverVm(cover, this));
            }
        }

        /// <summary>
        /// Virtual; the base looks only at the IsChanged flag of the data message.
        /// </summary>
        public virtual bool HasChanges()
        {
            return CandidateCoversData.IsChanged;
        }

        /// <summary>
        /// Appends one view model per cover without clearing Covers first, then selects the first
        /// cover, or null when there are none.
        /// </summary>
        public virtual void FillVm()
        {
            foreach (var item in CandidateCoversData.Covers)
            {
                Covers.Add(CoverVmFactory.CreateCandidateCoverVm(item, this));
            }
            SelectedCover = Covers.FirstOrDefault();

            OnPropertyChanged(nameof(Covers));
        }

        /// <summary>
        /// Save handlers run before the voting service receives the competition id, the session
        /// type and the read-only flag. Only a true return triggers RefreshCovers.
        /// </summary>
        protected virtual void OpenVoting(int sessionTypeId)
        {
            Save?.Invoke();

            if (OpenVotingService.OpenVoting(CandidateCoversData.Competition.Id, sessionTypeId, IsReadOnly))
            {
                RefreshCovers();
            }
        }

        protected virtual void PrintVoucher()
        {
        }

        /// <summary>
        /// Order matters: Refresh handlers run first, so the flags re-raised afterwards read the
        /// state those handlers leave.
        /// </summary>
        private void RefreshCovers()
        {
            Refresh?.Invoke();
            RefreshVisibilityAndAvailability();
        }

        /// <summary>
        /// Requires AllowEdit and the Competition/EditCoversFromEtp permission. AssignMember passes
        /// it to the manager, and the IsReadOnly setter re-notifies it.
        /// </summary>
        public bool AllowEditCoversFromEtp => AllowEdit && PermissionSet.LocalPermissions["Competition", "EditCoversFromEtp"];
        public bool AllowEditCompetitiveComissionResult => PermissionSet.LocalPermissions["Competition", "EditCompetitiveComissionResult"];
    }
}
