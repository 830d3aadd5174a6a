using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Votings
{
    //член комиссии на заседании (Velvotra.Integration.Units.ComissionMember - другой класс, для выгрузки состава комиссии)
    [DataContract]
    public class ComissionMember
    {
        //Id члена рабочей группы конкурса
        [DataMember(Name = "Id")]
        public int Id { get; private set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        //присутствует на заседании
        [DataMember(Name = "Present")]
        public bool Present { get; set; }

        //имеет право голоса
        [DataMember(Name = "HasVote")]
        public bool HasVote { get; set; }

        //секретарь комиссии
        [DataMember(Name = "IsSecretary")]
        public bool IsSecretary { get; set; }

        public ComissionMember(int id)
        {
            Id = id;
        }

        //порядок полей тот же, что пишет Write
        public ComissionMember(BinaryReader br)
        {
            Id = br.ReadInt32();
            Name = br.ReadString();
            Present = br.ReadBoolean();
            HasVote = br.ReadBoolean();
            IsSecretary = br.ReadBoolean();
        }

        public void Write(BinaryWriter bw)
        {
            bw.Write(Id);
            bw.Write(Name ?? string.Empty);
            bw.Write(Present);
            bw.Write(HasVote);
            bw.Write(IsSecretary);
        }
    }
}
