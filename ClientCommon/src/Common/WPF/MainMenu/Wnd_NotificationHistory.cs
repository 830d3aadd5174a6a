// Written from its callers: "История уведомлений" of the main menu, the notifications sent to the user
// (all pages of the register).
using Velvotra.Messages;

namespace Velvotra.Common.WPF
{
    public class Wnd_NotificationHistory : DirectoryWindow
    {
        public Wnd_NotificationHistory()
            : base("История уведомлений", false, AllPages((first, count) => ServerProxyCommon.Instance.GetRegistryNotifications(new FilterDictionary(), first, count)))
        {
        }
    }
}
