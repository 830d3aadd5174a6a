/*
 * Carries one event about a user being attached to or detached from a group: a group id, a user id
 * string and a flag. Besides the DataContract names, it has a hand-written binary form. Write
 * emits int, string, bool in that order, and the stream constructor reads them back in the same
 * order.
 */
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
	/// <summary>
	/// Отсылка событий о приписке \ откреплении пользователя к включенной группе
	/// </summary>
	[DataContract]
	public class CrossGroupUser : Velvotra.Serialization.ISerializable
	{
		#region Поля

		[DataMember(Name = "_groupID")]
		private int _groupID;
		[DataMember(Name = "_userID")]
		private string _userID;
		[DataMember(Name = "_change")]
		private bool _change;

		#endregion

		#region Свойства

		[DataMember(Name = "GroupID")]
		public int GroupID { get { return _groupID; } set { _groupID = value; } }
		[DataMember(Name = "UserID")]
		public string UserID { get { return _userID; } set { _userID = value; } }
		/// <summary>
		/// true - включен, false - удален
		/// </summary>
		[DataMember(Name = "Change")]
		public bool Change { get { return _change; } set { _change = value; } }

		#endregion

		#region Конструкторы

		public CrossGroupUser(int g, string u, bool c)
		{
			GroupID = g;
			UserID = u;
			Change = c;
		}

		/// <summary>
		/// Reads the fields in exactly the order Write emits them, so a change to one side must be
		/// mirrored in the other. The reader is not disposed, so the caller's stream stays open.
		/// </summary>
		public CrossGroupUser(Stream stream) : base()
		{
			BinaryReader _reader = new BinaryReader(stream);
			GroupID = _reader.ReadInt32();
			UserID = _reader.ReadString();
			Change = _reader.ReadBoolean();
		}

		#endregion

		#region Методы

		/// <summary>
		/// UserID must be non-null here, because BinaryWriter.Write(string) throws
		/// ArgumentNullException for null.
		/// </summary>
		public void Write(Stream stream)
		{
			BinaryWriter _writer = new BinaryWriter(stream);
			_writer.Write(GroupID);
			_writer.Write(UserID);
			_writer.Write(Change);
		}

		/// <summary>
		/// Adds the group id to the user id's string hash; overflow wraps in the default unchecked
		/// context.
		/// </summary>
		public override int GetHashCode()
		{
			return _userID.GetHashCode() + _groupID;
		}

		#endregion
	}
}
