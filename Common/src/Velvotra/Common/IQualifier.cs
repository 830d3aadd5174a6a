namespace Velvotra.Common
{
    /// <summary>
    /// Budget classification codes attached to a payment. All members are strings, so the codes are
    /// passed through as text with no numeric meaning.
    /// </summary>
    public interface IQualifier
    {
        /// <summary>
        /// Код заказчика
        /// </summary>
        string CustomerCode { get; set; }
        /// <summary>
        /// Функциональная категория
        /// </summary>
        string FunctionalClassification { get;set;}
        /// <summary>
        /// Целевая статья
        /// </summary>
        string TargetArticle { get; set; }
        /// <summary>
        /// вид расходов КФО Код функциональной операции
        /// </summary>
        string CostsType { get; set; }
        /// <summary>
        /// КОЭСГ КОСГУ – код операции сектора государственного управления
        /// </summary>
        string Kosgu { get; set; }
        /// <summary>
        /// доп. класификация. 
        /// Доп. класификацию индивидуального упорядочивания поступлений и доходов (УПДС)
        /// Если параметр отсутствует, то это обычный договор
        /// </summary>
        string AdditionalClassification { get; set; }
        /// <summary>
        /// Номер договора
        /// </summary>
        string Code { get; set; }
    }
}
