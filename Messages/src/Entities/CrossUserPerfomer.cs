/*
 * Moves one user-to-performer link through a binary stream: the stream constructor reads two Int32
 * values and Write emits them, user id first, so both sides must keep that order.
 */
using System.IO;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Связь пользователя с исполнителем (см. UserPerfomers). В потоке: Id пользователя, затем Id исполнителя.
    /// </summary>
    public class CrossUserPerfomer : Velvotra.Serialization.ISerializable
    {
        public int UserId { get; set; }

        public int PerfomerId { get; set; }

        public CrossUserPerfomer()
        {
        }

        public CrossUserPerfomer(Stream stream)
        {
            // The reader is never disposed, so the caller's stream stays open.
            BinaryReader reader = new BinaryReader(stream);
            UserId = reader.ReadInt32();
            PerfomerId = reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(UserId);
            writer.Write(PerfomerId);
        }
    }
}
