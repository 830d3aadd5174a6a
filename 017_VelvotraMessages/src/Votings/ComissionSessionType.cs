using System.Runtime.Serialization;

namespace Velvotra.Messages.Votings
{
    //тип заседания комиссии конкурса и его заседание, если оно уже создано
    [DataContract]
    public class ComissionSessionType
    {
        [DataMember(Name = "Id")]
        public int Id { get; set; }

        //Id заседания этого типа, null - заседание ещё не создано
        [DataMember(Name = "Session")]
        public int? Session { get; set; }
    }
}
