// Written from its caller CharacteristicValueTemplateSelector.
namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Значение характеристики ТРУ, полученное из справочника при управлении связью
    /// </summary>
    public class TruCharacteristicValueView : TruCharacteristicValue
    {
    }
}
