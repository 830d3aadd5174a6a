/*
 * Opens a dialog of participant proposals (covers) for one competition and runs commission voting
 * on them in two parts. CheckExtension records the competition type, and that type picks the
 * session types, the date and the dialog settings. RunClientExtension builds the covers window,
 * regroups its grids into banded columns and passes it this class's handlers for cell edits, new
 * covers, member assignment and the criteria button. A criteria click stores the band's
 * VotingSessionData in a field. It then opens an evaluation window wired to either the first-part
 * or the second-part delegates. Those delegates turn Voting results into rows keyed by member id
 * and write edited rows back into Voting.Results.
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
using Velvotra.Common.WPF.Candidate;
using Velvotra.Common.WPF.ParticipantsApplications.Services;
using Velvotra.Messages.Covers;
using Velvotra.Messages.Votings;

namespace RequestProposalsELLELIAClientExtension
{
    /// <summary>
    /// The host finds this class through its MEF export. CheckExtension accepts or rejects a
    /// competition type, and RunClientExtension shows the covers window.
    /// </summary>
    [Export(typeof(IExtension))]
    public class ExtensionManager: IExtension
    {
        /// <summary>
        /// Static, so every instance sees the type from the last CheckExtension call.
        /// FirstPartSessionType, SecondPartSessionType, GetSessionDateTime and the criteria control
        /// all read it.
        /// </summary>
        private static int _competitionType;
        /// <summary>
        /// Every new-cover dialog gets this type, whatever _competitionType is. It is also the only
        /// type for which GetSessionDateTime scans the cover dates.
        /// </summary>
        const int MainCompetitionType = 306;

        private CompetiotionOrdersLibrary.Wnd_CandidateCovers _wndCandidateCovers;
        private CompetiotionOrdersLibrary.Wnd_EvalutionCriterias _wndEvalutionCriterias;

        /// <summary>
        /// Session type pairs per competition type: 20/21 by default, 53/54 for type 123 and 60/61
        /// for type 115. The two properties below choose among them.
        /// </summary>
        const int SessionTypeFirstPart = 20;
        const int SessionTypeSecondPart = 21;
        const int SessionTypeFirstPart123 = 53;
        const int SessionTypeSecondPart123 = 54;
        const int SessionTypeFirstPart115 = 60;
        const int SessionTypeSecondPart115 = 61;
        /// <summary>
        /// Voting type ids matched against Voting.Parameters. Type 1 selects the first-part
        /// callbacks and any other value the second-part ones. Votings whose Parameters contain 2
        /// serve as column-name sources in the second part.
        /// </summary>
        const int VotingTypeFirstPart = 1;
        const int VotingTypeSecondPart = 3;

        /// <summary>
        /// Set when the instance is created. With SystemUUID.IsAltaiKrai223 set, only "123" and
        /// "115" pass CheckExtension; otherwise "306" passes as well.
        /// </summary>
        private readonly string[] _competitionTypes = SystemUUID.IsAltaiKrai223
            ? new[] { "123", "115" }
            : new[] { MainCompetitionType.ToString(), "123", "115" };

        /// <summary>
        /// Each criteria click replaces this value, and every voting callback and CheckVotingData
        /// read it. All of them therefore act on the session of the most recently opened evaluation
        /// window.
        /// </summary>
        private VotingSessionData _votingSessionData;
        private int _competitionId;
        /// <summary>
        /// Region assembly name, handed to the covers window and to registry number generation.
        /// </summary>
        private string _regionDll;

        /// <summary>
        /// For example, _competitionType 115 gives 60 and 123 gives 53. Any other value, 306
        /// included, gives 20.
        /// </summary>
        public int FirstPartSessionType
        {
            get
            {
                switch (_competitionType)
                {
                    case 123:
                        return SessionTypeFirstPart123;
                    case 115:
                        return SessionTypeFirstPart115;
                    default:
                        return SessionTypeFirstPart;
                }
            }
        }

        /// <summary>
        /// Same mapping for the second part: 123 gives 54, 115 gives 61 and anything else gives 21.
        /// </summary>
        public int SecondPartSessionType
        {
            get
            {
                switch (_competitionType)
                {
                    case 123:
                        return SessionTypeSecondPart123;
                    case 115:
                        return SessionTypeSecondPart115;
                    default:
                        return SessionTypeSecondPart;
                }
            }
        }

        /// <summary>
        /// Row column that holds a commission member id. The result builders write member ids into
        /// it, and the update methods parse it back to know whose entry in Voting.Results to set.
        /// </summary>
        private static string UserIdFieldNameValue
        {
            get { return "UserId"; }
        }

        #region IExtension Members
        public object GetResult(string methodName, params object[] values)
        {
            return null;
        }

        /// <summary>
        /// The type is stored before the list is checked, so the session-type properties follow the
        /// last checked value even when the check fails. Matching compares string forms, so 115 and
        /// "115" both pass when "115" is listed.
        /// </summary>
        public bool CheckExtension(params object[] checkParams)
        {
            _competitionType = Convert.ToInt32(checkParams[0]);
            return checkParams != null && checkParams.Length > 0 && _competitionTypes.Contains(checkParams[0].ToString());
        }

        public void RunServerExtension(string methodName, params object[] value)
        {
           
        }

        public void RunClientExtension(object[] value)
        {
            // Sets the DevExpress theme for the whole application, not just this window.
            ThemeManager.ApplicationThemeName = "DXStyle";
            _competitionId = 0;

            // Nothing is shown unless there are at least two values and value[0] parses to a
            // positive competition id.
            if (value != null && value.Length > 1 && int.TryParse(value[0].ToString(), out _competitionId) &&
                _competitionId > 0)
            {
                // A null or empty value[1] falls back to "Region.dll".
                _regionDll = string.IsNullOrEmpty((value[1] ?? String.Empty).ToString())
                                 ? "Region.dll"
                                 : value[1].ToString();

                // The window gets this class's handlers for cell edits, the criteria button,
                // adding an order and assigning a member, so those actions in the window run the
                // methods below.
                _wndCandidateCovers = new Wnd_CandidateCovers(_competitionId, _competitionType)
                                          {
                                              IsOrderLotsVisible = true,
                                              IsStageVisible = false,
                                              OrderLotsViewOnCellValueChanged = dgOrderLotsView_OnCellValueChanged,
                                              EvalutionCriteriaOnClick = btnEvalutionCriteria_OnClick,
                                              AddOrderText = "Добавить предложение",
                                              DeleteOrderText = "Удалить предложение",
                                              OrdersTitle = "Предложения",
                                              WindowTitle = "Предложения участников",
                                              AddOrderOnItemClick = biAddOrder_OnItemClick,
                                              AssignMemberOnItemClick = biAssignMember_OnItemClick,
                                              RegionDll = _regionDll,
                                              TitleBegin = "Предложения на торги ",
                                              IsDocuments4OrderCollapsed = true
                                          };
                // The lot-numbers column of the main grid is hidden.
                _wndCandidateCovers.dgMain.Columns["LotNumbersString"].Visible = false;

                #region Блок Воторого этапа

                // Copies the columns in their original order before any band exists. The fixed
                // indices below then keep naming the same columns while they are moved into bands.
                GridColumn[] columns = new GridColumn[_wndCandidateCovers.dgMain.Columns.Count];
                _wndCandidateCovers.dgMain.Columns.CopyTo(columns, 0);

                // First band of the main grid. Its Tag pairs the first-part session type with
                // voting type 1, which is the kind of VotingSessionData that
                // btnEvalutionCriteria_OnClick reads from its sender button's Tag.
                _wndCandidateCovers.dgMain.Bands.Add(new GridControlBand
                {
                    Header = "Вскрытие конвертов",
                    HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Right,
                    HeaderTemplate = _wndCandidateCovers.Resources["evalutionCriteriaBandHeaderControl"] as System.Windows.DataTemplate,
                    Tag = new VotingSessionData(FirstPartSessionType, VotingTypeFirstPart),
                    MinWidth = 140
                });

                // Indices 0, 2 and 3 follow the window's own column order; these same columns go
                // into the first band below.
                columns[0].MinWidth = 68;
                columns[2].MinWidth = 75;
                columns[3].MinWidth = 118;

                // Second band, untitled, which receives columns 6 and 7 and the stage column.
                _wndCandidateCovers.dgMain.Bands.Add(new GridControlBand
                {
                    Header = "",
                    HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Stretch
                });

                _wndCandidateCovers.dgMain.Bands[0].Columns.Add(columns[0]);
                _wndCandidateCovers.dgMain.Bands[0].Columns.Add(columns[2]);
                _wndCandidateCovers.dgMain.Bands[0].Columns.Add(columns[3]);
                // Column 5 joins the first band only when SystemUUID.IsAltaiKrai223 is set.
                if (SystemUUID.IsAltaiKrai223)
                {
                    _wndCandidateCovers.dgMain.Bands[0].Columns.Add(columns[5]);
                }
                _wndCandidateCovers.dgMain.Bands[1].Columns.Add(columns[6]);
                _wndCandidateCovers.dgMain.Bands[1].Columns.Add(columns[7]);
                // Added stage column that shows StageID values as StageName through a combo over
                // the window's StageDS. GroupIndex 1 groups the rows by stage, and the column is
                // kept out of the column chooser.
                _wndCandidateCovers.dgMain.Bands[1].Columns.Add(new GridColumn
                {
                    Header = "",
                    FieldName = "StageId",
                    ShowInColumnChooser = false,
                    EditSettings = new DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings
                    {
                        ItemsSource = _wndCandidateCovers.StageDS,
                        DisplayMember = "StageName",
                        ValueMember = "StageID"
                    },
                    GroupIndex = 1
                });

                // Removes the window's own CellValueChanged handler from the main grid's view;
                // this class's handler was passed in through OrderLotsViewOnCellValueChanged.
                // Nothing is detached when View is not a TableView.
                var tableView = _wndCandidateCovers.dgMain.View as TableView;
                if (tableView != null)
                {
                    tableView.CellValueChanged -= _wndCandidateCovers.dgOrderLotsView_OnCellValueChanged;
                }

                // Lots-grid band for the second part. Its Tag pairs the second-part session type
                // with voting type 3, so a criteria click on it wires the second-part delegates.
                GridControlBand gb2 = new GridControlBand
                {
                    Header = "Рассмотрение и оценка",
                    HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Stretch,
                    HeaderTemplate = _wndCandidateCovers.Resources["evalutionCriteriaBandHeaderControl"] as System.Windows.DataTemplate,
                    Tag = new VotingSessionData(SecondPartSessionType, VotingTypeSecondPart),
                    MinWidth = 150
                };

                // Loops over a list copy of the lot grid's columns while columns are added to the
                // band. Only columns still visible after the switch are placed in gb2.
                foreach (GridColumn column in _wndCandidateCovers.dgLots.Columns.Cast<GridColumn>().ToList())
                {
                    switch (column.FieldName)
                    {
                        // Under SystemUUID.IsAltaiKrai223, PriceWithRuling is shown and Price gets
                        // a different header; otherwise PriceWithRuling is hidden and Price keeps
                        // its header. RussianProductOrigin is always made visible.
                        case "PriceWithRuling":
                            column.Visible = SystemUUID.IsAltaiKrai223;
                            break;
                        case "Price":
                            column.Header = SystemUUID.IsAltaiKrai223 ? "Ценовое предложение" : column.Header;
                            break;
                        case "RussianProductOrigin":
                            column.Visible = true;
                            break;
                    }

                    if (column.Visible)
                    {
                        gb2.Columns.Add(column);
                    }
                }
                _wndCandidateCovers.cbLots.Visibility = System.Windows.Visibility.Visible;

                _wndCandidateCovers.dgLots.Bands.Add(gb2);

                // Shows the final-offer button and routes its click to AddFinalOrderOnItemClick.
                _wndCandidateCovers.biAddFinalOrder.IsVisible = true;
                _wndCandidateCovers.AddFinalOrderOnItemClick = AddFinalOrderOnItemClick;
                #endregion

                // Modal; the method returns only after the covers window closes.
                _wndCandidateCovers.ShowDialog();
            }
        }
        #endregion

        /// <summary>
        /// Runs on main-grid cell edits and only acts when OldValue and Value differ. Allowed and
        /// RG3Result edits can spread to every cover of the same candidate, a reason choice fills
        /// Resume2, acceptance clears the second-part reason, and a duplicate registry number is
        /// refused.
        /// </summary>
        public void dgOrderLotsView_OnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.OldValue != e.Value)
            {
                switch (e.Column.FieldName)
                {
                    case "Allowed":
                        if (e.Row is CandidateCover)
                        {
                            // Collects the covers of the edited row's candidate. A null
                            // CandidateId never matches, so an unassigned cover is always edited
                            // alone.
                            var covers =
                                _wndCandidateCovers.OrdersData.FindAllCovers(cover => cover.CandidateId == (e.Row as CandidateCover).CandidateId && cover.CandidateId != null);

                            // When the group holds only the edited cover, no question is asked and
                            // the edit stands as it is.
                            if (covers.Count > 1)
                            {
                                // Yes copies Allowed to the whole group. No puts the edited row
                                // back to its old value, so the group keeps one value.
                                if (DXMessageBox.Show("Внесенные изменения будут применены для всех заявок выбранной группы. Продолжить?", "Внимание",
                                                 System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) ==
                                    System.Windows.MessageBoxResult.Yes)
                                {
                                    foreach (CandidateCover cover in covers)
                                    {
                                        cover.Allowed = (e.Row as CandidateCover).Allowed;
                                        // Setting Allowed to true also resets RG3Result to 0 and
                                        // Resume to null on each cover in the group; setting it to
                                        // false leaves them as they were.
                                        if ((e.Row as CandidateCover).Allowed)
                                        {
                                            cover.RG3Result = 0;
                                            cover.Resume = null;
                                        }
                                    }
                                }
                                else
                                {
                                    (e.Row as CandidateCover).Allowed = (bool)e.OldValue;
                                }
                            }
                        }

                        break;
                    case "RG3Result":
                        if (e.Row is CandidateCover)
                        {
                            var covers =
                                _wndCandidateCovers.OrdersData.FindAllCovers(cover => cover.CandidateId == (e.Row as CandidateCover).CandidateId && cover.CandidateId != null);

                            if (covers.Count > 1)
                            {
                                // Yes copies RG3Result to the whole group. No restores the old
                                // value by casting OldValue to int.
                                if (DXMessageBox.Show("Внесенные изменения будут применены для всех заявок выбранной группы. Продолжить?", "Внимание",
                                                 System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) ==
                                    System.Windows.MessageBoxResult.Yes)
                                {
                                    foreach (CandidateCover cover in covers)
                                    {
                                        cover.RG3Result = (e.Row as CandidateCover).RG3Result;
                                    }
                                }
                                else
                                {
                                    (e.Row as CandidateCover).RG3Result = (int) e.OldValue;
                                }
                            }
                        }

                        break;
                    case "RG3Result2":
                        // Resume2 takes the Comment of the OfferRG3ListData entry whose Id equals
                        // the new value. For example, picking 4 copies the comment of the item
                        // with Id 4.
                        if (e.Row is CandidateCover)
                            (e.Row as CandidateCover).Resume2 =
                                _wndCandidateCovers.OfferRG3ListData.Find(item => item.Id == Convert.ToInt32(e.Value)).
                                    Comment;
                        break;
                    case "AllowedStatus":
                        // An AllowedStatus of "ACCEPTED" clears the second-part reason: RG3Result2
                        // goes to 0 and Resume2 to an empty string.
                        if (e.Row is CandidateCover && (e.Row as CandidateCover).AllowedStatus.Equals("ACCEPTED"))
                        {
                            (e.Row as CandidateCover).RG3Result2 = 0;
                            (e.Row as CandidateCover).Resume2 = string.Empty;
                        }
                        break;
                    case "RegistryNumber":
                        var currentCandidateCover = e.Row as CandidateCover;
                        // A null new value is compared as an empty string, and the edited cover is
                        // left out of the search. On a clash the old number is written back before
                        // the warning appears.
                        if (currentCandidateCover != null &&
                            _wndCandidateCovers.OrdersData.FullCoversCollection.Any(
                                cover => cover != currentCandidateCover && cover.RegistryNumber == (e.Value ?? String.Empty).ToString()))
                        {
                            currentCandidateCover.RegistryNumber = (e.OldValue ?? String.Empty).ToString();
                            DXMessageBox.Show("Заданный номер заявки уже существует.", "Внимание",
                                                 System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                        }
                        break;
                }
            }

            // After any edit, commits the open editor. It then sets the focused row handle to -1
            // and back to the same handle, so focus returns to the row with the committed values.
            if (e.OriginalSource is TableView && (e.OriginalSource as TableView).IsEditing)
            {
                (e.OriginalSource as TableView).CommitEditing();
                int currentHandle = (e.OriginalSource as TableView).FocusedRowHandle;
                (e.OriginalSource as TableView).FocusedRowHandle = -1;
                (e.OriginalSource as TableView).FocusedRowHandle = currentHandle;
            }

        }

        /// <summary>
        /// Builds a cover, dated now when _allowSetCoverDate is set. With CoversAutoNumbering on,
        /// it is numbered from the last cover's RegistryNumber, or from an empty string when there
        /// are no covers. The cover is added only when the dialog returns true; Cancel drops it.
        /// </summary>
        private void biAddOrder_OnItemClick(CandidateCoversData candidateCoversData, Boolean _allowSetCoverDate)
        {
            var newCover = CandidateCover.CreateNew();
            if (_allowSetCoverDate)
            {
                newCover.RegistryDate = DateTime.Now;
            }
            string currentCoverNumber = String.Empty;
            if (candidateCoversData.FullCoversCollection.Count() != 0)
            {
                currentCoverNumber = candidateCoversData.FullCoversCollection.Last().RegistryNumber;
            }
            if (Parameters.Instance["CoversAutoNumbering"])
            {
                newCover.RegistryNumber = InternalTools.CreateRegistryNumber(_regionDll, candidateCoversData.Competition.ReestrNumber, currentCoverNumber);
            }

            // Always opened as MainCompetitionType, whatever _competitionType is.
            Wnd_NewOrder wndNewOrder = new Wnd_NewOrder(newCover)
                                           {
                                               Title = "Новое предложение", 
                                               StageChoiceText = "Выбор этапа", 
                                               OrderNumberText = "Номер конверта заявки", 
                                               CompetitionType = MainCompetitionType
                                           };
            var dRes = wndNewOrder.ShowDialog();
            if (dRes == true)
            {
                candidateCoversData.Add(newCover);
            }
        }

        /// <summary>
        /// Adds a follow-up cover for the candidate of the selected main-grid row. Without a
        /// selected CandidateCover the click does nothing and shows no message.
        /// </summary>
        private void AddFinalOrderOnItemClick(CandidateCoversData candidateCoversData, Boolean allowSetCoverDate)
        {
            var selectedCandidateCover =
                _wndCandidateCovers.dgMain.SelectedItem as CandidateCover;
            if (selectedCandidateCover != null)
            {
                // Only a row with StageId 4 qualifies. Any other stage gets one warning, and a row
                // with no candidate gets another.
                if (selectedCandidateCover.StageId == 4)
                {
                    if (selectedCandidateCover.CandidateId != null)
                    {
                        // Numbering and dating follow the same steps as biAddOrder_OnItemClick,
                        // before the dialog opens.
                        var newCover = CandidateCover.CreateNew();
                        if (allowSetCoverDate)
                        {
                            newCover.RegistryDate = DateTime.Now;
                        }
                        string currentCoverNumber = String.Empty;
                        if (candidateCoversData.FullCoversCollection.Count() != 0)
                        {
                            currentCoverNumber = candidateCoversData.FullCoversCollection.Last().RegistryNumber;
                        }
                        if (Parameters.Instance["CoversAutoNumbering"])
                        {
                            newCover.RegistryNumber = InternalTools.CreateRegistryNumber(_regionDll, candidateCoversData.Competition.ReestrNumber, currentCoverNumber);
                        }

                        Wnd_NewOrder wndNewOrder = new Wnd_NewOrder(newCover)
                        {
                            Title = "Новое предложение",
                            OrderNumberText = "Номер конверта заявки",
                            CompetitionType = MainCompetitionType
                        };
                        var dRes = wndNewOrder.ShowDialog();
                        if (dRes == true)
                        {
                            // After OK, the new cover takes the selected row's candidate id, name
                            // and legal address and gets StageId 5. It is then added, and printing
                            // a receipt is offered.
                            newCover.SetCandidate(selectedCandidateCover.CandidateId.GetValueOrDefault(), selectedCandidateCover.CandidateName, selectedCandidateCover.AddressLegal);
                            newCover.StageId = 5;
                            candidateCoversData.Add(newCover);
                            if (DXMessageBox.Show("Распечатать расписку по принятой заявке?", "Внимание",
                                System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) ==
                                System.Windows.MessageBoxResult.Yes)
                            {
                                _wndCandidateCovers.PrintReceipt();
                            }
                        }
                    }
                    else
                    {
                        DXMessageBox.Show("Не выбран участник", "Внимание",
                            System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    }
                }
                else
                {
                    DXMessageBox.Show("Для добавления окончательного предложения по участнику необходимо выбрать первоначальное предложение этого участника",
                        "Внимание", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// Acts only when the selected row is a CandidateCover. The chosen candidate is set only on
        /// OK with a selection, but RefreshData runs after Cancel too.
        /// </summary>
        private void biAssignMember_OnItemClick(GridControl dgMain)
        {
            if (dgMain.SelectedItem is CandidateCover)
            {
                var selectMemberWindow = new Wnd_CandidatesDir
                                             {
                                                 Title = "Выберите участника",
                                                 SelectMode = true
                                             };
                selectMemberWindow.ShowDialog();
                if (selectMemberWindow.DialogResult == true &&
                    selectMemberWindow.SelectedCandidate != null)
                {
                    (dgMain.SelectedItem as CandidateCover).SetCandidate(selectMemberWindow.SelectedCandidate.
                        Candidate_Id, selectMemberWindow.SelectedCandidate.Candidate_Name, selectMemberWindow.SelectedCandidate.AddressLegal);
                }
                dgMain.RefreshData();
            }
        }

        private void btnEvalutionCriteria_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Clicks from anything other than a Button whose Tag is a VotingSessionData are
            // ignored.
            if (sender is System.Windows.Controls.Button && (sender as System.Windows.Controls.Button).Tag is VotingSessionData)
            {
                // Every voting callback below reads this field once the window opens.
                _votingSessionData = (VotingSessionData) (sender as System.Windows.Controls.Button).Tag;

                // All six delegates use the same test: voting type 1 picks the first-part methods,
                // and any other type picks the second-part ones.
                var getResultDelegate = _votingSessionData.VotingTypeId == VotingTypeFirstPart
                    ? (GetVotingResultsDelegate)VotingResultFirstPart
                    : VotingResultSecondPart;
                var updateVotingLotDataDelegate = _votingSessionData.VotingTypeId == VotingTypeFirstPart
                    ? (UpdateVotingLotDataDelegate)UpdateVotingLotDataFirstPart
                    : UpdateVotingLotDataSecondPart;
                var setDefaultValueForUserVoting = _votingSessionData.VotingTypeId == VotingTypeFirstPart
                    ? (SetDefaultValueForUserVotingDelegate)SetDefaultValueForUserVotingFirstPart
                    : SetDefaultValueForUserVotingSecondPart;
                var editCurrentVoting = _votingSessionData.VotingTypeId == VotingTypeFirstPart
                    ? (EditCurrentVotingDelegate)EditCurrentVotingFirstPart
                    : EditCurrentVotingSecondPart;
                var getCurrentVotingDelegate = _votingSessionData.VotingTypeId == VotingTypeFirstPart
                    ? (GetCurrentVotingDelegate)GetCurrentVotingFirstPart
                    : GetCurrentVotingSecondPart;
                var calculateCurrentVotingDelegate = _votingSessionData.VotingTypeId == VotingTypeFirstPart
                    ? (CalculateCurrentVotingDelegate) CalculateCurrentVotingFirstPart
                    : CalculateCurrentVotingSecondPart;

                // The title is the text of the button's DataContext, or empty when that is null.
                // GetSessionDateTime supplies the session date.
                _wndEvalutionCriterias = new Wnd_EvalutionCriterias
                                             {
                                                 Title = ((sender as System.Windows.Controls.Button).DataContext ?? string.Empty).ToString(),
                                                 ucVoting =
                                                 {
                                                     CompetitionID = _competitionId,
                                                     SessionDateTime = GetSessionDateTime(),
                                                     SessionId = _votingSessionData.SessionID,
                                                     VotingTypeId = _votingSessionData.VotingTypeId,
                                                     GetVotingResults = getResultDelegate,
                                                     UpdateVotingLotData = updateVotingLotDataDelegate,
                                                     SetDefaultValueForUserVoting = setDefaultValueForUserVoting,
                                                     EditCurrentVoting = editCurrentVoting,
                                                     CalculateCurrentVoting = calculateCurrentVotingDelegate,
                                                     GetCurrentVoting = getCurrentVotingDelegate
                                                 }
                                             };

                // The first part gets a zero-width voting block; the GridLength(0) set below
                // leaves it at zero. The second part gets one star, so the block fills the free
                // space.
                _wndEvalutionCriterias.ucVoting.VotingBlockWidth = _votingSessionData.VotingTypeId == VotingTypeFirstPart
                                                                       ? new System.Windows.GridLength()
                                                                       : new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);

                // e.Source must be a CandidateCoversData; an explicit cast of anything else throws
                // InvalidCastException.
                _wndEvalutionCriterias.ucVoting.OrdersData =
                    (CandidateCoversData)(e.Source);
                _wndEvalutionCriterias.ucVoting.CheckVotingData = CheckVotingData;
                _wndEvalutionCriterias.ucEvalutionCriteria.CompetitionId = _competitionId;
                _wndEvalutionCriterias.ucEvalutionCriteria.CompetitionType = _competitionType;
                // Voting type 1 opens the criteria control in order-selection mode, and any other
                // type in consideration mode.
                _wndEvalutionCriterias.ucEvalutionCriteria.EvalutionCriteriaMode = _votingSessionData.VotingTypeId ==
                                                                                   VotingTypeFirstPart
                                                                                       ? EvalutionCriteriaMode.SelectOrdersMode
                                                                                       : EvalutionCriteriaMode.ConsiderationMode;
                if (_votingSessionData.VotingTypeId == VotingTypeFirstPart)
                {
                    _wndEvalutionCriterias.ucVoting.VotingBlockWidth = new System.Windows.GridLength(0);
                }

                _wndEvalutionCriterias.ShowDialog();
            }
        }

        /// <summary>
        /// For the main type this returns the latest RegistryDate among all covers, and the current
        /// time for other types or when there are no covers. A cover with no RegistryDate is
        /// skipped once a date has been found, and when it comes first it is assigned as null
        /// and is then replaced by the next cover's date.
        /// </summary>
        private DateTime GetSessionDateTime()
        {
            // Example: covers dated null, 10:00, 09:00, 11:00 give null, then 10:00, then keep
            // 10:00 (09:00 is earlier), then 11:00. The method returns 11:00.
            DateTime? date = null;
            if (_competitionType == MainCompetitionType)
            {
                foreach (CandidateCover cover in _wndCandidateCovers.OrdersData.FullCoversCollection)
                {
                    if (date != null)
                    {
                        if (cover.RegistryDate == null || cover.RegistryDate.Value.CompareTo(date.Value) <= 0)
                            continue;
                    }
                    date = cover.RegistryDate;
                }
            }
            return date ?? DateTime.Now;
        }

        /// <summary>
        /// Only checks second-part sessions and returns true when the counts differ. Three allowed
        /// covers with two second-part votings give true; equal counts, or any first-part session,
        /// give false.
        /// </summary>
        public bool CheckVotingData(ComissionSession comissionSession, CandidateCoversData ordersData)
        {
            if (_votingSessionData.VotingTypeId == VotingTypeSecondPart)
            {
                Voting[] sessionResults =
                    comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)).ToArray();
                CandidateCover[] allowedCovers = ordersData.FindAllCovers(item => item.Allowed).ToArray();

                bool dataIsNotFull = sessionResults.Length != allowedCovers.Length;

                return dataIsNotFull;

            }
            return false;
        }

        #region First Part
        /// <summary>
        /// Builds one row per present member who has a vote, with one bool? column per first-part
        /// voting (named by Voting.Name). A final summary row holds each voting's extension text.
        /// </summary>
        private Dictionary<int, DynamicBindingList> VotingResultFirstPart(ComissionInfo comissionInfo, ComissionSession comissionSession, IEnumerable<ComissionMember> members)
        {
            var dictionary = new Dictionary<int, DynamicBindingList>();
            // A null comissionInfo or a competition with no lots gives an empty dictionary.
            if (comissionInfo != null && comissionInfo.Competition.Lots.Count > 0)
            {
                var lotNumbers =
                    comissionInfo.Competition.Lots.Select(lot => lot.Number).ToArray();

                Voting[] sessionResults =
                    comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)).ToArray();

                var dynamicBindingList = new DynamicBindingList();
                var dynamicDictionary = new DynamicDictionary();

                foreach (ComissionMember comissionMember in members.Where(member => member.Present && member.HasVote))
                {
                    dynamicDictionary.SetValue(UserIdFieldNameValue, comissionMember.Id);

                    foreach (var voting in sessionResults)
                    {
                        bool? resultValue = null;
                        // A result of 1 becomes true and -1 becomes false. Any other value,
                        // including a member with no entry, stays null.
                        var value =
                            voting.Results.FirstOrDefault(
                                pair => pair.Key == comissionMember.Id);
                        resultValue = (value.Value == 1) ? true : (value.Value == -1) ? false : resultValue;
                        dynamicDictionary.SetValue(voting.Name, resultValue);
                    }
                    dynamicBindingList.Add(dynamicDictionary);
                    // A new dictionary for each member stops rows from sharing one instance.
                    dynamicDictionary = new DynamicDictionary();
                }

                // The summary row stores a text label in UserId. UpdateVotingLotDataFirstPart
                // cannot parse that label as an int, so this row is never written back.
                dynamicDictionary.SetValue(UserIdFieldNameValue, "Допуск заявки");
                foreach (var voting in sessionResults)
                {
                    dynamicDictionary.SetValue(voting.Name, voting.Extension != null ? voting.Extension.Text : "Нет данных");
                }


                dynamicBindingList.Add(dynamicDictionary);
                // Every first-part voting goes under the first lot's number only; other lots get
                // no entry.
                dictionary.Add(lotNumbers[0], dynamicBindingList);
            }

            return dictionary;
        }

        /// <summary>
        /// Copies edited rows back into the votings. Rows whose UserId parses as an int write true
        /// as 1, false as -1 and null as 0 under that member id, for each voting of the current
        /// type. Null arguments skip the update.
        /// </summary>
        private void
            UpdateVotingLotDataFirstPart(ComissionSession comissionSession, Dictionary<int, DynamicBindingList> lotsVotingData)
        {
            if (comissionSession != null && lotsVotingData != null)
            {
                var currentVotings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId));

                foreach (DynamicBindingList bindingList in lotsVotingData.Values)
                {
                    foreach (DynamicDictionary dictionary in bindingList)
                    {
                        int itemIndex;
                        if (Int32.TryParse(dictionary.GetValue(UserIdFieldNameValue).ToString(), out itemIndex))
                        {
                            foreach (Voting voting in currentVotings)
                            {
                                if (dictionary.GetValue(voting.Name) == null)
                                {
                                    voting.Results[itemIndex] = 0;
                                }
                                else
                                {
                                    voting.Results[itemIndex] = ((bool)dictionary.GetValue(voting.Name) ? 1 : -1);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each voting of the current type that has a CandidateAccessVotingExtension, the
        /// listed users get 1 when Allowed is true and -1 otherwise. Votings without that extension
        /// are left alone.
        /// </summary>
        private void SetDefaultValueForUserVotingFirstPart(ComissionSession comissionSession, int[] userIds)
        {
            foreach (Voting voting in comissionSession.Votings.Where(item =>
                item.Parameters.Contains(_votingSessionData.VotingTypeId)))
            {
                var extension =
                    voting.Extension as CandidateAccessVotingExtension;
                if (extension != null)
                {
                    foreach (int id in userIds)
                    {
                        voting.Results[id] = extension.Allowed ? 1 : -1;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the dialog is confirmed and either the change was applied to the whole
        /// work group or extension.Allowed changed. Cancel, a missing voting or another extension
        /// type return false.
        /// </summary>
        private bool EditCurrentVotingFirstPart
            (ComissionInfo comissionInfo, ComissionSession comissionSession, string fieldName)
        {
            var targetVoting = GetCurrentVotingFirstPart(comissionSession, fieldName);
            if (targetVoting != null && targetVoting.Extension is CandidateAccessVotingExtension)
            {
                var extension = (targetVoting.Extension as CandidateAccessVotingExtension);
                var lastValue = extension.Allowed;

                var wndVotingLotEditor = new Wnd_VotingLotEditor(comissionInfo.CandidateReasons, targetVoting);

                if (wndVotingLotEditor.ShowDialog() == true)
                {
                    if (wndVotingLotEditor.ForAllWorkGroup)
                    {
                        SetVotingExtensionForAllWorkGroup(extension, targetVoting, comissionSession);
                        return true;
                    }
                    return lastValue != extension.Allowed;
                }
            }
            return false;
        }



        /// <summary>
        /// Copies the extension's decision onto every present member who has a vote. A refusal or a
        /// nonzero reason code applies only when RG3Comment is not blank. Example: Allowed true,
        /// RG3 3 and comment "x" give -1 with list [3] for everyone. Allowed false, RG3 2 and a
        /// blank comment change nothing. Allowed true, RG3 2 and a blank comment give 1.
        /// </summary>
        private void SetVotingExtensionForAllWorkGroup(VotingExtensionBase ext, Voting currVoting,
                                                       ComissionSession comissionSession)
        {
            if (ext is CandidateAccessVotingExtension)
            {
                var clearedExtension = ext as CandidateAccessVotingExtension;
                if (clearedExtension.Allowed == false || clearedExtension.RG3 != 0)
                {
                    if (!string.IsNullOrWhiteSpace(clearedExtension.RG3Comment))
                    {
                        foreach (var key in
                            comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray())
                        {
                            // For a refusal each member gets -1, a one-item reason list and the
                            // shared comment.
                            currVoting.Results[key] = -1;
                            currVoting.RG3Results[key] = new List<int> { clearedExtension.RG3 };
                            currVoting.ResultComments[key] = clearedExtension.RG3Comment;
                        }
                        return;
                    };
                }
                // Acceptance gives each member 1, an empty reason list and an empty comment.
                if (clearedExtension.Allowed)
                {
                    foreach (var key in
                        comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray())
                    {
                        currVoting.Results[key] = 1;
                        currVoting.RG3Results[key] = new List<int>();
                        currVoting.ResultComments[key] = string.Empty;
                    }
                    return;
                }
            }
            else if (ext is OfferVotingExtension)
            {
                var clearedExtension2 = ext as OfferVotingExtension;
                // Offers follow the same rules, with Status "ACCEPTED" in place of Allowed.
                if (clearedExtension2.RG3 != 0 || clearedExtension2.Status != "ACCEPTED")
                {
                    if (!string.IsNullOrWhiteSpace(clearedExtension2.RG3Comment))
                    {
                        foreach (var key in
                            comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray())
                        {
                            currVoting.Results[key] = -1;
                            currVoting.RG3Results[key] = new List<int> { clearedExtension2.RG3 };
                            currVoting.ResultComments[key] = clearedExtension2.RG3Comment;
                        }
                        return;
                    }
                }
                if (clearedExtension2.Status == "ACCEPTED")
                {
                    foreach (var key in
                        comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray())
                    {
                        currVoting.Results[key] = 1;
                        currVoting.RG3Results[key] = new List<int>();
                        currVoting.ResultComments[key] = string.Empty;
                    }
                }
            }
        }


        /// <summary>
        /// Recomputes the extension from all result values and returns true only when Allowed
        /// changed as a result.
        /// </summary>
        private bool CalculateCurrentVotingFirstPart(ComissionSession comissionSession, string lotName)
        {
            var targetVoting = GetCurrentVotingFirstPart(comissionSession, lotName);
            if (targetVoting != null && targetVoting.Extension is CandidateAccessVotingExtension)
            {
                var extension = (targetVoting.Extension as CandidateAccessVotingExtension);
                bool lastValue = extension.Allowed;
                targetVoting.Extension.Calculate(
                    targetVoting.Results.Select(result => result.Value).ToArray());

                return !(lastValue == extension.Allowed);
            }
            return false;
        }

        /// <summary>
        /// Returns the first voting with this name, whatever its type, or null when there is none.
        /// </summary>
        private Voting GetCurrentVotingFirstPart(ComissionSession comissionSession, string lotName)
        {
            var currentVoting =
                comissionSession.Votings.FirstOrDefault(voting => voting.Name == lotName);
            return currentVoting;
        }
        #endregion

        #region Second Part
        /// <summary>
        /// Builds one list per lot number, with a row for each present member who has a vote plus a
        /// summary row. The columns are named after the reason votings (Parameters contain 2), each
        /// with a matching "&lt;name&gt;Comment" column.
        /// </summary>
        private Dictionary<int, DynamicBindingList> VotingResultSecondPart(ComissionInfo comissionInfo, ComissionSession comissionSession, IEnumerable<ComissionMember> members)
        {
            var dictionary = new Dictionary<int, DynamicBindingList>();
            if (comissionInfo != null && comissionInfo.Competition.Lots.Count > 0)
            {
                var lotNumbers =
                    comissionInfo.Competition.Lots.Select(lot => lot.Number).ToArray();

                // Reason votings; they supply the column names and are linked to result votings by
                // equal Parameters[2].Value.
                Voting[] reasons =
                    comissionSession.Votings.Where(voting => voting.Parameters.Contains(2)).ToArray();

                Voting[] sessionResults =
                    comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)).ToArray();
                var dynamicBindingList = new DynamicBindingList();
                foreach (var lotNumber in lotNumbers)
                {
                    var dynamicDictionary = new DynamicDictionary();
                    // Result votings for this lot: the name without "№" must equal the lot number,
                    // so "№3" belongs to lot 3.
                    var _votings = sessionResults.Where(item => item.Name.Replace("№", string.Empty) == lotNumber.ToString()).ToArray();

                    foreach (ComissionMember comissionMember in members.Where(member => member.Present && member.HasVote))
                    {
                        dynamicDictionary.SetValue(UserIdFieldNameValue, comissionMember.Id);
                        foreach (var voting in _votings)
                        {
                            bool? resultValue = null;
                            var votingsName =
                                reasons.FirstOrDefault(reason => reason.Parameters[2].Value == voting.Parameters[2].Value);

                            var value =
                                voting.Results.FirstOrDefault(pair => pair.Key == comissionMember.Id);
                            var valueComment =
                                voting.ResultComments.FirstOrDefault(pair => pair.Key == comissionMember.Id);
                            resultValue = (value.Value == 1) ? true : (value.Value == -1) ? false : resultValue;

                            dynamicDictionary.SetValue(votingsName.Name, resultValue);
                            // Holds the member's comment, or the pair's default value when the
                            // member has none.
                            dynamicDictionary.SetValue(votingsName.Name + "Comment", valueComment.Value);
                        }
                        dynamicBindingList.Add(dynamicDictionary);
                        dynamicDictionary = new DynamicDictionary();
                    }

                    dynamicDictionary.SetValue(UserIdFieldNameValue, "Допуск заявки");
                    foreach (var voting in _votings)
                    {
                        var votingsName =
                            reasons.FirstOrDefault(reason => reason.Parameters[2].Value == voting.Parameters[2].Value);

                        dynamicDictionary.SetValue(votingsName.Name, voting.Extension.Text);
                        // The summary row puts "lock" in each comment column; its UserId label
                        // keeps it out of the write-back.
                        dynamicDictionary.SetValue(votingsName.Name + "Comment", "lock");
                    }
                    dynamicBindingList.Add(dynamicDictionary);
                    // Dictionary.Add throws ArgumentException if two lots share a number.
                    dictionary.Add(lotNumber, dynamicBindingList);
                    dynamicBindingList = new DynamicBindingList();
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Second-part write-back. For each lot key and each row whose UserId parses, the lot's
        /// votings get 1, -1 or 0 and the row's comment under that member id. The column name is
        /// found through the reason voting.
        /// </summary>
        private void
            UpdateVotingLotDataSecondPart(ComissionSession comissionSession, Dictionary<int, DynamicBindingList> lotsVotingData)
        {

            var votingsNames = comissionSession.Votings.Where(voting => voting.Parameters.Contains(2));

            var currentVotings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId));

            foreach (var votingDataKey in lotsVotingData.Keys)
            {
                foreach (DynamicDictionary dictionary in lotsVotingData[votingDataKey])
                {
                    int itemIndex;
                    if (Int32.TryParse(dictionary.GetValue(UserIdFieldNameValue).ToString(), out itemIndex))
                    {
                        // Example: key 2 matches votings named "№2" or "2".
                        foreach (var voting in currentVotings.Where(voting => voting.Name.Replace("№", string.Empty) == votingDataKey.ToString()))
                        {
                            var votingsName =
                                votingsNames.FirstOrDefault(
                                    reason => reason.Parameters[2].Value == voting.Parameters[2].Value).Name;
                            if (dictionary.GetValue(votingsName) == null)
                            {
                                voting.Results[itemIndex] = 0;
                            }
                            else
                            {
                                voting.Results[itemIndex] = ((bool)dictionary.GetValue(votingsName) ? 1 : -1);
                            }
                            // A missing comment is stored as an empty string.
                            voting.ResultComments[itemIndex] = (dictionary.GetValue(votingsName + "Comment") ?? string.Empty).ToString();
                        }
                    }

                }
            }
        }

        /// <summary>
        /// For each voting of the current type that has an OfferVotingExtension, the listed users
        /// get 1 when Status is "ACCEPTED" and -1 otherwise.
        /// </summary>
        private void SetDefaultValueForUserVotingSecondPart(ComissionSession comissionSession, Int32[] userIds)
        {
            foreach (Voting voting in comissionSession.Votings.Where(item =>
                item.Parameters.Contains(_votingSessionData.VotingTypeId)))
            {
                var extension =
                    voting.Extension as OfferVotingExtension;
                if (extension != null)
                {
                    foreach (int id in userIds)
                    {
                        voting.Results[id] = extension.Status == "ACCEPTED" ? 1 : -1;
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as EditCurrentVotingFirstPart, but the editor gets OffersReasons and false as
        /// its third argument, and the result tracks a change in Status.
        /// </summary>
        private bool EditCurrentVotingSecondPart(ComissionInfo comissionInfo, ComissionSession comissionSession, string fieldName)
        {
            var targetVoting = GetCurrentVotingSecondPart(comissionSession, fieldName);
            if (targetVoting != null && targetVoting.Extension is OfferVotingExtension)
            {
                var extension = (targetVoting.Extension as OfferVotingExtension);
                var lastValue = extension.Status;

                var wndVotingLotEditor = new Wnd_VotingLotEditor(comissionInfo.OffersReasons, targetVoting, false);

                if (wndVotingLotEditor.ShowDialog() == true)
                {
                    if (wndVotingLotEditor.ForAllWorkGroup)
                    {
                        SetVotingExtensionForAllWorkGroup(extension, targetVoting, comissionSession);
                        return true;
                    }
                    return lastValue != extension.Status;
                }
                    
            }
            return false;
        }

        /// <summary>
        /// Recomputes from all result values and reports whether Status changed.
        /// </summary>
        private bool CalculateCurrentVotingSecondPart(ComissionSession comissionSession, string lotName)
        {
            var targetVoting = GetCurrentVotingSecondPart(comissionSession, lotName);
            if (targetVoting != null && targetVoting.Extension is OfferVotingExtension)
            {
                var extension = (targetVoting.Extension as OfferVotingExtension);
                var lastValue = extension.Status;

                targetVoting.Extension.Calculate(
                    targetVoting.Results.Select(result => result.Value).ToArray());
                return lastValue != extension.Status;
            }
            return false;
        }

        /// <summary>
        /// Here lotName is a reason voting's name. The method picks the result voting of the
        /// current lot whose Parameters[2].Value equals that reason's. Example: a reason with value
        /// 7 and current lot 2 select the "№2" voting with value 7.
        /// </summary>
        private Voting GetCurrentVotingSecondPart(ComissionSession comissionSession, string lotName)
        {
            var votingsNames =
                comissionSession.Votings.FirstOrDefault(voting => voting.Parameters.Contains(2) && voting.Name == lotName);

            Voting[] sessionResults =
                comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)).ToArray();

            if (votingsNames != null)
            {
                // Reads CurrentLotNumber from _wndEvalutionCriterias, so it works only while an
                // evaluation window exists. Object.Equals compares the boxed parameter values by
                // value.
                return sessionResults.Where(item => item.Name.Replace("№", string.Empty) == _wndEvalutionCriterias.ucVoting.CurrentLotNumber.ToString()).ToArray()
                    .FirstOrDefault(voting => Object.Equals(voting.Parameters[2].Value,
                                                            votingsNames.Parameters[2].Value));
            }
            return null;
        }

        #endregion
        
    }
}
