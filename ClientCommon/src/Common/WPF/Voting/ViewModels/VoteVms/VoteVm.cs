// Written from its callers: the common vote part of the 2022 voting window (CommonVotingVm, OpenCompetitionVoteVm).
using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common.WPF.Voting.Infrastructure.Services.Inerfaces;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Votings;
using Velvotra.Messages.Entities.Votings.Voting2022;
using Velvotra.Messages.Votings;

namespace Velvotra.Common.WPF.Voting.ViewModels.VoteVms
{
    /// <summary>
    /// Решения по заявкам участников (источникам голосования)
    /// </summary>
    public class VoteVm : BaseViewModel
    {
        private bool _allowEdit;
        public bool AllowEdit
        {
            get { return _allowEdit; }
            set
            {
                _allowEdit = value;
                OnPropertyChanged();
            }
        }

        private bool _isDataLoaded;
        public bool IsDataLoaded
        {
            get { return _isDataLoaded; }
            set
            {
                _isDataLoaded = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Вызывается при изменении результата по заявке
        /// </summary>
        public Action ResultChanged { get; set; }

        public List<VotingSourceVm> VotingSources { get; } = new List<VotingSourceVm>();

        public VoteVm()
        {
        }

        public VoteVm(VotingData2022 data, VotingDirectories directories, IVotingService votingService, bool allowEdit, bool isDataLoaded)
        {
            AllowEdit = allowEdit;
            IsDataLoaded = isDataLoaded;
            VotingSources = data.VotingSources.Where(x => !x.IsDeleted)
                .Select(x => new VotingSourceVm(x, data.ComissionMembers) { Changed = s => { votingService.SetCommonResult(s); ResultChanged?.Invoke(); } }).ToList();
        }
    }

    /// <summary>
    /// Заявка участника в голосовании
    /// </summary>
    public class VotingSourceVm : BaseViewModel
    {
        public VotingSource Source { get; }

        public string CandidateName => Source.CandidateName;

        public string CoverName => Source.CoverName;

        public bool? Result => Source.Result;

        /// <summary>
        /// Голоса членов комиссии
        /// </summary>
        public List<VotingRow> Votings => Source.Votings.Where(x => !x.IsDeleted).ToList();

        /// <summary>
        /// Голоса членов комиссии в окне голосования
        /// </summary>
        public List<MemberVoteVm> MemberVotes { get; }

        public Action<VotingSourceVm> Changed { get; set; }

        public VotingSourceVm(VotingSource source, List<ComissionMember> members)
        {
            Source = source;
            MemberVotes = Votings.Select(x => new MemberVoteVm(this, x, members.Find(m => m.Id == x.CompetitionWorkGroupId)?.Name)).ToList();
        }

        /// <summary>
        /// Голос члена комиссии: после изменения пересчитывается общий результат
        /// </summary>
        public void SetVote(VotingRow row, bool? vote)
        {
            row.VoteResult = vote;
            Changed?.Invoke(this);
            OnPropertyChanged(nameof(Result));
        }
    }

    /// <summary>
    /// Голос члена комиссии по заявке: ставится через SetVote заявки
    /// </summary>
    public class MemberVoteVm
    {
        private readonly VotingSourceVm _source;
        private readonly VotingRow _row;

        public string MemberName { get; }

        public bool? Vote
        {
            get { return _row.VoteResult; }
            set { _source.SetVote(_row, value); }
        }

        public MemberVoteVm(VotingSourceVm source, VotingRow row, string memberName)
        {
            _source = source;
            _row = row;
            MemberName = memberName;
        }
    }
}
