/*
 * Carries one calendar rule type record (an id with a name, description and tag) between a
 * database result and a binary stream. Reader fills the id and the strings from a DbDataReader,
 * while Write and Read move State, the id and the three strings in one shared order. Two instances
 * are equal when their CalendarRuleType_Id values match.
 */
using Velvotra.Serialization;
using System;
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages
{
    [DataContract]
    public class CalendarRuleTypeTable : ISerializable, IEquatable<CalendarRuleTypeTable>
    {
        public CalendarRuleTypeTable()
        { }

        public CalendarRuleTypeTable(Stream stream)
            : this()
        {
            Read(stream);
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, and leaves State at its default because
        /// Reader does not set it.
        /// </summary>
        public CalendarRuleTypeTable(DbDataReader reader)
        {
            Reader(reader);
        }

        [DataMember(Name = "State")]
        public UnitState State { get; set; }
        [DataMember(Name = "CalendarRuleType_Id")]
        public Int32 CalendarRuleType_Id { get; set; }
        [DataMember(Name = "Name")]
        public string Name { get; set; }
        [DataMember(Name = "Description")]
        public string Description { get; set; }
        [DataMember(Name = "Tag")]
        public string Tag { get; set; }

        public virtual void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Convert.ToInt32(State));
            writer.Write(CalendarRuleType_Id);
            // Layout: Int32 State, Int32 id, then for each of Name, Description and Tag a bool
            // that is true for null, followed by the text or an empty placeholder.
            writer.Write(this.Name == null);
            writer.Write(this.Name ?? string.Empty);
            writer.Write(this.Description == null);
            writer.Write(this.Description ?? string.Empty);
            writer.Write(this.Tag == null);
            writer.Write(this.Tag ?? string.Empty);
        }

        public virtual void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            State = (UnitState)reader.ReadInt32();
            CalendarRuleType_Id = reader.ReadInt32();
            // Exactly one string is read whatever the flag, so a null Name written as true plus
            // empty text reads back as null and the following field stays aligned.
            this.Name = (reader.ReadBoolean() ? ((reader.ReadString()) != null ? null : (string)null) : reader.ReadString());
            this.Description = (reader.ReadBoolean() ? ((reader.ReadString()) != null ? null : (string)null) : reader.ReadString());
            this.Tag = (reader.ReadBoolean() ? ((reader.ReadString()) != null ? null : (string)null) : reader.ReadString());
        }

        public void Reader(DbDataReader reader)
        {
            CalendarRuleType_Id = Convert.IsDBNull(reader["CalendarRuleType_Id"]) ? default(Int32) : Convert.ToInt32(reader["CalendarRuleType_Id"]);
            // DBNull yields an empty string for text and 0 for the id, so the strings loaded here
            // are never null.
            Name = Convert.IsDBNull(reader["Name"]) ? string.Empty : Convert.ToString(reader["Name"]);
            Description = Convert.IsDBNull(reader["Description"]) ? string.Empty : Convert.ToString(reader["Description"]);
            Tag = Convert.IsDBNull(reader["Tag"]) ? string.Empty : Convert.ToString(reader["Tag"]);
        }

        public bool Equals(CalendarRuleTypeTable other)
        {
            if (other == null) return false;
            if (this.CalendarRuleType_Id == other.CalendarRuleType_Id)
                return true;
            else
                return false;
        }
    }
}
