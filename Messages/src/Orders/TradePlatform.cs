/*
 * A trading platform entry serialised as a flagged Id and a flagged name through the IOUtils
 * helpers. The stream constructors and the public Read(Stream) all end in the private
 * Read(BinaryReader), so a new instance and a refilled existing one read alike. OutRead builds a
 * fresh instance from the stream for ISerializableListItem. Equality and hashing use only Id, and
 * the list shows Name.
 */
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages
{
    /// <summary>
    /// Торговая площадка: Id (null — не определена) и наименование.
    /// В потоке: Id с флагом наличия, наименование с флагом наличия.
    /// </summary>
    public class TradePlatform : ISerializableListItem
    {
        public int? Id { get; set; }

        public string Name { get; set; }

        public TradePlatform(int? id, string name)
        {
            Id = id;
            Name = name;
        }

        public TradePlatform()
        {
        }

        public TradePlatform(Stream stream)
            : this(new BinaryReader(stream))
        {
        }

        public TradePlatform(BinaryReader reader)
        {
            Read(reader);
        }

        public void Read(Stream stream)
        {
            Read(new BinaryReader(stream));
        }

        private void Read(BinaryReader reader)
        {
            Id = reader.ReadNullableInt();
            Name = reader.ReadNullableString();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new TradePlatform(stream);
        }

        public void Write(Stream stream)
        {
            Write(new BinaryWriter(stream));
        }

        public void Write(BinaryWriter writer)
        {
            writer.WriteNullable(Id);
            writer.WriteNullable(Name);
        }

        /// <summary>
        /// Равны, если совпадает Id.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Two platforms with a null Id are equal and get the same hash code, so undefined
            // entries collapse together in hash sets.
            return obj is TradePlatform && ((TradePlatform)obj).Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// Текст для списков выбора.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
