/*
 * Holds a ground entry by id, name and an optional CompSubType number, and moves it through a
 * binary layout shared by the stream constructor and Write.
 */
namespace Velvotra.Messages.Entities
{
    using Serialization;
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using ISerializable = Velvotra.Serialization.ISerializable;

    [DataContract]
    public class Ground : ISerializable
    {
        public Ground(int id, string name, int? compSubType)
        {
            _id = id;
            _name = name;
            CompSubType = compSubType;
        }

        public Ground(Stream stream)
        {
            var reader = new BinaryReader(stream);

            _id = reader.ReadInt32();
            _name = reader.ReadString();
            // A leading flag marks whether CompSubType follows; on false the property is null and
            // no int is read.
            CompSubType = reader.ReadBoolean() ? (int?)reader.ReadInt32() : null;
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(_id);
            // _name must be non-null here, since BinaryWriter.Write(string) throws on null and the
            // first constructor stores its name argument as given.
            writer.Write(_name);
            // HasValue and the null check below test the same condition, so the flag and the
            // optional int always agree; for example, 3 writes true then 3, and null writes just
            // false.
            writer.Write(CompSubType.HasValue);
            if(CompSubType != null)
                writer.Write(CompSubType.Value);
        }

        [DataMember(Name = "_id")]
        private int _id;

        [DataMember(Name = "Id")]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [DataMember(Name = "_name")]
        private string _name = String.Empty;

        [DataMember(Name = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [DataMember(Name = "CompSubType")]
        public int? CompSubType { get; set; }
    }
}
