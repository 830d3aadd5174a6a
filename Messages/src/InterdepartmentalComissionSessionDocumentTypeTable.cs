/*
 * Holds one document-type lookup record, which can be filled from a database row by column name,
 * exchanged over a binary stream with Write and Read, or serialized by data contract. The stream
 * format is State as an integer, the identifier, the displayed name, then the internal name. Nulls
 * are written as empty strings, so a null name reads back as an empty one. Equality compares only
 * the type identifier.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

namespace Velvotra.Messages {
    [DataContract]
    public class InterdepartmentalComissionSessionDocumentTypeTable : Velvotra.Serialization.ISerializable, IEquatable<InterdepartmentalComissionSessionDocumentTypeTable> {
        public InterdepartmentalComissionSessionDocumentTypeTable() : base() {
        }
        
        /// <summary>
        /// The stream must be positioned at data written by Write, since Read consumes exactly
        /// those four fields in that order.
        /// </summary>
        public InterdepartmentalComissionSessionDocumentTypeTable(Stream stream) : this() {
            Read(stream);
        }
        
        /// <summary>
        /// State is not loaded from the row and keeps its default value.
        /// </summary>
        public InterdepartmentalComissionSessionDocumentTypeTable(DbDataReader reader) {
            Reader(reader);
        }
        
        /// <summary>
        /// Состояние объекта
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State {
            get;
            set;
        }
        
        /// <summary>
        /// Имя таблицы
        /// </summary>
        public static string TableName {
            get {
                return "InterdepartmentalComissionSessionDocumentType";
            }
        }
        
        /// <summary>
        /// Идентификатор типа документа протокола согласования закупки
        /// </summary>
        [DataMember(Name = "InterdepartmentalComissionSessionDocumentType_Id")]
        public int InterdepartmentalComissionSessionDocumentType_Id {
            get;
            set;
        }
        
        /// <summary>
        /// Наименование для вывода
        /// </summary>
        [DataMember(Name = "DisplayedName")]
        public string DisplayedName {
            get;
            set;
        }
        
        /// <summary>
        /// Внутреннее имя
        /// </summary>
        [DataMember(Name = "DocType_Name")]
        public string DocType_Name {
            get;
            set;
        }
        
        /// <summary>
        /// Запись объекта в поток
        /// </summary>
        public virtual void Write(Stream stream) {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(System.Convert.ToInt32((global::Velvotra.UnitState)(this.State)));
            writer.Write(this.InterdepartmentalComissionSessionDocumentType_Id);
            // Coalescing means no null ever reaches BinaryWriter, and there is no null flag. As a
            // result, Read cannot tell a null name from an empty one.
            writer.Write(this.DisplayedName ?? System.String.Empty);
            writer.Write(this.DocType_Name ?? System.String.Empty);
        }
        
        /// <summary>
        /// Чтение объекта из потока
        /// </summary>
        public virtual void Read(Stream stream) {
            BinaryReader reader = new BinaryReader(stream);
            this.State = (global::Velvotra.UnitState)(reader.ReadInt32());
            this.InterdepartmentalComissionSessionDocumentType_Id = reader.ReadInt32();
            this.DisplayedName = reader.ReadString();
            this.DocType_Name = reader.ReadString();
        }
        
        /// <summary>
        /// Чтение объекта из базы данных
        /// </summary>
        public void Reader(DbDataReader reader) {
            // A NULL identifier becomes 0 and NULL names become empty strings, matching what a
            // stream round trip yields.
            this.InterdepartmentalComissionSessionDocumentType_Id = (global::System.Convert.IsDBNull(reader["InterdepartmentalComissionSessionDocumentType_Id"]) ? 0 : global::System.Convert.ToInt32(reader["InterdepartmentalComissionSessionDocumentType_Id"]));
            this.DisplayedName = global::System.Convert.IsDBNull(reader["DisplayedName"]) ? System.String.Empty : global::System.Convert.ToString(reader["DisplayedName"]);
            this.DocType_Name = global::System.Convert.IsDBNull(reader["DocType_Name"]) ? System.String.Empty : global::System.Convert.ToString(reader["DocType_Name"]);
        }
        /// <summary>
        /// Определяет, равен ли текущий объект другому объекту того же типа
        /// </summary>
        public bool Equals(InterdepartmentalComissionSessionDocumentTypeTable other) {
            if ((other == null)) {
                return false;
            }
            // Only identifiers count: two types with identifier 5 are equal whatever their names.
            if ((this.InterdepartmentalComissionSessionDocumentType_Id == other.InterdepartmentalComissionSessionDocumentType_Id)) {
                return true;
            }
            return false;
        }
    }
}
