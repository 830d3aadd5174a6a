/*
 * Holds a user-defined subtype of a substantiation source as an Id, a source type and a name,
 * written and read in that order as a binary record.
 */
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class SubstantiationSourceUserType : ISerializableListItem
    {
        public int Id { get; set; }

        public SubstantiationSourceType SourceType { get; set; }

        public string Name { get; set; }

        public SubstantiationSourceUserType()
        {

        }

        public SubstantiationSourceUserType(Stream stream)
        {
            Read(stream);
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(this.Id);
            writer.Write((int)this.SourceType);
            writer.Write(Name ?? string.Empty);
        }

        public void Read(Stream stream)
        {
            BinaryReader br = new BinaryReader(stream);

            this.Id = br.ReadInt32();
            this.SourceType = (SubstantiationSourceType)br.ReadInt32();
            this.Name = br.ReadString();
        }

        /// <summary>
        /// Builds a new instance from the stream instead of filling this one, so an existing
        /// instance can serve as a factory for list items.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new SubstantiationSourceUserType(stream);
        }
    }
}
