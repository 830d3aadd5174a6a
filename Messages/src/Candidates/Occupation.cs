/*
 * Reads and writes one occupation entry as an Int32 Id followed by a length-prefixed string.
 */
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Candidates
{
    /// <summary>
    /// Вид деятельности участника (справочник). Двоичная форма: Id, затем Name.
    /// </summary>
    [DataContract]
    public class Occupation : Velvotra.Serialization.ISerializable
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        public Occupation() { }

        /// <summary>
        /// Taking a BinaryReader lets OccupationsList read every entry through one reader.
        /// </summary>
        public Occupation(BinaryReader br)
        {
            Id = br.ReadInt32();
            Name = br.ReadString();
        }

        public Occupation(Stream stream)
            : this(new BinaryReader(stream)) { }

        public void Write(BinaryWriter bw)
        {
            bw.Write(Id);
            // Name must not be null here, since BinaryWriter.Write(string) throws on null.
            bw.Write(Name);
        }

        public void Write(Stream stream)
        {
            Write(new BinaryWriter(stream));
        }
    }
}
