/*
 * Holds one product line of a quotation request, with classifier codes and names and an optional
 * quantity. It serializes to and from a binary stream through paired Write and Read overloads.
 */
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class RequestQuotationProduct : BaseDataClass
    {
        public int Id { get; set; }
        public string OKPDName { get; set; } = string.Empty; //окпд
        public string OKPDCode { get; set; } = string.Empty; //окпд
        public string OKEICode { get; set; } = string.Empty; //океи
        public string OKEIName { get; set; } = string.Empty; //океи
        public decimal? Quantity { get; set; }
        public RequestQuotationProduct(Stream stream)
        {
            Read(stream);
        }

        public RequestQuotationProduct()
        {
        }

        public override void Write(Stream stream)
        {
            _writer = new(stream);
            Write(_writer);
        }

        /// <summary>
        /// Sealed so the call from the stream constructor cannot reach an override in a derived
        /// class.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0022:Use expression body for method", Justification = "<Ожидание>")]
        public sealed override void Read(Stream stream)
        {
            _reader = new(stream);
            Read(_reader);
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Id);
            // Quantity is written right after the id and before the strings, which differs from
            // the declaration order; Read takes it at the same position.
            this.SetNullableToStream(Quantity, writer);
            // There is no null fallback: BinaryWriter rejects null strings, so these rely on their
            // empty defaults.
            writer.Write(OKPDName);
            writer.Write(OKPDCode);
            writer.Write(OKEICode);
            writer.Write(OKEIName);
        }

        public override void Read(BinaryReader reader)
        {
            Id = reader.ReadInt32();
            Quantity = this.GetNullableFromStream<decimal>(reader);
            OKPDName = reader.ReadString();
            OKPDCode = reader.ReadString();
            OKEICode = reader.ReadString();
            OKEIName = reader.ReadString();
        }
    }
}
