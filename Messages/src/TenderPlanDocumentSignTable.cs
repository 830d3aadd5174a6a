/*
 * Holds one signature record of a tender-plan document: who signed and when, who removed the
 * signature and when, whether it is current, the certificate id, the file name and the document
 * id. The record is written to and read from a binary stream in one fixed order, and can also be
 * loaded from a database reader row. In the stream, UnsignedBy, UnsignedDate and FileName carry a
 * null flag, while SignedBy and Certificate_Id do not. Equality compares only the signature id.
 */
using System;
using System.Runtime.Serialization;
using System.IO;
using System.Data.Common;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    [DataContract]
    public class TenderPlanDocumentSignTable : Velvotra.Serialization.ISerializable, IEquatable<TenderPlanDocumentSignTable>
    {
        public TenderPlanDocumentSignTable() { }
        public TenderPlanDocumentSignTable(Stream stream)
            : this()
        {
            this.Read(stream);
        }
    
        public TenderPlanDocumentSignTable(DbDataReader reader)
        {
            this.Reader(reader);
        }
    
        [DataMember(Name = "State")]
        public UnitState State
        {
            get;
            set;
        }
    
        public static string TableName
        {
            get { return "TenderPlanDocumentSign"; }
        }
    
        [DataMember(Name = "TenderPlanDocumentSign_Id")]
        public Int32 TenderPlanDocumentSign_Id
        {
            get;
            set;
        }
    
        [DataMember(Name = "SignedBy")]
        public string SignedBy
        {
            get;
            set;
        }
    
        [DataMember(Name = "SignedDate")]
        public DateTime SignedDate
        {
            get;
            set;
        }
    
        [DataMember(Name = "UnsignedBy")]
        public string UnsignedBy
        {
            get;
            set;
        }
    
        [DataMember(Name = "UnsignedDate")]
        public DateTime? UnsignedDate
        {
            get;
            set;
        }
    
        [DataMember(Name = "Actual")]
        public Boolean Actual
        {
            get;
            set;
        }
    
        [DataMember(Name = "Certificate_Id")]
        public string Certificate_Id
        {
            get;
            set;
        }

        [DataMember(Name = "FileName")]
        public string FileName
        {
            get;
            set;
        }
        [DataMember(Name = "TenderPlanDocument_Id")]
        public Int32 TenderPlanDocument_Id
        {
            get;
            set;
        }

    
        public virtual void Write(Stream stream) {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Convert.ToInt32(this.State));
            writer.Write(this.TenderPlanDocumentSign_Id);
            writer.Write(this.SignedBy);
            // SignedDate is stored as ticks and comes back with Kind Unspecified.
            writer.Write(this.SignedDate.Ticks);
            // Null flag for UnsignedBy. An empty placeholder string follows when the value is
            // null.
            writer.Write(this.UnsignedBy == null);
            writer.Write(this.UnsignedBy ?? string.Empty);
            writer.Write(!this.UnsignedDate.HasValue);
            // A placeholder of 0 ticks is written when there is no date, so this field always
            // takes 8 bytes and Read can step over it. For example, a null UnsignedDate writes
            // true and then 0.
            writer.Write(!this.UnsignedDate.HasValue ? 0 : this.UnsignedDate.Value.Ticks);
            writer.Write(this.Actual);
            writer.Write(this.Certificate_Id);
            writer.Write(this.FileName == null);
            writer.Write(this.FileName ?? string.Empty);
            writer.Write(this.TenderPlanDocument_Id);

        }

        /// <summary>
        /// Must match Write field by field, including each flag and each placeholder.
        /// </summary>
        public virtual void Read(Stream stream) {
            var reader = new System.IO.BinaryReader(stream);
            this.State = (UnitState)reader.ReadInt32();
            this.TenderPlanDocumentSign_Id = reader.ReadInt32();
            this.SignedBy = reader.ReadString();
            this.SignedDate = new DateTime(reader.ReadInt64());
            // A true flag reads and discards the placeholder string and stores null. A false flag
            // reads the real name.
            this.UnsignedBy = reader.ReadBoolean() ? reader.ReadString() == null? null : null : reader.ReadString();
            // A true flag reads and discards the 8-byte placeholder and stores null. A false flag
            // turns the ticks into a date.
            this.UnsignedDate = reader.ReadBoolean() ? new DateTime(reader.ReadInt64()) == default(DateTime) ? (DateTime?)null : null : new DateTime(reader.ReadInt64());
            this.Actual = reader.ReadBoolean();
            this.Certificate_Id = reader.ReadString();
            this.FileName = reader.ReadBoolean() ? reader.ReadString() == null? null : null : reader.ReadString();
            this.TenderPlanDocument_Id = reader.ReadInt32();

        }

        /// <summary>
        /// Each column is read by name. A NULL UnsignedDate stays null, but a NULL UnsignedBy or
        /// FileName becomes an empty string, so after a stream round trip it comes back as empty
        /// rather than null.
        /// </summary>
        public void Reader(DbDataReader reader)
        {
            this.TenderPlanDocumentSign_Id = Convert.IsDBNull(reader["TenderPlanDocumentSign_Id"]) ? default(Int32) : Convert.ToInt32(reader["TenderPlanDocumentSign_Id"]);
            this.SignedBy = Convert.IsDBNull(reader["SignedBy"]) ? string.Empty : Convert.ToString(reader["SignedBy"]);
            this.SignedDate = Convert.IsDBNull(reader["SignedDate"]) ? default(DateTime) : Convert.ToDateTime(reader["SignedDate"]);
            this.UnsignedBy = Convert.IsDBNull(reader["UnsignedBy"]) ? string.Empty : Convert.ToString(reader["UnsignedBy"]);
            this.UnsignedDate = Convert.IsDBNull(reader["UnsignedDate"]) ? default(DateTime?) : Convert.ToDateTime(reader["UnsignedDate"]);
            this.Actual = Convert.IsDBNull(reader["Actual"]) ? default(Boolean) : Convert.ToBoolean(reader["Actual"]);
            this.Certificate_Id = Convert.IsDBNull(reader["Certificate_Id"]) ? string.Empty : Convert.ToString(reader["Certificate_Id"]);
            this.FileName = Convert.IsDBNull(reader["FileName"]) ? string.Empty : Convert.ToString(reader["FileName"]);
            this.TenderPlanDocument_Id = Convert.IsDBNull(reader["TenderPlanDocument_Id"]) ? default(Int32) : Convert.ToInt32(reader["TenderPlanDocument_Id"]);

        }
    
        /// <summary>
        /// Equal when TenderPlanDocumentSign_Id matches, whatever the other fields hold. A null
        /// argument gives false.
        /// </summary>
        public bool Equals(TenderPlanDocumentSignTable other)
        {
            if(other == null)
            return false;
        
            if (this.TenderPlanDocumentSign_Id == other.TenderPlanDocumentSign_Id)
            return true;
        
            return false;
        }
    }
}
