/*
 * Pairs a TruId with an EnumId and moves them through a stream as two consecutive 32-bit integers,
 * TruId first. OutRead returns a new instance read from the stream.
 */
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class TruMeasureUnitCross : ISerializableListItem
    {
        public TruMeasureUnitCross()
        {
        }

        public TruMeasureUnitCross(Stream stream)
        {
            Read(stream);
        }

        public int TruId { get; set; }

        public int EnumId { get; set; }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(TruId);
            writer.Write(EnumId);
        }

        public void Read(Stream stream)
        {
            var reader = new BinaryReader(stream);
            TruId = reader.ReadInt32();
            EnumId = reader.ReadInt32();
        }

        /// <summary>
        /// Leaves this instance untouched; the result is a separate object filled by the stream
        /// constructor.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new TruMeasureUnitCross(stream);
        }
    }
}
