/*
 * Writes a rationing requirement as two Int32 values, Id then RationingId, and the stream
 * constructor reads them back in that order, so each record takes eight bytes.
 */
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Требование нормирования в нормировании (Rationing).
    /// В потоке: Id, нормирование.
    /// </summary>
    public class RationingRequirement : ISerializable
    {
        public int Id { get; set; }

        public int RationingId { get; set; }

        public RationingRequirement()
        {
        }

        public RationingRequirement(Stream stream)
        {
            var reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            // Swapping these reads relative to Write would silently swap the two ids.
            RationingId = reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.Write(RationingId);
        }
    }
}
