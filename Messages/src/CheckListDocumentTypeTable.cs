namespace Velvotra.Messages
{
    using System;
    using System.Data.Common;
    using System.IO;
    using System.Runtime.Serialization;
    using Velvotra.Serialization;

    /// <summary>Сообщения по типу документов.
    /// </summary>
    [DataContract]
    public class CheckListDocumentTypeTable : Velvotra.Serialization.ISerializable, System.IEquatable<CheckListDocumentTypeTable>
    {
        #region Конструктор
        /// <summary>
        /// Конструктор
        /// </summary>
        public CheckListDocumentTypeTable() { }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="stream">Входной поток.</param>
        public CheckListDocumentTypeTable(Stream stream) : this()
        { 
            Read(stream);
        }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="reader">Поток чтения данных из базы данных.</param>
        public CheckListDocumentTypeTable(DbDataReader reader)
        {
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
        public static string TableName { get { return "CheckListDocType"; } }

        /// <summary>Идентификатор типа документа.
        /// </summary>
		[DataMember(Name = "CheckListDocType_Id")]
        public int CheckListDocType_Id { get; set; }

        /// <summary>Отображаемое имя типа документа.
        /// </summary>
		[DataMember(Name = "DisplayedName")]
        public string DisplayedName { get; set; }

        /// <summary>Имя типа документа.
        /// </summary>
		[DataMember(Name = "DocType_Name")]
        public string DocType_Name { get; set; }

        #endregion //Описание данных

        #region Запись и чтение данных в/из потока
        /// <summary>Запись данных в поток.
        /// </summary>
        /// <param name="stream">Поток на выходе.</param>
        public virtual void Write(Stream stream)
        {
            // The order here must match Read exactly. This record has no null flags, so a null
            // string is written as empty.
            var writer = new BinaryWriter(stream);
            writer.Write(Convert.ToInt32(this.State));
            writer.Write(this.CheckListDocType_Id);
            writer.Write(this.DisplayedName ?? string.Empty);
            writer.Write(this.DocType_Name ?? string.Empty); 
        }

        /// <summary>Чтение данных из потока.
        /// </summary>
        /// <param name="stream">Входной поток.</param>
        public virtual void Read(Stream stream)
        {
            // The reader is left open so the caller's stream is not closed.
            BinaryReader reader = new BinaryReader(stream);
            this.State = (Velvotra.UnitState)reader.ReadInt32();
            this.CheckListDocType_Id = reader.ReadInt32();
            this.DisplayedName = reader.ReadString();
            this.DocType_Name = reader.ReadString();
        }
        #endregion //Запись и чтение данных в/из потока.

        /// <summary>Чтение данных из потока записей базы данных.
        /// </summary>
        /// <param name="reader">Поток записей из базы данных.</param>
        public void Reader(DbDataReader reader)
        {
            // NULL columns become 0 or an empty string, so a record loaded from the database
            // always has non-null strings and can be written to a stream.
            this.CheckListDocType_Id = Convert.IsDBNull(reader["CheckListDocType_Id"]) ? 0 : Convert.ToInt32(reader["CheckListDocType_Id"]);
            this.DisplayedName = Convert.IsDBNull(reader["DisplayedName"]) ? string.Empty : Convert.ToString(reader["DisplayedName"]);
            this.DocType_Name = Convert.IsDBNull(reader["DocType_Name"]) ? string.Empty : Convert.ToString(reader["DocType_Name"]);
        }

        /// <summary>Определение типа на равенство другому типу.
        /// </summary>
        /// <param name="other">Объект типа с которым требуется сравнить.</param>
        /// <returns>Признак равенства.</returns>        
        /// <remarks>В данном методе сравнение идет только по идентификаторам.</remarks>
        public bool Equals(CheckListDocumentTypeTable other)
        {
            if (other == null)
                return false;

            // Only the type identifier is compared, so display names and type names play no part
            // in equality.
            if (this.CheckListDocType_Id == other.CheckListDocType_Id)
                return true;

            return false;
        }
    }
}
