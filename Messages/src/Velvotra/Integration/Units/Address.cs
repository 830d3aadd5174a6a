/*
 * Stores a customer address with its region name and id. It is serialized as a data contract and
 * as a binary record of three values, and it is rendered as XML for the platform. The binary order
 * is full address, region name, region id, and the stream constructor reads exactly that order.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace Velvotra.Integration.Units
{
	/// <summary>
	/// Адрес заказчика (юридический или фактический) с регионом из справочника ЭП.
	/// Отрицательный RegionId значит, что региону не найдено соответствие.
	/// </summary>
	[DataContract]
	public class Address : Velvotra.Serialization.ISerializable
	{
		[DataMember(Name = "_fullAddress")]
		private string _fullAddress = string.Empty;

		[DataMember(Name = "_regionName")]
		private string _regionName = string.Empty;

		[DataMember(Name = "_regionId")]
		private int _regionId;

		public Address()
		{
		}

		public Address(Stream stream)
		{
			var dataReader = new BinaryReader(stream);

			_fullAddress = dataReader.ReadString();
			_regionName = dataReader.ReadString();
			_regionId = dataReader.ReadInt32();
		}

		[DataMember(Name = "FullAddress")]
		public string FullAddress
		{
			get { return _fullAddress; }
			set { _fullAddress = value; }
		}

		[DataMember(Name = "RegionName")]
		public string RegionName
		{
			get { return _regionName; }
			set { _regionName = value; }
		}

		[DataMember(Name = "RegionId")]
		public int RegionId
		{
			get { return _regionId; }
			set { _regionId = value; }
		}

		/// <summary>
		/// The XML puts the region id first, unlike the binary record. The id is written as its
		/// decimal text, so a negative id appears with its minus sign.
		/// </summary>
		public XElement ToXElement(string nodeName)
		{
			var xAddress = new XElement(nodeName);

			xAddress.Add(new XElement("RegionId") { Value = _regionId.ToString() });
			xAddress.Add(new XElement("Region") { Value = _regionName });
			xAddress.Add(new XElement("FullAddress") { Value = _fullAddress });

			return xAddress;
		}

		public void Write(Stream stream)
		{
			var dataWriter = new BinaryWriter(stream);

			// BinaryWriter.Write(string) throws on null, so every string field must be non-null
			// here; the fields start as empty strings.
			dataWriter.Write(_fullAddress);
			dataWriter.Write(_regionName);
			dataWriter.Write(_regionId);
		}
	}
}
