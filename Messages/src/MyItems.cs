/*
 * A generic directory item for lists: an Id plus an optional name, value, flag and decimal, moved
 * through a binary stream. Write puts Id first, then each nullable field through WriteNullable,
 * and Read takes them back in the same order. OutRead lets list readers build one item per entry.
 */
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages
{
    /// <summary>
    /// Элемент справочника для списков: Id, наименование, значение и признак.
    /// В потоке: Id, затем Name, Value, BoolValue и DecimalValue, каждое с флагом наличия.
    /// </summary>
    public class MyItems : ISerializableListItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public bool? BoolValue { get; set; }

        public decimal? DecimalValue { get; set; }

        public MyItems()
        {
        }

        /// <summary>
        /// The two two-argument constructors differ only by the type of the first parameter: an int
        /// sets Id, a string sets Name. The remaining fields stay null or zero.
        /// </summary>
        public MyItems(int id, string value)
        {
            Id = id;
            Value = value;
        }

        public MyItems(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public MyItems(Stream stream)
        {
            Read(stream);
        }

        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            Name = reader.ReadNullableString();
            Value = reader.ReadNullableString();
            BoolValue = reader.ReadNullableBoolean();
            DecimalValue = reader.ReadNullableDecimal();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new MyItems(stream);
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.WriteNullable(Name);
            writer.WriteNullable(Value);
            writer.WriteNullable(BoolValue);
            writer.WriteNullable(DecimalValue);
        }
    }
}
