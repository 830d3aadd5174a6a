/*
 * Holds the parts of an address as eleven strings and moves them between three forms: a data
 * contract, a binary layout read by the stream constructor and produced by Write, and an XML
 * element built by ToXml. The binary form carries no names, only one length-prefixed string per
 * field, so the constructor and Write must list the fields in the same order. Every field starts
 * as an empty string, so a freshly built instance can be written without setting anything.
 */
using System;
using System.Xml.Linq;
using System.IO;

namespace Velvotra.Integration.Units
{
	using System.Runtime.Serialization;

	[DataContract]
	public class PurchDescription
		: Serialization.ISerializable
	{				
		/// <summary>
		/// The empty default matters for Write, because BinaryWriter.Write(string) throws
		/// ArgumentNullException on null; assigning null through any setter makes a later Write
		/// fail.
		/// </summary>
		private string _okato = string.Empty;
		private string _index = string.Empty;
		private string _country = string.Empty;
		private string _region = string.Empty;
		private string _locality = string.Empty;
		private string _city = string.Empty;
		private string _village = string.Empty;
		private string _street = string.Empty;
		private string _home = string.Empty;
		private string _office = string.Empty;
        private string _rawAddress = string.Empty;

		public PurchDescription()
		{

		}

		/// <summary>
		/// Reads eleven length-prefixed strings in the order Write emits them, and a stream that
		/// ends early raises EndOfStreamException. The reader is not disposed, so the caller's
		/// stream stays open after construction.
		/// </summary>
		public PurchDescription(Stream stream)
		{
            System.IO.BinaryReader reader = new BinaryReader(stream);

            _okato = reader.ReadString();
            _index = reader.ReadString();
            _country = reader.ReadString();
            _region = reader.ReadString();
            _locality = reader.ReadString();
            _city = reader.ReadString();
            _village = reader.ReadString();
            _street = reader.ReadString();
            _home = reader.ReadString();
            _office = reader.ReadString();
            _rawAddress = reader.ReadString();
		}

		[DataMember(Name = "Okato")]
		public string Okato
		{
			get { return _okato; }
			set { _okato = value; }
		}

		[DataMember(Name = "Index")]
		public string Index
		{
			get { return _index; }
			set { _index = value; }
		}

		[DataMember(Name = "Country")]
		public string Country
		{
			get { return _country; }
			set { _country = value; }
		}

		[DataMember(Name = "Region")]
		public string Region
		{
			get { return _region; }
			set { _region = value; }
		}

		[DataMember(Name = "Locality")]
		public string Locality
		{
			get { return _locality; }
			set { _locality = value; }
		}

		[DataMember(Name = "City")]
		public string City
		{
			get { return _city; }
			set { _city = value; }
		}

		[DataMember(Name = "Village")]
		public string Village
		{
			get { return _village; }
			set { _village = value; }
		}

		[DataMember(Name = "Street")]
		public string Street
		{
			get { return _street; }
			set { _street = value; }
		}

		[DataMember(Name = "Home")]
		public string Home
		{
			get { return _home; }
			set { _home = value; }
		}

		[DataMember(Name = "Office")]
		public string Office
		{
			get { return _office; }
			set { _office = value; }
		}

        [DataMember(Name = "RawAddress")]
        public string RawAddress
        {
            get { return _rawAddress; }
            set { _rawAddress = value; }
        }

        /// <summary>
        /// Builds a purchdescription element with one child per field except the raw address, which
        /// travels only in the binary form and the data contract. Values are assigned through
        /// Value, so characters such as &amp; are escaped by LINQ to XML.
        /// </summary>
        public XElement ToXml()
        {
            XElement xml = new XElement("purchdescription");
            xml.Add(new XElement("okato") { Value = _okato });
            xml.Add(new XElement("index") { Value = _index });
            xml.Add(new XElement("country") { Value = _country });
            xml.Add(new XElement("region") { Value = _region });
            xml.Add(new XElement("locality") { Value = _locality });
            xml.Add(new XElement("city") { Value = _city });
            xml.Add(new XElement("village") { Value = _village });
            xml.Add(new XElement("street") { Value = _street });
            xml.Add(new XElement("home") { Value = _home });
            xml.Add(new XElement("office") { Value = _office });

            return xml;
        }

        /// <summary>
        /// Each string goes out as a 7-bit encoded length followed by its UTF-8 bytes; for example
        /// "12" becomes the byte 0x02 followed by two bytes. The order here must match the stream
        /// constructor.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(_okato);
            writer.Write(_index);
            writer.Write(_country);
            writer.Write(_region);
            writer.Write(_locality);
            writer.Write(_city);
            writer.Write(_village);
            writer.Write(_street);
            writer.Write(_home);
            writer.Write(_office);
            writer.Write(_rawAddress);
        }
	}
}
