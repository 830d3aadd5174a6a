/*
 * Holds one address book group and serializes it through a reader and writer supplied by the
 * caller, so callers can place several groups back to back on one stream. The read constructor and
 * WriteToStream use the same order: id, name, description.
 */
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.MailCore
{
	/// <summary>
	/// Группа адресной книги: id, имя и описание, в этом порядке в потоке.
	/// </summary>
	[DataContract]
	public class MailGroup
	{
		[DataMember(Name = "_id")]
		private int _id;
		[DataMember(Name = "_name")]
		private string _name;
		[DataMember(Name = "_description")]
		private string _description;

		public MailGroup(int id, string name, string description)
		{
			_id = id;
			_name = name;
			_description = description;
		}
		public MailGroup(BinaryReader br)
		{
			_id = br.ReadInt32();
			_name = br.ReadString();
			_description = br.ReadString();
		}
		public void WriteToStream(BinaryWriter bw)
		{
			bw.Write(_id);
			// Name and description must be non-null, because BinaryWriter.Write(string) throws on
			// null.
			bw.Write(_name);
			bw.Write(_description);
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
		[DataMember(Name = "Description")]
		public string Description
		{
			get { return _description; }
			private set { }
		}
	}
}
