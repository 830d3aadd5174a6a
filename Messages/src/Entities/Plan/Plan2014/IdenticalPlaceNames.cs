/*
 * Holds one place-name record (an id, a name, two codes and an Actual flag) and converts it to and
 * from a binary stream. The stream constructor reads the fields in exactly the order Write emits
 * them.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Plan.Plan2014 {
    [DataContract]
    public class IdenticalPlaceNames : ISerializable {

        [DataMember(Name = "Id")]
        public int Id { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "Code")]
        public string Code { get; set; }

        [DataMember(Name = "LocalCode")]
        public string LocalCode { get; set; }

        [DataMember(Name = "Actual")]
        public bool Actual { get; set; }


        public IdenticalPlaceNames() { }

        public IdenticalPlaceNames(int id, string name, string code, string localCode, bool actual) {
            this.Id = id;
            this.Name = name;
            this.Code = code;
            this.LocalCode = localCode;
            this.Actual = actual;
        }

        /// <summary>
        /// Reads Id as four bytes, then three length-prefixed strings, then a one-byte bool. The
        /// reader is not disposed, so the stream stays open for the items that follow.
        /// </summary>
        public IdenticalPlaceNames(Stream stream) {
            BinaryReader reader = new BinaryReader(stream);
            this.Id = reader.ReadInt32();
            this.Name = reader.ReadString();
            this.Code = reader.ReadString();
            this.LocalCode = reader.ReadString();
            this.Actual = reader.ReadBoolean();
        }

        /// <summary>
        /// Name, Code and LocalCode must be non-null here, because BinaryWriter.Write(string)
        /// throws on null.
        /// </summary>
        public void Write(Stream stream) {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(this.Id);
            writer.Write(this.Name);
            writer.Write(this.Code);
            writer.Write(this.LocalCode);
            writer.Write(this.Actual);
        }
    }
}
