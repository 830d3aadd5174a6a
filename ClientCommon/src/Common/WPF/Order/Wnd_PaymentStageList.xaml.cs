/*
 * A DevExpress WPF dialog that lists the non-deleted stages of a PaymentCalendar and lets the user
 * edit them or pick one. The editing constructor binds the grid to the result of
 * CreateEditingCopy, and only SaveButton_Click or SaveStages pass that calendar to CommitChanges
 * on the instance given in. OnValidateRow reports per-row errors and sets IsError, which together
 * with AllowEditCalendar decides AllowSave. In the selection constructor, btnApply_OnClick returns
 * the chosen row in SelectedStage.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order
{
    /// <summary>
    /// Логика взаимодействия для Wnd_PaymentStageList.xaml
    /// </summary>
    public partial class Wnd_PaymentStageList : DXWindow, INotifyPropertyChanged
    {
        #region Constructors

        /// <summary>
        /// Calendar stays null here, so the derived properties return false or null through their
        /// null-conditional reads.
        /// </summary>
        public Wnd_PaymentStageList()
        {
            InitializeComponent();
        }

        public Wnd_PaymentStageList(int entityId, PaymentCalendar calendar, bool allowEdit)
        {
            // These are set before InitializeComponent, so the bindings it creates read the final
            // values at once; the notifications raised here have no listeners yet.
            AllowEditCalendar = allowEdit;
            EntityId = entityId;
            _originalCalendar = calendar;
            // Calendar holds the copy being edited, while _originalCalendar is the instance that
            // receives CommitChanges.
            Calendar = _originalCalendar.CreateEditingCopy();
            InitializeComponent();
        }

        public Wnd_PaymentStageList(PaymentCalendar calendar)
        {
            // In this mode _originalCalendar is unset and AllowEditCalendar stays false, so
            // AllowSave is false and btnApply_OnClick skips SaveStages.
            IsSelection = true;
            Calendar = calendar;
            InitializeComponent();

        }

        #endregion


        #region Properties
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Property names are passed as strings, so they must match the binding paths exactly.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public int EntityId { get; set; }

        private bool _allowEditCalendar;

        private PaymentCalendar _originalCalendar;


        public bool AllowEditCalendar
        {
            get => _allowEditCalendar;
            // AllowEdit and AllowSave are computed from this field, so their notifications are
            // raised with it.
            set
            {
                _allowEditCalendar = value;
                OnPropertyChanged("AllowEditCalendar");
                OnPropertyChanged("AllowEdit");
                OnPropertyChanged("AllowSave");
            }
        }

        public bool AllowEdit => AllowEditCalendar;

        private PaymentCalendar _calendar;

        public PaymentCalendar Calendar
        {
            get => _calendar;
            set
            {
                _calendar = value;
                OnPropertyChanged("Calendar");
                OnPropertyChanged("Stages");
                OnPropertyChanged("IsRelativeTerms");

            }
        }

        private bool _isSelection;

        public bool IsSelection
        {
            get => _isSelection;
            set
            {
                _isSelection = value;
                OnPropertyChanged("IsSelection");
                OnPropertyChanged("AllowEdit");
            }
        }

        private bool _isError;

        public bool IsError
        {
            get => _isError;
            set
            {

                // The equality guard means repeated validations with the same outcome raise no
                // events.
                if (_isError != value)
                {
                    _isError = value;
                    OnPropertyChanged("IsError");
                    OnPropertyChanged("AllowSave");
                }
            }
        }

        /// <summary>
        /// For example, with no row error and editing allowed this is true; one invalid row sets
        /// IsError and it becomes false.
        /// </summary>
        public bool AllowSave => !IsError && AllowEditCalendar;
        public bool IsRelativeTerms => Calendar?.IsRelativeTerms ?? false;
        public bool FromConclusion => Calendar?.FromConclusion ?? false;
        public bool NotEarlierConclusion => Calendar?.NotEarlierConclusion ?? false;

        /// <summary>
        /// The stages are filtered on every read and are never removed from the list. The result is
        /// null when Calendar or its Stages is null.
        /// </summary>
        public IEnumerable<PaymentStage> Stages => Calendar?.Stages?.Where(x => !x.IsDeleted);

        public PaymentStage SelectedStage { get; set; }

        public int SelectedStageId { get; set; }

        private List<MyItems> _daysType = new List<MyItems>();

        public List<MyItems> DaysType
        {
            get => _daysType;
            set
            {
                _daysType = value;
                OnPropertyChanged("DaysType");
            }
        }

        #endregion

        private void bbiRemoveStage_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // The grid's focused row is used, not the selection; nothing happens when no row is
            // focused.
            var found = dgStagesView.Grid.CurrentItem as PaymentStage;
            if (found == null) return;

            Calendar.DeleteStage(found);

            gcStages.RefreshData();
        }

        private void bbiAddStage_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // The new stage is built for EntityId and appended to the editing calendar.
            // MoveLastRow then focuses the grid's last row, which is taken to be the new one.
            var stage = Calendar.GetNewPaymentStage(EntityId);
            Calendar.Stages.Add(stage);

            gcStages.RefreshData();

            dgStagesView.MoveLastRow();

        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Committing first writes the value still in the active cell editor into its stage
            // before the check below reads it.
            dgStagesView.CommitEditing();
            // A non-deleted stage fails when it uses absolute terms and lacks EndDate, or lacks
            // BeginDate without FromConclusion, or when it uses relative terms and lacks StartDays
            // or TermDays. Example: absolute terms, FromConclusion true, EndDate set and BeginDate
            // null passes. Date order is not checked here.
            if (Calendar.Stages.Any(x=>!x.IsDeleted && ((!x.IsRelativeTerms && ((!x.FromConclusion && !x.BeginDate.HasValue) || !x.EndDate.HasValue)) ||
                                                        (x.IsRelativeTerms && (!x.StartDays.HasValue || !x.TermDays.HasValue)))))
            {
                DXMessageBox.Show("Один из этапов заполнен некорректно!", "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Unlike SaveStages, Calendar is left pointing at the edited copy because the window
            // closes right after.
            _originalCalendar.CommitChanges(Calendar);

            DialogResult = true;
            Close();
        }

        private void btnApply_OnClick(object sender, RoutedEventArgs e)
        {
            // The Id is read before SaveStages replaces Calendar, and the stage is then looked up
            // by Id in the current Calendar rather than kept as the old row object.
            var selectedStageId = (gcStages.SelectedItem as PaymentStage)?.Id;
            if (AllowEditCalendar)
            {
                SaveStages();
                // A failed check leaves the dialog open so the user can correct the rows.
                if (!_stagesSaved) return;
            }

            if (selectedStageId != null)
                SelectedStage = Calendar.Stages.FirstOrDefault(s => !s.IsDeleted && s.Id == selectedStageId);
            DialogResult = true;
            Close();

        }

        private bool _stagesSaved;

        private void SaveStages()
        {
            // Resetting first keeps an earlier success from letting btnApply_OnClick close after a
            // failed check.
            _stagesSaved = false;
            dgStagesView.CommitEditing();
            if (Calendar.Stages.Any(x => !x.IsDeleted && ((!x.IsRelativeTerms && ((!x.FromConclusion && !x.BeginDate.HasValue) || !x.EndDate.HasValue)) ||
                                                        (x.IsRelativeTerms && (!x.StartDays.HasValue || !x.TermDays.HasValue)))))
            {
                DXMessageBox.Show("Один из этапов заполнен некорректно!", "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            _originalCalendar.CommitChanges(Calendar);
            // After the commit the grid is bound to the original calendar, so any further edits in
            // this window change that instance directly.
            Calendar = _originalCalendar;
            OnPropertyChanged("Stages");
            _stagesSaved = true;
        }

        private void bbiSaveStage_OnItemClick(object sender, ItemClickEventArgs e)
        {
            SaveStages();
        }

        private void OnValidateRow(object sender, GridRowValidationEventArgs e)
        {
            // Every read casts e.Row to PaymentStage. The checks run in order and a later failure
            // overwrites ErrorContent; with relative terms and both day counts empty, the
            // end-of-stage message is the one shown.
            var fromConclusion = ((PaymentStage)e.Row).FromConclusion;
            var isRelativeTerms = ((PaymentStage)e.Row).IsRelativeTerms;
            var startDays = ((PaymentStage)e.Row).StartDays;
            var termDays = ((PaymentStage)e.Row).TermDays;
            var beginDate = ((PaymentStage)e.Row).BeginDate;
            var endDate = ((PaymentStage)e.Row).EndDate;

            if (isRelativeTerms)
            {
                if (startDays == null)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = "Дата начала этапа должна быть заполнена!";
                }
                if (termDays == null)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = "Дата окончания этапа должна быть заполнена!";
                }

                if (startDays != null && termDays != null)
                    if (startDays > termDays)
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = "Дата начала этапа не должна быть больше даты окончания этапа!";
                    }
            }
            else
            {
                if (beginDate == null && !fromConclusion)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = "Дата начала этапа должна быть заполнена!";
                }
                if (endDate == null)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = "Дата окончания этапа должна быть заполнена!";
                }

                if (beginDate != null && endDate != null)
                    if (beginDate > endDate)
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = "Дата начала этапа не должна быть больше даты окончания этапа!";
                    }
            }

            // IsError reflects only the most recently validated row, so validating a valid row
            // clears it even if another row is still wrong.
            IsError = !e.IsValid;
        }

        private void OnInvalidRowException(object sender, InvalidRowExceptionEventArgs e)
        {
            // The grid takes no action of its own for an invalid row and leaves the error set in
            // OnValidateRow to show.
            e.ExceptionMode = ExceptionMode.NoAction;
        }

        /// <summary>
        /// Posting the editor on every change writes the value into the row at once, so a toggled
        /// checkbox counts before the cell is left.
        /// </summary>
        private void dgStagesView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            (sender as TableView)?.PostEditor();
        }

        private void dgStagesView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // FromConclusion decides whether BeginDate may be edited. Setting CurrentItem to null
            // and back raises CurrentItemChanged, so gcStages_CurrentItemChanged recomputes that
            // for the same row.
            if (e.Column.FieldName == "FromConclusion")
            {
                var tmp = gcStages.CurrentItem;
                OnPropertyChanged("Stages");
                gcStages.CurrentItem = null;
                gcStages.CurrentItem = tmp;
            }
            
        }


        private void gcStages_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            var currentStage = (sender as GridControl)?.CurrentItem as PaymentStage;
            if (currentStage != null)
            {
                // Example: with AllowEdit true and FromConclusion true, BeginDate is locked, which
                // matches the validation that skips BeginDate in that case.
                gcStages.Columns["BeginDate"].AllowEditing = AllowEdit && !currentStage.FromConclusion
                    ? DevExpress.Utils.DefaultBoolean.True
                    : DevExpress.Utils.DefaultBoolean.False;
            }
        }

    }
}
