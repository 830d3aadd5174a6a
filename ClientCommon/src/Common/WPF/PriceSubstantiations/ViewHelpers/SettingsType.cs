namespace Velvotra.Common.WPF.PriceSubstantiations.ViewHelpers
{
    /// <summary>
    /// How a calculation column is shown and edited.
    /// </summary>
    public enum SettingsType
    {
        /// <summary>
        /// Plain column with no special behaviour.
        /// </summary>
        Default,

        /// <summary>
        /// Сравнимый рынок
        /// </summary>
        ComparableMarket,

        /// <summary>
        /// Разрешено удалять строку
        /// </summary>
        DeletePositionRow,

        /// <summary>
        /// Колонка "Признак основного метода"
        /// </summary>
        IsMainMethod,

        /// <summary>
        /// Значения расчетной суммы по способам
        /// </summary>
        DefaultNumeric,

        /// <summary>
        /// Редактируемая колонка цены
        /// </summary>
        EditablePrice,

        /// <summary>
        /// Недоступна к редактированию
        /// </summary>
        NoEditablePrice,

        /// <summary>
        /// Multi-line text column.
        /// </summary>
        MemoEdit,

        /// <summary>
        /// Оптовая надбавка
        /// </summary>
        WholesaleCoefficient,

        /// <summary>
        /// Percentage column that cannot be edited.
        /// </summary>
        NoEditablePercent,

        /// <summary>
        /// Ставка НДС
        /// </summary>
        VatCoefficient


    }
}
