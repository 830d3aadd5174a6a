/*
 * Represents one preliminary-order document type row with a state, an id and two names, and loads
 * it either from a binary stream or from a database reader row. Stream data is written and read in
 * one fixed order. A database row fills only the id and the names and leaves State as it was.
 * Equality is decided by the id alone.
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
    public class PreliminaryOrderDocumentTypeTable : Velvotra.Serialization.ISerializable, IEquatable<PreliminaryOrderDocumentTypeTable>
    {
        public PreliminaryOrderDocumentTypeTable() { }
        public PreliminaryOrderDocumentTypeTable(Stream stream)
            : this()
        {
            this.Read(stream);
        }
    
        public PreliminaryOrderDocumentTypeTable(DbDataReader reader)
        {
            this.Reader(reader);
        }
    
        [DataMember(Name = "State")]
        public UnitState State
        {
            get;
            set;
        }
    
        /// <summary>
        /// Static, so the table name can be read without an instance.
        /// </summary>
        public static string TableName
        {
            get { return "PreliminaryOrderDocumentType"; }
        }
    
        [DataMember(Name = "PreliminaryOrderDocumentType_Id")]
        public Int32 PreliminaryOrderDocumentType_Id
        {
            get;
            set;
        }
    
        [DataMember(Name = "DisplayedName")]
        public string DisplayedName
        {
            get;
            set;
        }
        [DataMember(Name = "DocType_Name")]
        public string DocType_Name
        {
            get;
            set;
        }

    
        /// <summary>
        /// The fixed order is State, Id, DisplayedName, DocType_Name, and Read must follow it.
        /// There are no null flags, so a null name is written as empty.
        /// </summary>
        public virtual void Write(Stream stream) {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Convert.ToInt32(this.State));
            writer.Write(this.PreliminaryOrderDocumentType_Id);
            writer.Write(this.DisplayedName ?? string.Empty);
            writer.Write(this.DocType_Name ?? string.Empty);
        }

        /// <summary>
        /// Must stay in step with Write. Adding a field to one of the two methods without the other
        /// shifts every later read.
        /// </summary>
        public virtual void Read(Stream stream) {
            var reader = new System.IO.BinaryReader(stream);
            this.State = (UnitState)reader.ReadInt32();
            this.PreliminaryOrderDocumentType_Id = reader.ReadInt32();
            this.DisplayedName = reader.ReadString();
            this.DocType_Name = reader.ReadString();
        }

        /// <summary>
        /// Reads columns by name, so each named column must be present. A database NULL becomes 0
        /// for the id and an empty string for a name.
        /// </summary>
        public void Reader(DbDataReader reader)
        {
            this.PreliminaryOrderDocumentType_Id = Convert.IsDBNull(reader["PreliminaryOrderDocumentType_Id"]) ? default(Int32) : Convert.ToInt32(reader["PreliminaryOrderDocumentType_Id"]);
            this.DisplayedName = Convert.IsDBNull(reader["DisplayedName"]) ? string.Empty : Convert.ToString(reader["DisplayedName"]);
            this.DocType_Name = Convert.IsDBNull(reader["DocType_Name"]) ? string.Empty : Convert.ToString(reader["DocType_Name"]);
        }
    
        /// <summary>
        /// Compares only the id, so two rows with id 5 but different names are equal. A null
        /// argument gives false.
        /// </summary>
        public bool Equals(PreliminaryOrderDocumentTypeTable other)
        {
            if(other == null)
            return false;
        
            if (this.PreliminaryOrderDocumentType_Id == other.PreliminaryOrderDocumentType_Id)
            return true;
        
            return false;
        }
    }
}
