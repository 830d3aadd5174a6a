/*
 * Holds one ListGWSDocuments row and moves it between a DbDataReader row, a binary stream and a
 * data contract keyed by the property names. Write and Read must stay mirror images: base fields
 * first, then this class's fields in one fixed order, then the OnWrite or OnRead hook. Each string
 * and the nullable TS go out as a null flag plus a value, so null survives a stream round trip,
 * while loading from the database turns NULL strings into empty strings.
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
    /// Equality is by Id alone, so two instances with the same Id but different file data compare
    /// equal.
    /// </summary>
    [DataContract]
    public class ListGWSDocumentsTable : BaseDataClass, IEquatable<ListGWSDocumentsTable>
    {
        #region Constructors
        public ListGWSDocumentsTable()
            : base() { }

        public ListGWSDocumentsTable(Stream stream)
            : this()
        {
            this.Read(stream);
        }

        /// <summary>
        /// Reads the reader's current row; every column named in Reader must be present in the
        /// result set.
        /// </summary>
        public ListGWSDocumentsTable(DbDataReader reader)
            : this()
        {
            this.Reader(reader);
        }

        public ListGWSDocumentsTable(ListGWSDocumentsTable source)
            : this()
        {
            this.CopyData(source, this);
        }

        #endregion

        #region Attributes
        public static string TableName { get { return "ListGWSDocuments"; } }

        public string GetTableName() { return TableName; }


		#region Id
		/// <summary>
		/// Уникальный идентификатор.
		/// </summary>
		[DataMember(Name = "Id")]
        public int Id { get; set; }
        #endregion

		#region ListGWSId
		[DataMember(Name = "ListGWSId")]
        public int ListGWSId { get; set; }
        #endregion

		#region ServerFileName
		/// <summary>
		/// Имя документа в хранилище документов на сервере.
		/// </summary>
		[DataMember(Name = "ServerFileName")]
        public string ServerFileName { get; set; }
        #endregion

		#region TS
		/// <summary>
		/// Временная метка.
		/// </summary>
		[DataMember(Name = "TS")]
        public DateTime? TS { get; set; }
        #endregion

		#region UrlOos
		/// <summary>
		/// Ссылка на документ на сервере ЕИС.
		/// </summary>
		[DataMember(Name = "UrlOos")]
        public string UrlOos { get; set; }
        #endregion

		#region Description
		[DataMember(Name = "Description")]
        public string Description { get; set; }
        #endregion

		#region DocRegNumber
		[DataMember(Name = "DocRegNumber")]
        public string DocRegNumber { get; set; }
        #endregion

		#region FileName
		/// <summary>
		/// Имя документа.
		/// </summary>
		[DataMember(Name = "FileName")]
        public string FileName { get; set; }
        #endregion

        #endregion

        #region Methods
        public override void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            Write(writer);
        }

        /// <summary>
        /// After the base fields come Id and ListGWSId as 4-byte ints, then each optional field as
        /// a bool that is true for null, followed by the value or a placeholder; a null string is
        /// written as true plus an empty string.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(Id);
            writer.Write(ListGWSId);
            writer.Write(ServerFileName == null);
            writer.Write((ServerFileName == null ? string.Empty : ServerFileName));
            writer.Write(!TS.HasValue);
            // The placeholder 0 is widened to long, so a null TS still takes 8 bytes and the
            // layout stays fixed.
            writer.Write((TS.HasValue ? TS.Value.Ticks : 0));
            writer.Write(UrlOos == null);
            writer.Write((UrlOos == null ? string.Empty : UrlOos));
            writer.Write(Description == null);
            writer.Write((Description == null ? string.Empty : Description));
            writer.Write(DocRegNumber == null);
            writer.Write((DocRegNumber == null ? string.Empty : DocRegNumber));
            writer.Write(FileName == null);
            writer.Write((FileName == null ? string.Empty : FileName));
            OnWrite(writer);
        }

        public override void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Read(reader);
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            Id = reader.ReadInt32();
            ListGWSId = reader.ReadInt32();
            // When the null flag is true, the placeholder string is still read and thrown away,
            // and the property becomes null; when it is false, the next string is the value.
            // Example: the bytes for false followed by "a.pdf" give ServerFileName = "a.pdf".
            ServerFileName = (reader.ReadBoolean() ? (reader.ReadString() == null ? null : (string)null) : reader.ReadString());
            // Same pattern for TS: a true flag consumes the 8-byte placeholder and yields null;
            // otherwise the ticks are turned back into a DateTime whose Kind is Unspecified.
            TS = (reader.ReadBoolean() ? (reader.ReadInt64() == default(DateTime).Ticks ? null : (DateTime?)null) : new DateTime?(new DateTime(reader.ReadInt64())));
            UrlOos = (reader.ReadBoolean() ? (reader.ReadString() == null ? null : (string)null) : reader.ReadString());
            Description = (reader.ReadBoolean() ? (reader.ReadString() == null ? null : (string)null) : reader.ReadString());
            DocRegNumber = (reader.ReadBoolean() ? (reader.ReadString() == null ? null : (string)null) : reader.ReadString());
            FileName = (reader.ReadBoolean() ? (reader.ReadString() == null ? null : (string)null) : reader.ReadString());
            OnRead(reader);
        }

        /// <summary>
        /// NULL ints load as 0 and a NULL TS loads as null, but NULL strings load as string.Empty
        /// rather than null.
        /// </summary>
        public void Reader(DbDataReader reader)
        {
            Id = (Convert.IsDBNull(reader["Id"]) ? default(Int32) : Convert.ToInt32(reader["Id"]));
            ListGWSId = (Convert.IsDBNull(reader["ListGWSId"]) ? default(Int32) : Convert.ToInt32(reader["ListGWSId"]));
            ServerFileName = (Convert.IsDBNull(reader["ServerFileName"]) ? string.Empty : Convert.ToString(reader["ServerFileName"]));
            TS = (Convert.IsDBNull(reader["TS"]) ? new DateTime?() : Convert.ToDateTime(reader["TS"]));
            UrlOos = (Convert.IsDBNull(reader["UrlOos"]) ? string.Empty : Convert.ToString(reader["UrlOos"]));
            Description = (Convert.IsDBNull(reader["Description"]) ? string.Empty : Convert.ToString(reader["Description"]));
            DocRegNumber = (Convert.IsDBNull(reader["DocRegNumber"]) ? string.Empty : Convert.ToString(reader["DocRegNumber"]));
            FileName = (Convert.IsDBNull(reader["FileName"]) ? string.Empty : Convert.ToString(reader["FileName"]));
            ApplyChanges();
        }

        /// <summary>
        /// A null other returns false; otherwise only Id is compared, so any two instances whose Id
        /// is 0, such as two loaded from rows with a NULL Id, compare equal.
        /// </summary>
        public bool Equals(ListGWSDocumentsTable other)
        {
            if (other == null)
                return false;
            if (Id == other.Id)
                return true;
            return false;
        }

        /// <summary>
        /// Hook called at the end of Write; its empty body adds no bytes, and OnRead must stay in
        /// step with it.
        /// </summary>
        public void OnWrite(BinaryWriter writer) { }

        public void OnRead(BinaryReader reader) { }

        #endregion
    }
}
