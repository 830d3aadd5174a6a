using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages
{
    /// <summary>
    /// Категория заявки: Id (null — не определена) и описание.
    /// В потоке: Id с флагом наличия, описание с флагом наличия.
    /// </summary>
    public class OrderCategory : Velvotra.Serialization.ISerializable
    {
        public int? Id { get; set; }

        public string Description { get; set; }

        public OrderCategory(int? id, string description)
        {
            Id = id;
            Description = description;
        }

        public OrderCategory(Stream stream)
            : this(new BinaryReader(stream))
        {
        }

        public OrderCategory(BinaryReader reader)
        {
            Id = reader.ReadNullableInt();
            Description = reader.ReadNullableString();
        }

        public void Write(Stream stream)
        {
            Write(new BinaryWriter(stream));
        }

        public void Write(BinaryWriter writer)
        {
            writer.WriteNullable(Id);
            writer.WriteNullable(Description);
        }

        /// <summary>
        /// Равны, если совпадает Id.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is OrderCategory && ((OrderCategory)obj).Id == Id;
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
