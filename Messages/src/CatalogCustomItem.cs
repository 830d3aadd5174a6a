/*
 * Catalog node record that can be filled from a database row or from a binary stream, and written
 * back to a stream in the same layout the stream constructor reads.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using System.Data.Common;
using Velvotra.Common;
using System.IO;

namespace Velvotra.Messages
{
    [DataContract]
    public class CatalogCustomItem : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "NodeId")]
        public int NodeId { get; set; }

        [DataMember(Name = "Code")]
        public string Code { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "ParentId")]
        public int ParentId { get; set; }

        [DataMember(Name = "ParentCode")]
        public string ParentCode { get; set; }

        [DataMember(Name = "DateLoad")]
        public DateTime? DateLoad { get; set; }

        #region Constructors

        public CatalogCustomItem()
        {

        }

        /// <summary>
        /// Fills only the node id, code, name and parent id, from the columns Node_Id, Code,
        /// Node_Name and Node_Parent_Id; ParentCode and DateLoad stay null for items built this
        /// way.
        /// </summary>
        public CatalogCustomItem(DbDataReader reader)
        {
            NodeId = reader.GetInt32(reader.GetOrdinal("Node_Id"));
            Code = reader.GetString(reader.GetOrdinal("Code"));
            Name = reader.GetString(reader.GetOrdinal("Node_Name"));
            ParentId = reader.GetInt32(reader.GetOrdinal("Node_Parent_Id"));
        }

        public CatalogCustomItem(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            NodeId = reader.ReadInt32();
            Code = reader.ReadString();
            Name = reader.ReadString();
            ParentId = reader.ReadInt32();
            ParentCode = reader.ReadString();
            // A presence flag comes before the date; when the flag is false no date bytes follow
            // and DateLoad stays null.
            DateLoad = reader.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(reader) : null;
        }

        #endregion


        #region ISerializable Members

        public void Write(Stream stream)
        {
            BinaryWriter bs = new BinaryWriter(stream);

            bs.Write(NodeId);
            bs.Write(Code);
            bs.Write(Name);
            bs.Write(ParentId);
            // A null ParentCode is written as an empty string, so after a round trip it comes back
            // as empty rather than null.
            bs.Write(ParentCode ?? string.Empty);
            bs.Write(DateLoad.HasValue);
            if (DateLoad.HasValue)
                IOUtils.Write(bs, DateLoad.Value);
        }

        #endregion
    }
}
