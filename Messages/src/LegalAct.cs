/*
 * Holds one legal-act entry (numeric id, description text, visibility flag) and round-trips it
 * through a binary stream. Write emits an Int32, a length-prefixed string and a Boolean in the
 * order the stream constructor reads them back.
 */
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages
{    
        [DataContract]
        public class LegalAct : Velvotra.Serialization.ISerializable
        {
                [DataMember(Name = "Id")]
                public int Id { get; private set; }
                [DataMember(Name = "Description")]
                public string Description { get; private set; }
                [DataMember(Name = "Visible")]
                public bool Visible { get; private set; }

                public LegalAct(Stream stream)
                {
                        // The reader is not disposed, so the shared stream remains open for
                        // reading whatever follows this record.
                        BinaryReader reader = new BinaryReader(stream);
                        Id = reader.ReadInt32();
                        Description = reader.ReadString();
                        Visible = reader.ReadBoolean();
                }

                public LegalAct(int id, string description, bool visible)
                {
                        Id = id;
                        Description = description;
                        Visible = visible;
                }

                public void Write(Stream stream)
                {
                        BinaryWriter writer = new BinaryWriter(stream);
                        writer.Write(Id);
                        // A null Description makes this call throw, so the object must have been
                        // built with one.
                        writer.Write(Description);
                        writer.Write(Visible);
                }
        }
}
