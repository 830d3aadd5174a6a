// Written from its callers: the register of small and medium businesses (main menu),
// edited and saved by SaveCatalogSMP.
using Velvotra.Messages;

namespace Velvotra.Common.WPF
{
    public class Wnd_CatalogSMP : DirectoryWindow
    {
        public Wnd_CatalogSMP()
            : base("Реестр субъектов малого и среднего предпринимательства", false, AllPages((first, count) => ServerProxyCommon.Instance.GetCatalogSMP(first, count, new FilterDictionary())))
        {
            EnableEditing(changes => ServerProxyCommon.Instance.SaveCatalogSMP(changes.ChangedRows), null);
        }
    }
}
