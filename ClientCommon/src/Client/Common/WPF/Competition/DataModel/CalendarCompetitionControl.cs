/*
 * Base controller for one competition's trading calendar, built on the diagnostics entity control
 * around a CalendarPropertyEntity. The constructor sets the captions shown while saving and
 * refreshing. The competition id, competition field dictionary, edit flag and day-off list have
 * protected setters, so only subclasses fill them.
 */
using Velvotra.Common.WPF.Tools.DataSource;
using System;
using System.Collections.Generic;

namespace Velvotra.Client.Common.WPF.Competition.DataModel
{
    internal abstract class CalendarCompetitionControl : EntityControlDiagnostics<CalendarPropertyEntity>
    {
        protected CalendarCompetitionControl(CalendarPropertyEntity entity) : base(entity)
        {
            InfCommit = "Сохранение календаря торгов";
            InfRefresh = "Обновление календаря торгов";
        }

        public int CompetitionId { get; protected set; }

        public Dictionary<string, object> Competition { get; protected set; }

        public bool IsEditCalendarInfo { get; protected set; }

        public DateTime[] DayOff { get; protected set; }
    }

    internal class CalendarCompetitionControlEmpty : CalendarCompetitionControl
    {
        public CalendarCompetitionControlEmpty() : base(new CalendarEntityEmpty())
        {
        }

        public CalendarCompetitionControlEmpty(CalendarEntityEmpty entity) : base(entity)
        {
        }

        protected override bool CommitEx(ref Action<bool> doWordMainThread) => false;
        protected override bool RefreshEx(ref Action<bool> doWordMainThread) => false;
    }
}
