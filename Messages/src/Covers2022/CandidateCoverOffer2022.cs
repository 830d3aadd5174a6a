/*
 * Holds one candidate's offer on a lot as a change-tracked record that can write itself to a
 * binary stream, read itself back and make a deep copy of itself. Each tracked setter passes the
 * new and old values to SetState before storing the value. The two child lists of id items keep
 * their own change state, and IsChanged, ApplyChanges and Delete pass into them. Write and Read
 * must keep the same field order because Read takes fields from the stream by position.
 * OriginalStatus is set only by Read and ApplyChanges, and it is the baseline that StatusChanged
 * compares against.
 */
using Velvotra.Messages.Entities;
using Velvotra.Serialization;
using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common;


namespace Velvotra.Messages.Covers2022
{
    public class CandidateCoverOffer2022: BaseDataClass, ICloneable, IEquatable<CandidateCoverOffer2022>, ISerializableListItem
    {
        private int? _rating;
        /// <summary>
        /// A new offer starts as "NEW" while OriginalStatus starts as null, so StatusChanged is
        /// true until ApplyChanges or Read sets the baseline.
        /// </summary>
        private string _offerStatus = "NEW";
        private string _resume;
        private decimal _price;
        private decimal? _estimate;
        private int? _offerPlace;
        private DateTime? _offerDate;

        public int LotId { get; set; }
        public int LotNumber { get; set; }
        public string LotName{ get; set; }
        public int? Rating
        {
            get { return _rating; }
            set
            {
                SetState(value, _rating);
                _rating = value;
            }
        }

        public int OfferId { get; set; }

        /// <summary>
        /// Compares against the status saved at the last ApplyChanges or Read, not against the
        /// previous assignment.
        /// </summary>
        public bool StatusChanged => OriginalStatus != OfferStatus;

        private string OriginalStatus { get; set; }

        public string OfferStatus
        {
            get { return _offerStatus; }
            set
            {
                SetState(value, _offerStatus);
                _offerStatus = value;
            }
        }

        public string Resume
        {
            get { return _resume; }
            set
            {
                SetState(value, _resume);
                _resume = value;
            }
        }

        public decimal Price
        {
            get { return _price; }
            set
            {
                SetState(value, _price);
                _price = value;
            }
        }

        private List<BaseIdDataClass<int>> _preferencesId = new List<BaseIdDataClass<int>>();
        public List<BaseIdDataClass<int>> PreferencesId
        {
            // The field cannot become null through the setter, so the fallback list here is only a
            // guard.
            get { return _preferencesId ?? new List<BaseIdDataClass<int>>(); }
            set
            {
                SetState(value, _preferencesId);
                // Assigning null keeps the current list instead of clearing it, though SetState
                // still sees the null value.
                _preferencesId = value ?? _preferencesId;
            }
        }

        private List<BaseIdDataClass<int>> _offerRejects = new List<BaseIdDataClass<int>>();
        public List<BaseIdDataClass<int>> OfferRejects
        {
            get { return _offerRejects; }
            set
            {
                SetState(value, _offerRejects);
                // Unlike PreferencesId, a null value is stored as given.
                _offerRejects = value;
            }
        }

        public decimal? Estimate
        {
            get { return _estimate; }
            set
            {
                SetState(value, _estimate);
                _estimate = value;
            }
        }

        public int? OfferPlace
        {
            get { return _offerPlace; }
            set
            {
                SetState(value, _offerPlace);
                _offerPlace = value;
            }
        }

        public DateTime? OfferDate
        {
            get { return _offerDate; }
            set
            {
                SetState(value, _offerDate);
                _offerDate = value;
            }
        }


        public CandidateCoverOffer2022() { }

        /// <summary>
        /// Every value goes through the tracked setters, and RowState is then forced to Added last,
        /// so the new offer counts as added whatever those setters did. With the default offerId of
        /// 0, IsNew is also true, and a null preferencesId gives an empty list.
        /// </summary>
        internal CandidateCoverOffer2022(int lotId, int lotNumber, string lotName, int? raiting, string offerStatus, string resume,
            decimal price = 0, int offerId = 0, List<int> preferencesId = null)
        {
            PreferencesId = preferencesId?.Select(x => new BaseIdDataClass<int>(x)).ToList() ?? new List<BaseIdDataClass<int>>();
            LotId = lotId;
            LotNumber = lotNumber;
            LotName = lotName;
            Rating = raiting;
            OfferStatus = offerStatus;
            Resume = resume;
            Price = price;
            OfferId = offerId;
            RowState = DataRowState.Added;
        }

        internal CandidateCoverOffer2022(Stream stream)
        {
            Read(stream);
        }

        internal CandidateCoverOffer2022(BinaryReader br)
        {
            Read(br);
        }

        /// <summary>
        /// Either condition is enough, so an offer with OfferId 0 still counts as new even when
        /// RowState is Modified.
        /// </summary>
        public bool IsNew => RowState == DataRowState.Added|| !(OfferId > 0);
        public bool IsDeleted => RowState == DataRowState.Deleted;
        /// <summary>
        /// An unchanged offer still reports a change when any preference or reject item has
        /// changed.
        /// </summary>
        public override bool IsChanged => base.IsChanged || OfferRejects.Any(x => x.IsChanged) || PreferencesId.Any(x => x.IsChanged);

        public override void ApplyChanges()
        {
            // The baseline is moved to the current status first, so StatusChanged is false after
            // this call.
            OriginalStatus = OfferStatus;
            base.ApplyChanges();
            PreferencesId.ForEach(x => x.ApplyChanges());
            OfferRejects.ForEach(x => x.ApplyChanges());
        }

        public override void Delete()
        {
            base.Delete();
            // PreferencesId
            PreferencesId.RemoveAll(x => x.IsNew);
            PreferencesId.ForEach(x => x.Delete());
            // OfferRejects
            OfferRejects.RemoveAll(x => x.IsNew);
            OfferRejects.ForEach(x => x.Delete());
        }

        public void SetChanged()
        {
            RowState = DataRowState.Modified;
        }

        public sealed override void Read(Stream stream)
        {
            // The reader is stored in the inherited _reader field before the overload that takes a
            // reader does the actual parsing.
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        /// <summary>
        /// Acts as a factory for list deserialization: it returns a new instance read from the
        /// stream and leaves this one untouched.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new CandidateCoverOffer2022(stream);
        }

        public sealed override void Read(BinaryReader br)
        {
            // The stored row state is held in a local here because the setters below call SetState
            // while loading.
            DataRowState rowState = (DataRowState)br.ReadInt32();
            LotId = br.ReadInt32();
            LotNumber = br.ReadInt32();
            LotName = br.ReadString();
            Rating = IOUtils.ReadNullableInt32(br);
            OfferStatus = br.ReadString();
            OriginalStatus = br.ReadString();
            Resume = br.ReadString();
            Price = br.ReadDecimal();
            OfferId = br.ReadInt32();
            Estimate = IOUtils.ReadNullableDecimal(br);
            OfferPlace = IOUtils.ReadNullableInt32(br);
            OfferDate = IOUtils.ReadNullableDateTime(br);
            PreferencesId = this.GetCollectionFromStream<BaseIdDataClass<int>>(br);
            OfferRejects = this.GetCollectionFromStream<BaseIdDataClass<int>>(br);
            // The saved state is written straight to the field after all setters have run, so the
            // value from the stream takes precedence over what they set.
            _rowState = rowState;
        }

        /// <summary>
        /// The field order must match Read exactly. Null strings are written as empty, so a null
        /// LotName reads back as "".
        /// </summary>
        public override void Write(BinaryWriter bw)
        {
            bw.Write((int)RowState);
            bw.Write(LotId);
            bw.Write(LotNumber);
            bw.Write(LotName ?? string.Empty);
            IOUtils.WriteNullable(bw, Rating);
            bw.Write(OfferStatus ?? string.Empty);
            bw.Write(OriginalStatus ?? string.Empty);
            bw.Write(Resume ?? string.Empty);
            bw.Write(Price);
            bw.Write(OfferId);
            IOUtils.WriteNullable(bw, Estimate);
            IOUtils.WriteNullable(bw, OfferPlace);
            IOUtils.WriteNullable(bw, OfferDate);
            this.SetCollectionToStream(PreferencesId, bw);
            this.SetCollectionToStream(OfferRejects, bw);
        }

        public object Clone()
        {
            // MemberwiseClone copies the list references, so both lists are rebuilt from clones of
            // their items to keep the copy independent. OriginalStatus comes over with the
            // memberwise copy.
            var result = (CandidateCoverOffer2022)MemberwiseClone();
            result.PreferencesId = new List<BaseIdDataClass<int>>();
            foreach (var pair in PreferencesId)
                result.PreferencesId.Add((BaseIdDataClass<int>)pair.Clone());
            result.OfferRejects = new List<BaseIdDataClass<int>>();
            foreach (var pair in OfferRejects)
                result.OfferRejects.Add((BaseIdDataClass<int>)pair.Clone());
            // Set again after the list assignments, which go through SetState, so the copy ends
            // with the source's row state.
            result.RowState = RowState;
            return result;
        }

        public bool Equals(CandidateCoverOffer2022 other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Lists are compared element by element in order. OfferDate and OriginalStatus are not
            // part of equality.
            return
                _rating == other._rating &&
                _offerStatus == other._offerStatus &&
                _resume == other._resume &&
                _price == other._price &&
                _preferencesId.SequenceEqual(other._preferencesId) &&
                _offerRejects.SequenceEqual(other._offerRejects) &&
                LotId == other.LotId && LotNumber == other.LotNumber && LotName == other.LotName && OfferId == other.OfferId &&
                Estimate == other.Estimate && OfferPlace == other.OfferPlace && RowState == other.RowState;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so an instance of a derived type never equals a
            // base instance.
            if (obj.GetType() != GetType()) return false;
            return Equals((CandidateCoverOffer2022)obj);
        }

        /// <summary>
        /// Only the list counts go into the hash, which stays consistent with Equals because equal
        /// sequences have equal counts. Each step multiplies by 397 and XORs in the next field, and
        /// unchecked lets the product wrap around.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = _rating.GetHashCode();
                hashCode = (hashCode * 397) ^ (_offerStatus != null ? _offerStatus.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (_resume != null ? _resume.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ _price.GetHashCode();
                hashCode = (hashCode * 397) ^ (_preferencesId != null ? _preferencesId.Count : 0);
                hashCode = (hashCode * 397) ^ (_offerRejects != null ? _offerRejects.Count : 0);
                hashCode = (hashCode * 397) ^ LotId;
                hashCode = (hashCode * 397) ^ LotNumber;
                hashCode = (hashCode * 397) ^ (LotName != null ? LotName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ OfferId;
                hashCode = (hashCode * 397) ^ Estimate.GetHashCode();
                hashCode = (hashCode * 397) ^ OfferPlace.GetHashCode();
                hashCode = (hashCode * 397) ^ (int)RowState;
                return hashCode;
            }
        }

        /// <summary>
        /// Applies the rejects step of Delete without marking the offer itself as deleted: unsaved
        /// rejects are removed and saved ones are marked deleted.
        /// </summary>
        public void ClearRejects()
        {
            OfferRejects.RemoveAll(x => x.IsNew);
            OfferRejects.ForEach(x => x.Delete());
        }

    }
}
