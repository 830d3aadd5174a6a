// Written from its callers: the directory of budget types (main menu), edited and
// saved by SaveTypeBudgetList (the added, changed and deleted types, told by their State).
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    public class Wnd_CatalogTypeBudget : DirectoryWindow
    {
        public Wnd_CatalogTypeBudget()
            : base("Справочник КФО", false, () => ServerProxyCommon.Instance.GetTypeBudgetList().TypeBudgetList)
        {
            EnableEditing(changes => ServerProxyCommon.Instance.SaveTypeBudgetList(changes.Marked<TypeBudget>(type => type.SetChanged(), type => type.Delete())),
                () => new TypeBudget(string.Empty, string.Empty, 0, null, null, null, null));
        }
    }
}
