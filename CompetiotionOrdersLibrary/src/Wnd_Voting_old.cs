/*
 * A WPF window where a commission records its votes on the lots of a competition session. The
 * constructor loads the commission from the server proxy and either opens the session that matches
 * the session type or creates one from the members marked present. Presence changes in the members
 * grid go to the server on a background worker, and the lots grid is refreshed when that work
 * completes. Vote edits in the lots grid go through the UpdateVotingLotData and
 * CalculateCurrentVoting delegates, then raise PropertyChanged for VotingResultsData so the
 * binding reads freshly built rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CompetiotionOrdersLibrary.Tools;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages.Votings;
using Button = System.Windows.Controls.Button;

namespace CompetiotionOrdersLibrary
{
	/// <summary>
	/// Interaction logic for Wnd_Voting_old.xaml
	/// </summary>
	public partial class Wnd_Voting_old : DXWindow, INotifyPropertyChanged
	{
		readonly int _competitionId;
		/// <summary>
		/// Compared with the Id of each entry in the commission's SessionTypes to find the session
		/// to open.
		/// </summary>
		readonly int _sessionId;
		readonly int _votingTypeId;
        /// <summary>
        /// Loaded in the constructor; its members stand in for the session's until a session
        /// exists.
        /// </summary>
        private ComissionInfo _comissionInfo;
		/// <summary>
		/// Null until a session is loaded or created; once it is set, Members and the voting rows
		/// come from it.
		/// </summary>
		private ComissionSession _comissionSession;
		/// <summary>
		/// Holds the rows built on the last read of VotingResultsData; the unbound-column and
		/// set-all handlers work on this list.
		/// </summary>
		private ObservableCollection<DynamicDictionary> _dynamicBindingList;
		private MyBackgroundWorker _backgroundWorker;
		private object _votingBlockWidth;
		/// <summary>
		/// Builds the voting rows from a session and its members; each read of VotingResultsData
		/// invokes it.
		/// </summary>
		private readonly GetVotingResults _votingResults;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName = null)
		{
			var handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}

		public object VotingBlockWidth
		{
			// A width of 0 keeps the voting block collapsed until SetColumnsToOrderLotsGrid
			// assigns a star width.
			get { return _votingBlockWidth ?? new GridLength(0); }
			set
			{
				_votingBlockWidth = value;
				OnPropertyChanged("VotingBlockWidth");
			}
		}

		/// <summary>
		/// These delegates are assigned by whoever creates the window, and the handlers below call
		/// them directly, so they must be set before the user can edit anything.
		/// </summary>
		public CalculateCurrentVoting CalculateCurrentVoting { get; set; }
		public GetCurrentVoting GetCurrentVoting { get; set; }
		public EditCurrentVoting EditCurrentVoting { get; set; }
		public SetDefaultValueForUserVoting SetDefaultValueForUserVoting { get; set; }
		public UpdateVotingLotData UpdateVotingLotData { get; set; }

		public IEnumerable<ComissionMember> Members
		{
			get
			{
				// Session members take precedence over commission members. Each read trims line
				// breaks and spaces from every name in place, and the result is null when neither
				// source is loaded.
				if (_comissionSession != null)
				{
					foreach (var comissionMember in _comissionSession.Members)
						comissionMember.Name = comissionMember.Name.Trim('\n', '\r', ' ');
					return _comissionSession.Members;
				}
				if (_comissionInfo != null)
				{
					foreach (var comissionMember in _comissionInfo.Members)
						comissionMember.Name = comissionMember.Name.Trim('\n', '\r', ' ');
					return _comissionInfo.Members;
				}
				return null;	
			}
		}

		public string PlaceName
		{
			// Without a session, the getter returns an empty string and the setter is ignored.
			get { return _comissionSession != null ? _comissionSession.Place : string.Empty; }
			set
			{
				if (_comissionSession != null) 
					_comissionSession.Place = value;
			}
		}

		public DateTime SessionDateTime
		{
			get
			{
				// The current time is the fallback, and it is what a newly created session
				// receives.
				return _comissionSession != null
					? _comissionSession.Date
					: DateTime.Now;
			}
			set
			{
				if (_comissionSession != null)
					_comissionSession.Date = value;
			}
		}

		public object VotingResultsData
		{
            get
            {
                // Every read rebuilds the rows, so raising PropertyChanged for this property hands
                // the grid a new list. Without a session, the last list is returned, which is null
                // at first.
                if (_comissionSession != null && Members != null)
                    _dynamicBindingList = _votingResults.Invoke(_comissionSession, Members);
                return _dynamicBindingList;
            }
		}

		/// <summary>
		/// The session is resolved before InitializeComponent so that the first binding pass
		/// already sees data; the columns are added afterwards because that needs dgLots to exist.
		/// </summary>
		public Wnd_Voting_old(int competitionId, VotingSessionData votingSessionData, GetVotingResults votingResults)
		{
			_backgroundWorker = new MyBackgroundWorker();
			_votingResults = votingResults;
			_competitionId = competitionId;
			_sessionId = votingSessionData.SessionID;
			_votingTypeId = votingSessionData.VotingTypeId;
            _comissionInfo = ServerProxyCommon.Instance.GetComissionInfo(competitionId);
            // Find returns null when no session type has a matching Id, which leads to the create
            // path.
            ComissionSessionType comissionSessionType = _comissionInfo.SessionTypes.Find(delegate(ComissionSessionType sessionType)
            {
                return (sessionType.Id == _sessionId);
            });
            if (comissionSessionType != null &&
                (comissionSessionType.Session != null))
            {
                _comissionSession = ServerProxyCommon.Instance.GetCompetitiveComissionSession(
                        comissionSessionType.Session.Value);
            }
            else
            {
                // Creates a session only if at least one member is present; otherwise
                // _comissionSession stays null.
                UpdateComissionVotingData();
            }
			InitializeComponent();
			SetColumnsToOrderLotsGrid();
		}

		/// <summary>
		/// Runs as the completion step of the background presence update: it writes the grid values
		/// into the session, rebuilds the rows, adds any new columns, applies default votes for the
		/// given users, and unlocks both grids.
		/// </summary>
		private void UpdateComissionSessionData(int[] userIds)
		{
			if (dgLots.ItemsSource != null)
                UpdateVotingLotData(_comissionSession, (DynamicBindingList)dgLots.ItemsSource);
			OnPropertyChanged("VotingResultsData");
			SetColumnsToOrderLotsGrid();
			dgLots.ShowLoadingPanel = false;
			SetDefaultValueForUserVoting(_comissionSession, userIds);
			dgLots.IsHitTestVisible = dgMembers.IsHitTestVisible = true;
			dgLots.ShowLoadingPanel = dgMembers.ShowLoadingPanel = false;
		}

		private void UpdateComissionVotingData()
		{
			var presentUserIds =
					Members.Where(member => member.Present)	.Select(member => member.Id)	.ToArray();
			// When nobody is present, no server call is made and the current session is kept.
			if (presentUserIds.Any())
			{
				// An existing session is updated and a missing one is created; either way the
				// returned session replaces the field.
				_comissionSession = _comissionSession != null
					? ServerProxyCommon.Instance.UpdateCompetitiveComissionSession(
                        _comissionSession.Id, SessionDateTime, PlaceName, presentUserIds)
					: ServerProxyCommon.Instance.CreateCompetitiveComissionSession(_competitionId, _sessionId, SessionDateTime, PlaceName, presentUserIds);
			}
		}

		private bool? GetNextNullableBooleanValue(bool? currValue)
		{
			// Cycles true → false → null → true. A null bool? formats as an empty string and falls
			// to the default, so it becomes true.
			switch (currValue.ToString())
			{
				case "True": return false;
				case "False": return null;
				default: return true;
			}
		}

		private void btnSetAllMembers_OnClick(object sender, EditValueChangedEventArgs e)
		{
			bool newValue = (bool)e.NewValue;
			// Only checking reacts; unchecking the box does nothing.
			if (newValue)
			{
				// Captured before presence is changed, so default votes are applied only to
				// members who were absent until now.
				var userIdWithChangePresentValue = Members
					.Where(member => member.Present != newValue)
					.Select(member => member.Id).ToArray();
				if (userIdWithChangePresentValue.Any())
				{
					dgLots.ShowLoadingPanel = dgMembers.ShowLoadingPanel = true;
					dgLots.IsHitTestVisible = dgMembers.IsHitTestVisible = false;
					// Presence is set on the UI thread first so that UpdateComissionVotingData
					// sends the new set of present members.
					Members.ForEach(member => member.Present = newValue);
					// The server call runs in the background, and the grid refresh and Members
					// notification run on completion.
					_backgroundWorker.UseBackgroundWorker((o, args) => UpdateComissionVotingData(),
						(o, args) =>
						{
							UpdateComissionSessionData(userIdWithChangePresentValue);
							OnPropertyChanged("Members");
						});
				}
			}
		}

		private void dgMembersView_OnCellValueChanging(object sender, CellValueChangedEventArgs e)
		{
			var comissionMember = e.Row as ComissionMember;
			// Only Present edits are handled. Both grids stay locked behind the loading panel
			// until UpdateComissionSessionData unlocks them.
			if (e.Column.FieldName == "Present" && comissionMember != null)
			{
				dgLots.ShowLoadingPanel = dgMembers.ShowLoadingPanel = true;
				dgLots.IsHitTestVisible = dgMembers.IsHitTestVisible = false;
				Members.First(member => member.Id == comissionMember.Id).Present = Convert.ToBoolean((bool)e.Value);
				_backgroundWorker.UseBackgroundWorker((o, args) => UpdateComissionVotingData(),
					(o, args) => UpdateComissionSessionData(new[] { comissionMember.Id }));
			}
		}

		private void dgMembersView_OnRowCanceled(object sender, RowEventArgs e)
		{
			// A cancelled row edit never reaches the completion step, so the grids are unlocked
			// here.
			dgLots.IsHitTestVisible = dgMembers.IsHitTestVisible = true;
			dgLots.ShowLoadingPanel = dgMembers.ShowLoadingPanel = false;
		}

		private void dgLotsColumnHeader_OnClick(object sender, RoutedEventArgs e)
		{
			var votingLotData = dgLots.ItemsSource as DynamicBindingList;
			var voteName = (string)(sender as Button).Tag;
			if (votingLotData != null && voteName != null && votingLotData.Count > 0)
			{
				// The next value is derived from the first row and then written to rows 0 through
				// Count-2; with 4 rows, rows 0–2 change and the last row is left as it is.
				var voteVal = GetNextNullableBooleanValue((bool?)votingLotData[0].GetValue(voteName));
				for (int indexRow = 0; indexRow < votingLotData.Count - 1; indexRow++)
					votingLotData[indexRow].SetValue(voteName, voteVal);

                UpdateVotingLotData(_comissionSession, votingLotData);
				// The results are refreshed only when the calculation reports true.
				if (CalculateCurrentVoting(_comissionSession, voteName))
					OnPropertyChanged("VotingResultsData");
			}
		}

		private void btnComissionMemberVotingResultEdit_OnClick(object sender, RoutedEventArgs e)
		{
			if (sender is Button && (sender as Button).DataContext is EditGridCellData)
			{
				var currCellData = (sender as Button).DataContext as EditGridCellData;
				if (currCellData != null)
				{
					var lotData = currCellData.RowData.Row as DynamicDictionary;
					if (lotData != null)
					{
						// The current value is read from the row column one past the clicked
						// cell's visible index (index 0 reads Columns[1]), and the next value goes
						// to every column except the clicked one.
						var voteVal = GetNextNullableBooleanValue((bool?)lotData.GetValue(lotData.Columns[currCellData.Column.VisibleIndex + 1]));
						var otherRowColumns = lotData.Columns.Where(rowColumn => rowColumn != currCellData.Column.FieldName);
						foreach (var rowColumn in otherRowColumns)
							lotData.SetValue(rowColumn, voteVal);

                        UpdateVotingLotData(_comissionSession, (DynamicBindingList)dgLots.ItemsSource);

						// otherRowColumns is a deferred query, so it is evaluated again here over
						// the same columns.
						foreach (var rowColumn in otherRowColumns)
                            CalculateCurrentVoting(_comissionSession, rowColumn);

						OnPropertyChanged("VotingResultsData");
					}
				}
			}
		}

		private void btnLotVotingResultEdit_OnClick(object sender, RoutedEventArgs e)
		{
			// The button's Tag names what EditCurrentVoting edits, and the results are refreshed
			// only when that call returns true.
			if ((sender is Button && (sender as Button).Tag != null) && 
                (EditCurrentVoting(_comissionInfo, _comissionSession, (sender as Button).Tag.ToString())))
			{
				OnPropertyChanged("VotingResultsData");
			}
		}

		private void dgLotsView_OnCellValueChanging(object sender, CellValueChangedEventArgs e)
		{
		    // The edit is committed first so the new value is in the row before it is pushed to
		    // the session. The focus is cleared during the update and then restored to the saved
		    // row handle.
		    if ((e.OriginalSource is TableView) && (e.OriginalSource as TableView).IsEditing)
		    {
		        (e.OriginalSource as TableView).CommitEditing(true, false);
		        int focusedRowHandle = (e.OriginalSource as TableView).FocusedRowHandle;
		        (e.OriginalSource as TableView).FocusedRowHandle = -1;
		        UpdateVotingLotData(_comissionSession, (DynamicBindingList)dgLots.ItemsSource);
		        if (CalculateCurrentVoting(_comissionSession, e.Column.FieldName))
		        {
		            OnPropertyChanged("VotingResultsData");
		        }
                (e.OriginalSource as TableView).FocusedRowHandle = focusedRowHandle;
            }
		}

		private void btnSetAllVoting_OnClick(object sender, RoutedEventArgs e)
		{
			var currCheckEdit = sender as CheckEdit;
			// Needs more than one row. The row whose UserId equals the fixed label in the filter
			// is skipped, and every other non-UserId cell gets the checkbox value, which may be
			// null.
			if (currCheckEdit != null && _dynamicBindingList.Count > 1)
			{
				foreach (var dynamicDictionary in _dynamicBindingList.Where(dynamicValue => dynamicValue.GetValue("UserId").ToString() != "Допуск заявки"))
					foreach (var rowColumn in dynamicDictionary.Columns.Where(rowColumn => rowColumn != "UserId"))
						dynamicDictionary.SetValue(rowColumn, (bool?)currCheckEdit.EditValue);

                UpdateVotingLotData(_comissionSession, _dynamicBindingList);
				// Recalculates each vote column, taken from the first row's column names.
				foreach (var columnFieldName in _dynamicBindingList[0].Columns.Where(rowColumn => rowColumn != "UserId"))
                    CalculateCurrentVoting(_comissionSession, columnFieldName);

				OnPropertyChanged("VotingResultsData");
			}
		}

		private void dgLots_OnCustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			// The grid's list row index points straight into _dynamicBindingList, so this list
			// must be the one the grid is showing.
			if (e.IsGetData)
			{
				e.Value = _dynamicBindingList[e.ListSourceRowIndex].GetValue(e.Column.FieldName);
			}
			else
			{
				_dynamicBindingList[e.ListSourceRowIndex].SetValue(e.Column.FieldName, e.Value);
			}
		}

		private void btnSave_OnClick(object sender, RoutedEventArgs e)
		{
            // Grid values are written into the session before it is saved.
            UpdateVotingLotData(_comissionSession, (DynamicBindingList) dgLots.ItemsSource);
		    var vote = ServerProxyCommon.Instance.SaveVoting(_comissionSession, _votingTypeId);
            // A null save result keeps the window open. Otherwise the window closes whether or not
            // the results are summed up.
            if (vote != null)
            {
                // Summing up is offered only when this parameter is set, and it runs only if the
                // user answers Yes.
                if ( Parameters.Instance["CompetitionAutoItog"] )
                {
                    if (DXMessageBox.Show("Подвести итоги?","Голосование",
                        MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        if (ServerProxyCommon.Instance.CompAutoItog(_competitionId, 0, -1))
                        {
                            DXMessageBox.Show(this, "Подведение итогов выполнено!",
                            "Извещение", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                        else
                        {
                            DXMessageBox.Show("Итоги не были подведены! Не все предложения по торгам были рассмотрены.",
                            "Внимание!", MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                }
			    Close();
            }
		}

		/// <summary>
		/// Adds to the first band of the lots grid the voting columns of the first row that are not there yet
		/// (comment columns stay hidden) and opens the voting block once there is something to vote on.
		/// </summary>
		private void SetColumnsToOrderLotsGrid()
		{
			// Reading the property rebuilds the rows from the current session.
			var votingResults = VotingResultsData as ObservableCollection<DynamicDictionary>;
			if (votingResults == null || votingResults.Count == 0)
				return;
			// Columns come from the first row's names, leaving out Comment columns and any
			// FieldName the band already has, so repeated calls add only new columns. UserId gets
			// a fixed header, and every other column gets the voting header and cell templates.
			foreach (var columnName in votingResults[0].Columns.Where(name => !name.EndsWith("Comment") && IsColumnAbsent(name)))
				dgLots.Bands[0].Columns.Add(columnName == "UserId"
					? new GridColumn { FieldName = columnName, Header = "Член комиссии", UnboundType = DevExpress.Data.UnboundColumnType.Object }
					: new GridColumn
					{
						FieldName = columnName,
						Header = columnName,
						UnboundType = DevExpress.Data.UnboundColumnType.Object,
						HeaderTemplate = (DataTemplate)dgLots.Resources["LotVotingHeaderTemplate"],
						CellTemplate = (DataTemplate)dgLots.Resources["MemberVotingCellTemplate"]
					});
			// Opens the voting block once there are rows to show.
			VotingBlockWidth = new GridLength(1, GridUnitType.Star);
		}

		#region BinaryExpression

	    private bool IsColumnAbsent(string columnName)
	    {
            // True when no column in the first band uses that FieldName.
            return dgLots.Bands[0].Columns.All(gridColumn => gridColumn.FieldName != columnName);
	    }

		#endregion

	}
}
