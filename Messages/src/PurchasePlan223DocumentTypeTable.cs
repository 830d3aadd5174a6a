/*
 * Holds one row of the PurchasePlan223DocumentType table, an id with two names, and moves it
 * between a database reader and a binary stream. Read must consume the fields in the order Write
 * emits them. Equality is decided by PurchasePlan223DocumentType_Id alone.
 */
namespace Velvotra.Messages
{
    using System;
    using System.Data.SqlClient;
    using System.Runtime.Serialization;
    using Velvotra.Serialization;

    [DataContract]
    public class PurchasePlan223DocumentTypeTable : Velvotra.Serialization.ISerializable, IEquatable<PurchasePlan223DocumentTypeTable>
    {
        public PurchasePlan223DocumentTypeTable()
        {
        }

        public PurchasePlan223DocumentTypeTable(System.IO.Stream stream)
        : this()
        {
            // Chains to the parameterless constructor and then reads a single record written by
            // Write.
            Read(stream);
        }

        public PurchasePlan223DocumentTypeTable(System.Data.Common.DbDataReader reader)
        {
            Reader(reader);
        }

        [DataMember(Name="State")]
        public UnitState State { get; set; }

        public static string TableName
        {
            get
            {
                return "PurchasePlan223DocumentType";
            }
        }

        [DataMember(Name="PurchasePlan223DocumentType_Id")]
        public int PurchasePlan223DocumentType_Id { get; set; }

        [DataMember(Name="DisplayedName")]
        public string DisplayedName { get; set; }

        [DataMember(Name="DocType_Name")]
        public string DocType_Name { get; set; }

        public virtual void Write(System.IO.Stream stream)
        {
            // Left undisposed, so the caller's stream stays open.
            var w = new System.IO.BinaryWriter(stream);
            w.Write(Convert.ToInt32(State));
            w.Write(PurchasePlan223DocumentType_Id);
            // Neither name has a null flag, and BinaryWriter.Write(string) throws on null, so both
            // must be non-null; Reader guarantees this by turning DBNull into string.Empty.
            w.Write(DisplayedName);
            w.Write(DocType_Name);
        }

        public virtual void Read(System.IO.Stream stream)
        {
            var r = new System.IO.BinaryReader(stream);
            // The layout is State, id, DisplayedName, DocType_Name; reading in any other order
            // would misalign the stream.
            State=(UnitState)r.ReadInt32();
            PurchasePlan223DocumentType_Id=r.ReadInt32();
            DisplayedName=r.ReadString();
            DocType_Name=r.ReadString();
        }

        public void Reader(System.Data.Common.DbDataReader reader)
        {
            // Database nulls become 0 or string.Empty, and State is left at its default.
            PurchasePlan223DocumentType_Id=Convert.IsDBNull(reader["PurchasePlan223DocumentType_Id"]) ? 0: Convert.ToInt32(reader["PurchasePlan223DocumentType_Id"]);
            DisplayedName=Convert.IsDBNull(reader["DisplayedName"]) ? string.Empty: Convert.ToString(reader["DisplayedName"]);
            DocType_Name=Convert.IsDBNull(reader["DocType_Name"]) ? string.Empty: Convert.ToString(reader["DocType_Name"]);
        }

        public bool Equals(PurchasePlan223DocumentTypeTable other)
        {
            if ( other == null ) return false;
            // Only the id is compared, so two types with the same id but different names are
            // equal.
            if (PurchasePlan223DocumentType_Id == other.PurchasePlan223DocumentType_Id) return true;
            return false;
        }
    }
}
