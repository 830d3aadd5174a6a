// Written from its callers (declared nowhere in the first commit): the ticket categories (main menu).

namespace Velvotra.Common.WPF
{
    public class Wnd_TicketCategoryList : DirectoryWindow
    {
        public Wnd_TicketCategoryList()
            : base("Категории обращений", false, () => ServerProxyCommon.Instance.GetTicketCategories())
        {
        }
    }
}
