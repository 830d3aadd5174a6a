using System;
namespace Velvotra.Common.WPF.ListGWS.ViewModel
{
    [Flags()]
    public enum AccessToMethod : long
    {
        Default = 1,
        // Просмотр окна - то же, что Default
        ViewThisWindow = Default,
        /// <summary>
        /// Зафиксировать
        /// </summary>
        Commit = 0x00000002,
        /// <summary>
        /// Обновить
        /// </summary>
        Refresh = 0x00000004,
        /// <summary>
        /// Пропускать форму подтверждения
        /// </summary>
        SkipConfirm = 0x00000008,
        /// <summary>
        /// Добавлять
        /// </summary>
        Append = 0x00000010,

        /// <summary>
        /// Изменять
        /// </summary>
        Modify = 0x00000020,

        /// <summary>
        /// Удалять
        /// </summary>
        Delete = 0x00000040,
        /// <summary>
        /// Прикрепить доп. документы
        /// </summary>
        ViewAdditionalDocs = 0x000000080,
        /// <summary>
        /// История 
        /// </summary>
        ViewHistory = 0x00000100,
        /// <summary>
        /// Изменить статус (подтвердить / отменить изменения)
        /// </summary>
        ChangeStatus = 0x00000200,
        Fully = -1
    }
}
