namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Контекст поиска по характеристикам ТРУ: характеристики и позиции справочника ТРУ, среди которых ищут
    /// (в поток не пишется).
    /// </summary>
    public class CatalogTruCharacteristicSearchContext
    {
        public CatalogTruCharacteristicSearchChar[] Chars { get; set; } = new CatalogTruCharacteristicSearchChar[0];

        public CatalogTruCharacteristicSearchCatalogTru[] catalogTrus { get; set; } = new CatalogTruCharacteristicSearchCatalogTru[0];
    }
}
