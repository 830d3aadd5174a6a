// Written from its callers: the 2022 voting window (OpenVotingService, OpenVotingCriteriaService).
using System.Windows;
using Velvotra.Common.WPF.Voting.ViewModels.HolderVms;

namespace Velvotra.Common.WPF.Voting
{
    public partial class Wnd_Voting2022 : Window
    {
        public Wnd_Voting2022(BaseVoteVm voteVm)
        {
            InitializeComponent();
            DataContext = voteVm;
            Loaded += (s, e) => voteVm.LoadedCommand.Execute(null);
        }
    }
}
