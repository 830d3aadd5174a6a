using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Velvotra.Messages.Votings
{
    //норма закона, на основании которой отклоняется заявка; в потоке пишется BinaryFormatter'ом (так её читает RejectReason)
    [Serializable]
    [DataContract]
    public class LawOfReject
    {
        public static readonly LawOfReject Empty = new LawOfReject();

        [DataMember(Name = nameof(Id))]
        public int? Id { get; private set; }

        [DataMember(Name = nameof(Name))]
        public string Name { get; private set; }

        public LawOfReject()
        {
        }

        /// <summary>Норма из строки справочных данных причин отклонения (Id, Name)</summary>
        public LawOfReject(DataRow row)
        {
            Id = (int)row["Id"];
            Name = (string)row["Name"];
        }

        public void Write(Stream stream)
        {
            new BinaryFormatter().Serialize(stream, this);
        }
    }
}
