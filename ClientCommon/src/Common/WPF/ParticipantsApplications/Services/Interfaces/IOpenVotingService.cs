namespace Velvotra.Common.WPF.ParticipantsApplications.Services.Interfaces
{
    /// <summary>
    /// Opens voting on a competition.
    /// </summary>
    public interface IOpenVotingService
    {
        /// <summary>
        /// Открывает голосование
        /// </summary>
        /// <param name="compId">Идентификатор конкурса</param>
        /// <param name="sessionTypeId">Идентификатор типа сессии конкурса</param>
        /// <param name="isReadOnly">Является ли только для чтения</param>
        bool OpenVoting(int compId, int sessionTypeId, bool isReadOnly);
    }
}
