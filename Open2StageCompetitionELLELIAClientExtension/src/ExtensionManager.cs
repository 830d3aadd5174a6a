/*
 * Hooks into the host's competition-orders client for one competition type and sets up its
 * two-stage candidate covers window. RunClientExtension must run first, because it sets the fields
 * that every handler reads. It builds grid bands whose header buttons carry a VotingSessionData,
 * and it wires cell-edit, add-order and criteria-button handlers into the window. A header click
 * stores that button's VotingSessionData in `_votingSessionData` and opens the evaluation window
 * with six voting delegates, chosen as first-part or second-part by VotingTypeId. Those delegates
 * filter the session's votings by `_votingSessionData.VotingTypeId`, so they follow the last
 * clicked band.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using CompetiotionOrdersLibrary;
using CompetiotionOrdersLibrary.Tools;
using CompetiotionOrdersLibrary.UserControls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.WPF.ParticipantsApplications.Services;
using Velvotra.Messages.Covers;
using Velvotra.Messages.Votings;

namespace Open2StageCompetitionELLELIAClientExtension
{
    /// <summary>
    /// MEF exports the class under the IExtension contract; CheckExtension decides whether it
    /// applies to a given competition type.
    /// </summary>
    [Export(typeof(IExtension))]
    public class ExtensionManager : IExtension
    {
        #region Fields
        /// <summary>
        /// Created in RunClientExtension; the cell handler, add-order handler and criteria click
        /// all read OrdersData, OfferRG3ListData or PrintReceipt from it, so they need that method
        /// to have run.
        /// </summary>
        private Wnd_CandidateCovers _wndCandidateCovers;
        /// <summary>
        /// Parsed from value[0] on each run and passed to both the voting control and the criteria
        /// control of the evaluation window.
        /// </summary>
        private int _competitionId;
        /// <summary>
        /// Passed to InternalTools.CreateRegistryNumber when auto-numbering new covers, and handed
        /// to the covers window as RegionDll.
        /// </summary>
        private string _regionDll;
        /// <summary>
        /// Replaced on every criteria button click; all first-part and second-part voting methods
        /// filter `comissionSession.Votings` by its VotingTypeId.
        /// </summary>
        private VotingSessionData _votingSessionData;
        #region constants
        private const int MainCompetitionType = 304;  //Ид типа основного конкурса 2 этапа
        /// <summary>
        /// Codes are paired per band: session 14 with voting type 1 on the first band, session 15
        /// with voting type 3 on the second. A VotingTypeId equal to VotingTypeFirstPart selects
        /// the first-part delegates; any other value selects the second-part ones.
        /// </summary>
        private const int SessionTypeFirstPart = 14;  //Код сессии для первого этапа
        private const int SessionTypeSecondPart = 15; //Код сессии для второго этапа
        private const int VotingTypeFirstPart = 1;    //Код результатов для первого этапа
        private const int VotingTypeSecondPart = 3;   //Код результатов для второго этапа
        #endregion

        #region Properties

        /// <summary>
        /// Key under which each results row stores the member id. The Update methods parse it back
        /// with int.TryParse, so the summary row, which stores text here, is skipped on write-back.
        /// </summary>
        private static string UserIdFieldNameValue
        {
            get
            {
                return @"UserId";
            }
        }
        #endregion
        #endregion
        #region Implementation of IExtension


        /// <summary>
        /// Ignores its arguments and always returns null.
        /// </summary>
        public object GetResult(string methodName, params object[] values)
        {
            return null;
        }

        /// <summary>
        /// True only when there is at least one parameter and the first one's ToString() equals an
        /// entry of `_competitionTypes`. For example, the int 304 and the string "304" both match.
        /// </summary>
        public bool CheckExtension(params object[] checkParams)
        {
            return checkParams != null && checkParams.Length != 0 &&
                   _competitionTypes.Contains(checkParams[0].ToString());
        }

        

        /// <summary>
        /// Does nothing; this extension has only client-side behaviour.
        /// </summary>
        public void RunServerExtension(string methodName, params object[] value)
        {

        }

        /// <summary>
        /// Открывает окно заявок конкурса с обработчиками этого расширения (вызывается из реестра торгов).
        /// Заголовки полос этапов - кнопки заседаний этих этапов (Tag полосы - VotingSessionData).
        /// </summary>
        /// <param name="value">0 - Ид конкурса, 1 - имя файла dll Регион (пусто - Region.dll), 2 - тип конкурса, 3 - Ид площадки</param>
        public void RunClientExtension(params object[] value)
        {
            // The theme is set before the window is constructed.
            ThemeManager.ApplicationThemeName = "DXStyle";
            // Reset first, so a failed parse or a short argument array leaves 0 and no window
            // opens.
            _competitionId = 0;
            // Needs at least two values, and value[0] must parse to a positive int. Values 2 and 3
            // from the summary are not read here.
            if (value != null && value.Length > 1 && int.TryParse(value[0].ToString(), out _competitionId) && _competitionId > 0)
            {
                // A null or empty value[1] falls back to "Region.dll"; any other value is used as
                // its string form.
                _regionDll = string.IsNullOrEmpty((value[1] ?? string.Empty).ToString()) ? "Region.dll" : value[1].ToString();
                // Hands the window this class's handlers for lot cell changes, criteria-button
                // clicks and add-order clicks.
                _wndCandidateCovers = new Wnd_CandidateCovers(_competitionId, MainCompetitionType)
                {
                    OrderLotsViewOnCellValueChanged = dgOrderLotsView_OnCellValueChanged,
                    EvalutionCriteriaOnClick = btnEvalutionCriteria_OnClick,
                    AddOrderOnItemClick = biAddOrder_OnItemClick,
                    RegionDll = _regionDll
                };
                // The `as` cast yields null if the resource is not a DataTemplate; both stage
                // bands share this header template.
                var headerTemplate = _wndCandidateCovers.Resources["evalutionCriteriaBandHeaderControl"] as System.Windows.DataTemplate;

                // колонки копируются до полос: колонка, добавленная в полосу, уходит из коллекции таблицы
                var columns = new GridColumn[_wndCandidateCovers.dgMain.Columns.Count];
                _wndCandidateCovers.dgMain.Columns.CopyTo(columns, 0);
                // First-stage band. btnEvalutionCriteria_OnClick accepts only a button whose Tag
                // is a VotingSessionData, and this Tag (session 14, voting type 1) is the one it
                // expects for this stage.
                _wndCandidateCovers.dgMain.Bands.Add(new GridControlBand
                {
                    Header = "Первый этап",
                    HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Right,
                    HeaderTemplate = headerTemplate,
                    Tag = new VotingSessionData(SessionTypeFirstPart, VotingTypeFirstPart),
                    MinWidth = 140
                });
                // Second main-grid band with an empty header and no Tag or template, so it carries
                // no session for the criteria click.
                _wndCandidateCovers.dgMain.Bands.Add(new GridControlBand
                {
                    Header = "",
                    HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Stretch
                });
                // Columns are placed by position in the copied array: 0, 2 and 3 go to the first
                // band, and 6, 7 and 8 to the second. Reordering the window's columns changes
                // which columns land where.
                _wndCandidateCovers.dgMain.Bands[0].Columns.Add(columns[0]);
                _wndCandidateCovers.dgMain.Bands[0].Columns.Add(columns[2]);
                _wndCandidateCovers.dgMain.Bands[0].Columns.Add(columns[3]);
                _wndCandidateCovers.dgMain.Bands[1].Columns.Add(columns[6]);
                _wndCandidateCovers.dgMain.Bands[1].Columns.Add(columns[7]);
                _wndCandidateCovers.dgMain.Bands[1].Columns.Add(columns[8]);

                // правку строки фиксирует обработчик расширения (dgOrderLotsView_OnCellValueChanged)
                var tableView = _wndCandidateCovers.dgMain.View as TableView;
                // Detaches the window's own CellValueChanged handler from the table view, leaving
                // edits to the extension's handler. Nothing is detached if the view is not a
                // TableView.
                if (tableView != null)
                    tableView.CellValueChanged -= _wndCandidateCovers.dgOrderLotsView_OnCellValueChanged;

                // Lot-grid band for the second stage, tagged with session 15 and voting type 3, so
                // its header button opens second-part voting.
                var votingBand = new GridControlBand
                {
                    Header = "Второй этап",
                    HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Stretch,
                    HeaderTemplate = headerTemplate,
                    Tag = new VotingSessionData(SessionTypeSecondPart, VotingTypeSecondPart),
                    MinWidth = 150
                };
                // ToList takes a snapshot, since adding a column to a band removes it from the
                // grid's Columns, as the earlier comment notes. Hidden columns stay outside the
                // band.
                foreach (GridColumn column in _wndCandidateCovers.dgLots.Columns.Cast<GridColumn>().ToList())
                {
                    if (column.Visible)
                        votingBand.Columns.Add(column);
                }
                _wndCandidateCovers.dgLots.Bands.Add(votingBand);
                _wndCandidateCovers.cbLots.Visibility = System.Windows.Visibility.Visible;
                // Modal, so RunClientExtension returns only after the covers window closes.
                _wndCandidateCovers.ShowDialog();
            }
        }

        #endregion

        /// <summary>
        /// Holds the single string "304", checked by CheckExtension.
        /// </summary>
        private readonly string[] _competitionTypes =
        {
            MainCompetitionType.ToString() //Открытый конкурс (2 этапа)
        };

        /// <summary>
        /// Public so the covers window can call it through OrderLotsViewOnCellValueChanged. It
        /// validates or propagates the edit by column, then commits any pending edit.
        /// </summary>
        public void dgOrderLotsView_OnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // The switch runs only when the old and new values differ as objects; the commit block
            // below runs for every change.
            if (e.OldValue != e.Value)
            {
                switch (e.Column.FieldName)
                {
                    // Reverts to the old number (null becomes an empty string) and warns when any
                    // cover in FullCoversCollection already has the new number as a string.
                    case "RegistryNumber":
                        {
                            
                            var row = e.Row as CandidateCover;
                            if (null != row && _wndCandidateCovers.OrdersData.FullCoversCollection.Any(cover => cover.RegistryNumber == (e.Value ?? string.Empty).ToString()))
                            {
                                row.RegistryNumber = (e.OldValue ?? string.Empty).ToString();
                                DXMessageBox.Show("Заданный номер заявки уже существует.", "Внимание", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                            }
                        }
                        break;
                    // Sets Resume2 to the Comment of the OfferRG3ListData entry whose Id equals
                    // the new value converted to int.
                    case "RG3Result2":
                        if (e.Row is CandidateCover)
                            (e.Row as CandidateCover).Resume2 = _wndCandidateCovers.OfferRG3ListData.Find(item => item.Id == Convert.ToInt32(e.Value)).Comment;
                        break;
                    // When the status becomes "ACCEPTED", the second-stage code is set to 0 and
                    // Resume2 is cleared; other statuses leave them as they are.
                    case "AllowedStatus":
                        if (e.Row is CandidateCover && (e.Row as CandidateCover).AllowedStatus.Equals("ACCEPTED") == true)
                        {
                            (e.Row as CandidateCover).RG3Result2 = 0;
                            (e.Row as CandidateCover).Resume2 = string.Empty;
                        }
                        break;

                    // Applies the change to every cover of the same candidate. It asks for
                    // confirmation only when more than one cover shares the CandidateId, and
                    // answering No restores the old Allowed value. For example, with three covers
                    // and Yes, all three get the new Allowed; if that value is true, each also
                    // gets RG3Result 0 and Resume null.
                    case "Allowed":
                        if (e.Row is CandidateCover)
                        {
                            // A null CandidateId fails HasValue, so the list is empty, the count
                            // is 0, there is no prompt, and the loop does nothing.
                            var orders = _wndCandidateCovers.OrdersData.FindAllCovers(cover => cover.CandidateId == (e.Row as CandidateCover).CandidateId && cover.CandidateId.HasValue);
                            if (orders.Count <= 1
                                || DXMessageBox.Show("Внесенные изменения будут применены для всех заявок выбранной группы. Продолжить?",
                                     "Внимание", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                            {
                                foreach (var order in orders)
                                {
                                    order.Allowed = (e.Row as CandidateCover).Allowed;
                                    if ((e.Row as CandidateCover).Allowed)
                                    {
                                        order.RG3Result = 0;
                                        order.Resume = null;
                                    }
                                }
                            }
                            else
                                (e.Row as CandidateCover).Allowed = (bool)e.OldValue;
                        }
                        break;

                    // Same group-and-confirm flow as Allowed, but it only copies RG3Result, and a
                    // refusal restores the old int value.
                    case "RG3Result":
                        if (e.Row is CandidateCover)
                        {
                            var orders = _wndCandidateCovers.OrdersData.FindAllCovers(cover => cover.CandidateId == (e.Row as CandidateCover).CandidateId && cover.CandidateId.HasValue);
                            if (orders.Count <= 1
                                || DXMessageBox.Show("Внесенные изменения будут применены для всех заявок выбранной группы. Продолжить?", "Внимание",
                                    System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                            {
                                foreach (var order in orders)
                                {
                                    order.RG3Result = (e.Row as CandidateCover).RG3Result;
                                }
                            }
                            else
                                (e.Row as CandidateCover).RG3Result = (int)e.OldValue;
                        }
                        break;
                }
            }

            // While the view is still editing, this commits the edit and then moves focus to
            // handle -1 and back to the same row handle.
            if (e.OriginalSource is TableView && ((e.OriginalSource as TableView).IsEditing))
            {
                (e.OriginalSource as TableView).CommitEditing(true);
                var currentRowHandle = (e.OriginalSource as TableView).FocusedRowHandle;
                (e.OriginalSource as TableView).FocusedRowHandle = -1;
                (e.OriginalSource as TableView).FocusedRowHandle = currentRowHandle;
            }
        }

        /// <summary>
        /// Creates a cover, optionally dates it, and pre-numbers it from the last cover's number.
        /// The cover is added to the collection only when the dialog returns true.
        /// </summary>
        private void biAddOrder_OnItemClick(CandidateCoversData candidateCoversData, bool _allowSetCoverDate)
        {
            var newOrder = CandidateCover.CreateNew();

            if (_allowSetCoverDate) newOrder.RegistryDate = DateTime.Now;

            var strOrderNumber = string.Empty;
            // With no covers, strOrderNumber stays empty; otherwise it is the number of the last
            // cover in collection order.
            if (candidateCoversData.FullCoversCollection.Count() != 0)
                strOrderNumber = candidateCoversData.FullCoversCollection.Last().RegistryNumber;

            // When the CoversAutoNumbering setting is off, the number is left as CreateNew set it.
            if (Parameters.Instance["CoversAutoNumbering"])
                newOrder.RegistryNumber = InternalTools.CreateRegistryNumber(_regionDll, candidateCoversData.Competition.ReestrNumber, strOrderNumber);

            var wnd = new Wnd_NewOrder(newOrder)
            {
                Title = "Новое предложение",
                StageChoiceText = "Выбор этапа",
                OrderNumberText = "Номер конверта заявки",
                CompetitionType = MainCompetitionType
            };
            // Cancelling the dialog discards newOrder without adding it.
            if (wnd.ShowDialog() == true)
            {
                candidateCoversData.Add(newOrder);

                if (
                    DXMessageBox.Show("Распечатать расписку по принятой заявке?", "Внимание",
                        System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) ==
                    System.Windows.MessageBoxResult.Yes)
                {
                    // Runs only after the new cover has been added and the user agreed to print.
                    _wndCandidateCovers.PrintReceipt();
                }
            }
        }



        /// <summary>
        /// Ignores any sender that is not a Button whose Tag is a VotingSessionData.
        /// </summary>
        private void btnEvalutionCriteria_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.Button && (sender as System.Windows.Controls.Button).Tag is VotingSessionData)
            {
                _votingSessionData = (sender as System.Windows.Controls.Button).Tag as VotingSessionData;

                var votingSessionData = _votingSessionData;

                // Every delegate is chosen on the same test. For example, the second band's Tag
                // has VotingTypeId 3, so all six delegates are the SecondPart versions.
                GetVotingResultsDelegate getVotingResults = _votingSessionData.VotingTypeId == VotingTypeFirstPart ? VotingResultFirstPart : (GetVotingResultsDelegate)VotingResultSecondPart;
                UpdateVotingLotDataDelegate updateVotingLotData = _votingSessionData.VotingTypeId == VotingTypeFirstPart ? UpdateVotingLotDataFirstPart : (UpdateVotingLotDataDelegate)UpdateVotingLotDataSecondPart;
                SetDefaultValueForUserVotingDelegate setDefaultValueForUserVoting = _votingSessionData.VotingTypeId == VotingTypeFirstPart ? SetDefaultValueForUserVotingFirstPart : (SetDefaultValueForUserVotingDelegate)SetDefaultValueForUserVotingSecondPart;
                EditCurrentVotingDelegate editCurrentVoting = _votingSessionData.VotingTypeId == VotingTypeFirstPart ? EditCurrentVotingFirstPart : (EditCurrentVotingDelegate)EditCurrentVotingSecondPart;
                GetCurrentVotingDelegate getCurrentVoting = _votingSessionData.VotingTypeId == VotingTypeFirstPart ? GetCurrentVotingFirstPart : (GetCurrentVotingDelegate)GetCurrentVotingSecondPart;
                CalculateCurrentVotingDelegate calculateCurrentVoting = _votingSessionData.VotingTypeId == VotingTypeFirstPart ? CalculateCurrentVotingFirstPart : (CalculateCurrentVotingDelegate)CalculateCurrentVotingSecondPart;

                // The title is the button's DataContext as a string, or empty when DataContext is
                // null.
                var wnd = new Wnd_EvalutionCriterias
                {
                    Title = ((sender as System.Windows.Controls.Button).DataContext ?? string.Empty).ToString(),
                    ucVoting =
                    {
                        CompetitionID = _competitionId,
                        SessionId = votingSessionData.SessionID,
                        VotingTypeId = votingSessionData.VotingTypeId,
                        GetVotingResults = getVotingResults,
                        UpdateVotingLotData = updateVotingLotData,
                        SetDefaultValueForUserVoting = setDefaultValueForUserVoting,
                        EditCurrentVoting = editCurrentVoting,
                        CalculateCurrentVoting = calculateCurrentVoting,
                        GetCurrentVoting = getCurrentVoting
                    },
                    ucEvalutionCriteria =
                    {
                        CompetitionId = _competitionId,
                        CompetitionType = MainCompetitionType,
                        EvalutionCriteriaMode = _votingSessionData.VotingTypeId == VotingTypeFirstPart ? EvalutionCriteriaMode.OfferVoting : EvalutionCriteriaMode.CandidateVoting
                    }
                };
                // The first part hides the voting block by giving it zero width.
                if (_votingSessionData.VotingTypeId == VotingTypeFirstPart)
                    wnd.ucVoting.VotingBlockWidth = new System.Windows.GridLength(0);
                wnd.ShowDialog();
            }
        }
        #region двухэтапные 1 часть
        /// <summary>
        /// Builds one table under key 0 with a row for each member that is present and has a vote.
        /// It has a column for each voting whose Parameters contain the current VotingTypeId. A
        /// stored 1 becomes true, -1 becomes false and anything else becomes null; a member with no
        /// entry gets the default pair value 0 and so null.
        /// </summary>
        private Dictionary<int, DynamicBindingList> VotingResultFirstPart(ComissionInfo comissionInfo, ComissionSession comissionSession, IEnumerable<ComissionMember> members)
        {
            Dictionary<int, DynamicBindingList> result = new Dictionary<int, DynamicBindingList>();
            //проголосованные варианты - попадают в резултаты...
            Voting[] votings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)).ToArray();

            DynamicBindingList dbl = new DynamicBindingList();
            DynamicDictionary values = new DynamicDictionary();

            foreach (var comissionMember in members.Where(member => member.Present && member.HasVote))
            {
                values.SetValue(UserIdFieldNameValue, comissionMember.Id);
                foreach (var voting in votings)
                {
                    bool? resultVote = null;
                    KeyValuePair<int, int> memberValue = voting.Results.FirstOrDefault(pair => pair.Key == comissionMember.Id);
                    resultVote = memberValue.Value == 1 ? true : (memberValue.Value == -1 ? false : resultVote);
                    values.SetValue(voting.Name, resultVote);
                }
                dbl.Add(values);
                // Each row needs its own dictionary, because dbl keeps the added instance; reusing
                // one would make every row the same object.
                values = new DynamicDictionary();
            }

            // The summary row holds the label text in the UserId column and each voting's
            // Extension Text, or "Нет данных" when Extension is null.
            values.SetValue(UserIdFieldNameValue, @"Допуск заявки");
            foreach (var voting in votings)
            {
                values.SetValue(voting.Name, voting.Extension != null ? voting.Extension.Text : "Нет данных");
            }

            dbl.Add(values);
            result.Add(0, dbl);
            return result;
        }

        /// <summary>
        /// Reverse of VotingResultFirstPart: for each row, each voting's Results for that member id
        /// is set to 1 for true, -1 for false and 0 for null. The inner loop variable iterates
        /// votings, not members.
        /// </summary>
        private void UpdateVotingLotDataFirstPart(ComissionSession comissionSession, Dictionary<int, DynamicBindingList> lotsVotingData)
        { 
            var votings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId));
            foreach (var lotData in lotsVotingData.Values)
            {
                foreach (DynamicDictionary userVotings in lotData)
                {
                    int comissionId;
                    // The summary row's text UserId fails to parse, so that row writes nothing.
                    if (int.TryParse(userVotings.GetValue(UserIdFieldNameValue).ToString(), out comissionId))
                    {
                        foreach (var comissionMember in votings)
                        {
                            if (userVotings.GetValue(comissionMember.Name) == null)
                                comissionMember.Results[comissionId] = 0;
                            else
                                comissionMember.Results[comissionId] = (bool)userVotings.GetValue(comissionMember.Name)
                                    ? 1
                                    : -1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each current-type voting with a CandidateAccessVotingExtension, each given user gets
        /// 1 if Allowed and -1 otherwise. Votings with another extension type are left untouched.
        /// </summary>
        private void SetDefaultValueForUserVotingFirstPart(ComissionSession comissionSession, int[] userIds)
        {
            foreach (Voting voting in comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)))
            {
                CandidateAccessVotingExtension extension = voting.Extension as CandidateAccessVotingExtension;
                if (extension != null)
                    foreach (int userId in userIds)
                    {
                        voting.Results[userId] = extension.Allowed ? 1 : -1;
                    }
            }
        }

        /// <summary>
        /// Returns true when the editor was confirmed and either the work-group option was chosen
        /// or Allowed changed. A cancelled dialog, a missing voting or another extension type gives
        /// false.
        /// </summary>
        private bool EditCurrentVotingFirstPart(ComissionInfo comissionInfo, ComissionSession comissionSession, string fieldName)
        {
            Voting currVoting = GetCurrentVotingFirstPart(comissionSession, fieldName);
            if (currVoting != null && currVoting.Extension is CandidateAccessVotingExtension)
            {
                CandidateAccessVotingExtension extension = currVoting.Extension as CandidateAccessVotingExtension;
                // Captured before the editor opens, so a change the editor makes to this same
                // extension object shows in the return value.
                bool previousValue = extension.Allowed;
                var votingEditorWindow = new Wnd_VotingLotEditor(comissionInfo.CandidateReasons, currVoting);
                if (votingEditorWindow.ShowDialog() == true)
                {
                    if (votingEditorWindow.ForAllWorkGroup)
                    {
                        SetVotingExtensionForAllWorkGroup(extension, currVoting, comissionSession);
                        return true;
                    }
                    return previousValue != extension.Allowed;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes one outcome for every present member with a vote, then returns. A rejection
        /// applies when Allowed is false (offers: Status is not "ACCEPTED") or RG3 is non-zero, and
        /// also needs a non-blank comment. It writes -1, [RG3] and the comment. Otherwise Allowed
        /// (offers: "ACCEPTED") writes 1, an empty list and an empty comment.
        /// </summary>
        private void SetVotingExtensionForAllWorkGroup(VotingExtensionBase ext, Voting currVoting, ComissionSession comissionSession)
        {
            if (ext is CandidateAccessVotingExtension)
            {
                CandidateAccessVotingExtension extension = ext as CandidateAccessVotingExtension;
                // For example, Allowed true, RG3 2 and comment "x" take this branch and write -1.
                // Allowed false with a blank comment falls through, and because Allowed is false
                // nothing is written.
                if (extension.Allowed == false || extension.RG3 != 0)
                {
                    if (!string.IsNullOrWhiteSpace(extension.RG3Comment))
                    {
                        int[] committeMemberIds = comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray();
                        foreach (var membertId in committeMemberIds)
                        {
                            currVoting.Results[membertId] = -1;
                            currVoting.RG3Results[membertId] = new List<int> { extension.RG3 };
                            currVoting.ResultComments[membertId] = extension.RG3Comment;
                        }
                        return;
                    }
                }

                if (extension.Allowed)
                {
                    int[] committeMemberIds = comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray();
                    foreach (var membertId in committeMemberIds)
                    {
                        currVoting.Results[membertId] = 1;
                        currVoting.RG3Results[membertId] = new List<int>();
                        currVoting.ResultComments[membertId] = string.Empty;
                    }
                    return;
                }
            }
            else if (ext is OfferVotingExtension)
            {
                OfferVotingExtension extension = ext as OfferVotingExtension;
                // Same structure as the candidate branch, with Status "ACCEPTED" taking the place
                // of Allowed.
                if (extension.RG3 != 0 || extension.Status != "ACCEPTED")
                {
                    if (!string.IsNullOrWhiteSpace(extension.RG3Comment))
                    {
                        int[] committeMemberIds = comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray();
                        foreach (var membertId in committeMemberIds)
                        {
                            currVoting.Results[membertId] = -1;
                            currVoting.RG3Results[membertId] = new List<int> { extension.RG3 };
                            currVoting.ResultComments[membertId] = extension.RG3Comment;
                        }
                        return;
                    }
                }

                if (extension.Status == "ACCEPTED")
                {
                    int[] committeMemberIds = comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray();
                    foreach (var memberId in committeMemberIds)
                    {
                        currVoting.Results[memberId] = 1;
                        currVoting.RG3Results[memberId] = new List<int>();
                        currVoting.ResultComments[memberId] = string.Empty;
                    }
                    return;
                }
            }
        }


        /// <summary>
        /// Feeds all stored result values to the extension's Calculate and reports whether Allowed
        /// changed as a result.
        /// </summary>
        private bool CalculateCurrentVotingFirstPart(ComissionSession comissionSession, string lotName)
        {
            Voting currVoting = GetCurrentVotingFirstPart(comissionSession, lotName);
            if (currVoting != null && currVoting.Extension is CandidateAccessVotingExtension)
            {
                CandidateAccessVotingExtension extension = currVoting.Extension as CandidateAccessVotingExtension;
                bool previousValue = extension.Allowed;
                // Only the values are passed; the member ids are dropped and the order follows the
                // Results enumeration.
                int[] result = currVoting.Results.Select(result1 => result1.Value).ToArray();
                currVoting.Extension.Calculate(result);
                return previousValue != extension.Allowed;
            }
            return false;
        }

        /// <summary>
        /// Matches on Name alone, with no filter on Parameters.
        /// </summary>
        private Voting GetCurrentVotingFirstPart(ComissionSession comissionSession, string lotName)
        {
            return comissionSession.Votings.FirstOrDefault(voting => voting.Name == lotName);
        }
        #endregion

        #region двухэтапные 2 часть
        /// <summary>
        /// Like VotingResultFirstPart, but each current-type voting is shown under the Name of the
        /// voting that contains 2 in its Parameters and has the same Parameters[2].Value.
        /// </summary>
        private Dictionary<int, DynamicBindingList> VotingResultSecondPart(ComissionInfo comissionInfo,
            ComissionSession comissionSession, IEnumerable<ComissionMember> members)
        {
            Dictionary<int, DynamicBindingList> result = new Dictionary<int, DynamicBindingList>();
            //проголосованные варианты - попадают в резултаты...
            Voting[] votings2Part = comissionSession.Votings.Where(voting => voting.Parameters.Contains(2)).ToArray();

            // For the second band this selects votings whose Parameters contain 3, its
            // VotingTypeId.
            var votings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)).ToArray();

            DynamicBindingList dbl = new DynamicBindingList();
            DynamicDictionary values = new DynamicDictionary();

            foreach (var comissionMember in members.Where(member => member.Present && member.HasVote))
            {
                values.SetValue(UserIdFieldNameValue, comissionMember.Id);
                foreach (var voting in votings)
                {
                    bool? resultVote = null;
                    KeyValuePair<int, int> memberValue = voting.Results.FirstOrDefault(pair => pair.Key == comissionMember.Id);
                    resultVote = memberValue.Value == 1 ? true : (memberValue.Value == -1 ? false : resultVote);
                    // FirstOrDefault picks the first matching voting in session order, so two
                    // votings sharing Parameters[2].Value map to one column name.
                    var fieldName = votings2Part.FirstOrDefault(votingsNames => votingsNames.Parameters[2].Value == voting.Parameters[2].Value).Name;
                    values.SetValue(fieldName, resultVote);
                }
                dbl.Add(values);
                values = new DynamicDictionary();
            }

            values.SetValue(UserIdFieldNameValue, @"Допуск заявки");
            foreach (var voting in votings)
            {
                var fieldName = votings2Part.FirstOrDefault(votingsNames => votingsNames.Parameters[2].Value == voting.Parameters[2].Value).Name;
                values.SetValue(fieldName, voting.Extension.Text);
            }

            dbl.Add(values);
            result.Add(0, dbl);
            return result;
        }

        /// <summary>
        /// Mirror of VotingResultSecondPart: each row's column is found through the same
        /// Parameters[2].Value match, and its value is written into the current-type voting as 1,
        /// -1 or 0.
        /// </summary>
        private void UpdateVotingLotDataSecondPart(ComissionSession comissionSession, Dictionary<int, DynamicBindingList> lotsVotingData)
        {
            var votings2Part = comissionSession.Votings.Where(voting => voting.Parameters.Contains(2));
            var votings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)).ToArray();

            foreach (var lotData in lotsVotingData.Values)
            {
                foreach (DynamicDictionary userVotings in lotData)
                {
                    int comissionId;
                    if (int.TryParse(userVotings.GetValue(UserIdFieldNameValue).ToString(), out comissionId))
                    {
                        foreach (var comissionMember in votings)
                        {
                            // votings2Part is not materialized, so each lookup enumerates the
                            // session's votings again.
                            var fieldName = votings2Part.FirstOrDefault(votingsNames => votingsNames.Parameters[2].Value == comissionMember.Parameters[2].Value).Name;
                            if (userVotings.GetValue(fieldName) == null)
                                comissionMember.Results[comissionId] = 0;
                            else
                                comissionMember.Results[comissionId] = (bool)userVotings.GetValue(fieldName)
                                    ? 1
                                    : -1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each given user gets 1 when the offer extension's Status is "ACCEPTED" and -1 for any
        /// other status.
        /// </summary>
        private void SetDefaultValueForUserVotingSecondPart(ComissionSession comissionSession, int[] userIds)
        {
            foreach (Voting voting in comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)))
            {
                OfferVotingExtension extension = voting.Extension as OfferVotingExtension;
                if (extension != null)
                    foreach (int userId in userIds)
                    {
                        voting.Results[userId] = extension.Status == "ACCEPTED" ? 1 : -1;
                    }
            }
        }

        /// <summary>
        /// Opens the editor with OffersReasons and false as the third argument. Returns true when
        /// the work-group option was chosen or Status changed.
        /// </summary>
        private bool EditCurrentVotingSecondPart(ComissionInfo comissionInfo, ComissionSession comissionSession, string fieldName)
        {
            Voting currVoting = GetCurrentVotingSecondPart(comissionSession, fieldName);
            if (currVoting != null && currVoting.Extension is OfferVotingExtension)
            {
                OfferVotingExtension extension = currVoting.Extension as OfferVotingExtension;
                string previousValue = extension.Status;

                var votingEditorWindow = new Wnd_VotingLotEditor(comissionInfo.OffersReasons, currVoting, false);
                if (votingEditorWindow.ShowDialog() == true)
                {
                    if (votingEditorWindow.ForAllWorkGroup)
                    {
                        SetVotingExtensionForAllWorkGroup(extension, currVoting, comissionSession);
                        return true;
                    }
                    return previousValue != extension.Status;
                }
            }
            return false;
        }

        /// <summary>
        /// Same recalculation as the first part, comparing the Status string before and after
        /// Calculate.
        /// </summary>
        private bool CalculateCurrentVotingSecondPart(ComissionSession comissionSession, String lotName)
        {
            Voting currVoting = GetCurrentVotingSecondPart(comissionSession, lotName);
            if (currVoting != null && currVoting.Extension is OfferVotingExtension)
            {
                OfferVotingExtension extension = currVoting.Extension as OfferVotingExtension;
                string previousValue = extension.Status;
                int[] result = currVoting.Results.Select(result1 => result1.Value).ToArray();
                currVoting.Extension.Calculate(result);
                return previousValue != extension.Status;
            }
            return false;
        }

        /// <summary>
        /// Two steps. First it finds the voting with 2 in Parameters whose Name is the column name.
        /// Then it returns a different voting, also with 2 in Parameters, whose Parameters[2].Value
        /// is equal. It returns null when either step finds nothing.
        /// </summary>
        private Voting GetCurrentVotingSecondPart(ComissionSession comissionSession, string lotName)
        {
            Voting currentVoting = comissionSession.Votings.FirstOrDefault(voting => voting.Parameters.Contains(2) && voting.Name == lotName);
            if (currentVoting == null) return null;
            return comissionSession.Votings.Where(voting => voting.Parameters.Contains(2) && voting.Name != lotName)
                  .FirstOrDefault(voting => Equals(voting.Parameters[2].Value, currentVoting.Parameters[2].Value));
        }
        #endregion
    }
}
