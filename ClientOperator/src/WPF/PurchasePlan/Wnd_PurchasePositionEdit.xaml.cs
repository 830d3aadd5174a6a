/*
 * Event handlers for the purchase plan position edit window, working on the position held in Data
 * and the lookup lists in Directories. Each handler checks or changes Data, sometimes calls the
 * server through ServerProxyCommon, then raises PropertyChanged with property names as strings so
 * bindings such as IdentificationCode, Data and the views refresh. Most value-change handlers
 * return early while IsDataLoaded is false, so filling the form does not set off prompts or
 * cascades. Picking a cooperative competition template and switching the purchase object both
 * rewrite several fields of Data and regenerate the identification code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Data;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Velvotra.Client.Operator.WPF.CoopCompTemplate;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.CoopCompTemplate;
using Velvotra.Messages.Entities.PurchasePlan;
using Velvotra.Security;

namespace Velvotra.Client.Operator.WPF.PurchasePlan
{
    /// <summary>
    /// Interaction logic for Wnd_PurchasePositionEdit.xaml
    /// </summary>
    public partial class Wnd_PurchasePositionEdit : DXWindow, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for one property name. The handlers below pass bound property
        /// names as literal strings, so renaming a property means updating those strings too.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region EVENTS

        /// <summary>
        /// Builds the purchase identification code. The checks run in order, and each one stops
        /// with an error box: a placement year is required, the position must be saved under a
        /// plan, special purchases need at least one qualifier that is not deleted, and the
        /// customer code must be present. Only then is a position number fetched from the server
        /// and stored in Data.Number before GenerateIdentificationCode runs.
        /// </summary>
        private void biGenerateIdentificationCode_OnClick(object sender, RoutedEventArgs e)
        {
            if (!Data.CompYear.HasValue)
            {
                DXMessageBox.Show("Не указан  планируемый год размещения извещения.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            // A ParentId above zero means the row is attached to a saved plan. The message shows
            // StartYear as the year whose plan may be missing.
            if (Data.ParentId <= 0)
            {
                DXMessageBox.Show(string.Format("Необходимо сохранить строку плана закупок.  Возможно не найден план закупок на {0} год", Data.StartYear), "Ошибка",
                                  MessageBoxButton.OK,
                                  MessageBoxImage.Hand);
                return;
            }

            if (Data.SpecialPurchase)
            {
                // Rows marked Deleted still sit in Qualifiers, so they are left out of the count.
                if (Data.Qualifiers.Count(p => p.RowState != DataRowState.Deleted) == 0)
                {
                    DXMessageBox.Show("Для особых закупок для формирования ИКЗ необходимо КВР. Заполнение информацию о финансировании (КБК) строки плана закупок ", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }

            if (string.IsNullOrEmpty(Data.CustomerIKU))
            {
                DXMessageBox.Show("Не указан ИКУ заказчика, проверьте корректность заполнения сведений о заказчике", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // The server number depends on the position id, the plan id, the placement year, the
            // EIS code and Kvr.
            Data.Number = ServerProxyCommon.Instance.GetPurchasePositionNumber(Data.Id, Data.ParentId, Data.CompYear.Value, Data.EisCode, Data.Kvr);

            // Bindings are refreshed only when GenerateIdentificationCode reports true.
            if (Data.GenerateIdentificationCode())
            {
                OnPropertyChanged("IdentificationCode");
                OnPropertyChanged("Data");
            }
        }

        /// <summary>
        /// Requests a registry number from the server. It uses the same year and saved-plan checks
        /// as the identification code button, but not the qualifier or customer checks.
        /// </summary>
        private void BiGenerateeReestrNumber_OnClick(object sender, RoutedEventArgs e)
        {
            if (!Data.CompYear.HasValue)
            {
                DXMessageBox.Show("Не указан  планируемый год размещения извещения.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (Data.ParentId <= 0)
            {
                DXMessageBox.Show(string.Format("Необходимо сохранить строку плана закупок.  Возможно не найден план закупок на {0} год", Data.StartYear), "Ошибка",
                                  MessageBoxButton.OK,
                                  MessageBoxImage.Hand);
                return;
            }
            var reestrNumber = ServerProxyCommon.Instance.GenerateReestrNumberForPurchasePos(Data.Id, Data.ParentId, Data.CompYear);
            // An empty reply, or one equal to the current number, leaves Data untouched and raises
            // no notification.
            if (!string.IsNullOrEmpty(reestrNumber) && !string.Equals(Data.ReestrNumber, reestrNumber))
            {
                Data.ReestrNumber = reestrNumber;
                OnPropertyChanged("Data");
            }
        }

        /// <summary>
        /// Returns the object id, a server message and a list of check errors. With toSave true the
        /// position is saved on the server; with false nothing is saved and Data.Id is wrapped as
        /// if it were a save result. When the result has no id, the server text (or an empty
        /// string) is returned with an empty list. Otherwise a save returns an empty list, while
        /// the no-save path runs UC_PurchasePlan.CheckPositions on that single id when it is
        /// positive. For example, toSave false with id 15 checks the dictionary {15: ""}.
        /// </summary>
        private Tuple<int?, string, List<ErrorMessage>> SaveAndCheck(bool toSave)
        {
            var resultSave = toSave ? ServerProxyCommon.Instance.SavePurchasePositionData(Data) : new ObjectMessage { ObjectId = Data.Id };
            if (resultSave == null || !resultSave.ObjectId.HasValue)
            {
                return !string.IsNullOrEmpty(resultSave?.Text)
                           ? new Tuple<int?, string, List<ErrorMessage>>(resultSave.ObjectId, resultSave.Text, new List<ErrorMessage>())
                           : new Tuple<int?, string, List<ErrorMessage>>(resultSave?.ObjectId, string.Empty,
                                                                         resultSave == null || !resultSave.ObjectId.HasValue || resultSave.ObjectId <= 0
                                                                             ? new List<ErrorMessage>()
                                                                             : UC_PurchasePlan.CheckPositions(new Dictionary<int, string> { { resultSave.ObjectId.Value, string.Empty } },
                                                                                                              string.Empty, false));
            }

            return toSave
                       ? new Tuple<int?, string, List<ErrorMessage>>(resultSave.ObjectId, string.Empty, new List<ErrorMessage>())
                       : new Tuple<int?, string, List<ErrorMessage>>(resultSave.ObjectId, string.Empty,
                                                                     resultSave == null || !resultSave.ObjectId.HasValue || resultSave.ObjectId <= 0
                                                                         ? new List<ErrorMessage>()
                                                                         : UC_PurchasePlan.CheckPositions(new Dictionary<int, string> { { resultSave.ObjectId.Value, string.Empty } },
                                                                                                          string.Empty, false));
        }

        /// <summary>
        /// Applies a code picked in the identification code popup. The chosen item travels in the
        /// editor's Tag, and both the code and the purchase number are copied from it. Nothing
        /// happens without AllowEditTools.PurchaseNumber, or when Tag holds no
        /// IdentificationCodeClass.
        /// </summary>
        private void pbeIKZ_OnPopupClosing(object sender, ClosePopupEventArgs e)
        {
            if (!AllowEditTools.PurchaseNumber)
            {
                return;
            }
            PopupBaseEdit p = e.Source as PopupBaseEdit;
            var addedItem = p?.Tag as IdentificationCodeClass;
            if (addedItem == null)
            {
                return;
            }
            Data.IdentificationCode = addedItem.IdentificationCode;
            Data.Number = addedItem.PurchaseNumber;
            OnPropertyChanged("IdentificationCode");
        }

        /// <summary>
        /// Gives a three-way answer for closing. False means there is nothing to save, because
        /// saving is not allowed or there are no changes. True means save, and null means the user
        /// cancelled. New rows (Added) are saved without asking; otherwise a Yes/No/Cancel box
        /// decides, with Cancel as the default button.
        /// </summary>
        private bool? CheckChangesToSave()
        {
            if (!AllowSave || !Data.CheckChanges())
            {
                return false;
            }
            if (Data.RowState == DataRowState.Added)
            {
                return true;
            }
            var result = DXMessageBox.Show(this, "Сохранить внесённые изменения?", "Сохранение", MessageBoxButton.YesNoCancel, MessageBoxImage.Question,
                                           MessageBoxResult.Cancel);
            if (result == MessageBoxResult.Cancel)
            {
                return null;
            }
            return result == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Clears the free-text period when the chosen delivery period does not take a comment
        /// (ToComment false). A null value, an unknown period or a window still loading leaves the
        /// text as it is.
        /// </summary>
        private void CbeDeliveryPeriods_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (e.NewValue == null || !IsDataLoaded)
            {
                return;
            }
            // The editor value is converted to int to compare with the directory's Value.
            var deliveryPeriod = Directories.DeliveryPeriods.FirstOrDefault(p => p.Value == Convert.ToInt32(e.NewValue));
            if (deliveryPeriod == null || deliveryPeriod.ToComment)
            {
                return;
            }
            Data.DeliveryPeriodText = string.Empty;
        }

        /// <summary>
        /// Opens the regulations catalog in selection mode for the customer, excluding acts already
        /// shown, and merges the picked acts into Data.LegalActs. New acts are added as Added rows
        /// linked to this position and marked FromEIS when they carry a registry number. Any
        /// exception raised here is caught and ignored.
        /// </summary>
        private void BbiLegalActAdd_OnItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                var wnd = new Wnd_CatalogRegulationsInfo(true) { CustId = Data.CustomerId, Excluded = LegalActsView.Select(p => p.Id).ToList() };

                if (wnd.ShowDialog() == true)
                {
                    foreach (var act in wnd.SelectedRegulationsInfo)
                    {
                        var selected = Data.LegalActs.FirstOrDefault(p => p.Id == act.RegulationsInfoId);
                        if (selected == null)
                        {
                            Data.LegalActs.Add(new PurchaseLegalAct
                            {
                                RowState = DataRowState.Added,
                                Id = act.RegulationsInfoId,
                                ParentId = Data.Id,
                                Number = act.RegulationsInfoNumber,
                                Name = act.RegulationsInfoText,
                                Date = act.RegulationsInfoDate,
                                FromEIS = act.HasRegNumber,
                            });
                        }
                        else
                        {
                            // An act already present in Data.LegalActs with the same id is
                            // restored rather than added a second time.
                            selected.SetUndeleteState();
                        }
                    }
                    OnPropertyChanged("LegalActsView");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Marks the current legal act deleted instead of removing it from the collection,
        /// refreshes the view, then clears the grid's current and selected item.
        /// </summary>
        private void BbiLegalActDelete_OnItemClick(object sender, ItemClickEventArgs e)
        {
            var selected = gcLegalAct.CurrentItem as PurchaseLegalAct;
            if (selected == null)
            {
                return;
            }
            selected.Delete();
            OnPropertyChanged("LegalActsView");
            gcLegalAct.SelectedItem = gcLegalAct.CurrentItem = null;
        }

        /// <summary>
        /// Posts the editor value to the row while the cell is changing, so the bound object
        /// updates before the cell loses focus.
        /// </summary>
        private void GridViewBase_OnCellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            (sender as TableView)?.PostEditor();
        }

        /// <summary>
        /// Ticking the no-legal-act box marks every legal act deleted; unticking it restores
        /// nothing.
        /// </summary>
        private void CbNoLegalAct_OnClick(object sender, RoutedEventArgs e)
        {
            var cb = sender as CheckBox;
            if (!(sender is CheckBox) || cb.IsChecked != true)
            {
                return;
            }
            foreach (var act in Data.LegalActs)
            {
                act.Delete();
            }
            OnPropertyChanged("LegalActsView");
        }

        /// <summary>
        /// Once loading is done, a change of placement year offers to shift the related dates by
        /// the difference. The shift runs only when both years are known, the new year is not
        /// earlier than the old one, and the user answers Yes; moving the year forward by 2 calls
        /// IncreaseYear(2). The prompt wording differs for special purchases. IdentificationCode is
        /// notified in every case, even when the shift is declined or not offered.
        /// </summary>
        private void seCompYear_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (!IsDataLoaded)
            {
                return;
            }
            var oldYear = e.OldValue as int?;
            var changeYearText = Data.SpecialPurchase
                                     ? string.Format("Вы изменили планируемый год размещения извещения. Сместить все даты, относящиеся финансовому обеспечению этой закупке, на {0} год (года)? ", Data.CompYear - oldYear)
                                     : string.Format("Вы изменили планируемый год размещения извещения. Сместить все даты, относящиеся к этой закупке, включая данные о финансовом обеспечении, на {0} год (года)? ", Data.CompYear - oldYear);
            if (oldYear != null && Data.CompYear != null && Data.CompYear >= oldYear && DXMessageBox.Show(this, changeYearText, "Сообщение", MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                MessageBoxResult.Yes)
            {
                // After the shift, the qualifier and trade-date views are notified as well as
                // Data, since IncreaseYear changes dates shown there.
                Data.IncreaseYear(Data.CompYear.Value - oldYear.Value);
                OnPropertyChanged("Data");
                OnPropertyChanged("QualifiersView");
                OnPropertyChanged("TradeDatesView");
            }
            OnPropertyChanged("IdentificationCode");
        }

        /// <summary>
        /// Switching the purchase object stores the new id and its EIS code from the directory and
        /// regenerates the identification code. It then applies or undoes the special-purchase
        /// settings, depending on Data.SpecialPurchase. Last, it notifies the visibility properties
        /// tied to the object type.
        /// </summary>
        private void CbePurchaseObject_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (e.NewValue == e.OldValue || !IsDataLoaded)
            {
                return;
            }
            Data.PurchaseObjectId = e.NewValue as int?;
            Data.EisCode = Directories.PurchaseObjects.FirstOrDefault(p => p.Id == Data.PurchaseObjectId)?.EisCode;
            if (Data.GenerateIdentificationCode())
            {
                OnPropertyChanged("IdentificationCode");
            }
            if (Data.SpecialPurchase)
            {
                SetSpecialPurchase();
            }
            else
            {
                ResetSpecialPurchase();
            }
            OnPropertyChanged("Data");
            OnPropertyChanged("VisibilityCansel");
            OnPropertyChanged("VisibilityClassifications");
            OnPropertyChanged("VisibilityPurchaseSubsecYears");
        }

        /// <summary>
        /// Leaves special-purchase mode. If exactly one OKPD code is not deleted, single-code mode
        /// is restored and that code becomes the main classifier. With zero or several codes, only
        /// the views are refreshed.
        /// </summary>
        private void ResetSpecialPurchase()
        {
            if (Data.CatalogOkpd.Count(p => !p.IsDeleted) == 1)
            {
                var okpd = Data.CatalogOkpd.FirstOrDefault(p => !p.IsDeleted);
                Data.MultipleOkpd = false;
                Data.SetMainClasificator(okpd);
            }
            OnPropertyChanged("CatalogOkpdView");
            OnPropertyChanged("CatalogOkvedView");
        }

        /// <summary>
        /// Enters special-purchase mode. When a special group matches the EIS code ignoring case,
        /// its dates, periodicity, change description and detailed qualifier code are copied into
        /// Data, and EditRezumeChanged runs. The expected result and all subsequent-year acts are
        /// cleared, OKPD and OKVED codes are removed unless UseCodeForSpecialPurchase is set, and
        /// multiple-OKPD mode is switched on.
        /// </summary>
        private void SetSpecialPurchase()
        {
            PurchasePlanSpecialGroup group = Directories.SpecialGroups.FirstOrDefault(p => p.EisCode.Equals(Data.EisCode, StringComparison.InvariantCultureIgnoreCase));
            if (group != null)
            {
                Data.StartDate = group.StartDate;
                Data.EndDate = group.EndDate;
                Data.EditRezumeId = group.EditRezumeId;
                Data.DeliveryPeriodId = group.PeriodicityId;
                Data.DeliveryPeriodText = group.PeriodicityText;
                Data.ChangeDescription = group.ChangeDescription;
                Data.QualifierCodeDetailed = group.QualifierCodeDetailed;
                EditRezumeChanged();
            }
            Data.ExpectedResult = string.Empty;
            // Acts are marked deleted before the collection is cleared, because the loop walks
            // that same collection.
            foreach (var subsecYearAct in PurchaseSubsecYearActs)
            {
                subsecYearAct.Delete();
            }
            PurchaseSubsecYearActs.Clear();
            if (!UseCodeForSpecialPurchase)
            {
                Data.DeleteOkpd();
                Data.DeleteOkved();
            }
            Data.MultipleOkpd = true;
        }

        /// <summary>
        /// Blocks a change of purchase object once the position is fixed or public, but only when
        /// the change would alter the EIS code. Moving between objects with the same code, where
        /// null counts as empty, is allowed. A blocked change shows a warning and is cancelled.
        /// </summary>
        private void CdePurchaseObject_OnEditValueChanging(object sender, EditValueChangingEventArgs e)
        {
            if (!IsDataLoaded)
            {
                return;
            }
            if (!Data.FixatePurchaseNumber && !Data.IsPublic)
            {
                return;
            }
            var edited = Directories.PurchaseObjects.FirstOrDefault(p => p.Id == e.NewValue as int?)?.EisCode;
            if (string.Equals(Data.EisCode ?? string.Empty, edited ?? string.Empty))
            {
                return;
            }
            DXMessageBox.Show(this, "После публикации и/или отправки на контроль строки плана закупок не допускается изменение типа особой закупки и/или переход закупки в особые закупки", "Внимание!", MessageBoxButton.OK,
                              MessageBoxImage.Hand);
            e.IsCancel = true;
            e.Handled = true;
        }

        private void cbComplexity_OnClick(object sender, RoutedEventArgs e)
        {
            OnPropertyChanged("Data");
            OnPropertyChanged("VisibilityComplexityAsText");
        }

        /// <summary>
        /// Unlinks the template after confirmation. Only TemplateId is cleared; the name, dates and
        /// codes copied from the template stay.
        /// </summary>
        private void BiCoopCompTemplateCancel_OnClick(object sender, RoutedEventArgs e)
        {
            if (!Data.TemplateId.HasValue)
            {
                return;
            }
            if (DXMessageBox.Show(this, "Вы уверены, что хотите удалить связь шаблона и строки плана закупок?", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }
            Data.TemplateId = null;
            OnPropertyChanged("Data");
        }

        private void BiCoopCompTemplateSelect_OnClick(object sender, RoutedEventArgs e)
        {
            var template = CoopCompTemplateSelect();

            if (template != null)
            {
                ReplaceTemplate(template);
            }
        }

        /// <summary>
        /// Shows the operator template list for the position's customer and returns the first
        /// selected template. It returns null when there is no customer, the dialog is cancelled or
        /// nothing is selected. The cooperative-competition flag is passed as a filter only when
        /// UseCooperativeCompetiton is set, and as null otherwise.
        /// </summary>
        private CoopCompTemplateData CoopCompTemplateSelect()
        {
            CoopCompTemplateData result = null;
            if (Data.CustomerId.HasValue)
            {
                Wnd_CoopCompTemplateList templateListDialog =
                    new Wnd_CoopCompTemplateList(Wnd_CoopCompTemplateList.SearchType.OnlyOperator, Data.CustomerId.Value, UseCooperativeCompetiton ? (bool?)Data.CooperativeCompetiton : null,
                                                 Data.Id, Data.TemplateId)
                    {
                        SelectedItemID = Data.TemplateId,
                    };
                templateListDialog.ShowDialog();
                if (templateListDialog.DialogResult == true && templateListDialog.SelectedItems.Any())
                {
                    result = templateListDialog.SelectedItems[0];
                    OnPropertyChanged("Data");
                }
            }
            return result;
        }

        /// <summary>
        /// Copies a template into the position: ids, name, dates, and a purchase object found by
        /// the template's AIS code. OKPD codes are always deleted and then re-added from the
        /// template. In single-OKPD mode the main classifier is chosen in the background, and the
        /// method returns before the synchronous refresh at its end.
        /// </summary>
        private void ReplaceTemplate(CoopCompTemplateData template)
        {
            Data.TemplateId = template.Id;
            Data.TemplateName = template.Name;
            Data.TemplateReestrNumber = template.ReestrNumber;
            Data.Name = template.Name;
            Data.StartDate = template.StartDate;
            Data.EndDate = template.EndDate;
            // This is null when the template has no AIS code or no directory entry matches it.
            Data.PurchaseObjectId = GetPurchaseObjectByAisCode(template.AisCode);
            #region OKPD
            // Every template code is re-added when multiple-OKPD mode is on or the identification
            // code is not fixed. With MultipleOkpd false and FixateIkz true, only codes that
            // CodeUnderIkz accepts are kept.
            bool replaceCatalogOkpd = Data.MultipleOkpd || !Data.FixateIkz;
            Data.DeleteOkpd();
            foreach (var okpd in template.CatalogOkpd)
            {
                if (replaceCatalogOkpd || Data.CodeUnderIkz(okpd.Code))
                {
                    Data.AddOkpd(okpd.NodeId, okpd.Code, okpd.Name, okpd.CatalogName);
                }
            }
            #endregion
            if (!Data.MultipleOkpd)
            {
                // The first delegate picks the main code. With exactly one remaining code, it
                // keeps the existing main classifier or takes that code. With none, the result is
                // null. With several, it takes the first parent code returned by the server. Any
                // exception is handed back as the result.
                _backroundWorker.UseBackgroundWorker((o, args) =>
                    {
                        try
                        {
                            if (Data.CatalogOkpd.Count(p => !p.IsDeleted) == 1)
                            {
                                args.Result = Data.MainClasificator ?? Data.CatalogOkpd.FirstOrDefault(p => !p.IsDeleted);
                            }
                            else
                            {
                                args.Result = !Data.CatalogOkpd.Any(p => !p.IsDeleted) ? null : ServerProxyCommon.Instance.GetParentOkpd(Data.CatalogOkpd.Where(p => !p.IsDeleted).Select(x => x.NodeId).ToList(), false)?.FirstOrDefault();
                            }
                        }
                        catch (Exception ex)
                        {
                            args.Result = ex;
                        }
                    }, (o, args) =>
                        {
                            // The second delegate receives a CatalogCrossLink, an Exception, or
                            // null.
                            var catalogCrossLink = args.Result as CatalogCrossLink;
                            var error = args.Result as Exception;
                            if (error != null)
                            {
                                DXMessageBox.Show(this, string.Format("Не удалось определить основной код ОКПД2: {0}", error.Message), "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                            // A null result is also passed to SetMainClasificator. A result with
                            // IsReal false, or a failed request, is skipped.
                            if (error == null && (catalogCrossLink?.IsReal ?? true))
                            {
                                Data.SetMainClasificator(catalogCrossLink);
                            }
                            // The identification code is regenerated only when no error occurred.
                            if (error == null && Data.GenerateIdentificationCode())
                            {
                                OnPropertyChanged("IdentificationCode");
                            }
                            OnPropertyChanged("Data");
                            OnPropertyChanged("CatalogOkpdView");
                            // IsDataLoaded is set to true after every background run, whatever its
                            // outcome.
                            IsDataLoaded = true;
                        });
                return;
            }
            // In multiple-OKPD mode no main classifier is chosen; the code is regenerated and the
            // views refreshed directly.
            if (Data.GenerateIdentificationCode())
            {
                OnPropertyChanged("IdentificationCode");
            }
            OnPropertyChanged("Data");
            OnPropertyChanged("CatalogOkpdView");
        }

        private int? GetPurchaseObjectByAisCode(string aisCode)
        {
            // AIS codes are matched by exact, case-sensitive string comparison.
            return string.IsNullOrEmpty(aisCode) ? null : Directories.PurchaseObjects.FirstOrDefault(p => string.Equals(p.AisCode, aisCode))?.Id;
        }

        private void CeCooperativeCompetition_OnEditValueChanging(object sender, EditValueChangingEventArgs e)
        {
        }

        /// <summary>
        /// Turning cooperative competition on, without the AllowCooperativeWithoutTemplate
        /// permission, while templates are shown and none is linked, asks for a template at once.
        /// Turning it off, or cancelling the selection, only refreshes the tool, visibility and
        /// Data bindings.
        /// </summary>
        private void CeCooperativeCompetition_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (!IsDataLoaded || (bool)e.NewValue == (bool)e.OldValue)
            {
                return;
            }
            if ((bool)e.NewValue)
            {
                if (!PermissionSet.LocalPermissions["PurchasePlan", "AllowCooperativeWithoutTemplate"])
                {
                    if (_viewCooperativeTemplate && !Data.TemplateId.HasValue)
                    {
                        CoopCompTemplateData template = CoopCompTemplateSelect();
                        if (template != null)
                        {
                            ReplaceTemplate(template);
                        }
                    }
                }
            }
            OnPropertyChanged("AllowEditTools");
            OnPropertyChanged("VisibilityCoopCompTemplate");
            OnPropertyChanged("Data");
        }

        /// <summary>
        /// Creates a subsequent-year act with an id from Data and the start year as its current
        /// year, then edits it through its view model. Only when the dialog returns true is it
        /// added, to both Data and the view collection. A cancelled dialog adds nothing, and
        /// exceptions are ignored.
        /// </summary>
        private void BSubsecYearActAdd_OnClick(object sender, RoutedEventArgs e)
        {
            var subsecYearAct = GetNewPurchaseSubsecYearAct();
            subsecYearAct.Id = Data.GetPurchaseSubsecYearActId();
            subsecYearAct.CurrentYear = Data.StartYear;
            var viewSubsecYear = new PurchaseSubsecYearActVM(subsecYearAct);
            try
            {
                var editWindow = new Wnd_PurchaseSubsecYearActEdit(viewSubsecYear, CustomerCodes)
                    {
                        AllowEdit = true
                    };
                if (editWindow.ShowDialog() == true)
                {
                    Data.PurchaseSubsecYearActs.Add(subsecYearAct);
                    PurchaseSubsecYearActs.Add(viewSubsecYear);
                }
            }
            catch
            {
            }
        }

        #endregion
    }
}
