/*
 * Holds a result record made of a status, a resume text and a list of reject entries, and tracks
 * edits through the row state inherited from BaseDataClass. Each setter hands the new and old
 * values to SetState before storing the value. ApplyChanges accepts the current state: it copies
 * Status into OriginalStatus and accepts each reject. Read and Write must keep the same field
 * order: row state, id, status, original status, resume, then the rejects. Clone deep-copies the
 * rejects, and equality compares status, resume, rejects and id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Velvotra.Messages.Entities;

namespace Velvotra.Messages.Covers2022
{
    public class OfferItog2022 : BaseDataClass, ICloneable, IEquatable<OfferItog2022>
    {
        public int OfferItogId { get; set; }

        private string _status = "NEW";
        /// <summary>
        /// OriginalStatus is set only by ApplyChanges and Read, so a fresh instance reports true
        /// here: Status "NEW" differs from a null OriginalStatus.
        /// </summary>
        public bool StatusChanged => OriginalStatus != Status;
        private string OriginalStatus { get; set; }

        public string Status
        {
            get => _status;
            set
            {
                // The old value must be passed before the assignment below overwrites it.
                SetState(value, _status);
                _status = value;
            }
        }

        private string _resume;

        public string Resume
        {
            get => _resume;
            set
            {
                SetState(value, _resume);
                _resume = value;
            }
        }

        private List<BaseIdDataClass<int>> _offerItogRejects = new List<BaseIdDataClass<int>>();

        public List<BaseIdDataClass<int>> OfferItogRejects
        {
            get => _offerItogRejects;
            set
            {
                SetState(value, _offerItogRejects);
                _offerItogRejects = value;
            }
        }

        public OfferItog2022()
        {
        }

        internal OfferItog2022(Stream stream)
        {
            Read(stream);
        }

        internal OfferItog2022(BinaryReader br)
        {
            Read(br);
        }

        /// <summary>
        /// Either condition is enough, so a record with id 0 counts as new even when its state is
        /// Unchanged.
        /// </summary>
        public bool IsNew => RowState == DataRowState.Added || OfferItogId <= 0;
        public bool IsDeleted => RowState == DataRowState.Deleted;

        public override bool IsChanged
        {
            get
            {
                // A change in any single reject marks the whole record changed, even when its own
                // fields are untouched.
                return base.IsChanged ||
                       OfferItogRejects.Any(x => x.IsChanged);
            }
        }

        public override void ApplyChanges()
        {
            OriginalStatus = Status;
            base.ApplyChanges();
            OfferItogRejects.ForEach(x => x.ApplyChanges());
        }

        public override void Delete()
        {
            base.Delete();
            // Rejects that were never stored are dropped from the list outright; the rest stay in
            // the list and are marked deleted.
            OfferItogRejects.RemoveAll(x => x.IsNew);
            OfferItogRejects.ForEach(x => x.Delete());
        }

        public void SetChanged()
        {
            RowState = DataRowState.Modified;
        }

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        public sealed override void Read(BinaryReader br)
        {
            // The row state is read first but stored last at the end of Read, so it overrides
            // whatever the Status, Resume and OfferItogRejects setters did to it during the read.
            var rowState = (DataRowState)br.ReadInt32();
            OfferItogId = br.ReadInt32();
            Status = br.ReadString();
            OriginalStatus = br.ReadString();
            Resume = br.ReadString();
            OfferItogRejects = GetCollectionFromStream<BaseIdDataClass<int>>(br);
            _rowState = rowState;
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write((int)RowState);
            bw.Write(OfferItogId);
            // Null strings are written as empty ones, so a null Resume comes back as "" after a
            // round trip.
            bw.Write(Status ?? string.Empty);
            bw.Write(OriginalStatus ?? string.Empty);
            bw.Write(Resume ?? string.Empty);
            SetCollectionToStream(OfferItogRejects, bw);
        }

        public object Clone()
        {
            // MemberwiseClone shares the reject list, so the clone gets a new list of cloned
            // items. The setter call can touch its state, so RowState is copied back afterwards.
            var result = (OfferItog2022)MemberwiseClone();
            result.OfferItogRejects = new List<BaseIdDataClass<int>>();
            foreach (var item in OfferItogRejects)
            {
                result.OfferItogRejects.Add((BaseIdDataClass<int>)item.Clone());
            }

            result.RowState = RowState;
            return result;
        }

        public bool Equals(OfferItog2022 other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Row state and OriginalStatus are ignored here, and rejects are compared in order
            // using their own Equals.
            return _status == other._status &&
                   _resume == other._resume &&
                   _offerItogRejects.SequenceEqual(other._offerItogRejects) &&
                   OfferItogId == other.OfferItogId;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type match is required, so an instance of a subclass never equals this one.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((OfferItog2022)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = _status != null ? _status.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (_resume != null ? _resume.GetHashCode() : 0);
                // Only the reject count feeds the hash, which stays consistent with Equals because
                // equal lists have equal counts.
                hashCode = (hashCode * 397) ^ (_offerItogRejects != null ? _offerItogRejects.Count : 0);
                hashCode = (hashCode * 397) ^ OfferItogId;
                return hashCode;
            }
        }

        /// <summary>
        /// Handles the rejects the same way Delete does, but leaves this record's own row state
        /// untouched.
        /// </summary>
        public void ClearRejects()
        {
            OfferItogRejects.RemoveAll(x => x.IsNew);
            OfferItogRejects.ForEach(x => x.Delete());
        }
    }
}
