/*
 * Holds one candidate record that travels in two encodings: a data-contract form, in which each
 * value appears under both its property name and its backing-field name, and a compact binary form
 * produced by Write and read back by the Stream constructor. The binary form has no field tags, so
 * the constructor must read the fourteen values in exactly the order Write emits them. State is a
 * unit-of-work mark that changes only through construction, deserialization and the three marking
 * methods.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class Candidate : ISerializable
    {
        #region Public Properties

        [DataMember(Name = "Id")]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [DataMember(Name = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [DataMember(Name = "CountryId")]
        public string CountryId
        {
            get { return _countryId; }
            set { _countryId = value; }
        }

        [DataMember(Name = "CountryName")]
        public string CountryName
        {
            get { return _countryName; }
            set { _countryName = value; }
        }

        [DataMember(Name = "Address")]
        public string Address
        {
            get { return _address; }
            set { _address = value; }
        }

        [DataMember(Name = "INN")]
        public string INN
        {
            get { return _inn; }
            set { _inn = value; }
        }

        [DataMember(Name = "KPP")]
        public string KPP
        {
            get { return _kpp; }
            set { _kpp = value; }
        }

        [DataMember(Name = "StatusId")]
        public int StatusId
        {
            get { return _statusId; }
            set { _statusId = value; }
        }

        [DataMember(Name = "StatusText")]
        public string StatusText
        {
            get { return _statusText; }
            set { _statusText = value; }
        }

        [DataMember(Name = "Telephon")]
        public string Telephon
        {
            get { return _telephon; }
            set { _telephon = value; }
        }

        [DataMember(Name = "FullName")]
        public string FullName
        {
            get { return _fullName; }
            set { _fullName = value; }
        }

        [DataMember(Name = "OKPO")]
        public string OKPO
        {
            get { return _okpo; }
            set { _okpo = value; }
        }

        [DataMember(Name = "OKATO")]
        public string OKATO
        {
            get { return _okato; }
            set { _okato = value; }
        }

        /// <summary>
        /// Private setter: outside this class State moves only through Delete, SetChanged and
        /// SetUnchanged, while the binary and data-contract readers restore it as stored.
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        /// <summary>
        /// Only flags the record as deleted; no field is cleared, so every value still serializes
        /// alongside the Deleted mark.
        /// </summary>
        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }
        #endregion

        #region DataMembers

        /// <summary>
        /// Starts at -1, so a parameterless-constructed Candidate reports Id -1 until assigned.
        /// Each backing field is a data member as well as its property, so a data contract carries
        /// the value twice, e.g. under Id and _id.
        /// </summary>
        [DataMember(Name = "_id")]
        private int _id = -1;

        /// <summary>
        /// Strings default to empty rather than null so a default-constructed instance can go
        /// through Write, since BinaryWriter.Write(string) throws on null.
        /// </summary>
        [DataMember(Name = "_name")]
        private string _name = string.Empty;

        [DataMember(Name = "_countryId")]
        private string _countryId = string.Empty;

        [DataMember(Name = "_countryName")]
        private string _countryName = string.Empty;

        [DataMember(Name = "_address")]
        private string _address = string.Empty;

        [DataMember(Name = "_inn")]
        private string _inn = string.Empty;

        [DataMember(Name = "_kpp")]
        private string _kpp = string.Empty;

        [DataMember(Name = "_statusId")]
        private int _statusId = 0;

        [DataMember(Name = "_statusText")]
        private string _statusText = string.Empty;

        [DataMember(Name = "_telephon")]
        private string _telephon = string.Empty;

        [DataMember(Name = "_fullName")]
        private string _fullName = string.Empty;

        [DataMember(Name = "_okpo")]
        private string _okpo = string.Empty;

        [DataMember(Name = "_okato")]
        private string _okato = string.Empty;

        #endregion

        #region Constructors

        public Candidate()
        {
        }

        /// <summary>
        /// Sets six fields only; country, status, full name, OKPO and OKATO keep their empty or
        /// zero defaults. State becomes Added. A null argument here makes a later Write throw.
        /// </summary>
        public Candidate(int id, string name, string address, string inn, string kpp, string telephon)
        {
            _id = id;
            _name = name;
            _address = address;
            _inn = inn;
            _kpp = kpp;
            _telephon = telephon;
            State = UnitState.Added;
        }

        /// <summary>
        /// Reads the layout Write produces, field for field; a stream that ends early makes
        /// BinaryReader throw EndOfStreamException. The reader is not disposed because that would
        /// close the caller's stream.
        /// </summary>
        public Candidate(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            _id = reader.ReadInt32();
            _name = reader.ReadString();
            _countryId = reader.ReadString();
            _countryName = reader.ReadString();
            _address = reader.ReadString();
            _inn = reader.ReadString();
            _kpp = reader.ReadString();
            _statusId = reader.ReadInt32();
            _statusText = reader.ReadString();
            _telephon = reader.ReadString();
            _fullName = reader.ReadString();
            _okpo = reader.ReadString();
            _okato = reader.ReadString();
            // State is stored as its underlying int, and the cast accepts any int, even one
            // matching no named UnitState value.
            State = (UnitState)reader.ReadInt32();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Writes straight onto the caller's stream and leaves it open. Strings go out
        /// length-prefixed, so an empty one costs a single byte and a null one throws.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_id);
            writer.Write(_name);
            writer.Write(_countryId);
            writer.Write(_countryName);
            writer.Write(_address);
            writer.Write(_inn);
            writer.Write(_kpp);
            writer.Write(_statusId);
            writer.Write(_statusText);
            writer.Write(_telephon);
            writer.Write(_fullName);
            writer.Write(_okpo);
            writer.Write(_okato);
            writer.Write((int)State);
        }
        #endregion
    }
}
