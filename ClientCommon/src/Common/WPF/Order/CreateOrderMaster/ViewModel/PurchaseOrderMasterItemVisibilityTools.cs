/*
 * Gives the purchase step of the order master one visibility flag per field, using mostly the same
 * property names as the edit-permission flags. The flags draw on a global parameter, the view
 * model's placing-way kind (auction or competition, quotation query, offers query), order
 * checkboxes, sum thresholds, positions, and whether quality assurance text is filled. Each flag
 * is evaluated on every read.
 */
using System.Linq;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    public class PurchaseOrderMasterItemVisibilityTools : OrderMasterItemVisibilityTools
    {
        public PurchaseOrderMasterItemVM EditObjectData => Vm as PurchaseOrderMasterItemVM;
        public PurchaseOrderMasterItemVisibilityTools(PurchaseOrderMasterItemVM vm) : base(vm)
        {
        }
        public bool CompetitionType => true;

        /// <summary>
        /// Shown only when the "UsePlacingWay" parameter is on and the view model reports an
        /// auction or competition.
        /// </summary>
        public bool PlacingWayId => Parameters.Instance["UsePlacingWay"] && EditObjectData.AuctionOrCompetition;

        public bool IsCentralizedPurchase => true;

        /// <summary>
        /// The agency name appears only once the centralized purchase checkbox is set;
        /// OrganizerName below follows ForJointTrades the same way.
        /// </summary>
        public bool AuthorizedAgencyName => OrderData.IsCentralizedPurchase;

        public bool ForJointTrades => true;

        public bool OrganizerName => OrderData.ForJointTrades;

        public bool TradePlatformId => true;

        public bool CompetitionCh19St48 => EditObjectData?.IsCompetition ?? false;

        /// <summary>
        /// Type 1 needs a sum strictly above 100,000,000, so exactly 100,000,000 hides the field.
        /// Type 3 shows it from 50,000,000 with no upper bound, while the edit flag stops at
        /// 200,000,000.
        /// </summary>
        public bool BankingSupportId => (OrderData.MunicipalTypeId == 1 && OrderData.OrderSum > 100000000m) ||
                                        (OrderData.MunicipalTypeId == 3 && OrderData.OrderSum >= 50000000m);

        /// <summary>
        /// The supporting document shows only when the chosen BankingSupportId matches a dictionary
        /// entry whose Value is not "NOT_REQUIRED"; an unset or unknown id hides it.
        /// </summary>
        public bool BankingSupportDocument => OrderDictionaries.BankingSupports.Any(x => OrderData.BankingSupportId == x.Id && x.Value != "NOT_REQUIRED");

        public bool OfferGuarantee => EditObjectData?.AuctionOrCompetition ?? false;

        public bool ContractGuarantee => true;

        public bool Prepayment => EditObjectData?.AuctionOrCompetition ?? false;

        public bool DeliveryPlaceAddress => true;

        public bool DeliveryTime => true;

        /// <summary>
        /// Shown for sums up to and including 20,000,000.
        /// </summary>
        public bool ParticipantsIsSMP => OrderData.OrderSum <= 20000000m;

        /// <summary>
        /// Shown whenever ParticipantsIsSMP is anything but true, so the two SMP options never both
        /// apply.
        /// </summary>
        public bool SubcontractorIsSMP => EditObjectData.ParticipantsIsSMP != true;

        /// <summary>
        /// This and PenalSystemAdvantages are the exact inverse of the matching edit flags, so
        /// these fields are visible precisely when they are locked.
        /// </summary>
        public bool DisabilityOrganizationsAdvantages => OrderData.Positions.Any(x => !x.IsDeleted && x.DisabledsUnions);

        public bool PenalSystemAdvantages => OrderData.Positions.Any(x => !x.IsDeleted && x.CriminalExecution);

        public bool Legislation131 => true;

        public bool Legislation131NPO => true;

        public bool Legislation831 => true;

        public bool Legislation831NPO => true;

        public bool TU1131 => true;

        public bool TOVNPIVR => true;

        public bool TU44 => true;

        public bool ET44312 => OrderData.IsServiceCompetitionGroup;

        public bool ETP44312 => true;

        public bool CandidateRequirement => true;

        public bool ChangeQuantityPosibility => true;

        public bool CollectingOrder => false;

        public bool UnscrupulousSuppliers => true;

        public bool OnesideRejectionCh9St95 => true;

        /// <summary>
        /// Comparing with true makes a null view model count as neither competition nor offers
        /// query.
        /// </summary>
        public bool KO_QualificationForm => EditObjectData?.IsCompetition == true || EditObjectData?.IsOffersQuery == true;

        public bool ContractDateEZK => EditObjectData?.IsQuotationQuery == true;

        public bool EvadeConditionsEZK => EditObjectData?.IsQuotationQuery == true;

        public bool TermContractZK => EditObjectData?.IsQuotationQuery == true;

        public bool TermContractPQ => EditObjectData?.IsOffersQuery == true;

        public bool DocumentsConformity => true;

        public bool SeveralContracts => true;

        public bool RestrictionSection => true;

        public bool QualityAssurance => true;

        //Гарантийный срок
        public bool WarrantyPeriod => !string.IsNullOrEmpty(EditObjectData.QualityAssurance);

        //Объем гарантийного обслуживания
        public bool ScopeSafeguards => !string.IsNullOrEmpty(EditObjectData.QualityAssurance);

        public bool Warranty => true;

        public bool Training => true;

        public bool Mounting => true;

        public bool Operating => true;

        //Обеспечение гарантийных обязательств
        public bool WarrantyGuarantee => !string.IsNullOrEmpty(EditObjectData.QualityAssurance);

        public bool UniformLotCriteria => EditObjectData?.IsCompetition == true || EditObjectData?.IsOffersQuery == true;

        public bool PaymentCalendar => true;

        /// <summary>
        /// Same rule as KOKSEnabled in PaymentCalendarVM, but it reads the view model's
        /// PlacingWayId instead of OrderData's.
        /// </summary>
        public bool KOKS => Catalogs.PlacingWays.FirstOrDefault(x => x.Id == EditObjectData?.PlacingWayId)?.ConstructionWorks ?? false;
    }
}
