using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Messages;
using Velvotra.Messages.Covers2022;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.FullOrderDataFolder.InterdepartmentalCommissions;
using System.Collections.Generic;

namespace Velvotra.Common.WPF.ParticipantsApplications.Services.Interfaces
{
    /// <summary>
    /// Loads, checks and saves the applications of a competition.
    /// </summary>
    public interface ICoversLoadService
    {
        /// <summary>
        /// Состояние 
        /// </summary>
        bool IsDataLoaded { get; }

        /// <summary>
        /// Получить заявки ЭТП
        /// </summary>
        CandidateCoversData2022 GetCandidateCoversData(int competitionId);

        /// <summary>
        /// Загружает справочники для отображения на странице
        /// </summary>
        CandidateCoverDirectories GetCandidateCoversDirectories(int competitionId);

        /// <summary>
        /// Checks the data and saves it; the returned messages describe the problems found.
        /// </summary>
        List<ErrorMessage> CheckAndSaveCandidateCoversData(CandidateCoversData2022 coversData);

        /// <summary>
        /// Выставить итог по заявкам
        /// </summary>
        bool SetItog(int competitionId);

        /// <summary>
        /// Checks run before save; false stops the save.
        /// </summary>
        bool CheckBeforeSave();
    }
}
