/*
 * Holds one purchase-rate row for a classifier node and year, tracks its edit state through
 * UnitState, and converts it to and from a binary stream. New rows come from the year constructor
 * as Added, and the Delete, SetUnchanged, SetChanged and ApplyChanges methods move the state
 * afterwards. The stream constructor must read fields in exactly the order Write emits them, with
 * a boolean presence flag before the optional Rate. GetCopy returns a detached duplicate that
 * keeps the state.
 */
using System.Runtime.Serialization;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Закупки в России
    /// </summary>
    [DataContract]
    public class RussianPurchase : Velvotra.Serialization.ISerializable
    {
        #region Свойства

        /// <summary>
        /// Идентификатор записи в БД
        /// </summary>
        [DataMember(Name = "RussianPurchasesId")]
        public int RussianPurchasesId { get; set; }

        /// <summary>
        /// Идентификатор узла классификатора затрат
        /// </summary>
        [DataMember(Name = "NodeId")]
        public int NodeId { get; set; }

        /// <summary>
        /// Код алномера узла классификатора
        /// </summary>
        [DataMember(Name = "NodeCode")]
        public string NodeCode { get; set; }

        /// <summary>
        /// Наименование узла классификатора
        /// </summary>
        [DataMember(Name = "NodeName")]
        public string NodeName { get; set; }

        /// <summary>
        /// Признак для работы 
        /// </summary>
        [DataMember(Name = "Actual")]
        public bool Actual { get; set; }

        /// <summary>
        /// Год 
        /// </summary>
        [DataMember(Name = "Year")]
        public int Year { get; set; }

        /// <summary>
        /// Ставка 
        /// </summary>
        [DataMember(Name = "Rate")]
        public decimal? Rate { get; set; }

        /// <summary>
        /// состояние записи
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get; private set; }
        #endregion // Свойства

        /// <summary>
        /// Удалить запись
        /// </summary>
        public void Delete()
        {
            // Only the state changes here; every field value stays as it was.
            State = UnitState.Deleted;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        #region Представления данных
        /// <summary>
        /// Закупки в России с учетом узла классификатора
        /// </summary>
        public string NodeText
        {
            get
            {
                // Ids of zero or below count as no node, giving an empty string. Otherwise NodeId
                // 5, NodeCode "A1" and NodeName "Steel" yield "[A1] Steel", and a null code
                // concatenates as empty, giving "[] Steel".
                if (NodeId <= 0)
                    return string.Empty;

                return "[" + NodeCode + "] " + NodeName;
            }
        }
        #endregion


        #region Конструкторы
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public RussianPurchase()
        { }

        /// <summary>
        /// Конструктор для новой записи
        /// </summary>
        /// <param name="year"></param>
        public RussianPurchase(int year)
        {
            Year = year;
            Actual = true;
            // Starting as Added means a later ApplyChanges leaves this record Added instead of
            // switching it to Changed.
            State = UnitState.Added;
        }

        /// <summary>
        /// Конструктор для загрузки из потока
        /// </summary>
        /// <param name="stream">Поток, из которого считывается запись</param>
        public RussianPurchase(System.IO.Stream stream)
        {
            System.IO.BinaryReader br = new System.IO.BinaryReader(stream);
            RussianPurchasesId = br.ReadInt32();
            NodeId = br.ReadInt32();
            NodeCode = br.ReadString();
            NodeName = br.ReadString();
            Actual = br.ReadBoolean();
            Year = br.ReadInt32();
            // This flag mirrors Rate.HasValue from Write; when it is false no decimal follows and
            // Rate stays null.
            if (br.ReadBoolean())
            {
                Rate = br.ReadDecimal();
            }
            // State travels as its integer value, so the enum numbering must be the same on the
            // writing and the reading side.
            State = (UnitState)br.ReadInt32();
        }
        #endregion

        /// <summary>
        /// Запись себя в поток.
        /// </summary>
        /// <param name="stream">Поток для записи</param>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(RussianPurchasesId);
            writer.Write(NodeId);
            // BinaryWriter cannot write a null string, so null is written as empty, and after a
            // round trip the field reads back as an empty string rather than null.
            writer.Write(NodeCode ?? string.Empty);
            writer.Write(NodeName ?? string.Empty);
            writer.Write(Actual);
            writer.Write(Year);
            writer.Write(Rate.HasValue);
            if (Rate.HasValue)
            {
                writer.Write(Rate.Value);
            }
            writer.Write((int)State);
        }

        #region Копирование
        public RussianPurchase GetCopy()
        {
            // The initializer can set State despite its private setter because it runs inside the
            // class, so the copy keeps the original's state.
            return new RussianPurchase
            {
                RussianPurchasesId = RussianPurchasesId,
                NodeId = NodeId,
                NodeCode = NodeCode,
                NodeName = NodeName,
                Actual = Actual,
                Year = Year,
                Rate = Rate,
                State = State
            };
        }
        #endregion

        #region Methods
        public void ApplyChanges(RussianPurchase changes)
        {
            RussianPurchasesId = changes.RussianPurchasesId;
            NodeId = changes.NodeId;
            NodeCode = changes.NodeCode;
            NodeName = changes.NodeName;
            Actual = changes.Actual;
            Year = changes.Year;
            Rate = changes.Rate;
            // Every other field is taken from changes. An Added record stays Added; any other
            // state, including Deleted or Unchanged, becomes Changed.
            if (State != UnitState.Added)
                State = UnitState.Changed;
        }



        #endregion
    }
}
