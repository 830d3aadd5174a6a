using System.Collections.Generic;
using System.Runtime.Serialization;
using Velvotra.Messages.Common;

namespace Velvotra.Messages.Votings
{
    //сведения о комиссии конкурса: конкурс с лотами, члены комиссии, типы заседаний и справочники причин отказа
    [DataContract]
    public class ComissionInfo
    {
        [DataMember(Name = "Competition")]
        public CompetitionInfo Competition { get; set; }

        [DataMember(Name = "Members")]
        public List<ComissionMember> Members { get; set; } = new List<ComissionMember>();

        [DataMember(Name = "SessionTypes")]
        public List<ComissionSessionType> SessionTypes { get; set; } = new List<ComissionSessionType>();

        //причины отказа в допуске заявки
        [DataMember(Name = "CandidateReasons")]
        public CandidateAccessReasonsData CandidateReasons { get; set; }

        //причины отклонения предложения и его статусы
        [DataMember(Name = "OffersReasons")]
        public OffersReasonsData OffersReasons { get; set; }
    }
}
