/*
 * Maps one document-type row (an id, a displayed name and a type name, plus a UnitState) to an
 * object filled from a DbDataReader or a binary stream and written back. Write and Read walk
 * State, the id and the two strings in the same order, and equality compares only the id.
 */
namespace Velvotra.Messages
{
    using System;
    using System.Data.Common;
    using System.IO;
    using System.Runtime.Serialization;
    using Velvotra.Serialization;

    /// <summary>
    /// Данные для сериализации на основе файла схемы БД:
    /// Вместо PurchasePlanDocumentTypeState enum - UnitState enum
    /// </summary>
    [DataContract]
    public class PurchasePlanDocumentTypeTable : Velvotra.Serialization.ISerializable, IEquatable<PurchasePlanDocumentTypeTable>
    {
        #region constructors
        public PurchasePlanDocumentTypeTable()
        {
        }

        public PurchasePlanDocumentTypeTable(Stream stream) 
            : this()
        {
            this.Read(stream);
        }

        public PurchasePlanDocumentTypeTable(DbDataReader reader) 
        {
            this.Reader(reader);
        }

        #endregion

        #region properties

        [DataMember(Name = "State")]
        public UnitState State { get; set; }

        [DataMember(Name = "PurchasePlanDocumentType_Id")]
        public int PurchasePlanDocumentType_Id { get; set; }

        [DataMember(Name = "DisplayedName")]
        public string DisplayedName { get; set; }

        [DataMember(Name = "DocType_Name")]
        public string DocType_Name { get; set; }

        #endregion
        public static string TableName
        {
            get { return "PurchasePlanDocumentType"; }
        }

        #region Velvotra Serialization
        public virtual void Write(Stream stream)
        {
            BinaryWriter bw = new BinaryWriter(stream);
            // No null markers are written, so DisplayedName and DocType_Name must be non-null;
            // BinaryWriter.Write(string) throws on null.
            bw.Write(Convert.ToInt32(this.State));
            bw.Write(this.PurchasePlanDocumentType_Id);
            bw.Write(this.DisplayedName);
            bw.Write(this.DocType_Name);
        }

        public virtual void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // Field order must match Write exactly. State is restored from its int form with a
            // cast, which accepts values outside the enum without error.
            this.State = (UnitState)reader.ReadInt32();
            this.PurchasePlanDocumentType_Id = reader.ReadInt32();
            this.DisplayedName = reader.ReadString();
            this.DocType_Name = reader.ReadString();
        }
        #endregion

        #region SqlDataHelper
        public void Reader(DbDataReader reader)
        {
            // DBNull becomes 0 for the id and string.Empty for the names. A row read here
            // therefore never holds a null string and can always be passed to Write afterwards.
            this.PurchasePlanDocumentType_Id = Convert.IsDBNull(reader["PurchasePlanDocumentType_Id"]) ? 0 : Convert.ToInt32(reader["PurchasePlanDocumentType_Id"]);
            this.DisplayedName = Convert.IsDBNull(reader["DisplayedName"]) ? string.Empty : Convert.ToString(reader["DisplayedName"]);
            this.DocType_Name = Convert.IsDBNull(reader["DocType_Name"]) ? string.Empty : Convert.ToString(reader["DocType_Name"]);
        }
        #endregion

        public bool Equals(PurchasePlanDocumentTypeTable other)
        {
            if (other == null)
            {
                return false;
            }

            // Equality looks only at PurchasePlanDocumentType_Id, so two objects with the same id
            // and different names are equal.
            return this.PurchasePlanDocumentType_Id == other.PurchasePlanDocumentType_Id;
        }
    }
}
