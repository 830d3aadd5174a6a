/*
 * Models one auction candidate: its identity, card number, name fields, accepted-to-trade flag and
 * its offers, with a binary stream format that sets these fields from a stream and writes them
 * back in the same order. The offers collection is not part of that stream, so it must be filled
 * separately. SaveState takes a snapshot of the card number and accepted flag, and the Changed
 * properties compare against that snapshot. Merge copies editable data from another instance
 * without touching the snapshot, so HasChanges then shows what the merge altered.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using System.IO;
using Velvotra.Messages.Tools;

namespace Velvotra.Messages.OpenAuction
{
    [DataContract()]
    public class Candidate : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "_id")]
        private int _id = 0;
        [DataMember(Name = "_cardNumber")]
        private int? _cardNumber = null;
        [DataMember]
        private string _name = string.Empty;
        [DataMember]
        private string _fullName = string.Empty;
        [DataMember]
        private string _property = string.Empty;
        [DataMember]
        private bool _acceptedToTrade = false;
        [DataMember]
        private PrimaryKeyCollection<Offer> _offers = new PrimaryKeyCollection<Offer>();

        /// <summary>
        /// Baselines for change tracking, set only by SaveState; until it is called they stay null
        /// and false, so any card number set beforehand counts as changed.
        /// </summary>
        [DataMember(Name = "_cardNumberOriginal")]
        private int? _cardNumberOriginal = null;
        [DataMember(Name = "_acceptedToTradeOriginal")]
        private bool _acceptedToTradeOriginal = false;

        #region Constructor
        public Candidate(int id)
        {
            _id = id;
        }
        /// <summary>
        /// Reads fields in exactly the order Write emits them; a stored card number of 0 stands for
        /// null, so a real card number 0 cannot round-trip.
        /// </summary>
        public Candidate(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            _id = reader.ReadInt32();
            _cardNumber = reader.ReadInt32();
            if (_cardNumber.Value == 0) _cardNumber = null;
            _name = reader.ReadString();
            _fullName = reader.ReadString();
            _property = reader.ReadString();
            _acceptedToTrade = reader.ReadBoolean();
        }
        #endregion Constructor

        #region Public Properties
        [DataMember(Name = "Id")]
        public int Id
        {
            get
            {
                return _id;
            }
            // The empty private setter lets the data contract include Id while discarding any
            // incoming value; the real id is restored through the "_id" member.
            private set { }
        }
        [DataMember(Name = "CardNumber")]
        public int? CardNumber
        {
            get { return _cardNumber; }
            set { _cardNumber = value; }
        }
        [DataMember(Name = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value == null ? null : value.Trim(); }
        }
        [DataMember(Name = "FullName")]
        public string FullName
        {
            get { return _fullName; }
            set { _fullName = value == null ? null : value.Trim(); }
        }
        [DataMember(Name = "Property")]
        public string Property
        {
            get { return _property; }
            set { _property = value == null ? null : value.Trim(); }
        }
        [DataMember(Name = "Description")]
        public string Description
        {
            // Prefers "property name" when a property is set, else the full name, else the short
            // name; e.g. property "Ltd", name "Alpha" gives "Ltd Alpha", and with no property but
            // full name "Alpha Trading" gives "Alpha Trading".
            get
            {
                string result = _name;
                if (_property != null && _property.Trim() != string.Empty)
                    result = string.Format("{0} {1}", _property, _name);
                else if (_fullName != null && _fullName.Trim() != string.Empty)
                    result = _fullName;
                return result;
            }
            private set { }
        }
        [DataMember(Name = "AcceptedToTrade")]
        public bool AcceptedToTrade
        {
            get => _acceptedToTrade;
            set => _acceptedToTrade = value;
        }
        [DataMember(Name = "Offers")]
        public PrimaryKeyCollection<Offer> Offers
        {
            get
            {
                return _offers;
            }
            private set { }
        }
        [DataMember(Name = "AtLeastOneLotIsIsRealized")]
        public bool AtLeastOneLotIsIsRealized
        {
            // True as soon as one offer's lot is realized; an empty offer collection yields false.
            get
            {
                foreach (Offer offer in _offers)
                    if (offer.Lot.IsRealized)
                        return true;

                return false;
            }
            private set { }
        }
        #endregion Public Properties

        #region Public methods
        /// <summary>
        /// Copies editable fields only; id, offers and the saved originals are kept, so change
        /// flags now compare the merged values with the last snapshot.
        /// </summary>
        public void Merge(Candidate update)
        {
            _cardNumber = update._cardNumber;
            _name = update._name;
            _fullName = update._fullName;
            _property = update._property;
            _acceptedToTrade = update._acceptedToTrade;
        }
        /// <summary>
        /// Lists lot numbers of accepted offers in ascending lot order, comma-separated; with
        /// ignore true only realized lots count, e.g. accepted lots 3 and 1 give "1, 3".
        /// </summary>
        public string AcceptedLotsListString(bool ignore)
        {
            if (_offers.Count == 0)
                return string.Empty;
            StringBuilder str = new StringBuilder();
            foreach (var offer in _offers.Sort((x, y) => x.Lot.Number - y.Lot.Number))
                if (!ignore || offer.Lot.IsRealized)
                    if (offer.Accepted)
                    {
                        if (str.Length > 0)
                            str.Append(", ");
                        str.Append(offer.Lot.Number);
                    }
            return str.ToString();
        }
        /// <summary>
        /// Same ordering and format as the accepted list but for offers not accepted, with no
        /// realized-lot filter.
        /// </summary>
        public string RejectedLotsListString()
        {
            if (_offers.Count == 0)
                return string.Empty;
            StringBuilder str = new StringBuilder();
            foreach (var offer in _offers.Sort((x, y) => x.Lot.Number - y.Lot.Number))
                if (!offer.Accepted)
                {
                    if (str.Length > 0)
                        str.Append(", ");
                    str.Append(offer.Lot.Number);
                }
            return str.ToString();
        }
        /// <summary>
        /// Identity is the id alone, which keeps equality consistent with GetHashCode returning the
        /// id.
        /// </summary>
        public override bool Equals(object obj)
        {
            return _id == ((Candidate)obj).Id;
        }
        public override int GetHashCode()
        {
            return _id;
        }
        public override string ToString()
        {
            return string.Format("№{0}\t{1}", _cardNumber, _name);
        }
        #endregion Public methods

        #region Сохранение состояния и слежение за изменениями
        /// <summary>
        /// Call after loading or committing so later edits of card number or accepted flag are
        /// reported by HasChanges.
        /// </summary>
        public void SaveState()
        {
            _cardNumberOriginal = _cardNumber;
            _acceptedToTradeOriginal = _acceptedToTrade;
        }
        [DataMember(Name = "HasChanges")]
        public bool HasChanges
        {
            get => CardNumberChanged || AcceptedToTradeChanged;
            private set { }
        }
        [DataMember(Name = "CardNumberChanged")]
        public bool CardNumberChanged
        {
            // Lifted nullable comparison: null versus 5 counts as changed, null versus null does
            // not.
            get => _cardNumberOriginal != _cardNumber;
            private set { }
        } 
        [DataMember(Name = "AcceptedToTradeChanged")]
        public bool AcceptedToTradeChanged
        {
            get => _acceptedToTradeOriginal != _acceptedToTrade;
            private set { }
        } 
        #endregion

        #region Serialization methods
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_id);
            // Null is written as 0, matching the stream constructor, which turns 0 back into null.
            writer.Write(_cardNumber == null ? 0 : _cardNumber.Value);
            writer.Write(_name);
            writer.Write(_fullName);
            writer.Write(_property);
            writer.Write(_acceptedToTrade);
        }
        #endregion
    }
}
