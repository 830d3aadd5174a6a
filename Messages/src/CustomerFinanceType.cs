/*
 * Holds one finance-type entry (numeric id, text description, visibility flag) and moves it to and
 * from a binary stream. The stream constructor reads the fields in the same order Write emits
 * them: Int32, length-prefixed string, then Boolean.
 */
using System.IO;
using System.Runtime.Serialization;

using System.Security.AccessControl;


namespace Velvotra.Messages
{
        [DataContract]
        public class CustomerFinanceType : Velvotra.Serialization.ISerializable
        {
                [DataMember(Name = "Id")]
                public int Id { get; private set; }

                [DataMember(Name = "Description")]
                public string Description { get; private set; }

                [DataMember(Name = "Visible")]
                public bool Visible { get; private set; }

                public CustomerFinanceType(Stream stream)
                {
                        // The reader is not disposed, so the caller's stream stays open and
                        // positioned just after this record.
                        BinaryReader reader = new BinaryReader(stream);
                        Id = reader.ReadInt32();
                        Description = reader.ReadString();
                        Visible = reader.ReadBoolean();
                }

                public CustomerFinanceType(int id, string description, bool visible)
                {
                        Id = id;
                        Description = description;
                        Visible = visible;
                }

                public void Write(Stream stream)
                {
                        BinaryWriter writer = new BinaryWriter(stream);
                        writer.Write(Id);
                        // BinaryWriter.Write(string) throws on null, so Description must be set
                        // before writing.
                        writer.Write(Description);
                        writer.Write(Visible);
                }
        }
}
