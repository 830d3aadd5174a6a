using System;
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

        public void Write(Stream stream)
        {
            new BinaryFormatter().Serialize(stream, this);
        }
    }
}
