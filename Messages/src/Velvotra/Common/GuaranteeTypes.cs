namespace Velvotra.Common
{
    /// <summary>
    /// Вид обеспечения (в потоке — как Int32).
    /// </summary>
    public enum GuaranteeTypes
    {
        OfferGuarantee = 1,
        ContractGuarantee = 2,
        WarrantyGuarantee = 3,
        Prepayment = 4,
        PrepaymentGuarantee = Prepayment, // мастер заявки (GuaranteeExtension)
        // имена, под которыми интеграция с 1С (ClientOperator) пишет обеспечение заявки и контракта
        ApplicationSecurity = OfferGuarantee,
        OrderGuarantee = OfferGuarantee,
        Requests = OfferGuarantee,
        ContractSecurity = ContractGuarantee,
        ExecutionGuarantee = ContractGuarantee,
        Contract = ContractGuarantee,
        Offer = OfferGuarantee, Warranty = WarrantyGuarantee // окно заявки (ClientOperator Wnd_OrderEdit)
    }
}
