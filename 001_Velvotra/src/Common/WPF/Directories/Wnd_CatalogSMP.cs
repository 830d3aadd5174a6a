// Written from its callers (declared nowhere in the first commit): the register of small and medium businesses (main menu).
using Velvotra.Messages;

namespace Velvotra.Common.WPF
{
    public class Wnd_CatalogSMP : DirectoryWindow
    {
        public Wnd_CatalogSMP()
            : base("Реестр субъектов малого и среднего предпринимательства", false, () => ServerProxyCommon.Instance.GetCatalogSMP(1, PageRows, new FilterDictionary()))
        {
        }
    }
}
