/*
 * Holds one check-list document record and moves it between a database row (Reader), a binary
 * stream (Write and Read) and data-contract serialization (the attributes). Write and Read must
 * keep the same field order. DocumentDesc and FileName are each preceded by a null flag, so a null
 * survives the round trip. DocumentName and CheckListDoc_Status have no flag, so a null comes back
 * as an empty string. Reader does not set State, so an object loaded from a row keeps State's
 * default value. Equals compares CheckListDoc_Id only.
 */
namespace Velvotra.Messages
{
    using System;
    using System.Data.Common;
    using System.IO;
    using System.Runtime.Serialization;
    using Velvotra.Serialization;

    /// <summary>Сообщения по списку документов.
    /// </summary>
    [DataContract]
    public class CheckListDocumentTable : Velvotra.Serialization.ISerializable, System.IEquatable<CheckListDocumentTable>
    {
        #region Конструктор
        /// <summary>
        /// Конструктор
        /// </summary>
        public CheckListDocumentTable() { }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="stream">Входной поток.</param>
        public CheckListDocumentTable(Stream stream) : this()
        { 
            // Read consumes bytes from the stream's current position, so the stream must sit at
            // the start of a record produced by Write.
            Read(stream);
        }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="reader">Поток чтения данных из базы данных.</param>
        public CheckListDocumentTable(DbDataReader reader)
        {
            // The reader must already be positioned on a row, and that row must contain every
            // column named in Reader.
            this.Reader(reader);
        }
        #endregion //Конструктор

        /// <summary>
        /// Состояние объекта базы данных.
        /// </summary>
        [DataMember(Name = "State")]
        public Velvotra.UnitState State { get; set; }


        #region Описание данных

        /// <summary>Имя таблицы
        /// </summary>
        public static string TableName { get { return "CheckListDoc"; } }

        /// <summary>Идентификатор документа.
        /// </summary>
		[DataMember(Name = "CheckListDoc_Id")]
        public int CheckListDoc_Id { get; set; }

        /// <summary>Идентификатор типа документа.
        /// </summary>
		[DataMember(Name = "DocType_Id")]
        public int DocType_Id { get; set; }

        /// <summary>Идентификатор чек-листа документа.
        /// </summary>
		[DataMember(Name = "CheckList_RootId")]
        public int CheckList_RootId { get; set; }

        /// <summary>Метка времени.
        /// </summary>
		[DataMember(Name = "TS")]
        public DateTime TS { get; set; }

        /// <summary>Описание документа.
        /// </summary>
		[DataMember(Name = "DocumentDesc")]
        public string DocumentDesc { get; set; }

        /// <summary>Имя документа.
        /// </summary>
		[DataMember(Name = "DocumentName")]
        public string DocumentName { get; set; }

        /// <summary>Дата редактирования.
        /// </summary>
		[DataMember(Name = "EditDate")]
        public DateTime EditDate { get; set; }

        /// <summary>Имя файла.
        /// </summary>
		[DataMember(Name = "FileName")]
        public string FileName { get; set; }

        /// <summary>Статус документа.
        /// </summary>
		[DataMember(Name = "CheckListDoc_Status")]
        public string CheckListDoc_Status { get; set; }

        /// <summary>Признак актуальности элемента документа.
        /// </summary>
		[DataMember(Name = "Actual")]
        public bool Actual { get; set; }
        #endregion //Описание данных

        #region Запись и чтение данных в/из потока
        /// <summary>Запись данных в поток.
        /// </summary>
        /// <param name="stream">Поток на выходе.</param>
        public virtual void Write(Stream stream)
        {
            // The writer is not disposed, because disposing it would close the caller's stream and
            // stop further records being written to it.
            var writer = new BinaryWriter(stream);
            // State goes out as a 32-bit integer, and Read casts that integer back.
            writer.Write(Convert.ToInt32(this.State));
            writer.Write(this.CheckListDoc_Id);
            writer.Write(this.DocType_Id);
            writer.Write(this.CheckList_RootId);
            // Only Ticks are stored, so DateTimeKind is lost and Read returns Unspecified.
            writer.Write(this.TS.Ticks);
            // The flag comes first, and an empty placeholder string is still written, so the
            // layout is the same whether the value is null or not. For example, a null
            // DocumentDesc writes true followed by an empty string.
            writer.Write(this.DocumentDesc == null);
            writer.Write(this.DocumentDesc ?? string.Empty);
            // DocumentName has no null flag, so a null is read back as an empty string.
            writer.Write(this.DocumentName ?? string.Empty);
            writer.Write(this.EditDate.Ticks);
            writer.Write(this.FileName == null);
            writer.Write(this.FileName ?? string.Empty);
            writer.Write(this.CheckListDoc_Status ?? string.Empty);
            writer.Write(this.Actual); 
        }

        /// <summary>Чтение данных из потока.
        /// </summary>
        /// <param name="stream">Входной поток.</param>
        public virtual void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            this.State = (Velvotra.UnitState)reader.ReadInt32();
            this.CheckListDoc_Id = reader.ReadInt32();
            this.DocType_Id = reader.ReadInt32();
            this.CheckList_RootId = reader.ReadInt32();
            this.TS = new DateTime(reader.ReadInt64());
            // The placeholder string is read even when the flag is true. Skipping it would
            // misalign every field that follows.
            bool descIsNull = reader.ReadBoolean();
            string desc = reader.ReadString();
            this.DocumentDesc = descIsNull ? null : desc;
            this.DocumentName = reader.ReadString();
            this.EditDate = new DateTime(reader.ReadInt64());
            bool fileNameIsNull = reader.ReadBoolean();
            string fileName = reader.ReadString();
            this.FileName = fileNameIsNull ? null : fileName;
            this.CheckListDoc_Status = reader.ReadString();
            this.Actual = reader.ReadBoolean();
        }
        #endregion //Запись и чтение данных в/из потока.

        /// <summary>Чтение данных из потока записей базы данных.
        /// </summary>
        /// <param name="reader">Поток записей из базы данных.</param>
        public void Reader(DbDataReader reader)
        {
            // A DBNull identifier becomes 0.
            this.CheckListDoc_Id = Convert.IsDBNull(reader["CheckListDoc_Id"]) ? 0 : Convert.ToInt32(reader["CheckListDoc_Id"]);
            this.DocType_Id = Convert.IsDBNull(reader["DocType_Id"]) ? 0 : Convert.ToInt32(reader["DocType_Id"]);
            this.CheckList_RootId = Convert.IsDBNull(reader["CheckList_RootId"]) ? 0 : Convert.ToInt32(reader["CheckList_RootId"]);
            // A DBNull timestamp becomes default(DateTime), which is DateTime.MinValue.
            this.TS = Convert.IsDBNull(reader["TS"]) ? default(DateTime) : Convert.ToDateTime(reader["TS"]);
            // DBNull strings become empty, not null, so after Reader the null flags written by
            // Write are false.
            this.DocumentDesc = Convert.IsDBNull(reader["DocumentDesc"]) ? string.Empty : Convert.ToString(reader["DocumentDesc"]);
            this.DocumentName = Convert.IsDBNull(reader["DocumentName"]) ? string.Empty : Convert.ToString(reader["DocumentName"]);
            this.EditDate = Convert.IsDBNull(reader["EditDate"]) ? default(DateTime) : Convert.ToDateTime(reader["EditDate"]);
            this.FileName = Convert.IsDBNull(reader["FileName"]) ? string.Empty : Convert.ToString(reader["FileName"]);
            this.CheckListDoc_Status = Convert.IsDBNull(reader["CheckListDoc_Status"]) ? string.Empty : Convert.ToString(reader["CheckListDoc_Status"]);
            // Unlike the other fields, Actual defaults to true when the column is DBNull.
            this.Actual = Convert.IsDBNull(reader["Actual"]) ? true : Convert.ToBoolean(reader["Actual"]);
        }

        /// <summary>Определение типа на равенство другому типу.
        /// </summary>
        /// <param name="other">Объект типа с которым требуется сравнить.</param>
        /// <returns>Признак равенства.</returns>        
        /// <remarks>В данном методе сравнение идет только по идентификаторам.</remarks>
        public bool Equals(CheckListDocumentTable other)
        {
            if (other == null)
                return false;

            // Only identifiers are compared. Two records with the same id but different names are
            // equal, and two records that both have id 0 are also equal.
            if (this.CheckListDoc_Id == other.CheckListDoc_Id)
                return true;

            return false;
        }
    }
}
