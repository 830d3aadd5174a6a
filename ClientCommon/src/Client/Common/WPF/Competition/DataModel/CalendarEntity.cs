/*
 * Data model for a competition's calendar fields. CalendarProperty holds one field's raw values.
 * CalendarPropertyEntity wraps it with change caching, validation and a parent–child tree, and its
 * Error and Detail go silent when a sibling named "AvoidVerify" is true. CalendarEntityHelper
 * builds the field list from a competition dictionary and a table of date definitions, writes
 * edited values back into the dictionary, and spreads server messages onto fields by id.
 */
using Velvotra.Common;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Common.WPF.Tools.PropertyAttribute;
using Velvotra.Common.WPF.Tools.PropertyNotification;
using Velvotra.Messages;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;

#pragma warning disable CS0659

namespace Velvotra.Client.Common.WPF.Competition.DataModel
{
    /// <summary>
    /// Bare descriptor for an extra, non-date calendar field; GetCalendarInfo accepts an array of
    /// these as calendarOthers.
    /// </summary>
    internal struct CalendarPropertyCustom : ICalendarPropertyCustom
    {
        public CalendarElementKind ElementKind { get; set; }

        public string PropertyDesc { get; set; }

        public string PropertyName { get; set; }

        public bool IsRequired { get; set; }
    }

    internal class CalendarProperty : ICalendarProperty, ICalendarPropertyCustom
    {
        public bool IsVisible { get; set; } = true;

        public CalendarProperty()
        {
        }

        /// <summary>
        /// Builds a field from a date definition: UseTime selects a timestamp kind instead of a
        /// plain date, and DefaultTime keeps only the hour, minute and second of the definition's
        /// default time.
        /// </summary>
        public CalendarProperty(CompetitionDatesTable dateInf)
            : this()
        {
            Id = dateInf.CompetitionDates_Id;
            PropertyName = dateInf.Name;
            PropertyDesc = dateInf.Description;
            ElementKind = dateInf.UseTime ? CalendarElementKind.ceTimeStamp : CalendarElementKind.ceDateTime;
            DefaultTime = new TimeSpan(dateInf.DefaultTime.Hour, dateInf.DefaultTime.Minute, dateInf.DefaultTime.Second);
        }

        public int Id { get; set; }

        public string PropertyName { get; set; }

        public string PropertyDesc { get; set; }

        public object PropertyValue { get; set; }

        public string Error { get; set; }

        public string Detail { get; set; }

        public bool IsReadOnly { get; set; }

        public bool IsRequired { get; set; }
        public CalendarElementKind ElementKind { get; set; }

        public TimeSpan DefaultTime { get; set; }
    }

    internal class CalendarPropertyEntity : EntityDataCustom<CalendarPropertyEntity, CalendarProperty>, ICalendarProperty, ICalendarPropertyCustom, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Created in the constructor with this entity and used by PropertyValue, HasValidate and
        /// the grid error indexer, so it is shared by all validation paths.
        /// </summary>
        protected PropertyChangedValidation Validation;

        public CalendarPropertyEntity(IEntityCustom parent = null)
            : base(parent)
        {
            Source = new CalendarProperty();
            Validation = new PropertyChangedValidation(this);
        }

        /// <summary>
        /// Combines the numeric id with the name hash, so two fields sharing an Id but differing in
        /// name get different keys.
        /// </summary>
        public override object UniqueId { get => Id + (PropertyName.GetHashCode() * 2); }

        public int Id
        {
            get { return Source.Id; }
            set { Source.Id = value; }
        }

        public string PropertyName
        {
            get { return Source.PropertyName; }
            set { Source.PropertyName = this.OnPropertyCached(Source.PropertyName, value); }
        }

        public string PropertyDesc
        {
            get { return Source.PropertyDesc; }
            set { Source.PropertyDesc = this.OnPropertyCached(Source.PropertyDesc, value); }
        }

        [RequiredNotIf("IsRequired", true, ErrorMessage = "Необходимо заполнить.")]
        public object PropertyValue
        {
            // The validation wrapper runs only for required fields; others return the stored value
            // directly.
            get
            {
                if (IsRequired)
                    return Validation.OnGetValid("PropertyValue", Source.PropertyValue);

                return Source.PropertyValue;
            }
            set
            {
                // All of this runs only when the value actually changes; the notifications at the
                // end run on every set.
                if (!Equals(Source.PropertyValue, value))
                {
                    // Must run before caching so that the adjusted value, not the raw one, is
                    // stored.
                    SetDefaultTime(ref value);
                    Source.PropertyValue = IsRequired ? Validation.OnSetValid("PropertyValue", this.OnPropertyCached(Source.PropertyValue, value)) : this.OnPropertyCached(Source.PropertyValue, value);

                    // Cleared on Source directly, bypassing the Error and Detail setters and their
                    // Cached() calls, because an edited value makes old server messages stale.
                    Source.Detail = null;
                    Source.Error = null;

                    // The "AvoidVerify" field controls whether every sibling shows Error and
                    // Detail, so the parent and its bindings are told to re-read.
                    if(PropertyName == "AvoidVerify")
                    {
                        ParentEntity?.OnPropertyChanged("AvoidVerify");
                        ParentEntity?.ResetBindings();
                    }
                }

                // Raised even when the value did not change, so bound message views always re-read
                // Error and Detail after an edit attempt.
                OnPropertyChanged("Detail");
                OnPropertyChanged("Error");
            }
        }

        public string Error
        {
            get
            {
                if (AvoidVerify == true) // Пропускаем, при условии что это полностью сохраненный в базе тип
                    return null;

                return Source.Error;
            }
            set
            {
                if (!Equals(Source.Error, value))
                {
                    // Cached() is called before the new text is stored, while the old text is
                    // still in Source.
                    Cached();
                    Source.Error = value;
                    OnPropertyChanged("Error");
                }
            }
        }

        public string Detail
        {
            get
            {
                if (AvoidVerify == true) // Пропускаем, при условии что это полностью сохраненный в базе тип
                    return null;

                return Source.Detail;
            }
            set
            {
                if (!Equals(Source.Detail, value))
                {
                    // This raises a change for Detail.
                    Cached();
                    Source.Detail = value;
                    OnPropertyChanged("Detail");
                }
            }
        }

        public bool IsReadOnly
        {
            get { return Source.IsReadOnly; }
            set { Source.IsReadOnly = value; OnPropertyChanged("IsReadOnly"); }
        }

        public bool IsVisible
        {
            get { return Source.IsVisible; }
            set { Source.IsVisible = value; OnPropertyChanged("IsVisible"); }
        }

        public bool IsRequired
        {
            get { return Source.IsRequired; }
            set { Source.IsRequired = value; OnPropertyChanged("IsRequired"); }
        }

        public CalendarElementKind ElementKind => Source.ElementKind;

        /// <summary>
        /// Time of day applied to a plain date field's first chosen date; see SetDefaultTime.
        /// </summary>
        public TimeSpan DefaultTime => Source.DefaultTime;

        /// <summary>
        /// Builds a new CalendarProperty so the clone never shares its Source with the original;
        /// IsRequired and IsVisible are carried over as well.
        /// </summary>
        protected override object CloneEx()
        {
            var clone = base.CloneEx() as CalendarPropertyEntity;

            clone.Source = new CalendarProperty
            {
                Id = Source.Id,
                PropertyName = Source.PropertyName,
                PropertyDesc = Source.PropertyDesc,
                PropertyValue = Source.PropertyValue,
                Error = Source.Error,
                Detail = Source.Detail,
                IsReadOnly = Source.IsReadOnly,
                IsRequired = Source.IsRequired,
                IsVisible = Source.IsVisible,
                ElementKind = Source.ElementKind,
                DefaultTime = Source.DefaultTime
            };

            return clone;
        }

        /// <summary>
        /// The base import can change what the getters return, so bindings to Error and Detail are
        /// told to re-read.
        /// </summary>
        protected override bool ImportEx(CalendarProperty source)
        {
            var ret = base.ImportEx(source);
            OnPropertyChanged("Detail");
            OnPropertyChanged("Error");

            return ret;
        }

        /// <summary>
        /// Same as ImportEx, but PropertyValue is also announced because a load brings in a new
        /// value.
        /// </summary>
        protected override bool LoadEx(IEntityCustom<CalendarProperty> entity)
        {
            var ret = base.LoadEx(entity);
            OnPropertyChanged("PropertyValue");
            OnPropertyChanged("Detail");
            OnPropertyChanged("Error");

            return ret;
        }

        /// <summary>
        /// Cancelling the "AvoidVerify" field can change whether siblings show messages, so the
        /// parent is notified as in the PropertyValue setter.
        /// </summary>
        public override bool Cancel(Func<IEntityCustom, bool> predicate = null, bool affectChilds = true)
        {
            var ret = base.Cancel(predicate, affectChilds);

            if (PropertyName == "AvoidVerify")
            {
                ParentEntity?.OnPropertyChanged("AvoidVerify");
                ParentEntity?.ResetBindings();
            }

            return ret;
        }

        /// <summary>
        /// True only when this entity's own validation passes and every child's HasValidate passes,
        /// which checks the whole subtree recursively; exclude applies only to this entity's own
        /// check.
        /// </summary>
        public virtual bool HasValidate(IEnumerable<string> exclude = null) =>
            Validation.HasValidate(exclude) && !this.Any(x => !x.HasValidate());

        /// <summary>
        /// Grid cells read their per-column error text here, and it comes straight from the
        /// validation helper.
        /// </summary>
        string System.ComponentModel.IDataErrorInfo.this[string propertyName] // Для ошибок, возникающих в гриде
        {
            get
            {
                return Validation.OnValidate(propertyName);
            }
        }

        /// <summary>
        /// The whole-object error is always empty; errors are reported per property only.
        /// </summary>
        string System.ComponentModel.IDataErrorInfo.Error => string.Empty;

        /// <summary>
        /// Applies DefaultTime only when a plain date field gets its first value: with DefaultTime
        /// 10:30, picking a day at midnight stores that day at 10:30. Timestamp fields and later
        /// edits keep the time as picked.
        /// </summary>
        private void SetDefaultTime(ref object value)
        {
            if (Source.PropertyValue == null && ElementKind == CalendarElementKind.ceDateTime)
            {
                if (value is DateTime date)
                    value = new DateTime(date.Year, date.Month, date.Day).Add(DefaultTime);
            }
        }

        /// <summary>
        /// Null when there is no parent or the parent is not a calendar entity, so callers fall
        /// back to searching this entity's own children.
        /// </summary>
        private CalendarPropertyEntity ParentEntity
        {
            get
            {
                if (Parent == null)
                    return null;

                if (!(Parent is CalendarPropertyEntity))
                    return null;

                return (Parent as CalendarPropertyEntity);
            }
        }

        /// <summary>
        /// Reads the value of the child named "AvoidVerify" from the parent if there is one,
        /// otherwise from this entity; null when no such field exists or its value is null.
        /// </summary>
        public bool? AvoidVerify
        {
            get
            {
                if (ParentEntity == null)
                    return (bool?)this.FirstOrDefault(x => x.PropertyName == "AvoidVerify")?.PropertyValue;
                else
                    return (bool?)ParentEntity.FirstOrDefault(x => x.PropertyName == "AvoidVerify")?.PropertyValue;
            }
        }

        /// <summary>
        /// Same lookup as AvoidVerify, for the field named "PublicWWW".
        /// </summary>
        public bool? PublicWWW
        {
            get
            {
                if (ParentEntity == null)
                    return (bool?)this.FirstOrDefault(x => x.PropertyName == "PublicWWW")?.PropertyValue;
                else
                    return (bool?)ParentEntity.FirstOrDefault(x => x.PropertyName == "PublicWWW")?.PropertyValue;
            }
        }
    }

    internal class CalendarEntityEmpty : CalendarPropertyEntity
    {
        public CalendarEntityEmpty(IEntityCustom parent = null) : base(parent)
        {
        }
    }

    internal static class CalendarEntityHelper
    {
        /// <summary>
        /// Sets Error to null on the entity and, recursively, on every descendant; returns false
        /// only for a null entity.
        /// </summary>
        public static bool ClearError(this CalendarPropertyEntity entity)
        {
            if (entity == null)
                return false;

            entity.Error = null;

            // Each child is cast to CalendarPropertyEntity, so the tree must hold only that type.
            foreach (CalendarPropertyEntity child in entity)
                ClearError(child);

            return true;
        }

        /// <summary>
        /// Routes server messages to fields by id: Error-type text goes to Error, and Information,
        /// Warning and Unknown text go to Detail. Returns false only when either argument is null.
        /// </summary>
        public static bool RefreshError(this IEnumerable<ICalendarProperty> properties, ErrorMessage[] errors)
        {
            if (properties == null || errors == null)
                return false;

            // Per id, Key records that Error was already reset in this call and Value that Detail
            // was, so old text is cleared once and later messages for the same id are appended.
            Dictionary<int, KeyValuePair<bool, bool>> markups = new Dictionary<int, KeyValuePair<bool, bool>>();
            // Field ids must be unique, because ToDictionary throws on a duplicate key.
            Dictionary<int, ICalendarProperty> propsCollection = properties.ToDictionary(x => x.Id);

            // ObjectName holds comma-separated field ids: "5,,7" yields 5, -1, 7, and an empty
            // ObjectName yields the single id 0. A non-numeric entry makes int.Parse throw. Ids
            // with no matching field are skipped.
            foreach (KeyValuePair<IEnumerable<int>, ErrorMessage> messCollection in errors.ToDictionary(y => string.IsNullOrEmpty(y.ObjectName) ? new int[] { 0 } : y.ObjectName.Split(',').Select(s => string.IsNullOrEmpty(s) ? -1 : int.Parse(s))))
            {
                foreach (var id in messCollection.Key)
                {
                    if (propsCollection.ContainsKey(id))
                    {
                        switch (messCollection.Value.Type)
                        {
                            case MessageType.Error:
                                if (!markups.ContainsKey(id) || !markups[id].Key)
                                {
                                    markups[id] = new KeyValuePair<bool, bool>(true, markups.ContainsKey(id) ? markups[id].Value : false);
                                    propsCollection[id].Error = null;
                                }

                                // Appends the message, with a newline between messages: two errors
                                // for id 5 give "first\nsecond".
                                propsCollection[id].Error += (string.IsNullOrEmpty(propsCollection[id].Error) ? "" : "\n") + messCollection.Value.Text;
                                break;
                            case MessageType.Information:
                            case MessageType.Warning:
                            case MessageType.Unknown:
                                if (!markups.ContainsKey(id) || !markups[id].Value)
                                {
                                    markups[id] = new KeyValuePair<bool, bool>(markups.ContainsKey(id) ? markups[id].Key : false, true);
                                    propsCollection[id].Detail = null;
                                }

                                propsCollection[id].Detail += (string.IsNullOrEmpty(propsCollection[id].Detail) ? "" : "\n") + messCollection.Value.Text;
                                break;
                        }
                    }
                }

                // Blanks ObjectName on the caller's message once it is processed, which changes
                // the errors array passed in.
                messCollection.Value.ObjectName = string.Empty;
            }

            return true;
        }

        /// <summary>
        /// Appends one field per date definition, then the extra fields, to the list passed in and
        /// returns that same list. Returns null if properties, competition or calendarDates is
        /// null. When calendarDates is empty nothing is added, not even calendarOthers.
        /// </summary>
        public static IEnumerable<CalendarProperty> GetCalendarInfo(this IList<CalendarProperty> properties, Dictionary<string, object> competition,
            bool editCalendar, CompetitionDatesTable[] calendarDates, ICalendarPropertyCustom[] calendarOthers = null)
        {
            if (properties == null || competition == null || calendarDates == null)
                return null;

            var compStatus = competition.GetValue<string>("Comp_Status");
            var isEditable = competition.GetValue<bool>("IsEditable");
            if (calendarDates.Any())
            {
                foreach (CompetitionDatesTable dateInf in calendarDates)
                {
                    // A date name missing from the dictionary gives a null value.
                    var compVal = competition.FirstOrDefault(f => f.Key == dateInf.Name).Value;
                    // The flag is true when the field may be edited, and IsReadOnly receives its
                    // negation. editCalendar makes the field editable. Otherwise IsEditable must
                    // be true and the status list must be empty or contain the current status; for
                    // example, "A;B" with status "B" is editable.
                    var readOnly = editCalendar || ((string.IsNullOrEmpty(dateInf.StatusesWithAllowEdit) || dateInf.StatusesWithAllowEdit.Split(';').Contains(compStatus)) && isEditable);
                    // Non-null values are cast to DateTime, so date entries must hold DateTime.
                    // Values at or before the year-1900 cutoff count as empty. Only the field
                    // named "publicdate", in any letter case, is required.
                    properties.Add(new CalendarProperty(dateInf) { PropertyValue = compVal != null && (DateTime)compVal > new DateTime(1900, 1, 1) ? compVal : null, IsReadOnly = !readOnly, IsVisible = true, IsRequired = dateInf.Name.ToLower() == "publicdate" });
                }

                if (calendarOthers != null)
                {
                    foreach (ICalendarPropertyCustom itemInf in calendarOthers)
                    {
                        var compVal = competition.FirstOrDefault(f => f.Key == itemInf.PropertyName).Value;
                        // Extra fields ignore status lists: they are editable when editCalendar or
                        // IsEditable is set, and visible only when IsEditable is true.
                        var readOnly = editCalendar || isEditable;

                        properties.Add(new CalendarProperty
                        {
                            Id = itemInf.PropertyName.GetHashCode() * -1,
                            PropertyName = itemInf.PropertyName,
                            PropertyDesc = itemInf.PropertyDesc,
                            ElementKind = itemInf.ElementKind,
                            PropertyValue = compVal != null ? compVal : null,
                            IsReadOnly = !readOnly,
                            IsVisible = isEditable
                        });
                    }
                }
            }

            return properties;
        }

        /// <summary>
        /// Copies the dictionary's values into the fields with matching names; a missing or null
        /// entry leaves the field's current value unchanged.
        /// </summary>
        public static void GetCalendarInfo(this IEnumerable<ICalendarProperty> properties, Dictionary<string, object> competition)
        {
            if (properties == null || competition == null)
                return;

            foreach (ICalendarProperty prop in properties)
            {
                var compVal = competition.FirstOrDefault(x => x.Key == prop.PropertyName).Value;

                if (compVal != null)
                    prop.PropertyValue = compVal;
            }
        }

        /// <summary>
        /// Writes each field value back under its name, but only for keys already in the
        /// dictionary, so no keys are added. It changes and returns the same dictionary, or returns
        /// null on null input.
        /// </summary>
        public static Dictionary<string, object> ToCompetition(this IEnumerable<CalendarProperty> properties, Dictionary<string, object> competition)
        {
            if (competition == null || properties == null)
                return null;

            foreach (CalendarProperty propInfo in properties)
            {
                if (competition.ContainsKey(propInfo.PropertyName))
                    competition[propInfo.PropertyName] = propInfo.PropertyValue;
            }

            return competition;
        }
    }
}
