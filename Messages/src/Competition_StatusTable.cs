namespace Velvotra.Messages
{
    using System;
    using System.Data.Common;
    using System.IO;
    using System.Runtime.Serialization;
    using Velvotra.Serialization;

    /// <summary>
    /// Статус соревнования.
    /// </summary>
    [DataContract]
    public class Competition_StatusTable : Velvotra.Serialization.ISerializable, System.IEquatable<Competition_StatusTable>
    {
        #region Конструктор

        /// <summary>
        /// Конструктор
        /// </summary>
        public Competition_StatusTable() { }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="stream"> Поток данных</param>
        public Competition_StatusTable(Stream stream) : this()
        {
            Read(stream);
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="reader">Поток чтения данных из базы данных.</param>
        public Competition_StatusTable(DbDataReader reader)
        {
            this.Reader(reader);
        }

        #endregion //Конструктор

        #region Описание данных

        /// <summary>
        /// Состояние объекта базы данных.
        /// </summary>
        [DataMember(Name = "State")]
        public Velvotra.UnitState State { get; set; }

        /// <summary>
        /// Код статуса соревнования.
        /// </summary>
        [DataMember(Name = "Comp_Status")]
        public string Comp_Status { get; set; }

        /// <summary>
        /// Отображаемый текст статуса соревнования.
        /// </summary>
        [DataMember(Name = "Comp_Status_Text")]
        public string Comp_Status_Text { get; set; }

        /// <summary>
        /// Признак отмены соревнования.
        /// </summary>
        [DataMember(Name = "IsCanceled")]
        public bool IsCanceled { get; set; }

        /// <summary>
        /// Порядок сортировки
        /// </summary>
        [DataMember(Name = "Sort")]
        public int? Sort { get; set; }

        /// <summary>
        /// Метка времени.
        /// </summary>
        [DataMember(Name = "TS")]
        public DateTime? TS { get; set; }

        #endregion //Описание данных

        #region Запись и чтение данных в/из потока
        /// <summary>
        /// Запись данных в поток.
        /// </summary>
        /// <param name="stream">Поток на выходе.</param>
        public virtual void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(Convert.ToInt32(this.State));
            // Comp_Status and Comp_Status_Text have no null flag, so both must be non-null here.
            // The order must match Read.
            writer.Write(this.Comp_Status);
            writer.Write(this.Comp_Status_Text);
            writer.Write(this.IsCanceled);
            // Each nullable value is written as an "is null" flag followed by a value slot. The
            // slot is always written so the layout stays fixed; for example, a null Sort writes
            // true, then 0.
            writer.Write(!Sort.HasValue);
            writer.Write(Sort.GetValueOrDefault());
            writer.Write(!TS.HasValue);
            // A missing TS writes true followed by 0 ticks, and Read turns that back into null.
            writer.Write(TS.HasValue ? TS.GetValueOrDefault().Ticks : 0); 
        }

        /// <summary>
        /// Чтение данных из потока.
        /// </summary>
        /// <param name="stream">Входной поток.</param>
        public virtual void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            this.State = (Velvotra.UnitState)reader.ReadInt32();
            this.Comp_Status = reader.ReadString();
            this.Comp_Status_Text = reader.ReadString();
            this.IsCanceled = reader.ReadBoolean();
            // The flag and the value are both read either way, so the following fields stay
            // aligned.
            bool sortIsNull = reader.ReadBoolean();
            int sort = reader.ReadInt32();
            this.Sort = sortIsNull ? default(int?) : sort;
            bool tsIsNull = reader.ReadBoolean();
            long tsTicks = reader.ReadInt64();
            this.TS = tsIsNull ? default(DateTime?) : new DateTime(tsTicks);
        }
        #endregion //Запись и чтение данных в/из потока.

        /// <summary>
        /// Чтение данных из потока записей базы данных.
        /// </summary>
        /// <param name="reader">Поток записей из базы данных.</param>
        public void Reader(DbDataReader reader)
        {
            // NULL strings become empty, while Sort and TS keep NULL as null.
            this.Comp_Status = Convert.IsDBNull(reader["Comp_Status"]) ? string.Empty : Convert.ToString(reader["Comp_Status"]);
            this.Comp_Status_Text = Convert.IsDBNull(reader["Comp_Status_Text"]) ? string.Empty : Convert.ToString(reader["Comp_Status_Text"]);
            this.IsCanceled = Convert.IsDBNull(reader["IsCanceled"]) ? false : Convert.ToBoolean(reader["IsCanceled"]);
            this.Sort = Convert.IsDBNull(reader["Sort"]) ? default(int?) : Convert.ToInt32(reader["Sort"]);
            this.TS = Convert.IsDBNull(reader["TS"]) ? default(DateTime?) : Convert.ToDateTime(reader["TS"]);
        }

        /// <summary>
        /// Определение типа на равенство другому типу.
        /// </summary>
        /// <param name="other">Объект типа с которым требуется сравнить.</param>
        /// <returns>Признак равенства.</returns>        
        /// <remarks>В данном методе сравнение идет только по коду статуса.</remarks>
        public bool Equals(Competition_StatusTable other)
        {
            if (other == null)
                return false;

            // The status code is compared with string ==, which is ordinal and case-sensitive. Two
            // null codes count as equal.
            if (this.Comp_Status == other.Comp_Status)
                return true;

            return false;
        }

        #region Overriding of System.Object methods
        /// <summary>
        /// Представление объекта в строку
        /// </summary>
        /// <returns>Текст статуса соревнования.</returns>
        public override string ToString()
        {
            // This returns the display text rather than the code, so lists bound to these records
            // show the text.
            return Comp_Status_Text;
        }

        /// <summary>
        /// Хэш-код объекта по коду статуса.
        /// </summary>
        /// <returns>Хэш-код.</returns>
        public override int GetHashCode()
        {
            return this.Comp_Status == null ? 0 : this.Comp_Status.GetHashCode();
        }
        #endregion
    }
}
