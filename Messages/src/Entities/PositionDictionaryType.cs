/*
 * Flags choosing which position dictionaries to handle; members are distinct bits combined with |,
 * and None chooses none.
 */
namespace Velvotra.Messages.Entities
{
    using System;

    /// <summary>
    /// Типы справочников позиций
    /// </summary>
    [Flags]
    public enum PositionDictionaryType
    {
        None = 0,
        MeasureUnits = 0x02,
        ChangeReasonTypes = 0x04,
        StatusList = 0x08,
        CharacteristicChangeTypes = 0x10,
    }
}
