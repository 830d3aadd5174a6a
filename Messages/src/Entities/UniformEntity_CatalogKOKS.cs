/*
 * Links one KOKS classifier position to an order, competition or plan position, optionally with a
 * customer, and carries the link in a binary stream. Write appends four fields after the base
 * class data and Read takes them back in the same order, so the two must change together. OutRead
 * lets list readers create one item per stream entry.
 */
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Позиция классификатора КОКС (CatalogKOKS), выбранная для заявки, закупки или позиции плана,
    /// с заказчиком.
    /// </summary>
    public class UniformEntity_CatalogKOKS : BaseDataClass, ISerializableListItem
    {
        public enum TypeEnum
        {
            Edit = 0,
            Competition = 1,
            Materials = 2
        }

        public int Id { get; set; }

        /// <summary>Ид заявки, закупки или позиции плана</summary>
        public int UniformEntity_Id { get; set; }

        /// <summary>Ид позиции КОКС</summary>
        public int CatalogKOKS_Id { get; set; }

        /// <summary>
        /// Null when no customer is set; the paired WriteNullable and ReadNullableInt32 calls carry
        /// the null through the stream.
        /// </summary>
        public int? Cust_Id { get; set; }

        public UniformEntity_CatalogKOKS()
        {
        }

        public UniformEntity_CatalogKOKS(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(Id);
            _writer.Write(UniformEntity_Id);
            _writer.Write(CatalogKOKS_Id);
            _writer.WriteNullable(Cust_Id);
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            Id = _reader.ReadInt32();
            UniformEntity_Id = _reader.ReadInt32();
            CatalogKOKS_Id = _reader.ReadInt32();
            Cust_Id = _reader.ReadNullableInt32();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new UniformEntity_CatalogKOKS(stream);
        }
    }
}
