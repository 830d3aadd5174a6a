using System;

namespace Velvotra.Common.WPF.Planning
{
    /// <summary>
    /// Общие настройки шаблонов совместных торгов.
    /// </summary>
    public static class CoopCompTemplateStaticMethod
    {
        /// <summary>
        /// Где в шаблоне хранятся коды ОКВЭД: параметр UseOKBEDCodesInTemplate ("Row", "Pos",
        /// "Product"), иначе на уровне закупки.
        /// </summary>
        public static Constants.ElementLevel OkvedCodesLocation
        {
            get
            {
                string value = Parameters.Instance.GetValue("UseOKBEDCodesInTemplate");
                foreach (Constants.ElementLevel level in new[] { Constants.ElementLevel.Row, Constants.ElementLevel.Pos, Constants.ElementLevel.Product })
                    if (string.Equals(value, level.ToString(), StringComparison.CurrentCultureIgnoreCase))
                        return level;
                return Constants.ElementLevel.Pur;
            }
        }
    }
}
