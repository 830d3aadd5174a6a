/*
 * Models an auction customer and its links to lots, kept as a list of lot ids that LinkWithLots
 * resolves into lot objects, while also registering the customer in each lot's customer
 * collection. The id list is what gets written to and read from the binary stream; the resolved
 * lots are not serialized, so after reading, merging or data-contract deserialization LinkWithLots
 * must run again before LotsInString reports anything. Equality and hashing use the id only.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Messages.Tools;

namespace Velvotra.Messages.OpenAuction
{
    [DataContract()]
    public class Customer : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name="_id")]
        private int _id = -1;
        [DataMember]
        private string _name;
        [DataMember]
        private string _fullName;
        [DataMember]
        private string _property;
        /// <summary>
        /// Neither the id list nor the resolved lots are data members, so a data-contract round
        /// trip loses the links.
        /// </summary>
        internal List<int> LotLinks;
        private PrimaryKeyCollection<Lot> _lots = new PrimaryKeyCollection<Lot>();

        /// <summary>
        /// Data-contract deserialization skips constructors and field initializers, so both
        /// collections are created here to avoid null references.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            LotLinks = new List<int>();
            _lots = new PrimaryKeyCollection<Lot>();
        }

        #region Constructor
        public Customer(int id)
        {
            _id = id;
            LotLinks = new List<int>();
        }
        /// <summary>
        /// Reads fields in the order Write emits them: id, three strings, then a link count
        /// followed by that many lot ids.
        /// </summary>
        public Customer(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            _id = reader.ReadInt32();
            _name = reader.ReadString();
            _fullName = reader.ReadString();
            _property = reader.ReadString();
            LotLinks = new List<int>();
            int linksCount = reader.ReadInt32();
            for (int i = 0; i < linksCount; i++)
                LotLinks.Add(reader.ReadInt32());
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
            private set { }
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
        #endregion Public Properties

        #region Internal methods
        /// <summary>
        /// Rebuilds the resolved lots from scratch; ids not found in the given collection are
        /// skipped. The Contains check keeps repeated calls from adding this customer to a lot
        /// twice.
        /// </summary>
        internal void LinkWithLots(PrimaryKeyCollection<Lot> lotCollection)
        {
            _lots.Clear();
            foreach (var lotId in LotLinks)
                if (lotCollection.Contains(lotId))
                {
                    var lot = lotCollection[lotId];
                    _lots.Add(lot);
                    if (!lot.CustomersCollection.Contains(this))
                        lot.CustomersCollection.Add(this);
                }
        }
        /// <summary>
        /// The update's id list is taken as the same list instance, not copied; resolved lots stay
        /// stale until LinkWithLots runs.
        /// </summary>
        internal void Merge(Customer update)
        {
            _name = update._name;
            _fullName = update._fullName;
            _property = update._property;
            LotLinks = update.LotLinks;
        } 
        #endregion

        #region Public methods
        /// <summary>
        /// Falls back to the short name when the full name is null or empty.
        /// </summary>
        public string GetDescription()
        {
            return _fullName == null || _fullName == string.Empty ? _name : _fullName;
        }
        /// <summary>
        /// Lots appear in link order, not sorted by number; with ignore true only realized lots are
        /// listed.
        /// </summary>
        public string LotsInString(bool ignore)
        {
            if (_lots.Count == 0)
                return string.Empty;

            StringBuilder str = new StringBuilder();
            foreach (var lot in _lots)
                if (!ignore || lot.IsRealized)
                {
                    if (str.Length > 0)
                        str.Append(", ");
                    str.Append(lot.Number.ToString());
                }

            return str.ToString();
        }

        public override bool Equals(object obj)
        {
            return _id == ((Customer)obj).Id;
        }
        public override int GetHashCode()
        {
            return _id;
        }
        #endregion Public methods

        #region Serialization methods
        /// <summary>
        /// Null strings are written as empty, so they read back as empty strings rather than null.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_id);
            writer.Write(_name == null ? string.Empty : _name);
            writer.Write(_fullName==null?string.Empty:_fullName);
            writer.Write(_property==null?string.Empty:_property);
            writer.Write(this.LotLinks.Count);
            foreach (int lotId in LotLinks)
                writer.Write(lotId);            
        } 
        #endregion
    }
}
