/*
 * Loads and edits the participants' covers (applications) for one competition inside a window
 * configured by an extension. The extension sets the handler delegates, captions and visibility
 * properties before the window is shown. On Loaded, LoadData fetches a CandidateCoversData from
 * the server and binds it to the main grid. Selecting a cover feeds the offers and documents grids
 * through RefreshCoverDetails. SaveData commits the pending edit, runs the sanity check, sends
 * only the changes and reloads. Closing asks about unsaved changes, and after a voting handler
 * runs, the data is reloaded only when no unsaved edits exist.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Messages.Covers;
using Velvotra.Messages.Entities;
using Velvotra.Security;
using Velvotra.Messages.Votings;

namespace CompetiotionOrdersLibrary
{
    /// <summary>
    /// Заявки (конверты) участников конкурса. Окно открывают расширения конкурсов (*ClientExtension):
    /// колонки, полосы голосования и обработчики правок задаёт расширение, окно загружает и сохраняет заявки.
    /// </summary>
    public partial class Wnd_CandidateCovers : DXWindow
    {
        /// <summary>
        /// Passed to GetCandidateCoversData on every load, so each reload re-reads this
        /// competition.
        /// </summary>
        private readonly int _competitionId;
        private readonly int _competitionType;

        public Wnd_CandidateCovers(int competitionId, int competitionType)
        {
            _competitionId = competitionId;
            _competitionType = competitionType;
            InitializeComponent();
            // правки заявок обрабатывает и расширение (после собственной обработки окна, если расширение её не отключило)
            dgMainView.CellValueChanged += ExtensionView_OnCellValueChanged;
            // Built in the constructor rather than in LoadData, so the stage column has its two
            // fixed entries, IDs 4 and 5, before the data arrives and they survive reloads.
            StageDS = new DataTable("Stages");
            StageDS.Columns.Add("StageID", typeof(int));
            StageDS.Columns.Add("StageName", typeof(string));
            StageDS.Rows.Add(4, "Первоначальные");
            StageDS.Rows.Add(5, "Итоговые");
        }

        #region Настройки расширения

        /// <summary>
        /// Read when the window's events fire, so they must be assigned before Show. The add and
        /// assign buttons get their visibility once, on Loaded, from whether AddOrderOnItemClick
        /// and AssignMemberOnItemClick are null.
        /// </summary>
        public OrderLotsViewOnCellValueChanged OrderLotsViewOnCellValueChanged { get; set; }
        public EvalutionCriteriaOnClick EvalutionCriteriaOnClick { get; set; }
        public VotingOnClick VotingOnClick { get; set; }
        public AddOrderOnItemClick AddOrderOnItemClick { get; set; }
        public AddOrderOnItemClick AddFinalOrderOnItemClick { get; set; }
        public AssignMemberOnItemClick AssignMemberOnItemClick { get; set; }

        /// <summary>
        /// Файл dll Регион, по которому расширение строит регистрационные номера.
        /// </summary>
        public string RegionDll { get; set; }

        public bool IsOrderLotsVisible
        {
            get { return dgLots.Visibility == Visibility.Visible; }
            // Shows or hides the lots grid and its caption together; the getter checks only the
            // grid.
            set { dgLots.Visibility = tbOrderLots.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool IsStageVisible
        {
            get { return colStage.Visible; }
            set { colStage.Visible = value; }
        }

        public bool IsDocuments4OrderCollapsed
        {
            get { return dgDocuments.Visibility == Visibility.Collapsed; }
            set
            {
                dgDocuments.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
                // Besides hiding the grid, the documents column is narrowed to zero width so the
                // other columns take its space; a star width gives it back a proportional share.
                colDocuments.Width = value ? new GridLength(0) : new GridLength(1, GridUnitType.Star);
            }
        }

        /// <summary>
        /// The window caption and title text are assembled in LoadData, so changing these after
        /// loading shows up only on the next reload.
        /// </summary>
        public string TitleBegin { get; set; } = "Заявки на торги ";
        public string WindowTitle { get; set; } = "Заявки участников";

        public string OrdersTitle
        {
            get { return tbOrderLots.Text; }
            set { tbOrderLots.Text = value; }
        }

        public string AddOrderText
        {
            get { return biAddOrder.Content as string; }
            set { biAddOrder.Content = value; }
        }

        public string DeleteOrderText
        {
            get { return biDeleteOrder.Content as string; }
            set { biDeleteOrder.Content = value; }
        }

        #endregion

        #region Данные

        public CandidateCoversData OrdersData { get; private set; }

        /// <summary>
        /// Причины отказа в допуске заявки (RG3Result).
        /// </summary>
        public List<CandidateAccessReasonsData.RG3Class> OrdersRG3ListData
        {
            // Returns a new empty list when the data or the reasons are missing, so callers never
            // receive null.
            get { return OrdersData != null && OrdersData.OrdersReasonsData != null ? OrdersData.OrdersReasonsData.RG3 : new List<CandidateAccessReasonsData.RG3Class>(); }
        }

        /// <summary>
        /// Причины отклонения предложения (RG3Result2).
        /// </summary>
        public List<OffersReasonsData.RG3Class> OfferRG3ListData
        {
            get { return OrdersData != null && OrdersData.OffersReasonsData != null ? OrdersData.OffersReasonsData.RG3 : new List<OffersReasonsData.RG3Class>(); }
        }

        /// <summary>
        /// Этапы предложений (StageID, StageName) для колонки этапа.
        /// </summary>
        public DataTable StageDS { get; private set; }

        private static bool AllowSetCoverDate
        {
            // False when no local permission set is loaded; the value is handed to the add-order
            // handlers.
            get { return PermissionSet.LocalPermissions != null && PermissionSet.LocalPermissions["Competition", "SetCoverDate"]; }
        }

        private void LoadData()
        {
            // Replaces OrdersData entirely, which discards any unsaved edits. Exceptions propagate
            // to the caller, and only the Loaded handler catches them. The title becomes
            // TitleBegin + registry number + " " + name.
            OrdersData = ServerProxyCommon.Instance.GetCandidateCoversData(_competitionId);
            Title = WindowTitle;
            tbTitle.Text = TitleBegin + OrdersData.Competition.ReestrNumber + " " + OrdersData.Competition.Name;
            cbLots.ItemsSource = OrdersData.Competition.Lots;
            tbWarningInfo.Text = string.Join(Environment.NewLine, OrdersData.Messages);
            // The warning text and its icon appear or hide together, depending on HasMessages.
            tbWarningInfo.Visibility = dxImage.Visibility = OrdersData.HasMessages ? Visibility.Visible : Visibility.Collapsed;
            dgMain.ItemsSource = OrdersData;
            // Called explicitly so the detail grids match whatever is selected after rebinding.
            RefreshCoverDetails();
        }

        /// <summary>
        /// Сохраняет изменённые заявки; false - проверка не пройдена или изменений нет.
        /// </summary>
        private bool SaveData()
        {
            // Pushes a cell still being edited into the data first; otherwise the last typed value
            // would escape both the check and GetChanges.
            dgMainView.CommitEditing();
            // A non-empty string means the check failed: the message is shown and nothing is sent.
            var error = OrdersData.SanityCheck(Parameters.Instance["AllowDuplicateCoverRegistryNumbers"]);
            if (!string.IsNullOrEmpty(error))
            {
                DXMessageBox.Show(error, "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            var changes = OrdersData.GetChanges();
            // Null means nothing to send, and the caller gets false as with a failed check.
            if (changes == null)
                return false;
            ServerProxyCommon.Instance.SaveCandidateCoversData(changes);
            // Reloading picks up values stored by the server and leaves OrdersData without pending
            // changes.
            LoadData();
            return true;
        }

        private void RefreshCoverDetails()
        {
            var cover = dgMain.SelectedItem as CandidateCover;
            // ToList copies the current offers and documents, so the grids do not follow later
            // additions until the next refresh.
            dgLots.ItemsSource = cover != null ? cover.Offers.ToList() : null;
            dgDocuments.ItemsSource = cover != null ? cover.Documents.ToList() : null;
        }

        /// <summary>
        /// Печать расписки о приёме последней принятой заявки: торги, номер конверта, дата и время регистрации.
        /// </summary>
        public void PrintReceipt()
        {
            // The receipt is for the last element of FullCoversCollection in collection order. An
            // empty collection or a cancelled print dialog prints nothing.
            var cover = OrdersData.FullCoversCollection.LastOrDefault();
            if (cover == null)
                return;
            var dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
                return;
            var document = new FlowDocument();
            document.Blocks.Add(new Paragraph(new Bold(new Run("Расписка в получении заявки"))) { TextAlignment = TextAlignment.Center });
            document.Blocks.Add(new Paragraph(new Run("Торги: " + OrdersData.Competition.ReestrNumber + " " + OrdersData.Competition.Name)));
            document.Blocks.Add(new Paragraph(new Run("Номер конверта заявки: " + cover.RegistryNumber)));
            // A cover without a registry date gets the current time, formatted as day.month.year
            // hours:minutes.
            document.Blocks.Add(new Paragraph(new Run("Дата и время получения: " + (cover.RegistryDate ?? DateTime.Now).ToString("dd.MM.yyyy HH:mm"))));
            dialog.PrintDocument(((IDocumentPaginatorSource)document).DocumentPaginator, Title);
        }

        #endregion

        #region События

        private void Wnd_CandidateCovers_OnLoaded(object sender, RoutedEventArgs e)
        {
            // кнопки, для которых расширение не дало обработчика, не показываются
            biAddOrder.IsVisible = AddOrderOnItemClick != null;
            biAssignMember.IsVisible = AssignMemberOnItemClick != null;
            // On a load failure the message is shown and the window closes. If the server call
            // itself failed, OrdersData is still null, so Closing does not ask about saving.
            try
            {
                LoadData();
            }
            catch (Exception ex)
            {
                DXMessageBox.Show(ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                Close();
            }
        }

        private void Wnd_CandidateCovers_OnClosing(object sender, CancelEventArgs e)
        {
            // With nothing loaded or nothing changed, the window closes without a question.
            if (OrdersData == null || !OrdersData.HasChanges())
                return;
            var result = DXMessageBox.Show("Сохранить внесённые изменения?", WindowTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            // Cancel keeps the window open. Yes also keeps it open when SaveData returns false, so
            // an invalid edit is not lost. No closes it and drops the edits.
            if (result == MessageBoxResult.Cancel || (result == MessageBoxResult.Yes && !SaveData()))
                e.Cancel = true;
        }

        /// <summary>
        /// Собственная обработка правки ячейки заявки: значение сразу фиксируется в строке.
        /// Расширение может отключить её и обрабатывать правки своим OrderLotsViewOnCellValueChanged.
        /// </summary>
        public void dgOrderLotsView_OnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Commits the edited value at once so it reaches the bound cover and HasChanges sees
            // it.
            var view = e.OriginalSource as TableView;
            if (view != null && view.IsEditing)
                view.CommitEditing(true);
        }

        private void ExtensionView_OnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Runs after the window's own handlers on the main view; nothing happens when the
            // extension set no handler.
            OrderLotsViewOnCellValueChanged?.Invoke(sender, e);
        }

        private void dgMain_OnSelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            RefreshCoverDetails();
        }

        private void cbLots_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var lot = cbLots.SelectedItem as Lot;
            // Clearing the lot selection removes the filter; RefreshData reapplies FilterLotNumber
            // to the grid.
            OrdersData.FilterLotNumber = lot != null ? lot.Number : (int?)null;
            dgMain.RefreshData();
        }

        private void biSave_OnItemClick(object sender, ItemClickEventArgs e)
        {
            SaveData();
        }

        private void biAddOrder_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // The handler receives the whole data set and the date permission, and the grid is
            // refreshed afterwards because the handler may have added covers.
            AddOrderOnItemClick?.Invoke(OrdersData, AllowSetCoverDate);
            dgMain.RefreshData();
        }

        private void biAddFinalOrder_OnItemClick(object sender, ItemClickEventArgs e)
        {
            AddFinalOrderOnItemClick?.Invoke(OrdersData, AllowSetCoverDate);
            dgMain.RefreshData();
        }

        private void biDeleteOrder_OnItemClick(object sender, ItemClickEventArgs e)
        {
            var cover = dgMain.SelectedItem as CandidateCover;
            // Removal happens only in OrdersData; the server learns of it on the next save.
            if (cover != null && DXMessageBox.Show("Удалить заявку № " + cover.RegistryNumber + "?", "Внимание",
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                OrdersData.Remove(cover);
        }

        private void biAssignMember_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // The handler gets the main grid itself, not a selected cover.
            AssignMemberOnItemClick?.Invoke(dgMain);
        }

        /// <summary>
        /// Кнопки заседаний панели: голосование по VotingSessionData из Tag кнопки, источник события - заявки
        /// (событие нажатия кнопки: обработчик расширения может сменить источник).
        /// </summary>
        private void biEval_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // Wraps the bar item in a temporary Button so that OpenVoting and the extension
            // handlers receive the same shape as from band header buttons: Tag carries the session
            // and Content becomes the DataContext.
            var button = new Button { Tag = e.Item.Tag, DataContext = e.Item.Content };
            OpenVoting(button, new RoutedEventArgs(ButtonBase.ClickEvent, OrdersData));
        }

        /// <summary>
        /// Кнопка в заголовке полосы голосования: Tag - VotingSessionData полосы, источник события - заявки.
        /// </summary>
        private void btnBandHeader_OnClick(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            if (button.Tag == null)
            {
                // An empty Tag is filled lazily from the first band in the main or lots grid whose
                // header equals the button's DataContext, and is cached on the button. It stays
                // null when no band matches.
                var band = dgMain.Bands.Concat(dgLots.Bands).FirstOrDefault(item => Equals(item.Header, button.DataContext));
                button.Tag = band != null ? band.Tag : null;
            }
            OpenVoting(button, new RoutedEventArgs(e.RoutedEvent, OrdersData));
        }

        private void OpenVoting(Button button, RoutedEventArgs e)
        {
            // EvalutionCriteriaOnClick takes precedence over VotingOnClick. When neither is set,
            // the method returns without reloading.
            if (EvalutionCriteriaOnClick != null)
                EvalutionCriteriaOnClick(button, e);
            else if (VotingOnClick != null)
                VotingOnClick(button, e);
            else
                return;
            // голосование меняет допуск заявок - заявки перечитываются, если нет несохранённых правок
            if (!OrdersData.HasChanges())
                LoadData();
        }

        #endregion
    }
}
