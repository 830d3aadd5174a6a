/*
 * Reads and writes a participant's int Id and nullable name to a binary stream, in the same order
 * both ways; nothing else is stored.
 */
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Участник, с которым можно заключить (опубликовать) договор: Id участника и наименование.
    /// </summary>
    public class CandidateToDogovor : Velvotra.Serialization.ISerializable
    {
        public int CandidateId { get; set; }

        public string Name { get; set; }

        public CandidateToDogovor()
        {
        }

        public CandidateToDogovor(Stream stream)
        {
            // The reader is not disposed, so the caller's stream stays open for whatever follows.
            BinaryReader reader = new BinaryReader(stream);
            CandidateId = reader.ReadInt32();
            Name = reader.ReadNullableString();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(CandidateId);
            writer.WriteNullable(Name);
        }
    }
}
