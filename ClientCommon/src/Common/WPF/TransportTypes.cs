// Written from its callers: the kind of voting (Voting.Type.Id) that Wnd_VotingLotEditor tells apart.
namespace Velvotra.Common
{
    /// <summary>
    /// Виды голосования по Voting.Type.Id. Код вида OffDuty код не показывает; принят 1 - при другом коде сервера его нужно поменять здесь.
    /// </summary>
    public enum TransportTypes
    {
        OffDuty = 1
    }
}
