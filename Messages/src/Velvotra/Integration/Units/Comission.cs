/*
 * Holds the members of a purchase commission and writes them as a count followed by each member's
 * own record, which the stream constructor reads back in the same order.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Integration.Units
{
	/// <summary>
	/// Комиссия закупки для протоколов: число членов, затем сами члены.
	/// </summary>
	[DataContract]
	public class Comission : Velvotra.Serialization.ISerializable
	{
		[DataMember(Name = "_members")]
		private List<ComissionMember> _members = new List<ComissionMember>();

		public Comission()
		{
		}

		public Comission(Stream stream)
		{
			var dataReader = new BinaryReader(stream);

			// Members read themselves from the same stream one after another; a count of 0 yields
			// an empty list.
			int count = dataReader.ReadInt32();
			for (int i = 0; i < count; i++)
				_members.Add(new ComissionMember(stream));
		}

		[DataMember(Name = "Members")]
		public List<ComissionMember> Members
		{
			get { return _members; }
			private set { }
		}

		public void Write(Stream stream)
		{
			var dataWriter = new BinaryWriter(stream);

			dataWriter.Write(_members.Count);
			foreach (ComissionMember member in _members)
				member.Write(stream);
		}
	}
}
