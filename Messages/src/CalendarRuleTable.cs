/*
 * Holds one calendar rule: its type, the names of two competition dates, a condition action and
 * value, optional trigger amount settings, a trigger period and statuses, work-day and placing-way
 * options, an optional trigger date range, and a list of competition type ids. The scalar columns
 * come from either a DbDataReader or a DataRow through two Reader overloads with the same null
 * handling. Write and Read carry every field, State and the id list included, through a binary
 * stream in one fixed order. Equality uses only CalendarRule_Id.
 */
using Velvotra.Serialization;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages
{
    [DataContract]
    public class CalendarRuleTable : ISerializable, IEquatable<CalendarRuleTable>
    {
        /// <summary>
        /// Neither Reader overload fills this list; only Read from a stream or a caller populates
        /// it. The parameterless constructor creates it, and every other constructor chains to that
        /// one before Read or Reader runs.
        /// </summary>
        [DataMember(Name = "CompetitionTypesIds")]
        public List<int> CompetitionTypesIds { get; set; }

        public CalendarRuleTable()
        {
            CompetitionTypesIds = new List<int>();
        }

        public CalendarRuleTable(Stream stream) : this()
        {
            Read(stream);
        }

        public CalendarRuleTable(DbDataReader reader) : this()
        {
            Reader(reader);
        }

        public CalendarRuleTable(System.Data.DataRow row) : this()
        {
            Reader(row);
        }

        [DataMember(Name = "State")]
        public UnitState State { get; set; }

        public static string TableName
        {
            get { return "CalendarRule"; }
        }

        [DataMember(Name = "CalendarRule_Id")]
        public Int32 CalendarRule_Id { get; set; }
        [DataMember(Name = "CalendarRuleType_Id")]
        public Int32 CalendarRuleType_Id { get; set; }
        [DataMember(Name = "CompetitionDateFirstName")]
        public string CompetitionDateFirstName { get; set; }
        [DataMember(Name = "CompetitionDateSecondName")]
        public string CompetitionDateSecondName { get; set; }
        [DataMember(Name = "ConditionAction_Id")]
        public Int32 ConditionAction_Id { get; set; }
        [DataMember(Name = "ConditionActionValue")]
        public Int32 ConditionActionValue { get; set; }
        [DataMember(Name = "TriggerAmountAction_Id")]
        public Int32? TriggerAmountAction_Id { get; set; }
        [DataMember(Name = "TriggerAmountValue")]
        public Decimal? TriggerAmountValue { get; set; }
        [DataMember(Name = "TriggerPeriod")]
        public Int32 TriggerPeriod { get; set; }
        [DataMember(Name = "TriggerStatuses")]
        public string TriggerStatuses { get; set; }
        [DataMember(Name = "WorkDays")]
        public Boolean WorkDays { get; set; }
        [DataMember(Name = "PlacingWay_Id")]
        public long? PlacingWay_Id { get; set; }
        [DataMember(Name = "TriggerPeriodStartDate")]
        public DateTime? TriggerPeriodStartDate { get; set; }
        [DataMember(Name = "TriggerPeriodEndDate")]
        public DateTime? TriggerPeriodEndDate { get; set; }
        [DataMember(Name = "CompetitionDates")]
        public string CompetitionDates { get; set; }

        /// <summary>
        /// The layout mixes two flag conventions. For the strings, TriggerAmountAction_Id and
        /// TriggerAmountValue, a true flag means null and a placeholder value always follows. For
        /// PlacingWay_Id and the two dates, a true flag means present and the value follows only
        /// then.
        /// </summary>
        public virtual void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Convert.ToInt32(State));
            writer.Write(CalendarRule_Id);
            writer.Write(CalendarRuleType_Id);
            writer.Write(this.CompetitionDateFirstName == null);
            writer.Write(this.CompetitionDateFirstName ?? string.Empty);
            writer.Write(this.CompetitionDateSecondName == null);
            writer.Write(this.CompetitionDateSecondName ?? string.Empty);
            writer.Write(ConditionAction_Id);
            writer.Write(ConditionActionValue);
            // A missing value is still written as 0 after the flag, so this field always takes 1 +
            // 4 bytes.
            writer.Write(!(TriggerAmountAction_Id.HasValue));
            writer.Write(TriggerAmountAction_Id.GetValueOrDefault());
            writer.Write(!(TriggerAmountValue.HasValue));
            // Decimal is written in its 16-byte form, so TriggerAmountValue always takes 17 bytes
            // including the flag.
            writer.Write(TriggerAmountValue.GetValueOrDefault());
            writer.Write(TriggerPeriod);
            writer.Write(this.TriggerStatuses == null);
            writer.Write(this.TriggerStatuses ?? string.Empty);
            writer.Write(this.CompetitionDates == null);
            writer.Write(this.CompetitionDates ?? string.Empty);
            // WorkDays comes after CompetitionDates in the stream even though it is declared
            // earlier; Read reads it at the same position.
            writer.Write(WorkDays);
            writer.Write(PlacingWay_Id.HasValue);
            // Only present values are written: PlacingWay_Id = 42 gives true plus 8 bytes, while
            // null gives a single false.
            if (PlacingWay_Id.HasValue) writer.Write(PlacingWay_Id.Value);
            writer.Write(TriggerPeriodStartDate.HasValue);
            // Dates are stored as Ticks only; DateTime.Kind is not kept, so a read-back date has
            // DateTimeKind.Unspecified.
            if (TriggerPeriodStartDate.HasValue) writer.Write(TriggerPeriodStartDate.Value.Ticks);
            writer.Write(TriggerPeriodEndDate.HasValue);
            if (TriggerPeriodEndDate.HasValue) writer.Write(TriggerPeriodEndDate.Value.Ticks);

            // A null list is written as count 0 and reads back as an empty list; ids [3, 7] are
            // written as 2, 3, 7, three Int32 values.
            int n = CompetitionTypesIds != null ? CompetitionTypesIds.Count : 0;
            writer.Write(n);
            for (int i = 0; i < n; ++i)
            {
                writer.Write(CompetitionTypesIds[i]);
            }
        }

        /// <summary>
        /// Must consume fields in exactly the order Write produced them; any mismatch shifts every
        /// later field.
        /// </summary>
        public virtual void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            State = (UnitState)reader.ReadInt32();
            CalendarRule_Id = reader.ReadInt32();
            CalendarRuleType_Id = reader.ReadInt32();
            // Both branches read one string, so alignment holds whether the flag is true
            // (placeholder discarded, null returned) or false (text returned).
            this.CompetitionDateFirstName = (reader.ReadBoolean() ? ((reader.ReadString()) != null ? null : (string)null) : reader.ReadString());
            this.CompetitionDateSecondName = (reader.ReadBoolean() ? ((reader.ReadString()) != null ? null : (string)null) : reader.ReadString());
            ConditionAction_Id = reader.ReadInt32();
            ConditionActionValue = reader.ReadInt32();
            // Same pattern for a value type: a true flag reads and discards the 0 placeholder and
            // yields null; otherwise the Int32 read is the value.
            TriggerAmountAction_Id = reader.ReadBoolean() ? ((reader.ReadInt32()) != 0 ? (Int32?)null : null) : reader.ReadInt32();
            TriggerAmountValue = reader.ReadBoolean() ? ((reader.ReadDecimal()) != 0 ? (Decimal?)null : null) : reader.ReadDecimal();
            TriggerPeriod = reader.ReadInt32();
            this.TriggerStatuses = (reader.ReadBoolean() ? ((reader.ReadString()) != null ? null : (string)null) : reader.ReadString());
            this.CompetitionDates = (reader.ReadBoolean() ? ((reader.ReadString()) != null ? null : (string)null) : reader.ReadString());
            WorkDays = reader.ReadBoolean();
            // When the flag is false the property is not assigned, so it keeps its prior value,
            // which is null on a freshly constructed instance.
            if (reader.ReadBoolean()) PlacingWay_Id = reader.ReadInt64();
            if (reader.ReadBoolean()) TriggerPeriodStartDate = new DateTime(reader.ReadInt64());
            if (reader.ReadBoolean()) TriggerPeriodEndDate = new DateTime(reader.ReadInt64());

            // Ids are appended to the existing list rather than replacing it, so calling Read
            // twice on one object accumulates both sets.
            int n = reader.ReadInt32();
            for (int i = 0; i < n; ++i)
            {
                CompetitionTypesIds.Add(reader.ReadInt32());
            }
        }

        /// <summary>
        /// Maps DBNull to 0 for Int32 columns, to an empty string for text columns, to false for
        /// WorkDays and to null for the nullable columns; State and CompetitionTypesIds are not
        /// touched.
        /// </summary>
        public void Reader(DbDataReader reader)
        {
            CalendarRule_Id = Convert.IsDBNull(reader["CalendarRule_Id"]) ? default(Int32) : Convert.ToInt32(reader["CalendarRule_Id"]);
            CalendarRuleType_Id = Convert.IsDBNull(reader["CalendarRuleType_Id"]) ? default(Int32) : Convert.ToInt32(reader["CalendarRuleType_Id"]);
            CompetitionDateFirstName = Convert.IsDBNull(reader["CompetitionDateFirstName"]) ? string.Empty : Convert.ToString(reader["CompetitionDateFirstName"]);
            CompetitionDateSecondName = Convert.IsDBNull(reader["CompetitionDateSecondName"]) ? string.Empty : Convert.ToString(reader["CompetitionDateSecondName"]);
            ConditionAction_Id = Convert.IsDBNull(reader["ConditionAction_Id"]) ? default(Int32) : Convert.ToInt32(reader["ConditionAction_Id"]);
            ConditionActionValue = Convert.IsDBNull(reader["ConditionActionValue"]) ? default(Int32) : Convert.ToInt32(reader["ConditionActionValue"]);
            TriggerAmountAction_Id = Convert.IsDBNull(reader["TriggerAmountAction_Id"]) ? default(Int32?) : Convert.ToInt32(reader["TriggerAmountAction_Id"]);
            TriggerAmountValue = Convert.IsDBNull(reader["TriggerAmountValue"]) ? default(Decimal?) : Convert.ToDecimal(reader["TriggerAmountValue"]);
            TriggerPeriod = Convert.IsDBNull(reader["TriggerPeriod"]) ? default(Int32) : Convert.ToInt32(reader["TriggerPeriod"]);
            TriggerStatuses = Convert.IsDBNull(reader["TriggerStatuses"]) ? string.Empty : Convert.ToString(reader["TriggerStatuses"]);
            CompetitionDates = Convert.IsDBNull(reader["CompetitionDates"])
                    ? string.Empty
                    : Convert.ToString(reader["CompetitionDates"]);
            WorkDays = Convert.IsDBNull(reader["WorkDays"]) ? default(Boolean) : Convert.ToBoolean(reader["WorkDays"]);
            PlacingWay_Id = Convert.IsDBNull(reader["PlacingWay_Id"]) ? default(long?) : Convert.ToInt64(reader["PlacingWay_Id"]);
            TriggerPeriodStartDate = Convert.IsDBNull(reader["TriggerPeriodStartDate"]) ? default(DateTime?) : Convert.ToDateTime(reader["TriggerPeriodStartDate"]);
            TriggerPeriodEndDate = Convert.IsDBNull(reader["TriggerPeriodEndDate"]) ? default(DateTime?) : Convert.ToDateTime(reader["TriggerPeriodEndDate"]);
        }

        /// <summary>
        /// Mirrors the DbDataReader overload column for column with the same null rules, so rows
        /// from either source produce the same field values; a change to one overload needs the
        /// same change in the other.
        /// </summary>
        public void Reader(System.Data.DataRow row)
        {
            CalendarRule_Id = Convert.IsDBNull(row["CalendarRule_Id"]) ? default(Int32) : Convert.ToInt32(row["CalendarRule_Id"]);
            CalendarRuleType_Id = Convert.IsDBNull(row["CalendarRuleType_Id"]) ? default(Int32) : Convert.ToInt32(row["CalendarRuleType_Id"]);
            CompetitionDateFirstName = Convert.IsDBNull(row["CompetitionDateFirstName"]) ? string.Empty : Convert.ToString(row["CompetitionDateFirstName"]);
            CompetitionDateSecondName = Convert.IsDBNull(row["CompetitionDateSecondName"]) ? string.Empty : Convert.ToString(row["CompetitionDateSecondName"]);
            ConditionAction_Id = Convert.IsDBNull(row["ConditionAction_Id"]) ? default(Int32) : Convert.ToInt32(row["ConditionAction_Id"]);
            ConditionActionValue = Convert.IsDBNull(row["ConditionActionValue"]) ? default(Int32) : Convert.ToInt32(row["ConditionActionValue"]);
            TriggerAmountAction_Id = Convert.IsDBNull(row["TriggerAmountAction_Id"]) ? default(Int32?) : Convert.ToInt32(row["TriggerAmountAction_Id"]);
            TriggerAmountValue = Convert.IsDBNull(row["TriggerAmountValue"]) ? default(Decimal?) : Convert.ToDecimal(row["TriggerAmountValue"]);
            TriggerPeriod = Convert.IsDBNull(row["TriggerPeriod"]) ? default(Int32) : Convert.ToInt32(row["TriggerPeriod"]);
            TriggerStatuses = Convert.IsDBNull(row["TriggerStatuses"]) ? string.Empty : Convert.ToString(row["TriggerStatuses"]);
            CompetitionDates = Convert.IsDBNull(row["CompetitionDates"])
                    ? string.Empty
                    : Convert.ToString(row["CompetitionDates"]);
            WorkDays = Convert.IsDBNull(row["WorkDays"]) ? default(Boolean) : Convert.ToBoolean(row["WorkDays"]);
            PlacingWay_Id = Convert.IsDBNull(row["PlacingWay_Id"]) ? default(long?) : Convert.ToInt64(row["PlacingWay_Id"]);
            TriggerPeriodStartDate = Convert.IsDBNull(row["TriggerPeriodStartDate"]) ? default(DateTime?) : Convert.ToDateTime(row["TriggerPeriodStartDate"]);
            TriggerPeriodEndDate = Convert.IsDBNull(row["TriggerPeriodEndDate"]) ? default(DateTime?) : Convert.ToDateTime(row["TriggerPeriodEndDate"]);
        }

        /// <summary>
        /// Two rules with the same CalendarRule_Id are equal even if every other field differs; a
        /// null argument returns false.
        /// </summary>
        public bool Equals(CalendarRuleTable other)
        {
            if (other == null) return false;
            if (this.CalendarRule_Id == other.CalendarRule_Id)
                return true;
            else
                return false;
        }
    }
}
