/*
 * Represents a user group with an id, name, description, default flag and an IsChecked flag. It
 * can be built from constructor arguments, from the first four columns of a DbDataReader row, or
 * from a binary stream that Write produces in the same order. Identity is GroupId alone: Equals,
 * ==, != and GetHashCode all compare or return only the id. Clone copies all five values,
 * including IsChecked, which the row-based constructor does not set.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
	/// <summary>
	/// группа пользователей
	/// </summary>
	[DataContract]
	public class UserGroup : Velvotra.Serialization.ISerializable
	{
		#region Поля

        [DataMember(Name = "_groupId")]
        private int _groupId;
        [DataMember(Name = "_groupName")]
        private string _groupName = string.Empty;
        [DataMember(Name = "_description")]
        private string _description = string.Empty;
        [DataMember(Name = "_isDefault")]
        private bool _isDefault;

		#endregion

		#region Конструкторы

        /// <summary>
        /// Expects the reader to be positioned on a row with columns id, name, description,
        /// default; IsChecked stays false.
        /// </summary>
        public UserGroup(DbDataReader reader)
        {
            Reader(reader);
        }

        public UserGroup(int groupId, string groupName, string description, bool isDefault)
        {
            _groupId = groupId;
            _groupName = groupName;
            _description = description;
            _isDefault = isDefault;
        }
		#endregion

		#region Свойства

		/// <summary>
		/// ид группы
		/// </summary>
        [DataMember(Name = "GroupId")]
        public int GroupId { get { return _groupId; } set { _groupId = value; } }

        /// <summary>
        /// имя
        /// </summary>
        [DataMember(Name = "GroupName")]
        public string GroupName { get { return _groupName; } set { _groupName = value; } }

        /// <summary>
        /// описание
        /// </summary>
        [DataMember(Name = "Description")]
        public string Description { get { return _description; } set { _description = value; } }

        /// <summary>
        /// входит ли по-умолчанию
        /// </summary>
        [DataMember(Name = "Default")]
        public bool Default { get { return _isDefault; } set { _isDefault = value; } }

		
		/// <summary>
		/// входит ли пользоваетль в эту группу
		/// </summary>
		[DataMember(Name = "IsChecked")]
		public bool IsChecked { get; set; }
		#endregion

        /// <summary>
        /// Returns the group name, which can be null after a stream read.
        /// </summary>
        public override string ToString()
        {
            return _groupName;
        }

		#region Методы интерфейса Velvotra.ISerializable

		/// <summary>
		/// Конструктор
		/// </summary>
        public UserGroup(Stream stream)
            : base()
        {
            // Name and description sit behind presence flags, so null and "" stay distinct after a
            // round trip, unlike the database path.
            BinaryReader _reader = new BinaryReader(stream);
            _groupId = _reader.ReadInt32();
            if (_reader.ReadBoolean())
                _groupName = _reader.ReadString();
            else
                _groupName = null;
            if (_reader.ReadBoolean())
                _description = _reader.ReadString();
            else
                _description = null;
            _isDefault = _reader.ReadBoolean();
			IsChecked = _reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            BinaryWriter _writer = new BinaryWriter(stream);
            _writer.Write(_groupId);
            // A null name writes only false; an empty name writes true followed by a zero length
            // prefix.
            _writer.Write(_groupName != null);
            if (_groupName != null)
                _writer.Write(_groupName);
            _writer.Write(_description != null);
            if (_description != null)
                _writer.Write(_description);
            _writer.Write(_isDefault);
			// IsChecked is part of the binary layout even though the database reader never fills
			// it.
			_writer.Write(IsChecked);
        }

		#endregion

		#region Методы

        /// <summary>
        /// Reads by ordinal, so the query's column order matters. Database nulls become 0, "", ""
        /// and false.
        /// </summary>
        public void Reader(DbDataReader reader)
        {
			GroupId = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
			GroupName = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
			Description = reader.IsDBNull(2) ? string.Empty : reader.GetString(2);
			Default = reader.IsDBNull(3) ? false : reader.GetBoolean(3);
        }

        /// <summary>
        /// Because other is typed object, this == other is a reference comparison rather than the
        /// UserGroup operator; otherwise equality falls to GroupId.
        /// </summary>
        public override bool Equals(Object other)
        {
            UserGroup otherGroup = other as UserGroup;
            if (otherGroup == null)
                return false;

            // Return true if the fields match:
            return (this == other) || (GroupId == otherGroup._groupId);
        }

        public static bool operator ==(UserGroup g1, UserGroup g2)
        {
            // The casts to Object force reference null checks and keep these checks from recursing
            // into this operator.
            if ((Object)g1 == null && (Object)g2 == null)
                return true;

            if ((Object)g1 == null)
                return false;
            if ((Object)g2 == null)
                return false;

            // Two groups with the same id but different names or descriptions compare equal.
            return g1.GroupId == g2.GroupId;
        }

        public static bool operator !=(UserGroup g1, UserGroup g2)
        {
            if ((Object)g1 == null && (Object)g2 == null)
                return false;

            if ((Object)g1 == null)
                return true;
            if ((Object)g2 == null)
                return true;

            return g1.GroupId != g2.GroupId;
        }

        /// <summary>
        /// Uses the id itself as the hash, consistent with Equals and ==.
        /// </summary>
        public override int GetHashCode()
        {
            return _groupId;
        }

        /// <summary>
        /// The four-argument constructor does not take IsChecked, so it is copied afterwards.
        /// </summary>
        public UserGroup Clone()
        {
            var clone = new UserGroup(GroupId, GroupName, Description, Default);
            clone.IsChecked = IsChecked;
            return clone;
        }
		#endregion
	}
}
