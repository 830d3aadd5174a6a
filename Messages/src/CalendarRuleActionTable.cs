/*
 * Carries one calendar rule action record (a numeric id plus a name, description and tag) between
 * a database result and a binary stream. A DbDataReader row fills the id and the strings through
 * Reader. Write and Read move the whole record, including State, in one fixed field order that
 * both methods must keep identical. Equality looks only at the id.
 */
using Velvotra.Serialization;
using System;
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages
{
    [DataContract]
    public class CalendarRuleActionTable : ISerializable, IEquatable<CalendarRuleActionTable>
    {
        public CalendarRuleActionTable()
        { }

        public CalendarRuleActionTable(Stream stream)
            : this()
        {
            Read(stream);
        }

        /// <summary>
        /// Unlike the stream constructor, this one leaves State at its default, because Reader
        /// never sets it.
        /// </summary>
        public CalendarRuleActionTable(DbDataReader reader)
        {
            Reader(reader);
        }

        [DataMember(Name = "State")]
        public UnitState State { get; set; }
        [DataMember(Name = "CalendarRuleAction_Id")]
        public Int32 CalendarRuleAction_Id { get; set; }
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
            writer.Write(CalendarRuleAction_Id);
            // Each string goes out as a null flag followed by the text, with null replaced by an
            // empty string; for Name = null the bytes are true, then a zero-length string.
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
            CalendarRuleAction_Id = reader.ReadInt32();
            // Both branches consume exactly one string, so the stream stays aligned: a true flag
            // reads and discards the empty placeholder and yields null, and a false flag returns
            // the text.
            this.Name = (reader.ReadBoolean() ? ((reader.ReadString()) != null ? null : (string)null) : reader.ReadString());
            this.Description = (reader.ReadBoolean() ? ((reader.ReadString()) != null ? null : (string)null) : reader.ReadString());
            this.Tag = (reader.ReadBoolean() ? ((reader.ReadString()) != null ? null : (string)null) : reader.ReadString());
        }

        public void Reader(DbDataReader reader)
        {
            CalendarRuleAction_Id = Convert.IsDBNull(reader["CalendarRuleAction_Id"]) ? default(Int32) : Convert.ToInt32(reader["CalendarRuleAction_Id"]);
            // A database null becomes an empty string here, not null, so a record loaded this way
            // writes false null flags.
            Name = Convert.IsDBNull(reader["Name"]) ? string.Empty : Convert.ToString(reader["Name"]);
            Description = Convert.IsDBNull(reader["Description"]) ? string.Empty : Convert.ToString(reader["Description"]);
            Tag = Convert.IsDBNull(reader["Tag"]) ? string.Empty : Convert.ToString(reader["Tag"]);
        }

        public bool Equals(CalendarRuleActionTable other)
        {
            if (other == null) return false;
            if (this.CalendarRuleAction_Id == other.CalendarRuleAction_Id)
                return true;
            else
                return false;
        }
    }
}
