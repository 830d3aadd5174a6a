using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Messages.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Votings
{
    //сведения о комиссии конкурса: конкурс с лотами, члены комиссии, типы заседаний и справочники причин отказа
    [DataContract]
    public class ComissionInfo : ISerializable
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

        public ComissionInfo()
        {
        }

        //все поля - сущности и списки, их пишет и читает Serializer в порядке Write
        public ComissionInfo(Stream stream)
        {
            Competition = (CompetitionInfo)Serializer.Deserialize(stream);
            Members = (List<ComissionMember>)Serializer.Deserialize(stream);
            SessionTypes = (List<ComissionSessionType>)Serializer.Deserialize(stream);
            CandidateReasons = (CandidateAccessReasonsData)Serializer.Deserialize(stream);
            OffersReasons = (OffersReasonsData)Serializer.Deserialize(stream);
        }

        public void Write(Stream stream)
        {
            Serializer.Serialize(Competition, stream);
            Serializer.Serialize(Members, stream);
            Serializer.Serialize(SessionTypes, stream);
            Serializer.Serialize(CandidateReasons, stream);
            Serializer.Serialize(OffersReasons, stream);
        }
    }
}
