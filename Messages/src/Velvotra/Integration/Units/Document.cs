/*
 * Wraps a numeric id and one XML payload element. Instances are built either from an incoming XML
 * element by Parse or from a binary stream, and Write stores them as the id followed by the XML
 * text.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Linq;
using System.Collections.Generic;
using Velvotra.Integration.Utils;

namespace Velvotra.Integration.Units
{
	[DataContract]
	public class Document : Velvotra.Serialization.ISerializable
	{
		[DataMember(Name = "_id")]
        private int _id;
		
        [DataMember(Name = "_xmlData")]
		private XElement _xmlData;

		/// <summary>
		/// Private, so instances come only from Parse or the stream constructor.
		/// </summary>
		private Document()
		{
		}

		public Document(Stream stream)
		{
			var dataReader = new BinaryReader(stream);

			_id = dataReader.ReadInt32();

			var reader = new StringReader(dataReader.ReadString());
			_xmlData = XElement.Load(reader);
		}

		[DataMember(Name = "Id")]
        public int Id
		{
			get { return _id; }
			private set { }
		}

		[DataMember(Name = "XmlData")]
		public XElement XmlData
		{
			get { return _xmlData; }
			private set { }
		}

		/// <summary>
		/// Requires an ID child that holds an integer. When XmlData is present, its first child
		/// element becomes the payload and any further children are dropped. When XmlData is absent
		/// the payload stays null, and Write needs a non-null payload.
		/// </summary>
		public static Document Parse(XElement xDoc)
		{
			var document = new Document();

			document._id = int.Parse(xDoc.Element("ID").Value);

			var xmlData = xDoc.Element("XmlData");
			if (xmlData != null)
			{
				var list = new List<XElement>(xmlData.Elements());
				document._xmlData = list[0];
			}

			return document;
		}

		public void Write(Stream stream)
		{
			var dataWriter = new BinaryWriter(stream);
		    dataWriter.Write(_id);
			dataWriter.Write(_xmlData.ToString());
		}
	}
}
