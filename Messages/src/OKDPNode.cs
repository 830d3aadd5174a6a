// Written from its caller LotParametersEditForm.
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    /// <summary>
    /// Узел классификатора ОКДП: код и описание
    /// </summary>
    [DataContract]
    public class OKDPNode : ISerializable
    {
        /// <summary>
        /// Written as a presence flag followed by the string, so a null code survives the binary
        /// round trip; the DataMember name is used for the data-contract form.
        /// </summary>
        [DataMember(Name = "Code")]
        public string Code { get; set; }

        [DataMember(Name = "Description")]
        public string Description { get; set; }

        public OKDPNode()
        {
        }

        /// <summary>
        /// Reads the fields in the order Write puts them: code first, then description, each string
        /// behind its own presence flag.
        /// </summary>
        public OKDPNode(Stream stream)
        {
            var br = new BinaryReader(stream);
            Code = br.ReadNullableString();
            Description = br.ReadNullableString();
        }

        public void Write(Stream stream)
        {
            var bw = new BinaryWriter(stream);
            bw.WriteNullable(Code);
            bw.WriteNullable(Description);
        }
    }
}
