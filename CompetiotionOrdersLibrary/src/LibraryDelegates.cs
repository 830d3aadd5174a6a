using CompetiotionOrdersLibrary.Tools;
using DevExpress.Xpf.Grid;
using Velvotra.Messages.Covers;
using Velvotra.Messages.Votings;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace CompetiotionOrdersLibrary
{
    /// <summary>
    /// Событие нажатия на ссылку добавления конкурсного предложения
    /// </summary>
    public delegate void AddOrderOnItemClick(CandidateCoversData candidateCoversData, bool allowSetCoverDate);
    /// <summary>
    /// Событие нажатия на ссылку выбора члена комиссии
    /// </summary>
    public delegate void AssignMemberOnItemClick(GridControl gridControl);
    /// <summary>
    /// Событие нажатия на ссылку критериев оценок
    /// </summary>
    public delegate void EvalutionCriteriaOnClick(object sender, RoutedEventArgs e);

    /// <summary>
    /// Событие нажатия на ссылку выбора голосов
    /// </summary>
    public delegate void VotingOnClick(object sender, RoutedEventArgs e);

    /// <summary>
    /// Событие окончания редоктирования поля VotingGridControl
    /// </summary>
    public delegate void OrderLotsViewOnCellValueChanged(object sender, CellValueChangedEventArgs e);

    /// <summary>
    /// Событие получения результатов голосования
    /// </summary>
    /// <param name="members">пользователи с правом голоса</param>
    public delegate ObservableCollection<DynamicDictionary> GetVotingResults(
        ComissionSession comissionSession,
        IEnumerable<ComissionMember> members);


    /// <summary>
    /// Counterpart of GetVotingResults: takes the same per-row dictionaries back for the given
    /// session. The UserControls namespace declares a delegate with the same parameters but keyed
    /// by int in a Dictionary of DynamicBindingList, so handlers written for one signature cannot
    /// be attached to the other. Each member of IEnumerable votingData is a DynamicDictionary row,
    /// mirroring the ObservableCollection that GetVotingResults returns, so values read from the
    /// grid can be passed back unchanged.
    /// </summary>
    public delegate void UpdateVotingLotData(
        ComissionSession comissionSession,
        IEnumerable<DynamicDictionary> votingData);

    /// <summary>
    /// Возвращает текущее голосование
    /// </summary>
    public delegate Voting GetCurrentVoting(ComissionSession comissionSession, string lotName);

    /// <summary>
    /// Утменяет выбор участника комиссии для последнего голосования и задает выбор для списка участников. 
    /// </summary>
    /// <param name="userIds">участники комиссии с правом голоса</param>
    public delegate void SetDefaultValueForUserVoting(ComissionSession comissionSession, int[] userIds);

    /// <summary>
    /// Редактирует голос юзера для последнего голосования в днной сессии
    /// </summary>
    public delegate bool EditCurrentVoting(ComissionInfo comissionInfo, ComissionSession comissionSession, string fieldName);

    /// <summary>
    /// Вычисляет или код в существующем голосовании другого лота
    /// </summary>
    public delegate bool CalculateCurrentVoting(ComissionSession comissionSession, string lotName);
}
