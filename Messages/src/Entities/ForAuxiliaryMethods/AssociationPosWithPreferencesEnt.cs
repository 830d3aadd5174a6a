/*
 * Holds a code string and two preference flags as a data contract and as a fixed binary record.
 * The stream constructor reads a string and then two booleans, and Write emits them in that same
 * order, so any change to one side must be mirrored in the other.
 */
using System.Runtime.Serialization;
using System.IO;

namespace Velvotra.Messages.Entities.ForAuxiliaryMethods
{
    [DataContract]
    public class AssociationPosWithPreferencesEnt : ISerializable
    {
        [DataMember(Name = "CodeOKPD")]
        public string CodeOKPD { get; set; }

        [DataMember(Name = "ForSmallBusinesses")]
        public bool ForSmallBusinesses { get; set; }

        [DataMember(Name = "ForOnlineCompetition")]
        public bool ForOnlineCompetition { get; set; }

        public AssociationPosWithPreferencesEnt()
        {
        }

        public AssociationPosWithPreferencesEnt(Stream stream) : this()
        {
            // The reader is left undisposed, so the caller's stream stays open for whatever is
            // read next.
            BinaryReader reader = new BinaryReader(stream);
            this.CodeOKPD = reader.ReadString();
            this.ForSmallBusinesses = reader.ReadBoolean();
            this.ForOnlineCompetition = reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // A null CodeOKPD is written as an empty string, since strings are written length-prefixed.
            writer.Write(this.CodeOKPD ?? string.Empty);
            writer.Write(this.ForSmallBusinesses);
            writer.Write(this.ForOnlineCompetition);
        }
    }
}
