using System.IO;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Ценовое предложение (строка Offer_Price), открываемое на просмотр из списка предложений.
    /// </summary>
    public class OfferPrice : Velvotra.Serialization.ISerializable
    {
        public int Id { get; set; }

        public OfferPrice()
        {
        }

        public OfferPrice(Stream stream)
        {
            Id = new BinaryReader(stream).ReadInt32();
        }

        public void Write(Stream stream)
        {
            new BinaryWriter(stream).Write(Id);
        }
    }
}
