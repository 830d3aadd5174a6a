/*
 * Loads and saves the full set of competition calendar rules through the common server proxy.
 * RefreshEx asks in one batch for the rules, rule types, rule actions, calendar dates for all
 * competitions, competition types, statuses and placing ways, and throws if any reply is null. It
 * passes the rules to the entity, then in a UI-thread callback refills each lookup collection and
 * commits the entity's defaults. CommitEx sends only the changed rules, and on success it runs a
 * new refresh. The constructor fills the periods, dates and placing ways before any refresh, and
 * the refresh fills placing ways again in the same way.
 */
namespace Velvotra.Client.Common.WPF.Competition.DataSource
{
    using Velvotra.Client.Common.WPF.Competition.DataModel;
    using Velvotra.Common;
    using Velvotra.Common.WPF.Tools;
    using Velvotra.Common.WPF.Tools.DataSource;
    using Velvotra.Messages;
    using Velvotra.Messages.Entities;
    using System;
    using System.Linq;
    
    class CalendarRuleAll : CalendarRuleControl
    {
        #region constructor
        public CalendarRuleAll(CalendarRuleEntity entity) : base(entity)
        {
            // These fills run once here, so the lookups hold entries before the first refresh
            // finishes.
            FillCalendarPeriods();
            FillCalendarDates();
            FillPlacingWays();
        }
        #endregion constructor
        #region commit
        /// <summary>
        /// Сохранение календаря
        /// </summary>
        /// <returns></returns>
        protected override Boolean CommitEx(ref Action<Boolean> doWordMainThread)
        {
            // Only entities whose State is not Unmodified are exported, so a save with no edits
            // sends an empty array.
            ErrorMessage[] _errors = ServerProxyCommon.Instance.CompetitionCalendarRuleSave(Entity.ToExports(x => x.State != EntityState.Unmodified).ToArray());
            // Warnings alone do not fail the save; any message of type Error does.
            var _result = !_errors.Any(x => x.Type == MessageType.Error);
            //обновление выполняется в UI потоке
            doWordMainThread = (isSuccess) =>
            {
                if (isSuccess) RefreshAsync();
                else
                    GeneralMethods.ShowMessageList(_errors);
            };
            return _result;
        }
        #endregion commit
        #region refresh

        /// <summary>
        /// Обновление календаря
        /// </summary>
        /// <returns></returns>
        protected override Boolean RefreshEx(ref Action<Boolean> doWordMainThread)
        {
            ClientMultiRequestFactory _request = new ClientMultiRequestFactory();
            _request.AddRequest("CompetitionCalendarRuleFetch");//загружаем правила, ссылки на типы и действия
            _request.AddRequest("CompetitionRuleTypeFetch");//типы  
            _request.AddRequest("CompetitionRuleActionFetch");//денйствия    
            // Sends one null argument in place of a competition id, unlike the per-competition
            // call in CalendarCompetition.
            _request.AddRequest("CalendarDatesFetch", new Object[] { null });
            _request.AddRequest("CompetitionTypeFetch");
            _request.AddRequest("CompetitionStatusFetch");
            _request.AddRequest("PlacingWayFetch");
            _request.Request = ServerProxyCommon.Instance.GetClientMultiRequsts(_request.Request);
            // Replies are read in the order the seven requests were added, each with its matching
            // type, so both lists must change together.
            var _selectCalendarRule = _request.GetRequestNextValue<CalendarRuleTable[]>();
            if (_selectCalendarRule == null)
                throw new CalendarCompetitionException("Невозможно загрузить правила календаря торгов." + Environment.NewLine +
                    "Не удалось загрузить данные по правилам календаря торгов. Обратитесь за помощью в техническую поддержку.");
            var _selectCalendarRuleType = _request.GetRequestNextValue<CalendarRuleTypeTable[]>();
            if (_selectCalendarRuleType == null)
                throw new CalendarCompetitionException("Невозможно загрузить правила календаря торгов." + Environment.NewLine +
                    "Не удалось загрузить данные по правилам календаря торгов. Обратитесь за помощью в техническую поддержку.");
            var _selectCalendarRuleAction = _request.GetRequestNextValue<CalendarRuleActionTable[]>();
            if (_selectCalendarRuleAction == null) 
                throw new CalendarCompetitionException("Невозможно загрузить правила календаря торгов." + Environment.NewLine +
                    "Не удалось загрузить данные по правилам календаря торгов. Обратитесь за помощью в техническую поддержку.");
            var _selectCalendarDates = _request.GetRequestNextValue<CompetitionDatesTable[]>();
            if (_selectCalendarDates == null) throw new CalendarCompetitionException("Невозможно загрузить правила календаря торгов." + Environment.NewLine +
                    "Не удалось загрузить данные по правилам календаря торгов. Обратитесь за помощью в техническую поддержку."); 
            var _selectCompetitionType = _request.GetRequestNextValue<Competition_TypeTable[]>();
            if (_selectCompetitionType == null)
                throw new CalendarCompetitionException("Невозможно загрузить правила календаря торгов." + Environment.NewLine +
                    "Не удалось загрузить данные по правилам календаря торгов. Обратитесь за помощью в техническую поддержку.");
            var _selectCompetitionStatus = _request.GetRequestNextValue<Competition_StatusTable[]>();
            if (_selectCompetitionStatus == null)
                throw new CalendarCompetitionException("Невозможно загрузить правила календаря торгов." + Environment.NewLine +
                    "Не удалось загрузить данные по правилам календаря торгов. Обратитесь за помощью в техническую поддержку.");
            var _selectPlacingWays = _request.GetRequestNextValue<PlacingWay[]>();
            if (_selectPlacingWays == null)
                throw new CalendarCompetitionException("Невозможно загрузить правила календаря торгов." + Environment.NewLine +
                    "Не удалось загрузить данные по правилам календаря торгов. Обратитесь за помощью в техническую поддержку.");
            //заполнение даных в сущностях
            Entity.SetDef(_selectCalendarRule);
            //обновление выполняется в UI потоке
            doWordMainThread = (isSuccess) =>
            {
                if (isSuccess)
                {
                    CalendarRuleAction.Clear();
                    CalendarRuleAction.RefreshRange(_selectCalendarRuleAction, EntitySettings.SetFields);
                    CalendarRuleType.Clear();
                    CalendarRuleType.RefreshRange(_selectCalendarRuleType, EntitySettings.SetFields);
                    //всегда доступны
                    CalendarDates.Remove(e => e.Id != DummyForLogic, true);
                    CalendarDates.RefreshRange(_selectCalendarDates, EntitySettings.SetFields);
                    CompetitionDates.Clear();
                    CompetitionDates.RefreshRange(_selectCalendarDates, EntitySettings.SetFields);
                    CompetitionType.Clear();
                    // Only types used by at least one fetched date are kept, and dates typed
                    // DummyForLogic are ignored. Example: dates typed 1, 3 and DummyForLogic leave
                    // only types 1 and 3 in the list.
                    CompetitionType.RefreshRange(_selectCompetitionType.Where(t => _selectCalendarDates.Where(x => x.CompetitionType != DummyForLogic).Any(d => d.CompetitionType == t.Competition_Type)), EntitySettings.SetFields);
                    CompetitionStatuses.Clear();
                    CompetitionStatuses.RefreshRange(_selectCompetitionStatus, EntitySettings.SetFields);
                    PlacingWay.Clear();
                    // The constructor's fill is repeated after Clear, so whatever it adds comes
                    // back before the server rows are appended.
                    FillPlacingWays();
                    PlacingWay.RefreshRange(_selectPlacingWays, EntitySettings.SetFields);
                    Entity.CommitDef();
                }
            };
            return true;
        }
        #endregion refresh
    }

    #region exceptions
    /// <summary>
    /// Исключение календаря правил
    /// </summary>
    class CalendarRuleAllException : Exception
    {
        /// <summary>
        /// The message is passed straight to Exception, and no other state is kept.
        /// </summary>
        public CalendarRuleAllException(String message) : base(message) { }
    }
    #endregion exceptions
}
