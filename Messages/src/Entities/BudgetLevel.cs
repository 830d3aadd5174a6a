/*
 * A budget level is a small reference entry with a numeric id, display text and an edit state. It
 * can be built from a database row or from a binary stream. Read and Write share one layout: Id as
 * Int32, Text as a length-prefixed string, then State as Int32. Outside Read, State changes only
 * through Delete, SetUnchanged and SetChanged.
 */
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Уровня бюджета
    /// </summary>
    [DataContract]
    public class BudgetLevel : ISerializableListItem, ISerializable
    {

        [DataMember(Name = "Id")]
        public int Id { get; set; }

        [DataMember(Name = "Text")]
        public string Text { get; set; }

        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        public BudgetLevel()
        {

        }

        public BudgetLevel(int id, string text)
        {
            Id = id;
            Text = text;
        }

        /// <summary>
        /// Only the two columns are read here, so State keeps its default enum value.
        /// </summary>
        public BudgetLevel(DataRow typeBudget)
        {
            Id = Convert.ToInt32(typeBudget["BudgetLevel_Id"]);
            Text = Convert.ToString(typeBudget["BudgetLevelName"]);
        }



        public BudgetLevel(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// The current instance's data is ignored; a new item is read from the stream, so one
        /// instance can produce further list items.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new BudgetLevel(stream);
        }

        public void Read(Stream stream)
        {
            var reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            Text = reader.ReadString();
            State = (UnitState)reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(Id);
            // A null Text is written as an empty string, so after a round trip Text reads back as
            // "" rather than null.
            writer.Write(Text ?? string.Empty);
            writer.Write((int)State);

        }
    }
}
