/*
 * Holds one commission member's record and converts it between three forms. Data-contract
 * serialization uses the attributed fields and properties, Write and the stream constructor share
 * a binary layout, and ToXElement builds a "member" XML element. The binary form carries no field
 * names, so Write and the stream constructor must handle the fields in the same order.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Integration.Utils;
using System.Xml.Linq;

namespace Velvotra.Integration.Units
{
	[DataContract]
	public class ComissionMember : Velvotra.Serialization.ISerializable
	{
		[DataMember(Name = "_compId")]
		private int _compId;

		[DataMember(Name = "_id")]
		private int _id;

		[DataMember(Name = "_name")]
		private string _name;

		[DataMember(Name = "_post")]
		private string _post;

		[DataMember(Name = "_role")]
		private string _role;
		public ComissionMember(int compId, int id, string name, string post, string role)
		{
			_compId = compId;
			_id = id;
			_name = name;
			_post = post;
			_role = role;
		}

		/// <summary>
		/// Reads two 32-bit integers and then three length-prefixed strings, the same sequence
		/// Write produces. A stream written in any other order gives garbled fields or an
		/// end-of-stream exception.
		/// </summary>
		public ComissionMember(Stream stream)
		{
			var dataReader = new BinaryReader(stream);

			_compId = dataReader.ReadInt32();
			_id = dataReader.ReadInt32();
			_name = dataReader.ReadString();
			_post = dataReader.ReadString();
			_role = dataReader.ReadString();
		}

        [DataMember(Name = "CompetitionId")]
        public int CompetitionId
		{
			get { return _compId; }
			private set { }
		}

		[DataMember(Name = "Id")]
        public int Id
		{
			get { return _id; }
			private set { }
		}

		[DataMember(Name = "Name")]
        public string Name
		{
			get { return _name; }
			private set { }
		}

		[DataMember(Name = "Post")]
        public string Post
		{
			get { return _post; }
			private set { }
		}

		[DataMember(Name = "Role")]
        public string Role
		{
			get { return _role; }
			private set { }
		}

		/// <summary>
		/// Leaves out the competition id, so only id, name, post and role become child elements.
		/// </summary>
		public XElement ToXElement()
		{
			var xComissionMember = new XElement("member");

			xComissionMember.Add(new XElement("id") { Value = _id.ToString() });
			xComissionMember.Add(new XElement("name") { Value = _name });
			xComissionMember.Add(new XElement("post") { Value = _post });
			xComissionMember.Add(new XElement("role") { Value = _role });

			return xComissionMember;
		}

		/// <summary>
		/// Name, post and role must be non-null here, because BinaryWriter throws
		/// ArgumentNullException for a null string.
		/// </summary>
		public void Write(Stream stream)
		{
			var dataWriter = new BinaryWriter(stream);

			dataWriter.Write(_compId);
			dataWriter.Write(_id);
			dataWriter.Write(_name);
			dataWriter.Write(_post);
			dataWriter.Write(_role);
		}
	}
}
