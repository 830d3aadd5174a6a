// Written from its callers: the "Формирование торгов" tab of the main window. Left, the orders
// (order -> lot -> position, SqlDataProvider.GetOrdersLotsPos); right, the competitions (SqlDataProvider.GetCompsLotsPos). Checked orders,
// lots or positions are dragged into the competitions through Helper; "Сохранить торги" saves the moves through the
// operations CreateCompetition223, CopyOrderLotToComp223 and CopyOrderPosToComp223; a new competition is saved only once its type is chosen
// on its node (Catalogs.Competition_Types, as the competition screens list them).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;

namespace Velvotra.Common.WPF.CompatitionFormation
{
    public partial class UC_OrderInLot : CustomUserControl
    {
        private readonly Helper _helper = new Helper();
        private Point _dragStartPoint;
        private bool _dragFromItem;
        // Новые торги, для которых выбран вид торгов (0 - тоже вид, поэтому Type не говорит, выбран ли он)
        private readonly HashSet<Tools.Competition> _typedCompetitions = new HashSet<Tools.Competition>();

        public UC_OrderInLot()
        {
            InitializeComponent();
        }

        private OrderCollection Orders => (OrderCollection)((ObjectDataProvider)FindResource("OrdersData")).Data;

        private CompetitionCollection Competitions => (CompetitionCollection)((ObjectDataProvider)FindResource("CompetitionsData")).Data;

        /// <summary>
        /// Перечитывает оба дерева; несохранённые переносы пропадают
        /// </summary>
        public override void RefreshData()
        {
            _helper.Clear();
            _typedCompetitions.Clear();
            tbMessage.Text = string.Empty;
            object[] args = { FilterDictionary, GlobalOperatorInfo.SelectedAuthorizedAgency?.Id };
            LoadTree("OrdersData", args);
            LoadTree("CompetitionsData", args);
        }

        private void LoadTree(string providerKey, object[] args)
        {
            var provider = (ObjectDataProvider)FindResource(providerKey);
            using (provider.DeferRefresh())
            {
                provider.MethodParameters.Clear();
                provider.MethodParameters.Add(args);
            }
            if (provider.Error != null)
                tbMessage.Text = provider.Error.GetBaseException().Message;
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshData();
        }

        /// <summary>
        /// Сохранение переносов: новые торги из заявок, лоты заявок в торги, позиции заявок в лоты торгов.
        /// Затем оба дерева перечитываются с сервера.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (Competitions == null)
                return;
            if (Competitions.Any(competition => competition.IsAdded && !_typedCompetitions.Contains(competition)))
            {
                tbMessage.Text = "Не выбран вид торгов для новых торгов. Выберите вид торгов, затем сохраните.";
                return;
            }
            try
            {
                foreach (var competition in Competitions)
                {
                    if (competition.IsAdded)
                    {
                        // Новые торги из заявки: номер торгов - из ответа сервера
                        DataRow row = Helper.GetCompDataRow(competition);
                        row.Table.Rows.Add(row);
                        competition.ID = Helper.CreateNewCompetition(ServerProxyCommon.Instance.CreateCompetition223(row.Table)).ID;
                    }

                    // Лоты заявок, перенесённые в торги (требования заявки в лот не переносятся)
                    int[] lots = competition.Lots.Where(lot => lot.IsNew && lot.Source != null).Select(lot => lot.Source.ID).ToArray();
                    if (lots.Length > 0)
                        ServerProxyCommon.Instance.CopyOrderLotToComp223(lots, competition.ID, 0);

                    foreach (LotComp lot in competition.Lots.Where(lot => !lot.IsNew))
                    {
                        int[] positions = lot.Positions.Where(position => position.IsNew && position.Source != null)
                            .Select(position => position.Source.ID).ToArray();
                        if (positions.Length > 0)
                            ServerProxyCommon.Instance.CopyOrderPosToComp223(positions, lot.ID, false);
                    }
                }
            }
            finally
            {
                RefreshData();
            }
        }

        /// <summary>
        /// Вид новых торгов (предмет торгов DeliveryWorks, как и в прежнем экране, остаётся 0)
        /// </summary>
        private void cbCompetitionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = (ComboBox)sender;
            var competition = (Tools.Competition)comboBox.DataContext;
            competition.Type = (int)comboBox.SelectedValue;
            _typedCompetitions.Add(competition);
        }

        #region Перетаскивание из заявок в торги

        private void tvOrders_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragStartPoint = e.GetPosition(tvOrders);
            _dragFromItem = ItemDataAt(e.OriginalSource) != null;
        }

        private void tvOrders_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!_dragFromItem || e.LeftButton != MouseButtonState.Pressed || Orders == null)
                return;
            Vector moved = e.GetPosition(tvOrders) - _dragStartPoint;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;
            _dragFromItem = false;

            // Переносятся отмеченные заявки, лоты или позиции
            _helper.SetDragLists(Orders);
            if (!_helper.StartDrag())
            {
                tbMessage.Text = _helper.ErrorMessage;
                return;
            }
            tbMessage.Text = _helper.DragMessagMultipleRows;
            DragDrop.DoDragDrop(tvOrders, new DataObject(typeof(Helper), _helper), DragDropEffects.Move);
            _helper.ClearTarget();
        }

        private void tvCompetitions_DragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
            if (!e.Data.GetDataPresent(typeof(Helper)) || Competitions == null)
                return;

            SetDropTarget(e);
            tbMessage.Text = _helper.DragMessagMultipleRows + ". " + _helper.TargetMessage;
            if (_helper.AllowDrag)
                e.Effects = DragDropEffects.Move;
        }

        private void tvCompetitions_DragLeave(object sender, DragEventArgs e)
        {
            _helper.ClearTarget();
            tbMessage.Text = _helper.DragMessagMultipleRows;
        }

        private void tvCompetitions_Drop(object sender, DragEventArgs e)
        {
            e.Handled = true;
            if (!e.Data.GetDataPresent(typeof(Helper)) || Competitions == null)
                return;

            SetDropTarget(e);
            if (!_helper.StartDrag())
            {
                tbMessage.Text = _helper.ErrorMessage;
                return;
            }
            if (!_helper.AllowDrag)
            {
                tbMessage.Text = _helper.TargetMessage;
                return;
            }
            // Позиции сохраняются в лот по его номеру, а у нового лота номер появится только после сохранения
            if (_helper.Lot != null && _helper.Lot.IsNew)
            {
                tbMessage.Text = "Лот ещё не сохранён. Сохраните торги, затем переносите в него позиции.";
                return;
            }

            string message = _helper.TargetMessage;
            _helper.ClearSelection();
            if (_helper.CompetitionCollection != null)
            {
                _helper.MoveCompetitions();
            }
            else if (_helper.Competition != null)
            {
                _helper.CreateSingleLotList();
                _helper.MoveLots();
            }
            else
            {
                _helper.CreateSinglePositionList();
                _helper.MovePositions();
            }
            _helper.Clear();
            tbMessage.Text = message;
        }

        /// <summary>
        /// Цель - торги, лот или позиция под курсором; пустое место дерева - список торгов (новые торги).
        /// Индекс -1: перенесённое встаёт в конец.
        /// </summary>
        private void SetDropTarget(DragEventArgs e)
        {
            _helper.SetTarget(ItemDataAt(e.OriginalSource) ?? Competitions, -1);
        }

        private static object ItemDataAt(object source)
        {
            var element = source as DependencyObject;
            while (element != null && !(element is TreeViewItem))
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            return (element as TreeViewItem)?.DataContext;
        }

        #endregion
    }
}
