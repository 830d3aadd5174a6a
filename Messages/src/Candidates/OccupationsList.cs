/*
 * Serializes the whole occupation list as a count followed by each entry, using Occupation's
 * reader and writer overloads.
 */
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Candidates
{
    /// <summary>
    /// Справочник видов деятельности. Двоичная форма: число записей, затем каждая запись в форме Occupation.
    /// </summary>
    [DataContract]
    public class OccupationsList : Velvotra.Serialization.ISerializable
    {
        [DataMember]
        public Occupation[] List { get; set; }

        public OccupationsList() { }

        public OccupationsList(Stream stream)
        {
            BinaryReader br = new BinaryReader(stream);
            int count = br.ReadInt32();
            // A count of zero gives an empty array, not null.
            List = new Occupation[count];
            for (int i = 0; i < count; i++)
                List[i] = new Occupation(br);
        }

        public void Write(Stream stream)
        {
            BinaryWriter bw = new BinaryWriter(stream);
            // List must be set before writing. The reading side sizes its array from the count
            // written here.
            bw.Write(List.Length);
            foreach (Occupation item in List)
                item.Write(bw);
        }
    }
}
