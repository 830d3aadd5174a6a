// Written from its callers: the directory of special territories (main menu),
// edited and saved by SaveCatalogRegionSubdomains (the changed records of the catalog).

namespace Velvotra.Common.WPF
{
    public class Wnd_CatalogRegionSubdomains : DirectoryWindow
    {
        public Wnd_CatalogRegionSubdomains()
            : base("Справочник особых территорий", false, () => ServerProxyCommon.Instance.GetCatalogRegionSubdomains())
        {
            EnableEditing(changes => ServerProxyCommon.Instance.SaveCatalogRegionSubdomains(changes.ChangedRows), null);
        }
    }
}
