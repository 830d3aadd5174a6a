using Velvotra.Messages.Votings;
using System.Collections.Generic;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// The four lists match by name the flags in PositionDictionaryType. All lists are settable, so
    /// implementations may hold null in any of them.
    /// </summary>
    public interface IPositionDictionaries
    {
        /// <summary>
        /// Связки ед. измерения ТРУ с ед. измерения ОКЕИ
        /// </summary>
        List<TruMeasureUnitCross> TruMeasureUnitCross { get; set; }

        /// <summary>
        /// Список причин изменения данных
        /// </summary>
        List<DrugChangeReason> ChangeReasonTypes { get; set; }

        /// <summary>
        /// Список причин отказов
        /// </summary>
        List<ObjectStatus> PositionStatusList { get; set; }

        /// <summary>
        /// Список характеристик изменения позиции
        /// </summary>
        List<MyItems> CharacteristicChangeTypes { get; set; }

        /// <summary>
        /// Дополнить данные позиций
        /// </summary>
        /// <param name="date"></param>
        void Merge(IPositionDictionaries date);
    }
}
