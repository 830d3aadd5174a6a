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
        Prepayment = 4
    }
}
