using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.PurchasePlan
{
    /// <summary>
    /// Класс для сущности из таблицы PurchasePlanSpecialGroup
    /// </summary>
    [DataContract()]
    public class PurchasePlanSpecialGroup : ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// Serves as a prototype for OutRead and as a target for DataContract deserialisation.
        /// </summary>
        public PurchasePlanSpecialGroup()
        {
        }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="stream">Поток xml документа</param>
        public PurchasePlanSpecialGroup(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// Идентификатор записи
        /// </summary>
        [DataMember(Name="Id")]
        public int Id { get; set; }
        /// <summary>
        /// Код по справочнику ЕИС
        /// </summary>
        [DataMember(Name="EisCode")]
        public string EisCode { get; set; }
        /// <summary>
        /// Ссылка на редакцию з РП
        /// </summary>
        [DataMember(Name="EditRezumeId")]
        public int? EditRezumeId { get; set; }
        /// <summary>
        /// Дата начала организации
        /// </summary>
        [DataMember(Name="StartDate")]
        public DateTime? StartDate { get; set; }
        /// <summary>
        /// Дата окончания организации
        /// </summary>
        [DataMember(Name="EndDate")]
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// Частота заказов из справочника ЕИС
        /// </summary>
        [DataMember(Name="PeriodicityId")]
        public int? PeriodicityId { get; set; }
        /// <summary>
        /// Текст периодичности для частоты ЕИС
        /// </summary>
        [DataMember(Name="PeriodicityText")]
        public string PeriodicityText { get; set; }
        /// <summary>
        /// Детализация к.ф.с.
        /// </summary>
        public bool QualifierCodeDetailed { get; set; }
        /// <summary>
        /// Описание изменений
        /// </summary>
        public string ChangeDescription { get; set; }

        #region Реализация интерфейса ISerializable

        /// <summary>
        /// Записывает состояние объекта в поток
        /// </summary>
        /// <param name="stream">Инициализированный поток</param>
        public void Write(Stream stream)
        {
            System.IO.BinaryWriter w = new BinaryWriter(stream);
            w.Write(Id);
            // Null strings are written as empty, so after reading EisCode, PeriodicityText and
            // ChangeDescription are never null but may be empty.
            w.Write(EisCode ?? "");
            // Each nullable field is preceded by a bool presence flag; the reader checks the same
            // flags in the same order, so adding a field means changing both methods together.
            w.Write(EditRezumeId != null);
            if(EditRezumeId != null)
                w.Write((int)EditRezumeId);
            w.Write(StartDate != null);
            if(StartDate != null)
                IOUtils.Write(w, (DateTime)StartDate);
            w.Write(EndDate != null);
            if(EndDate != null)
                IOUtils.Write(w, (DateTime)EndDate);
            w.Write(PeriodicityId != null);
            if(PeriodicityId != null)
                w.Write((int)PeriodicityId);
            w.Write(PeriodicityText ?? "");
            // QualifierCodeDetailed and ChangeDescription are in the binary stream but lack
            // DataMember, so DataContract serialisation does not carry them.
            w.Write(QualifierCodeDetailed);
            w.Write(ChangeDescription ?? "");
        }

        /// <summary>
        /// Считывает состояние объекта из потока
        /// </summary>
        /// <param name="stream">Инициализированный поток</param>
        public void Read(Stream stream)
        {
            System.IO.BinaryReader r = new BinaryReader(stream);
            Id = r.ReadInt32();
            EisCode = r.ReadString();
            // When a flag is false the nullable field is not assigned; on an instance built by the
            // stream constructor it stays null.
            if (r.ReadBoolean())
                EditRezumeId = r.ReadInt32();
            if (r.ReadBoolean())
                StartDate = IOUtils.ReadDateTime(r);
            if (r.ReadBoolean())
                EndDate = IOUtils.ReadDateTime(r);
            if (r.ReadBoolean())
                PeriodicityId = r.ReadInt32();
            PeriodicityText = r.ReadString();
            QualifierCodeDetailed = r.ReadBoolean();
            ChangeDescription = r.ReadString();
        }

        #endregion

        #region Реализация интерфейса ISerializableListItem<PurchasePlanSpecialGroup>

        /// <summary>
        /// Создает новый экземпляр класса PurchasePlanSpecialGroup как прототипа
        /// </summary>
        ///<param name="stream">Поток, из которого читается объект</param> 
        public ISerializableListItem OutRead(Stream stream)
        {
            // A new instance is built from the stream; the prototype it is called on is not
            // modified.
            return new PurchasePlanSpecialGroup(stream);
        }

        #endregion
    }
}
