/*
 * Represents a branch of activity with an id, name and Actual flag, exposed to data-contract
 * serialization and also written to a binary stream as Id, Name, Actual and State. The stream
 * constructor reads those four fields back in the same order. State changes only through Delete,
 * SetChanged and SetUnchanged, or through the name constructor (Added) and the stream constructor.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class BranchOfActivity : ISerializable
    {
        [DataMember(Name = "Id")]
        public int Id { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "Actual")]
        public bool Actual { get; set; }

        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        public BranchOfActivity()
        {
        }

        public BranchOfActivity(string name, bool actual)
        {
            Name = name;
            Actual = actual;
            State = UnitState.Added;
        }

        public BranchOfActivity(Stream stream)
        {
            var reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            Name = reader.ReadString();
            Actual = reader.ReadBoolean();
            State = (UnitState) reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(Id);
            // A null Name is written as an empty string and reads back as "".
            writer.Write(Name ?? string.Empty);
            writer.Write(Actual);
            writer.Write((int) State);
        }
    }
}
