/*
 * Pairs a country id with its name and copies both strings to and from a binary stream in the same
 * order.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]

    public class Countries : ISerializable
    {
        [DataMember(Name = "CountryId")]
        public string CountryId { get; set; }

        [DataMember(Name = "CountryName")]
        public string CountryName { get; set; }

        public Countries(string countryId, string countryName)
        {
            CountryId = countryId;
            CountryName = countryName;
        }


        public Countries(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);

            // The read order must match Write, with the id first and then the name; swapping
            // either side swaps the two values.
            CountryId = reader.ReadString();
            CountryName = reader.ReadString();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(CountryId);
            writer.Write(CountryName);
        }
    }
}
