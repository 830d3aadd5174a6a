/*
 * View-model for the financing page of the order master, binding budget type, source of financing,
 * national project, the target-program and socially-significant flags, investment program, finance
 * type and the qualifier list to the shared OrderData and its head attributes. Most setters do
 * nothing while IsSelected is false, and each accepted edit ends in ElementValueChanged. Changing
 * the national project, the investment program or either flag rebuilds part of
 * OrderData.OrderApprovals through the approval methods at the end. Qualifier commands open
 * dialogs and keep the Qualifiers wrappers in step with OrderData.Qualifiers, while FillVm
 * rebuilds that state on construction, StartEditing and RefreshData.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces;
using Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel.HeadAttribs;
using Velvotra.Common.WPF.Qualifiers;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Tools;
using System;
using System.Windows;
using System.Windows.Input;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    public class FinancingOrderMasterItemVM : CreateOrderMasterItemVM
    {
        /// <summary>
        /// Backing fields for the *IsEnabled properties below; each setter stores the flag and
        /// raises its own change notification.
        /// </summary>
        private bool _typeBudgetIdIsEnabled = false;
        private bool _nationalProjectIdIsEnabled;
        private bool _isSociallySignificantFacilitiesIsEnabled;
        private bool _isTargetProgramIsEnabled;
        private bool _investProgramIdIsEnabled;
        private bool _qualifiersIsEnabled;
        private bool _isFinansTypeIsEnabled;

        public FinancingOrderMasterItemVM(FullOrderData fullOrderData,
            FullOrderDictionaries orderDictionaries,
            IMasterOrderService masterOrderService, IOrderDocumentService orderDocumentService,
            OrderMasterOpenMode mode)
            : base(fullOrderData, orderDictionaries, masterOrderService, orderDocumentService, mode)
        {
            Title = "Финансирование";

            // Space-separated property names of this page in editing order, turned into a linked
            // list; the first node is handed to CalcEnabledByPropertyName right after.
            const string editingCours = "TypeBudgetId NationalProjectId IsTargetProgram IsSociallySignificantFacilities InvestProgramId IsFinansType Qualifiers";
            EditingCourse = new LinkedList<string>(editingCours.Split(' '));
            CalcEnabledByPropertyName(EditingCourse.First);

            // Commands take the bound item as their parameter; the edit, delete and copy handlers
            // ignore anything that is not a QualifierYearVM.
            AddQualifierCommand = new RelayCommand(x => AddQualifier());
            EditQualifierCommand = new RelayCommand(x => EditQualifier(x));
            DeleteQualifierCommand = new RelayCommand(x => DeleteQualifier(x));
            CopyQualifierCommand = new RelayCommand(x => CopyQualifier(x));

            ClearNationalProjectCommand = new RelayCommand(x => ClearNationalProject());
            EditNationalProjectCommand = new RelayCommand(x => EditNationalProject(x));
            ClearInvestProgrammCommand = new RelayCommand(x => ClearInvestProgramm());
            // FillVm runs after the commands exist and before the notifications, so bindings read
            // the rebuilt qualifiers and finance-type combobox.
            FillVm();

            OnPropertyChanged("AllowEditTools");
            OnPropertyChanged("VisibilityTools");

            OnPropertyChanged("");
        }


        #region команды

        public ICommand AddQualifierCommand { get; }

        public ICommand EditQualifierCommand { get; }

        public ICommand DeleteQualifierCommand { get; }

        public ICommand CopyQualifierCommand { get; }

        public ICommand ClearNationalProjectCommand { get; }

        public ICommand ClearInvestProgrammCommand { get; }
        
        public ICommand EditNationalProjectCommand { get; }

        #endregion команды

        #region свойства контрола

        /// <summary>
        /// Reads 0 when OrderData.TypeBudgetId is null; every write also recomputes the municipal
        /// type from the TypeBudgets dictionary.
        /// </summary>
        public int TypeBudgetId
        {
            get { return OrderData.TypeBudgetId.GetValueOrDefault(); }

            set
            {
                OrderData.TypeBudgetId = value;
                SetMunicipalType();
                ElementValueChanged();
            }
        }

        /// <summary>
        /// Stored twice, in OrderData.SourcesOfFinancing and in the "Finans" head attribute that
        /// the getter reads back. Changing the source resets TypeBudgetId to 0, which recomputes
        /// the municipal type and calls ElementValueChanged once more before this setter's own
        /// call.
        /// </summary>
        public string SelectedSourcOfFinancing
        {
            get { return GetHeadAttribTextValue("Finans"); }

            set
            {
                if(IsSelected == false)
                    return;

                OrderData.SourcesOfFinancing = value;
                SetHeadAttribText("Finans", value);
                TypeBudgetId = 0;
                ElementValueChanged();
            }
        }

        /// <summary>
        /// Null when OrderData or its project is missing, which
        /// FillOrderApprovalsFromNationalProject treats as "remove all project approvals".
        /// </summary>
        public int? NationalProjectId
        {
            get
            {
                return OrderData?.NationalProject?.NationalProjectId;
            }
        }

        public string NationalProjectName
        {
            get
            {
                return SelectedNationalProject?.ProjectName;
            }
        }

        public string NationalProjectCode
        {
            get
            {
                return SelectedNationalProject?.NationalProjectCode;
            }
        }

        /// <summary>
        /// With no project both parts are null and the result is just "[] ".
        /// </summary>
        public string NationalProjectDisplayName
        {
            get { return "[" + NationalProjectCode + "] " + NationalProjectName;}
        }

        /// <summary>
        /// False when no project is selected, since the null-conditional yields null and null ==
        /// true is false.
        /// </summary>
        public bool NationalProjectIdIsDefault
        {
            get { return SelectedNationalProject?.Equals(Catalogs.DefaultNationalProject) == true;}
        }

        public NationalProject SelectedNationalProject
        {
            get
            {
                return OrderData?.NationalProject;
            }
            // Approvals are refreshed only when an existing project is replaced by a different
            // one. If the old project is null, null?.Equals gives null, null == false is false, so
            // setting the first project (as FillVm does in create mode) leaves approvals
            // untouched.
            set
            {
                var oldNationalProject = OrderData.NationalProject;
                var needUpdateApprovals = oldNationalProject?.Equals(value) == false;
                OrderData.NationalProject = value;

                ElementValueChanged();
                OnPropertyChanged("NationalProjectDisplayName");

                if (needUpdateApprovals)
                {
                    RefreshOrderApproval();
                }
            }
        }

        /// <summary>
        /// True only for a real, non-default project: a null id or the catalog default both give
        /// false.
        /// </summary>
        public bool NationalProjectIsSelected
        {
            get { return NationalProjectId != null && NationalProjectIdIsDefault == false; }
        }

        public bool? IsTargetProgram
        {
            get { return GetHeadAttribBoolValue("IsTargetProgram"); }

            // After storing the flag, head-derived approvals are re-synced and the
            // interdepartmental-commission state is recomputed, so both follow every toggle.
            set
            {
                SetHeadAttribBool("IsTargetProgram", value);
                ElementValueChanged();
                FillOrderApprovalsFromOrderHead();
                SetIsInterdepartmentalCommission();
                

            }
        }



        public bool? IsSociallySignificantFacilities
        {
            get { return GetHeadAttribBoolValue("SociallySignificantFacilities"); }

            // Same sequence as IsTargetProgram; the two flags are combined in
            // FillOrderApprovalsFromOrderHead, so either one being true keeps the head approvals.
            set
            {
                SetHeadAttribBool("SociallySignificantFacilities", value);
                ElementValueChanged();
                FillOrderApprovalsFromOrderHead();
                SetIsInterdepartmentalCommission();
                
            }
        }

        /// <summary>
        /// Proxies the selected item of the finance-type combobox. The inequality is a reference
        /// comparison on object, so the item is reassigned only when a different instance arrives;
        /// the change is still reported under the name "IsFinansType".
        /// </summary>
        public object IsFinansTypeComboboxSelectedItem
        {
            get { return IsFinansType?.ComboboxSelectedItem; }
            set
            {
                if(IsSelected == false)
                    return;

                if (IsFinansType?.ComboboxSelectedItem != value)
                    IsFinansType.ComboboxSelectedItem = value;

                ElementValueChanged("IsFinansType");
            }
        }

        /// <summary>
        /// Set by FillVm from the "Finans_Type" head attribute; the as-cast leaves it null when
        /// that attribute view-model is not a combobox.
        /// </summary>
        public HeadAttribComboboxVM IsFinansType { get; set; }

        public int? InvestProgramId
        {
            get { return OrderData.InvestProgramId; }

            // The change flag is taken before assignment so approvals are rebuilt only on a real
            // change, e.g. 5 to 7 or 5 to null, but not 5 to 5.
            set
            {
                if (IsSelected == false)
                    return;

                var recalc = OrderData.InvestProgramId != value;

                OrderData.InvestProgramId = value;
                OnPropertyChanged("InvestProgramId");

                if (recalc)
                    InvestProgrammChanged();

                ElementValueChanged();
            }
        }

        /// <summary>
        /// Wrappers over OrderData.Qualifiers; FillVm rebuilds them, and AddQualifier and
        /// DeleteQualifier update model and wrapper together so indexes stay matched.
        /// </summary>
        public ObservableCollection<QualifierYearVM> Qualifiers { get; set; } = new ObservableCollection<QualifierYearVM>();

        #endregion свойства контрола

        #region справочники

        public List<TypeBudget> TypeBudgets { get { return OrderDictionaries.TypeBudgets; } }

        /// <summary>
        /// Builds a new collection on every read, holding only catalog entries whose field name is
        /// "Finans".
        /// </summary>
        public ObservableCollection<DocumentAttribEnums> SourcesOfFinancings
        {
            get
            {
                return new ObservableCollection<DocumentAttribEnums>(Catalogs.DocumentAttribEnums.Where(x =>
                     x.Document_Attrib_FieldName == "Finans"));
            }
        }

        public List<InvestProgram> InvestPropgrams { get { return OrderDictionaries.InvestPrograms; } }

        /// <summary>
        /// Each *IsEnabled setter notifies unconditionally, even when the value is unchanged.
        /// </summary>
        public bool TypeBudgetIdIsEnabled
        {
            get { return _typeBudgetIdIsEnabled; }
            set
            {
                _typeBudgetIdIsEnabled = value;
                OnPropertyChanged("TypeBudgetIdIsEnabled");
            }
        }

        public bool NationalProjectIdIsEnabled
        {
            get { return _nationalProjectIdIsEnabled; }
            set
            {
                _nationalProjectIdIsEnabled = value;
                OnPropertyChanged("NationalProjectIdIsEnabled");
            }
        }

        public bool IsSociallySignificantFacilitiesIsEnabled
        {
            get { return _isSociallySignificantFacilitiesIsEnabled; }
            set
            {
                _isSociallySignificantFacilitiesIsEnabled = value;
                OnPropertyChanged("IsSociallySignificantFacilitiesIsEnabled");
            }
        }
        public bool IsTargetProgramIsEnabled
        {
            get { return _isTargetProgramIsEnabled; }
            set
            {
                _isTargetProgramIsEnabled = value;
                OnPropertyChanged("IsTargetProgramIsEnabled");
            }
        }
        public bool InvestProgramIdIsEnabled
        {
            get { return _investProgramIdIsEnabled; }
            set
            {
                _investProgramIdIsEnabled = value;
                OnPropertyChanged("InvestProgramIdIsEnabled");
            }
        }
        public bool QualifiersIsEnabled
        {
            get { return _qualifiersIsEnabled; }
            set
            {
                _qualifiersIsEnabled = value;
                OnPropertyChanged("QualifiersIsEnabled");
            }
        }
        public bool IsFinansTypeIsEnabled
        {
            get { return _isFinansTypeIsEnabled; }
            set
            {
                _isFinansTypeIsEnabled = value;
                OnPropertyChanged("IsFinansTypeIsEnabled");
            }
        }
        #endregion справочники

        #region методы вывода

        /// <summary>
        /// Safe to call repeatedly: Qualifiers is cleared before refilling, so StartEditing and
        /// RefreshData do not duplicate rows. In create mode a missing project becomes the catalog
        /// default, which by the SelectedNationalProject rule does not refresh approvals.
        /// </summary>
        private void FillVm()
        {
            if (OpenMode == OrderMasterOpenMode.Create && SelectedNationalProject == null)
                SetDefaultNationalProject();

            Qualifiers.Clear();
            foreach (var qualifier in OrderData.Qualifiers)
            {
                Qualifiers.Add(new QualifierYearVM(qualifier));
            }

            IsFinansType = GetHeadAttribVM("Finans_Type") as HeadAttribComboboxVM;

        }

        #endregion методы вывода

        #region методы ввода

        /// <summary>
        /// Overrides the base factories so the shared visibility and edit-permission helpers are
        /// the financing-specific ones built over this view-model.
        /// </summary>
        public override void CreateOrderMasterItemVisibilityTools()
        {
            VisibilityTools = new FinancingOrderMasterItemVisibilityTools(this);
        }

        public override void CreateOrderMasterItemAllowEditTools()
        {
            AllowEditTools = new FinancingOrderMasterItemAllowEditTools(this);
        }

        /// <summary>
        /// Only the qualifier year sums are checked. All messages are shown, but only Error-type
        /// ones fail the page; warnings pass, and an empty list returns true.
        /// </summary>
        public override bool CheckMasterPage()
        {
            List<ErrorMessage> currentMessages = new List<ErrorMessage>();
            currentMessages.AddRange(CheckOrderQualifiersYear.CheckSum(OrderData, OrderDictionaries));
            GeneralMethods.ShowCheckResults(currentMessages);
            return currentMessages.All(x => x.Type != MessageType.Error);
        }

        public override void StartEditing()
        {
            base.StartEditing();
            FillVm();
        }

        public override void RefreshData()
        {
            FillVm();
        }

        /// <summary>
        /// The picker is seeded with the plan root, the order's competition type and id, and the
        /// first qualifier's code as LotPlan, or an empty string when there are none yet.
        /// </summary>
        private void AddQualifier()
        {
            Wnd_PlanPositionList wnd_PlanPositionList = new Wnd_PlanPositionList(Wnd_PlanPositionList.PlanPositionListMode.QualifierList, false);
            wnd_PlanPositionList.UsedPlan = OrderData.PlanRootId.ToString();
            wnd_PlanPositionList.LotPlan = Qualifiers.Count > 0 ? Qualifiers[0]?.QualifierCode : "";
            wnd_PlanPositionList.ShowUsedPlan = true;
            wnd_PlanPositionList.CompetitionType = OrderData.CompetitionType;
            wnd_PlanPositionList.OrderId = OrderData.OrderId;
            wnd_PlanPositionList.IsCooperativeCompetiton = false;
            wnd_PlanPositionList.ShowDialog();
            if (wnd_PlanPositionList.DialogResult == true && wnd_PlanPositionList.SelectedQualifiers != null)
            {
                // Each selected row becomes a new QualifierYear through direct casts; a DBNull or
                // differently typed column throws InvalidCastException, and rows already added
                // stay in the order.
                foreach (DataRow item in wnd_PlanPositionList.SelectedQualifiers)
                {
                    var newQualifier = new QualifierYear
                    {
                        Sum = (decimal)item["Summ"],
                        NationalProjectId = (int)item["NationalProject_Id"],
                        NationalProjectCode = (string)item["NationalProjectCode"],
                        NationalProjectName = (string)item["ProjectName"],
                        BudgetTypeId = (int)item["TypeBudget_Id"],
                        BudgetTypeText = (string)item["TypeBudget_Text"],
                        CustomerCode = (string)item["CodeBudget"],
                        Year = (int)item["Year"],
                        Code = (string)item["QualifierCode"]
                    };

                    // Runs before the qualifier is added, so a recognised target article can
                    // switch the order's national project and rebuild approvals first.
                    SetNationalProjectByQualifierCode(newQualifier);

                    AddQualifier(newQualifier);

                    ElementValueChanged("Qualifiers");
                }
            }
        
        }

        /// <summary>
        /// The dialog gets the current project code only when it is a real, non-default project;
        /// then the national project checker is enabled, otherwise the code is null and the checker
        /// is off.
        /// </summary>
        private void EditQualifier(object SelectedItem)
        {

            var nationalProject = Catalogs.DefaultNationalProject.NationalProjectCode == NationalProjectCode
                ? null
                : NationalProjectCode;

            var qualifierEdit = SelectedItem as QualifierYearVM;

            if (qualifierEdit != null)
            {
                var tmp = new Wnd_QualifierYearEdit(qualifierEdit.Qualifier, OrderDictionaries.Qualifiers, nationalProject)
                {
                    AllowEditSum = true,
                    AllowEditYear = true,
                    AllowEditEconomy = false, // не показывать экономические параметры
                    AllowEditKvr = true,
                    AllowEditKosgu = true,
                    AllowEditCode = true,
                    AllowEditAdditionalClassification = true,
                    AllowEditNationalProject = true,
                    AllowEditBudgetType = true,
                    VisibleKosgu = SystemUUID.IsZensaVia ? Visibility.Collapsed : Visibility.Visible,
                    VisibleEconomy = false, // не показывать экономические параметры
                    VisibilityNationalProject = false,
                    VisibilityBudgetType = false,
                    TypeBudgetList = OrderDictionaries.TypeBudgets,
                    Qualifiers = OrderDictionaries.Qualifiers,
                    UseNationalProjectChecker = !string.IsNullOrEmpty(nationalProject)
                };

                // Changes reach the wrapper only when the dialog returns true; cancelling leaves
                // the qualifier as it was.
                if (tmp.ShowDialog() == true)
                {
                    SetNationalProjectByQualifierCode(tmp.Qualifier);

                    qualifierEdit.CommitChanges(tmp.Qualifier);
                    OnPropertyChanged("Qualifiers");
                    ElementValueChanged("Qualifiers");
                }
            }
        }

        /// <summary>
        /// Applies only to a 20-character code without KOSGU and a target article longer than 5
        /// characters. The project code is the two characters at indexes 3 and 4, e.g. "0123456"
        /// gives "34"; a code missing from the catalog changes nothing.
        /// </summary>
        private void SetNationalProjectByQualifierCode(QualifierYear qualifierEdit)
        {
            if (qualifierEdit.CodeWithoutKosgu.Trim().Length == 20 && !string.IsNullOrWhiteSpace(qualifierEdit.TargetArticle) && qualifierEdit.TargetArticle.Length > 5)
            {
                var projectCode = qualifierEdit.TargetArticle.Substring(3, 2);
                var nationalProject = Catalogs.NationalProjects.FirstOrDefault(x => x.NationalProjectCode == projectCode);
                if (nationalProject != null)
                    SetNationalProject(nationalProject);
            }
        }

        private void DeleteQualifier(object SelectedItem)
        {
            var item = SelectedItem as QualifierYearVM;
            if (item != null)
                DeleteQualifier(item);
        }

        /// <summary>
        /// The copy comes from OrderData by the source's Id and goes through AddQualifier, so it
        /// lands in both the model and the Qualifiers collection.
        /// </summary>
        private void CopyQualifier(object SelectedItem)
        {
            var item = SelectedItem as QualifierYearVM;
            if (item == null) return;

                var qualifier = GetCopyQualifier(item);
                AddQualifier(qualifier);
            OnPropertyChanged("Qualifiers");
        }

        /// <summary>
        /// The model is updated first and then wrapped, so the returned wrapper refers to the same
        /// QualifierYear stored in OrderData.
        /// </summary>
        public QualifierYearVM AddQualifier(QualifierYear qualifier)
        {
            OrderData.AddQualifier(qualifier);

            var qualifierVM = new QualifierYearVM(qualifier);
            Qualifiers.Add(qualifierVM);

            return qualifierVM;
        }

        public QualifierYear GetNewQualifier()
        {
            return OrderData?.GetNewQualifier();
        }

        /// <summary>
        /// The Id is read before the wrapper is removed, then used to delete the matching model
        /// entry.
        /// </summary>
        public void DeleteQualifier(QualifierYearVM qualifier)
        {
            var qualifierId = qualifier.Id;
            Qualifiers.Remove(qualifier);
            OrderData.DeleteQualifier(qualifierId);
            OnPropertyChanged("Qualifiers");
        }

        public QualifierYear GetCopyQualifier(QualifierYearVM qualifier)
        {
            return OrderData.GetCopyQualifier(qualifier.Id);
        }
        private void ClearNationalProject()
        {
            SetDefaultNationalProject();
        }

        /// <summary>
        /// Goes through the SelectedNationalProject setter, so replacing a different existing
        /// project also rebuilds approvals.
        /// </summary>
        private void SetDefaultNationalProject()
        {
            SelectedNationalProject = Catalogs.DefaultNationalProject;
            OnPropertyChanged("NationalProjectDisplayName");
        }

        public void SetDefaultInvestProgramId()
        {
            InvestProgramId = null;
        }

        /// <summary>
        /// A nullable comparison with null is false, so this clears only when a positive id is set;
        /// the setter then still requires IsSelected.
        /// </summary>
        private void ClearInvestProgramm()
        {
            if (InvestProgramId > -0)
            {
                InvestProgramId = null;
            }
        }

        private void EditNationalProject(object SelectedItem)
        {
            var dialog = new Wnd_NationalProjects(true, false);

            if (dialog.ShowDialog() == true && dialog.SelectedNationalProject != null)
            {
                SetNationalProject(dialog.SelectedNationalProject);
            }
        }

        /// <summary>
        /// Callers in this class pass a non-null project, since its NationalProjectId is read
        /// unguarded; an equal id skips assignment and avoids an approval rebuild.
        /// </summary>
        public void SetNationalProject(NationalProject selectedNationalProject)
        {
            // The project is assigned when no project is set or the current project's id differs
            // from the chosen one.
            if (SelectedNationalProject?.NationalProjectId != selectedNationalProject.NationalProjectId)
            {
                SelectedNationalProject = selectedNationalProject;
            }
        }

        /// <summary>
        /// Null when no budget type has the current id, e.g. after TypeBudgetId is reset to 0 and
        /// no entry uses 0.
        /// </summary>
        private void SetMunicipalType()
        {
            OrderData.TypeBudgetMunicipalTypeId =
                TypeBudgets.Find(x => x.Id == TypeBudgetId)?.MunicipalType;
        }

        private void SetHeadAttribValue()
        {
            SetHeadAttribText("Finans", SelectedSourcOfFinancing);
            TypeBudgetId = 0;
        }

        private void InvestProgrammChanged()
        {
            RefreshOrderApproval();
        }
        
        /// <summary>
        /// Unsaved approvals are removed from the list outright; saved ones stay and are marked
        /// through Delete(). After RemoveAll, FirstOrDefault finds only a saved approval with that
        /// id.
        /// </summary>
        private void DeleteApproval(int? approvalId)
        {
            OrderData.OrderApprovals.RemoveAll(x => x.IsNew && x.Id == approvalId);
            OrderData.OrderApprovals.FirstOrDefault(x => x.Id == approvalId)?.Delete();
        }

        #endregion методы ввода

        #region согласующие

        /// <summary>
        /// Order matters: invest program, then order head, then national project. The project step
        /// deletes every live approval whose customer is among the project customers, so a customer
        /// shared with the investment program ends up attached to the national project.
        /// </summary>
        private void RefreshOrderApproval()
        {
            FillOrderApprovalsFromInvestProgramm();
            FillOrderApprovalsFromOrderHead();
            FillOrderApprovalsFromNationalProject();
        }

        /// <summary>
        /// A null flag counts as not set. With neither flag true, live head approvals are deleted;
        /// with either true, one approval per configured customer is added only when no live head
        /// approval exists, so repeated toggles do not duplicate them.
        /// </summary>
        private void FillOrderApprovalsFromOrderHead()
        {
            if (IsTargetProgram != true &&
                IsSociallySignificantFacilities != true)
            {
                // Ids are collected first because DeleteApproval removes items from
                // OrderApprovals, which would break enumerating it directly.
                var idsToRemove = new List<int?>();
                foreach (var approval in OrderData.OrderApprovals.Where(x => !x.IsDeleted && x.FromOrderHead))
                {
                    idsToRemove.Add(approval.Id);
                }

                idsToRemove.ForEach(x => DeleteApproval(x));
            }

            if (IsTargetProgram == true ||
                IsSociallySignificantFacilities == true)
            {
                if (OrderData.OrderApprovals.Any(x => !x.IsDeleted && x.FromOrderHead) == false)
                {
                    foreach (var customer in OrderDictionaries.CustomersForApprovalsFromOrderHead)
                    {
                        var orderApproval = GetNewOrderApproval();
                        orderApproval.CustomerId = customer.Id;
                        orderApproval.CustomerName = customer.Name;
                        orderApproval.FromOrderHead = true;
                        OrderData.OrderApprovals.Add(orderApproval);
                    }
                }
            }
        }

        private void FillOrderApprovalsFromNationalProject()
        {
            // Any exception, such as a non-numeric entry in CustIds or fewer names than ids, is
            // swallowed, leaving approvals as far as processing had reached.
            try
            {
                // This removal has no IsDeleted filter, so every approval carrying a project id is
                // passed to DeleteApproval.
                if (NationalProjectId == null)
                {
                    var idsToRemove = new List<int?>();
                    foreach (var approval in OrderData.OrderApprovals.Where(x => x.NationalProjectId != null))
                    {
                        idsToRemove.Add(approval.Id);
                    }

                    idsToRemove.ForEach(x => DeleteApproval(x));
                }

                var project = SelectedNationalProject;
                if (project != null)
                {
                    var custsIds = new List<int>();
                    var custsNames = new List<string>();

                    if (string.IsNullOrWhiteSpace(project.CustIds) == false &&
                        string.IsNullOrWhiteSpace(project.CustNames) == false)
                    {
                        // Ids are space-separated and names comma-separated, paired by index: "12
                        // 34" with "A,B" gives (12, A) and (34, B). If either string is blank both
                        // lists stay empty, so only other projects' approvals are removed and none
                        // are added.
                        custsIds = project.CustIds.Split(' ').Select(x => Convert.ToInt32(x)).ToList();
                        custsNames = project.CustNames.Split(',').ToList();
                    }

                    // Removes live approvals of another project and any live approval for one of
                    // this project's customers, whatever its source, before re-adding them tagged
                    // with this project.
                    var idsToRemove = new List<int?>();
                    foreach (var approval in OrderData.OrderApprovals.Where(x =>
                        !x.IsDeleted &&
                        ((x.NationalProjectId != null &&
                          x.NationalProjectId != project.NationalProjectId) ||
                         custsIds.Any(a => a == x.CustomerId))))
                    {
                        idsToRemove.Add(approval.Id);
                    }

                    idsToRemove.ForEach(x => DeleteApproval(x));

                    for (int i = 0; i < custsIds.Count; i++)
                    {
                        var orderApproval = GetNewOrderApproval();
                        orderApproval.CustomerId = custsIds[i];
                        orderApproval.CustomerName = custsNames[i];
                        orderApproval.NationalProjectId = NationalProjectId;
                        OrderData.OrderApprovals.Add(orderApproval);
                    }
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Согласующие из программы.
        /// Если удаляется программа, согласующие удаляются
        /// </summary>
        private void FillOrderApprovalsFromInvestProgramm()
        {
            // A null id removes live approvals from any program; with no matching dictionary entry
            // nothing is added afterwards.
            if (InvestProgramId == null)
            {
                var idsToRemove = new List<int?>();
                foreach (var approval in OrderData.OrderApprovals.Where(x => !x.IsDeleted && x.InvestProgrammId != null))
                {
                    idsToRemove.Add(approval.Id);
                }

                idsToRemove.ForEach(x => DeleteApproval(x));
            }


            var investProgramm =
                OrderDictionaries.InvestPrograms.FirstOrDefault(x => x.Id == InvestProgramId);

            if (investProgramm != null)
            {
                // Customers are keyed by customer id with the name as value; approvals of another
                // program or for any of these customers are deleted, then one is added per entry.
                var custs = investProgramm.Customers;

                var idsToRemove = new List<int?>();
                foreach (var approval in OrderData.OrderApprovals.Where(x =>
                    !x.IsDeleted &&
                    ((x.InvestProgrammId != null &&
                      x.InvestProgrammId != investProgramm.Id) ||
                     custs.ContainsKey(x.CustomerId))))
                {
                    idsToRemove.Add(approval.Id);
                }

                idsToRemove.ForEach(x => DeleteApproval(x));

                foreach (var cust in custs)
                {
                    var orderApproval = GetNewOrderApproval();
                    orderApproval.CustomerId = cust.Key;
                    orderApproval.CustomerName = cust.Value;
                    orderApproval.InvestProgrammId = InvestProgramId;
                    OrderData.OrderApprovals.Add(orderApproval);
                }
            }
        }
        #endregion согласующие
    }


}
