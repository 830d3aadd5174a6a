using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages
{
    /// <summary>
    /// Исполнитель (пользователь): Id пользователя (null — не определён) и имя.
    /// В потоке: Id пользователя с флагом наличия, имя с флагом наличия.
    /// </summary>
    public class Performer : Velvotra.Serialization.ISerializable
    {
        public int? UserId { get; set; }

        public string Name { get; set; }

        public Performer(int? userId, string name)
        {
            UserId = userId;
            Name = name;
        }

        public Performer(Stream stream)
            : this(new BinaryReader(stream))
        {
        }

        public Performer(BinaryReader reader)
        {
            UserId = reader.ReadNullableInt();
            Name = reader.ReadNullableString();
        }

        public void Write(Stream stream)
        {
            Write(new BinaryWriter(stream));
        }

        public void Write(BinaryWriter writer)
        {
            writer.WriteNullable(UserId);
            writer.WriteNullable(Name);
        }

        /// <summary>
        /// Равны, если совпадает UserId.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Performer && ((Performer)obj).UserId == UserId;
        }

        public override int GetHashCode()
        {
            return UserId.GetHashCode();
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
