/*
 * Carries one session document record, which can be loaded from a database row by column name,
 * moved across a binary stream with Write and Read, or serialized by data contract through its
 * auto-properties. Read consumes fields in exactly the order Write emits them. The description and
 * file name carry a null flag, while the document name is coalesced to empty and has none. State
 * is exchanged on the stream and reset by ApplyChanges, but is not loaded from the database.
 * Equality compares only the document identifier.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

namespace Velvotra.Messages {
    [DataContract]
    public class InterdepartmentalComissionSessionDocumentTable : Velvotra.Serialization.ISerializable, IEquatable<InterdepartmentalComissionSessionDocumentTable> {
        public InterdepartmentalComissionSessionDocumentTable() : base() {
        }
        
        /// <summary>
        /// Runs the empty constructor first, then Read. The stream must hold data written by Write.
        /// </summary>
        public InterdepartmentalComissionSessionDocumentTable(Stream stream) : this() {
            Read(stream);
        }
        
        /// <summary>
        /// State stays at its default value, since Reader does not set it.
        /// </summary>
        public InterdepartmentalComissionSessionDocumentTable(DbDataReader reader) {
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
        /// Получить имя таблицы
        /// </summary>
        public static string TableName {
            get {
                return "InterdepartmentalComissionSessionDocument";
            }
        }
        
        /// <summary>
        /// Идентификатор документа протокола согласования
        /// </summary>
        [DataMember(Name = "InterdepartmentalComissionSessionDocument_Id")]
        public int InterdepartmentalComissionSessionDocument_Id {
            get;
            set;
        }
        
        /// <summary>
        /// Тип документа протокола согласования
        /// </summary>
        [DataMember(Name = "InterdepartmentalComissionSessionDocumentType_Id")]
        public int InterdepartmentalComissionSessionDocumentType_Id {
            get;
            set;
        }
        
        /// <summary>
        /// Идентификатор записи журнала согласования закупки
        /// </summary>
        [DataMember(Name = "InterdepartmentalComissionSession_Id")]
        public int InterdepartmentalComissionSession_Id {
            get;
            set;
        }
        
        /// <summary>
        /// Время на сервере
        /// </summary>
        [DataMember(Name = "TS")]
        public System.DateTime TS {
            get;
            set;
        }
        
        /// <summary>
        /// Описание документа
        /// </summary>
        [DataMember(Name = "DocumentDesc")]
        public string DocumentDesc {
            get;
            set;
        }
        
        /// <summary>
        /// Имя документа
        /// </summary>
        [DataMember(Name = "DocumentName")]
        public string DocumentName {
            get;
            set;
        }
        
        /// <summary>
        /// Дата редактирования документа
        /// </summary>
        [DataMember(Name = "EditDate")]
        public System.DateTime EditDate {
            get;
            set;
        }
        
        /// <summary>
        /// Имя файла
        /// </summary>
        [DataMember(Name = "FileName")]
        public string FileName {
            get;
            set;
        }
        
        /// <summary>
        /// Запись объекта в поток
        /// </summary>
        public void Write(Stream stream) {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(System.Convert.ToInt32((global::Velvotra.UnitState)(this.State)));
            writer.Write(this.InterdepartmentalComissionSessionDocument_Id);
            writer.Write(this.InterdepartmentalComissionSessionDocumentType_Id);
            writer.Write(this.InterdepartmentalComissionSession_Id);
            // TS and EditDate are written as ticks, and Read rebuilds them with an unspecified
            // Kind.
            writer.Write(this.TS.Ticks);
            // A true flag marks a null description. An empty placeholder follows so the reader can
            // consume a string in either case.
            writer.Write((this.DocumentDesc == null));
            writer.Write((this.DocumentDesc ?? string.Empty));
            // There is no flag here: a null name is sent as an empty string and reads back as
            // empty, not null.
            writer.Write(this.DocumentName ?? string.Empty);
            writer.Write(this.EditDate.Ticks);
            writer.Write((this.FileName == null));
            writer.Write((this.FileName ?? string.Empty));
        }
        
        /// <summary>
        /// Чтение объекта из потока
        /// </summary>
        public void Read(Stream stream) {
            BinaryReader reader = new BinaryReader(stream);
            this.State = (global::Velvotra.UnitState)(reader.ReadInt32());
            this.InterdepartmentalComissionSessionDocument_Id = reader.ReadInt32();
            this.InterdepartmentalComissionSessionDocumentType_Id = reader.ReadInt32();
            this.InterdepartmentalComissionSession_Id = reader.ReadInt32();
            this.TS = new DateTime(reader.ReadInt64());
            // A true flag yields null after discarding the placeholder string, which keeps the
            // position correct for DocumentName; a false flag reads the real text. Example:
            // description "abc" is written as false then "abc", and comes back unchanged.
            this.DocumentDesc = (reader.ReadBoolean() ? (reader.ReadString() == null ? null : null) : reader.ReadString());
            this.DocumentName = reader.ReadString();
            this.EditDate = new DateTime(reader.ReadInt64());
            // FileName uses the same flag-and-placeholder pattern and is the last field. The
            // stream is left positioned just after it.
            this.FileName = (reader.ReadBoolean() ? (reader.ReadString() == null ? null : null) : reader.ReadString());
        }
        
        /// <summary>
        /// Чтение объекта из базы данных
        /// </summary>
        public void Reader(DbDataReader reader) {
            // Every column is looked up by name. A NULL maps to 0, an empty string or the default
            // DateTime, so a NULL description from the database becomes empty rather than null.
            this.InterdepartmentalComissionSessionDocument_Id = (global::System.Convert.IsDBNull(reader["InterdepartmentalComissionSessionDocument_Id"]) ? 0 : global::System.Convert.ToInt32(reader["InterdepartmentalComissionSessionDocument_Id"]));
            this.InterdepartmentalComissionSessionDocumentType_Id = (global::System.Convert.IsDBNull(reader["InterdepartmentalComissionSessionDocumentType_Id"]) ? 0 : global::System.Convert.ToInt32(reader["InterdepartmentalComissionSessionDocumentType_Id"]));
            this.InterdepartmentalComissionSession_Id = (global::System.Convert.IsDBNull(reader["InterdepartmentalComissionSession_Id"]) ? 0 : global::System.Convert.ToInt32(reader["InterdepartmentalComissionSession_Id"]));
            this.TS = global::System.Convert.IsDBNull(reader["TS"]) ? new DateTime() : global::System.Convert.ToDateTime(reader["TS"]);
            this.DocumentDesc = global::System.Convert.IsDBNull(reader["DocumentDesc"]) ? System.String.Empty : global::System.Convert.ToString(reader["DocumentDesc"]);
            this.DocumentName = global::System.Convert.IsDBNull(reader["DocumentName"]) ? System.String.Empty : global::System.Convert.ToString(reader["DocumentName"]);
            this.EditDate = global::System.Convert.IsDBNull(reader["EditDate"]) ? new DateTime() : global::System.Convert.ToDateTime(reader["EditDate"]);
            this.FileName = global::System.Convert.IsDBNull(reader["FileName"]) ? System.String.Empty : global::System.Convert.ToString(reader["FileName"]);
        }
        
        /// <summary>
        /// Определяет, равен ли текущий объект другому объекту того же типа
        /// </summary>
        public bool Equals(InterdepartmentalComissionSessionDocumentTable other) {
            if ((other == null)) {
                return false;
            }
            // Records with equal identifiers are equal even when their other fields differ.
            if ((this.InterdepartmentalComissionSessionDocument_Id == other.InterdepartmentalComissionSessionDocument_Id)) {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Сбрасывает состояние объекта в состояние по-умолчанию (Unchanged)
        /// </summary>
        public void ApplyChanges() {
            // State is the only field changed, and the new value goes out with the next Write.
            this.State = global::Velvotra.UnitState.Unchanged;
        }
    }
}
