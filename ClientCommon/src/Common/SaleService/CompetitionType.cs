namespace Velvotra.Common.SaleService
{
    /// <summary>
    /// Коды видов торгов (поле Type торгов), с которыми форма параметров лота сравнивает вид торгов-int:
    /// те же значения, что у Constants.CompetitionType.
    /// </summary>
    public static class CompetitionType
    {
        public const int CommonAuction = (int)Constants.CompetitionType.CommonAuction;
        public const int ClosedAuction = (int)Constants.CompetitionType.ClosedAuction;
        public const int MultilotOnline = (int)Constants.CompetitionType.MultilotOnline;
    }
}
