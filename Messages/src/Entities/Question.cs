/*
 * Holds one question with its answer and optional ticket category, exposed as a data contract and
 * also written to and read from a binary stream in a fixed field order. State records whether the
 * question was added, changed or deleted, and only the class's own methods can set it.
 */
using System;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class Question : ISerializable
    {

        [DataMember(Name = "QuestionId")]
        public int QuestionId { get; set; }

        [DataMember(Name = "QuestionText")]
        public string QuestionText { get; set; }

        [DataMember(Name = "Answer")]
        public string Answer { get; set; }

        [DataMember(Name = "TicketCategoryId")]
        public Int32? TicketCategoryId { get; set; }

        [DataMember(Name = "TicketCategoryText")]
        public string TicketCategoryText { get; set; }

        /// <summary>
        /// The private setter means state changes go only through the constructors, Delete and
        /// Clone.
        /// </summary>
        public UnitState State { get; private set; }

        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public Question() { }


        /// <summary>
        /// Used for questions created locally; they have no QuestionId yet and are marked Added.
        /// </summary>
        public Question(string text, string answer)
        {
            QuestionText = text;
            Answer = answer;
            State = UnitState.Added;
        }


        public Question(System.IO.Stream stream)
        {
            var reader = new System.IO.BinaryReader(stream);
            QuestionId = reader.ReadInt32();
            QuestionText = reader.ReadString();
            Answer = reader.ReadString();
            // TicketCategoryId is preceded by a presence flag, matching Write; when the flag is
            // false it stays null.
            if (reader.ReadBoolean())
                TicketCategoryId = reader.ReadInt32();
            TicketCategoryText = reader.ReadString();

            // State is read last because Write puts it last, so this read order must follow Write
            // exactly.
            State = (UnitState)reader.ReadInt32();
        }


        public void Write(System.IO.Stream stream)
        {
            var writer = new System.IO.BinaryWriter(stream);
            writer.Write(QuestionId);
            writer.Write(QuestionText ?? string.Empty);
            writer.Write(Answer ?? string.Empty);
            writer.Write(TicketCategoryId.HasValue);
            if (TicketCategoryId.HasValue)
                writer.Write(TicketCategoryId.Value);
            writer.Write(TicketCategoryText ?? string.Empty);
            writer.Write((int)State);
        }


        /// <summary>
        /// The copy is always marked Changed, whatever the state of the source.
        /// </summary>
        public Question Clone()
        {
            return new Question { QuestionId = QuestionId, QuestionText = QuestionText, Answer = Answer, TicketCategoryId = TicketCategoryId, TicketCategoryText = TicketCategoryText, State = UnitState.Changed };
        }

        public void SetCategory(TicketCategory category)
        {
            this.TicketCategoryId = category.CategoryId;
            this.TicketCategoryText = category.CategoryName;
        }
    }
}
