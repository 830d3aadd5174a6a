/*
 * Holds one ListGWSStatuses row made of two strings and a nullable timestamp, and converts it
 * between a DbDataReader row, a binary stream and a data contract. It has no Id field; equality
 * compares the Status text only. In the binary form, each field is a null flag followed by a value
 * or placeholder, written and read in the order Status, StatusText, TS after the base fields.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization;

using Velvotra.Messages.Entities;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    [DataContract]
    public class ListGWSStatusesTable : BaseDataClass, IEquatable<ListGWSStatusesTable>
    {
        #region Constructors
        public ListGWSStatusesTable()
            : base() { }

        public ListGWSStatusesTable(Stream stream)
            : this()
        {
            this.Read(stream);
        }

        public ListGWSStatusesTable(DbDataReader reader)
            : this()
        {
            this.Reader(reader);
        }

        public ListGWSStatusesTable(ListGWSStatusesTable source)
            : this()
        {
            this.CopyData(source, this);
        }

        #endregion

        #region Attributes
        public static string TableName { get { return "ListGWSStatuses"; } }

        public string GetTableName() { return TableName; }


		#region Status
		/// <summary>
		/// Статус.
		/// </summary>
		[DataMember(Name = "Status")]
        public string Status { get; set; }
        #endregion

		#region StatusText
		/// <summary>
		/// Текст статуса.
		/// </summary>
		[DataMember(Name = "StatusText")]
        public string StatusText { get; set; }
        #endregion

		#region TS
		/// <summary>
		/// Временная метка.
		/// </summary>
		[DataMember(Name = "TS")]
        public DateTime? TS { get; set; }
        #endregion

        #endregion

        #region Methods
        public override void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            Write(writer);
        }

        /// <summary>
        /// A null Status writes true and then an empty string; the empty string is a placeholder
        /// that Read skips, so null and "" stay distinct across a round trip.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(Status == null);
            writer.Write((Status == null ? string.Empty : Status));
            writer.Write(StatusText == null);
            writer.Write((StatusText == null ? string.Empty : StatusText));
            writer.Write(!TS.HasValue);
            // For a null TS the long 0 is written, so the record length does not depend on whether
            // a timestamp exists.
            writer.Write((TS.HasValue ? TS.Value.Ticks : 0));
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
            Status = (reader.ReadBoolean() ? (reader.ReadString() == null ? null : (string)null) : reader.ReadString());
            StatusText = (reader.ReadBoolean() ? (reader.ReadString() == null ? null : (string)null) : reader.ReadString());
            // A true flag still consumes the 8 placeholder bytes before yielding null; otherwise
            // the ticks rebuild a DateTime with Unspecified Kind.
            TS = (reader.ReadBoolean() ? (reader.ReadInt64() == default(DateTime).Ticks ? null : (DateTime?)null) : new DateTime?(new DateTime(reader.ReadInt64())));
            OnRead(reader);
        }

        public void Reader(DbDataReader reader)
        {
            // NULL text columns load as string.Empty rather than null, while a NULL TS loads as
            // null.
            Status = (Convert.IsDBNull(reader["Status"]) ? string.Empty : Convert.ToString(reader["Status"]));
            StatusText = (Convert.IsDBNull(reader["StatusText"]) ? string.Empty : Convert.ToString(reader["StatusText"]));
            TS = (Convert.IsDBNull(reader["TS"]) ? new DateTime?() : Convert.ToDateTime(reader["TS"]));
            ApplyChanges();
        }

        /// <summary>
        /// Uses ordinal string equality on Status; two null Status values are equal, and StatusText
        /// and TS are ignored.
        /// </summary>
        public bool Equals(ListGWSStatusesTable other)
        {
            if (other == null)
                return false;
            if (Status == other.Status)
                return true;
            return false;
        }

        public void OnWrite(BinaryWriter writer) { }

        public void OnRead(BinaryReader reader) { }

        #endregion
    }
}
