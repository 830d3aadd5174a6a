/*
 * Opens the modal criteria voting window for a competition session and reports whether it closed
 * with a positive result.
 */
using System;
using DevExpress.Mvvm;
using Velvotra.Common.WPF.ParticipantsApplications.Services.Interfaces;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Voting;
using Velvotra.Common.WPF.Voting.Infrastructure.Services.Inerfaces;
using Velvotra.Common.WPF.Voting.ViewModels.HolderVms;

namespace Velvotra.Common.WPF.ParticipantsApplications.Services
{
    public class OpenVotingCriteriaService : IOpenVotingService
    {
        public IVotingService VotingService { get; }
        public IMessageBoxService MessageService { get; }

        public OpenVotingCriteriaService(IVotingService votingService, IMessageBoxService messageService)
        {
            VotingService = votingService;
            MessageService = messageService;
        }
        
        /// <summary>
        /// The view model gets the same message and voting services. ShowDialog's nullable result
        /// counts only true as success. Any exception while building or showing the window yields a
        /// generic message and false.
        /// </summary>
        public bool OpenVoting(int compId, int sessionTypeId, bool isReadOnly)
        {
            try
            {
                var openCompetitionVoteVm = new OpenCompetitionVoteVm(compId, sessionTypeId, MessageService, VotingService, isReadOnly);
                var wVoting = new Wnd_Voting2022(openCompetitionVoteVm)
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
