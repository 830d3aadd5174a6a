/*
 * Holds one ListGWSPositions row made of four int fields and converts it between a DbDataReader
 * row, a binary stream and a data contract. Write and Read must stay mirror images: base fields
 * first, then four 4-byte ints in the order Id, ListGWSId, Node_Id, OrdinalNumber, then the empty
 * hooks.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization;

using Velvotra.Messages.Entities;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    /// <summary>
    /// Equality uses Id only; ListGWSId, Node_Id and OrdinalNumber are ignored.
    /// </summary>
    [DataContract]
    public class ListGWSPositionsTable : BaseDataClass, IEquatable<ListGWSPositionsTable>
    {
        #region Constructors
        public ListGWSPositionsTable()
            : base() { }

        /// <summary>
        /// Expects the stream to be positioned at the start of a record written by Write.
        /// </summary>
        public ListGWSPositionsTable(Stream stream)
            : this()
        {
            this.Read(stream);
        }

        public ListGWSPositionsTable(DbDataReader reader)
            : this()
        {
            this.Reader(reader);
        }

        public ListGWSPositionsTable(ListGWSPositionsTable source)
            : this()
        {
            this.CopyData(source, this);
        }

        #endregion

        #region Attributes
        public static string TableName { get { return "ListGWSPositions"; } }

        public string GetTableName() { return TableName; }


		#region Id
		[DataMember(Name = "Id")]
        public int Id { get; set; }
        #endregion

		#region ListGWSId
		[DataMember(Name = "ListGWSId")]
        public int ListGWSId { get; set; }
        #endregion

		#region Node_Id
		/// <summary>
		/// Указатель на позицию.
		/// </summary>
		[DataMember(Name = "Node_Id")]
        public int Node_Id { get; set; }
        #endregion

		#region OrdinalNumber
		/// <summary>
		/// Порядковый номер.
		/// </summary>
		[DataMember(Name = "OrdinalNumber")]
        public int OrdinalNumber { get; set; }
        #endregion

        #endregion

        #region Methods
        public override void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            Write(writer);
        }

        /// <summary>
        /// With no nullable fields there are no null flags, so this class adds exactly 16 bytes
        /// after the base data.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(Id);
            writer.Write(ListGWSId);
            writer.Write(Node_Id);
            writer.Write(OrdinalNumber);
            OnWrite(writer);
        }

        public override void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Read(reader);
        }

        public override void Read(BinaryReader reader)
        {
            // Reads must match the write order exactly; swapping Node_Id and OrdinalNumber here
            // would silently exchange their values, since both are plain int32.
            base.Read(reader);
            Id = reader.ReadInt32();
            ListGWSId = reader.ReadInt32();
            Node_Id = reader.ReadInt32();
            OrdinalNumber = reader.ReadInt32();
            OnRead(reader);
        }

        /// <summary>
        /// Each NULL column maps to 0, so after loading, a NULL Node_Id cannot be told apart from a
        /// stored 0.
        /// </summary>
        public void Reader(DbDataReader reader)
        {
            Id = (Convert.IsDBNull(reader["Id"]) ? default(Int32) : Convert.ToInt32(reader["Id"]));
            ListGWSId = (Convert.IsDBNull(reader["ListGWSId"]) ? default(Int32) : Convert.ToInt32(reader["ListGWSId"]));
            Node_Id = (Convert.IsDBNull(reader["Node_Id"]) ? default(Int32) : Convert.ToInt32(reader["Node_Id"]));
            OrdinalNumber = (Convert.IsDBNull(reader["OrdinalNumber"]) ? default(Int32) : Convert.ToInt32(reader["OrdinalNumber"]));
            ApplyChanges();
        }

        public bool Equals(ListGWSPositionsTable other)
        {
            if (other == null)
                return false;
            if (Id == other.Id)
                return true;
            return false;
        }

        /// <summary>
        /// Empty hooks called by Write and Read; anything added to one must be mirrored in the
        /// other.
        /// </summary>
        public void OnWrite(BinaryWriter writer) { }

        public void OnRead(BinaryReader reader) { }

        #endregion
    }
}
