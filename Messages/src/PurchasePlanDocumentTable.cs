/*
 * Holds one row of the PurchasePlanDocument table and can be filled from a database reader or from
 * a binary stream, and written to a stream with Write. Read consumes the fields in exactly the
 * order Write emits them. As an ISerializableListItem, OutRead lets any instance decode the next
 * record into a fresh object. Reader maps database nulls to defaults and never sets State, which
 * ApplyChanges resets to Unchanged. Equality rests on PurchasePlanDocument_Id alone.
 */
namespace Velvotra.Messages
{
    using System;
    using System.Data.SqlClient;
    using System.Runtime.Serialization;
    using Velvotra.Serialization;

    [DataContract]
    public class PurchasePlanDocumentTable : ISerializableListItem, Velvotra.Serialization.ISerializable, IEquatable<PurchasePlanDocumentTable> 
    {
        public PurchasePlanDocumentTable()
        {
        }

        public PurchasePlanDocumentTable(System.IO.Stream stream)
        : this()
        {
            // Runs the parameterless constructor first, then reads one record laid out by Write.
            Read(stream);
        }

        public PurchasePlanDocumentTable(System.Data.Common.DbDataReader reader)
        {
            Reader(reader);
        }

        [DataMember(Name="State")]
        public UnitState State { get; set; }

        public static string TableName
        {
            get
            {
                return "PurchasePlanDocument";
            }
        }

        [DataMember(Name="PurchasePlanDocument_Id")]
        public int PurchasePlanDocument_Id { get; set; }

        [DataMember(Name="PurchasePlanDocumentType_Id")]
        public int PurchasePlanDocumentType_Id { get; set; }

        [DataMember(Name="PurchasePlanPos_Id")]
        public int PurchasePlanPos_Id { get; set; }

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

        public virtual void Write(System.IO.Stream stream)
        {
            // Left undisposed, because disposing the writer would close the caller's stream.
            var w = new System.IO.BinaryWriter(stream);
            w.Write(Convert.ToInt32(State));
            w.Write(PurchasePlanDocument_Id);
            w.Write(PurchasePlanDocumentType_Id);
            w.Write(PurchasePlanPos_Id);
            // Dates are stored as ticks and rebuilt with new DateTime(ticks), which drops the
            // Kind.
            w.Write(TS.Ticks);
            // The is-null flag comes before the text, with "" standing in when null, so Read can
            // restore null rather than an empty string.
            w.Write(DocumentDesc == null);
            w.Write(DocumentDesc ?? string.Empty);
            // DocumentName gets no flag, so null is sent as "" and read back as "".
            w.Write(DocumentName ?? string.Empty);
            w.Write(EditDate.Ticks);
            w.Write(FileName == null);
            w.Write(FileName ?? string.Empty);
        }

        public virtual void Read(System.IO.Stream stream)
        {
            var r = new System.IO.BinaryReader(stream);
            State=(UnitState)r.ReadInt32();
            PurchasePlanDocument_Id=r.ReadInt32();
            PurchasePlanDocumentType_Id=r.ReadInt32();
            PurchasePlanPos_Id=r.ReadInt32();
            TS=new System.DateTime(r.ReadInt64());
            // When the flag is true, the placeholder string is consumed to keep later fields
            // aligned and the property becomes null. For example, a null FileName is written as
            // true followed by "" and is read back as null.
            DocumentDesc=r.ReadBoolean() ? (r.ReadString() == null ? null: null): r.ReadString();
            DocumentName=r.ReadString();
            EditDate=new System.DateTime(r.ReadInt64());
            FileName=r.ReadBoolean() ? (r.ReadString() == null ? null: null): r.ReadString();
        }

        public ISerializableListItem OutRead(System.IO.Stream stream)
        {
            // Ignores the current instance's data and returns a new object read from the stream,
            // so it can be called on a blank instance to decode each record in turn.
            return new PurchasePlanDocumentTable(stream);
        }

        public void Reader(System.Data.Common.DbDataReader reader)
        {
            // DBNull becomes 0 for ids, string.Empty for text and new DateTime() (tick 0) for
            // dates, so text loaded from the database is never null.
            PurchasePlanDocument_Id=Convert.IsDBNull(reader["PurchasePlanDocument_Id"]) ? 0: Convert.ToInt32(reader["PurchasePlanDocument_Id"]);
            PurchasePlanDocumentType_Id=Convert.IsDBNull(reader["PurchasePlanDocumentType_Id"]) ? 0: Convert.ToInt32(reader["PurchasePlanDocumentType_Id"]);
            PurchasePlanPos_Id=Convert.IsDBNull(reader["PurchasePlanPos_Id"]) ? 0: Convert.ToInt32(reader["PurchasePlanPos_Id"]);
            TS=!Convert.IsDBNull(reader["TS"]) ? Convert.ToDateTime(reader["TS"]): new System.DateTime();
            DocumentDesc=Convert.IsDBNull(reader["DocumentDesc"]) ? string.Empty: Convert.ToString(reader["DocumentDesc"]);
            DocumentName=Convert.IsDBNull(reader["DocumentName"]) ? string.Empty: Convert.ToString(reader["DocumentName"]);
            EditDate=!Convert.IsDBNull(reader["EditDate"]) ? Convert.ToDateTime(reader["EditDate"]): new System.DateTime();
            FileName=Convert.IsDBNull(reader["FileName"]) ? string.Empty: Convert.ToString(reader["FileName"]);
        }

        public bool Equals(PurchasePlanDocumentTable other)
        {
            if ( other == null ) return false;
            // Only the id is compared; all other columns are ignored.
            if (PurchasePlanDocument_Id == other.PurchasePlanDocument_Id) return true;
            return false;
        }

        public void ApplyChanges()
        {
            // Sets State to Unchanged whatever it was before; the row data is left as it is.
            State = UnitState.Unchanged;
        }
    }
}
