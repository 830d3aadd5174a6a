/*
 * Maps one signature record of a session document between three forms: a database row (Reader), a
 * binary stream (Write and Read), and data-contract serialization through the auto-properties.
 * Read must consume fields in the same order, and with the same null flags, that Write produces,
 * including the placeholder values written for nulls; otherwise every later field in the stream is
 * misread. State travels in the stream but is not taken from the database row. Equality looks only
 * at the record identifier.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

namespace Velvotra.Messages {
    [DataContract]
    public class InterdepartmentalComissionSessionDocumentSignTable : Velvotra.Serialization.ISerializable, IEquatable<InterdepartmentalComissionSessionDocumentSignTable> {
        public InterdepartmentalComissionSessionDocumentSignTable() : base() {
        }
        
        /// <summary>
        /// Delegates to Read, so the stream must be positioned at data produced by Write.
        /// </summary>
        public InterdepartmentalComissionSessionDocumentSignTable(Stream stream) : this() {
            Read(stream);
        }
        
        /// <summary>
        /// Fills properties from named columns via Reader. State is left at its default value
        /// because no column supplies it.
        /// </summary>
        public InterdepartmentalComissionSessionDocumentSignTable(DbDataReader reader) {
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
                return "InterdepartmentalComissionSessionDocSign";
            }
        }
        
        /// <summary>
        /// Идентификатор записи о документе протокола согласования
        /// </summary>
        [DataMember(Name = "InterdepartmentalComissionSessionDocSign_Id")]
        public int InterdepartmentalComissionSessionDocSign_Id {
            get;
            set;
        }
        
        /// <summary>
        /// Подписан
        /// </summary>
        [DataMember(Name = "SignedBy")]
        public string SignedBy {
            get;
            set;
        }
        
        /// <summary>
        /// Дата подписания
        /// </summary>
        [DataMember(Name = "SignedDate")]
        public System.DateTime SignedDate {
            get;
            set;
        }
        
        /// <summary>
        /// Отменен
        /// </summary>
        [DataMember(Name = "UnsignedBy")]
        public string UnsignedBy {
            get;
            set;
        }
        
        /// <summary>
        /// Дата отмены подписания
        /// </summary>
        [DataMember(Name = "UnsignedDate")]
        public System.Nullable<DateTime> UnsignedDate {
            get;
            set;
        }
        
        /// <summary>
        /// Признак актуальности записи
        /// </summary>
        [DataMember(Name = "Actual")]
        public bool Actual {
            get;
            set;
        }
        
        /// <summary>
        /// Идентификатор сертификата электронной подписи
        /// </summary>
        [DataMember(Name = "Certificate_Id")]
        public string Certificate_Id {
            get;
            set;
        }
        
        /// <summary>
        /// Файл сертификата электронной подписи
        /// </summary>
        [DataMember(Name = "FileName")]
        public string FileName {
            get;
            set;
        }
        
        /// <summary>
        /// Идентификатор документа протокола согласования
        /// </summary>
        [DataMember(Name = "InterdepartmentalComissionSessionDoc_Id")]
        public int InterdepartmentalComissionSessionDoc_Id {
            get;
            set;
        }
        
        /// <summary>
        /// Запись объекта в поток
        /// </summary>
        public virtual void Write(Stream stream) {
            BinaryWriter writer = new BinaryWriter(stream);
            // State is written as a 32-bit integer; Read takes it back with ReadInt32 and casts it
            // to UnitState.
            writer.Write(System.Convert.ToInt32((global::Velvotra.UnitState)(this.State)));
            writer.Write(this.InterdepartmentalComissionSessionDocSign_Id);
            writer.Write(this.SignedBy);
            // Dates travel as tick counts, which keep full precision. The DateTime Kind is not
            // written, so Read yields dates with an unspecified Kind.
            writer.Write(this.SignedDate.Ticks);
            // A nullable string is written as a flag that is true for null, followed by either the
            // value or an empty placeholder. This way the reader always finds a string to consume.
            writer.Write((this.UnsignedBy == null));
            writer.Write((this.UnsignedBy ?? string.Empty));
            writer.Write((this.UnsignedDate == null));
            // The conditional mixes the int 0 with the long Ticks, so it is typed long and writes
            // eight bytes in both cases. A null date is stored as a true flag followed by 0 ticks.
            writer.Write((this.UnsignedDate == null ? 0 : this.UnsignedDate.Value.Ticks));
            writer.Write(this.Actual);
            writer.Write(this.Certificate_Id);
            writer.Write((this.FileName == null));
            writer.Write((this.FileName ?? string.Empty));
            writer.Write(this.InterdepartmentalComissionSessionDoc_Id);
        }
        
        /// <summary>
        /// Чтение объекта из потока
        /// </summary>
        public virtual void Read(Stream stream) {
            BinaryReader reader = new BinaryReader(stream);
            this.State = (global::Velvotra.UnitState)(reader.ReadInt32());
            this.InterdepartmentalComissionSessionDocSign_Id = reader.ReadInt32();
            this.SignedBy = reader.ReadString();
            this.SignedDate = new DateTime(reader.ReadInt64());
            // When the flag is true, the placeholder string is still read to keep the stream
            // aligned, and the result is null whatever it contains. When the flag is false, the
            // real value is read. Example: a null UnsignedBy arrives as true plus an empty string
            // and becomes null again.
            this.UnsignedBy = (reader.ReadBoolean() ? (reader.ReadString() == null ? null : null) : reader.ReadString());
            // The date follows the same pattern. A true flag consumes the eight placeholder bytes
            // and yields null; a false flag reads the ticks and rebuilds the date.
            this.UnsignedDate = (reader.ReadBoolean() ? (new DateTime(reader.ReadInt64()) == new DateTime() ? default(DateTime?) : default(DateTime?)) : new DateTime(reader.ReadInt64()));
            this.Actual = reader.ReadBoolean();
            this.Certificate_Id = reader.ReadString();
            this.FileName = (reader.ReadBoolean() ? (reader.ReadString() == null ? null : null) : reader.ReadString());
            this.InterdepartmentalComissionSessionDoc_Id = reader.ReadInt32();
        }
        
        /// <summary>
        /// Чтение объекта из базы данных
        /// </summary>
        public void Reader(DbDataReader reader) {
            // Columns are looked up by name, so their order in the query does not matter. A NULL
            // becomes 0, an empty string, or the default DateTime, depending on the property.
            this.InterdepartmentalComissionSessionDocSign_Id = (global::System.Convert.IsDBNull(reader["InterdepartmentalComissionSessionDocSign_Id"]) ? 0 : global::System.Convert.ToInt32(reader["InterdepartmentalComissionSessionDocSign_Id"]));
            this.SignedBy = global::System.Convert.IsDBNull(reader["SignedBy"]) ? System.String.Empty : global::System.Convert.ToString(reader["SignedBy"]);
            this.SignedDate = global::System.Convert.IsDBNull(reader["SignedDate"]) ? new DateTime() : global::System.Convert.ToDateTime(reader["SignedDate"]);
            // A NULL UnsignedBy becomes an empty string here rather than null. A record loaded
            // from the database therefore writes a false flag and reads back as an empty string.
            this.UnsignedBy = global::System.Convert.IsDBNull(reader["UnsignedBy"]) ? System.String.Empty : global::System.Convert.ToString(reader["UnsignedBy"]);
            this.UnsignedDate = global::System.Convert.IsDBNull(reader["UnsignedDate"]) ? new DateTime?() : global::System.Convert.ToDateTime(reader["UnsignedDate"]);
            // A NULL Actual counts as false.
            this.Actual = (global::System.Convert.IsDBNull(reader["Actual"]) == false) && global::System.Convert.ToBoolean(reader["Actual"]);
            this.Certificate_Id = global::System.Convert.IsDBNull(reader["Certificate_Id"]) ? System.String.Empty : global::System.Convert.ToString(reader["Certificate_Id"]);
            this.FileName = global::System.Convert.IsDBNull(reader["FileName"]) ? System.String.Empty : global::System.Convert.ToString(reader["FileName"]);
            this.InterdepartmentalComissionSessionDoc_Id = (global::System.Convert.IsDBNull(reader["InterdepartmentalComissionSessionDoc_Id"]) ? 0 : global::System.Convert.ToInt32(reader["InterdepartmentalComissionSessionDoc_Id"]));
        }
        /// <summary>
        /// Определяет, равен ли текущий объект другому объекту того же типа
        /// </summary>
        public bool Equals(InterdepartmentalComissionSessionDocumentSignTable other) {
            if ((other == null)) {
                return false;
            }
            // Only the identifiers are compared. Two objects with the same identifier are equal
            // even if their other fields differ, and two records that both still hold 0 also
            // compare equal.
            if ((this.InterdepartmentalComissionSessionDocSign_Id == other.InterdepartmentalComissionSessionDocSign_Id)) {
                return true;
            }
            return false;
        }
    }
}
