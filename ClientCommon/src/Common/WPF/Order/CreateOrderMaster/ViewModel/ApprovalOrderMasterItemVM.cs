/*
 * Drives the approval page of the order master, which edits the order's approvals, working group
 * and interdepartmental commission through three child view models built from the shared
 * OrderData. The constructor sets the editing course, builds the children, re-announces the edit
 * and visibility tool objects and asks WPF to requery commands. Each child's StateChanged event
 * goes to FinishedEditing, which reports the named element as changed and requeries commands
 * again. StartEditing rebuilds the children from current data before passing on the first step of
 * the course.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces;
using Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel.OrderApprovals;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    public class ApprovalOrderMasterItemVM : CreateOrderMasterItemVM
    {
        #region Construction
        public ApprovalOrderMasterItemVM(FullOrderData fullOrderData, FullOrderDictionaries orderDictionaries,
            IMasterOrderService masterOrderService, IOrderDocumentService orderDocumentService, OrderMasterOpenMode mode)
            : base(fullOrderData, orderDictionaries, masterOrderService, orderDocumentService, mode)
        {
            Title = "Согласование";
            // Splitting on spaces gives a three-step course: Approval, WorkGroup,
            // InterdepartmentalCommission. These names match the flags on the edit and visibility
            // tools.
            string strEditingCourse = "Approval WorkGroup InterdepartmentalCommission";
            EditingCourse = new LinkedList<string>(strEditingCourse.Split(' '));

            FillViewModels();

            // Raised after the children exist, so that bindings re-read the tool objects this
            // class supplies through its overrides.
            OnPropertyChanged(nameof(AllowEditTools));
            OnPropertyChanged(nameof(VisibilityTools));
            InitData();
        }
        #endregion

        #region Fields
        /// <summary>
        /// Backing flags for the three IsEnabled properties. Each setter raises change notification
        /// even when the value does not change.
        /// </summary>
        private bool _approvalIsEnabled;
        private bool _workGroupIsEnabled;
        private bool _interdepartmentalCommissionIsEnabled;
        #endregion

        #region Properties
        public OrderApprovalVM OrderApprovalVM { get; set; }
        public InterdepartmentalCommissionVM WorkGroupVM { get; set; }
        public InterdepartmentalCommissionVM InterdepartmentalCommissionVM { get; set; }

        public bool ApprovalIsEnabled
        {
            get => _approvalIsEnabled;
            set
            {
                _approvalIsEnabled = value; 
                OnPropertyChanged(nameof(ApprovalIsEnabled));
            }
        }

        public bool WorkGroupIsEnabled
        {
            get => _workGroupIsEnabled;
            set
            {
                _workGroupIsEnabled = value; 
                OnPropertyChanged(nameof(WorkGroupIsEnabled));
            }
        }

        public bool InterdepartmentalCommissionIsEnabled
        {
            get => _interdepartmentalCommissionIsEnabled;
            set
            {
                _interdepartmentalCommissionIsEnabled = value; 
                OnPropertyChanged(nameof(InterdepartmentalCommissionIsEnabled));
            }
        }

        /// <summary>
        /// True once the order holds at least one approval; for example, 0 approvals gives false.
        /// </summary>
        public bool ApprovalIsDefault => OrderData.OrderApprovals.Count > 0;

        #endregion

        #region Methods
        public override void  CreateOrderMasterItemAllowEditTools()
        {
            AllowEditTools = new ApprovalOrderMasterItemAllowEditTools(this);
        }

        public override void CreateOrderMasterItemVisibilityTools()
        {
            VisibilityTools = new ApprovalOrderMasterItemVisibilityTools(this);
        }

        /// <summary>
        /// The children are rebuilt first so that editing starts from current OrderData, then the
        /// first course step, Approval, is passed on.
        /// </summary>
        public override void StartEditing()
        {
            FillViewModels();
            CalcEnabledByPropertyName(EditingCourse.First);
        }
        #endregion

        #region Methods

        private void InitData()
        {
            RefreshNavigation();
        }

        /// <summary>
        /// Replaces all three children with new instances over the current order data and
        /// dictionaries, and hooks each StateChanged to FinishedEditing.
        /// </summary>
        private void FillViewModels()
        {
            OrderApprovalVM = new OrderApprovalVM(OrderData.OrderApprovals, OrderData.OrderId, "Approval");
            WorkGroupVM = new InterdepartmentalCommissionVM(OrderData.WorkGroup, OrderDictionaries.CompetitiveCommissionPosts, OrderData.OrderId, "WorkGroup", ComissionTypes.WorkingGroup);
            InterdepartmentalCommissionVM = new InterdepartmentalCommissionVM(OrderData.InterdepartmentalCommission, OrderDictionaries.CompetitiveCommissionPosts, OrderData.OrderId, "InterdepartmentalCommission", ComissionTypes.InterdepartmentalCommission);
            OrderApprovalVM.StateChanged += FinishedEditing;
            WorkGroupVM.StateChanged += FinishedEditing;
            InterdepartmentalCommissionVM.StateChanged += FinishedEditing;
        }

        private void RefreshNavigation()
        {
            // Makes WPF re-evaluate every command's CanExecute, so navigation buttons reflect the
            // new state.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Marks the element named by the child as changed, then requeries commands so navigation
        /// can react.
        /// </summary>
        private void FinishedEditing(string element)
        {
            ElementValueChanged(element, true);
            RefreshNavigation();
        }
        #endregion
    }
}
