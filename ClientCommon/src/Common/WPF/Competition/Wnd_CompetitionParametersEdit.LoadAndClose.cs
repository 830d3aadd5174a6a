/*
 * Runs the load, validation and close logic of the competition parameters window. RefreshData
 * starts LoadAll_Thread through GlobalOperatorInfo's async action, which reports progress through
 * the LoadAll_Inc counters, and then builds the form from the loaded data. On closing, the window
 * validates the registry number and asks about bad data. DataSetHasRealyChanges decides whether to
 * offer saving, and it ignores the empty defaults that RemoveDBNullFromDataSet writes. The rest
 * handles lot criteria dialogs, key generation for new rows and panel or column toggles.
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
using System.Windows.Media;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using Velvotra.Common.WPF.Competition;
using Velvotra.Common.WPF.Criteria;
using Velvotra.Common.WPF.Customer;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
namespace Velvotra.Common.WPF.Competition
{
    public partial class Wnd_CompetitionParametersEdit : DXWindow
    {
        /// <summary>
        /// Worker passed to GlobalOperatorInfo's async call. The optional first input value is the
        /// division flag, which stays false when no inputs are given. The result is stored in
        /// ReturnedValue under ReturnedValue_curId.
        /// </summary>
        private void ServerProxyCommon_Instance_GetDocumentAttribEnums()
        {
            bool forDivision = false;
            // The cast throws if the first input value is not a boxed bool.
            if (GlobalOperatorInfo.InputedValues.Length > 0) forDivision = (bool)GlobalOperatorInfo.InputedValues[0];
            GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId] =
                ServerProxyCommon.Instance.GetDocumentAttribEnums(forDivision);
        }

        /// <summary>
        /// An empty field is accepted. Otherwise the text must be exactly 19 characters long and
        /// made only of digits. Each failed check shows its own message and returns false.
        /// </summary>
        private bool ValidateOosNumber()
        {
            if (String.IsNullOrEmpty(reestrNumberOSTextBox.Text))
                return true;
            
            if (reestrNumberOSTextBox.Text.Length != 19)
            {
                DXMessageBox.Show("В реестровом номере ЕИС должно быть 19 цифр");
                return false;
            }

            if (reestrNumberOSTextBox.Text.Trim().Any(c => !char.IsDigit(c)))
            {
                DXMessageBox.Show("В реестровом номере ЕИС содержатся только цифры");
                return false;
            }
            return true;
        }
        /// <summary>
        /// After this, rows can be added or changed in any table without unique or foreign key
        /// constraints being enforced.
        /// </summary>
        private void RemoveAllConstraints(DataSet ds)
        {
            foreach (var t in ds.Tables)
            {
                ((DataTable)t).Constraints.Clear();
            }
        }
        /// <summary>
        /// Only the Competition table is processed. A DBNull in a nullable string, int, long or
        /// bool column becomes "", 0 or false, while nullable columns of other types keep DBNull. A
        /// missing Competition table makes the indexer return null, so reading tab.Rows throws.
        /// </summary>
        private void RemoveDBNullFromDataSet(DataSet ds)
        {
            string[] getCols = { "Competition" };
            foreach (string tableName in getCols)
            {
                DataTable tab = ds.Tables[tableName];
                foreach (DataRow dr in tab.Rows)
                {
                    foreach (DataColumn col in tab.Columns)
                    {
                        if (col.AllowDBNull)
                        {
                            if (dr[col] == DBNull.Value)
                            {
                                if (col.DataType == typeof(string))
                                    dr[col] = "";
                                if (col.DataType == typeof(int))
                                    dr[col] = 0;
                                if (col.DataType == typeof(long))
                                    dr[col] = 0;
                                if (col.DataType == typeof(bool))
                                    dr[col] = false;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Any Added or Deleted row in any table counts as a change at once. For a Modified row,
        /// each column's Original and Current values are compared, and three kinds of difference
        /// are skipped. So a row that RemoveDBNullFromDataSet only filled with defaults is Modified
        /// but is not reported.
        /// </summary>
        public bool DataSetHasRealyChanges(DataSet ds)
        {
            if (ds == null) return false;
            foreach (DataTable tab in ds.Tables)
            {
                foreach (DataRow row in tab.Rows)
                {
                    if (row.RowState == DataRowState.Added ||
                        row.RowState == DataRowState.Deleted)
                        return true;

                    if (row.RowState == DataRowState.Modified)
                    {
                        foreach (DataColumn col in tab.Columns)
                        {
                            if (!row[col.ColumnName, DataRowVersion.Original].Equals(row[col.ColumnName, DataRowVersion.Current]))
                            {
                                // A nullable column that went from DBNull to its empty default is
                                // not a real change. For example, DBNull to "" or whitespace in a
                                // string column, to 0 in an int or long column, or to false in a
                                // bool column.
                                if (col.AllowDBNull && (row[col, DataRowVersion.Original] == DBNull.Value) &&
                                    (
                                      ((col.DataType == typeof(string)) && string.IsNullOrWhiteSpace(row[col.ColumnName, DataRowVersion.Current] as string)) ||
                                      ((col.DataType == typeof(int)) && ((int)row[col.ColumnName, DataRowVersion.Current] == 0)) ||
                                      ((col.DataType == typeof(long)) && ((long)row[col.ColumnName, DataRowVersion.Current] == 0)) ||
                                      ((col.DataType == typeof(bool)) && (((bool)row[col.ColumnName, DataRowVersion.Current] == false))
                                    )))
                                    continue;

                                // For AuthorizedAgencyId, -1, 0 and DBNull all mean no agency. The
                                // difference is skipped unless one of the two versions holds
                                // another value, so -1 to 0 is ignored but 0 to 5 counts. The
                                // casts expect an int column.
                                if (col.ColumnName == "AuthorizedAgencyId" && !(
                                    ((row[col.ColumnName, DataRowVersion.Current] != DBNull.Value)
                                    && !(new[] { -1, 0 }).Contains((int)row[col.ColumnName, DataRowVersion.Current]))

                                    || ((row[col.ColumnName, DataRowVersion.Original] != DBNull.Value)
                                    && !(new[] { -1, 0 }).Contains((int)row[col.ColumnName, DataRowVersion.Original]))
                                    ))
                                    continue;

                                // For ReesterNumber, a value that is empty once spaces and dashes
                                // are trimmed counts as no number. So "" to "--" is ignored, while
                                // "--" to "123" counts.
                                if (col.ColumnName == "ReesterNumber" && !(
                                   ((row[col.ColumnName, DataRowVersion.Current] != DBNull.Value)
                                    && !string.IsNullOrWhiteSpace(row[col.ColumnName, DataRowVersion.Current] as string)
                                    && (row[col.ColumnName, DataRowVersion.Current].ToString().Trim(' ', '-').Length > 0)

                                   || ((row[col.ColumnName, DataRowVersion.Original] != DBNull.Value)
                                    && !string.IsNullOrWhiteSpace(row[col.ColumnName, DataRowVersion.Original] as string)
                                    && (row[col.ColumnName, DataRowVersion.Original].ToString().Trim(' ', '-').Length > 0)))))
                                    continue;

                                // Any other differing column marks the data set as changed.
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        private void mwindow_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshData();
        }
        /// <summary>
        /// Runs on every Loaded event. The load result must be a true bool and LoadAll_Thread must
        /// not have flagged a crash; otherwise the collected errors are shown and the window
        /// closes. The local form steps then run in order, and the window also closes if _data or
        /// Lots_data is still null.
        /// </summary>
        private void RefreshData()
        {
            cbCloseOpenPanel.Visibility = Visibility.Collapsed;
            if (!Parameters.Instance["CustomLotClosePeriod"])
                lotClosePeriodPanel.Visibility = Visibility.Collapsed;
            var pa = PreferenceList.ToString();
            var co = ConstraintList.ToString();
            GlobalOperatorInfo.ThrowNewAsyncAction_CanInterrupt = true;
            object async_Do_LoadAll_Result = GlobalOperatorInfo.ThrowNewAsyncAction(this, "Загрузка данных", LoadAll_Thread);
            if (LoadAll_Thread_WasCrashed || async_Do_LoadAll_Result == null ||
                !(bool)async_Do_LoadAll_Result)
            {
                DXMessageBox.Show("При загрузке данных возникли ошибки:\r\n" + LoadAll_Thread_ErrorsList);
                Close();
                return;
            }
            LoadData();
            Lots_RefreshData();
            LoadCompProvision();
            if (_data == null || Lots_data == null)
            {
                DXMessageBox.Show(this, "Ошибка при загрузке");
                Close();
                return;
            }
            // Puts the mask editor, a control with a System.Drawing back color, inside
            // uC_MaskEditor_WFH and wires its Create event.
            uC_MaskEditor_WFH.Child = uC_MaskEditor;
            uC_MaskEditor.BackColor = System.Drawing.Color.White;
            uC_MaskEditor.Create += uC_MaskEditor_Create;

            RefreshReadOnlyFields();
            RefreshComponentsVisibility();
            ChangeTradeTypeView();
            // A null property name tells every binding to refresh its value.
            OnPropertyChanged(null);
            RefreshPaymentCalendar();
            // The checkbox is editable only with the CanChangeHasNumericAmount permission and when
            // VisibilityCompSmallPurchasePosEdit is true.
            cbHasNumericAmount.IsEnabled = Velvotra.Security.PermissionSet.LocalPermissions["Competition", "CanChangeHasNumericAmount"] && VisibilityCompSmallPurchasePosEdit;
        }

        /// <summary>
        /// No checks run when nothing was loaded or loading crashed, so such a window closes
        /// freely.
        /// </summary>
        private void mwindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_data == null || LoadAll_Thread_WasCrashed)
                return;
            // Moving focus off the current editor lets a value bound on lost focus reach the data
            // before the change checks below.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            uC_MaskEditor_WFH.Focus();
            MessageBoxResult dg;

            // Because || short-circuits, ValidateOosNumber and its message box run only when
            // OnlyUpdateAndHasChanges() is false. In this prompt, Yes continues closing, while No
            // and Cancel both keep the window open.
            if (OnlyUpdateAndHasChanges() || !ValidateOosNumber())
            {
                dg = DXMessageBox.Show("На форме имеются некорректные данные, продолжить?",
                  "Закрытие формы параметров", MessageBoxButton.YesNoCancel);
                switch (dg)
                {
                    case MessageBoxResult.Cancel:
                        e.Cancel = true;
                        return;
                    case MessageBoxResult.Yes:
                        break;
                    case MessageBoxResult.No:
                        e.Cancel = true;
                        return;
                    default:
                        break;
                }
            }

            // && binds tighter than ||, so the provision data is compared only when
            // GuaranteeIsEnabled is true. Changed lot cards count whether or not the guarantee is
            // enabled.
            if (DataSetHasRealyChanges(_data) 
                || Lots_data.HasChanges || (GuaranteeIsEnabled 
                && DataSetHasRealyChanges(dsProvision)|| GetLotCardsChangedData() != null))
            {
                // Yes goes on to save. No closes without saving, and Cancel keeps the window open.
                dg = DXMessageBox.Show("Сохранить изменения?",
                  "Закрытие формы параметров", MessageBoxButton.YesNoCancel);
                switch (dg)
                {
                    case MessageBoxResult.Cancel:
                        e.Cancel = true;
                        return;
                    case MessageBoxResult.Yes:
                        break;
                    default:
                        return;
                }
                // A true result from Save(false) cancels the close; a false result lets the window
                // close.
                if (Save(false))
                    e.Cancel = true;
            }
        }
        /// <summary>
        /// Only width changes are handled. The flag makes every second width event return early, so
        /// the event that follows the width updates below is dropped. For example, an actual width
        /// of 1000 gives BoxesWidth 350 and ColumnsWidth 870.
        /// </summary>
        private void mwindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!e.WidthChanged)
                return;

            if (_anticycleMwindowSizeChanged)
            {
                _anticycleMwindowSizeChanged = false;
                return;
            }
            _anticycleMwindowSizeChanged = true;
            BoxesWidth = (int)mwindow.ActualWidth - 650;
            ColumnsWidth = (int)mwindow.ActualWidth - 130;
        }
        /// <summary>
        /// Opens the group directory in selection mode. When the dialog returns true and a group is
        /// selected, its Competition_Group_Id is written into the competition row.
        /// </summary>
        private void competitionGroupTextBox_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            var wnd = new Wnd_CompetitionGroupDir(true);
            wnd.SelectMode = true;
            bool? dialogResult = wnd.ShowDialog();
            if (dialogResult == true)
            {
                var selectedRow = wnd.SelectedGroup;
                if (selectedRow == null)
                {
                    DXMessageBox.Show("Группа не была выбрана.");
                    return;
                }
                _competitionRow["CompetitionGroupId"] = (int)selectedRow["Competition_Group_Id"];
                OnPropertyChanged("self");
            }
        }

        /// <summary>
        /// The button sits in a grid cell, so its DataContext is the cell data whose row carries
        /// Cust_Id. The customer editor opens owned by this window, and editing is allowed only
        /// with the Customer Edit permission.
        /// </summary>
        private void Comp_lvCustomer_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            var row = (DataRow)((DevExpress.Xpf.Grid.EditGridCellData)((DevExpress.Xpf.Editors.ButtonEdit)sender).DataContext).RowData.Row;
            Wnd_CustomerEdit.ShowDialog_Owner = this;
            Wnd_CustomerEdit.ShowDialogWithAllowEdit((int)row["Cust_Id"], null, Velvotra.Security.PermissionSet.LocalPermissions["Customer", "Edit"]);
        }

        /// <summary>
        /// Writes one line per criterion as "[weight]name", with the name cut by Truncate(75,
        /// true). For example, weight 60 and name Price give "[60]Price". A null array shows an
        /// error and leaves the text empty. The placeholder appears only for an empty array,
        /// because every criterion adds at least its bracketed weight.
        /// </summary>
        public void Fill_tbLotCriteriaInfo(TextBlock tb, Velvotra.Messages.Entities.LotCriteria[] crits)
        {
            tb.Text = "";
            if (crits == null)
            {
                DXMessageBox.Show(this, "Информация об оценках нарушена.", "Информация об оценках нарушена.");
                return;
            }
            foreach (var c in crits)
            {
                tb.Text += string.Format("[{0}]", c.Weighting_Factor) + c.CriteriaName?.Truncate(75, true) + "\r\n";
            }
            if (string.IsNullOrWhiteSpace(tb.Text))
            {
                tb.Text = "{Данные об оценках отсутствуют}";
            }
        }

        /// <summary>
        /// The tab's DataContext is the lot, and the criteria text block is looked up by name
        /// inside the tab's content panel. Any failure, including a content that is not a Panel, is
        /// shown as a message.
        /// </summary>
        private void lvLotCriteria_Initialized_1(object sender, RoutedEventArgs e)
        {
            var tItem = (TabItem)sender;
            var lot = (Velvotra.Messages.Lots.LotInfo)tItem.DataContext;
            try
            {
                Fill_tbLotCriteriaInfo(((Panel)tItem.Content).GetElementByName("tbLotCriteriaInfo") as TextBlock, LotCriteria_RefreshData(lot.Id));
            }
            catch (Exception ee)
            {
                DXMessageBox.Show(this, "Не удалось вычислить данные об оценках." + ee.Message, "Не удалось вычислить данные об оценках.");
                return;
            }
        }
        /// <summary>
        /// The parameter UseWnd_UniformLotCriteria chooses which criteria editor opens. Only a true
        /// dialog result reloads the data.
        /// </summary>
        private void buttonLotCriteria_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            var lot = (Velvotra.Messages.Lots.LotInfo)button.DataContext;

            bool rv = false;

            if (Parameters.Is.UseWnd_UniformLotCriteria)
            {

                rv = new Wnd_UniformLotCriteria(lot.Id,
                    Velvotra.Messages.Entities.UniformLotCriteria.TypeEnum.ForCompetition,
                    FirstPublicDate)
                { OwnerAny = this }.ShowDialog().GetValueOrDefault();
            }
            else
            {
                Window editForm = new Velvotra.Client.Common.WPF.Lot.Wnd_LotCriteriaEdit(
                   lot.Id, lot.Name, lot.Sum, new List<int>(),
                   false, LotCriteria_RefreshData(lot.Id), DefaultLotCriteria_RefreshData(lot.Id));
                editForm.Owner = this;
                rv = editForm.ShowDialog().GetValueOrDefault();
            }
            if (rv)
            {
                // Both per-lot caches are replaced from the server before the text block beside
                // the button is refilled.
                LotCriteria_Hashes[lot.Id] =
                    (Velvotra.Messages.Entities.LotCriteria[])
                    GlobalOperatorInfo.ThrowNewAsyncAction(this, "обновление критериев",
                      ServerProxyCommon_Instance_GetLotCriteriaForEdit, lot.Id);
                DefaultLotCriteria_Hashes[lot.Id] =
                    (Velvotra.Messages.Entities.LotCriteria[])
                    GlobalOperatorInfo.ThrowNewAsyncAction(this, "обновление критериев",
                      ServerProxyCommon_Instance_GetDefaultLotCriteriaSet, lot.Id);
                try
                {
                    Fill_tbLotCriteriaInfo((button.Parent as Panel).GetElementByName("tbLotCriteriaInfo") as TextBlock, LotCriteria_RefreshData(lot.Id));
                }
                catch (Exception ee)
                {
                    DXMessageBox.Show(this, "Не удалось вычислить данные об оценках." + ee.Message, "Не удалось вычислить данные об оценках.");
                    return;
                }
            }
        }
        /// <summary>
        /// Gives each row with a DBNull key the largest key found so far plus one. Deleted and
        /// detached rows are read through their Original version, whose keys still count, so a new
        /// row never takes a deleted row's key. For example, live keys 3 and 5 and a deleted key 7
        /// give 8. A later row in the same loop then sees 8 as live and gets 9. A table with a
        /// single row gets key 1.
        /// </summary>
        public void CreateAutoIncrement(DataTable dt, string keycolumn)
        {

            foreach (DataRow row in dt.Rows)
            {
                int maxval = 1;
                if ((((row.RowState == DataRowState.Deleted)
                    || (row.RowState == DataRowState.Detached))
                    && (row[keycolumn, DataRowVersion.Original] == DBNull.Value))
                || (((row.RowState != DataRowState.Deleted)
                && (row.RowState != DataRowState.Detached))
                && (row[keycolumn] == DBNull.Value)))
                {

                    if (dt.Rows.Count > 1)
                    {
                        var delrecords = from x in dt.Rows.Cast<DataRow>()
                                         where ((x.RowState == DataRowState.Deleted) || (x.RowState == DataRowState.Detached))
                                         && (x[keycolumn, DataRowVersion.Original] != DBNull.Value)
                                         select x;
                        var otherrecords = from x in dt.Rows.Cast<DataRow>()
                                           where !((x.RowState == DataRowState.Deleted) || (x.RowState == DataRowState.Detached))
                                           && (x[keycolumn] != DBNull.Value)
                                           select x;

                        int maxDeletedKey = 1;
                        int maxLiveKey = 1;
                        if (delrecords.Count() > 0)
                            maxDeletedKey = delrecords.Max(x => (int)x[keycolumn, DataRowVersion.Original]);

                        if (otherrecords.Count() > 0)
                            maxLiveKey = otherrecords.Max(x => (int)x[keycolumn]);

                        maxval = Math.Max(maxDeletedKey, maxLiveKey) + 1;
                    }

                    row[keycolumn] = maxval;
                }
            }
        }

        /// <summary>
        /// Starts from the sender's parent and moves up one level before each lookup, so the
        /// ancestors checked run from the grandparent to 16 levels up. The first expander named
        /// "expander" that is found is toggled; if none is found, nothing happens.
        /// </summary>
        private void LotsExpandButton_Click(object sender, RoutedEventArgs e)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(sender as FrameworkElement);
            for (int level = 0; level < 15; level++)
            {
                parent = VisualTreeHelper.GetParent(parent);
                var expander = parent.GetElementByName("expander") as Expander;
                if (expander != null)
                {
                    expander.IsExpanded = !expander.IsExpanded;
                    return;
                }
            }
        }

        #region Button ChangeSize
        /// <summary>
        /// Each click flips the flag. Tag and ToolTip then describe the next action, and the
        /// status, saving and RG3 lot columns are shown only while the flag is false.
        /// </summary>
        private void ShowHideAdditionalLotColumnsButton_Click(object sender, RoutedEventArgs e)
        {
            _additionalLotColumnsIsHide = !_additionalLotColumnsIsHide;
            if (_additionalLotColumnsIsHide)
            {
                ShowHideAdditionalLotColumnsButton.Tag = "expand";
                ShowHideAdditionalLotColumnsButton.ToolTip = "Показать дополнительные колонки";
            }
            else
            {
                ShowHideAdditionalLotColumnsButton.Tag = "collapse";
                ShowHideAdditionalLotColumnsButton.ToolTip = "Скрыть дополнительные колонки";
            }
            LotsColumn_Status.Visible = !_additionalLotColumnsIsHide;
            LotsColumn_PercentageSaving.Visible = !_additionalLotColumnsIsHide;
            LotsColumn_RG3.Visible = !_additionalLotColumnsIsHide;
        }

        /// <summary>
        /// Each click flips the flag. The main property panel is collapsed while the flag is true,
        /// and Tag and ToolTip switch to match.
        /// </summary>
        private void mainPropertyPanelShowHideButton_Click(object sender, RoutedEventArgs e)
        {
            _mainPropertyPanelIsHide = !_mainPropertyPanelIsHide;
            if (_mainPropertyPanelIsHide)
            {
                mainPropertyPanel.Visibility = Visibility.Collapsed;
                mainPropertyPanelShowHideButton.Tag = "normalscreen";
                mainPropertyPanelShowHideButton.ToolTip = "Обычное";
            }
            else
            {
                mainPropertyPanel.Visibility = Visibility.Visible;
                mainPropertyPanelShowHideButton.Tag = "fullscreen";
                mainPropertyPanelShowHideButton.ToolTip = "Развернуть";
            }
        }
        #endregion
        /// <summary>
        /// The lock serializes updates to the shared counters, so concurrent increments are not
        /// lost. Max and current progress are published together under the same lock.
        /// </summary>
        private void LoadAll_IncMax(int inc)
        {
            lock (_loadAllIncCurGuard)
            {
                _loadAllMax += inc;
                GlobalOperatorInfo.MaxForProgress = _loadAllMax;
                GlobalOperatorInfo.CurForProgress = _loadAllCur;
            }
        }
        private void LoadAll_IncCur()
        {
            lock (_loadAllIncCurGuard)
            {
                _loadAllCur++;
                GlobalOperatorInfo.MaxForProgress = _loadAllMax;
                GlobalOperatorInfo.CurForProgress = _loadAllCur;
            }
        }
        /// <summary>
        /// A worker counts as interrupted when no result was stored for its id, for example when
        /// ReturnedValue is empty or holds only other ids.
        /// </summary>
        private bool LoadAll_Thread_wasInterupted(int id)
        {
            return GlobalOperatorInfo.ReturnedValue.Count == 0 || !GlobalOperatorInfo.ReturnedValue.ContainsKey(id);
        }
    }
}
