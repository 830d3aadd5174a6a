/*
 * A WPF user control that displays and edits a payment calendar: its stages, the budget-code lines
 * attached to each stage, per-code totals and the budget and OKTMO codes. The host calls Refresh
 * to supply the calendar and its lookup lists. Refresh aligns the stages with the year qualifiers
 * and then raises change notifications, so the XAML bindings re-read the computed properties.
 * Toolbar, grid and checkbox handlers change the calendar directly, or through dialogs, and then
 * raise notifications again. Most AllowEdit properties are computed from the calendar's flags and
 * only update when a handler raises their names.
 */
using DevExpress.Xpf.Core;
using Velvotra.Common.WPF.Order;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CheckBox = System.Windows.Controls.CheckBox;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Логика взаимодействия для UC_PaymentCalendar.xaml
    /// </summary>
    public partial class UC_PaymentCalendar : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, (new PropertyChangedEventArgs(name)));
            }
        }

        public PaymentCalendar PaymentCalendar { get; set; }

        /// <summary>
        /// Returns null while no calendar is set, such as during construction. Deleted stages are
        /// not filtered out here.
        /// </summary>
        public List<PaymentStage> PaymentStages => PaymentCalendar?.Stages.ToList();

        /// <summary>
        /// Flattens the lines of every stage and skips deleted ones. Deleted stages still
        /// contribute their non-deleted lines.
        /// </summary>
        public IEnumerable<PaymentStageQualifier> PaymentStageQualifiers => PaymentCalendar?.Stages
            .SelectMany(x => x.StageQualifiers)
            .Where(x => !x.IsDeleted);

        /// <summary>
        /// Sums line amounts per qualifier code. For example, lines A=100, A=50 and B=30 give
        /// {A:150, B:30}. When there is no calendar the result is null.
        /// </summary>
        public Dictionary<string, decimal> PaymentStagePositionsTotal => PaymentStageQualifiers
            ?.GroupBy(x => x.QualifierCode)
            .ToDictionary(x => x.Key,
                x => x.Sum(s => s.Summ));

        /// <summary>
        /// Null compares as false, so the totals panel stays hidden until a calendar with at least
        /// one live line is loaded.
        /// </summary>
        public bool PaymentStagePositionsTotalVisibility => PaymentStageQualifiers?.Count() > 0;

        public bool AllowEdit { get; set; }

        public PlanReadOnlyFields ReadOnlyFields { get; set; }

        public bool AllowEditSumm => AllowEdit && PaymentCalendar != null && PaymentCalendar.IsSeveralStages;

        /// <summary>
        /// A null ReadOnlyFields counts as not read-only. The same rule applies to every flag below
        /// that checks it.
        /// </summary>
        public bool AllowEditIsRelativeTerms => AllowEdit && !(ReadOnlyFields?.PaymentCalendar ?? false);

        /// <summary>
        /// Start date and "from conclusion" exclude each other. Once FromConclusion is set, the
        /// start date locks, and a set NotEarlierConclusion locks FromConclusion.
        /// </summary>
        public bool AllowEditStartDate => AllowEdit 
            && !(ReadOnlyFields?.PaymentCalendar ?? false) 
            && PaymentCalendar != null
            && !PaymentCalendar.FromConclusion;

        public bool AllowEditEndDate => AllowEdit && !(ReadOnlyFields?.PaymentCalendar ?? false);

        public bool AllowEditRelativeStartDays => AllowEdit && !(ReadOnlyFields?.PaymentCalendar ?? false);

        public bool AllowEditRelativeTermDays => AllowEdit && !(ReadOnlyFields?.PaymentCalendar ?? false);
        
        public bool AllowEditIsSeveralStages => AllowEdit && !(ReadOnlyFields?.PaymentCalendar ?? false);

        public bool AllowEditFromConclusion => AllowEdit
            && !(ReadOnlyFields?.PaymentCalendar ?? false)
            && PaymentCalendar != null
            && !PaymentCalendar.NotEarlierConclusion;

        public bool AllowEditNotEarlierConclusion => AllowEdit
            && !(ReadOnlyFields?.PaymentCalendar ?? false)
            && PaymentCalendar != null
            && !PaymentCalendar.FromConclusion;

        /// <summary>
        /// OKTMO can be edited only when no budget entry with the calendar's budget code carries a
        /// nonblank OKTMO. If BudgetCodes is null, the lookup is null and editing is allowed.
        /// </summary>
        public bool AllowEditOKTMOCode => AllowEdit 
            && PaymentCalendar != null
            && BudgetCodes?.FirstOrDefault(b => b.BudgetCode == PaymentCalendar.BudgetCode 
                && !string.IsNullOrWhiteSpace(b.OKTMOCode)) == null;

        private bool _koksEnabled;

        public bool KOKSEnabled 
        {
            get
            {
                return _koksEnabled;
            }

            set
            {
                _koksEnabled = value;
                // The notification fires before the lines are cleared. Turning the flag off strips
                // the KOKS catalog reference from every live line.
                OnPropertyChanged("KOKSEnabled");

                if (!_koksEnabled)
                {
                    PaymentStageQualifiers?.ToList()
                        .ForEach(q => q.CatalogKOKS_Id = null);
                }
            }
        }


        private bool _canSendPlanKbk;

        public bool CanSendPlanKbk
        {
            get
            {
                return _canSendPlanKbk;
            }

            set
            {
                _canSendPlanKbk = value;
                OnPropertyChanged("CanSendPlanKbk");
            }
        }

        public List<CustomerBudget> BudgetCodes { get; set; }

        public List<TypeBudget> TypeBudgets { get; set; }

        public List<QualifierYear> Qualifiers { get; set; }

        public List<UniformEntity_CatalogKOKS> CatalogKOKS { get; set; }

        public List<MyItems> DaysType { get; set; }

        public int EntityId { get; set; }

        /// <summary>
        /// The calendar is still null here, so the computed properties give null or false and the
        /// grid starts empty.
        /// </summary>
        public UC_PaymentCalendar()
        {
            InitializeComponent();

            RefreshPaymentCalendar();
        }

        /// <summary>
        /// The paymentCalendar argument is dereferenced below without a null check. EntityId is not
        /// set here, so any stages built use whatever EntityId already holds.
        /// </summary>
        public void Refresh(
            bool allowEdit,
            PaymentCalendar paymentCalendar,
            List<QualifierYear> qualifiers,
            List<UniformEntity_CatalogKOKS> catalogKOKS,
            List<TypeBudget> typeBudgets,
            List<CustomerBudget> customerBudgets,
            List<MyItems> daysType,
            PlanReadOnlyFields readOnlyFields = null)
        {
            this.AllowEdit = allowEdit;
            this.PaymentCalendar = paymentCalendar;
            this.Qualifiers = qualifiers;
            this.CatalogKOKS = catalogKOKS;
            this.TypeBudgets = typeBudgets;
            this.BudgetCodes = customerBudgets;
            this.ReadOnlyFields = readOnlyFields;
            this.DaysType = daysType;

            // Zero live stages builds stages according to IsSeveralStages. Exactly one live stage
            // is synced with the qualifiers. Two or more are left as loaded.
            if (PaymentCalendar.Stages.Count(s => !s.IsDeleted) == 0)
            {
                RefreshSeveralStages();
            }
            else if (PaymentCalendar.Stages.Count(s => !s.IsDeleted) == 1)
            {
                RefreshStage();
            }

            // The OKTMO code is pulled from the budget list only in edit mode. If no entry
            // matches, SetOKTMOCode receives null and only refreshes OKTMO editability.
            if (!string.IsNullOrWhiteSpace(PaymentCalendar.BudgetCode)
                && AllowEdit)
            {
                SetOKTMOCode(BudgetCodes.FirstOrDefault(c => c.BudgetCode.Equals(this.PaymentCalendar.BudgetCode)));
            }

            // The computed AllowEdit flags depend on the newly assigned fields. They are notified
            // explicitly because the getters have no change tracking of their own.
            OnPropertyChanged("AllowEdit");
            OnPropertyChanged("PaymentCalendar");
            OnPropertyChanged("CatalogKOKS");
            OnPropertyChanged("TypeBudgets");
            OnPropertyChanged("BudgetCodes");
            OnPropertyChanged("DaysType");
            OnPropertyChanged("AllowEditSumm");
            OnPropertyChanged("AllowEditIsRelativeTerms");
            OnPropertyChanged("AllowEditStartDate");
            OnPropertyChanged("AllowEditEndDate");
            OnPropertyChanged("AllowEditRelativeStartDays");
            OnPropertyChanged("AllowEditRelativeTermDays");
            OnPropertyChanged("AllowEditIsSeveralStages");
            OnPropertyChanged("AllowEditFromConclusion");
            OnPropertyChanged("AllowEditNotEarlierConclusion");
            OnPropertyChanged("AllowEditOKTMOCode");

            RefreshPaymentCalendar();
        }

        /// <summary>
        /// Re-raises every property computed from the stages, so bindings rebuild their lists and
        /// totals after any stage or line change.
        /// </summary>
        private void RefreshPaymentCalendar()
        {
            OnPropertyChanged("PaymentStages");
            OnPropertyChanged("PaymentStageQualifiers");
            OnPropertyChanged("PaymentStagePositionsTotal");
            OnPropertyChanged("PaymentStagePositionsTotalVisibility");
        }

        private void bbiAddPayment_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // A negative EntityId makes the button do nothing.
            if (this.EntityId < 0)
            {
                return;
            }

            PaymentStage selectedStage = null;

            var stageListWnd = new Wnd_PaymentStageList(this.EntityId, PaymentCalendar, AllowEdit) 
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    IsSelection = true,
                    DaysType = this.DaysType
                };

            // The dialog receives the calendar itself, so the grid is refreshed whether it was
            // confirmed or cancelled.
            if (stageListWnd.ShowDialog() == true)
            {
                selectedStage = stageListWnd.SelectedStage;

                RefreshPaymentCalendar();
            }
            else
            {
                RefreshPaymentCalendar();
                return;
            }

            if (selectedStage != null)
            {
                // A year qualifier is hidden only if it is not deleted and a live line of the
                // chosen stage was created from it. Deleted year qualifiers are not filtered by
                // this test.
                var qualifiersList = new Wnd_QualifierCodeSelection(
                    this.Qualifiers.Where(x => !selectedStage.StageQualifiers.Any(s => !x.IsDeleted && !s.IsDeleted && s.CreatedFrom == x.Id)).ToList()
                    )
                {
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
                };

                List<QualifierYear> selectedPositions = null;

                if (qualifiersList.ShowDialog() == true)
                {
                    var sp = qualifiersList.SelectedPositions as List<QualifierYear>;
                    if (sp != null)
                    {
                        selectedPositions = sp;
                    }
                }
                else
                {
                    // Cancelling the code selection ends the operation after the message. The
                    // stage stays as it was.
                    DXMessageBox.Show("Не выбраны КБК!", "Отмена операции!", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                foreach (var qualifier in selectedPositions)
                {
                    // Each chosen qualifier becomes a new line of the stage, filled from that
                    // qualifier. Unlike RefreshStage, Summ is not copied from the qualifier's Sum.
                    var paymentStageQualifier = PaymentCalendar.GetNewPaymentStageQualifier(selectedStage.Id);
                    paymentStageQualifier.FillFromQualifier(qualifier);
                    selectedStage.StageQualifiers.Add(paymentStageQualifier);
                }

                RefreshPaymentCalendar();
                dgPaymentCalendar.RefreshData();
            }
        }

        private void bbiRemovePayment_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Only a focused line row can be removed. Any other current item, or no selection, is
            // ignored.
            var sp = dgPaymentCalendar.CurrentItem as PaymentStageQualifier;

            if (sp == null)
            {
                return;
            }
            
            PaymentCalendar.DeleteStagePosition(sp);
            RefreshPaymentCalendar();
        }

        /// <summary>
        /// Posts the active editor's value while it is still changing, so the row's data is updated
        /// without waiting for the editor to close.
        /// </summary>
        private void DgPaymentCalendar_OnCellValueChanging(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            (sender as DevExpress.Xpf.Grid.TableView)?.PostEditor();
        }

        private void DgPaymentCalendar_OnCellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Only the totals depend on cell values, so only they are recomputed.
            OnPropertyChanged("PaymentStagePositionsTotal");
        }

        private void beOKTMO_OnDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // The catalog opens on the current OKTMO code, or on an empty string when none is set.
            // Cancelling keeps the old code.
            var oktmoWindow = 
                new Wnd_Catalog(CatalogMetaType.OKTMO)
                {
                    SavedCode = this.PaymentCalendar.OKTMOCode ?? string.Empty,
                    OpenForFilter = false
                };

            if (oktmoWindow.ShowDialog() == true)
            {
                this.PaymentCalendar.OKTMOCode = oktmoWindow.SavedCode;
                OnPropertyChanged("PaymentCalendar");
            }
        }

        private void cbIsRelativeTerms_Checked(object sender, RoutedEventArgs e)
        {
            // Relative terms and dates affect how stages are shown, so the stage list is rebuilt
            // and the grid redrawn.
            OnPropertyChanged("PaymentStages");
            dgPaymentCalendar.RefreshData();
        }

        private void DateEdit_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            OnPropertyChanged("PaymentStages");
            dgPaymentCalendar.RefreshData();
        }

        private void cbIsSeveralStages_Checked(object sender, RoutedEventArgs e)
        {
            // The stages are rebuilt only when the calendar reports IsChanged. Otherwise the
            // existing stages are kept.
            if (PaymentCalendar.IsChanged)
            {
                RefreshSeveralStages();
            }
        }

        private void RefreshSeveralStages()
        {
            if (PaymentCalendar.IsSeveralStages)
            {
                // Several-stage mode calls the qualifier-based builder twice. Single-stage mode
                // calls the default builder once.
                PaymentCalendar.ClearStages();

                PaymentCalendar.GetNewPaymentStageWhithStageQualifiers(EntityId, this.Qualifiers);
                PaymentCalendar.GetNewPaymentStageWhithStageQualifiers(EntityId, this.Qualifiers);
            }
            else
            {
                PaymentCalendar.ClearStages();

                PaymentCalendar.GetNewDefaultPaymentStage(EntityId, this.Qualifiers);
            }

            // AllowEditSumm reads IsSeveralStages, so it must be re-evaluated after the mode is
            // applied.
            OnPropertyChanged("AllowEditSumm");

            RefreshPaymentCalendar();
            dgPaymentCalendar.RefreshData();
        }

        private void RefreshStage()
        {
            // Stages[0] is the first stage in the list, counting deleted ones too. In
            // several-stage mode nothing is changed.
            var stage = PaymentCalendar.Stages[0];

            if (!PaymentCalendar.IsSeveralStages)
            {
                // First pass: a line whose source qualifier is missing or deleted is marked
                // deleted through Delete(), not removed from the list.
                foreach (var sQualifier in stage.StageQualifiers)
                {
                    if (Qualifiers.Find(q => !q.IsDeleted && q.Id == sQualifier.CreatedFrom) == null)
                    {
                        sQualifier.Delete();
                    }
                }

                // Second pass: each entry of Qualifiers gets exactly one live line carrying its
                // Sum. For example, a qualifier with Id 7 and Sum 500 whose line holds 300 is set
                // to 500. A qualifier with no live line gets a new one.
                foreach (var qualifier in Qualifiers)
                {
                    var scQualifier = stage.StageQualifiers.FirstOrDefault(q => !q.IsDeleted && q.CreatedFrom == qualifier.Id);

                    if (scQualifier == null)
                    {
                        var pqualifier = PaymentCalendar.GetNewPaymentStageQualifier(stage.Id);
                        pqualifier.FillFromQualifier(qualifier);
                        pqualifier.Summ = qualifier.Sum;
                        stage.StageQualifiers.Add(pqualifier);
                    }
                    else if (scQualifier.Summ != qualifier.Sum)
                    {
                        scQualifier.Summ = qualifier.Sum;
                    }
                }

                RefreshPaymentCalendar();
                dgPaymentCalendar.RefreshData();
            }
        }

        private void cbNotEarlierConclusion_Checked(object sender, RoutedEventArgs e)
        {
            // Only AllowEditFromConclusion reads NotEarlierConclusion, so it is the only flag
            // re-evaluated.
            OnPropertyChanged("AllowEditFromConclusion");
        }

        private void cbFromConclusion_Checked(object sender, RoutedEventArgs e)
        {
            if (PaymentCalendar.IsChanged)
            {
                // PaymentCalendar is re-raised only when the calendar reports a change. The two
                // dependent flags are always re-evaluated.
                OnPropertyChanged("PaymentCalendar");
            }

            OnPropertyChanged("AllowEditStartDate");
            OnPropertyChanged("AllowEditNotEarlierConclusion");
        }

        private void cbBudgetCode_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // A cleared selection passes null, which leaves the calendar unchanged and only
            // updates OKTMO editability.
            var selectedCode = cbBudgetCode.SelectedItem as CustomerBudget;
            SetOKTMOCode(selectedCode);
        }

        private void SetOKTMOCode(CustomerBudget code)
        {
            if (code != null)
            {
                PaymentCalendar.BudgetCode = code.BudgetCode;

                // A blank OKTMO in the budget entry keeps the calendar's current OKTMO code.
                // AllowEditOKTMOCode then unlocks the field so it can be entered manually.
                if (!string.IsNullOrWhiteSpace(code.OKTMOCode))
                {
                    PaymentCalendar.OKTMOCode = code.OKTMOCode;
                }

                OnPropertyChanged("PaymentCalendar");
            }

            OnPropertyChanged("AllowEditOKTMOCode");
        }
    }
}
