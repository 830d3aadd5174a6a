/*
 * Backs a WPF user control that shows the delivery stages of a DeliveryCalendar, their positions
 * and a totals row. The computed stage, position and total properties are rebuilt from the
 * calendar on every read, so RefreshDeliveryCalendar only has to raise change notifications for
 * the bindings to re-read them. Refresh loads the calendar, positions and edit flags from outside.
 * The toolbar handlers open dialogs to edit stages, add positions to a stage, remove the current
 * row or preview a report, and the handlers that change data end with a refresh. The handlers
 * expect DeliveryCalendar to be set before they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.Order;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.CommonData;

// ReSharper disable once CheckNamespace
namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Interaction logic for UC_DeliveryCalendar.xaml
    /// </summary>
    public partial class UC_DeliveryCalendar : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // Property names are passed as plain strings, so renaming a bound property means
            // changing the matching string here as well.
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
        /// <summary>
        /// Календарь поставок
        /// </summary>
        public DeliveryCalendar DeliveryCalendar { get; set; }
        /// <summary>
        /// Этапы поставки плана
        /// </summary>
        public List<DeliveryStage> DeliveriStages => this.DeliveryCalendar?.Stages.ToList();
        /// <summary>
        /// Позиции в этапах поставки плана
        /// </summary>
        public IEnumerable<DeliveryStagePosition> DeliveriStagePositions => this.DeliveryCalendar?.Stages
            .SelectMany(x => x.StagePositions).Where(x => !x.IsDeleted);

        /// <summary>
        /// Подсчет итогового количества по позициям
        /// </summary>
        public Dictionary<int, decimal> DeliveriStagePositionsTotal => this.DeliveriStagePositions?
            .GroupBy(x => x.Number)
            .ToDictionary(x => x.Key, y => y.Sum(s => s.Quantity));
        /// <summary>
        /// Видимость итоговой строки 
        /// </summary>
        public bool DeliveriStagePositionsTotalVisibility => this.DeliveriStagePositions?.Count() > 0 ;

        /// <summary>
        /// Возможность редактирования значений
        /// </summary>
        public bool AllowEdit { get; set; }

        /// <summary>
        /// Признак блокировки редактирования плана
        /// </summary>
        public PlanReadOnlyFields ReadOnlyFields { get; set; }

        /// <summary>
        /// Список позиций плана
        /// </summary>
        public List<Position> Positions { get; set; }
        /// <summary>
        /// PaymentCalendar and DaysType are only handed on to the stage list dialog in
        /// btnOrderDeliveryStages_OnClick.
        /// </summary>
        public PaymentCalendar PaymentCalendar { get; set; }
        public List<MyItems> DaysType { get; set; }

        public UC_DeliveryCalendar()
        {
            this.InitializeComponent();
            // No calendar is set yet, so the computed properties read null and the totals row is
            // hidden, because a null count compared with zero is false.
            this.RefreshDeliveryCalendar();
        }

        /// <summary>
        /// Only AllowEdit, DeliveryCalendar and the derived properties are announced; Positions and
        /// ReadOnlyFields are stored without notifications.
        /// </summary>
        public void Refresh(bool allowEdit, DeliveryCalendar deliveryCalendar, List<Position> positions, PlanReadOnlyFields readOnlyFields = null)
        {
            this.AllowEdit = allowEdit;
            this.DeliveryCalendar = deliveryCalendar;
            this.Positions = positions;
            this.ReadOnlyFields = readOnlyFields;
            this.OnPropertyChanged("AllowEdit");
            this.OnPropertyChanged("DeliveryCalendar");
            // Runs after the assignments so the derived properties are rebuilt from the new
            // calendar.
            this.RefreshDeliveryCalendar();
        }

        /// <summary>
        /// Обновление этапов и позиций этапов поставок
        /// </summary>
        private void RefreshDeliveryCalendar()
        {
            this.OnPropertyChanged("DeliveriStages");
            this.OnPropertyChanged("DeliveriStagePositions");
            this.OnPropertyChanged("DeliveriStagePositionsTotal");
            this.OnPropertyChanged("DeliveriStagePositionsTotalVisibility");
        }

        private void btnOrderDeliveryStages_OnClick(object sender, ItemClickEventArgs e)
        {
            var wnd = new Wnd_DeliveryStageList(this.DeliveryCalendar.EntityId, DeliveryCalendar, this.AllowEdit)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                PaymentCalendar = this.PaymentCalendar,
                DaysType = this.DaysType
            };

            // ShowDialog returns true, false or null, and only true counts as confirmation.
            var result = wnd.ShowDialog();
            if (result == true)
            {
                // A cancelled or closed dialog leaves the bindings as they are.
                this.RefreshDeliveryCalendar();
            }
        }

        private void bbiAddDelivery_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // A negative EntityId ends the handler without a message, unlike the preview handler,
            // which warns the user.
            if (this.DeliveryCalendar.EntityId < 0) return;

            // All returns true on an empty Stages collection, so a calendar with no stages at all
            // also gets this message.
            if (this.DeliveryCalendar?.Stages.All(x => x.IsDeleted) == true)
            {
                DXMessageBox.Show("Отсутствуют этапы поставки!", "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            DeliveryStage selectedStage = null;
            List<Position> positions = null;

            // Used here as a picker: SelectedStage is read only when the dialog returns true.
            var wndStageList = new Wnd_DeliveryStageList(this.DeliveryCalendar)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            bool? result = wndStageList.ShowDialog();
            if (result == true)
            {
                selectedStage = wndStageList.SelectedStage;
            }
            else
            {
                DXMessageBox.Show("Не выбран этап поставки!", "Отмена операции!", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // выбираем только те позиции, которые не добавлены в выбранный этап
            var wnd = new Wnd_PositionSelection(this.Positions.Where(x => !selectedStage.StagePositions.Any(s => !x.IsDeleted && !s.IsDeleted && s.CreatedFrom == x.Id)).ToList(), true)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            result = wnd.ShowDialog();
            if (result == true)
            {
                // SelectedPositions is taken only when it is a List<Position>.
                var operDecomp = wnd.SelectedPositions as List<Position>;
                if (operDecomp != null)
                    positions = operDecomp;
            }
            else
            {
                DXMessageBox.Show("Не выбраны позиции!", "Отмена операции!", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // One new stage position is built for each selected position. An empty selection adds
            // nothing but still refreshes.
            foreach (var newPosition in positions)
            {
                // If a position lacks the measure-units property, unit is null and
                // FillFromPosition receives a null unit value.
                PositionProperty unit = newPosition.Properties.FirstOrDefault(p => p.PropertyId == PositionProperty.MEASURE_UNITS_PROPERTY_ID);
                DeliveryStagePosition newDelivery = this.DeliveryCalendar.GetNewDeliveryStagePosition(selectedStage.Id);
                newDelivery.FillFromPosition(newPosition, unit?.Value);
                // The new item is added to the chosen stage explicitly after it has been filled.
                selectedStage.StagePositions.Add(newDelivery);
            }

            this.RefreshDeliveryCalendar();
            // Besides the notifications, the grid is told to reload its rows because the stage's
            // position list was changed in place.
            dgDeliveryCalendar.RefreshData();
        }


        private void bbiRemoveDelivery_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // CurrentItem is the focused grid row. Without a focused DeliveryStagePosition nothing
            // happens.
            var delivery = dgDeliveryCalendar.CurrentItem as DeliveryStagePosition;
            if (delivery == null) return;

            // Removal goes through the calendar without a confirmation prompt.
            this.DeliveryCalendar.DeleteStagePosition(delivery);
            this.RefreshDeliveryCalendar();
        }

        /// <summary>
        /// Posting the editor value while the user is still editing makes CellValueChanged fire, so
        /// totals follow each edit.
        /// </summary>
        private void DgDeliveryCalendar_OnCellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            (sender as TableView)?.PostEditor();
        }

        private void DgDeliveryCalendar_OnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Totals group non-deleted positions by Number and sum Quantity. For example,
            // quantities 5 and 2.5 under Number 3 give {3: 7.5}. Visibility is not re-announced
            // because editing a cell does not change the row count.
            this.OnPropertyChanged("DeliveriStagePositionsTotal");
        }

        private void bbiPreviwDelivery_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // A negative EntityId marks a calendar that has not been saved, and the report needs a
            // saved id.
            if (this.DeliveryCalendar.EntityId < 0)
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("Перед просмотром графика поставок необходимо сохранение!", "График поставок", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // A null result covers both a missing report and a user without rights to run it.
            var report = ClientReport.List.GetReportByMappingCatalog("OrderDelivery");
            if (report == null)
            {
                DevExpress.Xpf.Core.DXMessageBox.Show("Отчет не найден или у вас недостаточно прав для его выполнения.", "График поставок",
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // The calendar id is written into the report's first parameter, so the parameter order
            // matters.
            report.Parameters[0].Value = this.DeliveryCalendar.EntityId;
            // The using block disposes the form once the modal dialog closes.
            using (var repForm = new UniversalReportForm(report))
            {
                repForm.ShowDialog();
            }
        }
    }
}
