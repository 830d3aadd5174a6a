/*
 * Row view model for one criterion of one offer. Name, type, weight and ids are copied once from
 * the OfferCriteria, while CriteriaOffer, Mark and Rating read and write straight through to the
 * underlying CriteriaVoteRow, so edits land in the voting data. Each setter returns early for an
 * unchanged value, and raises change notification only after an actual write.
 */
using Velvotra.Messages.Entities.Votings.Voting2022;

namespace Velvotra.Common.WPF.Voting.ViewModels.VoteCriteriaVms
{
    public class CriteriaVoteRowVm : BaseViewModel
    {
        #region Properties

        public CriteriaVoteRow Source { get; }
        public string CriteriaName { get; set; }
        public string BestOfferTypeName { get; set; }
        public decimal WeightingFactor { get; set; }

        public int CriteriaId { get; set; }

        public int ParentId { get; set; }

        public string CriteriaOffer
        {
            get { return Source?.CriteriaOffer; }
            set
            {
                // Equal values, including null on both sides for the nullable decimals below,
                // cause no write and no notification.
                if (Source?.CriteriaOffer == value)
                {
                    return;
                }
                Source.CriteriaOffer = value;
                OnPropertyChanged();
            }
        }

        public decimal? Mark
        {
            get { return Source?.Mark; }
            set
            {
                if (Source?.Mark == value)
                {
                    return;
                }
                Source.Mark = value;
                OnPropertyChanged();
            }
        }

        public decimal? Rating
        {
            get { return Source?.Rating; }
            set
            {
                if (Source?.Rating == value)
                {
                    return;
                }
                Source.Rating = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Values from offerCriteria are copied, so later changes to that object are not reflected
        /// in the row's name, type, weight or ids.
        /// </summary>
        public CriteriaVoteRowVm(CriteriaVoteRow source, OfferCriteria offerCriteria)
        {
            Source = source;
            BestOfferTypeName = offerCriteria.BestOfferTypeName;
            CriteriaName = offerCriteria.CriteriaName;
            WeightingFactor = offerCriteria.WeightingFactor;
            CriteriaName = offerCriteria.CriteriaName;
            CriteriaId = offerCriteria.CriteriaId;
            ParentId = offerCriteria.ParentId;
        }

        #endregion
    }

}
