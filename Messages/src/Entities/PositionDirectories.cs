using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velvotra.Messages.MeasureUnits;

namespace Velvotra.Messages.Entities
{

    /// <summary>
    /// Справочники по позициям Плана
    /// </summary>
    public class PositionDirectories : BaseDirectories, IPositionDictionaries
    {

        #region Объявление полей 

        /// <summary>
        /// Список автоматических связей позиций лекарственной формы и товарного наименования к единице измерения
        /// </summary>
        public List<TruMeasureUnitCross> TruMeasureUnitCross { get; set; }

        /// <summary>
        /// Справочник причин изменения данных по позиции Плана поставки 
        /// </summary>
        public List<DrugChangeReason> ChangeReasonTypes { get; set; }

        /// <summary>
        /// Список статусов позиций
        /// </summary>
        public List<ObjectStatus> PositionStatusList { get; set; }

        /// <summary>
        /// Список расхождений между характеристиками закупочной позиции. Справочник
        /// ПЛ 34.09.Л.1.1 Изменение данных по позиции
        /// </summary>
        public List<MyItems> CharacteristicChangeTypes { get; set; }

        #endregion

        #region Конструкторы

        /// <summary>
        /// Инициализация объекта
        /// </summary>
        public PositionDirectories()
        {
            TruMeasureUnitCross = new List<TruMeasureUnitCross>();
            ChangeReasonTypes = new List<DrugChangeReason>();
            PositionStatusList = new List<ObjectStatus>();
            CharacteristicChangeTypes = new List<MyItems>();
        }

        /// <summary>
        /// Инициализация объекта из потока данных
        /// </summary>
        /// <param name="stream">Входной поток данных</param>
        public PositionDirectories(Stream stream)
        {
            // The four collections are read in the same order Write emits them; reordering either
            // side breaks the stream format.
            _reader = _reader ?? new BinaryReader(stream);
            TruMeasureUnitCross = this.GetCollectionFromStream<TruMeasureUnitCross>(stream);
            ChangeReasonTypes = this.GetCollectionFromStream<DrugChangeReason>(stream);
            PositionStatusList = this.GetCollectionFromStream<ObjectStatus>(stream);
            CharacteristicChangeTypes = this.GetCollectionFromStream<MyItems>(stream);
        }

        #endregion

        #region Решизация интерфейса ISerializable

        /// <summary>
        /// Запись в поток
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            // Write order must match the stream constructor: measure-unit links, change reasons,
            // statuses, characteristic types.
            _writer = _writer ?? new BinaryWriter(stream);
            this.SetCollectionToStream(TruMeasureUnitCross, stream);
            this.SetCollectionToStream(ChangeReasonTypes, stream);
            this.SetCollectionToStream(PositionStatusList, stream);
            this.SetCollectionToStream(CharacteristicChangeTypes, stream);
        }

        #endregion

        #region Merge объекта (объединение данных из другого источника)

        /// <summary>
        /// Adds only entries not already present locally; existing local entries are never
        /// replaced. A null argument is ignored.
        /// </summary>
        public void Merge(IPositionDictionaries date)
        {
            if (date == null) return;

            if(date.TruMeasureUnitCross != null && date.TruMeasureUnitCross.Any())
            {
                // An incoming link is kept unless some local link has both the same TruId
                // and the same EnumId.
                var trulist = date.TruMeasureUnitCross.Where(p =>
                        TruMeasureUnitCross.All(o => p.TruId != o.TruId || p.EnumId != o.EnumId)
                );
                TruMeasureUnitCross.AddRange(trulist);
            }

            if (date.ChangeReasonTypes != null && date.ChangeReasonTypes.Any()) 
            {
                // Change reasons are matched by Id alone.
                var lst =
                    date.ChangeReasonTypes.Where(
                        p => ChangeReasonTypes.All(o => p.Id != o.Id));
                ChangeReasonTypes.AddRange(lst);
            }

            Merge(date.PositionStatusList);
            Merge(date.CharacteristicChangeTypes);
        }

        /// <summary>
        /// Объединить локальные данные с удаленными (Данные по единиц измерений)
        /// </summary>
        public void Merge(IEnumerable<MeasureUnit> measureUnits)
        {
        }

        /// <summary>
        /// Объединяет списки статусов с новым списком
        /// </summary>
        public void Merge(List<ObjectStatus> statusesList)
        {
            if (statusesList != null && statusesList.Any())
            {
                // Statuses are matched by their Status text, ignoring case under the invariant
                // culture, so "Active" and "ACTIVE" count as one.
                var rdata = statusesList.Where(p => PositionStatusList.All(o => !string.Equals(p.Status, o.Status, System.StringComparison.InvariantCultureIgnoreCase)));
                PositionStatusList.AddRange(rdata);
            }

        }

        /// <summary>
        /// Объединяет списки характеристик с новым списком
        /// </summary>
        public void Merge(List<MyItems> typeList)
        {
            if (typeList != null && typeList.Any())
            {
                // Characteristic types are matched by Id. Duplicates inside the incoming list
                // itself are not filtered, since the check runs only against the local list.
                var rdata = typeList.Where(p => CharacteristicChangeTypes.All(o => o.Id != p.Id));

                CharacteristicChangeTypes.AddRange(rdata);
            }
        }
        #endregion

        #region Тестирование объекта

        /// <summary>
        /// Тестирование объекта
        /// </summary>
        /// <param name="positionDirectories"></param>
        /// <returns></returns>
        public static PositionDictionaryType TestDirectories(IPositionDictionaries positionDirectories,
            bool? drugPurchase = null)
        {
            // Returns a flag set naming every directory that came back empty; None means all three
            // are filled or the argument is null. The measure-unit links and drugPurchase are not
            // checked.
            var result = PositionDictionaryType.None;

            // Throws if the directory object is present but one of its lists is null.
            if (positionDirectories != null && !positionDirectories.ChangeReasonTypes.Any())
                result |= PositionDictionaryType.ChangeReasonTypes;

            if (positionDirectories != null && !positionDirectories.CharacteristicChangeTypes.Any())
                result |= PositionDictionaryType.CharacteristicChangeTypes;
            
            if (positionDirectories != null && !positionDirectories.PositionStatusList.Any())
                result |= PositionDictionaryType.StatusList;

            return result;
        }
        #endregion


    }

}
