/*
 * Electronic-auction cover list built on the quotation-query list. It inherits that behaviour,
 * including marking every cover Allowed on construction. It changes only the document-editing
 * permission (EA20), a fixed offer session type id, a visible offer date and a second-voting flag
 * that starts true.
 */
using Velvotra.Common.WPF.ParticipantsApplications.Services;
using Velvotra.Common.WPF.ParticipantsApplications.Services.CandidateCoverVmFactories;
using Velvotra.Common.WPF.ParticipantsApplications.Services.Interfaces;
using Velvotra.Common.WPF.ParticipantsApplications.ViewModels.CandidateCoversVms.CoverVMs;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages;
using Velvotra.Messages.Covers2022;
using Velvotra.Security;
using DevExpress.Mvvm;

namespace Velvotra.Common.WPF.ParticipantsApplications.ViewModels.CandidateCoversVms
{
    //Электронный аукцион
    public class ElectronicAuctionCoversVm : QuotationQueryInElectronicFormCoversVm
    {
        public ElectronicAuctionCoversVm(CandidateCoversData2022 candidateCoversData, CandidateCoverDirectories candidateCoverDirectories,
            CoverVmFactory coverVmFactory, IOpenVotingService openVotingService, ICandidateCoverManager candidateCoverManager, IMessageBoxService messageBoxService = null)
            : base(candidateCoversData, candidateCoverDirectories, coverVmFactory, openVotingService, candidateCoverManager, messageBoxService)
        {
        }

        public override bool AllowEditDocuments =>
            AllowEdit && PermissionSet.LocalPermissions["EA20", "EditCoverDocuments"];

        public override int OfferSessionTypeId => 57;

        public override bool OfferDateIsVisible => true;

        /// <summary>
        /// Declares its own field under the same name as the parent's. The property starts true,
        /// and its setter writes only this field, never the parent or base backing fields.
        /// </summary>
        private bool _isSecondVotingChecked = true;
        public override bool IsSecondVotingChecked
        {
            get => _isSecondVotingChecked;
            set
            {
                _isSecondVotingChecked = value;
                OnPropertyChanged();
            }
        }
    }
}
