namespace Velvotra.Common
{
    /// <summary>
    /// Тип квалификации
    /// </summary>
    public enum QualifierType
    {
        /// <summary>
        /// Код заказчика
        /// </summary>
        CustomerCode = 0,

        /// <summary>
        /// Целевая статья
        /// </summary>
        TargetArticle = 1,

        /// <summary>
        /// КОСГУ
        /// </summary>
        KOSGU = 2,

        /// <summary>
        /// КБК / Тип затрат
        /// </summary>
        CostsType = 3,

        /// <summary>
        /// Функциональная классификация расходов
        /// </summary>
        FunctionalClassification = 4,

        /// <summary>
        /// Дополнительная классификация
        /// </summary>
        AdditionalClassification = 6
    }
}
