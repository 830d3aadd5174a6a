namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Источник, заносящий оценки при голосовании (в потоке — как Int32).
    /// Голосование — Voiting; прочие источники приходят с сервера своими значениями.
    /// </summary>
    public enum VotingSourceType
    {
        Voiting = 0
    }
}
