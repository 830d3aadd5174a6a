using System;
namespace Velvotra.Common.WPF.ListGWS.ViewModel
{
    [Flags()]
    public enum AccessToMethodEdit : long
    {

        Default = 1,
        // Просмотр окна - то же, что Default
        ViewThisWindow = Default,
        /// <summary>
        /// Добавить документ
        /// </summary>
        Accept = 0x00000002,
        /// <summary>
        /// Зафиксировать
        /// </summary>
        Commit = 0x00000004,
        /// <summary>
        /// Обновить
        /// </summary>
        Refresh = 0x00000008,
        /// <summary>
        /// Пропускать форму подтверждения
        /// </summary>
        SkipConfirm = 0x00000010,
        /// <summary>
        /// Добавлять
        /// </summary>
        Append = 0x00000020,

        /// <summary>
        /// Удалять
        /// </summary>
        Delete = 0x00000040,
        /// <summary>
        /// Окно выбора заказчика доступно
        /// </summary>
        SelectCustomer = 0x000000080,
        /// <summary>
        /// Просмотр дополнительных документов
        /// </summary>
        ViewAdditionalDocs = 0x000000100,
        /// <summary>
        /// Просмотр истории
        /// </summary>
        ViewHistory = 0x000000200,
        /// <summary>
        /// Изменить статус (подтвердить / отменить изменения)
        /// </summary>
        ChangeStatus = 0x000000400,
        /// <summary>
        /// Откат версии
        /// </summary>
        VersionRollback = 0x000000800,
        Fully = -1
    }
}
