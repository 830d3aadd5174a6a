// Written from its caller LotParametersEditForm.
namespace Velvotra.Common.Competition
{
    /// <summary>
    /// Способ проведения аукциона: коды, что возвращает ServerProxyCommon.GetCompetitionPlacingWay.
    /// Коды в коде не приведены: взяты по порядку.
    /// </summary>
    public static class CompetitionPlacingWay
    {
        public const int JapanAuction = 1;
        public const int DutchAuction = 2;
        public const int TotalPceAuction = 3;
        public const int AntiDutch = 4;
        public const int BLimitedRefactory = 5;
    }
}
