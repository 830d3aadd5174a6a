/*
 * Registers with MEF as an IExtension that accepts a fixed set of competition types, opens the
 * candidate covers window with its grids split into bands for first-part and second-part review,
 * and handles that window's cell edits and voting buttons. CheckExtension has to run before
 * RunClientExtension, because it stores the competition type in a static field that chooses the
 * session type ids and is passed to the window. A voting button click stores its band's
 * VotingSessionData in _votingSessionData and hands a matching set of first-part or second-part
 * delegates to the voting control. Those delegates, and CheckVotingData, all read that shared
 * field and the covers window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CompetiotionOrdersLibrary;
using CompetiotionOrdersLibrary.Tools;
using CompetiotionOrdersLibrary.UserControls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Messages;
using Velvotra.Messages.Covers;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Votings;

namespace ElectronicAuctionELLELIAClientExtension
{
    /// <summary>
    /// MEF composition exports this class under the IExtension contract, so a host importing
    /// IExtension can pick it up.
    /// </summary>
    [Export(typeof(IExtension))]
    public class ExtensionManager : IExtension
    {
        /// <summary>
        /// Static, so one value is shared by every instance and keeps whatever the most recent
        /// CheckExtension call stored, even when that type was rejected.
        /// </summary>
        private static int _competitionType;
        /// <summary>
        /// Accepted types are compared as strings against checkParams[0].ToString(), so a boxed 300
        /// and the string "300" both match.
        /// </summary>
        private readonly string[] _competitionTypes = { MainCompetitionType.ToString(), "1", "2", "120" };
        private const int MainCompetitionType = 300;
        /// <summary>
        /// Session type ids for the two review parts; the 120 variants below replace them only when
        /// the stored competition type is 120.
        /// </summary>
        private const int SessionTypeFirstPart = 12;
        private const int SessionTypeSecondPart = 13;
        /// <summary>
        /// The voting type decides which delegate set btnVoting_OnClick picks: only 4 selects the
        /// first-part methods, and any other value selects the second-part ones.
        /// </summary>
        private const int VotingTypeFirstPart = 4;
        private const int VotingTypeSecondPart = 3;
        private const int SessionTypeFirstPart120 = 44;
        private const int SessionTypeSecondPart120 = 45;

        /// <summary>
        /// With a stored type of 120 this returns 44; any other value, including 0 before
        /// CheckExtension has run, gives 12.
        /// </summary>
        public int FirstPartSessionType
        {
            get
            {
                switch (_competitionType)
                {
                    case 120:
                        return SessionTypeFirstPart120;
                    default:
                        return SessionTypeFirstPart;
                }
            }
        }

        /// <summary>
        /// Mirrors FirstPartSessionType: 45 for type 120, otherwise 13.
        /// </summary>
        public int SecondPartSessionType
        {
            get
            {
                switch (_competitionType)
                {
                    case 120:
                        return SessionTypeSecondPart120;
                    default:
                        return SessionTypeSecondPart;
                }
            }
        }

        /// <summary>
        /// Ignores its arguments and always returns null.
        /// </summary>
        public object GetResult(string methodName, params object[] values)
        {
            return null;
        }

        /// <summary>
        /// Set from value[0] in RunClientExtension and handed to the voting control as
        /// CompetitionID.
        /// </summary>
        private int _competitionId;

        /// <summary>
        /// Key that holds a member id in each voting grid row. The closing summary row stores a
        /// text label under this key instead, so int.TryParse fails on it and the Update methods
        /// skip that row.
        /// </summary>
        private static string UserIdFieldNameValue
        {
            get { return "UserId"; }
        }

        /// <summary>
        /// Returns false for null or empty input without touching the stored type. Otherwise it
        /// stores Convert.ToInt32 of the first item, which throws on non-numeric text, and then
        /// reports whether that item is accepted. Example: 120 stores 120 and returns true, while 5
        /// stores 5 and returns false.
        /// </summary>
        public bool CheckExtension(params object[] checkParams)
        {
            if (checkParams == null || checkParams.Length == 0)
                return false;

            _competitionType = Convert.ToInt32(checkParams[0]);

            return checkParams != null && checkParams.Length != 0 && _competitionTypes.Contains(checkParams[0].ToString());
        }

        /// <summary>
        /// Has an empty body, so server-side calls have no effect.
        /// </summary>
        public void RunServerExtension(string methodName, params object[] value)
        {
        }

        /// <summary>
        /// Открывает окно заявок конкурса с обработчиками этого расширения (вызывается из реестра торгов).
        /// Заголовки полос частей заявки - кнопки голосования по этим частям (Tag полосы - VotingSessionData).
        /// </summary>
        /// <param name="value">0 - Ид конкурса, 1 - имя файла dll Регион (пусто - Region.dll), 2 - тип конкурса, 3 - Ид площадки</param>
        public void RunClientExtension(params object[] value)
        {
            // Sets the theme application-wide before the window is built, so the new window is
            // created with it.
            ThemeManager.ApplicationThemeName = "DXStyle";
            // A window opens only when at least two values are passed and the first one parses to
            // a positive id; in every other case the method returns with nothing shown.
            _competitionId = 0;
            if (value != null && value.Length > 1 && int.TryParse(value[0].ToString(), out _competitionId) && _competitionId > 0)
            {
                // The window receives the static competition type, so CheckExtension must already
                // have run for that type.
                _wndCandidateCovers = new Wnd_CandidateCovers(_competitionId, _competitionType)
                {
                    OrderLotsViewOnCellValueChanged = dgOrderLotsView_OnCellValueChanged,
                    VotingOnClick = btnVoting_OnClick
                };
                // The as-cast yields null when the resource is missing or is not a DataTemplate.
                // The same template is reused for the first-part band here and the second-part
                // band in dgLots.
                var headerTemplate = _wndCandidateCovers.Resources["evalutionCriteriaBandHeaderControl"] as DataTemplate;

                // колонки копируются до полос: колонка, добавленная в полосу, уходит из коллекции таблицы
                var columns = new GridColumn[_wndCandidateCovers.dgMain.Columns.Count];
                // Column indices 0 to 8 are used below, so dgMain needs at least nine columns or
                // the Add calls throw.
                _wndCandidateCovers.dgMain.Columns.CopyTo(columns, 0);
                // The Tag carries the first-part session type and voting type 4; btnVoting_OnClick
                // later reads it back from the header button's Tag.
                _wndCandidateCovers.dgMain.Bands.Add(new GridControlBand
                {
                    Header = "Рассмотрение первых частей заявок",
                    HorizontalHeaderContentAlignment = HorizontalAlignment.Right,
                    HeaderTemplate = headerTemplate,
                    Tag = new VotingSessionData(FirstPartSessionType, VotingTypeFirstPart),
                    MinWidth = 140
                });
                // This band has no template and no Tag, so its header offers no voting data.
                _wndCandidateCovers.dgMain.Bands.Add(new GridControlBand
                {
                    Header = "",
                    HorizontalHeaderContentAlignment = HorizontalAlignment.Stretch
                });
                // Bands[0] and Bands[1] refer to the two bands added just above, which assumes
                // dgMain had no bands before. Columns 1, 4 and 5 are not placed in either band.
                _wndCandidateCovers.dgMain.Bands[0].Columns.Add(columns[0]);
                _wndCandidateCovers.dgMain.Bands[0].Columns.Add(columns[2]);
                _wndCandidateCovers.dgMain.Bands[0].Columns.Add(columns[3]);
                _wndCandidateCovers.dgMain.Bands[1].Columns.Add(columns[6]);
                _wndCandidateCovers.dgMain.Bands[1].Columns.Add(columns[7]);
                _wndCandidateCovers.dgMain.Bands[1].Columns.Add(columns[8]);

                // правку строки фиксирует обработчик расширения (dgOrderLotsView_OnCellValueChanged)
                var tableView = _wndCandidateCovers.dgMain.View as TableView;
                // The window's own handler is removed only when the view is a TableView; with any
                // other view both handlers stay attached.
                if (tableView != null)
                    tableView.CellValueChanged -= _wndCandidateCovers.dgOrderLotsView_OnCellValueChanged;

                // The second-part band carries the second-part session type and voting type 3, and
                // it goes into dgLots rather than dgMain.
                var votingBand = new GridControlBand
                {
                    Header = "Рассмотрение вторых частей заявок",
                    HorizontalHeaderContentAlignment = HorizontalAlignment.Stretch,
                    HeaderTemplate = headerTemplate,
                    Tag = new VotingSessionData(SecondPartSessionType, VotingTypeSecondPart),
                    MinWidth = 150
                };
                // The ToList snapshot is needed because moving a column into a band removes it
                // from Columns, and changing the collection while enumerating it directly would
                // throw. Hidden columns stay outside the band.
                foreach (GridColumn column in _wndCandidateCovers.dgLots.Columns.Cast<GridColumn>().ToList())
                {
                    if (column.Visible)
                        votingBand.Columns.Add(column);
                }
                _wndCandidateCovers.dgLots.Bands.Add(votingBand);
                // The lots selector is made visible only in this extension's setup.
                _wndCandidateCovers.cbLots.Visibility = Visibility.Visible;
                // ShowDialog blocks until the window closes; _wndCandidateCovers keeps referring
                // to it afterwards.
                _wndCandidateCovers.ShowDialog();
            }
        }

        /// <summary>
        /// Handles each edit by field name, then always runs the commit-and-refocus step at the
        /// end, whatever the field was.
        /// </summary>
        public void dgOrderLotsView_OnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.OldValue != e.Value)
            {
                switch (e.Column.FieldName)
                {
                    // A new registry number that another cover already has, compared by reference
                    // so the edited row is excluded, is rolled back to the old value and a warning
                    // is shown. A null is compared and restored as an empty string. Example:
                    // typing "5" while another cover holds "5" puts back the previous number.
                    case "RegistryNumber":
                        Velvotra.Messages.Covers.CandidateCover currentCandidateCover =
                            e.Row as Velvotra.Messages.Covers.CandidateCover;
                        if (currentCandidateCover != null &&
                            _wndCandidateCovers.OrdersData.FullCoversCollection.Any(
                                cover => (cover != currentCandidateCover) &&
                                         cover.RegistryNumber == (e.Value ?? string.Empty).ToString()))
                        {
                            currentCandidateCover.RegistryNumber = (e.OldValue ?? string.Empty).ToString();
                            DXMessageBox.Show("Заданный номер заявки уже существует.", "Внимание",
                                            MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                        break;
                    // Copies into Resume2 the Comment of the OfferRG3ListData entry whose Id
                    // equals the new value. Find returns null when no entry matches.
                    case "RG3Result2":
                        if (e.Row is Velvotra.Messages.Covers.CandidateCover)
                            (e.Row as Velvotra.Messages.Covers.CandidateCover).Resume2 =
                               _wndCandidateCovers.OfferRG3ListData.Find(item => item.Id == Convert.ToInt32(e.Value)).Comment;
                        break;
                    // When the status becomes "ACCEPTED", the second-part refusal data on the row
                    // is cleared: RG3Result2 goes to 0, RG3Results and RefusalReasons to null, and
                    // Resume2 to empty.
                    case "AllowedStatus":
                        if (e.Row is Velvotra.Messages.Covers.CandidateCover &&
                            (e.Row as Velvotra.Messages.Covers.CandidateCover).AllowedStatus.Equals("ACCEPTED"))
                        {
                            (e.Row as Velvotra.Messages.Covers.CandidateCover).RG3Result2 = 0;
                            (e.Row as Velvotra.Messages.Covers.CandidateCover).RG3Results = null;
                            (e.Row as Velvotra.Messages.Covers.CandidateCover).RefusalReasons = null;
                            (e.Row as Velvotra.Messages.Covers.CandidateCover).Resume2 = String.Empty;
                        }
                        break;
                    // The change spreads to every cover with the same non-null CandidateId. With
                    // more than one such cover the user must confirm, and any answer but Yes puts
                    // back the old value. With one cover, or none because CandidateId is null, the
                    // else branch runs without asking; an empty list leaves only the row's own
                    // edit.
                    case "Allowed":
                        if (!(e.Row is Velvotra.Messages.Covers.CandidateCover))
                            break;
                        var covers = _wndCandidateCovers.OrdersData.FindAllCovers(cover => cover.CandidateId == (e.Row as Velvotra.Messages.Covers.CandidateCover).CandidateId
                            && cover.CandidateId != null);
                        if (covers.Count > 1 && DXMessageBox.Show("Внесенные изменения будут применены для всех заявок выбранной группы. Продолжить?", "Внимание",
                            MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                        {
                            (e.Row as Velvotra.Messages.Covers.CandidateCover).Allowed = (bool) e.OldValue;
                        }
                        else
                        {
                            // Each cover in the group, the edited row included, takes the row's
                            // Allowed value. Allowing a cover also resets its RG3Result to 0 and
                            // its Resume to null.
                            foreach (var cover in covers)
                            {
                                cover.Allowed = (e.Row as Velvotra.Messages.Covers.CandidateCover).Allowed;
                                if ((e.Row as Velvotra.Messages.Covers.CandidateCover).Allowed)
                                {
                                    cover.RG3Result = 0;
                                    cover.Resume = null;
                                }
                            }
                        }
                        break;
                    // Same grouping and confirmation as Allowed. A refusal reverts through an int
                    // cast of the old value. On acceptance, the row's Resume is set from the
                    // OrdersRG3ListData comment whose Id matches.
                    case "RG3Result":
                        if (e.Row is Velvotra.Messages.Covers.CandidateCover)
                        {
                            var coversRG3 = _wndCandidateCovers.OrdersData.FindAllCovers(cover => cover.CandidateId == (e.Row as Velvotra.Messages.Covers.CandidateCover).CandidateId
                                && cover.CandidateId != null);
                            if (coversRG3.Count > 1 && DXMessageBox.Show("Внесенные изменения будут применены для всех заявок выбранной группы. Продолжить?", "Внимание",
                            MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                            {
                                (e.Row as Velvotra.Messages.Covers.CandidateCover).RG3Result = (int)e.OldValue;
                            }
                            else
                            {
                                foreach (var cover in coversRG3)
                                {
                                    cover.RG3Result = (e.Row as Velvotra.Messages.Covers.CandidateCover).RG3Result;
                                }
                                if (e.Row is Velvotra.Messages.Covers.CandidateCover)
                                    (e.Row as Velvotra.Messages.Covers.CandidateCover).Resume =
                                        _wndCandidateCovers.OrdersRG3ListData.Find(item => item.Id == Convert.ToInt32(e.Value)).Comment;
                            }
                        }
                        break;
                }
            }

            // If the grid is still editing, the edit is committed and the focused row handle is
            // cleared and then restored, so the same row ends up focused again after the commit.
            if (e.OriginalSource is TableView && (e.OriginalSource as TableView).IsEditing)
            {
                (e.OriginalSource as TableView).CommitEditing(true);
                int focusedRowHandle = (e.OriginalSource as TableView).FocusedRowHandle;
                (e.OriginalSource as TableView).FocusedRowHandle = -1;
                (e.OriginalSource as TableView).FocusedRowHandle = focusedRowHandle;
            }
        }

        /// <summary>
        /// Only a Button whose Tag is VotingSessionData starts voting. The Tag is saved to
        /// _votingSessionData before anything else because every delegate wired below reads it.
        /// </summary>
        private void btnVoting_OnClick(object sender, RoutedEventArgs e)
        {
            if (sender is Button && (sender as Button).Tag is VotingSessionData)
            {
                _votingSessionData = (VotingSessionData)(sender as Button).Tag;
                // When SystemUUID.Is223 is true, voting does not open if any session of the
                // selected session type is flagged RemoteSession.
                if (SystemUUID.Is223)
                {
                    if (_wndCandidateCovers.OrdersData.Sessions.Count(s => s.SessionTypeId == _votingSessionData.SessionID && s.RemoteSession) > 0)
                    {
                        return;
                    }
                }
                // Each of the six delegates is chosen on the same test, so the control always gets
                // either a full first-part set or a full second-part set, never a mix.
                var getVotingResults = _votingSessionData.VotingTypeId == VotingTypeFirstPart ? (GetVotingResultsDelegate)VotingResultFirstPart : VotingResultSecondPart;
                var updateVotingLotData = _votingSessionData.VotingTypeId == VotingTypeFirstPart
                                              ? (UpdateVotingLotDataDelegate)UpdateVotingLotDataFirstPart
                                              : UpdateVotingLotDataSecondPart;
                var setDefaultValueForUserVoting = _votingSessionData.VotingTypeId == VotingTypeFirstPart
                                                       ? (SetDefaultValueForUserVotingDelegate)
                                                         SetDefaultValueForUserVotingFirstPart
                                                       : SetDefaultValueForUserVotingSecondPart;
                var editCurrentVoting = _votingSessionData.VotingTypeId == VotingTypeFirstPart
                                            ? (EditCurrentVotingDelegate)EditCurrentVotingFirstPart
                                            : EditCurrentVotingSecondPart;
                var getCurrentVoting = _votingSessionData.VotingTypeId == VotingTypeFirstPart
                                           ? (GetCurrentVotingDelegate)GetCurrentVotingFirstPart
                                           : GetCurrentVotingSecondPart;
                var calculateCurrentVoting = _votingSessionData.VotingTypeId == VotingTypeFirstPart
                                                 ? (CalculateCurrentVotingDelegate)
                                                   CalculateCurrentVotingFirstPart
                                                 : CalculateCurrentVotingSecondPart;
                // The window title is the button's DataContext text with line breaks removed, or
                // empty when there is no DataContext.
                var wnd = new Wnd_Voting {Title = (sender as Button).DataContext != null ? (sender as Button).DataContext.ToString().Replace(Environment.NewLine, "") : string.Empty};
                wnd.ucVoting.CompetitionID = _competitionId;
                wnd.ucVoting.SessionId = _votingSessionData.SessionID;
                wnd.ucVoting.VotingTypeId = _votingSessionData.VotingTypeId;
                wnd.ucVoting.GetVotingResults = getVotingResults;
                wnd.ucVoting.UpdateVotingLotData = updateVotingLotData;
                wnd.ucVoting.SetDefaultValueForUserVoting = setDefaultValueForUserVoting;
                wnd.ucVoting.EditCurrentVoting = editCurrentVoting;
                wnd.ucVoting.CalculateCurrentVoting = calculateCurrentVoting;
                wnd.ucVoting.GetCurrentVoting = getCurrentVoting;
                wnd.ucVoting.VotingBlockWidth = new GridLength(1, GridUnitType.Star);
                // The cast requires the event's Source to be a CandidateCoversData; any other
                // object throws InvalidCastException.
                wnd.ucVoting.OrdersData = (CandidateCoversData)e.Source;
                wnd.ucVoting.CheckVotingData = CheckVotingData;
                ((RoutedEventArgs) e).Source = wnd.ShowDialog();
            }
        }

        /// <summary>
        /// Returns true when the votings for the current voting type and the allowed covers do not
        /// line up. That happens when the counts differ, or, for the second part, when some
        /// voting's Parameters[2].Value matches no allowed cover's CandidateId text. Example: three
        /// votings against two allowed covers gives true.
        /// </summary>
        public bool CheckVotingData(ComissionSession comissionSession, CandidateCoversData ordersData)
        {
            var votings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId));
            // First-part checks count every allowed cover; second-part checks count only allowed
            // covers that have a CandidateId.
            List<Velvotra.Messages.Covers.CandidateCover> allowdeLots = _votingSessionData.VotingTypeId == VotingTypeFirstPart
                                                                   ? ordersData.FindAllCovers(item => item.Allowed)
                                                                   : ordersData.FindAllCovers(item => item.Allowed && item.CandidateId != null);
            if (votings.Count() == allowdeLots.Count())
            {
                if (_votingSessionData.VotingTypeId == VotingTypeSecondPart)
                {
                    foreach (var voting in votings)
                    {
                        if (allowdeLots.All(allowedLot => allowedLot.CandidateId.ToString() != voting.Parameters[2].Value))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            return true;
        }

        #region FirstPart

        /// <summary>
        /// Builds a single grid for the first lot. There is one row per present voting member,
        /// holding UserId and, for each voting, a nullable bool and a comment, plus a final summary
        /// row. Votings are chosen by Type.Id here, while the Update and SetDefault methods select
        /// by Parameters.
        /// </summary>
        private Dictionary<int, DynamicBindingList> VotingResultFirstPart(ComissionInfo comissionInfo, ComissionSession comissionSession,
                                              IEnumerable<ComissionMember> members)
        {
            var lotsVotingData = new Dictionary<int, DynamicBindingList>();

            var votings =
                comissionSession.Votings.Where(voting => voting.Type.Id == _votingSessionData.VotingTypeId).ToArray();
            var lotVotingData = new DynamicBindingList();

            var dynamicDictionary = new DynamicDictionary();
            foreach (var comissionMember in members.Where(member => member.Present && member.HasVote))
            {
                dynamicDictionary.SetValue(UserIdFieldNameValue, comissionMember.Id);
                foreach (var voting in votings)
                {
                    bool? valueResult = null;

                    // A member with no stored result gets the default pair, so its Value is 0 and
                    // the cell shows null; a missing comment gives a null Value.
                    var result = voting.Results
                        .FirstOrDefault(pair => pair.Key == comissionMember.Id);
                    var comment = voting.ResultComments
                        .FirstOrDefault(pair => pair.Key == comissionMember.Id);

                    //обертка для принудительного закрытия заявки при повторном голосовании
                    var currentCandidateCover = _wndCandidateCovers.OrdersData.FullCoversCollection.FirstOrDefault(cover => cover.RegistryNumber == voting.Name);
                    if (currentCandidateCover != null && !currentCandidateCover.ReCall)
                    {
                        // Maps stored results to cells: 1 becomes true, -1 becomes false, and
                        // anything else, such as 0, becomes null (undecided).
                        valueResult = result.Value == 1 ? true : (result.Value == -1 ? false : valueResult);
                        dynamicDictionary.SetValue(voting.Name, valueResult);
                        dynamicDictionary.SetValue(voting.Name + "Comment", comment.Value);
                    }
                }
                lotVotingData.Add(dynamicDictionary);
                // A fresh dictionary for each member keeps the rows from sharing one object.
                dynamicDictionary = new DynamicDictionary();
            }

            // The summary row puts a text label under the UserId key and shows each voting's
            // extension text, or "Нет данных" when there is no extension. Its comment cells hold
            // "lock".
            dynamicDictionary.SetValue(UserIdFieldNameValue, "Допуск заявки");
            foreach (var voting in votings)
            {
                dynamicDictionary.SetValue( voting.Name, voting.Extension != null ? voting.Extension.Text : "Нет данных");
                dynamicDictionary.SetValue(voting.Name + "Comment", "lock");
            }
            lotVotingData.Add(dynamicDictionary);

            // All rows are keyed by the first lot's Number. A null comissionInfo or an empty lot
            // list yields an empty dictionary.
            if (comissionInfo != null && comissionInfo.Competition.Lots.Count > 0)
            {
                lotsVotingData.Add(comissionInfo.Competition.Lots[0].Number, lotVotingData);
            }
            return lotsVotingData;

        }

        /// <summary>
        /// Writes grid cells back into the votings, the reverse of VotingResultFirstPart: null
        /// becomes 0, true becomes 1, false becomes -1, and a null comment becomes empty. Rows
        /// whose UserId is not an int, such as the summary row, are skipped.
        /// </summary>
        private void UpdateVotingLotDataFirstPart(ComissionSession comissionSession, Dictionary<int, DynamicBindingList> lotsVotingData)
        {
            var votings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId));
            foreach (var lotVotingData in lotsVotingData.Values)
            {
                foreach (var dynamicDictionary in lotVotingData)
                {
                    int userId;
                    if (int.TryParse(dynamicDictionary.GetValue(UserIdFieldNameValue).ToString(), out userId))
                    {
                        foreach (var voting in votings)
                        {
                            if (dynamicDictionary.GetValue(voting.Name) == null)
                            {
                                voting.Results[userId] = 0;
                            }
                            else
                            {
                                voting.Results[userId] = (bool)dynamicDictionary.GetValue(voting.Name) ? 1 : -1;
                            }
                            voting.ResultComments[userId] = ((string) dynamicDictionary.GetValue(voting.Name + "Comment")) ?? string.Empty;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets every given user's result on each matching voting to 1 when its
        /// CandidateAccessVotingExtension is Allowed, and to -1 otherwise. Votings without that
        /// extension are left as they are.
        /// </summary>
        private void SetDefaultValueForUserVotingFirstPart(ComissionSession comissionSession, int[] userIds)
        {
            var votings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId));
            foreach (var voting in votings)
            {
                var candidateAccessVoting = voting.Extension as CandidateAccessVotingExtension;
                if (candidateAccessVoting != null)
                {
                    foreach (var userId in userIds)
                    {
                        voting.Results[userId] = candidateAccessVoting.Allowed ? 1 : -1;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the editor confirmed and either applied its settings to the whole work
        /// group or changed Allowed. A missing voting, another extension type or a cancelled dialog
        /// returns false. The Allowed comparison only sees changes made to this same extension
        /// instance.
        /// </summary>
        private bool EditCurrentVotingFirstPart(ComissionInfo comissionInfo, ComissionSession comissionSession, string fieldName)
        {
            var currVoting = GetCurrentVotingFirstPart(comissionSession, fieldName);
            if (currVoting != null && currVoting.Extension is CandidateAccessVotingExtension)
            {
                var candidateAccessVoting = currVoting.Extension as CandidateAccessVotingExtension;

                var prevAllowed = candidateAccessVoting.Allowed;
                var wnd = new Wnd_VotingLotEditor(comissionInfo.CandidateReasons, currVoting);
                if (wnd.ShowDialog() == true)
                {
                    if (wnd.ForAllWorkGroup)
                    {
                        SetVotingExtensionForAllWorkGroup(candidateAccessVoting, currVoting, comissionSession);
                        return true;
                    }
                    return prevAllowed != candidateAccessVoting.Allowed;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies an extension's outcome to every present voting member of the session, using
        /// comissionSession.Members rather than the member list given to VotingResult. A refusal
        /// with a non-blank RG3Comment writes -1, a one-item RG3 list and the comment. An accepted
        /// outcome writes 1, an empty list and an empty comment.
        /// </summary>
        private void SetVotingExtensionForAllWorkGroup(VotingExtensionBase ext, Voting currVoting, ComissionSession comissionSession)
        {
            if (ext is CandidateAccessVotingExtension)
            {
                var candidateAccessVoting = ext as CandidateAccessVotingExtension;
                // A refusal without a comment falls through. Example: Allowed false with a blank
                // comment changes nothing, while Allowed true with RG3 5 and a blank comment still
                // writes 1 for everyone.
                if (!candidateAccessVoting.Allowed || candidateAccessVoting.RG3 != 0)
                {
                    if (!string.IsNullOrWhiteSpace(candidateAccessVoting.RG3Comment))
                    {
                        foreach (int userId in comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray())
                        {
                            currVoting.Results[userId] = -1;
                            currVoting.RG3Results[userId] = new List<int>() { candidateAccessVoting.RG3 };
                            currVoting.ResultComments[userId] = candidateAccessVoting.RG3Comment;
                        }
                        return;
                    }
                }
                if (candidateAccessVoting.Allowed)
                {
                    foreach (int userId in comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray())
                    {
                        currVoting.Results[userId] = 1;
                        currVoting.RG3Results[userId] = new List<int>();
                        currVoting.ResultComments[userId] = string.Empty;
                    }
                    return;
                }
            }
            else if (ext is OfferVotingExtension)
            {
                var candidateAccessVoting = ext as OfferVotingExtension;
                // Same rule for the second part, where "ACCEPTED" status plays the part of
                // Allowed.
                if (candidateAccessVoting.RG3 != 0 || candidateAccessVoting.Status != "ACCEPTED")
                {
                    if (!string.IsNullOrWhiteSpace(candidateAccessVoting.RG3Comment))
                    {
                        foreach (int userId in comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray())
                        {
                            currVoting.Results[userId] = -1;
                            currVoting.RG3Results[userId] = new List<int>() { candidateAccessVoting.RG3 };
                            currVoting.ResultComments[userId] = candidateAccessVoting.RG3Comment;
                        }
                        return;
                    }
                }
                if (candidateAccessVoting.Status == "ACCEPTED")
                {
                    foreach (int userId in comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray())
                    {
                        currVoting.Results[userId] = 1;
                        currVoting.RG3Results[userId] = new List<int>();
                        currVoting.ResultComments[userId] = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the extension from all stored result values and reports whether Allowed
        /// changed as a result.
        /// </summary>
        private bool CalculateCurrentVotingFirstPart(ComissionSession comissionSession, string lotName)
        {
            var currVoting = GetCurrentVotingFirstPart(comissionSession, lotName);
            if (currVoting != null && currVoting.Extension is CandidateAccessVotingExtension)
            {
                var candidateAccessVoting = currVoting.Extension as CandidateAccessVotingExtension;

                var prevAllowed = candidateAccessVoting.Allowed;
                currVoting.Extension.Calculate(
                    currVoting.Results.Select(result => result.Value).ToArray());
                return prevAllowed != candidateAccessVoting.Allowed;
            }
            return false;

        }

        /// <summary>
        /// Matches by Name alone; the first voting with that name wins.
        /// </summary>
        private Voting GetCurrentVotingFirstPart(ComissionSession comissionSession, string lotName)
        {
            return comissionSession.Votings.FirstOrDefault(voting => voting.Name == lotName);
        }
        #endregion

        #region SecondPart
        /// <summary>
        /// Builds one grid per lot number. The rows are the present voting members plus a summary
        /// row, and the columns are named after the Parameters-2 voting that shares
        /// Parameters[2].Value with each voting of the current type.
        /// </summary>
        private Dictionary<int, DynamicBindingList> VotingResultSecondPart(ComissionInfo comissionInfo, ComissionSession comissionSession, IEnumerable<ComissionMember> members)
        {
            var lotsVotingData = new Dictionary<int, DynamicBindingList>();
            if (comissionInfo != null && comissionInfo.Competition.Lots.Count > 0)
            {
                int[] lotNumbers = comissionInfo.Competition.Lots.Select(lot => lot.Number).ToArray();

                var votingsNames = comissionSession.Votings.Where(voting => voting.Parameters.Contains(2)).ToArray();
                var votings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)).ToArray();

                var lotVotingData = new DynamicBindingList();

                foreach (var lotNumber in lotNumbers)
                {
                    var dynamicDictionary = new DynamicDictionary();

                    // A voting belongs to a lot when its Name without "№" equals the lot number.
                    // Example: "№3" matches lot 3.
                    var currentVotings = votings.Where(item => item.Name.Replace("№", string.Empty) == lotNumber.ToString()).ToArray();

                    foreach (var comissionMember in members.Where(member => member.Present && member.HasVote))
                    {
                        dynamicDictionary.SetValue(UserIdFieldNameValue, comissionMember.Id);
                        foreach (var voting in currentVotings)
                        {
                            // FirstOrDefault followed by .Name requires a Parameters-2 voting with
                            // the same Parameters[2].Value to exist.
                            var voteNumber = votingsNames.FirstOrDefault(votingsName => votingsName.Parameters[2].Value == voting.Parameters[2].Value).Name;

                            bool? valueResult = null;

                            var result = voting.Results
                                .FirstOrDefault(pair => pair.Key == comissionMember.Id);
                            var comment = voting.ResultComments
                                .FirstOrDefault(pair => pair.Key == comissionMember.Id);

                            // Same 1/-1/other to true/false/null mapping as the first part.
                            valueResult = result.Value == 1 ? true : (result.Value == -1 ? false : valueResult);
                            dynamicDictionary.SetValue(voteNumber, valueResult);
                            dynamicDictionary.SetValue(voteNumber + "Comment", comment.Value);
                        }
                        lotVotingData.Add(dynamicDictionary);
                        dynamicDictionary = new DynamicDictionary();
                    }

                    dynamicDictionary.SetValue(UserIdFieldNameValue, "Допуск заявки");
                    // The summary row loops over all votings of the type, not only this lot's, so
                    // every lot's summary row gets a column for every such voting.
                    foreach (var voting in votings)
                    {
                        var voteNumber = votingsNames.FirstOrDefault(votingsName => votingsName.Parameters[2].Value == voting.Parameters[2].Value).Name;
                        dynamicDictionary.SetValue(voteNumber, voting.Extension.Text);
                        dynamicDictionary.SetValue(voteNumber + "Comment", "lock");
                    }
                    lotVotingData.Add(dynamicDictionary);

                    lotsVotingData.Add(lotNumber, lotVotingData);
                    // A new list after each lot stops lots from sharing one grid.
                    lotVotingData = new DynamicBindingList();
                }
            }
            return lotsVotingData;
        }

        /// <summary>
        /// Reverse of VotingResultSecondPart. Each column is resolved back to its voting through
        /// the shared Parameters[2].Value, with the same null/true/false to 0/1/-1 mapping. Rows
        /// whose UserId is not an int are skipped.
        /// </summary>
        private void UpdateVotingLotDataSecondPart(ComissionSession comissionSession, Dictionary<int, DynamicBindingList> lotsVotingData)
        {
            var votingsNames = comissionSession.Votings.Where(voting => voting.Parameters.Contains(2)).ToArray();
            var votings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)).ToArray();
            foreach (var lotVotingData in lotsVotingData.Values)
            {
                foreach (var dynamicDictionary in lotVotingData)
                {
                    int userId;
                    if (int.TryParse(dynamicDictionary.GetValue(UserIdFieldNameValue).ToString(), out userId))
                    {
                        foreach (var voting in votings)
                        {
                            var voteNumber = votingsNames.FirstOrDefault(votingsName => votingsName.Parameters[2].Value == voting.Parameters[2].Value).Name;
                            if (dynamicDictionary.GetValue(voteNumber) == null)
                            {
                                voting.Results[userId] = 0;
                            }
                            else
                            {
                                voting.Results[userId] = (bool) dynamicDictionary.GetValue(voteNumber) ? 1 : -1;
                            }
                            voting.ResultComments[userId] = (dynamicDictionary.GetValue(voteNumber + "Comment") ?? string.Empty).ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each given user gets 1 when the offer status is "ACCEPTED" and -1 for any other status.
        /// Votings without an OfferVotingExtension stay unchanged.
        /// </summary>
        private void SetDefaultValueForUserVotingSecondPart(ComissionSession comissionSession, int[] userIds)
        {
            var votings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId));
            foreach (var voting in votings)
            {
                var offerVoting = voting.Extension as OfferVotingExtension;
                if (offerVoting != null)
                {
                    foreach (var userId in userIds)
                    {
                        voting.Results[userId] = offerVoting.Status == "ACCEPTED" ? 1 : -1;
                    }
                }
            }
        }

        /// <summary>
        /// Works like EditCurrentVotingFirstPart but uses the offer reasons and compares Status;
        /// the editor's third argument is the negation of SystemUUID.IsAltaiKrai.
        /// </summary>
        private bool EditCurrentVotingSecondPart(ComissionInfo comissionInfo, ComissionSession comissionSession, string fieldName)
        {
            var currVoting = GetCurrentVotingSecondPart(comissionSession, fieldName);
            if (currVoting != null && currVoting.Extension is OfferVotingExtension)
            {
                var offerVoting = currVoting.Extension as OfferVotingExtension;

                var prevStatus = offerVoting.Status;
                var wnd = new Wnd_VotingLotEditor(comissionInfo.OffersReasons, currVoting, !SystemUUID.IsAltaiKrai);
                if (wnd.ShowDialog() == true)
                {
                    if (wnd.ForAllWorkGroup)
                    {
                        SetVotingExtensionForAllWorkGroup(offerVoting, currVoting, comissionSession);
                        return true;
                    }
                    return prevStatus != offerVoting.Status;
                }
            }
            return false;
        }

        /// <summary>
        /// Recomputes the offer extension from all stored results and reports whether its Status
        /// changed.
        /// </summary>
        private bool CalculateCurrentVotingSecondPart(ComissionSession comissionSession, string lotName)
        {
            var currVoting = GetCurrentVotingSecondPart(comissionSession, lotName);
            if (currVoting != null && currVoting.Extension is OfferVotingExtension)
            {
                var offerVoting = currVoting.Extension as OfferVotingExtension;

                var prevStatus = offerVoting.Status;
                currVoting.Extension.Calculate(
                    currVoting.Results.Select(result => result.Value).ToArray());
                return prevStatus != offerVoting.Status;
            }
            return false;
        }

        /// <summary>
        /// lotName is a column key, the name of a voting whose Parameters contain 2. The method
        /// returns a different voting with 2 in its Parameters that shares its Parameters[2].Value.
        /// It returns null when either voting is missing.
        /// </summary>
        private Voting GetCurrentVotingSecondPart(ComissionSession comissionSession, string lotName)
        {
            var currVoting = comissionSession.Votings.FirstOrDefault(voting => voting.Parameters.Contains(2) && voting.Name == lotName);
            if (currVoting == null)
            {
                return null;
            }
            return comissionSession.Votings.Where(voting => voting.Parameters.Contains(2) && voting.Name != lotName)
                .FirstOrDefault(voting => Equals(voting.Parameters[2].Value, currVoting.Parameters[2].Value));
        }
        #endregion

        /// <summary>
        /// Replaced on each voting button click and read by CheckVotingData and every part-specific
        /// delegate, so those must only run after a click.
        /// </summary>
        private VotingSessionData _votingSessionData;
        /// <summary>
        /// Created by RunClientExtension. The cell and voting handlers dereference it, so they
        /// depend on that method having opened the window.
        /// </summary>
        private Wnd_CandidateCovers _wndCandidateCovers;
    }
}
