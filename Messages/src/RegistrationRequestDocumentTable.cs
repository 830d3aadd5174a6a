/*
 * Carries one registration-request document row with ids, two timestamps, names and a file name.
 * It moves that row between a binary stream, a database reader row and memory. Write and Read
 * share one field order, in which DocumentDesc and FileName are each preceded by a null flag.
 * Because of that flag, null survives a stream round trip for those two fields but not for
 * DocumentName. ApplyChanges sets State back to Unchanged, and Equals compares only the document
 * id.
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
    public class RegistrationRequestDocumentTable : Velvotra.Serialization.ISerializable, IEquatable<RegistrationRequestDocumentTable>
    {
        public RegistrationRequestDocumentTable() { }
        public RegistrationRequestDocumentTable(Stream stream)
            : this()
        {
            this.Read(stream);
        }
    
        public RegistrationRequestDocumentTable(DbDataReader reader)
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
            get { return "RegistrationRequestDocument"; }
        }
    
        [DataMember(Name = "RegistrationRequestDocument_Id")]
        public Int32 RegistrationRequestDocument_Id
        {
            get;
            set;
        }
    
        [DataMember(Name = "RegistrationRequestDocumentType_Id")]
        public Int32 RegistrationRequestDocumentType_Id
        {
            get;
            set;
        }
    
        [DataMember(Name = "RegistrationRequest_Id")]
        public Int32 RegistrationRequest_Id
        {
            get;
            set;
        }
    
        [DataMember(Name = "TS")]
        public DateTime TS
        {
            get;
            set;
        }
    
        [DataMember(Name = "DocumentDesc")]
        public string DocumentDesc
        {
            get;
            set;
        }

        [DataMember(Name = "DocumentName")]
        public string DocumentName
        {
            get;
            set;
        }
        [DataMember(Name = "EditDate")]
        public DateTime EditDate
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

    
        public void Write(Stream stream) {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Convert.ToInt32(this.State));
            writer.Write(this.RegistrationRequestDocument_Id);
            writer.Write(this.RegistrationRequestDocumentType_Id);
            writer.Write(this.RegistrationRequest_Id);
            // Dates go out as tick counts and Read rebuilds them with new DateTime(ticks), so
            // DateTimeKind is not kept. A UTC value comes back with the same ticks but with Kind
            // Unspecified.
            writer.Write(this.TS.Ticks);
            // A true flag marks a null DocumentDesc. An empty placeholder string follows either
            // way, so the layout keeps the same shape.
            writer.Write(this.DocumentDesc == null);
            writer.Write(this.DocumentDesc ?? string.Empty);
            // There is no flag here, so a null DocumentName is written as empty and read back as
            // empty.
            writer.Write(this.DocumentName ?? string.Empty);
            writer.Write(this.EditDate.Ticks);
            writer.Write(this.FileName == null);
            writer.Write(this.FileName ?? string.Empty);

        }

        /// <summary>
        /// Must consume each flag, placeholder and value in exactly the order Write produces them.
        /// </summary>
        public void Read(Stream stream) {
            var reader = new System.IO.BinaryReader(stream);
            this.State = (UnitState)reader.ReadInt32();
            this.RegistrationRequestDocument_Id = reader.ReadInt32();
            this.RegistrationRequestDocumentType_Id = reader.ReadInt32();
            this.RegistrationRequest_Id = reader.ReadInt32();
            this.TS = new DateTime(reader.ReadInt64());
            // When the flag is true, the placeholder string is still read to keep the stream
            // aligned, and null is stored. When the flag is false, the real string is read. For
            // example, a null value is written as true followed by "" and reads back as null.
            this.DocumentDesc = reader.ReadBoolean() ? reader.ReadString() == null? null : null : reader.ReadString();
            this.DocumentName = reader.ReadString();
            this.EditDate = new DateTime(reader.ReadInt64());
            // Same flag-and-placeholder handling as DocumentDesc.
            this.FileName = reader.ReadBoolean() ? reader.ReadString() == null? null : null : reader.ReadString();

        }

        /// <summary>
        /// Columns are read by name. A NULL id becomes 0, a NULL date becomes default(DateTime),
        /// and a NULL string becomes empty. So a NULL DocumentDesc loaded here is later written
        /// with a false flag and reads back as an empty string.
        /// </summary>
        public void Reader(DbDataReader reader)
        {
            this.RegistrationRequestDocument_Id = Convert.IsDBNull(reader["RegistrationRequestDocument_Id"]) ? default(Int32) : Convert.ToInt32(reader["RegistrationRequestDocument_Id"]);
            this.RegistrationRequestDocumentType_Id = Convert.IsDBNull(reader["RegistrationRequestDocumentType_Id"]) ? default(Int32) : Convert.ToInt32(reader["RegistrationRequestDocumentType_Id"]);
            this.RegistrationRequest_Id = Convert.IsDBNull(reader["RegistrationRequest_Id"]) ? default(Int32) : Convert.ToInt32(reader["RegistrationRequest_Id"]);
            this.TS = Convert.IsDBNull(reader["TS"]) ? default(DateTime) : Convert.ToDateTime(reader["TS"]);
            this.DocumentDesc = Convert.IsDBNull(reader["DocumentDesc"]) ? string.Empty : Convert.ToString(reader["DocumentDesc"]);
            this.DocumentName = Convert.IsDBNull(reader["DocumentName"]) ? string.Empty : Convert.ToString(reader["DocumentName"]);
            this.EditDate = Convert.IsDBNull(reader["EditDate"]) ? default(DateTime) : Convert.ToDateTime(reader["EditDate"]);
            this.FileName = Convert.IsDBNull(reader["FileName"]) ? string.Empty : Convert.ToString(reader["FileName"]);

        }
    
        /// <summary>
        /// Equality rests on RegistrationRequestDocument_Id alone, and a null argument gives false.
        /// </summary>
        public bool Equals(RegistrationRequestDocumentTable other)
        {
            if(other == null)
            return false;
        
            if (this.RegistrationRequestDocument_Id == other.RegistrationRequestDocument_Id)
            return true;
        
            return false;
        }

        /// <summary>
        /// Only State changes here, and the data fields are left as they are.
        /// </summary>
        public void ApplyChanges()
        {
            this.State = UnitState.Unchanged;
        }
    }
}
