// Core half of Wnd_PurchasePositionEdit: the constructors its callers use
// (UC_PurchasePlan: (id, asRootId); UC_Limits, UC_CoopCompTemplates: (data)), the data, directories, edit flags and
// lists the pieces read, loading by GetPurchasePositionData/GetPurchasePositionDirectories and saving through the
// pieces' SaveAndCheck.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.PurchasePlan;
using Velvotra.Security;

namespace Velvotra.Client.Operator.WPF.PurchasePlan
{
    public partial class Wnd_PurchasePositionEdit
    {
        /// <summary>
        /// Runs LoadData's server calls in its first delegate. Its second delegate receives the
        /// result or the error.
        /// </summary>
        private readonly MyBackgroundWorker _backroundWorker = new MyBackgroundWorker();
        /// <summary>
        /// The permission is read once, when the window object is created.
        /// </summary>
        private readonly bool _viewCooperativeTemplate = PermissionSet.LocalPermissions["CoopCompTemplate", "UseCoopCompTemplate"];
        private List<ISubsecYearAct> _purchaseSubsecYearActCache = new List<ISubsecYearAct>();
        /// <summary>
        /// Set only after a successful save from BtnSave. This lets the Closing handler close the
        /// window without asking about changes again.
        /// </summary>
        private bool _saved;

        /// <summary>
        /// With `id` null a new line is built on the client. Otherwise the line is loaded by `id`,
        /// and `asRootId` is passed to both the data call and the directories call.
        /// </summary>
        public Wnd_PurchasePositionEdit(int? id, bool asRootId)
        {
            InitializeComponent();
            Closing += Wnd_PurchasePositionEdit_Closing;
            if (id == null)
            {
                // Новая строка создаётся на клиенте в статусе NEW; план (ParentId) ей назначает сервер при сохранении.
                var data = new PurchasePositionData { Id = -1, RowState = DataRowState.Added, Status = "NEW", CustomerId = GlobalClientInfo.CustomerId, StartYear = DateTime.Today.Year };
                // Loading waits for `Loaded`, after InitializeComponent has built the controls.
                // Directories for a new line are asked for with id -1 and `asRootId` false.
                Loaded += (s, e) => SetData(data, ServerProxyCommon.Instance.GetPurchasePositionDirectories(-1, data.CustomerId, GlobalOperatorInfo.SelectedAuthorizedAgency?.Id, false));
            }
            else
            {
                Loaded += (s, e) => LoadData(id.Value, asRootId);
            }
        }

        /// <summary>
        /// Used when the caller already holds the line data. Only the directories are fetched, by
        /// `data.Id` and `data.CustomerId`, with `asRootId` false.
        /// </summary>
        public Wnd_PurchasePositionEdit(PurchasePositionData data)
        {
            InitializeComponent();
            Closing += Wnd_PurchasePositionEdit_Closing;
            Loaded += (s, e) => SetData(data, ServerProxyCommon.Instance.GetPurchasePositionDirectories(data.Id, data.CustomerId, GlobalOperatorInfo.SelectedAuthorizedAgency?.Id, false));
        }

        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        /// <summary> Строка сохранена на сервере (список надо обновить) </summary>
        public bool UpdateAfterClose { get; private set; }

        public PurchasePositionData Data { get; private set; }

        /// <summary>
        /// Starts as an empty object so bindings have a non-null source before loading. SetData
        /// also replaces a null result with an empty one.
        /// </summary>
        public PurchasePositionDirectories Directories { get; private set; } = new PurchasePositionDirectories();

        public PurchasePositionAllowEditTools AllowEditTools { get; } = new PurchasePositionAllowEditTools();

        /// <summary>
        /// False while LoadData runs and true only at the end of SetData. While it is false the
        /// Closing handler does not ask about saving; this also covers the Close after a failed
        /// load.
        /// </summary>
        public bool IsDataLoaded
        {
            get { return (bool)GetValue(IsDataLoadedProperty); }
            set { SetValue(IsDataLoadedProperty, value); }
        }

        /// <summary>
        /// Copied from `AllowEditTools` in SetData once `EditObjectData` is set.
        /// </summary>
        public bool AllowEdit
        {
            get { return (bool)GetValue(AllowEditProperty); }
            set { SetValue(AllowEditProperty, value); }
        }

        /// <summary>
        /// Starts equal to `AllowEdit`. BtnSave refuses to save when it is false.
        /// </summary>
        public bool AllowSave
        {
            get { return (bool)GetValue(AllowSaveProperty); }
            set { SetValue(AllowSaveProperty, value); }
        }

        /// <summary>
        /// View models for the line's acts that are not in the deleted state. SetData clears and
        /// rebuilds this collection.
        /// </summary>
        public ObservableCollection<PurchaseSubsecYearActVM> PurchaseSubsecYearActs { get; } = new ObservableCollection<PurchaseSubsecYearActVM>();

        /// <summary> Правовые акты без удалённых </summary>
        public IEnumerable<PurchaseLegalAct> LegalActsView => Data?.LegalActs.Where(p => !p.IsDeletedState()).ToList() ?? new List<PurchaseLegalAct>();

        /// <summary> Коды заказчика (ИКУ, код ГРБС) для окна сведения подтверждения обоснования </summary>
        public List<string> CustomerCodes => new[] { Data?.CustomerIKU, Data?.CodeGrbs }.Where(p => !string.IsNullOrEmpty(p)).ToList();

        public bool UseCooperativeCompetiton => Parameters.Instance["UseCooperativeCompetiton"];

        public bool UseCodeForSpecialPurchase => Parameters.Instance["UseCodeForSpecialPurchase"];

        /// <summary>
        /// The customer id for the directories call comes from the loaded line, so the line must be
        /// fetched first. If no line comes back, that id is null. The worker result is the array
        /// [line, directories].
        /// </summary>
        private void LoadData(int id, bool asRootId)
        {
            IsDataLoaded = false;
            _backroundWorker.UseBackgroundWorker((o, args) =>
                {
                    var data = ServerProxyCommon.Instance.GetPurchasePositionData(id, asRootId);
                    args.Result = new object[] { data, ServerProxyCommon.Instance.GetPurchasePositionDirectories(id, data?.CustomerId, GlobalOperatorInfo.SelectedAuthorizedAgency?.Id, asRootId) };
                },
                (o, args) =>
                {
                    // A worker error gives a null result, so it is handled like a missing line:
                    // show a message and close.
                    var result = args.Error == null ? args.Result as object[] : null;
                    if (!(result?[0] is PurchasePositionData data))
                    {
                        DXMessageBox.Show(this, "Не удалось загрузить строку плана закупок.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                        Close();
                        return;
                    }
                    SetData(data, result[1] as PurchasePositionDirectories);
                });
        }

        /// <summary>
        /// The order matters. `Data` is stored first and its original copy is taken before any
        /// edit. `EditObjectData` is set before `AllowEdit` is read, because `AllowEdit` is
        /// computed from it.
        /// </summary>
        private void SetData(PurchasePositionData data, PurchasePositionDirectories directories)
        {
            Data = data;
            Directories = directories ?? new PurchasePositionDirectories();
            Data.CreateOriginalCopy();
            AllowEditTools.EditObjectData = Data;
            AllowEdit = AllowEditTools.AllowEdit;
            AllowSave = AllowEdit;
            PurchaseSubsecYearActs.Clear();
            foreach (var act in Data.PurchaseSubsecYearActs.Where(p => !p.IsDeletedState()))
            {
                PurchaseSubsecYearActs.Add(new PurchaseSubsecYearActVM(act));
            }
            // A saved line has `Id > 0` and shows its register number. A client-side new line has
            // Id -1 and gets the "new line" title.
            Title = Data.Id > 0 ? "Строка плана закупок " + Data.ReestrNumber : "Новая строка плана закупок";
            // Notifications are raised after every field is assigned, so bindings refresh once
            // with consistent values.
            OnPropertyChanged("Directories");
            OnPropertyChanged("AllowEditTools");
            OnPropertyChanged("Data");
            OnPropertyChanged("LegalActsView");
            // Set last, so anything bound to it sees fully loaded data.
            IsDataLoaded = true;
        }

        /// <summary>
        /// После смены причины изменения обновляются привязки к данным строки
        /// </summary>
        private void EditRezumeChanged()
        {
            OnPropertyChanged("Data");
        }

        /// <summary>
        /// `SaveAndCheck(true)` returns a tuple. An `Item1` greater than zero counts as saved.
        /// Otherwise `Item2` is shown as the error text, or a default text when it is empty.
        /// </summary>
        private bool Save()
        {
            var result = SaveAndCheck(true);
            if (result.Item1 > 0)
            {
                UpdateAfterClose = true;
                return true;
            }
            DXMessageBox.Show(this, string.IsNullOrEmpty(result.Item2) ? "Не удалось сохранить строку плана закупок." : result.Item2, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }

        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
        {
            // The `||` short-circuits, so `Save` is never called when `AllowSave` is false.
            if (!AllowSave || !Save())
            {
                return;
            }
            // Setting `DialogResult` on a modal WPF window closes it and raises Closing. `_saved`
            // must already be true there, otherwise the handler would ask about saving again.
            _saved = true;
            DialogResult = true;
        }

        private void BtnCheck_OnClick(object sender, RoutedEventArgs e)
        {
            // `SaveAndCheck(false)` is used only for its check results; `Item3` is the list of
            // errors.
            var errors = SaveAndCheck(false).Item3;
            if (errors.Any())
            {
                GeneralMethods.ShowMessageList(errors, "Проверка строки плана закупок");
            }
            else
            {
                DXMessageBox.Show(this, "Ошибок не найдено.", "Проверка", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void Wnd_PurchasePositionEdit_Closing(object sender, CancelEventArgs e)
        {
            if (_saved || !IsDataLoaded)
            {
                return;
            }
            // Несохранённые изменения: спросить (CheckChangesToSave), при отмене окно остаётся открытым.
            var toSave = CheckChangesToSave();
            // A `null` answer keeps the window open. `true` saves and keeps the window open if the
            // save fails: for example, when `SaveAndCheck` returns 0, `Save` gives false and
            // `e.Cancel` is set. `false` closes without saving.
            if (toSave == null || toSave == true && !Save())
            {
                e.Cancel = true;
            }
        }
    }
}
