// Written from its callers: the user's notifications (GlobalClientInfo.Notifications).
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Messages;

namespace Velvotra.Client.Common.WPF
{
    public class Wnd_Notifications : DirectoryWindow
    {
        private Wnd_Notifications(NotificationMessage[] items)
            : base("Уведомления", false, () => items)
        {
        }

        /// <summary>
        /// Показывает уведомления пользователя; без showAlways (при запуске) окно не открывается, если уведомлений нет.
        /// </summary>
        public static void ShowNotifications(object owner, bool showAlways = false)
        {
            var items = GlobalClientInfo.Notifications ?? new NotificationMessage[0];
            if (items.Length == 0 && !showAlways)
                return;
            new Wnd_Notifications(items) { OwnerAny = owner }.ShowDialog();
        }
    }
}
