/*
 * Holds one competition-date definition and moves it between a database row (Reader), a binary
 * stream (Write and Read) and data-contract serialization. CompareTo orders objects by
 * ChronologicalSequence, Clone and Copy give shallow copies, and ToString returns Description.
 * Only StatusesWithAllowEdit carries a null flag in the stream. Name and Description are written
 * directly, so they must be non-null before Write is called. Reader leaves State untouched.
 */
namespace Velvotra.Messages
{
    using System;
    using System.Data.Common;
    using System.IO;
    using System.Runtime.Serialization;
    using Velvotra.Serialization;

    /// <summary>
    /// эти типы соревнований должны быть заведены на каждом ветеранском годе!!!!!!!!!!
    /// </summary>
    [DataContract]
    public class CompetitionDatesTable : Velvotra.Serialization.ISerializable, System.IEquatable<CompetitionDatesTable>, 
        System.IComparable<CompetitionDatesTable>, ICloneable
    {
        #region Конструктор

        /// <summary>
        /// Name and Description stay null here and must be assigned before calling Write.
        /// </summary>
        public CompetitionDatesTable() 
        {
        
        }
        /// <summary>
        /// Read starts at the stream's current position.
        /// </summary>
        public CompetitionDatesTable(Stream stream) : this()
        { 
            Read(stream);
        }

        /// <summary>
        /// The reader must be on a row that contains all nine columns used by Reader.
        /// </summary>
        public CompetitionDatesTable(DbDataReader reader)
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

        /// <summary>
        /// This is the only field Equals compares.
        /// </summary>
        [DataMember(Name = "CompetitionDates_Id")]
        public int CompetitionDates_Id { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "Description")]
        public string Description { get; set; }

        [DataMember(Name = "UseTime")]
        public bool UseTime { get; set; }

        [DataMember(Name = "DefaultTime")]
        public DateTime DefaultTime { get; set; }

        [DataMember(Name = "CompetitionType")]
        public int CompetitionType { get; set; }

        /// <summary>
        /// данные даты отображаются в календаре
        /// </summary>
        [DataMember(Name = "UseInCalendar")]
        public bool UseInCalendar { get; set; }

        /// <summary>
        /// хронологическая последовательность даты для календаря
        /// </summary>
        [DataMember(Name = "ChronologicalSequence")]
        public int ChronologicalSequence { get; set; }

        /// <summary>
        /// статус сведений о соревновании, которфе допускаются при редактировании даты
        /// </summary>
        [DataMember(Name = "StatusesWithAllowEdit")]
        public string StatusesWithAllowEdit { get; set; }
        #endregion //Описание данных

        #region Запись и чтение данных в/из потока
        /// <summary>Запись данных в поток.
        /// </summary>
        /// <param name="stream">Поток на выходе.</param>
        public virtual void Write(Stream stream)
        {
            // The writer is left undisposed so the caller's stream stays open.
            var writer = new BinaryWriter(stream);
            writer.Write(Convert.ToInt32(this.State));
            writer.Write(this.CompetitionDates_Id);
            // BinaryWriter.Write(string) throws ArgumentNullException on null, so Name must be
            // set; the same applies to Description on the next line.
            writer.Write(this.Name);
            writer.Write(this.Description);
            writer.Write(this.UseTime);
            // Only Ticks are stored, so the Kind is not preserved.
            writer.Write(this.DefaultTime.Ticks);
            writer.Write(this.CompetitionType);
            writer.Write(this.UseInCalendar);
            writer.Write(this.ChronologicalSequence);
            // The flag precedes an empty placeholder string, which keeps the layout fixed whether
            // or not the value is null.
            writer.Write(this.StatusesWithAllowEdit == null);
            writer.Write(this.StatusesWithAllowEdit ?? string.Empty);
        }

        /// <summary>Чтение данных из потока.
        /// </summary>
        /// <param name="stream">Входной поток.</param>
        public virtual void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            this.State = (Velvotra.UnitState)reader.ReadInt32();
            this.CompetitionDates_Id = reader.ReadInt32();
            this.Name = reader.ReadString();
            this.Description = reader.ReadString();
            this.UseTime = reader.ReadBoolean();
            // The value is rebuilt from ticks, so its Kind is Unspecified.
            this.DefaultTime = new DateTime(reader.ReadInt64());
            this.CompetitionType = reader.ReadInt32();
            this.UseInCalendar = reader.ReadBoolean();
            this.ChronologicalSequence = reader.ReadInt32();
            // The placeholder string is always consumed, even when the flag says the value is
            // null.
            bool statusesIsNull = reader.ReadBoolean();
            string statuses = reader.ReadString();
            this.StatusesWithAllowEdit = statusesIsNull ? null : statuses;
        }
        #endregion //Запись и чтение данных в/из потока.   
     
        /// <summary>
        /// заполнение структуры данными 
        /// </summary>
        /// <param name="reader">Поток записей из базы данных.</param>
        public void Reader(DbDataReader reader)
        {
            // DBNull integers become 0.
            this.CompetitionDates_Id = Convert.IsDBNull(reader["CompetitionDates_Id"])?0:Convert.ToInt32(reader["CompetitionDates_Id"]);
            this.Name = Convert.IsDBNull(reader["Name"])?string.Empty:Convert.ToString(reader["Name"]);
            this.Description = Convert.IsDBNull(reader["Description"])?string.Empty:Convert.ToString(reader["Description"]);
            this.UseTime = Convert.IsDBNull(reader["UseTime"])?false:Convert.ToBoolean(reader["UseTime"]);
            // A DBNull DefaultTime becomes DateTime.MinValue.
            this.DefaultTime = Convert.IsDBNull(reader["DefaultTime"])?default(DateTime):Convert.ToDateTime(reader["DefaultTime"]);
            this.CompetitionType = Convert.IsDBNull(reader["CompetitionType"])?0:Convert.ToInt32(reader["CompetitionType"]);
            this.UseInCalendar = Convert.IsDBNull(reader["UseInCalendar"])?false:Convert.ToBoolean(reader["UseInCalendar"]);
            this.ChronologicalSequence = Convert.IsDBNull(reader["ChronologicalSequence"])?0:Convert.ToInt32(reader["ChronologicalSequence"]);
            // A DBNull value becomes an empty string, not null, so Write will emit false for the
            // flag.
            this.StatusesWithAllowEdit = Convert.IsDBNull(reader["StatusesWithAllowEdit"])?string.Empty:Convert.ToString(reader["StatusesWithAllowEdit"]);
        }

        /// <summary>Определение типа на равенство другому типу.
        /// </summary>
        /// <param name="other">Объект типа с которым требуется сравнить.</param>
        /// <returns>Признак равенства.</returns>        
        /// <remarks>В данном методе сравнение идет только по идентификаторам.</remarks>
        public bool Equals(CompetitionDatesTable other)
        {
            if (other == null)
                return false;

            // Equality follows the id, while CompareTo follows ChronologicalSequence. For example,
            // ids 3 and 5 that share sequence 10 compare as 0 but are not equal.
            if (this.CompetitionDates_Id == other.CompetitionDates_Id)
                return true;

            return false;
        }
        #region "Overriding of System.Object methods
        /// <summary>
        /// Сравнение по хронологической последовательности.
        /// </summary>
        /// <param name="other">Объект типа с которым требуется сравнить.</param>
        /// <returns>Результат сравнения.</returns>   
        public int CompareTo(CompetitionDatesTable other)
        {
            // The other object must not be null, because it is dereferenced directly. For example,
            // sequences 2 and 7 give -1, so sorting places this object first.
            if (this.ChronologicalSequence > other.ChronologicalSequence)
                return 1;
            if (this.ChronologicalSequence < other.ChronologicalSequence)
                return -1;

            return 0;
        }
        /// <summary>
        /// Представление объекта в строку
        /// </summary>
        /// <returns>Описание даты.</returns>
        public override string ToString()
        {
            // The result is null for a default-constructed object and empty after Reader has met a
            // DBNull description.
            return this.Description;
        }

        /// <summary>
        /// Клонирование объекта
        /// </summary>
        /// <returns>Возвращает копию</returns>
        public Object Clone()
        {
            // This is a shallow copy, but each copy has its own backing fields, so assigning a
            // property on one never changes the other.
            return MemberwiseClone();
        }

        /// <summary>
        /// Клонирование объекта
        /// </summary>
        /// <returns>Возвращает копию</returns>
        public CompetitionDatesTable Copy()
        {
            // MemberwiseClone returns the same runtime type, so this cast does not yield null.
            return this.Clone() as CompetitionDatesTable;
        }
        #endregion
    }
}
