namespace Velvotra.Messages
{
    using System;
    using System.Data.Common;
    using System.IO;
    using System.Runtime.Serialization;
    using Velvotra.Serialization;

    /// <summary>Результат голосования участника редакционной подготовки.
    /// </summary>
    [DataContract]
    public class CheckListDocumentVoitingResult : Velvotra.Serialization.ISerializable, System.IEquatable<CheckListDocumentVoitingResult>
    {
        #region Конструктор
        /// <summary>
        /// Конструктор
        /// </summary>
        public CheckListDocumentVoitingResult() { }

        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="member">Участник группы работ.</param>
        public CheckListDocumentVoitingResult(CheckListWorkGroup member)
        {
            // Only the identity and name are copied from the member, so member must not be null.
            // The vote flags stay false, and Comment is set to empty so the record can be written.
            CheckListWorkGroup_Id = member.CheckListWorkGroup_Id;
            WorkGroupName = member.WorkGroupName;
            Comment = string.Empty;
            // A new result starts out marked as present at the meeting.
            IsPresent = true;
        }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="stream">Входной поток.</param>
        public CheckListDocumentVoitingResult(Stream stream)
        { 
            // This constructor does not chain to the parameterless one, so every field comes from
            // the stream.
            Read(stream);
        }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="reader">Поток чтения данных из базы данных.</param>
        public CheckListDocumentVoitingResult(DbDataReader reader)
        {
            this.Reader(reader);
        }
        #endregion //Конструктор

        /// <summary>
        /// Состояние объекта базы данных.
        /// </summary>
        [DataMember(Name = "State")]
        public Velvotra.UnitState State { get; set; }

        /// <summary>
        /// установить состояние удаленной записи 
        /// </summary>
        public void Delete()
        {
            // This only marks the record as deleted and removes nothing. Acting on the deletion is
            // left to whoever reads State.
            this.State = UnitState.Deleted;
        }

        /// <summary>Идентификатор группы работ.
        /// </summary>
		[DataMember(Name = "CheckListWorkGroup_Id")]
        public int CheckListWorkGroup_Id { get; set; }

        /// <summary>Имя группы работ.
        /// </summary>
		[DataMember(Name = "WorkGroupName")]
        public string WorkGroupName { get; set; }

        /// <summary>Признак присутствия на заседании.
        /// </summary>
		[DataMember(Name = "IsPresent")]
        public bool IsPresent { get; set; }

        /// <summary>Признак <<За>>.
        /// </summary>
		[DataMember(Name = "Yes")]
        public bool Yes { get; set; }

        /// <summary>Признак <<Против>>.
        /// </summary>
		[DataMember(Name = "No")]
        public bool No { get; set; }

        /// <summary>Признак <<Воздержался>>.
        /// </summary>
		[DataMember(Name = "Ignore")]
        public bool Ignore { get; set; }

        /// <summary>Комментарий участника редподготовки.
        /// </summary>
		[DataMember(Name = "Comment")]
        public string Comment { get; set; }

        #region Запись и чтение данных в/из потока
        /// <summary>Запись данных в поток.
        /// </summary>
        /// <param name="stream">Поток на выходе.</param>
        public virtual void Write(Stream stream)
        {
            // The order must match Read. A null name or comment is written as an empty string, so
            // Read never returns null for either.
            var writer = new BinaryWriter(stream);
            writer.Write(Convert.ToInt32(this.State));
            writer.Write(this.CheckListWorkGroup_Id);
            writer.Write(this.WorkGroupName ?? string.Empty);
            writer.Write(this.IsPresent);
            // Yes, No and Ignore are independent flags, and nothing in this class keeps them
            // mutually exclusive.
            writer.Write(this.Yes);
            writer.Write(this.No);
            writer.Write(this.Ignore);
            writer.Write(this.Comment ?? string.Empty); 
        }

        /// <summary>Чтение данных из потока.
        /// </summary>
        /// <param name="stream">Входной поток.</param>
        public virtual void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            this.State = (Velvotra.UnitState)reader.ReadInt32();
            this.CheckListWorkGroup_Id = reader.ReadInt32();
            this.WorkGroupName = reader.ReadString();
            this.IsPresent = reader.ReadBoolean();
            this.Yes = reader.ReadBoolean();
            this.No = reader.ReadBoolean();
            this.Ignore = reader.ReadBoolean();
            this.Comment = reader.ReadString();
        }
        #endregion //Запись и чтение данных в/из потока.

        /// <summary>Чтение данных из потока записей базы данных.
        /// </summary>
        /// <param name="reader">Поток записей из базы данных.</param>
        public void Reader(DbDataReader reader)
        {
            this.CheckListWorkGroup_Id = Convert.IsDBNull(reader["CheckListWorkGroup_Id"]) ? 0 : Convert.ToInt32(reader["CheckListWorkGroup_Id"]);
            // The group name is read from a column named "Name", not "WorkGroupName".
            this.WorkGroupName = Convert.IsDBNull(reader["Name"]) ? string.Empty : Convert.ToString(reader["Name"]);
            // NULL vote columns read as false, so a row with no vote has all three flags false.
            this.Yes = Convert.IsDBNull(reader["Yes"]) ? false : Convert.ToBoolean(reader["Yes"]);
            this.No = Convert.IsDBNull(reader["No"]) ? false : Convert.ToBoolean(reader["No"]);
            this.Ignore = Convert.IsDBNull(reader["Ignore"]) ? false : Convert.ToBoolean(reader["Ignore"]);
            this.Comment = Convert.IsDBNull(reader["Comment"]) ? string.Empty : Convert.ToString(reader["Comment"]);
            // IsPresent is not read from a column, so every result loaded from the database is
            // marked present.
            this.IsPresent = true;
        }

        /// <summary>Определение типа на равенство другому типу.
        /// </summary>
        /// <param name="other">Объект типа с которым требуется сравнить.</param>
        /// <returns>Признак равенства.</returns>        
        /// <remarks>В данном методе сравнение идет только по идентификаторам.</remarks>
        public bool Equals(CheckListDocumentVoitingResult other)
        {
            if (other == null)
                return false;

            // Equality uses only the work group id, so a collection can hold at most one result
            // per group when it deduplicates by Equals.
            if (this.CheckListWorkGroup_Id == other.CheckListWorkGroup_Id)
                return true;

            return false;
        }
    }
}
