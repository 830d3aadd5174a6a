/*
 * Carries an array of contracts and an array of performers together with a count. It writes or
 * reads them by passing each of the three values, in turn, to the shared Serializer. Reading must
 * follow the write order: contracts, performers, then count. Count is stored on its own, and
 * nothing here ties it to either array's length.
 */
using System.IO;
using System.Runtime.Serialization;


using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    // Список контрактов/договоров, возвращаемый функциями API
    [DataContract]
    public class DogovorListData : ISerializable
    {
        [DataMember(Name="Dogovors")]
        public Dogovor[] Dogovors
        {
            get;
            private set;
        }

        [DataMember(Name = "Performers")]
        public Performer[] Performers
        {
            get;
            private set;
        }

        [DataMember(Name = "Count")]
        public int Count
        {
            get;
            set;
        }

        public DogovorListData(Dogovor[] dogovors, Performer[] performers, int count)
        {
            Dogovors = dogovors;
            Performers = performers;
            Count = count;
        }

        /// <summary>
        /// Each Deserialize call consumes the next value from the stream, so these casts hold only
        /// for a stream produced by Write.
        /// </summary>
        public DogovorListData(Stream stream)
        {
            Dogovors = (Dogovor[])Serializer.Deserialize(stream);
            Performers = (Performer[])Serializer.Deserialize(stream);
            Count = (int)Serializer.Deserialize(stream);
        }

        public void Write(Stream stream)
        {
            Serializer.Serialize(Dogovors, stream);
            Serializer.Serialize(Performers, stream);
            Serializer.Serialize(Count, stream);
        }
    }
}
