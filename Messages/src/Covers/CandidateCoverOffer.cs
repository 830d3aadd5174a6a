/*
 * Holds the offer data for one lot in a candidate cover: lot identity, whether an offer exists,
 * rating, status, rezume text, prices, product origin share, offer id, a list of preference ids
 * and a list of RG3 results. It keeps a snapshot of the editable values, which the constructor,
 * Clone and AcceptChanges set and HasChanges compares against. Write and the BinaryReader
 * constructor share one field order: current values first, then the snapshot, then the optional
 * RG3 results. PreferencesId and RG3ResultsForView expose the integer lists as object-typed lists
 * and convert in both directions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Covers
{
    [DataContract]
    public class CandidateCoverOffer
    {
        [DataMember(Name = "LotId")]
        public int LotId { get; private set; }
        [DataMember(Name = "LotNumber")]
        public int LotNumber { get; private set; }
        [DataMember(Name = "LotName")]
        public string LotName { get; private set; }
        [DataMember(Name = "OfferId")]
        public int OfferId { get; set; }

        [DataMember(Name = "_hasOffer")]
        private bool _hasOffer = false;
        [DataMember(Name = "_preferencesId")]
        private List<int> _preferencesId;

        /// <summary>
        /// Snapshot values, each mirroring one editable property; only AcceptChanges and the binary
        /// reader write them.
        /// </summary>
        [DataMember(Name = "_originalHasOffer")]
        private bool _originalHasOffer = false;
        [DataMember(Name = "_originalRaiting")]
        private int? _originalRaiting = null;
        [DataMember(Name = "_originalAllowedStatus")]
        private string _originalAllowedStatus = null;
        [DataMember(Name = "_originalRG3")]
        private int _originalRG3 = 0;
        [DataMember(Name = "_originalRezume")]
        private string _originalRezume = null;
        [DataMember(Name = "_originalPrice")]
        private decimal _originalPrice = 0;
        [DataMember(Name = "_originalPriceWithRuling")]
        private decimal _originalPriceWithRuling = 0;

        [DataMember(Name = "_originalRussianProductOrigin")]
        private bool _originalRussianProductOrigin;
        [DataMember(Name = "_originalRussianProductOriginPercent")]
        private decimal? _originalRussianProductOriginPercent;
        [DataMember(Name = "_originalOfferId")]
        private int _originalOfferId = 0;
        [DataMember(Name = "_originalPreferencesId")]
        private List<int> _originalPreferencesId;

        /// <summary>
        /// Assigns through the properties, so the PreferencesId setter stores the passed
        /// List&lt;int&gt; itself rather than a copy. PriceWithRuling, the origin fields and
        /// RG3Results keep their defaults, and AcceptChanges then makes the passed values the
        /// baseline.
        /// </summary>
        internal CandidateCoverOffer(int lotId
                                  , int lotNumber
                                  , string lotName
                                  , bool hasOffer
                                  , int? raiting
                                  , string allowedStatus
                                  , int rg3
                                  , string rezume
                                   , decimal price = 0
                                  , int offerId = 0
                                  , List<int> preferencesId = null)
        {
            this.PreferencesId = preferencesId ?? new List<int>();
            this.LotId = lotId;
            this.LotNumber = lotNumber;
            this.LotName = lotName;
            this.HasOffer = hasOffer;
            this.Raiting = raiting;
            this.AllowedStatus = allowedStatus;
            this.RG3 = rg3;
            this.Rezume = rezume;
            this.Price = price;
            this.OfferId = offerId;

            AcceptChanges();
        }

        /// <summary>
        /// Reads in the order Write emits: current values, then the preferences as a count followed
        /// by that many ints, then the snapshot in the same layout, then a flag for the RG3
        /// results. A nullable value is a presence flag followed by the value. Assigning a new
        /// List&lt;int&gt; through PreferencesId first gives the loop a list to add to.
        /// </summary>
        internal CandidateCoverOffer(BinaryReader br)
        {
            PreferencesId = new List<int>();

            this.LotId = br.ReadInt32();
            this.LotNumber = br.ReadInt32();
            this.LotName = br.ReadString();
            this.HasOffer = br.ReadBoolean();
            if (br.ReadBoolean())
            {
                this.Raiting = br.ReadInt32();
            }
            this.AllowedStatus = br.ReadString();
            this.RG3 = br.ReadInt32();
            this.Rezume = br.ReadString();
            this.Price = br.ReadDecimal();
            this.PriceWithRuling = br.ReadDecimal();
            this.RussianProductOrigin = br.ReadBoolean();
            if (br.ReadBoolean())
            {
                this.RussianProductOriginPercent = br.ReadDecimal();
            }
            this.OfferId = br.ReadInt32();
            int count;
            count = br.ReadInt32();//количество исключенных поставщиков/привилегии/...
            for (int i = 0; i < count; i++)
            {//могут быть и обычные поставщики и поставщики из Черного списка
                _preferencesId.Add(br.ReadInt32());
            }

            // The snapshot list is a separate instance; HasChanges compares it by content.
            _originalPreferencesId = new List<int>();
            this._originalHasOffer = br.ReadBoolean();
            if (br.ReadBoolean())
            {
                this._originalRaiting = br.ReadInt32();
            }
            this._originalAllowedStatus = br.ReadString();
            this._originalRG3 = br.ReadInt32();
            this._originalRezume = br.ReadString();
            this._originalPrice = br.ReadDecimal();
            this._originalPriceWithRuling = br.ReadDecimal();
            this._originalRussianProductOrigin = br.ReadBoolean();
            if (br.ReadBoolean())
            {
                this._originalRussianProductOriginPercent = br.ReadDecimal();
            }
            this._originalOfferId = br.ReadInt32();
            count = br.ReadInt32();//количество исключенных поставщиков/привилегии/...
            for (int i = 0; i < count; i++)
            {//могут быть и обычные поставщики и поставщики из Черного списка
                _originalPreferencesId.Add(br.ReadInt32());
            }

            // When the flag is false, RG3Results keeps the empty list from its initializer, so a
            // list that was null when written reads back as empty rather than null.
            if (br.ReadBoolean())
            {
                int RG3ResultsCount = br.ReadInt32();
                RG3Results = new List<object>();
                for (int i = 0; i < RG3ResultsCount; i++)
                {
                    RG3Results.Add(br.ReadInt32());
                }
            }
        }

        /// <summary>
        /// Returns a copy whose preference list and RG3 results are new lists, so editing the
        /// clone's lists leaves this instance untouched. The clone's snapshot holds its own current
        /// values, so a clone of an edited offer reports no changes.
        /// </summary>
        public CandidateCoverOffer Clone()
        {
            // The remaining fields are copied after construction, and the snapshot is then taken
            // from the copied values.
            var clone = new CandidateCoverOffer(this.LotId
                                    , this.LotNumber
                                    , this.LotName
                                    , this.HasOffer
                                    , this.Raiting
                                    , this.AllowedStatus
                                    , this.RG3
                                    , this.Rezume
                                    , this.Price
                                    , this.OfferId
                                    , new List<int>(_preferencesId ?? new List<int>()));
            clone.PriceWithRuling = this.PriceWithRuling;
            clone.RussianProductOrigin = this.RussianProductOrigin;
            clone.RussianProductOriginPercent = this.RussianProductOriginPercent;
            clone.RG3Results = this.RG3Results == null ? null : new List<object>(this.RG3Results);
            clone.AcceptChanges();
            return clone;
        }

        [DataMember(Name = "HasOffer")]
        public bool HasOffer
        {
            get { return _hasOffer; }
            set { _hasOffer = value; }
        }

        [DataMember(Name = "Raiting")]
        public int? Raiting { get; set; }

        [DataMember(Name = "AllowedStatus")]
        public string AllowedStatus { get; set; }

        [DataMember(Name = "RG3")]
        public int RG3 { get; set; }

        [DataMember(Name = "Rezume")]
        public string Rezume { get; set; }

        [DataMember(Name = "Price")]
        public decimal Price { get; set; }

        [DataMember(Name = "PriceWithRuling")]
        public decimal PriceWithRuling { get; set; }

        [DataMember(Name = "RussianProductOriginPercent")]
        public decimal? RussianProductOriginPercent { get; set; }

        [DataMember(Name = "RussianProductOrigin")]
        public bool RussianProductOrigin { get; set; }


        /// <summary>
        /// The getter builds a new List&lt;object&gt; of boxed ids on each call, so adding to the
        /// returned list does not change the stored ids. A null store reads as an empty list.
        /// </summary>
        [DataMember(Name = "PreferencesId")]
        public object PreferencesId
        {
            get
            {
                return (_preferencesId ?? new List<int>()).Cast<object>().ToList();
            }
            // A List<object> is unboxed element by element, and an element that is not a boxed int
            // makes Cast<int> throw InvalidCastException. A List<int> is stored as it is. Any
            // other value, including null or an array, leaves the stored list unchanged.
            set
            {
                var valueAsObject = value as List<object>;
                if (valueAsObject != null)
                {
                    _preferencesId = valueAsObject.Cast<int>().ToList();
                }
                var valueAsInt = value as List<int>;
                if (valueAsInt != null)
                {
                    _preferencesId = valueAsInt;
                }
            }
        }

        /// <summary>
        /// Joins the ids with single spaces, so 4, 9 and 12 give "4 9 12". A null or empty list
        /// gives an empty string.
        /// </summary>
        public String GetPreferencesIdString()
        {
            if (_preferencesId == null)
            {
                return String.Empty;
            }
            return String.Join(" ", _preferencesId);
        }

        /// <summary>
        /// Not a data member, so the data contract serializer does not write it, and an instance
        /// that serializer creates has it null because initializers are not run. It is carried only
        /// by the binary format and Clone.
        /// </summary>
        public List<object> RG3Results { get; set; } = new List<object>();
        public object RG3ResultsForView
        {
            // Converts each element with Convert.ToInt32, so the string "7" and a long 7 both
            // become a boxed int 7. If any element fails, or RG3Results is null, the exception is
            // caught and the whole result is null.
            get
            {
                try
                {
                    return RG3Results.Select(x => (object)Convert.ToInt32(x)).ToList();
                }
                catch (Exception)
                {
                    return null;
                }
            }
            set
            {
                // Any value that is not a List<object>, including a List<int>, sets RG3Results to
                // null.
                var values = value as List<object>;
                RG3Results = values;
            }
        }

        /// <summary>
        /// LotId, LotNumber and LotName have no snapshot and are never compared. The string fields
        /// compare by value.
        /// </summary>
        public bool HasChanges()
        {
            // Preferences compare by content, so in-place edits are seen and a new list with the
            // same ids is not a change. RG3Results is not tracked.
            return   _originalHasOffer != HasOffer
                   || _originalRaiting != Raiting
                   || _originalAllowedStatus != AllowedStatus
                   || _originalRG3 != RG3
                   || _originalRezume != Rezume
                   || _originalPrice != Price
                   || _originalPriceWithRuling != PriceWithRuling
                   || _originalRussianProductOrigin != RussianProductOrigin
                   || _originalRussianProductOriginPercent != RussianProductOriginPercent
                   || _originalOfferId != OfferId
                   || !(_originalPreferencesId ?? new List<int>()).SequenceEqual(_preferencesId ?? new List<int>());
        }
        /// <summary>
        /// Snapshots every editable property except RG3Results. The lot fields are not included
        /// because they can only be set inside the class.
        /// </summary>
        public void AcceptChanges()
        {
            _originalHasOffer = HasOffer;

            _originalRaiting = Raiting;

            _originalAllowedStatus = AllowedStatus;

            _originalRG3 = RG3;

            _originalRezume = Rezume;

            _originalPrice = Price;
            _originalPriceWithRuling = PriceWithRuling;

            _originalRussianProductOrigin = RussianProductOrigin;
            _originalRussianProductOriginPercent = RussianProductOriginPercent;

            _originalOfferId = OfferId;
            // The snapshot is a copy of the current list, so later in-place edits show as changes.
            _originalPreferencesId = _preferencesId == null ? null : new List<int>(_preferencesId);
        }


        /// <summary>
        /// Writes the current values, then the snapshot in the same layout, then the RG3 results
        /// behind a presence flag. The BinaryReader constructor reads this sequence back, so any
        /// field added here needs a matching read at the same position. Strings are written without
        /// a presence flag.
        /// </summary>
        internal void Write(BinaryWriter bw)
        {
            bw.Write(LotId);

            bw.Write(LotNumber);
            bw.Write(LotName);

            bw.Write(HasOffer);

            bw.Write(Raiting.HasValue);
            if (Raiting.HasValue)
            {
                bw.Write(Raiting.Value);
            }

            bw.Write(AllowedStatus);

            bw.Write(RG3);

            bw.Write(Rezume);

            bw.Write(Price);
            bw.Write(PriceWithRuling);

            bw.Write(RussianProductOrigin);
            bw.Write(RussianProductOriginPercent.HasValue);
            if (RussianProductOriginPercent.HasValue)
            {
                bw.Write(RussianProductOriginPercent.Value);
            }

            bw.Write(OfferId);

            // Preferences are written as a count followed by each id, so [3, 8] becomes 2, 3, 8.
            bw.Write(_preferencesId.Count);
            foreach (int id in _preferencesId)
            {
                bw.Write(id);
            }

            bw.Write(_originalHasOffer);
            bw.Write(_originalRaiting.HasValue);
            if (_originalRaiting.HasValue)
            {
                bw.Write(_originalRaiting.Value);
            }
            bw.Write(_originalAllowedStatus);
            bw.Write(_originalRG3);
            bw.Write(_originalRezume);
            bw.Write(_originalPrice);
            bw.Write(_originalPriceWithRuling);

            bw.Write(_originalRussianProductOrigin);
            bw.Write(_originalRussianProductOriginPercent.HasValue);
            if (_originalRussianProductOriginPercent.HasValue)
            {
                bw.Write(_originalRussianProductOriginPercent.Value);
            }

            bw.Write(_originalOfferId);
            bw.Write(_originalPreferencesId.Count);
            foreach (int id in _originalPreferencesId)
            {
                bw.Write(id);
            }

            bw.Write(RG3Results != null);
            if(RG3Results != null)
            {
                bw.Write(RG3Results.Count);
                // Every element is converted to int; an element that cannot be converted throws
                // partway through, leaving the stream incomplete.
                foreach(object result in RG3Results)
                {
                    bw.Write(Convert.ToInt32(result));
                }
            }
        }
    }
}
