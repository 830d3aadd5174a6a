/*
 * Holds a department record (id, name, optional parent id) and converts it to and from a binary
 * stream. Write emits Id, Name, a presence flag, then the parent only when set, and Read consumes
 * fields in that same order. OutRead builds a new instance from a stream.
 */
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class OrderDepartment : ISerializable, ISerializableListItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? Parent { get; set; }

        public OrderDepartment(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public OrderDepartment() { }

        public OrderDepartment(BinaryReader reader)
        {
            Read(reader);
        }

        public OrderDepartment(Stream stream)
        {
            Read(stream);
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(Id);
            // A null Name is written as an empty string, so a round trip turns null into "".
            writer.Write(Name ?? string.Empty);
            writer.Write(Parent.HasValue);
            if (Parent.HasValue)
            {
                writer.Write(Parent.Value);
            }
        }

        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Read(reader);
        }

        private void Read(BinaryReader reader)
        {
            Id = reader.ReadInt32();
            Name = reader.ReadString();
            // When the flag is false, Parent keeps whatever value the instance already held.
            if (reader.ReadBoolean())
            {
                Parent = reader.ReadInt32();
            }
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new OrderDepartment(stream);
        }
    }
}
