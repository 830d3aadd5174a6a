/*
 * Plugs a client extension into the host for competition type codes 302 and 318. CheckExtension
 * stores the type code in the static _competitionType. RunClientExtension then opens the bids
 * window and regroups its grid columns into three bands, one per application part, each band's Tag
 * holding that part's session data. A header button click reaches btnEvalutionCriteria_OnClick,
 * which stores the clicked part in _votingSessionData and wires the matching per-part delegates
 * into the criteria and voting window. Those delegates and CheckVotingData read
 * _votingSessionData, so they depend on that click having happened, and the session-type
 * properties depend on CheckExtension having run before RunClientExtension.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.WPF.ParticipantsApplications.Services;
using System.Collections;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System.Windows.Documents;
using Velvotra;
using CompetiotionOrdersLibrary;
using Velvotra.Messages.Covers;
using Velvotra.Messages.Votings;
using CompetiotionOrdersLibrary.Tools;
using CompetiotionOrdersLibrary.UserControls;

namespace CompetitionLimitedParticipationWelteTroExtension
{
    // ReSharper disable once ClassNeverInstantiated.Global
    [Export(typeof(IExtension))]
    public class ExtensionManager : IExtension
    {
        #region ===============| Fields |=================================

        /// <summary>
        /// Деление типа конкурса: ограниченный/закрытый.
        /// </summary>
        private static int _competitionType;

        /// <summary>
        /// Код типа conкурса: конкурс, участие в котором подлежит ограничению.
        /// </summary>
        private const int MainCompetitionType = 302;

        /// <summary>
        /// Код типа заседания 1ой части: ограниченный конкурс.
        /// </summary>
        private const int SessionTypeFirstPart302 = 18;

        /// <summary>
        /// Код типа заседания 2ой части: ограниченный конкурс.
        /// </summary>
        private const int SessionTypeSecondPart302 = 17;

        /// <summary>
        /// Код типа заседания 3ей части: ограниченный конкурс.
        /// </summary>
        private const int SessionTypeThirdPart302 = 19;


        /// <summary>
        /// Код типа процедуры голосования 1й части заявки: ограниченный конкурс.
        /// </summary>
        private const int VotingTypeFirstPart = 1;

        /// <summary>
        /// Код типа процедуры голосования 2й части заявки: ограниченный конкурс.
        /// </summary>
        private const int VotingTypeSecondPart = 5;

        /// <summary>
        /// Код типа процедуры голосования 3й части заявки: ограниченный конкурс.
        /// </summary>
        private const int VotingTypeThirdPart = 3;

        /// <summary>
        /// Код типа заседания 1ой части: закрытый конкурс.
        /// </summary>
        private const int SessionTypeFirstPart318 = 34;

        /// <summary>
        /// Код типа заседания 2ой части: закрытый конкурс.
        /// </summary>
        private const int SessionTypeSecondPart318 = 33;

        /// <summary>
        /// Код типа заседания 3ей части: закрытый конкурс.
        /// </summary>
        private const int SessionTypeThirdPart318 = 35;

        /// <summary>
        /// Окно с предложениями заявок.
        /// </summary>
        private Wnd_CandidateCovers _wndCandidateCovers;

        /// <summary>
        /// Идентификатор конкурса.
        /// </summary>
        private int _competitionId;

        /// <summary>
        /// Путь до текущей DLL Dll.
        /// </summary>
        private string _regionDll;

        /// <summary>
        /// Текущие данные о голосовании.
        /// </summary>
        private VotingSessionData _votingSessionData;

        /// <summary>
        /// Поддерживаемые коды типов конкурса.
        /// </summary>
        private readonly string[] _competitionTypes = new string[] { MainCompetitionType.ToString(), "318" };

        #endregion

        #region Props

        /// <summary>
        /// Код типа заседания 1ой части.
        /// </summary>
        public int SessionTypeFirstPart
        {
            get 
            {
                // Maps the stored competition type to the first-part session code: 302 gives 18,
                // 318 gives 34, and any other value, including the initial 0, falls back to 18.
                switch (_competitionType)
                {
                    case MainCompetitionType:
                        return SessionTypeFirstPart302;
                    case 318:
                        return SessionTypeFirstPart318;
                    default:
                        return SessionTypeFirstPart302;
                }
            }
        }

        /// <summary>
        /// Код типа заседания 2ой части.
        /// </summary>
        public int SessionTypeSecondPart
        {
            get 
            {
                // Same mapping for the second part: 302 gives 17, 318 gives 33, anything else 17.
                switch (_competitionType)
                {
                    case MainCompetitionType:
                        return SessionTypeSecondPart302;
                    case 318:
                        return SessionTypeSecondPart318;
                    default:
                        return SessionTypeSecondPart302;
                }
            }
        }

        /// <summary>
        /// Код типа заседания 3ей части
        /// </summary>
        public int SessionTypeThirdPart
        {
            get
            {
                // Same mapping for the third part: 302 gives 19, 318 gives 35, anything else 19.
                switch (_competitionType)
                {
                    case MainCompetitionType:
                        return SessionTypeThirdPart302;
                    case 318:
                        return SessionTypeThirdPart318;
                    default:
                        return SessionTypeThirdPart302;
                }
            }
        }

        /// <summary>
        /// Имя поля DataTable с идентификаторами пользователей(недоступно в списке стилей ячейки и выводиться заголовок ониметь не будет).
        /// </summary>
        private static string UserIdFieldNameValue
        {
            // Serves as the dictionary key for the member-id column in every voting table built
            // below. The summary row reuses the same key to hold a text label, and that is what
            // lets the update methods skip it when int.TryParse fails.
            get { return "UserId"; }
        }

        #endregion

        #region Implementation of IExtension

        #region Methods

        /// <summary>
        /// Returns null for every method name and argument list.
        /// </summary>
        public object GetResult(string methodName, params object[] values)
        {
            return null;
        }

        /// <summary>
        /// Проверяет возможность использования внешнего решения
        /// </summary>
        /// <param name="checkParams">Набор проверяемых параметров</param>
        /// <returns>Признак возможности использования внешнего решения</returns>
        /// <remarks>0 - Код типа conкурса, участие в котором подлежит отбору: отбор участников(С3 = 302)</remarks>
        public bool CheckExtension(params object[] checkParams)
        {
            // A null or empty argument list answers false and leaves the previously stored
            // competition type as it was.
            if (checkParams == null || checkParams.Length == 0)
                return false;
            // The type is stored before the support check, so even an unsupported code replaces
            // the static _competitionType, which all instances share. Convert.ToInt32 throws when
            // the first argument cannot be converted to an integer.
            _competitionType = Convert.ToInt32(checkParams[0]);
            // Support is decided on the string form of the argument. The integer 318 and the
            // string "318" both match, while a string such as "0318" converts to 318 above yet
            // answers false here.
            return _competitionTypes.Contains(checkParams[0].ToString());
        }

        /// <summary>
        /// Выполняет метод внешнего решения.
        /// </summary>
        /// <param name="methodName">Имя внешнего метода.</param>
        /// <param name="value">Набор параметров внешнего метода.</param>
        public void RunServerExtension(string methodName, params object[] value)
        {
        }

        /// <summary>
        /// Открывает окно заявок конкурса с обработчиками этого расширения (вызывается из реестра торгов).
        /// Заголовки полос частей заявки - кнопки заседаний этих частей (Tag полосы - VotingSessionData).
        /// </summary>
        /// <param name="value">0 - Ид конкурса, 1 - имя файла dll Регион (пусто - Region.dll), 2 - тип конкурса, 3 - Ид площадки</param>
        public void RunClientExtension(params object[] value)
        {
            // Sets the DevExpress theme for the whole application before the window is created, so
            // windows created afterwards use it.
            ThemeManager.ApplicationThemeName = "DXStyle";
            // If the argument check below stops before the parse is reached, the id stays 0
            // instead of keeping a value from a previous call.
            _competitionId = 0;
            // Nothing opens unless there are at least two arguments and the first parses to a
            // positive integer. The competition type used below is the one stored by
            // CheckExtension, not an argument of this call.
            if (value != null && value.Length > 1 && int.TryParse(value[0].ToString(), out _competitionId) && _competitionId > 0)
            {
                // A null or empty second argument selects Region.dll. The name is handed to the
                // window and kept in _regionDll for numbering new covers in
                // biAddOrder_OnItemClick.
                _regionDll = string.IsNullOrEmpty((value[1] ?? string.Empty).ToString()) ? "Region.dll" : value[1].ToString();
                // The window receives this class's handlers for cell edits, the criteria header
                // buttons and the add-order item, so those user actions run the methods further
                // down in this class.
                _wndCandidateCovers = new Wnd_CandidateCovers(_competitionId, _competitionType)
                {
                    OrderLotsViewOnCellValueChanged = dgOrderLotsView_OnCellValueChanged,
                    EvalutionCriteriaOnClick = btnEvalutionCriteria_OnClick,
                    AddOrderOnItemClick = biAddOrder_OnItemClick,
                    RegionDll = _regionDll
                };
                // Elements 0, 1 and 2 belong to the first, second and third parts. For type 318
                // they carry session types 34, 33 and 35, paired with voting types 1, 5 and 3.
                var partsSessionData = PartsSessionData.Create(SessionTypeFirstPart, SessionTypeSecondPart, SessionTypeThirdPart);
                // The as-cast yields null if the resource is missing or is not a DataTemplate. The
                // same template instance is shared by all three bands.
                var headerTemplate = _wndCandidateCovers.Resources["evalutionCriteriaBandHeaderControl"] as DataTemplate;

                // колонки копируются до полос: колонка, добавленная в полосу, уходит из коллекции таблицы
                var columns = new GridColumn[_wndCandidateCovers.dgMain.Columns.Count];
                // The snapshot keeps the original indexes, so the indexes used below refer to the
                // grid's column order before any band takes a column.
                _wndCandidateCovers.dgMain.Columns.CopyTo(columns, 0);
                // The Tag carries the first-part session data. btnEvalutionCriteria_OnClick acts
                // only on a Button whose Tag is a VotingSessionData.
                _wndCandidateCovers.dgMain.Bands.Add(new GridControlBand
                {
                    Header = "Вскрытие конвертов",
                    HorizontalHeaderContentAlignment = HorizontalAlignment.Right,
                    HeaderTemplate = headerTemplate,
                    Tag = partsSessionData[0],
                    MinWidth = 140
                });
                // Second band of the dgMain grid, tagged with the second-part session data.
                _wndCandidateCovers.dgMain.Bands.Add(new GridControlBand
                {
                    Header = "Предквалификационный отбор",
                    HorizontalHeaderContentAlignment = HorizontalAlignment.Stretch,
                    HeaderTemplate = headerTemplate,
                    Tag = partsSessionData[1],
                    MinWidth = 140
                });
                // Columns 0, 2 and 3 go to the first band and 6, 7 and 8 to the second. The
                // remaining snapshot columns are not put into a band here. The grid needs at least
                // nine columns, or indexing the array throws.
                _wndCandidateCovers.dgMain.Bands[0].Columns.Add(columns[0]);
                _wndCandidateCovers.dgMain.Bands[0].Columns.Add(columns[2]);
                _wndCandidateCovers.dgMain.Bands[0].Columns.Add(columns[3]);
                _wndCandidateCovers.dgMain.Bands[1].Columns.Add(columns[6]);
                _wndCandidateCovers.dgMain.Bands[1].Columns.Add(columns[7]);
                _wndCandidateCovers.dgMain.Bands[1].Columns.Add(columns[8]);

                // правку строки фиксирует обработчик расширения (dgOrderLotsView_OnCellValueChanged)
                var tableView = _wndCandidateCovers.dgMain.View as TableView;
                // The window's own cell handler is detached only when the view is a TableView;
                // with any other view type that handler stays attached.
                if (tableView != null)
                    tableView.CellValueChanged -= _wndCandidateCovers.dgOrderLotsView_OnCellValueChanged;

                // The third band is built on the lots grid dgLots rather than dgMain, and its Tag
                // carries the third-part session data.
                var votingBand = new GridControlBand
                {
                    Header = "Рассмотрение и оценка",
                    HorizontalHeaderContentAlignment = HorizontalAlignment.Stretch,
                    HeaderTemplate = headerTemplate,
                    Tag = partsSessionData[2],
                    MinWidth = 150
                };
                // Iterating a ToList copy keeps the loop valid while adding a column to the band
                // changes the grid's own column collection. Hidden columns stay outside the band.
                foreach (GridColumn column in _wndCandidateCovers.dgLots.Columns.Cast<GridColumn>().ToList())
                {
                    if (column.Visible)
                        votingBand.Columns.Add(column);
                }
                _wndCandidateCovers.dgLots.Bands.Add(votingBand);
                // Makes the lots combo box visible for this window.
                _wndCandidateCovers.cbLots.Visibility = Visibility.Visible;
                // Modal call: it returns only after the window closes, and every handler wired
                // above runs during that time.
                _wndCandidateCovers.ShowDialog();
            }
        }

        /// <summary>
        /// Заседания частей заявки по полосам окна заявок (без окон, чтобы правило проверялось отдельно):
        /// 1я часть - вскрытие конвертов, 2я - предквалификационный отбор, 3я - рассмотрение и оценка.
        /// </summary>
        internal static class PartsSessionData
        {
            /// <summary>
            /// Builds the three part descriptors in band order, pairing each session type with a
            /// fixed voting type: first part with 1, second with 5, third with 3. For type 302 the
            /// pairs are (18, 1), (17, 5) and (19, 3). The voting type is what
            /// btnEvalutionCriteria_OnClick and the per-part methods later branch on.
            /// </summary>
            internal static VotingSessionData[] Create(int sessionTypeFirstPart, int sessionTypeSecondPart, int sessionTypeThirdPart)
            {
                return new[]
                {
                    new VotingSessionData(sessionTypeFirstPart, VotingTypeFirstPart),
                    new VotingSessionData(sessionTypeSecondPart, VotingTypeSecondPart),
                    new VotingSessionData(sessionTypeThirdPart, VotingTypeThirdPart)
                };
            }
        }
        
        #endregion

        /// <summary>
        /// Изменение статистуса заявки с подтверждением тех же операций для всех однотипных заявок.
        /// Проверка на совпадение номера заявки с существующими.
        /// </summary>
        public void dgOrderLotsView_OnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Old and new values arrive as object, so this is a reference comparison. For boxed
            // bool or int values, two boxes holding the same value are still different objects, so
            // such edits enter the switch.
            if (!ReferenceEquals(e.OldValue, e.Value))
            {
                string fieldName = e.Column.FieldName;
                switch (fieldName)
                {
                    // Copies into Resume2 the Comment of the OfferRG3ListData entry whose Id
                    // equals the newly chosen value.
                    case "RG3Result2":
                        if (e.Row is CandidateCover)
                        {
                            (e.Row as CandidateCover).Resume2 =
                                _wndCandidateCovers.OfferRG3ListData.Find(item => item.Id == Convert.ToInt32(e.Value)).Comment;
                        }
                        break;
                    // Switching the status to ACCEPTED clears the row's RG3Result2 and Resume2.
                    case "AllowedStatus":
                        if (e.Row is CandidateCover && (e.Row as CandidateCover).AllowedStatus.Equals("ACCEPTED"))
                        {
                            (e.Row as CandidateCover).RG3Result2 = 0;
                            (e.Row as CandidateCover).Resume2 = string.Empty;
                        }
                        break;
                    // Covers sharing the edited row's CandidateId form one group. A row without a
                    // CandidateId matches no cover, so the group is empty and nothing beyond the
                    // edited cell changes.
                    case "Allowed":
                        if (e.Row is CandidateCover)
                        {
                            var covs = _wndCandidateCovers.OrdersData.FindAllCovers(
                                cover => cover.CandidateId == (e.Row as CandidateCover).CandidateId && cover.CandidateId.HasValue);
                            // With at most one cover in the group, the change is applied without
                            // asking. Otherwise the user must confirm, and declining restores the
                            // old Allowed value on the edited row only.
                            if (covs.Count <= 1 ||
                                DXMessageBox.Show("Внесенные изменения будут применены для всех заявок выбранной группы. Продолжить?", "Внимание",
                                                  MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                            {
                                foreach (CandidateCover cov in covs)
                                {
                                    // Copies Allowed to every cover in the group. When the new
                                    // value is true, each cover's RG3Result is reset to 0 and its
                                    // Resume to null, so a readmitted bid carries no rejection
                                    // reason.
                                    cov.Allowed = (e.Row as CandidateCover).Allowed;
                                    if ((e.Row as CandidateCover).Allowed)
                                    {
                                        cov.RG3Result = 0;
                                        cov.Resume = null;
                                    }
                                }
                            }
                            else
                                (e.Row as CandidateCover).Allowed = (bool)e.OldValue;
                        }
                        break;
                    case "RG3Result":
                        if (e.Row is CandidateCover)
                        {
                            // Same grouping by CandidateId as for Allowed; declining the prompt
                            // restores the old RG3Result on the edited row only.
                            var covs = _wndCandidateCovers.OrdersData.FindAllCovers(
                                cover => cover.CandidateId == (e.Row as CandidateCover).CandidateId && cover.CandidateId.HasValue);
                            if (covs.Count <= 1 ||
                                DXMessageBox.Show("Внесенные изменения будут применены для всех заявок выбранной группы. Продолжить?", "Внимание",
                                                  MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                            {
                                foreach (CandidateCover cov in covs)
                                {
                                    // Each cover takes the edited RG3Result, and as its Resume the
                                    // Comment of the OrdersRG3ListData entry with that Id.
                                    cov.RG3Result = (e.Row as CandidateCover).RG3Result;
                                    cov.Resume =
                                        _wndCandidateCovers.OrdersRG3ListData.Find(item => item.Id == cov.RG3Result)
                                                           .Comment;
                                }
                            }
                            else
                                (e.Row as CandidateCover).RG3Result = (int)e.OldValue;
                        }
                        break;
                    case "RegistryNumber":

                        // Rows that are not CandidateCover give null here and skip the duplicate
                        // check.
                        CandidateCover currentCandidateCover = e.Row as CandidateCover;

                        if (currentCandidateCover != null)
                        {
                            // A number counts as taken when any other cover object, compared by
                            // reference, already has it. A null new value is compared as an empty
                            // string, so two empty numbers also clash. On a clash the old number
                            // is restored before the warning is shown.
                            if (_wndCandidateCovers.OrdersData.FullCoversCollection.Any(
                                    cover => cover != currentCandidateCover &&
                                             cover.RegistryNumber == (e.Value ?? string.Empty).ToString()))
                            {
                                currentCandidateCover.RegistryNumber = (e.OldValue ?? string.Empty).ToString();
                                DXMessageBox.Show("Заданный номер заявки уже существует.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            // Runs after every cell change, including fields the switch ignores. A pending edit is
            // committed, then the focused row handle is set to -1 and back, so the view leaves and
            // re-enters the same row.
            if ((e.OriginalSource is TableView) && (e.OriginalSource as TableView).IsEditing)
            {
                (e.OriginalSource as TableView).CommitEditing(true, false);
                int rowhandle = (e.OriginalSource as TableView).FocusedRowHandle;
                (e.OriginalSource as TableView).FocusedRowHandle = -1;
                (e.OriginalSource as TableView).FocusedRowHandle = rowhandle;
            }
        }

        /// <summary>
        /// Действие элемента "Добавить заявку".
        /// </summary>
        private void biAddOrder_OnItemClick(CandidateCoversData candidateCoversData, bool _allowSetCoverDate)
        {
            // CreateNew supplies the blank cover that the dialog edits. Nothing is added to the
            // data unless the dialog returns true.
            CandidateCover internalCover = CandidateCover.CreateNew();
            if (_allowSetCoverDate)
                internalCover.RegistryDate = DateTime.Now;
            string lastRegistryNumber = string.Empty;
            // The last cover in the collection's order supplies the previous number. With no
            // covers it stays empty, and that empty value is what CreateRegistryNumber receives.
            if (candidateCoversData.FullCoversCollection.Count() != 0)
            {
                lastRegistryNumber = candidateCoversData.FullCoversCollection.Last().RegistryNumber;
            }
            // The CoversAutoNumbering parameter decides whether the number is pre-filled from the
            // region DLL name, the competition's ReestrNumber and the previous number. Otherwise
            // the cover keeps the number CreateNew gave it.
            if (Parameters.Instance["CoversAutoNumbering"])
                internalCover.RegistryNumber = InternalTools.CreateRegistryNumber(_regionDll, candidateCoversData.Competition.ReestrNumber, lastRegistryNumber);
            // The dialog receives the competition type stored by CheckExtension, along with the
            // texts for its stage and number captions.
            var wnd = new Wnd_NewOrder(internalCover)
            {
                Title = "Новое предложение",
                StageChoiceText = "Выбор этапа",
                OrderNumberText = "Номер конверта заявки",
                CompetitionType=_competitionType
            };
            bool? res = wnd.ShowDialog();
            // A false or null dialog result discards the new cover.
            if (res == true)
            {
                candidateCoversData.Add(internalCover);
                // The receipt question is asked only after the cover has been added to the data.
                if (DXMessageBox.Show("Распечатать расписку по принятой заявке?", "Внимание",
                                               MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                             MessageBoxResult.Yes)
                {
                    _wndCandidateCovers.PrintReceipt();
                }
            }
        }

        /// <summary>
        /// Действие элемента "Критерии оценки".
        /// </summary>
        private void btnEvalutionCriteria_OnClick(object sender, RoutedEventArgs e)
        {
            // Only a Button whose Tag is a VotingSessionData is handled; any other sender is
            // ignored.
            if ((sender is Button) && (sender as Button).Tag is VotingSessionData)
            {
                // Stored in a field because every per-part delegate chosen below, and
                // CheckVotingData, read the current voting type from it when the window calls them
                // later.
                _votingSessionData = (VotingSessionData)(sender as Button).Tag;

                // Every delegate is chosen the same way: voting type 1 picks the first-part
                // method, 5 the second-part one, and any other value, including 3, the third-part
                // one.
                var voteResultGetter = _votingSessionData.VotingTypeId == VotingTypeFirstPart
                                                    ? new GetVotingResultsDelegate(VotingResultFirstPart)
                                                    : _votingSessionData.VotingTypeId == VotingTypeSecondPart
                                                          ? new GetVotingResultsDelegate(VotingResultSecondPart)
                                                          : new GetVotingResultsDelegate(VotingResultThirdPart);

                var voteDataUpdater = _votingSessionData.VotingTypeId == VotingTypeFirstPart
                                                    ? new UpdateVotingLotDataDelegate(UpdateVotingLotDataFirstPart)
                                                    : _votingSessionData.VotingTypeId == VotingTypeSecondPart
                                                          ? new UpdateVotingLotDataDelegate(UpdateVotingLotDataSecondPart)
                                                          : new UpdateVotingLotDataDelegate(UpdateVotingLotDataThirdPart);

                var votingValuesSetter = _votingSessionData.VotingTypeId == VotingTypeFirstPart
                                        ? new SetDefaultValueForUserVotingDelegate(SetDefaultValueForUserVotingFirstPart)
                                        : _votingSessionData.VotingTypeId == VotingTypeSecondPart
                                              ? new SetDefaultValueForUserVotingDelegate(SetDefaultValueForUserVotingSecondPart)
                                              : new SetDefaultValueForUserVotingDelegate(SetDefaultValueForUserVotingThirdPart);

                var voteEditor = _votingSessionData.VotingTypeId == VotingTypeFirstPart
                                        ? new EditCurrentVotingDelegate(EditCurrentVotingFirstPart)
                                        : _votingSessionData.VotingTypeId == VotingTypeSecondPart
                                              ? new EditCurrentVotingDelegate(EditCurrentVotingSecondPart)
                                              : new EditCurrentVotingDelegate(EditCurrentVotingThirdPart);

                var currentVoteGetter = _votingSessionData.VotingTypeId == VotingTypeFirstPart
                                        ? new GetCurrentVotingDelegate(GetCurrentVotingFirstPart)
                                        : _votingSessionData.VotingTypeId == VotingTypeSecondPart
                                              ? new GetCurrentVotingDelegate(GetCurrentVotingSecondPart)
                                              : new GetCurrentVotingDelegate(GetCurrentVotingThirdPart);

                var voteCalculator = _votingSessionData.VotingTypeId == VotingTypeFirstPart
                                        ? new CalculateCurrentVotingDelegate(CalculateCurrentVotingFirstPart)
                                        : _votingSessionData.VotingTypeId == VotingTypeSecondPart
                                              ? new CalculateCurrentVotingDelegate(CalculateCurrentVotingSecondPart)
                                              : new CalculateCurrentVotingDelegate(CalculateCurrentVotingThirdPart);
                // The title is the button's DataContext text with line breaks removed; a null
                // DataContext gives an empty title. The voting control receives the competition,
                // the session id, the voting type and all six delegates.
                var wnd = new Wnd_EvalutionCriterias
                {
                    Title = ((sender as Button).DataContext ?? string.Empty).ToString().Replace(Environment.NewLine, ""),
                    ucVoting =
                    {
                        CompetitionID = _competitionId,
                        SessionId = _votingSessionData.SessionID,
                        VotingTypeId = _votingSessionData.VotingTypeId,
                        GetVotingResults = voteResultGetter,
                        UpdateVotingLotData = voteDataUpdater,
                        SetDefaultValueForUserVoting = votingValuesSetter,
                        EditCurrentVoting = voteEditor,
                        CalculateCurrentVoting = voteCalculator,
                        GetCurrentVoting = currentVoteGetter
                    }
                };
                // The other parts get a star width that takes the remaining space. For the first
                // part this default width is replaced further down by a zero-pixel width.
                wnd.ucVoting.VotingBlockWidth = _votingSessionData.VotingTypeId == VotingTypeFirstPart ?  new GridLength() : new GridLength(1,GridUnitType.Star);
                // The routed event's Source is cast to CandidateCoversData, and the cast throws if
                // the source is of another type.
                wnd.ucVoting.OrdersData = (CandidateCoversData)e.Source;
                // CheckVotingData is handed to the voting control so it can ask whether the vote
                // counts line up with the covers.
                wnd.ucVoting.CheckVotingData = CheckVotingData;
                wnd.ucEvalutionCriteria.CompetitionId = _competitionId;
                wnd.ucEvalutionCriteria.CompetitionType = _competitionType;
                // The criteria mode follows the same split as the delegates: 1 gives the first
                // session, 5 the second, anything else the third.
                wnd.ucEvalutionCriteria.EvalutionCriteriaMode = _votingSessionData.VotingTypeId == VotingTypeFirstPart ? EvalutionCriteriaMode.FirstSession
                                                                                                                                                 : _votingSessionData.VotingTypeId == VotingTypeSecondPart 
                                                                                                                                                                        ? EvalutionCriteriaMode.SecondSession 
                                                                                                                                                                        : EvalutionCriteriaMode.ThirdSession;
                // The criteria control is hidden only for the second part.
                wnd.ucEvalutionCriteria.Visibility = _votingSessionData.VotingTypeId == VotingTypeSecondPart ? Visibility.Collapsed : Visibility.Visible;

                // Collapses the voting block to zero width for the first part.
                if (_votingSessionData.VotingTypeId == VotingTypeFirstPart)
                {
                    wnd.ucVoting.VotingBlockWidth = new GridLength(0d);
                }
                wnd.ShowDialog();
            }
        }

        /// <summary>
        /// Метод проверки данных голосования.
        /// </summary>
        /// <param name="comissionSession">Сессия комиссии для которой нужно проверить данные голосования.</param>
        /// <param name="ordersData">Данные заявок.</param>
        /// <returns>True - порядок голосования можно считать законченным.</returns>
        public bool CheckVotingData(ComissionSession comissionSession, CandidateCoversData ordersData)
        {
            // The first part answers false without looking at the data.
            if (_votingSessionData.VotingTypeId != VotingTypeFirstPart)
            {
                // Votings of the current part are those whose Parameters contain the current
                // VotingTypeId.
                Voting[] votings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)).ToArray();
                if (_votingSessionData.VotingTypeId == VotingTypeSecondPart)
                {
                    // For the second part the answer is true when the number of such votings
                    // differs from the number of covers with Allowed set. For example, 3 votings
                    // and 3 allowed covers give false, while 2 votings and 3 allowed covers give
                    // true.
                    CandidateCover[] accessedCovers = ordersData.FindAllCovers(item => item.Allowed).ToArray();
                    return !(votings.Length == accessedCovers.Length);
                }

                // For any other part the voting count is compared with the covers that have at
                // least one ACCEPTED offer, again answering true on a mismatch.
                CandidateCover[] acceptedCovers = ordersData.FindAllCovers(item => item.Offers.Any(offer => offer.AllowedStatus == "ACCEPTED")).ToArray();
                return !(votings.Length == acceptedCovers.Length);
            }

            return false;
        }

        #region Работа с 1й частью заявки
        /// <summary>
        /// Получение сводной таблицы по голосованиям 1й части.
        /// </summary>
        /// <param name="comissionInfo">Информация о комиссии.</param>
        /// <param name="comissionSession">Сессия комиссии.</param>
        /// <param name="members">Члены комиссии.</param>
        /// <returns>Результат голосований по 1й части заявки.</returns>
        private Dictionary<int, DynamicBindingList> VotingResultFirstPart(ComissionInfo comissionInfo, ComissionSession comissionSession, IEnumerable<ComissionMember> members)
        {
            // Keyed by lot number; it stays empty when comissionInfo is null or the competition
            // has no lots.
            var result = new Dictionary<int, DynamicBindingList>();
            if (comissionInfo != null && comissionInfo.Competition.Lots.Count > 0)
            {
                int[] numbers = comissionInfo.Competition.Lots.Select(lot => lot.Number).ToArray();
                // Each selected voting becomes one column named after the voting.
                Voting[] votings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)).ToArray();
                var data = new DynamicBindingList();
                var dynamicDictionary = new DynamicDictionary();
                // One row per commission member who is present and has a vote, with the member id
                // under the UserId key.
                foreach (ComissionMember comissionMember in members.Where(member => member.Present && member.HasVote))
                {
                    dynamicDictionary.SetValue(UserIdFieldNameValue, comissionMember.Id);
                    foreach (Voting voting in votings)
                    {
                        bool? status = null;
                        // A member without a result gets the default pair, whose Value is neither
                        // 1 nor -1, so the cell stays null. A value of 1 maps to true and -1 to
                        // false.
                        var vote =
                            voting.Results.FirstOrDefault(pair => pair.Key == comissionMember.Id);
                        status = vote.Value == 1 ? true : (vote.Value == -1 ? false : status);
                        dynamicDictionary.SetValue(voting.Name, status);
                    }
                    data.Add(dynamicDictionary);
                    // A fresh dictionary after each added row keeps rows from sharing one object.
                    // The dictionary left over after the loop becomes the summary row.
                    dynamicDictionary = new DynamicDictionary();
                }
                // The summary row puts a text label under UserId, which the update methods cannot
                // parse as an id and so skip. Each column is filled with the voting extension's
                // Text, or a placeholder when there is no extension.
                dynamicDictionary.SetValue(UserIdFieldNameValue, "Допуск заявки");
                foreach (Voting voting in votings)
                {
                    dynamicDictionary.SetValue(voting.Name, voting.Extension != null ? voting.Extension.Text : "Нет данных");
                }
                data.Add(dynamicDictionary);
                // All rows are stored under the first lot's number only, however many lots the
                // competition has.
                result.Add(numbers[0], data);
            }
            return result;
        }

        /// <summary>
        /// Обновление информации о заявках на основании информации из таблицы голосования.
        /// </summary>
        /// <param name="comissionSession">Сессия комиссии.</param>
        /// <param name="lotsVotingData">Таблица с информацией о голосовании.</param>
        private void UpdateVotingLotDataFirstPart(ComissionSession comissionSession, Dictionary<int, DynamicBindingList> lotsVotingData)
        {
            // A null session or table leaves every result unchanged.
            if (comissionSession != null && lotsVotingData != null)
            {
                IEnumerable<Voting> votings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId));
                foreach (DynamicBindingList value in lotsVotingData.Values)
                {
                    foreach (DynamicDictionary dynamicDictionary in value)
                    {
                        int userId;
                        // Only rows whose UserId value parses as an integer are written back,
                        // which excludes the summary row.
                        if (int.TryParse(dynamicDictionary.GetValue(UserIdFieldNameValue).ToString(), out userId))
                        {
                            foreach (Voting voting in votings)
                            {
                                // Reverses the mapping used to build the table: null is stored as
                                // 0, true as 1 and false as -1.
                                if (dynamicDictionary.GetValue(voting.Name) == null)
                                {
                                    voting.Results[userId] = 0;
                                }
                                else
                                {
                                    voting.Results[userId] = (bool)dynamicDictionary.GetValue(voting.Name) ? 1 : -1;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Установить активному пользователю значения: Голос за/Голос против исходя из решения по допуску заявки.
        /// </summary>
        /// <param name="comissionSession">Сессия комиссии.</param>
        private void SetDefaultValueForUserVotingFirstPart(ComissionSession comissionSession, int[] userIds)
        {
            // Only votings whose extension is a CandidateAccessVotingExtension are touched. Each
            // listed user gets 1 when that extension's Allowed is true and -1 otherwise, replacing
            // any earlier vote.
            Voting[] votings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)).ToArray();
            foreach (Voting voting in votings)
            {
                var ext = voting.Extension as CandidateAccessVotingExtension;
                if (ext != null)
                {
                    foreach (int userId in userIds)
                    {
                        voting.Results[userId] = ext.Allowed ? 1 : -1;
                    }
                }
            }
        }

        /// <summary>
        /// Методы редактирования голосования.
        /// </summary>
        /// <param name="comissionInfo">Информация о комиссии.</param>
        /// <param name="comissionSession">Сессия комиссии содержащая в себе данные о голосовании.</param>
        /// <param name="fieldName">Имя лота для которого производится редактирование.</param>
        /// <returns>True - в случае если в голосовании произошли какие либо изменения.</returns>
        private bool EditCurrentVotingFirstPart(ComissionInfo comissionInfo, ComissionSession comissionSession,
                                       string fieldName)
        {
            // The voting is looked up by the column name. No match, or an extension of another
            // type, ends with false.
            Voting vot = GetCurrentVotingFirstPart(comissionSession, fieldName);
            if (vot != null)
            {
                var ext = vot.Extension as CandidateAccessVotingExtension;
                if (ext != null)
                {
                    // Allowed is captured before the editor opens so the answer can report whether
                    // the dialog changed it. The editor receives the same Voting object whose
                    // extension is read afterwards.
                    bool allowed = ext.Allowed;
                    var wnd = new Wnd_VotingLotEditor(comissionInfo.CandidateReasons, vot);
                    if (wnd.ShowDialog() == true)
                    {
                        // With ForAllWorkGroup set, the decision is pushed to every voting member
                        // and true is returned even if Allowed did not change.
                        if (wnd.ForAllWorkGroup)
                        {
                            SetVotingExtensionForAllWorkGroup(ext, vot, comissionSession);
                            return true;
                        }
                        // Otherwise the answer is true only when Allowed differs from its value
                        // before the dialog. A cancelled dialog falls through to false.
                        return allowed == ext.Allowed ? false : true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Установить решения по всем заявкам одной рабочей группы.
        /// </summary>
        /// <param name="ext"></param>
        /// <param name="currVoting"></param>
        /// <param name="comissionSession"></param>
        private void SetVotingExtensionForAllWorkGroup(VotingExtensionBase ext, Voting currVoting, ComissionSession comissionSession)
        {
            // Rewrites the result, RG3 list and comment of every member who has a vote and is
            // present, from the decision held in the extension. The member ids are taken as an
            // array before the writes.
            if (ext is CandidateAccessVotingExtension)
            {
                var candAccessVoting = ext as CandidateAccessVotingExtension;
                // A rejection (Allowed false or a non-zero RG3) is applied only when a comment is
                // present. Then each member gets -1, a one-element RG3 list and that comment, and
                // the method returns.
                if (candAccessVoting.Allowed == false || candAccessVoting.RG3 != 0)
                {
                    if (string.IsNullOrWhiteSpace(candAccessVoting.RG3Comment) == false)
                    {
                        foreach (int memberId in
                            comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray())
                        {
                            currVoting.Results[memberId] = -1;
                            currVoting.RG3Results[memberId] = new List<int> {candAccessVoting.RG3};
                            currVoting.ResultComments[memberId] = candAccessVoting.RG3Comment;
                        }
                        return;
                    }
                }
                // Reached when there is no rejection, or the rejection has a blank comment.
                // Allowed true gives each member 1 with an empty RG3 list and comment. For
                // example, Allowed true with RG3 2 and a blank comment ends here as approval,
                // while Allowed false with a blank comment changes nothing.
                if (candAccessVoting.Allowed)
                {
                    foreach (int memberId in
                        comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray())
                    {
                        currVoting.Results[memberId] = 1;
                        currVoting.RG3Results[memberId] = new List<int>();
                        currVoting.ResultComments[memberId] = string.Empty;
                    }
                }
            }
            else if (ext is OfferVotingExtension)
            {
                var candAccessVoting = ext as OfferVotingExtension;
                // Offer decisions follow the same rule, with Status ACCEPTED in place of Allowed
                // true. A non-zero RG3, or a status other than ACCEPTED, together with a comment
                // gives -1 to every member and returns.
                if (candAccessVoting.RG3 != 0 || candAccessVoting.Status != "ACCEPTED")
                {
                    if (string.IsNullOrWhiteSpace(candAccessVoting.RG3Comment) == false)
                    {
                        foreach (int memberId in
                            comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray())
                        {
                            currVoting.Results[memberId] = -1;
                            currVoting.RG3Results[memberId] = new List<int> { candAccessVoting.RG3 };
                            currVoting.ResultComments[memberId] = candAccessVoting.RG3Comment;
                        }
                        return;
                    }
                }
                // An ACCEPTED status reached here gives every member 1 and clears the RG3 list and
                // comment. Any other status with a blank comment changes nothing.
                if (candAccessVoting.Status == "ACCEPTED")
                {
                    foreach (int memberId in
                        comissionSession.Members.Where(m => m.HasVote && m.Present).Select(m => m.Id).ToArray())
                    {
                        currVoting.Results[memberId] = 1;
                        currVoting.RG3Results[memberId] = new List<int>();
                        currVoting.ResultComments[memberId] = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Методы редактирования голосования.
        /// </summary>
        /// <param name="comissionSession">Сессия комиссии содержащая в себе данные о голосовании.</param>
        /// <param name="lotName">Имя лота для которого производится редактирование.</param>
        /// <returns>True - в случае если в голосовании произошли какие либо изменения.</returns>
        private bool CalculateCurrentVotingFirstPart(ComissionSession comissionSession, string lotName)
        {
            // Uses the same name lookup as the edit method, so the column being recalculated is
            // the voting it names.
            Voting vot = GetCurrentVotingFirstPart(comissionSession, lotName);
            if (vot != null)
            {
                var ext = vot.Extension as CandidateAccessVotingExtension;
                if (ext != null)
                {
                    bool allowed = ext.Allowed;
                    // Calculate receives the values of all entries in Results, whatever the
                    // member's presence. The answer reports whether Allowed changed as a result.
                    ext.Calculate(vot.Results.Select(result => result.Value).ToArray());
                    return allowed == ext.Allowed ? false : true;
                }
            }
            return false;
        }

        /// <summary>
        /// Получить активное голосование.
        /// </summary>
        /// <param name="comissionSession">Сессия говосания.</param>
        /// <param name="lotName">Имя лота(заявки).</param>
        /// <returns>Запись голосования.</returns>
        private Voting GetCurrentVotingFirstPart(ComissionSession comissionSession, string lotName)
        {
            // Returns the first voting with exactly this name, of any type, or null when none
            // matches.
            return comissionSession.Votings.FirstOrDefault(voting => voting.Name == lotName);
        }
        #endregion

        #region Работа со 2й частью заявки
        /// <summary>
        /// Получение сводной таблицы по голосованиям 2й части.
        /// </summary>
        /// <param name="comissionInfo">Информация о комиссии.</param>
        /// <param name="comissionSession">Сессия комиссии.</param>
        /// <param name="members">Члены комиссии.</param>
        /// <returns>Результат голосований по 2й части заявки.</returns>
        private Dictionary<int, DynamicBindingList> VotingResultSecondPart(ComissionInfo comissionInfo,
                                                                     ComissionSession comissionSession,
                                                                     IEnumerable<ComissionMember> members)
        {
            var result = new Dictionary<int, DynamicBindingList>();
            // Unlike the first part, votings are selected here by Type.Id rather than by their
            // Parameters.
            Voting[] votings = comissionSession.Votings.Where(voting => voting.Type.Id == _votingSessionData.VotingTypeId).ToArray();
            var data = new DynamicBindingList();
            var dynamicDictionary = new DynamicDictionary();
            // Rows are built as for the first part: one per present member with a vote, then a
            // summary row with the extension texts.
            foreach (ComissionMember comissionMember in members.Where(member => member.Present && member.HasVote))
            {
                dynamicDictionary.SetValue(UserIdFieldNameValue, comissionMember.Id);
                foreach (Voting voting in votings)
                {
                    bool? status = null;
                    var vote =
                        voting.Results.FirstOrDefault(pair => pair.Key == comissionMember.Id);
                    status = vote.Value == 1 ? true : (vote.Value == -1 ? false : status);
                    dynamicDictionary.SetValue(voting.Name, status);
                }
                data.Add(dynamicDictionary);
                dynamicDictionary = new DynamicDictionary();
            }
            dynamicDictionary.SetValue(UserIdFieldNameValue, "Допуск заявки");
            foreach (Voting voting in votings)
            {
                dynamicDictionary.SetValue(voting.Name,
                                           voting.Extension != null ? voting.Extension.Text : "Нет данных");
            }
            data.Add(dynamicDictionary);
            // The rows are built even without lots, but stored only when there is at least one
            // lot, under the first lot's number.
            if (comissionInfo != null && comissionInfo.Competition.Lots.Count > 0)
            {
                result.Add(comissionInfo.Competition.Lots[0].Number, data);
            }
            return result;
        }

        /// <summary>
        /// Обновление информации о заявках на основании информации из таблицы голосования.
        /// </summary>
        /// <param name="comissionSession">Сессия комиссии.</param>
        /// <param name="lotsVotingData">Таблица с информацией о лотах.</param>
        private void UpdateVotingLotDataSecondPart(ComissionSession comissionSession, Dictionary<int, DynamicBindingList> lotsVotingData)
        {
            // The votings whose Parameters contain 4 supply the column names for the votings of
            // the current type.
            IEnumerable<Voting> votingsNames = comissionSession.Votings.Where(voting => voting.Parameters.Contains(4));
            IEnumerable<Voting> votings =
                comissionSession.Votings.Where(voting => voting.Type.Id == _votingSessionData.VotingTypeId);

            foreach (DynamicBindingList value in lotsVotingData.Values)
            {
                foreach (DynamicDictionary dynamicDictionary in value)
                {
                    int userId;
                    if (int.TryParse(dynamicDictionary.GetValue(UserIdFieldNameValue).ToString(), out userId))
                    {
                        foreach (Voting voting in votings)
                        {
                            // The column for a voting is named after the first voting in
                            // votingsNames whose Parameters[4].Value equals this voting's
                            // Parameters[4].Value.
                            string name = votingsNames.FirstOrDefault(votingName => votingName.Parameters[4].Value == voting.Parameters[4].Value).Name;
                            // Null is stored as 0, true as 1 and false as -1, as for the first
                            // part.
                            if (dynamicDictionary.GetValue(name) == null)
                            {
                                voting.Results[userId] = 0;
                            }
                            else
                            {
                                voting.Results[userId] = (bool)dynamicDictionary.GetValue(name) ? 1 : -1;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Установить активному пользователю значения: Голос за/Голос против исходя из решения по допуску заявки.
        /// </summary>
        /// <param name="comissionSession">Сессия комиссии.</param>
        private void SetDefaultValueForUserVotingSecondPart(ComissionSession comissionSession, int[] userIds)
        {
            // Selection here is by Parameters containing the voting type, while the table and
            // update methods of this part select by Type.Id. Each listed user gets 1 or -1 from
            // Allowed.
            Voting[] votings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)).ToArray();
            foreach (Voting voting in votings)
            {
                var ext = voting.Extension as CandidateAccessVotingExtension;
                if (ext != null)
                {
                    foreach (int userId in userIds)
                    {
                        voting.Results[userId] = ext.Allowed ? 1 : -1;
                    }
                }
            }
        }

        /// <summary>
        /// Методы редактирования голосования.
        /// </summary>
        /// <param name="comissionInfo">Информация о комиссии.</param>
        /// <param name="comissionSession">Сессия комиссии содержащая в себе данные о голосовании.</param>
        /// <param name="fieldName">Имя лота для которого производится редактирование.</param>
        /// <returns>True - в случае если в голосовании произошли какие либо изменения.</returns>
        private bool EditCurrentVotingSecondPart(ComissionInfo comissionInfo, ComissionSession comissionSession,
                                       string fieldName)
        {
            // Same flow as the first part, but the voting comes from GetCurrentVotingSecondPart,
            // and the answer again reports a change of Allowed or a work-group push.
            Voting vot = GetCurrentVotingSecondPart(comissionSession, fieldName);
            if (vot != null)
            {
                var ext = vot.Extension as CandidateAccessVotingExtension;
                if (ext != null)
                {
                    bool allowed = ext.Allowed;
                    var wnd = new Wnd_VotingLotEditor(comissionInfo.CandidateReasons, vot);
                    if (wnd.ShowDialog() == true)
                    {
                        if (wnd.ForAllWorkGroup)
                        {
                            SetVotingExtensionForAllWorkGroup(ext, vot, comissionSession);
                            return true;
                        }
                        return allowed == ext.Allowed ? false : true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Методы редактирования голосования.
        /// </summary>
        /// <param name="comissionSession">Сессия комиссии содержащая в себе данные о голосовании.</param>
        /// <param name="lotName">Имя лота для которого производится редактирование.</param>
        /// <returns>True - в случае если в голосовании произошли какие либо изменения.</returns>
        private bool CalculateCurrentVotingSecondPart(ComissionSession comissionSession, string lotName)
        {
            // The voting is taken from GetCurrentVotingSecondPart; the result values go to
            // Calculate, and the answer is true when Allowed changes.
            Voting vot = GetCurrentVotingSecondPart(comissionSession, lotName);
            if (vot != null)
            {
                var ext = vot.Extension as CandidateAccessVotingExtension;
                if (ext != null)
                {
                    bool allowed = ext.Allowed;
                    ext.Calculate(vot.Results.Select(result => result.Value).ToArray());
                    return allowed == ext.Allowed ? false : true;
                }
            }
            return false;
        }

        /// <summary>
        /// Получить активное голосование.
        /// </summary>
        /// <param name="comissionSession">Сессия говосания.</param>
        /// <param name="lotName">Имя лота(заявки).</param>
        /// <returns>Запись голосования.</returns>
        private Voting GetCurrentVotingSecondPart(ComissionSession comissionSession, string lotName)
        {
            // Returns the first voting in the session whose Type.Id equals the VotingTypeId stored
            // in _votingSessionData, or null when none matches.
            return comissionSession.Votings.FirstOrDefault(voting => voting.Type.Id == _votingSessionData.VotingTypeId);
        }
        #endregion

        #region Работа с 3й частью заявки
        /// <summary>
        /// Получение сводной таблицы по голосованиям 3й части.
        /// </summary>
        /// <param name="comissionInfo">Информация о комиссии.</param>
        /// <param name="comissionSession">Сессия комиссии.</param>
        /// <param name="members">Члены комиссии.</param>
        /// <returns>Результат голосований по 3й части заявки.</returns>
        private Dictionary<int, DynamicBindingList> VotingResultThirdPart(ComissionInfo comissionInfo,
                                                                     ComissionSession comissionSession,
                                                                     IEnumerable<ComissionMember> members)
        {
            var result = new Dictionary<int, DynamicBindingList>();
            // An empty dictionary is returned when comissionInfo is null or there are no lots.
            if (comissionInfo != null && comissionInfo.Competition.Lots.Count > 0)
            {
                int[] numbers = comissionInfo.Competition.Lots.Select(lot => lot.Number).ToArray();

                // Votings with parameter 2 provide the column names, and votings of the current
                // type provide the vote values.
                IEnumerable<Voting> votingsNames = comissionSession.Votings.Where(voting => voting.Parameters.Contains(2));
                Voting[] votings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)).ToArray();

                var data = new DynamicBindingList();

                // One table per lot. Lot numbers must be distinct, because Dictionary.Add throws
                // on a repeated key.
                foreach (int lotNumber in numbers)
                {
                    var dynamicDictionary = new DynamicDictionary();

                    // A voting belongs to a lot when its name, with every "№" sign removed, equals
                    // the lot number, so "№3" matches lot 3.
                    Voting[] votingsByLot = votings.Where(item => item.Name.Replace("№", string.Empty) == lotNumber.ToString()).ToArray();

                    foreach (ComissionMember comissionMember in members.Where(member => member.Present && member.HasVote))
                    {
                        dynamicDictionary.SetValue(UserIdFieldNameValue, comissionMember.Id);
                        foreach (Voting voting in votingsByLot)
                        {
                            bool? status = null;
                            // The column name comes from the first voting in votingsNames whose
                            // Parameters[2].Value equals this voting's.
                            string name = votingsNames.FirstOrDefault(votingName => votingName.Parameters[2].Value == voting.Parameters[2].Value).Name;

                            var vote = voting.Results.FirstOrDefault(pair => pair.Key == comissionMember.Id);
                            // Same mapping as the other parts: 1 gives true, -1 gives false, and
                            // any other value or no entry leaves null.
                            status = vote.Value == 1 ? true : (vote.Value == -1 ? false : status);
                            dynamicDictionary.SetValue(name, status);
                        }
                        data.Add(dynamicDictionary);
                        dynamicDictionary = new DynamicDictionary();
                    }
                    // Each lot's summary row holds the text label under UserId and each voting's
                    // extension Text under the matching column name.
                    dynamicDictionary.SetValue(UserIdFieldNameValue, "Допуск заявки");
                    foreach (Voting voting in votingsByLot)
                    {
                        string name = votingsNames.FirstOrDefault(votingName => votingName.Parameters[2].Value == voting.Parameters[2].Value).Name;
                        dynamicDictionary.SetValue(name, voting.Extension.Text);
                    }
                    data.Add(dynamicDictionary);
                    result.Add(lotNumber, data);
                    // A new list per lot keeps each lot's rows separate.
                    data = new DynamicBindingList();
                }
            }
            return result;
        }

        /// <summary>
        /// Обновление информации о заявках на основании информации из таблицы голосования.
        /// </summary>
        /// <param name="comissionSession">Сессия комиссии.</param>
        /// <param name="lotsVotingData">Таблица с информацией о голосовании.</param>
        private void UpdateVotingLotDataThirdPart(ComissionSession comissionSession, Dictionary<int, DynamicBindingList> lotsVotingData)
        {
            // Columns are matched back to votings through Parameters[2].Value, as when the table
            // was built.
            IEnumerable<Voting> votingsNames = comissionSession.Votings.Where(voting => voting.Parameters.Contains(2));
            IEnumerable<Voting> votings = comissionSession.Votings.Where(voting => voting.Type.Id == _votingSessionData.VotingTypeId);
            // Each row writes every voting of the current type for its member. When a member has
            // rows in several lot tables, the row visited last sets the stored value of each
            // voting.
            foreach (DynamicBindingList value in lotsVotingData.Values)
            {
                foreach (DynamicDictionary dynamicDictionary in value)
                {
                    int userId;
                    if (int.TryParse(dynamicDictionary.GetValue(UserIdFieldNameValue).ToString(), out userId))
                    {
                        foreach (Voting voting in votings)
                        {
                            string name = votingsNames.FirstOrDefault(votingName => votingName.Parameters[2].Value == voting.Parameters[2].Value).Name;

                            // Null is stored as 0, true as 1 and false as -1.
                            if (dynamicDictionary.GetValue(name) == null)
                            {
                                voting.Results[userId] = 0;
                            }
                            else
                            {
                                voting.Results[userId] = (bool)dynamicDictionary.GetValue(name) ? 1 : -1;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Установить активному пользователю значения: Голос за/Голос против исходя из решения по допуску заявки.
        /// </summary>
        /// <param name="comissionSession">Сессия комиссии.</param>
        private void SetDefaultValueForUserVotingThirdPart(ComissionSession comissionSession, int[] userIds)
        {
            // For votings whose extension is an OfferVotingExtension, each listed user gets 1 when
            // Status is ACCEPTED and -1 otherwise.
            Voting[] votings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(_votingSessionData.VotingTypeId)).ToArray();
            foreach (Voting voting in votings)
            {
                var ext = voting.Extension as OfferVotingExtension;
                if (ext != null)
                {
                    foreach (int userId in userIds)
                    {
                        voting.Results[userId] = ext.Status == "ACCEPTED" ? 1 : -1;
                    }
                }
            }
        }

        /// <summary>
        /// Методы редактирования голосования.
        /// </summary>
        /// <param name="comissionInfo">Информация о комиссии.</param>
        /// <param name="comissionSession">Сессия комиссии содержащая в себе данные о голосовании.</param>
        /// <param name="fieldName">Имя лота для которого производится редактирование.</param>
        /// <returns>True - в случае если в голосовании произошли какие либо изменения.</returns>
        private bool EditCurrentVotingThirdPart(ComissionInfo comissionInfo, ComissionSession comissionSession,
                                       string fieldName)
        {
            // Looks up the vote-carrying voting behind the column name. The editor is given the
            // offer reasons instead of the candidate reasons.
            Voting vot = GetCurrentVotingThirdPart(comissionSession, fieldName);
            if (vot != null)
            {
                var ext = vot.Extension as OfferVotingExtension;
                if (ext != null)
                {
                    // Status is captured before the dialog. The answer is true when the status
                    // differs afterwards, and true whenever ForAllWorkGroup is set.
                    var status = ext.Status;
                    var wnd = new Wnd_VotingLotEditor(comissionInfo.OffersReasons, vot, false);
                    if (wnd.ShowDialog() == true)
                    {
                        if (wnd.ForAllWorkGroup)
                        {
                            SetVotingExtensionForAllWorkGroup(ext, vot, comissionSession);
                            return true;
                        }
                        return status != ext.Status;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Получить активное голосование.
        /// </summary>
        /// <param name="comissionSession">Сессия говосания.</param>
        /// <param name="lotName">Имя лота(заявки).</param>
        /// <returns>Запись голосования.</returns>
        private Voting GetCurrentVotingThirdPart(ComissionSession comissionSession, string lotName)
        {
            // First finds the voting with parameter 2 that carries the column name; without it the
            // answer is null.
            Voting votingsNames = comissionSession.Votings.FirstOrDefault(voting => voting.Parameters.Contains(2) && voting.Name == lotName);

            if (votingsNames == null)
                return null;

            // The answer is another voting with parameter 2 and a different name whose
            // Parameters[2].Value equals the named one's, compared with object.Equals. For
            // example, a column named A whose value is X resolves to the first differently named
            // voting holding X.
            IEnumerable<Voting> _votings = comissionSession.Votings.Where(voting => voting.Parameters.Contains(2) && voting.Name != lotName);
            return _votings.FirstOrDefault(voting => Equals(voting.Parameters[2].Value, votingsNames.Parameters[2].Value));
        }

        /// <summary>
        /// Методы редактирования голосования.
        /// </summary>
        /// <param name="comissionSession">Сессия комиссии содержащая в себе данные о голосовании.</param>
        /// <param name="lotName">Имя лота для которого производится редактирование.</param>
        /// <returns>True - в случае если в голосовании произошли какие либо изменения.</returns>
        private bool CalculateCurrentVotingThirdPart(ComissionSession comissionSession, string lotName)
        {
            // The voting is resolved through the column name, as in the edit method for this part.
            Voting vot = GetCurrentVotingThirdPart(comissionSession, lotName);
            if (vot != null)
            {
                var ext = vot.Extension as OfferVotingExtension;
                if (ext != null)
                {
                    var status = ext.Status;
                    // Calculate gets all result values; the answer is true when Status changes.
                    ext.Calculate(vot.Results.Select(result => result.Value).ToArray());
                    return status != ext.Status;
                }
            }
            return false;
        }

        #endregion

        #endregion
    }
}
