/*
 * Builds and edits the per-lot detail cards and the small-purchase positions inside the
 * competition parameters window. When a lot card grid initializes, it loads that lot's DataSet,
 * binds it to the card and hides any empty sections and tabs. Two pairs of column Loaded/Unloaded
 * handlers share a default width across card instances. The qualifier-year and position buttons
 * find their grid by walking up from the clicked button. They open an editing dialog and write the
 * result back into the bound DataTable or DataRow, then recompute the selected lot's Sum. The two
 * recreate handlers offer to save pending changes and run server checks. They then rebuild the
 * competition on the server, from the plan or from the order, and reload every data source of the
 * window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Competition;
using Velvotra.Messages.Lots;
using Velvotra.Messages.MeasureUnits;
using Velvotra.Security;
using DataColumn = System.Data.DataColumn;
using DataRow = System.Data.DataRow;
using DataRowState = System.Data.DataRowState;
using DataRowView = System.Data.DataRowView;
using DataSet = System.Data.DataSet;
using DataTable = System.Data.DataTable;
using DataView = System.Data.DataView;
using MessageBox = System.Windows.MessageBox;

namespace Velvotra.Common.WPF.Competition
{
    /// <summary>
    /// Interaction logic for Wnd_CompetitionParametersEdit.xaml
    /// </summary>
    public partial class Wnd_CompetitionParametersEdit : INotifyPropertyChanged
    {
        #region LotCard

        /// <summary>
        /// Handles a lot card grid in a row detail. It resolves the LotInfo through
        /// Grid.DataContext as RowData and then RowData.Row, and returns without any message if any
        /// link in that chain is missing or of another type.
        /// </summary>
        private void LotCardGrid_Initialized(object sender, EventArgs e)
        {
            var card = sender as Grid;

            if (card == null)
                return;

            var rowData = card.DataContext as RowData;

            if (rowData == null)
                return;

            var lotInfo = rowData.Row as LotInfo;

            if (lotInfo == null)
                return;

            DataSet cardData = null;

            // Any exception while loading the card data is swallowed, so a failed load leaves
            // cardData null and ends in the message below instead of an unhandled error.
            try
            {
                cardData = LotCard_RefreshData(lotInfo.Id);
            }
            catch
            {
            }

            if (cardData == null)
            {
                DXMessageBox.Show(this, "Не удалось выявить информацию о карточке лота.");
                return;
            }

            ((Grid)card.Children[0]).DataContext = cardData;

            // Both elements are found by name inside the card. If either is missing, the method
            // returns before the empty-text block and the section hiding below, so the card keeps
            // its default layout.
            var tabControl = card.GetElementByName("LotCard_TabControl") as TabControl;
            var tabControlLotCriteria = card.GetElementByName("lvLotCriteria") as TabItem;

            if (tabControl == null || tabControlLotCriteria == null)
                return;

            tabControlLotCriteria.DataContext = lotInfo;

            try
            {
                // Indexing a table that is absent from the DataSet throws, and the catch turns
                // that into a message. The "not found" text appears only when all three tables are
                // empty at once.
                if (cardData.Tables["Lot_Pos"].Rows.Count == 0 && cardData.Tables["Customer"].Rows.Count == 0 && cardData.Tables["Competition_Qualifiers_Year"].Rows.Count == 0)
                {
                    var btnText = card.GetElementByName("LotCardGrid_NotFoundTextBlock");
                    btnText.Visibility = Visibility.Visible;
                }
            }
            catch
            {
                DXMessageBox.Show(this, "Не удалось выявить общую информацию в карточке лота.");
            }

            // Contains is checked first here, so a missing Customer table simply leaves the panel
            // visible and does not throw as the block above can.
            if (cardData.Tables.Contains("Customer") && cardData.Tables["Customer"].Rows.Count == 0 && card.GetElementByName("LotCard_lvCustomer_Panel") != null)
                card.GetElementByName("LotCard_lvCustomer_Panel").Visibility = Visibility.Collapsed;

            // The positions tab is collapsed only when it has no rows and IsPricesQuery is false.
            // When IsPricesQuery is true it stays visible even if empty.
            if (cardData.Tables.Contains("Lot_Pos") && cardData.Tables["Lot_Pos"].Rows.Count == 0 && card.GetElementByName("LotCard_lvLotPos") != null && !IsPricesQuery)
                card.GetElementByName("LotCard_lvLotPos").Visibility = Visibility.Collapsed;

            // Selects the first tab that is still visible after the collapsing above. For example,
            // if the customer panel and the positions tab were both collapsed, the next visible
            // tab in item order becomes selected. If none is visible, the whole tab control is
            // hidden.
            var foundTabItem = tabControl.Items.OfType<TabItem>().FirstOrDefault(x => x.Visibility == Visibility.Visible);

            if (foundTabItem == null)
            {
                tabControl.Visibility = Visibility.Collapsed;
            }
            else
            {
                tabControl.SelectedItem = foundTabItem;
            }
        }

        private void LotCard_lvCustomer_LinkClick(object sender, RoutedEventArgs e)
        {
            // The sender chain is cast directly, so this handler expects a ButtonEdit inside a
            // grid cell whose row is a DataRow with a Cust_Id column.
            DataRow row = (DataRow)((sender as ButtonEdit).DataContext as EditGridCellData).RowData.Row;
            // The owner is set before the call so that the customer dialog opens over this window.
            // Editing in that dialog depends on the local "Customer"/"Edit" permission.
            Velvotra.Common.WPF.Customer.Wnd_CustomerEdit.ShowDialog_Owner = this;

            Velvotra.Common.WPF.Customer.Wnd_CustomerEdit.ShowDialogWithAllowEdit((int?)row["Cust_Id"], null,
                PermissionSet.LocalPermissions["Customer", "Edit"]);
        }

        /// <summary>
        /// The backing field is shared by every lot card's first column. PropertyChanged is raised
        /// only on a real change, so an equal width does not re-trigger bindings.
        /// </summary>
        public int LotCard_GridColumn_DefaultWidth1
        {
            get
            {
                return _LotCard_GridColumn_DefaultWidth1;
            }
            set
            {
                if (_LotCard_GridColumn_DefaultWidth1 == value) return;
                _LotCard_GridColumn_DefaultWidth1 = value;

                OnPropertyChanged("LotCard_GridColumn_DefaultWidth1");
            }
        }

        /// <summary>
        /// When a column leaves the tree, its final width becomes the shared default. If it was the
        /// tracked column, tracking is cleared so that the Loaded handler does not read a detached
        /// column.
        /// </summary>
        private void LotCard_GridColumn1_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (lastLoadedGridColumn1 == (TreeListColumn)sender)
                lastLoadedGridColumn1 = null;

            LotCard_GridColumn_DefaultWidth1 = (int)((TreeListColumn)sender).ActualWidth;
        }

        /// <summary>
        /// Before tracking switches to the newly loaded column, the width of the previously loaded
        /// one is saved. For example, if card A's column was resized to 240 and card B then loads,
        /// the default becomes 240 before B is tracked.
        /// </summary>
        private void LotCard_GridColumn1_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (lastLoadedGridColumn1 != null)
                LotCard_GridColumn_DefaultWidth1 = (int)lastLoadedGridColumn1.ActualWidth;

            lastLoadedGridColumn1 = (TreeListColumn)sender;
        }

        /// <summary>
        /// Shared default width for the second lot card column. It follows the same change-only
        /// notification rule as the first.
        /// </summary>
        public int LotCard_GridColumn_DefaultWidth2
        {
            get
            {
                return _LotCard_GridColumn_DefaultWidth2;
            }
            set
            {
                if (_LotCard_GridColumn_DefaultWidth2 == value) return;
                _LotCard_GridColumn_DefaultWidth2 = value;

                OnPropertyChanged("LotCard_GridColumn_DefaultWidth2");
            }
        }

        /// <summary>
        /// Same unload rule as for the first column, applied to lastLoadedGridColumn2.
        /// </summary>
        private void LotCard_GridColumn2_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (lastLoadedGridColumn2 == (TreeListColumn)sender)
                lastLoadedGridColumn2 = null;

            LotCard_GridColumn_DefaultWidth2 = (int)((TreeListColumn)sender).ActualWidth;
        }

        /// <summary>
        /// Same carry-over rule as for the first column: the previous column's width is stored
        /// before the new column replaces it as the tracked column.
        /// </summary>
        private void LotCard_GridColumn2_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (lastLoadedGridColumn2 != null)
                LotCard_GridColumn_DefaultWidth2 = (int)lastLoadedGridColumn2.ActualWidth;

            lastLoadedGridColumn2 = (TreeListColumn)sender;
        }

        private void LotCard_lvLotPos_LinkClick(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Read-only mirror of AllowEditForm, exposed under its own name for binding.
        /// </summary>
        public bool CanChangeAtribs
        {
            get { return AllowEditForm; }
        }

        /// <summary>
        ///     Кнопка редактировать источник финансирования
        /// </summary>
        /// <param name="sender">Объект, вызывающий метод</param>
        /// <param name="e">Событие</param>
        private void btnEditCompetitionQualifiersYear_OnClick(object sender, RoutedEventArgs e)
        {
            // The grid is reached two Parent levels above the button and then looked up by name.
            // All casts are direct, so a different visual layout throws here instead of returning.
            DataRowView currentRow =
                (
                    (
                        ((FrameworkElement)((FrameworkElement)(sender as FrameworkElement).Parent).Parent)
                            .GetElementByName("gcCompetitionQualifiersYear") as GridControl
                        )
                        .CurrentItem as DataRowView
                );

            // CurrentItem is null when no row is focused, or when the focused item is not a
            // DataRowView.
            if (currentRow == null)
            {
                DXMessageBox.Show("Не выбрана строка");
                return;
            }

            // The dialog receives the DataRow itself, so its edits land directly in the
            // competition data. Editing the row and the KVR needs the permission and also either
            // no Plan_Root_Id or IsParantZMO false. Editing the sum needs only the permission.
            // KOSGU is hidden when SystemUUID reports either of the two checked systems.
            bool? dialogResult =
                new Wnd_CompetitionQualifiersYearEdit
                {
                    Qualifiers = GetQualifiers(),
                    TypeBudgetList = TypeBudgets,
                    QualifierRow = currentRow.Row,
                    AllowEdit = AllowEditCompetitionQualifiersYear &&
                                (currentRow.Row.IsNull("Plan_Root_Id") || !IsParantZMO),
                    AllowEditSum = AllowEditCompetitionQualifiersYear,
                    AllowEditKvr = AllowEditCompetitionQualifiersYear && (currentRow.Row.IsNull("Plan_Root_Id") || !IsParantZMO),
                    VisibleKosgu = SystemUUID.IsKemerovo || SystemUUID.IsAltaiKrai? Visibility.Collapsed: Visibility.Visible
                }.ShowDialog();

            // Only an explicit true counts as success and refreshes the payment calendar. A false
            // or null result falls through to RejectChanges.
            if (dialogResult == true)
            {
                RefreshPaymentCalendar();
                return;
            }

            // RejectChanges rolls the row back to its state at the last AcceptChanges. That undoes
            // the dialog's edits and also any earlier uncommitted edits on the same row.
            currentRow.Row.RejectChanges();
        }

        /// <summary>
        /// Получение списока квалификаторов
        /// </summary>
        private List<Qualifier> GetQualifiers()
        {
            // Returns an empty list when the Qualifiers table is absent, otherwise one Qualifier
            // per row in table order.
            var result = new List<Qualifier>();

            if (CompetitionData.Tables.Contains("Qualifiers"))
                foreach (DataRow item in CompetitionData.Tables["Qualifiers"].Rows)
                {
                    result.Add(new Qualifier(item));
                }

            return result;
        }

        #region CompSmallPurchasePos
        /// <summary>
                /// Пересоздание торгов на основании этого плана
                /// </summary>
                private void bbiRecreate_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // The `as int?` cast yields null for DBNull or a non-int value, and in that case the
            // click does nothing.
            int? compId = _competitionRow["Id"] as int?;
            if (compId == null) return;

            // Moving focus away from the current editor lets bound editors commit pending input
            // before the change check below.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            uC_MaskEditor_WFH.Focus();

            bool isSave = false;
            // Pending changes are looked for in _data, in dsProvision when the guarantee is
            // enabled, and in the lot cards. Cancel stops the import, and No continues without
            // saving.
            if (DataSetHasRealyChanges(_data) ||
                (GuaranteeIsEnabled && DataSetHasRealyChanges(dsProvision)) || GetLotCardsChangedData() != null)
            {
                MessageBoxResult msgBoxResult = DXMessageBox.Show("Сохранить внесённые изменения?", "Импорт данных из строки плана-графика", MessageBoxButton.YesNoCancel);
                if (msgBoxResult == MessageBoxResult.Cancel) return;

                if (msgBoxResult == MessageBoxResult.Yes)
                {
                    // A true result from Save(false) stops the import. Otherwise isSave records
                    // that data was saved, so the window reloads even if the import later fails.
                    if (Save(false)) return;
                    isSave = true;
                }
            }
            //Досерверная проверка импорта позиций
            List<ErrorMessage> check_plan_res = ServerProxyCommon.Instance.CheckPlanPosBeforeCompetitionCreation(string.Empty, compId);
            // The server check runs before any change is made. When ShowCheckResultsAndAsk returns
            // false, nothing is recreated.
            if (!GeneralMethods.ShowCheckResultsAndAsk(this, check_plan_res, "Импорт данных из строки плана-графика невозможен, так как имеются ошибки ошибками.", "Некоторые данные внесены некорректно, продолжить?"))
                return;

            // The server call runs on the background worker. The completion handler runs
            // afterwards and reads the compId and isSave captured by the local functions below.
            _backgroundWorker.UseBackgroundWorker(DoRecreateCompetition, RecreateCompetitionCompleted);
            return;

            void DoRecreateCompetition(object o, DoWorkEventArgs args)
            {
                args.Result = RecreateCompetitionFromPlan(compId.Value);
            }

            void RecreateCompetitionCompleted(object o, RunWorkerCompletedEventArgs args)
            {
                // Success means a positive int. A null or non-int result makes the lifted
                // comparison false and is reported as an error.
                if (!((args.Result as int?) > 0))
                    DXMessageBox.Show(this, "Ошибка при импорте данных!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);

                // The window reloads when the import succeeded, or when changes were saved before
                // a failed import. LoadAll_Thread runs through ThrowNewAsyncAction, and its crash
                // flag is read right afterwards. A crash shows the collected errors and closes the
                // window.
                if ((args.Result as int?) > 0 || isSave)
                {
                    GlobalOperatorInfo.ThrowNewAsyncAction(this, "Загрузка данных", new Action(LoadAll_Thread));
                    if (LoadAll_Thread_WasCrashed)
                    {
                        DXMessageBox.Show("При загрузке данных возникли ошибки:\r\n" + LoadAll_Thread_ErrorsList);
                        Close();
                    }
                    else
                    {
                        // A clean load refreshes the window data, lots and provision, re-raises
                        // the bound properties so that bindings re-read them, and refreshes the
                        // lot grid.
                        LoadData();
                        Lots_RefreshData();
                        LoadCompProvision();
                        OnPropertyChanged("CompetitionData");
                        OnPropertyChanged("_data");
                        OnPropertyChanged("_competitionRow");
                        OnPropertyChanged("self");
                        ChangeTradeTypeView();
                        lotsDataGridView.RefreshData();
                    }
                }
            }
        }

        /// <summary>
        /// Returns compId on success. It returns -1 when compId is not positive (the server is then
        /// not called) or when the server returns null or a value of zero or less. For example,
        /// compId 57 with a server result of 0 gives -1, and the completion handler shows an error.
        /// </summary>
        private int RecreateCompetitionFromPlan(int compId)
        {
            int? result = null;
            if (compId > 0)
                result = ServerProxyCommon.Instance.RecreateCompetitionFromPlan(compId);

            if (result == null || result <= 0)
                return -1;

            return compId;
        }

        /// <summary>
        /// Пересоздание торгов на основании заявки
        /// </summary>
        private void bbiRecreateFromOrde_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // A null Id is mapped to -1, so the single check `compIdV <= 0` covers both a missing
            // and a non-positive Id.
            int? compId = _competitionRow["Id"] as int?;
            int compIdV;
            if (compId == null)
                compIdV = -1;
            else
                compIdV = compId.Value;

            if (compIdV <= 0) return;

            //Проверка позиций заявки
            ErrorMessage[] check_order_res = ServerProxyCommon.Instance.CheckOrderBeforeCompetitionReCreation(compIdV);
            // The order positions are checked on the server before anything changes. Declining, or
            // a blocking error, ends the click.
            if (!GeneralMethods.ShowCheckResultsAndAsk(this, check_order_res, "Импорт данных из заявки невозможен, так как имеются ошибки ошибками.", "Некоторые данные внесены некорректно, продолжить?"))
                return;
            //Проверка на количество позиций
            int rowCountOrder = ServerProxyCommon.Instance.GetOrderPositionCountByComp(compIdV);
            // The inline path runs when MaxOrderPositionForComp is zero or less (no limit), or
            // when the count is below it. For example, with a limit of 500, a count of 300 runs
            // inline and 620 takes the else branch.
            if (!(GeneralMethods.MaxOrderPositionForComp > 0 && rowCountOrder >= GeneralMethods.MaxOrderPositionForComp))
            {
                //Если позиций меньше порога
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                uC_MaskEditor_WFH.Focus();

                bool isSave = false;
                if (DataSetHasRealyChanges(_data) ||
                    (GuaranteeIsEnabled && DataSetHasRealyChanges(dsProvision)) || GetLotCardsChangedData() != null)
                {
                    MessageBoxResult msgBoxResult = DXMessageBox.Show("Сохранить внесённые изменения?",
                        "Импорт данных из заявки", MessageBoxButton.YesNoCancel);
                    if (msgBoxResult == MessageBoxResult.Cancel) return;

                    if (msgBoxResult == MessageBoxResult.Yes)
                    {
                        if (Save(false)) return;
                        isSave = true;
                    }
                }

                // Same save-then-recreate flow as the plan import. Here success comes back as a
                // bool from the try/catch, not as an id.
                _backgroundWorker.UseBackgroundWorker(DoRecreateCompetition, RecreateCompetitionCompleted);
                return;

                void DoRecreateCompetition(object o, DoWorkEventArgs args)
                {
                    try
                    {
                        // Any exception from the server call becomes a false result, which the
                        // completion handler reports as an error.
                        ServerProxyCommon.Instance.RecreateCompetitionFromOrder(compIdV);
                        args.Result = true;
                    }
                    catch (Exception)
                    {
                        args.Result = false;
                    }
                }

                void RecreateCompetitionCompleted(object o, RunWorkerCompletedEventArgs args)
                {
                    if ((args.Result as bool?) != true)
                    {
                        DXMessageBox.Show(this, "Ошибка при импорте данных!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    // The window reloads on success, or when changes were saved before a failed
                    // import. It follows the same reload and close rules as the plan import.
                    if (args.Result as bool? == true || isSave)
                    {
                        GlobalOperatorInfo.ThrowNewAsyncAction(this, "Загрузка данных", new Action(LoadAll_Thread));
                        if (LoadAll_Thread_WasCrashed)
                        {
                            DXMessageBox.Show("При загрузке данных возникли ошибки:\r\n" + LoadAll_Thread_ErrorsList);
                            Close();
                        }
                        else
                        {
                            LoadData();
                            Lots_RefreshData();
                            LoadCompProvision();
                            OnPropertyChanged("CompetitionData");
                            OnPropertyChanged("_data");
                            OnPropertyChanged("_competitionRow");
                            OnPropertyChanged("self");
                            ChangeTradeTypeView();
                            lotsDataGridView.RefreshData();
                        }
                    }
                }
            }
            else
            {
                //Если позиций больше. То сочиняем асинхронный процесс
                if (DXMessageBox.Show(this,
                        $"Суммарно торги будут содержать более {rowCountOrder} позиций, поэтому импорт данных может занять некоторое время. Окно редактирования заявки будет закрыто автоматически. Импорт данных будет произведён в фоновом режиме, по окончании импорта появится всплывающее сообщение. Операцию нельзя будет прервать. Продолжить?",
                        "Внимание!", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // The large-order path skips the save prompt and the background worker, and
                    // calls the server from this handler. The watcher is notified of the new
                    // request, and setting DialogResult ends the window when it was shown as a
                    // dialog.
                    ServerProxyCommon.Instance.RecreateCompetitionFromOrder(compIdV);

                    OrderComptFormationWatcher.NewRequest();

                    DialogResult = true;
                }
            }

        }

        /// <summary>
        /// Unlike the width properties, this setter raises PropertyChanged even when the value is
        /// unchanged.
        /// </summary>
        public bool VisibilityCompSmallPurchasePosEdit
        {
            get => _visibilityCompSmallPurchasePosEdit;
            set
            {
                _visibilityCompSmallPurchasePosEdit = value;
                OnPropertyChanged("VisibilityCompSmallPurchasePosEdit");
            }
        }

        private void btnEditCompSmallPurchasePos_OnClick(
            object sender,
            RoutedEventArgs e)
        {
            // Editing requires AllowEditForm. Without it, an error box is shown and nothing else
            // happens.
            if (!AllowEditForm)
            {
                DXMessageBox.Show("Недостаточно прав!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // Measure units are loaded from the first table of the server result only while the
            // list is empty. The list is then reused by the edit, copy and add handlers.
            if (!_measureUnits.Any())
            {
                var list = ServerProxyCommon.Instance.GetMeasureUnits();
                foreach (DataRow row in list.Tables[0].Rows)
                    _measureUnits.Add(new MeasureUnit(row));
            }
            // The positions grid is found two Parent levels above the button by name. If it is not
            // found, or its source is not a DataTable, the handler returns silently.
            if (!(((sender as FrameworkElement)?.Parent as FrameworkElement)?.Parent is FrameworkElement parent &&
                  parent.GetElementByName("LotPos_GridControl") is GridControl gridControl))
                return;

            if (!(gridControl.ItemsSource is DataTable dataTable))
                return;

            gridControl.Focus();

            var lotRow = lotsDataGridView.SelectedItem as LotInfo;
            if (!(gridControl.SelectedItem is DataRowView drvOld))
                return;

            // The editor is opened for the existing position id, and the same measure unit list is
            // passed in.
            var frm = new Wnd_CompetitionSmallPurchasePositionEdit((int) drvOld.Row["Lot_Pos_Id"], _measureUnits)
            {
                OwnerAny = this,
                AllowEdit = AllowEditForm
            };
            frm.ShowDialog();

            if (frm.DialogResult != true)
                return;

            var pos = frm.Position;

            // The dialog's result overwrites the selected row view in place, including Lot_Pos_Id,
            // which takes the id the dialog returns.
            drvOld["Lot_Pos_Id"] = pos.Id;
            drvOld["Name_Pos"] = pos.Name;
            drvOld["Summ"] = pos.Sum;
            drvOld["Quantity"] = pos.Quantity;
            drvOld["MaxPrice"] = pos.Price;
            drvOld["Node_Name"] = pos.OkpdName;
            drvOld["Code"] = pos.OkpdCode;
            drvOld["Prop_Value"] = pos.EnumOkeuName;

            // The lot sum is recomputed from every row that is not Deleted, with a DBNull Summ
            // counted as zero. Deleted rows are skipped because reading their values throws. For
            // example, rows of 100, DBNull and a deleted 50 give 100.
            lotRow.Sum = dataTable.Rows
                .Cast<DataRow>().Where(x => x.RowState != DataRowState.Deleted)
                .Sum(row => row.IsNull("Summ")
                    ? decimal.Zero
                    : Convert.ToDecimal(row["Summ"]));

            lotsDataGridView.RefreshData();
            gridControl.RefreshData();
        }

        private void btnCopyCompSmallPurchasePos_OnClick(
            object sender,
            RoutedEventArgs e)
        {
            if (!AllowEditForm)
            {
                DXMessageBox.Show("Недостаточно прав!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (!_measureUnits.Any())
            {
                var list = ServerProxyCommon.Instance.GetMeasureUnits();
                foreach (DataRow row in list.Tables[0].Rows)
                    _measureUnits.Add(new MeasureUnit(row));
            }
            if (!(((sender as FrameworkElement)?.Parent as FrameworkElement)?.Parent is FrameworkElement parent &&
                  parent.GetElementByName("LotPos_GridControl") is GridControl gridControl))
                return;

            if (!(gridControl.ItemsSource is DataTable dataTable))
                return;

            gridControl.Focus();

            var lotRow = lotsDataGridView.SelectedItem as LotInfo;
            if (!(gridControl.SelectedItem is DataRowView drvOld))
                return;

            // The third argument makes the editor work on a copy of the selected position. Its
            // result is appended as a new row through SmallPurchasePosition and leaves the source
            // row untouched.
            var frm = new Wnd_CompetitionSmallPurchasePositionEdit((int) drvOld.Row["Lot_Pos_Id"], _measureUnits, true)
            {
                OwnerAny = this,
                AllowEdit = AllowEditForm
            };
            frm.ShowDialog();

            if (frm.DialogResult != true)
                return;

            SmallPurchasePosition(frm.Position, dataTable, lotRow, gridControl);
        }

        private void btnAddCompSmallPurchasePos_OnClick(
            object sender,
            RoutedEventArgs e)
        {
            if (!AllowEditForm)
            {
                DXMessageBox.Show("Недостаточно прав!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (!_measureUnits.Any())
            {
                var list = ServerProxyCommon.Instance.GetMeasureUnits();
                foreach (DataRow row in list.Tables[0].Rows)
                    _measureUnits.Add(new MeasureUnit(row));
            }
            if (!(((sender as FrameworkElement)?.Parent as FrameworkElement)?.Parent is FrameworkElement parent &&
                  parent.GetElementByName("LotPos_GridControl") is GridControl gridControl))
                return;

            if (!(gridControl.ItemsSource is DataTable dataTable))
                return;

            gridControl.Focus();

            var lotRow = lotsDataGridView.SelectedItem as LotInfo;
            // The selected lot's Id becomes the LotId of the new position. The new position starts
            // with Id -1.
            int id = lotRow.Id;

            var frm = new Wnd_CompetitionSmallPurchasePositionEdit(new CompetitionSmallPurchasePosition
                {
                    Id = -1,
                    LotId = id
                }, _measureUnits)
            {
                OwnerAny = this,
                AllowEdit = AllowEditForm
            };
            frm.ShowDialog();

            if (frm.DialogResult != true)
                return;

            SmallPurchasePosition(frm.Position, dataTable, lotRow, gridControl);
        }

        /// <summary>
        /// Appends a position as a new DataRow with the same column mapping as the edit handler. It
        /// then recomputes the lot's Sum from all non-deleted rows and refreshes both grids so that
        /// the new total and row show.
        /// </summary>
        private void SmallPurchasePosition(CompetitionSmallPurchasePositionVM pos, DataTable lotDataTable, LotInfo lot,
            GridControl lotPosGridControl)
        {
            var dataRow = lotDataTable.NewRow();

            dataRow["Lot_Pos_Id"] = pos.Id;
            dataRow["Name_Pos"] = pos.Name;
            dataRow["Summ"] = pos.Sum;
            dataRow["Quantity"] = pos.Quantity;
            dataRow["MaxPrice"] = pos.Price;
            dataRow["Node_Name"] = pos.OkpdName;
            dataRow["Code"] = pos.OkpdCode;
            dataRow["Prop_Value"] = pos.EnumOkeuName;

            lotDataTable.Rows.Add(dataRow);

            lot.Sum = lotDataTable.Rows
                .Cast<DataRow>().Where(x => x.RowState != DataRowState.Deleted)
                .Sum(row => row.IsNull("Summ")
                    ? decimal.Zero
                    : Convert.ToDecimal(row["Summ"]));

            lotsDataGridView.RefreshData();
            lotPosGridControl.RefreshData();
        }

        /// <summary>
        /// Deleting needs AllowEditForm but not the measure units, so the cache is not touched
        /// here.
        /// </summary>
        private void btnDeleteCompSmallPurchasePos_OnClick(object sender, RoutedEventArgs e)
        {
            if (!AllowEditForm)
            {
                DXMessageBox.Show("Недостаточно прав!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (!(((sender as FrameworkElement)?.Parent as FrameworkElement)?.Parent is FrameworkElement parent &&
                  parent.GetElementByName("LotPos_GridControl") is GridControl gridControl))
                return;

            gridControl.Focus();

            var drv = gridControl.SelectedItem as DataRowView;
            if (drv == null)
                return;

            // The Contains check lets tables without an Offer_Price_Id column pass. A filled
            // Offer_Price_Id blocks deletion with an error.
            if (drv.Row.Table.Columns.Contains("Offer_Price_Id") && !drv.Row.IsNull("Offer_Price_Id"))
            {
                DXMessageBox.Show("Нельзя удалять позицию, если торги сделаны из Отбора предложений!", "Ошибка",
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (DXMessageBox.Show("Вы действительно хотите удалить выбранную позицию?", "Удаление позиции",
                    MessageBoxButton.YesNo) == MessageBoxResult.No)
                return;

            // The server deletes the position first. The local Delete then marks the row Deleted,
            // or removes it if it was only Added, so later sums skip it.
            ServerProxyCommon.Instance.DeleteCompetitionPositionsWPF(new[] { Convert.ToInt32(drv["Lot_Pos_Id"]) });
            drv.Delete();
            gridControl.RefreshData();
        }
        #endregion
    }
}
