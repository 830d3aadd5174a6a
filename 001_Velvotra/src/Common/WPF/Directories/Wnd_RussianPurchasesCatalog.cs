// Written from its callers (declared nowhere in the first commit): the minimum share of Russian goods (main menu).
using Velvotra.Messages;

namespace Velvotra.Common.WPF
{
    public class Wnd_RussianPurchasesCatalog : DirectoryWindow
    {
        public Wnd_RussianPurchasesCatalog(bool selectMode)
            : base("Минимальная обязательная доля закупок российских товаров", selectMode, () => ServerProxyCommon.Instance.GetRussianPurchaseCatalog(1, PageRows, new FilterDictionary()).RussianPurchaseList)
        {
        }
    }
}
