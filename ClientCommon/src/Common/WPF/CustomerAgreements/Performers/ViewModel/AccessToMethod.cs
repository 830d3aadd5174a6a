using System;

namespace Velvotra.Common.WPF.CustomerAgreements.Performers.ViewModel
{
    /// <summary>
    /// Bit values here differ from the attached-documents AccessToMethod, apart from SkipConfirm,
    /// Commit and Refresh; the two enums are not interchangeable.
    /// </summary>
    [Flags()]
    public enum AccessToMethod : long
    {
        /// <summary>
        /// Default is bit 0; zero means no rights.
        /// </summary>
        Default = 1,

        /// <summary>
        /// Добавлять
        /// </summary>
        Append = 2,

        /// <summary>
        /// Удалять
        /// </summary>
        Delete = 4,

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
        /// -1 sets every bit, so Fully grants all rights.
        /// </summary>
        Fully = -1
    }
}
