using System.Collections.Generic;
using System.Linq;
using System.Windows.Interop;
using Velvotra.Common.WPF;
using Velvotra.Messages;
using Velvotra.Security;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Выбор нового статуса записи реестра (торги, заявки, контракты, предложения, обсуждения, строки плана).
    /// Предлагаются статусы, отличные от текущего, на которые разрешён переход правом
    /// [группа, "ТЕКУЩИЙ-НОВЫЙ"], например ["OfferPriceChangeStatus", "NEW-PUBLISHED"].
    /// </summary>
    public static class ChangeCompeitionStatusDialog
    {
        /// <summary>
        /// Возвращает код выбранного статуса или null, если выбор отменён.
        /// </summary>
        public static string ChangeStatus(System.Windows.Forms.IWin32Window owner, string permissionGroup, string currentStatus,
                                          IEnumerable<MyItems> statuses, string title)
        {
            var allowed = statuses
                .Where(s => s.Value != currentStatus && PermissionSet.LocalPermissions[permissionGroup, currentStatus + "-" + s.Value])
                .GroupBy(s => s.Value)
                .ToDictionary(g => g.Key, g => g.First().Name);

            var wnd = new Wnd_ChangeStatusCommon(allowed) { Title = title };
            if (owner != null)
                new WindowInteropHelper(wnd).Owner = owner.Handle;
            return wnd.ShowDialog() == true ? wnd.SelectedStatusId : null;
        }

        public static string ChangeStatus(string permissionGroup, string currentStatus, List<MyItems> statuses, string title)
        {
            return ChangeStatus(null, permissionGroup, currentStatus, statuses, title);
        }
    }
}
