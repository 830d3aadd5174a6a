using Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.DataModel;
using Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.Form;
using Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.ViewModel;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Common.WPF.Tools.Factory;
using System.Linq;
using System.Windows;

namespace Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.Factory
{
    /// <summary>
    /// Фабрика окон
    /// </summary>
    public static class RemarksFactoryWnd
    {
        private static WindowFactory factory = new WindowFactory();

        /// <summary>
        /// Возвращает количество не закрытых окон
        /// </summary>
        public static int CountSingleWnd { get { return factory.Count(); } }

        /// <summary>
        /// Открывает окно для создания и редактирования замечаний по уведомлениям заказчикам
        /// </summary>
        /// <param name="customerNotificationId">Идентификатор уведомления заказчику</param>
        /// <param name="accesses">Доступы пользователя для методов</param>
        /// <param name="isReadOnly">Только для чтения</param>
        /// <param name="owner">Владелец окна</param>
        public static void ShowRemarksDesigner(
            int customerNotificationId, AccessToMethod accesses,
            bool isReadOnly = false, Window owner = null)
        {
            // Reuses the control of the first open edit window that belongs to the same notification;
            // otherwise a control for the passed id is built.
            DataSource.RemarksUser control = factory
                .Where(x => x.DataContext is VmRemarksDesignerEdit)
                .Select(x => (x.DataContext as VmRemarksDesignerEdit).Source.Parent.Control)
                .OfType<DataSource.RemarksUser>()
                .FirstOrDefault(x => x.CustomerNotificationId == customerNotificationId);

            // With no matching edit window open, a fresh root control is built; its entity has no parent,
            // so IsParent is true and a refresh fetches remarks for this id.
            if (control == null)
            {
                control = new DataSource.RemarksUser(new RemarksEntity())
                { CustomerNotificationId = customerNotificationId };
            }

            factory.OpenWnd<Wnd_RemarksDesigner>(
                new VmRemarksDesigner(control, isReadOnly, accesses),
                "Замечания уведомлений заказчиков", owner);
        }

        /// <summary>
        /// Открывает окно для создания и редактирования замечаний по уведомлениям заказчиков
        /// </summary>
        /// <param name="entity">Модель замечания по уведомлению заказчику</param>
        /// <param name="isReadOnly">Только для чтения</param>
        /// <param name="owner">Владелец окна</param>
        public static void ShowRemarksDesignerEdit(
            RemarksEntity entity,
            bool isReadOnly = false, Window owner = null)
        {
            // Author resolves through the control's user list, so a blank author (no control, no
            // users loaded, unknown User_Id) falls back to the plain title.
            string title = entity != null && !string.IsNullOrEmpty(entity.Author) ?
                $"Замечание: {entity.Author} от {entity.TS}" : "Замечание";

            // Always opens with default edit accesses, whatever the caller holds.
            factory.OpenWnd<Wnd_RemarksDesignerEdit>(
                new VmRemarksDesignerEdit(entity, isReadOnly, AccessToMethodEdit.Default),
                title, owner, true);
        }

        /// <summary>
        /// Открывает окно для создания и редактирования замечаний по уведомлениям заказчиков от единственной сущности
        /// </summary>
        /// <param name="entity">Сущности замечаний по уведомлению заказчику</param>
        /// <param name="accesses">Доступы пользователя для методов</param>
        /// <param name="isReadOnly">Только для чтения</param>
        /// <param name="owner">Владелец окна</param>
        public static void ShowRemarksDesignerEditSingle(
            RemarksEntity entity, AccessToMethodEdit accesses,
            bool isReadOnly = false, Window owner = null)
        {
            string title = entity != null && !string.IsNullOrEmpty(entity.Author) ?
                $"Замечание: {entity.Author} от {entity.TS}" : "Замечание";

            // Single windows are looked up by hash code later in UpdateRemarksDesignerEditSingle
            // and CloseRemarksDesignerEditSingle.
            factory.OpenWndSingle<Wnd_RemarksDesignerEdit>(
                new VmRemarksDesignerEdit(entity, isReadOnly, accesses),
                title, owner, false);
        }

        /// <summary>
        /// Обновить окно для создания и редактирования замечаний по уведомлениям заказчиков от единственной сущности
        /// </summary>
        /// <param name="hashCodes">Коды хэша оригинальных моделей</param>
        public static void UpdateRemarksDesignerEditSingle(params int[] hashCodes)
        {
            // A null array throws; an empty array does nothing, and hash codes without an open
            // window are skipped.
            foreach(int hashCode in hashCodes)
            {
                Window window = factory.GetSingle(hashCode);
                if (window != null && window.DataContext is VmRemarksDesignerEdit)
                {
                    (window.DataContext as VmRemarksDesignerEdit)?.ClickRefresh.Execute(null);
                }
            }
        }

        /// <summary>
        /// Закрыть окно для создания и редактирования замечаний по уведомлениям заказчиков от единственной сущности
        /// </summary>
        /// <param name="hashCodes">Коды хэша оригинальных моделей</param>
        public static void CloseRemarksDesignerEditSingle(params int[] hashCodes)
        {
            foreach (int hashCode in hashCodes)
            {
                // Unknown hash codes give null and are skipped.
                factory.GetSingle(hashCode)?.Close();
            }
        }

        /// <summary>
        /// Закрыть все модальные окна для создания и редактирования замечаний по уведомлениям заказчиков от единственной сущности
        /// </summary>
        public static void CloseRemarksDesignerEditSingleAll()
        {
            factory.CloseSingleAll();
        }
    }
}
