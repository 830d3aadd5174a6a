/*
 * Represents a registration-request document type with a state, an id, a display name and a type
 * name, loaded from a binary stream or from a database reader row. A database row sets only the id
 * and the names. Equality compares only the id, so two instances with different names still count
 * as equal when their ids match.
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
    public class RegistrationRequestDocumentTypeTable : Velvotra.Serialization.ISerializable, IEquatable<RegistrationRequestDocumentTypeTable>
    {
        public RegistrationRequestDocumentTypeTable() { }
        public RegistrationRequestDocumentTypeTable(Stream stream)
            : this()
        {
            this.Read(stream);
        }
    
        public RegistrationRequestDocumentTypeTable(DbDataReader reader)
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
            get { return "RegistrationRequestDocumentType"; }
        }
    
        [DataMember(Name = "RegistrationRequestDocumentType_Id")]
        public Int32 RegistrationRequestDocumentType_Id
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
        /// The layout is State, Id, DisplayedName, DocType_Name, with no null flags, so a null
        /// string is written as empty. Read must consume the fields in the same order.
        /// </summary>
        public virtual void Write(Stream stream) {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Convert.ToInt32(this.State));
            writer.Write(this.RegistrationRequestDocumentType_Id);
            writer.Write(this.DisplayedName ?? string.Empty);
            writer.Write(this.DocType_Name ?? string.Empty);
        }

        /// <summary>
        /// Must stay in step with Write field by field, because no markers in the stream separate
        /// the fields.
        /// </summary>
        public virtual void Read(Stream stream) {
            var reader = new System.IO.BinaryReader(stream);
            this.State = (UnitState)reader.ReadInt32();
            this.RegistrationRequestDocumentType_Id = reader.ReadInt32();
            this.DisplayedName = reader.ReadString();
            this.DocType_Name = reader.ReadString();
        }

        /// <summary>
        /// Looks up each column by name. A NULL id becomes 0, a NULL name becomes an empty string,
        /// and State is not read from the row.
        /// </summary>
        public void Reader(DbDataReader reader)
        {
            this.RegistrationRequestDocumentType_Id = Convert.IsDBNull(reader["RegistrationRequestDocumentType_Id"]) ? default(Int32) : Convert.ToInt32(reader["RegistrationRequestDocumentType_Id"]);
            this.DisplayedName = Convert.IsDBNull(reader["DisplayedName"]) ? string.Empty : Convert.ToString(reader["DisplayedName"]);
            this.DocType_Name = Convert.IsDBNull(reader["DocType_Name"]) ? string.Empty : Convert.ToString(reader["DocType_Name"]);
        }
    
        /// <summary>
        /// Returns true only when the ids match. For example, id 4 against id 4 is true whatever
        /// the names, and null gives false.
        /// </summary>
        public bool Equals(RegistrationRequestDocumentTypeTable other)
        {
            if(other == null)
            return false;
        
            if (this.RegistrationRequestDocumentType_Id == other.RegistrationRequestDocumentType_Id)
            return true;
        
            return false;
        }
    }
}
