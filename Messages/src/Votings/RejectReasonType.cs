namespace Velvotra.Messages.Votings
{
    /// <summary>
    /// Типы причин отвода
    /// </summary>
    public enum RejectReasonType
    {
        /// <summary>
        /// Допуск
        /// </summary>
        CandidateAccess = 1,

        /// <summary>
        /// Предложение
        /// </summary>
        Offer = 2,

        /// <summary>
        /// Вторые части
        /// </summary>
        SecondPart = 3
    }
}
