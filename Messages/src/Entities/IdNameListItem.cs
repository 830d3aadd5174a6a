/*
 * Base for lookup items made of an id and a name, written as an Int32 followed by the name in
 * nullable-string form. Read must mirror Write field by field, and subclasses supply OutRead to
 * build their own type.
 */
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Элемент справочника из Id и наименования.
    /// В потоке: Id, наименование с флагом наличия.
    /// </summary>
    public abstract class IdNameListItem : ISerializableListItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Fills this instance in place; the subclasses' stream constructors call it.
        /// </summary>
        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            Name = reader.ReadNullableString();
        }

        public abstract ISerializableListItem OutRead(Stream stream);

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.WriteNullable(Name);
        }
    }
}
