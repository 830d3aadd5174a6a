using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Votings
{
    //заседание конкурсной комиссии: место, дата, члены комиссии и голосования
    [DataContract]
    public class ComissionSession
    {
        //CompetitiveComissionSession_Id
        [DataMember(Name = "Id")]
        public int Id { get; set; }

        //тип заседания (CompetitiveComissionSessionType_Id)
        [DataMember(Name = "SessionType")]
        public int SessionType { get; set; }

        [DataMember(Name = "Place")]
        public string Place { get; set; }

        [DataMember(Name = "Date")]
        public DateTime Date { get; set; }

        [DataMember(Name = "Members")]
        public List<ComissionMember> Members { get; set; } = new List<ComissionMember>();

        [DataMember(Name = "Votings")]
        public List<Voting> Votings { get; set; } = new List<Voting>();
    }
}
