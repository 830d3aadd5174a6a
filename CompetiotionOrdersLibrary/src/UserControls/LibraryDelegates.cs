using CompetiotionOrdersLibrary.Tools;
using Velvotra.Messages.Covers;
using Velvotra.Messages.Votings;
using System.Collections.Generic;
using System.Windows.Controls;

namespace CompetiotionOrdersLibrary.UserControls
{
    /// <summary>
    /// Событие получения результатов голосования
    /// </summary>
    /// <param name="members">участники с правом голоса</param>
    public delegate Dictionary<int, DynamicBindingList> GetVotingResultsDelegate(ComissionInfo comissionInfo, ComissionSession comissionSession, IEnumerable<ComissionMember> members);

    /// <summary>
    /// Событие обновления данных запроса баллов УОС.
    /// </summary>
    public delegate bool CheckVotingDataDelegate(ComissionSession comissionSession, CandidateCoversData ordersData);

    /// <summary>
    /// Обновление данных голосования
    /// </summary>
    public delegate void UpdateVotingLotDataDelegate(ComissionSession comissionSession, Dictionary<int, DynamicBindingList> votingData);

    /// <summary>
    /// Возвращает текущее голосование
    /// </summary>
    public delegate Voting GetCurrentVotingDelegate(ComissionSession comissionSession, string lotName);

    /// <summary>
    /// Вычисляет или код в существующем голосовании другого лота
    /// </summary>
    public delegate bool CalculateCurrentVotingDelegate(ComissionSession comissionSession, string lotName);

    /// <summary>
    /// Редактирует голос юзера для последнего голосования в днной сессии
    /// </summary>
    public delegate bool EditCurrentVotingDelegate(ComissionInfo comissionInfo, ComissionSession comissionSession, string fieldName);


    /// <summary>
    /// Утменяет выбор участника комиссии для последнего голосования и задает выбор для списка участников. 
    /// </summary>
    /// <param name="userIds">участники комиссии с правом голоса</param>
    public delegate void SetDefaultValueForUserVotingDelegate(ComissionSession comissionSession, int[] userIds);
}
