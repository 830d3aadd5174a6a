/*
 * A priority entry for selection lists. The Stream and BinaryReader constructors read Id, then a
 * flagged description, and the two Write overloads put them in that order. Equality and hashing
 * use only Id, so two entries with the same Id but different text match; the list shows
 * Description.
 */
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages
{
    /// <summary>
    /// Приоритет заявки: Id и описание.
    /// В потоке: Id, описание с флагом наличия.
    /// </summary>
    public class OrderPriority : Velvotra.Serialization.ISerializable
    {
        public int Id { get; set; }

        public string Description { get; set; }

        public OrderPriority(int id, string description)
        {
            Id = id;
            Description = description;
        }

        public OrderPriority(Stream stream)
            : this(new BinaryReader(stream))
        {
        }

        /// <summary>
        /// Taking a BinaryReader lets an enclosing message read this priority with its own reader,
        /// without creating a second one over the stream.
        /// </summary>
        public OrderPriority(BinaryReader reader)
        {
            Id = reader.ReadInt32();
            Description = reader.ReadNullableString();
        }

        public void Write(Stream stream)
        {
            Write(new BinaryWriter(stream));
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(Id);
            writer.WriteNullable(Description);
        }

        /// <summary>
        /// Равны, если совпадает Id.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is OrderPriority && ((OrderPriority)obj).Id == Id;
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
            return Description;
        }
    }
}
