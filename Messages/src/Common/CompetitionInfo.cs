/*
 * Holds a competition's identity, status, bidding calendar and lots, and exposes them two ways: as
 * data-contract members and as a hand-written binary layout. The BinaryReader constructor reads
 * that layout and Write(BinaryWriter) produces it; the Stream overloads only wrap the stream and
 * delegate. The read and the write must list fields in the same order, with a boolean presence
 * flag before each nullable value and a count before the lots. Each lot is handled by Lot's own
 * reader constructor and Write. The three bidding dates can only be changed together, through
 * SetCalendar or the binary constructor.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Messages.Entities;
using Velvotra.Serialization;

namespace Velvotra.Messages.Common
{
    [DataContract]
    public class CompetitionInfo : ISerializable
    {
        /// <summary>
        /// Backing fields for the calendar; only SetCalendar and the binary constructor assign
        /// them, and the public date properties return them.
        /// </summary>
        [DataMember(Name = "_biddingStartDate")]
        private DateTime? _biddingStartDate;
        [DataMember(Name = "_biddingEndDate")]
        private DateTime? _biddingEndDate;
        [DataMember(Name = "_oldBiddingEndDate")]
        private DateTime? _oldBiddingEndDate;

        [DataMember(Name = "Id")]
        public int Id { get; private set; }
        [DataMember(Name = "Name")]
        public string Name { get; private set; }
        [DataMember(Name = "ReestrNumber")]
        public string ReestrNumber { get; private set; }
        [DataMember(Name = "Status")]
        public string Status { get; private set; }
        [DataMember(Name = "Type")]
        public int Type { get; private set; }
        [DataMember(Name = "IsOwner")]
        public bool IsOwner { get; private set; }
        [DataMember(Name = "UseOosIntegration")]
        public bool? UseOosIntegration { get; private set; }
        [DataMember(Name = "TradePlatforms_Id")]
        public int? TradePlatforms_Id { get; private set; }
        /// <summary>
        /// These two flags carry no DataMember attribute, so only the binary layout carries them:
        /// CompetitionCh19St48 sits before the dates and ContractLifeCycle after the lots.
        /// </summary>
        public bool CompetitionCh19St48 { get; set; }
        public bool ContractLifeCycle { get; set; }

        [DataMember(Name = "BiddingStartDate")]
        public DateTime? BiddingStartDate
        {
            get { return _biddingStartDate; }
            // The empty setter ignores any value given to it; the date changes only through its
            // backing field.
            private set { }
        }
        [DataMember(Name = "BiddingEndDate")]
        public DateTime? BiddingEndDate
        {
            get { return _biddingEndDate; }
            private set { }
        }
        [DataMember(Name = "OldBiddingEndDate")]
        public DateTime? OldBiddingEndDate
        {
            get { return _oldBiddingEndDate; }
            private set { }
        }
        [DataMember(Name = "Lots")]
        public ObservableCollection<Lot> Lots { get; private set; }

        /// <summary>
        /// Starts with an empty lot list and no calendar; call SetCalendar afterwards to supply the
        /// dates.
        /// </summary>
        public CompetitionInfo(int id, string name, string reestrNumber, string status, int type, bool isOwner, bool? useOosIntegration, int? tradePlatformsId)
        {
            Id = id;
            Name = name;
            ReestrNumber = reestrNumber;
            Status = status;
            Type = type;
            IsOwner = isOwner;
            UseOosIntegration = useOosIntegration;
            TradePlatforms_Id = tradePlatformsId;
            Lots = new ObservableCollection<Lot>();
        }

        public void SetCalendar(DateTime? biddingStartDate, DateTime? biddingEndDate, DateTime? oldBiddingEndDate)
        {
            _biddingStartDate = biddingStartDate;
            _biddingEndDate = biddingEndDate;
            _oldBiddingEndDate = oldBiddingEndDate;
        }

        public CompetitionInfo(Stream stream)
            : this(new BinaryReader(stream))
        {

        }

        public CompetitionInfo(BinaryReader br)
        {
            Id = br.ReadInt32();
            Name = br.ReadString();
            // Each nullable value is preceded by a flag; when the flag is false nothing follows,
            // and the member keeps its default null.
            if (br.ReadBoolean()) ReestrNumber = br.ReadString();
            Status = br.ReadString();
            Type = br.ReadInt32();
            IsOwner = br.ReadBoolean();
            if (br.ReadBoolean()) UseOosIntegration = br.ReadBoolean();
            if (br.ReadBoolean()) TradePlatforms_Id = br.ReadInt32();
            CompetitionCh19St48 = br.ReadBoolean();
            // Dates travel as tick counts, so the DateTime Kind is not carried and a date read
            // back has Kind Unspecified.
            if (br.ReadBoolean()) _biddingStartDate = new DateTime(br.ReadInt64());
            if (br.ReadBoolean()) _biddingEndDate = new DateTime(br.ReadInt64());
            if (br.ReadBoolean()) _oldBiddingEndDate = new DateTime(br.ReadInt64());

            // The lot count comes first, then that many Lot records; a count of 0 leaves an empty
            // collection.
            var count = br.ReadInt32();
            Lots = new ObservableCollection<Lot>();
            for (var i = 0; i < count; i++)
            {
                Lots.Add(new Lot(br));
            }

            // Read after the lots because Write emits it last; changing the order on one side only
            // shifts every following byte.
            ContractLifeCycle = br.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            Write(new BinaryWriter(stream));
        }

        public void Write(BinaryWriter bw)
        {
            bw.Write(Id);
            bw.Write(Name);
            // Example: a null ReestrNumber writes a single false byte and no string, and the
            // reader turns that back into null.
            bw.Write(ReestrNumber != null);
            if (ReestrNumber != null)
            {
                bw.Write(ReestrNumber);
            }
            bw.Write(Status);
            bw.Write(Type);
            bw.Write(IsOwner);
            bw.Write(UseOosIntegration != null);
            if (UseOosIntegration != null) bw.Write(UseOosIntegration.Value);
            bw.Write(TradePlatforms_Id != null);
            if (TradePlatforms_Id != null) bw.Write(TradePlatforms_Id.Value);
            bw.Write(CompetitionCh19St48);
            bw.Write(_biddingStartDate != null);
            if (_biddingStartDate != null)
                bw.Write(_biddingStartDate.Value.Ticks);
            bw.Write(_biddingEndDate != null);
            if (_biddingEndDate != null)
                bw.Write(_biddingEndDate.Value.Ticks);
            bw.Write(_oldBiddingEndDate != null);
            if (_oldBiddingEndDate != null)
                bw.Write(_oldBiddingEndDate.Value.Ticks);

            bw.Write(Lots.Count);
            foreach (var lot in Lots)
            {
                lot.Write(bw);
            }
            bw.Write(ContractLifeCycle);
        }

        /// <summary>
        /// Builds the lot from the arguments and appends it, creating the collection first if it is
        /// absent.
        /// </summary>
        public void AddLot(int lotId, int lotNumber, string lotName, int totalRequests, int acceptedRequests, int allRejected)
        {
            if (Lots == null)
                Lots = new ObservableCollection<Lot>();
            Lots.Add(new Lot(lotId, lotName)
            {
                Number = lotNumber,
                TotalRequests = totalRequests,
                AcceptedRequests = acceptedRequests,
                AllRejected = allRejected
            });
        }
    }
}
