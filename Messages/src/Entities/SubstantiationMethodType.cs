namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Способы обоснования цены
    /// </summary>
    public enum SubstantiationMethodType
    {
        /// <summary>
        /// Неопределено
        /// </summary>
        Undetermined = 0,

        /// <summary>
        /// Тариф
        /// </summary>
        Tariff = 1,

        /// <summary>
        /// Проектно-сметная документация
        /// </summary>
        ProjectCostEstimate = 2,

        /// <summary>
        /// Расходы
        /// </summary>
        Expenses = 3,

        /// <summary>
        /// Сопоставимое рыночное ценообразование
        /// </summary>
        ComparableMarketPrice = 4,

        /// <summary>
        /// Иной
        /// </summary>
        Different = 5,

        /// <summary>
        /// Нормативный
        /// </summary>
        Normative = 6,

        /// <summary>
        /// Тариф на услуги с сервисом
        /// </summary>
        FinancialServices = 7,

        /// <summary>
        /// Иной (Для МИ)
        /// </summary>
        DifferentMedicalDevice = 8,

        /// <summary>
        /// Лекарственные препараты
        /// </summary>
        DrugPurchase = 9,

        /// <summary>
        /// Медицинское изделие
        /// </summary>
        MedicalProduct = 10
    }
}
