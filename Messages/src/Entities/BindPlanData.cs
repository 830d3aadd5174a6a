/*
 * Holds a binding-plan header and its rows, and converts them to and from a binary stream. Write
 * emits the root id, five strings, an optional customer id and then the row collection. The stream
 * constructor reads the same fields in the same order, so a change to one must be mirrored in the
 * other.
 */
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class BindPlanData : BaseDirectories
    {
        public int RootId { get; set; }
        public string InternalNumber { get; set; }
        public string ExternalNumber { get; set; }
        public string CustomerName { get; set; }
        public string StatusText { get; set; }
        public string Name { get; set; }

        public List<RowForBindingPlan> RowsForBinding { get; set; }

        public int? CustomerId { get; set; }

        public override void Write(Stream stream)
        {

            // The writer is created for the stream passed in, so each call writes to that stream.
            _writer = new(stream);

            _writer.Write(RootId);

            // Null strings are written as empty, so after a round trip a null comes back as an
            // empty string.
            _writer.Write(InternalNumber ?? string.Empty);
            _writer.Write(ExternalNumber ?? string.Empty);
            _writer.Write(CustomerName ?? string.Empty);
            _writer.Write(StatusText ?? string.Empty);
            _writer.Write(Name ?? string.Empty);

            // Presence flag for the optional id; the stream constructor checks it before reading
            // the value.
            _writer.Write(CustomerId.HasValue);
            if (CustomerId.HasValue)
                _writer.Write(CustomerId.Value);

            this.SetCollectionToStream(RowsForBinding, stream);
        }
        /// <summary>
        /// Starts with an empty row list so rows can be added without a null check.
        /// </summary>
        public BindPlanData()
        {
            RowsForBinding = new List<RowForBindingPlan>();
        }

        public BindPlanData(Stream stream)
        {
            _reader ??= new(stream);

            RootId = _reader.ReadInt32();

            InternalNumber = _reader.ReadString();
            ExternalNumber = _reader.ReadString();
            CustomerName = _reader.ReadString();
            StatusText = _reader.ReadString();
            Name = _reader.ReadString();
             
            if (_reader.ReadBoolean())
                CustomerId = _reader.ReadInt32();
            
            RowsForBinding = this.GetCollectionFromStream<RowForBindingPlan>(stream);
        }
    }
}
