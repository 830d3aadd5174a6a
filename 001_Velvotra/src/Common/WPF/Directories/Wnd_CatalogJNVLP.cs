// Written from its callers (declared nowhere in the first commit): the directory of vital and essential medicines (main menu).
using Velvotra.Messages;

namespace Velvotra.Common.WPF
{
    public class Wnd_CatalogJNVLP : DirectoryWindow
    {
        public Wnd_CatalogJNVLP(bool selectMode)
            : base("Справочник ЖНВЛП", selectMode, () => ServerProxyCommon.Instance.GetCatalogJNVLP(1, PageRows, new FilterDictionary()))
        {
        }
    }
}
