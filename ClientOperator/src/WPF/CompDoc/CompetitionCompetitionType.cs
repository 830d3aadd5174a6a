namespace Velvotra.Client.Operator.WPF.CompDoc
{
    /// <summary>
    /// Коды вида торгов (поле Competition_Type), с которыми сверяются конкурсные документы.
    /// </summary>
    public enum CompetitionCompetitionType
    {
        /// <summary>
        /// Запрос котировок (Integration1c: 305 - ЗапросКотировокФКС)
        /// </summary>
        PriceQuotation = 305,

        /// <summary>
        /// Запрос котировок прежнего вида (Integration1c: 0 - ЗапросКотировок); иного кода котировок в коде нет
        /// </summary>
        SimplifiedPriceQuotation = 0
    }
}
