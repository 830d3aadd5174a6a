// Written from its callers: the ticket categories (main menu), edited and saved by
// SaveTicketCategory, one category at a time (a deleted one in RowState Deleted); a category is deleted only
// when CheckTicketCategoryBeforeDelete has nothing against it.
using System;
using System.Linq;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    public class Wnd_TicketCategoryList : DirectoryWindow
    {
        public Wnd_TicketCategoryList()
            : base("Категории обращений", false, () => ServerProxyCommon.Instance.GetTicketCategories())
        {
            EnableEditing(changes =>
            {
                foreach (TicketCategory category in changes.Deleted.Cast<TicketCategory>())
                {
                    string reason = ServerProxyCommon.Instance.CheckTicketCategoryBeforeDelete(category.CategoryId);
                    if (!string.IsNullOrEmpty(reason))
                        throw new ApplicationException(reason);
                }
                foreach (TicketCategory category in changes.Marked<TicketCategory>(item => item.SetModify(), item => item.Delete()))
                    ServerProxyCommon.Instance.SaveTicketCategory(category);
            }, () => new TicketCategory());
        }
    }
}
