/*
 * Carries a link between a purchase plan position and a delivery-term type as a binary message
 * row. The base class part goes first, followed by Id, ParentId and TypeId as three Int32 values,
 * and Read consumes them in the same order that Write produces them.
 */
using System.IO;

namespace Velvotra.Messages.Entities.PurchasePlan
{
    /// <summary>
    /// Связь позиции плана закупки с типом срока поставки.
    /// В потоке: состояние, Id, позиция, тип.
    /// </summary>
    public class DeliveryDateCrossLink : BaseDataClass
    {
        public int Id { get; set; }

        public int ParentId { get; set; }

        public int TypeId { get; set; }

        public DeliveryDateCrossLink()
        {
        }

        public DeliveryDateCrossLink(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(Id);
            _writer.Write(ParentId);
            _writer.Write(TypeId);
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            Id = _reader.ReadInt32();
            ParentId = _reader.ReadInt32();
            TypeId = _reader.ReadInt32();
        }

        public DeliveryDateCrossLink GetCopy()
        {
            // The copy takes the three ids and RowState, so a copied row keeps the change state of
            // its source.
            return new DeliveryDateCrossLink { Id = Id, ParentId = ParentId, TypeId = TypeId, RowState = RowState };
        }
    }
}
