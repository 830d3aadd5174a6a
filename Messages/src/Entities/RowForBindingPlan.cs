/*
 * Carries one row of a binding plan and reads or writes it as a fixed binary record. OutRead lets
 * list-reading code build a new row straight from a stream. The write order is the contract, and
 * Read mirrors it field for field.
 */
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class RowForBindingPlan : ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        public int Id { get; set; }
        public int RootId { get; set; }
        public string InternalNumber { get; set; }
        public string ExternalNumber { get; set; }
        public decimal Sum { get; set; }
        public string QualifierCoides { get; set; }
        public string TredeDates { get; set; }
        public string Okpdes { get; set; }
        public string StatusText { get; set; }
        public string Name { get; set; }
        public RowForBindingPlan()
        {
        }

        public RowForBindingPlan(Stream stream)
        {
            Read(stream);
        }
        public void Write(Stream stream)
        {
            // The writer is not disposed, because disposing it would also close the caller's
            // stream.
            BinaryWriter writer = new(stream);
            writer.Write(Id);
            writer.Write(RootId);
            // Null strings become empty on write, so they read back as empty.
            writer.Write(InternalNumber ?? string.Empty);
            writer.Write(ExternalNumber ?? string.Empty);
            writer.Write(Sum);
            writer.Write(QualifierCoides ?? string.Empty);
            writer.Write(TredeDates ?? string.Empty);
            // StatusText and Name come before Okpdes here, unlike their declaration order; Read
            // follows this stream order.
            writer.Write(StatusText ?? string.Empty);
            writer.Write(Name ?? string.Empty);
            writer.Write(Okpdes ?? string.Empty);
        }

        public void Read(Stream stream)
        {
            BinaryReader reader = new(stream);
            Id = reader.ReadInt32();
            RootId = reader.ReadInt32();
            InternalNumber = reader.ReadString();
            ExternalNumber = reader.ReadString();
            Sum = reader.ReadDecimal();
            QualifierCoides = reader.ReadString();
            TredeDates = reader.ReadString();
            StatusText = reader.ReadString();
            Name = reader.ReadString();
            Okpdes = reader.ReadString();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            // Returns a new row read from the stream and leaves this instance unchanged.
            return new RowForBindingPlan(stream);
        }
    }
}
