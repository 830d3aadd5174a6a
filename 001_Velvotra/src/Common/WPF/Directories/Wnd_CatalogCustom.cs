// Written from its callers (declared nowhere in the first commit): the custom classifier (main menu).

namespace Velvotra.Common.WPF
{
    public class Wnd_CatalogCustom : DirectoryWindow
    {
        public Wnd_CatalogCustom(bool selectMode)
            : base("Произвольный классификатор", selectMode, () => ServerProxyCommon.Instance.GetCatalogCustom())
        {
        }
    }
}
