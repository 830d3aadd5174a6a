/*
 * Links a calendar rule to a competition type through a pair of ids, filled from a DataRow or
 * moved through a binary stream, and overrides the BaseDataClass Write and Read. The stream layout
 * is three Int32 values (State, then CalendarRule_Id, then CompetitionType_Id), 12 bytes in all,
 * and Read must take them in the same order.
 */
using Velvotra.Serialization;
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Messages.Entities;

namespace Velvotra.Messages
{
    [DataContract]
    public class CalendarRuleCompetitionTypeTable : BaseDataClass, ISerializable, IEquatable<CalendarRuleCompetitionTypeTable>
    {
        public CalendarRuleCompetitionTypeTable()
        { }

        public CalendarRuleCompetitionTypeTable(Stream stream)
            : this()
        {
            Read(stream);
        }

        public CalendarRuleCompetitionTypeTable(DataRow row)
            : this()
        {
            Reader(row);
        }

        [DataMember(Name = "State")]
        public UnitState State { get; set; }

        /// <summary>
        /// Static, so the table name is available without an instance.
        /// </summary>
        public static string TableName
        {
            get { return "CalendarRuleCompetitionType"; }
        }

        [DataMember(Name = "CalendarRule_Id")]
        public Int32 CalendarRule_Id { get; set; }
        [DataMember(Name = "CompetitionType_Id")]
        public Int32 CompetitionType_Id { get; set; }

        public override void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Convert.ToInt32(State));
            writer.Write(CalendarRule_Id);
            writer.Write(CompetitionType_Id);
        }

        public override void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            State = (UnitState)reader.ReadInt32();
            CalendarRule_Id = reader.ReadInt32();
            CompetitionType_Id = reader.ReadInt32();
        }

        public void Reader(DataRow row)
        {
            // A DBNull id becomes 0; State is not read from the row.
            CalendarRule_Id = Convert.IsDBNull(row["CalendarRule_Id"]) ? default(Int32) : Convert.ToInt32(row["CalendarRule_Id"]);
            CompetitionType_Id = Convert.IsDBNull(row["CompetitionType_Id"]) ? default(Int32) : Convert.ToInt32(row["CompetitionType_Id"]);
        }

        public bool Equals(CalendarRuleCompetitionTypeTable other)
        {
            // Both ids together form the key. When other is null, each lifted comparison such as 5
            // == null is false, so the method returns false without throwing.
            if ((this.CalendarRule_Id == other?.CalendarRule_Id) && (this.CompetitionType_Id == other?.CompetitionType_Id))
                return true;
            else
                return false;
        }
    }
}
