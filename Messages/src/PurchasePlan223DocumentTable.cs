/*
 * Holds one row of the PurchasePlan223Document table and moves it between a database reader, an
 * in-memory object and a compact binary stream. Write lays the fields out in a fixed order and
 * Read consumes them in that same order, so the two must change together. Nullable strings carry
 * an is-null flag in the binary form, while Reader turns database nulls into defaults. Equality is
 * judged on PurchasePlan223Document_Id alone.
 */
namespace Velvotra.Messages
{
    using System;
    using System.Data.SqlClient;
    using System.Runtime.Serialization;
    using Velvotra.Serialization;

    [DataContract]
    public class PurchasePlan223DocumentTable : Velvotra.Serialization.ISerializable, IEquatable<PurchasePlan223DocumentTable>
    {
        public PurchasePlan223DocumentTable()
        {
        }

        public PurchasePlan223DocumentTable(System.IO.Stream stream)
        : this()
        {
            // Fills every property from the stream, which must sit at a record written by Write.
            Read(stream);
        }

        public PurchasePlan223DocumentTable(System.Data.Common.DbDataReader reader)
        {
            // Loads the reader's current row; State is not among the columns and keeps its
            // default.
            Reader(reader);
        }

        [DataMember(Name="State")]
        public UnitState State { get; set; }

        public static string TableName
        {
            get
            {
                return "PurchasePlan223Document";
            }
        }

        [DataMember(Name="PurchasePlan223Document_Id")]
        public int PurchasePlan223Document_Id { get; set; }

        [DataMember(Name="PurchasePlan223DocumentType_Id")]
        public int PurchasePlan223DocumentType_Id { get; set; }

        [DataMember(Name="PurchasePlan223Row_Id")]
        public int PurchasePlan223Row_Id { get; set; }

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
            // Left undisposed on purpose, because disposing a BinaryWriter closes the underlying
            // stream too.
            var w = new System.IO.BinaryWriter(stream);
            w.Write(Convert.ToInt32(State));
            w.Write(PurchasePlan223Document_Id);
            w.Write(PurchasePlan223DocumentType_Id);
            w.Write(PurchasePlan223Row_Id);
            // TS and EditDate are stored as ticks, so Kind is lost on the way back.
            w.Write(TS.Ticks);
            // The flag precedes the text; a null DocumentDesc becomes true plus an empty string,
            // which Read turns back into null.
            w.Write(DocumentDesc == null);
            w.Write(DocumentDesc ?? string.Empty);
            // No flag for DocumentName, so null and "" both arrive as "".
            w.Write(DocumentName ?? string.Empty);
            w.Write(EditDate.Ticks);
            w.Write(FileName == null);
            w.Write(FileName ?? string.Empty);
        }

        public virtual void Read(System.IO.Stream stream)
        {
            var r = new System.IO.BinaryReader(stream);
            State=(UnitState)r.ReadInt32();
            PurchasePlan223Document_Id=r.ReadInt32();
            PurchasePlan223DocumentType_Id=r.ReadInt32();
            PurchasePlan223Row_Id=r.ReadInt32();
            TS=new System.DateTime(r.ReadInt64());
            // A true flag still forces a ReadString so the following fields line up, and the value
            // read is discarded in favour of null.
            DocumentDesc=r.ReadBoolean() ? (r.ReadString() == null ? null: null): r.ReadString();
            DocumentName=r.ReadString();
            EditDate=new System.DateTime(r.ReadInt64());
            FileName=r.ReadBoolean() ? (r.ReadString() == null ? null: null): r.ReadString();
        }

        public void Reader(System.Data.Common.DbDataReader reader)
        {
            // DBNull yields 0 for ids, string.Empty for text and new DateTime() for dates, so
            // strings from the database are never null.
            PurchasePlan223Document_Id=Convert.IsDBNull(reader["PurchasePlan223Document_Id"]) ? 0: Convert.ToInt32(reader["PurchasePlan223Document_Id"]);
            PurchasePlan223DocumentType_Id=Convert.IsDBNull(reader["PurchasePlan223DocumentType_Id"]) ? 0: Convert.ToInt32(reader["PurchasePlan223DocumentType_Id"]);
            PurchasePlan223Row_Id=Convert.IsDBNull(reader["PurchasePlan223Row_Id"]) ? 0: Convert.ToInt32(reader["PurchasePlan223Row_Id"]);
            TS=!Convert.IsDBNull(reader["TS"]) ? Convert.ToDateTime(reader["TS"]): new System.DateTime();
            DocumentDesc=Convert.IsDBNull(reader["DocumentDesc"]) ? string.Empty: Convert.ToString(reader["DocumentDesc"]);
            DocumentName=Convert.IsDBNull(reader["DocumentName"]) ? string.Empty: Convert.ToString(reader["DocumentName"]);
            EditDate=!Convert.IsDBNull(reader["EditDate"]) ? Convert.ToDateTime(reader["EditDate"]): new System.DateTime();
            FileName=Convert.IsDBNull(reader["FileName"]) ? string.Empty: Convert.ToString(reader["FileName"]);
        }

        public bool Equals(PurchasePlan223DocumentTable other)
        {
            if ( other == null ) return false;
            // Equality looks at the id only; every other property is ignored.
            if (PurchasePlan223Document_Id == other.PurchasePlan223Document_Id) return true;
            return false;
        }
    }
}
