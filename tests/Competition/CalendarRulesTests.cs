using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Client.Common.WPF.Competition.DataModel;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Messages;
using Xunit;

namespace Velvotra.Tests.Competition
{
    public class CalendarRulesTests
    {
        private class Rules : CalendarRuleControl
        {
            public Rules() : base(new CalendarRuleEntity()) { }
            protected override bool CommitEx(ref Action<bool> doWordMainThread) => true;
            protected override bool RefreshEx(ref Action<bool> doWordMainThread) => true;
        }

        // The tender calendar rules window: rules come in as CalendarRuleAll.RefreshEx hands them over
        // (SetDef, then CommitDef), «Свойства» edits a copy and loads it back, and the save sends the
        // changed rules (CommitEx: ToExports of those not Unmodified).
        [Fact]
        public void RuleEditedThroughItsCopyIsSavedAsModified()
        {
            var rules = new Rules();
            rules.CompetitionType.AppendNew(new Competition_TypeTable { Competition_Type = 1, Competition_Type_Text = "Аукцион" });
            rules.Entity.SetDef(new[]
            {
                new CalendarRuleTable { CalendarRule_Id = 5, CompetitionTypesIds = new List<int> { 1 }, TriggerStatuses = "A", CompetitionDates = "" }
            });
            rules.Entity.CommitDef();
            var rule = rules.Entity.Single();
            Assert.Equal("Аукцион", rule.CompetitionKindName);

            var copy = (CalendarRuleEntity)rule.Clone();
            copy.WorkDays = true;
            rule.Load(copy);

            var saved = rules.Entity.ToExports(x => x.State != EntityState.Unmodified).Single();
            Assert.Equal(5, saved.CalendarRule_Id);
            Assert.True(saved.WorkDays);
            Assert.Equal("A", saved.TriggerStatuses);
            Assert.Equal(new[] { 1 }, saved.CompetitionTypesIds);
            Assert.Equal(UnitState.Modified, saved.State);
        }

        // The duplicate check: a copy that differs only in the workdays flag or in a date name is another rule.
        [Fact]
        public void RulesDifferingInWorkDaysOrDateNameAreNotEqual()
        {
            var rules = new Rules();
            rules.Entity.SetDef(new[]
            {
                new CalendarRuleTable { CalendarRule_Id = 5, CompetitionTypesIds = new List<int> { 1 }, TriggerStatuses = "A", CompetitionDates = "", CompetitionDateFirstName = "Начало" }
            });
            rules.Entity.CommitDef();
            var rule = rules.Entity.Single();

            var copy = (CalendarRuleEntity)rule.Clone();
            Assert.True(rule.Equals(copy));
            copy.WorkDays = !rule.WorkDays;
            Assert.False(rule.Equals(copy));

            copy = (CalendarRuleEntity)rule.Clone();
            copy.CompetitionDateFirstName = "Конец";
            Assert.False(rule.Equals(copy));
        }
    }
}
