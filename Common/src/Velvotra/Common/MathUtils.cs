using System;

namespace Velvotra.Common
{
    /// <summary>
    /// Математические функции
    /// </summary>
    public static class MathUtils
    {
        /// <summary>
        /// Округление до указанного числа знаков (половина - от нуля)
        /// </summary>
        public static decimal Round(decimal value, int decimals)
        {
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }
    }
}
