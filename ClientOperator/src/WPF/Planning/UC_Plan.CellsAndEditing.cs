/*
 * Handles clicks on link cells in the plan grid dgMain and the toolbar actions that add, copy,
 * edit, change and set the status of plan rows. Each link-cell handler reads the selected
 * DataRowView and builds a FilterData from the column named by _positionRootIdName. It then passes
 * that filter to one of the OnPlan...CellClick callbacks. Grid selection events re-raise change
 * notifications for button-bound properties, but only for buttons that are visible. The editing
 * and changing handlers choose between wnd_PlanPosEdit and PlanPosEdit based on
 * IsPlanMoreThen2020, and call RefreshData once the dialog reports a change. Slower server work
 * runs through _backroundWorker, with IsMainDataLoading set to true before it starts and back to
 * false in the completion step.
 */
using DevExpress.Xpf.Grid;
using Velvotra.Client;
using Velvotra.Common;
using Velvotra.Common.Order;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Config;
using Velvotra.Messages;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using DevExpress.Xpf.Core;
using Velvotra.Messages.Entities.Plan;
using Process = System.Diagnostics.Process;

#pragma warning disable CS0136,CS0141,CS0108,CS0168,CS0169,CS0219,CS0472,CS0618,CS0649

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// Interaction logic for UC_Plan.xaml
    /// </summary>
    public partial class UC_Plan : CustomUserControl, ITools, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// Opens the selected row's UrlOS link. Nothing happens when the sender is not a Label,
        /// when nothing is selected or the selection is not a DataRowView, or when UrlOS is DBNull
        /// or empty.
        /// </summary>
        private void OOSPostionNumberCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if(!(sender is Label) )
            {
                return;
            }
            // The as-cast yields null for a missing selection and for any item that is not a
            // DataRowView, so the column reads below always have a row to work on.
            if((((DataControlBase)this.dgMain).SelectedItem as DataRowView) == null || ((DataControlBase)this.dgMain).SelectedItem == null)
            {
                return;
            }
            DataRowView dataRowView = ((DataControlBase)this.dgMain).SelectedItem as DataRowView;
            // Both the DBNull test and the empty-text test end the handler, so Process.Start is
            // never called with a blank link.
            if(dataRowView.Row.IsNull("UrlOS") || String.IsNullOrEmpty(dataRowView["UrlOS"].ToString())  )
            {
                return;
            }

            string url = dataRowView["UrlOS"].ToString();
            // Only Win32Exception, which is what a failure to launch the link raises, is turned
            // into a message box; any other exception goes back to the caller.
            try
            {
                Process.Start(url);
            }
            catch (System.ComponentModel.Win32Exception w)
            {
                DXMessageBox.Show("Системе не удалось открыть ссылку.", "Ошибка открытия ссылки");
                return;
            }
        }

        /// <summary>
        /// IsChecked is true only when dgMain currently has a column named CanceledOrderLink. The
        /// code relies on the column collection's name indexer returning null for an absent column.
        /// </summary>
        private void OrderCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            bool isChecked = ((ColumnCollectionBase<GridColumn>)this.dgMain.Columns)["CanceledOrderLink"] != null;
            this.AddMainFilter(sender, new Func<object, CellClickEventArgs, bool>(this.OnPlanOrderCellClick), isChecked);
        }

        /// <summary>
        /// Preliminary-order clicks always send IsChecked false, so they never depend on which
        /// columns the grid shows.
        /// </summary>
        private void PreliminaryOrderCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.AddMainFilter(sender, new Func<object, CellClickEventArgs, bool>(this.OnPlanPreliminaryOrderCellClick), false);
        }

        /// <summary>
        /// Shared path for link cells that filter by root id. It checks the sender and the
        /// selection, builds a planRootId filter carrying the given flag, and invokes the callback
        /// with this control as both sender and Source. The callback's bool result is ignored.
        /// </summary>
        private void AddMainFilter(object sender, Func<object, CellClickEventArgs, bool> onCellClick, bool isChecked = false)
        {

            if (!(sender is Label))
            {
                return;
            }

            if ((((DataControlBase)this.dgMain).SelectedItem as DataRowView) == null || ((DataControlBase)(this.dgMain)).SelectedItem == null)
            {
                return;
            }

            var row = (((DataControlBase)this.dgMain).SelectedItem as DataRowView);

            Velvotra.Messages.FilterData rootIdFilterData = GetRootIdFilterData(row, isChecked: isChecked);

            onCellClick(this, new CellClickEventArgs { Source = this, FilterData = rootIdFilterData});
        }

        /// <summary>
        /// Reads the column named by _positionRootIdName as text, so a DBNull value gives an empty
        /// TextValue. For example, a root id of 4512 gives TextValue "4512", FieldName "planRootId"
        /// and IsChecked as passed in.
        /// </summary>
        private static FilterData GetRootIdFilterData(DataRowView row, bool isChecked = false)
        {
            return new FilterData { TextValue = row[_positionRootIdName].ToString(), FieldName= "planRootId", IsChecked= isChecked };

        }
         

        /// <summary>
        /// Uses the same order callback as the normal order cell, but with FieldName
        /// planRootIdForCanceledOrder; the callback tells the two apart by that field name.
        /// IsChecked keeps its default of false.
        /// </summary>
        private void CanceledOrderCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Label))
            {
                return;
            }

            if ((((DataControlBase)this.dgMain).SelectedItem as DataRowView) == null || ((DataControlBase)(this.dgMain)).SelectedItem == null)
            {
                return;
            }

            DataRowView row = (((DataControlBase)this.dgMain).SelectedItem as DataRowView);
            var rootIdFilterData = new FilterData { TextValue = row[_positionRootIdName].ToString(), FieldName = "planRootIdForCanceledOrder" };


            OnPlanOrderCellClick(this, new CellClickEventArgs { Source = this, FilterData = rootIdFilterData });
        }

        /// <summary>
        /// Here a single null test on row covers both a missing selection and one that is not a
        /// DataRowView. The main filter also carries a one-item ListFilterData holding the IsZMO
        /// flag.
        /// </summary>
        private void CompetitionCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var cell = sender as Label;
            var row = (((DataControlBase)this.dgMain).SelectedItem as DataRowView);

            if (cell == null || row == null)
            {
                return;
            }


            // isZMO is false when the table has no IsZMO column or the value is DBNull. Only
            // otherwise is the value converted; for example, a stored 1 or true gives true.
            var isZMO = row.Row.Table.Columns.Contains("IsZMO") && !row.Row.IsNull("IsZMO") && Convert.ToBoolean(row["IsZMO"]);

            OnPlanCompetitionCellClick(this, new CellClickEventArgs()
            {
                Source = this,
                FilterData = new FilterData { TextValue = row[_positionRootIdName].ToString(), FieldName = "planRootId", IsChecked = ((ColumnCollectionBase<GridColumn>)this.dgMain.Columns)["CanceledCompetitionLink"] != null },
                ListFilterData = new List<FilterData>()
                {
                    new FilterData()
                    {
                        IsChecked = isZMO,FieldName="IsZMO"
                    }
                }
            });
        }

        /// <summary>
        /// Canceled-competition clicks go to the competition callback with FieldName
        /// planRootIdForCanceledComp and no ListFilterData, unlike the normal competition cell.
        /// </summary>
        private void CanceledCompetitionCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Label))
            {
                return;
            }

            if ((((DataControlBase)this.dgMain).SelectedItem as DataRowView) == null || ((DataControlBase)(this.dgMain)).SelectedItem == null)
            {
                return;
            }

            var row = (this.dgMain.SelectedItem as DataRowView);
            var rootIdFilterData = new FilterData { TextValue = row[_positionRootIdName].ToString(), FieldName = "planRootIdForCanceledComp" };


            OnPlanCompetitionCellClick(this, new CellClickEventArgs { Source = this, FilterData = rootIdFilterData });
        }

        /// <summary>
        /// Dogovor and Contract clicks differ only in their callback; both send a planRootId filter
        /// with IsChecked false.
        /// </summary>
        private void DogovorCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.AddMainFilter(sender, new Func<object, CellClickEventArgs, bool>(this.OnPlanDogovorCellClick));
        }

        private void ContractCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.AddMainFilter(sender, new Func<object, CellClickEventArgs, bool>(this.OnPlanContractCellClick));
        }

        /// <summary>
        /// Sends the planRootId filter plus TextValueEx, a "0" or "1" flag taken from the
        /// IsCooperativeCompetiton column.
        /// </summary>
        private void CoopCompTemplateCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Label))
            {
                return;
            }

            if ((((DataControlBase)this.dgMain).SelectedItem as DataRowView) == null || ((DataControlBase)(this.dgMain)).SelectedItem == null)
            {
                return;
            }

            var row = (((DataControlBase)this.dgMain).SelectedItem as DataRowView);
            var rootIdFilterData = GetRootIdFilterData(row);
            // TextValueEx is "0" only when the column exists and its value is not a boxed true.
            // Traced: column missing gives "1"; value true gives "1"; false or DBNull gives "0",
            // because DBNull cast as bool? is null, and null != true.
            rootIdFilterData.TextValueEx = (row.Row.Table.Columns.Contains("IsCooperativeCompetiton") && row["IsCooperativeCompetiton"] as bool? != true) ? "0" : "1";



            OnPlanCoopCompTemplateCellClick(this, new CellClickEventArgs() { Source = this, FilterData = rootIdFilterData });
        }

        /// <summary>
        /// Sends the row's root id under FieldName planlink, with IsChecked left false.
        /// </summary>
        private void PurchasePlanCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            if (!(sender is Label))
            {
                return;
            }

            if ((((DataControlBase)this.dgMain).SelectedItem as DataRowView) == null || ((DataControlBase)(this.dgMain)).SelectedItem == null)
            {
                return;
            }

            var row = (((DataControlBase)this.dgMain).SelectedItem as DataRowView);
            // Unlike AddMainFilter, this builds the filter inline, so the field name is planlink
            // and not planRootId.
            var rootIdFilterData = new FilterData { TextValue = row[_positionRootIdName].ToString(), FieldName = "planlink" };

            OnPlanPurchasePlanCellClick(this, new CellClickEventArgs() { Source = this, FilterData = rootIdFilterData });

        }


        /// <summary>
        /// ManySelectedCase runs before the notifications, so bound getters read its updated state.
        /// This handler also raises IsCanSentToOOS and IsSelectedCount, which the selection-changed
        /// handler does not.
        /// </summary>
        private void DgPlan_OnCurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            this.ManySelectedCase();
            // Notifications are raised only while the matching button is visible; a hidden
            // button's bindings are not refreshed here.
            if (this.btnCancelPlanPos.Visibility == Visibility.Visible)
            {
                this.OnPropertyChanged("IsCanSentToOOS", null);
                this.OnPropertyChanged("IsSelectedCount", null);
                this.OnPropertyChanged("CancelPlanPosIsEnabled", null);
                this.OnPropertyChanged("CancelPlanPosText", null);
            }
            if (this.btnCreateOrder.Visibility == Visibility.Visible)
            {
                this.OnPropertyChanged("CreateOrderContent", null);
                this.OnPropertyChanged("CreateOrderIsEnable", null);
            }
        }

        /// <summary>
        /// Same as the current-item handler, but it refreshes only the cancel and create-order
        /// button properties.
        /// </summary>
        private void DgPlan_OnSelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {

            this.ManySelectedCase();
            if (this.btnCancelPlanPos.Visibility == Visibility.Visible)
            {
                this.OnPropertyChanged("CancelPlanPosIsEnabled", null);
                this.OnPropertyChanged("CancelPlanPosText", null);
            }
            if (this.btnCreateOrder.Visibility == Visibility.Visible)
            {
                this.OnPropertyChanged("CreateOrderContent", null);
                this.OnPropertyChanged("CreateOrderIsEnable", null);
            }
        }

        /// <summary>
        /// Opens the editor with id -1 and flag false, and refreshes the grid only when
        /// DialogResult is true. Any exception from creating or showing the window is swallowed, so
        /// the grid is left as it was.
        /// </summary>
        private void btnAddPlanPos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var wnd_PlanPosEdit = new wnd_PlanPosEdit(-1, false)
                {
                    OwnerAny = this
                };

                wnd_PlanPosEdit.ShowDialog();

                if (wnd_PlanPosEdit.DialogResult == true)
                {
                    RefreshData();
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Copies the last selected row after a Yes/No question whose default answer is No. The
        /// server copy runs on the worker thread, and the new row's editor opens in the completion
        /// step.
        /// </summary>
        private void btnCopyPlan_Click(object sender, RoutedEventArgs routedEventArgs)
        {

            var row = GetLastSelectedItem();
            if (row == null)
            {
                return;
            }

            // PlanPosId is read before the confirmation, so a row without a convertible id throws
            // before any question is asked.
            var planPosId = Convert.ToInt32(row["PlanPosId"]);
            if (DXMessageBox.Show(this, "Скопировать строку плана?", "Внимание", MessageBoxButton.YesNo,
                    MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
                return;

            IsMainDataLoading = true;
            _backroundWorker.UseBackgroundWorker((o, args) =>
            {
                // The check and its question run on the UI thread through Dispatcher.Invoke,
                // because ShowCheckResultsAndAsk takes this control and asks the user. The worker
                // thread waits until the answer comes back.
                var checkResult = Dispatcher.Invoke(
                    () =>
                        GeneralMethods.ShowCheckResultsAndAsk(this, CheckPlanPosBeforeCopy(planPosId),
                            "Копирование строки плана-графика невозможно.",
                            "Некоторые данные внесены некорректно, продолжить?", ""));

                // When the user declines, args.Result is never set, and the completion step sees
                // no id.
                if (checkResult)
                {
                    args.Result = ServerProxyCommon.Instance.CreateCopyPlanPos(planPosId, false);
                }
            }, (o, args) =>
            {
                // The as-cast gives null when the copy was declined or the server returned
                // something other than an int. In that case no editor opens and only the loading
                // flag is reset.
                var id = args.Result as int?;
                if (id.HasValue)
                {
                    var wnd = new wnd_PlanPosEdit(id.Value, false)
                    {
                        OwnerAny = this
                    };
                    wnd.ShowDialog();
                    // The grid is refreshed only when the editor reports UpdateAfterClose, so
                    // cancelling the new copy's editor leaves the grid unchanged.
                    if (wnd.UpdateAfterClose)
                    {
                        RefreshData();
                    }
                }

                IsMainDataLoading = false;
            });

        }

        /// <summary>
        /// Never throws. Server errors become a single Error-type message, so the copy question
        /// still shows a reason. An empty list means the server reported nothing.
        /// </summary>
        private List<ErrorMessage> CheckPlanPosBeforeCopy(int planPosId)
        {
            var errors = new List<ErrorMessage>();

            try
            {
                errors.AddRange(ServerProxyCommon.Instance.CheckPlanPosBeforeCopy(planPosId));
            }
            catch
            {
                errors.Add(new ErrorMessage("Ошибка сервера", MessageType.Error));
            }

            return errors;
        }

        /// <summary>
        /// Edits the last selected row. Any exception while opening the editor is swallowed.
        /// </summary>
        private void btnEditPlanPos_Click(object sender, RoutedEventArgs e)
        {
            var selectedRow = GetLastSelectedItem();
            if (selectedRow == null)
            {
                return;
            }

            try
            {
                EditPlanPos(selectedRow);
            }
            catch
            {

            }
        }


        /// <summary>
        /// The two editors use different refresh rules: wnd_PlanPosEdit uses UpdateAfterClose,
        /// while PlanPosEdit refreshes when DialogResult is true or IsChanged is true. A
        /// PlanPosEdit closed without OK after saving still refreshes the grid.
        /// </summary>
        private void EditPlanPos(DataRowView dataRowView)
        {
            int planPosId = Convert.ToInt32(dataRowView["PlanPosId"]);
            if (IsPlanMoreThen2020(dataRowView))
            {
                wnd_PlanPosEdit wnd = new wnd_PlanPosEdit(planPosId, false)
                {
                    OwnerAny = this
                };
                wnd.ShowDialog();

                if (wnd.UpdateAfterClose)
                {
                    RefreshData();
                }
            }
            else
            {
                PlanPosEdit planPosEdit = GetPlanPosEdit(planPosId, isReadOnly: false);
                planPosEdit.OwnerAny = this;
                planPosEdit.ShowDialog();

                if (planPosEdit.DialogResult == true ||
                   (planPosEdit.IsChanged == true))
                {
                    RefreshData();
                }
               
            }
        }

        /// <summary>
        /// Runs three gates in order before creating a change copy: the row must be at Level 0, its
        /// status must allow changes, and the server check must return an Information message.
        /// These server calls run directly on the UI thread.
        /// </summary>
        private void btnChanges_Click(object sender, RoutedEventArgs routedEventArgs)
        {

            var row = GetLastSelectedItem();
            if (row == null)
            {
                return;
            }

            if (Convert.ToInt32(row["Level"]) != 0)
            {
                DXMessageBox.Show(this, "Вносить изменения можно только в текущую версию плана.", "Ошибка",
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // The status text is matched against the Plan_Status table in AdditionalData. A
            // missing table or no match with AvailableForChanges = 1 blocks the change.
            if (!AvailableForChangesInStatus(row["Plan_Status"].ToString(), "AvailableForChanges"))
            {
                DXMessageBox.Show(this, $"В статусе '{row["Plan_Status_Text"]}' в строку нельзя вносить изменения.", "Ошибка",
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }


            IsMainDataLoading = true;
            // The second argument is false here and true in the economy handler. A null result
            // ends in the generic error box.
            var mess = ServerProxyCommon.Instance.CheckPlanPosBeforeChange(Convert.ToInt32(row["PlanPosId"]), false);
            // Only an Information-type message lets the change go ahead; any other type is shown
            // as an error, using a default text when the message has none.
            if (mess != null)
            {
                if (mess.Type == MessageType.Information)
                {
                    // The change goes ahead for any answer other than No. The server's text
                    // replaces the default question when it is not empty.
                    if (DXMessageBox.Show(this,
                            (string.IsNullOrEmpty(mess.Text)
                                ? @"Вы действительно хотите внести изменения в строку плана-графика?"
                                : mess.Text), "Внесение изменений", MessageBoxButton.YesNo,
                            MessageBoxImage.Question) !=
                        MessageBoxResult.No)
                    {
                        var id = Convert.ToInt32(row["PlanPosId"]);
                        int? newPlanPosId = null;
                        if (IsPlanMoreThen2020(row))
                        {
                            // For rows where IsPlanMoreThen2020 is true, the server creates the
                            // change row and returns its id. The editor opens only when an id came
                            // back.
                            newPlanPosId = ServerProxyCommon.Instance.ChangePlanPos(id, false);
                            if (newPlanPosId.HasValue)
                            {
                                var wnd = new wnd_PlanPosEdit(newPlanPosId.Value, false)
                                {
                                    OwnerAny = this
                                };
                                wnd.ShowDialog();
                            }
                        }
                        else
                        {
                            SimplePlanPosFullPackage simplePlanPosFullPackage = ServerProxyCommon.Instance.CreateAndReturnCopyPlanPos(id, _selectedAgency);
                            // The id is kept only when the package is not null and its PlanPosId
                            // is at least 0. A null package makes the lifted comparison false, so
                            // the id becomes null. For example, PlanPosId 0 is kept and -1 becomes
                            // null.
                            newPlanPosId = simplePlanPosFullPackage?.Data.PlanPos.PlanPosId >= 0 ? simplePlanPosFullPackage.Data.PlanPos.PlanPosId : (int?)null;
                            
                            if (newPlanPosId.HasValue)
                            {
                                PlanPosEdit planPosEdit = GetPlanPosEdit(simplePlanPosFullPackage);
                                planPosEdit.OwnerAny = this;
                                planPosEdit.ShowDialog();
                            }
                        }

                        // Success here means any value at all, including 0, while the economy
                        // handler requires a value above 0.
                        if (!newPlanPosId.HasValue)
                        {
                            DXMessageBox.Show(this, "Не удалось внести изменения.", "Ошибка",
                                MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        else
                        {
                            RefreshData();
                        }
                    }
                }
                else
                {
                    DXMessageBox.Show(this,
                        (string.IsNullOrEmpty(mess.Text)
                            ? @"В выбранную строку плана-графика нельзя внести изменения."
                            : mess.Text), "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                DXMessageBox.Show(this, "Ошибка внесения изменений.", "Ошибка",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // Reached on every path that does not throw, including a No answer and the error
            // boxes, so the loading flag set earlier is cleared.
            IsMainDataLoading = false;
        }

        /// <summary>
        /// Builds a DataTable.Select filter from the status and a column name. For example, "NEW"
        /// and "AvailableForChanges" give "Plan_Status Like 'NEW' AND AvailableForChanges = 1",
        /// which is true when any row matches. The result is false when AdditionalData.Data is not
        /// a DataSet or has no Plan_Status table.
        /// </summary>
        private bool AvailableForChangesInStatus(string planStatus, string type)
        {
            var planStatuses = AdditionalData.Data as DataSet;
            return  planStatuses != null
                    && planStatuses.Tables.Contains("Plan_Status")
                    && planStatuses.Tables["Plan_Status"].Select($"Plan_Status Like '{planStatus}' AND {type} = 1").Length > 0;
        }

        /// <summary>
        /// Same flow as the changes handler, but it passes true to the check and change calls. It
        /// skips the Level and status gates and goes ahead on any message type except Error.
        /// </summary>
        private void btnSetEconomy_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            var row = GetLastSelectedItem();
            if (row == null)
            {
                return;
            }

            IsMainDataLoading = true;
            var id = Convert.ToInt32(row["PlanPosId"]);
            var mess = ServerProxyCommon.Instance.CheckPlanPosBeforeChange(id, true);
            if (mess != null)
            {
                if (mess.Type != MessageType.Error)
                {

                    if (DXMessageBox.Show(this,
                            (string.IsNullOrEmpty(mess.Text)
                                ? @"Вы действительно хотите внести изменения в строку плана-графика?"
                                : mess.Text), "Внесение изменений", MessageBoxButton.YesNo,
                            MessageBoxImage.Question) !=
                        MessageBoxResult.No)
                    {
                        int? newPlanPosId = null;
                        if(IsPlanMoreThen2020(row))
                        {
                            newPlanPosId = ServerProxyCommon.Instance.ChangePlanPos(id, true);
                            if (newPlanPosId.HasValue)
                            {
                                var wnd = new wnd_PlanPosEdit(newPlanPosId.Value, false)
                                {
                                    OwnerAny = this
                                };
                                wnd.ShowDialog();
                            }
                        }
                        else
                        {
                            SimplePlanPosFullPackage simplePlanPosFullPackage = ServerProxyCommon.Instance.ChangePlanPos(id, _selectedAgency, true);
                            // The id is the package's PlanPosId, or null when the package is null.
                            // The editor opens only when that id is greater than 0.
                            newPlanPosId = simplePlanPosFullPackage?.Data.PlanPos.PlanPosId;
                            if (newPlanPosId > 0)
                            {
                                PlanPosEdit planPosEdit = GetPlanPosEdit(simplePlanPosFullPackage);
                                planPosEdit.OwnerAny = this;
                                planPosEdit.ShowDialog();
                            }
                        }

                        // GetValueOrDefault maps null to 0, so null, 0 and negative ids all count
                        // as failure. For example, -1 shows the error box instead of refreshing.
                        if (newPlanPosId.GetValueOrDefault() <= 0)
                        {
                            DXMessageBox.Show(this, "Не удалось внести изменения.", "Ошибка",
                                MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        else
                        {
                            RefreshData();
                        }
                    }
                }
                else
                {
                    // IsNullOrWhiteSpace is used here, so text made only of spaces also falls back
                    // to the default message.
                    DXMessageBox.Show(this,
                        (string.IsNullOrWhiteSpace(mess.Text)
                            ? @"В выбранную строку плана-графика нельзя внести изменения."
                            : mess.Text), "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                DXMessageBox.Show(this, "Ошибка внесения изменений.", "Ошибка",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }

            IsMainDataLoading = false;
        }

        /// <summary>
        /// Starts the status change only when at least one row is selected. ChangePlanPosStatus
        /// reads the selection again on its own.
        /// </summary>
        private void btnChangeStatus_Click(object sender, RoutedEventArgs e)
        {
            var selectedRows = ((DataControlBase)this.dgMain).SelectedItems?.Cast<DataRowView>().ToList();
            if (selectedRows?.Any() == true)
            {
                ChangePlanPosStatus();
            }
        }

        /// <summary>
        /// Uses the first selected row's status as the current status. It allows only target
        /// statuses granted under PlanPosOn, requires all selected rows to share that status, and
        /// runs the row check on the worker. It then gathers reasons and sends one server call for
        /// all rows.
        /// </summary>
        private void ChangePlanPosStatus()
        {
            var selectedRows = ((DataControlBase)this.dgMain).SelectedItems?.Cast<DataRowView>().ToList();
            if (selectedRows?.Count > 0)
            {
                // The status is upper-cased so the permission key and the row comparison do not
                // depend on case. For example, "new" with a target named X gives the key "NEW-X".
                string curStatus = selectedRows[0]["Plan_Status"].ToString().ToUpper();

                // The Name values must be unique, since ToDictionary throws on a repeated key.
                var dictionary = StatusesList
                    //Смена статуса только на адемкватны
                   .Where(odj => PermissionSet.LocalPermissions["PlanPosOn", curStatus + "-" + odj.Name])
                   .ToDictionary(odj => odj.Name, odj => odj.Value);

                // For several rows, the equal-status test and the confirmation come before the
                // permission test. A user without rights can therefore be asked to confirm and
                // then refused.
                if (selectedRows.Count > 1)
                {
                    // CompareOrdinal on upper-cased text makes "new" and "NEW" count as equal; any
                    // other difference stops the change.
                    if (selectedRows.Any(t => string.CompareOrdinal(t["Plan_Status"].ToString().ToUpper(), curStatus) != 0))
                    {
                        DXMessageBox.Show(
                            $@"Невозможно сменить статусы у {selectedRows.Count} строк, так как они имеют различные значения",
                            @"Предупреждение", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

                    if (DXMessageBox.Show(
                            $@"Вы уверены что хотите изменить статус у {selectedRows.Count} строк одновременно?",
                            @"Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                        return;
                }

                if (!dictionary.Any())
                {
                    DXMessageBox.Show(this, "У вас недостаточно прав на смену статуса.", "Недостаточно прав",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }


                var changeStatusWnd = new Wnd_ChangeStatusCommon(dictionary)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Title = @"Смена статуса строки плана-графика",
                };
                // A cancelled dialog gives an empty newStatus, which skips the whole change block
                // below.
                bool res = changeStatusWnd.ShowDialog() == true;

                string newStatus = res ? changeStatusWnd.SelectedStatusId : string.Empty;



                // Through short-circuit evaluation, the extra question is asked only when
                // SystemUUID.IsAltaiRepublic is true, the target is NEW and the first row's status
                // is SENTTOOOS. In every other case the change goes ahead without asking, and
                // answering No cancels it.
                if (!string.IsNullOrEmpty(newStatus)
                    && (SystemUUID.IsAltaiRepublic == false
                        || newStatus.ToUpper().Equals("NEW") == false
                        || selectedRows[0]["Plan_Status"].ToString().ToUpper().Equals("SENTTOOOS") == false
                        || DXMessageBox.Show($"Вы действительно хотите сменит статус на новый ? \r\nНажмите «да» если удалили проект изменений в реестре планов графиков на zakupki.gov.ru,\r\nи «нет» если проект изменений уже опубликован/отправлен на контроль.", $"Внимание",
                                                               MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes))
                {
                    IsMainDataLoading = true;

                    // Names are gathered before the worker starts, so the worker reads only this
                    // dictionary. Rows with the same PlanPosId collapse into one entry.
                    var names = new Dictionary<int, string>();
                    foreach (DataRowView selectedRow in selectedRows)
                    {
                        names[Convert.ToInt32(selectedRow["PlanPosId"])] = PlanName(selectedRow);
                    }
                    _backroundWorker.UseBackgroundWorker((o, args) =>
                    {
                        try
                        {
                            // An exception is turned into an error result, so the completion step
                            // reports it instead of going on.
                            args.Result = CheckPlanPos(names, newStatus, true);
                        }
                        catch (Exception ex)
                        {
                            args.Result = new List<ErrorMessage> { new ErrorMessage(ex.Message, MessageType.Error) };
                        }
                    }, (o, args) =>
                    {
                        // The change continues only when ShowCheckResultsAndAsk returns true for
                        // the errors returned by the check.
                        if (
                            GeneralMethods.ShowCheckResultsAndAsk(this, args.Result as List<ErrorMessage>,
                                "Смена статуса невозможна, так как строки плана-графика заполнены с ошибками.",
                                "Некоторые данные внесены некорректно, продолжить?", ""))
                        {

                            bool isReturnedOrRejected = newStatus.ToUpper().Equals("RETURN") ||
                                     newStatus.ToUpper().Equals("REJECTED");

                            // Rows whose reason dialog is cancelled are left out of poses, so they
                            // are not sent to the server.
                            var poses = GetPosesWithComments(newStatus, names);

                            // For RETURN or REJECTED, every remaining row needs a reason. A null
                            // reason, or one that trims to empty, blocks the server call for all
                            // rows.
                            if (isReturnedOrRejected && poses.Any(p => string.IsNullOrEmpty(p.Value)))
                            {
                                DXMessageBox.Show(this, "Не заполнена причина отклонения!",
                                    "Отклонение строки плана-графика",
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            else
                            {
                                // Keys and Values come from the same unchanged dictionary, so the
                                // two arrays line up id by id. An empty or null reply means
                                // success.
                                string message = ServerProxyCommon.Instance.ChangePlanPosStatus(poses.Keys.ToArray(),
                                    newStatus, poses.Values.ToArray());
                                if (string.IsNullOrEmpty(message))
                                {
                                    RefreshData();
                                }
                                else
                                {
                                    DXMessageBox.Show(this, message, "Ошибка!",
                                        MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                            }
                        }

                        // Runs whether the check was declined, blocked or completed, so the
                        // loading flag is always cleared here.
                        IsMainDataLoading = false;
                    });
                }
            }
        }

        /// <summary>
        /// Maps each PlanPosId to a reason. For return or reject there is one shared reason or one
        /// per row; for other statuses each row gets an empty reason.
        /// </summary>
        private Dictionary<int, string> GetPosesWithComments(string newStatus, Dictionary<int, string> poses)
        {
            bool isReturnedOrRejected = newStatus.ToUpper().Equals("RETURN") ||
                                     newStatus.ToUpper().Equals("REJECTED");

            var res = new Dictionary<int, string>();
            // A shared reason is offered only for return or reject with more than one row and a
            // Yes answer. The form is shown the names joined as "A; B". If the form is cancelled,
            // the result stays empty.
            if (isReturnedOrRejected &&
                poses.Count > 1 && DXMessageBox.Show(this, "Внести одну причину отклонения для всех строк?", "Отклонение строки плана-графика",
                                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {

                var reasonForm = new Velvotra.Common.Order.RejectOrderForm(string.Empty, string.Join("; ", poses.Values), true);

                if (reasonForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    foreach (var p in poses)
                    {
                        res.Add(p.Key, reasonForm.Comment?.Trim());
                    }
                }
            }
            else if (isReturnedOrRejected)
            {
                // One form is shown per row, in dictionary order. A row whose form is cancelled is
                // not added to the result.
                foreach (var p in poses)
                {
                    var reasonForm = new Velvotra.Common.Order.RejectOrderForm(string.Empty, p.Value, true);
                    if (reasonForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        res.Add(p.Key, reasonForm.Comment?.Trim());
                    }
                }
            }
            else
            {
                // Statuses other than RETURN and REJECTED need no reason, so every id maps to an
                // empty string.
                foreach (var p in poses)
                {
                    res.Add(p.Key, string.Empty);
                }
            }
            return res;
        }
    }
}
