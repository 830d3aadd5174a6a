/*
 * Loads a competition's covers data and directories from the server and keeps a checker bound to
 * the loaded data. It sends saves back to the server, turning any save exception into a single
 * error message.
 */
using System;
using System.Collections.Generic;
using DevExpress.Mvvm;
using Velvotra.Common.WPF.ParticipantsApplications.Services.Interfaces;
using Velvotra.Messages;
using Velvotra.Messages.Covers2022;

namespace Velvotra.Common.WPF.ParticipantsApplications.Services
{
    public class CoversLoadService : ICoversLoadService
    {
        public IMessageBoxService MessageBoxService { get; }

        public ICandidateCoversDataChecker CandidateCoversDataChecker { get; private set; }

        public bool IsDataLoaded { get; set; }


        public CoversLoadService(IMessageBoxService messageBoxService)
        {
            MessageBoxService = messageBoxService;
        }

        public CandidateCoversData2022 GetCandidateCoversData(int competitionId)
        {
            // Both loads clear IsDataLoaded, and nothing here sets it back to true.
            IsDataLoaded = false;
            var candidateCoversData = ServerProxyCommon.Instance.GetCandidateCoversData2022(competitionId);
            // CheckBeforeSave uses this checker, so this method must run first. The checker
            // inspects this instance, not whatever is later passed to
            // CheckAndSaveCandidateCoversData.
            CandidateCoversDataChecker = CandidateCoversDataVmFactory.CreateCandidateCoversDataCheckerInstance(candidateCoversData, MessageBoxService);
            return candidateCoversData;
        }

        public CandidateCoverDirectories GetCandidateCoversDirectories(int competitionId)
        {
            IsDataLoaded = false;
            return ServerProxyCommon.Instance.GetCandidateCoverDirectories(competitionId);
        }

        public bool CheckBeforeSave()
        {
            return CandidateCoversDataChecker.CheckCandidateCoversData();
        }

        public List<ErrorMessage> CheckAndSaveCandidateCoversData(CandidateCoversData2022 coversData)
        {
            try
            {
                return ServerProxyCommon.Instance.SaveCandidateCoversData2022(coversData);
            }
            catch (Exception)
            {
                return new List<ErrorMessage> { new ErrorMessage("Произошла ошибка при сохранении! Обратитесь в техническую поддержку.", MessageType.Error) };
            }

        }

        public bool SetItog(int competitionId)
        {
            // Forwards the competition id to CompAutoItog with the fixed arguments 10 and -1 and
            // returns its result.
            return ServerProxyCommon.Instance.CompAutoItog(competitionId, 10, -1);
        }
    }
}
