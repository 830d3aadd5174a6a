/*
 * Dialog over a delivery calendar's stages with two modes. The editing constructor works on
 * CreateEditingCopy of the calendar, so adding and removing change only the copy. Save commits
 * pending grid edits, then writes the copy back with CommitChanges. The selection constructor uses
 * the calendar itself, and Apply returns the grid's current stage in SelectedStage. Stages and
 * PaymentStages are rebuilt filtered lists, so the grid learns of changes only through
 * PropertyChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Логика взаимодействия для Wnd_DeliveryStageList.xaml: этапы графика поставки (правка или выбор этапа),
    /// как Wnd_PaymentStageList у графика оплаты
    /// </summary>
    public partial class Wnd_DeliveryStageList : DXWindow, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private readonly DeliveryCalendar _originalCalendar;

        public int EntityId { get; set; }

        public bool AllowEdit { get; private set; }

        public bool IsSelection { get; private set; }

        public DeliveryCalendar Calendar { get; private set; }

        /// <summary>
        /// A new list without deleted stages is built on every read; bindings see additions and
        /// removals only after PropertyChanged for Stages.
        /// </summary>
        public IEnumerable<DeliveryStage> Stages => Calendar?.Stages?.Where(x => !x.IsDeleted).ToList();

        public DeliveryStage SelectedStage { get; private set; }

        private PaymentCalendar _paymentCalendar;
        /// <summary>
        /// График оплаты: его этапы выбираются для этапов поставки
        /// </summary>
        public PaymentCalendar PaymentCalendar
        {
            get { return _paymentCalendar; }
            set
            {
                _paymentCalendar = value;
                // The payment stage list is derived from this calendar, so the change is announced
                // under PaymentStages; nothing is raised for PaymentCalendar itself.
                OnPropertyChanged(nameof(PaymentStages));
            }
        }

        public IEnumerable<PaymentStage> PaymentStages => PaymentCalendar?.Stages?.Where(x => !x.IsDeleted).ToList();

        public List<MyItems> DaysType { get; set; }

        /// <summary>
        /// Правка этапов: работает с копией, график меняется только при сохранении
        /// </summary>
        public Wnd_DeliveryStageList(int entityId, DeliveryCalendar calendar, bool allowEdit)
        {
            EntityId = entityId;
            AllowEdit = allowEdit;
            // Kept so Save can write the copy back. Selection mode leaves it null, so saving
            // belongs to the editing mode only.
            _originalCalendar = calendar;
            Calendar = calendar.CreateEditingCopy();
            InitializeComponent();
        }

        /// <summary>
        /// Выбор этапа
        /// </summary>
        public Wnd_DeliveryStageList(DeliveryCalendar calendar)
        {
            IsSelection = true;
            Calendar = calendar;
            InitializeComponent();
        }

        private void btnAddStage_Click(object sender, RoutedEventArgs e)
        {
            // The new stage gets EntityId, which is 0 in selection mode.
            Calendar.Stages.Add(Calendar.GetNewDeliveryStage(EntityId));
            OnPropertyChanged(nameof(Stages));
        }

        private void btnRemoveStage_Click(object sender, RoutedEventArgs e)
        {
            var stage = gcStages.CurrentItem as DeliveryStage;
            if (stage == null) return;
            // Removal goes through the calendar's DeleteStage. Refreshing Stages reapplies the
            // IsDeleted filter.
            Calendar.DeleteStage(stage);
            OnPropertyChanged(nameof(Stages));
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The cell being edited is committed first, so its value is already in the copy when
            // CommitChanges copies it back.
            dgStagesView.CommitEditing();
            _originalCalendar.CommitChanges(Calendar);
            DialogResult = true;
            Close();
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // May be null when no row is current; DialogResult is still set to true.
            SelectedStage = gcStages.CurrentItem as DeliveryStage;
            DialogResult = true;
            Close();
        }
    }
}
