/*
 * Serializes only the section's Id; neither Write nor Read calls the base implementation, so none
 * of BaseDataClass's data goes into the stream.
 */
using System.IO;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Small-business purchases section of a report; CustomerReport writes it only when it is
    /// present, after a presence flag.
    /// </summary>
    public class CustomerReportSmallScaleBusiness : BaseDataClass
    {
        public int Id { get; set; }

        public CustomerReportSmallScaleBusiness(Stream stream)
        {
            Read(stream);
        }

        public CustomerReportSmallScaleBusiness(BinaryReader reader)
        {
            Read(reader);
        }

        public CustomerReportSmallScaleBusiness()
        {
        }

        public override void Write(Stream stream)
        {
            // The Stream overloads wrap the stream and delegate to the BinaryWriter and
            // BinaryReader overloads, so both entry points produce the same four bytes of Id.
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Id);
        }

        /// <summary>
        /// Sealed, so derived types cannot change how this section is read.
        /// </summary>
        public sealed override void Read(BinaryReader reader)
        {
            Id = reader.ReadInt32();
        }
    }
}
