/*
 * One work group member, identified by id and name; it loads from a database row or a stream and
 * is compared by id alone.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    public class CheckListWorkGroup : Velvotra.Serialization.ISerializable, IEquatable<CheckListWorkGroup>
    {
        public CheckListWorkGroup()
        {

        }

        public CheckListWorkGroup(Stream stream)
        {
            Read(stream);
        }

        public CheckListWorkGroup(DbDataReader reader)
        {
            Reader(reader);
        }

        [DataMember(Name = "State")]
        public UnitState State { get; set; }
        
        public static string TableName
        {
            get { return "CheckListWorkGroup"; }
        }

        [DataMember(Name = "CheckListWorkGroup_Id")]
        public int CheckListWorkGroup_Id { get; set; }

        [DataMember(Name = "WorkGroupName")]
        public string WorkGroupName { get; set; }

        /// <summary>
        /// Layout read back by Read: state as an int, then the id, then the name with null written
        /// as empty.
        /// </summary>
        public virtual void Write(Stream stream)
        {
            var bw = new BinaryWriter(stream);
            bw.Write(Convert.ToInt32(State));
            bw.Write(CheckListWorkGroup_Id);
            bw.Write(WorkGroupName ?? string.Empty);
            
        }

        public virtual void Read(Stream stream)
        {
            var br = new BinaryReader(stream);
            State = (UnitState)br.ReadInt32();
            CheckListWorkGroup_Id = br.ReadInt32();
            WorkGroupName = br.ReadString();
        }
        /// <summary>
        /// The name comes from the column Name, not WorkGroupName. A NULL id becomes 0, a NULL name
        /// becomes an empty string, and State is not set from the row.
        /// </summary>
        public void Reader(DbDataReader reader)
        {
            CheckListWorkGroup_Id = Convert.IsDBNull(reader["CheckListWorkGroup_Id"]) ? 0 : Convert.ToInt32(reader["CheckListWorkGroup_Id"]);
            WorkGroupName = Convert.IsDBNull(reader["Name"]) ? string.Empty : Convert.ToString(reader["Name"]);
        }

        /// <summary>
        /// Name and State are ignored, so the same member loaded twice under different names counts
        /// as equal; the session Clone matches members by this same id.
        /// </summary>
        public bool Equals(CheckListWorkGroup other)
        {
            if (other == null) return false;
            if (CheckListWorkGroup_Id == other.CheckListWorkGroup_Id)
                return true;

            return false;
        }

    }
}
