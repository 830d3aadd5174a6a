/*
 * Maps one document-signature row (signer, sign and unsign dates, unsigner, certificate id, file
 * name and owning document id, plus a UnitState). The object can be filled from a DbDataReader or
 * from a binary stream and written back. Write and Read use the same fixed field order. Nullable
 * members are written as a boolean null marker followed by an empty string or zero ticks, and Read
 * consumes both so the stream stays aligned. Equality compares only PurchasePlanDocumentSign_Id.
 */
namespace Velvotra.Messages
{
    using System;
    using System.Data.Common;
    using System.IO;
    using System.Runtime.Serialization;
    using Velvotra.Serialization;

    /// <summary>
    /// Данные для сериализации на основе файла схемы БД:
    /// Вместо PurchasePlanDocumentSignState enum - UnitState enum
    /// </summary>
    [DataContract]
    public class PurchasePlanDocumentSignTable : Velvotra.Serialization.ISerializable, IEquatable<PurchasePlanDocumentSignTable>
    {
        #region constructors
        public PurchasePlanDocumentSignTable()
        {
        }

        public PurchasePlanDocumentSignTable(Stream stream) : this()
        {
            this.Read(stream);
        }

        public PurchasePlanDocumentSignTable(DbDataReader reader) : this()
        {
            this.Reader(reader);
        }

        #endregion

        #region properties

        [DataMember(Name = "State")]
        public UnitState State { get; set; }

        [DataMember(Name = "PurchasePlanDocumentSign_Id")]
        public int PurchasePlanDocumentSign_Id { get; set; }

        [DataMember(Name = "SignedBy")]
        public string SignedBy { get; set; }

        [DataMember(Name = "SignedDate")]
        public DateTime SignedDate { get; set; }

        [DataMember(Name = "UnsignedBy")]
        public string UnsignedBy { get; set; }

        [DataMember(Name = "UnsignedDate")]
        public DateTime? UnsignedDate { get; set; }

        [DataMember(Name = "Actual")]
        public bool Actual { get; set; }

        [DataMember(Name = "Certificate_Id")]
        public string Certificate_Id { get; set; }

        [DataMember(Name = "FileName")]
        public string FileName { get; set; }

        [DataMember(Name = "PurchasePlanDocument_Id")]
        public int PurchasePlanDocument_Id { get; set; }

        #endregion
        /// <summary>
        /// Returns a fixed table name; it plays no part in the binary layout or in equality.
        /// </summary>
        public static string TableName
        {
            get { return "PurchasePlanDocumentSign"; }
        }

        #region Velvotra Serialization
        public virtual void Write(Stream stream)
        {
            BinaryWriter bw = new BinaryWriter(stream);
            // State goes first as an int. SignedBy and Certificate_Id are written with no null
            // marker, so they must be non-null when Write is called.
            bw.Write(Convert.ToInt32(this.State));
            bw.Write(this.PurchasePlanDocumentSign_Id);
            bw.Write(this.SignedBy);
            // Dates are stored as Ticks, so DateTime.Kind is not carried; Read rebuilds them with
            // the constructor that yields Kind Unspecified.
            bw.Write(this.SignedDate.Ticks);
            // The marker is true when the value is null, and an empty string is still written
            // after it, so every record has the same sequence of field types.
            bw.Write(this.UnsignedBy == null);
            bw.Write(this.UnsignedBy ?? string.Empty);
            bw.Write(!this.UnsignedDate.HasValue);
            // A missing UnsignedDate is written as marker true followed by 0 ticks.
            bw.Write(this.UnsignedDate == null ? 0 : this.UnsignedDate.Value.Ticks);
            bw.Write(this.Actual);
            bw.Write(this.Certificate_Id);
            bw.Write(this.FileName == null);
            bw.Write(this.FileName ?? string.Empty);
            bw.Write(this.PurchasePlanDocument_Id);
        }

        public virtual void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            this.State = (UnitState)reader.ReadInt32();
            this.PurchasePlanDocumentSign_Id = reader.ReadInt32();
            this.SignedBy = reader.ReadString();
            this.SignedDate = new DateTime(reader.ReadInt64());
            // Both branches read a string. When the marker is true, the following string is read
            // and discarded, leaving null; otherwise the string read is the value.
            this.UnsignedBy = reader.ReadBoolean() == true
                ? reader.ReadString() == null ? null : null
                : reader.ReadString();
            // The date follows the same pattern. With marker true, the 8 tick bytes are read and
            // the result is null either way; with marker false, the ticks become the value.
            this.UnsignedDate = reader.ReadBoolean() == true
                ? (new DateTime(reader.ReadInt64()) == default(DateTime) ? (DateTime?)null : null)
                : new DateTime(reader.ReadInt64());
            this.Actual = reader.ReadBoolean();
            this.Certificate_Id = reader.ReadString();
            this.FileName = reader.ReadBoolean() == true
                ? reader.ReadString() == null ? null : null
                : reader.ReadString();
            this.PurchasePlanDocument_Id = reader.ReadInt32();
        }
        #endregion

        #region SqlDataHelper
        /// <summary>
        /// Fills the properties from the current row of an open reader. DBNull becomes 0,
        /// string.Empty, default(DateTime), null for UnsignedDate, or false for Actual. Unlike the
        /// stream path, null text columns become string.Empty rather than null, so the result can
        /// always pass the non-null string writes in Write.
        /// </summary>
        public void Reader(DbDataReader reader)
        {
            this.PurchasePlanDocumentSign_Id = Convert.IsDBNull(reader["PurchasePlanDocumentSign_Id"]) ? 0 : Convert.ToInt32(reader["PurchasePlanDocumentSign_Id"]);
            this.SignedBy = Convert.IsDBNull(reader["SignedBy"]) ? string.Empty : Convert.ToString(reader["SignedBy"]);
            this.SignedDate = Convert.IsDBNull(reader["SignedDate"]) ? default(DateTime) : Convert.ToDateTime(reader["SignedDate"]);
            this.UnsignedBy = Convert.IsDBNull(reader["UnsignedBy"]) ? string.Empty : Convert.ToString(reader["UnsignedBy"]);
            this.UnsignedDate = Convert.IsDBNull(reader["UnsignedDate"]) ? default(DateTime?) : Convert.ToDateTime(reader["UnsignedDate"]);
            this.Actual = !Convert.IsDBNull(reader["Actual"]) && Convert.ToBoolean(reader["Actual"]);
            this.Certificate_Id = Convert.IsDBNull(reader["Certificate_Id"]) ? string.Empty : Convert.ToString(reader["Certificate_Id"]);
            this.FileName = Convert.IsDBNull(reader["FileName"]) ? string.Empty : Convert.ToString(reader["FileName"]);
            this.PurchasePlanDocument_Id = Convert.IsDBNull(reader["PurchasePlanDocument_Id"]) ? 0 : Convert.ToInt32(reader["PurchasePlanDocument_Id"]);
        }
        #endregion

        /// <summary>
        /// Two instances are equal when their PurchasePlanDocumentSign_Id values match, whatever
        /// the other fields hold.
        /// </summary>
        public bool Equals(PurchasePlanDocumentSignTable other)
        {
            if (other == null)
            {
                return false;
            }

            return PurchasePlanDocumentSign_Id == other.PurchasePlanDocumentSign_Id;
        }
    }
}
