// Written from its callers: the position card's view of a TRU characteristic;
// its callers read only what TruCharacteristic already carries (IsManual).
namespace Velvotra.Messages.Entities.TruCharacteristics.Views
{
    /// <summary>
    /// Характеристика ТРУ в карточке позиции
    /// </summary>
    public class TruCharacteristicView : TruCharacteristic
    {
    }
}
