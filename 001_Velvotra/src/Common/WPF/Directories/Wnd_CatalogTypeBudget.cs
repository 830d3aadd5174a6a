// Written from its callers (declared nowhere in the first commit): the directory of budget types (main menu).

namespace Velvotra.Common.WPF
{
    public class Wnd_CatalogTypeBudget : DirectoryWindow
    {
        public Wnd_CatalogTypeBudget()
            : base("Справочник КФО", false, () => ServerProxyCommon.Instance.GetTypeBudgetList().TypeBudgetList)
        {
        }
    }
}
