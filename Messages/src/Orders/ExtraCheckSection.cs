/*
 * A binary message for one expertise section: a nullable Id and a name, each written with a
 * presence flag by the IOUtils helpers and read back in the same order by the Stream constructor.
 */
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Orders
{
    /// <summary>
    /// Раздел экспертизы (ЭК), к которому относится запрос на ЭК заказа; пишется внутри
    /// OrderExtraCheckRequest.
    /// </summary>
    public class ExtraCheckSection : Velvotra.Serialization.ISerializable
    {
        public int? Id { get; set; }

        public string Name { get; set; }

        public ExtraCheckSection()
        {
        }

        public ExtraCheckSection(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // ReadNullableInt32 reads the flag, then reads four bytes only when the flag is true.
            Id = reader.ReadNullableInt32();
            Name = reader.ReadNullableString();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.WriteNullable(Id);
            writer.WriteNullable(Name);
        }
    }
}
