/*
 * Models a user contact record and a three-list group of such records that can cross a binary
 * stream. A User can be built from loose values, from a database row by column position, or from
 * the stream layout its own Write produces. Equality, both operators and the hash code depend only
 * on UserId. UserPerfomers writes its users, performers and cross links as three count-prefixed
 * sections in a fixed order. Each item reads and writes itself on the same stream, so the read
 * order must match the write order exactly.
 */
using Velvotra.Common;
using Velvotra.Serialization;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class User : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "UserId")]
        public string UserId { get; set; }
        [DataMember(Name = "UserName")]
        public string UserName { get; set; }
        [DataMember(Name = "Telephone")]
        public string Telephone { get; set; }
        [DataMember(Name = "Post")]
        public string Post { get; set; }
        [DataMember(Name = "EMail")]
        public string EMail { get; set; }
		[DataMember(Name = "Active")]
		public bool Active { get; set; }
        public User()
		{
		}

		public User(string userId, string userName)
		{
			UserId = userId;
			UserName = userName;
		}

        public User(string userId, string userName, bool active)
        {
            UserId = userId;
            UserName = userName;
            Active = active;
        }

        /// <summary>
        /// Taking objects lets raw column values be passed straight in: null or DBNull leaves the
        /// property null, and any other value is stored through ToString.
        /// </summary>
        public User(string userId, string userName, object telephone, object post, object email)
        {
            UserId = userId;
            UserName = userName;
            if (telephone != null && telephone != System.DBNull.Value)
                Telephone = telephone.ToString();
            if (post != null && post != System.DBNull.Value)
                Post = post.ToString();
            if (email != null && email != System.DBNull.Value)
                EMail = email.ToString();
        }

		public User(DbDataReader reader)
		{
			Reader(reader);
		}

        /// <summary>
        /// Reads the layout that Write produces: UserId with no flag, then for UserName, Telephone,
        /// Post and EMail a presence flag followed by the string only when the flag is true, then
        /// Active. A user with only a name reads as id, true, name, false, false, false, active.
        /// </summary>
        public User(Stream stream)
        {
            var reader = new BinaryReader(stream);
            UserId = reader.ReadString();
            
            if (reader.ReadBoolean())
                UserName = reader.ReadString();
            else
                UserName = null;

            if (reader.ReadBoolean())
                Telephone = reader.ReadString();
            else
                Telephone = null;

            if (reader.ReadBoolean())
                Post = reader.ReadString();
            else
                Post = null;

            if (reader.ReadBoolean())
                EMail = reader.ReadString();
            else
                EMail = null;

            Active = reader.ReadBoolean();
        }

        /// <summary>
        /// Missing text fields cost one false byte each, so null survives a round trip instead of
        /// turning into an empty string.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(UserId);
            writer.Write(UserName != null);
            if (UserName != null)
                writer.Write(UserName);
            writer.Write(Telephone != null);
            if (Telephone != null)
                writer.Write(Telephone);
            writer.Write(Post != null);
            if(Post != null)
                writer.Write(Post);
            writer.Write(EMail != null);
            if (EMail != null)
                writer.Write(EMail);
            writer.Write(Active);
        }

        /// <summary>
        /// Expects columns by position: 0 id, 1 name, 2 telephone, 3 post, 4 email, 5 active.
        /// Database NULL text becomes an empty string, unlike the object constructor, which leaves
        /// null. NULL active becomes false.
        /// </summary>
        public void Reader(DbDataReader reader)
		{
			UserId = reader.IsDBNull(0) ? string.Empty : reader.GetString(0);
			UserName = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
			Telephone = reader.IsDBNull(2) ? string.Empty : reader.GetString(2);
			Post = reader.IsDBNull(3) ? string.Empty : reader.GetString(3);
			EMail = reader.IsDBNull(4) ? string.Empty : reader.GetString(4);
			Active = !reader.IsDBNull(5) && reader.GetBoolean(5);
		}

		/// <summary>
		/// Two distinct instances with the same UserId are equal even when every other field
		/// differs.
		/// </summary>
		public override bool Equals(object other)
		{
			var theOther = other as User;
			if (theOther == null)
			{
				return false;
			}
			if ((object)this == theOther)
			{
				return true;
			}
			return (UserId == theOther.UserId);
		}

		/// <summary>
		/// The casts to object keep the null checks from calling this operator again.
		/// </summary>
		public static bool operator ==(User u1, User u2)
		{
			if ((object)u1 == null && (object)u2 == null)
			{
				return true;
			}
			if ((object)u1 == null || (object)u2 == null)
			{
				return false;
			}
			return u1.UserId == u2.UserId;
		}

		public static bool operator !=(User u1, User u2)
		{
			if (((object)u1 == null) && ((object)u2 == null))
			{
				return false;
			}
			if (((object)u1 == null) || ((object)u2 == null))
			{
				return true;
			}
			return u1.UserId != u2.UserId;
		}

		/// <summary>
		/// Matches Equals by hashing only UserId; a null id hashes to 0.
		/// </summary>
		public override int GetHashCode()
		{
			return UserId?.GetHashCode() ?? 0;
		}

		public override string ToString()
		{
			// For id "7" and name "Ann" the result is "{7}Ann".
			return "{" + (UserId == null ? "null" : UserId) + "}" + (UserName == null ? "null" : UserName);
		}
	}

    [DataContract]
	public class UserPerfomers : Velvotra.Serialization.ISerializable
	{
        [DataMember(Name = "_users")]
        private List<User> _users = new List<User>();

        [DataMember(Name = "_perfomers")]
        private List<User> _perfomers = new List<User>();

        [DataMember(Name = "_crossUserPerfomer")]
        private List<CrossUserPerfomer> _crossUserPerfomer = new List<CrossUserPerfomer>();

        [DataMember(Name = "Users")]
        public List<User> Users {
            get { return _users; }
            set { _users = value; }
        }

		[DataMember(Name = "Perfomers")]
		public List<User> Perfomers {
            get { return _perfomers; }
            set { _perfomers = value; }
        }

        [DataMember(Name = "CrossUserPerfomer")]
        public List<CrossUserPerfomer> CrossUserPerfomer {
            get { return _crossUserPerfomer; }
            set { _crossUserPerfomer = value; }
        }

        public UserPerfomers()
		{
       	}

		/// <summary>
		/// Each section starts with an Int32 count read here; the items then read from the stream's
		/// current position. Zero gives an empty list.
		/// </summary>
		public UserPerfomers(Stream stream)
		{
			var reader = new BinaryReader(stream);
			var cntItems = reader.ReadInt32();
			for (var i = 0; i < cntItems; i++)
			{
				var user = new User(stream);
				_users.Add(user);
			}
			cntItems = reader.ReadInt32();
			for (var i = 0; i < cntItems; i++)
			{
				var user = new User(stream);
				_perfomers.Add(user);
			}
			cntItems = reader.ReadInt32();
            for (var i = 0; i < cntItems; i++)
            {
                var user = new CrossUserPerfomer(stream);
                _crossUserPerfomer.Add(user);
            }
        }

		/// <summary>
		/// Each section writes its Int32 count before its items, in the same order the stream
		/// constructor reads them.
		/// </summary>
		public void Write(Stream stream)
		{
			var writer = new BinaryWriter(stream);
			writer.Write(_users.Count);
			foreach(var user in _users)
			{
				user.Write(stream);
			}
			writer.Write(_perfomers.Count);
			foreach (var user in _perfomers)
			{
				user.Write(stream);
			}
			writer.Write(_crossUserPerfomer.Count);
			foreach (var crossUsers in _crossUserPerfomer)
			{
				crossUsers.Write(stream);
			}
		}
	}
}
