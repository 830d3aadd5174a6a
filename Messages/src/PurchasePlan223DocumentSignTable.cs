/*
 * Holds one row of the PurchasePlan223DocumentSign table, built from a database reader or a binary
 * stream and serialised back with Write. Read has to take the fields in exactly the order Write
 * emits them. Besides strings and ids, the row carries a nullable UnsignedDate and a boolean
 * Actual. The stream methods are virtual, so a subclass can extend the format. Equality rests only
 * on PurchasePlan223DocumentSign_Id, and Reader leaves State at its default.
 */
namespace Velvotra.Messages
{
    using System;
    using System.Data.SqlClient;
    using System.Runtime.Serialization;
    using Velvotra.Serialization;

    [DataContract]
    public class PurchasePlan223DocumentSignTable : Velvotra.Serialization.ISerializable, IEquatable<PurchasePlan223DocumentSignTable>
    {
        public PurchasePlan223DocumentSignTable()
        {
        }

        public PurchasePlan223DocumentSignTable(System.IO.Stream stream)
        : this()
        {
            // Runs the parameterless constructor first, then reads one record laid out by Write.
            Read(stream);
        }

        public PurchasePlan223DocumentSignTable(System.Data.Common.DbDataReader reader)
        {
            Reader(reader);
        }

        [DataMember(Name="State")]
        public UnitState State { get; set; }

        public static string TableName
        {
            get
            {
                return "PurchasePlan223DocumentSign";
            }
        }

        [DataMember(Name="PurchasePlan223DocumentSign_Id")]
        public int PurchasePlan223DocumentSign_Id { get; set; }

        [DataMember(Name="SignedBy")]
        public string SignedBy { get; set; }

        [DataMember(Name="SignedDate")]
        public System.DateTime SignedDate { get; set; }

        [DataMember(Name="UnsignedBy")]
        public string UnsignedBy { get; set; }

        [DataMember(Name="UnsignedDate")]
        public System.DateTime? UnsignedDate { get; set; }

        [DataMember(Name="Actual")]
        public bool Actual { get; set; }

        [DataMember(Name="Certificate_Id")]
        public string Certificate_Id { get; set; }

        [DataMember(Name="FileName")]
        public string FileName { get; set; }

        [DataMember(Name="PurchasePlan223Document_Id")]
        public int PurchasePlan223Document_Id { get; set; }

        public virtual void Write(System.IO.Stream stream)
        {
            // Not disposed, since disposing the writer would close the stream the caller still
            // owns.
            var w = new System.IO.BinaryWriter(stream);
            w.Write(Convert.ToInt32(State));
            w.Write(PurchasePlan223DocumentSign_Id);
            // SignedBy is written without a null flag, and BinaryWriter.Write(string) throws
            // ArgumentNullException on null, so it must be set before Write; the same holds for
            // Certificate_Id.
            w.Write(SignedBy);
            // Only the tick count is stored; the Kind is not.
            w.Write(SignedDate.Ticks);
            w.Write(UnsignedBy == null);
            w.Write(UnsignedBy ?? string.Empty);
            // The nullable date is flagged by !HasValue and always followed by eight bytes, with 0
            // when it is empty, so the slot has a fixed size either way.
            w.Write(!UnsignedDate.HasValue);
            w.Write(UnsignedDate.HasValue ? UnsignedDate.Value.Ticks : 0L);
            w.Write(Actual);
            w.Write(Certificate_Id);
            w.Write(FileName == null);
            w.Write(FileName ?? string.Empty);
            w.Write(PurchasePlan223Document_Id);
        }

        public virtual void Read(System.IO.Stream stream)
        {
            var r = new System.IO.BinaryReader(stream);
            State=(UnitState)r.ReadInt32();
            PurchasePlan223DocumentSign_Id=r.ReadInt32();
            SignedBy=r.ReadString();
            SignedDate=new System.DateTime(r.ReadInt64());
            // A true flag means null: the placeholder string is read to stay aligned and then
            // discarded.
            UnsignedBy=r.ReadBoolean() ? (r.ReadString() == null ? null: null): r.ReadString();
            // With the flag true, the eight-byte placeholder is read and both branches give null;
            // otherwise the ticks become the date. For example, a null UnsignedDate is written as
            // true followed by 0L and is read back as null.
            UnsignedDate=r.ReadBoolean() ? (new System.DateTime(r.ReadInt64()) == new DateTime(0) ? (DateTime?)null : null): new System.DateTime(r.ReadInt64());
            Actual=r.ReadBoolean();
            Certificate_Id=r.ReadString();
            // Same flag-then-string layout as UnsignedBy; PurchasePlan223Document_Id must be read
            // after it to match Write.
            FileName=r.ReadBoolean() ? (r.ReadString() == null ? null: null): r.ReadString();
            PurchasePlan223Document_Id=r.ReadInt32();
        }

        public void Reader(System.Data.Common.DbDataReader reader)
        {
            PurchasePlan223DocumentSign_Id=Convert.IsDBNull(reader["PurchasePlan223DocumentSign_Id"]) ? 0: Convert.ToInt32(reader["PurchasePlan223DocumentSign_Id"]);
            // DBNull text columns map to string.Empty, so UnsignedBy loaded from the database is
            // never null and later writes its flag as false.
            SignedBy=Convert.IsDBNull(reader["SignedBy"]) ? string.Empty: Convert.ToString(reader["SignedBy"]);
            SignedDate=!Convert.IsDBNull(reader["SignedDate"]) ? Convert.ToDateTime(reader["SignedDate"]): new System.DateTime();
            UnsignedBy=Convert.IsDBNull(reader["UnsignedBy"]) ? string.Empty: Convert.ToString(reader["UnsignedBy"]);
            // UnsignedDate is the only column here that turns a database null into null rather
            // than a default value.
            UnsignedDate=!Convert.IsDBNull(reader["UnsignedDate"]) ? Convert.ToDateTime(reader["UnsignedDate"]): (System.DateTime?)null;
            // A DBNull Actual yields false through the short-circuit, so Convert.ToBoolean only
            // ever sees a real value.
            Actual=!Convert.IsDBNull(reader["Actual"]) && Convert.ToBoolean(reader["Actual"]);
            Certificate_Id=Convert.IsDBNull(reader["Certificate_Id"]) ? string.Empty: Convert.ToString(reader["Certificate_Id"]);
            FileName=Convert.IsDBNull(reader["FileName"]) ? string.Empty: Convert.ToString(reader["FileName"]);
            PurchasePlan223Document_Id=Convert.IsDBNull(reader["PurchasePlan223Document_Id"]) ? 0: Convert.ToInt32(reader["PurchasePlan223Document_Id"]);
        }

        public bool Equals(PurchasePlan223DocumentSignTable other)
        {
            if ( other == null ) return false;
            // Only the key is compared; rows that differ in signer or dates but share an id count
            // as equal.
            if (PurchasePlan223DocumentSign_Id == other.PurchasePlan223DocumentSign_Id) return true;
            return false;
        }
    }
}
