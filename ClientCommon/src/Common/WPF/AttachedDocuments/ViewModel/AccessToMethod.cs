using System;
namespace Velvotra.Common.WPF.AttachedDocuments.ViewModel
{
    /// <summary>
    /// Each value is a single bit, so rights combine with bitwise OR and are tested with HasFlag.
    /// </summary>
    [Flags()]
    public enum AccessToMethod : long
    {
        /// <summary>
        /// Default is bit 0, not zero, so an empty value (0) grants no right at all while Default
        /// is a right of its own.
        /// </summary>
        Default = 1,
        // Просмотр окна - то же, что Default
        ViewThisWindow = Default,
        // Получение документов - то же, что Default
        GetIt = Default,
        /// <summary>
        /// Добавлять
        /// </summary>
        Append = 2,

        /// <summary>
        /// Изменять
        /// </summary>
        Modify = 4,

        /// <summary>
        /// Удалять
        /// </summary>
        Delete = 8,

        /// <summary>
        /// просмотр ЭЦП
        /// </summary>
        ReviewSign = 0x00000010,

        /// <summary>
        ///  подписывать
        /// </summary>
        AttachSign = 0x00000020,

        /// <summary>
        /// отзывать
        /// </summary>
        DetachSign = 0x00000040,

        /// <summary>
        /// просмотр файла
        /// </summary>
        ReviewFile = 0x00000080,

        /// <summary>
        /// Пропускать форму подтверждения
        /// </summary>
        SkipConfirm = 0x00000100,
        /// <summary>
        /// Зафиксировать
        /// </summary>
        Commit = 0x00000200,
        /// <summary>
        /// Обновить
        /// </summary>
        Refresh = 0x00000400,

        /// <summary>
        /// Изменить статус (подтвердить / отменить изменения)
        /// </summary>
        ChangeStatus = 0x00000800,

        /// <summary>
        /// Выбор действия "Задаёт документ на актуальность"
        /// </summary>
        SetActual = 0x00001000,

        /// <summary>
        /// Просмотр заседания Комиссии
        /// </summary>
        ViewComissionSession = 0x00002000,

        /// <summary>
        /// Возможность добавлять ссылку на отчет при подготовке документа
        /// </summary>
        AppendReport = 0x00004000,

        /// <summary>
        /// -1 has every bit set in the long, so Fully passes every HasFlag test, including bits
        /// added later.
        /// </summary>
        Fully = -1
    }
}
