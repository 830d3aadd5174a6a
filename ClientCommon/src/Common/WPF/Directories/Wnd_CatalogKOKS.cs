// Written from its callers: the directory of capital construction objects (main menu).

namespace Velvotra.Common.WPF
{
    public class Wnd_CatalogKOKS : DirectoryWindow
    {
        public Wnd_CatalogKOKS()
            : base("Каталог ОКС", false, () => ServerProxyCommon.Instance.GetCatalogKOKS(null, null))
        {
        }

        // Единственный вызывающий (меню) открывает каталог с AllowEdit = false, и в первой версии нет операции,
        // которая сохраняет каталог ОКС: окно каталог только показывает.
        public bool AllowEdit { get; set; }
    }
}
