/*
 * Event handlers for the coop competition template edit window: they keep the plan period, trade
 * date and first year in step, switch the regular/irregular/staged check boxes, add and remove
 * payment and delivery stages, fill or clear the authorized agency, organizer and national
 * project, and check data before saving when the window closes. All of them work on the shared
 * Data record and the Directories lookup lists. Most handlers act only while IsDataLoaded is true,
 * and the code clears that flag around saving and background loading so value changes made then
 * are ignored. After changing Data, each handler raises OnPropertyChanged with a property name so
 * the bindings re-read it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Spreadsheet;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.DocTemplates;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.CoopCompTemplate;
using Velvotra.Messages.Entities.Plan;
using GridControl = DevExpress.Xpf.Grid.GridControl;
using MessageBox = System.Windows.MessageBox;

namespace Velvotra.Client.Operator.WPF.CoopCompTemplate {
    /// <summary>
    /// Логика взаимодействия для Wnd_CoopCompTemplateEdit.xaml
    /// </summary>
    public partial class Wnd_CoopCompTemplateEdit : INotifyPropertyChanged {
        /// <summary>
        /// Runs when the plan period picker changes. It finds the period by its id, sets TradeYear,
        /// and raises FirstYear so it is never below the period's year. If "tradedate" is among the
        /// used dates, an empty trade date becomes today. Then its year is moved to the period's
        /// year while month and day are kept: a trade date in 2023 with period year 2025 gets
        /// AddYears(2).
        /// </summary>
        private void CbPlanPeriod_OnEditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e) {
            if (e.NewValue != null && IsDataLoaded) {
                PlanPeriod period = Directories.PlanPeriods.FirstOrDefault(p => p.PlanPeriodsId == Convert.ToInt32(e.NewValue));
                if (period != null) {
                    Data.TradeYear = period.Year;
                    if (!Data.FirstYear.HasValue || Data.FirstYear.GetValueOrDefault() < period.Year)
                        Data.FirstYear = period.Year;
                    if (UsedDateList.Contains("tradedate")) {
                        Data.TradeDate = Data.TradeDate ?? DateTime.Now;
                        if (Data.TradeDate.Value.Year != period.Year)
                            Data.TradeDate = Data.TradeDate.Value.AddYears(period.Year - Data.TradeDate.Value.Year);
                    }
                    TradeYearChanged();
                }
            }
        }

        private void DeDate_OnEditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e) {
            // A null value becomes default(DateTime), which is year 1. So setting a date where
            // there was none counts as a year change, and picking another day in the same year
            // does nothing.
            DateTime newValue = (e.NewValue as DateTime?) ?? new DateTime();
            DateTime oldValue = (e.OldValue as DateTime?) ?? new DateTime();
            if (newValue.Year == oldValue.Year || !IsDataLoaded)
                return;

            // The plan period is picked by calendar year, the reverse of the period picker's
            // lookup. If no period has that year, nothing is changed.
            PlanPeriod period = Directories.PlanPeriods.FirstOrDefault(p => p.Year == newValue.Year);
            if (period != null) {
                Data.PlanPeriodId = period.PlanPeriodsId;
                Data.TradeYear = period.Year;
                if (!Data.FirstYear.HasValue || Data.FirstYear.GetValueOrDefault() < period.Year)
                    Data.FirstYear = period.Year;
                TradeYearChanged();
            }
        }

        /// <summary>
        /// Changing a trade year
        /// </summary>
        private void TradeYearChanged() {
            // "Data" is raised along with "TradeYear" because the handlers change several fields
            // of Data (TradeYear, FirstYear, PlanPeriodId, TradeDate) in place.
            OnPropertyChanged("Data");
            OnPropertyChanged("TradeYear");
        }

        /// <summary>
        /// Check and ask before save
        /// </summary>
        /// <returns>false - operation cancelled</returns>
        protected bool CheckBeforeSave() {
            // Collects every problem into one list so they can all be shown together. The result
            // of ShowCheckResultsAndAsk is returned as is, and the closing handler treats false as
            // "stay open".
            List<ErrorMessage> errorMessages = new List<ErrorMessage>();
            // The stage check runs only when the stages box exists and is checked; the IsRalrorex
            // system skips it.
            if (UseContractFeatures && cbStages != null) {
                if (cbStages.IsChecked == true && !SystemUUID.IsRalrorex) {
                    // Staged execution needs at least one payment or delivery stage. Only the
                    // message text depends on SystemUUID.IsZensaVia. When stages exist, the
                    // else-if below is false because StructuredExecution is true, so nothing is
                    // added.
                    if (StructuredExecution && !Data.HasPaymentStages
                        && !Data.HasDeliveryStages) {
                        if (SystemUUID.IsZensaVia) {
                            errorMessages.Add(new ErrorMessage("Заполните поле \"Периодическая поставка\""));
                        } else {
                            errorMessages.Add(new ErrorMessage("Указано поэтапное исполнения контракта, но не заданы этапы исполнение контракта"));
                        }
                    } else if (!StructuredExecution && string.IsNullOrEmpty(Data.PlannedExecution)) {
                        errorMessages.Add(new ErrorMessage("Заполните поле \"Планируемый срок (сроки отдельных этапов) поставки товаров (выполнения работ, оказания услуг)\""));
                    }
                }
            }

            if (UseSubstantiation) {
                // One error is added for each selected substantiation method whose FoundationText
                // is null or empty, and the method's Name is placed in the message.
                errorMessages.AddRange(Data.Substantiation.Where(p => p.IsSelected && string.IsNullOrEmpty(p.FoundationText))
                    .Select(planSubstantiation => 
                        new ErrorMessage("В качестве метода определения и обоснования НМЦК указана \"" + planSubstantiation.Name + 
                        "\", но не заполнено обоснование начальной(максимальной) цены контракта, цены контракта, заключаемого единственным поставщиком (подрядчиком, исполнителем)")));
            }

            if (Data.IsSpecialPurchase) {
                // A null PurchaseObjectId counts as 0 through GetValueOrDefault, so both null and
                // non-positive ids fail the special purchase check.
                if (Data.PurchaseObjectId.GetValueOrDefault() <= 0) {
                    errorMessages.Add(new ErrorMessage("Строка плана отмечена как особая закупка, при этом не указан тип закупки (объект закупки)"));
                }
                
            }

            return GeneralMethods.ShowCheckResultsAndAsk(this, errorMessages, "Имеются ошибки, данные не сохранены.");
        }

        /// <summary>
        /// Close the window after check
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Wnd_CoopCompTemplateEdit_OnClosing(object sender, System.ComponentModel.CancelEventArgs e) {
            // Asks about saving only when editing is allowed and Data.CheckChanges() reports
            // changes. Cancel, a failed check or a failed save keep the window open. "No" closes
            // it without saving.
            bool cancelClosing = false;
            if (AllowEdit)
                if (Data.CheckChanges()) {
                    MessageBoxResult result = DevExpress.Xpf.Core.DXMessageBox.Show(this, "Сохранить внесённые изменения?", "Сохранение", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Cancel) {
                        cancelClosing = true;
                    } else if (result == MessageBoxResult.Yes) {
                        if (!CheckBeforeSave()) {
                            cancelClosing = true;
                        } else {
                            // IsDataLoaded is false during PrepareAndSave, so the handlers in this
                            // window that test it ignore value changes made meanwhile. It is set
                            // back to true afterwards whether or not the save worked.
                            IsDataLoaded = false;
                            int? id = PrepareAndSave(Data, Directories);
                            // A null or negative id from PrepareAndSave means the save failed. The
                            // window then stays open with the data still edited.
                            if (!id.HasValue || id < 0) {
                                DevExpress.Xpf.Core.DXMessageBox.Show(this, "Ошибка. Данные не сохранены.", "Ошибка",
                                               MessageBoxButton.OK, MessageBoxImage.Error);
                                cancelClosing = true;
                            }
                            IsDataLoaded = true;
                        }
                    }
                }
            // DialogResult is set to true on every close that is not cancelled, including "No" and
            // read-only windows.
            if (cancelClosing) {
                e.Cancel = true;
            } else DialogResult = true;
        }

        private void OrderLotPositionRowContextMenu_OnOpened(object sender, RoutedEventArgs e) {
            // Each menu item that has a Tag is shown or collapsed by
            // GeneralMethods.GetVisibleOkpdDecrees, called with the Tag text. Items without a Tag
            // keep their current visibility.
            ContextMenu cm = sender as ContextMenu;
            if (cm != null) {
                foreach (Control child in cm.Items) {
                    if (child.Tag != null)
                        child.Visibility = GeneralMethods.GetVisibleOkpdDecrees(child.Tag.ToString()) 
                            ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        private void cbRegularlyAndStagesDetails_OnClick(object sender, RoutedEventArgs e) {
            /* "0" - нерегулярно;
             * "1" - регулярно;
             * "2" - поэтапно;*/

            CheckBox check = sender as CheckBox;
            // The three boxes share this handler and are told apart by Tag. Checking "0" unchecks
            // the other two. Checking "1" or "2" unchecks "0", so "1" and "2" can both be on.
            // Checking "1" also sets the period type marked Default, or 1 if there is none.
            if (check != null) {
                if (check.IsChecked == true) {
                    if (Equals(check.Tag, "0")) {
                        cbRegularly.IsChecked = false;
                        cbStages.IsChecked = false;
                    } else if (Equals(check.Tag, "1")) {
                        cbNotRegularly.IsChecked = false;
                        Data.PeriodTypeId = Directories.PeriodTypes.FirstOrDefault(p => p.Default)?.Value ?? 1;
                        OnPropertyChanged("Data");
                    } else if (Equals(check.Tag, "2")) {
                        cbNotRegularly.IsChecked = false;
                    }
                }

                // Unchecking regularity drops the period type and refreshes the details editor, so
                // it no longer shows the old choice.
                if (cbRegularly.IsChecked != true) {
                    Data.PeriodTypeId = null;
                    if (cbeRegularlyDetails.EditValue != null) {
                        cbeRegularlyDetails.RefreshData();
                    }
                }

                if (cbStages.IsChecked != true) {
                    // Stages that are still in the Added state are removed from the list, while
                    // the others are kept and marked with Delete(). PlannedExecution is cleared
                    // too. Each stages view is notified only if that kind of stage is in use.
                    Data.PaymentStages.RemoveAll(p => p.RowState == DataRowState.Added);
                    foreach (ExecutionStage executionStage in Data.PaymentStages)
                        executionStage.Delete();
                    Data.DeliveryStages.RemoveAll(p => p.RowState == DataRowState.Added);
                    foreach (ExecutionStage executionStage in Data.DeliveryStages)
                        executionStage.Delete();
                    Data.PlannedExecution = string.Empty;
                    if (UseDeliveryStages)
                        OnPropertyChanged("DeliveryStagesView");
                    if (UsePaymentStages)
                        OnPropertyChanged("PaymentStagesView");
                }

                // "0" is checked exactly when neither "1" nor "2" is. For example, unchecking "1"
                // with "2" off turns "0" back on.
                cbNotRegularly.IsChecked = !(cbRegularly.IsChecked == true || cbStages.IsChecked == true);
            }
        }

        #region Быстрый Ин

        private void BbiAddPaymentStages_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e) {
            // Type 0 means payment stages and type 1 means delivery stages. AddPlanExecution and
            // SortExecutions use the same codes.
            AddPlanExecution(0);
        }

        private void BbiAddDeliveryStages_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e) {
            AddPlanExecution(1);
        }

        /// <summary>
        /// Any type above 1 is ignored. When stages are kept as dates rather than text, the new
        /// stage starts the day after the latest EndDate among stages that are not deleted. The
        /// start is capped at EndContractDate. With no such date it starts on TradeDate. The finish
        /// is always EndContractDate. In text mode both dates stay null.
        /// </summary>
        private void AddPlanExecution(int type) {
            if (type > 1) return;
            DateTime? start = null;
            DateTime? finish = null;
            List<ExecutionStage> executionStages = type == 0 ? Data.PaymentStages : Data.DeliveryStages;
            if ((type == 0 && !PaymentStageAsText) || (type == 1 && !DeliveryStageAsText)) {
                DateTime? maxEndDate;
                if (executionStages.Any(p => p.RowState != DataRowState.Deleted && p.EndDate.HasValue) == false)
                    maxEndDate = null;
                else
                    maxEndDate = executionStages.Where(p => p.RowState != DataRowState.Deleted && p.StartDate.HasValue).Max(p => p.EndDate);
                start = maxEndDate;
                if (start == null)
                    start = Data.TradeDate;
                else {
                    // Example: if the latest end is day 10 and the contract ends on day 30, the
                    // start is day 11. If the latest end is day 30, day 31 is not below day 30, so
                    // the start is capped to day 30.
                    start = start.Value.AddDays(1);
                    if (Data.EndContractDate != null && start.Value >= Data.EndContractDate.Value)
                        start = Data.EndContractDate;
                }
                finish = Data.EndContractDate;

            }

            executionStages.Add(new ExecutionStage {
                ParentId = Data.Id,
                Id = Data.GetExecutionId(type),
                Type = type,
                StartDate = start,
                EndDate = finish
            });

            // The list is re-sorted after every add so the new stage takes its place by date, and
            // then the matching view is notified.
            Data.SortExecutions(type);
            OnPropertyChanged(type == 0 ? "PaymentStagesView" : "DeliveryStagesView");
        }

        private void BbiDeletePaymentStages_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e) {
            ExecutionStage executionStage = gcPayments.SelectedItem as ExecutionStage;
            if (executionStage != null) {
                // A stage that is still Added is removed outright. A stored stage is kept and
                // marked with Delete(), and the filters in AddPlanExecution skip stages whose
                // RowState is Deleted.
                if (executionStage.RowState == DataRowState.Added)
                    Data.PaymentStages.Remove(executionStage);
                else
                    executionStage.Delete();

                Data.SortExecutions(0);
                OnPropertyChanged("PaymentStagesView");
            }
        }

        private void BbiDeleteDeliveryStages_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e) {
            ExecutionStage executionStage = gcDelivery.SelectedItem as ExecutionStage;
            if (executionStage != null) {
                if (executionStage.RowState == DataRowState.Added)
                    Data.DeliveryStages.Remove(executionStage);
                else
                    executionStage.Delete();

                // Uses the same pattern as the payment handler, with type 1 and the delivery
                // grid's selected row.
                Data.SortExecutions(1);
                OnPropertyChanged("DeliveryStagesView");
            }
        }
        #endregion

        private void GridViewBase_OnCellValueChanging(object sender, CellValueChangedEventArgs e) {
            if (!string.IsNullOrEmpty(e.Column.FieldName)) {
                // For the Text and FoundationText columns, PostEditor writes each change into the
                // row at once instead of waiting for the cell to lose focus.
                if (e.Column.FieldName == "Text" || e.Column.FieldName == "FoundationText") {
                    (sender as TableView)?.PostEditor();
                }
            }
        }

        private void CbeRegularlyDetails_OnEditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e) {
            if (e.NewValue != null && IsDataLoaded) {
                PeriodType periodType = Directories.PeriodTypes.FirstOrDefault(p => p.Value == Convert.ToInt32(e.NewValue));
                // The free text is cleared when the chosen period type has ToComment false, so it
                // is kept only for types that take a comment.
                if (periodType != null && !periodType.ToComment) {
                    Data.PeriodTypeText = string.Empty;
                }
            }
        }

        private void BbiReadOnlyFields_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e) {
            // Opens a modal window for the current record's Id. Nothing in Data is changed here.
            Window wnd = new Wnd_CoopCompTemplateReadOnlyFields(Data.Id);
            wnd.ShowDialog();
        }

        private void BiAuthorizedAgencyCancel_OnClick(object sender, RoutedEventArgs e) {
            // Any answer other than Yes leaves the agency as it is.
            if (DevExpress.Xpf.Core.DXMessageBox.Show(this, "Вы уверенны, что хотите удалить данные об УО?", "Внимание!", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;

            Data.AuthorizedAgencyId = null;
            OnPropertyChanged("Data");
        }

        protected void CbCentralizedPurchase_OnChecked(object sender, RoutedEventArgs e) {
            if (IsDataLoaded && Data != null) {
                // Fills the agency only when none is set. If the directory holds exactly one
                // agency, that one is used. Otherwise the configured default is used, if there is
                // one.
                if ((Data == null || !Data.AuthorizedAgencyId.HasValue)) {
                    if (Directories.AuthorizedAgences.Any() && Directories.AuthorizedAgences.Count == 1)
                        Data.AuthorizedAgencyId = Directories.AuthorizedAgences[0].Id;
                    else
                        SetDefaultAuthorizedAgency();
                    OnPropertyChanged("Data");
                    OnPropertyChanged("AllowEditAuthorizedAgency");
                }
            }
        }

        /// <summary>
        /// Устанавливает уполномоченный орган по умолчанию
        /// </summary>
        private void SetDefaultAuthorizedAgency() {
            // The "DefaultAuthorizedAgencyInPlan" parameter is compared with each item's Value
            // using string.Equals, which is case-sensitive. If nothing matches, the agency stays
            // null.
            var defaultAuthorizedAgency = Directories.AuthorizedAgences.FirstOrDefault(p => string.Equals(p.Value, Parameters.Instance.GetValue("DefaultAuthorizedAgencyInPlan")));
            if (defaultAuthorizedAgency != null) {
                Data.AuthorizedAgencyId = defaultAuthorizedAgency.Id;
            }
        }

        protected void CbCentralizedPurchase_OnUnchecked(object sender, RoutedEventArgs e) {
            // Turning off centralized purchase always drops the agency, and
            // AllowEditAuthorizedAgency is raised so the editor updates its editable state.
            if (IsDataLoaded && Data != null) {
                Data.AuthorizedAgencyId = null;
                OnPropertyChanged("AllowEditAuthorizedAgency");
                OnPropertyChanged("Data");
            }
        }

        /// <summary>
        /// Замена списка УО в зависимости от заказчика
        /// </summary>
        private void ReplaceAuthorizedAgencyList() {
            // Does nothing unless CentralizedPurchase is set. The server is asked with the agency,
            // GRBS and organizer ids joined by spaces, and a null id is sent as 0: agency null,
            // GRBS 12 and organizer 5 give "0 12 5". IsDataLoaded stays false until the completion
            // callback runs. The callback sets it back even when the result is not a list, and in
            // that case the directory is left unchanged.
            if (Data.CentralizedPurchase) {
                IsDataLoaded = false;
                _backroundWorker.UseBackgroundWorker(
                    (o, args) => {
                        args.Result = ServerProxyCommon.Instance.GetAuthorizedAgencesByCustomer(string.Format("{0} {1} {2}",
                            Data.AuthorizedAgencyId.GetValueOrDefault(), Data.GrbsId.GetValueOrDefault(), Data.OrganizerId.GetValueOrDefault()));
                    },
                    (o, args) => {
                        List<MyItems> data = args.Result as List<MyItems>;
                        if (data != null) {
                            Directories.AuthorizedAgences = data;
                            OnPropertyChanged("Directories");
                            OnPropertyChanged("AllowEditAuthorizedAgency");
                        }
                        IsDataLoaded = true;
                    });
            }
        }

        private void BeAuthorizedAgency_OnEditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e) {
            if (IsDataLoaded) {
                // A new agency value triggers HeadTemplateSelection, but only after loading, so
                // values set while IsDataLoaded is false do not trigger it.
                HeadTemplateSelection();
            }
        }

        protected void chbDrugPurchase_OnEditValueChanging(object sender, DevExpress.Xpf.Editors.EditValueChangingEventArgs e) {
            if (IsDataLoaded) {
                var messages = string.Empty;
                // A warning is shown only when there are positions that are not deleted. With no
                // such positions, the flag changes without asking.
                if (Data.Positions.Any(p => p.RowState != DataRowState.Deleted)) {
                    messages = (bool)e.NewValue
                        ? "При выставлении отметки  “Закупка лекарственных препаратов” информация об основном варианте поставки будет сформирована автоматически. Внимание, сформированный автоматически вариант требует проверки." + Environment.NewLine + "Продолжить ?"
                        : "При снятии отметки  “Закупка лекарственных препаратов” вся информация о вариантах поставки лекарственных препаратов будет удалена без возможности восстановления." + Environment.NewLine + "Продолжить?";
                }
                if (!string.IsNullOrEmpty(messages) && DevExpress.Xpf.Core.DXMessageBox.Show(messages, "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question)
                    != MessageBoxResult.Yes) {
                    // If the user declines, the flag is set back to the old value and the edit is
                    // cancelled, so the Changed handler does not run the conversion.
                    Data.DrugPurchase = (bool)e.OldValue;
                    e.Handled = true;
                    e.IsCancel = true;
                }
            }
        }

        protected void chbDrugPurchase_OnEditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e) {
            // The positions are converted by DrugPurchaseCovert only when there are undeleted
            // positions and IsDataLoaded is true. The views that depend on the flag are notified
            // whenever such positions exist, and "Data" is raised in every case.
            if (Data.Positions.Any(p => p.RowState != DataRowState.Deleted)) {
                if (IsDataLoaded)
                    Data.DrugPurchaseCovert(Data.DrugPurchase);
                OnPropertyChanged("PositionsView");
                OnPropertyChanged("DifferentMethod");
                OnPropertyChanged("VisibilityDiffMethod");
                OnPropertyChanged("PriceMask");
                if (UseSubstantiation) {
                    OnPropertyChanged("Substantiation");
                    dgSubstantiationMethods.RefreshData();
                }
            }
            OnPropertyChanged("Data");
        }

        protected void CbCooperativeCompetiton_OnChecked(object sender, RoutedEventArgs e) {
            if (IsDataLoaded && Data != null) {
                // Only when no agency is set are the organizer's editability and the competition
                // visibility notified. Nothing in Data is changed here.
                if ((Data == null || !Data.AuthorizedAgencyId.HasValue)) {
                    OnPropertyChanged("AllowEditOrganizer");
                    OnPropertyChanged("VisibilityIsCooperativeCompetiton");
                }
            }
        }

        protected void CbCooperativeCompetiton_OnUnchecked(object sender, RoutedEventArgs e) {
            if (IsDataLoaded && Data != null) {
                // Turning off joint competition drops both the organizer id and its name.
                Data.OrganizerId = null;
                Data.OrganizerName = String.Empty;
                OnPropertyChanged("Data");
                OnPropertyChanged("AllowEditOrganizer");
                OnPropertyChanged("VisibilityIsCooperativeCompetiton");
            }
        }

        private void TeGroupingText_OnPopupClosing(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e) {
            // Raises "Data" when the grouping popup closes so the bindings re-read the edited
            // text.
            OnPropertyChanged("Data");
        }

        private void GridSubstantiationMethod_OnCellValueChanging(object sender, CellValueChangedEventArgs e) {
            (sender as TableView)?.PostEditor();
        }

        private void bbiViewContractTemplate_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e) {
            // Needs a saved record with a CompType, because the template window is opened with
            // Data.Id and CompType.Value.
            if (IsNew || Data?.CompType == null) return;

            Wnd_DocTemplateSelect window = new Wnd_DocTemplateSelect(Data.Id, Data.CompType.Value, true) {
                OrderName = Data.Name
            };
            window.ShowDialog();
        }

        private void BbiUseAsTemplateForImport_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e) {
            // After the import dialog closes, this editor closes too if the dialog set
            // closeOnLink.
            Wnd_CoopCompTemplateImport window = new Wnd_CoopCompTemplateImport(Data);
            window.CoopCompTemplateLinkClick += CoopCompTemplateLinkClick;
            window.ShowDialog();
            if (window.closeOnLink)
                Close();
        }

        private void CoopCompTemplateLinkClick(object sender, EventArgs e) {
            CellClickEventArgs data = e as CellClickEventArgs;
            if (data != null) {
                // OwnerAny has to be a UC_CoopCompTemplates, or the cast throws. The list's
                // filters are cleared and replaced by the single filter from the clicked cell, and
                // then the list is refreshed.
                UC_CoopCompTemplates parent = (UC_CoopCompTemplates)OwnerAny;
                parent.ClearFilter();
                parent.FilterDictionary[data.FilterData.FieldName] = data.FilterData;
                parent.RefreshAutoFilterRowValues();
                parent.RefreshData();
            }
        }

        private void CancelNationalProject_OnClick(object sender, RoutedEventArgs e) {
            // On Yes, the project id and name are cleared and "Data" is raised.
            if (DevExpress.Xpf.Core.DXMessageBox.Show(this, "Вы уверенны, что хотите удалить данные об национальном/региональном проекте?", "Внимание", MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
                Data.NationalProjectId = null;
                Data.NationalProject = string.Empty;
                OnPropertyChanged("Data");
            }
        }

        private void NationalProjectSelect_OnClick(object sender, RoutedEventArgs e) {
            Wnd_NationalProjects wnd = new Wnd_NationalProjects(AllowEdit, false);
            // The id, code and name are copied only if the dialog returns true and a project was
            // chosen.
            if (wnd.ShowDialog() == true && wnd.SelectedNationalProject != null) {
                Data.NationalProjectId = wnd.SelectedNationalProject.NationalProjectId;
                Data.NationalProjectCode = wnd.SelectedNationalProject.NationalProjectCode;
                Data.NationalProject = wnd.SelectedNationalProject.ProjectName;
                OnPropertyChanged("Data");              
            }
        }

        private void RefreshDeliveryCalendar() {
            // Visibility is raised before the null check, so the calendar's visibility updates
            // even when there is no calendar. With a calendar, the control is refreshed with the
            // edit permission, the calendar and the positions, and then gets the payment calendar
            // and day types.
            OnPropertyChanged("VisiblityDeliveryCalendar");

            if (Data?.DeliveryCalendar == null )
                return;

            uc_DeliveryCalendar.Refresh(AllowEditDeliveryCalendar, Data.DeliveryCalendar, Data.Positions, null);
            uc_DeliveryCalendar.PaymentCalendar = Data.PaymentCalendar;
            uc_DeliveryCalendar.DaysType = Directories.DaysType;
        }
    }
}
