/*
 * Loads and saves the calendar of one competition through the common server proxy. RefreshEx sends
 * four requests in one batch: the competition, its dates, its check results and the days off. It
 * checks each reply, builds the calendar rows with an extra "AvoidVerify" check property and marks
 * check errors on those rows. It leaves filling the bound entity to a callback that runs on the UI
 * thread. CommitEx sends the entity's exported rows merged with the Competition dictionary, and
 * that dictionary is only set by an earlier RefreshEx.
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
    using System.Collections.Generic;
    using System.Linq;
    
    /// <summary>
    /// The competition id and the edit flag are fixed at construction; RefreshEx reads both.
    /// </summary>
    class CalendarCompetition : CalendarCompetitionControl
    {
        #region constructor
        public CalendarCompetition(CalendarPropertyEntity entity, Int32 competitionId, Boolean editCalendarInfo) : base(entity)
        {
            CompetitionId = competitionId;
            IsEditCalendarInfo = editCalendarInfo;
        }
        #endregion constructor
        #region commit
        /// <summary>
        /// Сохранение календаря
        /// </summary>
        /// <returns></returns>
        protected override Boolean CommitEx(ref Action<Boolean> doWordMainThread)
        {
            ErrorMessage[] _errors = ServerProxyCommon.Instance.CompetitionCalendarSave(CompetitionId, CalendarEntityHelper.ToCompetition(Entity.ToExports(), Competition));
            // Only messages of type Error count as failure, so a reply holding just warnings still
            // gives true.
            var _result = !_errors.Any(x => x.Type == MessageType.Error);
            //обновление выполняется в UI потоке
            doWordMainThread = (isSuccess) =>
            {
                // On success the calendar is loaded again from the server rather than kept as
                // edited.
                if (isSuccess) 
                    RefreshAsync();
                else
                {
                    // Only messages that name an object can be attached to calendar rows; the old
                    // marks are cleared first so fixed rows lose their error.
                    if (_errors.Any(x => !string.IsNullOrEmpty(x.ObjectName)))
                    {
                        CalendarEntityHelper.ClearError(Entity);
                        CalendarEntityHelper.RefreshError(Entity, _errors);
                        Entity.ResetBindings();
                    }
                    // The message list is shown on every failure, whether or not any row was
                    // marked.
                    GeneralMethods.ShowMessageList(_errors);
                }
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
            // An id of 0 or less throws before any server call is made.
            if (CompetitionId <= 0)
                throw new CalendarCompetitionException("Невозможно загрузить календарь торгов. Не указан идентификатор торгов.");
            ClientMultiRequestFactory _request = new ClientMultiRequestFactory();
            _request.AddRequest("CompetitionFetch", CompetitionId);
            _request.AddRequest("CalendarDatesFetch", CompetitionId);//даты торгов для формирования календаря
            _request.AddRequest("CompetitionErrorCheck", CompetitionId);
            _request.AddRequest("GetDayOff");//выходные дни
            // Replies are read back with GetRequestNextValue in the same order as the requests
            // above, each with its own type, so adding or moving a request means changing the
            // reads below to match.
            _request.Request = ServerProxyCommon.Instance.GetClientMultiRequsts(_request.Request);
            Competition = _request.GetRequestNextValue<Dictionary<String, Object>>();
            if (Competition == null)
                throw new CalendarCompetitionException("Невозможно загрузить календарь торгов." + Environment.NewLine +
                    "Не удалось загрузить данные по торгам. Обратитесь за помощью в техническую поддержку.");
            CompetitionDatesTable[] _dates = _request.GetRequestNextValue<CompetitionDatesTable[]>();
            if (_dates == null || !_dates.Any())
                throw new CalendarCompetitionException("Невозможно загрузить календарь торгов." + Environment.NewLine +
                    "Не удалось загрузить содержимое по датам торгов. Обратитесь за помощью в техническую поддержку.");
            ErrorMessage[] _errors = _request.GetRequestNextValue<ErrorMessage[]>();
            if (_errors == null)
                throw new CalendarCompetitionException("Невозможно загрузить календарь торгов." + Environment.NewLine +
                    "Не удалось загрузить содержимое по результатам проверки торгов. Обратитесь за помощью в техническую поддержку.");
            DayOff = _request.GetRequestNextValue<DateTime[]>();
            List<CalendarProperty> _calendar = new List<CalendarProperty>();
            List<CompetitionDatesTable> _sortedDates = _dates.ToList();
            // The dates are sorted with their type's default ordering before the calendar is built
            // from them.
            _sortedDates.Sort();
            //функция для генерирования CompetitionCalendar 
            CalendarEntityHelper.GetCalendarInfo(_calendar, Competition, IsEditCalendarInfo, _sortedDates.ToArray(),
                new ICalendarPropertyCustom[] { new CalendarPropertyCustom(){ ElementKind = CalendarElementKind.ceCheck, 
                    PropertyName = "AvoidVerify", PropertyDesc = "Игнорирование проверок"} });
            if (_calendar == null || !_calendar.Any())
                throw new CalendarCompetitionException("Невозможно сформировать календарь торгов." + Environment.NewLine +
                    "Не удалось сформировать содержимое календаря по торгам. Обратитесь за помощью в техническую поддержку.");
            // Check results from the server are marked on the new rows before they reach the
            // entity.
            CalendarEntityHelper.RefreshError(_calendar, _errors);
            Entity.Clear();
            //обновление выполняется в UI потоке
            doWordMainThread = (isSuccess) =>
            {
                // The entity has already been cleared above, so it is refilled only when the
                // callback gets success.
                if (isSuccess)
                    Entity.RefreshRange(_calendar, EntitySettings.SetFields);
            };
            return true;
        }
        #endregion refresh
    }
}
