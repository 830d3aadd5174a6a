/*
 * Exposes one static getter per document kind, each returning a ready contract for the
 * attached-documents code. Despite the class name, every read constructs a new instance, so two
 * reads never return the same object. Each construction binds to ServerProxyCommon.Instance as it
 * is at that moment.
 */
namespace Velvotra.Common.WPF.AttachedDocuments.Partition
{
    public static class ContractSingleton
    {
        public static ContractPurchasePlan PurchasePlan
        {
            // Changing a delegate on the returned object affects only that instance, not later
            // reads.
            get { return new ContractPurchasePlan(); }
        }

        public static ContractPurchasePlan223 PurchasePlan223
        {
            get { return new ContractPurchasePlan223(); }
        }

        public static ContractListGWS ListGWS
        {
            get { return new ContractListGWS(); }
        }

        public static ContractCheckList CheckList
        {
            get { return new ContractCheckList(); }
        }

        public static ContractPreliminaryOrder PreliminaryOrder
        {
            get { return new ContractPreliminaryOrder(); }
        }

        public static ContractTenderPlan TenderPlan
        {
            get { return new ContractTenderPlan(); }
        }

        public static ContractRegistrationRequest RegistrationRequest
        {
            get { return new ContractRegistrationRequest(); }
        }

        public static ContractInterdepartmentalComissionSession InterdepartmentalComissionSession
        {
            get { return new ContractInterdepartmentalComissionSession(); }
        }
    }
}
