namespace CompetiotionOrdersLibrary.Tools
{
    /// <summary>
    /// Тип заседания комиссии и тип голосования, которые открывает кнопка (хранится в её Tag).
    /// </summary>
    public class VotingSessionData
    {
        public int SessionID { get; private set; }

        public int VotingTypeId { get; private set; }

        /// <summary>
        /// Этап торгов, для которого открываются критерии оценки.
        /// </summary>
        public int Stage { get; set; }

        public VotingSessionData(int sessionId, int votingTypeId)
        {
            SessionID = sessionId;
            VotingTypeId = votingTypeId;
        }
    }
}
