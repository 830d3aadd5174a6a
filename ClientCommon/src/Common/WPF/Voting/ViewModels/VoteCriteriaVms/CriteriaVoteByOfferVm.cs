/*
 * Per-offer view model for criteria scoring: it pairs one CriteriaVote with the list of offer
 * criteria and exposes one row view model per criterion, in the criteria list's order. The
 * constructor matches each criterion to a non-deleted row of the vote by LotCriteriaId. When none
 * exists, it appends a new row with an Id below every Id already present, so the vote gains rows
 * as a side effect of being displayed.
 */
#region using

using Velvotra.Messages.Entities.Votings.Voting2022;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

#endregion

namespace Velvotra.Common.WPF.Voting.ViewModels.VoteCriteriaVms
{
    public class CriteriaVoteByOfferVm : BaseViewModel
    {
        #region Bool Properties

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

        #endregion

        #region Readonly

        public CriteriaVote CriteriaVote { get; }

        #endregion

        #region Enumerable Readonly

        public IEnumerable<OfferCriteria> OfferCriterias { get; }

        public string CoverName
        {
            get { return CriteriaVote.CoverName; }
        }

        public string CandidateName
        {
            get { return CriteriaVote.CandidateName; }
        }

        #endregion

        #region Properties

        private CriteriaVoteRowVm _selectedCriteiaIndicator;

        public CriteriaVoteRowVm SelectedCriteiaIndicator
        {
            get { return _selectedCriteiaIndicator; }
            set
            {
                _selectedCriteiaIndicator = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Enumerable Properties

        public ObservableCollection<CriteriaVoteRowVm> CriteiaIndicators { get; set; } =
            new ObservableCollection<CriteriaVoteRowVm>();

        #endregion

        #region Constructors

        public CriteriaVoteByOfferVm(CriteriaVote criteriaVote, IEnumerable<OfferCriteria> offerCriterias, bool allowEdit)
        {
            CriteriaVote = criteriaVote;
            OfferCriterias = offerCriterias;
            AllowEdit = allowEdit;
            FillCriteriaVoteRows();
        }

        /// <summary>
        /// Leaves CriteriaVote and OfferCriterias null and the row list empty; CriteriaVoteVm's
        /// parameterless constructor uses it.
        /// </summary>
        public CriteriaVoteByOfferVm()
        {
            AllowEdit = true;
        }

        #endregion

        #region Methods

        private void FillCriteriaVoteRows()
        {
            // Cleared first so a repeated fill does not duplicate rows.
            CriteiaIndicators.Clear();

            foreach (var offerCriteria in OfferCriterias)
            {
                // Deleted rows are skipped, so a criterion whose only row is deleted gets a fresh
                // row. If several live rows match, the first one is used.
                var criteriaVoteRow = CriteriaVote.CriteriaVoteRows.Where(x => !x.IsDeleted)
                    .FirstOrDefault(x => x.LotCriteriaId == offerCriteria.LotCriteriaId) ??
                                      AddNewCriteria(offerCriteria.LotCriteriaId);
                CriteiaIndicators.Add(new CriteriaVoteRowVm(criteriaVoteRow, offerCriteria));
            }
        }

        /// <summary>
        /// The new Id is one less than the smallest Id present, counting deleted rows, or -1 for an
        /// empty list. For example, Ids -1 and 3 give -2, which keeps it distinct from every
        /// existing row.
        /// </summary>
        private CriteriaVoteRow AddNewCriteria(int lotCriteriaId)
        {
            var result = new CriteriaVoteRow
            {
                Id = CriteriaVote.CriteriaVoteRows.Any()
                    ? CriteriaVote.CriteriaVoteRows.Min(x => x.Id) - 1
                    : -1,
                LotCriteriaId = lotCriteriaId,
            };
            // Added to the vote's own row list, so marks entered through the row view model are
            // stored in the voting data.
            CriteriaVote.CriteriaVoteRows.Add(result);
            return result;
        }

        #endregion
    }
}
