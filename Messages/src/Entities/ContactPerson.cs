/*
 * Holds a contact's id, optional customer id, post and name, and moves them to and from a binary
 * stream in one fixed order that Write and Read must keep matching. OutRead builds a new instance
 * from the stream.
 */
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class ContactPerson : ISerializableListItem
    {
        public int Id { get; set; }
        public int? CustomerId { get; set; }
        public string Post { get; set; }
        public string Name { get; set; }

        public ContactPerson()
        {
        }

        public ContactPerson(Stream stream)
        {
            Read(stream);
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(Id);
            // A presence flag comes before the optional customer id, so Read knows whether four
            // more bytes follow.
            writer.Write(CustomerId != null);
            if (CustomerId != null)
            {
                writer.Write((int)CustomerId);
            }

            // Null strings are written as empty, so a null name or post comes back as an empty
            // string.
            writer.Write(Name ?? string.Empty);
            writer.Write(Post ?? string.Empty);
        }

        public void Read(Stream stream)
        {
            var reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            if (reader.ReadBoolean())
            {
                CustomerId = reader.ReadInt32();
            }
            Name = reader.ReadString();
            Post = reader.ReadString();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new ContactPerson(stream);
        }

    }
}
