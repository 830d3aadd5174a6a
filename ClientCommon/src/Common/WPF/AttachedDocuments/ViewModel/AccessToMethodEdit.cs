/*
 * Bit flags for edit access: Default, SkipConfirm, and Fully (-1), which sets every bit.
 */
using System;
namespace Velvotra.Common.WPF.AttachedDocuments.ViewModel
{
    [Flags()]
    public enum AccessToMethodEdit
    {
        Default = 1,
        /// <summary>
        /// Пропускать форму подтверждения
        /// </summary>
        SkipConfirm = 0x00000002,
        Fully = -1
    }
}
