/*
 * Wraps one CalendarRuleTable record as an editable entity. Scalar properties read and write
 * Source directly, and most setters pass the old and new value through OnPropertyCached. Three
 * cross collections (Statuses, CompTypes, CompDates) hold the list-valued parts: ImportEx fills
 * them from comma-separated strings or an id list, and ExportEx writes them back. Changes, State,
 * HasChanges and Cancel combine the entity's own tracking with these collections. Display
 * properties look up names and descriptions in catalogs held by the attached CalendarRuleControl,
 * so they depend on Control not being null.
 */
using DevExpress.Utils;
using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Messages;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Velvotra.Client.Common.WPF.Competition.DataModel
{
    /// <summary>
    /// Equality through IEquatable compares field values and the non-deleted collection contents,
    /// not references.
    /// </summary>
    public class CalendarRuleEntity
        : EntityDataCustom<CalendarRuleEntity, CalendarRuleTable>, IEquatable<CalendarRuleEntity>
    {
        /// <summary>
        /// Separates status codes and date names inside the stored strings; the display properties
        /// use it followed by a space.
        /// </summary>
        public static char SeparatorStatus = ',';

        /// <summary>
        /// Unset numeric fields start at -1 or int.MinValue, and the empty list keeps
        /// CompetitionTypeIds from returning null on a new rule. The StateChanged subscription
        /// mirrors every entity state change into Source.State.
        /// </summary>
        public CalendarRuleEntity(IEntityCustom parent = null) : base(parent)
        {
            Source = new CalendarRuleTable()
            {
                TriggerPeriod = -1,
                CompetitionTypesIds = new List<int>() { },
                ConditionActionValue = (int)int.MinValue,
                PlacingWay_Id = -1
            };
            StateChanged += (s, e) => OnStateChanged(this, s, e);
        }

        /// <summary>
        /// Nothing is written while the entity's own State is Ignore. Unstate and Unconfirm leave
        /// Source.State as it was; the other four states map one to one onto UnitState.
        /// </summary>
        protected static void OnStateChanged(IEntityCustom<CalendarRuleTable> entity, object sender, StateChangedEventArgs e)
        {
            if (entity.State != EntityState.Ignore)
                switch (e.State)
                {
                    case EntityState.Unstate:
                    case EntityState.Unconfirm:
                        break;
                    case EntityState.Added:
                        entity.Source.State = UnitState.Added;
                        break;
                    case EntityState.Deleted:
                        entity.Source.State = UnitState.Deleted;
                        break;
                    case EntityState.Modified:
                        entity.Source.State = UnitState.Modified;
                        break;
                    case EntityState.Unmodified:
                        entity.Source.State = UnitState.Unmodified;
                        break;
                }
        }

        /// <summary>
        /// Null when no control is attached or the control is another type; every catalog lookup
        /// below goes through this property.
        /// </summary>
        public CalendarRuleControl Control { get { return base.Control is CalendarRuleControl ? base.Control as CalendarRuleControl : null; } }

        public override object UniqueId
        {
            get { return CalendarRule_Id; }
        }


        /// <summary>
        /// Status rows are keyed by the hash code of the status string and titled with its text.
        /// </summary>
        public CalendarRuleCrossEntity<Competition_StatusTable> Statuses = new CalendarRuleCrossEntity<Competition_StatusTable>()
        {
            GetId = (s) => s.Comp_Status.GetHashCode(),
            GetTitle = (s) => s.Comp_Status_Text
        };
        public CalendarRuleCrossEntity<Competition_TypeTable> CompTypes = new CalendarRuleCrossEntity<Competition_TypeTable>()
        {
            GetId = (s) => s.Competition_Type,
            GetTitle = (s) => s.Competition_Type_Text
        };

        public CalendarRuleCrossEntity<CompetitionDatesTable> CompDates = new CalendarRuleCrossEntity<CompetitionDatesTable>()
        {
            GetId = (s) => s.CompetitionDates_Id,
            GetTitle = (s) => s.Description
        };

        /// <summary>
        /// Sums the entity's own change count with the three collections, e.g. one edited field
        /// plus two added statuses gives 3.
        /// </summary>
        public override int Changes
        {
            get
            {
                return base.Changes + Statuses.Changes + CompTypes.Changes + CompDates.Changes;
            }
        }

        /// <summary>
        /// Derives the state from the combined change count instead of trusting the base. A base
        /// Modified with zero changes reads as Unmodified, as after editing a field and then
        /// restoring it. A base Unmodified with collection changes reads as Modified, so adding a
        /// status marks the rule as edited. Added, Deleted and other states pass through unchanged.
        /// </summary>
        public override EntityState State
        {
            get
            {
                var hc = Changes > 0;
                return (base.State == EntityState.Modified && !hc) ? EntityState.Unmodified :
                       (base.State == EntityState.Unmodified && hc) ? EntityState.Modified :
                       base.State;
            }
        }
        /// <summary>
        /// Unlike the other properties, the setter writes straight to Source without going through
        /// OnPropertyCached.
        /// </summary>
        public int CalendarRule_Id
        {
            get { return Source.CalendarRule_Id; }
            set { Source.CalendarRule_Id = value; }
        }
	    public int CalendarRuleType_Id
        {
            get { return Source.CalendarRuleType_Id; }
            // OnPropertyCached receives the current and new value, and its return value is what
            // gets stored.
            set { Source.CalendarRuleType_Id = OnPropertyCached(Source.CalendarRuleType_Id, value); }
        }
	    public int? TriggerAmountAction_Id
        {
            get { return Source.TriggerAmountAction_Id; }
            set { Source.TriggerAmountAction_Id = OnPropertyCached(Source.TriggerAmountAction_Id, value); }
        }
	    public decimal? TriggerAmountValue
        {
            get { return Source.TriggerAmountValue; }
            set { Source.TriggerAmountValue = OnPropertyCached(Source.TriggerAmountValue, value); }
        }
	    public int TriggerPeriod
        {
            get { return Source.TriggerPeriod; }
            set { Source.TriggerPeriod = OnPropertyCached(Source.TriggerPeriod, value); }
        }
	    public DateTime? TriggerPeriodStartDate
        {
            get { return Source.TriggerPeriodStartDate; }
            set { Source.TriggerPeriodStartDate = OnPropertyCached(Source.TriggerPeriodStartDate, value); }
        }
	    public DateTime? TriggerPeriodEndDate
        {
            get { return Source.TriggerPeriodEndDate; }
            set { Source.TriggerPeriodEndDate = OnPropertyCached(Source.TriggerPeriodEndDate, value); }
        }
	    public string TriggerStatuses
        {
            get { return Source.TriggerStatuses; }
            set { Source.TriggerStatuses = OnPropertyCached(Source.TriggerStatuses, value); }
        }
	    public string CompetitionDateFirstName
        {
            get { return Source.CompetitionDateFirstName; }
            set { Source.CompetitionDateFirstName = OnPropertyCached(Source.CompetitionDateFirstName, value); }
        }
	    public string CompetitionDateSecondName
        {
            get { return Source.CompetitionDateSecondName; }
            set { Source.CompetitionDateSecondName = OnPropertyCached(Source.CompetitionDateSecondName, value); }
        }
	    public int ConditionAction_Id
        {
            get { return Source.ConditionAction_Id; }
            set { Source.ConditionAction_Id = OnPropertyCached(Source.ConditionAction_Id, value); }
        }
	    public int ConditionActionValue
        {
            get { return Source.ConditionActionValue; }
            set { Source.ConditionActionValue = OnPropertyCached(Source.ConditionActionValue, value); }
        }
	    public bool WorkDays
        {
            get { return Source.WorkDays; }
            set { Source.WorkDays = OnPropertyCached(Source.WorkDays, value); }
        }
	    public long? PlacingWay_Id
        {
            get { return Source.PlacingWay_Id; }
            set { Source.PlacingWay_Id = OnPropertyCached(Source.PlacingWay_Id, value); }
        }
	    /// <summary>
	    /// The getter returns a fresh copy, so changing the returned list does not touch Source; it
	    /// is null when the Source list is null.
	    /// </summary>
	    public List<int> CompetitionTypeIds
        {
            get { return Source.CompetitionTypesIds?.ToList(); }
            set { Source.CompetitionTypesIds = OnPropertyCached(Source.CompetitionTypesIds, value); }
        }
	    /// <summary>
	    /// Maps to Source.CompetitionDates, a comma-separated list of date names.
	    /// </summary>
	    public string RequiredCompDates
        {
            get { return Source.CompetitionDates; }
            set { Source.CompetitionDates = OnPropertyCached(Source.CompetitionDates, value); }
        }

        /// <summary>
        /// Catalog of competition types sorted by their text; it needs an attached Control.
        /// </summary>
        public List<CalendarRuleCrossEntity<Competition_TypeTable>> CompetitionTypeCatalog => Control.CompetitionType.OrderBy(o => o.Source.Competition_Type_Text).ToList();

        /// <summary>
        /// True when the entity itself or any one of the three collections reports changes.
        /// </summary>
        public override bool HasChanges(Func<EntityState, bool> predicate = null, bool affectChilds = true)
        {
            return base.HasChanges(predicate, affectChilds) ||
                Statuses.HasChanges(predicate, affectChilds) ||
                CompDates.HasChanges(predicate, affectChilds) ||
                CompTypes.HasChanges(predicate, affectChilds);
        }

        /// <summary>
        /// The collections are rolled back only after the base cancel succeeds. In each one, an
        /// Added item is cancelled only when Deleted() returns false, and every other item is
        /// always cancelled. State is raised afterwards because it is computed from the
        /// collections.
        /// </summary>
        public override bool Cancel(Func<IEntityCustom, bool> predicate = null, bool affectChilds = true)
        {
            var res = base.Cancel(predicate, affectChilds);
            if (res)
            {
                Statuses.Cancel((e) => e.State == EntityState.Added ? !e.Deleted() : true, true);
                CompTypes.Cancel((e) => e.State == EntityState.Added ? !e.Deleted() : true, true);
                CompDates.Cancel((e) => e.State == EntityState.Added ? !e.Deleted() : true, true);
                OnPropertyChanged("State");
            }
            return res;
        }

        /// <summary>
        /// After a successful base import, each collection is cleared and refilled from Source.
        /// Statuses come from splitting TriggerStatuses on the separator, so "A,,B" gives two rows,
        /// A and B. Type ids become catalog rows. Dates are matched against the catalog filtered by
        /// the current type ids, which come from Source.
        /// </summary>
        protected override bool ImportEx(CalendarRuleTable source)
        {
            var res = base.ImportEx(source);

            if (res)
            {
                Statuses.Clear();
                Statuses.SetDef(Statuses2Table(Source.TriggerStatuses));

                CompTypes.Clear();
                CompTypes.SetDef(CompetitionTypeIdsToTable(Source.CompetitionTypesIds));

                CompDates.Clear();
                CompDates.SetDef(CompetitionDates2Table(Source.CompetitionDates));
            }
            return res;
        }

        /// <summary>
        /// Each collection commits its pending items before its non-deleted rows are serialized
        /// back into the matching Source field. These Source fields are set after base.ExportEx has
        /// produced res.
        /// </summary>
        protected override CalendarRuleTable ExportEx()
        {
            var res = base.ExportEx();

            Statuses.CommitDef();
            Source.TriggerStatuses = Table2Statuses(Statuses.AsCustomers);

            CompTypes.CommitDef();
            Source.CompetitionTypesIds = TableToCompetitionsTypeIds(CompTypes.AsCustomers);

            CompDates.CommitDef();
            Source.CompetitionDates = Table2CompetitionDates(CompDates.AsCustomers);

            return res;
        }

        /// <summary>
        /// The clone gets its own state handler and its own Source, rebuilt from a serialized copy,
        /// so the two entities never share the record. Each collection is committed first, so the
        /// new collection created by CreateNew is filled from settled items.
        /// </summary>
        protected override object CloneEx()
        {
            var result = (base.CloneEx() as CalendarRuleEntity);
            result.StateChanged += (s, e) => OnStateChanged(result, s, e);
            using (var m = new System.IO.MemoryStream())
            {
                Source.Write(m);
                m.Position = 0;
                result.Source = new CalendarRuleTable(m);
                Statuses.CommitDef();
                result.Statuses = Statuses.CreateNew();
                result.Statuses.ReloadRange(Statuses);

                CompTypes.CommitDef();
                result.CompTypes = CompTypes.CreateNew();
                result.CompTypes.ReloadRange(CompTypes);

                CompDates.CommitDef();
                result.CompDates = CompDates.CreateNew();
                result.CompDates.ReloadRange(CompDates);
            }

            return result;
        }

        /// <summary>
        /// Source is replaced by a serialized copy of the other entity's record, and the
        /// collections are refilled from it. The cast assumes the entity is a CalendarRuleEntity.
        /// Change notifications are then raised for every bound property, including the computed
        /// RuleDescription, so views refresh; the method returns true in every case.
        /// </summary>
        protected override bool LoadEx(IEntityCustom<CalendarRuleTable> entity)
        {
            using (var m = new System.IO.MemoryStream())
            {
                entity.Source.Write(m);
                m.Position = 0;
                Source = new CalendarRuleTable(m);
                Statuses.Clear();
                Statuses.ReloadRange((entity as CalendarRuleEntity).Statuses);
                CompTypes.Clear();
                CompTypes.ReloadRange((entity as CalendarRuleEntity).CompTypes);
                CompDates.Clear();
                CompDates.ReloadRange((entity as CalendarRuleEntity).CompDates);
            }
            OnPropertyChanged(nameof(CalendarRuleType_Id));
            OnPropertyChanged(nameof(TriggerAmountAction_Id));
            OnPropertyChanged(nameof(TriggerAmountValue));
            OnPropertyChanged(nameof(TriggerPeriod));
            OnPropertyChanged(nameof(TriggerPeriodStartDate));
            OnPropertyChanged(nameof(TriggerPeriodEndDate));
            OnPropertyChanged(nameof(TriggerStatuses));
            OnPropertyChanged(nameof(RequiredCompDates));
            OnPropertyChanged(nameof(CompetitionDateFirstName));
            OnPropertyChanged(nameof(CompetitionDateSecondName));
            OnPropertyChanged(nameof(ConditionAction_Id));
            OnPropertyChanged(nameof(ConditionActionValue));
            OnPropertyChanged(nameof(WorkDays));
            OnPropertyChanged(nameof(PlacingWay_Id));
            OnPropertyChanged(nameof(CompetitionTypeIds));
            OnPropertyChanged(nameof(RuleDescription));

            return true;
        }

        /// <summary>
        /// CalendarRule_Id is not compared. A null name and an empty name count as equal. Type ids
        /// are sorted before comparing, so [3,1] equals [1,3], but duplicates still matter: [1,1,3]
        /// differs from [1,3]. Statuses and dates compare their sorted, non-deleted names.
        /// </summary>
        public bool Equals(CalendarRuleEntity other)
        {
            return
                    CalendarRuleType_Id == other.CalendarRuleType_Id &&
                    TriggerPeriod == other.TriggerPeriod &&
                    ((string.IsNullOrEmpty(CompetitionDateFirstName) && string.IsNullOrEmpty(other.CompetitionDateFirstName)) || (CompetitionDateFirstName == other.CompetitionDateFirstName)) &&
                    ((string.IsNullOrEmpty(CompetitionDateSecondName) && string.IsNullOrEmpty(other.CompetitionDateSecondName)) || (CompetitionDateSecondName == other.CompetitionDateSecondName)) &&
                    TriggerAmountAction_Id == other.TriggerAmountAction_Id &&
                    TriggerAmountValue == other.TriggerAmountValue &&
                    PlacingWay_Id == other.PlacingWay_Id &&
                    ConditionAction_Id == other.ConditionAction_Id &&
                    ConditionActionValue == other.ConditionActionValue &&
                    WorkDays == other.WorkDays &&
                    TriggerPeriodStartDate == other.TriggerPeriodStartDate &&
                    TriggerPeriodEndDate == other.TriggerPeriodEndDate &&
                    CompetitionTypeIds.OrderBy(x => x).SequenceEqual(other.CompetitionTypeIds.OrderBy(x => x)) &&
                    GetStatusesFromTable(Statuses).SequenceEqual(GetStatusesFromTable(other.Statuses)) &&
                    GetCompetitionDatesFromTable(CompDates).SequenceEqual(GetCompetitionDatesFromTable(other.CompDates));
        }

        

        /// <summary>
        /// Empty segments from doubled or trailing separators are dropped.
        /// </summary>
        public static Competition_StatusTable[] Statuses2Table(string statuses)
        {
            return statuses.Split(SeparatorStatus).Where(x => !string.IsNullOrEmpty(x)).
                    Select(x => new Competition_StatusTable() { Comp_Status = x }).ToArray();
        }

        

        /// <summary>
        /// Joins the non-deleted status codes in collection order, e.g. rows A and B give "A,B".
        /// </summary>
        public static string Table2Statuses(IEnumerable<IEntityCustom<Competition_StatusTable>> statuses)
        {
            return string.Join(SeparatorStatus.ToString(), statuses.Where(x => x.State != EntityState.Deleted).Select(x => x.Source.Comp_Status));
        }

        /// <summary>
        /// Sorted so that Equals ignores the order of the statuses.
        /// </summary>
        public static IEnumerable<string> GetStatusesFromTable(IEnumerable<IEntityCustom<Competition_StatusTable>> statuses)
        {
            return statuses.Where(x => x.State != EntityState.Deleted).Select(x => x.Source.Comp_Status).OrderBy(x => x).Select(x => x);
        }

        

        /// <summary>
        /// The result follows the catalog's text order, not the input order, and ids missing from
        /// the catalog are dropped.
        /// </summary>
        public List<Competition_TypeTable> CompetitionTypeIdsToTable(List<int> competitionTypeIds)
        {
            return CompetitionTypeCatalog.Where(x => competitionTypeIds.Contains(x.Source.Competition_Type)).Select(s => s.Source).ToList();
        }

        /// <summary>
        /// Deleted rows are left out of the stored id list.
        /// </summary>
        public List<int> TableToCompetitionsTypeIds(IEnumerable<IEntityCustom<Competition_TypeTable>> CompetitionTypeTable)
        {
            return CompetitionTypeTable.Where(x => x.State != EntityState.Deleted).Select(s => s.Source.Competition_Type).ToList();
        }

        

        /// <summary>
        /// Keeps catalog dates whose type is among CompetitionTypeIds and whose name appears in the
        /// list, copying each one so that collection items do not share catalog objects. It returns
        /// null when no Control is attached.
        /// </summary>
        public CompetitionDatesTable[] CompetitionDates2Table(string dates)
        {
            var datelist = dates.Split(SeparatorStatus).Where(x => !string.IsNullOrEmpty(x));
            return
                Control?.CompetitionDates.Select(s => s.Source).Where(w => CompetitionTypeIds.Contains(w.CompetitionType) && datelist.Contains(w.Name)).Select(x => x.Copy()).ToArray();
        }

        /// <summary>
        /// Joins the non-deleted date names with the separator, in collection order.
        /// </summary>
        public static string Table2CompetitionDates(IEnumerable<IEntityCustom<CompetitionDatesTable>> dates)
        {
            return string.Join(SeparatorStatus.ToString(), dates.Where(x => x.State != EntityState.Deleted).Select(x => x.Source.Name));
        }

        /// <summary>
        /// Sorted so that Equals ignores the order of the dates.
        /// </summary>
        public static IEnumerable<string> GetCompetitionDatesFromTable(IEnumerable<IEntityCustom<CompetitionDatesTable>> dates)
        {
            return dates.Where(x => x.State != EntityState.Deleted).Select(x => x.Source.Name).OrderBy(x => x).Select(x => x);
        }

        /// <summary>
        /// Looks up the rule type by id in the control catalog; with no control or no match it
        /// returns the fixed fallback text.
        /// </summary>
        public string RuleKindName => Control?.CalendarRuleType.FirstOrDefault(t => t.Source.CalendarRuleType_Id == CalendarRuleType_Id)?.Source.Name ?? "Нет информации";

        public string RuleKindDesc => Control?.CalendarRuleType.FirstOrDefault(t => t.Source.CalendarRuleType_Id == CalendarRuleType_Id)?.Source.Description ?? "Нет информации";

        /// <summary>
        /// Joins the texts of the catalog types whose ids are selected, using ", ".
        /// </summary>
        public string CompetitionKindName => string.Join(", ", Control?.CompetitionType.Where(t => CompetitionTypeIds.Contains(t.Source.Competition_Type)).Select(s => s.Source.Competition_Type_Text)) ?? "Нет информации";

        /// <summary>
        /// Builds the description followed by quoted names, e.g. description X with dates a and b
        /// gives "X: 'a', 'b'". Type 4 takes the names from RequiredCompDates; every other type
        /// uses the first and second date names.
        /// </summary>
        public string RuleDescription => $"{RuleKindDesc}: '{string.Join("', '", CalendarRuleType_Id == 4 /*"Требуемое мероприятие"*/ ? RequiredeCompetitionDates : CompetitionDates)}'";

        /// <summary>
        /// Takes the catalog dates for the selected types whose name matches either configured
        /// name, keeping one entry per name. If the first group is not the first name, the sequence
        /// is reversed so the first-name date comes first. For example, groups [second, first]
        /// become [first, second]. Descriptions are then returned in that order.
        /// </summary>
        public string[] CompetitionDates
        {
            get
            {
                var dates = Control?.CalendarDates.Where(t => CompetitionTypeIds.Contains(t.Source.CompetitionType) && (t.Source.Name == CompetitionDateFirstName || t.Source.Name == CompetitionDateSecondName)).GroupBy(g => g.Name).Select(s => new { Name = s.Key, CompetitionDate = s.Select(p => p).FirstOrDefault() });
                return !(dates.Any() && dates.FirstOrDefault()?.Name != CompetitionDateFirstName)
                    ? dates.Select(x => x.CompetitionDate?.Source?.Description).ToArray()
                    : dates.Reverse().Select(x => x.CompetitionDate?.Source?.Description).ToArray();
            }
        }

        /// <summary>
        /// Descriptions of the required dates resolved by CompetitionDates2Table.
        /// </summary>
        public string[] RequiredeCompetitionDates => CompetitionDates2Table(RequiredCompDates).Select(x => x.Description).ToArray();

        /// <summary>
        /// Null when every status is deleted. Otherwise it joins the catalog texts with ", ", and a
        /// status missing from the catalog adds an empty entry.
        /// </summary>
        public string RuleStatuses => Statuses.Where(x => x.State != EntityState.Deleted).Any() ? string.Join(SeparatorStatus.ToString() + " ", Statuses.Where(x => x.State != EntityState.Deleted).Select(x => Control?.CompetitionStatuses.FirstOrDefault(t => t.Source.Comp_Status == x.Source.Comp_Status)?.Source.Comp_Status_Text)) ?? "Нет информации" : null;

        /// <summary>
        /// Same pattern as RuleStatuses, resolving each non-deleted type id to its catalog text.
        /// </summary>
        public string RuleCompTypes => CompTypes.Where(x => x.State != EntityState.Deleted).Any() ? string.Join(SeparatorStatus.ToString() + " ", CompTypes.Where(x => x.State != EntityState.Deleted).Select(x => Control?.CompetitionType.FirstOrDefault(t => t.Source.Competition_Type == x.Source.Competition_Type)?.Source.Competition_Type_Text)) ?? "Нет информации" : null;

        /// <summary>
        /// For each non-deleted date name, uses the description of the first catalog date with that
        /// name; null when no date remains.
        /// </summary>
        public string RuleCompDates => CompDates.Where(w => w.State != EntityState.Deleted).Any() ? string.Join(SeparatorStatus.ToString() + " ", CompDates.Where(w => w.State != EntityState.Deleted).Select(sel => Control?.CompetitionDates.Select(s => s.Source).Where(w => w.Name == sel.Source.Name).GroupBy(g => g.Name).Select(s => new { Name = s.Key, CompetitionDate = s.Select(p => p).FirstOrDefault() }).FirstOrDefault()?.CompetitionDate?.Description)) ?? "Нет информации" : null;
    }
}
