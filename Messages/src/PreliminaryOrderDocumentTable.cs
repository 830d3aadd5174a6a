/*
 * Holds one row of the PreliminaryOrderDocument table as a data-contract object that can be filled
 * from a database reader or from a binary stream, and written back to a stream. Write and Read are
 * a matched pair: Read consumes exactly the fields Write emits, in the same order, so a change to
 * one must be mirrored in the other. State travels in the binary form but Reader never sets it,
 * and ApplyChanges resets it to Unchanged. Equality depends only on PreliminaryOrderDocument_Id.
 */
namespace Velvotra.Messages
{
    using System;
    using System.Data.SqlClient;
    using System.Runtime.Serialization;
    using Velvotra.Serialization;

    [DataContract]
    public class PreliminaryOrderDocumentTable : Velvotra.Serialization.ISerializable, IEquatable<PreliminaryOrderDocumentTable>
    {
        public PreliminaryOrderDocumentTable()
        {
        }

        public PreliminaryOrderDocumentTable(System.IO.Stream stream)
        : this()
        {
            // Chains to the parameterless constructor and then fills every property, so the stream
            // must be positioned at the start of a record produced by Write.
            Read(stream);
        }

        public PreliminaryOrderDocumentTable(System.Data.Common.DbDataReader reader)
        {
            // Fills the properties from the reader's current row; State keeps its default because
            // Reader does not assign it.
            Reader(reader);
        }

        [DataMember(Name="State")]
        public UnitState State { get; set; }

        public static string TableName
        {
            get
            {
                return "PreliminaryOrderDocument";
            }
        }

        [DataMember(Name="PreliminaryOrderDocument_Id")]
        public int PreliminaryOrderDocument_Id { get; set; }

        [DataMember(Name="PreliminaryOrderDocumentType_Id")]
        public int PreliminaryOrderDocumentType_Id { get; set; }

        [DataMember(Name="PreliminaryOrder_Id")]
        public int PreliminaryOrder_Id { get; set; }

        [DataMember(Name="TS")]
        public System.DateTime TS { get; set; }

        [DataMember(Name="DocumentDesc")]
        public string DocumentDesc { get; set; }

        [DataMember(Name="DocumentName")]
        public string DocumentName { get; set; }

        [DataMember(Name="EditDate")]
        public System.DateTime EditDate { get; set; }

        [DataMember(Name="FileName")]
        public string FileName { get; set; }

        public void Write(System.IO.Stream stream)
        {
            // The writer is left undisposed, because disposing a BinaryWriter also closes the
            // caller's stream.
            var w = new System.IO.BinaryWriter(stream);
            w.Write(Convert.ToInt32(State));
            w.Write(PreliminaryOrderDocument_Id);
            w.Write(PreliminaryOrderDocumentType_Id);
            w.Write(PreliminaryOrder_Id);
            // Dates travel as their tick count and Read rebuilds them with new DateTime(ticks), so
            // the DateTimeKind is not carried across.
            w.Write(TS.Ticks);
            // Nullable strings get an is-null flag first, followed by an empty string when null,
            // so Read can tell null apart from "".
            w.Write(DocumentDesc == null);
            w.Write(DocumentDesc ?? string.Empty);
            // DocumentName has no flag, so a null value is written as "" and comes back as an
            // empty string rather than null.
            w.Write(DocumentName ?? string.Empty);
            w.Write(EditDate.Ticks);
            w.Write(FileName == null);
            w.Write(FileName ?? string.Empty);
        }

        public void Read(System.IO.Stream stream)
        {
            var r = new System.IO.BinaryReader(stream);
            State=(UnitState)r.ReadInt32();
            PreliminaryOrderDocument_Id=r.ReadInt32();
            PreliminaryOrderDocumentType_Id=r.ReadInt32();
            PreliminaryOrder_Id=r.ReadInt32();
            TS=new System.DateTime(r.ReadInt64());
            // When the flag is true, the placeholder string is still read to keep the stream
            // aligned, and the property is set to null. For example, a null DocumentDesc is
            // written as true followed by "", and is read back as null.
            DocumentDesc=r.ReadBoolean() ? (r.ReadString() == null ? null: null): r.ReadString();
            DocumentName=r.ReadString();
            EditDate=new System.DateTime(r.ReadInt64());
            FileName=r.ReadBoolean() ? (r.ReadString() == null ? null: null): r.ReadString();
        }

        public void Reader(System.Data.Common.DbDataReader reader)
        {
            // DBNull columns become 0 for integers, string.Empty for text and new DateTime() (tick
            // 0) for dates, so text loaded here is never null and later writes its flag as false.
            PreliminaryOrderDocument_Id=Convert.IsDBNull(reader["PreliminaryOrderDocument_Id"]) ? 0: Convert.ToInt32(reader["PreliminaryOrderDocument_Id"]);
            PreliminaryOrderDocumentType_Id=Convert.IsDBNull(reader["PreliminaryOrderDocumentType_Id"]) ? 0: Convert.ToInt32(reader["PreliminaryOrderDocumentType_Id"]);
            PreliminaryOrder_Id=Convert.IsDBNull(reader["PreliminaryOrder_Id"]) ? 0: Convert.ToInt32(reader["PreliminaryOrder_Id"]);
            TS=!Convert.IsDBNull(reader["TS"]) ? Convert.ToDateTime(reader["TS"]): new System.DateTime();
            DocumentDesc=Convert.IsDBNull(reader["DocumentDesc"]) ? string.Empty: Convert.ToString(reader["DocumentDesc"]);
            DocumentName=Convert.IsDBNull(reader["DocumentName"]) ? string.Empty: Convert.ToString(reader["DocumentName"]);
            EditDate=!Convert.IsDBNull(reader["EditDate"]) ? Convert.ToDateTime(reader["EditDate"]): new System.DateTime();
            FileName=Convert.IsDBNull(reader["FileName"]) ? string.Empty: Convert.ToString(reader["FileName"]);
        }

        public bool Equals(PreliminaryOrderDocumentTable other)
        {
            if ( other == null ) return false;
            // Only the key column is compared; two objects with the same id but different names or
            // dates are equal.
            if (PreliminaryOrderDocument_Id == other.PreliminaryOrderDocument_Id) return true;
            return false;
        }

        public void ApplyChanges()
        {
            // Sets State to Unchanged whatever its previous value; no other property is touched.
            State = UnitState.Unchanged;
        }
    }
}
