// Written from its callers (declared nowhere in the first commit): the directory of capital construction objects (main menu).

namespace Velvotra.Common.WPF
{
    public class Wnd_CatalogKOKS : DirectoryWindow
    {
        public Wnd_CatalogKOKS()
            : base("Каталог ОКС", false, () => ServerProxyCommon.Instance.GetCatalogKOKS(null, null))
        {
        }

        // справочник только просматривается; правка в этом окне не предусмотрена
        public bool AllowEdit { get; set; }
    }
}
