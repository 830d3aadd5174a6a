/*
 * Base controller for trading calendar rules, holding the lookup lists the rule editor picks from.
 * Each list is a CalendarRuleCrossEntity set up with selectors that map a row to an id (or long
 * id), a title and sometimes a name. The Fill methods clear a list and seed it with sentinel rows
 * whose ids are DummyForLogic (-1) or DummyForPeriod (-2). The empty variant does nothing on
 * commit or refresh.
 */
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Messages;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Velvotra.Client.Common.WPF.Competition.DataModel
{
    public abstract class CalendarRuleControl : EntityControlDiagnostics<CalendarRuleEntity>
    {
        public CalendarRuleCrossEntity<Competition_TypeTable> CompetitionType { get; set; }
            = new CalendarRuleCrossEntity<Competition_TypeTable>(null)
            {
                GetId = s => s.Competition_Type,
                GetTitle = s => s.Competition_Type_Text,
            };

        public CalendarRuleCrossEntity<CalendarRuleTypeTable> CalendarRuleType { get; set; }
            = new CalendarRuleCrossEntity<CalendarRuleTypeTable>(null)
            {
                GetId = s => s.CalendarRuleType_Id,
                GetTitle = s => s.Name,
            };

        public CalendarRuleCrossEntity<CalendarRuleActionTable> CalendarRuleAction { get; set; }
            = new CalendarRuleCrossEntity<CalendarRuleActionTable>(null)
            {
                GetId = s => s.CalendarRuleAction_Id,
                GetTitle = s => s.Name,
            };

        public CalendarRuleCrossEntity<CompetitionDatesTable> CalendarDates { get; set; }
            = new CalendarRuleCrossEntity<CompetitionDatesTable>(null)
            {
                GetId = s => s.CompetitionDates_Id,
                GetTitle = s => s.Description,
                GetName = s => s.Name,
            };

        public CalendarRuleCrossEntity<KeyValuePair<int, string>> CalendarPeriods { get; set; }
            = new CalendarRuleCrossEntity<KeyValuePair<int, string>>(null)
            {
                GetId = s => s.Key,
                GetTitle = s => s.Value,
            };

        /// <summary>
        /// The id is the hash of the status string, so text status codes become integer ids.
        /// </summary>
        public CalendarRuleCrossEntity<Competition_StatusTable> CompetitionStatuses
            = new CalendarRuleCrossEntity<Competition_StatusTable>(null)
            {
                GetId = s => s.Comp_Status.GetHashCode(),
                GetTitle = s => s.Comp_Status_Text,
            };

        /// <summary>
        /// Uses GetLongId instead of GetId, matching PlacingWay's Id.
        /// </summary>
        public CalendarRuleCrossEntity<PlacingWay> PlacingWay { get; set; }
            = new CalendarRuleCrossEntity<PlacingWay>(null)
            {
                GetLongId = s => s.Id,
                GetTitle = s => s.Name,
            };

        /// <summary>
        /// Set up exactly like CalendarDates but kept as a separate list.
        /// </summary>
        public CalendarRuleCrossEntity<CompetitionDatesTable> CompetitionDates { get; set; }
            = new CalendarRuleCrossEntity<CompetitionDatesTable>(null)
            {
                GetId = s => s.CompetitionDates_Id,
                GetTitle = s => s.Description,
                GetName = s => s.Name,
            };
        /// <summary>
        /// Sentinel ids for the seeded rows: -1 marks an "all" or "current" choice and -2 the
        /// period-selection choice.
        /// </summary>
        public int DummyForLogic { get; } = -1;
        public int DummyForPeriod { get; } = -2;

        protected CalendarRuleControl(CalendarRuleEntity entity) : base(entity)
        {
            InfCommit = "Сохранение правил календаря торгов";
            InfRefresh = "Обновление правил календаря торгов";
        }

        /// <summary>
        /// Produces 14 rows: the two sentinels, then months 1 to 12 with the number in brackets
        /// before the current culture's month name, such as "[3] March" in an English culture.
        /// </summary>
        protected virtual void FillCalendarPeriods()
        {
            if (CalendarPeriods.Any())
                CalendarPeriods.Clear();

            CalendarPeriods.AppendNew(new KeyValuePair<int, string>(DummyForLogic, "**Для всех**"));
            CalendarPeriods.AppendNew(new KeyValuePair<int, string>(DummyForPeriod, "**Выбор периода**"));

            for (int m = 1; m < 13; m++)
            {
                CalendarPeriods.AppendNew(new KeyValuePair<int, string>(m, string.Format("[{1}] {0}", CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(m), m)));
            }
        }

        /// <summary>
        /// Leaves only one row, the "current date" sentinel, which uses DummyForLogic as both its
        /// id and its competition type and has UseTime set.
        /// </summary>
        protected virtual void FillCalendarDates()
        {
            if (CalendarDates.Any())
                CalendarDates.Clear();

            CalendarDates.AppendNew(new CompetitionDatesTable { CompetitionDates_Id = DummyForLogic, Name = "DummyForLogic", Description = "**Текущая дата**", CompetitionType = DummyForLogic, UseTime = true });
        }

        /// <summary>
        /// Leaves only the "not specified" sentinel, keyed by DummyForLogic.
        /// </summary>
        protected virtual void FillPlacingWays()
        {
            if (PlacingWay.Any())
                PlacingWay.Clear();

            PlacingWay.AppendNew(new PlacingWay { Id = DummyForLogic, Name = "**Не указан**", CompetitionType = DummyForLogic });
        }

        /// <summary>
        /// Wraps doWork in a lambda and passes it, with the completion handler, to the base
        /// ExecuteAsync.
        /// </summary>
        protected void ExecWaitAsync(Window owner, Action<object, System.ComponentModel.DoWorkEventArgs> doWork, Action<object, System.ComponentModel.RunWorkerCompletedEventArgs> runWorkerCompleted)
        {
            base.ExecuteAsync((s, e) => { doWork(s, e); }, runWorkerCompleted);
        }
    }

    internal class CalendarRuleControlEmpty : CalendarRuleControl
    {
        public CalendarRuleControlEmpty() : base(new CalendarRuleEntityEmpty())
        {
        }

        public CalendarRuleControlEmpty(CalendarRuleEntityEmpty entity) : base(entity)
        {
        }

        protected override bool CommitEx(ref Action<bool> doWordMainThread) => false;
        protected override bool RefreshEx(ref Action<bool> doWordMainThread) => false;
    }
}
