/*
 * Hosts a commission's vote on a competition: on load it fetches the commission info, then either
 * loads the existing session for SessionId or creates one from the members marked present. The
 * competition extension turns the session into one DynamicBindingList per lot through
 * GetVotingResults, and writes the grid rows back through UpdateVotingLotData. Every presence
 * change, cell edit or header-button action first pushes the grid values into the session, then
 * calls the server or a delegate, then rebuilds the tables with RefreshVotingData. SaveData sends
 * the session to the server and sets DialogResult to true only when the server returns a vote.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CompetiotionOrdersLibrary.Converters;
using CompetiotionOrdersLibrary.Tools;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using Velvotra.Messages.Covers;
using Velvotra.Messages.Votings;

namespace CompetiotionOrdersLibrary.UserControls
{
    /// <summary>
    /// Голосование комиссии на заседании: присутствие членов комиссии и их голоса по выбранному лоту.
    /// Таблицы голосования строит и разбирает расширение конкурса через делегаты.
    /// </summary>
    public partial class UC_Voting : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Row field holding the member id. It gets no vote column and is turned into the member
        /// name by UserIdToUserNameConverter.
        /// </summary>
        private const string UserIdFieldName = "UserId";

        private ComissionInfo _comissionInfo;
        private ComissionSession _comissionSession;
        /// <summary>
        /// Voting table per lot number. RefreshVotingData replaces the whole dictionary each time,
        /// and LotNumbers exposes its keys.
        /// </summary>
        private Dictionary<int, DynamicBindingList> _lotsVotingData = new Dictionary<int, DynamicBindingList>();
        private GridLength _votingBlockWidth = new GridLength(1, GridUnitType.Star);
        private int _currentLotNumber;
        private DateTime _sessionDateTime = DateTime.Now;
        private string _placeName = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Просьба закрыть окно, в котором стоит голосование (после сохранения или по кнопке "Закрыть").
        /// </summary>
        public event EventHandler ParentWindowClose;

        public int CompetitionID { get; set; }

        /// <summary>
        /// Тип заседания комиссии.
        /// </summary>
        public int SessionId { get; set; }

        public int VotingTypeId { get; set; }

        public CandidateCoversData OrdersData { get; set; }

        public GetVotingResultsDelegate GetVotingResults { get; set; }
        public UpdateVotingLotDataDelegate UpdateVotingLotData { get; set; }
        public SetDefaultValueForUserVotingDelegate SetDefaultValueForUserVoting { get; set; }
        public EditCurrentVotingDelegate EditCurrentVoting { get; set; }
        public CalculateCurrentVotingDelegate CalculateCurrentVoting { get; set; }
        public GetCurrentVotingDelegate GetCurrentVoting { get; set; }
        public CheckVotingDataDelegate CheckVotingData { get; set; }

        /// <summary>
        /// true - голосование сохранено.
        /// </summary>
        public bool? DialogResult { get; private set; }

        /// <summary>
        /// Данные комиссии загружены, голосование можно менять.
        /// </summary>
        public bool AllowEdit
        {
            // Stays false until UC_Voting_OnLoaded has loaded the commission info; the load raises
            // the change notification.
            get { return _comissionInfo != null; }
        }

        public GridLength VotingBlockWidth
        {
            get { return _votingBlockWidth; }
            set
            {
                _votingBlockWidth = value;
                // The layout binds to this property, so a change must be announced.
                OnPropertyChanged("VotingBlockWidth");
            }
        }

        public DateTime SessionDateTime
        {
            // Until a session exists, the date is kept locally, and UpdateComissionVotingData
            // sends that value when it creates the session.
            get { return _comissionSession != null ? _comissionSession.Date : _sessionDateTime; }
            set
            {
                _sessionDateTime = value;
                // The value is stored both locally and in the session, so reads give the entered
                // value before and after a session appears.
                if (_comissionSession != null)
                    _comissionSession.Date = value;
            }
        }

        public string PlaceName
        {
            // Same scheme as SessionDateTime: the local place name is used until a session exists.
            get { return _comissionSession != null ? _comissionSession.Place : _placeName; }
            set
            {
                _placeName = value;
                if (_comissionSession != null)
                    _comissionSession.Place = value;
            }
        }

        /// <summary>
        /// Члены комиссии заседания, а пока заседания нет - члены комиссии конкурса.
        /// </summary>
        public List<ComissionMember> Members
        {
            get
            {
                // The session's member list takes precedence; with neither session nor commission
                // info this returns null.
                var members = _comissionSession != null ? _comissionSession.Members
                    : _comissionInfo != null ? _comissionInfo.Members : null;
                if (members != null)
                    foreach (var comissionMember in members)
                        comissionMember.Name = (comissionMember.Name ?? string.Empty).Trim('\n', '\r', ' ');
                return members;
            }
        }

        public int[] LotNumbers
        {
            get { return _lotsVotingData.Keys.ToArray(); }
        }

        /// <summary>
        /// Only changes the selection: it raises CurrentVotingData but does not rebuild the
        /// columns, which happens only in SetColumnsToLotsGrid.
        /// </summary>
        public int CurrentLotNumber
        {
            get { return _currentLotNumber; }
            set
            {
                _currentLotNumber = value;
                OnPropertyChanged("CurrentLotNumber");
                OnPropertyChanged("CurrentVotingData");
            }
        }

        public DynamicBindingList CurrentVotingData
        {
            get
            {
                DynamicBindingList data;
                // Returns null when the current lot has no table, for example before any results
                // exist.
                return _lotsVotingData.TryGetValue(_currentLotNumber, out data) ? data : null;
            }
        }

        public UC_Voting()
        {
            InitializeComponent();
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private void UC_Voting_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once. The non-null info makes the server load happen only
            // once, and the designer skips server calls.
            if (_comissionInfo != null || DesignerProperties.GetIsInDesignMode(this))
                return;
            _comissionInfo = ServerProxyCommon.Instance.GetComissionInfo(CompetitionID);
            // Find returns null when the commission has no session type with this id; then a new
            // session is attempted.
            var sessionType = _comissionInfo.SessionTypes.Find(type => type.Id == SessionId);
            // A session already exists on the server, so it is fetched. Otherwise a session is
            // created only if someone is already marked present.
            if (sessionType != null && sessionType.Session != null)
                _comissionSession = ServerProxyCommon.Instance.GetCompetitiveComissionSession(sessionType.Session.Value);
            else
                UpdateComissionVotingData();
            // голосования заседания не совпадают с допущенными заявками - сервер создаёт их заново
            if (_comissionSession != null && CheckVotingData != null && CheckVotingData(_comissionSession, OrdersData))
                UpdateComissionVotingData();
            // These notifications let the bindings re-read values that were computed before the
            // load finished.
            OnPropertyChanged("AllowEdit");
            OnPropertyChanged("PlaceName");
            OnPropertyChanged("SessionDateTime");
            OnPropertyChanged("Members");
            RefreshVotingData();
        }

        /// <summary>
        /// Сохраняет состав присутствующих: обновляет заседание или создаёт его, если присутствует хотя бы один член комиссии.
        /// </summary>
        private void UpdateComissionVotingData()
        {
            // Ids of members marked present; a null Members list gives an empty array.
            var presentUserIds = (Members ?? new List<ComissionMember>())
                .Where(member => member.Present).Select(member => member.Id).ToArray();
            // With nobody present the session is neither created nor updated, so _comissionSession
            // may stay null.
            if (presentUserIds.Any())
            {
                _comissionSession = _comissionSession != null
                    ? ServerProxyCommon.Instance.UpdateCompetitiveComissionSession(
                        _comissionSession.Id, SessionDateTime, PlaceName, presentUserIds)
                    : ServerProxyCommon.Instance.CreateCompetitiveComissionSession(
                        CompetitionID, SessionId, SessionDateTime, PlaceName, presentUserIds);
            }
        }

        /// <summary>
        /// Перестраивает таблицы голосования по лотам и колонки таблицы текущего лота.
        /// </summary>
        private void RefreshVotingData()
        {
            // Without a session or a results delegate there are no lots, so the grid ends up with
            // no columns.
            _lotsVotingData = _comissionSession != null && GetVotingResults != null
                ? GetVotingResults(_comissionInfo, _comissionSession, Members)
                : new Dictionary<int, DynamicBindingList>();
            // Keeps the selected lot if it still exists, otherwise picks the first key. Example:
            // lots {3, 5} and current 0 give 3. If the dictionary is empty, the number is left as
            // it is.
            if (!_lotsVotingData.ContainsKey(_currentLotNumber) && _lotsVotingData.Count > 0)
                _currentLotNumber = _lotsVotingData.Keys.First();
            // Must follow the lot selection, because the columns are built from CurrentVotingData.
            SetColumnsToLotsGrid();
            OnPropertyChanged("LotNumbers");
            OnPropertyChanged("CurrentLotNumber");
            OnPropertyChanged("CurrentVotingData");
            dgLots.Items.Refresh();
        }

        /// <summary>
        /// Колонка члена комиссии и по колонке на каждое голосование строки; колонки комментариев не выводятся.
        /// Заголовок колонки голосования - кнопка, открывающая решение по нему.
        /// </summary>
        private void SetColumnsToLotsGrid()
        {
            // Columns are taken from the first row of the current lot only; an empty or missing
            // table leaves the grid without columns.
            dgLots.Columns.Clear();
            var data = CurrentVotingData;
            if (data == null || data.Count == 0)
                return;
            // The name is found by matching UserId against Members; binding to Members refreshes
            // it whenever Members is announced.
            var memberName = new MultiBinding { Converter = new UserIdToUserNameConverter() };
            memberName.Bindings.Add(new Binding("[" + UserIdFieldName + "]"));
            memberName.Bindings.Add(new Binding("Members") { Source = this });
            dgLots.Columns.Add(new DataGridTextColumn { Header = "Член комиссии", Binding = memberName, IsReadOnly = true });
            // Example: the fields UserId, Vote1 and Vote1Comment give only a Vote1 column.
            foreach (var columnName in data[0].Columns.Where(name => name != UserIdFieldName && !name.EndsWith("Comment")))
            {
                // The Tag carries the field name, which the cell-edit handler and the header click
                // read back.
                var header = new Button { Content = columnName, Tag = columnName };
                header.Click += btnLotVotingResultEdit_OnClick;
                // Three states let a null vote show as undetermined.
                dgLots.Columns.Add(new DataGridCheckBoxColumn
                {
                    Header = header,
                    IsThreeState = true,
                    Binding = new Binding("[" + columnName + "]") { Mode = BindingMode.TwoWay }
                });
            }
        }

        private void dgMembers_OnSourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Reacts only to edits in member rows, such as the presence checkbox.
            var comissionMember = (e.TargetObject as FrameworkElement)?.DataContext as ComissionMember;
            if (comissionMember == null)
                return;
            // голоса из таблицы переносятся в заседание до его обновления на сервере
            if (_comissionSession != null && UpdateVotingLotData != null)
                UpdateVotingLotData(_comissionSession, _lotsVotingData);
            // Saves the presence list, which can create the session the first time someone is
            // marked present.
            UpdateComissionVotingData();
            // The member whose presence changed gets default votes from the extension.
            if (_comissionSession != null && SetDefaultValueForUserVoting != null)
                SetDefaultValueForUserVoting(_comissionSession, new[] { comissionMember.Id });
            OnPropertyChanged("Members");
            RefreshVotingData();
        }

        private void dgLots_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Only vote columns have a Button header with a field name; the member-name column is
            // ignored.
            var fieldName = (e.Column.Header as Button)?.Tag as string;
            if (e.EditAction != DataGridEditAction.Commit || fieldName == null)
                return;
            // значение попадает в строку после окончания правки
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Recalculation returns true when other values changed, and then the tables are
                // rebuilt.
                UpdateVotingLotData(_comissionSession, _lotsVotingData);
                if (CalculateCurrentVoting(_comissionSession, fieldName))
                    RefreshVotingData();
            }));
        }

        private void btnLotVotingResultEdit_OnClick(object sender, RoutedEventArgs e)
        {
            var fieldName = (sender as Button)?.Tag as string;
            // EditCurrentVoting returns true when its result requires rebuilding the tables.
            if (fieldName != null && _comissionSession != null &&
                EditCurrentVoting(_comissionInfo, _comissionSession, fieldName))
                RefreshVotingData();
        }

        /// <summary>
        /// Переносит голоса в заседание и сохраняет голосование.
        /// </summary>
        public void SaveData()
        {
            // Without a session there is nothing to save, and DialogResult stays null.
            if (_comissionSession == null)
                return;
            UpdateVotingLotData(_comissionSession, _lotsVotingData);
            // A null result means the vote was not saved, so DialogResult stays unset and the
            // window stays open.
            var vote = ServerProxyCommon.Instance.SaveVoting(_comissionSession, VotingTypeId);
            if (vote == null)
                return;
            // The summing-up offer appears only when the CompetitionAutoItog setting is on.
            if (Parameters.Instance["CompetitionAutoItog"] &&
                DXMessageBox.Show("Подвести итоги?", "Голосование", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // false - не все предложения рассмотрены, итоги не подводятся
                if (ServerProxyCommon.Instance.CompAutoItog(CompetitionID, 0, -1))
                    DXMessageBox.Show("Подведение итогов выполнено!", "Извещение", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                else
                    DXMessageBox.Show("Итоги не были подведены! Не все предложения по торгам были рассмотрены.",
                        "Внимание!", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            // Set after a successful save whether or not results were summed up.
            DialogResult = true;
        }

        // после сохранения окно закрывается
        private void btnSave_OnClick(object sender, RoutedEventArgs e)
        {
            SaveData();
            // A failed or skipped save leaves the window open.
            if (DialogResult == true)
                ParentWindowClose?.Invoke(this, EventArgs.Empty);
        }

        private void btnClose_OnClick(object sender, RoutedEventArgs e)
        {
            // Closes without saving; DialogResult keeps its previous value.
            ParentWindowClose?.Invoke(this, EventArgs.Empty);
        }
    }
}
