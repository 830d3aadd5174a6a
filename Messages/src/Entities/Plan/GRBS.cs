/*
 * Holds a name, a code, an optional id and an optional municipal type, and carries them both
 * through data contract attributes and through a binary format. The stream constructor reads
 * fields in the order Write emits them: the id as an Int32, the two strings, then a presence flag
 * followed by the municipal type only when the flag is true.
 */
using System.IO;
using Velvotra.Serialization;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.Plan
{
    [DataContract]
    public class GRBS : ISerializable
    {
        [DataMember(Name = "_nameGRBS")]
        string _nameGRBS = string.Empty;

        [DataMember(Name = "_codeGRBS")]
        string _codeGRBS = string.Empty;

        [DataMember(Name = "_municipalType")]
        int? _municipalType;

        int? _id;
        public int? Id { get => _id; set => _id = value; }

        //Наименование ГРБС
        [DataMember(Name = "NameGRBS")]
        public string NameGRBS { get => _nameGRBS; set => _nameGRBS = value; }

        //Код ГРБС 
        [DataMember(Name = "CodeGRBS")]
        public string CodeGRBS { get => _codeGRBS; set => _codeGRBS = value; }

        [DataMember(Name = "MunicipalType")]
        public int? MunicipalType { get => _municipalType; set => _municipalType = value; }

        public GRBS()
        {
        }

        public GRBS(int id, string nameGRBS, string codeGRBS)
        {
            _id = id;
            _nameGRBS = nameGRBS;
            _codeGRBS = codeGRBS;
        }

        public GRBS(Stream stream)
        {
            var reader = new BinaryReader(stream);
            _id = reader.ReadInt32();
            // Write stores a null id as 0 and this turns 0 back into null, so an id of 0 and a
            // missing id look the same after a round trip.
            if (_id == 0)
                _id = null;
            _nameGRBS = reader.ReadString();
            _codeGRBS = reader.ReadString();
            if (reader.ReadBoolean()) _municipalType = reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(_id ?? 0);
            // BinaryWriter rejects null strings, so name and code must be non-null here even
            // though the setters accept null.
            writer.Write(_nameGRBS);
            writer.Write(_codeGRBS);
            writer.Write(_municipalType.HasValue);
            if (_municipalType.HasValue) writer.Write(_municipalType.Value);
        }
    }
}
