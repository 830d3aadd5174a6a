/*
 * Carries a single performer Id. Its stream form is one Int32 with no row state, and the stream
 * constructor reads back exactly what Write writes.
 */
using System.IO;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Исполнитель (Performer), закреплённый за пользователем или группой пользователей.
    /// </summary>
    public class PerformerRelation : Velvotra.Serialization.ISerializable
    {
        public int PerformerId { get; set; }

        public PerformerRelation()
        {
        }

        public PerformerRelation(Stream stream)
        {
            // Reads four bytes. If the stream ends first, BinaryReader throws
            // EndOfStreamException.
            PerformerId = new BinaryReader(stream).ReadInt32();
        }

        public void Write(Stream stream)
        {
            new BinaryWriter(stream).Write(PerformerId);
        }
    }
}
