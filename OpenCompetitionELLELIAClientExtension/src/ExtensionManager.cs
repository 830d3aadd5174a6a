/*
 * For a fixed set of competition type ids, this code opens the candidate covers window, rearranges
 * its grids into bands, and wires callbacks for cell edits, adding orders and opening the
 * evaluation and voting window. CheckExtension must be called before RunClientExtension, because
 * it stores the competition type in a static field that the session-type properties, the window
 * setup and the voting callbacks all read. When a band header button is clicked,
 * btnEvalutionCriteria_OnClick reads the VotingSessionData from the button's Tag and hands either
 * the first-part or the second-part set of voting delegates to Wnd_EvalutionCriterias. Those
 * delegates convert between Voting results and dynamic grid rows. A result is 1, -1 or 0 keyed by
 * member id; a row is keyed by field name and has a "UserId" column. The _votingSessionData field
 * is replaced on each click, and every voting method filters by its VotingTypeId.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using System.Data;
using System.ComponentModel.Composition;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Velvotra.Common;
using Velvotra.Common.WPF.ParticipantsApplications.Services;
using Velvotra.Messages.Covers;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Votings;
using CompetiotionOrdersLibrary;
using CompetiotionOrdersLibrary.Tools;
using CompetiotionOrdersLibrary.UserControls;

namespace OpenCompetitionELLELIAClientExtension
{
    /// <summary>
    /// Exported through System.ComponentModel.Composition as an IExtension, so a composition
    /// container can find it. The host is expected to call CheckExtension first and
    /// RunClientExtension only when that returns true.
    /// </summary>
    [Export(typeof(IExtension))]
    public class ExtensionManager : IExtension
    {
        /// <summary>
        /// Static, so all instances share one value, and the latest CheckExtension call wins.
        /// FirstPartSessionType, SecondPartSessionType, the window layout (type 321 gets a
        /// different layout), GetSessionDateTime and Wnd_NewOrder all read it.
        /// </summary>
        private static int _competitionType;

        #region Private members

        private const int MainCompetitionType = 301;
        /// <summary>
        /// Type ids kept as strings, because CheckExtension compares them with
        /// checkParams[0].ToString(). The list is chosen once per instance from
        /// SystemUUID.IsZensaVia223; when that flag is set, MainCompetitionType and "30611" are not
        /// tracked.
        /// </summary>
        private readonly string[] _competitionTypes = SystemUUID.IsZensaVia223 ? new[] { "3", "321", "121" } : new[] { MainCompetitionType.ToString(), "30611", "3", "321", "121" };


        /// <summary>
        /// Session type ids for MainCompetitionType. The property switches below pick among these
        /// pairs by competition type.
        /// </summary>
        private const int SessionTypeFirstPart = 14;
        private const int SessionTypeSecondPart = 15;

        /// <summary>
        /// btnEvalutionCriteria_OnClick picks the first-part delegates only when a
        /// VotingSessionData carries VotingTypeFirstPart. Any other voting type value, including
        /// VotingTypeSecondPart, selects the second-part delegates.
        /// </summary>
        private const int VotingTypeFirstPart = 1;
        private const int VotingTypeSecondPart = 3;

        /// <summary>
        /// Fallback pair, returned for any competition type not named in the switches, such as 3 or
        /// 30611.
        /// </summary>
        private const int SessionTypeFirstPartRP = 20;
        private const int SessionTypeSecondPartRP = 21;
        private const int SessionTypeFirstPart317 = 43;
        private const int SessionTypeSecondPart317 = 31;
        private const int SessionTypeFirstPart121 = 46;
        private const int SessionTypeSecondPart121 = 47;

        /// <summary>
        /// The pair for type 321. UpdateVotingLotDataSecondPart also tests session types against
        /// these two values to decide whether RG3 lists are written back.
        /// </summary>
        private const int SessionTypeFirstPart321 = 39;
        private const int SessionTypeSecondPart321 = 40;


        /// <summary>
        /// Both windows are kept in fields because later callbacks read them. The cell-edit handler
        /// and the add-order handler use _wndCandidateCovers. GetCurrentVotingSecondPart reads
        /// CurrentLotNumber from _wndEvalutionCriterias.
        /// </summary>
        private Wnd_CandidateCovers _wndCandidateCovers;
        private Wnd_EvalutionCriterias _wndEvalutionCriterias;

        #endregion

        /// <summary>
        /// RunClientExtension sets both values. _competitionId goes to the voting and criteria
        /// controls; _regionDll goes to registry number generation and to the covers window.
        /// </summary>
        private int _competitionId;
        private string _regionDll;

        /// <summary>
        /// Stays null until the first evaluation button click. Every voting delegate and
        /// CheckVotingData dereferences it, so they depend on having been wired by that click.
        /// </summary>
        private VotingSessionData _votingSessionData;

        /// <summary>
        /// Maps the static competition type to the first session type. For example, type 321 gives
        /// 39, 121 gives 46, and 3 falls to the default, 20.
        /// </summary>
        public int FirstPartSessionType
        {
            get
            {
                switch (_competitionType)
                {
                    case MainCompetitionType:
                        return SessionTypeFirstPart;
                    case 317:
                        return SessionTypeFirstPart317;
                    case 121:
                        return SessionTypeFirstPart121;
                    case 321:
                        return SessionTypeFirstPart321;
                    default:
                        return SessionTypeFirstPartRP;
                }
            }
        }

        /// <summary>
        /// Same mapping for the second session. For example, type 317 gives 31 and
        /// MainCompetitionType gives 15.
        /// </summary>
        public int SecondPartSessionType
        {
            get
            {
                switch (_competitionType)
                {
                    case MainCompetitionType:
                        return SessionTypeSecondPart;
                    case 317:
                        return SessionTypeSecondPart317;
                    case 121:
                        return SessionTypeSecondPart121;
                    case 321:
                        return SessionTypeSecondPart321;
                    default:
                        return SessionTypeSecondPartRP;
                }
            }
        }

        /// <summary>
        /// Column key used in every DynamicDictionary row. It holds the member id in member rows
        /// and a text label in the summary row, and that label is what makes the Update methods
        /// skip the summary row.
        /// </summary>
        private static string UserIdFieldNameValue
        {
            get { return "UserId"; }
        }

        #region ServerExtension methods

        // интерфейсный метод, сейчас не используется
        public object GetResult(string methodName, params object[] values)
        {
            // Returns null for every method name and every set of values.
            return null;
        }

        // метод вызывается для того, чтобы определить, какое действие из расширения должно выполняться - в зависимости от типа заявки
        public bool CheckExtension(params object[] checkParams)
        {
            // первый параметр - ид типа заявки. Если он входит в массив отслеживаемых, для этих типов заявок вызываются действия
            _competitionType = Convert.ToInt32(checkParams[0]);
            // _competitionType is assigned before the membership test, so it keeps the last
            // checked type even when the method returns false. Example: checkParams[0] = 321
            // stores 321, and "321" is in the list, so the method returns true.
            return checkParams != null && checkParams.Length > 0 && _competitionTypes.Contains(checkParams[0].ToString());
        }

        // работа расширения перед основным действием
        public void RunServerExtension(string methodName, params object[] value)
        {

        }

        // основное действие расширения
        public void RunClientExtension(object[] value)
        {
            // Sets the DevExpress theme for the whole application before the window is built.
            ThemeManager.ApplicationThemeName = "DXStyle";
            // Reset first so that a run with bad input does not keep the previous id. The window
            // opens only when at least two values are passed and the first parses to a positive
            // integer.
            _competitionId = 0;
            // первый параметр - ид заявки, второй - имя файла с dll Регион (если он запрашивается при печати документов)
            if (value != null && value.Length > 1 && Int32.TryParse(value[0].ToString(), out _competitionId) && _competitionId > 0)
            {
                // Falls back to "Region.dll" when the second value is null or its text is empty.
                _regionDll = string.IsNullOrEmpty((value[1] ?? string.Empty).ToString()) ? "Region.dll" : value[1].ToString();

                // The delegates send grid edits, criteria button clicks and add-order clicks back
                // into this class, so these handlers work on this instance's fields.
                _wndCandidateCovers = new Wnd_CandidateCovers(_competitionId, _competitionType)
                {
                    IsOrderLotsVisible = true,
                    IsStageVisible = false,
                    OrderLotsViewOnCellValueChanged = new OrderLotsViewOnCellValueChanged(dgOrderLotsView_OnCellValueChanged),
                    EvalutionCriteriaOnClick = new EvalutionCriteriaOnClick(btnEvalutionCriteria_OnClick),
                    AddOrderOnItemClick = new AddOrderOnItemClick(biAddOrder_OnItemClick),
                    RegionDll = _regionDll,
                    TitleBegin = "Заявки на торги "
                };

                _wndCandidateCovers.dgMain.Columns["LotNumbersString"].Visible = false; // номера лотов на форме не показываем, нужны только для того, чтобы печать заявки работала так же, как и раньше
                // Takes a snapshot of the main grid's columns before any band is added, so the
                // fixed indexes used below (up to 15) keep pointing at the same columns. The grid
                // therefore needs at least 16 columns.
                var columns = new GridColumn[_wndCandidateCovers.dgMain.Columns.Count];
                _wndCandidateCovers.dgMain.Columns.CopyTo(columns, 0);
                // For type 321, the warning text and image are hidden, and two toolbar items carry
                // VotingSessionData tags. Both tags use VotingTypeSecondPart, so both sessions
                // open with the second-part delegates. The 321 band has no header template; the
                // other types get a header template whose Tag is a first-part VotingSessionData.
                if (_competitionType == 321)
                {
                    _wndCandidateCovers.tbWarningInfo.Visibility = _wndCandidateCovers.dxImage.Visibility = Visibility.Collapsed;
                    _wndCandidateCovers.biEvalFirst.IsVisible = _wndCandidateCovers.biEvalSecond.IsVisible = true;
                    _wndCandidateCovers.biEvalFirst.Tag = new VotingSessionData(FirstPartSessionType, VotingTypeSecondPart);
                    _wndCandidateCovers.biEvalSecond.Tag = new VotingSessionData(SecondPartSessionType, VotingTypeSecondPart);
                    // Bands are indexed in the order they are added, and the column placement
                    // below relies on Bands[0] and Bands[1] meaning this band and the empty-header
                    // band.
                    _wndCandidateCovers.dgMain.Bands.Add(new GridControlBand
                    {
                        HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Right,
                        MinWidth = 140
                    });
                }
                else
                    _wndCandidateCovers.dgMain.Bands.Add(new GridControlBand
                    {
                        Header = "Вскрытие конвертов",
                        HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Right,
                        HeaderTemplate = _wndCandidateCovers.Resources["evalutionCriteriaBandHeaderControl"] as System.Windows.DataTemplate,
                        Tag = new VotingSessionData(FirstPartSessionType, VotingTypeFirstPart),
                        MinWidth = 140
                    });

                // Minimum widths apply to the snapshot columns that are placed into the first band
                // next.
                columns[0].MinWidth = 68;
                columns[2].MinWidth = 75;
                columns[3].MinWidth = 118;

                _wndCandidateCovers.dgMain.Bands.Add(new GridControlBand
                {
                    Header = "", 
                    HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Stretch
                }); // band в который сливаются колонки

                // Columns 0, 2 and 3 go into Bands[0]; column 1 and the others not listed are left
                // out of both bands.
                _wndCandidateCovers.dgMain.Bands[0].Columns.Add(columns[0]);
                _wndCandidateCovers.dgMain.Bands[0].Columns.Add(columns[2]);
                _wndCandidateCovers.dgMain.Bands[0].Columns.Add(columns[3]);
                // Columns 4 and 5 join the first band only when IsZensaVia223 is set; otherwise
                // they stay outside both bands.
                if (SystemUUID.IsZensaVia223)
                {
                    _wndCandidateCovers.dgMain.Bands[0].Columns.Add(columns[4]);
                    _wndCandidateCovers.dgMain.Bands[0].Columns.Add(columns[5]);
                }
                // Columns 9, 11 and 15 go under the second, empty-header band.
                _wndCandidateCovers.dgMain.Bands[1].Columns.Add(columns[9]);
                _wndCandidateCovers.dgMain.Bands[1].Columns.Add(columns[11]);
                _wndCandidateCovers.dgMain.Bands[1].Columns.Add(columns[15]);

                // Detaches the window's own CellValueChanged handler from the main grid's table
                // view. When the view is not a TableView, the cast gives null and nothing is
                // detached.
                var tableView = _wndCandidateCovers.dgMain.View as TableView;
                if (tableView != null)
                    tableView.CellValueChanged -= _wndCandidateCovers.dgOrderLotsView_OnCellValueChanged;

                // The band for the lots grid. For type 321 it has no header and no Tag, so it
                // carries no evaluation entry point. For the other types its Tag opens the second
                // session with second-part voting.
                GridControlBand votingBand;
                if (_competitionType == 321)
                {
                    votingBand = new GridControlBand
                    {
                        HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Stretch,
                        MinWidth = 150
                    };
                    // The offer price column on the main grid is hidden only for type 321.
                    _wndCandidateCovers.dgMain.Columns["OfferPrice"].Visible = false;
                }
                else
                    votingBand = new GridControlBand
                    {
                        Header = "Рассмотрение и оценка",
                        HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Stretch,
                        HeaderTemplate = _wndCandidateCovers.Resources["evalutionCriteriaBandHeaderControl"] as System.Windows.DataTemplate,
                        Tag = new VotingSessionData(SecondPartSessionType, VotingTypeSecondPart),
                        MinWidth = 150
                    };

                // Copies the columns into a list first, so the loop runs over a fixed set while
                // columns are added to the band.
                foreach (GridColumn dgLotsColumn in _wndCandidateCovers.dgLots.Columns.Cast<GridColumn>().ToList())
                {
                    switch (dgLotsColumn.FieldName)
                    {
                        // PriceWithRuling shows only when SystemUUID.IsZensaVia223 is set, Price
                        // is renamed under the same flag, and RussianProductOrigin is always
                        // shown. Columns hidden at this point stay outside the voting band.
                        case "PriceWithRuling":
                            dgLotsColumn.Visible = SystemUUID.IsZensaVia223;
                            break;

                        case "Price":
                            if (SystemUUID.IsZensaVia223)
                                dgLotsColumn.Header = "Ценовое предложение";
                            break;

                        case "RussianProductOrigin":
                            dgLotsColumn.Visible = true;
                            break;
                    }
                    if (dgLotsColumn.Visible)
                    {
                        votingBand.Columns.Add(dgLotsColumn);
                    }
                }
                // The lots selector is collapsed for type 321 and visible for every other type.
                _wndCandidateCovers.dgLots.Bands.Add(votingBand);
                _wndCandidateCovers.cbLots.Visibility = _competitionType == 321 ? Visibility.Collapsed : Visibility.Visible;
                // Modal; RunClientExtension returns only after the covers window closes.
                _wndCandidateCovers.ShowDialog();
            }
        }

        #endregion

        #region OrderLotsView methods


        /// <summary>
        /// ReferenceEquals compares references, not values. Two separately boxed equal ints or
        /// bools count as different, so the switch can run even when the value did not change. The
        /// commit step at the end runs on every call, whether or not the value changed.
        /// </summary>
        public void dgOrderLotsView_OnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (!ReferenceEquals(e.OldValue, e.Value))
            {
                var fieldName = e.Column.FieldName;
                List<CandidateCover> foundCandidateCoversList;
                switch (fieldName)
                {
                    // обработка запрета удаления колонки вычисления номера реестра из контекстного меню
                    case "RegistryNumber":
                        // Rejects a registry number that another cover already has; a null new
                        // value is compared as an empty string. Example: if cover A changes "5" to
                        // "3" and cover B already holds "3", A is set back to "5" and a warning is
                        // shown.
                        CandidateCover currentCandidateCover = e.Row as CandidateCover;
                        if (currentCandidateCover != null && _wndCandidateCovers.OrdersData.FullCoversCollection.Any(cover => !ReferenceEquals(cover, currentCandidateCover)
                                                                                                                              && cover.RegistryNumber == (e.Value ?? string.Empty).ToString()))
                        {
                            currentCandidateCover.RegistryNumber = (e.OldValue ?? string.Empty).ToString();
                            DXMessageBox.Show("Заданный номер заявки уже существует.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                        break;
                    // Looks up the selected RG3 option by Id and copies its Comment into Resume2.
                    case "RG3Result2":
                        if (e.Row is CandidateCover)
                            (e.Row as CandidateCover).Resume2 = _wndCandidateCovers.OfferRG3ListData.Find(item => item.Id == Convert.ToInt32(e.Value)).Comment;
                        break;
                    // When a row's status becomes "ACCEPTED", its second RG3 result and resume are
                    // cleared.
                    case "AllowedStatus":
                        if (e.Row is CandidateCover && (e.Row as CandidateCover).AllowedStatus.Equals("ACCEPTED"))
                        {
                            (e.Row as CandidateCover).RG3Result2 = 0;
                            (e.Row as CandidateCover).Resume2 = string.Empty;
                        }
                        break;
                    // при изменении признака допуска или результата в рамках РГ3 - спрашиваем нужно ли изменить данные во всех колонках - для всей рабочей группы - по одинаковым заявкам (кандидатам, которые подают группу заявок) 
                    case "Allowed":
                        // Groups covers by CandidateId; covers without one are never matched. With
                        // 0 or 1 matches there is no prompt and the loop copies the value as is.
                        // Declining the prompt restores (bool)e.OldValue on the edited row only.
                        // Setting Allowed to true also resets RG3Result to 0 and Resume to null
                        // across the group.
                        if (e.Row is CandidateCover)
                        {
                            foundCandidateCoversList = _wndCandidateCovers.OrdersData.FindAllCovers(cover => cover.CandidateId == (e.Row as CandidateCover).CandidateId && cover.CandidateId.HasValue);
                            if (foundCandidateCoversList.Count <= 1 || DXMessageBox.Show("Внесенные изменения будут применены для всех заявок выбранной группы. Продолжить?", "Внимание",
                                                                      MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                                foreach (var candidateCover in foundCandidateCoversList)
                                {
                                    candidateCover.Allowed = (e.Row as CandidateCover).Allowed;
                                    if ((e.Row as CandidateCover).Allowed)
                                    {
                                        candidateCover.RG3Result = 0;
                                        candidateCover.Resume = null;
                                    }
                                }
                            else
                                (e.Row as CandidateCover).Allowed = (bool) e.OldValue;
                        }
                        break;
                    case "RG3Result":
                        // Same grouping as for "Allowed", but only RG3Result is copied. A declined
                        // prompt restores (int)e.OldValue on the edited row.
                        if (e.Row is CandidateCover)
                        {
                            foundCandidateCoversList = _wndCandidateCovers.OrdersData.FindAllCovers(cover => cover.CandidateId == (e.Row as CandidateCover).CandidateId && cover.CandidateId.HasValue);
                            if (foundCandidateCoversList.Count <= 1 || DXMessageBox.Show("Внесенные изменения будут применены для всех заявок выбранной группы. Продолжить?", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                                foreach (var candidateCover in foundCandidateCoversList) candidateCover.RG3Result = (e.Row as CandidateCover).RG3Result;
                            else (e.Row as CandidateCover).RG3Result = (int)e.OldValue;
                        }
                        break;
                }
            }
            // принудительное сохранение изменений в случае грида в котором редактирование данных происходит при помощи кнопок (первый, второй и оценка заявок).
            if (e.OriginalSource is TableView && (e.OriginalSource as TableView).IsEditing)
            {
                // Commits the pending edit, then moves focus to -1 and back to the same row
                // handle. This makes the view go through a real focus change for that row;
                // assigning the same handle directly would not change anything.
                var view = e.OriginalSource as TableView;
                view.CommitEditing(true, false);
                var rowHandle = view.FocusedRowHandle;
                view.FocusedRowHandle = -1;
                view.FocusedRowHandle = rowHandle;
            }
        }

        #endregion

        #region biAdd order methods

        /// <summary>
        /// Builds a new cover. Its date is set when _allowSetCoverDate is true, and its number is
        /// generated when the CoversAutoNumbering parameter is true. The cover is added only if the
        /// new-order dialog returns true. The previous number comes from the last cover in the full
        /// collection, or is empty when there are none.
        /// </summary>
        private void biAddOrder_OnItemClick(CandidateCoversData candidateCoversData, bool _allowSetCoverDate)
        {
            var newCandidateCover = CandidateCover.CreateNew();
            if (_allowSetCoverDate)
                newCandidateCover.RegistryDate = DateTime.Now;
            var lastRegistryNumber = string.Empty;
            if (candidateCoversData.FullCoversCollection.Count() > 0)
                lastRegistryNumber = candidateCoversData.FullCoversCollection.Last().RegistryNumber;
            // The generated number is built by InternalTools from the region dll, the
            // competition's reestr number and the last registry number.
            if ((bool)Parameters.Instance["CoversAutoNumbering"])
                newCandidateCover.RegistryNumber = InternalTools.CreateRegistryNumber(_regionDll, candidateCoversData.Competition.ReestrNumber, lastRegistryNumber);
            var wndNewOrder = new Wnd_NewOrder(newCandidateCover)
            {
                Title = "Новое предложение",
                StageChoiceText = "Выбор этапа",
                OrderNumberText = "Номер конверта заявки",
                CompetitionType = _competitionType
            };
            if (wndNewOrder.ShowDialog() == true)
            {
                candidateCoversData.Add(newCandidateCover);
                if (DXMessageBox.Show("Распечатать расписку по принятой заявке?", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    _wndCandidateCovers.PrintReceipt();
            }
        }

        #endregion

        #region evalution criteria methods

        /// <summary>
        /// Runs only when the sender is a Button whose Tag is a VotingSessionData. That object
        /// becomes _votingSessionData, which every voting delegate wired below reads when it is
        /// invoked. Example: a band Tag of (14, VotingTypeFirstPart) wires the first-part methods;
        /// a Tag with VotingTypeSecondPart wires the second-part methods.
        /// </summary>
        private void btnEvalutionCriteria_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.Button && (sender as System.Windows.Controls.Button).Tag is VotingSessionData)
            {
                _votingSessionData = (VotingSessionData)(sender as System.Windows.Controls.Button).Tag;
                // The cast on the second operand gives the conditional expression a delegate type,
                // since two bare method groups have no common type to infer.
                var votingResult = _votingSessionData.VotingTypeId == VotingTypeFirstPart ? VotingResultFirstPart : (GetVotingResultsDelegate)VotingResultSecondPart;
                var updateVotingLotData = _votingSessionData.VotingTypeId == VotingTypeFirstPart ? UpdateVotingLotDataFirstPart : (UpdateVotingLotDataDelegate)UpdateVotingLotDataSecondPart;
                var setDefaultValueForUserVoting = _votingSessionData.VotingTypeId == VotingTypeFirstPart ? SetDefaultValueForUserVotingFirstPart : (SetDefaultValueForUserVotingDelegate)SetDefaultValueForUserVotingSecondPart;
                var editCurrentVoting = _votingSessionData.VotingTypeId == VotingTypeFirstPart ? EditCurrentVotingFirstPart : (EditCurrentVotingDelegate)EditCurrentVotingSecondPart;
                var getCurrentVoting = _votingSessionData.VotingTypeId == VotingTypeFirstPart ? GetCurrentVotingFirstPart : (GetCurrentVotingDelegate)GetCurrentVotingSecondPart;
                var calculateCurrentVoting = _votingSessionData.VotingTypeId == VotingTypeFirstPart ? CalculateCurrentVotingFirstPart : (CalculateCurrentVotingDelegate)CalculateCurrentVotingSecondPart;

                // The window title is the button's DataContext text, or empty when that is null.
                _wndEvalutionCriterias = new Wnd_EvalutionCriterias
                {
                    Title = ((sender as System.Windows.Controls.Button).DataContext ?? string.Empty).ToString(),
                    ucVoting =

                    {
                        CompetitionID = _competitionId,
                        SessionDateTime = GetSessionDateTime(),
                        SessionId = _votingSessionData.SessionID,
                        VotingTypeId = _votingSessionData.VotingTypeId,
                        GetVotingResults = votingResult,
                        UpdateVotingLotData = updateVotingLotData,
                        SetDefaultValueForUserVoting = setDefaultValueForUserVoting,
                        EditCurrentVoting = editCurrentVoting,
                        CalculateCurrentVoting = calculateCurrentVoting,
                        GetCurrentVoting = getCurrentVoting
                    }
                };
                // Star width for the second part. For the first part, the default value set here
                // is replaced by width 0 just below.
                _wndEvalutionCriterias.ucVoting.VotingBlockWidth = _votingSessionData.VotingTypeId != VotingTypeFirstPart ? new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) : default(System.Windows.GridLength);
                // The click event's Source must be the CandidateCoversData, otherwise this cast
                // throws.
                _wndEvalutionCriterias.ucVoting.OrdersData = (CandidateCoversData)e.Source;
                _wndEvalutionCriterias.ucVoting.CheckVotingData = CheckVotingData;
                _wndEvalutionCriterias.ucEvalutionCriteria.CompetitionId = _competitionId;
                _wndEvalutionCriterias.ucEvalutionCriteria.CompetitionType = _competitionType;
                // The criteria control gets the same first-part or second-part choice as the
                // voting delegates.
                _wndEvalutionCriterias.ucEvalutionCriteria.EvalutionCriteriaMode = _votingSessionData.VotingTypeId == VotingTypeFirstPart ? EvalutionCriteriaMode.FirstPart : EvalutionCriteriaMode.SecondPart;
                _wndEvalutionCriterias.ucEvalutionCriteria.Stage = _votingSessionData.Stage;
                
                if (_votingSessionData.VotingTypeId == VotingTypeFirstPart)
                {
                    _wndEvalutionCriterias.ucVoting.VotingBlockWidth = new System.Windows.GridLength(0);
                }

                // Modal; the click handler returns only after the evaluation window closes.
                _wndEvalutionCriterias.ShowDialog();
            }
        }


        #region ForAllExtensions

        /// <summary>
        /// Only for MainCompetitionType, finds the latest RegistryDate among all covers. Null dates
        /// are taken only while nothing has been found yet. Example: dates [null, 10:00, 09:00]
        /// give 10:00. For other types, or when every date is null, the result is DateTime.Now.
        /// </summary>
        private DateTime GetSessionDateTime()
        {
            DateTime? sessionDateTime = null;
            if (_competitionType == MainCompetitionType)
                foreach (CandidateCover cover in _wndCandidateCovers.OrdersData.FullCoversCollection)
                {
                    if (sessionDateTime.HasValue)
                        if (cover.RegistryDate == null || cover.RegistryDate.Value.CompareTo(sessionDateTime.Value) <= 0
                            ) continue;
                    sessionDateTime = cover.RegistryDate;
                }
            return sessionDateTime ?? DateTime.Now;
        }

        /// <summary>
        /// Used only for the second-part voting type: returns true when the number of second-part
        /// votings differs from the number of allowed covers. Example: 3 votings and 2 allowed
        /// covers give true. For any other voting type it returns false.
        /// </summary>
        public bool CheckVotingData(ComissionSession comissionSession, CandidateCoversData ordersData)
        {
            if (_votingSessionData.VotingTypeId == VotingTypeSecondPart)
            {
                var votingsNames = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)).ToArray();
                var allowedCandidateCovers = ordersData.FindAllCovers(item => item.Allowed).ToArray();
                return votingsNames.Length != allowedCandidateCovers.Length;
            }
            return false;
        }

        #endregion

        #region FirstPart

        /// <summary>
        /// Builds one grid, stored under the first lot's number only. It has one row per present
        /// member who has a vote, and one bool? column per first-part voting: 1 becomes true, -1
        /// becomes false, anything else becomes null. A member with no entry gets the default pair,
        /// whose Value is 0, so null. A final summary row holds each voting's extension text. The
        /// result is empty when there is no commission info or no lots.
        /// </summary>
        private Dictionary<int, DynamicBindingList> VotingResultFirstPart(ComissionInfo comissionInfo, ComissionSession comissionSession, IEnumerable<ComissionMember> members)
        {
            var votingResult = new Dictionary<int, DynamicBindingList>();
            if (comissionInfo != null && comissionInfo.Competition.Lots.Count > 0)
            {
                var lotNumbers = comissionInfo.Competition.Lots.Select(lot => lot.Number).ToArray();
                var votingsNames = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)).ToArray();

                var votingData = new DynamicBindingList();
                // A fresh DynamicDictionary is created after each Add, so every row is a separate
                // object.
                var votingRow = new DynamicDictionary();
                foreach (var comissionMember in members.Where(member => member.Present && member.HasVote))
                {
                    votingRow.SetValue(UserIdFieldNameValue, comissionMember.Id);
                    foreach (var voting in votingsNames)
                    {
                        bool? votingResultValue = null;
                        var resultValue = voting.Results.FirstOrDefault(pair => pair.Key == comissionMember.Id);
                        if (resultValue.Value == 1) votingResultValue = true;
                        else if (resultValue.Value == -1) votingResultValue = false;
                        votingRow.SetValue(voting.Name, votingResultValue);
                    }
                    votingData.Add(votingRow);
                    votingRow = new DynamicDictionary();
                }

                votingRow.SetValue(UserIdFieldNameValue, "Допуск заявки");
                foreach (var voting in votingsNames)
                {
                    votingRow.SetValue(voting.Name, voting.Extension != null ? voting.Extension.Text : "Нет данных");
                }
                votingData.Add(votingRow);
                votingResult.Add(lotNumbers[0], votingData);
            }

            return votingResult;
        }

        /// <summary>
        /// Writes grid rows back into voting results: null becomes 0, true becomes 1, false becomes
        /// -1. Rows whose UserId does not parse as an integer, such as the summary row with its
        /// text label, are skipped. Every lot grid in the dictionary is applied to the same set of
        /// votings.
        /// </summary>
        private void UpdateVotingLotDataFirstPart(ComissionSession comissionSession, Dictionary<int, DynamicBindingList> lotsVotingData)
        {
            if (comissionSession != null && lotsVotingData != null)
            {
                var votingsNames = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId));
                foreach (var votingDataKey in lotsVotingData.Values)
                {
                    foreach (DynamicDictionary resultRow in votingDataKey)
                    {
                        int newUserId;
                        if (Int32.TryParse(resultRow.GetValue(UserIdFieldNameValue).ToString(), out newUserId))
                            foreach (var voting in votingsNames)
                            {
                                if (resultRow.GetValue(voting.Name) == null) 
                                    voting.Results[newUserId] = 0;
                                else 
                                    voting.Results[newUserId] = (bool) resultRow.GetValue(voting.Name) == true ? 1 : -1;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Gives the listed users a default of 1 when the voting's candidate extension is Allowed,
        /// otherwise -1. Votings without a CandidateAccessVotingExtension are left unchanged.
        /// </summary>
        private void SetDefaultValueForUserVotingFirstPart(ComissionSession comissionSession, int[] userIds)
        {
            foreach (var voting in comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)))
            {
                var extension = voting.Extension as CandidateAccessVotingExtension;
                if (extension != null)
                {
                    foreach (var userId in userIds)
                        voting.Results[userId] = extension.Allowed ? 1 : -1;
                }
            }
        }


        /// <summary>
        /// Returns whether the voting changed, so the caller knows to refresh. The result is true
        /// after applying the edit to the whole work group, otherwise it reports whether Allowed
        /// flipped. It is false on cancel, when no voting has that name, or when the extension is
        /// not a candidate extension.
        /// </summary>
        private bool EditCurrentVotingFirstPart(ComissionInfo comissionInfo, ComissionSession comissionSession, string fieldName)
        {
            var currVoting = GetCurrentVotingFirstPart(comissionSession, fieldName);
            if (currVoting != null && currVoting.Extension is CandidateAccessVotingExtension)
            {
                var ext = ((CandidateAccessVotingExtension)currVoting.Extension);
                var prevVal = ext.Allowed;
                var wndVotingLotEditor = new Wnd_VotingLotEditor(comissionInfo.CandidateReasons, currVoting);
                if (wndVotingLotEditor.ShowDialog() == true)
                {
                    if (wndVotingLotEditor.ForAllWorkGroup)
                    {
                        SetVotingExtensionForAllWorkGroup(ext, currVoting, comissionSession);
                        return true;
                    }
                    return prevVal != ext.Allowed;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies one decision to every present member who has a vote. A refusal or an RG3 decision
        /// is copied only when the RG3 comment is not blank. Example: Allowed false, RG3 2, comment
        /// "x" gives each member -1, [2] and "x". Example: Allowed true with a blank comment gives
        /// 1. A refusal with a blank comment changes nothing.
        /// </summary>
        private void SetVotingExtensionForAllWorkGroup(VotingExtensionBase ext, Voting currVoting, ComissionSession comissionSession)
        {
            if (ext is CandidateAccessVotingExtension)
            {
                var extension = ext as CandidateAccessVotingExtension;
                if (!extension.Allowed || extension.RG3 != 0)
                {
                    // если нельзя допустить или есть решение РГ3: если заявка не может быть допущена (подана группе от кандидата на торгах, но кандидат не допущен) - в рамках этого кандидата
                    // все остальные заявки (на, возможно, другие лоты) не будут допущены по этому признаку. Если решение РГ3 — у всех заявок в рамках кандидата будет назначено решение РГ3  
                    if (!string.IsNullOrWhiteSpace(extension.RG3Comment))
                    {
                        foreach (var id in comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray())
                        {
                            currVoting.Results[id] = -1; // member does not allow candidate
                            currVoting.RG3Results[id] = new List<int> { extension.RG3 };
                            currVoting.ResultComments[id] = extension.RG3Comment;
                        }
                        return;
                    }
                }
                if (extension.Allowed)
                    foreach (var id in comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray())
                    {
                        currVoting.Results[id] = 1; // member allows candidate
                        currVoting.RG3Results[id] = new List<int>();
                        currVoting.ResultComments[id] = string.Empty;
                    }
            }
            else if (ext is OfferVotingExtension)
            {
             // аналогично. Но со статусом подачи заявки
                var extension = ext as OfferVotingExtension;
                // Same rules as the candidate branch, with Status "ACCEPTED" taking the place of
                // Allowed.
                if (extension.RG3 != 0 || extension.Status != "ACCEPTED")
                {
                    // если нельзя допустить или есть решение РГ3: если заявка не может быть допущена (подана группе от кандидата на торгах, но кандидат не допущен) - в рамках этого кандидата
                    // все остальные заявки (на, возможно, другие лоты) не будут допущены по этому признаку. Если решение РГ3 — у всех заявок в рамках кандидата будет назначено решение РГ3 
                    if (!string.IsNullOrWhiteSpace(extension.RG3Comment))
                    {
                        foreach (var id in comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray())
                        {
                            currVoting.Results[id] = -1; // member does not allow candidate
                            currVoting.RG3Results[id] = new List<int> { extension.RG3 };
                            currVoting.ResultComments[id] = extension.RG3Comment;
                        }
                        return;
                    }
                }
                if (extension.Status == "ACCEPTED")
                    foreach (var id in comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray())
                    {
                        currVoting.Results[id] = 1; // member allows candidate
                        currVoting.RG3Results[id] = new List<int>();
                        currVoting.ResultComments[id] = string.Empty;
                    }
            }
        }

        /// <summary>
        /// Recalculates the candidate extension from all member result values, then reports whether
        /// Allowed changed because of it.
        /// </summary>
        private bool CalculateCurrentVotingFirstPart(ComissionSession comissionSession, string lotName)
        {
            var currVoting = GetCurrentVotingFirstPart(comissionSession, lotName);
            if (currVoting != null && currVoting.Extension is CandidateAccessVotingExtension)
            {
                CandidateAccessVotingExtension extension = currVoting.Extension as CandidateAccessVotingExtension;
                var prevVal = extension.Allowed;
                currVoting.Extension.Calculate(currVoting.Results.Select(result => result.Value).ToArray());
                return prevVal != extension.Allowed;
            }
            return false;
        }

        /// <summary>
        /// Matches by exact voting name and returns null when no voting has that name.
        /// </summary>
        private Voting GetCurrentVotingFirstPart(ComissionSession comissionSession, string lotName)
        {
            return comissionSession.Votings.FirstOrDefault(voting => voting.Name == lotName);
        }

        #endregion

        #region SecondPart

        /// <summary>
        /// Builds one grid per lot, keyed by lot number, so lot numbers must be distinct for
        /// Dictionary.Add. A voting belongs to a lot when its name without "№" equals the lot
        /// number, so "№5" belongs to lot 5. Each voting's column is named after the allow voting
        /// (parameter 2) with the same Parameters[2] value, and it gets Comment and, for type 321,
        /// RG3Results companion columns.
        /// </summary>
        private Dictionary<int, DynamicBindingList> VotingResultSecondPart(ComissionInfo comissionInfo, ComissionSession comissionSession, IEnumerable<ComissionMember> members)
        {
            var votingResult = new Dictionary<int, DynamicBindingList>();
            if (comissionInfo != null && comissionInfo.Competition.Lots.Count > 0)
            {
                var lotNumbers = comissionInfo.Competition.Lots.Select(lot => lot.Number).ToArray();
                var allowVotings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(2)).ToArray();
                var votingsNames = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)).ToArray();

                var votingData = new DynamicBindingList();
                int lotNumber;
                foreach (var lotNumbersForeach in lotNumbers)
                {
                    var votingRow = new DynamicDictionary();
                    Voting[] currLotVotings;
                    lotNumber = lotNumbersForeach;
                    currLotVotings =  votingsNames.Where(item => item.Name.Replace("№", string.Empty) == lotNumber.ToString()).ToArray();
                    foreach (var comissionMember in members.Where(member => member.Present && member.HasVote))
                    {
                        votingRow.SetValue(UserIdFieldNameValue, comissionMember.Id);
                        foreach (var voting in currLotVotings)
                        {
                            bool? votingResultValue = null;
                            // The column name comes from the allow voting that shares this
                            // voting's Parameters[2] value. Each voting needs such a match,
                            // because .Name is read from the FirstOrDefault result.
                            var lotName =
                                allowVotings.FirstOrDefault(
                                    votingsName => votingsName.Parameters[2].Value == voting.Parameters[2].Value).Name;
                            var resultValue = voting.Results.FirstOrDefault(pair => pair.Key == comissionMember.Id);
                            var resultCommentValue = voting.ResultComments.FirstOrDefault(pair => pair.Key == comissionMember.Id);
                            if (resultValue.Value == 1) votingResultValue = true;
                            else if (resultValue.Value == -1) votingResultValue = false;
                            votingRow.SetValue(lotName, votingResultValue);
                            votingRow.SetValue(lotName + "Comment", resultCommentValue.Value);
                            // RG3 lists are read into rows only when the competition type is 321.
                            if (comissionInfo.Competition.Type == 321)
                            {
                                var resultRG3Values = voting.RG3Results.FirstOrDefault(pair => pair.Key == comissionMember.Id);
                                votingRow.SetValue(lotName + "RG3Results", resultRG3Values.Value);
                            }
                        }
                        votingData.Add(votingRow);
                        votingRow = new DynamicDictionary();
                    }

                    votingRow.SetValue(UserIdFieldNameValue, "Допуск заявки");
                    foreach (var voting in currLotVotings)
                    {
                        var lotName = allowVotings.FirstOrDefault(votingsName => votingsName.Parameters[2].Value == voting.Parameters[2].Value).Name;
                        votingRow.SetValue(lotName, voting.Extension.Text);
                        // In the summary row, the comment and RG3 cells hold the text "lock"
                        // instead of data.
                        votingRow.SetValue(lotName + "Comment", "lock");
                        votingRow.SetValue(lotName + "RG3Results", "lock");
                    }
                    votingData.Add(votingRow);
                    // The existing list is stored under this lot, and a new list is started for
                    // the next lot.
                    votingResult.Add(lotNumber, votingData); // для каждого лота свой голосовочный рейтинг
                    votingData = new DynamicBindingList();
                }
            }
            return votingResult;
        }

        /// <summary>
        /// Reverse of VotingResultSecondPart. For each lot key, rows with a numeric UserId are
        /// written into the votings whose name without "№" equals that key. The column name is
        /// resolved through the allow voting in the same way as when the grid was built.
        /// </summary>
        private void UpdateVotingLotDataSecondPart(ComissionSession comissionSession, Dictionary<int, DynamicBindingList> lotsVotingData)
        {
            var allowVotings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(2));
            var votingsNames = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId));

            foreach (var votingDataKey in lotsVotingData.Keys)
            {
                foreach (DynamicDictionary resultRow in lotsVotingData[votingDataKey])
                {
                    int newUserId;
                    if (Int32.TryParse(resultRow.GetValue(UserIdFieldNameValue).ToString(), out newUserId))
                        foreach (var voting in votingsNames.Where(voting => voting.Name.Replace("№", string.Empty) == votingDataKey.ToString()))
                        {
                            var lotName = allowVotings.FirstOrDefault(votingsName => votingsName.Parameters[2].Value == voting.Parameters[2].Value).Name;
                            if (resultRow.GetValue(lotName) == null) voting.Results[newUserId] = 0;
                            else voting.Results[newUserId] = (bool)resultRow.GetValue(lotName) == true ? 1 : -1;
                            // A null comment is stored as an empty string.
                            voting.ResultComments[newUserId] = (resultRow.GetValue(lotName + "Comment") ?? string.Empty).ToString();
                            // RG3 lists are written only for the two type-321 session ids. A
                            // List<int> is stored as is; a List<object> is converted item by item,
                            // so ["1", 2] becomes [1, 2]; anything else becomes an empty list.
                            if ((comissionSession.SessionType == SessionTypeSecondPart321) || comissionSession.SessionType == SessionTypeFirstPart321)
                            {
                                if (resultRow.GetValue(lotName + "RG3Results") is List<int>)
                                {
                                    voting.RG3Results[newUserId] = (List<int>)resultRow.GetValue(lotName + "RG3Results");
                                }
                                else if ((resultRow.GetValue(lotName + "RG3Results") != null) &&
                                         (resultRow.GetValue(lotName + "RG3Results") is List<object>))
                                {
                                    voting.RG3Results[newUserId] =
                                        ((List<object>)resultRow.GetValue(lotName + "RG3Results"))
                                            .Select(Convert.ToInt32)
                                            .ToList();
                                }
                                else voting.RG3Results[newUserId] = new List<int>();
                            }
                        }
                }
            }
        }

        /// <summary>
        /// Gives the listed users a default of 1 when the offer Status is "ACCEPTED", otherwise -1.
        /// Only votings with an OfferVotingExtension are touched.
        /// </summary>
        private void SetDefaultValueForUserVotingSecondPart(ComissionSession comissionSession, int[] userIds)
        {
            foreach (var voting in comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)))
            {
                var extension = voting.Extension as OfferVotingExtension;
                if (extension != null)
                {
                    foreach (var userId in userIds)
                        voting.Results[userId] = (extension.Status == "ACCEPTED" ? 1 : -1);
                }
            }
        }


        /// <summary>
        /// Same flow as the first-part edit, but it uses the offer reasons and passes false to the
        /// editor. The change is detected on Status instead of Allowed.
        /// </summary>
        private bool EditCurrentVotingSecondPart(ComissionInfo comissionInfo, ComissionSession comissionSession, string fieldName)
        {
            var currentVoting = GetCurrentVotingSecondPart(comissionSession, fieldName);
            if (currentVoting != null && currentVoting.Extension is OfferVotingExtension)
            {
                var extension = ((OfferVotingExtension)currentVoting.Extension);
                var prevVal = extension.Status;
                var comissionReasons = comissionInfo.OffersReasons;
                var wndVotingLotEditor = new Wnd_VotingLotEditor(comissionReasons, currentVoting, false);
                if (wndVotingLotEditor.ShowDialog() == true)
                {
                    if (wndVotingLotEditor.ForAllWorkGroup)
                    {
                        SetVotingExtensionForAllWorkGroup(extension, currentVoting, comissionSession);
                        return true;
                    }
                    return prevVal != extension.Status;
                }
            }
            return false;
        }

        /// <summary>
        /// Recalculates the offer extension from the member results and reports whether Status
        /// changed.
        /// </summary>
        private bool CalculateCurrentVotingSecondPart(ComissionSession comissionSession, string lotName)
        {
            var currentVoting = GetCurrentVotingSecondPart(comissionSession, lotName);
            if (currentVoting != null && currentVoting.Extension is OfferVotingExtension)
            {
                var extension = (currentVoting.Extension as OfferVotingExtension);
                var prevVal = extension.Status;
                currentVoting.Extension.Calculate(currentVoting.Results.Select(result => result.Value).ToArray());
                return prevVal != extension.Status;
            }
            return false;
        }

        /// <summary>
        /// fieldName is the name of an allow voting (parameter 2). The method returns the voting of
        /// the current type for the evaluation window's current lot that shares that allow voting's
        /// Parameters[2] value, or null. Example: CurrentLotNumber 5 looks among votings named
        /// "№5". object.Equals compares boxed values by value.
        /// </summary>
        private Voting GetCurrentVotingSecondPart(ComissionSession comissionSession, string lotName)
        {
            var allowVotingCurrent = comissionSession.Votings.FirstOrDefault(voting => voting.Parameters.Contains(2) && voting.Name == lotName);
            var allowVotings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)).ToArray();
            if (allowVotingCurrent != null)
            {
                return
                    allowVotings.Where(
                        item => item.Name.Replace("№", string.Empty) == _wndEvalutionCriterias.ucVoting.CurrentLotNumber.ToString())
                        .FirstOrDefault(
                            voting =>
                            Equals(voting.Parameters[2].Value, allowVotingCurrent.Parameters[2].Value));
            }
            return null;
        }

        #endregion

        #endregion
    }

}
