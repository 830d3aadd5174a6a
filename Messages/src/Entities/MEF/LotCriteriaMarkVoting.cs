/*
 * Carries one mark that a competition work group gives to an offer criterion, both as a data
 * contract and as a fixed binary record. The binary record has four fields in a fixed order: two
 * Int32 values, a decimal, then the state as an Int32. The reading constructor and Write must keep
 * that order.
 */
using System.IO;
using Velvotra.Serialization;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.MEF
{
    [DataContract]
    public class LotCriteriaMarkVoting : ISerializable
    {
        [DataMember(Name = "CompetitionWorkGroupId")]
        public int CompetitionWorkGroupId { get; set; }

        [DataMember(Name = "OfferCriteriaId")]
        public int OfferCriteriaId { get; set; }

        [DataMember(Name = "Mark")]
        public decimal Mark { get; set; }

        [DataMember(Name = "State")]
        public UnitState State { get; set; }

        /// <summary>
        /// Wraps the stream in a BinaryReader that is never disposed here, so the caller's stream
        /// stays open after reading.
        /// </summary>
        public LotCriteriaMarkVoting(Stream stream)
            : this(new BinaryReader(stream))
        {
        }

        public LotCriteriaMarkVoting(BinaryReader br)
        {
            CompetitionWorkGroupId = br.ReadInt32();
            OfferCriteriaId = br.ReadInt32();
            Mark = br.ReadDecimal();
            // The state travels as its Int32 value and is cast back to UnitState.
            State = (UnitState)br.ReadInt32();
        }

        public void Write(Stream stream)
        {
            // The BinaryWriter is not disposed either, so the stream stays open for any data that
            // follows.
            Write(new BinaryWriter(stream));
        }

        public void Write(BinaryWriter bw)
        {
            bw.Write(CompetitionWorkGroupId);
            bw.Write(OfferCriteriaId);
            bw.Write(Mark);
            bw.Write((int)State);
        }
    }
}
