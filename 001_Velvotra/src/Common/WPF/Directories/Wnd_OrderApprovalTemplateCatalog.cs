// Written from its callers (declared nowhere in the first commit): the order approval templates (main menu).

namespace Velvotra.Common.WPF
{
    public class Wnd_OrderApprovalTemplateCatalog : DirectoryWindow
    {
        public Wnd_OrderApprovalTemplateCatalog()
            : base("Шаблоны согласования заявок", false, () => ServerProxyCommon.Instance.GetOrderApprovalTemplateCatalog(null))
        {
        }
    }
}
