// Written from its callers: the custom classifier (main menu).
// SaveCatalogCustom takes the whole classifier (what is left out is the server's to remove): the items as edited go to it.
using System.Linq;
using Velvotra.Messages;

namespace Velvotra.Common.WPF
{
    public class Wnd_CatalogCustom : DirectoryWindow
    {
        public Wnd_CatalogCustom(bool selectMode)
            : base("Произвольный классификатор", selectMode, () => ServerProxyCommon.Instance.GetCatalogCustom())
        {
            if (!selectMode)
                EnableEditing(changes => ServerProxyCommon.Instance.SaveCatalogCustom(changes.Items.Cast<CatalogCustomItem>().ToArray()),
                    () => new CatalogCustomItem { Code = string.Empty, Name = string.Empty });
        }
    }
}
