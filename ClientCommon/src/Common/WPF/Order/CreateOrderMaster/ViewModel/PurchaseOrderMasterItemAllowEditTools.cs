/*
 * Gives the purchase step of the order master one edit-permission flag per field, each a read-only
 * property named after the field it governs. Most flags are fixed true or false. A few are derived
 * from OrderData: the order's non-deleted positions, its municipal type and its sum. Every flag is
 * evaluated on each read, so it follows the current order data without caching.
 */
using System.Linq;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    public class PurchaseOrderMasterItemAllowEditTools : OrderMasterItemAllowEditTools
    {
        public PurchaseOrderMasterItemVM EditObjectData => vm as PurchaseOrderMasterItemVM;
        public PurchaseOrderMasterItemAllowEditTools(PurchaseOrderMasterItemVM vm) : base(vm)
        {
        }
        /// <summary>
        /// Locked once any non-deleted position's actual OKPD is marked OnlineCompetition;
        /// positions with a null OkpdActual count as not marked.
        /// </summary>
        public bool CompetitionType => !OrderData.Positions.Any(x => !x.IsDeleted && (x.OkpdActual?.OnlineCompetition ?? false));

        public bool PlacingWayId => true;

        public bool IsCentralizedPurchase => false;

        public bool AuthorizedAgencyName => false;

        public bool ForJointTrades => false;

        public bool OrganizerName => false;

        public bool TradePlatformId => true;

        public bool CompetitionCh19St48 => true;

        /// <summary>
        /// Bounds are inclusive: type 3 with a sum of 120,000,000 is editable, while 250,000,000,
        /// or type 1 at any sum, is locked.
        /// </summary>
        public bool BankingSupportId => OrderData.MunicipalTypeId == 3 && OrderData.OrderSum >= 50000000m && OrderData.OrderSum <= 200000000m;

        public bool BankingSupportDocument => true;

        public bool OfferGuarantee => true;

        public bool ContractGuarantee => true;

        public bool Prepayment => true;

        public bool DeliveryPlaceAddress => true;

        public bool DeliveryTime => true;

        public bool ParticipantsIsSMP => true;

        public bool SubcontractorIsSMP => true;

        /// <summary>
        /// Locked as soon as any non-deleted position is marked DisabledsUnions; deleted positions
        /// never lock it.
        /// </summary>
        public bool DisabilityOrganizationsAdvantages => !OrderData.Positions.Any(x => !x.IsDeleted && x.DisabledsUnions);

        /// <summary>
        /// Same rule as the line above, applied to positions marked CriminalExecution.
        /// </summary>
        public bool PenalSystemAdvantages => !OrderData.Positions.Any(x => !x.IsDeleted && x.CriminalExecution);

        public bool Legislation131 => true;

        public bool Legislation131NPO => true;

        public bool Legislation831 => true;

        public bool Legislation831NPO => true;

        public bool TU44 => true;

        public bool ET44312=>true;

        public bool CandidateRequirement => true;

        public bool ChangeQuantityPosibility => true;

        public bool CollectingOrder => false;

        public bool UnscrupulousSuppliers => true;

        public bool OnesideRejectionCh9St95 => true;

        public bool KO_QualificationForm => false;

        public bool ContractDateEZK => false;

        public bool EvadeConditionsEZK => false;

        public bool TermContractZK => false;

        public bool TermContractPQ => false;

        public bool DocumentsConformity => true;

        public bool SeveralContracts => true;

        public bool RestrictionSection => true;

        public bool QualityAssurance => true;

        public bool WarrantyPeriod => true;

        public bool ScopeSafeguards => true;

        public bool Warranty => true;

        public bool Training => true;

        public bool Mounting => true;

        public bool Operating => true;

        public bool WarrantyGuarantee => true;

        public bool UniformLotCriteria => true;

        public bool PaymentCalendar => true;

        public bool KOKS => true;

    }
}
