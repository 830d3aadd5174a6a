/*
 * Describes one required document by priority, name, request chapter and system type. It can be
 * serialized through a data contract or through a four-field binary layout that the stream
 * constructor and Write keep in the same order.
 */
using System.IO;
using Velvotra.Serialization;
using Velvotra.Integration.Utils;

namespace Velvotra.Integration.Units
{
	using System.Runtime.Serialization;
	
	[DataContract]
	public class RequiredDocument
		: Serialization.ISerializable
	{
		[DataMember(Name = "_priority")]
		private int _priority;
		
		[DataMember(Name = "_name")]
		private string _name;
		
		[DataMember(Name = "_requestChapter")]
		private int _requestChapter;

		[DataMember(Name = "_systemType")]
		private int _systemType;

		public RequiredDocument()
		{

		}

		/// <summary>
		/// Reads Int32, string, Int32, Int32 in Write's order; a stream that ends early raises
		/// EndOfStreamException.
		/// </summary>
		public RequiredDocument(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);

			_priority = reader.ReadInt32();
			_name = reader.ReadString();
			_requestChapter = reader.ReadInt32();
			_systemType = reader.ReadInt32();
		}

		[DataMember(Name = "Priority")]
		public int Priority
		{
			get { return _priority; }
			set { _priority = value; }
		}

		[DataMember(Name = "Name")]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		[DataMember(Name = "RequestChapter")]
		public int RequestChapter
		{
			get { return _requestChapter; }
			set { _requestChapter = value; }
		}

		[DataMember(Name = "SystemType")]
		public int SystemType
		{
			get { return _systemType; }
			set { _systemType = value; }
		}


		/// <summary>
		/// The name defaults to null, so it must be set before this runs, because
		/// BinaryWriter.Write(string) throws on null.
		/// </summary>
		public void Write(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);

			writer.Write(_priority);
			writer.Write(_name);
			writer.Write(_requestChapter);
			writer.Write(_systemType);
		}
	}
}
