/*
 * Represents a tender-plan document type row with a state, an id, a display name and a type name.
 * It can be filled from a binary stream, or from a database reader row, which sets only the id and
 * the names. Two instances are equal when their ids match.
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
    public class TenderPlanDocumentTypeTable : Velvotra.Serialization.ISerializable, IEquatable<TenderPlanDocumentTypeTable>
    {
        public TenderPlanDocumentTypeTable() { }
        public TenderPlanDocumentTypeTable(Stream stream)
            : this()
        {
            this.Read(stream);
        }
    
        public TenderPlanDocumentTypeTable(DbDataReader reader)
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
        /// The table name differs from the class name, and the property is static so it can be read
        /// without an instance.
        /// </summary>
        public static string TableName
        {
            get { return "Plan_DocType"; }
        }
    
        [DataMember(Name = "Plan_DocType_Id")]
        public Int32 Plan_DocType_Id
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

        [DataMember(Name = "Plan_DocType_Name")]
        public string Plan_DocType_Name
        {
            get;
            set;
        }

    
        /// <summary>
        /// Layout is State, Id, DisplayedName, Plan_DocType_Name, with no null flags. A null string
        /// is written as empty.
        /// </summary>
        public virtual void Write(Stream stream) {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Convert.ToInt32(this.State));
            writer.Write(this.Plan_DocType_Id);
            writer.Write(this.DisplayedName ?? string.Empty);
            writer.Write(this.Plan_DocType_Name ?? string.Empty);

        }

        /// <summary>
        /// Must mirror Write exactly, because the stream holds the four fields back to back with
        /// nothing marking where one ends.
        /// </summary>
        public virtual void Read(Stream stream) {
            var reader = new System.IO.BinaryReader(stream);
            this.State = (UnitState)reader.ReadInt32();
            this.Plan_DocType_Id = reader.ReadInt32();
            this.DisplayedName = reader.ReadString();
            this.Plan_DocType_Name = reader.ReadString();

        }

        /// <summary>
        /// Looks up columns by name. A NULL id becomes 0 and a NULL name becomes an empty string.
        /// </summary>
        public void Reader(DbDataReader reader)
        {
            this.Plan_DocType_Id = Convert.IsDBNull(reader["Plan_DocType_Id"]) ? default(Int32) : Convert.ToInt32(reader["Plan_DocType_Id"]);
            this.DisplayedName = Convert.IsDBNull(reader["DisplayedName"]) ? string.Empty : Convert.ToString(reader["DisplayedName"]);
            this.Plan_DocType_Name = Convert.IsDBNull(reader["Plan_DocType_Name"]) ? string.Empty : Convert.ToString(reader["Plan_DocType_Name"]);

        }
    
        /// <summary>
        /// Compares Plan_DocType_Id only. For example, id 2 named "X" equals id 2 named "Y", and
        /// null gives false.
        /// </summary>
        public bool Equals(TenderPlanDocumentTypeTable other)
        {
            if(other == null)
            return false;
        
            if (this.Plan_DocType_Id == other.Plan_DocType_Id)
            return true;
        
            return false;
        }
    }
}
