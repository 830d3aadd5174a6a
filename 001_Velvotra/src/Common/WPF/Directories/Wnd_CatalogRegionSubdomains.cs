// Written from its callers (declared nowhere in the first commit): the directory of special territories (main menu).

namespace Velvotra.Common.WPF
{
    public class Wnd_CatalogRegionSubdomains : DirectoryWindow
    {
        public Wnd_CatalogRegionSubdomains()
            : base("Справочник особых территорий", false, () => ServerProxyCommon.Instance.GetCatalogRegionSubdomains())
        {
        }
    }
}
