/*
 * Holds the data, permissions and load/save logic behind a plan-schedule line editor whose markup
 * belongs to a derived window, which hands over its grids and boxes through the abstract *Source
 * properties. The id constructor requests the line from the server on a background worker once
 * Loaded fires, while the package constructor applies the given data directly; both paths end in
 * SetData, which sets Info and PlanData, recomputes rights in SetParameters and raises
 * IsDataLoaded. Saving is split: SavePlanPos uploads documents and returns server data or null,
 * and RefreshData applies that result and only then runs the next step. The *Changed helpers mark
 * PlanData changed and raise notifications so bindings and grids redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Plan;
using Velvotra.Messages.Entities.Plan.Plan2014;
using Velvotra.Security;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// Ядро окна строки плана-графика: данные, справочники, режимы и загрузка/сохранение.
    /// Разметку даёт наследник (Wnd_PlanEdit, Wnd_PlanningEdit): он отдаёт свои элементы через свойства *Source.
    /// </summary>
    public abstract partial class PlanPosEdit
    {
        /// <summary>
        /// Runs the server request in LoadData off the UI thread; protected so the derived window
        /// can use the same worker.
        /// </summary>
        protected readonly MyBackgroundWorker _backroundWorker = new MyBackgroundWorker();

        // дата по имени поля (2018.11.2)
        private static readonly DateTime _date2018112 = new DateTime(2018, 11, 2);
        // «индивидуальные» способы Бурятии нигде не перечислены: в силе только пары 306/312 и 321/370 (IsIndividualBuriatCompType)
        private static readonly int[] _individualBuriatCompType = { };
        /// <summary>
        /// Read once per window instance when the field initializer runs.
        /// </summary>
        private readonly bool _isKemerovo = SystemUUID.IsKemerovo;
        /// <summary> Таблица КБК разметки показывает группы КБК (PlanQualifiersGroup), а не строки по годам </summary>
        protected bool _byGroup;
        /// <summary>
        /// Recomputed in SetParameters: true only when the main edit rule holds, the user has
        /// AllowEditDataNotForOOS and the line status is in ListOfEditNotFromEisDataPlanStatus.
        /// </summary>
        private bool _allowEditNotPublicData;
        /// <summary>
        /// Rebuilt in SetParameters from the PlanDataNotFromEis parameter, parsed as an empty
        /// string when the parameter is missing.
        /// </summary>
        private PlanReadOnlyFields _dataNotFromEis = new PlanReadOnlyFields();
        /// <summary>
        /// Reset to empty on every SetParameters and filled from PlanData.ReadOnlyFields only for
        /// template-based lines when the user lacks AllowEditPlanCreatedFromTemplate.
        /// </summary>
        private PlanReadOnlyFields _readOnlyDataList = new PlanReadOnlyFields();
        /// <summary>
        /// Set only by the id constructor; the package constructor leaves it false.
        /// </summary>
        private readonly bool _isReadOnly;

        #region Элементы разметки наследника
        /// <summary>
        /// Grid refreshes below skip a null grid, but TestAndSetSb reads the reason check box and
        /// list directly, so those two must be provided.
        /// </summary>
        protected abstract GridControl gcKBKSource { get; }
        protected abstract GridControl gcPaymentsSource { get; }
        protected abstract GridControl gcDeliverySource { get; }
        protected abstract GridControl gcPositionSource { get; }
        protected abstract GridControl dgPlanHeadSource { get; }
        protected abstract ComboBoxEdit cbTemplateSource { get; }
        protected abstract ComboBoxEdit cbeRegularlyDetailsSource { get; }
        protected abstract CheckBox cbFromContractDateSource { get; }
        protected abstract CheckBox cbNotRegularlySource { get; }
        protected abstract CheckBox cbRegularlySource { get; }
        protected abstract CheckBox cbStagesSource { get; }
        protected abstract CheckBox cbOtherReasonForLackOfSmbSource { get; }
        protected abstract ListBoxEdit lvReasonForLackOfSmbSource { get; }
        #endregion

        protected PlanPosEdit(int planPosId, bool isReadOnly)
        {
            _isReadOnly = isReadOnly;
            // Any id of 0 or below, for example -5, gives AddPropose; LoadData is still called
            // with that id.
            Mode = planPosId > 0 ? EditingType.Edit : EditingType.AddPropose;
            // Loading waits for Loaded so the error message box has an owner and Close acts on a
            // shown window.
            Loaded += (s, e) => LoadData(planPosId);
        }

        protected PlanPosEdit(SimplePlanPosFullPackage planData)
        {
            // No server request here; the package already carries Info and Data.
            Mode = EditingType.AddPropose;
            Loaded += (s, e) => SetData(planData.Info, planData.Data);
        }

        #region Данные
        private SimplePlanPosData _planData;
        public SimplePlanPosData PlanData
        {
            get => _planData;
            // CurrentPlanPos is derived from PlanData, so its change is raised too.
            set { _planData = value; OnPropertyChanged(nameof(PlanData)); OnPropertyChanged(nameof(CurrentPlanPos)); }
        }

        public SimplePlanPos CurrentPlanPos => PlanData?.PlanPos;

        public PlanningInfo Info { get; private set; } = new PlanningInfo();

        public EditingType Mode { get; set; }

        private bool _isDataLoaded;
        public bool IsDataLoaded
        {
            get => _isDataLoaded;
            set { _isDataLoaded = value; OnPropertyChanged(nameof(IsDataLoaded)); }
        }

        /// <summary> Данные строки сохранены на сервере (список плана надо обновить) </summary>
        public bool IsChanged { get; set; }

        protected bool HasSaveError { get; private set; }

        /// <summary>
        /// Without data a new empty list is returned on each get, so items added to it are not
        /// kept.
        /// </summary>
        public List<PlanQualifier> PlanQualifiers => PlanData?.PlanQualifiersView ?? new List<PlanQualifier>();
        /// <summary>
        /// Unlike PlanQualifiers and Positions, these two are null while no data is loaded.
        /// </summary>
        public List<PlanPosExecution> PlanPosPayments => PlanData?.PlanPosPayments;
        public List<PlanPosExecution> PlanPosDelivery => PlanData?.PlanPosDelivery;
        public List<PlanningPosition> Positions => PlanData?.Positions ?? new List<PlanningPosition>();
        public List<PlacingWay> PlacingWays => Info.PlacingWays;
        public List<PlanEditRezume> EditRezumes => Info.Rezumes;
        public List<CandidateReferenceRequirement> CandidateRequirements { get; } = new List<CandidateReferenceRequirement>();
        public int CurrentYear => PlanData?.CurrentYear ?? 0;
        public bool HasNumericAmount => PlanData?.HasNumericAmount ?? false;
        public bool IsEnergyService => CurrentPlanPos?.IsEnergyService ?? false;
        public bool ByEconomy => CurrentPlanPos?.ByEconomy ?? false;
        /// <summary>
        /// False when no line is loaded or when no rezume Id equals the line's EditRezumeId.
        /// </summary>
        public bool ByFailedCompetition => Info.Rezumes.FirstOrDefault(p => p.Id == CurrentPlanPos?.EditRezumeId)?.FailedCompetition == true;
        public bool SubstantiationMethodNotCheck => PlanData?.SubstantiationMethodNotCheck ?? false;
        public bool HasRestrictionSection { get; set; }
        public bool TextReasonForLackOfSmb { get; set; }
        /// <summary>
        /// False only when both payments and deliveries are kept as text; with payments as text and
        /// deliveries structured it is true.
        /// </summary>
        public bool StructuredExecution => !(UsePlanPosPaymentsAsText && UsePlanPosDeliveryAsText);
        public string WndCustomerDirTitle => "Выбор заказчика";
        #endregion

        #region Параметры
        /// <summary>
        /// Each parameter is read from Parameters.Instance on every get, so bindings see the
        /// current value once a notification is raised.
        /// </summary>
        public bool UseSingleSupplierMode => Parameters.Instance["UseSingleSupplierMode"];
        public bool UseShortSubstantiation => Parameters.Instance["UseShortSubstantiation"];
        public bool UseExtendedSubstantiation => Parameters.Instance["UseExtendedSubstantiation"];
        public bool UsePlanHead => Parameters.Instance["UsePlanHead"];
        public bool UsePlanPosPaymentsAsText => Parameters.Instance["UsePlanPosPaymentsAsText"];
        public bool UsePlanPosDeliveryAsText => Parameters.Instance["UsePlanPosDeliveryAsText"];
        public bool UseNotRegularly => Parameters.Instance["UseNotRegularly"];
        public bool UseCompTypeConstraint => Parameters.Instance["UseCompTypeConstraint"];
        public bool UseCompTypeJustificationAsData => Parameters.Instance["UseCompTypeJustificationAsData"];
        /// <summary>
        /// Raised again through VisibilityChanged whenever SetParameters runs.
        /// </summary>
        public bool ShowOrderGuarantee => !PlanStaticMethod.IsSingleSupplier(CurrentPlanPos);
        public bool LocalPublicDiscussion => CurrentPlanPos?.PublicDiscussion ?? false;
        #endregion

        #region Доступность
        public bool AllowEdit { get; private set; }
        public bool AllowEditDate => AllowEdit;
        public bool AllowEditPlanHead => AllowEdit && UsePlanHead;
        public bool AllowEditNationalProject => AllowEdit;

        /// <summary> Права и параметры правки пересчитываются по текущей строке </summary>
        protected void SetParameters()
        {
            var pos = CurrentPlanPos;
            // && binds tighter than ||: a new line (negative id) passes, otherwise the line needs
            // EditByPermissions and either no signatures or the EditSignedPlanPos right; for
            // example CountSign 1 without that right gives false.
            var mainAllowEdit = !_isReadOnly && pos != null && pos.Level == 0 &&
                (pos.PlanPosId < 0 || pos.EditByPermissions && (pos.CountSign == 0 || PermissionSet.LocalPermissions["Planning", "EditSignedPlanPos"]));
            // Adds a per-status right named status plus "-Edit" under PlanPosEdit, for example
            // "X-Edit" for status X; new lines skip this check.
            AllowEdit = mainAllowEdit && (pos.PlanPosId < 0 || PermissionSet.LocalPermissions["PlanPosEdit", pos.Status + "-Edit"]);
            _dataNotFromEis = PlanReadOnlyFields.Init(Parameters.Instance.GetValue("PlanDataNotFromEis") ?? string.Empty);
            // The status is compared with the list without regard to case.
            _allowEditNotPublicData = mainAllowEdit && PermissionSet.LocalPermissions["Planning", "AllowEditDataNotForOOS"] &&
                GeneralMethods.ListOfEditNotFromEisDataPlanStatus.Any(p => pos.Status.Equals(p, StringComparison.InvariantCultureIgnoreCase));
            _readOnlyDataList = new PlanReadOnlyFields();
            // A line not created from a template (TemplateId null) keeps the empty list, so none
            // of its fields are locked this way.
            if (!PermissionSet.LocalPermissions["Planning", "AllowEditPlanCreatedFromTemplate"] && PlanData?.TemplateId != null)
                _readOnlyDataList.Fill(PlanData.ReadOnlyFields);
            // Notifications are raised only after all flags and lists are recomputed, so bindings
            // read one consistent state.
            AllowChanged();
            VisibilityChanged();
        }

        protected void AllowChanged()
        {
            OnPropertyChanged(nameof(AllowEdit));
            OnPropertyChanged(nameof(AllowEditDate));
            OnPropertyChanged(nameof(AllowEditPlanHead));
            // These names are string literals, so renaming those properties will not update the
            // notifications.
            OnPropertyChanged("AllowEditGuaranteeSum");
            OnPropertyChanged("AllowEditAuthorizedAgency");
            OnPropertyChanged("AllowEditCentralizedPurchase");
        }

        protected void VisibilityChanged()
        {
            OnPropertyChanged(nameof(ShowOrderGuarantee));
            OnPropertyChanged(nameof(LocalPublicDiscussion));
            OnPropertyChanged(nameof(StructuredExecution));
        }
        #endregion

        #region Загрузка и сохранение
        private void LoadData(int planPosId)
        {
            // Cleared while the request runs and set again by SetData.
            IsDataLoaded = false;
            // The first lambda runs on the worker and passes the operator's selected authorized
            // agency id, or null; the second handles the result.
            _backroundWorker.UseBackgroundWorker((o, args) =>
                args.Result = ServerProxyCommon.Instance.GetSimplePlanDataWithInfo(planPosId, GlobalOperatorInfo.SelectedAuthorizedAgency?.Id),
                (o, args) =>
                {
                    var package = args.Result as SimplePlanPosFullPackage;
                    // A failed request or a result of another type shows an error and closes the
                    // window without setting any data.
                    if (args.Error != null || package == null)
                    {
                        DXMessageBox.Show(this, "Не удалось загрузить строку плана-графика.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                        Close();
                        return;
                    }
                    SetData(package.Info, package.Data);
                });
        }

        private void SetData(PlanningInfo info, SimplePlanPosData data)
        {
            // A null Info is replaced so PlacingWays, EditRezumes and ByFailedCompetition keep
            // working.
            Info = info ?? new PlanningInfo();
            OnPropertyChanged(nameof(Info));
            PlanData = data;
            // UpdateDataAfterReceiving runs before SetParameters, since the rights are computed
            // from the received line.
            UpdateDataAfterReceiving(data);
            SetParameters();
            FillLackSmbReason();
            // Set only after rights and the reason list are ready.
            IsDataLoaded = true;
            OnPropertyChanged(nameof(CurrentPlanPos));
        }

        /// <summary> Выгружает файлы добавленных документов и сохраняет строку на сервере (в фоне); возвращает сохранённые данные или null </summary>
        protected SimplePlanPosData SavePlanPos(out string message)
        {
            message = string.Empty;
            try
            {
                // Documents are uploaded before the line is saved; progress is shown through
                // Dispatcher.Invoke because this method runs on the worker thread.
                PlanStaticMethod.SendPlanDocuments(PlanData, progress => Dispatcher.Invoke(new Action(progress.Show)));
                return ServerProxyCommon.Instance.SaveAndReturnPlanPos(PlanData);
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return null;
            }
        }

        /// <summary> Принимает результат сохранения и выполняет следующее действие </summary>
        protected void RefreshData(SimplePlanPosData data, string message, Func<bool> next)
        {
            // On failure PlanData is left unchanged, IsDataLoaded is restored and next is not run.
            HasSaveError = data == null;
            if (HasSaveError)
            {
                DXMessageBox.Show(this, "Не удалось сохранить строку плана-графика." + Environment.NewLine + message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                IsDataLoaded = true;
                return;
            }
            // IsChanged tells the caller to refresh the plan list; Mode becomes Edit because the
            // line now exists on the server.
            IsChanged = true;
            Mode = EditingType.Edit;
            PlanData = data;
            UpdateDataAfterReceiving(data);
            SetParameters();
            IsDataLoaded = true;
            OnPropertyChanged(nameof(CurrentPlanPos));
            // Runs only after a successful save; its bool result is ignored here.
            next?.Invoke();
        }

        /// <summary> Подписывает сохранённую строку сертификатом из выбранного контейнера </summary>
        protected bool SignPlanPos()
        {
            var containerName = Velvotra.Cryptography.Providers.CryptoProProvider.ShowSelectContainerDialog();
            // A cancelled container dialog returns null, and nothing is signed.
            if (containerName == null)
                return false;
            // Signs only the current line, keyed by its PlanPosId and named by PlanName.
            var res = UC_Plan.SignPlanPos(containerName, new Dictionary<int, string> { { CurrentPlanPos.PlanPosId, PlanName() } }, this);
            GeneralMethods.ShowCheckResults(this, res, "Отчёт");
            // Returns true once signing ran, whatever the report shows.
            return true;
        }

        protected string PlanName()
        {
            // The name is the line's RootId as text, or empty when no line is loaded.
            return CurrentPlanPos?.RootId.ToString() ?? string.Empty;
        }
        #endregion

        #region Пересчёты после изменений
        protected void PlanPosChanged()
        {
            // Every *Changed helper needs loaded PlanData; with none, this call throws.
            PlanData.SetChanged();
            OnPropertyChanged(nameof(CurrentPlanPos));
            OnPropertyChanged(nameof(PlanData));
        }

        protected void PositionChanged()
        {
            PlanData.SetChanged();
            OnPropertyChanged(nameof(Positions));
            OnPropertyChanged(nameof(CurrentPlanPos));
            // The grid is redrawn explicitly; a markup without the grid skips this.
            gcPositionSource?.RefreshData();
        }

        protected void PlanExecutionChanged()
        {
            PlanData.SetChanged();
            OnPropertyChanged(nameof(PlanPosPayments));
            OnPropertyChanged(nameof(PlanPosDelivery));
            gcPaymentsSource?.RefreshData();
            gcDeliverySource?.RefreshData();
        }

        protected void KBKChanged()
        {
            PlanData.SetChanged();
            OnPropertyChanged(nameof(PlanQualifiers));
            gcKBKSource?.RefreshData();
        }

        protected void UpdateAfterKBKChanged()
        {
            // Data totals are updated before the guarantees, which are computed from
            // CurrentPlanPos.Summ.
            PlanData.UpdateData();
            ReCountGuarantes(null);
            OnPropertyChanged(nameof(CurrentPlanPos));
        }

        /// <summary> Пересчёт сумм обеспечений от суммы строки по их процентам (guaranteeType null — все) </summary>
        protected void ReCountGuarantes(int? guaranteeType)
        {
            // 1 is the contract guarantee, 2 the order guarantee and 3 the prepayment; any other
            // value recomputes nothing but still raises the notification.
            if (guaranteeType == null || guaranteeType == 1)
                CurrentPlanPos.ContractGuarantee = GetSummByPercentage(CurrentPlanPos.Summ, CurrentPlanPos.ContractGuaranteePercentage);
            if (guaranteeType == null || guaranteeType == 2)
                CurrentPlanPos.OrderGuarantee = GetSummByPercentage(CurrentPlanPos.Summ, CurrentPlanPos.OrderGuaranteePercentage);
            if (guaranteeType == null || guaranteeType == 3)
                CurrentPlanPos.Prepayment = GetSummByPercentage(CurrentPlanPos.Summ, CurrentPlanPos.PrepaymentPercentage);
            OnPropertyChanged(nameof(CurrentPlanPos));
        }

        protected static decimal GetSummByPercentage(decimal summ, decimal percentage)
        {
            // Decimal Math.Round uses round-half-to-even by default: summ 2.5 at 5 percent gives
            // 0.125, rounded to 0.12; summ 1000 at 2.5 percent gives 25.00.
            return Math.Round(summ * percentage / 100, 2);
        }

        /// <summary> Единственный поставщик: позиции и обеспечение заявки не ведутся </summary>
        protected void SetToSingleSupplier()
        {
            // ToList iterates over a copy, so positions can be removed from PlanData.Positions
            // inside the loop.
            foreach (var position in PlanData.Positions.ToList())
            {
                // Each position is removed from the substantiation, then from the list, then
                // marked deleted.
                PlanData.Substantiation.DeletePlanPosition(position.Id);
                PlanData.Positions.Remove(position);
                position.Delete();
            }
            // The order guarantee and its percentage are zeroed together, so ReCountGuarantes(2)
            // keeps the amount at 0.
            CurrentPlanPos.OrderGuarantee = 0;
            CurrentPlanPos.OrderGuaranteePercentage = 0;
            // Totals are updated before PositionChanged raises the notifications.
            PlanData.UpdateData();
            PositionChanged();
        }

        protected void PlacingWaySelection()
        {
            OnPropertyChanged(nameof(PlacingWays));
        }

        protected void SetDefaultAuthorizedAgency()
        {
            var agency = GlobalOperatorInfo.SelectedAuthorizedAgency;
            // With no selected agency, the line's agency id becomes null and its name empty.
            SetAuthorizedAgency(agency?.Id, agency?.FullName ?? string.Empty);
        }

        protected void SetAuthorizedAgency(int? agencyId, string agencyName)
        {
            CurrentPlanPos.AuthorizedAgencyId = agencyId;
            CurrentPlanPos.AuthorizedAgencyName = agencyName;
            OnPropertyChanged(nameof(CurrentPlanPos));
        }

        /// <summary> Централизованная закупка без уполномоченного органа не остаётся отмеченной </summary>
        protected void TestAndSetCentralizedPurchase()
        {
            // Fills in the operator's selected agency only when the flag is set and no agency id
            // is present.
            if (CurrentPlanPos.CentralizedPurchase && CurrentPlanPos.AuthorizedAgencyId == null)
                SetDefaultAuthorizedAgency();
        }

        /// <summary> Причина отказа от СМП перед сохранением: выбранный в списке пункт, если не отмечено «Иное» </summary>
        protected string TestAndSetSb()
        {
            // IsChecked != true also covers an indeterminate box; only the first selected item is
            // used, and an item that is not MyItems writes null.
            if (cbOtherReasonForLackOfSmbSource.IsChecked != true && lvReasonForLackOfSmbSource.SelectedItems.Count > 0)
                CurrentPlanPos.ReasonForLackOfSMB = (lvReasonForLackOfSmbSource.SelectedItems[0] as MyItems)?.Value;
            // A null reason is returned as an empty string.
            return CurrentPlanPos.ReasonForLackOfSMB ?? string.Empty;
        }
        #endregion
    }

    /// <summary> Тип реквизита шапки (Document_Attrib_Type): 2 — логический </summary>
    public enum AttribType
    {
        AttribTypeBool = 2
    }
}
