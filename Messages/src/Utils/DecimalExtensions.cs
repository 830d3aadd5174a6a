namespace Velvotra.Common
{
    public static class DecimalExtensions
    {
        /// <summary>
        /// Округление до указанного числа знаков (как MathUtils.Round).
        /// </summary>
        public static decimal Round(this decimal value, int decimals)
        {
            return MathUtils.Round(value, decimals);
        }
    }
}
