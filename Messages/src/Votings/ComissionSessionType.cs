using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Votings
{
    //тип заседания комиссии конкурса и его заседание, если оно уже создано
    [DataContract]
    public class ComissionSessionType : ISerializable
    {
        [DataMember(Name = "Id")]
        public int Id { get; set; }

        //Id заседания этого типа, null - заседание ещё не создано
        [DataMember(Name = "Session")]
        public int? Session { get; set; }

        public ComissionSessionType()
        {
        }

        public ComissionSessionType(Stream stream)
        {
            var br = new BinaryReader(stream);
            Id = br.ReadInt32();
            Session = br.ReadNullableInt();
        }

        public void Write(Stream stream)
        {
            var bw = new BinaryWriter(stream);
            bw.Write(Id);
            bw.WriteNullable(Session);
        }
    }
}
