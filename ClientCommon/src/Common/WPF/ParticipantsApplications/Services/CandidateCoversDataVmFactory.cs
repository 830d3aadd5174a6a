/*
 * Builds the view model, cover manager and open-voting service for a competition's covers screen,
 * chosen by competition type, and builds the pre-save checker. Only three competition types are
 * handled, and any other type throws. Each call creates fresh managers, a fresh CoverVmFactory and
 * one VotingService.
 */
using System;
using DevExpress.Mvvm;
using Velvotra.Common.WPF.ParticipantsApplications.Services.CandidateCoverVmFactories;
using Velvotra.Common.WPF.ParticipantsApplications.Services.Interfaces;
using Velvotra.Common.WPF.ParticipantsApplications.ViewModels.CandidateCoversVms;
using Velvotra.Common.WPF.Voting.Infrastructure.Services;
using Velvotra.Messages.Covers2022;

namespace Velvotra.Common.WPF.ParticipantsApplications.Services
{
    /// <summary>
    /// Фабрика для создания <see cref="DevExpress.Mvvm.ViewModelBase"/> на основе типа и прочих параметров
    /// </summary>
    public static class CandidateCoversDataVmFactory
    {
        /// <summary>
        /// Создает в инстанс <see cref="CandidateCoversDataVm"/> для обработки котировки или электронного аукциона.
        /// </summary>
        /// <param name="candidateCoversData">Информация по заявкам на участие.</param>
        /// <param name="candidateCoverDirectories"><see cref="Velvotra.Messages.Covers2022.CandidateCoverDirectories"/></param>
        /// <param name="messageBoxService">Сервис для отображения сообщений.</param>
        /// <returns><see cref="CandidateCoversDataVm"/></returns>
        /// <exception cref="Exception">Возникает, когда тип торгов не поддерживается</exception>
        public static CandidateCoversDataVm CreateCandidateCoversDataVmInstance(CandidateCoversData2022 candidateCoversData, CandidateCoverDirectories candidateCoverDirectories, IMessageBoxService messageBoxService = null)
        {
            CandidateCoversDataVm candidateCoversDataVm = null;

            // The numeric type is cast to the enum. A value with no case below leaves the view
            // model null and reaches the exception.
            var type = (Constants.CompetitionType)candidateCoversData.Competition.Type;
            // One VotingService, built with the same message box service, is wrapped by whichever
            // open-voting service the chosen case passes in.
            var votingService = new VotingService(messageBoxService);
            switch (type)
            {
                case Constants.CompetitionType._Lot:
                    candidateCoversDataVm = new QuotationQueryInElectronicFormCoversVm(candidateCoversData, candidateCoverDirectories,
                        new CoverVmFactory(), new OpenVotingService(votingService, messageBoxService), new CandidateCoverManager(candidateCoversData, messageBoxService),
                        messageBoxService);
                    break;
                case Constants.CompetitionType._LotLS:
                    candidateCoversDataVm = new ElectronicAuctionCoversVm(candidateCoversData, candidateCoverDirectories,
                        new CoverVmFactory(), new OpenVotingService(votingService, messageBoxService), new CandidateCoverManager(candidateCoversData, messageBoxService),
                        messageBoxService);
                    break;
                // This type differs in two parts. Voting opens through OpenVotingCriteriaService,
                // and OK20CandidateCoverManager takes a new cover's Allowed default from the
                // competition's CompetitionCh19St48 flag.
                case Constants.CompetitionType._OK20:
                    candidateCoversDataVm = new OK20CoversVm(candidateCoversData, candidateCoverDirectories,
                        new CoverVmFactory(), new OpenVotingCriteriaService(votingService, messageBoxService),
                        new OK20CandidateCoverManager(candidateCoversData, messageBoxService),
                        messageBoxService);
                    break;
            }
            if (candidateCoversDataVm == null)
                throw new Exception("Данный тип торгов не поддерживается.");
            return candidateCoversDataVm;
        }

        /// <summary>
        /// Every competition type gets the base CandidateCoversDataChecker. With a null message box
        /// service, its messages are skipped and its confirmations count as refusals.
        /// </summary>
        public static ICandidateCoversDataChecker CreateCandidateCoversDataCheckerInstance(CandidateCoversData2022 candidateCoversData, IMessageBoxService messageBoxService = null)
        {
            return new CandidateCoversDataChecker(candidateCoversData, messageBoxService);
        }
    }
}
