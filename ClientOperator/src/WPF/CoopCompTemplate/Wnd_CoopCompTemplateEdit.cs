/*
 * Partial window for creating and editing a planned-purchase template, covering both cooperative
 * and standard templates. DataAndDirectoriesChanged runs once both the template data and its
 * directories are loaded; it fills the title, derived lists, checkboxes and embedded sections,
 * then raises the bound property notifications. Toolbar handlers save, check, save-and-check,
 * change status, show history and documents, and add positions. Slow server calls run through
 * _backroundWorker: IsDataLoaded is cleared and WaitMessage shown while they run, and the
 * completion callback restores IsDataLoaded or reloads through LoadMainData. A positive id from
 * the server marks a stored template, and UpdateAfterClose is set when the stored data has
 * changed.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Spreadsheet;
using DevExpress.XtraSpreadsheet;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.CommonForms;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Nomenclature;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.CoopCompTemplate;
using Velvotra.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using static Velvotra.Common.Constants;
using Orientation = System.Windows.Controls.Orientation;

namespace Velvotra.Client.Operator.WPF.CoopCompTemplate
{
    public partial class Wnd_CoopCompTemplateEdit : DXWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Does nothing until both _directoriesLoaded and _dataLoaded are true. It can therefore be
        /// called after each load finishes, and only the call that sees both flags set fills the
        /// form.
        /// </summary>
        private void DataAndDirectoriesChanged()
        {
            if (_directoriesLoaded && _dataLoaded)
            {
                // A negative Data.Id marks a template not yet stored on the server, so the title
                // reads as creation; otherwise TemplateName is appended to the editing title.
                Title = (Data.Id < 0 ? "Создание шаблона планируемой закупки" : ("Редактирование шаблона планируемой закупки " + TemplateName));
                // Becomes the permission-key prefix in bbiChangeStatus, where "On" is appended,
                // giving "CoopCompTemplateOn" or "StandardTemplateOn".
                _templateTypeName = Data.IsCooperativeCompetiton ? "CoopCompTemplate" : "StandardTemplate";
                // The holder is built read-only when the window is read-only or editing is not
                // allowed. It is later passed to every Wnd_PositionEdit opened from this window.
                _positionHolder = new CoopCompTemplatePositionHolder(Data, Directories, IsReadOnly || !AllowEdit);

                OnPropertyChanged("Directories");
                OnPropertyChanged("Prohibitions");

                //заполние списка методом закупки
                if (UseSubstantiation)
                {
                    // The query is lazy, so ContainsKey is checked per item while Add runs.
                    // Directory types already in Data keep their stored names, and a type Id
                    // repeated in the directory is added only once.
                    var addSubstantiationTypes = Directories.SubstantiationMethodTypes
                        .Where(type => !Data.SubstantiationTypes.ContainsKey((SubstantiationMethodType) type.Id));

                    foreach (var type in addSubstantiationTypes)
                    {
                        Data.SubstantiationTypes.Add((SubstantiationMethodType) type.Id, type.Name);
                    }

                    // The dictionary must be complete before FillSubstantiation runs.
                    // SetSubstantiationMethod is then applied with
                    // Data.SubstantiationMethodNotCheck.
                    Data.FillSubstantiation(Directories);
                    Data.SetSubstantiationMethod(Data.SubstantiationMethodNotCheck);
                }

                if (UseContractFeatures)
                {
                    // An unset period type gets the value of the first directory entry flagged
                    // Default, or 1 if none is flagged. This only applies when the not-regularly
                    // option is off.
                    if (Data.PeriodTypeId == null && !UseNotRegularly)
                        Data.PeriodTypeId = Directories.PeriodTypes.FirstOrDefault(p => p.Default)?.Value ?? 1;

                    if (UseNotRegularly)
                    {
                        // Stages is checked when any enabled stage kind has data, or when
                        // free-text planned execution is present without structured execution.
                        // Example: UseDeliveryStages false, UsePaymentStages true and
                        // HasPaymentStages true gives checked.
                        cbStages.IsChecked = UseDeliveryStages && Data.HasDeliveryStages 
                            ||  UsePaymentStages && Data.HasPaymentStages ||  !StructuredExecution && !string.IsNullOrEmpty(Data.PlannedExecution);
                        cbRegularly.IsChecked = Data?.PeriodTypeId != null;
                        // When neither stages nor a regular period applies, the not-regularly box
                        // is checked, so in this branch at least one of the three options ends up
                        // selected.
                        if (cbStages.IsChecked != true && cbRegularly.IsChecked != true)
                            cbNotRegularly.IsChecked = true;
                    }
                    else
                        cbRegularly.IsChecked = cbStages.IsChecked = true;
                }

                if (UseOtherTypesPlanPeriodList)
                {
                    // The parameter is split on ';' and blank items are dropped. Example: "A;;B; "
                    // becomes ["A", "B"].
                    OtherTypesPlanPeriodList = Parameters.Instance.GetValue("OtherTypesPlanPeriodList")
                        .Split(';')
                        .Where(p => !string.IsNullOrWhiteSpace(p))
                        .ToList();
                    // A saved PeriodTypeText that matches no list entry under a current-culture,
                    // case-insensitive compare is appended, so an older value still appears in the
                    // list.
                    if (!string.IsNullOrEmpty(Data.PeriodTypeText) &&
                        OtherTypesPlanPeriodList.All(
                            p => !string.Equals(p, Data.PeriodTypeText, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        OtherTypesPlanPeriodList.Add(Data.PeriodTypeText);
                    }
                    OnPropertyChanged("OtherTypesPlanPeriodList");
                }

                foreach (var position in Data.Positions)
                {
                    foreach (var medication in position.Medications)
                    {
                        // The name is looked up in EnumOKEU by DosageEnumId: RusName when
                        // UseShortOKEU is set, FullName otherwise. An id missing from the catalog
                        // leaves the name null.
                        medication.DosageEnumName = Parameters.Instance["UseShortOKEU"] ? Velvotra.Common.Catalogs.EnumOKEU.FirstOrDefault(p => p.Id == medication.DosageEnumId)?.RusName : Velvotra.Common.Catalogs.EnumOKEU.FirstOrDefault(p => p.Id == medication.DosageEnumId)?.FullName;
                    }
                }

                // Each embedded section receives AllowEdit and its part of Data, plus the shared
                // Order_Head. The contract-project head gets Order_HeadContractProject instead.
                uniform_CustomerRequirement.Initialize(AllowEdit, Uniform_CustomerRequirement.TypeEnum.Template,
                    Data.Uniform_CustomerRequirement, Data.Order_Head);
                uniform_RestrictionSection.Initialize(AllowEdit, Uniform_RestrictionSection.TypeEnum.Template, Data.RestrictionSection, Data.Order_Head);
                uniform_Preference.Initialize(AllowEdit, Uniform_Preference.TypeEnum.Template, Data.Uniform_Preference, Data.Order_Head);
                uniform_Head.Initialize(AllowEdit, Uniform_Head.TypeEnum.Order, Data.Order_Head);
                uniform_HeadContractProject.Initialize(AllowEdit, Uniform_Head.TypeEnum.Order, Data.Order_HeadContractProject);
                OnPropertyChanged(nameof(Competition_Types));

                if (UsePlacingWay)
                {
                    OnPropertyChanged("PlacingWays");
                    OnPropertyChanged("ShowPlacingWay");
                }

                // Permission notifications are raised before "Data" and the view properties, and
                // the calendar and placement refreshes run last, after every notification.
                UpdatePermissions();
                OnPropertyChanged("Data");
                OnPropertyChanged("IsNew");
                OnPropertyChanged("TradeYear");
                OnPropertyChanged("AllowViewTemplateRemark");
                OnPropertyChanged("CatalogOkvedView");
                OnPropertyChanged("PositionsView");
                OnPropertyChanged("PositionCount");
                OnPropertyChanged("PlanHeadAttributesView");
                OnPropertyChanged("OrderHeadAttributesView");
                OnPropertyChanged("PaymentStagesView");
                OnPropertyChanged("DeliveryStagesView");
                OnPropertyChanged("HasPlanHeadAttribs");
                OnPropertyChanged("Substantiation");
                OnPropertyChanged("DifferentMethod");
                OnPropertyChanged("Prohibitions");
                OnPropertyChanged("UsePaymentStages");
                OnPropertyChanged("UseDeliveryStages");
                OnPropertyChanged("UseContractFeatures");
                OnPropertyChanged("UseOkvedInTemplate");
                OnPropertyChanged("UseCompTypeJustification");
                OnPropertyChanged("UseSubstantiation");
                OnPropertyChanged("VisibilityTradePlatform");
                OnPropertyChanged("VisibilityProhibitionText");
                OnPropertyChanged(nameof(VisibilityIsCooperativeCompetiton));
                OnPropertyChanged(nameof(VisibilityCoopCompTemplateCriteria));
                OnPropertyChanged(nameof(VisibilityCompetitionCh19St48));
                OnPropertyChanged(nameof(VisibilityDosageUserName));
                OnPropertyChanged("AllowChangeOwner"); 
                ToggleCheCh19St48();
                RefreshPaymentCalendar();
                RefreshDeliveryCalendar();
                Refresh_PlacementFeature_IsPermitForThatPlacingWayCode(); 
            }
        }

        /// <summary>
        /// Supplies the restriction section with the OKPD ids of the positions. Example: positions
        /// with OKPD 5, null and 5, plus a deleted one with 7, give [5, 0]. A null Data or
        /// Positions yields null.
        /// </summary>
        private void Uniform_RestrictionSection_GatherOrderPosesInfo_Event(object sender, Velvotra.Common.WPF.UC_Uniform_RestrictionSectionEventArgs e)
        {
            var val = e;
            // Node ids are filled only on the installation where IsZensaVia is true; everywhere
            // else null is passed. Deleted positions are skipped, a missing OKPD becomes 0, and
            // duplicate ids collapse into one.
            val.NodeIds =
                SystemUUID.IsZensaVia == false       
                    ? null
                    : Data?.Positions?
                    .Where(r => r.IsDeleted == false)
                    .Select(p => p.OkpdId ?? 0).Distinct().ToArray();
        }

        /// <summary>
        /// Обновление разрешений
        /// </summary>
        private void UpdatePermissions()
        {
            // Re-raises every permission and visibility property bound by the window, so bindings
            // re-read them after Data or the read-only state has changed.
            OnPropertyChanged("AllowChangeStatus");
            OnPropertyChanged("AllowViewHistory");
            OnPropertyChanged("AllowViewContractTemplate");
            OnPropertyChanged("AllowEdit");
            OnPropertyChanged(nameof(AllowEditIsCooperativeCompetiton));
            OnPropertyChanged("AllowEditCustomers");
            OnPropertyChanged("AllowChangeGrbs");
            OnPropertyChanged("AllowEditPlacingWay");
            OnPropertyChanged("AllowEditPurchaseCode");
            OnPropertyChanged("AllowEditGroupingValue");
            OnPropertyChanged("AllowEditReestrNumber");
            OnPropertyChanged("AllowEditAuthorizedAgency");
            OnPropertyChanged("AllowEditReadOnlyFields");
            OnPropertyChanged("AllowUseTemplateForExcelImport");
            OnPropertyChanged("AllowEditOrganizer");
            OnPropertyChanged("AllowEditDeliveryCalendar");
            OnPropertyChanged("NomenclaturePosVisible");
            OnPropertyChanged("AllowEditPaymentCalendar");
            OnPropertyChanged("VisibilityDosageUserName");
        }

        /// <summary>
        /// Сохранение
        /// </summary>
        private void BbiSaveTemplate_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // Returns without saving unless Data.CheckChanges() and then CheckBeforeSave() both
            // return true; CheckBeforeSave is skipped when the first is false.
            if (!Data.CheckChanges() || !CheckBeforeSave()) return;

            // The form stays in the waiting state until the completion callback sets IsDataLoaded
            // back.
            IsDataLoaded = false;
            WaitMessage = "Сохранение ...";
            _backroundWorker.UseBackgroundWorker(
                (o, args) => { args.Result = PrepareAndSave(Data, Directories); },
                (o, args) =>
                {
                    IsDataLoaded = true;

                    // Only a positive id counts as a successful save; null or a value of zero or
                    // less shows the error. On success the template is reloaded by the returned
                    // id, which for a new template replaces its negative id.
                    if (args.Result is int id && id > 0)
                    {
                        WaitMessage = "Обновление данных ...";

                        UpdateAfterClose = true;
                        LoadMainData(id);
                    }
                    else
                    {
                        DXMessageBox.Show(this, "Ошибка. Данные не сохранены.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                });
        }

        /// <summary>
        /// Returns the id from the server save. Callers treat null or a non-positive value as a
        /// failed save.
        /// </summary>
        private static int? PrepareAndSave(CoopCompTemplateData data, CoopCompTemplateDirectories info)
        {
            return ServerProxyCommon.Instance.SaveCoopCompTemplateData(data);
        }

        /// <summary>
        /// Проверка
        /// </summary>
        private void BbiCheckTemplate_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // No save happens first: the check runs with the current Data.Id, an empty status and
            // false. The status-change path passes the target status and true instead.
            IsDataLoaded = false;
            WaitMessage = "Проверка ...";
            _backroundWorker.UseBackgroundWorker(
                (o, args) => { args.Result = ServerProxyCommon.Instance.CheckCoopCompTemplate(Data.Id, string.Empty, false); },
                (o, args) =>
                {
                    IsDataLoaded = true;

                    // A result that is not a List<ErrorMessage> reaches ShowCheckResults as null.
                    GeneralMethods.ShowCheckResults(this, args.Result as List<ErrorMessage>, "Шаблон заполнен без ошибок.", "Проверка", null);
                });
        }

        /// <summary>
        /// Сохранить и проверить
        /// </summary>
        private void BbiSaveCheckTemplate_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // toSave is set only when Data.CheckChanges() reports changes and validation passes. A
            // failed validation returns at once with the form enabled.
            var toSave = false;
            var id = (int?)Data.Id;
            if (Data.CheckChanges())
            {
                if (!CheckBeforeSave())
                {
                    IsDataLoaded = true;
                    return;
                }
                toSave = true;
            }

            IsDataLoaded = false;
            WaitMessage = toSave ? "Сохранение и проверка ..." : "Проверка ...";

            _backroundWorker.UseBackgroundWorker(
                (o, args) =>
                {
                    if (toSave)
                    {
                        // The save runs inside the background work, and the captured id is
                        // replaced by the server result. The completion callback later reloads
                        // with that same variable.
                        id = PrepareAndSave(Data, Directories);
                        UpdateAfterClose = true;
                    }

                    // Example: a new template (Id -1) with no changes keeps id -1, so no check is
                    // sent and the "not saved" error is returned as the check result.
                    if (id is int savedId && savedId > 0)
                        args.Result = ServerProxyCommon.Instance.CheckCoopCompTemplate(savedId, string.Empty, false);
                    else
                    {
                        args.Result = new List<ErrorMessage>
                                    {new ErrorMessage("Ошибка. Данные не сохранены.", MessageType.Error)};
                        // Clearing toSave makes the completion callback skip the reload and just
                        // re-enable the form.
                        toSave = false;
                    }
                },
                (o, args) =>
                {
                    GeneralMethods.ShowCheckResults(this, args.Result as List<ErrorMessage>, "Шаблон заполнен без ошибок.", "Проверка", null);

                    // Reloads only after a save was attempted and an id was obtained; otherwise
                    // the form is simply re-enabled.
                    if (toSave)
                        LoadMainData(id);
                    else IsDataLoaded = true;
                });
        }

        private void bbiChangeStatus_OnItemClick(object sender, ItemClickEventArgs e)
        {
            var curStatus = Data.Status;
            // Offers only targets allowed by local permissions, keyed by the current and target
            // status. Example: moving from status A to B checks prefix + "On" with "A-B".
            var statuses = Directories.Status.Where(odj => PermissionSet.LocalPermissions[_templateTypeName + "On", $"{curStatus}-{odj.Status}"])
            .ToDictionary(odj => odj.Status, odj => odj.Text);
            if (statuses.Any())
            {
                int? id = Data.Id;
                // Pending changes are saved synchronously on the UI thread here, not through the
                // worker. A failed validation sets id to null, which leads to the "not saved"
                // message below.
                if (AllowEdit && Data.CheckChanges())
                {
                    if (!CheckBeforeSave())
                    { id = null; }
                    else
                    {
                        IsDataLoaded = false;
                        WaitMessage = "Сохранение и смена статуса ...";
                        id = PrepareAndSave(Data, Directories);
                        UpdateAfterClose = true;
                    }
                }

                // Only a stored template (positive id) can change status, so a new template that
                // could not be saved stops here.
                if (id is int savedId && savedId > 0)
                {
                    WaitMessage = "Смена статуса ...";

                    var wnd = new Wnd_ChangeStatusCommon(statuses)
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterScreen,
                        Title = Data.IsCooperativeCompetiton ? "Смена статуса шаблона совместной закупки" : "Смена статуса типовой закупки"  
                    };
                    var needToChange = wnd.ShowDialog();
                    // A cancelled dialog yields an empty status, which leads to the else branch
                    // that just re-enables the form.
                    var newStatus = (needToChange == true) ? wnd.SelectedStatusId : string.Empty;
                    if (!string.IsNullOrEmpty(newStatus))
                    {
                        string comment = null;
                        // Targets flagged CommentToChangeStatus require a reason. Cancelling the
                        // comment dialog aborts the change and re-enables the form.
                        if (Directories.Status.Find(x => x.Status == newStatus).CommentToChangeStatus)
                        {
                            var cmtWindow = new Wnd_InputComment("Причина возврата на доработку");
                            needToChange = cmtWindow.ShowDialog();
                            if (needToChange == true)
                            {
                                comment = cmtWindow.Comment;
                            }
                            else
                            {
                                DXMessageBox.Show("Процедура смены статуса шаблона остановлена!", "Внимание!", MessageBoxButton.OK, MessageBoxImage.Error);
                                IsDataLoaded = true;
                                return;
                            }
                        }
                        // The server check runs with the target status and true.
                        // ShowCheckResultsAndAsk then decides whether the change goes ahead.
                        _backroundWorker.UseBackgroundWorker(
                            (o, args) => { args.Result = ServerProxyCommon.Instance.CheckCoopCompTemplate(savedId, newStatus, true); },
                            (o, args) =>
                            {
                                var check = GeneralMethods.ShowCheckResultsAndAsk(this, args.Result as List<ErrorMessage>,
                                    "Смена статуса невозможна, так как данные внесены с ошибками",
                                    "Некоторые данные внесены некорректно, продолжить?", "", false);
                                if (check)
                                {
                                    var changeStatus = ServerProxyCommon.Instance.ChangeCoopCompTemplateStatus(new[] { savedId }, newStatus, comment);
                                    // The non-short-circuit | evaluates both flags. The template
                                    // is reloaded when IsDataLoaded is true or the server reported
                                    // a successful change.
                                    if (IsDataLoaded | changeStatus)
                                    {
                                        UpdateAfterClose = true;
                                        WaitMessage = "Обновление данных ...";
                                        LoadMainData(id);
                                    }
                                    if (!changeStatus)
                                    {
                                        DXMessageBox.Show(this, "Не удалось сменить статус.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                                    }
                                }
                                // The form is re-enabled after this callback whether or not the
                                // change happened.
                                IsDataLoaded = true;
                            });
                    }
                    else { IsDataLoaded = true; }
                }
                else
                {
                    DXMessageBox.Show(this, "Ошибка. Данные не сохранены.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                DXMessageBox.Show(this, "У вас недостаточно прав на смену статуса.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void BbiHistory_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // History is fetched synchronously by template id; a null result shows nothing.
            var history = ServerProxyCommon.Instance.GetWebDocJournalRootData("CoopCompTemplate", Data.Id);
            if (history != null)
            {
                var window = new Wnd_History(this, history)
                {
                    Title = "История  шаблона планируемой закупки " + TemplateName,
                    ShowData = true
                };
                window.ShowDialog();
            }
        }

        private void bbiAdditionalDocs_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // The documents window works on the stored id and inherits the read-only state. "Data"
            // is re-raised after it closes so bindings refresh.
            var window = new Wnd_CoopCompTemplateDocumentsList(Data.Id)
            { IsReadOnly = IsReadOnly };
            window.ShowDialog();
            OnPropertyChanged("Data");
        }

        private void BbiPositionAdd_OnItemClick(object sender, ItemClickEventArgs e)
        {

            // The new position gets its id from Data.GetPositionId(), points to the template
            // through ParentId, and copies the drug and medical-product flags.
            var position = new Position
            {
                Id = Data.GetPositionId(),
                ParentId = Data.Id,
                DrugPurchase = Data.DrugPurchase,
                MedicalProduct = Data.MedicalProduct,
                HasNumericAmount = true
            };
            Window cur = new Wnd_PositionEdit(position, _positionHolder, false);
            cur.ShowDialog();

            // The position is added only when the dialog returns true; the notifications below are
            // raised in either case.
            if (cur.DialogResult == true)
            {
                Data.AddPosition(position);
                gcPosition.SelectedItem = gcPosition.CurrentItem = position;

                // Adding a position flagged ForRuPreference2List sets IsOKPDForRuPreference;
                // cancelling leaves it unchanged.
                if (position.ForRuPreference2List)
                    IsOKPDForRuPreference = true;
            }

            OnPropertyChanged("Data");
            OnPropertyChanged("PositionsView");
            OnPropertyChanged("PositionCount");
        }

        /// <summary>
        /// Добавить позицию из номенклатуры
        /// </summary>
        private void BbiPositionAddNomenclaturePos_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // The nomenclature control opens in search mode, filtered by the template's drug and
            // medical-product flags, inside a modal window.
            var nom                     = new UC_Nomenclature(UC_Nomenclature.FormMode.Search, Data.DrugPurchase, Data.MedicalProduct);
            var wnd                     = new DXWindow
            {
                Height                  = 650,
                Width                   = 950,
                Title                   = "Номенклатура",
                Content                 = nom,
                WindowStartupLocation   = WindowStartupLocation.CenterScreen,
                Icon                    = BitmapFrame.Create(new Uri("pack://application:,,,/ResourcesLibrary;component/Icons/hammer_icon.png"))
            }; 
            wnd.ShowDialog();

            if (wnd.DialogResult == true && nom.SelectedItemsIDs.Any())
            {
                // Unsaved positions carry negative ids. A selection conflicts when the id of a
                // non-deleted one, negated, is among the selected ids. Example: position Id -12
                // with 12 selected.
                var any = Data.Positions.Any(p => p.IsDeleted == false && p.Id < 0 && nom.SelectedItemsIDs.Contains(p.Id * -1));
                if (any)
                {
                    MessageBoxResult result = DXMessageBox.Show(this,
                        "Предварительно будут сохранены внесённые изменения. Продолжить?",
                        "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);

                    // When the answer is No, nothing is changed, there are no changes, or
                    // validation fails, none of the selected items is added.
                    if (result == MessageBoxResult.Yes && Data.CheckChanges() && CheckBeforeSave())
                    {
                        IsDataLoaded = false;
                        WaitMessage = "Сохранение ...";
                        _backroundWorker.UseBackgroundWorker(
                           (o, args) => { args.Result = PrepareAndSave(Data, Directories); },
                           (o, args) =>
                           {
                               IsDataLoaded = true;

                               if (args.Result is int id && id > 0)
                               {
                                   WaitMessage = "Обновление данных ...";

                                   // The reload and the addition run in the same callback, so the
                                   // new positions are added to the reloaded data.
                                   LoadMainData(id);
                                   AddNomenclaturePosition(nom.SelectedItemsIDs);
                                   UpdateAfterClose = true;
                               }
                               else
                               {
                                   DXMessageBox.Show(this, "Ошибка. Данные не сохранены.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                               }
                           });

                        RefreshIsOKPDForRuPreference();
                    }
                }
                else
                {
                    AddNomenclaturePosition(nom.SelectedItemsIDs);
                }
            }
        }

        /// <summary>
        /// Positions are built on the server from the nomenclature ids, and a null result adds
        /// nothing. A single position opens the edit dialog first, while several are added directly
        /// without editing.
        /// </summary>
        private void AddNomenclaturePosition(List<int> posesIds)
        {
            var poses = ServerProxyCommon.Instance.CreateTemplatePosFromNomenclaturePos(posesIds);
            if (poses == null) { return; }

            foreach (var pos in poses)
            {
                // Each created position is attached to the current template before it is edited or
                // added.
                pos.ParentId = Data.Id;
            }
            if (poses.Count == 1)
            {
                Position position = poses[0];
                Window cur = new Wnd_PositionEdit(position, _positionHolder, false);
                cur.ShowDialog();

                if (cur.DialogResult == true)
                {
                    Data.AddPosition(position);
                    gcPosition.SelectedItem = gcPosition.CurrentItem = position;
                }

            }
            else
            {
                foreach (var pos in poses)
                {
                    Data.AddPosition(pos);
                }
            }
            OnPropertyChanged("Data");
            OnPropertyChanged("PositionsView");
            OnPropertyChanged("PositionCount");
        }

    }
}
