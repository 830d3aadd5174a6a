/*
 * Holds a tender header that can travel either as a data contract or as a binary stream. The
 * stream constructor and Write mirror each other field by field, so a field added or moved in one
 * must be matched in the other. Merge copies every value except the id from another instance. The
 * id is fixed at construction because the Id setter discards what it is given. OnTrade is derived
 * from the status text and is not stored on its own.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.OpenAuction
{
    /// <summary>
    /// Tender header; binary layout is id, names, code, start date ticks, status, measure unit,
    /// decimals, placing way.
    /// </summary>
    [DataContract()]
    public class Competition : Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// Both the private fields and the public properties are data members, so a data contract
        /// carries most values twice under different names.
        /// </summary>
        [DataMember(Name = "_id")]
        private int _id = 0;
        [DataMember(Name = "_name")]
        private string _name = string.Empty;
        [DataMember(Name = "_fullName")]
        private string _fullName = string.Empty;
        [DataMember(Name = "_code")]
        private string _code = string.Empty;
        [DataMember(Name = "_startDate")]
        private DateTime _startDate = new DateTime();
        [DataMember(Name = "_status")]
        private string _status = string.Empty;
        [DataMember(Name = "_placingWay")]
        private int _placingWay = 0;

        #region Constructor
        /// <summary>
        /// Only the id and status are set here. Name, full name, code and status-derived values
        /// keep their defaults, and MeasureUnit stays null until SetMeasureUnit or Merge assigns
        /// it.
        /// </summary>
        public Competition(int id, string status)
        {
            _id = id;
            _status = status;
        }
        /// <summary>
        /// Expects exactly the layout Write produces, and a truncated stream makes a read throw
        /// EndOfStreamException. The reader is not disposed, so the stream stays open and
        /// positioned after this record for the caller.
        /// </summary>
        public Competition(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);

            _id = reader.ReadInt32();
            _name = reader.ReadString();
            _fullName = reader.ReadString();
            _code = reader.ReadString();
            // Only ticks are stored, so DateTime.Kind is not preserved across the stream.
            _startDate = new DateTime(reader.ReadInt64());
            _status = reader.ReadString();
            // Measure unit fields sit between status and placing way; Write must keep this same
            // position.
            MeasureUnit = reader.ReadString();
            MeasureUnitDecimals = reader.ReadInt32();
            _placingWay = reader.ReadInt32();
        }
        #endregion Constructor

        #region Public properties
        [DataMember(Name = "Id")]
        public int Id
        {
            get
            {
                return _id;
            }
            // Assignments through this setter are discarded, so the id comes only from a
            // constructor or the data contract field.
            private set { }
        }
        [DataMember(Name = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        [DataMember(Name = "FullName")]
        public string FullName
        {
            get { return _fullName; }
            set { _fullName = value; }
        }
        [DataMember(Name = "Code")]
        public string Code
        {
            get
            {
                return _code;
            }
            // Unlike the other string properties, Code never holds null after a set through this
            // setter.
            set
            {
                // Null or empty code is replaced with a fixed placeholder text, so the getter does
                // not return empty after a set through this property.
                if (value == null || value == string.Empty)
                    _code = "(реестровый номер не задан)";
                else
                    _code = value;
            }
        }
        [DataMember(Name = "StartDate")]
        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }
        [DataMember(Name = "Status")]
        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }
        [DataMember(Name = "PlacingWay")]
        public int PlacingWay
        {
            get { return _placingWay; }
            set { _placingWay = value; }
        }
        #endregion Public properties

        #region Measure Unit
        [DataMember(Name = "MeasureUnit")]
        public string MeasureUnit { get; private set; }
        [DataMember(Name = "MeasureUnitDecimals")]
        public int MeasureUnitDecimals { get; private set; }
        /// <summary>
        /// Neither value is checked, so a null name or a negative decimals count is stored as
        /// given.
        /// </summary>
        public void SetMeasureUnit(string name, int decimals)
        {
            MeasureUnit = name;
            MeasureUnitDecimals = decimals;
        } 
        #endregion

        #region Public methods
        /// <summary>
        /// Id is kept; everything else, including the measure unit, is overwritten from the update.
        /// </summary>
        public void Merge(Competition update)
        {
            _name = update._name;
            _fullName = update._fullName;
            _code = update._code;
            _startDate = update._startDate;
            _status = update._status;
            MeasureUnit = update.MeasureUnit;
            MeasureUnitDecimals = update.MeasureUnitDecimals;
            _placingWay = update._placingWay;
        }
        #endregion

        #region Serialization methods
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_id);
            writer.Write(_name);
            writer.Write(_fullName);
            writer.Write(_code);
            writer.Write(_startDate.Ticks);
            writer.Write(_status);
            // MeasureUnit is null when it was never set, so it is written as an empty string and
            // reads back as empty rather than null.
            writer.Write(MeasureUnit ?? string.Empty);
            writer.Write(MeasureUnitDecimals);
            writer.Write(_placingWay);
        }
        #endregion
        [DataMember(Name = "OnTrade")]
        public bool OnTrade
        {
            // Exact, case-sensitive match on the status text.
            get => _status == "TRADE";
            // The empty setter gives the data contract a settable member, but the value always
            // comes from _status.
            private set { }
        }
    }
}
