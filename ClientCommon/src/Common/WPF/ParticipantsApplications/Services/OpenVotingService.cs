// Written from its callers: opens the common 2022 voting of a competition (CandidateCoversDataVmFactory), as OpenVotingCriteriaService does for criteria voting.
using System;
using DevExpress.Mvvm;
using Velvotra.Common.WPF.ParticipantsApplications.Services.Interfaces;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Voting;
using Velvotra.Common.WPF.Voting.Infrastructure.Services.Inerfaces;
using Velvotra.Common.WPF.Voting.ViewModels.HolderVms;

namespace Velvotra.Common.WPF.ParticipantsApplications.Services
{
    public class OpenVotingService : IOpenVotingService
    {
        public IVotingService VotingService { get; }
        public IMessageBoxService MessageService { get; }

        public OpenVotingService(IVotingService votingService, IMessageBoxService messageService)
        {
            VotingService = votingService;
            MessageService = messageService;
        }

        public bool OpenVoting(int compId, int sessionTypeId, bool isReadOnly)
        {
            try
            {
                var commonVotingVm = new CommonVotingVm(compId, sessionTypeId, MessageService, VotingService, isReadOnly);
                var wVoting = new Wnd_Voting2022(commonVotingVm)
                {
                    Owner = ApplicationExstension.CurrentWindow,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                };
                return wVoting.ShowDialog() == true;
            }
            catch (Exception)
            {
                MessageService?.Show("Произошла ошибка при работе с голосованием.");
                return false;
            }
        }
    }
}
